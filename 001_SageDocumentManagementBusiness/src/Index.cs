/*
 * Describes document index fields and the list that holds them. Each Index carries an id, a
 * display type that picks a default length through DefaultLength, list items for SimpleList or
 * Stamp types, data-list member names, visibility flags and a lazily created
 * CustomDisplaySpecification. Most flags have public getters and internal setters, so only this
 * assembly fills them in. IndexList keeps Index objects in the base class's InnerList, rejects
 * duplicate ids, and builds filtered lists for query, maintenance, coding and custom use that
 * share the same Index objects. SetCustomIndexUsed writes an InDVUse attribute into settings XML
 * once per id through a static set.
 */
using System;
using System.Xml;
using System.Collections;
using Sage.DocumentManagement.Business; 
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	public class Index
	{
		/// <summary>
		/// Length used for Integer and Double indexes by DefaultLength.
		/// </summary>
		public const int MaxNumLength = 12;
		/// <summary>
		/// Placeholder in a description that DescriptionForUnspecifiedDocType replaces with the
		/// word "Document".
		/// </summary>
		internal const string DocTypeToken = "[DocType]";
        public enum IndexDisplayType { Alpha, Integer, Double, Date, Checkbox, SimpleList, DataList, DataListNoEdit, Stamp, DocumentId };
        public const int overrideLengthDefault = -1;

		public Index(string id) : this(id, null)
		{
		}

		/// <summary>
		/// An empty id throws, while a null xmlDef leaves IndexXml null. The display type starts as
		/// Checkbox with length 0, so setting DisplayType afterwards fills in that type's default
		/// length.
		/// </summary>
		public Index(string id, XmlNode xmlDef)
		{
			if ( id.Length == 0 )
			{
				throw new ArgumentException("Id is required");
			}

			if ( xmlDef != null )
			{
				_indexXml = xmlDef;
			}

			_id = id;
			_description = "";
			_custom = _hidden = false;
			_length = 0;
			_displayType = IndexDisplayType.Checkbox;
			_dataListDisplayMember = string.Empty;
			_dataListValueMember = string.Empty;
			_dataListNoCache = false;
			_columnMap = new ColumnMap();
			_InDVUse = false;
			_customDisplaySpec = null;
            _overrideDocType = "";
            _overrideLength = -1;
		}

		/// <summary>
		/// Maps a display type to its default field length: Alpha, SimpleList and DataList give
		/// 239, Integer and Double give 12, and every other type gives 0.
		/// </summary>
		public static int DefaultLength(IndexDisplayType dType)
		{
			int var = 0;
            switch ((IndexDisplayType)dType)
			{
				case IndexDisplayType.Alpha:
				case IndexDisplayType.SimpleList:
				case IndexDisplayType.DataList:	
					var = 239;
					break;
				case IndexDisplayType.Integer:
				case IndexDisplayType.Double:
					var = MaxNumLength;
					break;
				default:
					var = 0;
					break;
			}
			return var;
		}

		public XmlNode IndexXml
		{
			get { return _indexXml; }
		}

		public string Id
        {
			get { return _id; }
        }

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

        /// <summary>
        /// For example, a description of "[DocType] Number" reads "Document Number".
        /// </summary>
        public string DescriptionForUnspecifiedDocType
        {
            get { return _description.Replace(DocTypeToken, "Document"); }
        }

		public IndexDisplayType DisplayType
		{
			get { return _displayType; }
            // Only a length of zero or less is replaced. If Length is set to 50 first, a later
            // change to Integer keeps 50. A fresh index switched to Alpha gets 239.
            set 
            {
                _displayType = value;
                if (this._length <= 0)
                {
                    _length = DefaultLength(_displayType);
                }
            }
		}

		/// <summary>
		/// The name must match an enum member exactly, because ignoreCase is false. An unknown name
		/// makes Enum.Parse throw ArgumentException.
		/// </summary>
		public void SetDisplayType(string displayType)
		{
            DisplayType = (IndexDisplayType)Enum.Parse(typeof(IndexDisplayType), displayType, false);
		}

		public string GetDisplayType()
		{
            return DisplayType.ToString();
		}

		public bool IsCustom
		{
			get { return _custom; }
		}

		internal void SetCustom(bool isCustom)
		{
			_custom = isCustom;
		}

        /// <summary>
        /// Starts true, so an index grants access until SetHasUserPermission says otherwise.
        /// </summary>
        private bool _hasPermission = true;
        public bool HasUserPermission
        {
            get { return _hasPermission; }
        }
        /// <summary>
        /// Only the two confidential ids are restricted. A null user, or any other id, grants
        /// permission. TS_DM_Confidential1 needs the user's IsConfidentialOne flag and
        /// TS_DM_Confidential2 needs IsConfidentialTwo.
        /// </summary>
        internal void SetHasUserPermission(Operator currentUser)
        {
            this._hasPermission = (currentUser == null ||
                (this.Id != "TS_DM_Confidential1" && this.Id != "TS_DM_Confidential2") ||
                ((this.Id == "TS_DM_Confidential1" && currentUser.IsConfidentialOne) ||
                 (this.Id == "TS_DM_Confidential2" && currentUser.IsConfidentialTwo))) ? true : false;
        }

		public bool IsHidden
		{
			get { return _hidden; }
		}

		internal void SetHidden(bool isHidden)
		{
			_hidden = isHidden;
		}

		private bool _hideInQuery = false;
		public bool HideInQuery
        {
			get { return _hideInQuery; }
        }
		internal void SetHideInQuery(bool hidden)
        {
			_hideInQuery = hidden;
        }

		private bool _hideInCoding = false;
		public bool HideInCoding
        {
			get { return _hideInCoding; }
        }
		internal void SetHideInCoding(bool hidden)
        {
			_hideInCoding = hidden;
        }

        private bool _hideInMaintenance = false;
        public bool HideInMaintenance
        {
            get { return _hideInMaintenance; }
        }
        internal void SetHideInMaintenance(bool hidden)
        {
            _hideInMaintenance = hidden;
        }

        private bool _bReadOnlyAfterReceivedStamped = false;
        public bool ReadOnlyAfterReceivedStamped
        {
            get { return _bReadOnlyAfterReceivedStamped; }
        }
        internal void SetReadOnlyAfterReceivedStamped(bool bReadOnly)
        {
            _bReadOnlyAfterReceivedStamped = bReadOnly;
        }

		public int Length
		{
			get { return _length; }
			// 239 is the largest length DefaultLength hands out, and anything above it throws.
			set 
            { 
                if (value > 239)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                _length = value;
            }
		}

		/// <summary>
		/// Stamp indexes are accepted as well as SimpleList. The collection is created on first use
		/// through ListItems.
		/// </summary>
		public void AddListItem(DisplayItem listItem)
		{
			if ( _displayType != IndexDisplayType.SimpleList
                && _displayType != IndexDisplayType.Stamp )
			{
				throw new MethodAccessException("Index type must be SimpleList");
			}
			ListItems.Add(listItem);
		}

		/// <summary>
		/// Returns the live collection, so changes made through it alter this index's items.
		/// </summary>
		public IList SelectList
		{
			get 
			{ 
				if ( _displayType != IndexDisplayType.SimpleList
                    && _displayType != IndexDisplayType.Stamp )
				{
					throw new NotSupportedException("Index type must be SimpleList or Stamp");
				}
				return ListItems;
			}
		}

		/// <summary>
		/// Does not create the collection when none exists yet.
		/// </summary>
		public void ClearSelectList()
		{
            if (null != _listItems)
            {
                _listItems.Clear();
            }
		}


        /// <summary>
        /// Lazily creates the collection so that indexes which never hold items keep none.
        /// </summary>
        private DisplayItemCollection ListItems
		{
			get
			{
				if ( _listItems == null )
				{
					_listItems = new DisplayItemCollection();
				}
				return _listItems;
			}
		}

		public string DisplayMember
		{
			get {return _dataListDisplayMember;}
		}

		internal void SetDisplayMember(string member)
		{
			_dataListDisplayMember = member;
		}

		public string ValueMember
		{
			get {return _dataListValueMember;}
		}

		internal void SetValueMember(string member)
		{
			_dataListValueMember = member;
		}

		public bool NoCache
		{
			get {return _dataListNoCache;}
		}

		internal void SetNoCache(bool noCache)
		{
			_dataListNoCache = noCache;
		}

		public ColumnMap ColumnMap
		{
			get {return _columnMap;}
		}

        bool _InDVUse;
        public bool InDVUse
        {
            get { return _InDVUse; }
            set { _InDVUse = value; }
        }

		/// <summary>
		/// A null spec, including one passed to SetCustomDisplaySpecification, is replaced here by
		/// a new default spec with Alpha type and length 0.
		/// </summary>
		public CustomDisplaySpecification CustomDisplaySpecification
		{
			get
			{
				if(_customDisplaySpec == null)
					_customDisplaySpec = new CustomDisplaySpecification();
				return _customDisplaySpec;
			}
		}

		internal void SetCustomDisplaySpecification(CustomDisplaySpecification displaySpec)
		{
			this._customDisplaySpec = displaySpec;
		}

        public string OverrideDocType
        {
            get { return _overrideDocType; }
            set { _overrideDocType = value; }
        }

        public int OverrideLength
        {
            get { return _overrideLength; }
            set { _overrideLength = value; }
        }

		private string _id;
		private string _description;
		private bool _custom;
		private bool _hidden;
		private int _length;
		private XmlNode _indexXml;
		private IndexDisplayType _displayType;
		private DisplayItemCollection _listItems;
		private string _dataListDisplayMember;
		private string _dataListValueMember;
		private bool _dataListNoCache;
		private ColumnMap _columnMap;
		private CustomDisplaySpecification _customDisplaySpec; 
        private string _overrideDocType = "";
        private int _overrideLength;
    } // end of class Index

	public class CustomDisplaySpecification
	{
		private string _name;
		private Index.IndexDisplayType _displayType;
		private string _description;
		private int _length;

		/// <summary>
		/// Starts as Alpha with length 0, so the first DisplayType assignment picks up that type's
		/// default length.
		/// </summary>
		public CustomDisplaySpecification()
		{
			_name = string.Empty;
			_displayType = Index.IndexDisplayType.Alpha;
			_description = string.Empty;
			_length = 0;
		}

		public string Name
		{
			get{return _name;}
			set{_name = value;}
		}

		public Index.IndexDisplayType DisplayType
		{
			get{return _displayType;}
			// Follows the same rule as Index.DisplayType: the default length is applied only while
			// the length is zero or less.
			set
            { 
                _displayType = value;
                if(_length <= 0)
                {
                    _length = Index.DefaultLength(_displayType);
                }
            }
		}

		public void SetDisplayType(string displayType)
		{
            DisplayType = (Index.IndexDisplayType)Enum.Parse(typeof(Index.IndexDisplayType), displayType, false);
		}

		public string GetDisplayType()
		{
            return DisplayType.ToString();
		}

		public string Description
		{
			get{return _description;}
			set{_description = value;}
		}

		public int Length
		{
			get{return _length;}
			// Unlike Index.Length, any value is accepted here, including values above 239.
			set{_length = value;}
		}
	}

	public class IndexList : ListBase
	{
		/// <summary>
		/// The set is static, so every IndexList shares one record of which ids SetCustomIndexUsed
		/// has already written.
		/// </summary>
		static IndexList()
		{
			_idxTypesInDVUse = new System.Collections.Specialized.StringCollection();
		}

		public IndexList( ConfigurationMediator configMediator ) : 
					   base(configMediator)
		{
		}

		public override ListPersist CreateListPersist()
		{
			return new IndexPersist(this, ConfigurationMediator);
		}

		public Index this[int index]
		{
			get {return InnerList[index] as Index;}
			set { InnerList[index] = value;	}
		}

		/// <summary>
		/// Returns null for an unknown id. Lookup goes through FindIndex, so the match is exact and
		/// case-sensitive.
		/// </summary>
		public Index this[string indexId]
		{
			get 
			{
                int idx = 0;
                if ((idx = FindIndex(indexId)) >= 0)
				{
                    return this[idx];
				}
				else
				{
					return null;
				}
			}
			set 
			{
                InnerList[FindIndex(indexId)] = value;
			}
		}

		/// <summary>
		/// Linear scan that returns the position of the first Index whose Id equals indexId, or -1
		/// when none does.
		/// </summary>
		public int FindIndex(string indexId)
		{
			for(int i = 0; i < InnerList.Count; i++)
			{
				if ( this[i].Id == indexId )
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Each call builds a new IndexList holding the same Index objects. Changing one of them
		/// also changes the source list, but adding or removing entries does not.
		/// </summary>
		public IndexList QueryIndexes
		{
			get 
			{
				IndexList indexes = new IndexList(ConfigurationMediator);

				foreach(Index index in InnerList)
				{
					if(index.HideInQuery == false)
					{
						indexes.InnerList.Add(index);
					}
				}
				return indexes;
			}
		}

		public IndexList MaintenanceIndexes
		{
			get 
			{
				IndexList indexes = new IndexList(ConfigurationMediator);

				foreach(Index index in InnerList)
				{
					if(index.HideInMaintenance == false)
					{
						indexes.InnerList.Add(index);
					}
				}
				return indexes;
			}
		}

		public IndexList CodingIndexes
		{
			get 
			{
				IndexList indexes = new IndexList(ConfigurationMediator);

				foreach(Index index in InnerList)
				{
					if(index.HideInCoding == false)
					{
						indexes.InnerList.Add(index);
					}
				}
				return indexes;
			}
		}

		public IndexList CustomIndexes
		{
			get 
			{
				IndexList indexes = new IndexList(ConfigurationMediator);

				foreach(Index index in InnerList)
				{
					if(index.IsCustom)
					{
						indexes.InnerList.Add(index);
					}
				}
				return indexes;
			}
		}

        /// <summary>
        /// Unlike AddCustomIndex, this leaves the custom flag as it is.
        /// </summary>
        internal void Add(Index index)
        {
            CheckIndex(index.Id);
            this.InnerList.Add(index);
        }

		/// <summary>
		/// Marks the index custom, which puts it in CustomIndexes and lets RemoveCustomIndex remove
		/// it later.
		/// </summary>
		public void AddCustomIndex(Index index)
		{
			CheckIndex(index.Id);
            index.SetCustom(true);
			this.InnerList.Add(index);
		}

		/// <summary>
		/// An unknown id, or an index that is not custom, is left in place without error.
		/// </summary>
		public void RemoveCustomIndex(string indexId)
		{
			Index index = this[indexId];
			if ( index != null )
			{
				if ( index.IsCustom )
				{
					this.InnerList.Remove(index);
				}
			}
		}

		/// <summary>
		/// Throws DmBaseException when an index with the same id, compared case-sensitively, is
		/// already present.
		/// </summary>
		private void CheckIndex(string indexId)
		{
			foreach(Index index in InnerList)
			{
				if ( index.Id == indexId )
				{
					throw new DmBaseException("Index collection already contains element");
				}
			}
		}

		/// <summary>
		/// Compares lower-cased strings, so "Invoice No" matches "invoice no". The first match in
		/// list order is returned.
		/// </summary>
		public Index FindIndexFromDescription(string indexDescription)
		{
			foreach(Index index in InnerList)
			{
				if ( index.Description.ToLower() == indexDescription.ToLower() )
				{
					return index;
				}
			}
			return null;
		}

        static System.Collections.Specialized.StringCollection _idxTypesInDVUse;
        /// <summary>
        /// Sets custom index used.
        /// </summary>
        public void SetCustomIndexUsed(string indexID)
        {
            Index index = this[indexID];
            if(null != index && index.IsCustom && !index.InDVUse && !_idxTypesInDVUse.Contains(indexID))
            {
                _idxTypesInDVUse.Add(indexID);
                // Selects the InDVUse attribute of the Index element whose IndexID attribute
                // equals the id, anywhere under an IndexDefinitions element.
                string xpath = string.Format("//IndexDefinitions/Index[@IndexID=\"{0}\"]/@InDVUse", indexID);

                Sage.DocumentManagement.Data.SettingsNodeValueReaderWriter sOut = new Sage.DocumentManagement.Data.SettingsNodeValueReaderWriter();
                sOut.WriteSingleNode(xpath, "true");
            }
        }


    } // end of CLASS IndexList
}
