/*
 * Rebuilds the cached services held in a shared ServiceState whenever the messaging system reports
 * that the accounting connection or the custom descriptions have changed. ReceiveMessage
 * dispatches on the message id. A connection update refreshes the FormattingService, then the SM
 * message board, then the RM SQL connection. A custom-descriptions update rebuilds only the
 * FormattingService. Each helper reads its credentials from the current accounting connection and
 * stores its result under a fixed key in the persistent scope, where the data targets in
 * ServiceTargets read it later. The message board and the SQL connection are created only when
 * their key is absent, so once cached they are kept across later connection updates.
 */
namespace Sage.DocumentManagement.Services
{
    using System.Diagnostics;
    using Sage.Diagnostics;
    using Sage.Data.CRE;
    using Sage.DocumentManagement.Business;
    using Sage.Messaging;
    using Sage.Configuration;
    using Sage.Xml;
    using Sage.Business.CRE;


    /// <summary>
    /// Registered as a message target, and it keeps no instance state: all work happens on the
    /// ServiceState passed as the message argument.
    /// </summary>
    public class CacheServiceEventTarget : IMessageTarget
    {
        /// <summary>
        /// The SectionActive check in TSCustomDataTarget reads this entry through the literal
        /// "FormattingService", so the two strings must stay equal.
        /// </summary>
        public const string GlobalKey_FormattingService = "FormattingService";
        /// <summary>
        /// This path is first checked for existence through InstalledAppsTarget and only then
        /// resolved with Paths.ResolveUrl to build the board.
        /// </summary>
        private const string SMCommCenterCatalog = "tsPath://Config/RoutingCatalogs/SM/SMCommCenterCatalog.xml";
        #region Properties


        /// <summary>
        /// Reads the database of the current accounting connection. The cast uses "as", so a
        /// connection info of another type gives null and the member access then throws.
        /// </summary>
        private static string GetDataFolder()
        {
            AccountingConnectionInfo cI = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
            return (string)cI.Database;
        }

        private static string GetUserId()
        {
            AccountingConnectionInfo cI = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
            return (string)cI.UserId;
        }

        /// <summary>
        /// Returns EncryptedPassword passed through SDTransformer in the Encrypt direction, and
        /// only when it is non-empty; an empty password is returned unchanged.
        /// </summary>
        private static string GetPassword()
        {
            AccountingConnectionInfo cI = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
            string password = cI.EncryptedPassword;
            if (password.Length > 0)
            {
                password = SDTransformer.Transform(password, SDTransformer.Direction.Encrypt);
            }
            return password;
        }

        #endregion

        #region IMessageTarget Members

        /// <summary>
        /// Messages with any other id are ignored, as is any argument that is not a ServiceState.
        /// </summary>
        public void ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
            if(reader.MessageId == "UpdatedAccountingConnection")
            {
                ServiceState state = argument as ServiceState;
                if(state != null)
                {
                    // The FormattingService is rebuilt first, and the SM and RM steps read the
                    // same connection data afterwards.
                    UpdateFormattingServiceCache(state);
                    UpdateSMMessageBoard(state);
                    UpdateRMConnection(state);
                }      
            }
            else if(reader.MessageId == "UpdatedCustomDescriptions")
            {
                ServiceState state = argument as ServiceState;
                if (state != null)
                {
                    System.Diagnostics.Trace.WriteLine("### updating the cache");
                    UpdateFormattingServiceCache(state);
                }   
            }
        }

        /// <summary>
        /// Drops any existing service first so the cache never keeps one built for the previous
        /// data folder. When the new folder is null or empty, nothing is added back and the key
        /// stays absent.
        /// </summary>
        private static void UpdateFormattingServiceCache(ServiceState state)
        {
            if (state.Contains(GlobalKey_FormattingService, ServiceStateScope.Persistent))
            { 
                System.Diagnostics.Trace.WriteLine("### Removing the custom key fields from service state");
                state.RemoveValue(GlobalKey_FormattingService, ServiceStateScope.Persistent);
            }
            System.Diagnostics.Trace.WriteLine("### Creating custom key fields object");
            string dataFolder = GetDataFolder();

            if (dataFolder != null && dataFolder.Length > 0)
            {
                string uID = GetUserId();
                string pwd = GetPassword();

                FormattingService service = new FormattingService(dataFolder, uID, pwd);

                state.AddValue(GlobalKey_FormattingService, service, ServiceStateScope.Persistent);
            }

        }
        
        /// <summary>
        /// Acts only when SM is installed and its catalog file exists. A board already in the state
        /// is left as it is, even after a connection change.
        /// </summary>
        private static void UpdateSMMessageBoard(ServiceState state)
        {
            if (InstalledAppsTarget.IsInstalled("SM", state) 
                && InstalledAppsTarget.FileExists(CacheServiceEventTarget.SMCommCenterCatalog, state))
            {
                IMessageBoard b = state["SMMessageBoard"] as IMessageBoard;
                if (b == null)
                {
                    string catalogUrl = Paths.ResolveUrl(CacheServiceEventTarget.SMCommCenterCatalog);
                    // Create the message board and add it to the dictionary
                    b = MessageBoardFactory.CreateMessageBoardFromCatalogFile(catalogUrl);

                    string dataFolder = GetDataFolder();
                    string uID = GetUserId();
                    string pwd = GetPassword();

                    // The connection and security details go into ExtendedXml as attributes. Each
                    // value is XML-escaped so that quotes or ampersands in a path, user id or
                    // password cannot break the markup.
                    MessageTypeDescriptor descriptor = new MessageTypeDescriptor("SMCommCenterRequest");
                    descriptor.ExtendedXml = string.Format("<DataConnection URL=\"{0}\"/>" +
                    "<Security UID=\"{1}\" Password=\"{2}\"/>" +
                    "<LibraryLicense Name=\"SMCommCenter\" ID=\"SMCOMMCENTER-LICENSE-ID-PLACEHOLDER\"/>",
                    XmlStringEscape.Escape(dataFolder),
                    XmlStringEscape.Escape(uID),
                    XmlStringEscape.Escape(pwd));
                    string xmlMessage = descriptor.Xml;
                    // Activates the board with a GetSMReportsPath request. The board is cached
                    // only if the response reports zero errors; otherwise it is discarded, and the
                    // next connection update tries again.
                    string xmlActivateResponse = b.SendMessage(xmlMessage, "<Message><GetSMReportsPath/></Message>");
                    MessageResponseCollection responses = new MessageResponseCollection(xmlActivateResponse);
                    if (responses.ErrorCount == 0)
                    {
                        state.AddValue("SMMessageBoard", b, ServiceStateScope.Persistent);
                    }
                }
            }

        }

        /// <summary>
        /// Opens an RM connection only when a connection string exists and none is cached. An open
        /// failure is traced and swallowed, so the key stays absent and the RM property of the data
        /// targets returns null.
        /// </summary>
        private static void UpdateRMConnection(ServiceState state)
        {
            string conStr = SyrovioDatabase.ConnectionString;

            if (conStr != null && conStr != string.Empty)
            {
                System.Data.SqlClient.SqlConnection con = state["RMConnection"] as System.Data.SqlClient.SqlConnection;
                if (con == null)
                {
                    try
                    {
                        con = new System.Data.SqlClient.SqlConnection(conStr);
                        con.Open();
                        state.AddValue("RMConnection", con, ServiceStateScope.Persistent);
                    }
                    catch (System.Exception ex) 
                    {  
                        Trace.WriteLine(string.Format("#### Updating RM Connection exception -- {0}\nStack Trace:\n{1}", ex.Message, ex.StackTrace));
                    }
                }
            }
        }

        #endregion
    }

}
