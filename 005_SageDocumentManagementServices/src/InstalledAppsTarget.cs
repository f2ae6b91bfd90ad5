/*
 * Answers "AppExists" and "FileExists" messages by setting ReturnValue from the parameter text,
 * and turns any other message id into an error response. Both checks cache their boolean answers
 * in session-scoped service state, keyed by the queried name. Repeated queries in the same session
 * therefore skip the installed-application scan or the file system probe.
 */
using System;
using System.Data;
using System.IO;
using Sage.Messaging;
using Sage.Business.CRE;
using Sage.Xml;

namespace Sage.DocumentManagement.Services
{
	/// <summary>
	/// Reports whether an application is installed or a file or folder exists.
	/// </summary>
	public class InstalledAppsTarget : ServiceTargetBase
	{
		protected override IMessageResponse HandleMessage(MessageTypeDescriptorReader reader, Business.ServiceState serviceState)
		{
			try
			{
				string app = ContextNodeParams.InnerText;

				if (reader.MessageId == "AppExists")
				{
					ReturnValue = IsInstalled(app, serviceState);
				}
				else if (reader.MessageId == "FileExists")
				{
					ReturnValue = FileExists(app, serviceState);
				}
				else
				{
					throw new NotSupportedException(String.Format("InstalledAppsTarget does not recognize message id {0}", reader.MessageId));
				}

				return new SuccessResponse("InstalledAppsTarget");
			}
			catch (Exception exc)
			{
				return new ErrorResponse(exc);
			}
		}

		/// <summary>
		/// Returns the cached answer when one exists. Otherwise a single scan of installed
		/// applications records true for every abbreviation it finds, so later queries for any of
		/// them hit the cache, and a name that is not found is cached as false. Example: the scan
		/// finds A and B, and a query for C stores A=true, B=true and C=false.
		/// </summary>
		internal static bool IsInstalled(string app, Business.ServiceState serviceState)
		{
			bool bRet = false;

			if (serviceState.Contains(app, Business.ServiceStateScope.SessionScope))
			{
				bRet = (bool)serviceState.GetValue(app, Business.ServiceStateScope.SessionScope);
			}
			else
			{
				Sage.GoldInterop.tsxInstalledApps tsInstalledApps = new Sage.GoldInterop.tsxInstalledApps();
				Sage.GoldInterop.tsxInstalledApps.tsInstalledAppInfo[] rrayOfApps = tsInstalledApps.GetApplicationInfo();
				foreach(Sage.GoldInterop.tsxInstalledApps.tsInstalledAppInfo foo in rrayOfApps)
				{
					serviceState.AddOrUpdateValue(foo.Abbreviation, true, Business.ServiceStateScope.SessionScope);
					if (foo.Abbreviation == app)
					{
						bRet = true;
					}
				}

				if(!bRet)
				{
					serviceState.AddOrUpdateValue(app, bRet, Business.ServiceStateScope.SessionScope);
				}
			}
			
			return bRet;
		}
		/// <summary>
		/// The url is resolved before the check, but the cache key is the unresolved url. The
		/// result is true when either a file or a directory exists at the resolved path.
		/// </summary>
		internal static bool FileExists(string url, Business.ServiceState serviceState)
		{
			bool bRet = false;

			if (serviceState.Contains(url, Business.ServiceStateScope.SessionScope))
			{
				bRet = (bool)serviceState.GetValue(url, Business.ServiceStateScope.SessionScope);
			}
			else
			{
				string resolvedURL =Sage.Configuration.Paths.ResolveUrl(url);
				bRet = (File.Exists(resolvedURL) || Directory.Exists(resolvedURL));
				serviceState.AddOrUpdateValue(url, bRet, Business.ServiceStateScope.SessionScope);
			}

			return bRet;
		}
	}
}
