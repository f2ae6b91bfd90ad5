/*
 * The settings store of the DM server side (ConfigurationMediatorLight, the DocuVault update workers,
 * the index updater). With PersistToDocuvault "true" the settings are kept in the DocuVault itself:
 * each file as a DocuVault parameter, written with the DocuVault's settings import and read back with
 * its parameter export:
 *   <docuvault_settings><parameter_list><dm_settings><file_DocumentManagement.xml
 *      saved="ticks" xml="...the file..."/></dm_settings></parameter_list></docuvault_settings>
 * (the element name is the file name, made an XML name). A file the DocuVault does not hold yet is read
 * from the server's folders, and every save also writes the server's copy.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Sage.Xml;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Data
{
	public class CypressSettingsXmlPersist : IXmlFilePersist
	{
		private const string SettingsElement = "dm_settings";
		private const string SavedAttribute = "saved";
		private const string XmlAttribute = "xml";

		public CypressSettingsXmlPersist()
		{
		}

		/// <summary>
		/// The machine the DocuVault runs on.
		/// </summary>
		public string DocuVaultName
		{
			get { return _docuVaultName; }
			set { _docuVaultName = value; }
		}

		/// <summary>
		/// "true" when the settings are kept in the DocuVault.
		/// </summary>
		public string PersistToDocuvault
		{
			get { return _persistToDocuvault; }
			set { _persistToDocuvault = value; }
		}

		public IXmlFileInfo GetXmlFileInfo(IXmlFileSpec spec)
		{
			if (InDocuVault)
			{
				XmlElement file = ReadFromDocuVault(spec);
				if (file != null && file.HasAttribute(XmlAttribute))
				{
					DateTime saved = new DateTime(Int64.Parse(file.GetAttribute(SavedAttribute), CultureInfo.InvariantCulture));
					return new XmlFileInfo(true, file.GetAttribute(XmlAttribute), saved);
				}
			}
			return _local.GetXmlFileInfo(spec);
		}

		public DateTime Save(IXmlFileSpec spec, DateTime lastWriteTime, string xml)
		{
			IXmlFileInfo info = GetXmlFileInfo(spec);
			if (info.Exists && info.LastWriteTime > lastWriteTime)
			{
				string msg = string.Format("{0} was changed by another user since it was read.", spec.FileName);
				throw new DmConcurrencyException(msg);
			}
			return Save(spec, xml);
		}

		public DateTime Save(IXmlFileSpec spec, string xml)
		{
			DateTime saved = _local.Save(spec, xml);
			if (InDocuVault)
			{
				WriteToDocuVault(spec, xml, saved);
			}
			return saved;
		}

		public void Delete(IXmlFileSpec spec)
		{
			_local.Delete(spec);
		}

		private bool InDocuVault
		{
			get { return string.Compare(_persistToDocuvault, "true", true) == 0; }
		}

		private static string ElementName(IXmlFileSpec spec)
		{
			return XmlConvert.EncodeLocalName("file_" + Path.GetFileName(spec.FileName.Replace('\\', '/')));
		}

		private XmlElement ReadFromDocuVault(IXmlFileSpec spec)
		{
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			CypressDVAAdapterResources resources = new CypressDVAAdapterResources();
			try
			{
				resources.Connect(ServerLocator.DefaultDocuVaultName, _docuVaultName);
				string exported = resources.Export(DVAExportTypes.DV_Param, "", dir);
				XmlDocument doc = new XmlDocument();
				doc.Load(exported);
				return doc.SelectSingleNode("//parameter_list/" + SettingsElement + "/" + ElementName(spec)) as XmlElement;
			}
			finally
			{
				resources.Disconnect();
				if (Directory.Exists(dir))
				{
					Directory.Delete(dir, true);
				}
			}
		}

		private void WriteToDocuVault(IXmlFileSpec spec, string xml, DateTime saved)
		{
			XmlDocument doc = new XmlDocument();
			XmlNode root = CypressImportXMLHelper.CreateDVRoot(new XmlDocumentBuilder(doc), ServerLocator.DefaultDocuVaultName);
			XmlElement file = doc.CreateElement(ElementName(spec));
			file.SetAttribute(SavedAttribute, saved.Ticks.ToString(CultureInfo.InvariantCulture));
			file.SetAttribute(XmlAttribute, xml);
			root.AppendChild(doc.CreateElement("parameter_list")).AppendChild(doc.CreateElement(SettingsElement)).AppendChild(file);

			string importFile = Path.GetTempFileName();
			CypressDVAAdapterResources resources = new CypressDVAAdapterResources();
			try
			{
				doc.Save(importFile);
				resources.Connect(ServerLocator.DefaultDocuVaultName, _docuVaultName);
				resources.Import(importFile, DVAImportTypes.Replace, importFile + ".log");
			}
			finally
			{
				resources.Disconnect();
				File.Delete(importFile);
				File.Delete(importFile + ".log");
			}
		}

		private string _docuVaultName = ServerLocator.DefaultDocuVaultLocation;
		private string _persistToDocuvault = "false";
		private readonly LocalXmlPersist _local = new LocalXmlPersist();
	}
}
