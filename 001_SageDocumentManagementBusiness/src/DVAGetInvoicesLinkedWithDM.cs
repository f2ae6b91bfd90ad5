/*
 * Reports which queued message items still have linked documents. The message argument holds XML
 * whose first MsgQItems element contains MsgQItem children. For each item, it queries documents
 * linked to its vendor and invoice, preferring the old values when present. For each item with at
 * least one hit, it adds an ItemAssociatedWithAP return parameter carrying the item's name. A null
 * or empty argument returns an error response.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using Sage.Messaging;

using Sage.Diagnostics;

using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;

namespace Sage.DocumentManagement.Business
{
    internal class DVAGetInvoicesLinkedWithDM : IDVAUpdate
    {
        public String DoUpdate( Sage.Security.ImpersonateUser user, CypressDVAAdapterDocuments adapter, MessageTypeDescriptorReader reader, 
                                object msgArg, ConfigurationMediatorLight configMed )
        {
            // The argument is read through ToString, so any non-null object is treated as the XML
            // text.
            String msgQItems = msgArg == null ? "" : msgArg.ToString();
            if (msgQItems == "")
            {
                return (new ErrorResponse(reader.MessageId, new DmDVUpdateException("Invalid input parameter."))).Xml;
            }
            
            SuccessResponse response = new SuccessResponse( "InvoicesAssocWithDMResults" );
            
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // DTD processing is prohibited and no resolver is set, so the parsed text cannot pull
            // in external entities.
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;
            XPathDocument xpathDoc = new XPathDocument(XmlReader.Create(new StringReader(msgQItems), readerSettings));

            XPathNavigator xpathDocNav = xpathDoc.CreateNavigator();

            // Only the first MsgQItems element found anywhere in the document is processed; any
            // others are ignored.
            XPathNodeIterator msgQItemsIter = xpathDocNav.Select( String.Format( "//{0}", "MsgQItems" ) );

            if ( msgQItemsIter != null && msgQItemsIter.MoveNext() )
            {
                // Children are matched by the name MsgQItem with an empty namespace, so namespaced
                // items are skipped.
                XPathNodeIterator msgQItemIter = msgQItemsIter.Current.SelectChildren( "MsgQItem", "" );
                if ( msgQItemIter != null )
                {
                    while ( msgQItemIter.MoveNext() )
                    {
                        // pull the old or new vendor, based on what is available in a MsgQItem
                        String vendor = msgQItemIter.Current.GetAttribute( "Vendor", "" );
                        String invoice = msgQItemIter.Current.GetAttribute( "Invoice", "" ); 
                        String oldVendor = msgQItemIter.Current.GetAttribute( "OldVendor", "" );
                        String oldInvoice = msgQItemIter.Current.GetAttribute( "OldInvoice", "" );  
                        String dataFolderId = msgQItemIter.Current.GetAttribute( "DataFolderID", "" ); 

                        // Old values override new ones separately for vendor and invoice. For
                        // example, OldVendor "V2" with an empty OldInvoice queries vendor V2 with
                        // the new invoice.
                        bool bUseOldVendorInTQuery = oldVendor != "";
                        bool bUseOldInvoiceInTQuery = oldInvoice != "";

                        String vendorIdToUse = bUseOldVendorInTQuery ? oldVendor : vendor;
                        String invoiceIdToUse = bUseOldInvoiceInTQuery ? oldInvoice : invoice;

                        // build query to lookup linked docs for vendor and invoice (include data folder path for logging purposes)
                        String query = DmXmlQueryExprHelper.DocLinkedToVendorAndInvoice(vendorIdToUse, invoiceIdToUse, dataFolderId);

                        // query linked docs
                        DMQueryResults queryResults = adapter.DoQuery( query, CypressDocType.Document, configMed.IndexList );

                        // Items with no linked documents add nothing, so the result lists only
                        // matching items.
                        if ( queryResults.Count > 0 )
                        {
                            // A missing MsgQItemName attribute gives an empty string as the
                            // parameter value.
                            String msgQItemName = msgQItemIter.Current.GetAttribute("MsgQItemName", "");
                            ReturnParam rparam = new ReturnParam("ItemAssociatedWithAP", msgQItemName, "xsd:string");
                            response.ReturnParams.Add(rparam);
                        }
                    }
                }
            }

            // With no matches, the success response has no return parameters.
            return response.Xml;
        }
    }
}
