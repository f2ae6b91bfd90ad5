// Stand-in for the suite framework's Sage.Business.CRE: FormattingService (the data folder's custom
// key fields: their descriptions, section lengths and value lists) and the names of the accounting
// entities the document-management code reads (AP controls, AP files, payable invoices).
//
// A custom-field token in a text is %<field code>% or %<field code>.<section>%, e.g. "%12%" or "%12.2%"
// (section 0, or none, is the whole field). Read from the CUSTOM_FIELD and CUSTOM_LIST tables
// (AccountingSchema.sql) when the service is made; UpdatedCustomDescriptions makes a new one.
using System;
using System.Data;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Sage.Data.CRE;

namespace Sage.Business.CRE
{
	public class FormattingService
	{
		private static readonly Regex TokenPattern = new Regex(@"%(?<Field>\d+)(\.(?<Section>\d+))?%");

		private DataTable _fields = new DataTable("CUSTOM_FIELD");
		private DataTable _lists = new DataTable("CUSTOM_LIST");

		/// <summary>Reads the custom fields of a data folder. The stand-in checks no sign-in.</summary>
		public FormattingService(string dataFolder, string userId, string password)
		{
			AccountingConnectionInfo connectionInfo = new AccountingConnectionInfo(dataFolder, userId, password);
			using (SqliteConnection connection = AccountingStore.Open(connectionInfo))
			{
				Fill(connection, _fields, "SELECT FIELD_CODE, SECTION, DESCRIPTION, LENGTH FROM CUSTOM_FIELD");
				Fill(connection, _lists, "SELECT FIELD_CODE, SEQ, DESCRIPTION FROM CUSTOM_LIST ORDER BY FIELD_CODE, SEQ");
			}
		}

		/// <summary>The first token in text (an unsuccessful match when there is none).</summary>
		public Match TokenMatch(string text)
		{
			return TokenPattern.Match(text == null ? "" : text);
		}

		/// <summary>The field code and section of the first token in text; both 0 when there is none.</summary>
		public void Parse(string text, out int tokenType, out int index)
		{
			Match match = TokenMatch(text);
			tokenType = match.Success ? Int32.Parse(match.Groups["Field"].Value) : 0;
			index = match.Groups["Section"].Success ? Int32.Parse(match.Groups["Section"].Value) : 0;
		}

		/// <summary>The length of a section of a field (0: inactive or undefined); section 0: of all its sections.</summary>
		public int GetSectionLength(int fieldCode, int section)
		{
			int length = 0;
			foreach (DataRow row in _fields.Rows)
			{
				if ((int)row["FIELD_CODE"] == fieldCode &&
					(section == 0 ? (int)row["SECTION"] > 0 : (int)row["SECTION"] == section))
				{
					length += (int)row["LENGTH"];
				}
			}
			return length;
		}

		/// <summary>The length of a custom field's value: of the section given, or of the whole field for 0.</summary>
		public int GetCustomLength(int fieldCode, int section)
		{
			return GetSectionLength(fieldCode, section);
		}

		/// <summary>text with each token that names a described field or section replaced by its description.</summary>
		public string ReplaceDescriptions(string text)
		{
			if (text == null)
				return null;
			return TokenPattern.Replace(text, delegate(Match match)
			{
				int fieldCode = Int32.Parse(match.Groups["Field"].Value);
				int section = match.Groups["Section"].Success ? Int32.Parse(match.Groups["Section"].Value) : 0;
				foreach (DataRow row in _fields.Rows)
				{
					if ((int)row["FIELD_CODE"] == fieldCode && (int)row["SECTION"] == section && row["DESCRIPTION"] != DBNull.Value)
						return (string)row["DESCRIPTION"];
				}
				return match.Value;
			});
		}

		/// <summary>The value list of a field (column DESCRIPTION), its default first.</summary>
		public DataTable GetCustomListForFieldCode(int fieldCode)
		{
			DataTable list = _lists.Clone();
			foreach (DataRow row in _lists.Rows)
			{
				if ((int)row["FIELD_CODE"] == fieldCode)
					list.ImportRow(row);
			}
			return list;
		}

		private static void Fill(SqliteConnection connection, DataTable table, string sql)
		{
			using (SqliteCommand command = connection.CreateCommand())
			using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
			{
				command.CommandText = sql;
				adapter.Fill(table);
			}
		}
	}
}

namespace Sage.Business.CRE.Entities
{
	/// <summary>The AP controls entity (one row of table AP_CONTROL).</summary>
	public static class APControls
	{
		public const string Name = "AP_CONTROL";

		public static class EntityOperations
		{
			public const string GetAllControls = "GetAllControls";
		}

		public static class Fields
		{
			public const string VerifyHistory = "VERIFY_HISTORY";
		}
	}

	/// <summary>The AP data files.</summary>
	public static class APFileDetails
	{
		/// <summary>The AP invoice table sets: current invoices and history, and the entity parameters naming their files.</summary>
		public static class API
		{
			public const string NewFileCode = "APV2";
			public const string HistoryFileCode = "HIV2";
			public const string DictionaryName = "APR2";
			public const string ParamNewFile = "NewFile";
			public const string ParamHistoryFile = "HistoryFile";
		}
	}
}

namespace Sage.Business.CRE.Entities.PayableInvoices
{
	/// <summary>The invoice table of the payable invoices entity (table AP_INVOICE).</summary>
	public static class InvoiceTable
	{
		public const string Name = "AP_INVOICE";

		public static class Fields
		{
			public const string State = "STATE";
		}

		/// <summary>An invoice's state: the values of its STATE column.</summary>
		public enum StateType : short
		{
			None = 0,
			New = 1,
			Cleared = 2,
			Pending = 3,
			Paid = 4,
			Collected = 5
		}
	}

	/// <summary>The operations of the payable invoices entity and their parameters.</summary>
	public static class EntityOperations
	{
		public const string GetAnInvoice = "GetAnInvoice";
		public const string GetInvoiceState = "GetInvoiceState";

		public static class EntityOperationsParameters
		{
			public const string Vendor = "Vendor";
			public const string Invoice = "Invoice";
		}
	}
}
