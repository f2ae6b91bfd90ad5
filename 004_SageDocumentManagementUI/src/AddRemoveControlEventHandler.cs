using System;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Raised by AddRemoveControl before a move; a handler sets Cancel on the arguments to stop it.
	/// </summary>
	public delegate void AddRemoveControlEventHandler(object sender, AddRemoveControlEventArgs e);

	/// <summary>
	/// Raised by AddRemoveControl after a move has changed its lists.
	/// </summary>
	public delegate void AddRemoveUpdateEventHandler();
}
