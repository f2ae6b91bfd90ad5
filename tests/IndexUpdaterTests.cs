/*
 * Tests the index updater tool in two ways. The switch tests launch its assembly under mono and
 * check the trimmed standard output. The other tests seed a vault folder in a fresh temp root,
 * drive an IndexUpdater in-process and read documents.xml back, where a received-date type of
 * "number" marks a reset item and "date" an untouched one. ReIndex writes settings.xml and
 * documents.xml, points DOCUVAULT_ROOT at the root, and answers every dialog the run raises
 * through a Windows Forms timer, so no person is needed. Each in-process test deletes its root in
 * finally.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Tools.DMIndexUpdater;
using Xunit;

namespace DocumentManagement.Tests
{
    /// <summary>
    /// DMIndexUpdater (003): its switches through the program itself, and the re-index Program.Main runs after its
    /// service check, over a DocuVault stand-in vault seeded in a temp folder. A re-set document is told apart by its
    /// TS_DM_DateReceived value: seeded as a date, it reads back as the same OLE date, and only a clear and set
    /// stores it as a number.
    /// </summary>
    public class IndexUpdaterTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so forms a test
        /// leaves open are disposed and finalized before the next test starts.
        /// </summary>
        public void Dispose()
        {
            FormsCleanup.Run();
        }

        private static string RunTool(string args)
        {
            // The tool's assembly path is quoted so that a path with spaces stays one argument,
            // and the raw switches follow it.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(IndexUpdater).Assembly.Location + "\" " + args);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process tool = Process.Start(start))
            {
                // Standard error is drained in the background while standard output is read to its
                // end; reading both synchronously in turn could stall once the unread pipe fills.
                var errors = tool.StandardError.ReadToEndAsync();
                string output = tool.StandardOutput.ReadToEnd();
                // The tool must exit within 60 seconds and write nothing to standard error, so
                // every message checked comes from standard output.
                Assert.True(tool.WaitForExit(60000));
                Assert.Equal("", errors.Result);
                // Trimming drops the trailing newline, so callers can compare the whole output
                // with Equal.
                return output.Trim();
            }
        }

        /// <summary>
        /// -h gives the short usage and -vh the long one, told apart by the text of the Today
        /// entry.
        /// </summary>
        [Theory]
        [InlineData("-h", false)]
        [InlineData("-vh", true)]
        public void HelpPrintsUsageAndStopsBeforeTheServiceCheck(string help, bool verbose)
        {
            string output = RunTool(help);

            Assert.StartsWith("DMIndexUpdater usage:", output);
            Assert.Equal(verbose, output.Contains("Re-index documents created today."));
            Assert.DoesNotContain("not implemented", output);
        }

        /// <summary>
        /// Each case starts with -s and pairs a contradictory or incomplete switch set with the
        /// whole expected output; for -m x that output is the framework's number-format message
        /// alone.
        /// </summary>
        [Theory]
        [InlineData("-s -t -dr 2024-03-01", "Invalid command line - cannot specify today and a date range.")]
        [InlineData("-s -dr 2024-03-05 2024-03-01", "Invalid command line - start date must be before end date.")]
        [InlineData("-s -dr", "Invalid command line - must specify a start date.")]
        [InlineData("-s -dt", "Invalid command line - must specify a document type.")]
        [InlineData("-s -m", "Invalid command line - must specify a maximum document hits.")]
        [InlineData("-s -m x", "Input string was not in a correct format.")]
        public void ABadCommandLineIsReportedAndNothingRuns(string args, string message)
        {
            Assert.Equal(message, RunTool(args));
        }

        /// <summary>
        /// Reads documents.xml fresh from disk on each call, so it shows whatever the updater has
        /// written so far.
        /// </summary>
        private static XmlDocument Vault(string root)
        {
            XmlDocument items = new XmlDocument();
            items.Load(Path.Combine(root, "DocuVault", "documents.xml"));
            return items;
        }

        /// <summary>
        /// If no item of that kind and id exists, the cast yields null and GetAttribute throws
        /// NullReferenceException.
        /// </summary>
        private static string DateReceivedType(XmlDocument items, string kind, int id)
        {
            return ((XmlElement)items.DocumentElement.SelectSingleNode(kind + "[@id='" + id + "']/index[@name='TS_DM_DateReceived']")).GetAttribute("type");
        }

        /// <summary>
        /// Seeds a vault (documents and batches as "kind id created type", creation times local) and runs the
        /// sequence Program.Main runs after its service check: the hit limit, the adapter, the settings, then
        /// apply (the command line's part) and ReIndex with the progress dialog. A timer answers each message box
        /// with Yes and, once cancel (if given) is true, clicks the dialog's Cancel.
        /// </summary>
        private static void ReIndex(string root, int maxHits, Func<bool> cancel, Action<IndexUpdater> apply, params string[] items)
        {
            string vault = Path.Combine(root, "DocuVault");
            Directory.CreateDirectory(vault);
            // Two indexes are declared: the type as text and the received date as date; the web
            // hit limit of 1000 is the value the finally block restores.
            File.WriteAllText(Path.Combine(vault, "settings.xml"),
                "<docuvault_settings docuvault_name=\"DocuVault\"><index_list>" +
                "<index obj_name=\"CP_DM_TYPE\"><inx_type>text</inx_type></index>" +
                "<index obj_name=\"TS_DM_DateReceived\"><inx_type>date</inx_type></index>" +
                "</index_list><role_list/><parameter_list><view><web max_document_hits=\"1000\"/></view></parameter_list></docuvault_settings>");
            using (StreamWriter w = new StreamWriter(Path.Combine(vault, "documents.xml")))
            {
                w.Write("<vault>");
                foreach (string item in items)
                {
                    // Each item is split on spaces into kind, id, creation time and type, so no
                    // field may contain a space. "document 3 2024-03-01T09:30:00 TS_General"
                    // becomes document id 3 with type TS_General and a received date of
                    // 2024-03-01, the first ten characters of the creation time.
                    string[] f = item.Split(' ');
                    w.Write("<{0} id=\"{1}\" created=\"{2}\"><index name=\"CP_DM_TYPE\">{3}</index>" +
                        "<index name=\"TS_DM_DateReceived\" type=\"date\">{4}</index></{0}>", f[0], f[1], f[2], f[3], f[2].Substring(0, 10));
                }
                w.Write("</vault>");
            }

            bool clicked = false;
            Timer answer = new Timer();
            answer.Interval = 1;
            // The timer ticks on the UI thread through the message loop the modal dialogs run, so
            // it can act while ReIndex blocks; the 1 ms interval makes it fire as soon as that
            // loop is idle.
            answer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    // Any open form other than the progress dialog is answered first, one per
                    // tick, since setting DialogResult on a modal form closes it; the cancel is
                    // considered only when none is left.
                    if (!(form is SimpleProgressDialog))
                    {
                        form.DialogResult = DialogResult.Yes;
                        return;
                    }
                }
                foreach (Form form in Application.OpenForms)
                {
                    // The predicate is asked on each tick while the dialog is open, until it first
                    // returns true; clicked limits the run to one click.
                    if (form is SimpleProgressDialog && cancel != null && !clicked && cancel())
                    {
                        clicked = true;
                        // after this tick, so that the timer answers the confirmation the click brings up
                        form.BeginInvoke(new MethodInvoker(((Button)form.Controls["cmdCancel"]).PerformClick));
                        return;
                    }
                }
            };

            // The variable is set before the adapter is built and connected, and cleared in
            // finally so a later test starts without it.
            Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", root);
            CypressDVAAdapterDocuments dvAdapter = new CypressDVAAdapterDocuments();
            bool dvConnected = false;
            try
            {
                // The limit is lowered before Connect and put back to 1000 after the run, so a
                // test's own limit applies only to its run.
                CypressDVAAdapterResources.ChangeMaxDVHits(maxHits);
                dvAdapter.PageIndexingMode = PageIndexingMode.InternalOnly;
                dvAdapter.Connect();
                dvConnected = true;
                ConfigurationMediatorLight cmLite = new ConfigurationMediatorLight();
                cmLite.ForceLoad();
                using (IndexUpdater updater = new IndexUpdater(dvAdapter, cmLite, true))
                {
                    updater.ShowUI = true;
                    apply(updater);
                    // The timer starts only after apply, so it answers just the dialogs that
                    // ReIndex brings up.
                    answer.Start();
                    updater.ReIndex();
                }
            }
            finally
            {
                answer.Dispose();
                if (dvConnected)
                {
                    CypressDVAAdapterResources.ChangeMaxDVHits(1000);
                    dvAdapter.Disconnect();
                }
                Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", null);
            }
        }

        /// <summary>
        /// The folder is not created here; ReIndex creates the root along with its vault subfolder,
        /// and each test deletes the root recursively afterwards.
        /// </summary>
        private static string NewRoot()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        [Fact]
        public void ADayWithMoreDocumentsThanMaxHitsIsNarrowedAndEveryDocumentAndBatchIsReset()
        {
            // With StartDate 1 March and EndDate 2 March, documents 1 to 5 must be reset,
            // including document 5 at 10:00 on 2 March, while document 6 on 5 March keeps its
            // date; both batches, dated 4 March, must be reset as well.
            string root = NewRoot();
            try
            {
                // 1 March holds four documents, three of them in the 9 o'clock hour, against a limit of two
                ReIndex(root, 2, null, updater =>
                    {
                        updater.StartDate = new DateTime(2024, 3, 1);
                        updater.EndDate = new DateTime(2024, 3, 2);
                    },
                    "document 1 2024-03-01T09:10:00 TS_APInvoice", "document 2 2024-03-01T09:20:00 TS_APInvoice",
                    "document 3 2024-03-01T09:30:00 TS_General", "document 4 2024-03-01T14:00:00 TS_General",
                    "document 5 2024-03-02T10:00:00 TS_APInvoice", "document 6 2024-03-05T11:00:00 TS_General",
                    "batch 1 2024-03-04T08:00:00 TS_APInvoice", "batch 2 2024-03-04T08:00:00 TS_General");

                XmlDocument items = Vault(root);
                for (int id = 1; id <= 5; id++)
                {
                    Assert.Equal("number", DateReceivedType(items, "document", id));
                }
                Assert.Equal("date", DateReceivedType(items, "document", 6));
                Assert.Equal("number", DateReceivedType(items, "batch", 1));
                Assert.Equal("number", DateReceivedType(items, "batch", 2));
                // Document 3 lies in the over-full 1 March and must still be reset: its received
                // date reads back as the OLE date of 1 March in round-trip form, 45352, and its
                // type stays TS_General.
                Assert.Equal(new DateTime(2024, 3, 1).ToOADate().ToString("R"),
                    items.DocumentElement.SelectSingleNode("document[@id='3']/index[@name='TS_DM_DateReceived']").InnerText);
                Assert.Equal("TS_General", items.DocumentElement.SelectSingleNode("document[@id='3']/index[@name='CP_DM_TYPE']").InnerText);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TodayReindexesTheDocumentsCreatedToday()
        {
            string root = NewRoot();
            DateTime today = DateTime.Today;
            try
            {
                // The private static method is reached by reflection, so the Today action is
                // applied the way the command line applies it rather than by setting dates here.
                MethodInfo applyCommandLine = typeof(Program).GetMethod("ApplyCommandLineParamsToUpdater", BindingFlags.Static | BindingFlags.NonPublic);
                ReIndex(root, 1000, null, updater => applyCommandLine.Invoke(null, new object[] { Sage.DocumentManagement.Tools.DMIndexUpdater.Action.Today, updater }),
                    "document 1 " + today.ToString("s") + " TS_APInvoice",
                    "document 2 " + today.AddDays(-2).ToString("s") + " TS_APInvoice");

                XmlDocument items = Vault(root);
                // Document 1 is created at midnight today, since DateTime.Today formatted with "s"
                // ends in T00:00:00, and document 2, two days earlier, must be left alone.
                Assert.Equal("number", DateReceivedType(items, "document", 1));
                Assert.Equal("date", DateReceivedType(items, "document", 2));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AQueryTheDocuVaultRefusesEndsTheRunWithItsError()
        {
            string root = NewRoot();
            try
            {
                // a document type with an inch mark, which ends the query's string early
                COMException error = Assert.Throws<COMException>(() => ReIndex(root, 1000, null, updater =>
                    {
                        updater.StartDate = new DateTime(2024, 3, 1);
                        updater.EndDate = new DateTime(2024, 3, 2);
                        updater.DocTypesToReIndex = new StringCollection { "12\" Drawings" };
                    },
                    "document 1 2024-03-01T09:10:00 TS_General"));

                // The exception passes out through ReIndex's finally, so the timer, hit limit and
                // adapter are restored before the message is checked.
                Assert.Contains("Query syntax error", error.Message);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void CancelInTheProgressDialogEndsTheRun()
        {
            string root = NewRoot();
            try
            {
                // Returning true makes the first tick that finds the progress dialog click Cancel,
                // and the next tick answers the confirmation that follows with Yes.
                Assert.Throws<WaitProgressException>(() => ReIndex(root, 1000, () => true, updater =>
                    {
                        updater.StartDate = new DateTime(2024, 3, 1);
                        updater.EndDate = new DateTime(2024, 3, 2);
                    },
                    "batch 1 2024-03-01T08:00:00 TS_APInvoice", "batch 2 2024-03-01T08:00:00 TS_APInvoice",
                    "document 1 2024-03-01T09:10:00 TS_APInvoice", "document 2 2024-03-02T09:20:00 TS_General"));

                // the cancel is answered between two steps: the second day's document is never reached
                Assert.Equal("date", DateReceivedType(Vault(root), "document", 2));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void WithNoDateSwitchEveryDayIsWalkedFromTheFirstYear()
        {
            // The apply step is empty, so no dates are set; the predicate rereads documents.xml on
            // every tick and fires once document 1 is stored as a number, and document 2 still
            // reading date shows the run stopped before 2024.
            string root = NewRoot();
            try
            {
                // cancelled once the document of the year 100 is re-set, long before today's
                Assert.Throws<WaitProgressException>(() => ReIndex(root, 1000, () => DateReceivedType(Vault(root), "document", 1) == "number", updater => { },
                    "document 1 0100-01-02T09:00:00 TS_General", "document 2 2024-03-01T09:00:00 TS_General"));

                Assert.Equal("date", DateReceivedType(Vault(root), "document", 2));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
