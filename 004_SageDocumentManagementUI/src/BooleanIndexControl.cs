/*
 * Shows a boolean index as a check box. Each click marks the active document dirty. The string
 * value maps to and from the check state: "true" or "1", in any case, checks the box, and anything
 * else, null included, clears it.
 */
using System;
using System.Windows.Forms;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.UI.Utils;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Summary description for BooleanIndexControl.
	/// </summary>
	public class BooleanIndexControl : IndexControlBase
	{
		#region Constructors
		public BooleanIndexControl(Index index, DocumentManager dm) : base (index, dm)
		{
			CheckBox checkBox = new CheckBox();

			checkBox.Click += new EventHandler(this.OnSetActiveDocumentDirty);
			SetInnerControl(checkBox);
			this.InnerControl.Name = index.Id;
		}
		#endregion
		#region Methods
		protected override void Dispose(bool disposing)
		{
			
			if (disposing)
			{
				CheckBox checkBox = (CheckBox)this.InnerControl;

				// Removes the click handler that the constructor added, before the base class
				// disposes. An equal delegate matches the one that was added.
				checkBox.Click -= new EventHandler(this.OnSetActiveDocumentDirty);
			}
		
			base.Dispose (disposing);
		}
		#endregion
		#region Attributes
		public override string Value
		{
			set
			{
				if ((String.Compare(value, "true", true) == 0) || (String.Compare(value, "1", true) == 0))
					((CheckBox)InnerControl).Checked = true;
				else
					((CheckBox)InnerControl).Checked = false;
			}

			get
			{
				// Always returns lowercase "true" or "false", so reading the value and setting it
				// again keeps the same check state.
				return ((CheckBox)InnerControl).Checked ? ("true") : ("false");
			}
		}

		public override object CypressValue
		{
			get
			{
				return (CypressTypeConverter.GetCypressBoolean(Value));
			}
		}
		#endregion
	}
}
