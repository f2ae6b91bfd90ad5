/*
 * Handles a payable-invoice update message and either reports completion back to its sender or
 * applies the change to linked documents. When the argument carries a host context and the message
 * has a MutexID, it only posts an APMessageProcessingComplete message to the originator's channel.
 * Otherwise, if remote services are up and the settings lock is not held, UpdateTarget picks an
 * action by MessageId. Created or changed invoices go through UpdateDVTarget, which sets the
 * accounting connection, loads AP invoice data and sends it on as a DVAUpdate message. Deleted or
 * moved-to-history invoices are unlinked instead; when services are down, only changed or deleted
 * invoices are queued for later.
 */
using System;
using System.Data;
using System.Xml;
using System.Xml.XPath;

using Sage.Business.CRE.Entities;
using Sage.Business.CRE.Entities.PayableInvoices;
using Sage.Configuration;
using Sage.Data.CRE;
using Sage.ServiceHost;
using Sage.AOF;

using Sage.Messaging;

using Sage.Diagnostics;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;

namespace Sage.DocumentManagement.Business
{
    /// <summary>
    /// Implementation of DVAUpdate message "stub" method.
    /// <para>Receives messages from the DMUpdate message target.</para>
    /// <para>Implements a message target for the Sage business process layer (BPL).</para>
    /// <para>Machine::"IP address".Sage.DocumentManagement.Business.DMUpdateTarget.</para>
    /// </summary>
    public class DMUpdateTarget : IMessageTargetWithReturn
    {
        /// <summary>
        /// Determines whether or not the DmSettingsClient (DocuWare Settings) is locking the Tasks DB
        /// </summary>
        /// <returns>True if the Tasks DB is locked, False if not</returns>
        public static bool IsDmSettingsTaskLocked()
        {
            // The settings lock counts as held only when the ref count is exactly 1, so a count of
            // 0 or 2 both read as unlocked.
            RefCountClient lockCount = new RefCountClient( ClientLocator.LeaseInterval, "DmSettingsRefCount" );
            return lockCount.Count == 1;
        }

        /// <summary>
        /// Returns response XML. It starts as a success response and is replaced by UpdateTarget's
        /// result or by an error response if anything below throws.
        /// </summary>
        public String ReceiveMessage( String xmlTypeDescriptor, Object argument )
        {
            VerboseTrace.WriteLine(null, "In DMUpdateTarget::ReceiveMessage, message = {0}.", xmlTypeDescriptor);
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader( xmlTypeDescriptor );
            String returnMessage = (new SuccessResponse()).Xml;
            String updateStatus = "Success";

            // get MutexID from incoming DMUpdate message
            String mutexID = (reader["MutexID"] == null) ? "" : (String)XmlStringEscape.UnEscape( reader["MutexID"] );

            // post back to originator if originator message board channel is specified in argument
            IServiceHostContextMessageArgument typedArgument = argument as IServiceHostContextMessageArgument;
            // A post-back needs both a host-context argument and a non-empty MutexID. A null
            // argument or a missing MutexID sends the message down the processing branch instead.
            bool doPostBack = (typedArgument != null && mutexID != "");
            try
            {
                if ( doPostBack )
                {
                    VerboseTrace.WriteLine(null, "In DMUpdateTarget::ReceiveMessage, sending message back to DM client...");
                    // Only the Status field changes for a canceled invoice; every other message id
                    // reports "Success" here.
                    if(reader.MessageId == "PayableInvoiceCanceled")
                        updateStatus = "Canceled";
                    MessageTypeDescriptor postMessage = new MessageTypeDescriptor( "APMessageProcessingComplete" );

                    // get Vendor and Invoice from incoming DMUpdate message
                    String vendor = (reader["Vendor"] != null) ? reader["Vendor"] : "";
                    String invoice = (reader["Invoice"] != null) ? reader["Invoice"] : "";

                    // Vendor, Invoice and the response XML are escaped before being placed in the
                    // outgoing descriptor, while Status and MutexID are set as they stand.
                    postMessage["Vendor"] = XmlStringEscape.Escape( vendor );
                    postMessage["Invoice"] = XmlStringEscape.Escape( invoice );
                    // This branch never runs an update, so UpdateResponse always carries the
                    // success XML built at entry.
                    postMessage["UpdateResponse"] = XmlStringEscape.Escape( returnMessage );
                    postMessage["Status"] = updateStatus;
                    postMessage["MutexID"] = mutexID;

                    // The post goes through the originator's channel with null extra arguments,
                    // and this method does not wait for a reply before returning.
                    typedArgument.OriginatorMessageBoardChannel.PostMessage( postMessage.Xml, null, null );
                }
                else
                {
                    // The raw password comes from the inner message argument only when that
                    // argument is a string. A missing or non-string inner argument leaves it
                    // empty.
                    String pwdRaw = "";
                    if (typedArgument != null && typedArgument.InnerMessageArgument != null)
                    {
                        pwdRaw = typedArgument.InnerMessageArgument as String;
                        if (pwdRaw == null)
                            pwdRaw = "";
                    }

                    // Both conditions must hold to process the message now: remote services
                    // available and the settings ref count not equal to 1.
                    if (RemoteAvailabilityHelper.AreServicesAvailable() && !IsDmSettingsTaskLocked())
                    {
                        returnMessage = UpdateTarget(reader, xmlTypeDescriptor, pwdRaw, ref updateStatus);
                    }
                    else //they're not available. Add a message queue item
                    {
                        // When services are unavailable, only changed or deleted invoices are
                        // queued. Created and canceled messages are dropped, and the caller still
                        // gets the success XML.
                        if( InvoiceModified( reader.MessageId ) )
                        {
                            TSMessageQueueManager mtdQueueMgr = new TSMessageQueueManager();
                            // The queued item wraps the raw password and the original descriptor
                            // together with the reason "ServicesNA", so it can be replayed later.
                            String xmlMessage = DMMessageHelper.GetQueuedMTDWithQReason( pwdRaw, xmlTypeDescriptor, "ServicesNA");
                            mtdQueueMgr.AddMessage( xmlMessage );
                        }
                    }
                }
            }
            catch ( Exception e)
            {
                // Any failure in either branch is logged and turned into an ErrorResponse for the
                // caller rather than thrown.
                DmBaseException.LogError(e.Message);
                updateStatus = "Error";
                returnMessage = (new ErrorResponse( e )).Xml;
            }

            return returnMessage;
        }

        /// <summary>
        /// Dispatches on MessageId and returns response XML, writing "Canceled" or "Error" into the
        /// caller's status through the ref parameter.
        /// </summary>
        private String UpdateTarget( MessageTypeDescriptorReader reader, String xmlTypeDescriptor, String pwdRaw, ref String updateStatus )
        {
            String response = (new SuccessResponse()).Xml;

            // get Vendor and Invoice from incoming DMUpdate message
            String vendor = (reader["Vendor"] != null) ? reader["Vendor"] : "";
            String invoice = (reader["Invoice"] != null) ? reader["Invoice"] : "";
            String userOperator = (reader["Operator"] != null) ? XmlStringEscape.UnEscape(reader["Operator"]): "";
            String userUserId = (reader["UserID"] != null) ? reader["UserID"] : "";
            String oldVendor = (reader["OldVendor"] != null) ? reader["OldVendor"] : "";
            String oldInvoice = (reader["OldInvoice"] != null) ? reader["OldInvoice"] : "";
            String eventType = (reader["EventType"] != null) ? reader["EventType"] : "";
            String dataFolderId = (reader["DataFolderID"] != null) ? reader["DataFolderID"] : "";

            // Returns success early when no linked document matches the vendor and invoice, in
            // either their new or old values, within the data folder.
            if ( !DVAMessageHelper.DoesLinkedDocExistForVendorAndInvoiceAndDataFolder(vendor,
                        oldVendor, invoice, oldInvoice, dataFolderId ) )
            {
                // no need to continue since there are no documents linked to the input parameters.
                return (new SuccessResponse()).Xml;
            }
            if ( reader.MessageId == "PayableInvoiceCreated" ||
                reader.MessageId == "PayableInvoiceChanged" )
            {
                // For MovedToHistory, the DocuVault update runs first and the documents are then
                // unlinked with "MoveToHistory". The unlink result is returned unless the update
                // response holds errors; for example, an update error with a successful unlink
                // still returns the update error.
                if ( eventType == "MovedToHistory" )
                {
                    String updateResponse = UpdateDVTarget( vendor, invoice, reader, pwdRaw );
                    response = DVAMessageHelper.UnlinkDocumentForVendorAndInvoice( vendor, invoice,
                                oldVendor, oldInvoice, userOperator, userUserId, "MoveToHistory" );
                    // The update response is parsed as a response collection, and any error in it
                    // takes precedence over the unlink result.
                    if ( new MessageResponseCollection( updateResponse ).ErrorCount > 0 )
                        response = updateResponse;
                }
                else
                {
                    response = UpdateDVTarget( vendor, invoice, reader, pwdRaw );
                }
            }
            else if ( reader.MessageId == "PayableInvoiceDeleted" )
            {
                response = DVAMessageHelper.UnlinkDocumentForVendorAndInvoice( vendor, invoice,
                            oldVendor, oldInvoice, userOperator, userUserId, "Unlink" );
            }
            else if (reader.MessageId == "PayableInvoiceCanceled")
            {
                // A canceled invoice does no work and keeps the success response; only the status
                // changes.
                updateStatus = "Canceled";
            }
            else
            {
                // An unrecognized message id yields an error response naming that id.
                response = (new ErrorResponse( reader.MessageId, new DmDVUpdateException("Invalid MessageId")) ).Xml;
                updateStatus = "Error";
            }

            return response;
        }

        /// <summary>
        /// Validates Vendor, Invoice and DataConnectionURL in that order and returns an error for
        /// the first one that is empty. It then loads AP data and forwards it to DocuVault.
        /// </summary>
        private String UpdateDVTarget( String vendorId, String invoiceId, MessageTypeDescriptorReader reader, String pwdRaw )
        {
            String errStr;

            if ( vendorId == null || vendorId == "")
            {
                errStr = String.Format( "Invalid input parameter:  {0}.", "Vendor" );
                return (new ErrorResponse( reader.MessageId, new DmDVUpdateException( errStr )) ).Xml;
            }
            if ( invoiceId == null || invoiceId == "")
            {
                errStr = String.Format( "Invalid input parameter:  {0}.", "Invoice" );
                return (new ErrorResponse( reader.MessageId, new DmDVUpdateException( errStr )) ).Xml;
            }
            // UserID, newfilename and historyfilename default to empty when absent.
            // DataConnectionURL is required and is checked just below.
            String dataFolderPath = XmlStringEscape.UnEscape( reader["DataConnectionURL"] );
            String userId = reader["UserID"] == null ? "" : XmlStringEscape.UnEscape(reader["UserID"]);
            String newFilename = reader["newfilename"] == null ? "" : XmlStringEscape.UnEscape(reader["newfilename"]);
            String historyFilename = reader["historyfilename"] == null ? "" : XmlStringEscape.UnEscape(reader["historyfilename"]);

            if ( dataFolderPath == null || dataFolderPath == "" )
            {
                errStr = String.Format("Invalid input parameter:  {0}.", "DataConnectionURL" );
                return (new ErrorResponse( reader.MessageId, new DmDVUpdateException( errStr )) ).Xml;
            }

            // The password from the event Xml is still in raw un-escaped form.
            String pwd = "";
            // The stored password is transformed only when one was supplied; an empty raw value
            // stays empty.
            if (pwdRaw != "")
            {
                pwd = SDTransformer.Transform(pwdRaw, SDTransformer.Direction.UNDOSALT);
            }

            VerboseTrace.WriteLine(null, "In DMUpdateTarget::UpdateDVTarget, looking up AP Data...");

            // get AP data for message.
            DataSet apData = null;
            try
            {
                // The thread-scoped connection values are set before the AP helper is created and
                // queried.
                SetAccountingConnection(dataFolderPath, userId, pwd);

                APEntityHelper apEntityHelper = new APEntityHelper(vendorId, invoiceId,
                                                                   newFilename, historyFilename, true);
                apData = apEntityHelper.GetAPInvoiceForVendorAndInvoice();
            }
            catch ( Exception exp )
            {
                // A lookup failure is logged and swallowed; apData becomes null, so the not-found
                // error below is what the caller receives.
                String errMsg = String.Format( "Exception while retrieving AP data: {0}", exp.Message );
                VerboseTrace.WriteLine(null, errMsg);
                DmBaseException.LogError(errMsg);
                apData = null;
            }

            // A null data set or one with no invoice rows gives an error naming the vendor and
            // invoice that were looked up.
            if (apData == null ||
                        apData.Tables[InvoiceTable.Name].Rows.Count <= 0 )
            {
                VerboseTrace.WriteLine(null, "In DMUpdateTarget::UpdateDVTarget, no AP data found.");
                String errMsg = String.Format( "DMUpdate target, Update method could not get AP data for vendorId = {0} and invoiceId = {1}.", vendorId, invoiceId );
                return (new ErrorResponse( reader.MessageId, new DmDVUpdateException( errMsg )) ).Xml;
            }

            return SendUpdateMessageToDV( apData, vendorId, invoiceId, reader );
        }

        /// <summary>
        /// Builds a DVAUpdate descriptor with MethodName "Update". The data set schema goes in the
        /// descriptor and its data XML goes as the message argument. Returns the reply string from
        /// SendMessage.
        /// </summary>
        private String SendUpdateMessageToDV( DataSet apData, String vendorId, String invoiceId, MessageTypeDescriptorReader reader )
        {
            IMessageBoard msgBoard = ClientLocator.CreateClientMessageBoard();
            MessageTypeDescriptor msgDesc = new MessageTypeDescriptor( "DVAUpdate" );
            
            // get old vendor and old invoice to point to existing DocuVault documents
            String oldVendor = (reader["OldVendor"] == null) ? "" : reader["OldVendor"];
            // Old vendor and invoice default to empty and are passed so the receiver can find
            // documents indexed under previous values.
            String oldInvoice = (reader["OldInvoice"] == null) ? "" : reader["OldInvoice"];

            msgDesc["MethodName"] = "Update";
            msgDesc["Vendor"] = XmlStringEscape.Escape( vendorId );
            msgDesc["Invoice"] = XmlStringEscape.Escape( invoiceId );
            // The schema is escaped because it is embedded as a field value inside the descriptor
            // XML.
            msgDesc["InvoiceDataSetSchema"] = XmlStringEscape.Escape( apData.GetXmlSchema() );
            msgDesc["OldVendor"] = XmlStringEscape.Escape( oldVendor );
            msgDesc["OldInvoice"] = XmlStringEscape.Escape( oldInvoice );

            VerboseTrace.WriteLine(null, "In DMUpdateTarget::SendUpdateMessageToDV, message = {0}.", msgDesc.Xml);
            return msgBoard.SendMessage( msgDesc.Xml, apData.GetXml() );
        }

        /// <summary>
        /// Stores the database type, provider and data folder path as thread-instance working-set
        /// values, and registers accounting credentials for the current connection.
        /// </summary>
        private void SetAccountingConnection(string dataFolderPath, string userId, string pwd)
        {
            WorkingSet ws = new WorkingSet();
            ws.SetValue("DbType", "CREPervasive", WorkingSetScope.ThreadInstance);
            ws.SetValue("DbProvider", "Accounting Data", WorkingSetScope.ThreadInstance);
            ws.SetValue("DSN", dataFolderPath, WorkingSetScope.ThreadInstance);

            CurrentConnectionInfo.SetAccountingInfo(new AccountingConnectionInfo(dataFolderPath, userId, pwd));
        }


        /// <summary>
        /// Only the changed and deleted message ids qualify for queuing when services are
        /// unavailable.
        /// </summary>
        private bool InvoiceModified( String msgId )
        {
            return ( msgId == "PayableInvoiceChanged" || msgId == "PayableInvoiceDeleted" );
        }
    }    
}
