using System;
using System.Reflection;				// For Assembly

using Sage.Remoting;
using Sage.Diagnostics;

namespace Sage.DocumentManagement.Common
{
    /// <summary>
    /// This class manages the stopping/starting of the remote target service.
    /// </summary>
    public class RemoteTargetServiceController
    {
        private const string RT_SERVICE_NAME = "TSRemoteTargetService";

        /// <summary>
        /// Start the remote target service.
        /// </summary>
        public static void Start()
        {
            ServiceController serviceController = CreateServiceController();
            if (serviceController.Status == ServiceStatus.NotInstalled)
            {
                serviceController.Install();
            }

            serviceController.Start();
        }
        
        /// <summary>
        /// Stop the remote target service.
        /// </summary>
        public static void Stop()
        {
            ServiceController serviceController = CreateServiceController();
            serviceController.Stop();
        }

        private static ServiceController CreateServiceController()
        {
            //get path info for the remote target service.
            ServiceControllerStartInfo startInfo = new ServiceControllerStartInfo();
            startInfo.ServiceName = RT_SERVICE_NAME;
            startInfo.InstallFolderPath = AppDomain.CurrentDomain.BaseDirectory;
            return new ServiceController(startInfo);
        }
    }
}
