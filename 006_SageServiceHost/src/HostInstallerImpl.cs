/*
 * The work HostInstaller runs around the base installer's steps. After commit the service gets its
 * description under its services key, and the server pipe joins the pipes that workstations may open
 * without a session (lanmanserver NullSessionPipes); after uninstall the pipe leaves that list again.
 * Each step writes a line to the install log.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Globalization;
using Microsoft.Win32;

namespace Sage.ServiceHost
{
	internal sealed class HostInstallerImpl
	{
		public void BeforeInstall(InstallContext context, IDictionary state)
		{
			context.LogMessage(string.Format(CultureInfo.InvariantCulture, "Installing {0}", SharedConstants.ServiceDisplayName));
		}

		public void AfterCommit(InstallContext context, IDictionary state)
		{
			using (RegistryKey serviceKey = Registry.LocalMachine.OpenSubKey(Config.ServiceHostServicesSubKey, true))
			{
				if (serviceKey != null)
				{
					serviceKey.SetValue("Description", "Hosts the message boards of this machine for its workstation and server modes.");
				}
			}
			SetNullSessionPipe(context, true);
		}

		public void AfterUninstall(InstallContext context, IDictionary state)
		{
			SetNullSessionPipe(context, false);
		}

		private static void SetNullSessionPipe(InstallContext context, bool add)
		{
			using (RegistryKey parameters = Registry.LocalMachine.OpenSubKey(Constants.lanmanserverServicesSubKey, true))
			{
				if (parameters == null)
				{
					context.LogMessage("No lanmanserver parameters key; null session pipes unchanged.");
					return;
				}

				ArrayList pipes = new ArrayList((string[])parameters.GetValue("NullSessionPipes", new string[0]));
				pipes.Remove(SharedConstants.ServerPipeName);
				if (add)
				{
					pipes.Add(SharedConstants.ServerPipeName);
				}
				parameters.SetValue("NullSessionPipes", pipes.ToArray(typeof(string)), RegistryValueKind.MultiString);
				context.LogMessage(string.Format(CultureInfo.InvariantCulture, "{0} {1} null session pipes.", SharedConstants.ServerPipeName, add ? "added to" : "removed from"));
			}
		}
	}
}
