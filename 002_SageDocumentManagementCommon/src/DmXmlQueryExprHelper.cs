/*
 * Builds DMQuery XML strings for document queries. GetQueryConditionXml turns an index name, value
 * and operator enums into a QueryCondition element, and BuildDmXmlQuery wraps the conditions in a
 * DMQuery element with QueryName and QueryType. Single-condition queries go through
 * GetSingleExpressionQuery. The vendor/invoice queries append several conditions in a
 * StringBuilder, all joined with And. Nothing is stored between calls, and an enum value without a
 * mapping throws DmBaseException.
 */
using System;
using System.Text;
using Sage.Diagnostics;


namespace Sage.DocumentManagement.Common
{
	/// <summary>
	/// This class has static methods which return strings that make up
	/// a DMQuery that is passed to DocuVault during a query operation.
	/// </summary>
	public class DmXmlQueryExprHelper
	{	
		#region constants
		/// <summary>
		/// Every query built here uses this as its QueryType. It is a writable static field, so
		/// reassigning it changes all queries built afterwards.
		/// </summary>
		public static String QRY_TYPE_USER_QUERY = "UserQuery";
		
		#endregion constants
		#region statics
		/// <summary>
		/// This is an exact string comparison with a freshly built AllDocs query. Any XML that
		/// differs in whitespace, attribute order or escaping returns false.
		/// </summary>
		static public bool IsQryExprAllDocs(string dmQryXml)
		{
			return (dmQryXml == AllDocs());
		}
		#endregion statics

		/// <summary>
		/// Builds a query named AllDocs with one CP_DM_TYPE condition whose ComparisonValue is
		/// empty. IsQryExprAllDocs recognises only this exact string.
		/// </summary>
		public static string AllDocs()
		{
			return GetSingleExpressionQuery("AllDocs", 
				ComparisonOperatorEnum.Is, JoinOperatorEnum.And, 
				"CP_DM_TYPE", "");
		}

		/// <summary>
		/// Builds a one-condition query on TS_DM_DocID. docId is placed into the attribute as
		/// given.
		/// </summary>
		public static string DocId(string docId)
		{
			return GetSingleExpressionQuery("DocId", 
				ComparisonOperatorEnum.Is, JoinOperatorEnum.And, 
				"TS_DM_DocID", docId);
		}

		/// <summary>
		/// Unlike DocId, this escapes the value with XmlStringEscape before inserting it.
		/// </summary>
		public static string DocType(string docType)
		{
			return GetSingleExpressionQuery("DocType", 
				ComparisonOperatorEnum.Is, JoinOperatorEnum.And, 
				"CP_DM_TYPE", XmlStringEscape.Escape(docType));
		}

		#region MixedIn

		/// <summary>
		/// Example: with vendor "V1", invoice "I9" and doc "D5", four And-joined conditions are
		/// produced: TS_AP_Vendor Is V1, TS_DM_InvoiceNumber Is I9, TS_DM_Linked Is 1.0, and
		/// TS_DM_DocID IsNot D5. A null vendor or invoice throws through the validator, while docId
		/// is not checked.
		/// </summary>
		public static string DocLinkedToVendorAndInvoiceExclDocId(
			string vendorId, string invoiceId, string docId)
		{
			ArgumentValidator.ValidateNonNullReference(vendorId, 
				"vendorId", "DmXmlQueryExprHelper::DocLinkedToVendorAndInvoiceExclDocId");
			ArgumentValidator.ValidateNonNullReference(invoiceId, 
				"invoiceId", "DmXmlQueryExprHelper::DocLinkedToVendorAndInvoiceExclDocId");
			
			//Escape the passed values so they will be query-compatible.
			string escVendorId = XmlStringEscape.Escape(vendorId);
			string escInvoiceId = XmlStringEscape.Escape(invoiceId);
			
			// Conditions are appended in the order shown. The first condition also carries
			// JoinOperator And.
			StringBuilder sql = new StringBuilder();
			sql.Append(GetQueryConditionXml(ComparisonOperatorEnum.Is, 
				JoinOperatorEnum.And, "TS_AP_Vendor", escVendorId));
			sql.Append(GetQueryConditionXml(ComparisonOperatorEnum.Is, 
				JoinOperatorEnum.And, "TS_DM_InvoiceNumber", escInvoiceId));
			// The linked flag is matched against the literal text "1.0".
			sql.Append(GetQueryConditionXml(ComparisonOperatorEnum.Is, 
				JoinOperatorEnum.And, "TS_DM_Linked", "1.0"));
			sql.Append(GetQueryConditionXml(ComparisonOperatorEnum.IsNot, 
				JoinOperatorEnum.And, "TS_DM_DocID", docId));

			return BuildDmXmlQuery("DocLinkedToVendorAndInvoiceExclDocId", 
				QRY_TYPE_USER_QUERY, sql.ToString());
		}

		/// <summary>
		/// Uses the same first three conditions as the method above but has no document or
		/// data-folder condition. It therefore matches every linked document for the vendor and
		/// invoice.
		/// </summary>
		public static string DocLinkedToVendorAndInvoiceExclDataFolder(
			string vendorId, string invoiceId)
		{
			ArgumentValidator.ValidateNonNullReference(vendorId, 
				"vendorId", "DmXmlQueryExprHelper::DocLinkedToVendorAndInvoiceExclDocId");
			ArgumentValidator.ValidateNonNullReference(invoiceId, 
				"invoiceId", "DmXmlQueryExprHelper::DocLinkedToVendorAndInvoiceExclDocId");
			
			//Escape the passed values so they will be query-compatible.
			string escVendorId = XmlStringEscape.Escape(vendorId);
			string escInvoiceId = XmlStringEscape.Escape(invoiceId);
			
			StringBuilder sql = new StringBuilder();
			sql.Append(GetQueryConditionXml(ComparisonOperatorEnum.Is, 
				JoinOperatorEnum.And, "TS_AP_Vendor", escVendorId));
			sql.Append(GetQueryConditionXml(ComparisonOperatorEnum.Is, 
				JoinOperatorEnum.And, "TS_DM_InvoiceNumber", escInvoiceId));
			sql.Append(GetQueryConditionXml(ComparisonOperatorEnum.Is, 
				JoinOperatorEnum.And, "TS_DM_Linked", "1.0"));

			return BuildDmXmlQuery("DocLinkedToVendorAndInvoiceExclDataFolder", 
				QRY_TYPE_USER_QUERY, sql.ToString());
		}

		/// <summary>
		/// Adds a fourth condition, TS_DM_DataFolderId Is dataFolderId. dataFolderId is neither
		/// validated nor escaped here.
		/// </summary>
		public static string DocLinkedToVendorAndInvoice(
			string vendorId, string invoiceId, string dataFolderId)
		{
			ArgumentValidator.ValidateNonNullReference(vendorId, 
				"vendorId", "DmXmlQueryExprHelper::DocLinkedToVendorAndInvoiceExclDocId");
			ArgumentValidator.ValidateNonNullReference(invoiceId, 
				"invoiceId", "DmXmlQueryExprHelper::DocLinkedToVendorAndInvoiceExclDocId");
			
			//Escape the passed values so they will be query-compatible.
			string escVendorId = XmlStringEscape.Escape(vendorId);
			string escInvoiceId = XmlStringEscape.Escape(invoiceId);
			
			StringBuilder sql = new StringBuilder();
			sql.Append(GetQueryConditionXml(ComparisonOperatorEnum.Is, 
				JoinOperatorEnum.And, "TS_AP_Vendor", escVendorId));
			sql.Append(GetQueryConditionXml(ComparisonOperatorEnum.Is, 
				JoinOperatorEnum.And, "TS_DM_InvoiceNumber", escInvoiceId));
			sql.Append(GetQueryConditionXml(ComparisonOperatorEnum.Is, 
				JoinOperatorEnum.And, "TS_DM_Linked", "1.0"));
			sql.Append(GetQueryConditionXml(ComparisonOperatorEnum.Is, 
				JoinOperatorEnum.And, "TS_DM_DataFolderId", dataFolderId));

			return BuildDmXmlQuery("DocLinkedToVendorAndInvoice", 
				QRY_TYPE_USER_QUERY, sql.ToString());
		}

		#endregion MixedIn

		//helper methods
		public static string GetJoinOperatorAsStringForEnum(JoinOperatorEnum joinOp)
		{
			// The returned text becomes the JoinOperator attribute. Any value other than And or Or
			// throws, and the message names that value.
			switch(joinOp)
			{
				case JoinOperatorEnum.And:
					return "And";
				case JoinOperatorEnum.Or:
					return "Or";
				default:
					throw new DmBaseException(
						string.Format("Invalid JoinOperatorEnum passed to DmXmlQueryExprHelper::GetJoinOperatorAsStringForEnum:  {0}.", joinOp.ToString()));
			}
		}

		public static string GetComparisonOperatorAsStringForEnum(ComparisonOperatorEnum compOp)
		{
			// Maps each of the ten comparison operators to its attribute text. An unmapped value
			// throws DmBaseException.
			switch(compOp)
			{
				case ComparisonOperatorEnum.Is:
					return "Is";
				case ComparisonOperatorEnum.Contains:
					return "Contains";
				case ComparisonOperatorEnum.IsNot:
					return "IsNot";
				case ComparisonOperatorEnum.DoesNotContain:
					return "DoesNotContain";
				case ComparisonOperatorEnum.IsAfter:
					return "IsAfter";
				case ComparisonOperatorEnum.IsGreaterThan:
					return "IsGreaterThan";
				case ComparisonOperatorEnum.IsBefore:
					return "IsBefore";
				case ComparisonOperatorEnum.IsLessThan:
					return "IsLessThan";
				case ComparisonOperatorEnum.IsGreaterThanOrEqualTo:
					return "IsGreaterThanOrEqualTo";
				case ComparisonOperatorEnum.IsLessThanOrEqualTo:
					return "IsLessThanOrEqualTo";
				default:
					throw new DmBaseException(
						string.Format("Invalid ComparisonOperator passed to DmXmlQueryExprHelper::GetComparisonOperatorAsStringForEnum:  {0}.", compOp.ToString()));
			}
		}

		private static string GetSingleExpressionQuery(string qryName, ComparisonOperatorEnum compOp, 
			JoinOperatorEnum joinOp, string idxName, string idxValue)
		{
			string condXml = GetQueryConditionXml(compOp, joinOp, idxName, idxValue);
			return BuildDmXmlQuery(qryName, QRY_TYPE_USER_QUERY, condXml);
		}

		/// <summary>
		/// For example, ("DocId", "UserQuery", cond) gives
		/// &lt;DMQuery&gt;&lt;QueryName&gt;DocId&lt;/QueryName&gt;&lt;QueryType&gt;UserQuery&lt;/QueryType&gt;cond&lt;/DMQuery&gt;.
		/// Name and type are inserted without escaping.
		/// </summary>
		private static string BuildDmXmlQuery(string queryName, string queryType, string queryConditionsXml)
		{
			string qryXml = 
				String.Concat(
				"<DMQuery>", 
				string.Format("<QueryName>{0}</QueryName>", queryName),
				string.Format("<QueryType>{0}</QueryType>", queryType),
				queryConditionsXml,
				"</DMQuery>");
			return qryXml;
		}

		/// <summary>
		/// Both parenthesis counts are always "0", so grouped conditions cannot be built here.
		/// idxValue goes straight into a double-quoted attribute, so callers escape it first where
		/// needed.
		/// </summary>
		private static string GetQueryConditionXml(ComparisonOperatorEnum compOp, 
			JoinOperatorEnum joinOp, string idxName, string idxValue)
		{
			string comparisonOperator = GetComparisonOperatorAsStringForEnum(compOp);	
			string joinOperator = GetJoinOperatorAsStringForEnum(joinOp);
			return string.Format(
				"<QueryCondition JoinOperator=\"{0}\" NumLeftParends=\"0\" " + 
				"ComparisonIndex=\"{1}\" ComparisonOperator=\"{2}\" " + 
				"ComparisonValue=\"{3}\" NumRightParends=\"0\"/>", 
				joinOperator, idxName, comparisonOperator, idxValue);
		}
	} 
} //end namespace
