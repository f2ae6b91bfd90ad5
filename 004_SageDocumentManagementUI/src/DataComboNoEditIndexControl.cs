/*
 * Makes the data combo selection-only. The DropDownList style blocks free typing, the first click
 * opens the drop-down, and the click handler is removed at the first drop-down. Setting Value
 * loads the list and selects the matching row.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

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
	public class DataComboNoEditIndexControl : DataComboIndexControl
	{
		#region Constructors

		public DataComboNoEditIndexControl(Index index, DocumentManager dm) : base (index, dm)
		{
			this.DataComboControl.DropDownStyle = ComboBoxStyle.DropDownList;
			this.DataComboControl.Click += new EventHandler(this.DataComboControl_Click);
			this.DataComboControl.DropDown += new EventHandler(this.DataComboControl_DropDown);
		}
		#endregion
		#region Events
		private void DataComboControl_Click(object sender, EventArgs e)
		{
			this.DataComboControl.DroppedDown = true;
		}

		private void DataComboControl_DropDown(object sender, EventArgs e)
		{
			this.DataComboControl.Click -= new EventHandler(this.DataComboControl_Click);
		}
		#endregion
		#region Methods
		public override string Value
		{
			get
			{
				return this.DataComboControl.Text;
			}

			// An empty value unbinds the grid. Otherwise the list is fetched and FindString
			// locates the row. Only a value that is found selects its row and becomes the combo's
			// text; a value not in the list, or any exception, leaves the grid unbound.
			set
			{
				GridListControl gc = this.PopupDataGrid;
				if (value == "")
				{
					gc.DataSource = null;
					this.DataComboControl.UpdateText(false);
				}
				else
				{
					this.GetListData();

					try
					{
						int index = gc.FindString(value);
					
						if (index == -1) // if the val is not in the list, then there is a problem
						{
							gc.DataSource = null;
							this.DataComboControl.UpdateText(false);
						}
						else
						{
							gc.SelectedIndex = index;
							this.DataComboControl.UpdateText(false);
							this.DataComboControl.Text = value;
						}
					}
					catch (Exception e)
					{
						Trace.WriteLine(string.Format("Exception when setting the value of the DataComboNoEditIndexControl: {0}", e.Message));
						gc.DataSource = null;

					}
					
				}
			}
		}
		#endregion
	}
}
