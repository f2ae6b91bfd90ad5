using System;
using System.Collections;
using System.Collections.Specialized;
using Sage.DocumentManagement.Common;


namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Container for a Document Type 
	/// </summary>
	public class DocumentType
	{
		public static bool defaultReadOnlyInSettings = false;
		public static bool defaultVisible = true;
		public static string defaultCustomDisplaySpecName = string.Empty;
		public static string defaultCustomDisplaySpecXml = null;
		public static string defaultDisplayConditionsXml = null;
		public static bool defaultAlwaysShowInQuery = false;
		public static bool defaultLinkedDocType = false;

		#region "members"

		private string		_id;

		private bool		_isActive;

		private ActiveIndexList _activeIndexList = new ActiveIndexList();

		bool _inUse;

		private string _description;
		private StringCollection _docGroupList = new StringCollection();
		
		private string _receivedStampId;

		private string _codingStampId;

		private IndexList _indexRefList;

		private bool _readOnlyInSettings;

		private bool _visible;
		
		private string _customDisplaySpecXml;
		private string _customDisplaySpecName;
		private string _docTypeXml;
		private string _displayConditionsXml;
		private bool _displayConditionsMet;
		private ArrayList _dmSecurityColl;

		private bool _alwaysShowInQuery;
		private bool _linkedDocType;

		#endregion


		#region constructor

		private DocumentType()
		{}

		/// <summary>
		/// Constructor - initializes a document type objects given the Id.
		/// Note that it does not create the document type in the DocuVault.
		/// </summary>
		/// <param name="id">The unique ID of the document type</param>
		/// <param name="indexRefList">List of available indexes</param>
		public DocumentType(string id, IndexList indexRefList) : this(id, indexRefList, null)
		{
		}
		
		public DocumentType(string id, IndexList indexRefList, string xmlDef)
		{
			if (id.Length == 0)
			{
				throw new ArgumentException("DocumentType constructor: id must be specified");
			}

			if (xmlDef != null)
			{
				_docTypeXml = xmlDef;
			}

			// Don't allow a user to change the document type id.
			_id					= id;

			// Defaults are set here
			_description		= "";
			_isActive			= false;
			_receivedStampId	= "";
			_codingStampId		= "";
			_indexRefList		= indexRefList;
			_inUse				= false;
			_readOnlyInSettings	= defaultReadOnlyInSettings;
			_visible			= defaultVisible;
			_customDisplaySpecName = defaultCustomDisplaySpecName;
			_customDisplaySpecXml = defaultCustomDisplaySpecXml;
			_displayConditionsXml = defaultDisplayConditionsXml;
			_displayConditionsMet = true;
			_dmSecurityColl = null;
			_alwaysShowInQuery = defaultAlwaysShowInQuery;			
			_linkedDocType = defaultLinkedDocType;
		}

		#endregion


		#region accessors / properties

		public string DocumentTypeId
		{
			get {return _id;}
		}

		public bool IsActive
		{
			get { return _isActive; }
			set { _isActive = value; }
		}	

		public string Description
		{
			get {return _description;}
			set {_description = value;}
		}


		/// <summary>
		/// Return the doc groups that belong to this document type from the in-memory
		/// document configuration settings 
		/// </summary>
		public StringCollection DocGroups
		{
			get { return _docGroupList; }
		}

		/// <summary>
		/// Gets or sets the ID of the default stamp to use in the CPoet received dialog
		/// </summary>
		public string ReceivedStampId
		{
			get {return _receivedStampId;}
			set {_receivedStampId = value;}
		}

		/// <summary>
		/// Gets or sets the ID of the default stamp to use in the CPoet coding dialog
		/// </summary>
		public string CodingStampId
		{
			get {return _codingStampId;}
			set {_codingStampId = value;}
		}
		

		#endregion

		/// <summary>
		/// Add an ActiveIndex to this document type
		/// </summary>
		/// <param name="index"></param>
		public void AddActiveIndex(ActiveIndex index)
		{
			_activeIndexList.Add(index);
		}

		public void AddActiveIndex(string indexId, bool inUse, bool readOnlyInSettings, 
			bool readOnlyInCodingPane, bool hideInMaintenance, bool hideInQuery, bool hideInCoding,
			string customDisplaySpecification, string fieldName, string dbTableName)
		{
			AddActiveIndex(
				new ActiveIndex(this, indexId, inUse, _indexRefList, readOnlyInSettings, readOnlyInCodingPane,
				hideInMaintenance, hideInQuery, hideInCoding, customDisplaySpecification, fieldName, dbTableName)
				);
		}

		public void AddCustomIndex(string indexId)
		{
			AddActiveIndex(indexId, false, false, false, false, false, false, string.Empty, string.Empty, string.Empty);
		}


		public void RemoveCustomIndex(string indexId)
		{
			ActiveIndex activeIndex = _activeIndexList[indexId];

			if ((activeIndex != null) &&
				(activeIndex.Parent != null)&&
				(activeIndex.Parent.IsCustom))
			{
				_activeIndexList.Remove(activeIndex);
			}
		}

		/// <summary>
		/// Returns all active indexes of this document type
		/// </summary>
		public ActiveIndexList ActiveIndexes
		{
			get
			{
				return _activeIndexList;
			}
		}

		public ArrayList CodingIndexesInUse
		{
			get
			{
				ArrayList a = new ArrayList();

				foreach (ActiveIndex activeIndex in _activeIndexList)
				{
					if ((!activeIndex.Parent.HideInCoding)&&(activeIndex.InUse))
					{
						a.Add(activeIndex);
					}
				}

				return a;
			}
		}

		/// <summary>
		/// Returns a collection of indexes with the HideInMaintenance flag is false.
		/// This would be the available indexes on the document settings in CPoet>File Maintenance
		/// and on the document maintenance dialog
		/// </summary>
		public ActiveIndexList MaintenanceIndexes
		{
			get
			{
				ActiveIndexList activeIndexes = new ActiveIndexList();

				foreach (ActiveIndex activeIndex in _activeIndexList)
				{
					if (!activeIndex.Parent.HideInMaintenance)
					{
						activeIndexes.Add(activeIndex);
					}
				}

				return activeIndexes;
			}
		}

		/// <summary>
		/// Check equality based on the document type id. The comparison is case sensitive.
		/// </summary>
		/// <param name="docTypeObject"></param>
		/// <returns></returns>
		public override bool Equals(Object docTypeObject)
		{
			DocumentType type = docTypeObject as DocumentType;

			return (type != null && this._id == type._id);
		}

		/// <summary>
		/// Return a hash code based on the document type id
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return _id.GetHashCode();
		}

		/// <summary>
		/// Add an active index with default values for each index
		/// referenced by this type
		/// </summary>
		public void InitializeDefaultIndexes()
		{
			if (_indexRefList == null)
			{
				return;
			}
			
			foreach (Index currentIndex in _indexRefList.InnerList)
			{
				_activeIndexList.Add(new ActiveIndex(this, currentIndex.Id, false, _indexRefList, false, false, false, false, false, string.Empty, string.Empty, string.Empty));
			}
		}

		/// <summary>
		/// Get/set flag indicating whether this document type has ever been created in the docuvault
		/// </summary>
		internal bool InternalInUse
		{
			set {_inUse = value;}
		}
		public bool InUse
		{
			get {return _inUse;}
		}


		/// <summary>
		/// Get/set flag indicating whether this document type is read only in the settings dialog
		/// </summary>
		public bool ReadOnlyInSettings
		{
			get {return _readOnlyInSettings;}
			set {_readOnlyInSettings = value;}
		}

		/// <summary>
		/// Gets or sets flag indicating whether this document type is visible in a list of
		/// available document types (on CPoet File Maintenance tab for example).
		/// </summary>
		public bool Visible
		{
			get {return _visible;}
			set {_visible = value;}
		}
		
		
		public string CustomDisplaySpecificationXml
		{
			get {return _customDisplaySpecXml;}
			set {_customDisplaySpecXml = value;}
		}
		
		public string CustomDisplaySpecificationName
		{
			get {return _customDisplaySpecName;}
			set {_customDisplaySpecName = value;}
		}

		public string DocTypeXml
		{
			get {return _docTypeXml;}
		}

		public string DisplayConditionsXml
		{
			get {return _displayConditionsXml;}
			set {_displayConditionsXml = value;}
		}

		public bool DisplayConditionsMet
		{
			get {return _displayConditionsMet;}
			set {_displayConditionsMet = value;}
		}

		public ArrayList DMSecurityColl
		{
			get 
			{
				if (_dmSecurityColl == null)
				{
					_dmSecurityColl = new ArrayList();
				}
				return _dmSecurityColl;
			}
		}

		/// <summary>
		/// If true, this document type will always be included in document type list on query form
		/// </summary>
		public bool AlwaysShowInQuery
		{
			get {return _alwaysShowInQuery;}
			set {_alwaysShowInQuery = value;}
		}


		public bool LinkedDocType
		{
			get {return _linkedDocType;}
			set {_linkedDocType = value;}
		}
	}
}
