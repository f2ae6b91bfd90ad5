// Stand-in for the suite framework's Sage.Data.CRE.Transactional entity service: reads the accounting
// entities (payable invoices, AP controls) from the data folder's tables (see DataCRE.cs) into DataSets.
// Writing entities needs a licence applied to the connection (AccountingConnectionInfo.ApplyLicenses);
// no licence is installed on this machine, so UpdateEntity refuses, as on an unlicensed machine.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using Mono.Data.Sqlite;
using Sage.Business.CRE.Entities;
using Sage.Business.CRE.Entities.PayableInvoices;

namespace Sage.Data.CRE.Transactional
{
	/// <summary>Reads and writes accounting entities.</summary>
	public interface IEntityService
	{
		DataSet GetEntity(string entityName, string operation, Hashtable parameters);

		/// <summary>lockRows and includeRelated: the store neither locks rows nor has related tables.</summary>
		DataSet GetEntity(string entityName, string operation, Hashtable parameters, bool lockRows, bool includeRelated);

		void UpdateEntity(DataSet entityData, Hashtable parameters);
	}

	public static class EntityServiceFactory
	{
		public static IEntityService Create(IConnectionInfo connectionInfo)
		{
			if (connectionInfo == null)
				throw new ArgumentNullException("connectionInfo");
			return new EntityService(connectionInfo);
		}
	}

	/// <summary>The payable invoices entity.</summary>
	public static class PayableInvoices
	{
		public const string Name = "PayableInvoices";
	}

	internal class EntityService : IEntityService
	{
		private IConnectionInfo _connectionInfo;

		internal EntityService(IConnectionInfo connectionInfo)
		{
			_connectionInfo = connectionInfo;
		}

		public DataSet GetEntity(string entityName, string operation, Hashtable parameters)
		{
			return GetEntity(entityName, operation, parameters, false, false);
		}

		public DataSet GetEntity(string entityName, string operation, Hashtable parameters, bool lockRows, bool includeRelated)
		{
			string tableName;
			string sql;
			if (entityName == PayableInvoices.Name && operation == EntityOperations.GetAnInvoice)
			{
				tableName = InvoiceTable.Name;
				sql = "SELECT * FROM AP_INVOICE WHERE VENDOR = @Vendor AND INVOICE = @Invoice";
			}
			else if (entityName == PayableInvoices.Name && operation == EntityOperations.GetInvoiceState)
			{
				tableName = InvoiceTable.Name;
				sql = "SELECT VENDOR, INVOICE, STATE FROM AP_INVOICE WHERE VENDOR = @Vendor AND INVOICE = @Invoice";
			}
			else if (entityName == APControls.Name && operation == APControls.EntityOperations.GetAllControls)
			{
				tableName = APControls.Name;
				sql = "SELECT * FROM AP_CONTROL";
			}
			else
			{
				throw new DataRetrievalException(String.Format("The entity {0} has no operation {1}.", entityName, operation));
			}

			try
			{
				DataSet entityData = new DataSet(entityName);
				using (SqliteConnection connection = AccountingStore.Open(_connectionInfo))
				using (SqliteCommand command = connection.CreateCommand())
				using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
				{
					command.CommandText = sql;
					if (parameters != null)
					{
						foreach (DictionaryEntry entry in parameters)
							command.Parameters.AddWithValue("@" + entry.Key, entry.Value);
					}
					adapter.Fill(entityData, tableName);
				}
				return entityData;
			}
			catch (SqliteException e)
			{
				throw new DataRetrievalException(String.Format("Could not read {0} ({1}).", entityName, operation),
					new TSMarshalDataException(e.Message, AccountingStore.StatusOf(e)));
			}
		}

		public void UpdateEntity(DataSet entityData, Hashtable parameters)
		{
			throw new LicenseException(typeof(IEntityService), this,
				"Writing accounting data needs a licence applied to the connection; none is installed on this machine.");
		}
	}
}
