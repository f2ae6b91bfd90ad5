using System;
using System.Collections;

using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Represents an index associated with a DocumentType
	/// </summary>
	public class ActiveIndex
	{
		private string _indexId;
		private bool _inUse;

		private DocumentType _docTypeRef;

		#region active index setting flags
		private bool _readOnlyInSettings;
		private bool _readOnlyInCodingPane;
		private bool _hideInMaintenance;
		private bool _hideInQuery;
		private bool _hideInCoding;
		private string _customDisplaySpecification;
		private string _fieldName;
		private string _dbTableName;
		#endregion
		
		private Index _parentIndex;


		private ActiveIndex() {}


		/// <summary>
		/// Index constructor.
		/// </summary>
		/// <param name="docTypeRef">The DocumentType that this Index is a part of</param>
		/// <param name="indexId">The id of this index, a valid Index object must exist in the indexList</param>
		/// <param name="inUse">Boolean flag as to whether or not this Index is being used with this DocumentType</param>
		/// <param name="indexList">IndexList from which to get the name for this Index</param>
		public ActiveIndex(DocumentType docTypeRef, string indexId, bool inUse, IndexList indexList,
			bool readOnlyInSettings, bool readOnlyInCodingPane, bool hideInMaintenance, bool hideInQuery,
			bool hideInCoding, string customDisplaySpecification, string fieldName, string dbTableName )
		{
			_docTypeRef = docTypeRef;
			_indexId = indexId;
			_inUse = inUse;
			_readOnlyInSettings = readOnlyInSettings;
			_readOnlyInCodingPane = readOnlyInCodingPane;
			_hideInMaintenance = hideInMaintenance;
			_hideInQuery = hideInQuery;
			_hideInCoding = hideInCoding;
			_customDisplaySpecification = customDisplaySpecification;
			_fieldName = fieldName;
			_dbTableName = dbTableName;
			_parentIndex = indexList[_indexId];

			if(_parentIndex == null)
			{
				string msg = string.Format("Cannot Find index: {0}", _indexId);
				throw new DmBaseException(msg);
			}
		}

		//defaults used to add elements to a document
		public static bool defaultReadOnlyInSettings = false;
		public static bool defaultReadOnlyInCodingPane = false;
		public static bool defaultHideInMaintenance = false;
		public static bool defaultHideInQuery = false;
		public static bool defaultHideInCoding = false;
		public static string defaultCustomDisplaySpecification = "";
		public static string defaultFieldName = "";
		public static string defaultDbTableName = "";

		/// <summary>
		/// ID of index
		/// </summary>
		public string IndexId
		{
			get { return _indexId; }
		}

		/// <summary>
		/// Used or not used
		/// </summary>
		public bool InUse
		{
			get { return _inUse; }
			set { _inUse = value; }
		}
		/// <summary>
		/// Gets the description that will be displayed next to the data field
		/// </summary>
		public string Description
		{
			get { return ReplaceDocTypeToken(); }		
		}	

		/// <summary>
		/// Gets the index that this is based on
		/// </summary>
		public Index Parent
		{
			get { return _parentIndex; }
		}

		/// <summary>
		/// Read only in document set up
		/// </summary>
		public bool ReadOnlyInSettings
		{
			get { return _readOnlyInSettings; }
			set { _readOnlyInSettings = value; }
		}

		/// <summary>
		/// Read only in document coding
		/// </summary>
		public bool ReadOnlyInCodingPane
		{
			get { return _readOnlyInCodingPane; }
			set { _readOnlyInCodingPane = value; }
		}

		/// <summary>
		/// Hidden in document maintenance
		/// </summary>
		public bool HideInMaintenance
		{
			get { return _hideInMaintenance; }
			set { _hideInMaintenance = value; }
		}

		/// <summary>
		/// Hidden in document query
		/// </summary>
		public bool HideInQuery
		{
			get { return _hideInQuery; }
			set { _hideInQuery = value; }
		}

		/// <summary>
		/// Hidden when coding a document
		/// </summary>
		public bool HideInCoding
		{
			get { return _hideInCoding; }
			set { _hideInCoding = value; }
		}

		/// <summary>
		/// Custom display
		/// </summary>
		public string CustomDisplaySpecification
		{
			get { return _customDisplaySpecification; }
			set { _customDisplaySpecification = value; }
		}

		/// <summary>
		/// Kea custom field name/
		/// </summary>
		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}

		/// <summary>
		/// Kea custom field table name.
		/// </summary>
		public string DbTableName
		{
			get { return _dbTableName; }
			set { _dbTableName = value; }
		}

		/// <summary>
		/// Replaces a DocType token with a document type description or empty string
		/// </summary>
		/// <returns>string</returns>
		private string ReplaceDocTypeToken()
		{
			string desc;
			if( _parentIndex.IsCustom )
			{
				desc = _parentIndex.Description;
			}
			else
			{
				desc = _parentIndex.Description.Replace("[DocType]", _docTypeRef.Description);
			}
			return desc;
		}
	}

	/// <summary>
	/// ActiveIndexes collection
	/// </summary>
	public class ActiveIndexList : CollectionBase 
	{
		public ActiveIndexList() {}

		public ActiveIndex this[int index]
		{
			get { return (ActiveIndex)List[index]; }
			set { List[index] = value; }
		}

		public ActiveIndex this[string id]
		{
			get
			{
				ActiveIndex target = null;
				foreach (ActiveIndex index in List)
				{
					if (index.IndexId.ToLower() == id.ToLower())
					{
						target = index;
						break;
					}
				}

				return target;
			}
			set
			{
				bool found = false;
				for (int i = 0; i < List.Count; i++)
				{
					if (((ActiveIndex)List[i]).IndexId.ToLower() == id.ToLower())
					{
						List[i] = value;
						found = true;
						break;
					}

				}
				if (!found)
				{
					List.Add(value);
				}
			}
		}

		public int Add(ActiveIndex index) { return List.Add(index); }
		public bool Contains(ActiveIndex index) { return List.Contains(index); }
		public int IndexOf(ActiveIndex index) { return List.IndexOf(index); }
		public void Insert(int index, ActiveIndex indx) { List.Insert(index, indx); }
		public void Remove(ActiveIndex index) { List.Remove(index); }
	}
}
