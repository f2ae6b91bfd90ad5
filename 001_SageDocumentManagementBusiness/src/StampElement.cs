using System.Drawing;
using System.Xml.XPath;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// A stamp element is a sub element on the stamp.
	/// It can be a text label, index (with label or without), or a combination of them
	/// </summary>
	public abstract class StampElement
	{
		private string	 _id;

		private int _xpos;
		private int _ypos;
		private Color _color;


		protected StampElement()
		{
		}

		public string  Id
		{
			get
			{ return _id;}
			set
			{_id = value;}
		}

		public int Xposition
		{
			get
			{ return _xpos;}
			set
			{_xpos = value;}
		}

		public int Yposition
		{
			get
			{return _ypos;}
			set
			{_ypos = value;}
		}

		public Color Color
		{
			get
			{ return _color;}
			set
			{_color = value;}
		}

		public virtual void PopulateByXML(XPathNavigator node)
		{
			//get the id of the element
			Id = node.GetAttribute("Id", "");
			if(Id.Length<=0)
			{
				throw new System.Xml.XmlException("The id field of the element of the Stamp is missing.", null);
			}

			//get the Xposition
			XPathNodeIterator o = node.SelectChildren("Xpos", "");
			if(o.MoveNext())
			{
				Xposition = System.Xml.XmlConvert.ToInt32(o.Current.Value);
			}
			else
			{
				string errMsg = "The Xpos field of the element "+ Id +" is missing.";
				throw new System.Xml.XmlException(errMsg, null);
			}

            //Get the Ypos
			o = node.SelectChildren("Ypos", "");
			if(o.MoveNext())
			{
				Yposition = System.Xml.XmlConvert.ToInt32(o.Current.Value);
			}
			else
			{
				string errMsg = "The Ypos field of the element "+ Id +" is missing.";
				throw new System.Xml.XmlException(errMsg, null);
			}

			//Get the color
			o = node.SelectChildren("Color", "");
			if(o.MoveNext())
			{
				Color = Color.FromName(o.Current.Value);

				if(!Color.IsKnownColor)
					Color = Color.Black;
			}
		}
	}
}
