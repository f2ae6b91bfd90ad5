// Stand-in for the suite framework's Sage.Data.CRE data layer over the accounting database (a
// Pervasive data folder, here a host): connection info, the current connection, DataAccessor, the
// password transformer and the data exceptions. The data folder's tables live in one SQLite file,
// <data folder>/AccountingData.sqlite, made on first use from AccountingSchema.sql (embedded).
//
// Stored procedures. DataAccessor runs the text that SpNameResolver builds, prefixed with "Call ":
//     Call <dll path>;<class>;<procedure> [!<Type>:@<Name>] ...
// It loads <dll path> (Assembly.LoadFile), creates <class> (public, parameterless constructor) and
// calls its public method <procedure>. Every parameter of that method is named __param<Name>; it
// receives the WorkingSet value "@<Name>" converted to the parameter's type (null, or the type's
// default, when the working set has none). The method returns the SQL text (SQLite dialect) of the
// procedure and runs nothing itself; in that text each value is the parameter @<Name>, which
// DataAccessor binds from the same working-set value (NULL when absent). GetDataTable returns all
// rows; ExecuteScalarCommand the first column of the first row (null when there is no row).
// Result types: a column selected from a table has the type its schema declares (SMALLINT -> Int16,
// INT -> Int32, VARCHAR -> String, NUMERIC -> Decimal, BOOLEAN -> Boolean, DATETIME -> DateTime);
// an integer expression (COUNT(*), CASE ... END, a literal) reads as Int32.
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;
using Sage.AOF;

namespace Sage.Data.CRE
{
	/// <summary>A connection to a database; Database names it (for accounting data, the data folder).</summary>
	public interface IConnectionInfo
	{
		string Database { get; }
	}

	/// <summary>Options of a connection.</summary>
	[Flags]
	public enum ConnectionFlags
	{
		/// <summary>Check on opening that the data folder's tables are of the version this program reads.</summary>
		DoCompatibilityCheck = 1
	}

	/// <summary>
	/// A connection to a data folder: its path, the user and the user's password (kept encrypted).
	/// </summary>
	public abstract class CREPervasiveConnectionInfo : IConnectionInfo
	{
		private string _database;
		private string _userId;
		private string _encryptedPassword;
		private ConnectionFlags _flags;

		protected CREPervasiveConnectionInfo(string database, string userId, string password)
		{
			_database = database;
			_userId = userId;
			_encryptedPassword = SDTransformer.Transform(password == null ? "" : password, SDTransformer.Direction.Encrypt);
		}

		public string Database
		{
			get { return _database; }
		}

		public string UserId
		{
			get { return _userId; }
		}

		/// <summary>The password, encrypted; SDTransformer.Transform(EncryptedPassword, Direction.Encrypt) gives it back.</summary>
		public string EncryptedPassword
		{
			get { return _encryptedPassword; }
		}

		public void SetFlag(ConnectionFlags flag, bool value)
		{
			if (value)
				_flags |= flag;
			else
				_flags &= ~flag;
		}

		internal bool HasFlag(ConnectionFlags flag)
		{
			return (_flags & flag) == flag;
		}
	}

	/// <summary>
	/// A connection to an accounting data folder.
	/// </summary>
	public class AccountingConnectionInfo : CREPervasiveConnectionInfo
	{
		public AccountingConnectionInfo(string dsn, string userId, string password)
			: base(dsn, userId, password)
		{
		}

		/// <summary>
		/// Applies the given library licences to this connection, which writing needs. A licence must be
		/// installed on this machine; no licence is installed here, so every licence asked for is refused.
		/// </summary>
		public void ApplyLicenses(string[] licenseIds)
		{
			if (licenseIds == null || licenseIds.Length == 0)
				return;
			throw new LicenseException(typeof(AccountingConnectionInfo), this,
				String.Format("The licence {0} is not installed on this machine.", licenseIds[0]));
		}
	}

	/// <summary>
	/// The process's current accounting connection.
	/// </summary>
	public static class CurrentConnectionInfo
	{
		private static IConnectionInfo _accountingInfo;

		public static IConnectionInfo GetAccountingInfo()
		{
			return _accountingInfo;
		}

		public static void SetAccountingInfo(IConnectionInfo connectionInfo)
		{
			_accountingInfo = connectionInfo;
		}
	}

	/// <summary>
	/// Runs stored procedures on a data folder (see the top of this file).
	/// </summary>
	public class DataAccessor
	{
		/// <summary>The group of commands given as text.</summary>
		public static readonly string RawCommandsGroup = "RawCommands";

		private const string CallPrefix = "Call ";
		private const string ParamPrefix = "__param";

		private IConnectionInfo _connectionInfo;

		public DataAccessor(IConnectionInfo connectionInfo)
		{
			if (connectionInfo == null)
				throw new ArgumentNullException("connectionInfo");
			_connectionInfo = connectionInfo;
		}

		public DataTable GetDataTable(string group, string command, WorkingSet workingSet)
		{
			using (SqliteConnection connection = AccountingStore.Open(_connectionInfo))
			using (SqliteCommand sqlCommand = BuildCommand(connection, group, command, workingSet))
			using (SqliteDataReader reader = sqlCommand.ExecuteReader())
			{
				return ReadTable(reader);
			}
		}

		public object ExecuteScalarCommand(string group, string command, WorkingSet workingSet)
		{
			DataTable table = GetDataTable(group, command, workingSet);
			return table.Rows.Count == 0 ? null : table.Rows[0][0];
		}

		private static SqliteCommand BuildCommand(SqliteConnection connection, string group, string command, WorkingSet workingSet)
		{
			if (group != RawCommandsGroup)
				throw new ArgumentException(String.Format("Unknown command group {0}.", group), "group");
			if (command == null || !command.StartsWith(CallPrefix))
				throw new NotSupportedException(String.Format("Not a stored procedure call: {0}", command));

			string[] parts = command.Substring(CallPrefix.Length).Split(new char[] { ';' }, 3);
			if (parts.Length != 3)
				throw new ArgumentException(String.Format("Malformed stored procedure call: {0}", command), "command");
			string procedure = parts[2].Trim().Split(' ')[0];

			object procedures = Assembly.LoadFile(parts[0]).CreateInstance(parts[1]);
			if (procedures == null)
				throw new TypeLoadException(String.Format("{0} is not in {1}.", parts[1], parts[0]));
			MethodInfo method = procedures.GetType().GetMethod(procedure);
			if (method == null)
				throw new MissingMethodException(parts[1], procedure);

			SqliteCommand sqlCommand = connection.CreateCommand();
			ParameterInfo[] parameters = method.GetParameters();
			object[] arguments = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				if (!parameters[i].Name.StartsWith(ParamPrefix))
					throw new NotSupportedException(String.Format("Parameter {0} of {1} is not named {2}<Name>.", parameters[i].Name, procedure, ParamPrefix));
				string name = "@" + parameters[i].Name.Substring(ParamPrefix.Length);
				Type type = parameters[i].ParameterType;
				object value = GetValue(workingSet, name, type);
				arguments[i] = (value == null && type.IsValueType) ? Activator.CreateInstance(type) : value;
				sqlCommand.Parameters.AddWithValue(name, value == null ? DBNull.Value : value);
			}
			sqlCommand.CommandText = (string)method.Invoke(procedures, arguments);
			return sqlCommand;
		}

		private static object GetValue(WorkingSet workingSet, string name, Type type)
		{
			object value;
			if (workingSet == null || !workingSet.TryGetValue(name, out value) || value == null || value == DBNull.Value)
				return null;
			Type valueType = Nullable.GetUnderlyingType(type) ?? type;
			return valueType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, valueType, CultureInfo.InvariantCulture);
		}

		private static DataTable ReadTable(SqliteDataReader reader)
		{
			DataTable table = new DataTable();
			for (int i = 0; i < reader.FieldCount; i++)
			{
				Type type = reader.GetFieldType(i);
				if (type == typeof(long) && String.IsNullOrEmpty(reader.GetDataTypeName(i)))
					type = typeof(int);
				table.Columns.Add(reader.GetName(i), type);
			}

			object[] values = new object[reader.FieldCount];
			while (reader.Read())
			{
				for (int i = 0; i < values.Length; i++)
				{
					object value = reader.GetValue(i);
					Type type = table.Columns[i].DataType;
					if (value != DBNull.Value && type != typeof(object) && value.GetType() != type)
						value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
					values[i] = value;
				}
				table.Rows.Add(values);
			}
			return table;
		}
	}

	/// <summary>
	/// Transforms passwords. Encrypt maps each printable character (! to ~) 47 places on in that
	/// range, so applying it twice gives the text back. UNDOSALT takes a salted password - one salt
	/// character followed by the encrypted password - and gives the password.
	/// </summary>
	public static class SDTransformer
	{
		public enum Direction
		{
			Encrypt,
			UNDOSALT
		}

		public static string Transform(string text, Direction direction)
		{
			if (text == null)
				throw new ArgumentNullException("text");
			if (direction == Direction.UNDOSALT && text.Length > 0)
				text = text.Substring(1);

			char[] chars = text.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i] >= '!' && chars[i] <= '~')
					chars[i] = (char)('!' + (chars[i] - '!' + 47) % 94);
			}
			return new string(chars);
		}
	}

	/// <summary>Data could not be read from the accounting data.</summary>
	public class DataRetrievalException : Exception
	{
		public DataRetrievalException(string message)
			: base(message)
		{
		}

		public DataRetrievalException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// The accounting database refused an operation; GetStatusCode() is its status: 15 for a damaged
	/// table (SQLite: corrupt file, or not a database), otherwise the SQLite result code.
	/// </summary>
	public class TSMarshalDataException : Exception
	{
		private int _statusCode;

		public TSMarshalDataException(string message, int statusCode)
			: base(message)
		{
			_statusCode = statusCode;
		}

		public int GetStatusCode()
		{
			return _statusCode;
		}
	}

	/// <summary>
	/// The SQLite file of a data folder.
	/// </summary>
	internal static class AccountingStore
	{
		internal const string FileName = "AccountingData.sqlite";
		internal const int SchemaVersion = 1;
		private const int DamagedTableStatus = 15;

		/// <summary>Opens the data folder's tables, making them from the schema when the folder has none yet.</summary>
		internal static SqliteConnection Open(IConnectionInfo connectionInfo)
		{
			string folder = connectionInfo.Database;
			if (folder == null || folder.Length == 0)
				throw new ArgumentException("The connection names no data folder.", "connectionInfo");
			if (Path.DirectorySeparatorChar == '/')
				folder = folder.Replace('\\', '/');
			if (!Directory.Exists(folder))
				throw new DirectoryNotFoundException(String.Format("The data folder {0} does not exist.", folder));

			string file = Path.Combine(folder, FileName);
			bool create = !File.Exists(file);
			SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
			builder.DataSource = file;
			SqliteConnection connection = new SqliteConnection(builder.ToString());
			connection.Open();
			try
			{
				CREPervasiveConnectionInfo info = connectionInfo as CREPervasiveConnectionInfo;
				if (create)
				{
					using (SqliteCommand command = connection.CreateCommand())
					{
						command.CommandText = ReadSchema();
						command.ExecuteNonQuery();
					}
				}
				else if (info != null && info.HasFlag(ConnectionFlags.DoCompatibilityCheck))
				{
					long version;
					using (SqliteCommand command = connection.CreateCommand())
					{
						command.CommandText = "PRAGMA user_version";
						version = Convert.ToInt64(command.ExecuteScalar());
					}
					if (version != SchemaVersion)
						throw new DataRetrievalException(String.Format(
							"The data in {0} is of version {1}; this program reads version {2}.", folder, version, SchemaVersion));
				}
			}
			catch
			{
				connection.Dispose();
				throw;
			}
			return connection;
		}

		/// <summary>The status code a TSMarshalDataException carries for an SQLite error.</summary>
		internal static int StatusOf(SqliteException exception)
		{
			if (exception.ErrorCode == SQLiteErrorCode.Corrupt || exception.ErrorCode == SQLiteErrorCode.NotADatabase)
				return DamagedTableStatus;
			return (int)exception.ErrorCode;
		}

		private static string ReadSchema()
		{
			using (Stream stream = typeof(AccountingStore).Assembly.GetManifestResourceStream("AccountingSchema.sql"))
			using (StreamReader reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
