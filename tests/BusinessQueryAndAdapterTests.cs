using System;
using System.IO;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Xunit;

namespace DocumentManagement.Tests
{
    /// <summary>
    /// A query's DocuVault expression and XML, and the document adapter's index calls on the DocuVault stand-in.
    /// </summary>
    [Collection("ServiceHost")]
    public class BusinessQueryAndAdapterTests : IClassFixture<CommonVaultFixture>
    {
        private readonly CommonVaultFixture _vaults;

        public BusinessQueryAndAdapterTests(CommonVaultFixture vaults)
        {
            _vaults = vaults;
        }

        [Fact]
        public void AQueryBecomesADocuVaultExpressionAndSurvivesItsXml()
        {
            IndexList indexes = new ConfigurationMediator(new ServiceManager(false)).IndexList;
            Query query = new Query();
            query.IndexListReference = indexes;
            query.QueryName = "Vendor invoices";
            query.AddCondition("TS_AP_Vendor", ComparisonOperatorEnum.Is, "ACME \"East\"");
            query.AddCondition(JoinOperatorEnum.Or, "TS_DM_InvoiceNumber", ComparisonOperatorEnum.IsNot, "1001");
            string expression = query.ToCypressExpression(false);

            Query reread = new Query();
            reread.IndexListReference = indexes;
            reread.PopulateByXMLString(query.ToXMLString());

            Assert.Equal("[TS_AP_Vendor] = \"ACME \"\"East\"\"\" OR [TS_DM_InvoiceNumber] != \"1001\"", expression);
            Assert.Equal("Vendor invoices", reread.QueryName);
            Assert.Equal(expression, reread.ToCypressExpression(false));

            // A batch query's conditions are weighed as DocuVault joins them: (true AND false) OR true.
            Assert.True(new QueryExpressionResults { new SingleExpressionResult(true, JoinOperatorEnum.And),
                new SingleExpressionResult(false, JoinOperatorEnum.And), new SingleExpressionResult(true, JoinOperatorEnum.Or) }.AllConditionsSucceed());
            Query batches = new Query();
            batches.PopulateByXMLString("<DMQuery><QueryName>Batches</QueryName><QueryType>UserQuery</QueryType><QueryTarget>batch</QueryTarget></DMQuery>");
            reread = new Query();
            reread.PopulateByXMLString(batches.ToXMLString());
            Assert.Equal(CypressDocType.Batch, reread.QueryTarget);
        }

        [Fact]
        public void TheAdapterFindsSetsAndClearsADocumentsIndexes()
        {
            string vault = "Business" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(Path.Combine(_vaults.Root, vault));
            File.WriteAllText(Path.Combine(_vaults.Root, vault, "documents.xml"),
                "<vault><document id=\"1\"><index name=\"CP_DM_TYPE\">TS_APInvoice</index></document>" +
                "<document id=\"2\"><index name=\"CP_DM_TYPE\">TS_General</index></document></vault>");
            CypressDVAAdapterDocuments adapter = new CypressDVAAdapterDocuments();
            adapter.Connect(vault, "localhost");
            try
            {
                DMQueryResults hits = adapter.DoQueryDV(CypressQueryExprHelper.DocType("TS_APInvoice"));
                Assert.Equal(1, hits.Count);
                CypressDocId doc = new CypressDocId(1, CypressDocType.Document);

                DMIndexes added = new DMIndexes();
                added.Add("TS_AP_Vendor", "ACME");
                adapter.SetIndexes(doc, added);
                DMIndexes indexes = adapter.GetIndexes(doc);
                Assert.Equal("ACME", indexes.GetSingleValue("TS_AP_Vendor"));
                Assert.Equal("TS_APInvoice", indexes.GetSingleValue("CP_DM_TYPE"));

                adapter.ClearAllIndexes(doc, indexes);
                Assert.Equal(0, adapter.GetIndexes(doc).Count);
            }
            finally
            {
                adapter.Disconnect();
            }
        }
    }
}
