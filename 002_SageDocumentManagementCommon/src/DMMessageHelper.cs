/*
 * Builds Sage.Messaging message type descriptors and sends them to the service host message board,
 * and rewrites descriptors that are already serialized so they can be queued. The public constants
 * are the message names and attribute keys these messages use. SendQueuedMessages and
 * VerifyDataFolder each create a descriptor, set attributes by key and hand its Xml to a channel
 * from ClientLocator. GetQueuedMTDWithQReason works on XML text instead, adding a queue reason and
 * a Base64 form of its first argument made by GetBase64FromString, which GetUnicodeFromBase64
 * reverses.
 */
using System;
using System.Xml;
using System.Text;

using Sage.Messaging;
using Sage.Diagnostics;
using Sage.Xml;

namespace Sage.DocumentManagement.Common
{
	public class DMMessageHelper
	{
		public const string _AP_MTD_PayableInvoiceChanged			= "PayableInvoiceChanged";
		public const string _AP_MTD_PayableInvoiceCreated			= "PayableInvoiceCreated";
		public const string _AP_MTD_PayableInvoiceDeleted			= "PayableInvoiceDeleted";
		public const string _AP_MTD_PayableInvoiceCanceled			= "PayableInvoiceCanceled";
		public const string _AP_MovedToHistory_EventType			= "MovedToHistory";
        public const string ApEventTypeManualDelete                 = "ManualDelete";

		public const string _AP_MTD_DataFolderID					= "DataFolderID";
		public const string _AP_MTD_MutexId							= "MutexID";

		public const string _DM_MTD_SendQueuedMessages				= "SendQueuedMessages";
		public const string _DM_MTD_VerifyDataFolder				= "VerifyDataFolder";

		public const string _DM_DataConnectionURL					= "DataConnectionURL";
		public const string _DM_OriginatorMachineName				= "OriginatorMachineName";
		public const string _DM_USER_ID								= "UserID";
		public const string _DM_PWD									= "OptionID";
		public const string _DM_InvoiceDataSchema					= "InvoiceDataSetSchema";
		public const string _DM_InvoiceDataSet						= "InvoiceDataSet";
		public const string _DM_OldVendor							= "OldVendor";
		public const string _DM_OldInvoice							= "OldInvoice";

		public const string _DM_MessageQ_Reason						= "QueuedReason";
		public const string _DM_MessageQ_Reason_ServicesNA			= "ServicesNA";

		public const string _DM_NewFileName							= "newfilename";
		public const string _DM_HistoryFileName						= "historyfilename";

		public const string _DM_MTD_AP_MSG_PROC_COMPLETE			= "APMessageProcessingComplete";
		public const string _DM_MTD_AP_COMPLETED_STATUS				= "Status";
		public const string _DM_MTD_AP_MUTEX_ID						= "MutexID";
		public const string _DM_MTD_AP_UPDATE_RESPONSE				= "UpdateResponse";

		public const string _DM_MTD_VALUE_AP_COMPLETED_SUCCESS		= "Success";
		public const string _DM_MTD_VALUE_AP_COMPLETED_CANCELED		= "Canceled";
		public const string _DM_MTD_VALUE_AP_COMPLETED_ERROR		= "Error";
		public const string _DM_MTD_AP_MSG							= "APMsg";
		public const string _DM_PWD_B64								= "OptionIDBase64";

		/// <summary>
		/// Posts without waiting for responses; when no message board can be created, the request
		/// is silently dropped.
		/// </summary>
		public static void SendQueuedMessages()
		{
			MessageTypeDescriptor mtd = new MessageTypeDescriptor( _DM_MTD_SendQueuedMessages );
            IMessageChannel messageChannel = ClientLocator.CreateServiceHostMessageBoard();
            if (messageChannel != null)
            {
                messageChannel.PostMessage(mtd.Xml, null, null);
            }
		}

		/// <summary>
		/// Unlike SendQueuedMessages, this sends and waits, then turns any error response into an
		/// exception, so a failed verification reaches the caller.
		/// </summary>
		public static void VerifyDataFolder( string dataFolder )
		{
			ArgumentValidator.ValidateNonEmptyString( dataFolder, "dataFolder", "DMMessageHelper::VerifyDataFolder" );

			MessageTypeDescriptor mtd = new MessageTypeDescriptor( _DM_MTD_VerifyDataFolder );

			// The mapped folder is converted to a UNC path before sending; the result is
			// XML-escaped only when it is non-null and non-empty, and is otherwise stored as it
			// came back.
			string dataFolderOutput = Sage.Configuration.PathUtils.UNCPathFromMappedFolder( dataFolder );
			if ( dataFolderOutput != null && dataFolderOutput != "" )
				dataFolderOutput = XmlStringEscape.Escape( dataFolderOutput );

			mtd[ _DM_DataConnectionURL ] = dataFolderOutput;
			string machineNameOutput = System.Environment.MachineName == null ? "" : XmlStringEscape.Escape( System.Environment.MachineName );
			mtd[ _DM_OriginatorMachineName ] = machineNameOutput;

			IMessageChannel serviceHostMessageBoard = ClientLocator.CreateServiceHostMessageBoard();
			MessageResponseCollection responses = new MessageResponseCollection( serviceHostMessageBoard.SendMessage( mtd.Xml, null ) );
			responses.ThrowExceptionIfErrorExists();
		}

		/// <summary>
		/// xmlMsg must be a well-formed serialized descriptor, and parse failures become
		/// DmBaseException. The pwd argument is not checked here and goes straight to
		/// GetBase64FromString.
		/// </summary>
		public static string GetQueuedMTDWithQReason( string pwd, string xmlMsg, string qReason )
		{
			ArgumentValidator.ValidateNonEmptyString( xmlMsg, "xmlMsg", "DMMessageHelper::VerifyDataFolder" );
			ArgumentValidator.ValidateNonEmptyString( qReason, "qReason", "DMMessageHelper::VerifyDataFolder" );

			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.LoadXml( xmlMsg );
			}
			catch ( XmlException ex )
			{
				string msg = string.Format( "Could not load XML in DMMessageHelper::GetQueuedMTDWithQReason:  {0}.", ex.Message );
				throw new DmBaseException( msg );
			}

			XmlDocumentBuilder builder = new XmlDocumentBuilder( xmlDoc );

			// get the root node of the document
			XmlNode rootNode = xmlDoc.SelectSingleNode( "//MessageTypeDescriptor" );
			// The XPath "//" matches a MessageTypeDescriptor element at any depth and takes the
			// first; without one there is nothing to tag, so it throws.
			if (  rootNode == null )
				throw new DmBaseException( "Could not find root element in DMMessageHelper::GetQueuedMTDWithQReason." );

			builder.AddAttribute( rootNode, _DM_MessageQ_Reason, qReason );
			builder.AddAttribute( rootNode, _DM_PWD_B64, GetBase64FromString( pwd ) );

			return xmlDoc.OuterXml;
		}

		/// <summary>
		/// Encodes as UTF-16 little-endian, two bytes per char, then as Base64; for example "AB"
		/// becomes bytes 41 00 42 00 and then "QQBCAA==". An empty string gives an empty result.
		/// </summary>
		public static string GetBase64FromString( string inputUnicode )
		{
			// Return Base-64 string of the input Unicode string.

			// Dimension the output array where the # of bytes is twice the input length
			byte[] outBytes = new byte[inputUnicode.Length * 2];
			// Fill in the output array
			Encoding.Unicode.GetBytes(inputUnicode.ToCharArray(), 0, inputUnicode.Length, outBytes, 0);
			// Now, return the Base-64 output
			return Convert.ToBase64String(outBytes);
		}

		/// <summary>
		/// The bytes are decoded as UTF-16 little-endian, so only text from GetBase64FromString
		/// round-trips; invalid Base64 makes Convert throw FormatException.
		/// </summary>
		public static string GetUnicodeFromBase64( string inputBase64 )
		{
			// Return Unicode string of the input Base64 string.
			byte[] outputBytes = Convert.FromBase64String(inputBase64);
			return Encoding.Unicode.GetString(outputBytes);
		}
	}
}
