// Stand-in for the suite framework's Sage.Xml helpers (XmlDocumentBuilder, XmlHelper, XPathHelper):
// small wrappers over System.Xml that build documents and read required / optional attributes.
// Only the members the seven parts call.
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace Sage.Xml
{
	/// <summary>
	/// Builds elements and attributes into one XmlDocument.
	/// </summary>
	public class XmlDocumentBuilder
	{
		private XmlDocument _document;

		public XmlDocumentBuilder(XmlDocument document)
		{
			if (document == null)
				throw new ArgumentNullException("document");
			_document = document;
		}

		/// <summary>The document being built.</summary>
		public XmlDocument Document
		{
			get { return _document; }
		}

		/// <summary>
		/// Creates an element named <paramref name="name"/> and appends it to <paramref name="parent"/>;
		/// with a null parent it becomes the document's root element.
		/// </summary>
		public XmlNode CreateElement(XmlNode parent, string name)
		{
			XmlElement element = _document.CreateElement(name);
			if (parent == null)
				_document.AppendChild(element);
			else
				parent.AppendChild(element);
			return element;
		}

		/// <summary>
		/// Sets attribute <paramref name="name"/> on <paramref name="node"/> to <paramref name="value"/>
		/// (an attribute of the same name is replaced).
		/// </summary>
		public void AddAttribute(XmlNode node, string name, string value)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			XmlAttribute attribute = _document.CreateAttribute(name);
			attribute.Value = value;
			node.Attributes.Append(attribute);
		}

		/// <summary>
		/// Parses <paramref name="xml"/> (one element or several siblings, an XML declaration allowed)
		/// and appends its nodes as children of <paramref name="parent"/>.
		/// </summary>
		public void AddElementsFromXml(XmlNode parent, string xml)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			settings.IgnoreWhitespace = true;
			using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
			{
				reader.MoveToContent();
				while (!reader.EOF)
				{
					XmlNode node = _document.ReadNode(reader);
					if (node == null)
						break;
					if (node.NodeType != XmlNodeType.XmlDeclaration)
						parent.AppendChild(node);
				}
			}
		}
	}

	/// <summary>
	/// Attribute access on XmlNode.
	/// </summary>
	public sealed class XmlHelper
	{
		private XmlHelper() {}

		public static bool AttributeExists(XmlNode node, string name)
		{
			return node != null && node.Attributes != null && node.Attributes[name] != null;
		}

		/// <summary>
		/// Value of attribute <paramref name="name"/>; XmlException when the node does not have it.
		/// </summary>
		public static string GetRequiredAttribute(XmlNode node, string name)
		{
			if (!AttributeExists(node, name))
			{
				string element = (node == null) ? "(null)" : node.Name;
				throw new XmlException(string.Format("Required attribute '{0}' is missing on element '{1}'.", name, element));
			}
			return node.Attributes[name].Value;
		}
	}

	/// <summary>
	/// Attribute access on the current node of an XPathNodeIterator.
	/// </summary>
	public sealed class XPathHelper
	{
		private XPathHelper() {}

		public static bool AttributeExists(XPathNodeIterator iterator, string name)
		{
			if (iterator == null || iterator.Current == null)
				return false;
			XPathNavigator navigator = iterator.Current.Clone();
			return navigator.MoveToAttribute(name, string.Empty);
		}

		/// <summary>
		/// Value of attribute <paramref name="name"/> of the iterator's current node; XmlException when missing.
		/// </summary>
		public static string GetRequiredAttribute(XPathNodeIterator iterator, string name)
		{
			if (!AttributeExists(iterator, name))
			{
				string element = (iterator == null || iterator.Current == null) ? "(null)" : iterator.Current.Name;
				throw new XmlException(string.Format("Required attribute '{0}' is missing on element '{1}'.", name, element));
			}
			return iterator.Current.GetAttribute(name, string.Empty);
		}
	}
}
