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
	/// Service State keys to reference data for the service and clients that use the service.
	/// </summary>
	public sealed class GlobalKeys
	{
		/// <summary>
		/// Remote message board service
		/// </summary>
		public const string RMConnection = "RMConnection";


		/// <summary>
		/// Service message board service.
		/// </summary>
		public const string SMMessageBoard = "SMMessageBoard";


		/// <summary>
		/// After a document is added, this key is set to be it's full path/name
		/// </summary>
		public const string NewNamedFile = "NewNamedFile";


		/// <summary>
		/// After a document is added, this key is set to be it's full path/name
		/// </summary>
		public const string HistoryNamedFile = "HistoryNamedFile";


		/// <summary>
		/// Id which data Folders are stored in KEA
		/// </summary>
		public const string DataFolderID = "DataFolderID";


	}
}
