/*
 * Writes single values into the settings file (DocumentManagement.xml) without going through the whole
 * settings model, e.g. an index's InDVUse flag once the DocuVault holds a value for it. The file is read
 * and written through the client's settings store (RemoteSettingsXmlPersist); the node the XPath names
 * (an element, or an attribute of an existing element) must exist. A settings file not yet written is created from the defaults.
 */
using System;
using System.Xml;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Data
{
	public class SettingsNodeValueReaderWriter
	{
		public SettingsNodeValueReaderWriter()
		{
			_store = new RemoteSettingsXmlPersist();
		}

		public void WriteSingleNode(string xpath, string value)
		{
			IXmlFileInfo info = _store.GetXmlFileInfo(_settingsSpec);
			if (!info.Exists)
			{
				info = _store.GetXmlFileInfo(_defaultSpec);
			}
			if (!info.Exists)
			{
				throw new DmBaseException("DocumentManagement.xml not found.");
			}

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(info.Xml);
			XmlNode node = doc.SelectSingleNode(xpath);
			int attributeAt = xpath.LastIndexOf("/@");
			if (node == null && attributeAt > 0)
			{
				// An attribute that is not written yet is added to its element.
				XmlElement element = doc.SelectSingleNode(xpath.Substring(0, attributeAt)) as XmlElement;
				if (element != null)
				{
					node = element.SetAttributeNode(xpath.Substring(attributeAt + 2), "");
				}
			}
			if (node == null)
			{
				throw new DmBaseException(string.Format("The settings hold no node {0}.", xpath));
			}
			if (node is XmlAttribute)
			{
				node.Value = value;
			}
			else
			{
				node.InnerText = value;
			}
			_store.Save(_settingsSpec, doc.OuterXml);
		}

		private readonly IXmlFilePersist _store;
		private readonly IXmlFileSpec _settingsSpec = new XmlFileSpec("Settings", "DocumentManagement.xml");
		private readonly IXmlFileSpec _defaultSpec = new XmlFileSpec("DefaultSettings", "DocumentManagement.xml");
	}
}
