/*
 * Defines the two kinds of stamp element that a stamp layout holds: a field element that draws an
 * index label followed by a blank line of fixed length, and a plain text element. Each
 * PopulateByXML calls the base version first to read Id, position and color, then reads its own
 * attributes and child nodes. FieldLength is required for field elements and Text for text
 * elements, and a missing one throws XmlException. Font settings are optional, so a missing one
 * keeps whatever value the constructor set.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Xml.XPath;

using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// A stamp element that has index fields. This element is converted to a label
	/// and a blank line on the image.
	/// </summary>
	public class TextFieldElement : StampElement
	{
		private string _font;
		private Int16 _fontSize;
		private FontStyle _fontStyle;
		private bool _label=true;

		private Int16 _fieldLength;
		private bool _fieldLine=true;

		private bool _showOnDialog=true;

		/// <summary>
		/// Repeats the field initializers, so every instance starts with its label, line and dialog
		/// display turned on until the XML turns them off.
		/// </summary>
		public TextFieldElement()
		{
			Label = true;
			FieldLine = true;
			ShowOnDialog = true;
		}

		/// <summary>
		/// Chains to this() so the three flags are set before the font settings are applied.
		/// </summary>
		public TextFieldElement(string font, Int16 fontSize, FontStyle fontStyle, Color fontColor)
			: this()
		{
			Font = font;
			FontSize = fontSize;
			FontStyle = fontStyle;

			Color = fontColor;
		}

		public bool  Label
		{
			get
			{ return _label;}
			set
			{_label = value;}
		}

		public bool  FieldLine
		{
			get
			{ return _fieldLine;}
			set
			{_fieldLine = value;}
		}

		public bool  ShowOnDialog
		{
			get
			{ return _showOnDialog;}
			set
			{_showOnDialog = value;}
		}

		public string  Font
		{
			get
			{ return _font;}
			set
			{_font = value;}
		}

		public Int16  FontSize
		{
			get
			{ return _fontSize;}
			set
			{_fontSize = value;}
		}

		public FontStyle  FontStyle
		{
			get
			{ return _fontStyle;}
			set
			{_fontStyle = value;}
		}

		/// <summary>
		/// Counts in character-cell units, not pixels: with Xposition 2 and FieldLength 10, the
		/// field line ends at cell 12.
		/// </summary>
		public Int16  FieldLength
		{
			get
			{ return _fieldLength;}
			set
			{_fieldLength = value;}
		}

		public override void PopulateByXML(XPathNavigator node)
		{
			// The base call runs first so that Id is set before it is used in the FieldLength
			// error message.
			base.PopulateByXML(node);

			string sLabel = node.GetAttribute("Label", "");
			// An absent or empty attribute keeps the default of true; XmlConvert.ToBoolean accepts
			// only "true", "false", "1" or "0" and throws on anything else.
			if(sLabel.Length > 0)
			{
				Label = XmlConvert.ToBoolean(sLabel);
			}

			string sFieldLine = node.GetAttribute("FieldLine", "");
			if(sFieldLine.Length > 0)
			{
				FieldLine = XmlConvert.ToBoolean(sFieldLine);
			}

			string sShowOnDialog = node.GetAttribute("ShowOnDialog", "");
			if(sShowOnDialog.Length > 0)
			{
				ShowOnDialog = XmlConvert.ToBoolean(sShowOnDialog);
			}

			XPathNodeIterator o = node.SelectChildren("FieldLength", "");
			if (o.MoveNext())
			{
				// Throws if the value is not numeric or falls outside the Int16 range.
				FieldLength = XmlConvert.ToInt16(o.Current.Value);
			}
			else
			{
				string errMsg = "FieldLength field is not defined for element " + Id;
				throw new XmlException(errMsg);
			}

			o = node.SelectChildren("Font", "");
			if(o.MoveNext())
			{
				Font = o.Current.Value;
			}

			o = node.SelectChildren("FontSize", "");
			if(o.MoveNext())
			{
				FontSize = XmlConvert.ToInt16(o.Current.Value);
			}

			o = node.SelectChildren("FontStyle", "");
			if(o.MoveNext())
			{
				// Parsing ignores case and accepts comma-separated names such as "Bold, Italic",
				// which combine into a single FontStyle value.
				FontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), o.Current.Value, true);
			}
		}
	}

	/// <summary>
	/// A stamp element with text.
	/// </summary>
	public class TextElement : StampElement
	{
		private string _font;
		private Int16 _fontSize;
		private FontStyle _fontStyle;
		private string _text;

		public TextElement()
		{
		}

		/// <summary>
		/// Does not chain to the parameterless constructor because this type has no flags that need
		/// setting.
		/// </summary>
		public TextElement(string font, Int16 fontSize, FontStyle fontStyle, Color fontColor)
		{
			Font = font;
			FontSize = fontSize;
			FontStyle = fontStyle;

			Color = fontColor;
		}

		public string  Font
		{
			get
			{ return _font;}
			set
			{_font = value;}
		}

		public Int16  FontSize
		{
			get
			{ return _fontSize;}
			set
			{_fontSize = value;}
		}

		public FontStyle  FontStyle
		{
			get
			{ return _fontStyle;}
			set
			{_fontStyle = value;}
		}

		public string  Text
		{
			get
			{ return _text;}
			set
			{_text = value;}
		}

		public override void PopulateByXML(XPathNavigator node)
		{
			base.PopulateByXML(node);

			XPathNodeIterator o = node.SelectChildren("Font", "");
			if(o.MoveNext())
			{
				Font = o.Current.Value;
			}

			o = node.SelectChildren("FontSize", "");
			if(o.MoveNext())
			{
				FontSize = XmlConvert.ToInt16(o.Current.Value);
			}

			o = node.SelectChildren("FontStyle", "");
			if(o.MoveNext())
			{
				FontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), o.Current.Value, true);
			}

			// Text is required, unlike the font settings above it.
			o = node.SelectChildren("Text", "");
			if(o.MoveNext())
			{
				Text = o.Current.Value;
			}
			else
			{
				string errMsg = "The text field for TextElement " +Id+"is missing.";
				throw new XmlException(errMsg);
			}
		}
	}
}
