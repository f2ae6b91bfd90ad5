using System;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business {
    public class ScanDocumentAdapter : DocumentAdapterBase, IDocumentAdapter
    {
        Sage.DocumentManagement.Common.DMIndexes _IdxsDVSrcBatch = null;
        Sage.DocumentManagement.Common.DMIndexes _IdxsDVSrcBatchFinal = null;
        Sage.DocumentManagement.Common.DMIndexes _IdxsUISrcBatch = null;
        int _NewPageCount = -1;
        int _OldPageCount = -1;
        int _LastKnownBatchIDInPageCountChange = -1;
        CypressAdapter.ScanTreeItemType _treeItemType = CypressAdapter.ScanTreeItemType.None;
        private DMDocumentSecurity _DocSecurity;

        /// <summary>
        /// Create the Cypress basic ocx Document Adapter class with the 
        /// given Cypress ocx control.
        /// </summary>
        /// <param name="ocxAdapter">The Cypress ocx control.</param>
        public ScanDocumentAdapter(CypressAdapter ocxAdapter) : base(ocxAdapter)
        {
            this.OnSelectionChanged = null;  // Cannot be inherited from the base class, assign null so method doesn't recurse on null event handlers
            this._DocSecurity = new DMDocumentSecurity(this);
        }


        #region IDocumentAdapter Members

        /// <summary>
        /// Save the specified document into the given DVA database.
        /// </summary>
        /// <param name="DocuVaultName">The linked DVA database containing the document to save.</param>
        /// <param name="DocID">The document ID of the document to save.</param>
        /// <param name="Idxs">The document indexes to save with the sdocument.  Can be null if we don't wish to change any indexes.</param>
        /// <returns>SucceededAndNeedsRefresh if the document title changed, Succeeded otherwise.</returns>
        public DMDocument.SaveReturnVals Save(string DocuVaultName, int DocID, Sage.DocumentManagement.Common.DMIndexes Idxs) {
            DMDocument.SaveReturnVals retVal = DMDocument.SaveReturnVals.Succeeded;

            if (Idxs != null) 
            {
                DMIndexes DocIdxs = GetIndexesFromDV(DocuVaultName, DocID);
                _CypressAdapter.ClearAllIndexes(DocuVaultName, DocID, DocIdxs);

                // if we are saving new indexes, then we need to recompute the title
                // this is mainly necessary for checkin, for copies, we also need to recompute
                // the title but that is taken care of already
                if (_UpdateBatchName(Idxs))
                {
                    retVal = DMDocument.SaveReturnVals.SucceededAndNeedsRefresh;
                }
                _CypressAdapter.SetBatchIndexes(DocuVaultName, DocID, Idxs);
            }

            return retVal;
        }

        /// <summary>
        /// Clears Cypress document indexes that are associated with and accessible from the passed-in
        /// document ID in the DocuVault database from the Cypress document viewer's indexes.
        /// </summary>
        /// <param name="DocuVaultName">The DocuVault database that contains the document ID
        /// that was passed-in.</param>
        /// <param name="DocID">The document Id whose indexes are cleared.</param>
        public void ClearDocumentIndexesFromDV(string DocuVaultName, int DocID) {
            DMIndexes Idxs = GetIndexesFromDV(DocuVaultName, DocID);
            _CypressAdapter.ClearAllIndexes(DocuVaultName, DocID, Idxs);
        }

        public DMIndexes GetIndexesFromDV(string DocuVaultName, int DocID) {
            try {
                return _CypressAdapter.GetBatchIndexes(DocuVaultName, DocID);
            }
            catch (Exception) {
                return null;
            }
        }


        /// <summary>
        /// Retrieves the document ID of the currently active document.
        /// </summary>
        /// <returns>0 if there is no current document, otherwise the document ID of the current active document.</returns>
        public int GetActiveDocument() {
            int DocID = 0;

            try 
            {
                string DBName;
                DocID = _CypressAdapter.GetActiveBatch(out DBName);
            }
            catch (DmCypressAdapterException exc)
            {
                if (exc.ErrCode == CypressAdapter.CypressReturnCodes.NotAllowed) 
                    DocID = 0;
                else
                    throw exc;
            }

            return DocID;
        }

        /// <summary>
        /// Sets the current active document in this document adapter.
        /// </summary>
        /// <param name="DocID">Document ID of the document that should become the current active document.  
        /// If this value is 0, then no document is the current active document anymore.</param>
        public void SetActiveDocument(int DocID)
        {
        }
        
        /// <summary>
        /// Retrieves the number of documents selected in the scan viewer.  Currently we only support a
        /// single document in the scan viewer.  If there is a current document, this will return 1.  Otherwise
        /// it will return 0.
        /// </summary>
        /// <returns>Number of documents selected in the scan viewer.</returns>
        public int NumDocumentsSelected()
        {
            if (this.GetActiveDocument() == 0) return 0;
            return 1;
        }

        /// <summary>
        /// Used when multiple documents are selected (to fetch each one).
        /// Currently only single document is enabled in the scan viewer.
        /// </summary>
        /// <param name="DocIndex">0-based value indicating document that should be retrieved.</param>
        /// <returns>0 if there is no current document, otherwise the document ID of the current active document.</returns>
        public int GetSelectedDocument(int DocIndex)
        {
            return GetActiveDocument();
        }

        /// <summary>
        /// Sets the given role as the current security role for the active Cypress document.
        /// </summary>
        /// <param name="DocuVaultName">DocuVault database name.</param>
        /// <param name="DocID">Document ID of the document to set security.</param>
        /// <param name="RoleName">Name of SOP role that needs to be able to access the active Cypress document.</param>
        public void SetDocumentSecurityRole(string DocuVaultName, int DocID, string RoleName)
        {
            _CypressAdapter.SetBatchSecurityRole(DocuVaultName, DocID, RoleName);
        }

        /// <summary>
        /// Removes the given SOP role from the list of DVA security roles for the active Cypress document, thereby 
        /// no longer allowing this SOP role to utilize the document.
        /// 
        /// Note that we only clear the given role and not all roles.  The SYSMGR role for example cannot be cleared by the
        /// DM routing, or a scanned image cannot be seen by SYSMGR role.  The caller of this method will need to first 
        /// remove the role(s) he wishes to remove, then add the new role, as well as set the active role if necessary.
        /// </summary>
        /// <param name="DocuVaultName">DocuVault database name.</param>
        /// <param name="DocID">Document ID of the document to set security.</param>
        /// <param name="RoleName">Name of SOP role that needs to be removed from accessing the active Cypress document.</param>
        public void ClearDocumentSecurityRole(string DocuVaultName, int DocID, string RoleName)
        {
            _CypressAdapter.ClearBatchSecurityRole(DocuVaultName, DocID, RoleName);
        }

        /// <summary>
        /// Activates both the received and coding stamps for the specified document.  We must always
        /// have the "Coding" stamp active since this is used to display indexes and cannot be turned off.
        /// </summary>
        /// <param name="DocuVaultName">DocuVault database name.</param>
        /// <param name="DocID">Document ID of the document to set stamps.</param>
        /// <param name="IsReceivedStamped">Not used; both stamps are always activated.</param>
        public void ActivateStamps(string DocuVaultName, int DocID, Boolean IsReceivedStamped)
        {
            SetStampActive(DocuVaultName, DocID, StampTypes.Received, StampActiveVals.Active);
            SetStampActive(DocuVaultName, DocID, StampTypes.Coding, StampActiveVals.Active);
        }

        /// <summary>
        /// Stamps are not activated through this method in the scan viewer; the operation is always allowed.
        /// </summary>
        /// <param name="StampType">Type of stamp to make visible.</param>
        /// <param name="IsReceivedStamped">Whether the document needs the received stamp to be activated also.</param>
        public CypressAdapter.EventRetCodes StampActivate(Sage.DocumentManagement.Common.StampTypes StampType
            , bool IsReceivedStamped) {
                return CypressAdapter.EventRetCodes.Allowed;
        }

        /// <summary>
        /// Determines whether the current active document contains pages.
        /// </summary>
        /// <returns>True if the document is valid, false otherwise</returns>
        public Boolean IsDocumentValid() {
            try
            {
                return (_CypressAdapter.GetCurrBatchPageCnt() > 0);
            }
            catch (DmCypressAdapterException)
            {
                // no valid document
                return false;
            }
        }

        /// <summary>
        /// Retrieves the document title from the current active document in the doc adapter.
        /// </summary>
        /// <returns>Title of the current document.</returns>
        public String GetDocumentTitle() {
            return _CypressAdapter.GetBatchName();
        }

        /// <summary>
        /// Sets the title of the current active document.
        /// </summary>
        /// <param name="DocTitle">New title that the current document should take.</param>
        /// <returns>True if the operation was successful, false if it was canceled.</returns>
        public bool SetDocumentTitle(string DocuVaultName, int DocID, string DocTitle) {

            try
            {
                _CypressAdapter.SetBatchName(DocuVaultName, DocID, DocTitle);
                return true;
            }
            catch (DmCypressAdapterException exc)
            {
                if (exc.ErrCode == CypressAdapter.CypressReturnCodes.Canceled)
                    return false;
                else
                    throw exc;  // rethrow
            }
        }

        /// <summary>
        /// Removes all stamps from the given document.
        /// </summary>
        /// <param name="DocuVaultName">DocuVault database name.</param>
        /// <param name="DocID">Document ID of the document to clear stamps from.</param>

        public void ClearStamps(string DocuVaultName, int DocID) {
            ClearStamp(DocuVaultName, DocID, StampTypes.Received);
            ClearStamp(DocuVaultName, DocID, StampTypes.Coding);
        }

        public void ApplyStampToDocument(StampGenerator stampGenerator, string DocuVaultName, int DocID,string StampId,  StampTypes StampType, Boolean IsReceivedStamped, Boolean ClearStampFirst) {
            ApplyStampToDocument(stampGenerator, DocuVaultName, DocID, StampId, StampType, false, ClearStampFirst, false);
        }

        public void ApplyStampsToDocument(StampGenerator stampGenerator, string DocuVaultName, int DocID, String CodingStampId, String ReceivedStampId, Boolean IsReceivedStamped, Boolean ClearStampsFirst){
            ApplyStampsToDocument(stampGenerator, DocuVaultName, DocID, CodingStampId, ReceivedStampId, false, ClearStampsFirst, false);
        }

        public string GetReceivedStampId(Boolean IsReceivedStamped, String OldReceivedStampId, String DocTypeReceivedStampId)
        {
            return this.GetReceivedStampIdBase(false, OldReceivedStampId, DocTypeReceivedStampId);
        }

        public void ProcessPageCountChanged(string DBName, int DocID, int PageCount, bool IsClassified, Sage.DocumentManagement.Common.DMIndexes idxsUI)
        {
            if (_IsPageAddedToBatch(_OldPageCount, _NewPageCount))
            {
                Sage.DocumentManagement.Common.DMIndexes idxs = this.GetIndexesFromDV(DBName, DocID);
                if ((idxsUI == null) 
                    && (idxs == null) 
                    && (_OldPageCount == 0)
                    )
                {
                    // Document is new since it had no type indexes and no pages,
                    // so let's clear stamps for newly created documents
                    this.ClearStamps(DBName, DocID);
                }

                if (_LastKnownBatchIDInPageCountChange == DocID)
                {
                    _ApplyIndexesAfterPageAddedToBatch(idxsUI, IsClassified, DBName, DocID);
                }

            }
        }

        public void ProcessBeforePageMoved(string DBName, int DocID, Sage.DocumentManagement.Common.DMIndexes idxsUISrcBatch)
        {
            // clear out the UI indexes before the move
            if (idxsUISrcBatch == null)
            {
                this._IdxsUISrcBatch = null;
            }
            else
            {
                this._IdxsUISrcBatch = (DMIndexes)idxsUISrcBatch.Clone();
            }
        }

        public void ProcessAfterPageMoved(string DBName, int DocID)
        {
            // move to the source batch
            bool bDocTitleChanged;
            DMIndexes idxsSrc;
            this._CypressAdapter.JumpToBatch(DBName, DocID);

            //********* Get the source vs. DestIdxs
            if (this._SourceIndexesSavedAfterMove())
            {
                // Reset stamp indexes on the Source batch since the move and reclassify
                // did not end up with destination batch indexes since the user hit cancel 
                // on the classification change dialog.  We have to reset the stamps here again
                // beacuse the Cypress Control would overwrite source batch with Destination batch's 
                // stamp indexes when the batch is switched (and we don't want to save off the stamps 
                // indexes to the database until a JumpToBatch is done instead of after every reclassify).
                idxsSrc = (DMIndexes)this._IdxsDVSrcBatchFinal.Clone();
            }
            else
            {
                // get the new indexes saved for this batch if any were saved out
                idxsSrc = this.GetIndexesFromDV(DBName, DocID);
            }

            // make sure the RecalcTitle flag is updated accordingly
            // for the change in classification also getting the batch name (DocTitle) updated
            bDocTitleChanged = this._UpdateBatchName(idxsSrc);


            //********* Check out and Check in source batch indexes
            // clear all indexes from the database first, then save out the new ones
            this._CypressAdapter.ClearAllIndexes(DBName, DocID, this._IdxsDVSrcBatch);
            this._CypressAdapter.ClearAllIndexes(DBName, DocID, idxsSrc);

            if (idxsSrc == null)
            {
                // Since the Cypress Control does not implicitly change the stamp indexes
                // when the indexes are cleared out during a reclassification,
                // we need to manually clear the stamps out, otherwise stamps from
                // the prior classification will still exist.  Null indexes are usually
                // the result of an Unclassify operation.
                this.ClearStamps(DBName, DocID);
            }
            else
            {
                // Applys the document security indexes with any UI specified security 
                // defined on the UI batch indexes indexes.
                this._DocSecurity.ApplyDocSecurity(DBName, DocID, idxsSrc);
                this._CypressAdapter.SetBatchIndexes(DBName, DocID, idxsSrc);
            }
            
            // if we need to fire the after doc change event, do it
            if (bDocTitleChanged && (this.AfterDocumentChange != null))
            {
                AfterDocumentChangeEventArgs ae = new AfterDocumentChangeEventArgs(DBName, DocID, true);
                this.AfterDocumentChange(this, ae);
            }           

            this._IdxsDVSrcBatch = null;
            this._IdxsDVSrcBatchFinal = null;
        }

        public void Redraw()
        {
            int logPageNum = _CypressAdapter.GetCurrLogicalPageNum();
            _CypressAdapter.JumpToPage(logPageNum);
        }

        public void AcquireLock(string DBName, int DocID)
        {
            this._CypressAdapter.AcquireBatchLock(DBName, DocID, 0, 0);
        }

        public void ReleaseLock(string DBName, int DocID)
        {
            this._CypressAdapter.ReleaseBatchLock(DBName, DocID);
        }

        public Boolean CanRoute()
        {
            return (this._treeItemType == CypressAdapter.ScanTreeItemType.BatchImg
                || this._treeItemType == CypressAdapter.ScanTreeItemType.QueueImg);
        }

        public void SetupEventHandlers(bool AddEvents)
        {
            CypressAdapter ocx = this.GetCypressAdapter();
            this.BaseSetupEventHandlers(AddEvents);
            if (AddEvents)
            {
                ocx.OnSelectionChanged += new OnSelectionChangedEventHandler(this.Cypress_OnSelectionChanged);
                ocx.AfterBatchChange += new AfterBatchChangeEventHandler(this.Cypress_AfterBatchChange);
                ocx.BeforeBatchChange += new BeforeBatchChangeEventHandler(this.Cypress_BeforeBatchChange);
                ocx.AfterPageCountChanged += new AfterPageCountChangedEventHandler(this.Cypress_AfterPageCountChanged);
                ocx.BeforePageMoved += new BeforePageMovedEventHandler(this.Cypress_BeforePageMoved);
                ocx.AfterPageMoved += new AfterPageMovedEventHandler(this.Cypress_AfterPageMoved);
                ocx.AfterDocStatusChanged += new AfterDocStatusChangedEventHandler(this.Cypress_AfterDocStatusChanged);
                ocx.AfterPageViewChange += new AfterPageViewChangeEventHandler(this.Cypress_AfterPageViewChange);
                ocx.AfterTicketViewChange += new AfterTicketViewChangeEventHandler(this.Cypress_AfterTicketViewChange);
                ocx.OnSelChanged += new OnSelChangedEventHandler(this.Cypress_OnSelChanged);
            }
            else
            {
                ocx.OnSelectionChanged -= new OnSelectionChangedEventHandler(this.Cypress_OnSelectionChanged);
                ocx.AfterBatchChange -= new AfterBatchChangeEventHandler(this.Cypress_AfterBatchChange);
                ocx.BeforeBatchChange -= new BeforeBatchChangeEventHandler(this.Cypress_BeforeBatchChange);
                ocx.AfterPageCountChanged -= new AfterPageCountChangedEventHandler(this.Cypress_AfterPageCountChanged);
                ocx.BeforePageMoved -= new BeforePageMovedEventHandler(this.Cypress_BeforePageMoved);
                ocx.AfterPageMoved -= new AfterPageMovedEventHandler(this.Cypress_AfterPageMoved);
                ocx.AfterDocStatusChanged -= new AfterDocStatusChangedEventHandler(this.Cypress_AfterDocStatusChanged);
                ocx.AfterPageViewChange -= new AfterPageViewChangeEventHandler(this.Cypress_AfterPageViewChange);
                ocx.AfterTicketViewChange -= new AfterTicketViewChangeEventHandler(this.Cypress_AfterTicketViewChange);
                ocx.OnSelChanged -= new OnSelChangedEventHandler(this.Cypress_OnSelChanged);
            }
        }
#endregion //IDocumentAdapter Members

        #region private / protected
        /// <summary>
        /// Updates the batch name and TS_DM_Title index for the destination batch after the scan control has finished moving a page
        /// from the source to destination batch.  This is called by the AfterPageMoved event handler in this class.
        /// </summary>
        /// <param name="DestIdxs">Destination Batch indexes.  If this is null, the source batch was deleted.  Returns false.</param>
        /// <returns>False if the Destination Batch title/index does not need to be updated, True otherwise.</returns>
        private bool _UpdateBatchName(Sage.DocumentManagement.Common.DMIndexes DestIdxs) {
            string sDocTitle = "";

            // Get the old DocTitle to save for comparison
            if (DestIdxs != null)
            {
                object objDoc = DestIdxs.GetSingleValue("TS_DM_Title");
                if (objDoc != null)
                {
                    sDocTitle = objDoc.ToString();
                }
            }


            // get the current batch name
            string currBatchName = this._CypressAdapter.GetBatchName();

            if ((sDocTitle != currBatchName) && (DestIdxs != null))
            {
                // update the title index for the destination batch
                DestIdxs["TS_DM_Title"] = currBatchName;

                // returns true if we changed the title, otherwise false
                return true;
            }

            // don't need to update batch title/index
            return false;
        }

        /// <summary>
        /// This method indicates whether pages were added to a batch whose previous
        /// page count was known (i.e. the old page count was not -1).
        /// </summary>
        /// <param name="OldPageCount">Old page count value.</param>
        /// <param name="NewPageCount">New page count value.</param>
        /// <returns>True if the page count grew from a known value, false otherwise.</returns>
        private bool _IsPageAddedToBatch(int OldPageCount, int NewPageCount)
        {
            return (OldPageCount != -1) && (NewPageCount > OldPageCount);
        }

        /// <summary>
        /// We need to re-save off the source batch indexes sometimes in the AfterPageMoved
        /// event since the source batch indexes can be modified when the destination batch
        /// is not actually saved (i.e. user hits cancel on the classification change dialog).
        /// 
        /// Since we store the final destination batch indexes in the scan control anyway,
        /// this is just an additional check that will allow us to save off the indexes
        /// to the source batch since there will be no destination batch.  We do this
        /// after page move to keep the independence of each of these page move saveoffs.
        /// </summary>
        private bool _SourceIndexesSavedAfterMove()
        {
            return (this._IdxsDVSrcBatchFinal != null) 
                && (
                    ((this._IdxsDVSrcBatch != null) && !(this._IdxsDVSrcBatch.IndexesAreEqual(this._IdxsDVSrcBatchFinal)))
                    || ((this._IdxsDVSrcBatch == null) && (this._IdxsDVSrcBatchFinal != null))
                );
        }

        private void _ApplyIndexesAfterPageAddedToBatch(Sage.DocumentManagement.Common.DMIndexes idxs, bool IsClassified, string DBName, int DocID)
        {
            this._CypressAdapter.JumpToBatch(DBName, DocID);
            
            if (idxs != null)
            {

                if (IsClassified)
                {
                    this._CypressAdapter.ClearAllIndexes(DBName, DocID, idxs);
                    this._CypressAdapter.SetBatchIndexes(DBName, DocID, idxs);
                }
            }
        }


        #endregion
        #region Cypress Ocx Event Handling

        /// <summary>Event handler invoked when the After Batch Change event is raised.</summary>
        private void Cypress_AfterBatchChange(object sender, AfterBatchChangeEventArgs e)
        {
            if (this.AfterDocumentChange != null)
            {
                AfterDocumentChangeEventArgs ae = new AfterDocumentChangeEventArgs(e.DBName, this.GetActiveDocument(), false);
                this.AfterDocumentChange(this, ae);
            }
        }

        /// <summary>Event handler invoked when the Before Batch Change event is raised.</summary>
        private void Cypress_BeforeBatchChange(object sender, BeforeBatchChangeEventArgs e)
        {
            if (this.BeforeDocumentChange != null)
            {
                BeforeDocumentChangeEventArgs be = new BeforeDocumentChangeEventArgs(
                    e.DBName
                    , this.GetActiveDocument()
                    , e.CanCancel
                    , e.RetCode
                );
                this.BeforeDocumentChange(this, be);

                if ((CypressAdapter.CypressReturnCodes)be.RetCode == CypressAdapter.CypressReturnCodes.SaveCanceled)
                {
                    this._IdxsUISrcBatch = null;
                    e.RetCode = CypressAdapter.CypressReturnCodes.Success;
                }
                else
                {
                    // after the change, get the indexes for the source batch again to allow us to 
                    // save off results after the move and after any reclassification
                    this._IdxsDVSrcBatchFinal = this.GetIndexesFromDV(e.DBName, e.BatchID);
                    e.RetCode = be.RetCode;  // just return the retcode back
                }

            }
        }

        private void Cypress_OnSelectionChanged(object sender, OnSelectionChangedEventArgs e)
        {
            if (this.OnSelectionChanged != null)
            {
                this.OnSelectionChanged(sender, e);
            }
        }

        private void Cypress_AfterPageCountChanged(object sender, AfterPageCountChangedEventArgs e)
        {
            this._OldPageCount = _NewPageCount;
            this._NewPageCount = e.PageCount;

            if (this.AfterPageCountChanged != null)
            {
                this.AfterPageCountChanged(this, e);
            }

            this._LastKnownBatchIDInPageCountChange = e.BatchID;
        }

        private void Cypress_BeforePageMoved(object sender, BeforePageMovedEventArgs e)
        {
            // get the source indexes
            this._IdxsDVSrcBatch = GetIndexesFromDV(e.DBName, e.BatchID);

            if (this.BeforePageMoved != null)
            {
                this.BeforePageMoved(this, e);
            }
        }

        private void Cypress_AfterPageMoved(object sender, AfterPageMovedEventArgs e)
        {
            this.ProcessAfterPageMoved(e.DBName, e.BatchID);
            if (this.AfterPageMoved != null)
            {
                this.AfterPageMoved(this, e);
            }
        }

        /// <summary>Event handler invoked when the After Document Status Changed event is raised.</summary>
        private void Cypress_AfterDocStatusChanged(object sender, AfterDocStatusChangedEventArgs e)
        {
            if (this.AfterDocStatusChanged != null)
            {
                this.AfterDocStatusChanged(this, e);
            }
        }

        /// <summary>Event handler invoked when the After Page View Change event is raised.</summary>
        private void Cypress_AfterPageViewChange(object sender, AfterPageViewChangeEventArgs e)
        {
            if (this.AfterPageViewChange != null)
            {
                this.AfterPageViewChange(this, e);
            }
        }

        /// <summary>Event handler invoked when the After Ticket View Change event is raised.</summary>
        private void Cypress_AfterTicketViewChange(object sender, AfterTicketViewChangeEventArgs e)
        {
            if (this.AfterTicketViewChange != null)
            {
                this.AfterTicketViewChange(this, e);
            }
        }

        private void Cypress_OnSelChanged(object sender, OnSelChangedEventArgs e)
        {
            this._treeItemType = e._itemType;
            if (this.OnSelChanged != null)
            {
                this.OnSelChanged(this, e);
            }
        }

        /// <summary>The before document change event.</summary>
        public event BeforeDocumentChangeEventHandler BeforeDocumentChange = null;

        /// <summary>The after document change event.</summary>
        public event AfterDocumentChangeEventHandler AfterDocumentChange = null;

        /// <summary>The on selection changed event.</summary>
        public new event OnSelectionChangedEventHandler OnSelectionChanged = null;

        /// <summary>The after page count change event.</summary>
        public event AfterPageCountChangedEventHandler AfterPageCountChanged = null;

        /// <summary>The before page moved event.</summary>
        public event BeforePageMovedEventHandler BeforePageMoved = null;

        /// <summary>The after page moved event.</summary>
        public event AfterPageMovedEventHandler AfterPageMoved = null;

        /// <summary>The after document status changed event.</summary>
        public event AfterDocStatusChangedEventHandler AfterDocStatusChanged = null;

        /// <summary>The after ticket view change event.</summary>
        public event AfterTicketViewChangeEventHandler AfterTicketViewChange = null;

        /// <summary>The after page view change event.</summary>
        public event AfterPageViewChangeEventHandler AfterPageViewChange = null;

        /// <summary>The OnSelChanged event.</summary>
        public event OnSelChangedEventHandler OnSelChanged = null;
        #endregion
    }
}
