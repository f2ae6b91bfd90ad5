/*
 * Drives the service life cycle. Start configures one remoting host per enabled operation mode,
 * greets the server, raises a cross-process ready signal and logs. Pause and continue withdraw and
 * restore the readiness and greeting, while stop and shutdown also tear down the remoting hosts.
 * The configuration object, the connected-workstation list and the last server request result are
 * static and shared by all instances; the list and the result are guarded by one reader-writer
 * lock. Each life-cycle method logs failures to the event log and rethrows, except start, which
 * kills the process.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Security.Principal;
using System.Threading;

using Sage.Configuration;
using Sage.Diagnostics;
using Sage.Messaging;
using Sage.Threading;

namespace Sage.ServiceHost
{
	internal sealed class Controller
	{
        #region Constructors

        /// <summary>
        /// Fetches the configuration object from the type registry and stores it in a static field,
        /// so each new Controller replaces the object that every static member reads.
        /// </summary>
        public Controller()
		{
            _configureServiceHost = (IConfigureServiceHost) TypeRegistry.GetServiceHostTypeFactoryForLookup("IConfigureServiceHost").GetObject();
        }

        #endregion

        #region Properties

        public static OperationModes OperationModes
        {
            get
            {
                return _configureServiceHost.OperationModes;
            }
        }

        public static WorkstationConnectedState WorkstationConnectedState
        {
            get
            {
                return _configureServiceHost.WorkstationConnectedState;
            }
        }

        /// <summary>
        /// Shares the lock with the workstation list. Setting also records Environment.TickCount at
        /// the moment of the write, together with the value.
        /// </summary>
        public static ServerRequestResult ResultOfLastServerRequest
        {
            get
            {
                _readerWriterLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    return _resultOfLastServerRequest;
                }
                finally
                {
                    _readerWriterLock.ReleaseReaderLock();
                }
            }
            set
            {
                _readerWriterLock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    _tickCountOfLastServerRequestResult = Environment.TickCount; 
                    _resultOfLastServerRequest = value;
                }
                finally
                {
                    _readerWriterLock.ReleaseWriterLock();
                }
            }
        }
		#endregion

		#region Public methods

        /// <summary>
        /// Configures workstation mode before server mode, and only then sends hello and signals
        /// readiness, because both of those steps test the initialized flags set here.
        /// </summary>
        public void DoStart(string[] args)
        {
            try
            { 
                // OperationModes is tested bit by bit, so with both Workstation and Server set
                // both blocks run and two remoting hosts are configured.
                if (OperationModes.Workstation == (OperationModes.Workstation & OperationModes))
                {
                    string appDataFolder = PathRegistrar.ResolveUrl(Config.WorkstationModeAppDataFolder);
                    _workstationModeRemoteHost = new RemoteHost(HostNavigatorFactory.CreateFromFolderPath(appDataFolder));
                    _workstationModeRemoteHost.ConfigureRemoting();
                    // Set only after ConfigureRemoting returns, so if it throws the flag stays
                    // false and hello, monitoring and teardown skip this mode.
                    _workstationModeInitialized = true;
                }

                if (OperationModes.Server == (OperationModes.Server & OperationModes))
                {
                    string appDataFolder = PathRegistrar.ResolveUrl(Config.ServerModeAppDataFolder);
                    _serverModeRemoteHost = new RemoteHost(HostNavigatorFactory.CreateFromFolderPath(appDataFolder));
                    _serverModeRemoteHost.ConfigureRemoting();
                    _serverModeInitialized = true;
                }

                SayHelloToServerSideServiceHost();

                NotifyHostReady();

                WriteEventLogEntry(string.Format(CultureInfo.CurrentCulture, _resourceManager.GetString("ServiceStarted"), new object[] { "Sage Service Host v1.0" }), MessageType.Info);
            }
            catch (Exception ex)
            {
                WriteEventLogEntry(string.Format(CultureInfo.CurrentCulture, _resourceManager.GetString("ErrorStartingService"), new object[] { "Sage Service Host v1.0", ex.Message, ex.ToString() }), MessageType.Error);
                // Instead of rethrowing, a failed start logs and then kills the whole process, so
                // the service does not keep running after a failed start.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }

		/// <summary>
		/// Withdraws readiness before saying goodbye, the reverse of the start order. The remoting
		/// hosts stay configured, so DoContinue can greet and signal again without rebuilding them.
		/// </summary>
		public void DoPause()
		{
            try
            {
                NotifyHostNotReady();

                SayGoodbyeToServerSideServiceHost();

                WriteEventLogEntry(string.Format(CultureInfo.CurrentCulture, _resourceManager.GetString("ServicePaused"), new object[] { "Sage Service Host v1.0" }), MessageType.Info);
            }
            catch (Exception ex)
            {
                WriteEventLogEntry(string.Format(CultureInfo.CurrentCulture, _resourceManager.GetString("ErrorPausingService"), new object[] { "Sage Service Host v1.0", ex.Message, ex.ToString() }), MessageType.Error);
                // Rethrows after logging, so the failure also reaches the caller in Host.
                throw;
            }
		}

        /// <summary>
        /// Repeats the second half of DoStart, hello first and then the ready signal, and leaves
        /// the remoting configuration untouched.
        /// </summary>
        public void DoContinue()
        {
            try
            {
                SayHelloToServerSideServiceHost();

                NotifyHostReady();

                WriteEventLogEntry(string.Format(CultureInfo.CurrentCulture, _resourceManager.GetString("ServiceContinued"), new object[] { "Sage Service Host v1.0" }), MessageType.Info);
            }
            catch (Exception ex)
            {
                WriteEventLogEntry(string.Format(CultureInfo.CurrentCulture, _resourceManager.GetString("ErrorContinuingService"), new object[] { "Sage Service Host v1.0", ex.Message, ex.ToString() }), MessageType.Error);
                throw;
            }
        }

		/// <summary>
		/// Stop and shutdown run the same teardown and differ only in the resource strings they
		/// log.
		/// </summary>
		public void DoStop()
		{
            try
            {
                TearDownRemotingAndNotifyExit();

                WriteEventLogEntry(string.Format(CultureInfo.CurrentCulture, _resourceManager.GetString("ServiceStopped"), new object[] { "Sage Service Host v1.0" }), MessageType.Info);
            }
            catch (Exception ex)
            {
                WriteEventLogEntry(string.Format(CultureInfo.CurrentCulture, _resourceManager.GetString("ErrorStoppingService"), new object[] { "Sage Service Host v1.0", ex.Message, ex.ToString() }), MessageType.Error);
                throw;
            }
        }

        public void DoShutdown()
        {
            try
            {
                TearDownRemotingAndNotifyExit();

                WriteEventLogEntry(string.Format(CultureInfo.CurrentCulture, _resourceManager.GetString("ServiceShutdown"), new object[] { "Sage Service Host v1.0" }), MessageType.Info);
            }
            catch (Exception ex)
            {
                WriteEventLogEntry(string.Format(CultureInfo.CurrentCulture, _resourceManager.GetString("ErrorShuttingDownService"), new object[] { "Sage Service Host v1.0", ex.Message, ex.ToString() }), MessageType.Error);
                throw;
            }
		}
		#endregion

        #region Internal methods

        internal static string ServerName
        {
            get
            {
                return _configureServiceHost.ServerName;
            }
        }

        /// <summary>
        /// Returns a copy taken under the read lock, so callers can enumerate it while other
        /// threads add or remove names. An empty list yields a zero-length array, never null.
        /// </summary>
        internal static string[] ConnectedWorkstations
        {
            get
            {
                string[] array = null;
                _readerWriterLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    array = new string[_connectedWorkstationMachineNames.Count];
                    _connectedWorkstationMachineNames.CopyTo(array, 0);
                }
                finally
                {
                    _readerWriterLock.ReleaseReaderLock();
                }

                return array;
            }
        }

        /// <summary>
        /// Duplicate names are ignored, so each machine appears at most once. StringCollection
        /// compares case-sensitively, so PC1 and pc1 would be kept as two entries.
        /// </summary>
        internal static void AddConnectedWorkstation(string name)
        {
             _readerWriterLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                if (!_connectedWorkstationMachineNames.Contains(name))
                {
                    VerboseTrace.WriteLine(null, "Adding {0} to _connectedWorkstationMachineNames", name);
                    _connectedWorkstationMachineNames.Add(name);
                }
                else
                {
                    VerboseTrace.WriteLine(null, "{0} was previously added to _connectedWorkstationMachineNames", name);
                }

                VerboseTrace.WriteLine(null, "_connectedWorkstationMachineNames.Count={0}", _connectedWorkstationMachineNames.Count);
            }
            finally
            {
                _readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Removing a name that is not present only writes a trace line; the resulting count is
        /// traced in both cases.
        /// </summary>
        internal static void RemoveConnectedWorkstation(string name)
        {
            _readerWriterLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                if (_connectedWorkstationMachineNames.Contains(name))
                {
                     VerboseTrace.WriteLine(null, "Removing {0} from _connectedWorkstationMachineNames", name);
                     _connectedWorkstationMachineNames.Remove(name);
                }
                else
                {
                    VerboseTrace.WriteLine(null, "{0} does not exist in _connectedWorkstationMachineNames", name);
                }

                VerboseTrace.WriteLine(null, "_connectedWorkstationMachineNames.Count={0}", _connectedWorkstationMachineNames.Count);
            }
            finally
            {
                _readerWriterLock.ReleaseWriterLock();
            }
        }
        #endregion
        #region Private methods

        private void WriteEventLogEntry(string message, MessageType messageType)
        {
            _eventLogger.WriteMessage("ServiceHost", message, messageType);
        }

        /// <summary>
        /// Readiness is withdrawn and goodbye is sent before the hosts are unconfigured, because
        /// both steps test the initialized flags that are cleared at the end.
        /// </summary>
        private void TearDownRemotingAndNotifyExit()
        {
            NotifyHostNotReady();

            SayGoodbyeToServerSideServiceHost();

            if (_workstationModeInitialized || _serverModeInitialized)
            {
                if (null != _workstationModeRemoteHost)
                {
                    _workstationModeRemoteHost.UnConfigureRemoting();
                    _workstationModeRemoteHost = null;
                }

                if (null != _serverModeRemoteHost)
                {
                    _serverModeRemoteHost.UnConfigureRemoting();
                    _serverModeRemoteHost = null;
                }

                // Clearing both flags makes a later stop or shutdown skip the monitoring call, the
                // goodbye and the teardown.
                _workstationModeInitialized = _serverModeInitialized = false;
            }
        }

        /// <summary>
        /// Starts monitoring through a remoting proxy only in workstation mode, then sets the named
        /// inter-process ready event with a 10000 timeout argument. A false return from Set becomes
        /// a timeout exception, which fails the calling life-cycle method.
        /// </summary>
        private void NotifyHostReady()
        {
            if (_workstationModeInitialized)
            {
                //Create instance of the WorkstationMode service host remote proxy
				IMonitorTerminalServices workstationModeRemoteHostProxy = Activator.GetObject(typeof(IMonitorTerminalServices), SharedConstants.WorkstationPipeLocalMessageBoardUri) as IMonitorTerminalServices;
                // Activator.GetObject only builds a proxy, so the first contact with the endpoint
                // happens here and a missing endpoint fails on this call.
                workstationModeRemoteHostProxy.StartMonitoring();
            }

            if (!_hostReadyEvent.Set(SharedConstants.ServiceHostReadyMutexName, 10000))
            {
                throw new System.ServiceProcess.TimeoutException("Failed to NotifyHostReady");
            }
        }

        private void NotifyHostNotReady()
        {
            // Resets the ready event first, so other processes stop seeing the host as ready
            // before monitoring is stopped.
            _hostReadyEvent.Reset();

            if (_workstationModeInitialized)
            {
                //Create instance of the WorkstationMode service host remote proxy
				IMonitorTerminalServices workstationModeRemoteHostProxy = Activator.GetObject(typeof(IMonitorTerminalServices), SharedConstants.WorkstationPipeLocalMessageBoardUri) as IMonitorTerminalServices;
                workstationModeRemoteHostProxy.StopMonitoring();
            }
        }

        /// <summary>
        /// Hello is sent only in workstation mode, and only when the configuration does not report
        /// Disconnected; otherwise a trace line records the skip.
        /// </summary>
        private void SayHelloToServerSideServiceHost()
        {
            if (_workstationModeInitialized)
            {
                if (WorkstationConnectedState.Disconnected != _configureServiceHost.WorkstationConnectedState)
                {
                    // The proxy targets the server message board over the workstation pipe and is
                    // used through its IHandshake interface.
                    IHandshake handshake = Activator.GetObject(typeof(Sage.Messaging.IMessageChannel), SharedConstants.WorkstationPipeServerMessageBoardUri) as IHandshake;
                    handshake.SayHello();
                }
                else
                {
                    InfoTrace.WriteLine(this, "Not connected, skipping sending hello message to server {0}.", _configureServiceHost.ServerName);
                }
            }
        }

        /// <summary>
        /// Mirrors the hello path, with the same mode and connection checks.
        /// </summary>
        private void SayGoodbyeToServerSideServiceHost()
        {
            if (_workstationModeInitialized)
            {
                if (WorkstationConnectedState.Disconnected != _configureServiceHost.WorkstationConnectedState)
                {
                    IHandshake handshake = Activator.GetObject(typeof(Sage.Messaging.IMessageChannel), SharedConstants.WorkstationPipeServerMessageBoardUri) as IHandshake;
                    handshake.SayGoodbye();
                }
                else
                {
                    InfoTrace.WriteLine(this, "Not connected, skipping sending goodbye message to server {0}.", _configureServiceHost.ServerName);
                }
            }
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Static state shared by all Controller instances and by remoting calls that add or remove
        /// workstations; it is guarded by _readerWriterLock.
        /// </summary>
        private static StringCollection _connectedWorkstationMachineNames = new StringCollection();
        private static ReaderWriterLock _readerWriterLock = new ReaderWriterLock();
        /// <summary>
        /// Resource table in this assembly that supplies the event-log message formats.
        /// </summary>
        private static ResourceManager _resourceManager = new ResourceManager("Sage.ServiceHost.StringTable", Assembly.GetExecutingAssembly());

        private IEventLogger _eventLogger = new EventLogger();
        private Sage.Messaging.RemoteHost _workstationModeRemoteHost = null;
        private Sage.Messaging.RemoteHost _serverModeRemoteHost = null;
        private bool _workstationModeInitialized = false;
        private bool _serverModeInitialized = false;
        /// <summary>
        /// Static, but assigned by each instance's constructor; the static properties that read it
        /// need a Controller to exist first.
        /// </summary>
        private static IConfigureServiceHost _configureServiceHost = null;

        private static int _tickCountOfLastServerRequestResult = 0;
        private static ServerRequestResult _resultOfLastServerRequest;

        /// <summary>
        /// Named cross-process event that other processes can watch to learn that the host is
        /// ready.
        /// </summary>
        private InterProcessEvent _hostReadyEvent = new InterProcessEvent();

        #endregion
	}
}
