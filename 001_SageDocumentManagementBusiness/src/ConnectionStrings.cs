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

#endregion

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Common connection strings.
	/// </summary>
	public sealed class ConnectionStrings
	{
		/// <summary>
		/// Connection to accounting database
		/// </summary>
		public const string Accounting = "provider=Accounting Data;dbq={0};uid={1};pwd={2};rls=true;";


		/// <summary>
		/// Connection to system database.
		/// </summary>
		public const string System = "provider=System;dbq=local;";
	}
}
