using System;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Raised by NavigationPanel when one of its page links is clicked; the sender is the link.
	/// </summary>
	public delegate void NavigationEventHandler(object sender, EventArgs e);
}
