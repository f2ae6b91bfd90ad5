/*
 * Shows one condition of a query as a single row of controls: join word, left parentheses, index,
 * comparison operator, value and right parentheses. In the static states, link labels show text
 * built from the QueryCondition. In the dynamic state, combo boxes and an index-specific value
 * editor from IndexControlFactory let the user edit it. SetState drives every switch. Leaving
 * Dynamic writes the editors back into the condition through ValidateAll, and entering it builds
 * the editors once, then fills them. Visibility, z-order and colours are then reapplied. The
 * owning QueryDesignPanel supplies the form, query and cached DocumentManager, and the context
 * menu calls back into it.
 */
using System;
using System.Drawing;
using System.Diagnostics;

using System.ComponentModel;
using System.Windows.Forms;

using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Business;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// One row of the query designer, bound to a single QueryCondition that it both displays and
	/// edits in place.
	/// </summary>
	internal class QueryConditionControl : UserControl
	{
		public Syncfusion.Windows.Forms.ButtonAdv buttonAdv1;

		/// <summary>
		/// Static shows read-only labels, Dynamic swaps in editing controls, and StaticHighlighted
		/// shows the labels in system highlight colours after the context menu opens.
		/// </summary>
		public enum ConditionState
		{
			Static,
			Dynamic,
			StaticHighlighted
		}

		private QueryDesignPanel _designPanel;
		private QueryCondition _queryCondition;
		/// <summary>
		/// Starts as Dynamic so that the constructor's SetState(Static) is not skipped by the early
		/// return; ValidateAll does nothing then because no editors exist yet.
		/// </summary>
		private ConditionState _currentState= ConditionState.Dynamic;
		/// <summary>
		/// Builds the value editor that suits the selected index's type.
		/// </summary>
		private IndexControlFactory _controlGenerator;

		private Label labelRightParend;
		RolloverLinkLabel linkLabelValue;
		RolloverLinkLabel linkLabelComparison;
		RolloverLinkLabel linkLabelIndex;
		Label labelLeftParend;
		RolloverLinkLabel linkLabelJoin;
		private ContextMenu contextMenu;
		private ComboBox comboBoxJoin;
		private ComboBox comboBoxIndex;
		private ComboBox comboBoxComparison;
		/// <summary>
		/// Current value editor; CreateValueControl replaces it whenever the condition's index Id
		/// no longer matches the editor's IndexRef.
		/// </summary>
		private IIndexControl indexControlValue=null;
		private System.ComponentModel.Container components = null;

		public QueryConditionControl(QueryDesignPanel designPanel, QueryCondition qc)
		{
			_designPanel = designPanel;
			_queryCondition = qc;
			// CachedDocumentManager reaches the DocumentManager through _designPanel.QueryForm, so
			// _designPanel has to be assigned first.
			_controlGenerator = new IndexControlFactory(this.CachedDocumentManager);

			InitializeComponent();

			this.linkLabelJoin.ParentControl = this;
			this.linkLabelIndex.ParentControl = this;
			this.linkLabelComparison.ParentControl = this;
			this.linkLabelValue.ParentControl = this;

			this.Dock = DockStyle.Top;
			
			// The constructor lays out the labels, fills their text and builds the menu, in that
			// order; the dynamic editors are created only on the first switch to Dynamic.
			SetState(ConditionState.Static);
			FillControlValues();
			InitializeContextMenu();
		}

		protected override void Dispose( bool disposing )
		{
			// The value editor is not in components, so its Validated handler and the label link
			// are removed by hand.
			if( disposing )
			{
				// Released the previously wired events.

				if(this.indexControlValue != null)
				{
					this.linkLabelValue.AssociatedDynamicControl = null;
					this.indexControlValue.InnerControl.Validated -= new System.EventHandler(this.IndexControlValue_Validated);
				}
                
				if(components != null)
				{
					components.Dispose();
				}
			}

			// call base class dispose method
			base.Dispose( disposing );
		}


		#region Properties

		/// <summary>
		/// Writes go through SetState, so assigning this property saves edits, swaps controls and
		/// recolours the row rather than just storing the enum.
		/// </summary>
		public QueryConditionControl.ConditionState CurrentState
		{
			get { return _currentState; }
			set { SetState(value); }
		}

		internal QueryDesignPanel QueryDesignPanel
		{
			get { return _designPanel; }
		}

		internal QueryForm QueryForm
		{
			get { return _designPanel.QueryForm; }
		}

		internal Query Query
		{
			get { return this.QueryForm.Query; }
		}

		/// <summary>
		/// The same DocumentManager feeds the index list, the document types and the factory behind
		/// the value editor.
		/// </summary>
		internal DocumentManager CachedDocumentManager
		{
			get { return this.QueryForm.CachedDocumentManager; }
		}

		#endregion

		/// <summary>
		/// All parts dock left inside the row. The add order here produces the same left-to-right
		/// sequence that SetZOrder later enforces for the static labels. The menu items themselves
		/// are added in InitializeContextMenu.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelRightParend = new Label();
			this.linkLabelValue = new RolloverLinkLabel();
			this.linkLabelComparison = new RolloverLinkLabel();
			this.linkLabelIndex = new RolloverLinkLabel();
			this.labelLeftParend = new Label();
			this.linkLabelJoin = new RolloverLinkLabel();
			this.contextMenu = new ContextMenu();
			this.buttonAdv1 = new Syncfusion.Windows.Forms.ButtonAdv();
			this.SuspendLayout();
			// 
			// labelRightParend
			// 
			this.labelRightParend.AutoSize = true;
			this.labelRightParend.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelRightParend.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelRightParend.Location = new System.Drawing.Point(12, 4);
			this.labelRightParend.Name = "labelRightParend";
			this.labelRightParend.Size = new System.Drawing.Size(10, 16);
			this.labelRightParend.TabIndex = 9;
			this.labelRightParend.Text = ")";
			this.labelRightParend.UseMnemonic = false;
			// 
			// linkLabelValue
			// 
			this.linkLabelValue.AssociatedDynamicControl = null;
			this.linkLabelValue.AutoSize = true;
			this.linkLabelValue.Dock = System.Windows.Forms.DockStyle.Left;
			this.linkLabelValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.linkLabelValue.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabelValue.LinkColor = System.Drawing.SystemColors.ControlText;
			this.linkLabelValue.Location = new System.Drawing.Point(12, 4);
			this.linkLabelValue.Name = "linkLabelValue";
			this.linkLabelValue.ParentControl = null;
			this.linkLabelValue.Size = new System.Drawing.Size(0, 16);
			this.linkLabelValue.TabIndex = 7;
			this.linkLabelValue.UseMnemonic = false;
			this.linkLabelValue.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
			// 
			// linkLabelComparison
			// 
			this.linkLabelComparison.ActiveLinkColor = System.Drawing.Color.Blue;
			this.linkLabelComparison.AssociatedDynamicControl = null;
			this.linkLabelComparison.AutoSize = true;
			this.linkLabelComparison.Dock = System.Windows.Forms.DockStyle.Left;
			this.linkLabelComparison.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.linkLabelComparison.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabelComparison.LinkColor = System.Drawing.SystemColors.ControlText;
			this.linkLabelComparison.Location = new System.Drawing.Point(12, 4);
			this.linkLabelComparison.Name = "linkLabelComparison";
			this.linkLabelComparison.ParentControl = null;
			this.linkLabelComparison.Size = new System.Drawing.Size(0, 16);
			this.linkLabelComparison.TabIndex = 5;
			this.linkLabelComparison.UseMnemonic = false;
			this.linkLabelComparison.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
			// 
			// linkLabelIndex
			// 
			this.linkLabelIndex.AssociatedDynamicControl = null;
			this.linkLabelIndex.AutoSize = true;
			this.linkLabelIndex.Dock = System.Windows.Forms.DockStyle.Left;
			this.linkLabelIndex.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.linkLabelIndex.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabelIndex.LinkColor = System.Drawing.SystemColors.ControlText;
			this.linkLabelIndex.Location = new System.Drawing.Point(12, 4);
			this.linkLabelIndex.Name = "linkLabelIndex";
			this.linkLabelIndex.ParentControl = null;
			this.linkLabelIndex.Size = new System.Drawing.Size(0, 16);
			this.linkLabelIndex.TabIndex = 3;
			this.linkLabelIndex.UseMnemonic = false;
			this.linkLabelIndex.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
			// 
			// labelLeftParend
			// 
			this.labelLeftParend.AutoSize = true;
			this.labelLeftParend.BackColor = System.Drawing.SystemColors.Highlight;
			this.labelLeftParend.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelLeftParend.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelLeftParend.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.labelLeftParend.Location = new System.Drawing.Point(2, 4);
			this.labelLeftParend.Name = "labelLeftParend";
			this.labelLeftParend.Size = new System.Drawing.Size(10, 16);
			this.labelLeftParend.TabIndex = 2;
			this.labelLeftParend.Text = "(";
			this.labelLeftParend.UseMnemonic = false;
			// 
			// linkLabelJoin
			// 
			this.linkLabelJoin.AssociatedDynamicControl = null;
			this.linkLabelJoin.AutoSize = true;
			this.linkLabelJoin.Dock = System.Windows.Forms.DockStyle.Left;
			this.linkLabelJoin.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.linkLabelJoin.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabelJoin.LinkColor = System.Drawing.SystemColors.ControlText;
			this.linkLabelJoin.Location = new System.Drawing.Point(2, 4);
			this.linkLabelJoin.Name = "linkLabelJoin";
			this.linkLabelJoin.ParentControl = null;
			this.linkLabelJoin.Size = new System.Drawing.Size(0, 16);
			this.linkLabelJoin.TabIndex = 0;
			this.linkLabelJoin.UseMnemonic = false;
			this.linkLabelJoin.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
			// 
			// contextMenu
			// 
			this.contextMenu.Popup += new EventHandler(this.ContextMenu_Popup);
			// 
			// buttonAdv1
			// 
			this.buttonAdv1.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Classic;
			this.buttonAdv1.Location = new System.Drawing.Point(712, 8);
			this.buttonAdv1.Name = "buttonAdv1";
			this.buttonAdv1.Size = new System.Drawing.Size(0, 0);
			this.buttonAdv1.TabIndex = 10;
			this.buttonAdv1.UseVisualStyle = false;
			this.buttonAdv1.Click += new System.EventHandler(this.buttonAdv1_Click);
			// 
			// QueryConditionControl
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
			this.ContextMenu = this.contextMenu;
			this.Controls.Add(this.buttonAdv1);
			this.Controls.Add(this.labelRightParend);
			this.Controls.Add(this.linkLabelValue);
			this.Controls.Add(this.linkLabelComparison);
			this.Controls.Add(this.linkLabelIndex);
			this.Controls.Add(this.labelLeftParend);
			this.Controls.Add(this.linkLabelJoin);
            this.DockPadding.Left = 2;
			this.DockPadding.Right = 2;
			this.Name = "QueryConditionControl";
			this.Size = new System.Drawing.Size(768, 20);
			this.Click += new System.EventHandler(this.QueryConditionControl_Click);
			this.Validated += new System.EventHandler(this.QueryConditionControl_Validated);
			this.ResumeLayout(false);
		}

		#region Public Methods
		/// <summary>
		/// Empties the stored value and redraws both the label, which then reads "any", and the
		/// editor if it exists.
		/// </summary>
		public void ClearConditionValue()
		{
			_queryCondition.ComparisonValue = string.Empty;
			FillControlValues();
		}

		public void RefreshDisplay()
		{
			FillControlValues();
		}

		/// <summary>
		/// labelRightParend is the rightmost docked element, so this is the last pixel column the
		/// row uses; for example X = 300 and Width = 10 give 309.
		/// </summary>
		public int HorizontalExtent()
		{
			Control control = this.labelRightParend;
			return control.Location.X + control.Width - 1;
		}

		/// <summary>
		/// Apart from checkbox indexes, this reads the value editor, which exists only after the
		/// row has been in the Dynamic state at least once.
		/// </summary>
		public void ForceSave()
		{
			ValidateIndexValues();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The join, index and comparison combos are built only once. The value editor may be
		/// rebuilt, so FillDynamicControlValues can treat a non-null comboBoxJoin as meaning that
		/// all editors exist.
		/// </summary>
		private void CreateDynamicControls()
		{
			CreateJoinControl();
			CreateIndexControl();
			CreateComparisonControl();
			CreateValueControl();
		}

		private void CreateJoinControl()
		{
			if(comboBoxJoin == null)
			{
				comboBoxJoin = new ComboBox();
				comboBoxJoin.Dock = DockStyle.Left;
				comboBoxJoin.DropDownStyle = ComboBoxStyle.DropDownList;
				comboBoxJoin.ItemHeight = 13;
				// Item positions matter: ValidateJoin and FillDynamicControlValues convert between
				// the one-based JoinOperatorEnum and these zero-based positions.
				comboBoxJoin.Items.AddRange(new object[] { "and", "or" });
				comboBoxJoin.Location = new System.Drawing.Point(2, 4);
				comboBoxJoin.Name = "comboBoxJoin";
				comboBoxJoin.Size = new System.Drawing.Size(80, 21);
				comboBoxJoin.TabIndex = 1;
				comboBoxJoin.SelectionChangeCommitted += new EventHandler(ComboBoxJoin_ChangeCommited);
				
				Controls.Add(comboBoxJoin);
				linkLabelJoin.AssociatedDynamicControl = comboBoxJoin;
			}
		}

		/// <summary>
		/// Items are Index objects rather than strings. SelectedItem is compared with
		/// _queryCondition.ComparisonIndex when filling, and cast back to Index in ValidateIndex.
		/// </summary>
		private void CreateIndexControl() 
		{
			if(comboBoxIndex == null)
			{
				comboBoxIndex = new ComboBox();
				comboBoxIndex.Dock = DockStyle.Left;
				comboBoxIndex.DropDownStyle = ComboBoxStyle.DropDownList;
				comboBoxIndex.ItemHeight = 13;
				comboBoxIndex.Location = new System.Drawing.Point(92, 4);
				comboBoxIndex.Name = "comboBoxIndex";
				comboBoxIndex.TabIndex = 2;
				comboBoxIndex.SelectionChangeCommitted += new EventHandler(ComboBoxIndex_ChangeCommited);
				comboBoxIndex.Validated += new EventHandler(ComboBoxIndex_Validated);
				comboBoxIndex.DropDown += new EventHandler(comboBoxIndex_DropDown);
				comboBoxIndex.SelectedIndexChanged += new EventHandler(comboBoxIndex_SelectedIndexChanged);
				

				Controls.Add(comboBoxIndex);
				linkLabelIndex.AssociatedDynamicControl = comboBoxIndex;
				
				// DisplayMember is set before the items are added so they show this property
				// rather than ToString.
				comboBoxIndex.DisplayMember = "DescriptionForUnspecifiedDocType";
				
				// Set the value member as the "Id", because this will allow us to retrieve the 
				// index at the most vulnerable time.
				comboBoxIndex.ValueMember = "Id";
				PopulateIndexDropDown();
				// Sorting is switched on after population and alters only the display order,
				// because selection is by object.
				comboBoxIndex.Sorted = true;
			}
		}

		/// <summary>
		/// The operator list depends on the current index, so ValidateIndex repopulates it when the
		/// index changes.
		/// </summary>
		private void CreateComparisonControl() 
		{
			if(comboBoxComparison == null)
			{
				comboBoxComparison = new ComboBox();
				comboBoxComparison.Dock = DockStyle.Left;
				comboBoxComparison.DropDownStyle = ComboBoxStyle.DropDownList;
				comboBoxComparison.ItemHeight = 13;
				comboBoxComparison.Location = new System.Drawing.Point(213, 4);
				comboBoxComparison.Name = "comboBoxComparison";
				comboBoxComparison.Size = new System.Drawing.Size(125, 21);
				comboBoxComparison.TabIndex = 3;
				comboBoxComparison.SelectionChangeCommitted += new EventHandler(ComboBoxComparison_ChangeCommited);

				Controls.Add(comboBoxComparison);
				linkLabelComparison.AssociatedDynamicControl = comboBoxComparison;

				PopulateComparisonOperatorCombo();
			}
		}

		private void CreateValueControl()
		{
			// If the index has changed we need to dispose the parts of the 
			// current control and create a new one corresponding to the index selection.

			if (this.indexControlValue != null && 
				indexControlValue.IndexRef.Id != _queryCondition.ComparisonIndex.Id )
			{
				if(this.indexControlValue != null)
				{
					this.linkLabelValue.AssociatedDynamicControl = null;
					// The editor is reset and detached before disposal, so the outgoing instance
					// keeps no handler or parent link into this row.
					this.indexControlValue.InnerControl.TabIndex = 0;
					this.indexControlValue.InnerControl.Dock = DockStyle.None;
					this.indexControlValue.InnerControl.Validated -= new System.EventHandler(this.IndexControlValue_Validated);
					base.Controls.Remove(this.indexControlValue.InnerControl);

					IDisposable disposable = this.indexControlValue as IDisposable;
					if(disposable != null)
					{
						disposable.Dispose();
					}
					indexControlValue = null;
				}
			}
			
			if(this.indexControlValue == null)
			{
                // The editor gets a fresh, empty DMIndexes because in a query it holds a search
                // value rather than a document's stored index value.
                DMIndexes documentIndexValueCollection = new DMIndexes();
                this.indexControlValue = _controlGenerator.CreateIndexControl(_queryCondition.ComparisonIndex, documentIndexValueCollection);
				
                // Turning off AllowDocumentDirty keeps edits in this query editor from marking a
                // document as changed.
                if(this.indexControlValue is IndexControlBase)
				{
					((IndexControlBase)this.indexControlValue).AllowDocumentDirty = false;
				}

				
				Trace.Assert(this.indexControlValue != null);

				// TabIndex 4 places the value editor after the comparison combo, which has
				// TabIndex 3.
				this.indexControlValue.InnerControl.TabIndex = 4;
				this.indexControlValue.InnerControl.Dock = DockStyle.Left;
				this.indexControlValue.InnerControl.Validated += new System.EventHandler(IndexControlValue_Validated);

		
				base.Controls.Add(this.indexControlValue.InnerControl);
				
				// The link label now points at the new editor so the two stay paired.
				this.linkLabelValue.AssociatedDynamicControl = this.indexControlValue.InnerControl;

				// Hide controls which don't need to be set to anything, i.e. CheckBox
				if (_queryCondition.ComparisonIndex.DisplayType == Business.Index.IndexDisplayType.Checkbox)
				{
					// A checkbox condition always compares with "true", so its editor is never
					// shown; ShowAndHideControls also keeps it hidden.
					this.indexControlValue.InnerControl.Hide();
				}

			}
		}

		/// <summary>
		/// Item order is fixed: ContextMenu_Popup enables items 4 to 7 by position, which are the
		/// four parenthesis commands after the separator at position 3.
		/// </summary>
		private void InitializeContextMenu() 
		{
			contextMenu.MenuItems.Add("&Remove this condition", new EventHandler(Remove_ContextMenuClick));
			contextMenu.MenuItems.Add("&Add new condition", new EventHandler(Add_ContextMenuClick));
			contextMenu.MenuItems.Add("&Clear all conditions", new EventHandler(Clear_ContextMenuClick));
			contextMenu.MenuItems.Add("-");
			contextMenu.MenuItems.Add("Add &(", new EventHandler(AddLeftParend_ContextMenuClick));
			contextMenu.MenuItems.Add("Re&move (", new EventHandler(RemoveLeftParend_ContextMenuClick));
			contextMenu.MenuItems.Add("Add &)", new EventHandler(AddRightParend_ContextMenuClick));
			contextMenu.MenuItems.Add("Remo&ve )", new EventHandler(RemoveRightParend_ContextMenuClick));
		}		

		/// <summary>
		/// Repeating the current state does nothing. The order below matters: edits are saved
		/// before the editors disappear, and editors are built before they are shown, ordered and
		/// filled.
		/// </summary>
		private void SetState(ConditionState newState)
		{
			if(_currentState == newState)
				return;

			if (_currentState == ConditionState.Dynamic)
			{		
                ValidateAll();
			}

			_currentState = newState;

			if (_currentState == ConditionState.Dynamic)
			{
				CreateDynamicControls();
			}

			ShowAndHideControls();
			SetZOrder();
		
			if (_currentState == ConditionState.Dynamic)
			{	
				FillDynamicControlValues();

				// Remove document types that are neither visible nor always shown in queries
				if(_queryCondition.ComparisonIndex.Id == "CP_DM_TYPE")
				{
					foreach(Sage.DocumentManagement.Business.DocumentType docType in this.CachedDocumentManager.Settings.DocumentTypeList)
					{
						if(docType.Visible == false && docType.AlwaysShowInQuery == false)
						{
							ComboBox cb = this.indexControlValue.InnerControl as ComboBox;
							if (cb != null)
							{
								cb.Items.Remove(docType.Description);
							}
						}
					}
				}

			}

			if (_currentState == ConditionState.Dynamic) 
			{
				// The first condition has no join, so focus goes to the index combo instead of the
				// hidden join combo.
				if (IsFirstCondition())
					comboBoxIndex.Focus();
				else
					comboBoxJoin.Focus();
			}
			
			// Colours are recomputed on every change because StaticHighlighted differs from Static
			// only in colour.
			SetColorOfStaticElements();
			
            QueryDesignPanel.SetHorizontalScroll();
		}


		/// <summary>
		/// Populates the drop down list with all the queryable indexes and finds 
		/// the text of the longest to use in deciding how wide the combo box should be.
		/// </summary>
		private void PopulateIndexDropDown()
		{
			// Uses a strict comparison, so among equally long descriptions the first one wins. For
			// example, "Date" and "Customer name" size the combo from "Customer name".
			string ToBeLongestText = "";
			
			// add queryable indexes to drop-down
			foreach (Index index in this.CachedDocumentManager.Settings.IndexList.QueryIndexes)
			{
				comboBoxIndex.Items.Add(index);
				if (ToBeLongestText.Length < index.Description.Length)
					ToBeLongestText = index.Description;
			}

			comboBoxIndex.Width = CalculateWidthOfCombo(ToBeLongestText);
		}

		private void PopulateComparisonOperatorCombo()
		{
			// Cleared first because this runs again whenever the index changes.
			comboBoxComparison.Items.Clear();

			if(this._queryCondition.ComparisonIndex.DisplayType == Business.Index.IndexDisplayType.Checkbox)
			{
				comboBoxComparison.Items.Add("is checked");
				return;
			}

            ComparisonOperatorEnum[] comparisonOperatorList = _queryCondition.ComparisonOperatorsForIndex( _queryCondition.ComparisonIndex );

			// The strings come from QueryCondition.GetComparisonOperatorAsString.
			// FillDynamicControlValues selects by ComparisonOperatorAsString, so both conversions
			// must produce matching text.
			foreach (ComparisonOperatorEnum co in comparisonOperatorList)
				comboBoxComparison.Items.Add(QueryCondition.GetComparisonOperatorAsString(co));
		}

		/// <summary>
		/// Static labels are always refreshed; the dynamic editors are refreshed only if they have
		/// been created.
		/// </summary>
		private void FillControlValues()
		{
			FillStaticControlValues();
			FillDynamicControlValues();
		}

		/// <summary>
		/// Populate the label controls with the strings corresponding to the current
		/// storage values for this QueryCondition.
		/// </summary>
		private void FillStaticControlValues()
		{
			linkLabelJoin.Text = JoinOperatorText();
			
			this.labelLeftParend.Text = LeftParendsText();

			linkLabelIndex.Text = ComparisonIndexText();
			
			linkLabelComparison.Text = ComparisonOperatorText();
			  
			linkLabelValue.Text = ComparisonValueText();

			labelRightParend.Text = RightParendsText();
		}

		/// <summary>
		/// Populate dynamic controls with current value stored in QueryCondition.
		/// </summary>
		private void FillDynamicControlValues()
		{
			if (comboBoxJoin != null)
			{
				// The values for JoinOperator are valid, the Enum values should be set accordingly
                comboBoxJoin.SelectedIndex = (int)_queryCondition.JoinOperator - 1;
				comboBoxIndex.SelectedItem = _queryCondition.ComparisonIndex;

				// A checkbox condition is forced to "is checked" and "true" in both the editor and
				// the stored condition.
				if( _queryCondition.ComparisonIndex.DisplayType == Business.Index.IndexDisplayType.Checkbox)
				{
					comboBoxComparison.SelectedItem = "is checked";				
					indexControlValue.Value = "true";
					_queryCondition.ComparisonValue = "true";
				}
				else
				{
					comboBoxComparison.SelectedItem = _queryCondition.ComparisonOperatorAsString;
					// The text is set both through the editor's Value and directly on its inner
					// control, so the visible text matches the stored value.
					indexControlValue.Value = _queryCondition.ComparisonValue;
					indexControlValue.InnerControl.Text = _queryCondition.ComparisonValue;
				}
			}
		}

		private void ShowAndHideControls()
		{
			switch (_currentState)
			{
				case ConditionState.Static:
				case ConditionState.StaticHighlighted :
					// In the static states the editors are hidden only if they have been created,
					// which comboBoxJoin stands for.
					if (comboBoxJoin != null)
					{
						comboBoxJoin.Hide();
						comboBoxIndex.Hide();
						comboBoxComparison.Hide();
						indexControlValue.InnerControl.Hide();
					}
					linkLabelJoin.Show();
					linkLabelIndex.Show();
					linkLabelComparison.Show();
					linkLabelValue.Show();
					break;
				case ConditionState.Dynamic :
					linkLabelJoin.Hide();
					linkLabelIndex.Hide();
					linkLabelComparison.Hide();
					linkLabelValue.Hide();
					// The first condition never shows a join combo, matching JoinOperatorText,
					// which returns an empty string for it.
					if (IsFirstCondition())
						comboBoxJoin.Hide();
					else
						comboBoxJoin.Show();
					comboBoxIndex.Show();
					comboBoxComparison.Show();

					// Hide control depending on the type called for by the index
					if (_queryCondition.ComparisonIndex.DisplayType != Business.Index.IndexDisplayType.Checkbox)
						indexControlValue.InnerControl.Show();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// WinForms docks children from the highest child index down. Giving the join control index
		/// 5 and labelRightParend index 0 therefore lays the row out left to right in reading
		/// order.
		/// </summary>
		private void SetZOrder()
		{
			switch (_currentState)
			{
				case ConditionState.Static:
				case ConditionState.StaticHighlighted :
					this.Controls.SetChildIndex(this.labelRightParend, 0);
					this.Controls.SetChildIndex(this.linkLabelValue, 1);
					this.Controls.SetChildIndex(this.linkLabelComparison, 2);
					this.Controls.SetChildIndex(this.linkLabelIndex, 3);
					this.Controls.SetChildIndex(this.labelLeftParend, 4);
					this.Controls.SetChildIndex(this.linkLabelJoin, 5);
					break;

				case ConditionState.Dynamic :
					this.Controls.SetChildIndex(this.labelRightParend, 0);
					// The Dynamic branch assumes CreateDynamicControls has already run, which
					// SetState ensures.
					this.Controls.SetChildIndex(this.indexControlValue.InnerControl, 1);
					this.Controls.SetChildIndex(this.comboBoxComparison, 2);
					this.Controls.SetChildIndex(this.comboBoxIndex, 3);
					this.Controls.SetChildIndex(this.labelLeftParend, 4);
					this.Controls.SetChildIndex(this.comboBoxJoin, 5);
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Only the labels are recoloured; the dynamic editors keep their own colours.
		/// </summary>
		private void SetColorOfStaticElements() 
		{
			Color backColor = StaticControlBackgroundColor();
			Color foreColor = StaticControlTextColor();

			this.linkLabelJoin.BackColor = backColor;
			this.linkLabelJoin.LinkColor = foreColor;
			
			this.labelLeftParend.BackColor = backColor;
			this.labelLeftParend.ForeColor = foreColor;

			this.linkLabelIndex.BackColor = backColor;
			this.linkLabelIndex.LinkColor = foreColor;
			
			this.linkLabelComparison.BackColor = backColor;
			this.linkLabelComparison.LinkColor = foreColor;
			
			this.linkLabelValue.BackColor = backColor;
			this.linkLabelValue.LinkColor = foreColor;

			this.labelRightParend.BackColor = backColor;
			this.labelRightParend.ForeColor = foreColor;
		}

		internal Color StaticControlTextColor() 
		{
			switch(_currentState)
			{
				case ConditionState.StaticHighlighted:
					return SystemColors.HighlightText;
				default:
					return SystemColors.ControlText;
			}
		}

		private Color StaticControlBackgroundColor()
		{			
			switch(_currentState)
			{
				case ConditionState.StaticHighlighted:
					return SystemColors.Highlight;
				default:
					// The same colour as the row background set in InitializeComponent, so
					// unhighlighted labels blend into the row.
					return Color.FromArgb(212, 220, 238);
			}		
		}

		/// <summary>
		/// Returns the join operator for the QueryCondition as a string.
		/// </summary>
		/// <returns></returns>
		private string JoinOperatorText()
		{
			// The first condition of a query shows no join word, whatever its stored JoinOperator
			// is.
			if (IsFirstCondition())
				return string.Empty;
			switch (this._queryCondition.JoinOperator)
			{
				case JoinOperatorEnum.And :
					return "and";
				case JoinOperatorEnum.Or :
					return "or";
				default :
					return "";
			}
		}

		/// <summary>
		/// Returns the number of left parenthesis as a string.
		/// </summary>
		/// <returns></returns>
		private string LeftParendsText()
		{
			// Only counts from 0 to 3 produce text; any other count, including a negative one,
			// shows nothing.
			switch (this._queryCondition.NumLeftParends)
			{
				case 0 :
					return "";
				case 1 :
					return "(";
				case 2 :
					return "((";
				case 3 :
					return "(((";
				default :
					return "";
			}
		}

		private string ComparisonIndexText()
		{
            return _queryCondition.ComparisonIndex.DescriptionForUnspecifiedDocType;
		}

		/// <summary>
		/// Returns the comparison operator for the QueryCondition as a string.
		/// </summary>
		/// <returns></returns>
		private string ComparisonOperatorText()
		{
			return ComparisonOperatorText(this._queryCondition.ComparisonOperator);
		}

		private string ComparisonOperatorText(ComparisonOperatorEnum co)
		{	
			switch (co)
			{
				case ComparisonOperatorEnum.Is : 
					return "is";
				case ComparisonOperatorEnum.IsNot :
					return "is not";
				case ComparisonOperatorEnum.IsGreaterThan :
					return "is greater than";
				case ComparisonOperatorEnum.IsGreaterThanOrEqualTo:
					return "is greater than or equal to";
				case ComparisonOperatorEnum.IsLessThan :
					return "is less than";
				case ComparisonOperatorEnum.IsLessThanOrEqualTo :
					return "is less than or equal to";
				case ComparisonOperatorEnum.IsBefore :
					return "is before";
				case ComparisonOperatorEnum.IsAfter :
					return "is after";
				case ComparisonOperatorEnum.Contains :
					return "contains";
				case ComparisonOperatorEnum.DoesNotContain :
					return "does not contain";
				default :
					return "";
			}
		}

		/// <summary>
		/// Empty values read "any", and ValidateIndexValues turns a typed "any" back into an empty
		/// string. For the full-text index, spaces show as " and ", so "invoice overdue" reads
		/// "invoice and overdue".
		/// </summary>
		private string ComparisonValueText()
		{
			if(_queryCondition.ComparisonIndex.DisplayType == Business.Index.IndexDisplayType.Checkbox)
			{
				return "checked";
			}

			if(_queryCondition.ComparisonValue.Length == 0)
			{
				return "any";
			}

			if(_queryCondition.ComparisonIndex.Id == "CP_DM_TEXT")
			{
				return _queryCondition.ComparisonValue.Replace(" ", " and ");
			}

			return _queryCondition.ComparisonValue;
		}

		private string RightParendsText()
		{
			switch (this._queryCondition.NumRightParends)
			{
				case 0 :
					return "";
				case 1 :
					return ")";
				case 2 :
					return "))";
				case 3 :
					return ")))";
				default :
					return "";
			}
		}

		internal int ConditionIndex()
		{
			return this.QueryForm.Query.IndexOfCondition(_queryCondition);
		}

		private bool IsFirstCondition()
		{
			return this.QueryForm.Query.IsFirstCondition(_queryCondition);
		}

		/// <summary>
		/// Measures the text with a throwaway auto-sized Label and adds 6 pixels to its width.
		/// </summary>
		private int CalculateWidthOfCombo(string sString)
		{
			Label tempLabel = new Label();
			tempLabel.Text = sString;
			tempLabel.AutoSize = true;
			return tempLabel.Width + 6;
		}

        // Use the height of the parent form to calculate the maximum number of
        // items to display in the Index dropdown, given the item height of the
        // index ComboBox.
        private int CalculateMaxNumberOfItemsToDisplayInDropdown(ComboBox cb)
        {
            int result;
            int calc;

            try
            {
                // For example, a client height of 400 with an item height of 13 gives 400 / 26 =
                // 15 items, and a height of 150 gives 5, which is raised to the floor of 8.
                calc = this.ParentForm.ClientSize.Height / (2 * cb.ItemHeight);
                result = calc < 8 ? 8 : calc;
            }
            catch
            {
                // Any failure, such as ParentForm being null before the row is on a form, falls
                // back to 8 items.
                result = 8;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Each step runs only if its editor exists. The index is validated before the comparison
        /// and the value, so those two are read from editors that ValidateIndex may just have
        /// rebuilt for a new index.
        /// </summary>
        private void ValidateAll()
        {
            if (comboBoxJoin != null)
            {
                ValidateJoin();			
            }
            
            if (comboBoxIndex != null)
            {
                ValidateIndex();
            }   

            if (comboBoxComparison != null)
            {
                ValidateComparison();			
            }

            if(this.indexControlValue != null)
            {
                ValidateIndexValues();
            }
        }

        private void ValidateJoin()
        {
            // one-based enum
            _queryCondition.JoinOperator = (JoinOperatorEnum)(comboBoxJoin.SelectedIndex + 1);
        
            linkLabelJoin.Text = JoinOperatorText();
        }

		private void ValidateComparison()
		{
			// A checkbox index ignores the combo and always stores Is with "true".
			if(_queryCondition.ComparisonIndex.DisplayType == Business.Index.IndexDisplayType.Checkbox)
			{
				_queryCondition.ComparisonOperator = ComparisonOperatorEnum.Is;
				_queryCondition.ComparisonValue = "true";
			}
			else
			{
				_queryCondition.ComparisonOperatorAsString = comboBoxComparison.SelectedItem.ToString();
			}

			this.linkLabelComparison.Text = ComparisonOperatorText();
		}
    
		private void ValidateIndex()
		{	
			// The cast yields null when nothing is selected, and that case counts as no change.
			Index tmpIndex = comboBoxIndex.SelectedItem as Index;
			bool indexChanged = (tmpIndex != null && tmpIndex.Id != _queryCondition.ComparisonIndex.Id );
			
			if( indexChanged		// drop down selection has changed, based upon default comparison index
				)
			{
				// When the index changes, the operator list, value editor, z-order and every
				// displayed value are rebuilt in turn, so nothing from the old index's type
				// remains.
				_queryCondition.SetComparisonIndex(tmpIndex.Id);
				
				PopulateComparisonOperatorCombo();
				CreateValueControl();
				SetZOrder();
				FillControlValues();
			}
		}

		private void ValidateIndexValues()
		{	
			// Convert full-text input into search keywords before storing it.
			if(_queryCondition.ComparisonIndex.Id == "CP_DM_TEXT")
			{
				// ParseIntoCypressKeywords is applied to the editor's own Value, so the rewritten
				// text also appears in the editor.
				this.indexControlValue.Value = QueryCondition.ParseIntoCypressKeywords(this.indexControlValue.Value);
			}

			if(_queryCondition.ComparisonIndex.DisplayType == Business.Index.IndexDisplayType.Checkbox)
			{
				_queryCondition.ComparisonValue = "true";
			}
			else
			{
				// The comparison ignores case, so "ANY" also clears the value.
				if (indexControlValue.Value.ToLower() == "any")
				{
					_queryCondition.ComparisonValue = string.Empty;
				}
				else
				{
					_queryCondition.ComparisonValue = indexControlValue.Value;
				}
			}

			this.linkLabelValue.Text = ComparisonValueText();
			
		}

        #region Event Handling

        #region Context menu event handling
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            // The add commands are enabled below QueryCondition.MaximumParenthesesAllowed and the
            // remove commands above zero. This keeps counts within the range the panel allows.
            contextMenu.MenuItems[4].Enabled = (_queryCondition.NumLeftParends < QueryCondition.MaximumParenthesesAllowed);
            contextMenu.MenuItems[5].Enabled = (_queryCondition.NumLeftParends > 0);
            contextMenu.MenuItems[6].Enabled = ( _queryCondition.NumRightParends < QueryCondition.MaximumParenthesesAllowed );
            contextMenu.MenuItems[7].Enabled = (_queryCondition.NumRightParends > 0);

            // Any other highlighted row is cleared before this row is highlighted, so at most one
            // row is highlighted at a time.
            QueryDesignPanel.RemoveExistingHighlight();
            SetState(QueryConditionControl.ConditionState.StaticHighlighted);
        }

        private void Remove_ContextMenuClick(object sender, EventArgs e)
        {
            // Passes this row's position in the query so the panel can remove both the control and
            // its condition.
            QueryDesignPanel.RemoveCondition(this, QueryForm.Query.IndexOfCondition(_queryCondition));
        }

        private void Add_ContextMenuClick(object sender, EventArgs e) 
        {
            // Going Static first saves any open edits through ValidateAll before the panel changes
            // the list of conditions.
            SetState(QueryConditionControl.ConditionState.Static);
            QueryDesignPanel.AddNewCondition();
        }

        private void Clear_ContextMenuClick(object sender, EventArgs e)
        {
            SetState(QueryConditionControl.ConditionState.Static);
            QueryDesignPanel.ClearAllConditions();
        }

        private void AddLeftParend_ContextMenuClick(object sender, EventArgs e)
        {
            // SetState does not redraw label text, so FillControlValues runs afterwards to show
            // the new parenthesis count; going Static also drops any highlight.
            this._queryCondition.NumLeftParends++;
            SetState(QueryConditionControl.ConditionState.Static);
            FillControlValues();
        }

        private void RemoveLeftParend_ContextMenuClick(object sender, EventArgs e)
        {
            // This can reach a negative count only if the menu guard in ContextMenu_Popup is
            // bypassed; LeftParendsText shows nothing in that case.
            this._queryCondition.NumLeftParends--;
            SetState(QueryConditionControl.ConditionState.Static);
            FillControlValues();
        }

        private void AddRightParend_ContextMenuClick(object sender, EventArgs e)
        {
            this._queryCondition.NumRightParends++;
            SetState(QueryConditionControl.ConditionState.Static);
            FillControlValues();
        }

        private void RemoveRightParend_ContextMenuClick(object sender, EventArgs e)
        {
            this._queryCondition.NumRightParends--;
            SetState(QueryConditionControl.ConditionState.Static);
            FillControlValues();
        }
        #endregion

        #region miscellaneous event handling

        private void QueryConditionControl_Click(object sender, System.EventArgs e)
        {
            // We must focus on the query designer so that the conditions which we are
            // no longer using will be validated/deactivated.
            if (CurrentState == ConditionState.Dynamic)
            {
                QueryDesignPanel.Focus();
            }

            // Clicking the row background ends editing on whichever row is active and clears any
            // highlight.
            QueryDesignPanel.DeactivateCurrentCondition();
			QueryDesignPanel.RemoveExistingHighlight();
		}

        internal void QueryConditionControl_Validated(object sender, EventArgs e)
        {
            // Edits are written back only in the Dynamic state; the static labels already reflect
            // the condition.
            if (CurrentState == ConditionState.Dynamic)
            {
                ValidateAll();
            }
        }
      
        private void ComboBoxJoin_ChangeCommited(object sender, EventArgs e)
        {
            ValidateJoin();
        }

        private void ComboBoxIndex_ChangeCommited(object sender, EventArgs e)
        {
            // Re-enables the value editor that comboBoxIndex_SelectedIndexChanged disabled while
            // the list was open.
            this.indexControlValue.InnerControl.Enabled = true;
            ValidateIndex();
        }

        private void ComboBoxComparison_ChangeCommited(object sender, EventArgs e)
        {
            ValidateComparison();
        }

        /// <summary>
        /// Each time the value editor loses validated focus, its content is stored in the
        /// condition.
        /// </summary>
        private void IndexControlValue_Validated(object sender, EventArgs e)
        {
            ValidateIndexValues();
        }

        private void ComboBoxIndex_Validated(object sender, EventArgs e)
        {
            // Re-enable the index value control so the user can never be left
            // with a disabled value control and no way to bring focus back.
            this.indexControlValue.InnerControl.Enabled = true;
            ValidateIndex();
        }

        private void comboBoxIndex_DropDown(object sender, EventArgs e)
        {
            // Recomputed on every opening so the list size follows the form's current height.
            ComboBox cb = sender as ComboBox;
            if(cb != null)
            {
                cb.MaxDropDownItems = CalculateMaxNumberOfItemsToDisplayInDropdown(cb);
            }
        }

        private void comboBoxIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While the user is picking a different index from the open drop-down,
            // the index value control is disabled.
            if(comboBoxIndex.DroppedDown)
            {
                this.indexControlValue.InnerControl.Enabled = false;
            }    
        }

        #endregion
        #endregion

		/// <summary>
		/// Only a row that is not already being edited is activated; any other active row is
		/// deactivated first, so only one row edits at a time.
		/// </summary>
		private void buttonAdv1_Click(object sender, System.EventArgs e)
		{
			if(CurrentState != ConditionState.Dynamic)
			{
				QueryDesignPanel.DeactivateCurrentCondition();
			
				// Activate this condition for editing.
				CurrentState = ConditionState.Dynamic;
			}	
		}
	}
}
