/*
 * Holds CypressDocId entries and round-trips them through XML. ToXml writes one QueryResult
 * element per entry, and FromXml parses those elements back into new ids that it appends. Clone
 * and Merge copy entries from one list into another through Add.
 */
using System;
using System.Xml.XPath;
using System.Xml;
using Sage.Diagnostics;
using Sage.Xml;

namespace Sage.DocumentManagement.Common
{
    /// <summary>
    /// This class is a collection implementation for query results.
    /// </summary>
    public class DMQueryResults : DMArrayListBase, ICloneable
    {
        #region Public Methods

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DMQueryResults()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DMQueryResults(object val)
        {
            Add(val);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DMQueryResults(string qryResultsXml)
        {
            FromXml(qryResultsXml);
        }

        /// <summary>
        /// Clone this DMQueryResults object.
        /// </summary>
        public override object Clone()
        {
            // Builds a new list and re-adds each entry in order.
            DMQueryResults docIds = new DMQueryResults();
            foreach(object value in this)
            {
                docIds.Add(value);
            }
            return docIds;
        }

        /// <summary>
        /// Renders the collection in an Xml string.
        /// </summary>
        public string ToXml()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlDocumentBuilder builder = new XmlDocumentBuilder(xmlDoc);
            XmlNode nodeResults = builder.CreateElement(null, "DMQueryResults");
            XmlNode nodeResult;
            // The loop casts each entry to CypressDocId, so any other object stored through the
            // object constructor throws InvalidCastException here.
            foreach(CypressDocId docId in this)
            {
                nodeResult = builder.CreateElement(nodeResults, "QueryResult");
                builder.AddAttribute(nodeResult, "docType", CypressDocId.TypeAsString(docId.Type));
                builder.AddAttribute(nodeResult, "docId", docId.Id.ToString());
            }
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Initializes the collection using an xml string.
        /// </summary>
        public void FromXml(string qryResultXml)
        {
            ArgumentValidator.ValidateNonEmptyString(qryResultXml, "qryResultXml", "DMQueryResults::FromXml");
            XmlDocument xmlDoc;
            XmlNodeList resultNodes;
            string type;
            string id;
            CypressDocId docId;
            try
            {
                xmlDoc = new XmlDocument();
                // A null resolver stops external resources named in the input from being fetched
                // while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(qryResultXml);
                // The path finds QueryResult children of a DMQueryResults element at any depth,
                // which matches the layout ToXml writes.
                resultNodes = xmlDoc.SelectNodes("//DMQueryResults/QueryResult");
                foreach(XmlNode resNode in resultNodes)
                {
                    // A missing attribute makes the indexer return null, so .Value throws; the
                    // catch below rethrows it as DmBaseException. Entries added before the failure
                    // stay in the list.
                    type = resNode.Attributes["docType"].Value;
                    id = resNode.Attributes["docId"].Value;
                    // For example, docId="42" gives id 42, while "4.2" or text throws
                    // FormatException, which is wrapped the same way.
                    docId = new CypressDocId(Convert.ToInt32(id), CypressDocId.TypeFromString(type));
                    Add(docId);
                }
            }
            catch(Exception e)
            {
                string msg = string.Format("Caught exception parsing XML in DMQueryResults::FromXml:  {0}.", e.Message);
                throw new DmBaseException(msg);
            }
        }

        /// <summary>
        /// Merges the collection with another collection.
        /// </summary>
        public void Merge(DMQueryResults qryResultsToMerge)
        {
            // A null argument leaves this list unchanged.
            if(qryResultsToMerge == null)
            {
                return;
            }
            foreach(CypressDocId docId in qryResultsToMerge)
            {
                // Merge makes no duplicate check of its own; it appends in the other list's order.
                Add(docId);
            }
        }
    
        #endregion Public Methods
    }
}
