/*
 * Handles an "Update" request for DocuVault documents tied to an AP invoice. It reads the new and
 * old vendor and invoice ids and an XML invoice DataSet with its schema from the message. It turns
 * the DataSet into index values for the "TS_APInvoice" document type, finds the documents linked
 * to the invoice and merges those values into each one. DoUpdate runs the steps in order, and each
 * helper reports failure by throwing DmDVUpdateException, which DoUpdate turns into an error
 * response XML; other exception types, such as those from GetAPDocType, pass out to the caller.
 */
using System;
using System.Xml;
using System.Data;
using System.Security.Principal;
using Sage.Messaging;
using Sage.Diagnostics;
using Sage.Security;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	internal class DVAUpdateDoc : IDVAUpdate
	{
		/// <summary>
		/// Returns a success response XML only when every step completes. The adapter is expected
		/// to be connected already, as the STA worker does before calling this.
		/// </summary>
		public string DoUpdate(ImpersonateUser user,
							   CypressDVAAdapterDocuments adapter,
							   MessageTypeDescriptorReader reader,
							   object msgArg,
							   ConfigurationMediatorLight configMed)
		{
			// Absent message fields become empty strings; an empty OldVendor or OldInvoice later
			// means that id is not used for the search.
			string vendorIdNew        = (reader["Vendor"] != null)          ? reader["Vendor"] : "";
			string invoiceIdNew       = (reader["Invoice"] != null)         ? reader["Invoice"] : "";
			string vendorIdOld        = (reader["OldVendor"] != null)       ? reader["OldVendor"] : "";
			string invoiceIdOld       = (reader["OldInvoice"] != null)      ? reader["OldInvoice"] : "";
			// The message argument itself carries the invoice DataSet XML; a null argument becomes
			// empty and fails validation.
			string xmlInvoiceDataSet  = (msgArg == null)                    ? "" : msgArg.ToString();
			string xmlInvoiceSchema   = (reader["InvoiceDataSetSchema"] != null) ? reader["InvoiceDataSetSchema"] : "";

			try
			{
				// Runs before any configuration or XML work, so a missing input is reported
				// without touching the DocuVault.
				ValidateRequiredParams(vendorIdNew, invoiceIdNew, xmlInvoiceDataSet, xmlInvoiceSchema);

				DocumentType apDocType     = GetAPDocType(configMed);
				DataSet      apDataSet     = GetAPDataSetFromXml(xmlInvoiceDataSet, xmlInvoiceSchema);
				DMIndexes idxsUpdated      = GetDMIndexesForAPDataSet(apDataSet, apDocType, vendorIdNew, invoiceIdNew);
				// The old ids, when present, decide which documents are found; the new ids are
				// only the fallback for the search.
				DMQueryResults qryResults  = GetDMDocumentsForInvoice(adapter,
																	  configMed.IndexList,
                                                                      vendorIdOld,
                                                                      invoiceIdOld,
                                                                      vendorIdNew,
																	  invoiceIdNew);

                // Every found document receives the same index set, computed once from the
                // DataSet.
                UpdateDV(adapter, apDocType.ActiveIndexes, qryResults,idxsUpdated);
			}
			catch (DmDVUpdateException dmDVUEx) 
			{
				// Only DmDVUpdateException is caught here; the message id ties the error response
				// to the request.
				MessageResponse errResp = new ErrorResponse(reader.MessageId, dmDVUEx);
				return errResp.Xml;
			}

			MessageResponse succResp = new SuccessResponse();
			return succResp.Xml;
		}

		/// <summary>
		/// Wraps EntityHelper so that a null mapping result becomes a DmDVUpdateException naming
		/// the new vendor and invoice ids.
		/// </summary>
		private DMIndexes GetDMIndexesForAPDataSet(DataSet        apData,
												   DocumentType   apDocType,
												   string         vendorIdNew,
												   string         invoiceIdNew)
		{
			DMIndexes idxsUpdated = EntityHelper.GetDMIndexesForTSData(apData, apDocType);

			if (idxsUpdated == null)
			{
				string excMsg = String.Format("DVAUpdate target, Update method could not get AP data for vendorId = {0} and invoiceId = {1}.", vendorIdNew, invoiceIdNew);
				throw new DmDVUpdateException(excMsg);
			}

			return idxsUpdated;
		}

		/// <summary>
		/// Merges documents one at a time in query order; an exception from one document stops the
		/// loop and leaves earlier documents already updated.
		/// </summary>
		private void UpdateDV(CypressDVAAdapterDocuments  adapter,
						      ActiveIndexList              activeIdxs,
							  DMQueryResults               qryResults,
							  DMIndexes                    idxsUpdated)
		{
			//  for each doc in result
			foreach (CypressDocId cypDocId in qryResults)
			{
				MergeIndexes(adapter, cypDocId, activeIdxs, idxsUpdated);
			}
		}



		/// <summary>
		/// Public and static, so it depends only on its arguments and keeps no state of this class.
		/// </summary>
		public static void MergeIndexes(CypressDVAAdapterDocuments  adapter,
		                                CypressDocId                cypDocId,
		                                ActiveIndexList             activeIdxs,
		                                DMIndexes                   idxsUpdated)
		{
			//////////////  merge indexes...

			//get indexes for doc
			DMIndexes    idxsGet = adapter.GetIndexes(cypDocId);
			// A null result skips the document silently, so the request can still report success
			// while this document stays unchanged.
			if (idxsGet != null)
			{
				//  clear indexes set (do not set in SetIndexes because may need some of them in merge)
				adapter.ClearAllIndexes(cypDocId, idxsGet);

                //then clear linked indexes
                DMDocumentHelper.ClearLinkedIndexes(idxsGet,activeIdxs);

				//  merge indexes updated against indexes from doc
				DMIndexes    mergedIdxs = idxsUpdated.Merge(idxsGet);

				//  call setIndexes
				adapter.SetIndexes(cypDocId, mergedIdxs);
			}
		}

		/// <summary>
		/// Picks the ids to search by and throws DmDVUpdateException when the search finds nothing,
		/// so UpdateDV always receives at least one document.
		/// </summary>
		private DMQueryResults GetDMDocumentsForInvoice(CypressDVAAdapterDocuments adapter,
															IndexList idxList,
                                                            string vendorIdOld,
													        string invoiceIdOld,
                                                            string vendorIdNew,
															string invoiceIdNew)
		{
            DMQueryResults   qryResults = null;

            // Determine whether vendor and invoide changed
            bool VendorChanged = (vendorIdOld != null && vendorIdOld != "") ? true : false;
            bool InvoiceChanged = (invoiceIdOld != null && invoiceIdOld != "") ? true : false;

            // Example: OldVendor "V1", Vendor "V2", OldInvoice empty and Invoice "I9" query vendor
            // V1 with invoice I9.
            string VendorIdToQuery = (VendorChanged) ? vendorIdOld : vendorIdNew;
            string InvoiceIdToQuery = (InvoiceChanged) ? invoiceIdOld : invoiceIdNew;

            // Query AP_Invoice OR Data folders
            qryResults = GetDocsForVendorAndInvoice(VendorIdToQuery,
                                                    InvoiceIdToQuery,
                                                    adapter,
                                                    idxList);

			if (qryResults == null || qryResults.Count < 1)
			{
                string excMsg = String.Format("DVAUpdate target, Update method could not find document(s) in the DocuVault for vendorId = {0}, invoiceId = {1}.", VendorIdToQuery, InvoiceIdToQuery);
				throw new DmDVUpdateException(excMsg);
			}

			return qryResults;
		}

		/// <summary>
		/// Checks all four inputs and throws once. When several are empty, the message names only
		/// the last one checked, in the order Vendor, Invoice, InvoiceDataSet,
		/// InvoiceDataSetSchema.
		/// </summary>
		private void ValidateRequiredParams(string vendorIdNew,
											string invoiceIdNew,
											string xmlInoviceDataSet,
											string xmlInvoiceDataSetSchema)
		{
			string      excMsg = "";

			if (vendorIdNew == null || vendorIdNew == "")
			{
				excMsg = String.Format("Invalid input parameter:  {0}.", "Vendor");
			}

			if (invoiceIdNew == null || invoiceIdNew == "")
			{
				excMsg = String.Format("Invalid input parameter:  {0}.", "Invoice");
			}

			if (xmlInoviceDataSet == null || xmlInoviceDataSet == "")
			{
				excMsg = String.Format("Invalid input parameter:  {0}.", "InvoiceDataSet");
			}

			if (xmlInvoiceDataSetSchema == null || xmlInvoiceDataSetSchema == "")
			{
				excMsg = String.Format("Invalid input parameter:  {0}.", "InvoiceDataSetSchema");
			}

			if (excMsg != "")
			{
				throw new DmDVUpdateException(excMsg);
			}
		}

		/// <summary>
		/// Builds a typed DataSet by loading the schema first and the data second, so the data is
		/// read against the schema's tables and column types. The null return for empty input is
		/// not reached from DoUpdate, which validates both strings first.
		/// </summary>
		private DataSet GetAPDataSetFromXml(string xmlInoviceDataSet,
											   string xmlInvoiceDataSetSchema)
		{
			if (xmlInoviceDataSet == null || xmlInoviceDataSet == "" ||
				xmlInvoiceDataSetSchema == null || xmlInvoiceDataSetSchema == "")
			{
				return null;
			}

			DataSet          apData     = new DataSet();
			// Only the schema is unescaped; the DataSet XML is parsed as received.
			string           schemaBase = XmlStringEscape.UnEscape(xmlInvoiceDataSetSchema);
			XmlTextReader    txtInvoice = new XmlTextReader(xmlInoviceDataSet, XmlNodeType.Document, null);
			XmlTextReader    txtInvSch  = new XmlTextReader(schemaBase, XmlNodeType.Document, null);
			// With no resolver, external resources referenced by either document are not fetched.
			txtInvoice.XmlResolver = null;
			txtInvSch.XmlResolver  = null;

			try 
			{
				apData.ReadXmlSchema(txtInvSch);
				apData.ReadXml(txtInvoice);
			}
			catch (Exception ex2)
			{
				// Any parse or schema error is rewrapped so DoUpdate can report it as an error
				// response; only the inner message text is kept.
				string   excMsg = String.Format("DVAUpdate target, Update method could not load XML:  {0}", ex2.Message);
				throw new DmDVUpdateException(excMsg);
			}

			return apData;
		}

		private DMQueryResults GetDocsForVendorAndInvoice(
                                        string                      vendorId,
                                        string                      invoiceId,
			                            CypressDVAAdapterDocuments  adapter,
		                                IndexList                   idxList)
		{
            string qry = DmXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDataFolder(vendorId, invoiceId);
                        
            // The search is limited to Document items and returns the index values named in
            // idxList.
            return adapter.DoQuery(qry, CypressDocType.Document, idxList);

		}

		/// <summary>
		/// Looks up the AP invoice document type by the fixed key "TS_APInvoice". It throws plain
		/// Exception rather than DmDVUpdateException, so DoUpdate's catch does not handle it and
		/// the STA worker's general catch turns it into the error response.
		/// </summary>
		public static DocumentType GetAPDocType(ConfigurationMediator configMed)
		{
			DocumentTypeList    docTypeList = configMed.DocumentTypeList;

			if(docTypeList == null)
			{
				throw new Exception("In APDocument::GetAPData, could not get document type list.");
			}

			DocumentType		apDocType = docTypeList.DocTypeCollection["TS_APInvoice"];

			if(apDocType == null)
			{
				throw new Exception("In APDocument::GetAPData, could not get AP document type.");
			}

			return apDocType;
		}
	}
}
