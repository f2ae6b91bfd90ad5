/*
 * Serves an inbox or query Cypress control through IDocumentAdapter, reusing DocumentAdapterBase's
 * stamp helpers. Saving indexes is a full replace: the current indexes are read, cleared, and then
 * the new set is written. Selection and active-document calls turn the NotAllowed and InvalidParam
 * error codes into zero results and rethrow other adapter errors. Stamp calls move to page 1
 * before acting and return to the original page afterwards. SetupEventHandlers(true) subscribes to
 * the control's events, and the handlers relay them while recording the selection type that
 * CanRoute reads.
 */
using System;
using System.Windows.Forms;

using Sage.DocumentManagement;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;

namespace Sage.DocumentManagement.Business
{
	public class InboxQueryDocumentAdapter : DocumentAdapterBase, IDocumentAdapter 
	{
        #region event member variables
        /// <summary>
        /// These events fire only after SetupEventHandlers(true) has hooked the matching control
        /// events.
        /// </summary>
        public event BeforeDocumentChangeEventHandler BeforeDocumentChange;
        public event AfterDocumentChangeEventHandler AfterDocumentChange;
        public event OnSelectionChangedEventHandler OnSelectionChanged;
        public event AfterPageCountChangedEventHandler AfterPageCountChanged;
        public event BeforePageMovedEventHandler BeforePageMoved;
        public event AfterPageMovedEventHandler AfterPageMoved;
        public event AfterDocStatusChangedEventHandler AfterDocStatusChanged;
        public event AfterTicketViewChangeEventHandler AfterTicketViewChange;
        public event AfterPageViewChangeEventHandler AfterPageViewChange;
        public event OnSelChangedEventHandler OnSelChanged;
        #endregion
        /// <summary>
        /// Starts as None, so CanRoute returns true until the first selection event updates it.
        /// </summary>
        CypressAdapter.InboxCtrlSelectionType _CurrSelType = CypressAdapter.InboxCtrlSelectionType.None;
	    #region constructr
        public InboxQueryDocumentAdapter(CypressAdapter ocxAdapter): base(ocxAdapter) {}
	    #endregion	    


        #region Public Indexes Methods
        /// <summary>
        /// With null indexes nothing is written, yet the call still reports Succeeded.
        /// </summary>
        public DMDocument.SaveReturnVals Save(string DocuVaultName, int DocID, DMIndexes Idxs)
        {
            //If within inbox realm..
            if(Idxs != null)
            {
                // Clearing first stops old index values that are missing from Idxs from surviving
                // the write.
                ClearDocumentIndexesFromDV(DocuVaultName, DocID);
                _CypressAdapter.SetDocumentIndexes(DocuVaultName, DocID, Idxs);
            }
            return DMDocument.SaveReturnVals.Succeeded;
        }
        /// <summary>
        /// The old indexes are read first because ClearAllIndexes is given that set; if the read
        /// failed, null is passed on.
        /// </summary>
        public void ClearDocumentIndexesFromDV(string DocuVaultName, int DocID)
        {
            DMIndexes OldIdxsDMIndexes = GetIndexesFromDV(DocuVaultName, DocID);
            _CypressAdapter.ClearAllIndexes(DocuVaultName, DocID, OldIdxsDMIndexes);
        }
        /// <summary>
        /// Any exception from the control is swallowed, so null means either no indexes or a failed
        /// read.
        /// </summary>
        public DMIndexes GetIndexesFromDV(string DocuVaultName, int DocID)
        {
            DMIndexes _IdxsFromDV = null;
            try
            {
                _IdxsFromDV = _CypressAdapter.GetDocumentIndexes(DocuVaultName, DocID);
            }
            catch(System.Exception )
            {
            }
            return _IdxsFromDV;
        }


        /// <summary>
        /// Returns 0 when the control reports NotAllowed. The source docid returned through the out
        /// parameter is discarded.
        /// </summary>
        public int GetActiveDocument()
        {
            int RetDocID = 0;
            try
            {
                string ReturnedDMDocumentSourceDocid;
                RetDocID = _CypressAdapter.GetActiveDocument(out ReturnedDMDocumentSourceDocid);
            }
            catch (DmCypressAdapterException ex)
            {
                if (ex.ErrCode == CypressAdapter.CypressReturnCodes.NotAllowed)
                    RetDocID = 0;
                else
                    throw ex;
            }

            return RetDocID;
        }
        /// <summary>
        /// A NotAllowed response is ignored silently, and any other adapter error is rethrown.
        /// </summary>
        public void SetActiveDocument(int DocID)
        {
            try
            {
                _CypressAdapter.SetActiveDocument(DocID);
            }
            catch (DmCypressAdapterException ex)
            {
                if (ex.ErrCode != CypressAdapter.CypressReturnCodes.NotAllowed)
                    throw ex;
            }
        }

        /// <summary>
        /// A count of zero from the control is raised to 1, so at least one document is always
        /// reported while the control allows the call. A NotAllowed error gives 0. Example: the
        /// control returns 0, so this returns 1; the control throws NotAllowed, so this returns 0.
        /// </summary>
        public int NumDocumentsSelected()
        {
            int NumSelected = 0;
            try
            {
                NumSelected = _CypressAdapter.NumDocumentsSelected();

                //always treat at least one document as selected...
                if (NumSelected == 0)
                    NumSelected = 1;
            }
            catch (DmCypressAdapterException ex)
            {
                if (ex.ErrCode == CypressAdapter.CypressReturnCodes.NotAllowed)
                    NumSelected = 0;
                else
                    throw ex;
            }
            
            return NumSelected;
        }
        /// <summary>
        /// An InvalidParam error for DocIndex yields 0, the same value used for no document by
        /// GetActiveDocument.
        /// </summary>
        public int GetSelectedDocument(int DocIndex)
        {
            try
            {
                string DummySourceDocid;
                return _CypressAdapter.GetSelectedDocument(DocIndex, out DummySourceDocid);
            }
            catch (DmCypressAdapterException ex)
            {
                if (ex.ErrCode == CypressAdapter.CypressReturnCodes.InvalidParam)
                    return 0;
                else
                    throw ex;
            }
        }
        /// <summary>
        /// Passes straight to the control with no error handling. DMDocumentSecurity catches
        /// AccessDenied around this call.
        /// </summary>
        public void SetDocumentSecurityRole(string DocuVaultName, int DocID, string RoleName)
        {
            _CypressAdapter.SetDocumentSecurityRole(DocuVaultName, DocID, RoleName);
        }
        public void ClearDocumentSecurityRole(string DocuVaultName, int DocID, string RoleName)
        {
            _CypressAdapter.ClearDocumentSecurityRole(DocuVaultName, DocID, RoleName);
        }
        #endregion

        #region public Stamp methods
        /// <summary>
        /// SetStampActive only acts when the stamp exists. The received stamp is activated only
        /// when the document is not yet received-stamped.
        /// </summary>
        public void ActivateStamps(string DocuVaultName, int DocID, bool IsReceivedStamped)
        {
            SetStampActive(DocuVaultName, DocID, StampTypes.Coding, StampActiveVals.Active);
            if (IsReceivedStamped == false)
                SetStampActive(DocuVaultName, DocID, StampTypes.Received, StampActiveVals.Active);
        }
        /// <summary>
        /// Only a received stamp on a received-stamped document is cancelled; every other
        /// activation is allowed.
        /// </summary>
        public CypressAdapter.EventRetCodes StampActivate(StampTypes StampType, bool IsReceivedStamped)
        {
            //Detects various Stamp activation events and
            //Returns whether Stamp activate request should be Allowed or Cancelled
            if (StampType == StampTypes.Received && IsReceivedStamped)
                return CypressAdapter.EventRetCodes.Cancelled;

            return CypressAdapter.EventRetCodes.Allowed;
        }
        #endregion

        #region public Document Methods
        /// <summary>
        /// A current page number above zero is taken to mean a document is open. Adapter exceptions
        /// give false, while other exceptions still propagate.
        /// </summary>
        public bool IsDocumentValid()
        {
            int PageCount = 0;
            try
            {
                PageCount = _CypressAdapter.GetCurrPageNum();
                return (PageCount > 0);
            }
            catch (DmCypressAdapterException)
            {
                return false;
            }
        }
        public string GetDocumentTitle()
        {
            return _CypressAdapter.DocumentTitle;
        }
        /// <summary>
        /// Returns true without changing anything in the control.
        /// </summary>
        public bool SetDocumentTitle(string DocuVaultName, int DocID, string DocTitle)
        {
            //Cypress will not allow me to set the document title but we don't need to do it here....
            return true;
        }
        /// <summary>
        /// A current page of 0 means no open document, so nothing is done. Unlike the NeedToJump
        /// helpers, this method always moves to page 1 before clearing both stamps and then
        /// restores the earlier page. Example: on page 3 it jumps to 1, clears both stamps, and
        /// jumps back to 3.
        /// </summary>
        public void ClearStamps(string DocuVaultName, int DocID)
        {
            //if document is not open, don't process
            int CurrPage = _CypressAdapter.GetCurrPageNum();
            if (CurrPage > 0)
            {
                if (CurrPage != 1)
                    _CypressAdapter.JumpToPage(1);

                ClearStamp(DocuVaultName, DocID, StampTypes.Coding);
                ClearStamp(DocuVaultName, DocID, StampTypes.Received);

                if (CurrPage != 1)
                    _CypressAdapter.JumpToPage(CurrPage);
            }
        }
        /// <summary>
        /// Forwards to the base overload with NeedToJump set to true, so the stamp work runs on
        /// page 1 and the view then returns to the original page.
        /// </summary>
        public void ApplyStampToDocument(StampGenerator stampGenerator, string DocuVaultName, int DocID, string StampId, StampTypes StampType, bool IsReceivedStamped,
            							bool ClearStampFirst)
		{
            ApplyStampToDocument(stampGenerator, DocuVaultName, DocID, StampId, StampType, IsReceivedStamped, ClearStampFirst, true);
		}
        /// <summary>
        /// Forwards with NeedToJump set to true; the coding stamp is handled before the received
        /// stamp.
        /// </summary>
        public void ApplyStampsToDocument(StampGenerator stampGenerator, string DocuVaultName, int DocID, string CodingStampId, string ReceivedStampId,
            						bool IsReceivedStamped, bool ClearStampsFirst)
		{
            ApplyStampsToDocument(stampGenerator, DocuVaultName, DocID, CodingStampId, ReceivedStampId, IsReceivedStamped, ClearStampsFirst, true);
        }
        #endregion

        /// <summary>
        /// The old id is kept only when the document is already received-stamped and that id is
        /// non-empty. Example: (true, "R1", "R2") gives "R1"; (false, "R1", "R2") and (true, "",
        /// "R2") both give "R2".
        /// </summary>
        public string GetReceivedStampId(bool IsReceivedStamped, string OldReceivedStampId, string DocTypeReceivedStampId)
		{
            return GetReceivedStampIdBase(IsReceivedStamped, OldReceivedStampId, DocTypeReceivedStampId);
        }
        public void ProcessPageCountChanged(string DBName, int DocID, int PageCount, bool IsClassified, DMIndexes idxsUI)
        {
            
        }
        public void ProcessBeforePageMoved(string DBName, int DocID, DMIndexes idxsUISrcDoc)
        {
        }
        public void ProcessAfterPageMoved(string DBName, int DocID)
        {
            
        }

        /// <summary>
        /// Jumps to the page the control already reports as current.
        /// </summary>
        public void Redraw()
        {
            int PageCount = _CypressAdapter.GetCurrPageNum();
            _CypressAdapter.JumpToPage(PageCount);
        }
        /// <summary>
        /// The control is called with 0, and DBName and DocID are not passed on.
        /// </summary>
        public void AcquireLock(string DBName, int DocID)
        {
            _CypressAdapter.AcquireDocLock(0);
        }
        public void ReleaseLock(string DBName, int DocID)
        {
            _CypressAdapter.ReleaseDocLock();
        }

        /// <summary>
        /// Returns true for the Inbox, None and Documents selection types, and false for any other
        /// type.
        /// </summary>
        public bool CanRoute()
        {
            return ((_CurrSelType == CypressAdapter.InboxCtrlSelectionType.Inbox) ||
                         (_CurrSelType == CypressAdapter.InboxCtrlSelectionType.None) ||
                         (_CurrSelType == CypressAdapter.InboxCtrlSelectionType.Documents));
        }

        #region events
        /// <summary>
        /// The base stamp events are wired first, then ten control events. Removal works with new
        /// delegate instances because delegates compare equal by target and method. Calling this
        /// with true twice subscribes twice, so each event would then be relayed twice.
        /// </summary>
        public void SetupEventHandlers(bool AddEvents)
        {
            CypressAdapter ocx = GetCypressAdapter();

            CypressAdapter.CypressControlTypes InboxType = ocx.GetControlType();

            //indesign events that we need to handle..
            BaseSetupEventHandlers(AddEvents);

            if (AddEvents)
            {
                ocx.OnSelectionChanged += new OnSelectionChangedEventHandler(Cypress_OnSelectionChanged);
                ocx.AfterDocumentChange += new AfterDocumentChangeEventHandler(Cypress_AfterDocumentChange);
                ocx.BeforeDocumentChange += new BeforeDocumentChangeEventHandler(Cypress_BeforeDocumentChange);
                ocx.AfterPageCountChanged += new AfterPageCountChangedEventHandler(Cypress_AfterPageCountChanged);
                ocx.BeforePageMoved += new BeforePageMovedEventHandler(Cypress_BeforePageMoved);
                ocx.AfterPageMoved += new AfterPageMovedEventHandler(Cypress_AfterPageMoved);
                ocx.AfterDocStatusChanged += new AfterDocStatusChangedEventHandler(Cypress_AfterDocStatusChanged);
                ocx.AfterTicketViewChange += new AfterTicketViewChangeEventHandler(Cypress_AfterTicketViewChange);
                ocx.AfterPageViewChange += new AfterPageViewChangeEventHandler(Cypress_AfterPageViewChange);
                ocx.OnSelChanged += new OnSelChangedEventHandler(Cypress_OnSelChanged);
            }
            else
            {
                ocx.OnSelectionChanged -= new OnSelectionChangedEventHandler(Cypress_OnSelectionChanged);
                ocx.AfterDocumentChange -= new AfterDocumentChangeEventHandler(Cypress_AfterDocumentChange);
                ocx.BeforeDocumentChange -= new BeforeDocumentChangeEventHandler(Cypress_BeforeDocumentChange);
                ocx.AfterPageCountChanged -= new AfterPageCountChangedEventHandler(Cypress_AfterPageCountChanged);
                ocx.BeforePageMoved -= new BeforePageMovedEventHandler(Cypress_BeforePageMoved);
                ocx.AfterPageMoved -= new AfterPageMovedEventHandler(Cypress_AfterPageMoved);
                ocx.AfterDocStatusChanged -= new AfterDocStatusChangedEventHandler(Cypress_AfterDocStatusChanged);
                ocx.AfterTicketViewChange -= new AfterTicketViewChangeEventHandler(Cypress_AfterTicketViewChange);
                ocx.AfterPageViewChange -= new AfterPageViewChangeEventHandler(Cypress_AfterPageViewChange);
                ocx.OnSelChanged -= new OnSelChangedEventHandler(Cypress_OnSelChanged);
            }
        }
        /// <summary>
        /// The selection type is stored before the event is relayed. The control's own sender is
        /// passed on here, while the other handlers pass this adapter.
        /// </summary>
        private void Cypress_OnSelectionChanged(object sender, OnSelectionChangedEventArgs e)
        {
            _CurrSelType = (CypressAdapter.InboxCtrlSelectionType)e.CurrSelType;
            
            //pass on event
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(sender, e);
            }
        }

        private void Cypress_AfterDocumentChange(object sender, AfterDocumentChangeEventArgs e)
        {
            //pass on event
            if (AfterDocumentChange != null)
            {
                AfterDocumentChange(this, e);
            }
        }
        private void Cypress_BeforeDocumentChange(object sender, BeforeDocumentChangeEventArgs e)
        {
            if (BeforeDocumentChange != null)
            {
                BeforeDocumentChange(this, e);
                // A SaveCanceled code set by subscribers is replaced with Success before the
                // control sees it. When there are no subscribers, RetCode is left untouched.
                if ((CypressAdapter.CypressReturnCodes)e.RetCode == CypressAdapter.CypressReturnCodes.SaveCanceled)
                    e.RetCode = CypressAdapter.CypressReturnCodes.Success;
            }
        }
        private void Cypress_AfterPageCountChanged(object sender, AfterPageCountChangedEventArgs e)
        {
            //pass on event
            if (AfterPageCountChanged != null)
            {
                AfterPageCountChanged(this, e);
            }
        }
        private void Cypress_BeforePageMoved(object sender, BeforePageMovedEventArgs e)
        {
            //pass on event
            if (BeforePageMoved != null)
            {
                BeforePageMoved(this, e);
            }
        }
        private void Cypress_AfterPageMoved(object sender, AfterPageMovedEventArgs e)
        {
            //pass on event
            if (AfterPageMoved != null)
            {
                AfterPageMoved(this, e);
            }
        }
        private void Cypress_AfterDocStatusChanged(object sender, AfterDocStatusChangedEventArgs e)
        {
            //pass on event
            if (AfterDocStatusChanged != null)
            {
                AfterDocStatusChanged(this, e);
            }
        }
        private void Cypress_AfterTicketViewChange(object sender, AfterTicketViewChangeEventArgs e)
        {
            //pass on event
            if (AfterTicketViewChange != null)
            {
                AfterTicketViewChange(this, e);
            }
        }
        private void Cypress_AfterPageViewChange(object sender, AfterPageViewChangeEventArgs e)
        {
            //pass on event
            if (AfterPageViewChange != null)
            {
                AfterPageViewChange(this, e);
            }
        }
        /// <summary>
        /// Relayed separately from OnSelectionChanged, and does not update _CurrSelType.
        /// </summary>
        private void Cypress_OnSelChanged(object sender, OnSelChangedEventArgs e)
        {
            if (OnSelChanged != null)
            {
                OnSelChanged(this, e);
            }
        }
        #endregion
	}
}
