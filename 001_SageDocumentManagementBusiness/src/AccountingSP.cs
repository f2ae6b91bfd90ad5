/*
 * The accounting stored procedures that the lookup targets (005) run through SpNameResolver.AccountingName.
 * SpNameResolver loads this class from tsPath://Shared/DM.StoredProcedures.Accounting.dll (install.sh lays
 * this assembly there) and appends one [!Type:@Name] placeholder per __param<Name> parameter; the data
 * layer calls the method and runs the SQL it returns on the data folder's tables, each @Name bound from
 * the working set. Column names are those the targets and the settings' column maps read.
 */
namespace Sage.DocumentManagement.Data
{
	/// <summary>
	/// Accounting stored procedures: each method returns the procedure's SQL.
	/// </summary>
	public class AccountingSP
	{
		#region Tables

		public string spAccountingTableName(string __paramtableName)
		{
			return "SELECT name FROM sqlite_master WHERE type = 'table' AND name = @tableName";
		}

		#endregion

		#region Equipment

		public string spEQCostCode(string __parameq)
		{
			return "SELECT COST_CODE, DESCRIPTION FROM EQ_COST_CODE WHERE EQUIPMENT = @eq ORDER BY COST_CODE";
		}

		public string spEQStandardCostCode()
		{
			return "SELECT COST_CODE, DESCRIPTION FROM EQ_STANDARD_COST_CODE ORDER BY COST_CODE";
		}

		#endregion

		#region Jobs

		public string spPJJob()
		{
			return "SELECT JOB, DESCRIPTION FROM PJ_JOB ORDER BY JOB";
		}

		public string spJCJob()
		{
			return "SELECT JOB, DESCRIPTION FROM JC_JOB ORDER BY JOB";
		}

		/// <summary>2 when extras are tracked.</summary>
		public string spJCTrackingExtras()
		{
			return "SELECT TRACK_EXTRAS FROM JC_CONTROL";
		}

		public string spJCExtra(string __paramjob)
		{
			return "SELECT EXTRA, DESCRIPTION FROM JC_EXTRA WHERE JOB = @job ORDER BY EXTRA";
		}

		/// <summary>1 when the job exists, else 0.</summary>
		public string spJCJobExists(string __paramjob)
		{
			return "SELECT COUNT(*) FROM JC_JOB WHERE JOB = @job";
		}

		#endregion

		#region Cost codes

		public string spJCCostCode(string __paramjob, string __paramextra)
		{
			return "SELECT COST_CODE, DESCRIPTION FROM JC_COST_CODE WHERE JOB = @job AND EXTRA = @extra ORDER BY COST_CODE";
		}

		/// <summary>The job's cost codes that belong to no extra.</summary>
		public string spJCCostCodeNoExtra(string __paramjob)
		{
			return "SELECT COST_CODE, DESCRIPTION FROM JC_COST_CODE WHERE JOB = @job AND EXTRA = '' ORDER BY COST_CODE";
		}

		/// <summary>The job's cost codes when extras are not tracked.</summary>
		public string spJCCostCodeWJob(string __paramjob)
		{
			return "SELECT COST_CODE, DESCRIPTION FROM JC_COST_CODE WHERE JOB = @job ORDER BY COST_CODE";
		}

		public string spJCStandardCostCode()
		{
			return "SELECT COST_CODE, DESCRIPTION FROM JC_STANDARD_COST_CODE ORDER BY COST_CODE";
		}

		#endregion

		#region Categories

		/// <summary>1 when categories are used.</summary>
		public string spJCUsingCategories()
		{
			return "SELECT USE_CATEGORIES FROM JC_CONTROL";
		}

		public string spJCCategory(string __paramjob, string __paramextra, string __paramcostcode)
		{
			return "SELECT CATEGORY, DESCRIPTION FROM JC_CATEGORY WHERE JOB = @job AND EXTRA = @extra AND COST_CODE = @costcode ORDER BY CATEGORY";
		}

		public string spJCCategoryNoExtra(string __paramjob, string __paramcostcode)
		{
			return "SELECT CATEGORY, DESCRIPTION FROM JC_CATEGORY WHERE JOB = @job AND EXTRA = '' AND COST_CODE = @costcode ORDER BY CATEGORY";
		}

		public string spJCStandardCategory()
		{
			return "SELECT CATEGORY, DESCRIPTION FROM JC_STANDARD_CATEGORY ORDER BY CATEGORY";
		}

		#endregion

		#region Commitments

		public string spJCCommitment(string __paramjob)
		{
			return "SELECT COMMITMENT, DESCRIPTION FROM JC_COMMITMENT WHERE JOB = @job ORDER BY COMMITMENT";
		}

		/// <summary>Every job's commitments.</summary>
		public string spJCStandardCommitment()
		{
			return "SELECT COMMITMENT, DESCRIPTION, JOB FROM JC_COMMITMENT ORDER BY JOB, COMMITMENT";
		}

		#endregion

		#region Property management

		public string spPMUnit(string __paramprop)
		{
			return "SELECT UNIT, DESCRIPTION FROM PM_UNIT WHERE PROP = @prop ORDER BY UNIT";
		}

		public string spPMUnitNoProp()
		{
			return "SELECT UNIT, DESCRIPTION, PROP FROM PM_UNIT ORDER BY PROP, UNIT";
		}

		public string spPMLeaseComboFromPropUnit(string __paramprop, string __paramunit)
		{
			return "SELECT LLRCMB, DESCRIPTION FROM PM_LEASE WHERE PROP = @prop AND UNIT = @unit ORDER BY LLRCMB";
		}

		public string spPMLeaseComboFromProp(string __paramprop)
		{
			return "SELECT LLRCMB, DESCRIPTION FROM PM_LEASE WHERE PROP = @prop ORDER BY LLRCMB";
		}

		public string spPMLeaseComboFromUnit(string __paramunit)
		{
			return "SELECT LLRCMB, DESCRIPTION FROM PM_LEASE WHERE UNIT = @unit ORDER BY LLRCMB";
		}

		public string spPMLeaseCombo()
		{
			return "SELECT LLRCMB, DESCRIPTION FROM PM_LEASE ORDER BY LLRCMB";
		}

		/// <summary>The tenants of a lease, as tenant keys.</summary>
		public string spPMTenantKeysFromLease(string __paramllrcmb)
		{
			return TenantKeys + " WHERE l.LLRCMB = @llrcmb" + TenantKeysOrder;
		}

		public string spPMTenantKeysFromPropUnit(string __paramprop, string __paramunit)
		{
			return TenantKeys + " WHERE l.PROP = @prop AND l.UNIT = @unit" + TenantKeysOrder;
		}

		public string spPMTenantKeysFromProp(string __paramprop)
		{
			return TenantKeys + " WHERE l.PROP = @prop" + TenantKeysOrder;
		}

		public string spPMTenantKeysFromUnit(string __paramunit)
		{
			return TenantKeys + " WHERE l.UNIT = @unit" + TenantKeysOrder;
		}

		public string spPMTenantKeys()
		{
			return TenantKeys + TenantKeysOrder;
		}

		public string spPMTenant(string __paramtenant)
		{
			return "SELECT TENANT, TNAME FROM PMN_TENANT_TENANT WHERE TENANT = @tenant";
		}

		public string spPMAllTenants()
		{
			return "SELECT TENANT, TNAME FROM PMN_TENANT_TENANT ORDER BY TENANT";
		}

		/// <summary>Tenant keys come as column PMN_TENANT_TENANT_LEASE.TENID, one per tenant, from the leases joined.</summary>
		private const string TenantKeys =
			"SELECT DISTINCT t.TENID AS \"PMN_TENANT_TENANT_LEASE.TENID\" FROM PMN_TENANT_TENANT_LEASE t JOIN PM_LEASE l ON l.LLRCMB = t.LLRCMB";

		private const string TenantKeysOrder = " ORDER BY t.TENID";

		#endregion
	}
}
