using System;
using System.Collections;


using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Interfaces;


namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Represents a document group such as Staff reviews, accounts payable,
	/// lease agreements etc.
	/// </summary>
	public class DocumentGroup
	{
		private string _Id;
		private string _description;
		private bool _active;
		private ArrayList _documentTypeIdList;

		private DocumentGroup() {}
		
		/// <summary>
		/// Initializes a DocumentGroup.
		/// </summary>
		/// <param name="id">The ID of the DocumentGroup</param>
		/// <param name="description">A short description of the document group</param>
		/// <param name="active">Initial active state</param>
		public DocumentGroup(string id, string description, bool active)
		{
			if (id.Length == 0  ||  description.Length == 0)
			{
				throw new ArgumentException("Id and description are required");
			}

			_Id = id;
			_description = description;
			_active = active;

			_documentTypeIdList = new ArrayList();
		}

		#region accessors / properties

		/// <summary>
		/// Gets the ID of the document group
		/// </summary>
		public string Id
		{
			get {return _Id;}
		}

		/// <summary>
		/// Gets a description of the document group 
		/// </summary>
		public string Description
		{
			get {return _description;}
		}

		/// <summary>
		/// For the configuration module, indicates whether a given document
		/// group has been selected, so that the DocType associated with it should
		/// be shown.
		/// </summary>
		public bool IsActive
		{
			get {return _active;}
			set {_active = value;}
		}

		/// <summary>
		/// Returns the count of DocTypes associated with this docgroup
		/// </summary>
		public int DocumentTypeCount
		{
			get {return _documentTypeIdList.Count;}
		}
	
		/// <summary>
		/// Returns the doc type id from the list making up this document group
		/// </summary>
		/// <param name="docIndex">Index of the doc type</param>
		public string DocumentTypeId(int docIndex)
		{
			return (string)_documentTypeIdList[docIndex];
		}

		#endregion

		/// <summary>
		/// Add a DocumentType id to the list composing the DocumentGroup
		/// </summary>
		/// <param name="documentId">Id of the type to add</param>
		public void AddDocumentType(string documentId)
		{
			if (documentId.Length == 0)
			{
				throw new ArgumentException("documentId is blank");
			}

			if (_documentTypeIdList.Contains(documentId))
			{
				throw new DmBaseException("Document type collection already contains element");
			}

			_documentTypeIdList.Add(documentId);
		}

		public void ClearDocumentTypes()
		{
			_documentTypeIdList.Clear();
		}
	}
}
