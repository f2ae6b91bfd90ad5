/*
 * Carries an IXmlFileInfo through a message: <XmlFileInfo Name="file.xml" Exists="true"
 * LastWriteTime="ticks">file text</XmlFileInfo>, the file's XML kept as escaped text.
 */
using System;
using System.Globalization;
using System.Xml;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Data
{
	public sealed class XmlFileInfoConvert
	{
		private XmlFileInfoConvert()
		{
		}

		/// <summary>
		/// Reads the form that ToXml writes. The file's text is taken only when Exists is true, so
		/// a missing file comes back with null Xml, while LastWriteTime is always parsed from
		/// invariant-culture ticks.
		/// </summary>
		public static IXmlFileInfo FromXml(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			XmlElement root = doc.DocumentElement;
			bool exists = XmlConvert.ToBoolean(root.GetAttribute(ExistsAttribute));
			DateTime lastWriteTime = new DateTime(Int64.Parse(root.GetAttribute(LastWriteTimeAttribute), CultureInfo.InvariantCulture));
			return new XmlFileInfo(exists, exists ? root.InnerText : null, lastWriteTime);
		}

		public static string ToXml(string name, IXmlFileInfo info)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement(RootElement);
			root.SetAttribute(NameAttribute, name);
			root.SetAttribute(ExistsAttribute, XmlConvert.ToString(info.Exists));
			root.SetAttribute(LastWriteTimeAttribute, info.LastWriteTime.Ticks.ToString(CultureInfo.InvariantCulture));
			// InnerText escapes the file's markup, so the XML travels as plain text inside the
			// element. A missing file gets no content, only its attributes.
			if (info.Exists)
			{
				root.InnerText = info.Xml;
			}
			doc.AppendChild(root);
			return root.OuterXml;
		}

		private const string RootElement = "XmlFileInfo";
		private const string NameAttribute = "Name";
		private const string ExistsAttribute = "Exists";
		private const string LastWriteTimeAttribute = "LastWriteTime";
	}
}
