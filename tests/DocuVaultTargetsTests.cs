/*
 * Runs the DocuVault message targets against a real service host process. The data fixture seeds a
 * file-based vault (documents plus the DM settings), a SQLite accounting database with three
 * invoices, and an emptied client message queue. The derived fixture starts the host under
 * mono-service, waits for its ready marker and publishes a server message board on an IPC pipe in
 * this process. Tests send update, unlink, query, log and invoice-changed messages, then check
 * documents.xml, the server log or the responses. Each test uses its own invoice so they don't
 * disturb each other; one test stops and restarts the host.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Mono.Data.Sqlite;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.Messaging;
using Sage.ServiceHost;
using Xunit;

namespace DocumentManagement.Tests
{
    /// <summary>
    /// A DocuVault of documents linked to vendors and invoices (with the DM settings the server reads kept in
    /// it, as the setup wizard saves them), an accounting data folder with those invoices, and the DM client's
    /// message queue emptied.
    /// </summary>
    public class DocuVaultTargetsData : IDisposable
    {
        /// <summary>
        /// Every seeded document and invoice row uses this vendor, and tests pass it to the
        /// helpers.
        /// </summary>
        public const string Vendor = "V100";

        // The settings the setup wizard keeps in the DocuVault: the AP invoice type's indexes read from the
        // invoice's columns, and the types a document takes when it is unlinked or moved to history.
        private const string Settings =
            "<DocumentManagement><Settings SetupMode='false' PanelID='0' LastSettingsSaveTime='0' DocuVaultConfigured='true'/>" +
            "<DocumentTypes>" +
            "<Document DocumentID='TS_APInvoice' Description='AP Invoice' Active='true' ReceivedStampID='Received' CodingStampID='APCoding' InUse='true'>" +
            "<Index IndexID='CP_DM_TYPE' InUse='true'/><Index IndexID='TS_DM_DocID' InUse='true'/><Index IndexID='TS_AP_Vendor' InUse='true' FieldName='VENDOR' DbTableName='AP_INVOICE'/>" +
            "<Index IndexID='TS_DM_InvoiceNumber' InUse='true' FieldName='INVOICE' DbTableName='AP_INVOICE'/><Index IndexID='TS_AP_Amount' InUse='true' FieldName='AMOUNT' DbTableName='AP_INVOICE'/>" +
            "<Index IndexID='TS_AP_Description' InUse='true' FieldName='DESCRIPTION' DbTableName='AP_INVOICE'/><Index IndexID='TS_DM_Linked' InUse='true'/>" +
            "<Index IndexID='TS_DM_DataFolderId' InUse='true'/><Index IndexID='TS_DM_ReceivedStamp' InUse='true'/><Index IndexID='TS_DM_CodingStamp' InUse='true'/></Document>" +
            "<Document DocumentID='TS_Unlinked' Description='Unlinked' Active='true' ReceivedStampID='Received' CodingStampID='APCoding' InUse='true' LinkedDocType='true'>" +
            "<Index IndexID='CP_DM_TYPE' InUse='true'/><Index IndexID='TS_DM_DocID' InUse='true'/><Index IndexID='TS_AP_Vendor' InUse='true'/><Index IndexID='TS_DM_InvoiceNumber' InUse='true'/>" +
            "<Index IndexID='TS_DM_FormerDocType' InUse='true'/><Index IndexID='TS_DM_Linked' InUse='true'/><Index IndexID='TS_DM_DataFolderId' InUse='true'/></Document>" +
            "<Document DocumentID='TS_History' Description='History' Active='true' ReceivedStampID='Received' CodingStampID='APCoding' InUse='true' LinkedDocType='true'>" +
            "<Index IndexID='CP_DM_TYPE' InUse='true'/><Index IndexID='TS_DM_DocID' InUse='true'/><Index IndexID='TS_AP_Vendor' InUse='true'/><Index IndexID='TS_DM_InvoiceNumber' InUse='true'/>" +
            "<Index IndexID='TS_DM_FormerDocType' InUse='true'/><Index IndexID='TS_DM_Linked' InUse='true'/><Index IndexID='TS_DM_DataFolderId' InUse='true'/></Document>" +
            "</DocumentTypes><IndexDefinitions>" +
            "<Index IndexID='CP_DM_TYPE'><DisplaySpecification Type='Alpha'><Description Value='Document Type'/><Length Value='64'/></DisplaySpecification></Index>" +
            "<Index IndexID='TS_DM_DocID'><DisplaySpecification Type='Alpha'><Description Value='Document ID'/><Length Value='40'/></DisplaySpecification></Index>" +
            "<Index IndexID='TS_AP_Vendor'><DisplaySpecification Type='Alpha'><Description Value='Vendor'/><Length Value='10'/></DisplaySpecification></Index>" +
            "<Index IndexID='TS_DM_InvoiceNumber'><DisplaySpecification Type='Alpha'><Description Value='Invoice'/><Length Value='15'/></DisplaySpecification></Index>" +
            "<Index IndexID='TS_AP_Amount'><DisplaySpecification Type='Double'><Description Value='Amount'/></DisplaySpecification></Index>" +
            "<Index IndexID='TS_AP_Description'><DisplaySpecification Type='Alpha'><Description Value='Description'/><Length Value='30'/></DisplaySpecification></Index>" +
            "<Index IndexID='TS_DM_FormerDocType'><DisplaySpecification Type='Alpha'><Description Value='Former Document Type'/><Length Value='64'/></DisplaySpecification></Index>" +
            "<Index IndexID='TS_DM_Linked'><DisplaySpecification Type='Checkbox'><Description Value='Linked'/></DisplaySpecification></Index>" +
            "<Index IndexID='TS_DM_DataFolderId'><DisplaySpecification Type='Alpha'><Description Value='Data Folder'/><Length Value='239'/></DisplaySpecification></Index>" +
            "<Index IndexID='TS_DM_ReceivedStamp'><DisplaySpecification Type='Stamp'><Description Value='Received Stamp'/><Length Value='32'/></DisplaySpecification></Index>" +
            "<Index IndexID='TS_DM_CodingStamp'><DisplaySpecification Type='Stamp'><Description Value='Coding Stamp'/><Length Value='32'/></DisplaySpecification></Index>" +
            "</IndexDefinitions><Operators><Operator LogonID='root' Delete='false' Name='Administrator'><Security Privileged='true' Confidential1='true' Confidential2='true'/></Operator></Operators>" +
            "</DocumentManagement>";

        public DocuVaultTargetsData()
        {
            // A per-fixture temp root holds a DocuVault folder for the vault files and a Data
            // folder for the accounting database; DOCUVAULT_ROOT points vault code in this process
            // at it.
            Root = Path.Combine(Path.GetTempPath(), "dvtargets-" + Guid.NewGuid().ToString("N"));
            DataFolder = Path.Combine(Root, "Data");
            Directory.CreateDirectory(Path.Combine(Root, "DocuVault"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", Root);

            XmlDocument settings = new XmlDocument();
            // The DM settings sit in the xml attribute of the file_DocumentManagement.xml element;
            // single quotes become double quotes before the attribute is set, and XmlDocument
            // escapes them on save.
            settings.LoadXml("<docuvault_settings docuvault_name='DocuVault'><index_list/><role_list/><parameter_list><view><web max_document_hits='1000'/></view>" +
                "<dm_settings><file_DocumentManagement.xml saved='1'/></dm_settings></parameter_list></docuvault_settings>");
            ((XmlElement)settings.SelectSingleNode("//file_DocumentManagement.xml")).SetAttribute("xml", Settings.Replace('\'', '"'));
            settings.Save(Path.Combine(Root, "DocuVault", "settings.xml"));

            // two documents linked to each invoice, and one for invoice INV-9 that is not linked
            XmlDocument documents = new XmlDocument();
            documents.LoadXml("<vault/>");
            // Ids count up from 1: seven invoices with two documents each take ids 1 to 14, so the
            // unlinked INV-9 document gets 15.
            int id = 1;
            foreach (string invoice in new[] { "INV-DOQUERY", "INV-UPDATE", "INV-UNLINK", "INV-LISTED", "INV-EVENT", "INV-QUEUED", "INV-HISTORY" })
            {
                for (int copy = 0; copy < 2; copy++)
                {
                    AddDocument(documents, id++, invoice, 1);
                }
            }
            AddDocument(documents, id, "INV-9", 0);
            documents.Save(Path.Combine(Root, "DocuVault", "documents.xml"));

            // The schema script is embedded in the accounting data assembly and run as one
            // command. Only INV-UPDATE, INV-EVENT and INV-QUEUED get AP_INVOICE rows, with state
            // 1, amount 125.5 and a description built from the invoice name, which the event tests
            // read back. INV-HISTORY's missing row is what makes its update fail.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(DataFolder, "AccountingData.sqlite")))
            {
                connection.Open();
                using (Stream schema = typeof(Sage.Data.CRE.DataAccessor).Assembly.GetManifestResourceStream("AccountingSchema.sql"))
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = new StreamReader(schema).ReadToEnd();
                    command.ExecuteNonQuery();
                }
                foreach (string invoice in new[] { "INV-UPDATE", "INV-EVENT", "INV-QUEUED" })
                {
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "INSERT INTO AP_INVOICE (VENDOR, INVOICE, STATE, AMOUNT, DESCRIPTION) VALUES (@v, @i, 1, 125.5, @d)";
                        command.Parameters.AddWithValue("@v", Vendor);
                        command.Parameters.AddWithValue("@i", invoice);
                        command.Parameters.AddWithValue("@d", "Paper for " + invoice);
                        command.ExecuteNonQuery();
                    }
                }
            }

            // Files left in the queue by earlier runs are deleted so the queue test can count
            // exactly one.
            foreach (string queued in Directory.GetFiles(ClientLocator.MessageQueuePath))
            {
                File.Delete(queued);
            }
        }

        /// <summary>
        /// Adds a document with the indexes the server queries on: type AP Invoice, a doc-N id, the
        /// vendor, the invoice, the linked flag 1 or 0 and the data folder path. The type attribute
        /// is written only when given, and only the linked flag is marked number.
        /// </summary>
        private void AddDocument(XmlDocument documents, int id, string invoice, int linked)
        {
            XmlElement document = documents.CreateElement("document");
            document.SetAttribute("id", id.ToString());
            documents.DocumentElement.AppendChild(document);
            Action<string, string, string> index = (name, type, value) =>
            {
                XmlElement element = documents.CreateElement("index");
                element.SetAttribute("name", name);
                if (type != null)
                {
                    element.SetAttribute("type", type);
                }
                element.InnerText = value;
                document.AppendChild(element);
            };
            index("CP_DM_TYPE", null, "AP Invoice");
            index("TS_DM_DocID", null, "doc-" + id);
            index("TS_AP_Vendor", null, Vendor);
            index("TS_DM_InvoiceNumber", null, invoice);
            index("TS_DM_Linked", "number", linked.ToString());
            index("TS_DM_DataFolderId", null, DataFolder);
        }

        public string Root { get; private set; }

        public string DataFolder { get; private set; }

        /// <summary>
        /// The indexes of the vault's documents for the invoice, as the DocuVault keeps them.
        /// </summary>
        public XmlElement[] Documents(string invoice)
        {
            // The file is reloaded on each call so it reflects the host's latest writes; every
            // document whose invoice index equals the given text is returned.
            XmlDocument documents = new XmlDocument();
            documents.Load(Path.Combine(Root, "DocuVault", "documents.xml"));
            return documents.SelectNodes("/vault/document[index[@name='TS_DM_InvoiceNumber']='" + invoice + "']").Cast<XmlElement>().ToArray();
        }

        public static string Index(XmlElement document, string name)
        {
            // Null when the document has no such index, which the queue test uses to see that the
            // description hasn't been written yet.
            XmlNode index = document.SelectSingleNode("index[@name='" + name + "']");
            return index == null ? null : index.InnerText;
        }

        /// <summary>
        /// Polls every 100 ms up to 150 times, about 15 seconds, then returns one last check so a
        /// condition met during the final sleep still counts.
        /// </summary>
        public static bool Until(Func<bool> condition)
        {
            for (int i = 0; i < 150 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        /// <summary>
        /// The accounting side's event for a changed payable invoice.
        /// </summary>
        public string InvoiceChanged(string invoice, string eventType = "")
        {
            // Builds the payable-invoice-changed descriptor for the seeded vendor and data folder.
            // The folder id carries the folder plain, while the data connection URL carries it
            // escaped. An empty event type is a plain change; MovedToHistory is the other type
            // used here.
            MessageTypeDescriptor message = new MessageTypeDescriptor(DMMessageHelper._AP_MTD_PayableInvoiceChanged);
            message["EventType"] = eventType;
            message["Vendor"] = Vendor;
            message["Invoice"] = invoice;
            message["Operator"] = "root";
            message["UserID"] = "root";
            message[DMMessageHelper._AP_MTD_DataFolderID] = DataFolder;
            message[DMMessageHelper._DM_DataConnectionURL] = Sage.Diagnostics.XmlStringEscape.Escape(DataFolder);
            return message.Xml;
        }

        public virtual void Dispose()
        {
            // Deletes the whole root, vault and database included.
            Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", null);
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// The service host as its start command runs it (mono-service, server mode, the DM server catalog among its
    /// server-mode catalogs) over the seeded DocuVault, and the workstation's server board (the channel ProxyFactory
    /// gives) published on the workstation pipe by this process: workstation mode needs Windows APIs, so the service
    /// cannot run it here.
    /// </summary>
    public class DocuVaultTargetsFixture : DocuVaultTargetsData
    {
        public DocuVaultTargetsFixture()
        {
            new Controller();
            StartService();
            // Once the host is up, an IPC channel named for the workstation pipe is registered
            // with full type filtering on the server sink, so serialized objects of any type can
            // be received, and the server board is published as ServerMessageBoard.rem.
            System.Collections.IDictionary properties = new System.Collections.Hashtable();
            properties["name"] = "pipe:" + SharedConstants.WorkstationPipeName;
            properties["portName"] = SharedConstants.WorkstationPipeName;
            System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider server = new System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider();
            server.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            _workstation = new System.Runtime.Remoting.Channels.Ipc.IpcChannel(properties, new System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider(), server);
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(_workstation, false);
            try
            {
                System.Runtime.Remoting.RemotingServices.Marshal(_serverMessageBoard, "ServerMessageBoard.rem");
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                // the workstation's boards are registered in this process already (an earlier host); the open pipe serves them
            }
        }

        public void StartService()
        {
            // The ready marker is the file at the path of the host's named ready event; startup is
            // awaited until it exists, about 15 seconds at most.
            string ready = Sage.Threading.InterProcessEvent.PathOf(SharedConstants.ServiceHostReadyMutexName);
            // --no-daemon keeps the host a foreground child whose id can be signalled, and the
            // lock file sits under the fixture root. MONO_IOMAP lets Windows-style paths resolve,
            // and the event log and the vault root point into the fixture's folder.
            ProcessStartInfo start = new ProcessStartInfo("mono-service",
                "--no-daemon -l:" + Path.Combine(Root, "lock") + " " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sage.ServiceHost.exe"));
            start.UseShellExecute = false;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(Root, "EventLog");
            start.EnvironmentVariables["DOCUVAULT_ROOT"] = Root;
            _service = Process.Start(start);
            Assert.True(Until(() => File.Exists(ready)), "service host not ready");
        }

        public void StopService()
        {
            // SIGTERM through kill asks for a clean shutdown; the process is killed outright if it
            // hasn't exited within 15 seconds.
            Process.Start("kill", "-TERM " + _service.Id).WaitForExit();
            if (!_service.WaitForExit(15000))
            {
                _service.Kill();
            }
        }

        public override void Dispose()
        {
            // The board is unpublished and the pipe closed before the host stops, and the host
            // stops before the base class deletes the root it runs from.
            System.Runtime.Remoting.RemotingServices.Disconnect(_serverMessageBoard);
            _workstation.StopListening(null);
            System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(_workstation);
            StopService();
            base.Dispose();
        }

        private Process _service;
        private readonly System.Runtime.Remoting.Channels.Ipc.IpcChannel _workstation;
        private readonly WorkstationModeServerMessageBoardProxy _serverMessageBoard = new WorkstationModeServerMessageBoardProxy();
    }

    public class DocuVaultTargetsTests : IClassFixture<DocuVaultTargetsFixture>
    {
        public DocuVaultTargetsTests(DocuVaultTargetsFixture data)
        {
            _data = data;
        }

        [Fact]
        public void DoQueryFindsTheDocumentsLinkedToAVendorAndInvoiceOnly()
        {
            // INV-DOQUERY has linked documents for the vendor; INV-9's only document has linked
            // flag 0 and V999 has none, so both report false. doc-0, the excluded id, matches no
            // seeded document.
            Assert.True(DVAMessageHelper.DoesLinkedDocExistForVendorAndInvoice("doc-0", DocuVaultTargetsData.Vendor, "INV-DOQUERY"));
            Assert.False(DVAMessageHelper.DoesLinkedDocExistForVendorAndInvoice("doc-0", DocuVaultTargetsData.Vendor, "INV-9"));
            Assert.False(DVAMessageHelper.DoesLinkedDocExistForVendorAndInvoice("doc-0", "V999", "INV-DOQUERY"));
        }

        [Fact]
        public void LogMessageAppendsAnEventWithTheIndexesToTheServerLog()
        {
            // Counts only events that mention INV-LOGGED in an attribute or in element text, so
            // events from other tests don't change the count; a missing log counts as zero.
            string log = ServerLocator.BuildLocalFilePath("LogFiles", "ServerLog.xml").Replace('\\', '/');
            Func<int> events = () =>
            {
                if (!File.Exists(log))
                {
                    return 0;
                }
                XmlDocument document = new XmlDocument();
                document.Load(log);
                return document.SelectNodes("//DMEventLog/Events/*[.//*[@*='INV-LOGGED'] or .//*[.='INV-LOGGED']]").Count;
            };
            int before = events();
            DMIndexes indexes = new DMIndexes();
            indexes["TS_AP_Vendor"] = DocuVaultTargetsData.Vendor;
            indexes["TS_DM_InvoiceNumber"] = "INV-LOGGED";

            DVAMessageHelper.LogMessageToDV(DVAMessageConstants.DVADocDisassociated_Log_Msg, "root", "root", indexes);

            // The host writes the log after the message is handled, so the count is polled until
            // exactly one event has been added.
            Assert.True(DocuVaultTargetsData.Until(() => events() == before + 1), "no event logged in " + log);
        }

        [Fact]
        public void UpdateMergesTheInvoicesIndexesIntoTheLinkedDocuments()
        {
            // The invoice travels as a DataSet: its XML is the message argument and its escaped
            // schema a descriptor parameter, so the target can rebuild typed columns. AMOUNT
            // 980.25 must replace both documents' amount index while their type stays AP Invoice.
            MessageTypeDescriptor update = new MessageTypeDescriptor(DVAMessageConstants.DVAUpdateMTD);
            update[DVAMessageConstants.DVAUpdateMTD_MethodName] = DVAMessageConstants.DVAUpdateMTD_MethodName_Update;
            update["Vendor"] = DocuVaultTargetsData.Vendor;
            update["Invoice"] = "INV-UPDATE";
            System.Data.DataSet invoice = new System.Data.DataSet("PayableInvoices");
            System.Data.DataTable table = invoice.Tables.Add("AP_INVOICE");
            table.Columns.Add("VENDOR", typeof(string));
            table.Columns.Add("INVOICE", typeof(string));
            table.Columns.Add("AMOUNT", typeof(decimal));
            table.Rows.Add(DocuVaultTargetsData.Vendor, "INV-UPDATE", 980.25m);
            update[DMMessageHelper._DM_InvoiceDataSchema] = Sage.Diagnostics.XmlStringEscape.Escape(invoice.GetXmlSchema());

            MessageResponseCollection responses = new MessageResponseCollection(ClientLocator.CreateClientMessageBoard().SendMessage(update.Xml, invoice.GetXml()));

            Assert.Equal(0, responses.ErrorCount);
            XmlElement[] documents = _data.Documents("INV-UPDATE");
            Assert.Equal(2, documents.Length);
            Assert.All(documents, document => Assert.Equal("980.25", DocuVaultTargetsData.Index(document, "TS_AP_Amount")));
            Assert.All(documents, document => Assert.Equal("AP Invoice", DocuVaultTargetsData.Index(document, "CP_DM_TYPE")));
        }

        [Fact]
        public void UpdateOfAnInvoiceWithoutLinkedDocumentsAnswersAnError()
        {
            // INV-9 has no linked document, so the update answers with one error naming the vendor
            // and invoice rather than succeeding with nothing changed.
            MessageTypeDescriptor update = new MessageTypeDescriptor(DVAMessageConstants.DVAUpdateMTD);
            update[DVAMessageConstants.DVAUpdateMTD_MethodName] = DVAMessageConstants.DVAUpdateMTD_MethodName_Update;
            update["Vendor"] = DocuVaultTargetsData.Vendor;
            update["Invoice"] = "INV-9";
            System.Data.DataSet invoice = new System.Data.DataSet("PayableInvoices");
            invoice.Tables.Add("AP_INVOICE").Columns.Add("AMOUNT", typeof(decimal));
            update[DMMessageHelper._DM_InvoiceDataSchema] = Sage.Diagnostics.XmlStringEscape.Escape(invoice.GetXmlSchema());

            MessageResponseCollection responses = new MessageResponseCollection(ClientLocator.CreateClientMessageBoard().SendMessage(update.Xml, invoice.GetXml()));

            Assert.Equal(1, responses.ErrorCount);
            Assert.Contains("could not find document(s) in the DocuVault for vendorId = V100, invoiceId = INV-9", responses.FormattedErrorString);
        }

        [Fact]
        public void UnlinkRetypesTheLinkedDocuments()
        {
            // Unlinking gives both documents the Unlinked type from the settings, records AP
            // Invoice as their former type and clears the linked flag, so the linked-document
            // query no longer finds them.
            DVAMessageHelper.UnlinkDocumentForVendorAndInvoice(DocuVaultTargetsData.Vendor, "INV-UNLINK", "", "", "root", "root", DVAMessageConstants.DVAUpdateMTD_MethodName_Unlink);

            XmlElement[] documents = _data.Documents("INV-UNLINK");
            Assert.Equal(2, documents.Length);
            Assert.All(documents, document => Assert.Equal("Unlinked", DocuVaultTargetsData.Index(document, "CP_DM_TYPE")));
            Assert.All(documents, document => Assert.Equal("AP Invoice", DocuVaultTargetsData.Index(document, "TS_DM_FormerDocType")));
            Assert.All(documents, document => Assert.Equal("0", DocuVaultTargetsData.Index(document, "TS_DM_Linked")));
            Assert.False(DVAMessageHelper.DoesLinkedDocExistForVendorAndInvoice("doc-0", DocuVaultTargetsData.Vendor, "INV-UNLINK"));
        }

        [Fact]
        public void GetInvoicesAssociatedWithDMNamesTheQueueItemsWithLinkedDocuments()
        {
            // Item 1 has linked documents and item 2 names INV-9, which has none. Item 3's own
            // vendor and invoice don't exist, but its old pair V100 and INV-LISTED does, so it is
            // listed through that pair.
            string items = "<MsgQItems>" +
                "<MsgQItem MsgQItemName='1' Vendor='V100' Invoice='INV-LISTED' OldVendor='' OldInvoice='' DataFolderID='" + _data.DataFolder + "'/>" +
                "<MsgQItem MsgQItemName='2' Vendor='V100' Invoice='INV-9' OldVendor='' OldInvoice='' DataFolderID='" + _data.DataFolder + "'/>" +
                "<MsgQItem MsgQItemName='3' Vendor='V999' Invoice='INV-X' OldVendor='V100' OldInvoice='INV-LISTED' DataFolderID='" + _data.DataFolder + "'/>" +
                "</MsgQItems>";

            MessageResponseCollection responses = new MessageResponseCollection(DVAMessageHelper.GetInvoicesAssociatedWithDM(items));

            ISuccessResponse success = responses.Successes.Find(DVAMessageConstants.DVAUpdateMTD_GetInvoicesAccocWithDMResults);
            Assert.Equal(new[] { "1", "3" }, success.ReturnParams.Cast<IReturnParam>().Select(param => param.Value).ToArray());
        }

        [Fact]
        public void VerifyDataFolderAcceptsAFolderOnThisMachineAndRefusesAnother()
        {
            // The fixture's local folder passes, and so does a UNC path naming this machine with
            // its letter case flipped, e.g. host becomes HOST. A path on another host is refused
            // with a message that quotes the folder.
            DMMessageHelper.VerifyDataFolder(_data.DataFolder);

            string name = Environment.MachineName;
            DMMessageHelper.VerifyDataFolder(@"\\" + (name.ToLower() == name ? name.ToUpper() : name.ToLower()) + @"\Data\Company");

            Exception refused = Record.Exception(() => DMMessageHelper.VerifyDataFolder(@"\\OTHERHOST\Smith & Sons\Company"));
            Assert.NotNull(refused);
            Assert.Contains("Data folder is not on the same machine as the Accounting Server", refused.Message);
            Assert.Contains(@"Data Folder: \\OTHERHOST\Smith & Sons\Company", refused.Message);
        }

        [Fact]
        public void PayableInvoiceChangedEventUpdatesTheLinkedDocuments()
        {
            // Sent on the server board channel as the accounting side would send it; the host
            // reads INV-EVENT's row and writes its description into both linked documents.
            MessageResponseCollection responses = new MessageResponseCollection(ProxyFactory.ServerMessageBoardChannel.SendMessage(_data.InvoiceChanged("INV-EVENT"), ""));

            Assert.Equal(0, responses.ErrorCount);
            Assert.All(_data.Documents("INV-EVENT"), document => Assert.Equal("Paper for INV-EVENT", DocuVaultTargetsData.Index(document, "TS_AP_Description")));

            // Moved to history without AP data: the documents are unlinked, and the failed update is answered.
            responses = new MessageResponseCollection(ProxyFactory.ServerMessageBoardChannel.SendMessage(_data.InvoiceChanged("INV-HISTORY", "MovedToHistory"), ""));
            Assert.Contains("could not get AP data for vendorId = V100 and invoiceId = INV-HISTORY", responses.FormattedErrorString);
            Assert.False(DVAMessageHelper.DoesLinkedDocExistForVendorAndInvoice("doc-0", DocuVaultTargetsData.Vendor, "INV-HISTORY"));
        }

        [Fact]
        public void EventIsQueuedWhileTheServiceIsDownAndSendQueuedMessagesDeliversIt()
        {
            // While the host is stopped, the client update target can't deliver the message and
            // queues it as a file instead of answering an error. The host is restarted in finally
            // so later tests have it.
            _data.StopService();
            try
            {
                new MessageResponseCollection(new DMUpdateTarget().ReceiveMessage(_data.InvoiceChanged("INV-QUEUED"), null)).ThrowExceptionIfErrorExists();
            }
            finally
            {
                _data.StartService();
            }
            // Exactly one queued file, and the description index is still absent from the
            // documents, which shows nothing has reached the vault yet.
            Assert.Single(Directory.GetFiles(ClientLocator.MessageQueuePath));
            Assert.All(_data.Documents("INV-QUEUED"), document => Assert.Null(DocuVaultTargetsData.Index(document, "TS_AP_Description")));

            // Replays the queue to the restarted host; delivery is awaited by polling until the
            // queue folder is empty, and then the description must be present.
            DMMessageHelper.SendQueuedMessages();

            Assert.True(DocuVaultTargetsData.Until(() => Directory.GetFiles(ClientLocator.MessageQueuePath).Length == 0), "queue not drained");
            Assert.All(_data.Documents("INV-QUEUED"), document => Assert.Equal("Paper for INV-QUEUED", DocuVaultTargetsData.Index(document, "TS_AP_Description")));
        }

        private readonly DocuVaultTargetsFixture _data;
    }
}
