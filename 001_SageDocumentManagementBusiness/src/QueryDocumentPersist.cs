using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// QueryDocumentPersist implements IXmlDocumentPersist to save a Query object 
	/// to a query xml file.
	/// </summary>
	public class QueryDocumentPersist : IXmlDocumentPersist
	{
		/// <summary>
		/// Root xpath for the query format.
		/// </summary>
		private const string RootXPath = "//DMQuery";
		
		/// <summary>
		/// Query object that the persist methods will read/write to/from.
		/// </summary>
		private Query _query;

		/// <summary>
		/// Construct a QueryDocumentPersist without a Query object set.
		/// </summary>
		private QueryDocumentPersist()
		{
		}

		/// <summary>
		/// Construct a QueryDocumentPersist with a Query object set.  Used to
		/// write a query object to the Query xml format.
		/// </summary>
		/// <param name="query">The Query object to save to and IXmlDocumentPersist.</param>
		public QueryDocumentPersist(Query query)
		{
			_query = query;
		}
		
		#region IXmlDocumentPersist implementation
		
		/// <summary>
		/// Writes out the Query into an XmlDocument.
		/// </summary>
		/// <param name="xDoc">XmlDocument to load with the Query XML strings.</param>
		public void SaveTo(XmlDocument xDoc)
		{
			xDoc.RemoveAll();
			xDoc.LoadXml(CreateStringDoc());
		}

		/// <summary>
		/// Writes out the Query document into provided XmlNode from a new XmlDocument instance.
		/// </summary>
		/// <param name="xDoc">The XmlDocument the Query document is imported into.</param>
		/// <param name="parent">The node to append the Query document to.</param>
		public void SaveTo(XmlDocument xDoc, XmlNode parent)
		{
			XmlDocument tempDoc = new XmlDocument();
			tempDoc.LoadXml(CreateStringDoc());;
			parent.AppendChild(xDoc.ImportNode(tempDoc.DocumentElement, true));
		}

		/// <summary>
		/// Loads a query from the query xml format.
		/// </summary>
		/// <param name="xRoot">XmlNode that the Query object will be retreived from.</param>
		public void LoadFrom(XmlNode xRoot)
		{
			try
			{
				XPathNavigator xNav = xRoot.CreateNavigator();

				XPathNodeIterator query = xNav.SelectChildren("QueryName", "");
				bool moved = query.MoveNext();
				_query.QueryName = query.Current.Value;
				
				query = xNav.SelectChildren("QueryType", "");
				moved = query.MoveNext();
                _query.Type = (Query.QueryType) Enum.Parse(typeof(Query.QueryType), query.Current.Value, true);
			
				// we clear the load failures every time we load a query
				query = xNav.SelectChildren("QueryCondition", "");
				_query.LoadFailures.Clear();
				while(query.MoveNext())
				{
					try
					{
						QueryCondition queryCondition = new QueryCondition(_query);
						queryCondition.PopulateByXML(query.Current.Clone());
						_query.AddCondition(queryCondition);
					}
					catch (Exception e)
					{
						if(e.Message.Length > 0)
						{
							_query.LoadFailures.Add(e.Message);
						}
					}
				}
			}
			catch (Exception e)
			{
				throw new DmBaseException(string.Format("Error Loading Query: {0}", e.Message));
			}
			_query.Modified = false;
		}

		/// <summary>
		/// Returns the query format root element of the XmlDocument.
		/// </summary>
		/// <param name="xDoc">XmlDocument to select the query element from.</param>
		/// <returns>XmlElement with the query XML format.</returns>
		public XmlElement GetFragment(XmlDocument xDoc)
		{
			return xDoc.SelectSingleNode(RootXPath) as XmlElement;
		}

		#endregion


		/// <summary>
		/// Create the query format XML string.
		/// </summary>
		/// <returns>A string of XML as defined by the query XML schema.</returns>
		private string CreateStringDoc()
		{
			StringWriter fs = new StringWriter();
			XmlTextWriter xw = new XmlTextWriter(fs);
			
			xw.WriteStartDocument(true);
			xw.WriteStartElement("DMQuery");
			xw.WriteElementString("QueryName", _query.QueryName);
			xw.WriteElementString("QueryType", _query.Type.ToString());

			for(int i=0; i<_query.NumConditions(); ++i)
			{
				QueryCondition qc = _query.GetCondition(i);
				qc.ToXMLString(xw);
			}
        
			xw.WriteEndElement();
			xw.WriteEndDocument(); 
			xw.Close();

			return fs.ToString();
		}
	}
}
