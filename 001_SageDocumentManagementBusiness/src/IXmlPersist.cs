/*
 * The persistence contracts of the settings model: an object that loads itself from and saves itself
 * into a fragment of an XML document, and a store of whole XML files addressed by category and name.
 */
using System;
using System.Xml;

namespace Sage.DocumentManagement.Interfaces
{
	/// <summary>
	/// An object that reads its state from an XML document and writes it back into one.
	/// </summary>
	public interface IXmlDocumentPersist
	{
		void LoadFrom(XmlNode node);
		void SaveTo(XmlDocument doc);
		/// <summary>The element of the document that holds this object's state.</summary>
		XmlElement GetFragment(XmlDocument doc);
	}

	/// <summary>
	/// Names an XML file: a category (a folder of the DM server, or null for a full path) and a file name.
	/// </summary>
	public interface IXmlFileSpec
	{
		string Category { get; }
		string FileName { get; }
	}

	/// <summary>
	/// An XML file as read from a store: whether it exists, its text and when it was last written.
	/// </summary>
	public interface IXmlFileInfo
	{
		bool Exists { get; }
		string Xml { get; }
		DateTime LastWriteTime { get; }
	}

	/// <summary>
	/// A store of XML files.
	/// </summary>
	public interface IXmlFilePersist
	{
		IXmlFileInfo GetXmlFileInfo(IXmlFileSpec spec);
		/// <summary>Saves the file unless it was written after lastWriteTime; returns its new write time.</summary>
		DateTime Save(IXmlFileSpec spec, DateTime lastWriteTime, string xml);
		/// <summary>Saves the file; returns its new write time.</summary>
		DateTime Save(IXmlFileSpec spec, string xml);
		void Delete(IXmlFileSpec spec);
	}
}
