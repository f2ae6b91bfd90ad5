/*
 * Builds the property-management tenant list from accounting stored procedures. With a lease
 * index, the tenant keys come from the lease; otherwise they come from whichever of the property
 * and unit indexes are valid. Each key row then costs one more procedure call to fetch that
 * tenant's row, which is appended to a two-column table. When none of the three indexes is
 * present, one procedure returns all tenants directly.
 */
using System;
using System.Data;

using Sage.AOF;
using Sage.Data.CRE;
using Sage.DocumentManagement.Business;

namespace Sage.DocumentManagement.Services
{
	///<summary>
	/// This DataTarget implementation enumerates tenants for property management.
	///</summary>
	internal class PMTenantTarget : PMBaseTarget {

		DataTable CreateTenantTable() {
			DataTable tenantTable = new DataTable("PMN_TENANT_TENANT");
			tenantTable.Columns.Add("TENANT", Type.GetType("System.String"));
			tenantTable.Columns.Add("TNAME", Type.GetType("System.String"));
			return tenantTable;
		}

		DataTable TenantKeyTableFromLease() {
			WorkingSet spInputArgs = new WorkingSet();
			spInputArgs.AddValue("@llrcmb", LeaseIndex());

			return TSCustomDataTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMTenantKeysFromLease"), spInputArgs);
		}

		DataTable TenantKeyTableFromPropUnit() {
			System.Data.DataTable tenantKeys = null;
			string propertyIndex = PropertyIndex();
			string unitIndex = UnitIndex();

			// Chooses the procedure by which of the two indexes pass IsStringValid: both, property
			// only, unit only, or neither. With neither, the unfiltered key procedure runs with no
			// arguments.
			if (IsStringValid(propertyIndex) && IsStringValid(unitIndex)) {
				WorkingSet spInputArgs = new WorkingSet();
				spInputArgs.AddValue("@prop", propertyIndex);
				spInputArgs.AddValue("@unit", unitIndex);

				tenantKeys = TSCustomDataTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMTenantKeysFromPropUnit"), spInputArgs);
			}
			else if (IsStringValid(propertyIndex) && !IsStringValid(unitIndex)) {
				WorkingSet spInputArgs = new WorkingSet();
				spInputArgs.AddValue("@prop", propertyIndex);
				tenantKeys = TSCustomDataTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMTenantKeysFromProp"), spInputArgs);
			}
			else if (!IsStringValid(propertyIndex) && IsStringValid(unitIndex)) {
				WorkingSet spInputArgs = new WorkingSet();
				spInputArgs.AddValue("@unit", unitIndex);
				tenantKeys = TSCustomDataTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMTenantKeysFromUnit"), spInputArgs);
			}
			else {
				tenantKeys = TSCustomDataTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMTenantKeys"), null);
			}
			return tenantKeys;
		}

		/// <summary>
		/// Looks up the tenant by the key row's PMN_TENANT_TENANT_LEASE.TENID column and returns
		/// the first result row's values in column order. Rows.Add fills columns by position, so
		/// this row must match the TENANT, TNAME layout.
		/// </summary>
		object[] TenantFromTenantKey(DataRow tenantKeyRow) {
			WorkingSet spInputArgs = new WorkingSet();
			spInputArgs.AddValue("@tenant", tenantKeyRow["PMN_TENANT_TENANT_LEASE.TENID"]);
			// get tenant name from db
			DataTable tenantTable = TSCustomDataTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMTenant"), spInputArgs);

			return tenantTable.Rows[0].ItemArray;
		}

		protected override DataTable GetData() {
			// The lease takes precedence: when a lease index exists, the property and unit indexes
			// are ignored.
			if ((HasLeaseIndex() || HasPropertyIndex() || HasUnitIndex())) {
				DataTable tenantKeys;
				if (HasLeaseIndex())
					tenantKeys = TenantKeyTableFromLease();
				else
					tenantKeys = TenantKeyTableFromPropUnit();

				DataTable tenants = CreateTenantTable();
				foreach (DataRow row in tenantKeys.Rows) {
					tenants.Rows.Add(TenantFromTenantKey(row));
				}
				return tenants;
			}
			else {
				return TSCustomDataTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMAllTenants"), null);
			};
		}

	}
}
