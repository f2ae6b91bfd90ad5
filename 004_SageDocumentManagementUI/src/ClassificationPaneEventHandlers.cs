using System;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Raised by CodingPane for its Route and Save buttons, before a save and after its UI is updated.
	/// </summary>
	public delegate void ClassificationPaneEventHandlers(object sender, EventArgs e);
}
