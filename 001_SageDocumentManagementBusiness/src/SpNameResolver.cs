using System;
using System.Reflection;
using System.Collections;
using System.Data.SqlClient;

using Sage.Configuration;
using Sage.Diagnostics;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Provides process for binding to database stored proceedures.
	/// </summary>
	public sealed class SpNameResolver
	{
		/// <summary>
		///	The dll that contains the system stored proceedures, 
		///	it also contains a subset of accounting stored proceedures
		///	</summary>
		private static string _sysFormat = String.Format("{0};Sage.DocumentManagement.Data.SystemSP;",
			Paths.ResolveUrl("tsPath://Shared/DM.StoredProcedures.System.dll"));

		/// <summary>
		///	The dll that contains the accounting stored proceedures, 
		///	</summary>
		private static string _acctFormat = String.Format("{0};Sage.DocumentManagement.Data.AccountingSP;",
			Paths.ResolveUrl("tsPath://Shared/DM.StoredProcedures.Accounting.dll"));

		/// <summary>
		/// Given a stoered procedure name, appends its paramters.
		/// </summary>
		/// <param name="sp">name of stored proceedure</param>
		/// <returns>stored proc with its parameter placeholders appended</returns>
		private static string ApplyParameters(string sp)
		{
			string[] tokens = sp.Split(';');
			string name = tokens[0];
			string className = tokens[1];
			string methodName = tokens[2];
			ArrayList paramValues = new ArrayList();
			
			//load assembly exposing this sp
			Assembly a = Assembly.LoadFile(name);
			object o = a.CreateInstance(className);
			MethodInfo method = o.GetType().GetMethod(methodName);

			foreach( ParameterInfo arg in method.GetParameters() )
			{
				if( arg.Name.StartsWith("__param") )
				{
					paramValues.Add(string.Format("[!{0}:{1}]", arg.ParameterType.Name, arg.Name.Replace("__param", "@")));
				}
			}

			return string.Format("{0} {1}", sp, string.Join(" ", (string[])paramValues.ToArray(typeof(string))));
		}

		/// <summary>
		/// Given the simple name of a stored procedure, appends the class data 
		/// so that the Data Access layer can properly bind it.
		/// </summary>
		/// <param name="name">stored proc name</param>
		/// <returns>stored proc with class name appended</returns>
		public static string SystemName(string name)
		{
			string s = _sysFormat + name;
			return ApplyParameters(s);
		}
		/// <summary>
		/// Given the simple name of a stored procedure, appends the class data 
		/// so that the Data Access layer can properly bind it.
		/// </summary>
		/// <param name="name">stored proc name</param>
		/// <returns>stored proc with class name appended</returns>
		public static string AccountingName(string name)
		{
			string s = _acctFormat + name;
			return ApplyParameters(s);
		}

	}
}
