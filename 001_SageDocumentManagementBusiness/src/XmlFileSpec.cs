/*
 * Names an XML file of the DM server by category and file name. A category is one of the server's
 * folders (Settings, DefaultSettings, SystemQuery, UserQuery, Temp, LogFiles, see ServerLocator);
 * a null or empty category means the file name is a full path.
 */
using System;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Data
{
	public class XmlFileSpec : IXmlFileSpec
	{
		public XmlFileSpec(string category, string fileName)
		{
			_category = category;
			_fileName = fileName;
		}

		public string Category
		{
			get { return _category; }
		}

		public string FileName
		{
			get { return _fileName; }
		}

		private readonly string _category;
		private readonly string _fileName;
	}

	/// <summary>
	/// An XML file as read from a store.
	/// </summary>
	internal class XmlFileInfo : IXmlFileInfo
	{
		public XmlFileInfo(bool exists, string xml, DateTime lastWriteTime)
		{
			_exists = exists;
			_xml = xml;
			_lastWriteTime = lastWriteTime;
		}

		public bool Exists
		{
			get { return _exists; }
		}

		public string Xml
		{
			get { return _xml; }
		}

		public DateTime LastWriteTime
		{
			get { return _lastWriteTime; }
		}

		private readonly bool _exists;
		private readonly string _xml;
		private readonly DateTime _lastWriteTime;
	}
}
