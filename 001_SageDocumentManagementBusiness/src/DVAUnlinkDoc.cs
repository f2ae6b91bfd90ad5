using System;
using System.Collections;

using Sage.Configuration;

using Sage.Messaging;

using Sage.Diagnostics;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;

namespace Sage.DocumentManagement.Business
{
    //This class does the DVAUnlink work. The unlinking is done to prevent the StampAP component in V3 (lds and invwebserv) to
    //to look up the DocLinked tab for an accrual and then call AddAttachment with parameters that require mapping to DocuVault 9's 
    //addattachment method. So the DVAUnlink deals with mapping the v4 DocLinked parameters to DocuVault 9 parameters.
    internal class DVAUnlinkDoc : IDVAUpdate
    {
        public String DoUpdate( Sage.Security.ImpersonateUser user, CypressDVAAdapterDocuments adapter, MessageTypeDescriptorReader reader, 
                                object msgArg, ConfigurationMediatorLight configMed )
        {
            String vendor = reader["Vendor"] != null ? reader["Vendor"] : "";
            String invoice = reader["Invoice"] != null ? reader["Invoice"] : "";
            String userOperator = reader["Operator"] != null ? reader["Operator"] : "";
            String userUserId = reader["UserID"] != null ? reader["UserID"] : "";
            String methodName = reader["MethodName"] != null ? reader["MethodName"] : "";

            String userNotes = String.Empty;
            if (methodName == "MoveToHistory")
            {
                userNotes = "History";
            }
            else
            {
                userNotes = "Unlinked";
            }
            String errStr;
            if ( vendor == null || vendor == "")
            {
                errStr = String.Format( "Invalid input parameter:  {0}.", "Vendor" );
                return (new ErrorResponse( reader.MessageId, new DmDVUpdateException( errStr )) ).Xml;
            }
            if ( invoice == null || invoice == "")
            {
                errStr = String.Format( "Invalid input parameter:  {0}.", "Invoice" );
                return (new ErrorResponse( reader.MessageId, new DmDVUpdateException( errStr )) ).Xml;
            }

            try
            {
                // get the old vendor value if it is specified
                String vendorParam = GetVendorOrInvoiceIdToLookup( reader, "OldVendor", vendor );
                String invoiceParam = GetVendorOrInvoiceIdToLookup( reader, "OldInvoice", invoice );

                // build query that returns collection of linked doc ids in ArrayList
                String query = DmXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDataFolder( vendorParam, invoiceParam );

                // query linked docs
                DMQueryResults queryResults = adapter.DoQuery( query, CypressDocType.Document, configMed.IndexList );
                if ( queryResults == null || queryResults.Count < 1)
                {
                    String msg = String.Format( "DVAUpdate target, {0} method could not find linked document(s) in the DocuVault for vendorId = {1}, invoiceId = {2}.", methodName, vendor, invoice );
                    return (new ErrorResponse(reader.MessageId, new DmDVUpdateException(msg))).Xml;
                }

                // unlink each doc
                foreach ( CypressDocId cypDocId in queryResults )
                {
                    // perform unlink
                    UnlinkDocument( user, adapter, cypDocId, vendor, invoice, userNotes, configMed );

                    // write event message to the event log.
                    try
                    {
                        user.EndImpersonation();
                        DMIndexes indexes = adapter.GetIndexes(cypDocId);
                        DMLogHelper.LogEvent( methodName, userOperator, userUserId, indexes, configMed );
                    }
                    finally
                    {
                        user.BeginImpersonation();
                    }
                }
            }
            catch (DmDVUpdateException e)
            {
                return (new ErrorResponse(reader.MessageId, e)).Xml;
            }
            

            return (new SuccessResponse()).Xml;
        }

        private String GetVendorOrInvoiceIdToLookup( MessageTypeDescriptorReader reader, String oldFieldId, String newFieldIdVal )
        {
            if ( reader[oldFieldId] != null && reader[oldFieldId] != "")
            {
                return reader[oldFieldId];
            }
            return newFieldIdVal;
        }

        private void UnlinkDocument(Sage.Security.ImpersonateUser user,
                                            CypressDVAAdapterDocuments adapter, CypressDocId cypDocId, String newVendorId, String newInvoiceId, String docTypeDescription, ConfigurationMediatorLight configMed )
        {
            // getting the document's indexes will prompt for the password
            DMIndexes indexes = adapter.GetIndexes( cypDocId );

            DocumentType oldDocType = DMDocumentHelper.GetDocTypeFromIndexes(indexes, configMed);

            DocumentType newDocType = configMed.DocumentTypeList.FindFromDescription(docTypeDescription);

            if (oldDocType == null || newDocType == null)
            {
                String msg = String.Format("In DVUpdateTarget, DVAUnlinkDoc - could not retrieve document type.");
                throw new DmBaseException(msg);
            }

            DMIndexes newIndexes = DMDocumentHelper.GetIndexesAfterUnlink(true, oldDocType, newDocType, indexes);

            newIndexes["TS_AP_Vendor"] = newVendorId;
            newIndexes["TS_DM_InvoiceNumber"] = newInvoiceId;

            // must clear first or unwanted indexes will remain
            adapter.ClearAllIndexes( cypDocId, indexes );    // clear old indexes

            adapter.SetIndexes(cypDocId, newIndexes);        // set new indexes
        }
    }
}
