namespace Sage.DocumentManagement.UI
{
	using System;
	using System.Collections.Specialized;
	using System.Drawing;
	using System.Windows.Forms;
	using Sage.DocumentManagement.Business;
	using Sage.DocumentManagement.Common;
	using Sage.DocumentManagement.UI.Utils;

	/// <summary>
	/// Responsible for relaying events and logic between Cypress and the DM UI
	/// </summary>
	public class ClassificationMediator
	{
		#region Fields

		/// <summary>
		/// Stores a reference to the Cypress adapter
		/// </summary>
		private CypressAdapter _cypressAdapter;

		/// <summary>
		/// Reference to the UserControl which is the classification utility
		/// </summary>
		private DMClassifyDocking _classifyDocker;

		/// <summary>
		/// Stores a reference to the document manager
		/// </summary>
		private DocumentManager _docMngr;

		/// <summary>
		/// Stores a reference to the DMDocuments
		/// </summary>
		private DMDocuments _documents;

		/// <summary>
		/// Used for overwriting cancel in the BeforePageMoved event.
		/// </summary>
		private bool _cancelBeforeDocChange = false;

		#endregion Fields

		#region Construction

		/// <summary>
		/// Mediator constructor - intializes
		/// </summary>
		public ClassificationMediator(CypressAdapter cypressAdapter, DMClassifyDocking classifyDocker, DocumentManager dm)
		{
			_docMngr = dm;
			_cypressAdapter = cypressAdapter;
			_classifyDocker = classifyDocker;

			Initialize();
		}

		#endregion Construction

		#region Public Methods

		/// <summary>
		/// Makes the classification utility visible (or not) and updates any toolbar buttons as necessary
		/// </summary>
		/// <param name="bMakeAvailable"></param>
		public void MakeClassificationAvailable(bool bMakeAvailable)
		{
			try
			{
				if (bMakeAvailable)
				{
					if (!_classifyDocker.GetVisibility())
					{
						_classifyDocker.Show();
					}
					_classifyDocker.AdjustSize();
					CodingPane.Focus();
					CodingPane.Select();
					CodingPane.UpdateUI();
					_cypressAdapter.SetButtonState(CypressAdapter.ToolbarButtonVals.CodingPane, CypressAdapter.ToolbarBtnState.Active);
				}
				else
				{
					_classifyDocker.Hide();
					_cypressAdapter.SetButtonState(CypressAdapter.ToolbarButtonVals.CodingPane, CypressAdapter.ToolbarBtnState.Normal);
				}
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Save the current document by writing out to database.
		/// </summary>
		/// <returns>CypressAdapter.CypressReturnCodes.None if saved, CypressAdapter.CypressReturnCodes.Cancel if didn't save</returns>
		public CypressAdapter.CypressReturnCodes SaveClassification()
		{
			try
			{
				DMDocument doc = _docMngr.ActiveDocument;
				if (doc != null && doc.IsDirty)
				{
					if (doc.IsStampingAllowed)
					{
						bool bPromptOperator = true;
						string message;
						DialogResult response = DialogResult.OK;

						// When Classification is Disabled
						if (doc.DocType != null && doc.DocType.LinkedDocType && !doc.Linked)
						{
							message = string.Format("Before you can save changes, you must classify the document \nand enter the {0}. \n\nDo you want to finish classifying and linking the document?", CodingPane.CustomControlDescription);
							bPromptOperator = false;
							response = MessageBox.Show(CodingPane, message, "Document Management", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
							if (response == DialogResult.Yes)
							{
								CodingPane.Focus();
								CodingPane.Select();
								return CypressAdapter.CypressReturnCodes.Canceled;
							}
						}
						else
						{
							response = MessageBox.Show(CodingPane,
								"Classification of the current document has changed\n\nDo you want to save the changes?",
								"Document Management",
								MessageBoxButtons.YesNo,
								MessageBoxIcon.Warning);
							bPromptOperator = (response == DialogResult.Yes);
						}
						if (bPromptOperator)
						{
							try
							{
								_classifyDocker.UserControlOCX.Cursor = Cursors.WaitCursor;
								SaveDocumentsIndex();
							}
							finally
							{
								_classifyDocker.UserControlOCX.Cursor = Cursors.Default;
							}
							return CypressAdapter.CypressReturnCodes.Success;
						}
						doc.Cancel();
						CodingPane.RefreshIndexControls(false, true);
						return CypressAdapter.CypressReturnCodes.Success;
					}
					else if (doc.IsStampingAllowed == false)
					{
						MessageBox.Show(CodingPane,
							"This task cannot be performed.\n\nPlease unpin the document or rotate the document\nback to its original position; then try again.",
							"Classification",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						return CypressAdapter.CypressReturnCodes.Canceled;
					}
				}
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
			return CypressAdapter.CypressReturnCodes.Success;
		}

		#endregion Public Methods

		#region Event Registration

		/// <summary>
		/// Wires up listeners to classification docker events
		/// </summary>
		private void RegisterClassifyDockingEvents()
		{
			_classifyDocker.VisibilityUpdateEvent += new DMClassifyDockingHandler(OnVisibilityUpdate_Docker);
		}

		/// <summary>
		/// Wires up listeners to Cypress Adapter events
		/// </summary>
		private void RegisterAdapterEvents()
		{
			_cypressAdapter.OnButtonClicked += new Sage.DocumentManagement.Business.OnButtonClickedEventHandler(OnToolBarButton_Clicked);
			_cypressAdapter.OnRoute += new OnRouteEventHandler(OnRoute_TBButton);
			_cypressAdapter.OnPrint += new Sage.DocumentManagement.Business.OnPrintEventHandler(OnPrint_TBButton);
			_cypressAdapter.OnEmail += new Sage.DocumentManagement.Business.OnEmailEventHandler(OnEmail_TBButton);
			_cypressAdapter.OnFax += new Sage.DocumentManagement.Business.OnFaxEventHandler(OnFax_TBButton);
			_cypressAdapter.OnRelease += new Sage.DocumentManagement.Business.OnReleaseEventHandler(OnRelease_TBButton);
		}

		/// <summary>
		/// Wires up listeners to classification pane events
		/// </summary>
		private void RegisterClassificationPaneEvents()
		{
			CodingPane.RouteClicked        += new ClassificationPaneEventHandlers(OnRoute);
			CodingPane.SaveClicked         += new ClassificationPaneEventHandlers(OnSave);
			CodingPane.UIUpdated           += new ClassificationPaneEventHandlers(OnUIUpdated);
		}

		/// <summary>
		/// Wires up listeners to cypress adapter events
		/// </summary>
		private void RegisterDocumentsEvents()
		{
			_documents.BeforeDocumentChange        += new BeforeDocumentChangeEventHandler(BeforeDocumentChange);
			_documents.AfterDocumentChange         += new AfterDocumentChangeEventHandler(AfterDocumentChange);
			_documents.OnStampActivate             += new OnStampActivateEventHandler(OnStampDoubleClicked);
			_documents.OnSelectionChanged          += new OnSelectionChangedEventHandler(OnSelectionChanged);
			_documents.OnStampAllowed              += new OnStampAllowedEventHandler(OnStampAllowed);
			_documents.OnDirtyChangeEvent          += new OnDocumentDirtyChangeEventHandler(OnDocumentDirtyChange);
			_documents.OnDataHasChangedBeforeSaveEvent += new OnDataHasChangedBeforeSaveHandler(OnDataHasChangedBeforeSave);
			_documents.AfterPageCountChanged       += new AfterPageCountChangedEventHandler(AfterPageCountChanged);
			_documents.AfterDocStatusChanged       += new AfterDocStatusChangedEventHandler(AfterDocStatusChanged);
			_documents.BeforePageMoved             += new BeforePageMovedEventHandler(BeforePageMoved);
			_documents.AfterDocumentRefreshed      += new AfterDocumentRefreshedEventHandler(AfterDocumentRefreshed);
			_documents.OnCypressAdapterException   += new OnCypressAdapterExceptionEventHandler(OnCypressAdapterException);
			_documents.AfterPageViewChange         += new AfterPageViewChangeEventHandler(AfterPageViewChange);
			_documents.AfterTicketViewChange       += new AfterTicketViewChangeEventHandler(AfterTicketViewChange);
			_documents.OnSelChanged                += new OnSelChangedEventHandler(OnSelChanged);

			_documents.OnActivatingStampOnActiveDocument += new DMDocuments.ToActivateStamp(IsClassificationEnabled);
		}

		#endregion Event Registration

		#region Event Initialization

		/// <summary>
		/// Initialize the tool bar buttons.
		/// </summary>
		private void InitializeToolBarButtons()
		{
			//Show the listed buttons.
			_cypressAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.CodingPane, CypressAdapter.ShowButtonVals.Show);
			_cypressAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.DeleteDocument, CypressAdapter.ShowButtonVals.Show);

			//Never show the listed buttons.
			_cypressAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.Link, CypressAdapter.ShowButtonVals.Hide);
			_cypressAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.Unlink, CypressAdapter.ShowButtonVals.Hide);
			_cypressAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.CutPages, CypressAdapter.ShowButtonVals.Hide);
			_cypressAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.CopyPages, CypressAdapter.ShowButtonVals.Hide);
			_cypressAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.Undo, CypressAdapter.ShowButtonVals.Hide);
			_cypressAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.Highlight, CypressAdapter.ShowButtonVals.Hide);
		}
		#region Documents Properties

		/// <summary>
		/// Initialize DMDocuments
		/// </summary>
		private void InitializeDocumentsProperties()
		{
			_docMngr.Documents = this.DocumentsReference;

			_docMngr.Documents.StampGeneratorRef = new StampGenerator(_docMngr);
		}
		#endregion Documents Properties


		/// <summary>
		/// Initialize the available property tabs.
		/// </summary>
		private void InitHidePropertyTabs()
		{
			//Hide some Classification tabs.
			_cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.Classification, 4, CypressAdapter.DisplayDialogVals.Hide);
			_cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.Classification, 3, CypressAdapter.DisplayDialogVals.Hide);
			_cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.Classification, 2, CypressAdapter.DisplayDialogVals.Hide);

			// Hide some Query Tabs.
			_cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.Query, 1, CypressAdapter.DisplayDialogVals.Hide);
			_cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.Query, 2, CypressAdapter.DisplayDialogVals.Hide);

			_cypressAdapter.PropertyTabsDisplay(CypressAdapter.DialogTypes.Email, 2, CypressAdapter.DisplayDialogVals.Hide);
		}

		/// <summary>
		/// Set the Cypress Application icon.
		/// </summary>
		private void SetCypressApplicationIcon()
		{
			//Have to set the icon manually
			string docViewerIconPath = Sage.Configuration.Paths.ResolveUrl("tsPath://Accounting.System/DM.ico");
			Icon docViewerIcon = new Icon(docViewerIconPath);

			_cypressAdapter.SetApplicationIcon(docViewerIcon.Handle.ToInt32(), IconSizes.SixteenX);
		}

		/// <summary>
		/// Customize the message board indexes from tlbr.
		/// </summary>
		private void InitCustomization()
		{
			_cypressAdapter.ShowIndexInCreatorColumn("CP_DM_TYPE", "Document Type");
		}

		/// <summary>
		/// Initialize the mediator
		/// </summary>
		private void Initialize()
		{
			try
			{
				CodingPane.InitReferenceCache(_docMngr);
				//If the toolbar is in Cypress Doc Viewer the (Cypress engine) then the control must be disabled.  If the DIA
				//engine is being used then the control should not be disabled.
				CodingPane.DisableControl = !(_cypressAdapter.GetControlType() == CypressAdapter.CypressControlTypes.tlbrCtlType);

				InitializeDocumentsProperties();

				InitializeToolBarButtons();

				SetCypressApplicationIcon();

				// Show only the index fields which have value "<all>" in TLBR.INI, in the output recipients list
				_cypressAdapter.InitOutputRecipCrit = "<all>";

				InitHidePropertyTabs();

				InitCustomization();
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}

			RegisterClassifyDockingEvents();
			RegisterAdapterEvents();
			RegisterClassificationPaneEvents();
			if (_documents != null)
			{
				RegisterDocumentsEvents();
			}
		}

		#endregion Event Initialization

		#region CypressAdapter and navigation events

		/// <summary>
		/// When a toolbar button is clicked by the user.
		/// </summary>
		private void OnToolBarButton_Clicked(object sender, OnButtonClickedEventArgs e)
		{
			try
			{
				try
				{
					CodingPane.Cursor = Cursors.WaitCursor;

					if (e.tlbrButton == CypressAdapter.ToolbarButtonVals.CodingPane)
					{
						_classifyDocker.SetVisibility();
					}
					else if (e.tlbrButton == CypressAdapter.ToolbarButtonVals.DeleteDocument)
					{
						DialogResult response = MessageBox.Show(CodingPane.ParentForm, "This action deletes all selected documents from the DocuVault.\nYou will no longer be able to access them. \n\nAre you sure you want to delete them?", "Classification",
							MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
						if (DialogResult.Yes == response)
						{
							DeleteDocuments();
						}
					}
				}
				catch (DmCypressAdapterException err)
				{
					CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
				}
				catch (Exception err)
				{
					CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
				}
			}
			finally
			{
				CodingPane.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Deletes all selected documents that are not linked
		/// </summary>
		private void DeleteDocuments()
		{
			_docMngr.Documents.Refresh(true);
			StringCollection docsNotDeleted = new StringCollection();
			bool success = false;
			foreach (DMDocument doc in _docMngr.Documents)
			{
				if (doc != null)
				{
					if (doc.Linked)
					{
						object invioctitle = doc.GetIndexValue("TS_DM_Title");
						if (invioctitle != null)
						{
							docsNotDeleted.Add(invioctitle.ToString());
						}
					}
					else
					{
						DeleteDocument(doc);
						success = true;
					}
				}
			}

			if (success)
			{
				_cypressAdapter.DoQuery(_cypressAdapter.LastQuery);
				_docMngr.Documents.ClearActiveDocuments();
				CodingPane.UpdateUI();
			}

			DisplayWarningOnCouldNotDelete(docsNotDeleted);
		}
		
		/// <summary>
		/// Display warning if some of the document can not delete.
		/// </summary>
		/// <param name="docsUnableToDelete">the documents could not delete</param>
		private void DisplayWarningOnCouldNotDelete(StringCollection docsUnableToDelete)
		{
			if (docsUnableToDelete.Count > 0)
			{
				string message = "The following document(s) could not be deleted because they are associated with AP Invoices:\n\n";
				foreach (string docTitle in docsUnableToDelete)
				{
					message = string.Format("{0}\n{1}",message, docTitle);
				}
				MessageBox.Show(CodingPane, message, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Deletes the specified document
		/// </summary>
		/// <param name="doc">Doc to delete</param>
		private void DeleteDocument(DMDocument doc)
		{
			try
			{
				doc.DeleteDocument();
			}
			catch (Sage.Messaging.MessageResponseErrorException appEx)
			{
				CommonUIFunctions.FormattedMessageBox(CodingPane, "DocuVault cannot delete the document. \n\n{0}.", appEx.Message, "Document Management", MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Handles the Cypress button Route click event. Saves the pending document if necessary.
		/// </summary>
		private void OnRoute_TBButton(object sender, OnRouteEventArgs e)
		{
			try
			{
				// Save the pending document if necessary.
				SaveDocumentsIndex();
			}
			catch (DmCypressAdapterException err)
			{
				// Process the return code.
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Handles the Cypress button Print click event. Saves the pending document if necessary.
		/// </summary>
		private void OnPrint_TBButton(object sender, OnPrintEventArgs e)
		{
			try
			{
				// Save the pending document if necessary.
				SaveDocumentsIndex();
			}
			catch (DmCypressAdapterException err)
			{
				// Process the return code.
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Handles the Cypress button fax click event. Saves the pending document if necessary.
		/// </summary>
		private void OnFax_TBButton(object sender, OnFaxEventArgs e)
		{
			try
			{
				// Save the pending document if necessary.
				SaveDocumentsIndex();
			}
			catch (DmCypressAdapterException err)
			{
				// Process the return code.
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Handles the Cypress button Release click event. Pulls back the values from the controls
		/// and saves the pending document if necessary.
		/// </summary>
		private void OnRelease_TBButton(object sender, OnReleaseEventArgs e)
		{
			try
			{
				CodingPane.SaveCurrentControlsValues();
				// Save the pending document if necessary.
				SaveDocumentsIndex();
			}
			catch (DmCypressAdapterException err)
			{
				// Process the return code.
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Handles the Cypress button Email click event. Saves the pending document if necessary.
		/// </summary>
		private void OnEmail_TBButton(object sender, OnEmailEventArgs e)
		{
			try
			{
				// Save the pending document if necessary.
				SaveDocumentsIndex();
			}
			catch (DmCypressAdapterException err)
			{
				// Process the return code.
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Handles the docker visibility updated event - responsible for setting a toolbar button's state
		/// </summary>
		private void OnVisibilityUpdate_Docker()
		{
			try
			{
				MakeClassificationAvailable(CodingPane.Visible);
				if (CodingPane.Visible)
				{
					CodingPane.RefreshIndexControls(false, true);
				}
			}
			catch (DmCypressAdapterException err)
			{
				// Process the exception.
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		#endregion CypressAdapter and navigation events

		#region CodingPane events

		/// <summary>
		/// Responsible for handling the Route button click event from the custom control (so that correct batch processing occurs)
		/// </summary>
		private void OnRoute(object sender, EventArgs e)
		{
			try
			{
				_cypressAdapter.InvokeRoute();
			}
			catch (DmCypressAdapterException err)
			{
				if (err.ErrCode != CypressAdapter.CypressReturnCodes.Canceled &&
					err.ErrCode != CypressAdapter.CypressReturnCodes.InvalidParam &&
					err.ErrCode != CypressAdapter.CypressReturnCodes.NotAllowed)
				{
					CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
				}
			}
		}

		/// <summary>
		/// Resposible for handling Save button click event from the custom control
		/// </summary>
		private void OnSave(object sender, EventArgs e)
		{
			try
			{
				// Tell the document to update itself.
				SaveDocumentsIndex();
			}
			catch (DmCypressAdapterException err)
			{
				// Process the exception.
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Updates the toolbar buttons on coding pane UI change events
		/// </summary>
		private void OnUIUpdated(object sender, EventArgs e)
		{
			UpdateToolbarButtons();
		}

		#endregion CodingPane events

		#region Document Logic

		/// <summary>
		///  Tell the current document to save itself (if necessary).
		/// </summary>
		private void SaveDocumentsIndex()
		{
			DMDocuments.MultiDocClassifyMode multiDocMode = DMDocuments.MultiDocClassifyMode.ActiveDocOnly;
			bool bRefreshOCXControls = false;

			// Tell the active document to update itself.
			if (CodingPane.Enabled && CodingPane.CurrentdocumentType != null)
			{
				bRefreshOCXControls = !DocumentsReference.GetActiveDocument().IsReceivedStamped;

				try
				{
					CodingPane.Cursor = System.Windows.Forms.Cursors.WaitCursor;
					if (CodingPane.ParentForm != null)
						CodingPane.ParentForm.Refresh();

					// Refresh the index values on the current document.
					RefreshDocumentsIndexFromCodingPane();

					// Update the class if the user confirms any changes.
					DMDocument.SaveReturnVals saveResult = DocumentsReference.Save(CodingPane.CurrentdocumentType, multiDocMode);

					// Only refresh controls if an error and no save occured   
					if (saveResult == DMDocument.SaveReturnVals.CannotSave ||
						saveResult == DMDocument.SaveReturnVals.InvalidSaveMode)
					{
						bRefreshOCXControls = true;
					}
					else if (saveResult == DMDocument.SaveReturnVals.CannotAcquireLock)
					{
						MessageBox.Show(CodingPane, "Cannot classify batch - another user has modified this batch or released it to the DocuVault.", "Classification", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else if (saveResult == DMDocument.SaveReturnVals.CannotSaveDocInvalid)
					{
						MessageBox.Show(CodingPane, "Cannot modify document - the document may have been deleted.", "Classification", MessageBoxButtons.OK, MessageBoxIcon.Error);
						bRefreshOCXControls = true;
					}
					else if (saveResult == DMDocument.SaveReturnVals.CannotSaveDocUnlinked)
					{
						MessageBox.Show(CodingPane, "Cannot save document - this document has been unlinked by another user.", "Classification", MessageBoxButtons.OK, MessageBoxIcon.Error);
						bRefreshOCXControls = true;
					}

					CodingPane.PromptDocTypeChange = true;
				}
				finally
				{
					CodingPane.Cursor = System.Windows.Forms.Cursors.Default;
				}
			}

			// Refresh only if we need to
			if (bRefreshOCXControls)
			{
				CodingPane.RefreshIndexControls(false, true);
			}
		}

		#region Toolbar button updating **** ROUTE

		/// <summary>
		/// Responsible for updating toolbar buttons
		/// </summary>
		private void UpdateToolbarButtons()
		{
			// Get the active document.
			DMDocument activeDoc = _documents.GetActiveDocument();

			UpdateRouteButtonState(activeDoc);
			UpdateDeleteButtonState(activeDoc);
		}

		/// <summary>
		/// Method that controls the state of route button based on certain criteria (doc can route, has services).
		/// </summary>
		private void UpdateRouteButtonState(DMDocument activeDoc)
		{
			if (_cypressAdapter != null)
			{
				CypressAdapter.ShowButtonVals buttonShow = CypressAdapter.ShowButtonVals.Show;
				if (activeDoc != null)
				{
					if ( activeDoc.DocType != null)
                    {
						if ((activeDoc.DocType.CustomDisplaySpecificationName != string.Empty && !activeDoc.Linked) || !_documents.CanRoute())
						{
							buttonShow = CypressAdapter.ShowButtonVals.Hide;
						}
					}
				}

				_cypressAdapter.ShowButton(CypressAdapter.ToolbarButtonVals.Route, buttonShow);
			}
		}

		/// <summary>
		/// Method that controls the state of Delete button based on the user's privileges and the documents in the collection
		/// (disabled when only a single linked document is present).
		/// </summary>
		/// <param name="activeDoc">Active document in the document collection.</param>
		private void UpdateDeleteButtonState(DMDocument activeDoc)
		{
			if (_cypressAdapter != null)
			{
				CypressAdapter.ToolbarBtnState buttonState = CypressAdapter.ToolbarBtnState.Disabled;
				
				if (activeDoc != null && _docMngr.Settings.OperatorList.CurrentUser.IsPrivileged)
				{
					if (_docMngr.Documents.Count != 1 || !activeDoc.Linked)
					{
						buttonState = CypressAdapter.ToolbarBtnState.Normal;
					}
				}

				_cypressAdapter.SetButtonState(CypressAdapter.ToolbarButtonVals.DeleteDocument, buttonState);
			}
		}
		#endregion Toolbar button updating

		#region Event Handlers
		/// <summary>
		/// Handles the document before docyument change event - responsible for prompting to save if changes detected
		/// </summary>
		private void BeforeDocumentChange(object sender, BeforeDocumentChangeEventArgs e)
		{
			try
			{
				if (_cancelBeforeDocChange)
				{
					e.RetCode = CypressAdapter.CypressReturnCodes.Canceled;
				}
				else
				{
					e.RetCode = SaveClassification();
				}
				_cancelBeforeDocChange = false;
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Handles the after document change event - responible for updating the UI
		/// </summary>
		private void AfterDocumentChange(object sender, AfterDocumentChangeEventArgs e)
		{
			try
			{
				try
				{
					CodingPane.Cursor = Cursors.WaitCursor;

					// Refresh the UI controls with the new document type.
					CodingPane.UpdateUI();
					CodingPane.RefreshIndexControls(false, true);
					CodingPane.PromptDocTypeChange = true;
				}
				catch (DmCypressAdapterException err)
				{
					CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
				}
			}
			finally
			{
				CodingPane.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Process the selection changed event.
		/// </summary>
		private void OnSelectionChanged(object sender, OnSelectionChangedEventArgs e)
		{
			try
			{
				CodingPane.UpdateUINoRefresh();

			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Process the stamp double clicked event on the document.
		/// </summary>
		private void OnStampDoubleClicked(object sender, OnStampActivateEventArgs e)
		{
			// Activate the stamping process for this stamp type.
			try
			{
				if (_documents != null)
				{
					DMDocument doc = _documents.GetActiveDocument();
					if (doc != null)
					{
						if (!CodingPane.ClassificationEnabled)
						{
							return;
						}

						if (doc.DocType != null && doc.DocType.LinkedDocType && !doc.Linked)
						{
							CommonUIFunctions.FormattedMessageBox(CodingPane, "Before you can change the stamp, you must classify \nthe document and enter the {0}", CodingPane.CustomControlDescription,
								"Document Management", MessageBoxIcon.Warning);
							CodingPane.Focus();
							CodingPane.Select();
							return;
						}

						RefreshDocumentsIndexFromCodingPane();

						StampDialogManager stampDlganager = new StampDialogManager(_docMngr);

						string id = doc.GetStampId((StampTypes)e.StampType);
						if (id.Length > 0)
						{
							StampDialog bcoDlog = stampDlganager.GetInstance(id);

							DialogResult dlgResult = bcoDlog.ShowDialog();



							if (dlgResult == DialogResult.OK)
							{
								if (doc.Save(true) == DMDocument.SaveReturnVals.Succeeded)
								{
									// Refresh the controls.
									CodingPane.RefreshIndexControls(false, true);
								}
							}
						}
					}
				}
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Process the on stamp allowed event on the document.
		/// </summary>
		private void OnStampAllowed(object sender, OnStampAllowedEventArgs e)
		{
			try
			{
				if (CodingPane.Enabled)
				{
					// Show the permissions message.
					DMDocument doc = _docMngr.ActiveDocument;
					if (doc != null && doc.IsStampingAllowed == false)
					{
						CommonUIFunctions.ShowDNSAMessageBox(_classifyDocker.UserControlOCX, "Classification", "The Classification pane will be disabled while you have the document pinned or rotated. To use the Classification pane, unpin the document and rotate it back to its original position.",
							"Document Management", "StampPermissionMessage");
					}
				}

				// Force the custom control to refresh its controls in case we have to give up stamping 
				// permission to the other stamps (as in multiple client single document server), and refresh the index.
				CodingPane.UpdateUI();
				RefreshDocumentsIndexFromCodingPane();
				CodingPane.RefreshIndexControls(false, true);
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Process the DIA dirty change event. The active document is dirty when this event 
		/// is fired.
		/// </summary>
		private void OnDocumentDirtyChange(object sender, OnDocumentDirtyChangeEventArgs e)
		{
			try
			{
				CodingPane.UpdateButtonStatus();
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Asks the user whether to replace classifications made by another operator before saving
		/// </summary>
		private void OnDataHasChangedBeforeSave(object sender, OnDataHasChangedBeforeSaveEventArgs e)
		{
			try
			{
				e.UserResponse = MessageBox.Show(
					CodingPane,
					"This document was classified by another operator \nwhile you had it open. Do you want to replace \nthe other operator's classifications with your classifications?",
					"Document Management",
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Warning);
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Updates the user interface after a page count changed event
		/// </summary>
		private void AfterPageCountChanged(object sender, AfterPageCountChangedEventArgs e)
		{
			try
			{
				CodingPane.UpdateUI();
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Updates the user interface after a document status changed event
		/// </summary>
		private void AfterDocStatusChanged(object sender, AfterDocStatusChangedEventArgs e)
		{
			try
			{
				CodingPane.UpdateUI();
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Event handler to respond to page moved events.
		/// </summary>
		private void BeforePageMoved(object sender, BeforePageMovedEventArgs e)
		{
			try
			{
				CodingPane.SaveCurrentControlsValues();
				if (SaveClassification() == CypressAdapter.CypressReturnCodes.Canceled)
				{
					_cancelBeforeDocChange = true;
				}
				else
				{
					_cancelBeforeDocChange = false;
				}
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Process the After Document Refreshed event where the document was saved and looses modified status,
		/// and also is the event used for refreshing indexes in release mode.
		/// </summary>
		private void AfterDocumentRefreshed(object sender, AfterDocumentRefreshedEventArgs e)
		{
			try
			{
				CodingPane.RefreshIndexControls(false, false);
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Process the ticket view changed event.
		/// </summary>
		private void AfterTicketViewChange(object sender, AfterTicketViewChangeEventArgs e)
		{
			try
			{
				CodingPane.UpdateUINoRefresh();
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Responds to a ticket selection change event of any kind by updating the coding pane's button status.
		/// </summary>
		private void OnSelChanged(object sender, OnSelChangedEventArgs e)
		{
			try
			{
				CodingPane.UpdateButtonStatus();
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Process the after Page View changed event.
		/// </summary>
		private void AfterPageViewChange(object sender, AfterPageViewChangeEventArgs e)
		{
			try
			{
				CodingPane.UpdateUINoRefresh();
			}
			catch (DmCypressAdapterException err)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}

		/// <summary>
		/// Process the DIA exception event.
		/// </summary>
		private void OnCypressAdapterException(object sender, OnCypressAdapterExceptionEventArgs e)
		{
			CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, e.exc.Message);
		}
		#endregion Event Handlers

		#region Refresh Methods

		/// <summary>
		/// This method refreshes the active document's indexes with the values from the coding pane. It is
		/// here so that the Mediator can add its own logic.
		/// </summary>
		private void RefreshDocumentsIndexFromCodingPane()
		{
			try
			{
				CodingPane.SaveCurrentControlsValues();
			}
			catch (DmCypressAdapterException err)
			{
				// Process the exception.
				CommonUIFunctions.ShowMessageOnCypressAdapterException(CodingPane, err.Message);
			}
		}
		#endregion Refresh methods

		#endregion Document LOgic

		#region Helper News
		/// <summary>
		/// Called by the DMDocuments object in order to determine if a stamp should be activated
		/// </summary>
		/// <returns>True if it can activate, false if not</returns>
		private bool IsClassificationEnabled()
		{
			return CodingPane.ClassificationEnabled;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Read-only property that returns a reference to the DocData object
		/// </summary>
		public DMDocuments DocumentsReference
		{
			get
			{
				if (_documents == null)
				{
					_documents = new DMDocuments(_cypressAdapter, _docMngr.Settings);
				}
				return _documents;
			}
		}

		/// <summary>
		/// Wraps the DockedControl in the DMClassifyDocking user control and returns it
		/// </summary>
		public CodingPane CodingPane
		{
			get { return _classifyDocker.DockedControl as CodingPane; }
		}
        #endregion Properties
    }
}
