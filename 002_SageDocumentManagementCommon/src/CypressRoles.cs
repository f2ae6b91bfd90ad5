using System.Web;
using System.Timers;
using System.Net.Sockets;
using System.Resources;
using System.Runtime;
using System.Security.Permissions;

namespace Sage.DocumentManagement.Common
{
	/// <summary>A type-safe container for cypress roles.</summary>
	/// <remarks>This object is an integral part of the security settings on the Apply Security dialog.</remarks>
	public class CypressRoles : DMNameObjectCollectionBase
	{
		/// <summary>Build the object.</summary>
		public CypressRoles()
		{
		}
	}


}
