using System;
using System.Data;

using Sage.DocumentManagement.Common;

using Sage.Business.AOF;
using Sage.Business.CRE.Entities;
using Sage.Data.CRE;
using Sage.Data.CRE.Transactional;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Summary description for EntityHelper.
	/// </summary>
	public class EntityHelper
	{
		#region ---- private/protected methods ----
		private EntityHelper()
		{
		}

		#endregion

		#region ---- public methods ----

		/// <summary>
		/// Convert an accounting data value to a Cypress datum according to its System.Type.
		/// </summary>
		/// <param name="tsVal">Accounting datum</param>
		/// <param name="tsDataType">System.Type of datum</param>
		/// <returns>
		/// An object containing the converted Cypress datum.
		/// Null if the accounting value is null or the data type is not anticipated, i.e.
		/// not matched to one of the supported Cypress data types in the switch statement.
		/// </returns>
		private static object GetCypressValueForTSData(object tsVal, Type tsDataType)
		{
			if (tsVal == null || tsVal == DBNull.Value)
			{
				// No value to return
				return null;
			}
		
			// Return value is not null.
			switch (Type.GetTypeCode(tsDataType))
			{
				case TypeCode.Boolean:
					return CypressTypeConverter.GetCypressBoolean(Convert.ToString(tsVal));
				case TypeCode.DateTime:
					return CypressTypeConverter.GetCypressDate(Convert.ToDateTime(tsVal));
				case TypeCode.Byte:
				case TypeCode.Decimal:
				case TypeCode.Double:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.SByte:
				case TypeCode.Single:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
					return Convert.ToDouble(tsVal);
				case TypeCode.Object:
					return tsVal;			// BLOB data in 32-bit databases is of type Byte[]
				case TypeCode.Char:
				case TypeCode.String:
					return Convert.ToString(tsVal);
				default:
					// Return null - data type not anticipated.
					return null;
			}
		}

		public static DMIndexes GetDMIndexesForTSData(DataSet tsData, DocumentType docType)
		{
			DMIndexes dmIndexes = new DMIndexes();
			
			foreach (ActiveIndex actIdx in docType.ActiveIndexes)
			{
				if (actIdx.DbTableName != "" &&
					actIdx.FieldName != "" &&
					tsData.Tables.Contains(actIdx.DbTableName))
				{
					DataTable tsTable = tsData.Tables[actIdx.DbTableName];
					if (tsTable.Rows.Count > 0)
					{
						if (tsTable.Columns[actIdx.FieldName] != null)
						{
							// Have all the requisite parts to retrieve a value.
							Type tsDataType = tsTable.Columns[actIdx.FieldName].DataType;

							foreach (DataRow tsRow in tsTable.Rows)
							{
								object tsVal = tsRow[actIdx.FieldName];

								object cypressVal = EntityHelper.GetCypressValueForTSData(tsVal, tsDataType);
								if (cypressVal != null)
								{
									// Add the index value
									dmIndexes.Add(actIdx.IndexId, cypressVal);
								}
							}
						}
					}
				}
			}

			return dmIndexes;
		}
		#endregion
	}
}
