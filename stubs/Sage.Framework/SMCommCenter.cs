// Stand-in for the Service Management (SM) module's communication centre, another module's service that
// the document-management lookups reach through the routing catalog
// tsPath://Config/RoutingCatalogs/SM/SMCommCenterCatalog.xml (laid by install.sh from SMCommCenterCatalog.xml).
// It is a host: this plain target answers from the accounting-data stand-in (DataCRE.cs).
//
// Message id SMCommCenterRequest; its descriptor carries the connection:
//   <DataConnection URL="data folder"/><Security UID="user" Password="password"/><LibraryLicense Name="" ID=""/>
// and the argument is the request:
//   <Message><Get Entity="Location"><Properties><Property Name="Alias"/>...</Properties></Get></Message>
//       -> success with one param of type xsd:anyType: <Locations><Location Alias=".." .../>...</Locations>,
//          each requested property read from the entity's table column of that name (Location: SM_LOCATION).
//   <Message><GetSMReportsPath/></Message> -> success with param SMReportsPath (tsPath://Reports/SM resolved).
// Reading needs no licence; the stand-in checks no sign-in. Anything else answers with an error.
using System;
using System.Collections.Generic;
using System.Xml;
using Mono.Data.Sqlite;
using Sage.Configuration;
using Sage.Data.CRE;
using Sage.Messaging;

namespace Sage.SM.CommCenter
{
	public class SMCommCenterTarget : IMessageTargetWithReturn
	{
		public string ReceiveMessage(string xmlTypeDescriptor, object argument)
		{
			try
			{
				XmlDocument connection = new XmlDocument();
				connection.LoadXml("<Connection>" + new MessageTypeDescriptorReader(xmlTypeDescriptor).ExtendedXml + "</Connection>");
				XmlElement data = (XmlElement)connection.SelectSingleNode("/Connection/DataConnection");
				XmlElement security = (XmlElement)connection.SelectSingleNode("/Connection/Security");
				if (data == null || security == null)
					throw new ArgumentException("The request names no data connection.");
				AccountingConnectionInfo info = new AccountingConnectionInfo(data.GetAttribute("URL"), security.GetAttribute("UID"), security.GetAttribute("Password"));

				XmlDocument request = new XmlDocument();
				request.LoadXml((string)argument);
				SuccessResponse response = new SuccessResponse("SMCommCenter");
				using (SqliteConnection store = AccountingStore.Open(info))
				{
					XmlElement get = (XmlElement)request.SelectSingleNode("/Message/Get");
					if (get != null)
						response.ReturnParams.Add(new ReturnParam(get.GetAttribute("Entity") + "s", Get(store, get), ReturnParam.XmlType));
					else if (request.SelectSingleNode("/Message/GetSMReportsPath") != null)
						response.ReturnParams.Add(new ReturnParam("SMReportsPath", Paths.ResolveUrl("tsPath://Reports/SM"), "xsd:string"));
					else
						throw new NotSupportedException(String.Format("Unknown request: {0}", request.DocumentElement.InnerXml));
				}
				return response.Xml;
			}
			catch (Exception ex)
			{
				return new ErrorResponse("SMCommCenter", ex).Xml;
			}
		}

		/// <summary>The entity's rows with the requested properties, as XML.</summary>
		private static string Get(SqliteConnection store, XmlElement get)
		{
			string entity = get.GetAttribute("Entity");
			string table;
			switch (entity)
			{
				case "Location":
					table = "SM_LOCATION";
					break;
				default:
					throw new NotSupportedException(String.Format("Unknown entity: {0}", entity));
			}

			XmlNodeList properties = get.SelectNodes("Properties/Property/@Name");
			if (properties.Count == 0)
				throw new ArgumentException("The request names no property.");
			List<string> known = new List<string>();
			using (SqliteCommand command = store.CreateCommand())
			{
				command.CommandText = String.Format("PRAGMA table_info({0})", table);
				using (SqliteDataReader reader = command.ExecuteReader())
					while (reader.Read())
						known.Add(reader.GetString(1));
			}
			string[] columns = new string[properties.Count];
			for (int i = 0; i < columns.Length; i++)
			{
				columns[i] = properties[i].Value.ToUpperInvariant();
				if (!known.Contains(columns[i]))
					throw new ArgumentException(String.Format("{0} has no property {1}.", entity, properties[i].Value));
			}

			XmlDocument result = new XmlDocument();
			XmlElement rows = result.CreateElement(entity + "s");
			result.AppendChild(rows);
			using (SqliteCommand command = store.CreateCommand())
			{
				command.CommandText = String.Format("SELECT {0} FROM {1}", String.Join(", ", columns), table);
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						XmlElement row = result.CreateElement(entity);
						for (int i = 0; i < properties.Count; i++)
							row.SetAttribute(properties[i].Value, reader.IsDBNull(i) ? string.Empty : Convert.ToString(reader.GetValue(i)));
						rows.AppendChild(row);
					}
				}
			}
			return rows.OuterXml;
		}
	}
}
