using System;
using Cypress.DVA;

namespace Sage.DocumentManagement.Common
{
	public class CypressAdapterHelper
	{

		public static void GetStringArrayForObject(
			object		ObjArraySrc,	
			out string[]	StringArrayDest	)
		{
			if (ObjArraySrc == null)
			{
				StringArrayDest = null;
			}
			else
			{
				StringArrayDest = new string[((Array)ObjArraySrc).GetLength(0)];
				int currentIdx = 0;
				foreach( object o in (Array)ObjArraySrc )
				{
					StringArrayDest.SetValue( (string)o , currentIdx++ );
				}
			}
			
		}


		public static void GetIndexObjectsForDMIndexes(
			DMIndexes		IdxsSrc, 
			out object		objIndexNamesDest, 
			out object		objIndexValuesDest	)
		{
			if (IdxsSrc == null)
			{
				objIndexValuesDest = null;
				objIndexNamesDest = null;
			}
			else
			{
				int totalNumValues = IdxsSrc.GetNumberOfValues();
				objIndexValuesDest = new object[totalNumValues];
				objIndexNamesDest = new object[totalNumValues];
				int currValue = 0;
				foreach( object key in IdxsSrc.Keys)
				{
					DMIndexValues		vals = (DMIndexValues)IdxsSrc[key.ToString()];
					foreach( object current in vals)
					{
						if (current != null)
						{
							((Array)objIndexValuesDest).SetValue( current , currValue);
							((Array)objIndexNamesDest).SetValue( ((string)key) ,  currValue);
							currValue++;
						}
					}
				}
			}
		}

		public static DMIndexes GetDMIndexesForObjects(
			object		objIndexNamesSrc, 
			object		objIndexValuesSrc	)
		{
			DMIndexes DMIndexesDest = null;
			if (objIndexNamesSrc != null && objIndexValuesSrc != null )
			{
				DMIndexesDest = new DMIndexes();
				Array		objIndexNames = (Array)objIndexNamesSrc;
				Array		objIndexValues = (Array)objIndexValuesSrc;
				for (int i=0; i < objIndexNames.Length; i++)
				{
					string keyForIndex =  objIndexNames.GetValue(i).ToString();
					object currentVal = objIndexValues.GetValue(i);
					DMIndexesDest.Add(keyForIndex, currentVal);
				}
			}
			return DMIndexesDest;
		}

		public static DMQueryResults GetDMQueryResultsForObjects(
			object		objDocIDs, 
			CypressDocType		docType	)
		{
			DMQueryResults		results = null;
			if (objDocIDs != null) 
			{
				results = new DMQueryResults();
				Array		docIds = (Array)objDocIDs;
				for (int i=0; i < docIds.Length; i++)
				{
					int currentDocId = Convert.ToInt32(docIds.GetValue(i));
					results.Add(new CypressDocId(currentDocId, docType));
				}
			}
			return results;
		}


		/// <summary>
		/// Parses a DocuVault connection string.  These connection strings are
		/// of the form "DocuVaultName@DocuVaultMachineName".  This function
		/// will take a connection string and split it up into DocuVault
		/// name and dvServerName name.
		/// </summary>
		/// <param name="fullDvConn">A DocuVault connection string of the form "DocuVaultName@DocuVaultMachineName".</param>
		/// <param name="dVName">A reference to a standard string.  The DocuVault name from
		/// fullDvConn will be read into this object.</param>
		/// <param name="dVServerName">A reference to a standard string.  The dvServerName name from
		/// fullDvConn will be read into this object.</param>
		public static void ParseConnectionString( 	
			string	fullDvConn,
			out string dVName,
			out string dVServerName)
		{
			//find the '@' position and split out 
			int atPos = fullDvConn.IndexOf("@");
			dVName = fullDvConn.Substring(0, atPos);
			dVServerName = fullDvConn.Substring(atPos+1);
		}
	}
}
