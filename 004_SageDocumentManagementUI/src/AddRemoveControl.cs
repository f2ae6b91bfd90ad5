/*
 * Provides a two-list picker where entries move between an available list and a selected list by
 * button, Enter key or double-click. Each move first raises a cancellable event to the host, then
 * changes the lists, raises UpdateObjectsEvent, and finally calls UpdateUI so the buttons match
 * the new contents, selection, focus and the optional cap. The host fills the lists with
 * SetListItems and reads them back with GetSelectedList. Layout splits the width evenly around the
 * button panel, and context help pages are attached to each part.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Sage.UI.Help;

namespace Sage.DocumentManagement.UI
{
	public class AddRemoveControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button addAllButton;
		private System.Windows.Forms.Button removeButton;
		private System.Windows.Forms.Button removeAllButton;
		private System.Windows.Forms.Panel buttonPanel;
		private System.Windows.Forms.ListView availableList;
		private System.Windows.Forms.ListView selectedList;
		private System.Windows.Forms.Label availableLabel;
		private System.Windows.Forms.Label selectedLabel;
		private Sage.UI.Help.HelpProvider	_helpProvider;
		private System.Windows.Forms.ColumnHeader available;
		private System.Windows.Forms.ColumnHeader selected;
		/// <summary>
		/// Cap on the selected list; 0 means no cap, and the MaxSelectedItems setter never stores a
		/// negative value.
		/// </summary>
		private int _nMaximumSelectedItems = 0;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// These four events are raised before a move changes anything; a handler that sets Cancel
		/// to true stops that move.
		/// </summary>
		public event AddRemoveControlEventHandler AddEvent;
		public event AddRemoveControlEventHandler AddAllEvent;
		public event AddRemoveControlEventHandler RemoveEvent;
		public event AddRemoveControlEventHandler RemoveAllEvent;
		/// <summary>
		/// Raised after a move has changed both lists and before the buttons are refreshed.
		/// </summary>
		public event AddRemoveUpdateEventHandler	UpdateObjectsEvent;

		public AddRemoveControl()
		{
			InitializeComponent();
			// Must run after InitializeComponent, because it attaches help pages to the buttons
			// created there.
			InitializeContextHelp();
		}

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
		private void InitializeComponent()
		{
			this.buttonPanel = new System.Windows.Forms.Panel();
			this.removeAllButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			this.addAllButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.availableList = new System.Windows.Forms.ListView();
			this.available = new System.Windows.Forms.ColumnHeader();
			this.selectedList = new System.Windows.Forms.ListView();
			this.selected = new System.Windows.Forms.ColumnHeader();
			this.availableLabel = new System.Windows.Forms.Label();
			this.selectedLabel = new System.Windows.Forms.Label();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.removeAllButton,
																					  this.removeButton,
																					  this.addAllButton,
																					  this.addButton});
			this.buttonPanel.Location = new System.Drawing.Point(165, 24);
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(112, 136);
			this.buttonPanel.TabIndex = 2;
			// 
			// removeAllButton
			// 
			this.removeAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.removeAllButton.Location = new System.Drawing.Point(8, 104);
			this.removeAllButton.Name = "removeAllButton";
			this.removeAllButton.Size = new System.Drawing.Size(96, 23);
			this.removeAllButton.TabIndex = 3;
			this.removeAllButton.Text = "<< R&emove All";
			this.removeAllButton.Click += new System.EventHandler(this.removeAllButton_Click);
			// 
			// removeButton
			// 
			this.removeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.removeButton.Location = new System.Drawing.Point(8, 72);
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new System.Drawing.Size(96, 23);
			this.removeButton.TabIndex = 2;
			this.removeButton.Text = "< &Remove";
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// addAllButton
			// 
			this.addAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.addAllButton.Location = new System.Drawing.Point(8, 40);
			this.addAllButton.Name = "addAllButton";
			this.addAllButton.Size = new System.Drawing.Size(96, 23);
			this.addAllButton.TabIndex = 1;
			this.addAllButton.Text = "A&dd All >>";
			this.addAllButton.Click += new System.EventHandler(this.addAllButton_Click);
			// 
			// addButton
			// 
			this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.addButton.Location = new System.Drawing.Point(8, 8);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(96, 23);
			this.addButton.TabIndex = 0;
			this.addButton.Text = "&Add >";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// availableList
			// 
			this.availableList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.available});
			this.availableList.FullRowSelect = true;
			this.availableList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.availableList.Location = new System.Drawing.Point(1, 24);
			this.availableList.Name = "availableList";
			this.availableList.Size = new System.Drawing.Size(152, 134);
			this.availableList.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.availableList.TabIndex = 1;
			this.availableList.View = System.Windows.Forms.View.Details;
			this.availableList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownavailableList);
			this.availableList.DoubleClick += new System.EventHandler(this.OnDoubleClickavailableList);
			this.availableList.SelectedIndexChanged += new System.EventHandler(this.availableList_SelectedIndexChanged);
			this.availableList.GotFocus += new System.EventHandler(this.availableList_GotFocus);
			// 
			// available
			// 
			this.available.Width = 200;
			// 
			// selectedList
			// 
			this.selectedList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.selected});
			this.selectedList.FullRowSelect = true;
			this.selectedList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.selectedList.Location = new System.Drawing.Point(288, 24);
			this.selectedList.Name = "selectedList";
			this.selectedList.Size = new System.Drawing.Size(160, 134);
			this.selectedList.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.selectedList.TabIndex = 4;
			this.selectedList.View = System.Windows.Forms.View.Details;
			this.selectedList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownselectedList);
			this.selectedList.DoubleClick += new System.EventHandler(this.OnDoubleClickselectedList);
			this.selectedList.SelectedIndexChanged += new System.EventHandler(this.selectedList_SelectedIndexChanged);
			this.selectedList.GotFocus += new System.EventHandler(this.selectedList_GotFocus);
			// 
			// selected
			// 
			this.selected.Width = 200;
			// 
			// availableLabel
			// 
			this.availableLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this.availableLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.availableLabel.Location = new System.Drawing.Point(1, 8);
			this.availableLabel.Name = "availableLabel";
			this.availableLabel.Size = new System.Drawing.Size(152, 13);
			this.availableLabel.TabIndex = 0;
			// 
			// selectedLabel
			// 
			this.selectedLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this.selectedLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.selectedLabel.Location = new System.Drawing.Point(292, 8);
			this.selectedLabel.Name = "selectedLabel";
			this.selectedLabel.Size = new System.Drawing.Size(160, 13);
			this.selectedLabel.TabIndex = 3;
			// 
			// AddRemoveControl
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(450, 170);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.selectedLabel,
																		  this.selectedList,
																		  this.availableList,
																		  this.buttonPanel,
																		  this.availableLabel});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "AddRemoveControl";
			this.Size = new System.Drawing.Size(376, 88);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.Load += new System.EventHandler(this.AddRemoveControl_Load);
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// The lists may already be filled before the control loads, so the buttons are brought
		/// into line here once.
		/// </summary>
		private void AddRemoveControl_Load(object sender, System.EventArgs e)
		{
			UpdateUI();	//Update state on initial loading
		}

		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			// Selecting the first entry fires SelectedIndexChanged, which reruns UpdateUI with the
			// available list focused.
			if( this.Visible )
			{
				_helpProvider.Parent = this.ParentForm;
				availableList.Focus();
				availableList.Select();
				if( availableList.Items.Count > 0 )
					availableList.Items[0].Selected = true;
			}
		}
		/// <summary>
		/// Update the UI to the correct display state
		/// This methods should be called whenever the AddRemove Control is displayed.
		/// This method is called implicitly when user adds or removes items in the
		/// list using the AddRemoveControl. However, if the program using the control
		/// modifies the list views directly through AvailableList or SelectedList, it should call
		/// UpdateUI() since it does not get called implictly.
		/// </summary>        
		public void UpdateUI()
		{
			// The Add and Remove buttons also depend on which list has focus, so this method is
			// rerun on focus and selection changes as well as after every move.
			if( availableList.Items.Count == 0 ) 
			{	// If available list is empty, than disable add buttons
				addButton.Enabled = false;
				addAllButton.Enabled =false;
			}
			else
			{	// else check if available list has a selection
				if( availableList.SelectedItems.Count == 0 ) 
					addButton.Enabled = false;	// disable "Add" button if available list has no selection
				else
					addButton.Enabled = availableList.Focused;	//enable "Add" button if available list has selection and focus
				addAllButton.Enabled = true;	//enable "Add All" button if available list has any items
			}
            
			if( selectedList.Items.Count == 0 ) 
			{	// If selected list is empty, than disable remove buttons
				removeButton.Enabled = false;
				removeAllButton.Enabled = false;
			}
			else
			{	// else check if selected list has a selection
				if( selectedList.SelectedItems.Count == 0 ) 
					removeButton.Enabled = false;	// disable "Remove" button if selected list has no selection
				else
					removeButton.Enabled = !availableList.Focused;	//enable "Remove" button if available list does not have focus
                
				removeAllButton.Enabled = true;		//enable "Remove All" button if selected list has items
			}
            
			// The cap is applied last so that it can only turn buttons off. For example, with a
			// cap of 5, 2 selected and 3 available, the total is 5, so Add All is off; with 5
			// selected, Add is off too.
			if( MaxSelectedItems > 0 )
			{
				if( (selectedList.Items.Count + availableList.Items.Count) >= MaxSelectedItems )
					addAllButton.Enabled = false;	// Disable the Add All button if reached maximum selectable limit

				if( selectedList.Items.Count >= MaxSelectedItems )
					addButton.Enabled = false;	// Disable the Add button if reached maximum selectable limit
			}
            
			if( this.Parent != null )
				this.Parent.Invalidate();

		}

		/// <summary>
		/// Replaces only the selected list and leaves the available list as it is; it does not
		/// refresh the buttons, so call UpdateUI afterwards. Entries must be strings, because the
		/// foreach casts each one.
		/// </summary>
		public void SetSelectedItems(System.Collections.IList lstSelectedItems)
		{
			if( lstSelectedItems == null )
				return;
            
			selectedList.Items.Clear();

			// Update the list box by filling its contents with list of items
			foreach( string strItem in lstSelectedItems )
				selectedList.Items.Add(strItem);
		}


		/// <summary>
		/// A selected entry is kept only if the available collection also contains it, and
		/// available entries already shown as selected are then left out. For example, selected {A,
		/// X} with available {A, B} shows A as selected and B as available.
		/// </summary>
		public void SetListItems(System.Collections.IList lstSelectedItems, System.Collections.IList lstAvailableItems)
		{
			if( lstSelectedItems == null || lstAvailableItems == null )
				return;

			selectedList.Items.Clear();
            
			//First fill the selected list and take the items out of selected list
			for( int i = 0; i < lstSelectedItems.Count; i++)
			{
				string strItem = lstSelectedItems[i].ToString();
				if( lstAvailableItems.Contains(strItem) )
					selectedList.Items.Add(strItem);
			}

			SetAvailableItems(lstAvailableItems);

			UpdateUI();	//Update state on initial loading
		}

		/// <summary>
		/// The caller owns the collection; it is cleared and refilled with the selected entries'
		/// texts in the order the list holds them.
		/// </summary>
		public void GetSelectedList(System.Collections.IList lstSelectedList)
		{
			if( lstSelectedList == null )
				return;

			lstSelectedList.Clear();
			foreach( System.Windows.Forms.ListViewItem item in selectedList.Items )	//Each item in user selected list
				lstSelectedList.Add(item.Text);		//Add it to the return list collection
		}
		public bool SelectedListHasItems()
		{
			return (selectedList.Items.Count > 0) ;
		}

		/// <summary>
		/// Entered from the button, Enter in the available list, or a double-click on it; all three
		/// go through the same cancel check.
		/// </summary>
		private void addButton_Click(object sender, System.EventArgs e)
		{
			addButton.Cursor = Cursors.WaitCursor;
			if( !OnAdd() )	//Call the OnAdd to do application .Net based event
			{
				addButton.Cursor = Cursors.Default;
				return;
			}
            
			ListView.SelectedListViewItemCollection collItemsSelected = this.availableList.SelectedItems;
			// SelectedItems is live, so removing entry 0 from the available list shrinks it, and
			// the loop ends when none are left.
			while( collItemsSelected.Count > 0 )		//Once the item is added to selected list, it is removed from available list
			{
				// With a cap, the move stops part way; entries that do not fit stay selected in
				// the available list.
				if( MaxSelectedItems > 0 && selectedList.Items.Count >= MaxSelectedItems )
					break;
				selectedList.Items.Add(collItemsSelected[0].Text);		//Add it to the selected list
				availableList.Items.Remove(collItemsSelected[0]);		//remove it from available list
			}
            
			if( UpdateObjectsEvent != null )
				this.UpdateObjectsEvent();
			// Focus is put back on the available list before UpdateUI, because the Add button is
			// enabled only while that list has focus.
			availableList.Focus();
			UpdateUI();
            
			addButton.Cursor = Cursors.Default;
		}

		private void addAllButton_Click(object sender, System.EventArgs e)
		{
			addButton.Cursor = Cursors.WaitCursor;
			if( !OnAddAll() )	//Call the OnAddAll to do application .Net based event
			{
				addButton.Cursor = Cursors.Default;
				return;
			}
            
			// Texts are copied first and the available list is cleared after, so the collection
			// being enumerated is not changed inside the loop.
			foreach( ListViewItem item in availableList.Items )
				selectedList.Items.Add(item.Text);		//Add it to the selected list

			availableList.Items.Clear();		//Remove all from available list
			if( UpdateObjectsEvent != null )
				this.UpdateObjectsEvent();
			UpdateUI();
            
			addButton.Cursor = Cursors.Default;
		}
		private void removeButton_Click(object sender, System.EventArgs e)
		{
			removeButton.Cursor = Cursors.WaitCursor;
			if( !OnRemove() )
			{
				removeButton.Cursor = Cursors.Default;
				return;
			}

			ListView.SelectedListViewItemCollection collItemsSelected = this.selectedList.SelectedItems;
			// Walking from the last index down keeps the lower indexes valid while each removal
			// shrinks the live SelectedItems collection.
			for (int i = collItemsSelected.Count - 1;  i >= 0 ;  i--)	//Once the item has been removed from selected list, it is added to available list
			{
				availableList.Items.Add(collItemsSelected[i].Text);			//Add it to the available list
				selectedList.Items.Remove(collItemsSelected[i]);			//Remove it from selected list
			}
            
			if( UpdateObjectsEvent != null )
				this.UpdateObjectsEvent();
			// Focus goes to the selected list, so UpdateUI treats the available list as unfocused
			// and can keep Remove enabled.
			selectedList.Focus();
			UpdateUI();
		    
			removeButton.Cursor = Cursors.Default;
		}

		private void removeAllButton_Click(object sender, System.EventArgs e)
		{
			removeButton.Cursor = Cursors.WaitCursor;
			if( !OnRemoveAll() )
			{
				removeButton.Cursor = Cursors.Default;
				return;
			}
            
			foreach( ListViewItem item in selectedList.Items )		//Each item in user selected list
				availableList.Items.Add(item.Text);			//Add it to the available list

			selectedList.Items.Clear();
			if( UpdateObjectsEvent != null )
				this.UpdateObjectsEvent();
			UpdateUI();
            
			removeButton.Cursor = Cursors.Default;
		}
		//Add on key down for the listControl to work with keyboard too
		private void OnKeyDownavailableList(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter runs the same path as the Add button, including the AddEvent cancel check.
			if( e.KeyCode.Equals(Keys.Enter)) 
			   addButton_Click(sender,e);
		}

		private void OnKeyDownselectedList(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if( e.KeyCode.Equals(Keys.Enter)) 
				removeButton_Click(sender,e);
		}

		private void OnDoubleClickselectedList(object sender, System.EventArgs e)
		{
			removeButton_Click(sender,e);
		}
		private void OnDoubleClickavailableList(object sender, System.EventArgs e)
		{
			addButton_Click(sender,e);
		}

		/// <summary>
		/// Cancel starts false, and each handler sees the same args, so the value left after the
		/// last handler decides whether the move goes ahead.
		/// </summary>
		private bool OnAddAll()
		{
			bool bResult = true;

			if( AddAllEvent != null )
			{
				AddRemoveControlEventArgs aArg = new AddRemoveControlEventArgs(false);
				AddAllEvent(this, aArg); 

				bResult = !aArg.Cancel;
			}
            
			return bResult;
		}

		private bool OnAdd()
		{
			bool bResult = true;

			if( AddEvent != null )
			{
				AddRemoveControlEventArgs aArg = new AddRemoveControlEventArgs(false);
				AddEvent(this, aArg); 

				bResult = !aArg.Cancel;
			}
            
			return bResult;
		}

		private bool OnRemoveAll()
		{
			bool bResult = true;

			if( RemoveAllEvent != null )
			{
				AddRemoveControlEventArgs aArg = new AddRemoveControlEventArgs(false);
				RemoveAllEvent(this, aArg); 

				bResult = !aArg.Cancel;
			}
            
			return bResult;
		}

		private bool OnRemove()
		{
			bool bResult = true;

			if( RemoveEvent != null )
			{
				AddRemoveControlEventArgs aArg = new AddRemoveControlEventArgs(false);
				RemoveEvent(this, aArg); 

				bResult = !aArg.Cancel;
			}
            
			return bResult;
		}

		/// <summary>
		/// The width left after the button panel and a 16-pixel margin is split between the two
		/// columns. For example, a width of 450 with the 112-pixel panel gives (450 - 112 - 16) / 2
		/// = 161, so the panel starts at 1 + 161 = 162 and the selected list starts at the panel's
		/// right edge, 274.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			int colWidth;

			colWidth = this.Width;
			colWidth = colWidth - this.buttonPanel.Width - 16;
			colWidth = colWidth/2;
			availableList.Width = colWidth;
			availableLabel.Width = colWidth;
			selectedList.Width = colWidth;
			selectedLabel.Width = colWidth;
			buttonPanel.Left = availableList.Left + colWidth;
			selectedList.Left = buttonPanel.Right;
			selectedLabel.Left = buttonPanel.Right;
			// The lists and the panel are stretched down to the bottom edge of the control.
			availableList.Height = this.Height - availableList.Top;
			selectedList.Height = this.Height - selectedList.Top;
			buttonPanel.Height = this.Height - buttonPanel.Top;
		}

		private void availableList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateUI();
		}

		private void selectedList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Focus alone changes which of Add and Remove may be enabled, so the buttons are refreshed
		/// on focus even when the selection is unchanged.
		/// </summary>
		private void availableList_GotFocus(object sender, System.EventArgs e)
		{
			UpdateUI();
		}

		private void selectedList_GotFocus(object sender, System.EventArgs e)
		{
			UpdateUI();
		}
	
		public string AvailableListLabel
		{
			get
			{
				return availableLabel.Text;
			}
			set
			{
				// A null label text is rejected with an exception instead of being passed on.
				if( value == null)
					throw new NullReferenceException();
				availableLabel.Text = value;
			}
		}
		public string SelectedListLabel
		{
			get
			{
				return selectedLabel.Text;
			}
			set
			{
				if( value == null)
					throw new NullReferenceException();
				selectedLabel.Text = value;
			}
		}

		/// <summary>
		/// The same help page is given to the list and to its label, so help works from either of
		/// them.
		/// </summary>
		public string SelectedListContextHelp
		{
			set
			{
				if(value == null)
					throw new NullReferenceException();

				_helpProvider.SetHelpFile(selectedList,null);
				_helpProvider.SetHelpPage(selectedList, value );

				_helpProvider.SetHelpFile(selectedLabel,null);
				_helpProvider.SetHelpPage(selectedLabel, value );
			}
		}
		public string AvailableListContextHelp
		{
			set
			{
				if(value == null)
					throw new NullReferenceException();

				_helpProvider.SetHelpFile(availableList,null);
				_helpProvider.SetHelpPage(availableList, value );

				_helpProvider.SetHelpFile(availableLabel,null);
				_helpProvider.SetHelpPage(availableLabel, value );
			}
		}

		/// <summary>
		/// The host may edit this list directly; UpdateUI is not called then, so the host must call
		/// it.
		/// </summary>
		public ListView AvailableList
		{
			get
			{
				return availableList;
			}
		}

		public ListView SelectedList
		{
			get
			{
				return selectedList;
			}
		}
		public int MaxSelectedItems
		{
			get
			{
				return _nMaximumSelectedItems;
			}
			set
			{
				// Negative values are ignored and the previous cap is kept; 0 turns the cap off.
				if( value >= 0 )
					_nMaximumSelectedItems = value;
			}
		}
		/// <summary>
		/// Adds each entry that has no selected entry with the same text, comparing texts one by
		/// one against the whole selected list.
		/// </summary>
		private void SetAvailableItems(System.Collections.IList lstAvailableItems)
		{
			if( lstAvailableItems == null )
				return;

			availableList.Items.Clear();

			// Update the list box by filling its contents with list of items
			bool found = false;
			foreach( string strItem in lstAvailableItems )
			{
				found = false;
				foreach( ListViewItem item in selectedList.Items )
				{
					if( item.Text == strItem )
					{
						found = true;
						break;
					}
				}
				if (!found)
					availableList.Items.Add(strItem);
			}
		}        
		private void InitializeContextHelp()
		{
			_helpProvider  = new Sage.UI.Help.HelpProvider();
			_helpProvider.FormHelpFile ="tsPath://Accounting.Help/DMContext.chm";
			// ParentForm is read once, at construction, when this runs.
			_helpProvider.Parent = this.ParentForm;
            
			_helpProvider.SetHelpFile(this,null);
			// The control itself gets an empty page, and each button gets its own page below.
			_helpProvider.SetHelpPage(this, "");

			_helpProvider.SetHelpFile(addAllButton,null);
			_helpProvider.SetHelpPage(addAllButton, "Common_AddAllButton.htm" );

			_helpProvider.SetHelpFile(addButton,null);
			_helpProvider.SetHelpPage(addButton, "Common_AddButton.htm" );

			_helpProvider.SetHelpFile(removeAllButton,null);
			_helpProvider.SetHelpPage(removeAllButton, "Common_RemoveAllButton.htm" );

			_helpProvider.SetHelpFile(removeButton,null);
			_helpProvider.SetHelpPage(removeButton, "Common_RemoveButton.htm" );
		}
	}
}
