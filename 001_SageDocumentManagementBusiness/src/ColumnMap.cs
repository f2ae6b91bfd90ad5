using System.Collections;
using System.Data;

using Sage.Data.CRE;
using Sage.Xml;
using Sage.DocumentManagement.Common;
using System.Xml;
using System.Text;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Maps column names to new column names.
	/// </summary>
	public class ColumnMap
	{
		/// <summary>
		/// Column name to new column name
		/// </summary>
		private Hashtable _columnMap;

		#region Constructor
		public ColumnMap()
		{
			_columnMap = new Hashtable();
		}
		#endregion Constructor

		#region Public Methods

		public void LoadFrom(XmlNode node, ServiceManager serviceManager)
		{
			XmlNodeList nodeList = node.SelectNodes("./Column");

			string key;
			string value;
			foreach(XmlNode columnPairNode in nodeList)
			{
				key = XmlHelper.GetRequiredAttribute(columnPairNode, "ID");
				value = XmlHelper.GetRequiredAttribute(columnPairNode, "Value");

				serviceManager.ServiceState[LocalKeys.ContextXml] = columnPairNode.OuterXml;
				if(serviceManager.HasServiceId)
				{
					string k2 = serviceManager.GetStringResponse();
					if(k2 != null && k2 != string.Empty)
					{
						value = k2;
					}
				}

				_columnMap[Sanitize(key)] = Sanitize(value);
			}
		}

		/// <summary>
		/// Returns the new column name corresponding to columnName
		/// </summary>
		public string this[string key]
		{
			get
			{
				string value = _columnMap[Sanitize(key)] as string;
				return value;
			}
		}
		#endregion Public Methods

		#region Private and Protected Methods

		public void UpdateColumns(DataTable table)
		{
			string value; 
			foreach(DataColumn column in table.Columns)
			{
				value = this[Sanitize(column.ColumnName)];
				if(value != null)
				{
					
					column.ColumnName = value;
				}
			}
		}

		private string Sanitize( string input)
		{
			bool changeMade = false;
			char[] chars = input.ToCharArray();
			
			for(int x = 0; x < chars.Length; x++)
			{
				foreach( TokenReplaceEntry token in TokenReplaceMap)
				{
					if( chars[x] == token.Token )
					{
						chars[x] = token.Replace;
						changeMade = true;
						break;
					}
				}
			}
			if( changeMade )
			{
				StringBuilder output = new StringBuilder();
				output.Append(chars);
				return output.ToString();
			}
			return input;
		}

		/// <summary>
		/// A structure that specifies a character to find to allow for conforming to xmlspy schema documents
		/// </summary>
		struct TokenReplaceEntry
		{
			internal TokenReplaceEntry(char tok, char rep){Token = tok; Replace = rep;}
			internal char Token;
			internal char Replace;
		}

		//set of character replacements for xmlspy conformance
		static TokenReplaceEntry[] TokenReplaceMap = 
			{
				 new TokenReplaceEntry('.', ' ')
			};

		#endregion Private and Protected Methods
	}
}
