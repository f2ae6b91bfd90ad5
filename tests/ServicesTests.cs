/*
 * Tests the lookup services that index and document-type settings reach through ServiceManager,
 * against a SQLite accounting store in a temp folder. The fixture creates the folder, seeds rows,
 * makes it the current accounting connection and sends the connection-updated event. Each test
 * loads a small index or document-type definition, reads list data, defaults, descriptions or
 * display conditions, and compares them with the seeded rows. Tests that change a row or a cached
 * description put it back in finally, because the fixture serves the whole class. The last two
 * tests build a document manager over a viewer with a one-document vault.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using AxCYPRESSWEBUILib;
using Mono.Data.Sqlite;
using Sage.Data.CRE;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.Messaging;
using Xunit;

namespace DocumentManagement.Tests
{
    /// <summary>
    /// An accounting data folder in a temp folder, the process's accounting connection while the tests run.
    /// </summary>
    public class ServicesFixture : IDisposable
    {
        public ServicesFixture()
        {
            // A fresh folder per fixture, so each run starts from an empty store.
            DataFolder = Path.Combine(Path.GetTempPath(), "ServicesTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Connection = new AccountingConnectionInfo(DataFolder, "clerk", "secret");
            // The tests below read exactly these rows. For example, job J100 has cost code 100
            // under extra E1, 200 under E2 and 900 with no extra. J200 has no cost codes, so the
            // standard 01 and 02 apply. Field 12 has descriptions Region and Area, and Area has
            // length 4.
            Execute(
                "INSERT INTO JC_CONTROL VALUES (2, 1);" +
                "INSERT INTO JC_JOB VALUES ('J100', 'Office build'), ('J200', 'Road works');" +
                "INSERT INTO JC_EXTRA VALUES ('J100', 'E1', 'Phase one'), ('J100', 'E2', 'Phase two');" +
                "INSERT INTO JC_COST_CODE VALUES ('J100', 'E1', '100', 'Concrete'), ('J100', 'E2', '200', 'Steel'), ('J100', '', '900', 'General');" +
                "INSERT INTO JC_STANDARD_COST_CODE VALUES ('01', 'Labor'), ('02', 'Material');" +
                "INSERT INTO JC_CATEGORY VALUES ('J100', 'E1', '100', 'L', 'Labor'), ('J100', 'E1', '100', 'M', 'Material'), ('J100', '', '900', 'S', 'Subcontract');" +
                "INSERT INTO JC_STANDARD_CATEGORY VALUES ('X', 'Other');" +
                "INSERT INTO JC_COMMITMENT VALUES ('J100', 'C1', 'Pour'), ('J200', 'C9', 'Asphalt');" +
                "INSERT INTO EQ_COST_CODE VALUES ('EX1', 'E100', 'Fuel');" +
                "INSERT INTO EQ_STANDARD_COST_CODE VALUES ('S1', 'Repairs');" +
                "INSERT INTO PM_UNIT VALUES ('P1', 'U1', 'Unit one'), ('P1', 'U2', 'Unit two'), ('P2', 'U1', 'Shop');" +
                "INSERT INTO PM_LEASE VALUES ('P1-U1-L1', 'P1', 'U1', 'L1', 'Lease one'), ('P1-U2-L2', 'P1', 'U2', 'L2', 'Lease two'), ('P2-U1-L3', 'P2', 'U1', 'L3', 'Lease three');" +
                "INSERT INTO PMN_TENANT_TENANT VALUES ('T1', 'Alice'), ('T2', 'Bob'), ('T3', 'Carol');" +
                "INSERT INTO PMN_TENANT_TENANT_LEASE VALUES ('T1', 'P1-U1-L1'), ('T2', 'P1-U2-L2'), ('T3', 'P2-U1-L3');" +
                "INSERT INTO SM_LOCATION VALUES ('NORTH', 'North yard'), ('EAST', 'East depot');" +
                "INSERT INTO CUSTOM_FIELD VALUES (12, 0, 'Region', 0), (12, 1, 'Area', 4), (12, 2, 'Zone', 0);" +
                "INSERT INTO CUSTOM_LIST VALUES (12, 1, 'Any'), (12, 2, 'West'), (12, 3, 'East');");
            // The connection is set before the event is sent, so the lookup services see this
            // store when they are told.
            CurrentConnectionInfo.SetAccountingInfo(Connection);
            // the suite's part: it tells the lookup services of the connection it sets
            using (ServiceManager services = new ServiceManager())
                services.SendServiceEvent(ServiceEvents.UpdatedAccountingConnection);
        }

        public string DataFolder { get; private set; }

        public AccountingConnectionInfo Connection { get; private set; }

        /// <summary>
        /// Opens a connection per call and disposes it. One call may run several statements, as the
        /// seeding does.
        /// </summary>
        public void Execute(string sql)
        {
            using (SqliteConnection connection = AccountingStore.Open(Connection))
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            // The current connection is cleared before its folder is deleted.
            CurrentConnectionInfo.SetAccountingInfo(null);
            Directory.Delete(DataFolder, true);
        }
    }

    /// <summary>
    /// The lookup targets (005) as the settings reach them: an index or document type element names a message id in
    /// its ServiceID, ServiceManager sends it through the client's service catalog, the target answers in the state.
    /// </summary>
    [Collection("ServiceHost")]
    public class ServicesTests : IClassFixture<ServicesFixture>, IClassFixture<CommonVaultFixture>
    {
        private readonly ServicesFixture _data;
        private readonly CommonVaultFixture _vaults;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own
        /// ConfigurationMediator and ServiceManager.
        /// </summary>
        private readonly ConfigurationMediator _settings = new ConfigurationMediator(new ServiceManager());

        public ServicesTests(ServicesFixture data, CommonVaultFixture vaults)
        {
            _data = data;
            _vaults = vaults;
        }

        /// <summary>An index of the settings, loaded as the settings load their index definitions.</summary>
        private Index LoadIndex(string indexXml)
        {
            // The definition is wrapped the way the settings file nests it, and the first index is
            // returned, so each call carries exactly one index.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<DocumentManagement><IndexDefinitions>" + indexXml + "</IndexDefinitions></DocumentManagement>");
            IndexList list = new IndexList(_settings);
            list.CreateListPersist().LoadFrom(doc);
            return list[0];
        }

        /// <summary>
        /// columnMap holds pairs of source column and shown name, for example {"JOB", "Job"}, which
        /// becomes &lt;Column ID="JOB" Value="Job"/&gt;. An odd count would read past the end.
        /// </summary>
        private static string DataListIndex(string serviceId, string parameters, params string[] columnMap)
        {
            string map = "";
            for (int i = 0; i < columnMap.Length; i += 2)
            {
                map += string.Format("<Column ID=\"{0}\" Value=\"{1}\"/>", columnMap[i], columnMap[i + 1]);
            }
            return "<Index IndexID=\"TS_Lookup\"><DisplaySpecification Type=\"DataList\"><Description Value=\"Lookup\"/><Length Value=\"10\"/></DisplaySpecification>" +
                "<DataSpecification><DataList ServiceID=\"" + serviceId + "\"><Params>" + parameters + "</Params>" +
                "<ColumnMap>" + map + "</ColumnMap></DataList></DataSpecification></Index>";
        }

        /// <summary>The data list of a lookup index for the given index values of the document being coded.</summary>
        private DataTable Lookup(string serviceId, string parameters, string[] columnMap, params string[] indexValues)
        {
            // indexValues holds pairs of index id and value, standing for the document's coded
            // values that the service reads.
            DMIndexes values = new DMIndexes();
            for (int i = 0; i < indexValues.Length; i += 2)
            {
                values.Add(indexValues[i], indexValues[i + 1]);
            }
            Index index = LoadIndex(DataListIndex(serviceId, parameters, columnMap));
            // The list arrives as an object; a service that answers no list gives null, which
            // several tests assert.
            return (DataTable)new IndexDataReader(index, _settings.ServiceManager).GetListData(values);
        }

        private static string[] Column(DataTable table, string column)
        {
            // Reads one column as strings in row order.
            return table.Rows.Cast<DataRow>().Select(row => (string)row[column]).ToArray();
        }

        /// <summary>
        /// Renames COST_CODE and DESCRIPTION to the shown names the cost-code tests read.
        /// </summary>
        private static readonly string[] CodeMap = { "COST_CODE", "Cost Code", "DESCRIPTION", "Description" };

        [Fact]
        public void JobsComeFromJobCostWithTheColumnsTheMapNames()
        {
            DataTable jobs = Lookup("TS_JobListTarget", "", new[] { "JOB", "Job", "DESCRIPTION", "Description" });

            // Only mapped columns appear, in map order and under their shown names.
            Assert.Equal(new[] { "Job", "Description" }, jobs.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            Assert.Equal(new[] { "J100", "J200" }, Column(jobs, "Job"));
            Assert.Equal("Office build", jobs.Rows[0]["Description"]);
        }

        [Fact]
        public void CostCodesAreTheJobsUnderTheExtraOrWithoutOneAndTheStandardOnesForAJobWithNone()
        {
            // Traced through the seed: J100 with E1 gives only 100; J100 with no extra gives the
            // no-extra code 900; J200 has none and an unknown job has none, so both fall back to
            // the standard 01 and 02.
            Assert.Equal(new[] { "100" }, Column(Lookup("TS_JCCostCodeListTarget", "", CodeMap, "TS_JC_Job", "J100", "TS_JC_Extra", "E1"), "Cost Code"));
            Assert.Equal(new[] { "900" }, Column(Lookup("TS_JCCostCodeListTarget", "", CodeMap, "TS_JC_Job", "J100"), "Cost Code"));
            Assert.Equal(new[] { "01", "02" }, Column(Lookup("TS_JCCostCodeListTarget", "", CodeMap, "TS_JC_Job", "J200"), "Cost Code"));
            Assert.Equal(new[] { "01", "02" }, Column(Lookup("TS_JCCostCodeListTarget", "", CodeMap, "TS_JC_Job", "NOJOB"), "Cost Code"));
        }

        [Fact]
        public void ExtrasOfTheJobAreListedWhileExtrasAreTracked()
        {
            string[] map = { "EXTRA", "Extra" };
            Assert.Equal(new[] { "E1", "E2" }, Column(Lookup("TS_JCExtraListTarget", "", map, "TS_JC_Job", "J100"), "Extra"));

            // With the tracking value set to 1 the extra list is null. The value goes back to the
            // seeded 2 in finally, because the fixture is shared.
            _data.Execute("UPDATE JC_CONTROL SET TRACK_EXTRAS = 1");
            try
            {
                Assert.Null(Lookup("TS_JCExtraListTarget", "", map, "TS_JC_Job", "J100"));
            }
            finally
            {
                _data.Execute("UPDATE JC_CONTROL SET TRACK_EXTRAS = 2");
            }
        }

        [Fact]
        public void CategoriesOfTheCostCodeElseTheStandardOnes()
        {
            string[] map = { "CATEGORY", "Category" };
            // Job J100, extra E1, code 100 has L and M. Code 900 without an extra has S. With no
            // cost code, the standard category X is listed.
            Assert.Equal(new[] { "L", "M" }, Column(Lookup("TS_JCCategoryListTarget", "", map, "TS_JC_Job", "J100", "TS_JC_Extra", "E1", "TS_JC_CostCode", "100"), "Category"));
            Assert.Equal(new[] { "S" }, Column(Lookup("TS_JCCategoryListTarget", "", map, "TS_JC_Job", "J100", "TS_JC_CostCode", "900"), "Category"));
            Assert.Equal(new[] { "X" }, Column(Lookup("TS_JCCategoryListTarget", "", map, "TS_JC_Job", "J100"), "Category"));
        }

        [Fact]
        public void CommitmentsOfTheJobElseEveryJobs()
        {
            string[] map = { "COMMITMENT", "Commitment" };
            // J100 gives only its own C1; with no job given, the commitments of both jobs are
            // listed.
            Assert.Equal(new[] { "C1" }, Column(Lookup("TS_JCCommitmentTarget", "", map, "TS_JC_Job", "J100"), "Commitment"));
            Assert.Equal(new[] { "C1", "C9" }, Column(Lookup("TS_JCCommitmentTarget", "", map), "Commitment"));
        }

        [Fact]
        public void EquipmentCostCodesOfTheEquipmentElseTheStandardOnes()
        {
            // EX1 gives its own E100; with no equipment given, the standard S1 is listed.
            Assert.Equal(new[] { "E100" }, Column(Lookup("TS_EQCostCodeTarget", "", CodeMap, "TS_EQ_EquipmentID", "EX1"), "Cost Code"));
            Assert.Equal(new[] { "S1" }, Column(Lookup("TS_EQCostCodeTarget", "", CodeMap), "Cost Code"));
        }

        [Fact]
        public void UnitsAndLeasesOfTheProperty()
        {
            // Property P1 lists U1 and U2; P2's U1 is left out. A unit with no property lists that
            // unit's leases on every property.
            Assert.Equal(new[] { "U1", "U2" }, Column(Lookup("TS_PMUnitTarget", "", new[] { "UNIT", "Unit" }, "TS_PM_Property", "P1"), "Unit"));

            DataTable leases = Lookup("TS_PMLeaseTarget", "", new[] { "LLRCMB", "Lease" }, "TS_PM_Property", "P1", "TS_PM_Unit", "U2");
            Assert.Equal(new[] { "P1-U2-L2" }, Column(leases, "Lease"));
            Assert.Equal(new[] { "P1-U1-L1", "P2-U1-L3" }, Column(Lookup("TS_PMLeaseTarget", "", new[] { "LLRCMB", "Lease" }, "TS_PM_Unit", "U1"), "Lease"));
        }

        [Fact]
        public void TenantsOfTheLeaseOrPropertyElseAll()
        {
            string[] map = { "TNAME", "Tenant Name" };
            // A lease gives its one tenant. Property P1 gives the tenants of its two leases. With
            // nothing given, every tenant is listed.
            DataTable ofLease = Lookup("TS_PMTenantTarget", "", map, "TS_PM_Lease", "P1-U1-L1");
            Assert.Equal("PMN_TENANT_TENANT", ofLease.TableName);
            Assert.Equal(new[] { "Alice" }, Column(ofLease, "Tenant Name"));
            Assert.Equal(new[] { "Alice", "Bob" }, Column(Lookup("TS_PMTenantTarget", "", map, "TS_PM_Property", "P1"), "Tenant Name"));
            Assert.Equal(new[] { "T1", "T2", "T3" }, Column(Lookup("TS_PMTenantTarget", "", map), "TENANT"));
        }

        [Fact]
        public void LocationsComeFromTheServiceManagementCommunicationCentre()
        {
            DataTable locations = Lookup("TS_SMLocationTarget", "", new[] { "NAME", "Location" });

            // The default view comes out sorted by ALIAS, EAST before NORTH, while Rows keeps
            // insert order, so Rows[0] is the North yard row.
            Assert.Equal(new[] { "EAST", "NORTH" }, locations.DefaultView.Cast<DataRowView>().Select(row => (string)row["ALIAS"]).ToArray());
            Assert.Equal("North yard", locations.Rows[0]["Location"]);
        }

        [Fact]
        public void AProcedureNamedInTheParamsAnswersAListOrAValue()
        {
            // The procedure runs only when the named accounting table exists; for NO_TABLE the
            // list is null.
            DataTable jobs = Lookup("TS_CustomDataTarget",
                "<Active Type=\"AccountingTableExists\">JC_JOB</Active><StoredProc Name=\"spJCJob\"/>", new[] { "JOB", "Job" });
            Assert.Equal(new[] { "J100", "J200" }, Column(jobs, "Job"));
            Assert.Null(Lookup("TS_CustomDataTarget", "<Active Type=\"AccountingTableExists\">NO_TABLE</Active><StoredProc Name=\"spJCJob\"/>", new string[0]));

            ServiceManager services = _settings.ServiceManager;
            // The service is asked directly through ServiceState. The 2 is the tracking value the
            // fixture seeds and the extras test restores.
            services.ServiceState["ContextXml"] = "<Value ServiceID=\"TS_ScalarDataTarget\"><Params><StoredProc Name=\"spJCTrackingExtras\"/></Params></Value>";
            Assert.Equal((short)2, services.GetObjectResponse());
        }

        [Fact]
        public void AListWhoseSectionIsInactiveOrWhoseModuleIsNotInstalledIsEmpty()
        {
            string jobs = "<StoredProc Name=\"spJCJob\"/>";
            // Section 12.1 counts as active and 12.2 does not. A module that is not installed, RM
            // here, also gives null.
            Assert.NotNull(Lookup("TS_CustomDataTarget", "<Active Type=\"SectionActive\">%12.1%</Active>" + jobs, new string[0]));
            Assert.Null(Lookup("TS_CustomDataTarget", "<Active Type=\"SectionActive\">%12.2%</Active>" + jobs, new string[0]));
            Assert.Null(Lookup("TS_CustomDataTarget", "<Active Type=\"AppExists\">RM</Active>" + jobs, new string[0]));
        }

        [Fact]
        public void ADocumentTypeIsShownWhenItsApplicationOrFileExists()
        {
            // Builds a one-off document type whose display conditions call the given service with
            // the given parameter, and evaluates them.
            Func<string, string, bool> shown = (serviceId, param) => new DocumentTypeDataReader(
                new DocumentType("TS_Test", null, "<Document DocumentID=\"TS_Test\"><DisplayConditions ServiceID=\"" + serviceId + "\"><Params>" + param + "</Params></DisplayConditions></Document>"),
                _settings.ServiceManager).GetDisplayConditions();

            Assert.True(shown("AppExists", "JC"));
            Assert.False(shown("AppExists", "RM"));
            Assert.True(shown("FileExists", "tsPath://Config/RoutingCatalogs/SM/SMCommCenterCatalog.xml"));
            Assert.False(shown("FileExists", "tsPath://Config/NoSuchFile.xml"));
        }

        [Fact]
        public void CustomKeyFieldsGiveDescriptionLengthAndValueList()
        {
            // Placeholders expand from the custom field rows: "%12% (%12.1%)" becomes "Region
            // (Area)", and the length 4 of field 12.1 replaces the Value of 10.
            Index index = LoadIndex(
                "<Index IndexID=\"TS_Region\"><DisplaySpecification Type=\"SimpleList\">" +
                "<Description Value=\"Region\" ServiceID=\"TS_CustomDesc\"><Params>%12% (%12.1%)</Params></Description>" +
                "<Length Value=\"10\" ServiceID=\"TS_CustomLength\"><Params>%12.1%</Params></Length>" +
                "<DefaultValue ServiceID=\"TS_CustomListDefault\"><Params>%12%</Params></DefaultValue></DisplaySpecification></Index>");
            IndexDataReader reader = new IndexDataReader(index, _settings.ServiceManager);

            Assert.Equal("Region (Area)", index.Description);
            Assert.Equal(4, index.Length);
            Assert.Equal("Any", reader.GetDefaultIndexValue());

            ServiceManager services = _settings.ServiceManager;
            services.ServiceState["ContextXml"] = "<DataList ServiceID=\"TS_CustomList\"><Params>%12%</Params></DataList>";
            // The value list of field 12 gives West and East, while the default read above is Any.
            Assert.Equal(new[] { "West", "East" }, ((StringCollection)services.GetObjectResponse()).Cast<string>().ToArray());
        }

        [Fact]
        public void ChangedCustomDescriptionsAreReadAgainWhenTheEventIsSent()
        {
            string description = "<Index IndexID=\"TS_Region\"><DisplaySpecification Type=\"Alpha\">" +
                "<Description Value=\"Region\" ServiceID=\"TS_CustomDesc\"><Params>%12%</Params></Description></DisplaySpecification></Index>";
            // The stored description changes, but the first load still shows Region, because the
            // description is only read again after UpdatedCustomDescriptions.
            _data.Execute("UPDATE CUSTOM_FIELD SET DESCRIPTION = 'District' WHERE FIELD_CODE = 12 AND SECTION = 0");
            try
            {
                Assert.Equal("Region", LoadIndex(description).Description);

                _settings.ServiceManager.SendServiceEvent(ServiceEvents.UpdatedCustomDescriptions);

                Assert.Equal("District", LoadIndex(description).Description);
            }
            finally
            {
                // The row and the cache are both put back, so later tests of the class see Region.
                _data.Execute("UPDATE CUSTOM_FIELD SET DESCRIPTION = 'Region' WHERE FIELD_CODE = 12 AND SECTION = 0");
                _settings.ServiceManager.SendServiceEvent(ServiceEvents.UpdatedCustomDescriptions);
            }
        }

        /// <summary>
        /// The coding pane's document manager over the query viewer, with one unclassified vault document active.
        /// </summary>
        private void WithActiveDocument(Action<DocumentManager, DMDocument> code)
        {
            // A vault with a unique name and one document with id 1; the client's default vault
            // name is saved and restored.
            string vault = "Services" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(Path.Combine(_vaults.Root, vault));
            File.WriteAllText(Path.Combine(_vaults.Root, vault, "documents.xml"), "<vault><document id=\"1\" title=\"Scan\"/></vault>");
            string defaultVault = ClientLocator.DocuVaultName;
            ClientLocator.DocuVaultName = vault;
            try
            {
                using (AxCypressWebUI viewer = new AxCypressWebUI())
                {
                    DocumentManager dm = new DocumentManager(_settings);
                    CypressAdapter adapter = new CypressAdapter(viewer);
                    // The documents collection and the stamp generator are attached before the
                    // document is added.
                    dm.Documents = new DMDocuments(adapter, dm.Settings);
                    dm.Documents.StampGeneratorRef = new StampGenerator(dm);
                    Assert.True(adapter.AddDocument(vault, 1));
                    code(dm, dm.ActiveDocument);
                }
            }
            finally
            {
                ClientLocator.DocuVaultName = defaultVault;
            }
        }

        [Fact]
        public void TheShippedJobDocumentListsTheJobsAndTheCostCodesOfTheDocumentsJob()
        {
            WithActiveDocument((dm, document) =>
            {
                DocumentType jobDocument = dm.Settings.DocumentTypeList.FindFromDescription("Job Document");
                Assert.True(document.OnDocumentTypeChange(jobDocument));
                Index job = dm.Settings.IndexList["TS_JC_Job"];
                Index costCode = dm.Settings.IndexList["TS_JC_CostCode"];
                // Only the TS_JC_ coding indexes of the type are compared, and their order, job
                // then cost code, is part of the check.
                Assert.Equal(new[] { "TS_JC_Job", "TS_JC_CostCode" },
                    jobDocument.CodingIndexesInUse.Cast<ActiveIndex>().Select(i => i.IndexId).Where(id => id.StartsWith("TS_JC_")).ToArray());

                IndexDataReader jobs = new IndexDataReader(job, dm.ServiceManager, document);
                Assert.Equal(new[] { "J100", "J200" }, Column((DataTable)jobs.GetListData(), jobs.GetListDataValueMember()));

                // After job J100 is coded, the cost-code list is not cached, because it depends on
                // the job. With no extra coded it lists 900.
                document.SetIndexValue("TS_JC_Job", "J100", false);
                IndexDataReader costCodes = new IndexDataReader(costCode, dm.ServiceManager, document);
                Assert.True(costCodes.IsNoCache());
                Assert.Equal(new[] { "900" }, Column((DataTable)costCodes.GetListData(), costCodes.GetListDataDisplayMember()));
            });
        }

        [Fact]
        public void AConfidentialDefaultIsTrueWhenTheDocumentsTypeCodesTheIndexNamed()
        {
            WithActiveDocument((dm, document) =>
            {
                Index index = LoadIndex(
                    "<Index IndexID=\"TS_Confidential\"><DisplaySpecification Type=\"Checkbox\"><Description Value=\"Confidential\"/>" +
                    "<DefaultValue ServiceID=\"TS_ConfidentialDisplayTarget\"><Params>TS_DM_Confidential1</Params></DefaultValue></DisplaySpecification></Index>");
                Func<string> confidential = () => new IndexDataReader(index, dm.ServiceManager, document).GetDefaultIndexValue();

                // TS_APInvoice codes the index named in the params, so the default is "true";
                // TS_General does not, so it is "false".
                Assert.True(document.OnDocumentTypeChange(dm.Settings.DocumentTypeList.DocTypeCollection["TS_APInvoice"]));
                // a data-list field of the coding pane asks first, on the same service manager
                Assert.NotNull(new IndexDataReader(dm.Settings.IndexList["TS_JC_Job"], dm.ServiceManager, document).GetListData());
                Assert.Equal("true", confidential());

                Assert.True(document.OnDocumentTypeChange(dm.Settings.DocumentTypeList.DocTypeCollection["TS_General"]));
                Assert.Equal("false", confidential());
            });
        }
    }
}
