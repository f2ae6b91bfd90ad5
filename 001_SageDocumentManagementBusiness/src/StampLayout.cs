/*
 * The stamp layouts: the stamps DM draws on documents (the received stamp "Received" and the coding
 * stamps the document types name), kept in the settings folder's Stamps.xml (the copy shipped in the
 * default settings folder is used while none has been saved):
 *   <Stamps>
 *     <Stamp Id="Received" Width="28" Height="5" DefaultFont="Arial" DefaultFontSize="8" DefaultFontStyle="Bold">
 *       <TextElement Id="Title"><Xpos>1</Xpos><Ypos>0</Ypos><Text>RECEIVED</Text></TextElement>
 *       <TextFieldElement Id="TS_DM_DateReceived" Label="false"><Xpos>1</Xpos><Ypos>2</Ypos><FieldLength>20</FieldLength></TextFieldElement>
 *     </Stamp>
 *   </Stamps>
 * Sizes and positions count character cells. An element without Font, FontSize or FontStyle uses the
 * stamp's defaults; an element's Id is the index whose value it shows (TextFieldElement).
 */
using System;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Business
{
	public class StampLayout
	{
		public StampLayout()
		{
		}

		public string Id
		{
			get { return _id; }
		}

		public int Width
		{
			get { return _width; }
		}

		public int Height
		{
			get { return _height; }
		}

		public string DefaultFont
		{
			get { return _defaultFont; }
		}

		public short DefaultFontSize
		{
			get { return _defaultFontSize; }
		}

		public FontStyle DefaultFontStyle
		{
			get { return _defaultFontStyle; }
		}

		public StampElementCollection Elements
		{
			get { return _elements; }
		}

		/// <summary>
		/// Whether a field of the stamp shows the index.
		/// </summary>
		public bool UsesIndex(string indexId)
		{
			foreach (StampElement element in _elements)
			{
				if (element is TextFieldElement && element.Id == indexId)
				{
					return true;
				}
			}
			return false;
		}

		internal void PopulateByXML(XPathNavigator stamp)
		{
			_id = stamp.GetAttribute("Id", "");
			if (_id.Length == 0)
			{
				throw new XmlException("A stamp has no Id.", null);
			}
			_width = XmlConvert.ToInt32(stamp.GetAttribute("Width", ""));
			_height = XmlConvert.ToInt32(stamp.GetAttribute("Height", ""));
			string font = stamp.GetAttribute("DefaultFont", "");
			if (font.Length > 0)
			{
				_defaultFont = font;
			}
			string fontSize = stamp.GetAttribute("DefaultFontSize", "");
			if (fontSize.Length > 0)
			{
				_defaultFontSize = XmlConvert.ToInt16(fontSize);
			}
			string fontStyle = stamp.GetAttribute("DefaultFontStyle", "");
			if (fontStyle.Length > 0)
			{
				_defaultFontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), fontStyle, true);
			}

			XPathNodeIterator children = stamp.SelectChildren(XPathNodeType.Element);
			while (children.MoveNext())
			{
				StampElement element;
				switch (children.Current.Name)
				{
					case "TextFieldElement":
						element = new TextFieldElement(_defaultFont, _defaultFontSize, _defaultFontStyle, Color.Black);
						break;
					case "TextElement":
						element = new TextElement(_defaultFont, _defaultFontSize, _defaultFontStyle, Color.Black);
						break;
					default:
						throw new XmlException(string.Format("Stamp {0} has an unknown element {1}.", _id, children.Current.Name), null);
				}
				element.PopulateByXML(children.Current);
				_elements.Add(element);
			}
		}

		private string _id = string.Empty;
		private int _width;
		private int _height;
		private string _defaultFont = "Arial";
		private short _defaultFontSize = 8;
		private FontStyle _defaultFontStyle = FontStyle.Regular;
		private readonly StampElementCollection _elements = new StampElementCollection();
	}

	/// <summary>
	/// Reads the stamp layouts: on a client through the DM server (the layouts are read on first use),
	/// on the server from its default settings folder (PopulateOnServerFromDefault).
	/// </summary>
	public class StampLayoutManager
	{
		public const string STAMPS_FILENAME = "Stamps.xml";

		public StampLayoutManager()
		{
		}

		/// <summary>
		/// The layout with the id, or null.
		/// </summary>
		public StampLayout GetStampById(string id)
		{
			if (_stamps == null)
			{
				Populate(new RemoteXmlPersist(), true);
			}

			foreach (StampLayout stamp in _stamps)
			{
				if (stamp.Id == id)
				{
					return stamp;
				}
			}
			return null;
		}

		public void PopulateOnServerFromDefault()
		{
			Populate(new LocalXmlPersist(), false);
		}

		private void Populate(IXmlFilePersist store, bool current)
		{
			IXmlFileInfo info = current ? store.GetXmlFileInfo(new XmlFileSpec("Settings", STAMPS_FILENAME)) : null;
			if (info == null || !info.Exists)
			{
				info = store.GetXmlFileInfo(new XmlFileSpec("DefaultSettings", STAMPS_FILENAME));
			}
			if (!info.Exists)
			{
				string msg = STAMPS_FILENAME + " not found.";
				throw new DmBaseException(msg, new System.IO.FileNotFoundException(msg));
			}

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(info.Xml);
			System.Collections.ArrayList stamps = new System.Collections.ArrayList();
			XPathNodeIterator it = doc.CreateNavigator().Select("/Stamps/Stamp");
			while (it.MoveNext())
			{
				StampLayout stamp = new StampLayout();
				stamp.PopulateByXML(it.Current);
				stamps.Add(stamp);
			}
			_stamps = stamps;
		}

		private System.Collections.ArrayList _stamps;
	}
}
