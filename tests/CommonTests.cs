/*
 * Covers the shared layer under the DocuVault adapters and message helpers. DMIndexes is a
 * name-to-values map that round-trips through XML and merges with another. The Cypress and DM XML
 * expression builders produce query text. Converters move indexes and document ids to and from
 * parallel object arrays, and dates and booleans to and from the vault's numbers. The vault's
 * schema, parameter and role calls run against throwaway vaults under a fixture root. The message
 * helpers' descriptors are captured by a target placed on the client board in place of the routed
 * server.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Sage.Diagnostics;
using Sage.DocumentManagement.Common;
using Sage.Messaging;
using Xunit;

namespace DocumentManagement.Tests
{
    /// <summary>
    /// Indexes, query expressions and the VARIANT conversions the DocuVault adapters rest on.
    /// </summary>
    public class CommonIndexesAndQueriesTests
    {
        /// <summary>
        /// Arguments must come in name/value pairs: with an odd count the last name has no partner
        /// and namesAndValues[i + 1] throws IndexOutOfRangeException.
        /// </summary>
        private static DMIndexes Indexes(params object[] namesAndValues)
        {
            DMIndexes idxs = new DMIndexes();
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                idxs.Add((string)namesAndValues[i], namesAndValues[i + 1]);
            }
            return idxs;
        }

        [Fact]
        public void IndexesTravelAsXmlWithEscapedNamesAndValuesAndDoublesComeBackAsNumbers()
        {
            // Names and values containing &, <, > and quotes must survive ToXml and the parsing
            // constructor, and the double 12.5 must come back as a number. Three adds under Vendor
            // & Co, two of them the same B, read back as two values. Text that isn't indexes XML
            // raises DmBaseException.
            DMIndexes idxs = Indexes("Vendor & Co", "<A \"1\">", "Vendor & Co", "B", "Vendor & Co", "B", "TS_DM_Amount", 12.5);

            DMIndexes read = new DMIndexes(idxs.ToXml());

            Assert.Equal(new object[] { "<A \"1\">", "B" }, ((DMIndexValues)read["Vendor & Co"]).ToArray());
            Assert.Equal(12.5, read.GetSingleValue("TS_DM_Amount"));
            Assert.True(read.IndexesAreEqual(idxs));
            Assert.Throws<DmBaseException>(() => new DMIndexes(""));
        }

        [Fact]
        public void MergeKeepsThisObjectsValuesForSharedKeysAndAddsTheOthers()
        {
            DMIndexes mine = Indexes("CP_DM_TYPE", "APInvoice", "TS_AP_Vendor", "V1");
            DMIndexes theirs = Indexes("TS_AP_Vendor", "V2", "TS_DM_InvoiceNumber", "I1", "TS_DM_InvoiceNumber", "I2");

            // Merge returns a new object and leaves the receiver with its two keys. Keys keep
            // first-seen order, and a key present in both keeps this object's values (V1, not V2).
            // Keys found only in the argument bring all their values. Merging null still gives a
            // distinct object.
            DMIndexes merged = mine.Merge(theirs);

            Assert.Equal(new[] { "CP_DM_TYPE", "TS_AP_Vendor", "TS_DM_InvoiceNumber" }, merged.Keys.Cast<string>().ToArray());
            Assert.Equal(new object[] { "V1" }, ((DMIndexValues)merged["TS_AP_Vendor"]).ToArray());
            Assert.Equal(new object[] { "I1", "I2" }, ((DMIndexValues)merged["TS_DM_InvoiceNumber"]).ToArray());
            Assert.Equal(2, mine.Count);
            Assert.NotSame(mine, mine.Merge(null));
        }

        [Fact]
        public void CypressExpressionsQuoteValuesByDoublingEveryKindOfQuote()
        {
            // Each straight double quote and each curly opening or closing quote is doubled, and
            // the whole is wrapped in straight quotes; e.g. say "hi" becomes "say ""hi""". Empty
            // input gives empty output with no quotes added.
            Assert.Equal("\"say \"\"hi\"\" \u201C\u201Cto\u201D\u201D\"", CypressQueryExprHelper.GetQuotedCypressExpression("say \"hi\" \u201Cto\u201D"));
            Assert.Equal("", CypressQueryExprHelper.GetQuotedCypressExpression(""));
            // DocType builds a bracketed field, an equals sign and a quoted value; AllDocs matches
            // any document with at least one logical page.
            Assert.Equal("[CP_DM_TYPE]=\"APInvoice\"", CypressQueryExprHelper.DocType("APInvoice"));
            Assert.Equal("[Document Logical Page Count] > 0", CypressQueryExprHelper.AllDocs());
        }

        [Fact]
        public void DmQueryXmlCarriesEscapedValuesAsConditionsOfTheQuery()
        {
            XmlDocument query = new XmlDocument();
            // The helper returns a DMQuery document with a QueryName and one QueryCondition per
            // comparison; the DOM gives the escaped values back unchanged.
            query.LoadXml(DmXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDocId("A&B \"C\"", "<7>", "12"));

            XmlNodeList conditions = query.SelectNodes("/DMQuery/QueryCondition");
            Assert.Equal("DocLinkedToVendorAndInvoiceExclDocId", query.SelectSingleNode("/DMQuery/QueryName").InnerText);
            // Three arguments give four conditions: the first two carry vendor and invoice, and
            // the last excludes the given document id through IsNot.
            Assert.Equal(4, conditions.Count);
            Assert.Equal("A&B \"C\"", ((XmlElement)conditions[0]).GetAttribute("ComparisonValue"));
            Assert.Equal("<7>", ((XmlElement)conditions[1]).GetAttribute("ComparisonValue"));
            Assert.Equal("IsNot", ((XmlElement)conditions[3]).GetAttribute("ComparisonOperator"));
            Assert.Equal("12", ((XmlElement)conditions[3]).GetAttribute("ComparisonValue"));
            // IsQryExprAllDocs recognises the AllDocs expression but not a doc-type one; an
            // operator value outside the enum throws instead of mapping to text.
            Assert.True(DmXmlQueryExprHelper.IsQryExprAllDocs(DmXmlQueryExprHelper.AllDocs()));
            Assert.False(DmXmlQueryExprHelper.IsQryExprAllDocs(DmXmlQueryExprHelper.DocType("APInvoice")));
            Assert.Throws<DmBaseException>(() => DmXmlQueryExprHelper.GetComparisonOperatorAsStringForEnum((ComparisonOperatorEnum)99));
        }

        [Fact]
        public void IndexesBecomeParallelVariantArraysWithoutNullValuesAndBack()
        {
            DMIndexes idxs = Indexes("TS_AP_Vendor", "V1", "TS_AP_Vendor", "V2", "TS_DM_Amount", 3.5, "TS_DM_Empty", null);
            object names, values;

            // Indexes are flattened into two parallel arrays with one entry per value, so a
            // two-valued name appears twice and a null value is left out of both arrays.
            // Converting back regroups repeated names under one key; a null names array gives null
            // rather than empty indexes.
            CypressAdapterHelper.GetIndexObjectsForDMIndexes(idxs, out names, out values);
            DMIndexes back = CypressAdapterHelper.GetDMIndexesForObjects(names, values);

            Assert.Equal(new object[] { "TS_AP_Vendor", "TS_AP_Vendor", "TS_DM_Amount" }, (object[])names);
            Assert.Equal(new object[] { "V1", "V2", 3.5 }, (object[])values);
            Assert.Equal(new[] { "TS_AP_Vendor", "TS_DM_Amount" }, back.Keys.Cast<string>().ToArray());
            Assert.Equal(new object[] { "V1", "V2" }, ((DMIndexValues)back["TS_AP_Vendor"]).ToArray());
            Assert.Null(CypressAdapterHelper.GetDMIndexesForObjects(null, values));
        }

        [Fact]
        public void DocumentIdsBecomeQueryResultsOfTheirTypeAndTravelAsXml()
        {
            // Ids given as a double and as an int both become integer ids of the requested type,
            // e.g. 3.0 becomes 3, and they round-trip through XML with that type. A null id array
            // gives null results.
            DMQueryResults results = CypressAdapterHelper.GetDMQueryResultsForObjects(new object[] { 3.0, 5 }, CypressDocType.Batch);

            DMQueryResults read = new DMQueryResults(results.ToXml());

            Assert.Equal(new[] { 3, 5 }, read.Cast<CypressDocId>().Select(id => id.Id).ToArray());
            Assert.All(read.Cast<CypressDocId>(), id => Assert.Equal(CypressDocType.Batch, id.Type));
            Assert.Null(CypressAdapterHelper.GetDMQueryResultsForObjects(null, CypressDocType.Document));
        }

        [Fact]
        public void CypressDatesAreOleDatesAndBooleansAreOneAndZero()
        {
            // A date goes to the vault as the text of its OLE Automation number and comes back as
            // the short date string, both in the current culture; empty text and OLE date 0 both
            // map to empty text.
            DateTime date = new DateTime(2024, 3, 1);

            Assert.Equal(date.ToOADate().ToString(), CypressTypeConverter.GetCypressDate(date.ToShortDateString()));
            Assert.Equal("", CypressTypeConverter.GetCypressDate(""));
            Assert.Equal(date.ToShortDateString(), CypressTypeConverter.GetFormattedDateFromCypressDate(date.ToOADate()));
            Assert.Equal("", CypressTypeConverter.GetFormattedDateFromCypressDate(0));
            // Booleans are stored as 1 or 0: "True" gives 1 and "no" gives 0. Reading back, a
            // nonzero number such as 2 is true; the double overload returns the string "true" and
            // the object overload a bool.
            Assert.Equal(1d, CypressTypeConverter.GetCypressBoolean("True"));
            Assert.Equal(0d, CypressTypeConverter.GetCypressBoolean("no"));
            Assert.Equal("true", CypressTypeConverter.GetBooleanFromCypressBoolean(2d));
            Assert.False(CypressTypeConverter.GetBooleanFromCypressBoolean((object)0d));
        }
    }

    /// <summary>
    /// Points the DocuVault stand-in at a temporary root for the schema tests.
    /// </summary>
    public class CommonVaultFixture : IDisposable
    {
        /// <summary>
        /// One temp root per test class is placed in DOCUVAULT_ROOT so that every vault the tests
        /// create lands under it; the GUID keeps separate runs apart.
        /// </summary>
        public CommonVaultFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "commontests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", Root);
        }

        /// <summary>
        /// Unsets the variable and removes the root, with every vault in it, once the class has
        /// finished.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", null);
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }

        public readonly string Root;
    }

    /// <summary>
    /// The DocuVault settings calls of CypressDVAAdapterResources, each test against a vault of its own.
    /// </summary>
    public class CommonDocuVaultSchemaTests : IClassFixture<CommonVaultFixture>
    {
        private readonly CommonVaultFixture _vaults;

        public CommonDocuVaultSchemaTests(CommonVaultFixture vaults)
        {
            _vaults = vaults;
        }

        /// <summary>
        /// A fresh vault name per test, so tests in the class never see each other's indexes or
        /// roles; eight hex digits of a GUID keep the name short.
        /// </summary>
        private static string NewVaultName()
        {
            return "Common" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Connects to the named vault on localhost; callers Disconnect when done.
        /// </summary>
        private static CypressDVAAdapterResources Connect(string vault)
        {
            CypressDVAAdapterResources resources = new CypressDVAAdapterResources();
            resources.Connect(vault, "localhost");
            return resources;
        }

        [Fact]
        public void ChangeMaxDVHitsSetsTheDefaultVaultsMaximumDocumentHits()
        {
            string vault = NewVaultName();
            // ChangeMaxDVHits is static and acts on the vault the locator names as default, so the
            // default is swapped to a fresh vault for the call and restored in finally.
            string defaultName = ServerLocator.DefaultDocuVaultName;
            ServerLocator.DefaultDocuVaultName = vault;
            try
            {
                CypressDVAAdapterResources.ChangeMaxDVHits(7);
            }
            finally
            {
                ServerLocator.DefaultDocuVaultName = defaultName;
            }

            CypressDVAAdapterResources resources = Connect(vault);
            XmlDocument parameters = new XmlDocument();
            // Export writes the vault parameters to a file under the fixture root and returns its
            // path, which is loaded after separator conversion; the web view's max_document_hits
            // attribute must hold the 7 set above.
            parameters.Load(resources.Export(DVAExportTypes.DV_Param, "", _vaults.Root).Replace('\\', '/'));
            resources.Disconnect();

            Assert.Equal("7", ((XmlElement)parameters.SelectSingleNode("//view/web")).GetAttribute("max_document_hits"));
        }

        [Fact]
        public void IndexSchemaIsAddedReadBackRenamedAndRemoved()
        {
            CypressDVAAdapterResources resources = Connect(NewVaultName());
            DVIndexesCollection idxs = new DVIndexesCollection();
            idxs.Add("TS_AP_Vendor", new DVIndex("TS_AP_Vendor", DVIndexType.Text, "Vendor & payee", 20));
            idxs.Add("TS_DM_Amount", new DVIndex("TS_DM_Amount", DVIndexType.Numeric, "Amount"));

            // A text index keeps its given length of 20 and its description; a numeric index given
            // no length reads back with DVIndex._maxTextLength. The rename and the removal are
            // applied in turn, and the final listing must hold only the renamed vendor index.
            resources.AddIndexesSchemaToDV(idxs);
            DVIndexesCollection added = resources.GetIndexesSchemaFromDV();
            resources.RenameIndexesSchemaInDV(new StringPairCollection { new StringPair("TS_AP_Vendor", "TS_AP_VendorID") });
            resources.RemoveIndexesSchemaFromDV(new DVRemoveIndexCollection { "TS_DM_Amount" });
            DVIndexesCollection left = resources.GetIndexesSchemaFromDV();
            resources.Disconnect();

            DVIndex vendor = (DVIndex)added["TS_AP_Vendor"];
            DVIndex amount = (DVIndex)added["TS_DM_Amount"];
            Assert.Equal(DVIndexType.Text, vendor.Type);
            Assert.Equal(20, vendor.Length);
            Assert.Equal("Vendor & payee", vendor.Description);
            Assert.Equal(DVIndexType.Numeric, amount.Type);
            Assert.Equal(DVIndex._maxTextLength, amount.Length);
            Assert.Equal(new[] { "TS_AP_VendorID" }, left.Keys.Cast<string>().ToArray());
        }

        [Fact]
        public void CurrentUserJoinsAndLeavesARoleAndRolesAreRemoved()
        {
            CypressDVAAdapterResources resources = Connect(NewVaultName());
            CypressUserListSecurity security = new CypressUserListSecurity();
            // The role's security list gives the local Administrator owner rights and its member
            // list starts empty; the current machine user is then added with read-append
            // permission.
            security.Add(new CypressUser(".", "Administrator", CypressUser.PERM_OWNER));
            CypressRoles roles = new CypressRoles();
            roles.Add("DMUser", new CypressRole("DMUser", CypressRoleType.Admin, new CypressUserListMembers(), security));
            CypressUser me = new CypressUser(Environment.MachineName, Environment.UserName, CypressUser.PERM_READ_APPEND);

            resources.AddRolesToDV(roles);
            // AddUserToRoleInDV works on the roles read from the vault, so roles are reread before
            // and after each change.
            resources.AddUserToRoleInDV(resources.GetRolesFromDV(), "DMUser", me);
            CypressRoles joined = resources.GetRolesFromDV();
            CypressRole role = (CypressRole)joined["DMUser"];
            Assert.Equal(CypressRoleType.Admin, role.Type);
            Assert.Equal(CypressUser.PERM_READ_APPEND, ((CypressUser)role.MemberList[0]).Permissions);
            Assert.Equal("Administrator", ((CypressUser)role.SecurityList[0]).AccountName);
            Assert.True(CypressDVAAdapterResources.IsCurrentUserInRole(joined, "DMUser"));

            resources.RemoveUserFromRoleInDV(joined, "DMUser", me);
            CypressRoles left = resources.GetRolesFromDV();
            Assert.False(CypressDVAAdapterResources.IsCurrentUserInRole(left, "DMUser"));
            // A role name that doesn't exist throws ArgumentException rather than returning false.
            Assert.Throws<ArgumentException>(() => CypressDVAAdapterResources.IsUserInRoleInDV(left, "Nobody", me));

            // Removing every role read back leaves the vault with none.
            resources.RemoveRolesFromDV(left);
            Assert.Equal(0, resources.GetRolesFromDV().Count);
            resources.Disconnect();
        }
    }

    /// <summary>
    /// A running target on the client's message board that keeps what it receives and answers with query results.
    /// </summary>
    public class CommonCapturingTarget : MarshalByRefObject, IMessageTargetWithReturn
    {
        /// <summary>
        /// Filled by ReceiveMessage on the board's thread; the test reads them only after Received
        /// is set.
        /// </summary>
        public string Descriptor;
        public object Argument;
        /// <summary>
        /// Defaults to an empty result set; a test replaces it before sending to control what the
        /// helper parses.
        /// </summary>
        public string ResultsXml = new DMQueryResults().ToXml();
        public readonly ManualResetEvent Received = new ManualResetEvent(false);

        /// <summary>
        /// Records the descriptor and argument, then answers with a success response whose
        /// QueryResultsXml parameter carries the escaped results. Received is set after the fields,
        /// so the waiting test sees them filled.
        /// </summary>
        public string ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            Descriptor = xmlTypeDescriptor;
            Argument = argument;
            SuccessResponse response = new SuccessResponse("QueryResultsXml");
            response.ReturnParams.Add(new ReturnParam("QueryResultsXml", XmlStringEscape.Escape(ResultsXml), "xsd:string"));
            Received.Set();
            return response.Xml;
        }
    }

    /// <summary>
    /// The descriptors the message helpers send: the message id and the values the server-side targets read.
    /// </summary>
    public class CommonMessageHelperTests
    {
        /// <summary>
        /// Routes one message id to the capturing target for a single send. The catalog's route is
        /// removed so the board doesn't forward to the server, and the target is added as running.
        /// The action must be received within ten seconds. The target is then removed and the route
        /// restored, even on failure, and the captured descriptor is returned after its message id
        /// is checked.
        /// </summary>
        private static MessageTypeDescriptorReader Send(string messageId, CommonCapturingTarget target, Action send)
        {
            ITargetCache cache = ClientLocator.CreateClientMessageBoard().TargetCache;
            IRoutingCatalogMessages routes = ClientLocator.CreateClientMessageBoard().RoutingCatalog.RoutingCatalogMessages;
            IRoutingCatalogMessage route = routes.Find(messageId);
            if (route != null)
            {
                routes.Remove(messageId);   // only the capturing target, not the DM server the catalog names
            }
            cache.AddRunningTarget(messageId, target);
            try
            {
                send();
                Assert.True(target.Received.WaitOne(10000), messageId + " not received");
            }
            finally
            {
                cache.RemoveRunningTarget(messageId, target);
                if (route != null)
                {
                    routes.Add(route);
                }
            }
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(target.Descriptor);
            Assert.Equal(messageId, reader.MessageId);
            return reader;
        }

        [Fact]
        public void QueuedMessageCarriesItsReasonAndTheBase64Password()
        {
            // The queued descriptor keeps the original id and parameters and adds the queue reason
            // and the password as Base64 of its Unicode text, which decodes back including the
            // non-ASCII letter. XML that isn't a message descriptor is rejected.
            MessageTypeDescriptor mtd = new MessageTypeDescriptor("DVAUpdate");
            mtd["MethodName"] = "Update";

            MessageTypeDescriptorReader queued = new MessageTypeDescriptorReader(
                DMMessageHelper.GetQueuedMTDWithQReason("pa\u00DFword", mtd.Xml, DMMessageHelper._DM_MessageQ_Reason_ServicesNA));

            Assert.Equal("DVAUpdate", queued.MessageId);
            Assert.Equal("Update", queued["MethodName"]);
            Assert.Equal("ServicesNA", queued[DMMessageHelper._DM_MessageQ_Reason]);
            Assert.Equal("pa\u00DFword", DMMessageHelper.GetUnicodeFromBase64(queued[DMMessageHelper._DM_PWD_B64]));
            Assert.Throws<DmBaseException>(() => DMMessageHelper.GetQueuedMTDWithQReason("", "<NoDescriptor/>", "ServicesNA"));
        }

        [Fact]
        public void DoQuerySendsTheExpressionAndDocTypeAndReadsTheEscapedResults()
        {
            CommonCapturingTarget target = new CommonCapturingTarget();
            // The target answers with a single batch id 4, so DoQuery has to unescape and parse
            // the returned results.
            target.ResultsXml = new DMQueryResults(new CypressDocId(4, CypressDocType.Batch)).ToXml();
            DMQueryResults results = null;

            MessageTypeDescriptorReader sent = Send("DVAUpdate", target,
                () => results = DVAMessageHelper.DoQuery("[CP_DM_TYPE]=\"APInvoice\"", CypressDocType.Batch));

            // The expression travels as the message argument, and the doc type travels in the
            // descriptor as the lower-case name batch.
            Assert.Equal("DoQuery", sent["MethodName"]);
            Assert.Equal("batch", sent["DocType"]);
            Assert.Equal("[CP_DM_TYPE]=\"APInvoice\"", target.Argument);
            Assert.Equal(4, ((CypressDocId)results[0]).Id);
        }

        [Fact]
        public void UnlinkSendsEscapedVendorInvoiceAndOperatorAndEmptyOldValues()
        {
            CommonCapturingTarget target = new CommonCapturingTarget();

            // Values go into the descriptor XML-escaped, apostrophes as &apos;; the null old
            // values and user id are sent as empty strings.
            MessageTypeDescriptorReader sent = Send("DVAUpdate", target,
                () => DVAMessageHelper.UnlinkDocumentForVendorAndInvoice("A&B", "<1>", null, null, "op'1", null, "UnlinkDoc"));

            Assert.Equal("UnlinkDoc", sent["MethodName"]);
            Assert.Equal("A&amp;B", sent["Vendor"]);
            Assert.Equal("&lt;1&gt;", sent["Invoice"]);
            Assert.Equal("op&apos;1", sent["Operator"]);
            Assert.Equal("", sent["OldVendor"]);
            Assert.Equal("", sent["UserID"]);
        }

        [Fact]
        public void LinkedDocQueryForADataFolderAsksForTheOldVendorAndInvoiceWhenGiven()
        {
            CommonCapturingTarget target = new CommonCapturingTarget();
            bool exists = true;

            // With the second vendor argument given and the fourth empty, the conditions use V1
            // with invoice I2, linked flag 1.0 and the folder. The capturing target answers with
            // empty results, so the helper reports no linked document.
            Send("DVAUpdate", target,
                () => exists = DVAMessageHelper.DoesLinkedDocExistForVendorAndInvoiceAndDataFolder("V2", "V1", "I2", "", "DF1"));

            XmlDocument query = new XmlDocument();
            query.LoadXml((string)target.Argument);
            Assert.Equal(new[] { "V1", "I2", "1.0", "DF1" },
                query.SelectNodes("/DMQuery/QueryCondition").Cast<XmlElement>().Select(c => c.GetAttribute("ComparisonValue")).ToArray());
            Assert.False(exists);
        }

        [Fact]
        public void LogMessageIsPostedWithTheEscapedIndexesXml()
        {
            CommonCapturingTarget target = new CommonCapturingTarget();
            DMIndexes idxs = new DMIndexes();
            idxs.Add("TS_AP_Vendor", "A&B");

            // The indexes go out escaped in IndexesXml and must parse back equal to the originals
            // after unescaping.
            MessageTypeDescriptorReader sent = Send("DVALogMessage", target,
                () => DVAMessageHelper.LogMessageToDV("Linked", "op1", "alice", idxs));

            Assert.Equal("Linked", sent["EventType"]);
            Assert.Equal("op1", sent["Operator"]);
            Assert.Equal("alice", sent["UserID"]);
            Assert.True(new DMIndexes(XmlStringEscape.UnEscape(sent["IndexesXml"])).IndexesAreEqual(idxs));
        }
    }
}
