using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml;
using Mono.Data.Sqlite;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.UI;
using Sage.UI.AppShell.StandIn;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace DocumentManagement.Tests
{
    /// <summary>
    /// The four screens as the desktop shell stand-in (stubs/AppShell) opens them, driven through their own
    /// controls, on a vault of their own and the DM server's settings file.
    /// </summary>
    [Collection("ServiceHost")]
    public class ScreenTests : IDisposable
    {
        private readonly string _vaultRoot = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ScreenTests()
        {
            Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", _vaultRoot);
            File.Delete(ServerSettingsFile);
        }

        public void Dispose()
        {
            File.Delete(ServerSettingsFile);
            Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", null);
            Environment.SetEnvironmentVariable("ACCOUNTING_DATA_FOLDER", null);
            Sage.Data.CRE.CurrentConnectionInfo.SetAccountingInfo(null);
            if (Directory.Exists(_vaultRoot))
                Directory.Delete(_vaultRoot, true);
            FormsCleanup.Run();
        }

        private static string ServerSettingsFile
        {
            get { return Path.Combine(ServerLocator.ServerSettingsFolderPath.Replace('\\', '/'), ConfigurationMediator.CONFIG_FILENAME); }
        }

        private static XmlDocument SavedSettings()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(ServerSettingsFile);
            return doc;
        }

        private static Shell Open(string word, string queryName = null)
        {
            Shell shell = new Shell(word, queryName, new DocumentManager());
            shell.Show();
            shell.Screen.Show();
            Pump();
            return shell;
        }

        private static void Pump()
        {
            for (int i = 0; i < 10; i++)
                Application.DoEvents();
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        private static void Raise(Control control, string onEvent)
        {
            control.GetType().GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });
            Pump();
        }

        /// <summary>
        /// Settings past setup: the general and the job document types with a list field, Department, an integer
        /// field, Copies, and the index definitions given.
        /// </summary>
        private static void SeedSettings(string moreIndexes = "")
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(ServerLocator.ServerSettingsDefaultFolderPath.Replace('\\', '/'), ConfigurationMediator.CONFIG_FILENAME));
            ((XmlElement)doc.SelectSingleNode("//Settings")).SetAttribute("SetupMode", "false");
            XmlDocumentFragment definition = doc.CreateDocumentFragment();
            definition.InnerXml = "<Index IndexID=\"TS_DM_Department\"><DisplaySpecification Type=\"SimpleList\"><Description Value=\"Department\"/>" +
                "<Length Value=\"20\"/></DisplaySpecification><DataSpecification><SimpleList><ListItem Display=\"Sales\" Value=\"SALES\"/>" +
                "<ListItem Display=\"Purchasing\" Value=\"PURCH\"/></SimpleList></DataSpecification></Index>" +
                "<Index IndexID=\"TS_DM_Copies\"><DisplaySpecification Type=\"Integer\"><Description Value=\"Copies\"/></DisplaySpecification></Index>" + moreIndexes;
            foreach (XmlElement type in doc.SelectNodes("//DocumentTypes/Document[@DocumentID='TS_General' or @DocumentID='TS_JobDocument']"))
            {
                foreach (XmlElement index in definition.ChildNodes)
                {
                    XmlElement use = doc.CreateElement("Index");
                    use.SetAttribute("IndexID", index.GetAttribute("IndexID"));
                    use.SetAttribute("InUse", "true");
                    type.InsertBefore(use, type.SelectSingleNode("DocGroup"));
                }
            }
            doc.SelectSingleNode("//IndexDefinitions").AppendChild(definition);
            doc.Save(ServerSettingsFile);
        }

        private string VaultItems
        {
            get { return Path.Combine(_vaultRoot, "DocuVault", "documents.xml"); }
        }

        private void SeedVault(string items)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(VaultItems));
            File.WriteAllText(VaultItems, "<vault>" + items + "</vault>");
        }

        /// <summary>The accounting data folder open on the shell's desktop, with the rows given.</summary>
        private void SeedAccountingData(string inserts)
        {
            string dataFolder = Directory.CreateDirectory(Path.Combine(_vaultRoot, "Data")).FullName;
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(dataFolder, "AccountingData.sqlite")))
            {
                connection.Open();
                using (Stream schema = typeof(Sage.Data.CRE.DataAccessor).Assembly.GetManifestResourceStream("AccountingSchema.sql"))
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = new StreamReader(schema).ReadToEnd() + inserts;
                    command.ExecuteNonQuery();
                }
            }
            Environment.SetEnvironmentVariable("ACCOUNTING_DATA_FOLDER", dataFolder);
        }

        private XmlElement VaultItem(string kind, int id)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(VaultItems);
            return (XmlElement)doc.SelectSingleNode("/vault/" + kind + "[@id='" + id + "']");
        }

        private static IIndexControl IndexControl(CodingPane pane, string indexId)
        {
            return Field<System.Collections.ArrayList>(pane, "_dynamicControls").OfType<IIndexControl>().First(c => c.IndexRef.Id == indexId);
        }

        private static void Type(IIndexControl field, string text)
        {
            field.InnerControl.Text = text;
            Raise(field.InnerControl, "OnLostFocus");
        }

        private static void Choose(ComboBox combo, string item)
        {
            Raise(combo, "OnDropDown");
            combo.SelectedIndex = combo.FindStringExact(item);
            Raise(combo, "OnSelectionChangeCommitted");
            Raise(combo, "OnValidated");
        }

        /// <summary>Selects the screen's first document or batch and picks its document type in the coding pane.</summary>
        private static CodingPane PickType(Shell shell, string documentType)
        {
            Find<ListView>(shell.Screen, list => true).Items[0].Selected = true;
            Pump();
            CodingPane pane = Find<CodingPane>(shell.Screen, p => true);
            Choose(Field<ClassificationDocTypeListIndexControl>(pane, "cboDocumentTypes").InnerControl as ComboBox, documentType);
            return pane;
        }

        /// <summary>
        /// Runs a message loop of the program's kind (Mono routes the keyboard to a drop-down only there) and, between
        /// its messages, the steps in turn: a user's clicks and keys through xdotool, then what the user sees.
        /// </summary>
        private static void RunAsUser(params Action[] steps)
        {
            ApplicationContext loop = new ApplicationContext();
            Exception failure = null;
            int next = 0;
            using (Timer timer = new Timer())
            {
                // clicks further apart than the double-click time
                timer.Interval = SystemInformation.DoubleClickTime + 300;
                timer.Tick += delegate
                {
                    try
                    {
                        steps[next++]();
                    }
                    catch (Exception e)
                    {
                        failure = e;
                        next = steps.Length;
                    }
                    if (next == steps.Length)
                    {
                        timer.Stop();
                        loop.ExitThread();
                    }
                };
                timer.Start();
                Application.Run(loop);
            }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        private static void User(string xdotool)
        {
            using (Process tool = Process.Start("xdotool", xdotool))
                tool.WaitForExit();
        }

        private static void ClickAt(Control control, Point point)
        {
            Point screen = control.PointToScreen(point);
            User("mousemove " + screen.X + " " + screen.Y + " click 1");
        }

        /// <summary>Whether the control draws anything dark (text, lines) in the area.</summary>
        private static bool HasInk(Control control, Rectangle area)
        {
            using (Bitmap shown = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(shown, new Rectangle(Point.Empty, control.Size));
                return Enumerable.Range(0, area.Width * area.Height).Any(i => shown.GetPixel(area.X + i % area.Width, area.Y + i / area.Width).GetBrightness() < 0.3);
            }
        }

        private static Point Center(Rectangle area)
        {
            return new Point(area.X + area.Width / 2, area.Y + area.Height / 2);
        }

        private static void ClickDropButton(Control box)
        {
            ClickAt(box, new Point(box.Width - 6, box.Height / 2));
        }

        /// <summary>Runs the action while a timer clicks, in turn, the named button of each message box that comes up.</summary>
        private static void Answering(Action action, params string[] buttons)
        {
            int next = 0;
            using (Timer answer = new Timer())
            {
                answer.Interval = 50;
                answer.Tick += delegate
                {
                    Button button = next == buttons.Length ? null : Application.OpenForms.Cast<Form>().Where(form => form.Modal)
                        .Select(form => Find<Button>(form, b => b.Text.Replace("&", "") == buttons[next])).FirstOrDefault(b => b != null);
                    if (button != null)
                    {
                        next++;
                        button.PerformClick();
                    }
                };
                answer.Start();
                action();
            }
            Pump();
            Assert.Equal(buttons.Length, next);
        }

        private static T Find<T>(Control root, Func<T, bool> match) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                T found = child as T;
                if (found != null && match(found))
                    return found;
                found = Find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void SetupWizardFinishSavesTheDocumentGroupsChosen()
        {
            Shell shell = Open("setup");
            try
            {
                ConfigFrame wizard = (ConfigFrame)shell.Screen;
                Field<Button>(wizard, "btnNext").PerformClick();
                Pump();
                CheckBox general = Find<CheckBox>(wizard, box => box.AccessibleName == "General");
                Assert.True(general.Visible && general.Checked);
                Raise(general, "OnClick");

                Field<Button>(wizard, "btnFinish").PerformClick();
                Pump();

                Assert.True(wizard.IsDisposed || !wizard.Visible);
                XmlDocument saved = SavedSettings();
                Assert.False(bool.Parse(saved.SelectSingleNode("//DocGroup[@GroupID='General']/Active/@Value").Value));
                Assert.True(bool.Parse(saved.SelectSingleNode("//DocGroup[@GroupID='AP']/Active/@Value").Value));
                Assert.True(bool.Parse(saved.SelectSingleNode("//Settings/@SetupMode").Value));
            }
            finally
            {
                shell.Dispose();
            }
        }

        [Fact]
        public void SetupWizardInUpdateModeSavesANewDocumentTypeWithItsStamps()
        {
            SeedSettings();
            Shell shell = Open("setup");
            try
            {
                ConfigFrame wizard = (ConfigFrame)shell.Screen;
                DocumentTypes types = Field<DocumentTypes>(wizard, "ucDocType");
                Assert.True(types.Visible);
                Field<Button>(types, "btnNewDocType").PerformClick();
                Pump();
                ListView list = Field<ListView>(types, "lstDocTypes");
                typeof(ListView).GetMethod("OnAfterLabelEdit", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(list, new object[] { new LabelEditEventArgs(list.Items.Count - 1, "Contracts") });
                Pump();
                Field<StampIndexControl>(types, "cmbDateRecdStamp").Value = "Received";
                Assert.Null(Field<PictureBox>(types, "pctStampHolder").Image);
                Field<StampIndexControl>(types, "cmbCodingStamp").Value = "APCoding";
                Assert.NotNull(Field<PictureBox>(types, "pctStampHolder").Image);

                Field<Button>(wizard, "btnFinish").PerformClick();
                Pump();

                XmlElement saved = (XmlElement)SavedSettings().SelectSingleNode("//DocumentTypes/Document[@Description='Contracts']");
                Assert.Equal("Received", saved.GetAttribute("ReceivedStampID"));
                Assert.Equal("APCoding", saved.GetAttribute("CodingStampID"));
            }
            finally
            {
                shell.Dispose();
            }
        }
    

        [Fact]
        public void InboxSavesTheIndexesFilledInTheCodingPane()
        {
            SeedSettings();
            SeedVault("<document id=\"1\" title=\"Letter from the bank\" created=\"2026-12-01T10:15:00\" pages=\"1\"/>");
            SeedAccountingData("INSERT INTO JC_JOB VALUES ('J100', 'Office build'), ('J200', 'Road works');");
            Shell shell = Open("inbox");
            try
            {
                CodingPane pane = PickType(shell, "Job Document");
                Type(IndexControl(pane, "CP_DM_TEXT"), "Paid in full");
                DateTimePickerExt2 received = (DateTimePickerExt2)IndexControl(pane, "TS_DM_DateReceived").InnerControl;
                received.Value = new DateTime(2026, 12, 3);
                Raise(received, "OnLostFocus");
                Choose((ComboBox)IndexControl(pane, "TS_DM_Department").InnerControl, "Purchasing");
                ComboBoxExt1 job = (ComboBoxExt1)IndexControl(pane, "TS_JC_Job").InnerControl;
                job.DroppedDown = true;
                Pump();
                GridListControl jobs = (GridListControl)job.ListControl;
                Assert.Equal(new[] { "J100", "J200" }, Enumerable.Range(0, jobs.Grid.Rows.Count).Select(row => jobs.Grid.Rows[row].Cells[0].Value));
                jobs.SelectedIndex = jobs.FindString("J200");
                job.PopupContainer.HidePopup(PopupCloseType.Done);
                Raise(job, "OnValidated");
                TextBox copies = (TextBox)IndexControl(pane, "TS_DM_Copies").InnerControl;
                copies.Text = "2x";
                Assert.Equal("2", copies.Text);
                Raise(copies, "OnLostFocus");

                Field<Button>(pane, "cmdSave").PerformClick();
                Pump();

                XmlElement saved = VaultItem("document", 1);
                Assert.Equal("Job Document", saved.SelectSingleNode("index[@name='CP_DM_TYPE']").InnerText);
                Assert.Equal("J200", saved.SelectSingleNode("index[@name='TS_JC_Job']").InnerText);
                Assert.Equal("2", saved.SelectSingleNode("index[@name='TS_DM_Copies']").InnerText);
                Assert.Equal("Paid in full", saved.SelectSingleNode("index[@name='CP_DM_TEXT']").InnerText);
                Assert.Equal("PURCH", saved.SelectSingleNode("index[@name='TS_DM_Department']").InnerText);
                // a save that names no indexes keeps the document's own
                DMDocuments documents = Field<DocumentManager>(shell, "_dm").Documents;
                Field<IDocumentAdapter>(documents, "_DocAdapter").Save(documents.GetActiveDocument().DocuVaultName, 1, null);
                Assert.Equal("PURCH", VaultItem("document", 1).SelectSingleNode("index[@name='TS_DM_Department']").InnerText);
                Assert.Equal(new DateTime(2026, 12, 3).ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture),
                    saved.SelectSingleNode("index[@name='TS_DM_DateReceived']").InnerText);
                // the type's received stamp, drawn through gdi32 into a DIB of the stamp picture's size
                byte[] dib = Convert.FromBase64String(saved.SelectSingleNode("stamp/bitmap").InnerText);
                using (System.Drawing.Bitmap picture = new System.Drawing.Bitmap(new MemoryStream(new StampGenerator(Field<DocumentManager>(shell, "_dm")).GenerateStamp("Received", true))))
                    Assert.Equal(new[] { picture.Width, picture.Height }, new[] { BitConverter.ToInt32(dib, 4), BitConverter.ToInt32(dib, 8) });
            }
            finally
            {
                shell.Dispose();
            }
        }

        [Fact]
        public void InboxTakesTypingAfterAJobIsPickedFromItsListWithTheMouse()
        {
            SeedSettings();
            SeedVault("<document id=\"1\" title=\"Site letter\" pages=\"1\"/>");
            SeedAccountingData("INSERT INTO JC_JOB VALUES ('J100-ALPHA', 'Office build'), ('J200', 'Road works and a long description');");
            Shell shell = Open("inbox");
            try
            {
                CodingPane pane = PickType(shell, "Job Document");
                ComboBoxExt1 job = (ComboBoxExt1)IndexControl(pane, "TS_JC_Job").InnerControl;
                TextBox notes = (TextBox)IndexControl(pane, "CP_DM_TEXT").InnerControl;
                DataGridView jobs = ((GridListControl)job.ListControl).Grid;
                RunAsUser(
                    () => ClickDropButton(job),
                    // each column is shown as wide as its longest value
                    () => Assert.All(new[] { 0, 1 }, column => Assert.True(jobs.GetColumnDisplayRectangle(column, true).Width >=
                        jobs.Rows.Cast<DataGridViewRow>().Max(row => row.Cells[column].PreferredSize.Width), jobs.Columns[column].Name)),
                    () => ClickAt(jobs, Rectangle.Round(jobs.GetCellDisplayRectangle(0, 0, false)).Location + new Size(5, 5)),
                    () => ClickAt(notes, new Point(10, notes.Height / 2)),
                    () => User("type Gate"),
                    () => Field<Button>(pane, "cmdSave").PerformClick());

                XmlElement saved = VaultItem("document", 1);
                Assert.Equal("J100-ALPHA", saved.SelectSingleNode("index[@name='TS_JC_Job']").InnerText);
                Assert.Equal("Gate", saved.SelectSingleNode("index[@name='CP_DM_TEXT']").InnerText);
            }
            finally
            {
                shell.Dispose();
            }
        }

        [Fact]
        public void InboxShowsAClassifiedDocumentsStoredStamp()
        {
            SeedSettings();
            SeedVault("<document id=\"2\" title=\"Lease\"><index name=\"CP_DM_TYPE\">General Document</index><index name=\"TS_DM_ReceivedStamp\">Received</index></document>");
            Shell shell = Open("inbox");
            try
            {
                Find<ListView>(shell.Screen, list => true).Items[0].Selected = true;
                Pump();
                Assert.Equal("Received", IndexControl(Find<CodingPane>(shell.Screen, p => true), "TS_DM_ReceivedStamp").Value);
            }
            finally
            {
                shell.Dispose();
            }
        }
    

        [Fact]
        public void InboxSaveCanceledOverAnotherOperatorsClassificationKeepsTheEditsToSave()
        {
            SeedSettings();
            SeedVault("<document id=\"2\" title=\"Lease\"><index name=\"CP_DM_TYPE\">General Document</index><index name=\"CP_DM_TEXT\">First</index></document>");
            Shell shell = Open("inbox");
            try
            {
                Find<ListView>(shell.Screen, list => true).Items[0].Selected = true;
                Pump();
                CodingPane pane = Find<CodingPane>(shell.Screen, p => true);
                TextBox notes = (TextBox)IndexControl(pane, "CP_DM_TEXT").InnerControl;
                notes.Text = "Mine";
                typeof(TextBox).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(notes, new object[] { new KeyPressEventArgs('e') });
                // another operator classifies the document meanwhile
                File.WriteAllText(VaultItems, File.ReadAllText(VaultItems).Replace(">First<", ">Theirs<"));

                Button save = Field<Button>(pane, "cmdSave");
                Answering(save.PerformClick, "Cancel");
                Answering(save.PerformClick, "Yes");

                Assert.Equal("Mine", VaultItem("document", 2).SelectSingleNode("index[@name='CP_DM_TEXT']").InnerText);
            }
            finally
            {
                shell.Dispose();
            }
        }

        [Fact]
        public void InboxFieldsLookUpTheAccountingDataFolderTheShellOpened()
        {
            SeedSettings("<Index IndexID=\"TS_DM_Region\"><DisplaySpecification Type=\"Alpha\">" +
                "<Description Value=\"Region\" ServiceID=\"TS_CustomDesc\"><Params>%12% (%12.1%)</Params></Description></DisplaySpecification></Index>" +
                "<Index IndexID=\"TS_DM_Location\"><DisplaySpecification Type=\"DataList\"><Description Value=\"Location\"/><Length Value=\"10\"/></DisplaySpecification>" +
                "<DataSpecification><DataList ServiceID=\"TS_SMLocationTarget\"><Params/><ColumnMap><Column ID=\"NAME\" Value=\"Location\"/></ColumnMap></DataList></DataSpecification></Index>");
            SeedVault("<document id=\"1\" title=\"Site report\" pages=\"1\"/>");
            SeedAccountingData("INSERT INTO CUSTOM_FIELD VALUES (12, 0, 'District', 0), (12, 1, 'Ward', 4);" +
                "INSERT INTO SM_LOCATION VALUES ('NORTH', 'North yard'), ('EAST', 'East depot');");
            Shell shell = Open("inbox");
            try
            {
                CodingPane pane = PickType(shell, "General Document");

                Assert.NotNull(Find<Label>(pane, label => label.Text == "District (Ward):"));
                ComboBoxExt1 location = (ComboBoxExt1)IndexControl(pane, "TS_DM_Location").InnerControl;
                location.DroppedDown = true;
                Pump();
                GridListControl locations = (GridListControl)location.ListControl;
                Assert.Equal(new[] { "EAST", "NORTH" }, Enumerable.Range(0, locations.Grid.Rows.Count).Select(row => locations.Grid.Rows[row].Cells[0].Value).OrderBy(alias => alias));
                location.PopupContainer.HidePopup(PopupCloseType.Done);
            }
            finally
            {
                shell.Dispose();
            }
        }

        [Fact]
        public void ScanViewListsTheBatchesAndSetsABatchsIndexes()
        {
            SeedSettings();
            SeedVault("<batch id=\"1\" name=\"Morning scan\" pages=\"3\"/><batch id=\"2\" name=\"Afternoon scan\" pages=\"2\"/>");
            Shell shell = Open("scan");
            try
            {
                ListView batches = Find<ListView>(shell.Screen, list => true);
                Assert.Equal(new[] { "Morning scan", "Afternoon scan" }, batches.Items.Cast<ListViewItem>().Select(row => row.SubItems[1].Text));
                batches.Items[1].Selected = true;
                Pump();
                CodingPane pane = Find<CodingPane>(shell.Screen, p => true);
                Choose(Field<ClassificationDocTypeListIndexControl>(pane, "cboDocumentTypes").InnerControl as ComboBox, "General Document");
                Type(IndexControl(pane, "CP_DM_TEXT"), "Second run");

                Field<Button>(pane, "cmdSave").PerformClick();
                Pump();

                XmlElement saved = VaultItem("batch", 2);
                Assert.Equal("General Document", saved.SelectSingleNode("index[@name='CP_DM_TYPE']").InnerText);
                Assert.Equal("Second run", saved.SelectSingleNode("index[@name='CP_DM_TEXT']").InnerText);
                Assert.Null(VaultItem("batch", 1).SelectSingleNode("index"));

                // a save that names no indexes keeps the batch's own
                DMDocuments batchList = Field<DocumentManager>(shell, "_dm").Documents;
                Field<IDocumentAdapter>(batchList, "_DocAdapter").Save(batchList.GetActiveDocument().DocuVaultName, 2, null);
                Assert.Equal("Second run", VaultItem("batch", 2).SelectSingleNode("index[@name='CP_DM_TEXT']").InnerText);
            }
            finally
            {
                shell.Dispose();
            }
        }
    

        [Fact]
        public void ScanViewCalendarShowsTheDaysAndSetsOrEmptiesTheDateClicked()
        {
            SeedSettings();
            SeedVault("<batch id=\"1\" name=\"Morning scan\" pages=\"3\"/>");
            Shell shell = Open("scan");
            try
            {
                CodingPane pane = PickType(shell, "Job Document");
                DateTimePickerExt2 received = (DateTimePickerExt2)IndexControl(pane, "TS_DM_DateReceived").InnerControl;
                MonthCalendar month = received.Calendar.Controls.OfType<MonthCalendar>().Single();
                DateTime day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day == 9 ? 10 : 9);
                Func<Rectangle> dayCell = () =>
                {
                    Point[] hits = Enumerable.Range(0, month.Width * month.Height).Select(i => new Point(i % month.Width, i / month.Width))
                        .Where(p => { MonthCalendar.HitTestInfo hit = month.HitTest(p); return hit.HitArea == MonthCalendar.HitArea.Date && hit.Time.Date == day; }).ToArray();
                    return Rectangle.FromLTRB(hits.Min(p => p.X), hits.Min(p => p.Y), hits.Max(p => p.X), hits.Max(p => p.Y));
                };
                RunAsUser(
                    () => ClickDropButton(received),
                    () =>
                    {
                        // the day's number is drawn in its cell, and Today and None with their text inside the popup
                        Assert.True(HasInk(month, dayCell()));
                        Rectangle popup = received.Calendar.Parent.RectangleToScreen(received.Calendar.Parent.ClientRectangle);
                        foreach (Button button in new[] { received.Calendar.TodayButton, received.Calendar.NoneButton })
                            Assert.True(popup.Contains(button.RectangleToScreen(button.ClientRectangle)) && HasInk(button, Rectangle.Inflate(button.ClientRectangle, -6, -5)), button.Text);
                        ClickAt(received.Calendar.NoneButton, Center(received.Calendar.NoneButton.ClientRectangle));
                    },
                    () => Assert.True(received.IsNullDate),
                    () => ClickDropButton(received),
                    () => ClickAt(month, Center(dayCell())),
                    () =>
                    {
                        Assert.False(received.Calendar.Visible);
                        Assert.Equal(day, received.Value.Date);
                        Field<Button>(pane, "cmdSave").PerformClick();
                    });

                Assert.Equal(day.ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture),
                    VaultItem("batch", 1).SelectSingleNode("index[@name='TS_DM_DateReceived']").InnerText);
            }
            finally
            {
                shell.Dispose();
            }
        }

        /// <summary>The user query "ScreenTests invoices": documents whose type is AP Invoice, after the opening parentheses given.</summary>
        private static QueryFileWriter SaveInvoiceQuery(short leftParentheses)
        {
            Query query = new Query();
            query.IndexListReference = new ConfigurationMediator(new ServiceManager(false)).IndexList.QueryIndexes;
            query.QueryName = "ScreenTests invoices";
            query.Type = Query.QueryType.UserQuery;
            query.AddCondition("CP_DM_TYPE", ComparisonOperatorEnum.Is, "AP Invoice");
            query.GetCondition(0).NumLeftParends = leftParentheses;
            QueryFileWriter file = new QueryFileWriter(query);
            file.ForceSave();
            return file;
        }

        [Fact]
        public void QueryWindowFindNowListsTheMatchingDocuments()
        {
            SeedSettings();
            SeedVault("<document id=\"1\" title=\"Invoice 1001\"><index name=\"CP_DM_TYPE\">AP Invoice</index></document>" +
                "<document id=\"2\" title=\"Bank letter\"><index name=\"CP_DM_TYPE\">General Document</index></document>" +
                "<document id=\"3\" title=\"Invoice 2002\"><index name=\"CP_DM_TYPE\">AP Invoice</index></document>");
            QueryFileWriter file = SaveInvoiceQuery(0);
            Shell shell = Open("query", "ScreenTests invoices");
            try
            {
                QueryForm window = (QueryForm)shell.Screen;
                Assert.Equal(1, window.Query.NumConditions());
                Field<Button>(Field<QueryDesignPanel>(window, "_queryDesignPanel"), "buttonFindNow").PerformClick();
                Pump();

                ListView results = Find<ListView>(Field<QueryUserControl>(window, "ucQuery"), list => true);
                Assert.Equal(new[] { "Invoice 1001", "Invoice 2002" }, results.Items.Cast<ListViewItem>().Select(row => row.SubItems[1].Text));
            }
            finally
            {
                shell.Dispose();
                file.Delete();
            }
        }
    

        [Fact]
        public void QueryWindowFindNowHighlightsTheLoadedConditionWithAnUnmatchedParenthesis()
        {
            SeedSettings();
            QueryFileWriter file = SaveInvoiceQuery(1);
            Shell shell = Open("query", "ScreenTests invoices");
            try
            {
                QueryForm window = (QueryForm)shell.Screen;
                Answering(Field<Button>(Field<QueryDesignPanel>(window, "_queryDesignPanel"), "buttonFindNow").PerformClick, "OK");

                Assert.Equal(QueryConditionControl.ConditionState.StaticHighlighted, Find<QueryConditionControl>(window, row => true).CurrentState);
            }
            finally
            {
                shell.Dispose();
                file.Delete();
            }
        }

        [Fact]
        public void QueryWindowAddConditionLinkAddsAConditionWhenItsTextIsClicked()
        {
            SeedSettings();
            Shell shell = Open("query");
            try
            {
                QueryForm window = (QueryForm)shell.Screen;
                LinkLabel link = Field<LinkLabel>(Field<QueryDesignPanel>(window, "_queryDesignPanel"), "linkLabelAddCondition");
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 5, link.Font.Height / 2, 0);
                foreach (string onEvent in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(LinkLabel).GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link, new object[] { click });
                Pump();

                Assert.Equal(1, window.Query.NumConditions());
                Assert.NotNull(Find<QueryConditionControl>(window, row => true));
            }
            finally
            {
                shell.Dispose();
            }
        }

        /// <summary>Settings whose AP invoice type shows the AP coding pane with its vendor and invoice fields.</summary>
        private static void SeedAPSettings()
        {
            SeedSettings();
            XmlDocument settings = SavedSettings();
            XmlElement apInvoice = (XmlElement)settings.SelectSingleNode("//DocumentTypes/Document[@DocumentID='TS_APInvoice']");
            foreach (string linked in new[] { "TS_AP_Vendor", "TS_DM_InvoiceNumber" })
                ((XmlElement)apInvoice.SelectSingleNode("Index[@IndexID='" + linked + "']")).SetAttribute("CustomDisplaySpecification", "APLink");
            XmlDocumentFragment pane = settings.CreateDocumentFragment();
            pane.InnerXml = "<CustomDisplaySpecification Name=\"APInvoice\"><Type TypeLookup=\"CustomCodingPaneControl\" " +
                "Assembly=\"Sage.DocumentManagement.UI.dll\" TypeName=\"Sage.DocumentManagement.UI.APCustomCodingPaneControl\"/></CustomDisplaySpecification>";
            apInvoice.InsertBefore(pane, apInvoice.SelectSingleNode("DocGroup"));
            settings.Save(ServerSettingsFile);
        }

        /// <summary>The inbox over an AP invoice document linked to an invoice of the accounting data folder.</summary>
        private Shell OpenLinkedAPInvoice()
        {
            SeedAPSettings();
            SeedVault("<document id=\"3\" title=\"Invoice 2002\"><index name=\"CP_DM_TYPE\">AP Invoice</index>" +
                "<index name=\"TS_DM_DocID\">screen-tests-3</index><index name=\"TS_AP_Vendor\">WIDGETS</index><index name=\"TS_DM_InvoiceNumber\">2002</index>" +
                "<index name=\"TS_DM_Linked\" type=\"number\">1</index><index name=\"TS_DM_DataFolderId\">" + Path.Combine(_vaultRoot, "Data") + "</index></document>");
            SeedAccountingData("INSERT INTO AP_INVOICE (VENDOR, INVOICE, STATE, AMOUNT, DESCRIPTION) VALUES ('WIDGETS', '2002', 1, 80, 'Widgets');");
            Shell shell = Open("inbox");
            Find<ListView>(shell.Screen, list => true).Items[0].Selected = true;
            Pump();
            return shell;
        }

        [Fact]
        public void APCodingPaneGroupHoldsTheVendorAndInvoiceRowsOfANewDocument()
        {
            SeedAPSettings();
            SeedVault("<document id=\"1\" title=\"New invoice scan\" pages=\"1\"/>");
            Shell shell = Open("inbox");
            try
            {
                PickType(shell, "AP Invoice");
                GroupBox group = Find<APCustomUserControl>(shell.Screen, c => true).GrpAPInvoice;
                Control[] rows = group.Controls.Cast<Control>().Where(c => !(c is Button)).ToArray();
                Assert.Equal(4, rows.Length);
                Assert.All(rows, row => Assert.True(group.ClientRectangle.Contains(row.Bounds), row.Text + " " + row.Bounds));
            }
            finally
            {
                shell.Dispose();
            }
        }

        [Fact]
        public void APInvoiceDetailsSendsItsTaskRequestToTheShell()
        {
            TaskTarget.Requests.Clear();
            Shell shell = OpenLinkedAPInvoice();
            try
            {
                APCustomUserControl box = Find<APCustomUserControl>(shell.Screen, c => true);
                Assert.True(box.CmdInvoiceDetails.Enabled);
                box.CmdInvoiceDetails.PerformClick();
                Pump();

                string request = (string)Assert.Single(TaskTarget.Requests);
                Assert.Contains("EXECUTE_TASK", request);
                Assert.Contains("AP_VENDOR=&quot;WIDGETS&quot;", request);
                // the suite's answer for a task it cannot run, which ends the pane's block on mouse and keys
                shell.LocalMessageBoard.SendMessage(new Sage.Messaging.MessageTypeDescriptor("TaskFailedToStart:0FEC0B00-A092-40fe-B690-3B4C698E6464").Xml, null);
                Pump();
            }
            finally
            {
                shell.Dispose();
            }
        }

        [Fact]
        public void APUnlinkAsksFirstThenRetypesTheLinkedDocument()
        {
            Shell shell = OpenLinkedAPInvoice();
            try
            {
                APCustomUserControl box = Find<APCustomUserControl>(shell.Screen, c => true);
                Assert.True(box.CmdUnlink.Enabled);
                Answering(box.CmdUnlink.PerformClick, "Yes");
                Assert.Equal("Unlinked", VaultItem("document", 3).SelectSingleNode("index[@name='CP_DM_TYPE']").InnerText);
            }
            finally
            {
                shell.Dispose();
            }
        }
    }
}
