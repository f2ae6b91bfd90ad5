/*
 * Lets a user create, rename, delete and configure custom classification fields, and keeps those
 * edits in the index list and document type list taken from a document manager. InitReferenceCache
 * must run first: it binds both caches and fills the type combo, and until then
 * LoadClassificationFields and the selection handler return early. When the control becomes
 * visible it rebuilds the field list from the index cache. When it is hidden, or the selection
 * moves to another field, the previous field's name, display type and list items are written back
 * through UpdateClassificationFldCache and SetIndexInformation. Each row keeps its field ID in a
 * hidden second column, _LastClassFldID records which field the attribute controls are showing,
 * and UpdateUI recomputes enabled and visible states after most actions.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.UI.Utils;
using Sage.UI.Help;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Summary description for CodingFieldsControl.
	/// </summary>
	public class CodingFieldsControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Appended after the formatted DELETE_CLSFLD_WARNING text in OnClick_DeleteClsFld, so the
        /// confirmation shows the question first and this note second.
        /// </summary>
        private const string DELETE_CLSFLD_INFO = "Deleting a classification field does not affect documents in the DocuVault,\nbut it prevents you from using the classification field in a query.";
        private const string DELETE_CLSFLD_WARNING = "Are you sure you want to delete the '{0}' classification field?\n";
        private const string DELETE_LSTITEM_WARNING = "Are you sure you want to delete the '{0}' list item?\n";
        private const string NEW_CLASSIFICATION_FIELD = "New Field";
        /// <summary>
        /// Prefix handed to GenerateIDFromDescription when a newly named field receives its ID in
        /// GenerateUniqueClsFldID.
        /// </summary>
        private const string BASE_ID = "TS_DM_";
        /// <summary>
        /// This text and DUPLICATE_ITEM_ERR contain no placeholder, so the String.Format calls that
        /// pass the name return them unchanged.
        /// </summary>
        private const string DUPLICATE_CLSFLD_ERR = "This classification field already exists.\nPlease type a different name.";
        private const string DUPLICATE_ITEM_ERR = "This item already exists. Please type a different item name.";
        private const string PREDEFINED_CLSFLD_ERR = "This is one of the predefined classification fields. \nPlease type a different name.";
        private const string NEW_ITEM_ENTRY = "New Item";
        /// <summary>
        /// Filled with 239, the item length limit checked in lstItems_AfterLabelEdit.
        /// </summary>
        private const string Max_Length_Error = "The length of the item text has exceeded the field maximum of {0}.";
        /// <summary>
        /// Upper bound checked first in IsValidCodingFieldName: a 20-character name passes the
        /// length rule and a 21-character name is rejected.
        /// </summary>
        private const int MAXLEN_CLSFLD = 20;

        #region VARIABLES
        private System.Windows.Forms.ColumnHeader CodingFieldColumn;
        private System.Windows.Forms.ContextMenu _codingFieldMenu;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ContextMenu _itemsMenu;
        private System.Windows.Forms.Label _itemsListLabel;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        /// <summary>
        /// One row per custom field; the row text is the description and SubItems[1] holds the
        /// field ID. A row whose ID is empty has not been committed to the caches yet.
        /// </summary>
        private System.Windows.Forms.ListView lstCodeFlds;
        /// <summary>
        /// ID of the field whose settings the type combo and item list currently show. It is
        /// cleared on reload so that the next selection change is processed rather than skipped.
        /// </summary>
        private string _LastClassFldID = "";
        private System.Windows.Forms.MenuItem mnuNewFld;
        private System.Windows.Forms.MenuItem mnuRenameFld;
        private System.Windows.Forms.MenuItem mnuDeleteFld;        
        private System.Windows.Forms.Button btnNewFld;
        private System.Windows.Forms.ComboBox cmbType;
		private System.Windows.Forms.MenuItem mnuNewItem;
		private System.Windows.Forms.MenuItem mnuDeleteItem;
		private System.Windows.Forms.MenuItem mnuUpItem;
		private System.Windows.Forms.MenuItem mnuDownItem;
		private System.Windows.Forms.GroupBox grpCodeFlds;
        private System.Windows.Forms.Button btnDeleteItem;
        private System.Windows.Forms.Button btnNewItem;
        private System.Windows.Forms.Button btnDownArrow;
        private System.Windows.Forms.ListView lstItems;
        private System.Windows.Forms.Button btnUpArrow;
        private System.Windows.Forms.Button btnDeleteFld;
        private System.Windows.Forms.Button btnRenameFld;
        private System.Windows.Forms.GroupBox grpAttributes;

        private Sage.UI.Help.HelpProvider _helpProvider;

        /// <summary>
        /// Converts between the display text in cmbType and the stored display-type value, and
        /// supplies the combo's entries.
        /// </summary>
        private ClassificationFieldTypeBuilder _fldBuilder;
        /// <summary>
        /// Null until InitReferenceCache runs; receives AddCustomIndex and RemoveCustomIndex calls
        /// alongside the index list.
        /// </summary>
        private DocumentTypeList _docTypeListCache;
        private IndexList _indexListCache;
        private System.Windows.Forms.ColumnHeader clsID;
        /// <summary>
        /// Set by CheckDisableIndexType for the focused field; while true, UpdateUI keeps cmbType
        /// disabled so the type of an in-use field cannot change.
        /// </summary>
        private bool _SelectedItemInUse = false;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.Label lblHeader;

        #endregion

        /// <summary>
        /// The caches stay null after construction; InitReferenceCache supplies them before the
        /// control is shown with data.
        /// </summary>
        public CodingFieldsControl()
		{
			InitializeComponent();
            InitializeContextHelp();

            _fldBuilder = new ClassificationFieldTypeBuilder();
		}

        /// <summary>
        /// Only the designer components container is disposed here; child controls are left to the
        /// base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

		#region Component Designer generated code
		// Required designer variable.
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Designer layout and event wiring. The ID column has width 0 so IDs stay hidden, and
		/// in-place editing is enabled only on the field list here; lstItems gets LabelEdit later
		/// in CreateNewListItem.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CodingFieldsControl));

            this.lstCodeFlds = new System.Windows.Forms.ListView();
            this.CodingFieldColumn = new System.Windows.Forms.ColumnHeader();
            this.clsID = new System.Windows.Forms.ColumnHeader();
            this._codingFieldMenu = new System.Windows.Forms.ContextMenu();
            this.mnuNewFld = new System.Windows.Forms.MenuItem();
            this.mnuRenameFld = new System.Windows.Forms.MenuItem();
            this.mnuDeleteFld = new System.Windows.Forms.MenuItem();
            this.btnNewFld = new System.Windows.Forms.Button();
            this.lblType = new System.Windows.Forms.Label();
            this._itemsMenu = new System.Windows.Forms.ContextMenu();
            this.mnuNewItem = new System.Windows.Forms.MenuItem();
            this.mnuDeleteItem = new System.Windows.Forms.MenuItem();
            this.mnuUpItem = new System.Windows.Forms.MenuItem();
            this.mnuDownItem = new System.Windows.Forms.MenuItem();
            this.label4 = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.grpCodeFlds = new System.Windows.Forms.GroupBox();
            this.btnDeleteFld = new System.Windows.Forms.Button();
            this.btnRenameFld = new System.Windows.Forms.Button();
            this.grpAttributes = new System.Windows.Forms.GroupBox();
            this.btnNewItem = new System.Windows.Forms.Button();
            this.btnDeleteItem = new System.Windows.Forms.Button();
            this.lstItems = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this._itemsListLabel = new System.Windows.Forms.Label();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.btnUpArrow = new System.Windows.Forms.Button();
            this.btnDownArrow = new System.Windows.Forms.Button();
            this.grpCodeFlds.SuspendLayout();
            this.grpAttributes.SuspendLayout();
            this.SuspendLayout();
            
            // 
            // lstCodeFlds
            // 
            this.lstCodeFlds.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			            | System.Windows.Forms.AnchorStyles.Left)));
			this.lstCodeFlds.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                          this.CodingFieldColumn,
                                                                                          this.clsID});
			this.lstCodeFlds.ContextMenu = this._codingFieldMenu;
			this.lstCodeFlds.FullRowSelect = true;
			this.lstCodeFlds.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lstCodeFlds.HideSelection = false;
			this.lstCodeFlds.LabelEdit = true;
			this.lstCodeFlds.LabelWrap = false;
			this.lstCodeFlds.Location = new System.Drawing.Point(16, 28);
			this.lstCodeFlds.MultiSelect = false;
			this.lstCodeFlds.Name = "lstCodeFlds";
			this.lstCodeFlds.Size = new System.Drawing.Size(184, 276);
			this.lstCodeFlds.TabIndex = 0;
			this.lstCodeFlds.View = System.Windows.Forms.View.Details;
			this.lstCodeFlds.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown_lstCodeFlds);
			this.lstCodeFlds.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.OnAfterLabelEdit_ClsFld);
			this.lstCodeFlds.SelectedIndexChanged += new System.EventHandler(this.OnSelectionChanged_ClsFld);            
            // 
            // CodingFieldColumn
            // 
            this.CodingFieldColumn.Text = "Coding Field";
			this.CodingFieldColumn.Width = 200;

            // 
            // clsID
            // 
            this.clsID.Text = "ID";
			this.clsID.Width = 0;

            // 
            // _codingFieldMenu
            // 
			this._codingFieldMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                             this.mnuNewFld,
                                                                                             this.mnuRenameFld,
                                                                                             this.mnuDeleteFld});
            // 
            // mnuNewFld
            // 
			this.mnuNewFld.Index = 0;
			this.mnuNewFld.Text = "&New Coding Field";
			this.mnuNewFld.Click += new System.EventHandler(this.OnClick_NewClsFld);
            // 
            // mnuRenameFld
            // 
			this.mnuRenameFld.Index = 1;
			this.mnuRenameFld.Text = "&Rename Coding Field";
			this.mnuRenameFld.Click += new System.EventHandler(this.OnClick_RenameClsFld);
            // 
            // mnuDeleteFld
            // 
			this.mnuDeleteFld.Index = 2;
			this.mnuDeleteFld.Text = "&Delete Coding Field";
			this.mnuDeleteFld.Click += new System.EventHandler(this.OnClick_DeleteClsFld);

            // 
            // btnNewFld
            // 
            this.btnNewFld.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnNewFld.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNewFld.Location = new System.Drawing.Point(16, 312);
			this.btnNewFld.Name = "btnNewFld";
			this.btnNewFld.Size = new System.Drawing.Size(56, 23);
			this.btnNewFld.TabIndex = 1;
			this.btnNewFld.Text = "&New";
			this.btnNewFld.Click += new System.EventHandler(this.OnClick_NewClsFld);

            // 
            // lblType
            // 
            this.lblType.Location = new System.Drawing.Point(24, 25);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(40, 20);
			this.lblType.TabIndex = 1;
			this.lblType.Text = "Type:";
			this.lblType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // 
            // _itemsMenu
            // 
			this._itemsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.mnuNewItem,
                                                                                       this.mnuDeleteItem,
                                                                                       this.mnuUpItem,
                                                                                       this.mnuDownItem});
            // 
            // mnuNewItem
            // 
			this.mnuNewItem.Index = 0;
			this.mnuNewItem.Text = "&New Item";
			this.mnuNewItem.Click += new System.EventHandler(this.OnClick_NewItem);
            // 
            // mnuDeleteItem
            // 
			this.mnuDeleteItem.Index = 1;
			this.mnuDeleteItem.Text = "Delete Item";
			this.mnuDeleteItem.Click += new System.EventHandler(this.OnClick_DeleteItem);
            // 
            // mnuUpItem
            // 
			this.mnuUpItem.Index = 2;
			this.mnuUpItem.Text = "Move Item &Up";
			this.mnuUpItem.Click += new System.EventHandler(this.mnuUpItem_Click);
            // 
            // mnuDownItem
            // 
			this.mnuDownItem.Index = 3;
			this.mnuDownItem.Text = "Move Item &Down";
			this.mnuDownItem.Click += new System.EventHandler(this.mnuDownItem_Click);

            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(29, 40);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(416, 23);
			this.label4.TabIndex = 5;
			this.label4.Text = "Create or modify custom classification fields.";

            // 
            // lblHeader
            // 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(568, 40);
			this.lblHeader.TabIndex = 4;
			this.lblHeader.Text = "        Custom Classification Fields";
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // grpCodeFlds
            // 
            this.grpCodeFlds.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			            | System.Windows.Forms.AnchorStyles.Left)));
			this.grpCodeFlds.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                      this.btnDeleteFld,
                                                                                      this.btnRenameFld,
                                                                                      this.lstCodeFlds,
                                                                                      this.btnNewFld,
                                                                                      this.grpAttributes});
			this.grpCodeFlds.Location = new System.Drawing.Point(31, 80);
			this.grpCodeFlds.Name = "grpCodeFlds";
			this.grpCodeFlds.Size = new System.Drawing.Size(504, 344);
			this.grpCodeFlds.TabIndex = 0;
			this.grpCodeFlds.TabStop = false;
			this.grpCodeFlds.Text = "Custom Classification Fields:";

            // 
            // btnDeleteFld
            // 
            this.btnDeleteFld.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDeleteFld.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDeleteFld.Location = new System.Drawing.Point(144, 312);
			this.btnDeleteFld.Name = "btnDeleteFld";
			this.btnDeleteFld.Size = new System.Drawing.Size(56, 23);
			this.btnDeleteFld.TabIndex = 3;
			this.btnDeleteFld.Text = "&Delete";
			this.btnDeleteFld.Click += new System.EventHandler(this.OnClick_DeleteClsFld);
            // 
            // btnRenameFld
            // 
            this.btnRenameFld.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnRenameFld.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRenameFld.Location = new System.Drawing.Point(80, 312);
			this.btnRenameFld.Name = "btnRenameFld";
			this.btnRenameFld.Size = new System.Drawing.Size(52, 23);
			this.btnRenameFld.TabIndex = 2;
			this.btnRenameFld.Text = "&Rename";
			this.btnRenameFld.Click += new System.EventHandler(this.OnClick_RenameClsFld);

            // 
            // grpAttributes
            // 
            this.grpAttributes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			            | System.Windows.Forms.AnchorStyles.Left)));
			this.grpAttributes.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                        this.btnNewItem,
                                                                                        this.btnDeleteItem,
                                                                                        this.lstItems,
                                                                                        this._itemsListLabel,
                                                                                        this.lblType,
                                                                                        this.cmbType,
                                                                                        this.btnUpArrow,
                                                                                        this.btnDownArrow});
			this.grpAttributes.Location = new System.Drawing.Point(216, 20);
			this.grpAttributes.Name = "grpAttributes";
			this.grpAttributes.Size = new System.Drawing.Size(280, 284);
			this.grpAttributes.TabIndex = 4;
			this.grpAttributes.TabStop = false;
			this.grpAttributes.Text = "Attributes";

            // 
            // btnNewItem
            // 
            this.btnNewItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnNewItem.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNewItem.Location = new System.Drawing.Point(72, 252);
			this.btnNewItem.Name = "btnNewItem";
			this.btnNewItem.Size = new System.Drawing.Size(56, 23);
			this.btnNewItem.TabIndex = 4;
			this.btnNewItem.Text = "Ne&w";
			this.btnNewItem.Click += new System.EventHandler(this.OnClick_NewItem);
            // 
            // btnDeleteItem
            // 
            this.btnDeleteItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDeleteItem.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDeleteItem.Location = new System.Drawing.Point(136, 252);
			this.btnDeleteItem.Name = "btnDeleteItem";
			this.btnDeleteItem.Size = new System.Drawing.Size(56, 23);
			this.btnDeleteItem.TabIndex = 5;
			this.btnDeleteItem.Text = "De&lete";
			this.btnDeleteItem.Click += new System.EventHandler(this.OnClick_DeleteItem);

            // 
            // lstItems
            // 
            this.lstItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			            | System.Windows.Forms.AnchorStyles.Left)));
			this.lstItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                       this.columnHeader1});
			this.lstItems.ContextMenu = this._itemsMenu;
			this.lstItems.FullRowSelect = true;
			this.lstItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lstItems.HideSelection = false;
			this.lstItems.LabelWrap = false;
			this.lstItems.Location = new System.Drawing.Point(72, 66);
			this.lstItems.MultiSelect = false;
			this.lstItems.Name = "lstItems";
			this.lstItems.Size = new System.Drawing.Size(168, 176);
			this.lstItems.TabIndex = 1;
			this.lstItems.View = System.Windows.Forms.View.Details;
			this.lstItems.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown_lstItems);
			this.lstItems.SizeChanged += new System.EventHandler(this.lstItems_SizeChanged);
			this.lstItems.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lstItems_AfterLabelEdit);
			this.lstItems.SelectedIndexChanged += new System.EventHandler(this.lstItems_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
			this.columnHeader1.Width = 10;

            // 
            // _itemsListLabel
            // 
            this._itemsListLabel.Location = new System.Drawing.Point(8, 58);
            this._itemsListLabel.Name = "_itemsListLabel";
            this._itemsListLabel.Size = new System.Drawing.Size(56, 24);
            this._itemsListLabel.TabIndex = 9;
            this._itemsListLabel.Text = "List items:";
            this._itemsListLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.Location = new System.Drawing.Point(72, 24);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(168, 21);
            this.cmbType.TabIndex = 0;
            this.cmbType.SelectionChangeCommitted += new System.EventHandler(this.cmbType_SelectionChangeCommitted);

            // 
            // btnUpArrow
            // 
			this.btnUpArrow.BackColor = System.Drawing.Color.Transparent;
			this.btnUpArrow.Image = ((System.Drawing.Bitmap)(resources.GetObject("btnUpArrow.Image")));
			this.btnUpArrow.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnUpArrow.Location = new System.Drawing.Point(248, 66);
			this.btnUpArrow.Name = "btnUpArrow";
			this.btnUpArrow.Size = new System.Drawing.Size(24, 24);
			this.btnUpArrow.TabIndex = 2;
			this.btnUpArrow.Click += new System.EventHandler(this.btnUpArrow_Click);
            
            // 
            // btnDownArrow
            // 
			
            this.btnDownArrow.BackColor = System.Drawing.Color.Transparent;
			this.btnDownArrow.Image = ((System.Drawing.Bitmap)(resources.GetObject("btnDownArrow.Image")));
			this.btnDownArrow.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnDownArrow.Location = new System.Drawing.Point(248, 96);
			this.btnDownArrow.Name = "btnDownArrow";
			this.btnDownArrow.Size = new System.Drawing.Size(24, 24);
			this.btnDownArrow.TabIndex = 3;
			this.btnDownArrow.Click += new System.EventHandler(this.btnDownArrow_Click);

            // 
            // CodingFieldsControl
            // 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(520, 400);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.grpCodeFlds,
                                                                          this.label4,
                                                                          this.lblHeader});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "CodingFieldsControl";
			this.Size = new System.Drawing.Size(568, 464);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.Load += new System.EventHandler(this.CodingFieldsControl_Load);
			this.grpCodeFlds.ResumeLayout(false);
			this.grpAttributes.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        // creates a new ListViewItem in the list.  Displays the new item for editing.
        private void CreateNewListItem(ListView list)
        {
            // The default name is made unique against the current entries of lstItems, using the
            // "{0} ({1})" pattern.
            string text = Sage.DocumentManagement.UI.Utils.StringGenerator.GenerateUniqueListItemName(lstItems, NEW_ITEM_ENTRY, "{0} ({1})");
            ListViewItem item = new ListViewItem(text);
            item.Focused = true;
            list.Items.Add(item);
            // LabelEdit is switched on here, so the BeginEdit call below can open an in-place edit
            // that lstItems_AfterLabelEdit then validates.
            lstItems.LabelEdit = true;
            item.EnsureVisible();
            item.BeginEdit();
        }

        /// <summary>
        /// Removes the selected item and reinserts it one slot higher. For example, the item at
        /// index 2 is removed and inserted at 1. This relies on UpdateUI having disabled the Up
        /// commands when the first item is selected.
        /// </summary>
        private void MoveListItemUp(ListView list)
        {
            if (list.SelectedIndices.Count > 0)
            {
                int index = list.SelectedIndices[0];
                ListViewItem item = list.SelectedItems[0];

                list.Items.Remove(item);
                list.Items.Insert(index - 1, item);
            }
        }

        /// <summary>
        /// After the removal, inserting at index + 1 lands one slot lower. For example, with 4
        /// items, selected index 1 is removed leaving 3 and reinserted at 2. UpdateUI disables Down
        /// for the last item.
        /// </summary>
        private void MoveListItemDown(ListView list)
        {
            if (list.SelectedIndices.Count > 0)
            {
                int index = list.SelectedIndices[0];
                ListViewItem item = list.SelectedItems[0];

                list.Items.Remove(item);
                list.Items.Insert(index + 1, item);
            }
        }

        private void UpdateUI()
        {
            // Rename and delete of a field require a focused row.
            mnuDeleteFld.Enabled = btnDeleteFld.Enabled = btnRenameFld.Enabled = mnuRenameFld.Enabled = (this.lstCodeFlds.FocusedItem != null);
            // The type can change only for a focused field that is not flagged as in use.
            this.cmbType.Enabled = ((this.lstCodeFlds.FocusedItem != null) && (!_SelectedItemInUse));

            bool bEnbleList = false;
            // The list-item controls appear only when the combo's display text maps to SimpleList.
            // Enum.Parse is called with ignoreCase false, so the builder's value must match the
            // member name exactly.
            if (_fldBuilder != null && cmbType.Text != String.Empty)
            {
                Index.IndexDisplayType disType = (Index.IndexDisplayType)Enum.Parse(typeof(Index.IndexDisplayType), _fldBuilder.GetValueFromDisplay(cmbType.Text), false);
                if (disType == Index.IndexDisplayType.SimpleList)
                {
                    bEnbleList = true;
                }
            }

            this.lstItems.Visible = this.btnDeleteItem.Visible = this.btnNewItem.Visible =
            this._itemsListLabel.Visible = 
            btnUpArrow.Visible = btnDownArrow.Visible = bEnbleList;

            this.btnDeleteItem.Enabled = this.mnuDeleteItem.Enabled = (this.lstItems.FocusedItem != null);

            bool bEnbleUp = false;
            bool bEnbleDown = false;

            // Up is enabled unless the first item is selected, and Down unless the last one is.
            // For example, with 3 items and index 2 selected only Up is enabled; with a single
            // item both stay off.
            if (lstItems.SelectedItems.Count > 0)
            {
                if (lstItems.SelectedIndices[0] != 0)
                {
                    bEnbleUp = true;
                }

                if (lstItems.SelectedIndices[0] != (lstItems.Items.Count - 1))
                {
                    bEnbleDown = true;
                }
            }

            btnUpArrow.Enabled = mnuUpItem.Enabled = bEnbleUp;
            btnDownArrow.Enabled = mnuDownItem.Enabled = bEnbleDown;

            // With no focused field, the combo is reset to "Check Box", the group title is cleared
            // and the item list is emptied.
            if (lstCodeFlds.FocusedItem == null)
            {
                InitializeRelatedControls();
            }
        }

        // CLASSIFICATION FIELD LIST EVENTS

        private void OnClick_NewClsFld(object sender, System.EventArgs e)
        {
            // Runs the selection handler first so the currently shown field is saved to the cache
            // before the new row takes focus.
            OnSelectionChanged_ClsFld(sender, e);

            string text = Sage.DocumentManagement.UI.Utils.StringGenerator.GenerateUniqueListItemName(lstCodeFlds, NEW_CLASSIFICATION_FIELD, "{0} - {1}");
            ListViewItem item = new ListViewItem(text);
            item.Focused = true;
            // The empty ID subitem marks the row as new; OnAfterLabelEdit_ClsFld assigns an ID on
            // the first commit.
            lstCodeFlds.Items.Add(item).SubItems.Add("");
            item.EnsureVisible();
            item.BeginEdit();
        }

        private void OnClick_RenameClsFld(object sender, System.EventArgs e)
        {
            if ((this.lstCodeFlds.FocusedItem != null))
            {
                // Refuses the rename with a message when the focused field's index is flagged
                // InDVUse.
                if (InUseMessageDisplayed("renamed"))
                {
                    return;
                }

                this.lstCodeFlds.FocusedItem.EnsureVisible();
                this.lstCodeFlds.FocusedItem.BeginEdit();
            }
        }

        private void OnClick_DeleteClsFld(object sender, System.EventArgs e)
        {
            if (this.lstCodeFlds.FocusedItem != null)
            {
                if (InUseMessageDisplayed("deleted"))
                {
                    return;
                }

                // The position is kept across the reload. For example, deleting row 4 of 5 leaves
                // 4 rows, so index 4 is clamped to 3, the new last row.
                int index = lstCodeFlds.FocusedItem.Index;

                string sWarning = string.Format(DELETE_CLSFLD_WARNING, this.lstCodeFlds.FocusedItem.Text);
                sWarning = sWarning + DELETE_CLSFLD_INFO;

                if (MessageBox.Show(this.lstCodeFlds, sWarning, "Document Management",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // Removal from both caches uses the ID in the hidden column, not the displayed
                    // name.
                    _indexListCache.RemoveCustomIndex((lstCodeFlds.FocusedItem.SubItems[1].Text));
                    _docTypeListCache.RemoveCustomIndex((lstCodeFlds.FocusedItem.SubItems[1].Text));

                    // Rebuilds every row from the cache, which also clears _LastClassFldID and
                    // selects row 0 before the position is restored below.
                    LoadClassificationFields();

                    if (lstCodeFlds.Items.Count > 0)
                    {
                        if (lstCodeFlds.Items.Count <= index)
                        {
                            index = lstCodeFlds.Items.Count - 1;
                        }

                        lstCodeFlds.Items[index].Focused = true;
                        lstCodeFlds.Items[index].Selected = true;
                        lstCodeFlds.FocusedItem.EnsureVisible();
                    }
                }

                UpdateUI();
            }
        }

        private void OnAfterLabelEdit_ClsFld(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            bool correctText = true;
            bool validName = true;
            string warning = "";

            // An empty or blank label is not treated as an error: the edit is cancelled further
            // down and the previous text is kept.
            if (e.Label == null || e.Label.Trim().Length == 0)
            {
                validName = false;
            }
            else
            {
                // The && short-circuits, so the warning comes from the first failing check and
                // uniqueness is tested only for a well-formed name.
                correctText = IsValidCodingFieldName(e.Label, out warning) && IsUniqueCodingFieldName(e.Label, out warning);
            }

            if (!correctText)
            {
                MessageBox.Show(this.lstCodeFlds, warning, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                e.CancelEdit = true;
                // Reopens the editor so the user can correct the name in place.
                lstCodeFlds.Items[e.Item].BeginEdit();
                return;
            }

            string text = e.Label;
            if (validName == false)
            {
                // use the original entry as a default in case the label is empty
                text = lstCodeFlds.Items[e.Item].Text;
                // Cancelling restores the previous label, which is also the text a new row's ID is
                // built from.
                e.CancelEdit = true;
            }
            else
            {
                // The row text is set explicitly because AfterLabelEdit fires before the ListView
                // applies the new label, and SetIndexInformation reads the description from
                // li.Text.
                lstCodeFlds.Items[e.Item].Text = e.Label;
                this.grpAttributes.Text = e.Label + ":";
            }

            // First time added, ensure ID is unique
            if (lstCodeFlds.Items[e.Item].SubItems[1].Text.CompareTo("") == 0)
            {
                // On the first commit, the ID is derived from the name and the field is created in
                // both caches. For example, a new row left blank keeps its generated default name,
                // and its ID is built from that name.
                lstCodeFlds.Items[e.Item].SubItems[1].Text = _LastClassFldID = GenerateUniqueClsFldID(text);
                UpdateClassificationFldCache(_LastClassFldID);
            }

            // Now that a classification is acutally added, turn on the list's contextMenu.
            lstCodeFlds.ContextMenu = _codingFieldMenu;

            UpdateUI();
        }

        /// <summary>
        /// Skips work when the caches are not bound, nothing is focused, or the focused field is
        /// already the one shown.
        /// </summary>
        private void OnSelectionChanged_ClsFld(object sender, System.EventArgs e)
        {
            // don't process anything if the document type list hasn't been read, or the index type has already been selected.
            if (_indexListCache == null || lstCodeFlds.FocusedItem == null || _LastClassFldID == lstCodeFlds.FocusedItem.SubItems[1].Text)
            {
                return;
            }

            // Order matters here. The previous field is saved while cmbType and lstItems still
            // hold its values, because SetIndexInformation reads them; only after that are the
            // controls refilled for the new field.
            CheckDisableIndexType();

            // Do what still needs to be done for the last field
            UpdateClassificationFldCache(_LastClassFldID);
            lstCodeFlds.Invalidate();

            // do what needs to be done for the newly focussed field
            PopulateRelatedControls(_indexListCache[lstCodeFlds.FocusedItem.SubItems[1].Text]);
            // Recording the new ID makes repeated SelectedIndexChanged events for the same row
            // return early.
            _LastClassFldID = lstCodeFlds.FocusedItem.SubItems[1].Text;

            UpdateUI();
        }

        /// <summary>
        /// Delete and F2 reuse the button handlers, so the in-use and confirmation checks apply to
        /// the keys as well.
        /// </summary>
        private void OnKeyDown_lstCodeFlds(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
            case Keys.Delete:
                this.OnClick_DeleteClsFld(lstCodeFlds, new EventArgs());
                break;
            case Keys.F2:
                this.OnClick_RenameClsFld(lstCodeFlds, new EventArgs());
                break;
            default:
                break;
            }
        }

		#region General Events
        
        private void CodingFieldsControl_Load(object sender, System.EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Hiding flushes the focused field to the cache; showing rebuilds the list from that
        /// cache.
        /// </summary>
        private void OnVisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
            {
                UpdateOnExit();
                return;
            }            
            // ParentForm is only available once the control sits on a form, so the help parent set
            // in InitializeContextHelp is refreshed here.
            _helpProvider.Parent = this.ParentForm;
            
            LoadClassificationFields();
            this.ScrollControlIntoView(this.lblHeader);
        }
       

        //CLASS FIELD ITEM LIST EVENTS
        private void cmbType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Items belong to the list type only, so any type change empties them; UpdateUI then
            // shows or hides the list controls for the new type.
            lstItems.Items.Clear();
            UpdateUI();
        }

        private void OnClick_NewItem(object sender, System.EventArgs e)
        {
            CreateNewListItem(lstItems);
        }

        private void OnClick_DeleteItem(object sender, System.EventArgs e)
        {
            if (this.lstItems.FocusedItem != null)
            {
                // Only the ListView row is removed here; the field's select list in the cache is
                // rebuilt from lstItems when the field is next saved. The selection is clamped the
                // same way as for field deletion.
                int index = lstItems.FocusedItem.Index;
                string sWarning = string.Format(DELETE_LSTITEM_WARNING, this.lstItems.FocusedItem.Text);
                if (MessageBox.Show(this.lstItems, sWarning, "Document Management",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    lstItems.Items[index].Remove();

                    if (lstItems.Items.Count > 0)
                    {
                        if (lstItems.Items.Count <= index)
                        {
                            index = lstItems.Items.Count - 1;
                        }

                        lstItems.Items[index].Focused = true;
                        lstItems.Items[index].Selected = true;
                        lstItems.FocusedItem.EnsureVisible();
                    }
                }

                UpdateUI();
            }
        }

        private void lstItems_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.UpdateUI();
        }

        private void btnUpArrow_Click(object sender, System.EventArgs e)
        {
            MoveListItemUp(lstItems);
        }

        private void btnDownArrow_Click(object sender, System.EventArgs e)
        {
            MoveListItemDown(lstItems);

        }

        private void mnuUpItem_Click(object sender, System.EventArgs e)
        {
            MoveListItemUp(lstItems);

        }

        private void mnuDownItem_Click(object sender, System.EventArgs e)
        {
            MoveListItemDown(lstItems);
        }

        private void lstItems_SizeChanged(object sender, System.EventArgs e)
        {
            // Keeps the single column 10 pixels narrower than the list.
            lstItems.Columns[0].Width = lstItems.Width - 10;
        }

        private void lstItems_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            bool correctText = true;            
            bool validName = true;

            string sText = e.Label;
            // A blank label cancels the edit silently, keeping the previous text.
            if (sText == null || sText.Trim().Length == 0)
            {
                validName = false;
            }
            else
            {
                // first check max length
                if (sText.Length > 239)
                {
                    // Text of 240 or more characters is rejected; exactly 239 is allowed.
                    string warning = string.Format(Max_Length_Error, 239.ToString());
                    MessageBox.Show(this.lstItems, warning, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    correctText = false;
                }
                else
                {
                    // Case-insensitive comparison that skips the row being edited, so re-entering
                    // the same text in different case is accepted.
                    foreach (ListViewItem item in lstItems.Items)
                    {
                        if (item.Index != e.Item && string.Compare(sText, item.Text, true) == 0)
                        {
                            string warning = string.Format(DUPLICATE_ITEM_ERR, sText);
                            MessageBox.Show(this.lstItems, warning, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            correctText = false;
                            break;
                        }
                    }
                }
            }

            if (!correctText)
            {
                // Both the limit and the duplicate failures cancel the edit and reopen the editor.
                e.CancelEdit = true;
                lstItems.Items[e.Item].BeginEdit();
            }
            else if (validName == false)
            {
                e.CancelEdit = true;
            }

            this.UpdateUI();
        }
        private void OnKeyDown_lstItems(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
            case Keys.Delete:
                OnClick_DeleteItem(lstItems, new EventArgs());
                break;
            default:
                break;
            }
        }
        #endregion

        #region API'S

        /// <summary>
        /// Must run before the control is shown. The control works directly on the settings lists
        /// of the document manager passed in, not on copies it makes itself.
        /// </summary>
        public void InitReferenceCache(DocumentManager dm)
        {
            _docTypeListCache = dm.Settings.DocumentTypeList;
            _indexListCache = dm.Settings.IndexList;

            FillCustomFldType();
        }

        // just need to make sure any data that hasn't made it back to the cache gets there.
        public void UpdateOnExit()
        {
            // Writes the focused field's name, type and items into the cache; OnVisibleChanged
            // calls this when the control is hidden.
            if (lstCodeFlds.FocusedItem != null)
            {
                UpdateClassificationFldCache(lstCodeFlds.FocusedItem.SubItems[1].Text);
            }
        }

        #endregion

        #region METHODS
        
        // Generate a unique ID based on the Description
        private string GenerateUniqueClsFldID(string sDescription)
        {
            // Appends a counter to the base ID until no index uses it. For example, if the base ID
            // is taken the next try adds 1, then 2; the counter always goes onto the original
            // base, not the previous attempt.
            string id = Sage.DocumentManagement.UI.Utils.StringGenerator.GenerateIDFromDescription(BASE_ID, sDescription);
            string sTemp = id;
            int iCount = 1;
            while (_indexListCache[sTemp] != null)
            {
                sTemp = id + iCount.ToString();
                ++iCount;
            }
            id =  sTemp;
            return id;
        }

        private void InitializeRelatedControls()
        {
            // With a DropDownList combo, setting Text selects the matching entry when one exists.
            this.cmbType.Text = "Check Box";
            this.grpAttributes.Text = "";
            
            lstItems.Items.Clear();
        }

        private void LoadClassificationFields()
        {
            // Returns early until InitReferenceCache has bound the index cache.
            if (_indexListCache == null)
            {
                return;
            }

            this.lstCodeFlds.Items.Clear();
            this.InitializeRelatedControls();

            // Only custom indexes are listed; each ID goes into the hidden second column.
            foreach (Index index in _indexListCache.CustomIndexes)
            {
                lstCodeFlds.Items.Add(index.Description).SubItems.Add(index.Id);
            }

            // Cleared so the selection of row 0 below is not mistaken for the already shown field.
            _LastClassFldID = "";

            this.lstCodeFlds.Focus();

            // Focused is set before Selected because the SelectedIndexChanged event raised by
            // Selected runs OnSelectionChanged_ClsFld, which reads FocusedItem to fill the
            // attribute controls.
            if (lstCodeFlds.Items.Count > 0)
            {
                lstCodeFlds.Items[0].Focused = true;
                lstCodeFlds.Items[0].Selected = true;
            }

            UpdateUI();
        }
         
        private void UpdateClassificationFldCache(string sClassFldID)
        {
            // A blank ID, such as the cleared _LastClassFldID after a reload, is ignored.
            if (sClassFldID.Trim().Length > 0 && _indexListCache != null)
            {
                bool bNew = false;
                Index classFld = _indexListCache[sClassFldID];
                if (classFld == null)
                {
                    // An ID not yet in the cache gets a fresh Index; SetIndexInformation adds it
                    // to both caches.
                    classFld = new Index(sClassFldID);
                    bNew = true;
                }
                SetIndexInformation(classFld, bNew);    
            }
        }

        private void PopulateRelatedControls(Index classFld)
        {
            this.InitializeRelatedControls();

            if (classFld == null)
                return;
 
            // The combo shows the display text the builder maps from the stored type value.
            this.cmbType.Text = _fldBuilder.GetDisplayFromValue(classFld.GetDisplayType());

            //--Populate Items
            if (classFld.DisplayType == Index.IndexDisplayType.SimpleList)
            {
                // Only SimpleList fields carry items; other types leave the list empty.
                foreach (DisplayItem listItem in classFld.SelectList)
                {
                    this.lstItems.Items.Add(listItem.Display);
                }
            }

            // Update the Attributes box label
            this.grpAttributes.Text = classFld.Description + ":";
        }

        private void SetIndexInformation(Index classFld, bool bNew)
        {
            // Finds the row with this ID. A blank row name returns at once, so nothing is written
            // and a new index is not added.
            foreach (ListViewItem li in this.lstCodeFlds.Items)
            {
                if (li.SubItems[1].Text == classFld.Id)
                {
                    if (li.Text.Trim().Length <= 0)
                    {
                        return;
                    }

                    classFld.Description = li.Text;
                    // The type comes from cmbType, so this must run while the combo still shows
                    // this field.
                    classFld.SetDisplayType(_fldBuilder.GetValueFromDisplay(cmbType.Text));

                    if (classFld.DisplayType == Index.IndexDisplayType.SimpleList)
                    {
                        // The select list is rebuilt in the current lstItems order, so moves made
                        // with the arrows are stored.
                        classFld.ClearSelectList();            

                        foreach (ListViewItem item in lstItems.Items)
                        {
                            classFld.AddListItem(new DisplayItem(item.Text));
                        }
                    }                        
                    break;
                }
            }

            // New fields go into both caches, and the group title is set to the field's
            // description.
            if (bNew)
            {
                _indexListCache.AddCustomIndex(classFld);
                _docTypeListCache.AddCustomIndex(classFld.Id);
                // Update the Attributes box label
                this.grpAttributes.Text = classFld.Description + ":";
            }
        }

        private void FillCustomFldType()
        {
            // Replaces the combo entries with the builder's display list.
            StringCollection list = _fldBuilder.DisplayDropDownList;
            this.cmbType.Items.Clear();
            foreach (string str in list)
            {
                this.cmbType.Items.Add(str);
            }
        }

        private void InitializeContextHelp()
        {
            // Maps each control to its own help page. ParentForm is normally unset while the
            // constructor runs, which OnVisibleChanged covers later.
            _helpProvider = new Sage.UI.Help.HelpProvider();
            _helpProvider.FormHelpFile = "tsPath://Accounting.Help/DMContext.chm";
            _helpProvider.Parent = this.ParentForm;

            _helpProvider.SetHelpFile(this, null);
            _helpProvider.SetHelpPage(this, "");

            _helpProvider.SetHelpFile(this.lstCodeFlds, null);
            _helpProvider.SetHelpPage(this.lstCodeFlds, "SettingsClassificationFields_ClassificationFieldsListBox.htm");


            _helpProvider.SetHelpFile(_itemsListLabel, null);
            _helpProvider.SetHelpPage(_itemsListLabel, "SettingsClassificationFields_ListItemsBox.htm");

            _helpProvider.SetHelpFile(lstItems, null);
            _helpProvider.SetHelpPage(lstItems, "SettingsClassificationFields_ListItemsBox.htm");

            _helpProvider.SetHelpFile(lblType, null);
            _helpProvider.SetHelpPage(lblType, "SettingsClassificationFields_TypeDropDownBox.htm");

            _helpProvider.SetHelpFile(cmbType, null);
            _helpProvider.SetHelpPage(cmbType, "SettingsClassificationFields_TypeDropDownBox.htm");

            _helpProvider.SetHelpFile(btnNewFld, null);
            _helpProvider.SetHelpPage(btnNewFld, "SettingsClassificationFieldsNewField_NewButton.htm");

            _helpProvider.SetHelpFile(btnDeleteFld, null);
            _helpProvider.SetHelpPage(btnDeleteFld, "SettingsClassificationFields_DeleteButton.htm");
            
            _helpProvider.SetHelpFile(btnRenameFld, null);
            _helpProvider.SetHelpPage(btnRenameFld, "SettingsClassificationFields_RenameButton.htm");

            _helpProvider.SetHelpFile(btnNewItem, null);
            _helpProvider.SetHelpPage(btnNewItem, "Common_NewButton.htm");

            _helpProvider.SetHelpFile(btnDeleteItem, null);
            _helpProvider.SetHelpPage(btnDeleteItem, "Common_DeleteButton.htm");

            _helpProvider.SetHelpFile(btnUpArrow, null);
            _helpProvider.SetHelpPage(btnUpArrow, "Common_MoveUpSymbol.htm");

            _helpProvider.SetHelpFile(btnDownArrow, null);
            _helpProvider.SetHelpPage(btnDownArrow, "Common_MoveDownSymbol.htm");

            _helpProvider.SetHelpFile(grpAttributes, null);
            _helpProvider.SetHelpPage(grpAttributes, "SettingsClassificationFields_SelectedCustomClassificationFieldGroupBox.htm");

            _helpProvider.SetHelpFile(grpCodeFlds, null);
            _helpProvider.SetHelpPage(grpCodeFlds, "SettingsClassificationFields_CustomClassificationFieldsGroupBox.htm");


         }

        // Checks the ClassificationField Name for valiations
        private bool IsValidCodingFieldName(string codingFieldName, out string message)
        {
            bool valid = true;
            message = "";

            // Rules run in order and the first failure sets the message: length, characters,
            // leading or trailing space, then double spaces. For example, "Net-30 Terms" passes,
            // while a name with two consecutive spaces fails only the last rule.
            if (codingFieldName.Length > MAXLEN_CLSFLD)
            {
                message = string.Format("Please enter a name with {0} characters or fewer.", MAXLEN_CLSFLD);
                valid = false;
            }

            // AlphaNumeric, space, and hypen are the only characters allowed
            if (valid == true)
            {
                foreach (char c in codingFieldName)
                {
                    // Letters, digits, space and hyphen pass. An underscore in a name stops the
                    // loop and is named in the message.
                    if (!Char.IsLetterOrDigit(c) && c.CompareTo(' ') != 0 && c.CompareTo('-') != 0)
                    {
                        message = string.Format("A classification field cannot include \"{0}\".", c.ToString());
                        valid = false;
                        break;
                    }
                }
            }

            // Can't start or end with spaces
            if (valid == true)
            {
                if (codingFieldName.StartsWith(" ") || codingFieldName.EndsWith(" "))
                {
                    message = "A classification field cannot start or end with a space.";
                    valid = false;
                }
            }

            if (valid == true)
            {
                if (0 <= codingFieldName.IndexOf("  "))
                {
                    message = "A classification field cannot have consecutive spaces.";
                    valid = false;
                }
            }

            return valid;
        }

        private bool IsUniqueCodingFieldName(string codingFieldName, out string message)
        {
            bool unique = true;
            message = "";

            // First check the items currently in the list
            foreach (ListViewItem li in lstCodeFlds.Items)
            {
                // Do a case insensitive compare
                // Only set the warning if the item that we hit is not the same as the one we are editing.
                // This prevents the box from popping up if the user edits an item and doesn't change the text.
                if (string.Compare(codingFieldName, li.Text, true) == 0)
                {
                    // Matching the row being edited counts as unique. The comparison uses the
                    // row's text before the edit is applied, so an unchanged name passes.
                    if (lstCodeFlds.FocusedItem == li)
                    {
                        break;
                    }
                    else
                    {
                        message = string.Format(DUPLICATE_CLSFLD_ERR, codingFieldName);
                        unique = false;
                        break;
                    }
                }
            }

            // Then the index
            if (unique == true)
            {
                // A name equal to a predefined, non-custom index is rejected; matches among other
                // custom fields were already caught in the row loop.
                Index index = _indexListCache.FindIndexFromDescription(codingFieldName);

                if (index != null && !index.IsCustom)
                {
                    message = PREDEFINED_CLSFLD_ERR;
                    unique = false;
                }
            }

            return unique;
        }

        /// <summary>
        /// The field is looked up by its description rather than its ID, so a row not yet in the
        /// cache is treated as not in use.
        /// </summary>
        private void CheckDisableIndexType()
        {
            Index index = _indexListCache.FindIndexFromDescription(lstCodeFlds.FocusedItem.Text);
            if (index != null && index.InDVUse)
            {
                _SelectedItemInUse = true;
                return;
            }

            _SelectedItemInUse = false;
        }

        /// <summary>
        /// Returns true after showing the message, and the rename and delete handlers then stop.
        /// </summary>
        private bool InUseMessageDisplayed(string action)
        {
            bool messageDisplayed = false;
            Index index = _indexListCache.FindIndexFromDescription(this.lstCodeFlds.FocusedItem.Text);
            if (index != null && index.InDVUse)
            {
                messageDisplayed = true;
                string sMsg = string.Format("Index '{0}' cannot be {1} because one or more documents using this index have been saved to the DocuVault.", index.Description, action);

                MessageBox.Show(this.lstCodeFlds, sMsg, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return messageDisplayed;
        }

        #endregion
	}
}
