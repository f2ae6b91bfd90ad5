#region Using Directives

using System.Windows.Forms;
using Sage.Configuration;
using Sage.Data.CRE;
using Sage.Diagnostics;

using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;
using Sage.DocumentManagement.Interfaces;
using Sage.Security;
using Sage.Xml;
using Sage.Messaging;

#endregion

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Defines notification events that may occur.
	/// </summary>
	public sealed class ServiceEvents
	{
		/// <summary>
		/// Used to notify interested parties that the connection string to accounting was changed.
		/// </summary>
		public const string UpdatedAccountingConnection = "UpdatedAccountingConnection";


		/// <summary>
		/// Used to notify interested parties that the custom index descriptions have changed.
		/// </summary>
		public const string UpdatedCustomDescriptions = "UpdatedCustomDescriptions";
	}
}
