/*
 * Holds one document's index values while the user edits them, and saves them back to the
 * DocuVault store behind an IDocumentAdapter. Two index sets are kept: the working set the UI
 * edits, and a baseline from the last load or save. The baseline is used to detect edits made
 * elsewhere and to roll back on Cancel. PopulateCurrentIndexes loads the document. Edits go
 * through SetIndexValue, OnDocumentTypeChange, Unlink or SetIndexes, which set IsDirty. Save takes
 * a lock, settles conflicts through OnDataHasChangedBeforeSaveEvent, redraws stamps, writes the
 * indexes and then resets the baseline.
 */
using Sage.DocumentManagement.Common;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using Sage.DocumentManagement.Business;
using Sage.Data.CRE;

namespace Sage.DocumentManagement.Business
{
    public class DMDocument
    {
        /// <summary>
        /// Set by the caller before Save. Save reads DataUnlinkedExternally to refuse the save and
        /// DataModifiedExternally to report that a refresh is needed, then resets the value to
        /// DataNormal.
        /// </summary>
        public enum PreSaveReturnVals
        {
            DataNormal,
            DataModifiedExternally,
            DataUnlinkedExternally
        }

        /// <summary>
        /// Result of Save. CannotAcquireLock comes only from a DmCypressAdapterException while
        /// locking, and CancelAndReGetFromDV means the user chose to discard edits and reload.
        /// </summary>
        public enum SaveReturnVals
        {
            Succeeded,
            SucceededAndNeedsRefresh,
            Canceled,
            CancelAndReGetFromDV,
            CannotSave,
            InvalidSaveMode,
            CannotAcquireLock,
            CannotSaveDocInvalid,
            CannotSaveDocUnlinked
        }

        #region Constructor related

        private DMDocument() {}

        /// <summary>
        /// Splits the adapter's DocuVault connection string into the vault name and server. Every
        /// later store call passes those two values.
        /// </summary>
        public DMDocument(IDocumentAdapter DocAdapter, ConfigurationMediator configMediator)
        {
            _configMediator = configMediator;
            _DocAdapter = DocAdapter;
            CypressAdapterHelper.ParseConnectionString(DocAdapter.GetCypressAdapter().DocuVault, out _DocuVaultName, out _DocuVaultServer);
            _DocSecurity = new DMDocumentSecurity(DocAdapter);
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public StampGenerator StampGeneratorRef
        {
            set { _stampGenerator = value; }
        }

        /// <summary>
        /// Reading this has a side effect: once IsDocumentValid fails, the cached type is cleared
        /// for good, not just hidden.
        /// </summary>
        public DocumentType DocType
        {
            get
            {
                if (!IsDocumentValid())
                    _DocType = null;
                return _DocType;
            }
            set { _DocType = value; }
        }

        public bool IsClassified
        {
            get { return _IsClassified; }
        }

        public bool IsReceivedStamped
        {
            get { return _IsReceivedStamped; }
        }

        public bool IsStampingAllowed
        {
            get { return _IsStampingAllowed; }
            set { _IsStampingAllowed = value; }
        }

        public string DocuVaultName
        {
            get { return _DocuVaultName; }
        }

        public string DocuVaultServer
        {
            get { return _DocuVaultServer; }
        }

        public IDocumentAdapter DocAdapter
        {
            get { return _DocAdapter; }
        }

        public event OnDocumentDirtyChangeEventHandler OnDirtyChangeEvent;

        /// <summary>
        /// The event fires on every assignment, even when the value does not change. Initialize
        /// writes _IsDirty directly, so it raises no event.
        /// </summary>
        public bool IsDirty
        {
            get { return _IsDirty; }
            set
            {
                _IsDirty = value;
                if (OnDirtyChangeEvent != null)
                    OnDirtyChangeEvent(this, new OnDocumentDirtyChangeEventArgs(IsDirty));
            }
        }

        /// <summary>
        /// False when no indexes are loaded or TS_DM_Linked is missing; otherwise the stored value
        /// is converted from its store boolean form.
        /// </summary>
        public bool Linked
        {
            get
            {
                if (_IdxsCurrUI == null)
                    return false;
                else
                {
                    object LinkedObj = _IdxsCurrUI.GetSingleValue("TS_DM_Linked");
                    if (LinkedObj == null)
                        return false;
                    return CypressTypeConverter.GetBooleanFromCypressBoolean(LinkedObj);
                }
            }
        }

        public string DMDocID
        {
            get
            {
                if (_IdxsCurrUI == null)
                    return "";
                else
                {
                    object IDObj = _IdxsCurrUI.GetSingleValue("TS_DM_DocID");
                    if (IDObj == null)
                        return "";
                    else
                        return IDObj.ToString();
                }
            }
        }

        public string DataFolderID
        {
            get
            {
                if (_IdxsCurrUI == null)
                    return "";
                else
                {
                    object IDObj = _IdxsCurrUI.GetSingleValue("TS_DM_DataFolderId");
                    if (IDObj == null)
                        return "";
                    else
                        return IDObj.ToString();
                }
            }
        }

        public Business.ConfigurationMediator ConfigMediator
        {
            get { return _configMediator; }
        }

        public PreSaveReturnVals PreSaveState
        {
            get { return _PreSaveState; }
            set { _PreSaveState = value; }
        }

        public CypressDocType CypressDocumentType
        {
            get
            {
                // A Scan control type maps to Batch; every other control type maps to Document.
                return (_DocAdapter.GetCypressAdapter().GetControlType() == CypressAdapter.CypressControlTypes.Scan) ? CypressDocType.Batch : CypressDocType.Document;
            }
        }


        #endregion

        #region Set Custom Indexes

        /// <summary>
        /// Returns false and changes nothing when the document is invalid or stamping is off.
        /// Otherwise it carries existing values over to the new type, makes sure a DM doc ID
        /// exists, recomputes the stamp IDs and marks the document dirty.
        /// </summary>
        public bool OnDocumentTypeChange(DocumentType NewDocType)
        {
            if (!IsDocumentValid() || !_IsStampingAllowed) 
                return false;

            // If the stored copy changed elsewhere, the document counts as classified, so
            // GetStampId and Cancel use the cached stamp IDs, not the type defaults.
            if (_UnderlyingDataHasChanged())
            { 
                _IsClassified = true;
                if (StampExists(StampTypes.Received))
                    _IsReceivedStamped = true;
            }
            
            _DocType = NewDocType;            
            _PrefillWithPreviousEdits();
            if (_IdxsCurrUI == null)
                _IdxsCurrUI = new DMIndexes();
            _SetDMDocID();
            _SetStampsData();
            IsDirty = true;
            return true;
        }

        /// <summary>
        /// Raises an Exception whose message is a yes/no question for the user. Example:
        /// OverrideLength 10, applied to the old type, and a current value of 12 characters gives
        /// the throw. An OverrideLength of -1 means no limit, so it never throws.
        /// </summary>
        public void CheckForDataLengthProblem(string idxId, DocumentType docTypeOld, DocumentType docTypeNew)
        {
            if (docTypeOld == null || docTypeNew == null || _IdxsCurrUI == null)
                return;

            ActiveIndex docTypeIndex = docTypeNew.ActiveIndexes[idxId];
            if (docTypeIndex != null && docTypeIndex.InUse)
            {
                Index i = docTypeIndex.Parent;
                if (docTypeOld.DocumentTypeId == i.OverrideDocType)
                {
                    object val = GetIndexValue(idxId);
                    if (val != null && i.OverrideLength > -1 && val.ToString().Length > i.OverrideLength)
                    {
                        string msg = string.Format(
                            "This document type does not support {0}s \nlonger than {1} characters. If you change \ndocument types, the {2} field will be cleared. \n\nDo you want to continue?",
                            i.Description.ToLower(), i.OverrideLength.ToString(), i.Description.ToLower());
                        throw new Exception(msg);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: Initialize clears the old state first, then the stored indexes are read,
        /// which also updates _DocIsValid, and then they are applied.
        /// </summary>
        public bool PopulateCurrentIndexes()
        {
            Initialize();
            DMIndexes Idxs = GetIndexesFromDV();            
            return PopulateOnIndexes(Idxs);
        }

        /// <summary>
        /// A null input clears only the baseline and returns false. Otherwise the baseline is taken
        /// from a clone before the working set is replaced. The result is false when no document
        /// type can be derived from the indexes.
        /// </summary>
        public bool PopulateOnIndexes(DMIndexes idxs)
        {
            if (idxs == null)
            {
                _IdxsLastSaved = null;
                return false;
            }
            else
            {
                _IdxsLastSaved = (DMIndexes)idxs.Clone();
                return _SetCurrentIndexesOnDocument(idxs);
            }
        }

        /// <summary>
        /// Resets the editing state and takes the adapter's current title as both the current and
        /// the last-saved title. _DocType, the cached stamp IDs and _DocIsValid are left as they
        /// are.
        /// </summary>
        public void Initialize()
        {
            _IsClassified = false;
            _IsDirty = false;
            _IsReceivedStamped = false;
            _IdxsCurrUI = null;
            _IdxsLastSaved = null;
            _LastSavedDocType = null;
            _DocTitle = _DocAdapter.GetDocumentTitle();
            _DocTitleLastSaved = _DocTitle;
        }

        public object GetIndexValue(string IndexName)
        {
            // Until the document is classified, the title comes live from the adapter and is
            // copied into the indexes without redrawing stamps.
            if (!_IsClassified)
            {
                switch (IndexName)
                {
                    case "TS_DM_Title":
                        _DocTitle = _DocAdapter.GetDocumentTitle();
                        SetIndexValue("TS_DM_Title", _DocTitle, false);
                        return _DocTitle;
                }
            }

            if (_IdxsCurrUI == null)
                return null;

            return _IdxsCurrUI.GetSingleValue(IndexName);
        }

        /// <summary>
        /// A classified document uses the stamp IDs cached from its indexes; an unclassified one
        /// falls back to its type's defaults, or "" when there is no type.
        /// </summary>
        public string GetStampId(StampTypes StampType)
        {
            string StampId = "";
            if (_IsClassified)
                StampId = (StampType == StampTypes.Coding) ? _CodingStampId : _ReceivedStampId;
            else if (_DocType != null)
                StampId = (StampType == StampTypes.Coding) ? _DocType.CodingStampId : _DocType.ReceivedStampId;
            return StampId;
        }

        /// <summary>
        /// Steps in order: ignore an empty doc-type selection; push a title change to the adapter
        /// and stop if the adapter rejects it; skip values whose string form has not changed; store
        /// the value; and, if asked, redraw stamps when the index appears in either current stamp
        /// layout.
        /// </summary>
        public void SetIndexValue(string IndexName, object NewValue, bool SetStamps)
        {            
            if (DMDocumentHelper.IsEmptyDocTypeSelected(IndexName, NewValue, _configMediator))
                return;
            if (!_SetDocTitle(IndexName, NewValue))
                return;
            // A newly created set skips the equality check, so the first value is always stored.
            if (_IdxsCurrUI == null)
                _IdxsCurrUI = new DMIndexes();
            else if (_IndexValuesAreEqual(_IdxsCurrUI.GetSingleValue(IndexName), NewValue))
                return;

            _IdxsCurrUI[IndexName] = NewValue;

            if (SetStamps)
            {
                if (DMDocumentHelper.IndexUsedInStamp(IndexName, _CodingStampId, _stampGenerator.LayoutManager) ||
                     DMDocumentHelper.IndexUsedInStamp(IndexName, _ReceivedStampId, _stampGenerator.LayoutManager))
                { 
                    ApplyStampsToActiveDocument(false);
                }
            }
        }

        #endregion

        #region Get/Set Indexes

        /// <summary>
        /// Returns the live working set, not a copy; changes made by the caller act on this
        /// document directly.
        /// </summary>
        public DMIndexes GetCurrentIndexes()
        {
            return _IdxsCurrUI;
        }

        /// <summary>
        /// Any exception is swallowed and gives null, and each call resets _DocIsValid. That makes
        /// every re-read, including the conflict checks, a validity check too.
        /// </summary>
        public DMIndexes GetIndexesFromDV()
        {
            DMIndexes Idxs = null;
            try
            {
                Idxs = _DocAdapter.GetIndexesFromDV(_DocuVaultName, _ID);
                _DocIsValid = true;
            }
            catch (DmCypressAdapterException)
            { 
                _DocIsValid = false;
            }
            catch (Exception)
            {
                _DocIsValid = false;
            }
            return Idxs;
        }

        /// <summary>
        /// Marks the document dirty even when idxs is null. Otherwise it keeps a Clone of the
        /// caller's set, so later changes by the caller do not reach it.
        /// </summary>
        public void SetIndexes(DMIndexes idxs)
        {
            IsDirty = true;
            if (idxs == null)
            {
                _IdxsCurrUI = null;
                return;
            }

            if (_IdxsCurrUI == null)
                _IdxsCurrUI = new DMIndexes();

            _IdxsCurrUI = (DMIndexes)idxs.Clone();
        }

        public DMIndexes GetIndexes()
        {
            if (_IdxsCurrUI == null)
                return null;
            return (DMIndexes)_IdxsCurrUI.Clone();
        }

        public void RemoveIndex(string IndexName)
        {
            if (_IdxsCurrUI != null)
                _IdxsCurrUI.Remove(IndexName);
        }

        #endregion

        #region Save related

        /// <summary>
        /// Returns early, without taking the lock, when the document is invalid, was unlinked
        /// elsewhere (the indexes are then reloaded), or fails _CanSave. Lock errors other than
        /// DmCypressAdapterException propagate.
        /// </summary>
        public SaveReturnVals Save(bool checkForDataConflict)
        {
            SaveReturnVals retVal = SaveReturnVals.Succeeded;
            if (!IsDocumentValid())
                return SaveReturnVals.CannotSaveDocInvalid;

            if (this._PreSaveState == PreSaveReturnVals.DataUnlinkedExternally)
            {
                PopulateCurrentIndexes();
                return SaveReturnVals.CannotSaveDocUnlinked;
            }

            if (!_CanSave())
                return SaveReturnVals.CannotSave;

            bool lockAcquired = false;
            try
            {
                _DocAdapter.AcquireLock(_DocuVaultName, _ID);
                lockAcquired = true;
            }
            catch (DmCypressAdapterException)
            {
                return SaveReturnVals.CannotAcquireLock;
            }

            // Every return inside this block still releases the lock in finally. Those early
            // returns skip the saved event and leave PreSaveState unchanged.
            try
            {
                if (lockAcquired)
                {
                    if (checkForDataConflict && _UnderlyingDataHasChanged())
                    {
                        // _UnderlyingDataHasChanged just re-read the store, so validity is checked
                        // again before going on.
                        if (!IsDocumentValid())
                            return SaveReturnVals.CannotSaveDocInvalid;

                        _IsClassified = true;

                        if (StampExists(StampTypes.Received))
                            _IsReceivedStamped = true;

                        DialogResult res = _ResolveUnderlyingDataChangeConflict();
                        if (res == DialogResult.Cancel)
                            return SaveReturnVals.Canceled;
                        else if (res == DialogResult.No)
                        {
                            // the indexes were read again from the DocuVault: nothing is left to save
                            IsDirty = false;
                            return SaveReturnVals.CancelAndReGetFromDV;
                        }
                    }

                    // The baseline is refreshed from the store first, so a failure during the
                    // write still leaves Cancel something current to return to.
                    BackupStateForCancel();
                    ApplyStampsToActiveDocument(false);
                    _SetInUseFlags();
                    _SetDataFolderID();

                    _DocSecurity.ApplyDocSecurity(_DocuVaultName, _ID, _IdxsCurrUI);
                    retVal = _DocAdapter.Save(_DocuVaultName, _ID, _IdxsCurrUI);

                    // Logs a disassociation only when the save moves the document into TS_Unlinked
                    // from some other type or from no known type; saving an already unlinked
                    // document logs nothing.
                    if (_DocType.DocumentTypeId == "TS_Unlinked" && (_LastSavedDocType == null || _DocType.DocumentTypeId != _LastSavedDocType.DocumentTypeId))
                        Common.DVAMessageHelper.LogMessageToDV("DocDisassociated", _configMediator.OperatorList.CurrentUser.LogonId, GetTimberlineUserName(), _IdxsCurrUI);

                    // After the write the working set becomes the new baseline, so a later Cancel
                    // reverts to what was just saved.
                    if (_IdxsCurrUI == null)
                        _IdxsLastSaved = null;
                    else
                        _IdxsLastSaved = (DMIndexes)_IdxsCurrUI.Clone();

                    _LastSavedDocType = _DocType;
                    _IsClassified = true;
                    if (StampExists(StampTypes.Received))
                        _IsReceivedStamped = true;
                    IsDirty = false;
                }
            }
            finally
            {
                _DocAdapter.ReleaseLock(_DocuVaultName, _ID);
            }

            DocumentManager.OnActiveDocumentSavedEvent(this);

            //if preSave had the data unsaved code, check the SaveReturnVal as well, so that we can ask the client
            //to refresh their UI as needed
            if (retVal == SaveReturnVals.Succeeded && this.PreSaveState == DMDocument.PreSaveReturnVals.DataModifiedExternally)
                retVal = SaveReturnVals.SucceededAndNeedsRefresh;
            PreSaveState = PreSaveReturnVals.DataNormal;
            return retVal;
        }

        /// <summary>
        /// Gives an empty string when the current accounting connection info is missing or is not
        /// an AccountingConnectionInfo.
        /// </summary>
        public string GetTimberlineUserName()
        {
            string logOnName = string.Empty;
            CREPervasiveConnectionInfo info = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
            if (info != null)
                logOnName = info.UserId;

            return logOnName;
        }

        /// <summary>
        /// Does nothing for a clean document. If the stored copy changed meanwhile, the baseline is
        /// reloaded first, so the rollback goes to what is stored now, not to a stale snapshot.
        /// Always returns true.
        /// </summary>
        public bool Cancel()
        {
            if (_IsDirty)
            {
                if (_UnderlyingDataHasChanged())
                    BackupStateForCancel();
                _RevertStateOnCancel();
                _RevertStampsOnCancel(_IsClassified);
                _RevertDocTitleOnCancel();
                IsDirty = false;
            }
            return true;
        }

        public bool StampExists(StampTypes StampType)
        {
            return _DocAdapter.StampExists(_DocuVaultName, _ID, StampType);
        }

        /// <summary>
        /// Both must hold: the last store read succeeded, and the adapter reports the document
        /// valid.
        /// </summary>
        public bool IsDocumentValid()
        {
            return _DocIsValid && _DocAdapter.IsDocumentValid();
        }

        public void ApplyStampsToActiveDocument(bool ClearStampsFirst)
        {
            _DocAdapter.ApplyStampsToDocument(_stampGenerator, _DocuVaultName, _ID, _CodingStampId, 
                _ReceivedStampId, _IsReceivedStamped, ClearStampsFirst);
        }

        /// <summary>
        /// Unlike ApplyStampsToActiveDocument, this passes false for received-stamped and for
        /// clear-first.
        /// </summary>
        public void ForceRedrawAllStampsOnActiveDocument()
        {
            _DocAdapter.ApplyStampsToDocument(_stampGenerator, _DocuVaultName, _ID, _CodingStampId,
                _ReceivedStampId, false, false);
        }

        public event OnDataHasChangedBeforeSaveHandler OnDataHasChangedBeforeSaveEvent;
        #endregion

        #region Backup/Cancel Related

        /// <summary>
        /// Pairs with CancelTmpIdxsBackup: it snapshots the working set so a short edit can be
        /// rolled back without touching the saved baseline.
        /// </summary>
        public void StartTempIdxsBackup()
        {
            if (_IdxsCurrUI == null)
                _IdxsTmpBackup = null;
            else
                _IdxsTmpBackup = (DMIndexes)_IdxsCurrUI.Clone();
        }

        /// <summary>
        /// Restores the snapshot only when the document is dirty, then redraws the one stamp named
        /// by StampId, with its type taken from the ID.
        /// </summary>
        public void CancelTmpIdxsBackup(string StampId)
        {
            if (_IsDirty)
            { 
                if (_IdxsTmpBackup == null)
                    _IdxsCurrUI = null;
                else
                    _IdxsCurrUI = (DMIndexes)_IdxsTmpBackup.Clone();

                StampTypes StampType = DMDocumentHelper.GetStampTypeForStampId(StampId);
                _DocAdapter.ApplyStampToDocument(_stampGenerator, _DocuVaultName, _ID, StampId, StampType, _IsReceivedStamped, false);
            }
        }

        public void Redraw()
        {
            _DocAdapter.Redraw();
        }

        /// <summary>
        /// The baseline comes from the store, not from memory. Like every store read, it also
        /// resets _DocIsValid.
        /// </summary>
        public void BackupStateForCancel()
        {
            _IdxsLastSaved = GetIndexesFromDV();
            _LastSavedDocType = DMDocumentHelper.GetDocTypeFromIndexes(_IdxsLastSaved, _configMediator);
        }

        #endregion

        #region Delete/Unlink

        /// <summary>
        /// Uses a separate adapter connection, disconnected in finally even if the delete throws.
        /// The deletion is logged with the in-memory indexes, and only when more than one index is
        /// loaded.
        /// </summary>
        public void DeleteDocument()
        {
            CypressDVAAdapterDocuments cypAdapter = new CypressDVAAdapterDocuments();
            try
            {
                cypAdapter.Connect(_DocuVaultName, _DocuVaultServer);
                cypAdapter.DeleteDocument(this.ID);
                if (_IdxsCurrUI != null && _IdxsCurrUI.Count > 1)
                    Common.DVAMessageHelper.LogMessageToDV("DocDeleted", _configMediator.OperatorList.CurrentUser.LogonId, GetTimberlineUserName(), _IdxsCurrUI);
            }
            finally
            {
                cypAdapter.Disconnect();
            }
        }

        /// <summary>
        /// Needs a loaded working set; a null one makes Clone throw. The new indexes are built from
        /// the old type toward TS_Unlinked. The stamp IDs are computed while _DocType still holds
        /// the old type, and only then does _DocType switch.
        /// </summary>
        public void Unlink()
        {
            DMIndexes oldIdxs = (DMIndexes)_IdxsCurrUI.Clone();
            _IdxsCurrUI.Clear();
            _IdxsCurrUI = null;
            
            DocumentType UnlinkedDocType = _configMediator.DocumentTypeList.DocTypeCollection["TS_Unlinked"];
            _IdxsCurrUI = DMDocumentHelper.GetIndexesAfterUnlink(false, _DocType, UnlinkedDocType, oldIdxs);
            _SetStampsData();
            _DocType = UnlinkedDocType;
            IsDirty = true;
        }

        /// <summary>
        /// Needs a loaded working set. It does not set IsDirty.
        /// </summary>
        public void Link()
        {
            //Set the Linked index to true
            _IdxsCurrUI["TS_DM_Linked"] = CypressTypeConverter.GetCypressBoolean("true");
        }

        #endregion


        #region Capabilities
        public bool CanRoute()
        { 
            return _DocIsValid && _DocAdapter.CanRoute(); 
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// With no subscriber the answer stays Yes and the save overwrites the stored copy. A
        /// handler replies through args.UserResponse. On No, the indexes and baseline are reloaded
        /// from the store and the stamps redrawn, before Save returns.
        /// </summary>
        private DialogResult _ResolveUnderlyingDataChangeConflict()
        {
            DialogResult res = DialogResult.Yes;
            if (this.OnDataHasChangedBeforeSaveEvent != null)
            {
                OnDataHasChangedBeforeSaveEventArgs args = new OnDataHasChangedBeforeSaveEventArgs(DialogResult.Yes);
                this.OnDataHasChangedBeforeSaveEvent(this, args);

                res = args.UserResponse;
                if (res == DialogResult.No)
                {
                    this.PopulateCurrentIndexes();
                    this.BackupStateForCancel();
                    this._RevertStampsOnCancel(this._IsClassified);
                }
            }

            return res;
        }

        /// <summary>
        /// _DocTitleLastSaved holds the title from before the latest title change (see
        /// _SetDocTitle), so this rolls back one title edit.
        /// </summary>
        private void _RevertDocTitleOnCancel()
        {
            _DocTitle = _DocTitleLastSaved;
            _DocAdapter.SetDocumentTitle(_DocuVaultName, _ID, _DocTitle);
        }

        /// <summary>
        /// A classified document gets its stamps redrawn from the cached IDs; an unclassified one
        /// has all stamps removed.
        /// </summary>
        private void _RevertStampsOnCancel(bool isClassified)
        {
            if (isClassified)
                ApplyStampsToActiveDocument(false);
            else
                _DocAdapter.ClearStamps(_DocuVaultName, _ID);
        }

        /// <summary>
        /// The stamp IDs are read back from the restored indexes, so they match the state being
        /// restored, not the edited one.
        /// </summary>
        private void _RevertStateOnCancel()
        {
            if (_IdxsLastSaved == null)
                _IdxsCurrUI = null;
            else
                _IdxsCurrUI = (DMIndexes)_IdxsLastSaved.Clone();
            _DocType = _LastSavedDocType;
            _CodingStampId = DMDocumentHelper.GetStampIdFromIndexes(StampTypes.Coding, _IdxsCurrUI);
            _ReceivedStampId = DMDocumentHelper.GetStampIdFromIndexes(StampTypes.Received, _IdxsCurrUI);
        }

        /// <summary>
        /// Needs _DocType and _IdxsCurrUI to be non-null, which _CanSave ensures before Save gets
        /// here. Enumerating the set yields the index names.
        /// </summary>
        private void _SetInUseFlags()
        {
            _configMediator.DocumentTypeList.SetDocTypeUsed(_DocType.DocumentTypeId);
            foreach (string key in _IdxsCurrUI)
            {
                _configMediator.IndexList.SetCustomIndexUsed(key);
            }
        }

        /// <summary>
        /// Re-reads the store. A doc type that differs from the last-saved type counts as a change.
        /// If nothing could be read, a change is reported only when the baseline had entries.
        /// Example: a null baseline and a failed read give false.
        /// </summary>
        private bool _UnderlyingDataHasChanged()
        {
            DMIndexes diskIdxs = GetIndexesFromDV();
            DocumentType docTypeFromDisk = DMDocumentHelper.GetDocTypeFromIndexes(diskIdxs, _configMediator);
            if (docTypeFromDisk != null && _LastSavedDocType != null && docTypeFromDisk.DocumentTypeId != _LastSavedDocType.DocumentTypeId)
                return true;

            if (diskIdxs == null)
                return (_IdxsLastSaved != null && _IdxsLastSaved.Count > 0);
            else
                return !diskIdxs.IndexesAreEqual(_IdxsLastSaved);
        }

        /// <summary>
        /// The Coding ID comes from the current document type. The Received ID is chosen by the
        /// adapter from the received-stamped flag, the cached ID and the type's default.
        /// </summary>
        private string _GetStampIdForNewDocType(StampTypes StampType)
        {
            string StampId = "";
            if (StampType == StampTypes.Coding)
                StampId = _DocType.CodingStampId;
            else
                StampId = _DocAdapter.GetReceivedStampId(_IsReceivedStamped, _ReceivedStampId, _DocType.ReceivedStampId);
            return StampId;
        }

        /// <summary>
        /// Returns the chosen ID even when idxs is null, so callers still cache it.
        /// </summary>
        private string _SetStampIndex(DMIndexes idxs, StampTypes stampType)
        {
            string sIndexName = DMDocumentHelper.GetIndexNameForStampType(stampType);
            string sStampId = _GetStampIdForNewDocType(stampType);
            if (idxs != null)
                idxs[sIndexName] = sStampId;
            return sStampId;
        }

        private void _SetStampsData()
        {
            _CodingStampId = _SetStampIndex(_IdxsCurrUI, StampTypes.Coding);
            _ReceivedStampId = _SetStampIndex(_IdxsCurrUI, StampTypes.Received);
        }

        /// <summary>
        /// Saving needs a non-empty working set, a document type, unsaved edits, a positive ID,
        /// stamping allowed and a valid document.
        /// </summary>
        private bool _CanSave()
        {
            return (_IdxsCurrUI != null && _IdxsCurrUI.Count > 0 && _DocType != null && _IsDirty && _ID > 0 && _IsStampingAllowed && IsDocumentValid());
        }

        private void _SetCachedStampIds(DMIndexes Idxs)
        {
            _CodingStampId = DMDocumentHelper.GetStampIdFromIndexes(StampTypes.Coding, Idxs);
            _ReceivedStampId = DMDocumentHelper.GetStampIdFromIndexes(StampTypes.Received, Idxs);
        }

        /// <summary>
        /// The last-saved type is set even when it comes out null. A null type returns false and
        /// leaves the working set as it was.
        /// </summary>
        private bool _SetCurrentIndexesOnDocument(DMIndexes Idxs)
        {
            _DocType = DMDocumentHelper.GetDocTypeFromIndexes(Idxs, _configMediator);
            _LastSavedDocType = _DocType;
            if (_DocType == null)
                return false;

            if (Idxs == null)
                _IdxsCurrUI = null;
            else
                _IdxsCurrUI = (DMIndexes)Idxs.Clone();

            _SetCachedStampIds(Idxs);
            _IsClassified = true;
            if (StampExists(StampTypes.Received))
                _IsReceivedStamped = true;

            return true;
        }

        /// <summary>
        /// The clone is needed because the working set is cleared and then refilled in place from
        /// the old values, based on the old and new document types.
        /// </summary>
        private void _PrefillWithPreviousEdits()
        {
            if (_IdxsCurrUI == null)
                _IdxsCurrUI = new DMIndexes();

            DMIndexes OldIndexValues = (DMIndexes)_IdxsCurrUI.Clone();
            DocumentType OldDocType = DMDocumentHelper.GetDocTypeFromIndexes(OldIndexValues, _configMediator);
            _IdxsCurrUI.Clear();
            DMDocumentHelper.PrefillIndexesFromOld(false, OldDocType, _DocType, _stampGenerator.LayoutManager, OldIndexValues, _IdxsCurrUI);
        }

        /// <summary>
        /// Compares string forms, so 5 and "5" count as equal. A null on either side counts as
        /// unequal, so the new value is always written.
        /// </summary>
        private bool _IndexValuesAreEqual(object OldValue, object NewValue)
        {
            return (OldValue != null && NewValue != null && OldValue.ToString() == NewValue.ToString());
        }

        /// <summary>
        /// NewValue must be non-null for the title index. The title fields are updated before the
        /// adapter call, so they keep the new title even when the adapter rejects it.
        /// </summary>
        private bool _SetDocTitle(string IndexName, object NewValue)
        {
            if (IndexName == "TS_DM_Title")
            {
                _DocTitleLastSaved = _DocTitle;
                _DocTitle = NewValue.ToString();
                if (!_DocAdapter.SetDocumentTitle(_DocuVaultName, _ID, _DocTitle))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Generates an ID only when none exists, so a document keeps its DM doc ID across type
        /// changes.
        /// </summary>
        private void _SetDMDocID()
        {
            if (DMDocID == "")
            {
                if (_IdxsCurrUI == null)
                    _IdxsCurrUI = new DMIndexes();
                _IdxsCurrUI["TS_DM_DocID"] = DMDocumentHelper.GetNewDmDocId();
            }
        }

        /// <summary>
        /// Copies the global DataFolderID from service state into the indexes, even when that value
        /// is null, and only when service state exists.
        /// </summary>
        private void _SetDataFolderID()
        {
            if (this.ConfigMediator != null && this.ConfigMediator.ServiceManager.ServiceState != null)
            {
                ServiceState state = this.ConfigMediator.ServiceManager.ServiceState;
                string folderId = (string)state.GetValue("DataFolderID", ServiceStateScope.Global);
                if (_IdxsCurrUI == null)
                {
                    _IdxsCurrUI = new DMIndexes();
                }
                _IdxsCurrUI["TS_DM_DataFolderId"] = folderId;
            }
        }
        #endregion

        #region Private members

        private int _ID = 0;
        private string _DocuVaultName;
        private string _DocuVaultServer;
        /// <summary>
        /// The working set the UI edits; null means nothing is loaded.
        /// </summary>
        private DMIndexes _IdxsCurrUI;
        /// <summary>
        /// Baseline from the last load, save or backup; used for conflict detection and Cancel.
        /// </summary>
        private DMIndexes _IdxsLastSaved;
        private bool _IsClassified = false;
        private bool _IsDirty = false;
        /// <summary>
        /// Gates both document type changes and saves.
        /// </summary>
        private bool _IsStampingAllowed = true;
        private string _CodingStampId = "";
        private string _ReceivedStampId = "";
        private bool _IsReceivedStamped = false;
        private StampGenerator _stampGenerator;
        private DocumentType _DocType;
        private DocumentType _LastSavedDocType;
        private IDocumentAdapter _DocAdapter;
        private ConfigurationMediator _configMediator;
        private DMDocumentSecurity _DocSecurity;
        /// <summary>
        /// Set by each store read in GetIndexesFromDV; starts true.
        /// </summary>
        private bool _DocIsValid = true;
        private string _DocTitle;
        private string _DocTitleLastSaved;
        /// <summary>
        /// Snapshot owned by StartTempIdxsBackup and CancelTmpIdxsBackup.
        /// </summary>
        private DMIndexes _IdxsTmpBackup;
        private PreSaveReturnVals _PreSaveState = PreSaveReturnVals.DataNormal;
        #endregion
    }

    public class OnDocumentDirtyChangeEventArgs : EventArgs
    { 
        public bool IsDirty;
        public OnDocumentDirtyChangeEventArgs(bool IsDirty)
        { 
            this.IsDirty = IsDirty;
        }
    }

    /// <summary>
    /// Passed to OnDataHasChangedBeforeSaveEvent handlers. UserResponse starts as Yes and the
    /// handler overwrites it with Yes, No or Cancel.
    /// </summary>
    public class OnDataHasChangedBeforeSaveEventArgs : EventArgs
    {
        public System.Windows.Forms.DialogResult UserResponse;
        public OnDataHasChangedBeforeSaveEventArgs(System.Windows.Forms.DialogResult UserResponse)
        {
            this.UserResponse = UserResponse;
        }
    }
}
