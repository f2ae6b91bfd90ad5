/*
 * The service's configuration: which operation modes it runs, whether a workstation talks to its
 * server, and the server's name. TypeRegistry.xml names the class that supplies it; ConfigureServiceHost
 * reads it from ServiceHostSettings.xml beside TypeRegistry.xml:
 *   <ServiceHostSettings>
 *     <OperationModes>Server</OperationModes>              (Server, Workstation or "Workstation, Server")
 *     <WorkstationConnectedState>Connected</WorkstationConnectedState>   (Connected or Disconnected)
 *     <ServerName>localhost</ServerName>                  (empty: this machine)
 *   </ServiceHostSettings>
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Sage.ServiceHost
{
	[Flags]
	public enum OperationModes
	{
		Workstation = 1,
		Server = 2
	}

	public enum WorkstationConnectedState
	{
		Connected,
		Disconnected
	}

	public interface IConfigureServiceHost
	{
		OperationModes OperationModes { get; }
		WorkstationConnectedState WorkstationConnectedState { get; }
		string ServerName { get; }
	}

	/// <summary>
	/// Reads the service settings file once, when created.
	/// </summary>
	public class ConfigureServiceHost : IConfigureServiceHost
	{
		public const string SettingsFileName = "ServiceHostSettings.xml";

		public ConfigureServiceHost()
		{
			string path = Path.Combine(Sage.Configuration.PathRegistrar.ResolveUrl(SharedConstants.ServiceHostAppDataPathUrl), SettingsFileName);
			XmlDocument document = new XmlDocument();
			document.Load(path);

			_operationModes = (OperationModes)Enum.Parse(typeof(OperationModes), Read(document, "OperationModes"), true);
			_workstationConnectedState = (WorkstationConnectedState)Enum.Parse(typeof(WorkstationConnectedState), Read(document, "WorkstationConnectedState"), true);
			_serverName = Read(document, "ServerName");
			if (_serverName.Length == 0)
			{
				_serverName = Environment.MachineName;
			}
		}

		public OperationModes OperationModes
		{
			get { return _operationModes; }
		}

		public WorkstationConnectedState WorkstationConnectedState
		{
			get { return _workstationConnectedState; }
		}

		public string ServerName
		{
			get { return _serverName; }
		}

		private static string Read(XmlDocument document, string name)
		{
			XmlNode node = document.SelectSingleNode("/ServiceHostSettings/" + name);
			if (node == null)
			{
				throw new XmlException(string.Format(CultureInfo.InvariantCulture, "{0} has no {1} setting.", SettingsFileName, name));
			}
			return node.InnerText.Trim();
		}

		private readonly OperationModes _operationModes;
		private readonly WorkstationConnectedState _workstationConnectedState;
		private readonly string _serverName;
	}
}
