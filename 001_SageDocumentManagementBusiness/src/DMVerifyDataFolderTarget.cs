/*
 * Checks whether the data folder in DataConnectionURL lives on the machine running this target.
 * The server name taken from the path must equal this machine's name, compared case-insensitively.
 * If the originator is a different machine, the path helper's check must also return false for the
 * result to be success. Any other outcome builds an error response naming the data folder machine,
 * this machine and the folder. Exceptions become an error response too.
 */
using System;
using System.Xml;
using System.Xml.XPath;


using Sage.Messaging;

using Sage.Diagnostics;
using Sage.Configuration;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;

namespace Sage.DocumentManagement.Business
{
    /// <summary>
    /// Implementation of DMVerifyDataFolder message method.
    /// <para>Receives messages from the DMVerifyDataFolder message target.</para>
    /// </summary>
    public class DMVerifyDataFolderTarget : IMessageTargetWithReturn
    {
        public String ReceiveMessage(String xmlTypeDescriptor, Object argument)
        {
            VerboseTrace.WriteLine(null, "In DMVerifyDataFolderTarget::ReceiveMessage, message = {0}.", xmlTypeDescriptor);
            String response = "";
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);

            String dataConnectionUrl = reader["DataConnectionURL"] != null ? XmlStringEscape.UnEscape(reader["DataConnectionURL"]) : "";
            String originatorMachineName = reader["OriginatorMachineName"] != null ? reader["OriginatorMachineName"] : "";

            try
            {
                bool mismatch = false;
                // The server name from the path is compared with this machine's name to decide
                // whether the folder is local.
                String dataFolderMachine = PathUtils.ServerNameFromPath(dataConnectionUrl);
                VerboseTrace.WriteLine(null, "server name of data folder = {0}.", dataFolderMachine);
                
                if (String.Equals(Environment.MachineName, dataFolderMachine, StringComparison.OrdinalIgnoreCase)) // Bravo
                {
                    // This comparison is case-sensitive, unlike the one above. An originator name
                    // of "host" against a machine name of "HOST" counts as a different machine and
                    // goes on to the path check.
                    if (Environment.MachineName != originatorMachineName) // Alpha
                    {
                        // When the helper returns true, the folder is treated as a mismatch, and
                        // the reported data folder machine becomes the originator's name.
                        if (!PathUtils.PathIsToNonSubstAndNonMappedDrive(dataConnectionUrl))
                        {
                            response = (new SuccessResponse()).Xml;
                        }
                        else
                        {
                            mismatch = true;
                            dataFolderMachine = originatorMachineName;
                        }
                    }
                    else // Bravo 
                    {
                        response = (new SuccessResponse()).Xml;
                    }
                }
                else
                {
                    // The data folder is on another server, so the check fails with the server
                    // name taken from the path.
                    mismatch = true;
                }
                
                // A set mismatch flag overrides any response assigned above.
                if ( mismatch )  // i.e.  Is (Bravo != Alpha)  or (Charlie != Bravo)
                {
                    String msg = String.Format("Data folder is not on the same machine as the Accounting Server.\n" 
                                                + "Data folder machine: {0}\n" 
                                                + "Accounting Server: {1}\n"
                                                + "Data Folder: {2}", dataFolderMachine, Environment.MachineName, dataConnectionUrl);
                    response = (new ErrorResponse(reader.MessageId, new DmBaseException(msg))).Xml;
                }
            }
            catch (Exception exp)
            {
                // Failures, such as an unparsable path, come back as an error response instead of
                // propagating.
                response = (new ErrorResponse(exp)).Xml;
            }

            return response;
        }
    }
}
