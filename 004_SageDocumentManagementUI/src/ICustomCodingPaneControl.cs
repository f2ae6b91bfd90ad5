using System;
using System.Windows.Forms;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// A control that a document type's custom display specification adds to the coding pane.
	/// </summary>
	public interface ICustomCodingPaneControl : IDisposable
	{
		/// <summary>
		/// Gets or sets the control placed in the coding pane.
		/// </summary>
		Control InnerControl { get; set; }

		/// <summary>
		/// Places the control at the given position and lays out its fields.
		/// </summary>
		int DrawControl(int xPos, int yPos);
	}
}
