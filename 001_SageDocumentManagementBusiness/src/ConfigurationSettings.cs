using System;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Interfaces;
using Sage.Xml;
using System.CodeDom;
using Microsoft.VisualBasic;
using System.Data.SqlTypes;

namespace Sage.DocumentManagement.Business
{
	#region ConfigurationSettings class
	//
	// ConfigurationSettings class
	//

	/// <summary>
	/// Dynamic configuration settings
	/// </summary>
	public class ConfigurationSettings : IXmlDocumentPersist
	{
		#region Construct

		/// <summary>
		/// Construct a dynamic ConfigurationSettings object
		/// </summary>
		public ConfigurationSettings()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Setup mode or normal mode ?
		/// </summary>
		public bool SetupMode
		{
			set { _bSetupMode = value; }
			get { return	  _bSetupMode; }
		}

		/// <summary>
		/// The mode that the user intneds to enter into when the OK button is pressed
		/// This become the actual mode only after OK is pressed and ConfigList.CommitAllChanges() is executed.
		/// This variable must be maintained separately form SetupMode so that if the OK or Apply Now 
		/// buttons are not pressed the configuraiton is not changed in memory.
		/// </summary>
		public bool IntendedSetupMode
		{
			set { _bIntendedSetupMode = value; }
			get { return	  _bIntendedSetupMode; }
		}

		/// <summary>
		/// Returns true if the docuvault has been configured
		/// </summary>
		public bool IsDocuvaultConfigured
		{
			get { return _bDocuvaultConfigured; }
		}

		public int CurrentPanel
		{
			get { return _CurrentPanel; }
			set { _CurrentPanel = value; }
		}

		public Int64 LastSettingsSaveTime
		{
			get { return _timestamp; }
			set { _timestamp = value; }
		}

		public bool SettingsCanceled
		{
			get { return _settingsCanceled; }
			set { _settingsCanceled = value; }
		}

		#endregion


		#region IXmlDocumentPersist Members


		public void LoadFrom(XmlNode xRoot)
		{
			XmlNode xSetting = xRoot.SelectSingleNode(SETTINGS_NODE_QUERY);

			if (xSetting != null)
			{
				string strSetupMode = XmlHelper.GetRequiredAttribute(xSetting, SETUPMODE_ATTRIBUTE);
				string strPanelID = XmlHelper.GetRequiredAttribute(xSetting, PANEL_ATTRIBUTE);
				string strTimestamp = XmlHelper.GetRequiredAttribute(xSetting, TIMESTAMP_ATTRIBUTE);
				string strDocuvaultConfigured = XmlHelper.GetRequiredAttribute(xSetting, DOCUVAULTCONFIGURED);

				SetupMode = Convert.ToBoolean(strSetupMode);
				CurrentPanel = Convert.ToInt32(strPanelID);
				LastSettingsSaveTime = Convert.ToInt64(strTimestamp);
				_bDocuvaultConfigured = Convert.ToBoolean(strDocuvaultConfigured);
			}
		}

		public void SaveTo(XmlDocument xDoc)
		{
			// Get the node list of Settings from the document.
			XmlNodeList nds = xDoc.GetElementsByTagName(SETTINGS_ELEMENT);

			// Get the first node - it is the Settings element
			XmlNode settingsNode = nds.Item(0);

			// Make sure we've got a valid Settings node from the config document.
			if ((settingsNode == null) || (nds.Count != 1))
			{
				throw new System.Xml.XmlException("Missing or multiple DM settings element(s): " +	SETTINGS_ELEMENT, null);
			}

			// Set the attributes
			settingsNode.Attributes[SETUPMODE_ATTRIBUTE].Value = Convert.ToString(IntendedSetupMode);
			settingsNode.Attributes[PANEL_ATTRIBUTE].Value = CurrentPanel.ToString();
        }


		public XmlElement GetFragment(XmlDocument xDoc)
		{
			return xDoc.SelectSingleNode(SETTINGS_NODE_QUERY) as XmlElement;
		}


		#endregion

        // XPath string to Settings node
        private const string SETTINGS_NODE_QUERY = "//Settings";

        private const string SETTINGS_ELEMENT      = "Settings";
        private const string SETUPMODE_ATTRIBUTE   = "SetupMode";
        private const string PANEL_ATTRIBUTE       = "PanelID";
        private const string TIMESTAMP_ATTRIBUTE   = "LastSettingsSaveTime";
        private const string DOCUVAULTCONFIGURED   = "DocuVaultConfigured";

		
		private long _timestamp;
		private bool _bSetupMode = true;
		private bool _bIntendedSetupMode = true;
		private bool _settingsCanceled = false;
		private int  _CurrentPanel = 0;
		private bool _bDocuvaultConfigured = false;

	}
	#endregion
}
