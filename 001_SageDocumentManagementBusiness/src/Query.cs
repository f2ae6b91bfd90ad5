/*
 * Models a document query as an ordered list of QueryCondition entries, each carrying a join
 * operator, parenthesis counts, an index name, a comparison operator and a value. Conditions are
 * added, removed or cleared through Query, which flags itself Modified on each change.
 * PopulateByXMLString and ToXMLString read and write the same DMQuery XML layout. Validate checks
 * each condition and the parenthesis balance, and ToCypressExpression builds nothing until
 * Validate passes; QueryCollection holds queries and finds them by name regardless of case.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Runtime.InteropServices;
using Sage.Data.CRE;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
    public class Query
    {
        public const string QUERY_VALIDATE_ERROR_UNMATCHED_OPENING_PARENS = "The query has an unmatched opening parenthesis.";
        public const string QUERY_VALIDATE_ERROR_UNMATCHED_CLOSING_PARENS = "The query has an unmatched closing parenthesis.";

        private string                     _queryName;
        private QueryType                  _queryType;

        private DateTime                   _timeStamp;


        /* All documents in DM are either an image, incoming email, or transaction history */
        private CypressDocType             _queryTarget = CypressDocType.Document;

        /// <summary>
        /// Order matters: each condition's join operator and parentheses apply relative to the
        /// conditions before it.
        /// </summary>
        private QueryConditionCollection   _conditions;
        private IndexList                  _indexList;
        /// <summary>
        /// Set by every mutating method and reset after loading from XML, so it reports changes
        /// made since the last load.
        /// </summary>
        private bool                       _modified = false;

        private StringCollection           _LoadFailures = new StringCollection();

        /* ------------------------------------------------- */

        [ComVisible(false)]
        public enum QueryType : int
        {
            /// <summary>
            /// The member names are written to XML by ToXMLString and parsed back
            /// case-insensitively by PopulateByXMLString, so renaming a member breaks saved
            /// queries.
            /// </summary>
            SystemQuery = 1,
            UserQuery = 2,
            ProgrammaticQuery = 3,
            QBE = 4,
            Standalone = 5,
            EditorPane = 6
        };

        /* ------------------------------------------------- */

        public Query()
        {
            _conditions = new QueryConditionCollection();
        }


        public string QueryName
        {
            get
            {
                return _queryName; 
            }
            set 
            {
                _queryName = value; 
            }
        }

        public QueryType Type
        {
            get
            {
                return _queryType; 
            }
            set 
            {
                _queryType = value; 
            }
        }

        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp; 
            }
            set 
            {
                _timeStamp = value; 
            }
        }

        public IndexList IndexListReference
        {
            get { return _indexList; }
            set { _indexList = value; }
        }

        public bool Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }

        public StringCollection LoadFailures
        {
            get { return _LoadFailures; }
            set { _LoadFailures = value; }
        }

        public CypressDocType QueryTarget
        {
            get 
            { 
                return _queryTarget; 
            }
        }

        /* internal methods and properties --------------------------------------- */

        internal QueryConditionCollection Conditions
        {
            get { return _conditions; }
        }

        public void AddDocIDCondition(string docID)
        {
            // Adds an equality test on the "Document ID" index, joined with And and with no
            // parentheses.
            AddCondition("Document ID", ComparisonOperatorEnum.Is, docID);
        }

        public void AddCondition(QueryCondition qc)
        {
            // Points the condition back at this query before storing it; the other overloads pass
            // the query to the constructor instead.
            qc.QueryContainer = this;
            _conditions.Add(qc);
            _modified = true;
        }

        public void AddCondition(string comparisonIndex, ComparisonOperatorEnum comparisonOperator, string comparisonValue)
        {
            AddCondition(JoinOperatorEnum.And, 0, comparisonIndex, comparisonOperator, comparisonValue, 0);
        }

        public void AddCondition(short numLeftParends, string comparisonIndex, ComparisonOperatorEnum comparisonOperator, string comparisonValue, short numRightParends)
        {
            AddCondition(JoinOperatorEnum.And, numLeftParends, comparisonIndex, comparisonOperator, comparisonValue, numRightParends);
        }

        public void AddCondition(JoinOperatorEnum joinOperator, string comparisonIndex, ComparisonOperatorEnum comparisonOperator, string comparisonValue)
        {
            AddCondition(joinOperator, 0, comparisonIndex, comparisonOperator, comparisonValue, 0);
        }

        public void AddCondition(JoinOperatorEnum joinOperator, short numLeftParends, string comparisonIndex, ComparisonOperatorEnum comparisonOperator, string comparisonValue, short numRightParends)
        {
            QueryCondition qc = new QueryCondition(this, joinOperator, numLeftParends, comparisonIndex, comparisonOperator, comparisonValue, numRightParends);
            _conditions.Add(qc);
            _modified = true;
        }


        /// <summary>
        /// After the first condition is removed, the new first condition's join operator is forced
        /// to And. Example: with conditions A and (Or B), removing index 0 leaves B with And.
        /// </summary>
        public void RemoveCondition(int index)
        {
            _conditions.RemoveAt(index);

            if (index == 0 && NumConditions() > 0 && _conditions[0].JoinOperator != JoinOperatorEnum.And)
            {
                _conditions[0].JoinOperator = JoinOperatorEnum.And;
            }

            _modified = true;
        }

        /// <summary>
        /// Keeps every condition and empties only its value; Modified changes only when at least
        /// one condition exists.
        /// </summary>
        public void Clear()
        {
            foreach (QueryCondition qc in _conditions)
            {
                qc.ComparisonValue = string.Empty;
                _modified = true;
            }
        }

        public void RemoveAllConditions()
        {
            _conditions.Clear();
            _modified = true;
        }

        public QueryCondition GetCondition(int index)
        {
            return _conditions[index];
        }

        public int NumConditions()
        {
            return _conditions.Count;
        }

        public int IndexOfCondition(QueryCondition qc)
        {
            return _conditions.IndexOf(qc);
        }

        public bool IsFirstCondition(QueryCondition qc)
        {
            return IndexOfCondition(qc) == 0;
        }

        /// <summary>
        /// The first active condition is the first with a non-empty value; when none has one,
        /// firstActive stays -1.
        /// </summary>
        public bool IsFirstActiveCondition(QueryCondition qc)
        {
            int firstActive = -1;

            for (int i = 0; (firstActive == -1) && (i < NumConditions()); i++)
            {
                if (_conditions[i].ComparisonValue.Length > 0)
                    firstActive = i;
            }
            return IndexOfCondition(qc) == firstActive;
        }

        /// <summary>
        /// Loads the first DMQuery element found anywhere in the string. QueryTarget is optional
        /// and keeps its current value when absent, while QueryName and QueryType are required.
        /// Conditions are appended to any already held, and every error, including the
        /// XmlExceptions raised here, is rethrown as DmBaseException.
        /// </summary>
        public void PopulateByXMLString(string xmlString)
        {

            try
            {
                XPathDocument pathDocument;
                using (StringReader textReader = new StringReader(xmlString))
                {
                    pathDocument = new XPathDocument(textReader);
                }
                XPathNavigator xpn = pathDocument.CreateNavigator();
                XPathNodeIterator it2 = xpn.Select("//DMQuery");
                if (!it2.MoveNext())
                {
                    throw new XmlException("No DMQuery defined in the xml.");
                }

                xpn = it2.Current;
                XPathNodeIterator it3 = xpn.SelectChildren(@"QueryTarget", "");
                if (it3.MoveNext())
                {
                    _queryTarget = CypressDocId.TypeFromString(it3.Current.Value);
                }

                xpn = it2.Current;
                it3 = xpn.SelectChildren(@"QueryName", "");
                if (it3.MoveNext())
                {
                    QueryName = it3.Current.Value;
                }
                else
                {
                    string exceptionMsg = "QueryName element is undefined in xml.";
                    throw new XmlException(exceptionMsg);
                }
                it3 = xpn.SelectChildren(@"QueryType", "");
                if (it3.MoveNext())
                {
                    Type = (QueryType)Enum.Parse(typeof(QueryType), it3.Current.Value, true);
                }
                else
                {
                    string exceptionMsg = "QueryType element is undefined for query " + QueryName;
                    throw new XmlException(exceptionMsg);
                }

                // The leading // searches the whole document from its root, not only the children
                // of the selected DMQuery.
                it3 = xpn.Select("//QueryCondition");
                while (it3.MoveNext())
                {
                    QueryCondition qc = new QueryCondition(this);
                    // The clone gives each condition a navigator fixed on its own element, which
                    // later MoveNext calls do not move.
                    qc.PopulateByXML(it3.Current.Clone());
                    AddCondition(qc);
                }
            }
            catch (Exception ex)
            {
                throw new DmBaseException("System exception", ex);
            }

            // Cleared last because AddCondition above set it while loading.
            _modified = false;
        }

        /// <summary>
        /// Returns false with errorIndex at the offending condition. An empty query fails at index
        /// 0; otherwise conditions are checked in order and the first failure stops the checking.
        /// </summary>
        public bool Validate(out int errorIndex, out string errorString)
        {
            bool result = true;

            errorIndex = 0;
            errorString = string.Empty;

            if (NumConditions() <= 0)
            {
                errorIndex = 0;
                errorString = "The query has no conditions.";

                return false;
            }

            // Validate each individual condition
            for (int count = 0; result && (count < NumConditions()); count++)
            {
                result = _conditions[count].Validate(ref errorString);
                if (!result)
                {
                    errorIndex = count;
                }
            }

            // Validate the parenthesis balance
            if (result)
            {
                // parenCount is the running depth; zeroIndex is the last condition where the depth
                // returned to zero.
                int parenCount = 0;
                int zeroIndex = -1;

                for (int i = 0; result && (i < NumConditions()); i++)
                {
                    parenCount += _conditions[i].NumLeftParends;
                    parenCount -= _conditions[i].NumRightParends;

                    if (parenCount == 0)
                    {
                        zeroIndex = i;
                    }

                    // A negative depth means a closing parenthesis with no opener. Setting result
                    // stops the loop, so the check below does not overwrite this error.
                    if (parenCount < 0)
                    {
                        result = false;
                        errorIndex = i;
                        errorString = QUERY_VALIDATE_ERROR_UNMATCHED_CLOSING_PARENS;
                    }
                }

                // Leftover open depth is blamed on the condition after the last balanced point.
                // Example: left/right counts (1,0), (0,1), (1,0), (0,0) give depths 1, 0, 1, 1, so
                // zeroIndex is 1 and errorIndex is 2; with no balanced point the index is 0.
                if (parenCount > 0)
                {
                    result = false;
                    errorIndex = zeroIndex + 1;
                    errorString = QUERY_VALIDATE_ERROR_UNMATCHED_OPENING_PARENS;
                }
            }

            return result;
        }

        /// <summary>
        /// Writes a standalone DMQuery document. QueryTarget is omitted when it is Document, which
        /// matches the initial value of a new Query on read.
        /// </summary>
        public string ToXMLString()
        {
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

            xmlWriter.WriteStartDocument(true);

            xmlWriter.WriteStartElement("DMQuery");
            xmlWriter.WriteElementString("QueryName", QueryName);
            xmlWriter.WriteElementString("QueryType", Type.ToString());
            if (_queryTarget != CypressDocType.Document)
                xmlWriter.WriteElementString("QueryTarget", CypressDocId.TypeAsString(_queryTarget));

            foreach (QueryCondition qc in _conditions)
            {
                qc.ToXMLString(xmlWriter);
            }

            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndDocument();

            xmlWriter.Close();

            return stringWriter.ToString();
        }

        /* Convert query to a Cypress expression, FormatAsDouble is for sorting */
        public string ToCypressExpression(bool FormatAsDouble)
        {
            int errorIndex;
            string errorString;

            if (!Validate(out errorIndex, out errorString))
            {
                string ErrorMessage = string.Concat("Error in query validation at condition indexed ", errorIndex, ": ", errorString);
                throw new DmBaseException(ErrorMessage);
            }

            StringBuilder cypressExpression = new StringBuilder();

            // Fetch query conditions for each tab
            for (int i = 0; i < _conditions.Count; ++i)
            {
                // Based on output length rather than position, so when earlier conditions produce
                // no text, the first condition that does is treated as first.
                bool NotFirstElement = cypressExpression.Length > 0;
                string condExpression = _conditions[i].ToCypressExpression(NotFirstElement, FormatAsDouble);

                if (condExpression.Length > 0)
                {
                    if (cypressExpression.Length > 0)
                        cypressExpression.Append(" ");

                    cypressExpression.Append(condExpression);
                }
            }

            if (cypressExpression.Length == 0)
                cypressExpression.Append(CypressQueryExprHelper.AllDocs());

            return cypressExpression.ToString();
        }
    }

    /// <summary>
    ///  Query object container
    /// </summary>
    public class QueryCollection : System.Collections.CollectionBase
    {
        public Query this[int index]
        {
            get
            {
                return (Query)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Compares lower-cased names and returns the first match, or null when none matches.
        /// </summary>
        public Query this[string name]
        {
            get 
            {
                Query result = null;

                foreach (Query q in List) 
                {
                    if (q.QueryName.ToLower() == name.ToLower())
                    {
                        result = q;
                        break;
                    }
                }

                return result;
            }
            // Replaces the first query whose name matches case-insensitively, or appends value
            // when none does. Example: setting ["open"] when "Open" exists replaces it at the same
            // position.
            set 
            {
                bool match = false;

                for(int i = 0; i < List.Count; i++) 
                {
                    if (((Query)List[i]).QueryName.ToLower() == name.ToLower()) 
                    {
                        List[i] = value;
                        match = true;
                        break;
                    }
                }

                if (!match) 
                    List.Add(value);
            }
        }

        /// <summary>
        /// Returns the index at which the query was stored.
        /// </summary>
        public int Add(Query query)
        {
            return List.Add(query);
        }

        public bool Contains(Query query)
        {
            return List.Contains(query);
        }

        public int IndexOf(Query query)
        {
            return List.IndexOf(query);
        }

        public void Insert(int index, Query query)
        {
            List.Insert(index, query);
        }

        public void Remove(Query query)
        {
            List.Remove(query);
        }
    }
}
