using System;
using System.Collections;
using System.Windows.Forms;
using Sage.DocumentManagement.Business;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// A drop-down list of the stamp layouts a stamp index offers. Its value is the id of the
	/// chosen stamp; DataValueSelected is raised whenever the chosen stamp changes.
	/// </summary>
	public class StampIndexControl : DotNetListIndexControl
	{
		/// <summary>
		/// Raised when the selection changes, by the user or by setting Value; the sender is this control.
		/// </summary>
		public event EventHandler DataValueSelected;

		/// <summary>
		/// Creates an instance of the stamp list control
		/// </summary>
		/// <param name="index">the stamp index</param>
		/// <param name="dm">the document manager reference</param>
		public StampIndexControl(Index index, DocumentManager dm)
			: base(index, dm)
		{
			InnerDropDown.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
		}

		/// <summary>
		/// Gets or sets the id of the chosen stamp; an id not in the list clears the selection.
		/// </summary>
		public override string Value
		{
			set
			{
				// the base constructor sets the document's value before it reads the list
				if (_listItems == null)
				{
					_listItems = ArrayList.Adapter(CreateListItems());
					((ArrayList)_listItems).Sort();
				}
				FillDropDown();
				int selected = -1;
				for (int i = 0; i < _listItems.Count; i++)
				{
					if (((DisplayItem)_listItems[i]).Value == value)
					{
						selected = i;
						break;
					}
				}
				InnerDropDown.SelectedIndex = selected;
			}
			get
			{
				return base.Value;
			}
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			if (DataValueSelected != null)
				DataValueSelected(this, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				InnerDropDown.SelectedIndexChanged -= new EventHandler(OnSelectedIndexChanged);
			base.Dispose(disposing);
		}
	}
}
