/*
 * Tracks the documents selected in the viewer as a list and keeps one of them cached as the active
 * document. The constructor picks an adapter by control type and subscribes to its events. Most
 * adapter events lead to re-reading the selection, caching the active document, filling its
 * indexes, activating its stamps, and then re-raising the event to the host with this object as
 * sender. Private flags pass state between handlers across one Before/After event pair. Each
 * handler catches adapter exceptions and reports them through the adapter-exception event instead
 * of letting them escape.
 */
using System;
using Sage.DocumentManagement.Common;
using System.Collections;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// CollectionBase supplies List and Count. The list is rebuilt from the viewer's selection on
	/// every refresh, so entries are replaced rather than updated in place.
	/// </summary>
	public class DMDocuments : CollectionBase, IDisposable
	{
		public event BeforeDocumentChangeEventHandler BeforeDocumentChange;
		public event AfterDocumentChangeEventHandler AfterDocumentChange;
		public event OnStampActivateEventHandler OnStampActivate;
		public event OnStampAllowedEventHandler OnStampAllowed;
		public event OnSelectionChangedEventHandler OnSelectionChanged;
		/// <summary>
		/// Write-only. The value reaches a document only when it next becomes the cached active
		/// document, so a new generator takes effect at the next refresh.
		/// </summary>
		public StampGenerator StampGeneratorRef
		{
			set 
			{ 
				_StampGenerator = value;
			}
		}
		public event OnDocumentDirtyChangeEventHandler OnDirtyChangeEvent;
		public event OnDataHasChangedBeforeSaveHandler OnDataHasChangedBeforeSaveEvent;
		public event AfterPageCountChangedEventHandler AfterPageCountChanged;
		public event AfterDocStatusChangedEventHandler AfterDocStatusChanged;
		public event BeforePageMovedEventHandler BeforePageMoved;
		public event AfterDocumentRefreshedEventHandler AfterDocumentRefreshed;
		public event OnCypressAdapterExceptionEventHandler OnCypressAdapterException;
		public event AfterTicketViewChangeEventHandler AfterTicketViewChange;
		public event AfterPageViewChangeEventHandler AfterPageViewChange;
		public event OnSelChangedEventHandler OnSelChanged;
		/// <summary>
		/// Chooses whether Save classifies only the active document or every selected document of
		/// the same type.
		/// </summary>
		public enum MultiDocClassifyMode
		{
			ActiveDocOnly	= 0,
			AllDocs			= 1
		}
		/// <summary>
		/// Set when a page-count change finds no active document. It makes the next
		/// AfterDocumentChange refresh and re-raise even if the document ID has not changed, and it
		/// is cleared after that one forced refresh.
		/// </summary>
		bool _ForceBatchChangeEvent = false;
		/// <summary>
		/// Last value reported by OnStampAllowed. It is copied into each new active document and
		/// checked by CanClassify.
		/// </summary>
		bool _IsStampingAllowed = true;
		/// <summary>
		/// True from BeforeDocumentChange until the matching AfterDocumentChange, which then always
		/// refreshes.
		/// </summary>
		bool _DocumentChanging = false;
		/// <summary>
		/// Set by AfterPageMoved and consumed by the next AfterDocumentChange, which re-applies
		/// stamps and clears it.
		/// </summary>
		bool _ApplyStampsAfterPageMoved = false;
		/// <summary>
		/// Keyed by document ID as a string. Only Error and Pending statuses are stored, and an ID
		/// with no entry counts as ready.
		/// </summary>
		DMDocumentStatus _DocsStatus = new DMDocumentStatus();
		/// <summary>
		/// Written by both the ticket view and page view events, so whichever of them arrived last
		/// decides whether saving is allowed.
		/// </summary>
		bool _CurrentViewAllowsSave = true;
		/// <summary>
		/// True while this class itself calls SetActiveDocument. The adapter events that call
		/// raises are then ignored, so they do not start another refresh or reach the host as user
		/// changes.
		/// </summary>
		bool _SettingActiveDoc = false;
		DMDocument _ActiveDoc;
		StampGenerator _StampGenerator;
		public delegate bool ToActivateStamp();
		/// <summary>
		/// Multicast veto hook. _ActivateDocStamps asks each subscriber in order and stops at the
		/// first one that returns false.
		/// </summary>
		public ToActivateStamp OnActivatingStampOnActiveDocument;
		IDocumentAdapter _DocAdapter;
		ConfigurationMediator _configMediator;

		DMDocuments(){}

		/// <summary>
		/// Inbox and Query controls get the inbox/query adapter, and every other control type gets
		/// the scan adapter. Event subscription must come last because it needs _DocAdapter.
		/// </summary>
		public DMDocuments(CypressAdapter ocxAdapter, ConfigurationMediator configMediator)
		{
			_configMediator = configMediator;
			CypressAdapter.CypressControlTypes ControlType = ocxAdapter.GetControlType();
			if(ControlType == CypressAdapter.CypressControlTypes.Inbox  || 
				ControlType == CypressAdapter.CypressControlTypes.Query)
				_DocAdapter = new InboxQueryDocumentAdapter(ocxAdapter);
			else
				_DocAdapter = new ScanDocumentAdapter(ocxAdapter);
			_SetupEventHandlers(true);
		}

		/// <summary>
		/// Lazily re-reads the viewer selection only when nothing is cached. The result can still
		/// be null when the viewer reports no active document.
		/// </summary>
		public DMDocument GetActiveDocument()
		{
			if(_ActiveDoc == null)
				_GetActiveDocumentAndPopulate(false);
			return _ActiveDoc;
		}

		/// <summary>
		/// Uses cached state only and never refreshes. Exactly one selected document is required,
		/// so two selected documents give false even if the active one is valid and ready.
		/// </summary>
		public bool CanClassify()
		{
			return (_ActiveDoc != null && 
				_ActiveDoc.IsDocumentValid() && 
				_IsStampingAllowed && 
				_IsDocStatusValid(_ActiveDoc.ID) &&
				_CurrentViewAllowsSave &&
				Count == 1);
		}

		/// <summary>
		/// A Query control needs only a cached active document. Other controls ask that document,
		/// or the adapter when no document is cached.
		/// </summary>
		public bool CanRoute()
		{
			CypressAdapter.CypressControlTypes ctrlType = _DocAdapter.GetCypressAdapter().GetControlType();
			if(ctrlType == CypressAdapter.CypressControlTypes.Query)
				return(_ActiveDoc != null);
			else
			{
				if(_ActiveDoc == null)
					return (_DocAdapter.CanRoute());
				return _ActiveDoc.CanRoute();
			}
		}

		public void Refresh(bool getIndexesOnNonActiveDocs)
		{
			// The short-circuit means that when the current view disallows saving, the selection
			// is not re-read at all. The host is notified only when the active document's indexes
			// were populated.
			if(_CurrentViewAllowsSave && _GetActiveDocumentAndPopulate(getIndexesOnNonActiveDocs))
			{
				if(_ActiveDoc != null)
				{
					try
					{
						// Redraw failures are swallowed so that the refreshed event is still
						// raised.
						_ActiveDoc.Redraw();
					}
					catch(DmCypressAdapterException)
					{
						// since we do not know if the redaw will effect any stamps,
						// we can't be sure if we should set any other event arguments.
					}

					if (AfterDocumentRefreshed != null) 
					{
						AfterDocumentRefreshed(this, new AfterDocumentRefreshedEventArgs());
					}
				}
			}
		}

		/// <summary>
		/// Any value outside the two enum members returns InvalidSaveMode without saving anything.
		/// </summary>
		public DMDocument.SaveReturnVals Save(DocumentType DocType, MultiDocClassifyMode ClassifyMode)
		{
			switch(ClassifyMode)
			{
				case MultiDocClassifyMode.ActiveDocOnly:
					return _ClassifyActiveDocOnly(DocType);
				case MultiDocClassifyMode.AllDocs:
					return _ClassifyAllDocuments(DocType);
				default:
					return DMDocument.SaveReturnVals.InvalidSaveMode;
			}
		}

		/// <summary>
		/// _SetCachedActiveDoc subscribes to each new active document, so the old one must be
		/// unsubscribed here. Otherwise a dropped document would keep raising events through this
		/// object.
		/// </summary>
		public void ClearActiveDocuments()
		{
			this.List.Clear();
			if(_ActiveDoc != null)
			{
				_ActiveDoc.OnDirtyChangeEvent -= new OnDocumentDirtyChangeEventHandler(this.Doc_OnDirtyChange);
				_ActiveDoc.OnDataHasChangedBeforeSaveEvent -= new OnDataHasChangedBeforeSaveHandler(this.Doc_OnDataHasChangedBeforeSave);
			}
			_ActiveDoc = null;
		}

		public virtual DMDocument this[int Index]
		{
			get { return (DMDocument) List[Index]; }
		}

		public virtual void Add(DMDocument NewDoc)
		{
			List.Add(NewDoc);
		}

		public virtual void Remove(int Index)
		{
			// Rejects bad indexes with a general exception before List.RemoveAt would throw its
			// own.
			if(Index > Count - 1 || Index < 0)
				throw new System.Exception("Index out of bounds");
			List.RemoveAt(Index);
		}

		public void Dispose ()
		{
			// Only detaches the handlers. The list and the cached document are left as they are.
			_SetupEventHandlers(false);
		}

		/// <summary>
		/// True subscribes and false unsubscribes. Removal works because delegates built from the
		/// same instance method compare equal.
		/// </summary>
		private void _SetupEventHandlers(bool AddEvents)
		{
			_DocAdapter.SetupEventHandlers(AddEvents);
			if(AddEvents)
			{
				_DocAdapter.BeforeDocumentChange += new BeforeDocumentChangeEventHandler(this.Docs_BeforeDocumentChange);
				_DocAdapter.AfterDocumentChange += new AfterDocumentChangeEventHandler(this.Docs_AfterDocumentChange);
				_DocAdapter.OnStampActivate += new OnStampActivateEventHandler(this.Docs_OnStampActivate);
				_DocAdapter.OnStampAllowed += new OnStampAllowedEventHandler(this.Docs_OnStampAllowed);
				_DocAdapter.OnInactiveStampDblClicked += new OnInactiveStampDblClickedEventHandler(this.Docs_OnInactiveStampDblClicked);
				_DocAdapter.OnInactiveStampClicked += new OnInactiveStampClickedEventHandler(this.Docs_OnInactiveStampClicked);
				_DocAdapter.OnSelectionChanged += new OnSelectionChangedEventHandler(this.Docs_OnSelectionChanged);
				_DocAdapter.AfterPageCountChanged += new AfterPageCountChangedEventHandler(this.Docs_AfterPageCountChanged);
				_DocAdapter.BeforePageMoved += new BeforePageMovedEventHandler(this.Docs_BeforePageMoved);
				_DocAdapter.AfterPageMoved += new AfterPageMovedEventHandler(this.Docs_AfterPageMoved);
				_DocAdapter.AfterDocStatusChanged += new AfterDocStatusChangedEventHandler(this.Docs_AfterDocStatusChanged);
				_DocAdapter.AfterTicketViewChange += new AfterTicketViewChangeEventHandler(this.Docs_AfterTicketViewChange);
				_DocAdapter.AfterPageViewChange += new AfterPageViewChangeEventHandler(this.Docs_AfterPageViewChange);
				_DocAdapter.OnSelChanged += new OnSelChangedEventHandler(this.Docs_OnSelChanged);
			}
			else
			{
				_DocAdapter.BeforeDocumentChange -= new BeforeDocumentChangeEventHandler(this.Docs_BeforeDocumentChange);
				_DocAdapter.AfterDocumentChange -= new AfterDocumentChangeEventHandler(this.Docs_AfterDocumentChange);
				_DocAdapter.OnStampActivate -= new OnStampActivateEventHandler(this.Docs_OnStampActivate);
				_DocAdapter.OnStampAllowed -= new OnStampAllowedEventHandler(this.Docs_OnStampAllowed);
				_DocAdapter.OnInactiveStampDblClicked -= new OnInactiveStampDblClickedEventHandler(this.Docs_OnInactiveStampDblClicked);
				_DocAdapter.OnInactiveStampClicked -= new OnInactiveStampClickedEventHandler(this.Docs_OnInactiveStampClicked);
				_DocAdapter.OnSelectionChanged -= new OnSelectionChangedEventHandler(this.Docs_OnSelectionChanged);
				_DocAdapter.AfterPageCountChanged -= new AfterPageCountChangedEventHandler(this.Docs_AfterPageCountChanged);
				_DocAdapter.BeforePageMoved -= new BeforePageMovedEventHandler(this.Docs_BeforePageMoved);
				_DocAdapter.AfterPageMoved -= new AfterPageMovedEventHandler(this.Docs_AfterPageMoved);
				_DocAdapter.AfterDocStatusChanged -= new AfterDocStatusChangedEventHandler(this.Docs_AfterDocStatusChanged);
				_DocAdapter.AfterTicketViewChange -= new AfterTicketViewChangeEventHandler(this.Docs_AfterTicketViewChange);
				_DocAdapter.AfterPageViewChange -= new AfterPageViewChangeEventHandler(this.Docs_AfterPageViewChange);
				_DocAdapter.OnSelChanged -= new OnSelChangedEventHandler(this.Docs_OnSelChanged);
			}
		}

		/// <summary>
		/// Returns true when there is an active document and all listed documents share its type
		/// description, compared case-insensitively. For example, types "Invoice", "INVOICE" give
		/// true, and "Invoice", "Memo" give false. With zero or one listed document it returns
		/// true.
		/// </summary>
		bool _CheckMultipleDocsCanClassify()
		{
			DMDocument Doc;
			string DocType;
			bool DocSelected = false;
			Doc = GetActiveDocument();
			if(Doc == null)
				return(false);
			else
			{
				if(List.Count > 1)
				{
					DocType = Doc.DocType.Description;
					foreach(DMDocument MultDoc in List)
						if(String.Compare(DocType, MultDoc.DocType.Description, true) != 0)
						{
							DocSelected = false;
							break;
						}
						else
							DocSelected = true;
				}
				else
					DocSelected = true;
			}
			return(DocSelected);
		}

		DMDocument.SaveReturnVals _ClassifyActiveDocOnly(DocumentType DocType)
		{
			DMDocument Doc = GetActiveDocument();
			if(Doc != null)
				return(Doc.Save(true));
			else
				return DMDocument.SaveReturnVals.CannotSave;
		}

		/// <summary>
		/// Copies the active document's current indexes to every listed document whose type
		/// description matches (case-insensitive), saving each one. It stops at the first result
		/// other than Succeeded, leaving later documents unsaved. For example, with types A, B and
		/// A and the active document of type A, the first and third are saved. An empty description
		/// or no active document saves nothing and returns Succeeded.
		/// </summary>
		DMDocument.SaveReturnVals _ClassifyAllDocuments(DocumentType DocType)
		{
			DMDocument.SaveReturnVals	ReturnVal = DMDocument.SaveReturnVals.Succeeded;
			DMDocument	ActiveDoc = GetActiveDocument();
			if(ActiveDoc != null)
			{
				DMIndexes	CurrentIndexes = ActiveDoc.GetCurrentIndexes();
				System.String	CurDocType = ActiveDoc.DocType.Description;
				if(CurDocType.Length > 0)
				{
					foreach(DMDocument Doc in List)
					{
						if(System.String.Compare(CurDocType, Doc.DocType.Description, true) == 0)
						{
							Doc.SetIndexes(CurrentIndexes);
							ReturnVal = Doc.Save(true);
							if(ReturnVal != DMDocument.SaveReturnVals.Succeeded)
								break;
						}
					}
				}
			}
			return(ReturnVal);
		}

		/// <summary>
		/// Prefers the list's own instance, so edits to the active document are the ones seen when
		/// classifying all documents. If the ID is not in the list, a new document is created
		/// outside the list.
		/// </summary>
		void _SetCachedActiveDoc(int DocID)
		{
			_ActiveDoc = null;
			foreach(DMDocument Doc in List)
			{
				if(Doc.ID == DocID)
				{
					_ActiveDoc = Doc;
					break;
				}
			}
			if(_ActiveDoc == null)
			{
				_ActiveDoc = new DMDocument(_DocAdapter, _configMediator);
				_ActiveDoc.ID = DocID;
			}
			_ActiveDoc.StampGeneratorRef = _StampGenerator;
			_ActiveDoc.IsStampingAllowed = _IsStampingAllowed;
			_ActiveDoc.OnDirtyChangeEvent += new OnDocumentDirtyChangeEventHandler(this.Doc_OnDirtyChange);
			_ActiveDoc.OnDataHasChangedBeforeSaveEvent += new OnDataHasChangedBeforeSaveHandler(this.Doc_OnDataHasChangedBeforeSave);
		}

		void _AddDocumentToList(int DocID)
		{
			DMDocument Doc = new DMDocument(_DocAdapter, _configMediator);
			Doc.ID = DocID;
			Add(Doc);
		}

		/// <summary>
		/// Rebuilds the list from the viewer selection, where ID 0 means none. For example, if the
		/// previous active document was 42, the adapter now reports 0, and 3 documents are
		/// selected, then 42 stays active. If both IDs are 0, the list stays empty and no document
		/// is active.
		/// </summary>
		void _GetSelectedDocuments()
		{
			int PreviousDocID = 0;
			if(_ActiveDoc != null)
				PreviousDocID = _ActiveDoc.ID;
			ClearActiveDocuments();
			int CurrentDocID = _DocAdapter.GetActiveDocument();
			int NumDocs = _DocAdapter.NumDocumentsSelected();
			if(CurrentDocID == 0 && PreviousDocID != 0 && NumDocs > 1)
				CurrentDocID = PreviousDocID;
			else if(CurrentDocID == 0)
				return;
			int GetDocID = 0;
			int ActiveDocIndex = 0;
			// A zero ID ends the loop and the active document is added in its place. If the active
			// ID is never seen, ActiveDocIndex stays 0 and the first selected document is made
			// active.
			for(int i = 0; i < NumDocs; ++i)
			{
				GetDocID = _DocAdapter.GetSelectedDocument(i);
				if(GetDocID == CurrentDocID)
					ActiveDocIndex = i;
				if(GetDocID == 0)
				{
					_AddDocumentToList(CurrentDocID);
					break;
				}
				_AddDocumentToList(GetDocID);
			}
			_SetCachedActiveDoc(CurrentDocID);
			// The index is pushed back to the viewer only for a multi-selection. The finally block
			// resets the flag even if the adapter throws, so later events are not ignored forever.
			if(NumDocs > 1)
			{
				try
				{
					_SettingActiveDoc = true;
					_DocAdapter.SetActiveDocument(ActiveDocIndex);
				}
				finally
				{
					_SettingActiveDoc = false;
				}
			}
		}

		/// <summary>
		/// Returns true only when the active document's indexes were populated and its stamps
		/// activated. Populating the other documents does not affect the result.
		/// </summary>
		bool _GetActiveDocumentAndPopulate(bool getIndexesOnNonActiveDocs)
		{
			bool Ret = false;
			_GetSelectedDocuments();
			if(_ActiveDoc != null)
			{
				if(_ActiveDoc.PopulateCurrentIndexes())
				{
					_ActivateDocStamps();
					Ret = true;
				}
			}
			if(getIndexesOnNonActiveDocs)
			{
				PopulateNonActiveDocs();
			}
			return(Ret);
		}

		/// <summary>
		/// Opens one connection using the first listed document's vault name and server, and reuses
		/// it to fetch indexes for every other document. Any exception ends the loop quietly and
		/// leaves the remaining documents unfilled. Disconnect always runs.
		/// </summary>
		private void PopulateNonActiveDocs()
		{
			if(this.Count == 0 || _ActiveDoc == null)
				return;
			int activeDocId = _ActiveDoc.ID;
			CypressDVAAdapterDocuments a = new CypressDVAAdapterDocuments();
			try
			{
				DMDocument doc = (DMDocument)this.List[0];
				a.Connect(doc.DocuVaultName, doc.DocuVaultServer);

				foreach (DMDocument doc2 in this.List)
				{
					if (doc2.ID != activeDocId)
					{
						CypressDocId cypressId = new CypressDocId(doc2.ID, doc2.CypressDocumentType);
						DMIndexes indexes = a.GetIndexes(cypressId);
						doc2.Initialize();
						doc2.PopulateOnIndexes(indexes);
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				a.Disconnect();
			}
		}

		void _ActivateDocStamps()
		{
			if(_ActiveDoc != null)
			{
				bool	doActivateStamps = true;
				// Each subscriber is called in order, and the first false leaves stamps inactive
				// without calling the remaining subscribers. With no subscriber the stamps are activated.
				if(OnActivatingStampOnActiveDocument != null)
				foreach(ToActivateStamp d in OnActivatingStampOnActiveDocument.GetInvocationList())
				{
					doActivateStamps = d();
					if(!doActivateStamps)
						break;
				}
				if (doActivateStamps)
					_ActiveDoc.DocAdapter.ActivateStamps(_ActiveDoc.DocuVaultName, _ActiveDoc.ID, _ActiveDoc.IsReceivedStamped);
			}
			
		}

		/// <summary>
		/// An ID with no stored status counts as valid, and a stored status counts as valid only if
		/// it is Ready.
		/// </summary>
		bool _IsDocStatusValid(int DocID)
		{
			object Val = _DocsStatus[DocID.ToString()];
			if(Val == null)
				return(true);
			else
				return(((CypressAdapter.DocumentStatus) Val == CypressAdapter.DocumentStatus.Ready));
		}

		/// <summary>
		/// For example, when document 7 reports Pending, CanClassify returns false for it until a
		/// Released status removes the entry. Statuses other than Error, Pending and Released leave
		/// any existing entry unchanged.
		/// </summary>
		void _UpdateDocStatus(int DocID, CypressAdapter.DocumentStatus DocStatus)
		{
			if(DocStatus == CypressAdapter.DocumentStatus.Error || DocStatus == CypressAdapter.DocumentStatus.Pending)
				_DocsStatus.Add(DocID.ToString(), DocStatus);
			else if(DocStatus == CypressAdapter.DocumentStatus.Released)
				_DocsStatus.Remove(DocID.ToString());
		}


		void Docs_BeforeDocumentChange(object sender, BeforeDocumentChangeEventArgs e)
		{
			try
			{
				// Marks a change in progress so that the following AfterDocumentChange refreshes
				// even when the document ID is unchanged.
				_DocumentChanging = true;
				if (BeforeDocumentChange != null) 
				{
					BeforeDocumentChange(this, e);
				}
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		void Docs_AfterDocumentChange(object sender, AfterDocumentChangeEventArgs e)
		{
			try
			{
				// Events raised by this class's own SetActiveDocument call skip everything here,
				// including the flag resets.
				if(!_SettingActiveDoc)
				{
					if( _ActiveDoc == null || 
						_ActiveDoc.ID != e.DocID ||
						e.ForceRefresh ||
						_ForceBatchChangeEvent ||
						_DocumentChanging)
					{
						_GetActiveDocumentAndPopulate(false);
						if(AfterDocumentChange != null)
							AfterDocumentChange(this, e);
						_ForceBatchChangeEvent = false;
					}
					// Stamps are re-applied after a page move whether or not a refresh happened.
					// The flag is then cleared either way.
					if(_ActiveDoc != null && _ApplyStampsAfterPageMoved)
						_ActiveDoc.ApplyStampsToActiveDocument(false);
					_ApplyStampsAfterPageMoved = false;
					_DocumentChanging = false;
				}
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		void Docs_OnStampActivate(object sender, OnStampActivateEventArgs e)
		{
			try
			{
				// With no active document, RetCode keeps the value it arrived with, and that value
				// alone decides whether the host is notified.
				if(_ActiveDoc != null)
					e.RetCode = 
						(int)_ActiveDoc.DocAdapter.StampActivate
						(	(StampTypes) e.StampType,
							_ActiveDoc.IsReceivedStamped);
				if((CypressAdapter.EventRetCodes) e.RetCode == CypressAdapter.EventRetCodes.Allowed)
				{
					if(OnStampActivate != null)
						OnStampActivate(this, e);
				}
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		void Docs_OnStampAllowed(object sender, OnStampAllowedEventArgs e)
		{
			try
			{
				// Only the value 1 allows stamping, and any other value disallows it. The flag is
				// stored for future active documents and also pushed into the current one.
				_IsStampingAllowed = (e.StampAllowed == 1);
				if(_ActiveDoc != null)
					_ActiveDoc.IsStampingAllowed = (e.StampAllowed == 1);
				if(OnStampAllowed != null)
					OnStampAllowed(this, e);
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}
		/// <summary>
		/// A double-click on an inactive stamp re-runs stamp activation, which the veto hook can
		/// still block.
		/// </summary>
		void Docs_OnInactiveStampDblClicked(object sender, OnInactiveStampDblClickedEventArgs e)
		{
			try
			{
				if(_ActiveDoc != null)
				{
					_ActivateDocStamps();
				}
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		/// <summary>
		/// A single click does the same as a double-click: it re-activates stamps, subject to the
		/// veto hook.
		/// </summary>
		void Docs_OnInactiveStampClicked(object sender, OnInactiveStampClickedEventArgs e)
		{
			try
			{
				if(_ActiveDoc != null)
				{
					_ActivateDocStamps();
				}
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		void Docs_OnSelectionChanged(object sender, OnSelectionChangedEventArgs e)
		{
			try
			{
				// Selection type 1 with no document re-reads the selection. Any other change with
				// DocID 0 clears the list. A nonzero DocID leaves the cached state alone, and the
				// host is notified in every case.
				if(e.CurrSelType == 1 && e.DocID == 0)
				{
					_GetActiveDocumentAndPopulate(false);
				}
				else if(e.DocID == 0)
				{
					ClearActiveDocuments();
				}
				
				if(OnSelectionChanged != null)
					OnSelectionChanged(this, e);
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		/// <summary>
		/// Re-raises the active document's dirty-state change with this collection as sender.
		/// </summary>
		void Doc_OnDirtyChange(object sender, OnDocumentDirtyChangeEventArgs e)
		{
			try
			{
				if(OnDirtyChangeEvent != null)
					OnDirtyChangeEvent(this, e);
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		/// <summary>
		/// Re-raises the active document's before-save data change with this collection as sender.
		/// </summary>
		void Doc_OnDataHasChangedBeforeSave(object sender, OnDataHasChangedBeforeSaveEventArgs e)
		{
			try
			{
				if(OnDataHasChangedBeforeSaveEvent != null)
					OnDataHasChangedBeforeSaveEvent(this, e);
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}
		void Docs_AfterPageCountChanged(object sender, AfterPageCountChangedEventArgs e)
		{
			try
			{
				// Pages appearing while nothing is cached trigger a refresh and force the next
				// AfterDocumentChange to refresh as well.
				if(_ActiveDoc == null && e.PageCount > 0)
				{
					_GetActiveDocumentAndPopulate(false);
					_ForceBatchChangeEvent = true;
				}
				// The adapter is given the active document's classification and indexes before any
				// clearing below, so it still sees them when the count drops to zero.
				if(_ActiveDoc != null)
					_ActiveDoc.DocAdapter.ProcessPageCountChanged(e.DBName, e.BatchID, e.PageCount, _ActiveDoc.IsClassified, _ActiveDoc.GetCurrentIndexes());
				if(e.PageCount <= 0)
				{
					ClearActiveDocuments();
				}
				if(AfterPageCountChanged != null)
					AfterPageCountChanged(this, e);
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		void Docs_BeforePageMoved(object sender, BeforePageMovedEventArgs e)
		{
			try
			{
				// The current indexes are handed to the adapter before the page leaves the
				// document.
				if(_ActiveDoc != null)
					_ActiveDoc.DocAdapter.ProcessBeforePageMoved(e.DBName, e.BatchID, _ActiveDoc.GetCurrentIndexes());
				if(BeforePageMoved != null)
					BeforePageMoved(this, e);
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		void Docs_AfterPageMoved(object sender, AfterPageMovedEventArgs e)
		{
			try
			{
				// Only sets the flag. The stamps themselves are applied by the next
				// AfterDocumentChange.
				_ApplyStampsAfterPageMoved = true;
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					this.OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		void Docs_AfterDocStatusChanged(object sender, AfterDocStatusChangedEventArgs e)
		{
			try
			{
				// The status is recorded before the host is notified, so a host handler that calls
				// CanClassify already sees it.
				_UpdateDocStatus(e.DocID, (CypressAdapter.DocumentStatus) e.DocStatus);
				if(AfterDocStatusChanged != null)
					AfterDocStatusChanged(this, e);
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		void Docs_AfterTicketViewChange(object sender, AfterTicketViewChangeEventArgs e)
		{
			try
			{
				// View type 0 allows saving. The host is not told about view changes caused by
				// this class's own SetActiveDocument call.
				_CurrentViewAllowsSave = (e.ViewType == 0);
				if(!_SettingActiveDoc && AfterTicketViewChange != null)
					AfterTicketViewChange(this, e);
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		void Docs_AfterPageViewChange(object sender, AfterPageViewChangeEventArgs e)
		{
			try
			{
				// Page view 1 allows saving, and this overrides any earlier ticket view setting.
				_CurrentViewAllowsSave = (e.PageView == 1);
				if(AfterPageViewChange != null)
					AfterPageViewChange(this, e);
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}

		/// <summary>
		/// A plain pass-through to the host, with this collection as sender.
		/// </summary>
		void Docs_OnSelChanged(object sender, OnSelChangedEventArgs e)
		{
			try
			{
				if(OnSelChanged != null)
					OnSelChanged(this, e);
			}
			catch(DmCypressAdapterException ex)
			{
				if(OnCypressAdapterException != null)
					OnCypressAdapterException(this, new OnCypressAdapterExceptionEventArgs(ex));
			}
		}
	}

	/// <summary>
	/// Carries no data. It only signals that Refresh finished redrawing the active document.
	/// </summary>
	public class AfterDocumentRefreshedEventArgs : System.EventArgs
	{
		public AfterDocumentRefreshedEventArgs() : base()
		{
		}
	}

	/// <summary>
	/// Carries the caught adapter exception in the public field exc to host handlers.
	/// </summary>
	public class OnCypressAdapterExceptionEventArgs : System.EventArgs
	{
		public DmCypressAdapterException exc;
		public OnCypressAdapterExceptionEventArgs(DmCypressAdapterException exc) : base()
		{
			this.exc = exc;
		}
	}
}
