using System.Xml.XPath;
using System.Xml;
using System.IO;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Holds whether the proxy macros are enabled.
	/// </summary>
	public class ActiveProxy
	{
		private bool _active = false;
		private ActiveProxy(){}

		public ActiveProxy(bool active)
		{
			_active = active;
		}

		/// <summary>
		/// This c-tor assumes that ServiceState[LocalKeys.ContextXml] contains the 
		/// active proxy xml.  The correct service message handler must have set
		/// the contextxml before calling this c-tor
		/// </summary>
		/// <param name="serviceManager"></param>
		public ActiveProxy(ServiceManager serviceManager)
		{
			//get the ContextXml
			string request = serviceManager.ServiceState[LocalKeys.ContextXml] as string;
			//make a navigator for it.
			XPathDocument doc = new XPathDocument(new StringReader(request));
			XPathNavigator navigator = doc.CreateNavigator();

			//read in the active flag
			XPathNodeIterator iterator = navigator.Select(@"//@Value");
			if(iterator.MoveNext())
			{
				//get the attribute value
				string eval = iterator.Current.Value;

				// An attribute value of null request the _active value from the server
				// This should only be used in early connections where the server
				// cannot load its configuration file
				if( eval == "null" )
				{
					_active = serviceManager.GetBooleanResponse();
					serviceManager.ServiceState.Clear(ServiceStateScope.Local);
				}
				else if(eval == "true" || eval == "false")
				{
					_active = XmlConvert.ToBoolean(eval);
				}
			}
		}

		/// <summary>
		/// Returns/sets whether or not the proxy macros are enabled
		/// </summary>
		public bool Active
		{
			get{return _active;}
			set{ _active = value; }
		}

		/// <summary>
		/// override this the return xml compliant strings
		/// </summary>
		/// <returns>the active flag as an xml boolean</returns>
		public override string ToString()
		{
			return XmlConvert.ToString(_active);
		}

		/// <summary>
		/// returns xml containing state of the proxy
		/// </summary>
		public string OuterXml
		{
			get
			{
				return string.Format("<Active Value='{0}'></Active>", this.ToString());
			}
		}
	}
}
