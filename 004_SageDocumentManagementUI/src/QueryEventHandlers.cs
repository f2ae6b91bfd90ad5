using System;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Raised by QueryForm after a query has been saved under a name and type.
	/// </summary>
	public delegate void QuerySavedEventHandler(object sender, QuerySavedEventArgs e);

	/// <summary>
	/// Raised by QueryForm after a query file has been deleted.
	/// </summary>
	public delegate void QueryDeletedEventHandler(object sender, QueryDeletedEventArgs e);
}
