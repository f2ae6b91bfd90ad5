// Stand-in for the suite framework's Sage.Remoting service-control wrapper (ServiceController over the
// Windows service control manager, with ServiceControllerStartInfo and ServiceStatus).
// Plain stand-in: there is no service control manager under Mono, so no service is installed or started
// here. Each controller keeps the state that Install / Start / Stop ask for, per service name, for the
// life of the process: a service starts NotInstalled, Install makes it Stopped, Start makes it Running,
// Stop makes it Stopped again. Every request is traced.
using System;
using System.Collections;
using System.Diagnostics;

namespace Sage.Remoting
{
	/// <summary>
	/// State of a service as the controller reports it.
	/// </summary>
	public enum ServiceStatus
	{
		NotInstalled,
		Stopped,
		Running
	}

	/// <summary>
	/// Which service a ServiceController controls, and where its files are installed.
	/// </summary>
	public class ServiceControllerStartInfo
	{
		private string _serviceName;
		private string _installFolderPath;

		public string ServiceName
		{
			get { return _serviceName; }
			set { _serviceName = value; }
		}

		public string InstallFolderPath
		{
			get { return _installFolderPath; }
			set { _installFolderPath = value; }
		}
	}

	/// <summary>
	/// Installs, starts and stops the service that its start info names.
	/// </summary>
	public class ServiceController
	{
		// service name -> ServiceStatus, shared by every controller in the process
		private static Hashtable _states = new Hashtable(StringComparer.OrdinalIgnoreCase);

		private ServiceControllerStartInfo _startInfo;

		public ServiceController(ServiceControllerStartInfo startInfo)
		{
			if (startInfo == null)
				throw new ArgumentNullException("startInfo");
			if (startInfo.ServiceName == null || startInfo.ServiceName.Length == 0)
				throw new ArgumentException("ServiceName is required.", "startInfo");
			_startInfo = startInfo;
		}

		public ServiceStatus Status
		{
			get
			{
				lock (_states)
				{
					object state = _states[_startInfo.ServiceName];
					return (state == null) ? ServiceStatus.NotInstalled : (ServiceStatus)state;
				}
			}
		}

		public void Install()
		{
			lock (_states)
			{
				if (Status != ServiceStatus.NotInstalled)
					throw new InvalidOperationException(string.Format("Service {0} is already installed.", _startInfo.ServiceName));
				Trace.WriteLine(string.Format("Sage.Remoting.ServiceController: install {0} from {1} (no service control manager here)",
					_startInfo.ServiceName, _startInfo.InstallFolderPath));
				_states[_startInfo.ServiceName] = ServiceStatus.Stopped;
			}
		}

		public void Start()
		{
			lock (_states)
			{
				if (Status == ServiceStatus.NotInstalled)
					throw new InvalidOperationException(string.Format("Service {0} is not installed.", _startInfo.ServiceName));
				Trace.WriteLine(string.Format("Sage.Remoting.ServiceController: start {0} (no service control manager here)", _startInfo.ServiceName));
				_states[_startInfo.ServiceName] = ServiceStatus.Running;
			}
		}

		public void Stop()
		{
			lock (_states)
			{
				if (Status == ServiceStatus.NotInstalled)
					return;
				Trace.WriteLine(string.Format("Sage.Remoting.ServiceController: stop {0} (no service control manager here)", _startInfo.ServiceName));
				_states[_startInfo.ServiceName] = ServiceStatus.Stopped;
			}
		}
	}
}
