/*
 * Names and values for DVA messages: two message type descriptor names, argument names used as
 * keys, the values of the MethodName and document type arguments, log message names, and the
 * element and attribute names of the message queue XML.
 */
namespace Sage.DocumentManagement.Common
{
	/// <summary>
	/// Holds only constants; its public constructor creates an instance with no state.
	/// </summary>
	public class DVAMessageConstants
	{
		public DVAMessageConstants()
		{
		}

		// The Message type descriptors	
		public const string DVAUpdateMTD =								"DVAUpdate";
		public const string DVALogMessageMTD =							"DVALogMessage";

		// The message argument names.
		public const string DVAUpdateMTD_MethodName =					"MethodName";
		/// <summary>
		/// These four MethodName values sit together here; a fifth, GetInvoicesAssociatedWithDM, is
		/// declared at the end of the class.
		/// </summary>
		public const string DVAUpdateMTD_MethodName_DoQuery =			"DoQuery";
		public const string DVAUpdateMTD_MethodName_Unlink =			"Unlink";
		public const string DVAUpdateMTD_MethodName_MoveToHistory =		"MoveToHistory";
		public const string DVAUpdateMTD_MethodName_Update =			"Update";
		public const string DVAUpdateMTD_QueryResults =					"QueryResultsXml";
		public const string DVAUpdateMTD_Indexes =						"IndexesXml";
		/// <summary>
		/// DVAUpdateMTD_GetIndexes_DocID and DVAUpdateMTD_DocId share the value "DocID", so either
		/// one names the same message argument.
		/// </summary>
		public const string DVAUpdateMTD_GetIndexes_DocID =				"DocID";
		public const string DVAUpdateMTD_DocType =						"DocType";
		public const string DVAUpdateMTD_Cypress_Doc_Type_Doc =			"document";
		public const string DVAUpdateMTD_Cypress_Doc_Type_Batch =		"batch";
		public const string DVAUpdateMTD_Cypress_Doc_Type_Both =		"both";
		public const string DVAUpdateMTD_Vendor =						"Vendor";
		public const string DVAUpdateMTD_Invoice =						"Invoice";
		public const string DVAUpdateMTD_DVName =						"DocuVault";
		public const string DVAUpdateMTD_DVServer =						"DVServer";
		public const string DVAUpdateMTD_DocId =						"DocID";
		public const string DVAUpdateMTD_Operator =						"Operator";
		public const string DVAUpdateMTD_EventType =					"EventType";
        public const string DVAUpdateMTD_UserID =					    "UserID";

		// the Message Names
		public const string DVADocDisassociated_Log_Msg =				"DocDisassociated";
		public const string DVADocDeleted_Log_Msg =						"DocDeleted";

		// Message Q XML
		public const string msgQRootName =				"MsgQItems";
		public const string msgQItemElement =			"MsgQItem";
		public const string msgQItemNameAttr =			"MsgQItemName";
		
		public const string DVAUpdateMTD_GetInvoicesAccocWithDMResults = "InvoicesAssocWithDMResults";
		public const string DVAUpdateMTD_MethodName_GetInvoicesAssociatedWithDM = "GetInvoicesAssociatedWithDM";
	}
}
