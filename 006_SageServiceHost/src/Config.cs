/*
 * Builds the folder paths, remoting pipe URIs and registry key that the service uses to set up its
 * workstation-mode and server-mode endpoints. Every member is static and rebuilds its string on
 * each read with invariant-culture formatting. As a result, a change in the routing catalog root,
 * the path registrar or the controller's server name shows up on the next read. The private
 * constructor keeps the class from being instantiated.
 */
using System.Globalization;

using Sage.Diagnostics;
using Sage.Messaging;

namespace Sage.ServiceHost
{
    internal sealed class Config
    {
        private Config()
        {
        }

        /// <summary>
        /// Appends a fixed workstation-mode subfolder to the messaging routing catalog root, joined
        /// with a backslash.
        /// </summary>
        public static string WorkstationModeRoutingCatalogFolder
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, @"{0}\Sage.ServiceHost.Host\WorkstationMode", MessagingConfigLocator.RoutingCatalogFoldersPathName);
            }
        }

        public static string ServerModeRoutingCatalogFolder
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, @"{0}\Sage.ServiceHost.Host\ServerMode", MessagingConfigLocator.RoutingCatalogFoldersPathName);
            }
        }

        public static string WorkstationModeAppDataFolder
        {
            get
            {
                // The specialpath URL is resolved through the path registrar to a concrete folder
                // under common application data.
                return Sage.Configuration.PathRegistrar.ResolveUrl(@"specialpath://system.CommonApplicationData\Sage\ServiceHost\WorkstationMode");
            }
        }

        public static string ServerModeAppDataFolder
        {
            get
            {
                return Sage.Configuration.PathRegistrar.ResolveUrl(@"specialpath://system.CommonApplicationData\Sage\ServiceHost\ServerMode");
            }
        }

        public static string WorkstationPipeLocalMessageBoardUri(string name)
        {
            ArgumentValidator.ValidateNonEmptyString(name, "name", "Sage.ServiceHost.Config");
            return string.Format(CultureInfo.InvariantCulture, "pipe://{0}/{1}/LocalMessageBoard.rem", name, SharedConstants.WorkstationPipeName);
        }

        public static string ServerPipeServerModeLocalMessageBoardUri
        {
            get
            {
                // Controller.ServerName reads the static configuration object that the Controller
                // constructor assigns, so a Controller must have been constructed before this is
                // read.
                return string.Format(CultureInfo.InvariantCulture, "pipe://{0}/{1}/ServerModeLocalMessageBoard.rem", Controller.ServerName, SharedConstants.ServerPipeName);
            }
        }

        public static string ServerPipeServerModeNetworkBroadcastMessageBoardUri
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "pipe://{0}/{1}/ServerModeNetworkBroadcastMessageBoard.rem", Controller.ServerName, SharedConstants.ServerPipeName);
            }
        }

        public static string ServiceHostServicesSubKey
        {
            get
            {
                // The key name matches the ServiceName that Host assigns, so this points at the
                // service's own entry under the services hive.
                return string.Format(CultureInfo.InvariantCulture, @"SYSTEM\CurrentControlSet\Services\{0}", "Sage.ServiceHost.Host.1.0");
            }
        }
    }
}
