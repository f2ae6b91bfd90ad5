/*
 * Shows a settings page for document types, where the user creates, renames, deletes and activates
 * types, picks which classification fields each type uses, and picks its coding and date-received
 * stamps with a preview. InitDocTypeCache must run first: it takes the type list and index list
 * from a DocumentManager and builds the stamp controls. The list reloads from that cache whenever
 * the control becomes visible. Changing the selection writes the controls' state back into the
 * previously shown type, tracked by _LastDocTypeID, before the controls are filled from the new
 * one. Hiding the control flushes the focused type the same way.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.UI.Utils;
using Sage.UI.Help;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Document Management Document Types control.  This is
	/// used to display the DM document types as well as the
	/// classification fields and stamps used for DM.
	/// </summary>
	public class DocumentTypes : UserControl
	{
		#region Constructor / Destructor
		/// <summary>
		/// Initializes a new instance of the DocumentTypes class.
		/// </summary>
		public DocumentTypes()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		#region Windows.Forms Designer Inialized Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			this.lblHeader = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.grpCodingOptions = new System.Windows.Forms.GroupBox();
			this.lblClsBy = new System.Windows.Forms.Label();
			this.grpStamps = new System.Windows.Forms.GroupBox();
			this.pctStampHolder = new System.Windows.Forms.PictureBox();
			this.lblClassification = new System.Windows.Forms.Label();
			this.lblDateRecvd = new System.Windows.Forms.Label();
			this.lstCodeFld = new System.Windows.Forms.ListView();
			this._Indexes = new System.Windows.Forms.ColumnHeader();
			this._indexID = new System.Windows.Forms.ColumnHeader();
			this.lstDocTypes = new Sage.DocumentManagement.UI.DocumentTypes.ListView2(this);
			this._DocType = new System.Windows.Forms.ColumnHeader();
			this._DocTypeId = new System.Windows.Forms.ColumnHeader();
			this._DocTypeCM = new System.Windows.Forms.ContextMenu();
			this.mnuNew = new System.Windows.Forms.MenuItem();
			this.mnuRename = new System.Windows.Forms.MenuItem();
			this.mnuDelete = new System.Windows.Forms.MenuItem();
			this.btnNewDocType = new System.Windows.Forms.Button();
			this.btnDeleteDocType = new System.Windows.Forms.Button();
			this.btnRenameDocType = new System.Windows.Forms.Button();
			this.grpDocTypes = new System.Windows.Forms.GroupBox();
			this.grpCodingOptions.SuspendLayout();
			this.grpStamps.SuspendLayout();
			this.grpDocTypes.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(784, 40);
			this.lblHeader.TabIndex = 1;
			this.lblHeader.Text = "        Document Types";
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(29, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(416, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "Select document types, classification fields, and stamps.";
			// 
			// grpCodingOptions
			// 
			this.grpCodingOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.grpCodingOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this.lblClsBy,
																							this.grpStamps,
																							this.lstCodeFld});
			this.grpCodingOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.grpCodingOptions.Location = new System.Drawing.Point(208, 36);
			this.grpCodingOptions.Name = "grpCodingOptions";
			this.grpCodingOptions.Size = new System.Drawing.Size(504, 298);
			this.grpCodingOptions.TabIndex = 4;
			this.grpCodingOptions.TabStop = false;
			this.grpCodingOptions.Text = "Attributes";
			// 
			// lblClsBy
			// 
			this.lblClsBy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblClsBy.Location = new System.Drawing.Point(16, 24);
			this.lblClsBy.Name = "lblClsBy";
			this.lblClsBy.Size = new System.Drawing.Size(100, 16);
			this.lblClsBy.TabIndex = 3;
			this.lblClsBy.Text = "Classified by:";
			// 
			// grpStamps
			// 
			this.grpStamps.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.pctStampHolder,
																					 this.lblClassification,
																					 this.lblDateRecvd});
			this.grpStamps.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.grpStamps.Location = new System.Drawing.Point(208, 40);
			this.grpStamps.Name = "grpStamps";
			this.grpStamps.Size = new System.Drawing.Size(288, 216);
			this.grpStamps.TabIndex = 2;
			this.grpStamps.TabStop = false;
			this.grpStamps.Text = "Stamps:";
			// 
			// pctStampHolder
			// 
			this.pctStampHolder.Location = new System.Drawing.Point(16, 100);
			this.pctStampHolder.Name = "pctStampHolder";
			this.pctStampHolder.Size = new System.Drawing.Size(256, 100);
			this.pctStampHolder.TabIndex = 2;
			this.pctStampHolder.TabStop = false;
			// 
			// lblClassification
			// 
			this.lblClassification.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblClassification.Location = new System.Drawing.Point(32, 64);
			this.lblClassification.Name = "lblClassification";
			this.lblClassification.Size = new System.Drawing.Size(88, 23);
			this.lblClassification.TabIndex = 1;
			this.lblClassification.Text = "Classification:";
			this.lblClassification.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblDateRecvd
			// 
			this.lblDateRecvd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDateRecvd.Location = new System.Drawing.Point(24, 32);
			this.lblDateRecvd.Name = "lblDateRecvd";
			this.lblDateRecvd.Size = new System.Drawing.Size(96, 24);
			this.lblDateRecvd.TabIndex = 0;
			this.lblDateRecvd.Text = "Date received:";
			this.lblDateRecvd.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lstCodeFld
			// 
			this.lstCodeFld.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.lstCodeFld.CheckBoxes = true;
			this.lstCodeFld.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this._Indexes,
																						  this._indexID});
			this.lstCodeFld.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lstCodeFld.FullRowSelect = true;
			this.lstCodeFld.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lstCodeFld.LabelWrap = false;
			this.lstCodeFld.Location = new System.Drawing.Point(16, 48);
			this.lstCodeFld.Name = "lstCodeFld";
			this.lstCodeFld.Size = new System.Drawing.Size(176, 242);
			this.lstCodeFld.TabIndex = 1;
			this.lstCodeFld.View = System.Windows.Forms.View.Details;
			this.lstCodeFld.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnItemCheck_lstCodeFld);
			// 
			// _Indexes
			// 
			this._Indexes.Text = "Coded By";
			this._Indexes.Width = 300;
			// 
			// _indexID
			// 
			this._indexID.Text = "IndexID";
			this._indexID.Width = 0;
			// 
			// lstDocTypes
			// 
			this.lstDocTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.lstDocTypes.CheckBoxes = true;
			this.lstDocTypes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this._DocType,
																						  this._DocTypeId});
			this.lstDocTypes.ContextMenu = this._DocTypeCM;
			this.lstDocTypes.FullRowSelect = true;
			this.lstDocTypes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lstDocTypes.HideSelection = false;
			this.lstDocTypes.LabelEdit = true;
			this.lstDocTypes.LabelWrap = false;
			this.lstDocTypes.Location = new System.Drawing.Point(16, 36);
			this.lstDocTypes.MultiSelect = false;
			this.lstDocTypes.Name = "lstDocTypes";
			this.lstDocTypes.Size = new System.Drawing.Size(184, 300);
			this.lstDocTypes.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lstDocTypes.TabIndex = 0;
			this.lstDocTypes.View = System.Windows.Forms.View.Details;
			this.lstDocTypes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown_DocTypes);
			this.lstDocTypes.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.OnBeforeLabelEdit_DocTypes);
			this.lstDocTypes.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.OnAfterLabelEdit_DocTypes);
			this.lstDocTypes.SelectedIndexChanged += new System.EventHandler(this.OnSelectionChanged_DocType);
			// 
			// _DocType
			// 
			this._DocType.Text = "Document Type";
			this._DocType.Width = 250;
			// 
			// _DocTypeId
			// 
			this._DocTypeId.Text = "DocType ID";
			this._DocTypeId.Width = 0;
			// 
			// _DocTypeCM
			// 
			this._DocTypeCM.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuNew,
																					   this.mnuRename,
																					   this.mnuDelete});
			// 
			// mnuNew
			// 
			this.mnuNew.Index = 0;
			this.mnuNew.Text = "&New Document Type";
			this.mnuNew.Click += new System.EventHandler(this.OnClick_NewDocType);
			// 
			// mnuRename
			// 
			this.mnuRename.Index = 1;
			this.mnuRename.Text = "&Rename Document Type";
			this.mnuRename.Click += new System.EventHandler(this.OnClick_RenameDocType);
			// 
			// mnuDelete
			// 
			this.mnuDelete.Index = 2;
			this.mnuDelete.Text = "&Delete Document Type";
			this.mnuDelete.Click += new System.EventHandler(this.OnClick_DeleteDocType);
			// 
			// btnNewDocType
			// 
			this.btnNewDocType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnNewDocType.BackColor = System.Drawing.Color.Transparent;
			this.btnNewDocType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNewDocType.Location = new System.Drawing.Point(16, 344);
			this.btnNewDocType.Name = "btnNewDocType";
			this.btnNewDocType.Size = new System.Drawing.Size(56, 24);
			this.btnNewDocType.TabIndex = 1;
			this.btnNewDocType.Text = "&New";
			this.btnNewDocType.Click += new System.EventHandler(this.OnClick_NewDocType);
			// 
			// btnDeleteDocType
			// 
			this.btnDeleteDocType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDeleteDocType.BackColor = System.Drawing.Color.Transparent;
			this.btnDeleteDocType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDeleteDocType.Location = new System.Drawing.Point(144, 344);
			this.btnDeleteDocType.Name = "btnDeleteDocType";
			this.btnDeleteDocType.Size = new System.Drawing.Size(56, 24);
			this.btnDeleteDocType.TabIndex = 3;
			this.btnDeleteDocType.Text = "&Delete";
			this.btnDeleteDocType.Click += new System.EventHandler(this.OnClick_DeleteDocType);
			// 
			// btnRenameDocType
			// 
			this.btnRenameDocType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnRenameDocType.BackColor = System.Drawing.Color.Transparent;
			this.btnRenameDocType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRenameDocType.Location = new System.Drawing.Point(80, 344);
			this.btnRenameDocType.Name = "btnRenameDocType";
			this.btnRenameDocType.Size = new System.Drawing.Size(56, 24);
			this.btnRenameDocType.TabIndex = 2;
			this.btnRenameDocType.Text = "&Rename";
			this.btnRenameDocType.Click += new System.EventHandler(this.OnClick_RenameDocType);
			// 
			// grpDocTypes
			// 
			this.grpDocTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.grpDocTypes.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.lstDocTypes,
																					  this.btnNewDocType,
																					  this.btnRenameDocType,
																					  this.btnDeleteDocType,
																					  this.grpCodingOptions});
			this.grpDocTypes.Location = new System.Drawing.Point(30, 80);
			this.grpDocTypes.Name = "grpDocTypes";
			this.grpDocTypes.Size = new System.Drawing.Size(720, 384);
			this.grpDocTypes.TabIndex = 0;
			this.grpDocTypes.TabStop = false;
			this.grpDocTypes.Text = "Document Types:";
			// 
			// DocumentTypes
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(720, 500);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(208)), ((System.Byte)(200)));
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.grpDocTypes,
																		  this.label1,
																		  this.lblHeader});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "DocumentTypes";
			this.Size = new System.Drawing.Size(784, 504);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.grpCodingOptions.ResumeLayout(false);
			this.grpStamps.ResumeLayout(false);
			this.grpDocTypes.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion 

		#region DocType Event Handlers
		private void OnClick_NewDocType(object sender, System.EventArgs e)
		{
			// Runs the selection handler first so edits to the currently shown type are written
			// back before a new row takes focus.
			OnSelectionChanged_DocType(sender, e); // make sure UI is current

			// The base name and the "{0} ({1})" pattern go to the generator, which checks them
			// against the rows already in the list.
			ListViewItem item = new ListViewItem(StringGenerator.GenerateUniqueListItemName(this.lstDocTypes, NEW_DOCUMENT_TYPE, "{0} ({1})"));
			item.Focused = true;
			// The empty second column marks the row as having no ID yet; OnAfterLabelEdit_DocTypes
			// sees that and creates the cached type.
			this.lstDocTypes.Items.Add(item).SubItems.Add("");
			item.Checked = true;
			item.EnsureVisible();
			// The new type exists only as a list row until this label edit is committed.
			item.BeginEdit();
		}

		/// <summary>
		/// True only for a focused row whose hidden ID column is filled and whose cached type is
		/// not ReadOnlyInSettings; a new row still being named has an empty ID and fails here. The
		/// checks short-circuit in order, so each one guards the indexing that follows it.
		/// </summary>
		private bool CanEditDocType()
		{
			return (
				(this._docTypeListCache != null) &&
				(this.lstDocTypes != null) &&
				(this.lstDocTypes.FocusedItem != null) &&
				(this.lstDocTypes.FocusedItem.SubItems.Count > 1) &&
				(this.lstDocTypes.FocusedItem.SubItems[1].Text != "") &&
			    ((! this._docTypeListCache.DocTypeCollection[this.lstDocTypes.FocusedItem.SubItems[1].Text].ReadOnlyInSettings)));
		}

		private void OnClick_RenameDocType(object sender, System.EventArgs e)
		{
			if (! CanEditDocType())
			{
				return;
			}
			
			// A type that already has saved documents cannot be renamed; the message is shown and
			// the edit never starts.
			if (InUseMessageDisplayed("renamed"))
			{
				return;
			}
			
			this.lstDocTypes.FocusedItem.EnsureVisible();
			// Starting the edit raises OnBeforeLabelEdit_DocTypes and, on commit,
			// OnAfterLabelEdit_DocTypes.
			this.lstDocTypes.FocusedItem.BeginEdit();
		}

		private void OnClick_DeleteDocType(object sender, System.EventArgs e)
		{
			if (! CanEditDocType())
			{
				return;
			}
			
			if (InUseMessageDisplayed("deleted"))
			{
				return;
			}

			// LoadDocTypeList rebuilds every row, so the position must be saved before the reload.
			int index = this.lstDocTypes.FocusedItem.Index; // Save this off

			string message = String.Format(DELETE_DOCTYPE_WARNING, this.lstDocTypes.FocusedItem.Text);

			if (MessageBox.Show(this.lstDocTypes, message, "Document Management", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
			{
				DocumentType docType = this._docTypeListCache.DocTypeCollection[this.lstDocTypes.FocusedItem.SubItems[1].Text];
				if (docType != null)
				{
					this._docTypeListCache.DocTypeCollection.Remove(docType);
				}
				// Rebuilds the rows from the cache, so the removed type disappears from the list
				// and the first row gets selected.
				LoadDocTypeList();
				if (this.lstDocTypes.Items.Count > 0)
				{
					// Clamps to the new last row, e.g. deleting row 4 of 5 leaves 4 rows, so the
					// index becomes 3.
					if (this.lstDocTypes.Items.Count <= index)
					{
						index = this.lstDocTypes.Items.Count - 1;
					}
					this.lstDocTypes.Items[index].Focused = true;
					this.lstDocTypes.Items[index].Selected = true;
					this.lstDocTypes.FocusedItem.EnsureVisible();
				}
			}
		}

		private void OnAfterLabelEdit_DocTypes(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			bool bCanContinue = true;
			bool bChanged = true;
			string error	= "";
			string msgTitle = "";

			// WinForms gives a null Label when the edit ends without a change; a blank name is
			// treated the same way rather than as an error.
			if ((e.Label == null) || (e.Label.Trim().Length == 0))
			{
				bChanged = false;
			}
			else
			{
				// Names longer than MAXLEN_DOCTYPE (30) are rejected.
				if (e.Label.Length > MAXLEN_DOCTYPE)
				{
					error = String.Format("Please enter a name with {0} characters or fewer.", MAXLEN_DOCTYPE);
					msgTitle = "Document Management";
					bCanContinue = false;
				}
				if (bCanContinue)
				{
					// Case-insensitive comparison against the description of every cached type,
					// including hidden ones.
					foreach (DocumentType docType in this._docTypeListCache)
					{
						if (string.Compare(e.Label, docType.Description, true) == 0)
						{
							error = String.Format(DUPLICATE_DOCTYPE_ERR, e.Label);
							msgTitle = "Document Management";
							bCanContinue = false;
							break;
						}
					}
				}
			}

			if (!bCanContinue)
			{
				MessageBox.Show(this.lstDocTypes, error, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Cancels the bad name and reopens the editor, so the user must correct it or
				// press Escape.
				e.CancelEdit = true;
				this.lstDocTypes.Items[e.Item].BeginEdit();
				return;
			}

			// current is the name the ID is derived from; for an unchanged new row it is the row's
			// existing text.
			string current = e.Label;
			if (!bChanged)
			{
				current = this.lstDocTypes.Items[e.Item].Text;
				e.CancelEdit = true;	
			}
			else
			{
				this.lstDocTypes.Items[e.Item].Text = e.Label;
				this.grpCodingOptions.Text = e.Label + ":";
			}

			// An empty ID column means the row is new. It gets a generated ID, which is also
			// stored in _LastDocTypeID so the selection handler does not treat it as a switch;
			// UpdateDocTypeCache then creates the type, adds it and fills the controls.
			if (this.lstDocTypes.Items[e.Item].SubItems[1].Text.CompareTo("") == 0)
			{
				this.lstDocTypes.Items[e.Item].SubItems[1].Text =
					this._LastDocTypeID =
					GenerateDocTypeID(current);
				UpdateDocTypeCache(_LastDocTypeID);
			}
			else
			{
				if (bChanged)
				{
					// Existing type: the new name goes into the cached object, and the
					// classification rows and group title are refreshed.
					DocumentType docType = this._docTypeListCache.DocTypeCollection[this.lstDocTypes.FocusedItem.SubItems[1].Text];
					docType.Description = e.Label;
					UpdateListViewDescriptions(docType);
					SetListViewFocusItem(0);
				}
			}
			this.lstDocTypes.ContextMenu = this._DocTypeCM;
			UpdateUI();
		}

		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			// Hiding flushes the focused type into the cache; showing rebuilds the list and
			// scrolls back to the header.
			if (!this.Visible)
			{
				UpdateOnExit();

				return;
			}

			LoadDocTypeList();
			this.ScrollControlIntoView(this.lblHeader);
		}

		private void OnSelectionChanged_DocType(object sender, System.EventArgs e)
		{
			if ((this._docTypeListCache == null) || (this.lstDocTypes.FocusedItem == null))
			{
				return;
			}
			// Reselecting the type already shown does nothing, so its controls are not rewritten.
			if (this._LastDocTypeID == this.lstDocTypes.FocusedItem.SubItems[1].Text)
			{
				return;
			}
			// This stays false while LoadDocTypeList clears and refills the rows, so half-built
			// controls are not written into a type.
			if (!this._bUpdateCache)
			{
				return;
			}

			// The previous type must be saved before PopulateRelatedControls overwrites the
			// controls with the new type's values.
			UpdateDocTypeCache(_LastDocTypeID);
			this.lstDocTypes.Invalidate();

			PopulateRelatedControls(this._docTypeListCache.DocTypeCollection[this.lstDocTypes.FocusedItem.SubItems[1].Text]);
			this._LastDocTypeID = this.lstDocTypes.FocusedItem.SubItems[1].Text;

			UpdateUI();
		}

		private void OnItemCheck_lstDocTypes(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// Fixes an issue where SetListViewFocusItem may get called with a selectedIndex > listview items.
			// The bad index gets passed from OnSelectionChanged_DocType when it's triggered from lstDocTypes.AfterLabelEdit.
			// WinForms fires the OnItemCheck event after ListView edits... but before OnSelectionChanged.
			this.lstDocTypes.Items[e.Index].Focused = true;
			this.lstDocTypes.Items[e.Index].Selected = true;
		}

		private void OnKeyDown_DocTypes(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F2 and Delete go through the same handlers as the buttons, so the same editability
			// and in-use checks apply.
			switch (e.KeyCode)
			{
				case Keys.F2:
					OnClick_RenameDocType(this.lstDocTypes, new System.EventArgs());
					break;
				case Keys.Delete:
					OnClick_DeleteDocType(this.lstDocTypes, new System.EventArgs());
					break;
			}
		}
		#endregion

		#region Public Functions
		/// <summary>
		/// Must run before the list is loaded, because it creates the stamp controls that
		/// InitializeRelatedControls and the help setup dereference.
		/// </summary>
		public void InitDocTypeCache(DocumentManager dm)
		{
			this._docTypeListCache = dm.Settings.DocumentTypeList;
			this._codeFldsCache = dm.Settings.IndexList;
			this._dmCache = dm;
			DrawStampSelectionControls();
			InitializeContextHelp();
		}

		/// <summary>
		/// Writes the focused row's name, active flag, classification checks and stamps into its
		/// cached type.
		/// </summary>
		public void UpdateOnExit()
		{
			if (this.lstDocTypes.FocusedItem != null)
			{
				UpdateDocTypeCache(this.lstDocTypes.FocusedItem.SubItems[1].Text);
			}
		}
		#endregion

		#region Private Functions

		/// <summary>
		/// Gets the StampGenerator object
		/// </summary>
		private Sage.DocumentManagement.Business.StampGenerator StampGen
		{
			get
			{
				// Created on first use, from the DocumentManager stored by InitDocTypeCache.
				if( _stampGen == null )
					_stampGen = new Sage.DocumentManagement.Business.StampGenerator( this._dmCache );

				return _stampGen;
			}
		}

		/// <summary>
		/// Clears the classification rows, both stamp selections and the group title, leaving no
		/// type shown.
		/// </summary>
		private void InitializeRelatedControls()
		{

			this.lstCodeFld.Items.Clear();
			this.cmbCodingStamp.Value = "";
			this.cmbDateRecdStamp.Value = "";
			this.grpCodingOptions.Text = "";
		}

		private void LoadDocTypeList()
		{
			if (this._docTypeListCache == null)
			{
				return;
			}

			// Turns off write-back while the rows are rebuilt; it is turned on again before the
			// first row is selected.
			this._bUpdateCache = false;
			this.lstDocTypes.Items.Clear();
			InitializeRelatedControls();

			foreach (DocumentType docType in this._docTypeListCache)
			{
				// Only visible types whose display conditions are met get a row; the others stay
				// in the cache unchanged.
				if (docType.Visible && docType.DisplayConditionsMet)
				{
					ListViewItem item = new ListViewItem(docType.Description);
					item.SubItems.Add(docType.DocumentTypeId);
					// The row checkbox shows the IsActive flag and is read back into it by
					// SetDocTypeValues.
					item.Checked = docType.IsActive;
					this.lstDocTypes.Items.Add(item);
				}
			}

			// An empty ID makes the first row below count as a new selection, and
			// UpdateDocTypeCache ignores the empty ID, so nothing is written back.
			this._LastDocTypeID = "";
			this.lstDocTypes.Focus();
			this.lstDocTypes.Select();

			this._bUpdateCache = true;
			if (this.lstDocTypes.Items.Count > 0)
			{
				this.lstDocTypes.Items[0].Focused = true;
				this.lstDocTypes.Items[0].Selected = true;

				// Calling the handler directly makes sure the controls are filled; if the event
				// has already done so, the handler returns early because the IDs match.
				OnSelectionChanged_DocType(lstDocTypes, new EventArgs());
			}

			UpdateUI();
		}

		private void UpdateDocTypeCache(string sDocTypeID)
		{
			// An empty ID or missing caches mean there is nothing to save.
			if ((sDocTypeID.Trim().Length <= 0) || (this._docTypeListCache == null) || (this._codeFldsCache == null))
			{
				return;
			}

			DocumentType docType;
			bool bNew = false;
			
			docType = this._docTypeListCache.DocTypeCollection[sDocTypeID];
			// If the ID is not in the cache, a type is built with the default indexes and flagged
			// new so SetDocTypeValues adds it.
			if (docType == null)
			{
				docType = new DocumentType(sDocTypeID, _codeFldsCache);
				docType.InitializeDefaultIndexes();
				bNew = true;
			}

			SetDocTypeValues(docType, bNew);
		}

		private void SetDocTypeValues(DocumentType docType, bool bNew)
		{
			foreach (ListViewItem typeInfo in this.lstDocTypes.Items)
			{
				if (typeInfo.SubItems[1].Text == docType.DocumentTypeId)
				{
					// A row with a blank name stops the update entirely, and a new type is not
					// added.
					if (typeInfo.Text.Trim().Length <= 0)
					{
						return;
					}
					docType.Description = typeInfo.Text;
					docType.IsActive = typeInfo.Checked;
					break;
				}
			}
			// set the Doctype and ActiveIndex in-use bit
			foreach (ListViewItem indexInfo in this.lstCodeFld.Items)
			{
				// Each classification row's hidden second column holds the index ID, and its
				// checkbox becomes that index's InUse flag.
				docType.ActiveIndexes[indexInfo.SubItems[1].Text].InUse = indexInfo.Checked;
			}

			if (this.cmbCodingStamp != null)
			{
				docType.CodingStampId = this.cmbCodingStamp.Value;
			}
			if (this.cmbDateRecdStamp != null)
			{
				docType.ReceivedStampId = this.cmbDateRecdStamp.Value;
			}
			// New types are added to the collection, then the controls are refilled from the added
			// object.
			if (bNew)
			{
				this._docTypeListCache.DocTypeCollection.Add(docType);
				PopulateRelatedControls(docType);
			}
		}

		private string GenerateDocTypeID(string sBaseDescription)
		{			
			// Derives an ID from the description with the "TS_" prefix, then appends 1, 2, … until
			// the collection has no type with that ID. For example, if the base and base+"1" are
			// both taken, the result is base+"2".
			string sTypeID = Sage.DocumentManagement.UI.Utils.StringGenerator.GenerateIDFromDescription(_baseID, sBaseDescription);
			string sTest = sTypeID;
			int nNumOfTries = 1;

			while (this._docTypeListCache.DocTypeCollection[sTest] != null)
			{
				sTest = sTypeID + nNumOfTries.ToString();
				nNumOfTries++;
			}
			sTypeID = sTest;

			return sTypeID;
		}

		private void PopulateRelatedControls(DocumentType docType)
		{
			InitializeRelatedControls();
			if (docType != null)
			{
				grpCodingOptions.Text = docType.Description + ":";
				try
				{
					// Detached while loading, so the read-only guard in OnItemCheck_lstCodeFld
					// does not act on check states that come from the cache.
					this.lstCodeFld.ItemCheck -= new ItemCheckEventHandler(OnItemCheck_lstCodeFld);
					foreach (ActiveIndex actIndex in docType.MaintenanceIndexes)
					{
						if (! actIndex.HideInMaintenance)
						{
							ListViewItem item = new ListViewItem(actIndex.Description);
							item.SubItems.Add(actIndex.IndexId);
							item.Checked = actIndex.InUse;

							// The gray color is what OnItemCheck_lstCodeFld tests to block
							// toggling this row.
							if (actIndex.ReadOnlyInSettings)
							{
								item.Text += " (Read Only)";
								item.ForeColor = System.Drawing.Color.Gray;
							}

							this.lstCodeFld.Items.Add(item);
						}
					}

					SetListViewFocusItem(0);
				}
				catch
				{
				}
				finally
				{
					// Reattached in finally, so the guard comes back even if loading throws.
					this.lstCodeFld.ItemCheck += new ItemCheckEventHandler(OnItemCheck_lstCodeFld);
				}
				if (cmbCodingStamp != null && docType.CodingStampId != null)
				{
					cmbCodingStamp.Value = docType.CodingStampId.ToString();
				}
				if (cmbDateRecdStamp != null)
				{
					cmbDateRecdStamp.Value = docType.ReceivedStampId;
				}
			}
		}

		/// <summary>
		/// Works on the classification list only; the callers here pass 0, so the check for a
		/// non-empty list is the one that matters.
		/// </summary>
		private void SetListViewFocusItem(short index)
		{
			if ((this.lstCodeFld.Items.Count > 0) && (index >= 0))
			{
                this.lstCodeFld.Items[index].Selected = true;
                this.lstCodeFld.Items[index].Focused = true;
			}
		}

		private void UpdateListViewDescriptions(DocumentType docType)
		{
			// Refreshes the group title and each classification row's text from the type's
			// ActiveIndexes; rows with no matching index keep their text.
			if (docType != null)
			{
				grpCodingOptions.Text = docType.Description + ":";
				foreach(ListViewItem item in this.lstCodeFld.Items)
				{
					// find the matching docType
					ActiveIndex index = docType.ActiveIndexes[item.SubItems[1].Text];
					// set the display item
					if (index != null)
						item.Text = index.Description;
				}
			}
		}

		private void UpdateUI()
		{
			// A focused row that is not yet in the cache counts as not read-only.
			bool bReadOnly = false;

			// fix for bug 15454 - get rid of an unhandled exception.
			if (
				(this._docTypeListCache.DocTypeCollection != null) &&
				(this._docTypeListCache.DocTypeCollection.Count > 0) &&
				(this.lstDocTypes != null) &&
				(this.lstDocTypes.FocusedItem != null) &&
				(this.lstDocTypes.FocusedItem.SubItems.Count > 1) &&
				(this._docTypeListCache.DocTypeCollection[this.lstDocTypes.FocusedItem.SubItems[1].Text] != null)
				)
			{
				bReadOnly = this._docTypeListCache.DocTypeCollection[this.lstDocTypes.FocusedItem.SubItems[1].Text].ReadOnlyInSettings;
			}

			// With no focused row, the attribute group and the rename and delete commands are
			// disabled; with one, the next block disables rename and delete only for read-only
			// types. New stays enabled in both cases.
			this.grpCodingOptions.Enabled =
				this.btnDeleteDocType.Enabled =
				this.mnuDelete.Enabled =
				this.btnRenameDocType.Enabled =
				this.mnuRename.Enabled = (this.lstDocTypes.FocusedItem != null);

			if (this.lstDocTypes.FocusedItem != null)
			{
				this.btnDeleteDocType.Enabled =
					this.mnuDelete.Enabled =
					this.btnRenameDocType.Enabled =
					this.mnuRename.Enabled = !bReadOnly;
			}
			this.btnNewDocType.Enabled =
				this.mnuNew.Enabled = true;

			if (this.lstDocTypes.FocusedItem == null)
			{
				InitializeRelatedControls();
			}

	  }

		/// <summary>
		/// This method dynamically creates each combobox and sets the proper text
		/// for each drop down menu.
		/// </summary>
		private void DrawStampSelectionControls()
		{			
			IndexControlFactory indControlFactory = new IndexControlFactory( this._dmCache );
			
			// Looks up the two stamp index definitions by key in the index list and has the
			// factory build a control for each.
			this.cmbDateRecdStamp = indControlFactory.CreateIndexControl(_codeFldsCache["TS_DM_ReceivedStamp"]) as StampIndexControl;
			this.cmbCodingStamp = indControlFactory.CreateIndexControl(_codeFldsCache["TS_DM_CodingStamp"]) as StampIndexControl;

			this.cmbDateRecdStamp.Location = new Point(136,32);
			this.cmbDateRecdStamp.Size = new Size(96,21);
			this.cmbDateRecdStamp.InnerControl.TabIndex = 0;

			this.cmbCodingStamp.Location = new Point(136,64);
			this.cmbCodingStamp.Size = new Size(96,21);
			this.cmbCodingStamp.InnerControl.TabIndex = 1;

			// Only the coding stamp selection updates the preview picture.
			this.cmbCodingStamp.DataValueSelected += new EventHandler( this.OnSelected_Stamp );

			// add controls to the collection
			this.grpStamps.Controls.AddRange(	new System.Windows.Forms.Control[]{
                                                this.cmbCodingStamp.InnerControl,
												this.cmbDateRecdStamp.InnerControl}
												);
		}

		/// <summary>
		/// Returns true after telling the user that the focused type cannot be changed because it
		/// has saved documents; callers then stop. It expects a focused row.
		/// </summary>
		private bool InUseMessageDisplayed(string action)
		{
			bool bRes = false;
			DocumentType docType = this._docTypeListCache.DocTypeCollection[this.lstDocTypes.FocusedItem.SubItems[1].Text];
			if ((docType != null) && (docType.InUse))
			{
				bRes = true;
				string msg = String.Format("Document Type '{0}' cannot be {1} because one or more documents of this type have been saved to the DocuVault.", docType.Description, action);
				MessageBox.Show(this.lstDocTypes, msg, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			return bRes;
		}

		/// <summary>
		/// This event gets called when any of the stamps in the combo boxes changes
		/// it will then update the the corresponding stamp in the picture box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void OnSelected_Stamp( object sender, EventArgs args )
		{
			// Gets the stamp being selected
			string stampID = ((StampIndexControl)sender).Value;
			// The previous image is kept so it can be disposed once the picture box has the new
			// one.
			Image oldImage = pctStampHolder.Image;
			
			if( stampID.Length > 0 )
			{
				// Returns image from the StampGenerator which looks up images from the 
				// resource file
				using( MemoryStream ms = new MemoryStream(StampGen.GenerateStamp(stampID, false)) )    // Convert byte[] to Image
					using( Bitmap bmp = new Bitmap(ms) )
						pctStampHolder.Image	= new Bitmap(bmp);
			}
			else
			{
				pctStampHolder.Image = null;
			}
			if( oldImage != null )
				oldImage.Dispose();
		}

		/// <summary>
		/// Rows marked read-only (gray) keep their current check state, so their checkbox cannot be
		/// changed.
		/// </summary>
		private void OnItemCheck_lstCodeFld(object sender, System.Windows.Forms.ItemCheckEventArgs e)
	  {
		  ListView lstCodeFld = (ListView) sender;
			ListViewItem item = lstCodeFld.Items[e.Index];

			if(item.ForeColor == System.Drawing.Color.Gray)
				e.NewValue = e.CurrentValue;
	  }

		private void OnBeforeLabelEdit_DocTypes(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// The rename button is disabled for read-only types, so this also stops direct label
			// clicks from renaming them.
			if (!this.btnRenameDocType.Enabled)
			{
				e.CancelEdit = true;
			}
		}
		#endregion

		/// <summary>
		/// Sets the help file and assigns a page to each labelled control, list, group and button;
		/// the control itself gets an empty page.
		/// </summary>
		private void InitializeContextHelp()
		{
			this._helpProvider = new Sage.UI.Help.HelpProvider();
			this._helpProvider.FormHelpFile = "tsPath://Accounting.Help/DMContext.chm";
			this._helpProvider.Parent = this.ParentForm;

			this._helpProvider.SetHelpFile(this, null);
			this._helpProvider.SetHelpPage(this, "");

			this._helpProvider.SetHelpFile(this.lstDocTypes, null);
			this._helpProvider.SetHelpPage(this.lstDocTypes, "SettingsDocumentTypes_DocumentTypesListBox.htm");

			this._helpProvider.SetHelpFile(this.lstCodeFld, null);
			this._helpProvider.SetHelpPage(this.lstCodeFld, "SettingsDocumentTypes_ClassifiedByListBox.htm");

			this._helpProvider.SetHelpFile(this.lblClsBy, null);
			this._helpProvider.SetHelpPage(this.lblClsBy, "SettingsDocumentTypes_ClassifiedByListBox.htm");

			this._helpProvider.SetHelpFile(this.cmbCodingStamp.InnerControl, null);
			this._helpProvider.SetHelpPage(this.cmbCodingStamp.InnerControl, "SettingsDocumentTypes_ClassificationDropDownBox.htm");

			this._helpProvider.SetHelpFile(this.lblClassification, null);
			this._helpProvider.SetHelpPage(this.lblClassification, "SettingsDocumentTypes_ClassificationDropDownBox.htm");

			this._helpProvider.SetHelpFile(this.cmbDateRecdStamp.InnerControl, null);
			this._helpProvider.SetHelpPage(this.cmbDateRecdStamp.InnerControl, "SettingsDocumentTypes_DateReceivedDropDownBox.htm");

			this._helpProvider.SetHelpFile(this.lblDateRecvd, null);
			this._helpProvider.SetHelpPage(this.lblDateRecvd,"SettingsDocumentTypes_DateReceivedDropDownBox.htm");

			this._helpProvider.SetHelpFile(this.grpStamps, null);
			this._helpProvider.SetHelpPage(this.grpStamps, "SettingsDocumentTypes_StampsGroupBox.htm");

			this._helpProvider.SetHelpFile(this.grpDocTypes, null);
			this._helpProvider.SetHelpPage(this.grpDocTypes, "SettingsDocumentTypes_DocumentTypesGroupBox.htm");

			this._helpProvider.SetHelpFile(this.grpCodingOptions, null);
			this._helpProvider.SetHelpPage(this.grpCodingOptions, "SettingsDocumentTypes_SelectedDocumentTypeGroupBox.htm");

			this._helpProvider.SetHelpFile(this.btnNewDocType, null);
			this._helpProvider.SetHelpPage(this.btnNewDocType, "SettingsDocumentTypes_NewButton.htm");

			this._helpProvider.SetHelpFile(this.btnDeleteDocType, null);
			this._helpProvider.SetHelpPage(this.btnDeleteDocType, "SettingsDocumentTypes_DeleteButton.htm");

			this._helpProvider.SetHelpFile(this.btnRenameDocType, null);
			this._helpProvider.SetHelpPage(this.btnRenameDocType, "SettingsDocumentTypes_RenameButton.htm");
		}

		#region Private Members
		/// <summary>
		/// The document type list: it holds a back-reference to its owner so it can refuse to
		/// uncheck types that are in use.
		/// </summary>
		private class ListView2 : System.Windows.Forms.ListView
		{
			private DocumentTypes _docTypes = null;
			public ListView2(DocumentTypes docTypes)
			 {
				this._docTypes = docTypes;
			 }

			protected override void OnItemCheck(System.Windows.Forms.ItemCheckEventArgs e)
			{
				if (this._docTypes != null)
				{
					// In WinForms.ListView, OnItemCheck is fired when the OnKeyDown or OnMouse 
					// events are processed.  In some occations, ex., list item becomes unavailable
					// after the AfterLabelEdit, the e.Index may not be available in the Items collection.
					// The SetListViewFocusItem will return an exception.
					ListViewItem item = null;
					// Guards against an index left stale by a label edit, as the comment above
					// explains.
					if (this.Items.Count > e.Index)
					{
						item = this.Items[e.Index];
						// Fixes an issue where SetListViewFocusItem may get called with a selectedIndex > listview items.
						// The bad index gets passed from OnSelectionChanged_DocType when it's triggered from lstDocTypes.AfterLabelEdit.
						// WinForms fires the OnItemCheck event after ListView edits... but before OnSelectionChanged.
						if (item != null)
						{
							item.Focused = true;
							item.Selected = true;
					
							// Only unchecking an in-use type is refused. Checking is never
							// blocked, and returning here skips the base call, so ItemCheck is not
							// raised.
							if (e.CurrentValue == CheckState.Checked && e.NewValue == CheckState.Unchecked)
							{
								if (_docTypes.InUseMessageDisplayed("unchecked"))
								{
									e.NewValue = e.CurrentValue;
									return;
								}
							}
						}
					}
				}

				base.OnItemCheck(e);
			}

		}

		/// <summary>
		/// Prefix given to every generated document type ID.
		/// </summary>
		private const string	_baseID	= "TS_";
		private const string DUPLICATE_DOCTYPE_ERR = "This document type already exists in DocumentManagement, Please type a different document type.";
		private const string DELETE_DOCTYPE_WARNING = "Are you sure you want to delete the '{0}' document type?";
		private const int MAXLEN_DOCTYPE = 30;
		private const string NEW_DOCUMENT_TYPE = "New Document Type";

		private Label label1;
		private System.Windows.Forms.Button btnNewDocType;
		private System.Windows.Forms.Button btnRenameDocType;
		private System.Windows.Forms.Button btnDeleteDocType;
		private StampIndexControl cmbDateRecdStamp;
		private StampIndexControl cmbCodingStamp;
		private ContextMenu _DocTypeCM;
		private GroupBox grpCodingOptions;
		private GroupBox grpStamps;
		private ListView lstCodeFld;
		private ListView2 lstDocTypes;
		private MenuItem mnuNew;
		private MenuItem mnuRename;
		private MenuItem mnuDelete;
		private PictureBox pctStampHolder;
		private ColumnHeader _DocType;
		private ColumnHeader _DocTypeId;
		private ColumnHeader _Indexes;
		private ColumnHeader _indexID;
		private GroupBox grpDocTypes;
		private Label lblClsBy;
		private Label lblClassification;
		private Label lblDateRecvd;
		/// <summary>
		/// Shared with the DocumentManager's settings; edits are applied to these objects directly.
		/// </summary>
		private DocumentTypeList _docTypeListCache;
		private IndexList _codeFldsCache;
		private DocumentManager			_dmCache;
		private Sage.UI.Help.HelpProvider			_helpProvider;
		private Sage.DocumentManagement.Business.StampGenerator	_stampGen = null;
		private Label lblHeader;

		/// <summary>
		/// False only while LoadDocTypeList rebuilds the rows; it stops the selection handler from
		/// writing back.
		/// </summary>
		private bool _bUpdateCache = true;
		/// <summary>
		/// ID of the type whose values the controls show; when empty, there is nothing to write
		/// back.
		/// </summary>
		private string _LastDocTypeID = "";
		private System.ComponentModel.Container components = null;

		#endregion
	}
}
