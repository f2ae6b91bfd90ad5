// Filename: HostInstaller.cs
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;

using Sage.Diagnostics;
using Sage.ServiceHost;
using Sage.Shared;

namespace Sage.ServiceHost
{
	/// <summary>
	/// Installer for the Service Host service (wraps in an app domain so that assemblies
	/// can be safely shadow copied.)
	/// </summary>
	[RunInstaller(true)]
	public sealed class HostInstaller : Installer
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public HostInstaller()
		{
			// This call is required by the Dev Studio designer.
			InitializeComponent();
		}


		/// <summary>
		/// Install (wrap in my own app domain for shadow-copy.)
		/// </summary>
		public override void Install(IDictionary stateSaver)
		{
			// The Begin and End lines bracket each install step in the installer log and record
			// the code base, which shows which copy of the assembly the installer ran from.
			Context.LogMessage(System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "Begin {0}.Install() (CodeBase={1})", GetType().FullName, System.Reflection.Assembly.GetExecutingAssembly().CodeBase));
			try
			{
				// Hands the step to AppDomainIsolationHelper with HostInstallerImpl, naming
				// BeforeInstall in the slot where Commit and Uninstall pass null, and passing
				// base.Install as the base step.
				AppDomainIsolationHelper.ExecuteInstallerMethod(Context, stateSaver, typeof(HostInstallerImpl), "BeforeInstall", null, base.Install);
			}
			catch (Exception ex)
			{
				// The exception is logged and rethrown so the install run fails and rolls back; the
				// finally block still writes the End line.
				Context.LogMessage(String.Format(System.Globalization.CultureInfo.InvariantCulture, "An exception occurred during installation:\n\n{0}", new object[]{ex.ToString()}));
				throw;
			}
			finally
			{
				Context.LogMessage(System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "End {0}.Install() (CodeBase={1})", GetType().FullName, System.Reflection.Assembly.GetExecutingAssembly().CodeBase));
			}
		}


		/// <summary>
		/// Commit (wrap in my own app domain for shadow-copy.)
		/// </summary>
		public override void Commit(IDictionary stateSaver)
		{
			Context.LogMessage(System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "Begin {0}.Commit() (CodeBase={1})", GetType().FullName, System.Reflection.Assembly.GetExecutingAssembly().CodeBase));
			try
			{
				// Unlike Install, this call names the HostInstallerImpl method in the last string
				// slot, AfterCommit, and leaves the earlier slot null.
				AppDomainIsolationHelper.ExecuteInstallerMethod(Context, stateSaver, typeof(HostInstallerImpl), null, "AfterCommit", base.Commit);
			}
			catch (Exception ex)
			{
				Context.LogMessage(String.Format(System.Globalization.CultureInfo.InvariantCulture, "An exception occurred during installation:\n\n{0}", new object[]{ex.ToString()}));
				throw;
			}
			finally
			{
				Context.LogMessage(System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "End {0}.Commit() (CodeBase={1})", GetType().FullName, System.Reflection.Assembly.GetExecutingAssembly().CodeBase));
			}
		}


		/// <summary>
		/// Uninstall (wrap in my own app domain for shadow-copy.)
		/// </summary>
		public override void Uninstall(IDictionary savedState)
		{
			Context.LogMessage(System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "Begin {0}.Uninstall() (CodeBase={1})", GetType().FullName, System.Reflection.Assembly.GetExecutingAssembly().CodeBase));
			try
			{
				// Uninstall likewise names only AfterUninstall, and it receives savedState, the
				// dictionary that the install step filled through stateSaver.
				AppDomainIsolationHelper.ExecuteInstallerMethod(Context, savedState, typeof(HostInstallerImpl), null, "AfterUninstall", base.Uninstall);
			}
			catch (Exception ex)
			{
				Context.LogMessage(String.Format(System.Globalization.CultureInfo.InvariantCulture, "An exception occurred during installation:\n\n{0}", new object[]{ex.ToString()}));
				throw;
			}
			finally
			{
				Context.LogMessage(System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "End {0}.Uninstall() (CodeBase={1})", GetType().FullName, System.Reflection.Assembly.GetExecutingAssembly().CodeBase));
			}
		}


		/// <summary>
		/// Builds the child installers that register the service. It runs as LocalSystem, so no
		/// user name or password is set. It starts automatically, and the service control manager
		/// starts the four listed services before it.
		/// </summary>
		private void InitializeComponent()
		{
			_serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
			_serviceInstaller = new System.ServiceProcess.ServiceInstaller();
			// 
			// serviceProcessInstaller
			// 
			_serviceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
			_serviceProcessInstaller.Password = null;
			_serviceProcessInstaller.Username = null;
			// 
			// serviceInstaller
			// 
			_serviceInstaller.DisplayName = "Sage Service Host v1.0";
			_serviceInstaller.ServiceName = "Sage.ServiceHost.Host.1.0";
			_serviceInstaller.ServicesDependedOn = new string[] {
																	"lanmanserver",
																	"lanmanworkstation",
																	"eventlog",
																	"spooler"};
			_serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
			// 
			// ProjectInstaller
			// 
			this.Installers.AddRange(new System.Configuration.Install.Installer[] {
																					  _serviceProcessInstaller,
																					  _serviceInstaller});
		}

		/// <summary>
		/// Carries the service name, display name, dependencies and start mode. Uninstall finds the
		/// service by ServiceName, so that name must stay the same between installs.
		/// </summary>
		private System.ServiceProcess.ServiceInstaller _serviceInstaller;
		/// <summary>
		/// Carries the account that the service process runs under.
		/// </summary>
		private System.ServiceProcess.ServiceProcessInstaller _serviceProcessInstaller;
	}
}
