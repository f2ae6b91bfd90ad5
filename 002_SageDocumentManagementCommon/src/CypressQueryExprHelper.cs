using System;

namespace Sage.DocumentManagement.Common
{
	/// <summary>Utility class to use for generating Cypress query expressions.</summary>
	public class CypressQueryExprHelper
	{
		public static string AllDocs()
		{
			return string.Format("[{0}] > 0", 
				"Document Logical Page Count");
		}

		public static string DocId( string docId )
		{
			return string.Format("[{0}]=\"{1}\"", 
				"TS_DM_DocID", docId);
		}

		public static string DocType( string docType )
		{
			return string.Format("[{0}]=\"{1}\"", 
				"CP_DM_TYPE", docType);
		}

		public static string GetQuotedCypressExpression( string cypExprIn )
		{
			if ( cypExprIn == "" )
				return "";

			string cypExprOut = cypExprIn;

			// Cypress escape output indicator is a double quote.
			// Cypress interprets a single double-quote as the escape character
			// to escape a double-quote inside of a double quoted string
			// (e.g. \"\"This string is double quoted.\"\").
			// Cypress only supports double quotes, no other quote variations.
			cypExprOut = cypExprOut.Replace("\"", "\"\"" );

			// for UTF-8, oem852, and cp1250
			cypExprOut = cypExprOut.Replace("“", "““" );
			cypExprOut = cypExprOut.Replace("”", "””" );
			
			cypExprOut = "\"" + cypExprOut + "\"";
			
			return cypExprOut;
		}
	}
}
