using System;

using Sage.Diagnostics;
using Sage.DocumentManagement.Common;
using Sage.Business.CRE.Entities.PayableInvoices;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Represents a linked invoice or check document.
	/// </summary>
	public class APDocument
	{
		private DMDocument _doc;
		private CypressAdapter.CypressControlTypes _controlType;

		// Too dangerous to allow this version to be called because you need a reference
		// to the DM document.
		private APDocument()
		{
		}

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="doc">The document from which we will link and copy the metadata.</param>
		public APDocument(DMDocument doc)
		{
			_doc = doc;

			if (null != _doc)
			{
				_controlType = _doc.DocAdapter.GetCypressAdapter().GetControlType();
			}
		}

		/// <summary>
		/// Get the DM doc.
		/// </summary>
		public DMDocument Document
		{
			get { return _doc; }
		}

		/// <summary>
		/// Link the given invoice to the given document.
		/// </summary>
		/// <param name="vendorId">AP vendor id for this invoice.</param>
		/// <param name="invoiceId">Invoice id.</param>
		/// <param name="newNamedFile">New named file (associated with new indexes)
		/// or null.</param>
		/// <param name="historyNamedFile">History named file (associated with history
		/// indexes) or null.</param>
		public void Link(string vendorId, string invoiceId, string newNamedFile, 
			string historyNamedFile)
		{
			ArgumentValidator.ValidateNonEmptyString(vendorId, "vendorId", "APDocument::Link");
			ArgumentValidator.ValidateNonEmptyString(invoiceId, "invoiceId", "APDocument::Link");

			DocumentType apDocType = DVAUpdateDoc.GetAPDocType(_doc.ConfigMediator);
			DMIndexes AddIdxs = GetAPData(vendorId, invoiceId, newNamedFile, historyNamedFile,
				apDocType);

			// Set the document type now to get the IDs for this document type for the
			// TSDocType index.
			_doc.Link();

			// Clear any existing indexes that exist and overwrite them with the AP
			// indexes.
			DMIndexes currentIdxs = _doc.GetIndexes();
			MergeIndexesAndSave(AddIdxs, currentIdxs, apDocType.ActiveIndexes);
		}

		/// <summary>
		/// Determine whether or not the given document is associated with the given vendor
		/// and invoice in the DVA.
		/// </summary>
		/// <param name="vendorId">AP vendor id to search.</param>
		/// <param name="invoiceId">AP invoice id to search.</param>
		/// <returns>True if exists, false if not.</returns>
		public bool IsAssociatedWithInvoice(string vendorId, string invoiceId)
		{
			return DVAMessageHelper.DoesLinkedDocExistForVendorAndInvoice(_doc.DMDocID, vendorId, invoiceId);
		}

		/// <summary>
		/// Update the documents indexes based on the APInvoicesh table on occasions
		/// when it is called from factORy OnPostUpdate
		/// </summary>
		public void UpdateDMDocumentWithLatestAPInvoiceValues()
		{
			//retrieve  all indexes permanantly stored against the dmDoc in the DVA.
			DMIndexes DVIndexes = _doc.GetIndexesFromDV();

			if( this.IsDocumentTypeAPInvoice(DVIndexes))
			{
				//Now add any from the Dm docs indexed object model that don't already exist in
				//the collection retrieved from the DVA
				DMIndexes currentIdxs = _doc.GetIndexes();
				DMIndexes Merged = DVIndexes.Merge(currentIdxs);

                _doc.SetIndexes(Merged);

				// by setting the pre save state here i.e. before the INvoice properties
				// are committed to the DVA by the Save(), it has exactly
				// the same effect as this being called by the docuMerge client when a link is
				// broken in APInvoice properties.
				_doc.PreSaveState = DMDocument.PreSaveReturnVals.DataModifiedExternally;
			}
			else
				_doc.PreSaveState = DMDocument.PreSaveReturnVals.DataUnlinkedExternally;
		}

		public bool IsDocumentStillLinked()
		{
			//retrieve  all indexes permanantly stored against the dmDoc in the DVA.
			DMIndexes DVIndexes = _doc.GetIndexesFromDV();

			return this.IsDocumentTypeAPInvoice(DVIndexes);
		}

		private void MergeIndexesAndSave(DMIndexes idxsAP, DMIndexes idxsDM, 
			ActiveIndexList activeIdxs)
		{
			ArgumentValidator.ValidateNonNullReference(activeIdxs, "activeIdxs",
				"APDocument::MergeIndexesAndSave");
			ArgumentValidator.ValidateNonNullReference(idxsAP, "idxsAP",
				"APDocument::MergeIndexesAndSave");

			// Need to clear indexes from the doc itself first, not just the IndexObjectModel,
			// so clear them from the doc adapter and then re-load them with indexes for
			// the conditional assignments later.
			_doc.DocAdapter.ClearDocumentIndexesFromDV(_doc.DocuVaultName, _doc.ID);

			// Clear the indexes in the idxsDM collection that are linked so that they
			// don't overwrite the idxsAP values.
			DMDocumentHelper.ClearLinkedIndexes(idxsDM, activeIdxs);
			DMIndexes Merged = idxsAP.Merge(idxsDM);

			_doc.SetIndexes(Merged);
			_doc.Save(false);
		}

		/// <summary>
		/// Get the AP data for the given vendor, invoice and named files.
		/// </summary>
		/// <param name="vendorId">Vendor id.</param>
		/// <param name="invoiceId">Invoice id.</param>
		/// <param name="newNamedFile">New AP named file data file or 
		/// null.</param>
		/// <param name="historyNamedFile">History named file data file or 
		/// null.</param>
		/// <param name="apDocType">The doc type to use to determine whether or not
		/// it is an invoice or check.</param>
		/// <returns>Indexes representing all AP fields.</returns>
		private DMIndexes GetAPData(string vendorId, string invoiceId, string newNamedFile,
			string historyNamedFile, DocumentType apDocType)
		{
			// Create an AP entity helper needed for associating the data.  Set it to
			// strict mode for data retrieval.
			APEntityHelper eHelper = new APEntityHelper(vendorId, invoiceId, newNamedFile,
				historyNamedFile, false);

			// Get the AP data associated with the given query.
			System.Data.DataSet ds = eHelper.GetAPInvoiceForVendorAndInvoice();
			if (null == ds || 0 >= ds.Tables[InvoiceTable.Name].Rows.Count)
			{
				string err = string.Format(
					"Could not retrieve any AP data for vendor = {0} and invoice = {1}.",
					vendorId, invoiceId);
				throw new Exception(err);
			}
			return EntityHelper.GetDMIndexesForTSData(ds, apDocType);
		}

		/// <summary>
		/// Determine whether or not the given set of indexes represent an AP invoice
		/// or check document.
		/// </summary>
		/// <param name="idxs">DM indexes from this document.</param>
		/// <returns>True if AP Invoice or Check, false if not.</returns>
		private bool IsDocumentTypeAPInvoice(DMIndexes idxs)
		{
			DocumentType docType = DMDocumentHelper.GetDocTypeFromIndexes(idxs,
				this._doc.ConfigMediator);
			
			return (null != docType) && (docType.DocumentTypeId == "TS_APInvoice");
		}
	}
}
