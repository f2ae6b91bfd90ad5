/*
 * Runs a document query for a DVA message. The query text comes from the message argument, and the
 * optional DocType field selects the search type, defaulting to documents. The results are
 * serialized to XML, escaped, and returned as a single QueryResultsXml parameter. A null or empty
 * argument returns an error response.
 */
using System;

using Sage.Configuration;

using Sage.Diagnostics;
using Sage.Messaging;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;

namespace Sage.DocumentManagement.Business
{
    internal class DVAQuery : IDVAUpdate
    {
        public String DoUpdate( Sage.Security.ImpersonateUser user, CypressDVAAdapterDocuments adapter, MessageTypeDescriptorReader reader, 
                                object msgArg, ConfigurationMediatorLight configMed )
        {
            String query = ( msgArg == null ) ? "" : msgArg.ToString();
            String docType = (reader["DocType"] != null) ? reader["DocType"] : "";
            
            // An empty query is rejected before any search; a null argument gives this same error.
            if ( query == "" )
            {
                return (new ErrorResponse(reader.MessageId, new DmDVUpdateException("Invalid input parameter."))).Xml;
            }

            // If docType is specified use this to determine the searchType, otherwise search for documents only.
            CypressDocType searchType = CypressDocType.Document;   // default search type
            if (docType != "")
            {
                // A non-empty DocType is converted by CypressDocId, and this replaces the Document
                // default.
                searchType = CypressDocId.TypeFromString(docType);
            }
            DMQueryResults queryResults = adapter.DoQuery( query, searchType, configMed.IndexList );

            SuccessResponse response = new SuccessResponse( "QueryResultsXml" );
            // The results XML is escaped because it travels as a string value inside the response
            // XML.
            ReturnParam rparam = new ReturnParam( "QueryResultsXml", XmlStringEscape.Escape( queryResults.ToXml() ), "xsd:string" );    
            response.ReturnParams.Add( rparam );

            return response.Xml;
        }
    }
}
