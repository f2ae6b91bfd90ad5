/*
 * Fetches locations from SM by sending a location Get message together with a request envelope
 * built from the accounting data folder and credentials. Each returned Location's Alias and Name
 * are then copied into a table. The target counts as active only while SM is not null.
 */
using System;
using System.Data;
using System.Xml;

using Sage.Messaging;
using Sage.Xml;

namespace Sage.DocumentManagement.Services
{
	/// <summary>
	/// SMLocationTarget provides the DataList expressions with the locations from the SM database.
	/// </summary>
	class SMLocationTarget : TSCustomDataTarget
	{
		public const string SMCommCenterRequestFormat = 
			"<DataConnection URL=\"{0}\"/><Security UID=\"{1}\" Password=\"{2}\"/><LibraryLicense Name=\"SMCommCenter\" ID=\"SMCOMMCENTER-LICENSE-ID\"/>";

		private const string LocationsRequest = 
			"<Message><Get Entity=\"Location\"><Properties><Property Name=\"Alias\"/><Property Name=\"Name\"/></Properties></Get></Message>";

		string SMCommCenterRequest
		{
			get
			{
				MessageTypeDescriptor request = new MessageTypeDescriptor("SMCommCenterRequest");
				// The envelope XML is rebuilt on every access, so it always reflects the current
				// accounting folder and credentials.
				request.ExtendedXml = String.Format(SMCommCenterRequestFormat, AccountingDataFolder, AccountingUID, AccountingPWD);
				
				return request.Xml;
			}
		}

		bool IsActiveTarget() 
		{
			if (SM == null)
				return false;
			else
				return true;
		}

		protected override bool DataListActive()
		{
			return base.DataListActive() && IsActiveTarget();
		}

		DataTable CreateTable()
		{
			DataTable locationsTable = new DataTable("SM_LOCATIONS");
			locationsTable.Columns.Add("ALIAS", Type.GetType("System.String"));
			locationsTable.Columns.Add("NAME", Type.GetType("System.String"));

			return locationsTable;
		}

		XmlDocument GetSMLocations()
		{
			string result = SM.SendMessage(SMCommCenterRequest, LocationsRequest);

			MessageResponseCollection response = new MessageResponseCollection(result);
			// Any error in the response is raised as an exception before parsing. The location XML
			// is then taken from the first return parameter of the first success.
			response.ThrowExceptionIfErrorExists();

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(response.Successes.Item(0).ReturnParams.Item(0).Xml);

			return doc;
		}

		protected override DataTable GetData()
		{
			// create our table
			DataTable locationsTable = CreateTable();

			// grab nodes
			XmlDocument res = GetSMLocations();
			XmlNodeList locations = res.SelectNodes("//Location");
			foreach (XmlNode location in locations)
			{
				DataRow row = locationsTable.NewRow();
				row["ALIAS"] = XmlHelper.GetRequiredAttribute(location, "Alias");
				row["NAME"] = XmlHelper.GetRequiredAttribute(location, "Name");
				locationsTable.Rows.Add(row);
			}

			// Only the default view is sorted by alias; the rows themselves stay in the order the
			// XML returned them.
			locationsTable.DefaultView.Sort = "ALIAS";

			return locationsTable;
		}
	}
}
