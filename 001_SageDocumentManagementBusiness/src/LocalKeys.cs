#region Using Directives

using System;
using System.Windows.Forms;
using Sage.Configuration;
using Sage.Data.CRE;
using Sage.Diagnostics;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;
using Sage.DocumentManagement.Interfaces;
using Sage.Security;
using Sage.Xml;

#endregion

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Service State keys to reference data for the service and clients that use the service.
	/// </summary>
	public sealed class LocalKeys
	{
		/// <summary>
		/// Content of a command request
		/// </summary>
		public const string ContextXml = "ContextXml";


		/// <summary>
		/// Document index object
		/// </summary>
		public const string Index = "Index";


		/// <summary>
		/// Document object
		/// </summary>
		public const string Document = "Document";


		/// <summary>
		/// Used to return values from the service to its clients
		/// </summary>
		public const string ReturnValue = "ReturnValue";


		/// <summary>
		/// Use so that we only need to create a ConfigurationMediator once
		/// </summary>
		public const string ConfigurationMediator = "ConfigurationMediator";


		/// <summary>
		/// parameters recevied by an external dll
		/// </summary>
		public const string Parameters = "Parameters";
	}
}
