/*
 * Holds DocumentType objects in a CollectionBase and rejects any item the list already contains on
 * add, insert and indexed set. Items can be looked up by position, by id or by description; both
 * text lookups ignore case and return the first match or null.
 */
using Sage.DocumentManagement.Common;
using System.Collections;

namespace Sage.DocumentManagement.Business
{
	public class DocumentTypeCollection : CollectionBase
	{
		#region public properties

		public DocumentType this [int index]
		{
			get { return (DocumentType) base.InnerList[index]; }
			set 
			{ 
				// The check runs against the whole list, including the slot being replaced, so
				// assigning an item to the index it already occupies throws.
				VerifyUnique(value); 
				base.List[index] = value; 
			}
		}

		public DocumentType this [string id]
		{
			get
			{
				DocumentType returnValue = null;

				// search for the Id
				foreach (DocumentType docType in base.List)
				{
					// Both sides are lowercased before comparing, so "Invoice" and "INVOICE" match
					// the same entry.
					if (docType.DocumentTypeId.ToLower() == id.ToLower())
					{
						returnValue = docType;
						break;
					}
				}

				return returnValue;
			}
		}
		#endregion

		#region public methods
		public DocumentType GetDocumentTypeByDescription(string desc)
		{
			DocumentType returnValue = null;

			// search for the description
			foreach (DocumentType docType in base.List)
			{
				if (docType.Description.ToLower() == desc.ToLower())
				{
					returnValue = docType;
					break;
				}
			}

			return returnValue;
		}

		public int Add(DocumentType docType)
		{
			VerifyUnique(docType);
			return base.List.Add(docType);
		}
		
		public bool Contains(DocumentType docType)
		{
			return base.List.Contains(docType);
		}
		
		public int IndexOf(DocumentType docType)
		{
			return base.List.IndexOf(docType);
		}
				
		public void Insert(int index, DocumentType docType)
		{
			VerifyUnique(docType);
			base.List.Insert(index, docType);
		}
				
		public void Remove(DocumentType docType)
		{
			base.List.Remove(docType);
		}

		/// <summary>
		/// This returns the live inner ArrayList, not a copy, and items added through it skip
		/// VerifyUnique.
		/// </summary>
		public ArrayList GetList()
		{
			return base.InnerList;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Uniqueness follows List.Contains, so it uses whatever equality DocumentType defines
		/// rather than comparing ids or descriptions.
		/// </summary>
		private void VerifyUnique(DocumentType docType)
		{
			if (base.List.Contains(docType))
			{
				throw new DmBaseException("Document type collection already contains element");
			}
		}
		#endregion
	}
}
