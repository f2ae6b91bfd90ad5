/*
 * The document types of the settings, loaded and saved by DocumentTypePersist. The list's items are
 * the items of a DocumentTypeCollection (DocTypeCollection), so a lookup by id or description and the
 * persister see the same document types.
 */
using System;
using Sage.DocumentManagement.Data;

namespace Sage.DocumentManagement.Business
{
	public class DocumentTypeList : ListBase
	{
		public DocumentTypeList(ConfigurationMediator configMediator) : this(configMediator, new DocumentTypeCollection())
		{
		}

		private DocumentTypeList(ConfigurationMediator configMediator, DocumentTypeCollection collection)
			: base(configMediator, collection.GetList())
		{
			_collection = collection;
		}

		public override ListPersist CreateListPersist()
		{
			return new DocumentTypePersist(this, this.ConfigurationMediator);
		}

		public DocumentTypeCollection DocTypeCollection
		{
			get { return _collection; }
		}

		/// <summary>
		/// The document type with the description (case ignored), or null.
		/// </summary>
		public DocumentType FindFromDescription(string description)
		{
			return _collection.GetDocumentTypeByDescription(description);
		}

		/// <summary>
		/// Whether an active document type uses the index.
		/// </summary>
		public bool IsIndexActive(string indexId)
		{
			foreach (DocumentType docType in this.InnerList)
			{
				ActiveIndex activeIndex = docType.ActiveIndexes[indexId];
				if (docType.IsActive && activeIndex != null && activeIndex.InUse)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Marks the document type as created in the DocuVault, here and in the settings file.
		/// </summary>
		public void SetDocTypeUsed(string docTypeId)
		{
			DocumentType docType = _collection[docTypeId];
			if (docType != null && !docType.InUse)
			{
				docType.InternalInUse = true;
				string xpath = string.Format("//DocumentTypes/Document[@DocumentID=\"{0}\"]/@InUse", docType.DocumentTypeId);
				new SettingsNodeValueReaderWriter().WriteSingleNode(xpath, "true");
			}
		}

		/// <summary>
		/// Offers a new custom index to every document type (not in use yet).
		/// </summary>
		public void AddCustomIndex(string indexId)
		{
			foreach (DocumentType docType in this.InnerList)
			{
				docType.AddCustomIndex(indexId);
			}
		}

		public void RemoveCustomIndex(string indexId)
		{
			foreach (DocumentType docType in this.InnerList)
			{
				docType.RemoveCustomIndex(indexId);
			}
		}

		private readonly DocumentTypeCollection _collection;
	}
}
