/*
 * Lists the distinct properties, with their names, that the security table grants to the current
 * user or to any of the user's groups, reading through the SqlConnection held in RM.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Sage.Xml;

namespace Sage.DocumentManagement.Services
{
	/// <summary>
	/// RMPropertyTarget provides the DataList expressions with the properties the current user may access in the Residential Management database.
	/// </summary>
	class RMPropertyTarget : TSCustomDataTarget
	{
        const string QueryFormat = 
@"SELECT DISTINCT sec.Item as 'Property', prop.Name as 'Property Name'
FROM tblSecurity sec, tblProperty prop
WHERE sec.UserName IN ({0})
AND sec.Type = 'Property'
AND sec.Item = prop.Property";

        private static string Query
        {
            get
            {
                // UserCriteria fills the IN clause with a comma-separated list of single-quoted
                // names, with embedded quotes doubled. The user name comes first, then each group.
                return String.Format(QueryFormat, SyrovioDatabase.UserCriteria);
            }
        }

		protected sealed override bool DataListActive()
		{
            SqlConnection sql = RM;
			return base.DataListActive() && sql != null && sql.State == ConnectionState.Open;
		}

		protected sealed override DataTable GetData()
		{
			SqlDataAdapter sqlDA = new SqlDataAdapter(Query, RM);

			DataTable workTable = new DataTable("Table");
            sqlDA.Fill(workTable);

            return workTable;
		}
	}
}
