using System.IO;
using System.Windows.Forms;
using System.Xml;
using Sage.Configuration;
using Sage.Data.CRE;
using Sage.Diagnostics;
using Sage.DocumentManagement.Common;

using Sage.DocumentManagement.Data;
using Sage.DocumentManagement.Interfaces;
using Sage.Messaging;
using Sage.Xml;
using System.Collections.Generic;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Parses the settings xml and provides it to the business objects.
	/// </summary>
	public class ConfigurationMediator
	{
		#region Constants

		/// <summary>
		/// Category of the current settings
		/// </summary>
		private const string CONFIG_CATEGORY = "Settings";

		/// <summary>
		/// Category of the default settings
		/// </summary>
		private const string CONFIG_DEFAULT_CATEGORY = "DefaultSettings";

		/// <summary>
		/// Name of the settings file
		/// </summary>
		public const string CONFIG_FILENAME = "DocumentManagement.xml";

		#endregion

		#region Constructors

		public ConfigurationMediator() : this(new ServiceManager())
		{}

		public ConfigurationMediator(ServiceManager serviceManager)
		{
			_serviceManager = serviceManager;
		}
		
		#endregion

		#region Var names

		/// <summary>
		/// Passed-in service manager member
		/// </summary>
		private readonly ServiceManager _serviceManager;

		/// <summary>
		/// The Xml document that holds the values to be loaded
		/// </summary>
		private XmlDocument _originalDocument;


		/// <summary>
		/// The Xml document that holds the values to be saved
		/// </summary>
		private XmlDocument _newDocument;

		/// <summary>
		/// DocumentGroupList
		/// </summary>
		private DocumentGroupList _docGroupList;

		/// <summary>
		/// DocumentTypeList
		/// </summary>
		protected DocumentTypeList _docTypeList;

		/// <summary>
		/// operator group defaults
		/// </summary>
		private OperatorGroupList _operatorGroupList;

		/// <summary>
		/// operators.
		/// </summary>
		protected OperatorList _operatorList;

		/// <summary>
		/// email
		/// </summary>
		private EmailSettingsPersist _emailSettingsPersist;

		/// <summary>
		/// indexlist
		/// </summary>
		protected IndexList _indexList;

		/// <summary>
		/// settings 
		/// </summary>
		private ConfigurationSettings _settings;

		/// <summary>
		/// encapsulates logic for reading withn dowwcumentmanagement.xml
		/// </summary>
		protected IXmlFilePersist _dataStore;

		/// <summary>
		/// filename and spec, default settings.
		/// </summary>
		protected IXmlFileSpec _defaultSpec = new XmlFileSpec(CONFIG_DEFAULT_CATEGORY, CONFIG_FILENAME);
		
		/// <summary>
		/// filename and spec, current settings.
		/// </summary>
		protected IXmlFileSpec _settingsSpec = new XmlFileSpec(CONFIG_CATEGORY, CONFIG_FILENAME);
		#endregion
		#region Public API

		/// <summary>
		/// The ServiceManager that this ConfigurationMediator uses when interacting with the service.
		/// If the ServiceManager cannot be instantiated, the ConfigurationMediator must be created with a
		/// valid ServiceManager, use the other
		/// </summary>
		public ServiceManager ServiceManager
		{
			get { return _serviceManager; }
		}


		/// <summary>
		/// Loads the current settings document, falling back to the default settings document.
		/// </summary>
		/// <exception cref="DmBaseException">Thrown when neither settings document exists.</exception>
		public void Load()
		{
			IXmlFileInfo info = DataStore.GetXmlFileInfo(_settingsSpec);
			if (!info.Exists)
			{
				info = DataStore.GetXmlFileInfo(_defaultSpec);
				if (!info.Exists)
				{
					string msg = "DocumentManagement.xml not found.";
					throw new DmBaseException(msg, new FileNotFoundException(msg));
				}
			}

			_originalDocument = new XmlDocument();
			_originalDocument.LoadXml(info.Xml);
		}

		/// <summary>
		/// If document is loaded and has been modified, save it.
		/// If document is loaded and not been modified, return.
		/// If document has not been loaded, return.
		/// </summary>
		public void Save()
		{
			if ( IsDocumentLoaded() )
			{
				BuildSaveDocument();
				if (InternalIsDirty() || !ConfigurationSettings.IsDocuvaultConfigured )
				{
					RemoteSettingsXmlPersist persist = DataStore as RemoteSettingsXmlPersist;

					persist.PersistToDocuVault = !ConfigurationSettings.IntendedSetupMode;

					try
					{
						_settings.LastSettingsSaveTime =	persist.Save(_settingsSpec, NewXmlDocument.OuterXml).Ticks;
						_settings.SetupMode = _settings.IntendedSetupMode;
					}
					catch (Sage.Messaging.MessageResponseErrorException ex)
					{
						string msg = string.Format("Saving your settings to the DocuVault Failed.\nPlease check that the Cypress Service on the DocuVault server is running.\n\nInternal Error Message: {0}", ex.Message);
						throw new DmDocuVaultException(msg);
					}
				}
			}
		}


		/// <summary>
		/// Determine if XmlDocument built from loaded lists has changed from original. Returns true if changed (and Load()
		/// was explicitly called), false otherwise.
		/// </summary>
		/// <returns>true if the loaded data has changed</returns>
		public bool IsDirty()
		{
			bool dirty=false;
			if (IsDocumentLoaded())
			{
				BuildSaveDocument();
				dirty = InternalIsDirty();
			}
			return dirty;
		}


		/// <summary>
		/// Determines if any loaded list or the email settings differ from the original document.
		/// </summary>
		/// <returns>true if a fragment has changed</returns>
		private bool InternalIsDirty()
		{
			bool dirty=false;

			if (_docGroupList != null &&
				IsFragmentChanged(_docGroupList.CreateListPersist()))
			{
				dirty = true;
			}
			else if (_docTypeList != null &&
				IsFragmentChanged(_docTypeList.CreateListPersist()))
			{
				dirty = true;
			}
			else if (_operatorGroupList != null &&
				IsFragmentChanged(_operatorGroupList.CreateListPersist()))
			{
				dirty = true;
			}
			else if (_operatorList != null &&
				IsFragmentChanged(_operatorList.CreateListPersist()))
			{
				dirty = true;
			}
			else if (_indexList != null &&
				IsFragmentChanged(_indexList.CreateListPersist()))
			{
				dirty = true;
			}
			else if (_emailSettingsPersist != null &&
				IsFragmentChanged(_emailSettingsPersist))
			{
				dirty = true;
			}

			return dirty;
		}


		/// <summary>
		/// Compares a fragment of the original document with the same fragment of the new document.
		/// </summary>
		/// <param name="persist">persister that selects the fragment</param>
		/// <returns>true if the fragments differ</returns>
		private bool IsFragmentChanged(IXmlDocumentPersist persist)
		{
			XmlNode original = persist.GetFragment(OriginalXmlDocument);
			XmlNode modified = persist.GetFragment(NewXmlDocument);

			string originalValue = original.OuterXml;
			string modifiedValue = modified.OuterXml;

			int result = string.CompareOrdinal(originalValue, modifiedValue);
			return !(result == 0);
		}


		/// <summary>
		/// Determines if any list or setting has been loaded.
		/// </summary>
		/// <returns>true if something has been loaded</returns>
		private bool IsDocumentLoaded()
		{
			return (_docGroupList != null ||
				_docTypeList != null ||
				_operatorGroupList != null ||
				_operatorList != null ||
				_indexList != null ||
				_emailSettingsPersist != null ||
				_settings != null);
		}


		/// <summary>
		/// Builds a new Xml document using the original document to set the same starting point,
		/// then saves the list state to the new Xml document.
		/// </summary>
		private void BuildSaveDocument()
		{
			// set new document to original document
			CopyOriginalToNew();

			// load lists that are non-null into XmlDocument as xml fragments
			SaveListState(_docGroupList);
			SaveListState(_docTypeList);
			SaveListState(_operatorGroupList);
			SaveListState(_operatorList);
			SaveListState(_indexList);
			SaveObjectState(_emailSettingsPersist);
			SaveObjectState(_settings);
		}


		/// <summary>
		/// Copy an Xml file to a new Xml document, and use that
		/// as the new Xml document.
		/// </summary>
		private void CopyOriginalToNew()
		{
			_newDocument = new XmlDocument();

			// get outer xml
			string xml = _originalDocument.DocumentElement.OuterXml;

			// load new document with xml
			_newDocument.LoadXml(xml);
		}


		/// <summary>
		/// Store used to read and save the settings xml.
		/// </summary>
		protected virtual IXmlFilePersist DataStore
		{
			get
			{
				if (_dataStore == null)
				{
					_dataStore = new RemoteSettingsXmlPersist();
				}
				return _dataStore;
			}
		}



		/// <summary>
		/// if document is not loaded, load it. Return original document
		/// </summary>
		private XmlDocument OriginalXmlDocument
		{
			get
			{
				if (_originalDocument == null)
				{
					Load();
				}
				return _originalDocument;
			}
		}


		/// <summary>
		/// if document is not loaded, load it. Return modified document 
		/// </summary>
		private XmlDocument NewXmlDocument
		{
			get
			{
				if (_newDocument == null)
				{
					CopyOriginalToNew();
				}
				return _newDocument;
			}
		}


		/// <summary>
		/// Given a collection class such as DocumentTypeList,
		/// load the list state from the original XmlDocument
		/// </summary>
		/// <param name="list">
		/// List to load xml fragment into
		/// </param>
		/// <param name="loadServiceTargets">
		/// Whether the service targets are loaded as well
		/// </param>
		protected void LoadListState(ListBase list, bool loadServiceTargets)
		{
			ArgumentValidator.ValidateNonNullReference( list, "LoadListState", "ConfigurationMediator");

			ListPersist persist = list.CreateListPersist();
			persist.LoadServiceTargets = loadServiceTargets;
			persist.LoadFrom( OriginalXmlDocument );
		}


		/// <summary>
		/// Given a collection class such as DocumentTypeList,
		/// save the list state to the new XmlDocument
		/// </summary>
		/// <param name="list">
		/// List to save xml fragment from
		/// </param>
		private void SaveListState(ListBase list)
		{
			if( list != null ) 
			{
				ListPersist persist = list.CreateListPersist();
				persist.SaveTo( NewXmlDocument );
			}
		}

		private void SaveObjectState(IXmlDocumentPersist persist )
		{
			if (persist != null)
			{
				persist.SaveTo(NewXmlDocument);
			}
		}

		#region document group
		public DocumentGroupList DocumentGroupList
		{
			get 
			{
				if(_docGroupList == null)
				{
					_docGroupList = new DocumentGroupList(this);
					LoadListState(_docGroupList, true);
				}
				return _docGroupList;
			}
		}
		#endregion

		#region document type
		public virtual DocumentTypeList DocumentTypeList 
		{
			get 
			{
				if(_docTypeList == null)
				{
					_docTypeList = new DocumentTypeList(this);
					LoadListState(_docTypeList, true);
				}
				return _docTypeList;
			}
		}
		#endregion

		#region operator group
		public OperatorGroupList OperatorGroupList
		{
			get 
			{
				if(_operatorGroupList == null)
				{
					_operatorGroupList = new OperatorGroupList(this);
					LoadListState(_operatorGroupList, true);
				}
				return _operatorGroupList;
			}
		}
		#endregion
		
		#region operator
		public virtual OperatorList OperatorList 
		{
			get 
			{
				if(_operatorList == null)
				{
					_operatorList = new OperatorList(this);
					LoadListState(_operatorList, true);
				}
				return _operatorList;
			}
		}
		#endregion
		
		#region index
		public virtual IndexList IndexList 
		{
			get 
			{
				if(_indexList == null)
				{
					_indexList = new IndexList(this);
					LoadListState(_indexList, true);
				}
				return _indexList;
			}
		}
		#endregion

		#region email
		public EmailSettings EmailSettings 
		{
			get 
			{
				if(_emailSettingsPersist == null)
				{
					_emailSettingsPersist = new EmailSettingsPersist();
					_emailSettingsPersist.LoadFrom(OriginalXmlDocument);
				}
				return _emailSettingsPersist.EmailSettings;
			}
		}
		#endregion


		#region settings
		public ConfigurationSettings ConfigurationSettings 
		{
			get 
			{
				if(_settings == null)
				{
					_settings = new ConfigurationSettings();
					_settings.LoadFrom(OriginalXmlDocument);
				}
				return _settings;
			}
		}
		#endregion

		#endregion Public API
	}


	public class ConfigurationMediatorLight : ConfigurationMediator
	{
		public ConfigurationMediatorLight() : base(new ServiceManager(false))
		{ }

		public void ForceLoad()
		{
			LoadOperatorListOnDemand();
			LoadIndexListOnDemand();
			LoadDocumentTypeListOnDemand();

		}

		public string FileNameAndPath
		{
			set
			{
				_settingsSpec = new XmlFileSpec(null, value);
				_defaultSpec = new XmlFileSpec(null, value);
			}
		}


		protected override IXmlFilePersist DataStore
		{
			get
			{
				if (_dataStore == null)
				{
					CypressSettingsXmlPersist persist = new CypressSettingsXmlPersist();
					persist.DocuVaultName = "localhost";
					persist.PersistToDocuvault = "true";

					_dataStore = persist;
				}
				return _dataStore;
			}
		}

		#region document type
		public override DocumentTypeList DocumentTypeList
		{
			get 
			{
				LoadDocumentTypeListOnDemand();
				return _docTypeList;
			}
		}


		private void LoadDocumentTypeListOnDemand()
		{
			if(_docTypeList == null)
			{
				_docTypeList = new DocumentTypeList(this);
				LoadListState(_docTypeList, false);
			}
		}
		#endregion

		#region index
		public override IndexList IndexList 
		{
			get 
			{
				LoadIndexListOnDemand();
				return _indexList;
			}
		}
		private void LoadIndexListOnDemand()
		{
			if(_indexList == null)
			{
				_indexList = new IndexList(this);
				LoadListState(_indexList, false);
			}
		}
		#endregion

		#region operator
		public override OperatorList OperatorList 
		{
			get 
			{
				LoadOperatorListOnDemand();
				return _operatorList;
			}
		}
		private void LoadOperatorListOnDemand()
		{
			if(_operatorList == null)
			{
				_operatorList = new OperatorList(this);
				LoadListState(_operatorList, false);
			}
		}
		#endregion
	}
}
