using System;
using System.IO;
using System.Xml.XPath;
using System.ComponentModel;
using Sage.Diagnostics;

using Sage.Messaging;
using Sage.ServiceHost;
using Sage.DocumentManagement.Common;


namespace Sage.DocumentManagement.Common
{
    /// <summary>
    /// This class locates important paths in the Document Management Client subsystem.
    /// </summary>
    public class ClientLocator
    {
        static ClientLocator()
        {
            //This static ctor will read in the server name from the config folder.
            ReadDmInfo();
            UpdateClientRoutingCatalog();
        }

        /// <summary>
        /// Get the Cypress based server connection string
        /// </summary>
        public static string GetCypressConnectionString()
        {
            return DocuVaultName + "@" + ServerName;
        }

        /// <summary>
        /// Get the current server name that this client is directed to.
        /// </summary>
        public static string ServerName
        {
            get {return _serverName;}
            set {_serverName = value;}
        }

        /// <summary>
        /// Whether or not this client is running in demo mode
        /// </summary>
        public static bool IsDemoMode
        {
            get {return (_demoMode == "true");}
        }

        /// <summary>
        /// Get the current DocuVault name that this client is directed to.
        /// </summary>
        public static string DocuVaultName
        {
            get {return _docuvaultName;}
            set {_docuvaultName = value;}
        }

        /// <summary>
        /// Gets the domain for the current user.
        /// </summary>
        public static string DomainName
        {
            get 
            {
                if (_domainName == null || _domainName.Length == 0)
                {
                    _domainName = DMSecurityHelper.GetCurrentDomain();
                }
                return _domainName;
            }
        }

        /// <summary>
        /// Get the time interval to poll about updates from the server.
        /// </summary>
        public static int LeaseInterval
        {
            get {return _leaseIntervalInMillisecs;}
        }

        /// <summary>
        /// Create a new Extended MessageBoard to handle messages from Remote-Capable Service Contracts.
        /// </summary>
        public static IMessageBoard CreateExtendedServiceMessageBoard()
        {
            if(_extendedServiceMessageBoard == null)
            {
                //This message board will use the service catalog to route messages
                _extendedServiceMessageBoard = MessageBoardFactory.CreateMessageBoardFromCatalogFile(ServiceRoutingCatalog);
            }
            return _extendedServiceMessageBoard;
        }

        /// <summary>
        /// Create a new messageboard for this client.  If this client is connecting to a remote server then
        /// the remote target service transport will be configured, and will be established with the DMServer.
        /// </summary>
        public static IMessageBoard CreateClientMessageBoard()
        {
            if(_clientMessageBoard == null)
            {
                //We shouldn't need a separate catalog for remoting scenerios -- just use the
                //Client catalog which will handle both.
                _clientMessageBoard = MessageBoardFactory.CreateMessageBoardFromCatalogFile(RoutingCatalog);
            }
            return _clientMessageBoard;
        }

        /// <summary>
        /// Obtain the Message channel through which this client will send messages to the DMServer and also
        /// register for returned messages through.
        /// </summary>
        public static IMessageChannel CreateServiceHostMessageBoard()
        {
            if(_serviceHostMessageBoard == null)
            {
                try
                {
                    _serviceHostMessageBoard = Sage.ServiceHost.ProxyFactory.ServerMessageBoardChannel;
                }
                catch(Exception e)
                {
                    string msg = string.Format("Caught exception in Locator::CreateServiceHostMessageBoard:  {0}.", e.Message);
                    DmBaseException.LogError(msg);
                }
            }
            return _serviceHostMessageBoard;
        }

        /// <summary>
        /// Path to the Message queue folder used by clients to talk to the server
        /// </summary>
        public static string MessageQueuePath
        {
            get 
            {
                string queuePath = FolderPath + "\\" + DM_CLIENT_QUEUE_FOLDER + "\\";
                if(!Directory.Exists(queuePath))
                {
                    Directory.CreateDirectory(queuePath);
                }
                return queuePath;
            }
        }

        /// <summary>
        /// Path to the service routing catalog used by the Extended Messageboard.
        /// </summary>
        private static string ServiceRoutingCatalog
        {
            get
            {
                string catalogPath = FolderPath + "\\" + DM_SERVICE_CATALOG;
                if(!File.Exists(catalogPath))
                {
                    string msg = string.Format("Service Catalog: {0} - does not exist.", catalogPath);
                    throw new DmBaseException(msg);
                }
            
                return catalogPath;
            }
        }

        /// <summary>
        /// Path to the Message routing catalog used by the default Messageboard.
        /// </summary>
        private static string RoutingCatalog
        {
            get
            {
                string catalogPath;
                if(!IsDemoMode)
                {
                    catalogPath = FolderPath + "\\" + DM_CLIENT_CATALOG;
                    if(!File.Exists(catalogPath))
                    {
                        string msg = string.Format("Client Routing Catalog: {0} - does not exist.", catalogPath);
                        throw new DmBaseException(msg);
                    }
                    return catalogPath;
                }

                catalogPath = MessagingConfigLocator.RoutingCatalogFoldersPath + "\\RemoteTargetService" + "\\" + DM_SERVER_CATALOG;
                if(!File.Exists(catalogPath))
                {
                    string msg = string.Format("Remote Target Catalog: {0} - does not exist.", catalogPath);
                    throw new DmBaseException(msg);
                }

                return catalogPath;
            }
        }

        /// <summary>
        /// Get the version locator for this client.
        /// </summary>
        private static VersionLocator Version
        {
            get
            {
                if(_locator == null)
                {
                    _locator = new VersionLocator();
                }
                return _locator;
            }
        }
        
        /// <summary>
        /// Update the info in the routing catalog with the server name obtained from the config files.
        /// </summary>
        private static void UpdateClientRoutingCatalog()
        {
            //Update the routing catalog so that this client will know which server to use.
            TurnOffReadOnly(RoutingCatalog);
            IRemoteServerInfo svrInfo = new MessageRoutingCatalog(RoutingCatalog) as IRemoteServerInfo;
            svrInfo.ServerName = _serverName;
            IRoutingCatalogPersist persist = svrInfo as IRoutingCatalogPersist;
            persist.Save();
        }

        /// <summary>
        /// Since we have added the routing catalog to source code control - we must turn off ReadOnly
        /// bit so that files can be written to.
        /// </summary>
        private static void TurnOffReadOnly(string filespec)
        {
            if(!File.Exists(filespec)) return;
            FileAttributes fileAttribs = File.GetAttributes(filespec);
            if((fileAttribs & FileAttributes.ReadOnly) != 0 )
            {	
                //Turn off read-only flag
                File.SetAttributes( filespec, File.GetAttributes( filespec ) & ~FileAttributes.ReadOnly );
            }
        }

        /// <summary>
        /// This method will read the info in the client config file that resides in the client folder
        /// and will load the info into this client.
        /// </summary>
        private static void ReadDmInfo()
        {
            string fileName = FolderPath + "\\" + DM_CLIENT_CONFIG_FILE;
            if(File.Exists(fileName))
            {
                XPathDocument doc = new XPathDocument(fileName);
                XPathNavigator nav = doc.CreateNavigator();
                XPathNodeIterator it = nav.Select("//DMServer");
                if(it.MoveNext())
                {
                    _serverName = it.Current.GetAttribute("ServerName","");
                    if(_serverName.Length == 0 || _serverName.ToLower() == "localhost")
                    {
                        _serverName = Environment.MachineName;
                    }

                    _docuvaultName = it.Current.GetAttribute("Docuvault","");

                    string mode = it.Current.GetAttribute("DemoMode","");
                    if (mode != null && mode.Length > 0)
                    {
                        _demoMode = mode;
                    }

                    string leaseInterval = it.Current.GetAttribute("LeaseInterval","");
                    if (leaseInterval != null && leaseInterval.Length > 0)
                    {
                        _leaseIntervalInMillisecs = Convert.ToInt32(leaseInterval) * 1000;
                    }
                }
            }
        }

        /// <summary>
        /// Get the folder path where the client folder resides
        /// </summary>
        private static string FolderPath
        {
            get
            {
                string clientPath = Version.FolderPath + "\\" + DMCLIENT_FOLDER;
                if (!Directory.Exists(clientPath))
                {
                    string msg = string.Format("Client directory: {0} - does not exist.", clientPath);
                    throw new DmBaseException(msg);
                }
                return clientPath;
            }
        }

        #region private members

        private const string DM_CLIENT_QUEUE_FOLDER = "MessageQueue";
        private const string DM_SERVICE_CATALOG = "ServiceCatalog.xml";
        private const string DM_CLIENT_CATALOG = "DMClientCatalog.xml";
        private const string DM_SERVER_CATALOG = "DMServerCatalog.xml";
        private const string DM_CLIENT_CONFIG_FILE = "DMServerName.xml";
        private const string DMCLIENT_FOLDER = "DMClient";

        private static string _serverName;
        private static string _docuvaultName;
        private static string _domainName;
        private static string _demoMode = "false";
        private static int _leaseIntervalInMillisecs = 0;
        
        /// <summary>
        /// The message board for the client
        /// </summary>
        private static IMessageBoard _clientMessageBoard = null;

        /// <summary>
        /// The extended message board for the service
        /// </summary>
        private static IMessageBoard _extendedServiceMessageBoard = null;

        /// <summary>
        /// The messageboard channel through which this client will send all messages to the DMServer
        /// through and also register for returned messages.
        /// </summary>
        private static IMessageChannel _serviceHostMessageBoard = null;

        private static VersionLocator _locator;
        #endregion private members
    }

    /// <summary>
    /// Locate all the paths that are used on the server.
    /// </summary>
    public sealed class ServerLocator
    {
        #region private methods
        private static string FolderPath
        {
            get
            {
                string serverPath = _version.FolderPath + "\\" + SERVER_FOLDER;
                if (!Directory.Exists(serverPath))
                {
                    string msg = string.Format("Server directory: {0} - does not exist.", serverPath);
                    throw new DmBaseException(msg);
                }
                return serverPath;
            }
        }
        #endregion private methods

        #region public methods
        /// <summary>
        /// Get the folder path where the system query files are stored.
        /// </summary>
        public static string SystemQueryFolderPath
        {
            get 
            {
                string queryPath = FolderPath + "\\" + QUERY_FOLDER + "\\" + SYSTEM_SUBFOLDER;
                if (!Directory.Exists(queryPath))
                {
                    string msg = string.Format("Server Query directory: {0} - does not exist.", queryPath);
                    throw new DmBaseException(msg);
                }
                return queryPath;
            }
        }
        /// <summary>
        /// Get the folder path where the user query files are stored.
        /// </summary>
        public static string UserQueryFolderPath
        {
            get 
            {
                string queryPath = FolderPath + "\\" + QUERY_FOLDER + "\\" + USER_SUBFOLDER;
                if (!Directory.Exists(queryPath))
                {
                    string msg = string.Format("Server Query directory: {0} - does not exist.", queryPath);
                    throw new DmBaseException(msg);
                }
                return queryPath;
            }
        }
        /// <summary>
        /// Get the folder path where the client settings files are stored.
        /// </summary>
        public static string ServerSettingsFolderPath
        {
            get 
            {
                string settingsPath = FolderPath + "\\" + SETTINGS_FOLDER;
                if (!Directory.Exists(settingsPath))
                {
                    string msg = string.Format("Server Settings directory: {0} - does not exist.", settingsPath);
                    throw new DmBaseException(msg);
                }
                return settingsPath;
            }
        }
        
        /// <summary>
        /// Get the folder path where the default settings files are stored.
        /// </summary>
        public static string ServerSettingsDefaultFolderPath
        {
            get 
            {
                string settingsPath = FolderPath + "\\" + SETTINGS_FOLDER + "\\" + DEFAULT_SUBFOLDER;
                if (!Directory.Exists(settingsPath))
                {
                    string msg = string.Format("Server Settings default directory: {0} - does not exist.", settingsPath);
                    throw new DmBaseException(msg);
                }
                return settingsPath;
            }
        }
        /// <summary>
        /// Get the folder path where the temp files across DocuView are stored.
        /// </summary>
        public static string ServerTempFolderPath
        {
            get 
            {
                string tempPath = FolderPath + "\\" + TEMP_FOLDER + "\\";
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }
                return tempPath;
            }
        }
        /// <summary>
        /// Get the folder path where log files are stored.
        /// </summary>
        public static string ServerLogFilesFolderPath
        {
            get 
            {
                string logFilesPath = FolderPath + "\\" + LOG_FOLDER + "\\";
                if (!Directory.Exists(logFilesPath))
                {
                    Directory.CreateDirectory(logFilesPath);
                }
                return logFilesPath;
            }
        }

        /// <summary>
        /// Builds the local folder path for a given category (i.e. Settings).
        /// </summary>
        public static string BuildLocalFolderPath(string category)
        {
            string folderPath = null;
            switch(category)
            {
                case "SystemQuery":
                    folderPath = SystemQueryFolderPath;
                    break;
                case "UserQuery":
                    folderPath = UserQueryFolderPath;
                    break;
                case "Settings":
                    folderPath = ServerSettingsFolderPath;
                    break;
                case "DefaultSettings":
                    folderPath = ServerSettingsDefaultFolderPath;
                    break;
                case "Temp":
                    folderPath = ServerTempFolderPath;
                    break;
                case "LogFiles":
                    folderPath = ServerLogFilesFolderPath;
                    break;
                default:
                    throw new ArgumentException("Category field is not recognized.");
            }
            return folderPath;
        }

        /// <summary>
        /// Builds the local file path for a given category (i.e. Settings - filename=ViewHome.settings).
        /// </summary>
        public static string BuildLocalFilePath(string category, string filename)
        {
            if (category == null || category.Length == 0)
            {
                return filename;
            }

            return BuildLocalFolderPath(category) + "\\" + filename;
        }

        /// <summary>
        /// Return the 'root' folder on the server
        /// </summary>
    	public static string RootFolderPath
    	{
    		get
    		{
    			return _version.RootFolderPath;
    		}
    	}

        #endregion public methods

        #region public members
        /// <summary>
        /// Default DocuVault name
        /// </summary>
        public static string DefaultDocuVaultName = "DocuVault";
        /// <summary>
        /// Default DocuVault location
        /// </summary>
        public static string DefaultDocuVaultLocation = "127.0.0.1";
        /// <summary>
        /// Get a version locator for the server.
        /// </summary>
        private static VersionLocator _version = new VersionLocator();

        private const string SERVER_FOLDER = "DMServer";
        private const string QUERY_FOLDER = "Queries";
        private const string SYSTEM_SUBFOLDER = "System";
        private const string USER_SUBFOLDER = "User";
        private const string SETTINGS_FOLDER = "Settings";
        private const string DEFAULT_SUBFOLDER = "Default";
        private const string TEMP_FOLDER = "Temp";
        private const string LOG_FOLDER = "LogFiles";

        #endregion public methods
    }

    #region private versioning
    internal class VersionLocator
    {
        /// <summary>
        /// Define the root folder in the ProgramData folder.
        /// </summary>
        public string RootFolderPath 
        {
            get
            {
                if (_dmRootFolder == null)
                {
                    _dmRootFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Sage\\DocumentManagement";
                }
                if (!Directory.Exists(_dmRootFolder))
                {
                    string msg = string.Format("Version directory: {0} - does not exist.", _dmRootFolder);
                    throw new DmBaseException(msg);
                }

                return _dmRootFolder;
            }
        }

        /// <summary>
        /// Define the version dir
        /// </summary>
        public string FolderPath 
        {
            get
            {
                if (_dmVersionFolder == null)
                {
                    _dmVersionFolder = RootFolderPath + string.Format("\\Version {0}", ConfigurationFileVersion);
                }
                
                if (!Directory.Exists(_dmVersionFolder))
                {
                    string msg = string.Format("Version directory: {0} - does not exist.", _dmVersionFolder);
                    throw new DmBaseException(msg);
                }

                return _dmVersionFolder;
            }
        }

        string ConfigurationFileVersion
        {
            get
            {
                return Sage.Diagnostics.AssemblyConfigurationFileVersion.GetVersion().ToString(2);                
            }
        }
        private string _dmVersionFolder;
        private string _dmRootFolder;
    }
    #endregion
}
