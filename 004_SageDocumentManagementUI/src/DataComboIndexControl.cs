/*
 * Shows an index as a combo box whose drop-down is a multi-column Syncfusion grid, filled on
 * demand from IndexDataReader. The constructor creates the combo, sets up the grid (forcing its
 * creation through PopupDataGrid) and hooks events. Opening the drop-down runs
 * InternalGetListData, which binds the list, sizes the popup from its column widths and the window
 * height, then opens it. Committing a selection or typing marks the document dirty, and validation
 * raises the focus-change event. On dispose a bound grid is unbound and pushed onto a static stack
 * shared by all instances, so a later instance reuses it instead of building a new one.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Grid;

using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.UI.Utils;


namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Summary description for DataList.
	/// </summary>
	public class DataComboIndexControl : ListControl
	{
		#region Constructors

		public DataComboIndexControl(Index index, DocumentManager dm)
			: base (index, dm)
		{
			ComboBoxExt1 comboBoxControl = new ComboBoxExt1();
			SetInnerControl(comboBoxControl);

			SetControlProperties(index);

			RegisterEvents();
		}

		/// <summary>
		/// Pops a grid that a disposed instance released, if the shared stack holds one, or else
		/// makes a new one. Popped grids arrive with DataSource and Parent already cleared by
		/// Dispose.
		/// </summary>
		private GridListControl CreateControl()
		{
			if (ControlStack.Count > 0)
			{
				return (GridListControl)ControlStack.Pop();
			}
			else
			{
				GridListControl newControl = new GridListControl();
				return newControl;
			}
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Write-only. Binds the list control as it stands, without going through PopupDataGrid;
		/// the constructor has already created the grid.
		/// </summary>
		public object DataSource
		{
			set
			{
				GridListControl dataGrid = this.DataComboControl.ListControl as GridListControl;

				dataGrid.DataSource = value;
			}
		}

		/// <summary>
		/// Setting writes only the combo's text box and selects no grid row. Reading returns the
		/// combo's text.
		/// </summary>
		public override string Value
		{
			set
			{
				this.DataComboControl.TextBox.Text = value;
			}

			get
			{
				return this.DataComboControl.Text;
			}
		}

		#endregion

		#region Methods
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UnregisterEvents();
				UnregisterEvents2();
				if (this._controlToolTip != null)
				{
					this._controlToolTip.RemoveAll();
					this._controlToolTip.Dispose();
					this._controlToolTip = null;
				}

				// Push control onto stack.
				if ((this.DataComboControl.ListControl != null) && (this.DataComboControl.ListControl.DataSource !=null))
				{
					// Unhook from data source so grid cleans-up -
					// And push the grid onto the stack.
					this.DataComboControl.ListControl.DataSource = null;
					// Clearing DataSource first drops the old binding, and clearing Parent
					// detaches the grid from this form, so the next instance can adopt it. Only a
					// grid that is still bound is pushed for reuse.
					this.DataComboControl.ListControl.Parent = null;
					ControlStack.Push(this.DataComboControl.ListControl);
				}

				this._control.Dispose();
				this._control = null;

			}
			else
			{
				base.Dispose (disposing);
			}
		}

		/// <summary>
		/// CausesValidation is set so that leaving the combo raises Validated. UnregisterEvents
		/// removes these same four handlers, so any handler added here must also be removed there.
		/// </summary>
		private void RegisterEvents()
		{
			this.DataComboControl.PopupContainer.BeforePopup += new System.ComponentModel.CancelEventHandler(this.OnBeforeDropDown);
			this.DataComboControl.SelectionChangeCommitted +=new EventHandler(OnSelection_Commited);
			InnerControl.CausesValidation = true;
			InnerControl.Validated +=new EventHandler(OnValidatedHandler);
			this.DataComboControl.KeyPress += new KeyPressEventHandler(OnKeyPress);
		}

		private void UnregisterEvents()
		{
			// remove the event handlers
			this.DataComboControl.PopupContainer.BeforePopup -= new CancelEventHandler(this.OnBeforeDropDown);
			this.DataComboControl.SelectionChangeCommitted -=new EventHandler(OnSelection_Commited);
			InnerControl.Validated -=new EventHandler(OnValidatedHandler);
			this.DataComboControl.KeyPress -= new KeyPressEventHandler(OnKeyPress);
		}

		private void OnValidatedHandler(object sender, EventArgs args)
		{
			base.OnFocusChangeEvent();
		}

		/// <summary>
		/// Records the current text as the saved value, then forces the grid to exist. The grid is
		/// set up as a multi-column list named "grid" plus the index id, and the typed text is
		/// capped at idx.Length. Drop-down width and grid height end at zero until SetDropDownSize
		/// sizes them from data.
		/// </summary>
		private void SetControlProperties(Index idx)
		{
			// Save the original value.
			this.DataComboControl.SavedValue = this.DataComboControl.TextBox.Text;

			// Force the creation of the data grid.
			GridListControl dataGrid = PopupDataGrid;

			this.DataComboControl.FlatStyle = ComboFlatStyle.System;
			 
			// Force the creation of the Grid.
			dataGrid.Parent = DataComboControl.Parent;

			dataGrid.MultiColumn = true;
			dataGrid.Size = new Size(300,120);
			dataGrid.Location = this.DataComboControl.Location;
			dataGrid.AutoSizeColumns = true;
			dataGrid.AllowResizeColumns = false;
			dataGrid.TableStyle.WrapText = false;
			dataGrid.Grid.HScrollPixel = true;
			dataGrid.Name = "grid" + idx.Id;

			// Set the max length of the control.
			this.DataComboControl.MaxLength = idx.Length;
			
			// Start with no height and width
			this.DataComboControl.DropDownWidth = 0;
			dataGrid.Height = 0;
			
		}
		/// <summary>
		/// Width is the sum of the widths of columns 1 through ColCount, plus 4 pixels per column;
		/// three 80-pixel columns give 240 + 12 = 252. _bProcessingGetList is set before
		/// DroppedDown = true, so a BeforePopup raised while opening returns early in
		/// InternalGetListData. With no data source, the grid height goes to zero and nothing
		/// opens.
		/// </summary>
		private void SetDropDownSize(GridListControl grdList)
		{
			// Start with no height and width
			this.DataComboControl.DropDownWidth = 0;
			if (grdList.DataSource != null)
			{
				int nColWidthSum = 0;
				for(int i = 1; i <= grdList.Grid.ColCount; i++)
				{
					nColWidthSum += grdList.Grid.GetColWidth(i);
				}
				this.DataComboControl.DropDownWidth = nColWidthSum + grdList.Grid.ColCount*4 ;

				
				
				SetDropDownHeight(grdList);
				grdList.Refresh();
				_bProcessingGetList = true;
				this.DataComboControl.DroppedDown = true;
			}
			else
				grdList.Height = 0;
		}


		/// <summary>
		/// Height is rows times item height, plus twice the header row height, capped at half the
		/// top-level window height. Example: 10 rows of 16 pixels with a 20-pixel header give 160 +
		/// 40 = 200; in a 300-pixel window the cap is 150, so the grid gets 150 and the width grows
		/// by one vertical scroll bar width. With no top-level control the cap is 0, so any
		/// positive height becomes 0.
		/// </summary>
		private void SetDropDownHeight(GridListControl grdList)
		{
			int nGridHeight = (grdList.Grid.RowCount * grdList.ItemHeight)+grdList.Grid.Model.RowHeights[0]*2;
			
			int nParentHeightMax = 0;

			if(DataComboControl.TopLevelControl!= null)
				nParentHeightMax = DataComboControl.TopLevelControl.Height/2;
			
			// Set the length of the drop down based on whether it's longer than
			// half the parent window size.
			bool longerThanParent = (nGridHeight > nParentHeightMax);
			
			grdList.Height = longerThanParent ? nParentHeightMax : nGridHeight;
			this.DataComboControl.DropDownWidth += (longerThanParent ? SystemInformation.VerticalScrollBarWidth : 0);			
		}

		#region Get List Data
		// This is used by "refresh" and "getlist" data
		private void InternalGetListData(CancelEventArgs args)
		{
			// Returns at once while SetDropDownSize is opening the popup, so opening does not
			// fetch again.
			if (_bProcessingGetList)
				return;
			
			// An already bound list is kept, unless IndexDataReader reports no caching; in that
			// case the list is fetched again on every drop-down.
			if (this.PopupDataGrid.DataSource != null && !IndexDataReader.IsNoCache())
				return;
			
			else
			{
				try
				{
					this.DataComboControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
					this.DataComboControl.DroppedDown = false;
					GridListControl dataGrid = PopupDataGrid;

					dataGrid.DataSource = null;
					dataGrid.DisplayMember = dataGrid.ValueMember = string.Empty;

					// A result that is null or not an IListSource counts as no data and cancels
					// the popup.
					IListSource newSrc = IndexDataReader.GetListData(ParameterIndexes) as IListSource;

					if (newSrc == null)
					{
						args.Cancel = true;
					}
					else
					{
						// We are binding the actual datatable so their is no need to change the
						// column style again. changing again will not allow to bind the datatable

						dataGrid.DataSource = newSrc;
						dataGrid.DisplayMember = IndexDataReader.GetListDataDisplayMember();
						dataGrid.ValueMember = IndexDataReader.GetListDataValueMember();
						dataGrid.SelectedIndex = -1;
						dataGrid.Refresh();
						this.SetDropDownSize(dataGrid);
					}
					
					// Cleared on both the bound path and the no-data path, so the next drop-down
					// can fetch again. The catch block leaves it untouched.
					_bProcessingGetList = false;
				}
				catch (Exception e)
				{
					// Any failure is shown in a message box and cancels the drop-down. The wait
					// cursor is reset below on either path.
					CommonUIFunctions.FormattedMessageBox(this.InnerControl,
					  // Message.
					  "An error occurred while retrieving the requested data list.\n\n{0}",
					  // Args.
					  e.Message,
					  // Title.
					  "Document Management",
					  MessageBoxIcon.Error);
					args.Cancel = true;
				}
				
				this.DataComboControl.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		protected override void GetListData()
		{
			// Passes throwaway args, so a cancel from a null source or an error has no effect on
			// any popup.
			InternalGetListData(new System.ComponentModel.CancelEventArgs());
		}
			
		private void OnBeforeDropDown(object sender, CancelEventArgs args)
		{
			InternalGetListData(args);
		}
		#endregion
		#region Events
		private void OnSelection_Commited(object sender, EventArgs e)
		{
			base.OnFocusChangeEvent();
			SetActiveDocumentDirty();
			// re validate all the readonly controls.
			CommonUIFunctions.RefreshControls(DataComboControl.Parent.Controls);
		}
		private void OnKeyPress(object sender, KeyPressEventArgs e)
		{
			SetActiveDocumentDirty();
		}
		#endregion
		#endregion
		
		#region Properties
		protected ComboBoxExt1 DataComboControl
		{
			get { return this.InnerControl as ComboBoxExt1; }
		}
		
		/// <summary>
		/// Attaches a grid lazily, either pooled or new, as both the list control and the popup
		/// control of the combo. Every use of the grid goes through here except the DataSource
		/// setter and Dispose.
		/// </summary>
		protected GridListControl PopupDataGrid
		{
			get
			{
				if (this.DataComboControl.ListControl == null)
				{
					GridListControl newGrid = CreateControl();
					this.DataComboControl.ListControl = newGrid;
					this.DataComboControl.PopupControl = newGrid;
				}

				return this.DataComboControl.ListControl as GridListControl;
			}
		}

		public override object CypressValue
		{
			get
			{
				return Value;
			}
		}
		#endregion
        #region Member Variables

		/// <summary>
		/// Shared by all instances: Dispose pushes released grids and CreateControl pops them.
		/// </summary>
		private static Stack ControlStack = new Stack();
		private bool _bProcessingGetList=false;
        #endregion
			
	}
}
