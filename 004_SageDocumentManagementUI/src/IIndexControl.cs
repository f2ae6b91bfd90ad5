using System;
using System.Drawing;
using System.Windows.Forms;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// An editing control for one index value, as made by the index control factories.
	/// </summary>
	public interface IIndexControl : IDisposable
	{
		/// <summary>
		/// Gets or sets the value shown by the control, as text.
		/// </summary>
		string Value { get; set; }

		/// <summary>
		/// Gets the value to be stored in the document, or null when there is none.
		/// </summary>
		object CypressValue { get; }

		/// <summary>
		/// Gets the Windows Forms control that is placed on the form.
		/// </summary>
		Control InnerControl { get; }

		/// <summary>
		/// Gets the index the control edits.
		/// </summary>
		Index IndexRef { get; }

		/// <summary>
		/// Gets or sets the indexes passed as parameters to the control's list lookups.
		/// </summary>
		DMIndexes ParameterIndexes { get; set; }

		/// <summary>
		/// Gets or sets the location of the inner control.
		/// </summary>
		Point Location { get; set; }

		/// <summary>
		/// Gets or sets the size of the inner control.
		/// </summary>
		Size Size { get; set; }

		/// <summary>
		/// Gets or sets whether editing the control marks the active document dirty.
		/// </summary>
		bool AllowDocumentDirty { get; set; }
	}
}
