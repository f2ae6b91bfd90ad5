using System;
using System.Security.Principal;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Common
{
    /// <summary>
    /// This class contains static properties used for DocuVault security related purposes.
    /// </summary>
    public class DMSecurityHelper
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DMSecurityHelper()
        {

        }

        /// <summary>
        /// Get the current DocuVault User Name (a Windows account) for this process.
        /// </summary>
        public const string DM_DOCUVAULT_USER_NAME = "DMDocuVaultUser";
        
        /// <summary>
        /// Get the current DocuVault User Password (a Windows account) for this process.
        /// </summary>
        public const string DM_DOCUVAULT_USER_PWD = "<DOCUVAULT_USER_PASSWORD>";
        
        /// <summary>
        /// Get the current DocuVault User domain (a Windows account) for this process.
        /// </summary>
        public const string DM_DOCUVAULT_USER_DOMAIN = ".";
        
        /// <summary>
        /// Get the current user's current domain.
        /// </summary>
        public static string GetCurrentDomain() 
        {
            string userName = WindowsIdentity.GetCurrent().Name;
            return userName.IndexOf("\\") < 0 ? Environment.MachineName : userName.Substring(0, (userName.IndexOf("\\")));
        }
        
        /// <summary>
        /// Get the current user's current login name.
        /// </summary>
        public static string GetCurrentUserName() 
        {
            string userName = WindowsIdentity.GetCurrent().Name;
            return userName.Substring(userName.IndexOf("\\") + 1);
        }
    }
}
