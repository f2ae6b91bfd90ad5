using System;
using System.Xml;
using Sage.Diagnostics;
using Sage.Messaging;

namespace Sage.DocumentManagement.Common
{
	public class DVAMessageHelper
	{
		/// <summary>	
		/// This method is used by DMManager 
		/// when a user attempts to unlink or delete a CP_PayableDocument
		/// to see if another linked CP_PayableDocument exists with the same
		/// VendorId and PayableInvoiceId as the CP_PayableDocument that 
		/// is being operated on. If so, we can leave the payment
		/// information alone.
		/// </summary>
		public static bool DoesLinkedDocExistForVendorAndInvoice(string docID, 
			string vendorId, string invoiceId)
		{
			//validate the strings are not empty or null 
			ArgumentValidator.ValidateNonEmptyString(docID, 
				"docID", "DVAMessageHelper::DoesLinkedDocExistForVendorAndInvoice");
			ArgumentValidator.ValidateNonEmptyString(vendorId, 
				"vendorId", "DVAMessageHelper::DoesLinkedDocExistForVendorAndInvoice");
			ArgumentValidator.ValidateNonEmptyString(invoiceId, 
				"invoiceId", "DVAMessageHelper::DoesLinkedDocExistForVendorAndInvoice");
			
			//Send a DVAQuery message to AP.  
			//Determine if any linked documents contain the same vendor & invoice.   
			IMessageBoard msgBoard = ClientLocator.CreateClientMessageBoard();
			MessageTypeDescriptor msgDesc = 
				new MessageTypeDescriptor("DVAUpdate");
			msgDesc["MethodName"] = "DoQuery";
			string qryExpr = DmXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDocId(
				vendorId, invoiceId, docID);
			MessageResponseCollection responses = 
				new MessageResponseCollection(msgBoard.SendMessage(msgDesc.Xml, qryExpr));

			//throw an exception if we get one
			responses.ThrowExceptionIfErrorExists();

			//Disassemble the response & return it.
			ISuccessResponse successResponse = 
				responses.Successes.Find("QueryResultsXml");
			if((successResponse == null) || 
				(successResponse.ReturnParams == null) ||
				(successResponse.ReturnParams.Count <= 0))
			{
				throw new DmBaseException("In DVAMessageHelper::"+
					"DoesLinkedDocExistForVendorAndInvoice, "+
					"DVAQuery message target did not return any results.");
			}

			string queryResultXml = "";
			if(successResponse.ReturnParams.Item(0).Value != null)
				queryResultXml = successResponse.ReturnParams.Item(0).Value;
			//un-encode it, because we encode it before serializing	
			string unEncryptedResultXml = 
				XmlStringEscape.UnEscape(queryResultXml);
			DMQueryResults qryResults = new DMQueryResults(unEncryptedResultXml);	
			return qryResults.Count > 0;	
		}

		public static string UnlinkDocumentForVendorAndInvoice(string vendorId, 
			string invoiceId, string oldVendorId, string oldInvoiceId, 
			string operatorId, string tsUserName, string methodName)
		{
			ArgumentValidator.ValidateNonEmptyString(vendorId, "vendorId", 
				"DVAMessageHelper::UnlinkDocumentForVendorAndInvoice");
			ArgumentValidator.ValidateNonEmptyString(invoiceId, "invoiceId", 
				"DVAMessageHelper::UnlinkDocumentForVendorAndInvoice");
			ArgumentValidator.ValidateNonEmptyString(operatorId, "operatorId", 
				"DVAMessageHelper::UnlinkDocumentForVendorAndInvoice");
			ArgumentValidator.ValidateNonEmptyString(methodName, "methodName", 
				"DVAMessageHelper::UnlinkDocumentForVendorAndInvoice");
			
			//Send a DVAUpdate message to AP.  
			//Update batch counters for any documents of this type
			//that match the passed vendor info.  
			IMessageBoard msgBoard = ClientLocator.CreateClientMessageBoard();
			MessageTypeDescriptor msgDesc = 
				new MessageTypeDescriptor("DVAUpdate");
			msgDesc["MethodName"] = methodName;
			msgDesc["Vendor"] = 
				XmlStringEscape.Escape(vendorId);
			msgDesc["Invoice"] = 
				XmlStringEscape.Escape(invoiceId);
			msgDesc["OldVendor"] = 
				XmlStringEscape.Escape(oldVendorId == null ? "" : oldVendorId);
			msgDesc["OldInvoice"] = 
				XmlStringEscape.Escape(oldInvoiceId == null ? "" : oldInvoiceId);
			msgDesc["Operator"] = 
				XmlStringEscape.Escape(operatorId);
			msgDesc["UserID"] = 
				XmlStringEscape.Escape(tsUserName == null ? "" : tsUserName);
			string responseXml = msgBoard.SendMessage(msgDesc.Xml, null);
			
			//throw an exception if we get one
			MessageResponseCollection responses = 
				new MessageResponseCollection(responseXml);
			responses.ThrowExceptionIfErrorExists();

			return responseXml;
		}

		public static DMQueryResults DoQuery(string qryExpr, 
			CypressDocType cypDocType)
		{
			ArgumentValidator.ValidateNonEmptyString(qryExpr, 
				"qryExpr", "DVAMessageHelper::DoesLinkedDocExistForVendorAndInvoice");
			ArgumentValidator.ValidateNonNullReference(cypDocType, 
				"cypDocType", "DVAMessageHelper::DoesLinkedDocExistForVendorAndInvoice");
			
			//Send a DVAQuery message to AP.  
			IMessageBoard msgBoard = ClientLocator.CreateClientMessageBoard();
			MessageTypeDescriptor msgDesc = 
				new MessageTypeDescriptor("DVAUpdate");
			msgDesc["MethodName"] = "DoQuery";
			msgDesc["DocType"] = CypressDocId.TypeAsString(cypDocType);
			MessageResponseCollection responses = 
				new MessageResponseCollection(msgBoard.SendMessage(msgDesc.Xml, qryExpr));

			//throw an exception if we get one
			responses.ThrowExceptionIfErrorExists();

			ISuccessResponse successResponse = 
				responses.Successes.Find("QueryResultsXml");
			if((successResponse == null) || 
				(successResponse.ReturnParams == null) ||
				(successResponse.ReturnParams.Count <= 0))
			{
				throw new DmBaseException("In DVAMessageHelper::DoQuery, "+
					"DVAQuery message target did not return any results.");
			}
			
			string queryResultXml = successResponse.ReturnParams.Item(0).Value;
			//un-encode it, because we encode it before serializing	
			string unEncryptedResultXml = XmlStringEscape.UnEscape(queryResultXml);
			return (new DMQueryResults(unEncryptedResultXml));	
		}

		public static void LogMessageToDV(string eventType, string operatorId, string tsUserName, DMIndexes idxs)
		{
			ArgumentValidator.ValidateNonEmptyString(eventType, 
				"eventType", "DVAMessageHelper::DoesLinkedDocExistForVendorAndInvoice");
			ArgumentValidator.ValidateNonEmptyString(operatorId, 
				"operatorId", "DVAMessageHelper::DoesLinkedDocExistForVendorAndInvoice");
			ArgumentValidator.ValidateNonNullReference(idxs, 
				"idxs", "DVAMessageHelper::DoesLinkedDocExistForVendorAndInvoice");
			
			//Send a DVALogMessage message to AP.  				
			IMessageBoard msgBoard = ClientLocator.CreateClientMessageBoard();	
			MessageTypeDescriptor msgDesc = 
				new MessageTypeDescriptor("DVALogMessage");
			msgDesc["EventType"] =  eventType;
			msgDesc["Operator"] = operatorId;
			msgDesc["UserID"] = tsUserName;
			msgDesc["IndexesXml"] = 
				XmlStringEscape.Escape(idxs.ToXml());

			msgBoard.PostMessage(msgDesc.Xml, null, null);
		}

		public static string GetInvoicesAssociatedWithDM(string xmlListOfInvoices)
		{
			ArgumentValidator.ValidateNonEmptyString(xmlListOfInvoices, 
				"xmlListOfInvoices", "DVAMessageHelper::GetInvoicesAssociatedWithDM");
			
			//Send a DVAUpdate message to AP.  				
			IMessageBoard msgBoard = ClientLocator.CreateClientMessageBoard();
			MessageTypeDescriptor msgDesc = 
				new MessageTypeDescriptor("DVAUpdate");
			msgDesc["MethodName"] = "GetInvoicesAssociatedWithDM";
			return msgBoard.SendMessage(msgDesc.Xml, xmlListOfInvoices);
		}

		/// <summary>	
		/// This method is used by DMManager 
		/// to see if another linked CP_PayableDocument exists with the same
		/// VendorId and PayableInvoiceId as the CP_PayableDocument that 
		/// is being dealt with, within the given data folder.
		/// The old vendor and invoice are used in place of the current ones
		/// when they are given.
		/// </summary>
		public static bool DoesLinkedDocExistForVendorAndInvoiceAndDataFolder(string vendorId, string vendorIdOld, 
			string invoiceId, string invoiceIdOld, string dataFolderId)
		{
			//validate the strings are not empty or null 
			ArgumentValidator.ValidateNonEmptyString(vendorId, 
				"vendorId", "DVAMessageHelper::DoesLinkedDocExistForVendorAndInvoiceAndDataFolder");
			ArgumentValidator.ValidateNonEmptyString(invoiceId, 
				"invoiceId", "DVAMessageHelper::DoesLinkedDocExistForVendorAndInvoiceAndDataFolder");
			ArgumentValidator.ValidateNonEmptyString(dataFolderId, 
				"dataFolderId", "DVAMessageHelper::DoesLinkedDocExistForVendorAndInvoiceAndDataFolder");
			
			//Send a DVAQuery message to AP.  
			//Determine if any linked documents contain the same vendor & invoice.   
			IMessageBoard msgBoard = ClientLocator.CreateClientMessageBoard();
			MessageTypeDescriptor msgDesc = 
				new MessageTypeDescriptor("DVAUpdate");

			bool oldVendorExists = ( vendorIdOld != null && vendorIdOld != "");
			bool oldInvoiceExists = ( invoiceIdOld != null && invoiceIdOld != "");

			string vendor =  oldVendorExists ? vendorIdOld : vendorId;
			string invoice = oldInvoiceExists ? invoiceIdOld : invoiceId;

			msgDesc["MethodName"] = "DoQuery";

			string qryExpr = DmXmlQueryExprHelper.DocLinkedToVendorAndInvoice(
				vendor, invoice, dataFolderId);

			MessageResponseCollection responses = 
				new MessageResponseCollection(msgBoard.SendMessage(msgDesc.Xml, qryExpr));

			// throw an exception if we get one
			responses.ThrowExceptionIfErrorExists();

			//Disassemble the response & return it.
			ISuccessResponse successResponse = 
				responses.Successes.Find("QueryResultsXml");
			if((successResponse == null) || 
				(successResponse.ReturnParams == null) ||
				(successResponse.ReturnParams.Count <= 0))
			{
				throw new DmBaseException("In DVAMessageHelper::"+
					"DoesLinkedDocExistForVendorAndInvoiceAndDataFolder, "+
					"DVAQuery message target did not return any results.");
			}

			string queryResultXml = "";
			if(successResponse.ReturnParams.Item(0).Value != null)
				queryResultXml = successResponse.ReturnParams.Item(0).Value;
			//un-encode it, because we encode it before serializing	
			string unEncryptedResultXml = 
				XmlStringEscape.UnEscape(queryResultXml);

			DMQueryResults qryResults = new DMQueryResults(unEncryptedResultXml);	

			return qryResults.Count > 0;	
		}
	}
}
