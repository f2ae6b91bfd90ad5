/*
 * Models one condition of a saved document query, loads and saves it as a QueryCondition XML
 * element, and renders it as one clause of a bracketed search expression. Property setters mark
 * the owning Query as modified, so the parent must be set before any setter runs, and the
 * constructors set it first. Index ids are resolved through the parent's index list. Each index's
 * display type decides which comparison operators it may use and how its value is formatted in the
 * expression. A typed collection holds conditions for Query, and QueryFileWriter serialises a
 * whole Query to XML and stores it, with or without a timestamp concurrency check.
 */
namespace Sage.DocumentManagement.Business
{
	using System;
	using System.Collections;
	using System.Text;
	using System.Xml;
	using System.Xml.XPath;
    using Sage.DocumentManagement.Common;
    using Sage.DocumentManagement.Data;
    using Sage.DocumentManagement.Interfaces;

	public class QueryCondition
	{
		private const short MAX_PARENTHESES = 3;
		/// <summary>
		/// Half-width of the inclusive range used for Double comparisons; e.g. a value of 2.5 gives
		/// bounds of about 2.49999999 and 2.50000001.
		/// </summary>
		private const double delta = 1e-08;

		/// <summary>
		/// Defaults describe a bare condition: AND join, no brackets, no index, 'is' and an empty
		/// value; the XML and expression writers read ComparisonIndex.Id, so an index must be set
		/// before they run.
		/// </summary>
		private JoinOperatorEnum _joinOperator = JoinOperatorEnum.And;
		private short _numLeftParends = 0;
		private Index _comparisonIndex = null;
		private ComparisonOperatorEnum _comparisonOperator = ComparisonOperatorEnum.Is;
		private string _comparisonValue = String.Empty;
		private short _numRightParends = 0;

		/// <summary>
		/// Receives Modified = true from each setter that changes a value, and supplies the index
		/// list used for id lookups.
		/// </summary>
		private Query _parent = null;

		/// <summary>
		/// The index stays null until SetComparisonIndex, the ComparisonIndex setter or
		/// PopulateByXML supplies one.
		/// </summary>
		public QueryCondition(Query parent)
		{
			QueryContainer = parent;
		}

		public QueryCondition(Query parent, JoinOperatorEnum joinOperator, short numLeftParends,
			string comparisonIndexId, ComparisonOperatorEnum comparisonOperator, string comparisonValue,
			short numRightParends)
		{
			// The parent goes first because the setters below mark it modified and GetIndexById
			// looks indexes up through it; both fail without it.
			QueryContainer = parent;
			JoinOperator = joinOperator;
			NumLeftParends = numLeftParends;
			// _comparisonIndex is still null here, so the setter only stores the index and skips
			// the operator and value resets.
			ComparisonIndex = GetIndexById(comparisonIndexId);
			ComparisonOperator = comparisonOperator;
			ComparisonValue = comparisonValue;
			NumRightParends = numRightParends;
		}

		/// <summary>
		/// The cap of 3 that both bracket setters clamp to and that Validate checks against.
		/// </summary>
		public static short MaximumParenthesesAllowed
		{
			get
			{
				return 3;
			}
		}

		public JoinOperatorEnum JoinOperator
		{
			get
			{
				return _joinOperator;
			}
			set
			{
				// Modified is raised only on a real change, so assigning the same operator leaves
				// the query unmodified.
				if (_joinOperator != value)
				{
					_joinOperator = value;
					_parent.Modified = true;
				}
			}
		}

		public short NumLeftParends
		{
			get
			{
				return _numLeftParends;
			}
			set
			{
				if (_numLeftParends != value)
				{
					// Values above 3 are clamped, e.g. 5 stores 3; negative values are kept as
					// given and only Validate reports them.
					_numLeftParends = (value <= MaximumParenthesesAllowed)  ? value : MaximumParenthesesAllowed;
					_parent.Modified = true;
				}
			}
		}

		public Index ComparisonIndex
		{
			get
			{
				return _comparisonIndex;
			}
			set
			{
				Index oldIndex = _comparisonIndex;

				_comparisonIndex = value;
				// The first assignment, with no previous index, just stores the new one; later
				// assignments to a different id re-check the operator and value.
				if (oldIndex != null && oldIndex.Id != _comparisonIndex.Id)
				{
					// Keeps the operator legal for the new index, e.g. moving from CP_DM_TEXT with
					// 'contains' to a date index falls back to 'is'.
					if (!IsValidComparisonOperator(_comparisonIndex, _comparisonOperator))
					{
						_comparisonOperator = DefaultComparisonOperator(_comparisonIndex);
					}

					// The value is cleared when the display type changes, and also whenever the
					// new index is a list type, even if the old one was the same type.
					if (_comparisonIndex.DisplayType != oldIndex.DisplayType ||
						_comparisonIndex.DisplayType == Index.IndexDisplayType.SimpleList ||
					    _comparisonIndex.DisplayType == Index.IndexDisplayType.DataList)
					{
                        _comparisonValue = DefaultComparisonValue(_comparisonIndex);
					}
					// Raised only when the id changes; a first assignment or one with the same id
					// leaves Modified untouched.
					_parent.Modified = true;
				}
			}
		}

		public ComparisonOperatorEnum ComparisonOperator
		{
			get
			{
				return _comparisonOperator;
			}
			set
			{
				if (_comparisonOperator != value)
				{
					_comparisonOperator = value;
					_parent.Modified = true;
				}
			}
		}

		/// <summary>
		/// Uses the lower-case phrases of GetComparisonOperatorAsString; on set, an unrecognised
		/// phrase becomes 'is'.
		/// </summary>
		public string ComparisonOperatorAsString
		{
			get
			{
				return GetComparisonOperatorAsString(_comparisonOperator);
			}
			set
			{
				ComparisonOperatorEnum newValue = GetComparisonOperatorFromString(value);

				if (_comparisonOperator != newValue)
				{
					_comparisonOperator = newValue;
					_parent.Modified = true;
				}
			}
		}

		public string ComparisonValue
		{
			get
			{
				return _comparisonValue;
			}
			set
			{
				if (_comparisonValue != value)
				{
					_comparisonValue = value;
					_parent.Modified = true;
				}
			}
		}

		public short NumRightParends
		{
			get
			{
				return _numRightParends;
			}
			set
			{
				if (_numRightParends != value)
				{
					_numRightParends = (value <= MaximumParenthesesAllowed)  ? value : MaximumParenthesesAllowed;
					_parent.Modified = true;
				}
			}
		}

        /// <summary>
        /// Plain accessor: unlike the other setters it neither compares values nor raises Modified.
        /// </summary>
        public Query QueryContainer
		{
			get { return _parent; }
			set { _parent = value; }
		}

		/// <summary>
		/// The id is resolved first, so an unknown or hidden id throws before the current index is
		/// replaced.
		/// </summary>
		public void SetComparisonIndex(string indexId)
		{
			ComparisonIndex = GetIndexById(indexId);
		}

		/// <summary>
		/// Writes the backing fields directly, so loading neither raises Modified, clamps bracket
		/// counts nor resets operator and value; missing ComparisonIndex or ComparisonOperator
		/// attributes throw XmlException.
		/// </summary>
		public void PopulateByXML(XPathNavigator nav)
		{
            _joinOperator = GetJoinOperator(nav);
            _numLeftParends = GetNumLeftParends(nav);
            _comparisonIndex = GetComparisonIndex(nav);
            _comparisonOperator = GetComparisonOperator(nav);
            _comparisonValue = GetComparisonValue(nav);
            _numRightParends = GetNumRightParends(nav);
		}

        private JoinOperatorEnum GetJoinOperator(XPathNavigator nav)
        {
            // A missing or empty attribute means AND; the name is parsed case-insensitively, so
            // 'or' gives Or.
            string jo = nav.GetAttribute("JoinOperator", "");
            return (jo.Length > 0)  ? (JoinOperatorEnum)Enum.Parse(typeof(JoinOperatorEnum), jo, true) : JoinOperatorEnum.And;
        }

        private short GetNumLeftParends(XPathNavigator nav)
        {
            string nlp = nav.GetAttribute("NumLeftParends", "");
            // XmlConvert throws on non-numeric text or on values outside the short range.
            return (nlp.Length > 0)  ? XmlConvert.ToInt16(nlp) : (short)0;			
        }

        private Index GetComparisonIndex(XPathNavigator nav)
        {
            string index = nav.GetAttribute("ComparisonIndex", "");
            if (index.Length <= 0)
            {
                throw new XmlException("ComparisonIndex attribute undefined in QueryCondition element.");
            }
            // Only the id is trimmed before lookup, so surrounding spaces in the attribute do not
            // break it.
            index = index.Trim();
            return GetIndexById(index);
        }

        private ComparisonOperatorEnum GetComparisonOperator(XPathNavigator nav)
        {
            string co = nav.GetAttribute("ComparisonOperator", "");
            if (co.Length <= 0)
            {
                throw new XmlException("ComparisonOperator attribute undefined in QueryCondition element.");
            }
            // Unlike the join operator, this parse is case-sensitive and expects enum member names
            // such as IsNot rather than the display phrases.
            return (ComparisonOperatorEnum)Enum.Parse(typeof(ComparisonOperatorEnum), co);
        }

        private string GetComparisonValue(XPathNavigator nav)
        {
            string val = nav.GetAttribute("ComparisonValue", "");
            // An absent attribute yields an empty string, which the expression builder handles
            // through its blank-value path.
            return val;
        }

        private short GetNumRightParends(XPathNavigator nav)
        {
            string nrp = nav.GetAttribute("NumRightParends", "");
            if (nrp.Length > 0)
            {
                return XmlConvert.ToInt16(nrp);
            }
            else
            {
                return 0;
            }
        }

		/// <summary>
		/// Emits the attribute names PopulateByXML reads, with enums as member names and bracket
		/// counts as plain numbers.
		/// </summary>
		public void ToXMLString(XmlTextWriter writer)
		{
			writer.WriteStartElement("QueryCondition");
			writer.WriteAttributeString("JoinOperator", JoinOperator.ToString());
			writer.WriteAttributeString("NumLeftParends", NumLeftParends.ToString());
			writer.WriteAttributeString("ComparisonIndex", ComparisonIndex.Id);
			writer.WriteAttributeString("ComparisonOperator", ComparisonOperator.ToString());
			writer.WriteAttributeString("ComparisonValue", ComparisonValue);
			writer.WriteAttributeString("NumRightParends", NumRightParends.ToString());
			writer.WriteEndElement();
		}

		//Cypress Query Expression Functions
		private static Hashtable CypressIndexes = new Hashtable();

		/// <summary>
		/// Maps three built-in index ids to the field names used in the search expression; any
		/// other id is written as-is inside brackets.
		/// </summary>
		static QueryCondition()
		{
			CypressIndexes.Add("CP_DM_TEXT", "word");
			CypressIndexes.Add("CP_DM_CREATIONDATE", "Document Creation Time");
			CypressIndexes.Add("CP_DM_CREATEDBY", "Document Creator");
		}

		/// <summary>
		/// Joins the operator word, opening brackets, [field], operator with value, then closing
		/// brackets; e.g. Or, one bracket each side, CP_DM_CREATEDBY and 'is' gives 'OR ([Document
		/// Creator] = ' plus the quoted value and ')'.
		/// </summary>
		public string ToCypressExpression(bool useJoinOperator, bool FormatAsDouble)
		{
			// An empty value compares nothing; the blank path decides whether the clause vanishes
			// or becomes a placeholder.
			if (ComparisonValue.Length <= 0)
			{
				return ToCypressExpressionForBlankComparisonValue(useJoinOperator);
			}

			String retVal = new StringBuilder().ToString();;

			if (useJoinOperator)
			{
				retVal = retVal + GetCPExpressionOfJO() + " ";
			}
			retVal = retVal + GetCPExpressionOfLP();
			retVal = retVal+GetCPExpressionOfIndex() + " ";
			retVal = retVal + GetCPOfOperatorAndValue(FormatAsDouble);
			retVal = retVal + GetCPExpressionOfRP();
			return retVal;					
		}

		private string ToCypressExpressionForBlankComparisonValue(bool useJoinOperator)
		{
			// With balanced brackets and AND, dropping the clause leaves the expression well
			// formed; otherwise the join word and brackets are kept around an all-documents term.
			if ( NumLeftParends == NumRightParends && JoinOperator == JoinOperatorEnum.And )
			{
				return "";
			}
			else
			{
				string retVal = new StringBuilder().ToString();;
				if (useJoinOperator)
				{
					retVal = retVal + GetCPExpressionOfJO() + " ";
				}
				retVal = retVal + GetCPExpressionOfLP();
				retVal = retVal + CypressQueryExprHelper.AllDocs();
				retVal = retVal + GetCPExpressionOfRP();
				return retVal;
			}
		}

        private string GetCPExpressionOfJO() 
        {
            // Any join operator other than Or renders as AND.
            switch (JoinOperator)
            { 
                case JoinOperatorEnum.And:
                    return "AND";
                case JoinOperatorEnum.Or:
                    return "OR";
                default: 
                    return "AND";
            }
        }

		private string GetCPExpressionOfLP()
		{
			StringBuilder temp = new StringBuilder("");

			// Writes one '(' per counted bracket; zero or negative counts write none.
			for (int i = 1; i <= NumLeftParends; i++)
			{
				temp.Append("(");
			}
			return temp.ToString();
		}

		private string GetCPExpressionOfIndex()
		{
			string key = ComparisonIndex.Id;
			// Built-in ids are swapped for their field names, e.g. CP_DM_TEXT becomes [word].
			if( CypressIndexes.Contains(key) )
			{
				key = (String)CypressIndexes[key];
			}

			return "[" + key + "]";
		}

        /// <summary>
        /// Formats the value by display type into a from string and a to string; the operator
        /// switch then picks which one to use and how to wrap it.
        /// </summary>
        private string GetCPOfOperatorAndValue(bool FormatAsDouble)
        {
            string cypressValueFrom = "";
            string cypressValueTo = "";
            switch (ComparisonIndex.DisplayType)
            {

                case Index.IndexDisplayType.Integer :
                    // Integer text is passed through unchanged and unquoted, so only
                    // cypressValueFrom is filled.
                    cypressValueFrom = ComparisonValue; ;
                    break;

                case Index.IndexDisplayType.Double :
                    // Parsed with the current culture; value minus delta goes to cypressValueFrom
                    // and value plus delta to cypressValueTo, both written with the invariant
                    // culture.
                    double dblComparisonValue = double.Parse(ComparisonValue);
                    double dblToValue = dblComparisonValue - delta;
                    double dblFromValue = dblComparisonValue + delta;

                    cypressValueFrom = dblToValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    cypressValueTo = dblFromValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case Index.IndexDisplayType.Date :

                    DateTime dtComparisonValue = DateTime.Parse(ComparisonValue);

                    // Non-built-in date indexes with FormatAsDouble use one numeric date for both
                    // bounds; otherwise the value becomes a day span from midnight to 23:59:59 via
                    // tstamp.
                    if (!CypressIndexes.Contains(ComparisonIndex.Id) && FormatAsDouble == true)
                    {
                        //the timestamp format isn't going to work for the non-creation date index
                        cypressValueFrom = Convert.ToString(CypressTypeConverter.GetCypressDate(dtComparisonValue));
                        cypressValueTo = cypressValueFrom;
                    }
                    else
                    {
                        cypressValueFrom = "tstamp(" + dtComparisonValue.Year + "," +
                            dtComparisonValue.Month + "," +
                            dtComparisonValue.Day + ")";
                        cypressValueTo = "tstamp(" + dtComparisonValue.Year + "," +
                            dtComparisonValue.Month + "," +
                            dtComparisonValue.Day + ",23,59,59)";
                    }
                    break;

                case Index.IndexDisplayType.Checkbox :
                    // With FormatAsDouble the checkbox text is converted to its numeric boolean
                    // form; otherwise the stored text is used.
                    if (FormatAsDouble == true)   
                        cypressValueFrom = Convert.ToString(CypressTypeConverter.GetCypressBoolean(ComparisonValue));
                    else
                        cypressValueFrom = ComparisonValue; ;
                    break;
                case Index.IndexDisplayType.Alpha :
                default :
                    // Alpha, list and all other display types are quoted by the helper.
                    cypressValueFrom = CypressQueryExprHelper.GetQuotedCypressExpression(ComparisonValue);
                    break;
            }

            StringBuilder retVal = new StringBuilder();
            // An operator with no case here leaves the result empty, so the clause ends with just
            // '[field] '.
            switch (ComparisonOperator)
            {
                case ComparisonOperatorEnum.Is :

                    // Double equality becomes an inclusive range of plus or minus delta around the
                    // value instead of an exact match.
                    if (ComparisonIndex.DisplayType == Index.IndexDisplayType.Double)
                        retVal.Append(String.Format("= range_incl({0},{1})", cypressValueFrom, cypressValueTo));
                    else
                        retVal.Append("= " + cypressValueFrom);

                    break;

                case ComparisonOperatorEnum.IsNot :

                    if (ComparisonIndex.DisplayType == Index.IndexDisplayType.Double)
                        retVal.Append(String.Format("!= range_incl({0},{1})", cypressValueFrom, cypressValueTo));
                    else
                        retVal.Append("!= " + cypressValueFrom);
                    
                    break;

                case ComparisonOperatorEnum.IsGreaterThan :
                    
                    // For Double, greater-than compares with value plus delta, so values within
                    // delta of the typed one do not count as greater.
                    if (ComparisonIndex.DisplayType == Index.IndexDisplayType.Double)
                        retVal.Append("> " + cypressValueTo);
                    else
                        retVal.Append("> " + cypressValueFrom);
                
                    break;

                case ComparisonOperatorEnum.IsGreaterThanOrEqualTo :
                    
                    // This uses the from string, which for Double is the lower bound, value minus
                    // delta.
                    retVal.Append(">= " + cypressValueFrom);

                    break;

                case ComparisonOperatorEnum.IsLessThan :
                    
                    retVal.Append("< " + cypressValueFrom);
                    
                    break;

                case ComparisonOperatorEnum.IsLessThanOrEqualTo :
                    
                    // For Double, less-or-equal uses value plus delta, so values up to delta above
                    // the typed one still match.
                    if (ComparisonIndex.DisplayType == Index.IndexDisplayType.Double)
                        retVal.Append("<= " + cypressValueTo);
                    else
                        retVal.Append("<= " + cypressValueFrom);

                    break;

                case ComparisonOperatorEnum.IsBefore :

                    // With tstamp dates this compares with midnight of the day, so the typed day
                    // itself is not before.
                    retVal.Append("< " + cypressValueFrom);
                    
                    break;

                case ComparisonOperatorEnum.IsAfter :
                    
                    // With tstamp dates this compares with 23:59:59 of the day, so the typed day
                    // itself is not after.
                    retVal.Append("> " + cypressValueTo );

                    break;

                case ComparisonOperatorEnum.Contains :

                    // Wraps the value in all_word; DoesNotContain below negates the same term.
                    retVal.Append("= all_word(" + cypressValueFrom + ")" );

                    break;

                case ComparisonOperatorEnum.DoesNotContain :

                    retVal.Append("!= all_word(" + cypressValueFrom + ")" );

                    break;

            }

            return retVal.ToString();
        }

		private string GetCPExpressionOfRP()
		{
			StringBuilder temp = new StringBuilder("");

			// Writes one ')' per counted bracket; zero or negative counts write none.
			for (int i = 1; i <= NumRightParends; i++)
			{
				temp.Append(")");
			}
			return temp.ToString();
		}

		//original ToCypressExpression
		public string ToCypressExpression(bool FormatAsDouble)
		{
			// Always includes the join operator; the two-argument overload can leave it out.
			return ToCypressExpression(true, FormatAsDouble);
		}

		// Validation Method
		public bool Validate(ref String errorString)
		{
			// Reports only the first failing check, operator legality before bracket counts, and
			// leaves errorString empty on success.
			bool retVal = true;
			errorString = string.Empty;

			if (!IsValidComparisonOperator(_comparisonIndex, _comparisonOperator))
			{
				retVal = false;
				// The message uses the index description and the operator phrase, e.g. 'Date'
				// cannot use 'contains'.
				errorString = 
					string.Format(
						"'{0}' cannot use '{1}'",
						_comparisonIndex.Description, ComparisonOperatorAsString);
			}
			else if ((_numLeftParends < 0) || (_numLeftParends > MaximumParenthesesAllowed) ||
				(_numRightParends < 0) || (_numRightParends > MaximumParenthesesAllowed))
			{
				retVal = false;
				errorString = "Invalid number of parentheses";
			}

			 return retVal;
		}

		public bool IsValidComparisonOperator(Index index, ComparisonOperatorEnum comparison)
		{
			bool retVal = false;
			ComparisonOperatorEnum[] coEnums =
				ComparisonOperatorsForIndex(index);			

			// Linear scan of the allowed set that stops at the first match.
			for (int i = 0; !retVal && i < coEnums.GetLength(0); i++)
			{
				retVal = (comparison == coEnums[i]);
			}			
			return retVal;
		}

		//Different types can use different comparison operators.
		//These are particularly used in the UI for comparison operators available
		//at that time.

		private static readonly ComparisonOperatorEnum[] _comparisonOperatorsForKeyword =
			new ComparisonOperatorEnum[] {ComparisonOperatorEnum.Contains,
											  ComparisonOperatorEnum.DoesNotContain };

		private static readonly ComparisonOperatorEnum[] _comparisonOperatorsForAlpha =
			new ComparisonOperatorEnum[] {ComparisonOperatorEnum.Is,
											 ComparisonOperatorEnum.IsNot,
											 ComparisonOperatorEnum.IsGreaterThan,
											 ComparisonOperatorEnum.IsGreaterThanOrEqualTo,
											 ComparisonOperatorEnum.IsLessThan,
											 ComparisonOperatorEnum.IsLessThanOrEqualTo};

		private static readonly ComparisonOperatorEnum[] _comparisonOperatorsForDate =
			new ComparisonOperatorEnum[] {ComparisonOperatorEnum.Is,
											 ComparisonOperatorEnum.IsNot,
											 ComparisonOperatorEnum.IsBefore,
                                             ComparisonOperatorEnum.IsAfter};

		private static readonly ComparisonOperatorEnum[] _comparisonOperatorsForCheckbox =
			new ComparisonOperatorEnum[] {ComparisonOperatorEnum.Is};

		/// <summary>
		/// Integer, Double, SimpleList, DataList and any other type fall back to the alpha set;
		/// among alpha indexes only CP_DM_TEXT gets contains and does not contain.
		/// </summary>
		public ComparisonOperatorEnum[] ComparisonOperatorsForIndex(Index index)
		{
			switch (index.DisplayType)
			{
				case Index.IndexDisplayType.Alpha :
					//Hack to get around text limitations
					if (index.Id == "CP_DM_TEXT")
					{
						return _comparisonOperatorsForKeyword;
					}
					else
					{
						return _comparisonOperatorsForAlpha;
					}
				case Index.IndexDisplayType.Checkbox :
					return _comparisonOperatorsForCheckbox;
				case Index.IndexDisplayType.Date :
					return _comparisonOperatorsForDate;
				case Index.IndexDisplayType.DataList:
				default :
					return _comparisonOperatorsForAlpha;
			}
		}

		/// <summary>
		/// CP_DM_TEXT defaults to 'contains', which its keyword-only set allows; every other index
		/// defaults to 'is', which every other set includes.
		/// </summary>
		public ComparisonOperatorEnum DefaultComparisonOperator(Index index)
		{
			// Hack to get around text limitations
			if (index.Id == "CP_DM_TEXT")
			{
				return ComparisonOperatorEnum.Contains;
			}
			else
			{
				return ComparisonOperatorEnum.Is;		
			}
		}

		/// <summary>
		/// Returns an empty string whatever the index, so a reset value goes through the
		/// blank-value path when rendered.
		/// </summary>
		public string DefaultComparisonValue(Index index)
		{
			string returnString = string.Empty;
			return returnString;
		}

		// Comparison operator utilities
		public static string GetComparisonOperatorAsString(ComparisonOperatorEnum co)
		{
			// These phrases are the ones GetComparisonOperatorFromString matches, so the ten
			// operators round-trip through text.
			switch (co)
			{
				case ComparisonOperatorEnum.Is :
					return "is";
				case ComparisonOperatorEnum.IsNot :
					return "is not";
				case ComparisonOperatorEnum.IsGreaterThan :
					return "is greater than";
				case ComparisonOperatorEnum.IsGreaterThanOrEqualTo :
					return "is greater than or equal to";
				case ComparisonOperatorEnum.IsLessThan :
					return "is less than";
				case ComparisonOperatorEnum.IsLessThanOrEqualTo :
					return "is less than or equal to";
				case ComparisonOperatorEnum.IsBefore :
					return "is before";
				case ComparisonOperatorEnum.IsAfter :
					return "is after";
				case ComparisonOperatorEnum.Contains :
					return "contains";
				case ComparisonOperatorEnum.DoesNotContain :
					return "does not contain";
				default :
					return "Unknown";
			}
		}

		public static ComparisonOperatorEnum GetComparisonOperatorFromString(string s)
		{
			// Exact, case-sensitive match; any other text, including null, returns Is.
			if (s == "is")
			{
				return ComparisonOperatorEnum.Is;
			}
			else if (s == "is not")
			{
				return ComparisonOperatorEnum.IsNot;
			}
			else if (s == "is greater than")
			{
				return ComparisonOperatorEnum.IsGreaterThan;
			}
			else if (s == "is greater than or equal to")
			{
				return ComparisonOperatorEnum.IsGreaterThanOrEqualTo;
			}
			else if (s == "is less than")
			{
				return ComparisonOperatorEnum.IsLessThan;
			}
			else if (s == "is less than or equal to")
			{
				return ComparisonOperatorEnum.IsLessThanOrEqualTo;
			}
			else if (s == "is before")
			{
				return ComparisonOperatorEnum.IsBefore;
			}
			else if (s == "is after")
			{
				return ComparisonOperatorEnum.IsAfter;
			}
			else if (s == "contains")
			{
				return ComparisonOperatorEnum.Contains;
			}
			else if (s == "does not contain")
			{
				return ComparisonOperatorEnum.DoesNotContain;
			}
			else
			{
				return ComparisonOperatorEnum.Is;
			}
		}

		/// <summary>
		/// Throws DmBaseException when the parent is missing, when the lookup returns null, or when
		/// the index is hidden in queries but shown in maintenance.
		/// </summary>
		private Index GetIndexById(string indexId)
		{
			if (QueryContainer == null)
			{
				string message = "The Query container set for the Query condition is invalid.";
               	throw new DmBaseException(message);
			}

			Index foundIndex = QueryContainer.IndexListReference[indexId];
			if (foundIndex == null || (foundIndex.HideInQuery && !foundIndex.HideInMaintenance))
			{
				string message = indexId
					+ " is not a valid queriable index. Check configuration xml files for details.";
               	throw new DmBaseException(message);
			}			
			return foundIndex;
		}

		/// <summary>
		/// Splits text at each non-letter-or-digit character into space-separated tokens, dropping
		/// spaces, quotes and commas and keeping other symbols as tokens; e.g. 'foo, bar-baz' gives
		/// 'foo bar - baz'.
		/// </summary>
		public static string ParseIntoCypressKeywords(string origText)
		{
			string newString = String.Empty;
			int index = 0;
			for (int i = 0; i < origText.Length; i++)
			{
				if (!Char.IsLetterOrDigit(origText, i))
				{
					if (index != i)
					{
						newString += origText.Substring(index, (i - index));
						newString += " ";
					}
                    // Separators that are kept become their own token followed by a space.
                    if (origText[i] != ' ' && origText[i] != '"' && origText[i] != '\'' && origText[i] != ','  )
                    {
                        newString += origText[i] + " ";
                    }
					index = i + 1;
				}
			}

			// Adds the trailing run of letters and digits, which no separator closed.
			if (index < origText.Length)
			{
				newString += origText.Substring(index);
			}
			
			// TrimEnd(null) removes trailing whitespace, such as the space added after the last
			// token.
			newString = newString.TrimEnd(null);

			return newString;
		}
	}

	//Represents a collection of queryconditions (used by Query)
	internal class QueryConditionCollection : System.Collections.CollectionBase
	{
		public QueryConditionCollection()
		{
		}

		public QueryCondition this[int index]
		{
			get
			{
				return (QueryCondition)List[index];
			}
			set
			{
				List[index] = value;
			}
		}


		public int Add(QueryCondition queryCondition)
		{
			return List.Add(queryCondition);
		}

		public bool Contains(QueryCondition queryCondition)
		{
			return List.Contains(queryCondition);
		}

		public int IndexOf(QueryCondition queryCondition)
		{
			return List.IndexOf(queryCondition);
		}

		public void Insert(int index, QueryCondition queryCondition)
		{
			List.Insert(index, queryCondition);
		}

		public void Remove(QueryCondition queryCondition)
		{
			List.Remove(queryCondition);
		}
	}

	/// <summary>
	/// Serialises a Query through QueryDocumentPersist and stores it as the query name plus '.xml'
	/// under the query's type, through a RemoteXmlPersist.
	/// </summary>
	public class QueryFileWriter
	{
		private IXmlFilePersist _persist =
			(new RemoteXmlPersist()) as IXmlFilePersist;

		private Query _query;

		/// <summary>
		/// With this constructor, Query must be set through the setter before any save or delete.
		/// </summary>
		public QueryFileWriter()
		{}
		public QueryFileWriter(Query q)
		{
			_query = q;
		}

		public Query Query
		{
			set{_query = value;}
		}
		/// <summary>
		/// Sends the query's current timestamp with the save; a DmConcurrencyException returns
		/// false and leaves TimeStamp unchanged, while other exceptions propagate.
		/// </summary>
		public bool AttemptSave()
		{
			// The XML is built outside the try, so serialisation errors are thrown rather than
			// reported as false.
			XmlDocument doc = LocalPersist();
			bool success = true;
			try
			{
				_query.TimeStamp = 
					_persist.
					Save(
					new XmlFileSpec(_query.Type.ToString(),this.LocalFileName),
					_query.TimeStamp,
					doc.DocumentElement.OuterXml);
			}
			catch(DmConcurrencyException)
			{
				success = false;
			}
			return success;
		}
		public void ForceSave()
		{
			XmlDocument doc = LocalPersist();
			// Uses the Save overload without a timestamp, so no DmConcurrencyException is caught
			// here; the returned timestamp is still stored on the query.
			_query.TimeStamp = 
				_persist.
				Save(
				new XmlFileSpec(_query.Type.ToString(),this.LocalFileName),
				doc.DocumentElement.OuterXml);
		}
		/// <summary>
		/// Uses the same type and file name as the save methods.
		/// </summary>
		public void Delete()
		{
			_persist.
				Delete(
				new XmlFileSpec(_query.Type.ToString(),this.LocalFileName));
		}
		private XmlDocument LocalPersist()
		{
			QueryDocumentPersist qdp = new QueryDocumentPersist(_query);
			XmlDocument doc = new XmlDocument();
			qdp.SaveTo(doc);
			return doc;
		}
		private string LocalFileName
		{
			get
			{
				// The query name plus '.xml'; e.g. a query named Invoices is stored as
				// Invoices.xml.
				return string.Format("{0}.xml", _query.QueryName);
			}
		}
	}
}
