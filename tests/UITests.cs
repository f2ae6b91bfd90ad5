/*
 * Tests the document management screens by hosting each control on a shown form, driving it
 * through button clicks and grid cell moves, and checking list contents, enabled states and the
 * settings objects behind them. Every test builds its own DocumentManager, and the helpers build
 * indexes from inline XML, find named child controls and read list texts. MessageBoxCloser polls
 * for modal forms and closes them so a test is not left blocked. xUnit disposes the class instance
 * after each test, so FormsCleanup runs once per test method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.UI;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace DocumentManagement.Tests
{
    /// <summary>
    /// The rules the UI's screens (folder 004) rest on, through its own controls hosted on shown forms
    /// (under xvfb), over the settings model read from the installed default settings.
    /// </summary>
    [Collection("ServiceHost")]
    public class UITests : IDisposable
    {
        public void Dispose()
        {
            FormsCleanup.Run();
        }

        private static DocumentManager NewDocumentManager()
        {
            // Each call builds a new manager on a new ServiceManager, so settings one test edits,
            // such as an operator's name, are not shared with another test.
            return new DocumentManager(new ConfigurationMediator(new ServiceManager(false)));
        }

        private static Index NewIndex(Index.IndexDisplayType type, string extraXml)
        {
            XmlDocument doc = new XmlDocument();
            // For Date the XML is IndexID "UITests_Date" with a DisplaySpecification of Type and
            // Description "Date"; extraXml becomes a sibling of DisplaySpecification, which the
            // factory test uses to add a Type element.
            doc.LoadXml("<Index IndexID=\"UITests_" + type + "\"><DisplaySpecification Type=\"" + type + "\"><Description Value=\"" + type +
                "\"/></DisplaySpecification>" + extraXml + "</Index>");
            Index index = new Index("UITests_" + type, doc.DocumentElement);
            // The display type is also set on the object, so the result does not depend only on
            // how the constructor reads the XML's Type attribute.
            index.DisplayType = type;
            return index;
        }

        private static Form Host(Control control)
        {
            Form form = new Form();
            form.Controls.Add(control);
            form.Show();
            // Show creates the window handles, and DoEvents handles the queued messages so the
            // control is laid out and live before the test acts on it.
            Application.DoEvents();
            return form;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // The search covers all descendants, and Single throws when the name matches no
            // control or more than one, so a renamed child fails loudly.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static string[] Texts(ListView list)
        {
            // Texts come back in display order, so the assertions check order as well as content.
            return list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
        }

        /// <summary>Closes each message box shown while it lives, counting them.</summary>
        private sealed class MessageBoxCloser : IDisposable
        {
            private readonly Form _owner;
            /// <summary>
            /// This is a Windows Forms timer, so it ticks on the UI thread, which keeps pumping
            /// while the test thread sits inside a modal loop.
            /// </summary>
            private readonly Timer _timer = new Timer();

            public MessageBoxCloser(Form owner)
            {
                _owner = owner;
                _timer.Interval = 50;
                _timer.Tick += delegate
                {
                    // The list is copied with ToArray because closing a form changes
                    // Application.OpenForms during enumeration; the owner is skipped and only
                    // modal forms are counted and closed.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != _owner && f.Modal).ToArray())
                    {
                        Count++;
                        box.Close();
                    }
                };
                _timer.Start();
            }

            public int Count { get; private set; }

            public void Dispose()
            {
                // Disposing the timer stops further ticks, so nothing is closed after the test's
                // using block ends.
                _timer.Dispose();
            }
        }

        [Fact]
        public void TheIndexControlFactoryPicksTheControlForEachDisplayType()
        {
            IndexControlFactory factory = new IndexControlFactory(NewDocumentManager());
            Dictionary<Index.IndexDisplayType, Type> controls = new Dictionary<Index.IndexDisplayType, Type>
            {
                { Index.IndexDisplayType.Alpha, typeof(TextIndexControl) },
                { Index.IndexDisplayType.Integer, typeof(IntegerIndexControl) },
                { Index.IndexDisplayType.Double, typeof(DoubleIndexControl) },
                { Index.IndexDisplayType.Date, typeof(DateIndexControl) },
                { Index.IndexDisplayType.Checkbox, typeof(BooleanIndexControl) },
                { Index.IndexDisplayType.SimpleList, typeof(ListIndexControl) },
                { Index.IndexDisplayType.DataList, typeof(DataComboIndexControl) },
                { Index.IndexDisplayType.DataListNoEdit, typeof(DataComboNoEditIndexControl) },
                { Index.IndexDisplayType.Stamp, typeof(StampIndexControl) },
            };
            foreach (KeyValuePair<Index.IndexDisplayType, Type> pair in controls)
            {
                // The false argument is the non-read-only case, which the read-only checks below
                // contrast with true.
                Assert.IsType(pair.Value, factory.CreateIndexControl(NewIndex(pair.Key, ""), false, null));
            }

            // read-only: a check box stays a check box, switched off; anything else is shown as a label
            IIndexControl readOnlyCheckbox = factory.CreateIndexControl(NewIndex(Index.IndexDisplayType.Checkbox, ""), true, null);
            Assert.IsType<BooleanIndexControl>(readOnlyCheckbox);
            Assert.False(readOnlyCheckbox.InnerControl.Enabled);
            Assert.IsType<LabelIndexControl>(factory.CreateIndexControl(NewIndex(Index.IndexDisplayType.Date, ""), true, null));

            // an index that names its own control type gets that control, whatever its display type
            Index named = NewIndex(Index.IndexDisplayType.Alpha,
                "<Type TypeLookup=\"IndexControlType\" Assembly=\"Sage.DocumentManagement.UI.dll\" TypeName=\"Sage.DocumentManagement.UI.IntegerIndexControl\"/>");
            // The Type element names IntegerIndexControl while the display type is Alpha, so this
            // result shows that the named type takes precedence.
            Assert.IsType<IntegerIndexControl>(factory.CreateIndexControl(named));
        }

        [Fact]
        public void AddRemoveControlMovesEntriesUpToItsCapUnlessAHandlerCancels()
        {
            AddRemoveControl picker = new AddRemoveControl();
            using (Form form = Host(picker))
            {
                int updates = 0;
                picker.UpdateObjectsEvent += delegate { updates++; };
                picker.MaxSelectedItems = 2;
                // a selected entry that is not available is dropped
                picker.SetListItems(new ArrayList { "Gone", "Ann" }, new ArrayList { "Ann", "Bob", "Cy" });
                Assert.Equal(new[] { "Ann" }, Texts(picker.SelectedList));
                Assert.Equal(new[] { "Bob", "Cy" }, Texts(picker.AvailableList));
                // Add-all is off because one entry is selected and two are available, and 1 + 2
                // exceeds the cap of 2.
                Assert.False(Find<Button>(picker, "addAllButton").Enabled);

                // Focus goes to the available list before its items are selected, as a user's
                // clicks would put it.
                picker.AvailableList.Focus();
                foreach (ListViewItem item in picker.AvailableList.Items)
                    item.Selected = true;
                // With Ann already selected and a cap of 2, only Bob, the first in order, moves
                // across.
                Find<Button>(picker, "addButton").PerformClick();
                // only one more fits; the other stays selected in the available list
                Assert.Equal(new[] { "Ann", "Bob" }, Texts(picker.SelectedList));
                Assert.Equal(new[] { "Cy" }, Texts(picker.AvailableList));
                Assert.True(picker.AvailableList.Items[0].Selected);
                // The selected list is now at its cap, so adding is disabled even though Cy is
                // still highlighted.
                Assert.False(Find<Button>(picker, "addButton").Enabled);

                // This handler cancels every remove-all, so both selected entries stay.
                picker.RemoveAllEvent += delegate(object sender, AddRemoveControlEventArgs e) { e.Cancel = true; };
                Find<Button>(picker, "removeAllButton").PerformClick();
                Assert.Equal(2, picker.SelectedList.Items.Count);

                picker.SelectedList.Focus();
                picker.SelectedList.Items[0].Selected = true;
                Find<Button>(picker, "removeButton").PerformClick();
                Assert.Equal(new[] { "Bob" }, Texts(picker.SelectedList));
                // Ann goes back to the available list and is expected ahead of Cy.
                Assert.Equal(new[] { "Ann", "Cy" }, Texts(picker.AvailableList));
                // This count covers everything since the handler was attached, including
                // SetListItems and the cancelled remove-all.
                Assert.Equal(2, updates);
            }
        }

        [Fact]
        public void OperatorDetailsRefusesAnEmptyNameAndAnEMailAddressWithABadCharacter()
        {
            DocumentManager dm = NewDocumentManager();
            OperatorDetails details = new OperatorDetails();
            // The control is bound to dm, whose operator list is checked at the end of the test.
            details.InitReferenceCache(dm);
            using (Form form = Host(details))
            using (MessageBoxCloser boxes = new MessageBoxCloser(form))
            {
                GridDataBoundGrid grid = Find<GridDataBoundGrid>(details, "grdDetails");
                Action<int, string> type = (col, text) =>
                {
                    // The edit is left uncommitted; the next MoveTo commits it, and MoveTo returns
                    // false when validation refuses the value.
                    grid.CurrentCell.MoveTo(1, col);
                    grid.CurrentCell.BeginEdit();
                    grid.EditingControl.Text = text;
                };

                // row 1 is the default settings' administrator; column 2 its name, 3 its e-mail address
                type(2, " ");
                // A blank name blocks moving to the e-mail cell, and CanLeave also reports false.
                Assert.False(grid.CurrentCell.MoveTo(1, 3));
                Assert.False(details.CanLeave());
                type(2, "Clerk");
                Assert.True(grid.CurrentCell.MoveTo(1, 3));
                Assert.True(details.CanLeave());

                // The space inside the address is the bad character, so the move is refused.
                type(3, "clerk@local host");
                Assert.False(grid.CurrentCell.MoveTo(1, 2));
                type(3, "clerk@localhost");
                Assert.True(grid.CurrentCell.MoveTo(1, 2));
                // Two modal forms were closed over the whole test.
                Assert.Equal(2, boxes.Count);

                // The accepted edits reached the settings model, through the first operator in the
                // list.
                Operator administrator = (Operator)dm.Settings.OperatorList.InnerList[0];
                Assert.Equal("Clerk", administrator.Name);
                Assert.Equal("clerk@localhost", administrator.EmailAddress);
            }
        }

        [Fact]
        public void AQueryConditionOffersTheOperatorsOfItsIndexType()
        {
            DocumentManager dm = NewDocumentManager();
            Query query = new Query();
            query.QueryName = "UITests";
            query.Type = Query.QueryType.UserQuery;
            // The query draws its index choices from the settings' query indexes.
            query.IndexListReference = dm.Settings.IndexList.QueryIndexes;
            using (QueryForm form = new QueryForm(query, dm, QueryForm.QueryWindowStyle.StandaloneWindow))
            using (new MessageBoxCloser(form)) // closing the form asks whether to save the modified query
            {
                form.Show();
                Application.DoEvents();
                QueryDesignPanel design = form.Controls.OfType<QueryDesignPanel>().Single();
                design.AddNewCondition();
                // Single in Find means the design panel holds exactly one condition, and its index
                // combo's parent is that condition's control.
                QueryConditionControl condition = (QueryConditionControl)Find<ComboBox>(design, "comboBoxIndex").Parent;
                ComboBox indexes = Find<ComboBox>(condition, "comboBoxIndex");
                ComboBox operators = Find<ComboBox>(condition, "comboBoxComparison");
                Func<string[]> offered = () => operators.Items.Cast<object>().Select(item => item.ToString()).ToArray();
                Action<string> choose = description =>
                {
                    indexes.SelectedItem = indexes.Items.Cast<Index>().Single(index => index.Description == description);
                    // The state is switched to Static and then back to Dynamic after each index
                    // choice, before the operator list is read.
                    condition.CurrentState = QueryConditionControl.ConditionState.Static;
                    condition.CurrentState = QueryConditionControl.ConditionState.Dynamic;
                };

                // a new condition searches the notes by keyword
                Assert.Equal(new[] { "contains", "does not contain" }, offered());
                choose("Date Received");
                Assert.Equal(new[] { "is", "is not", "is before", "is after" }, offered());
                choose("Vendor");
                Assert.Equal(new[] { "is", "is not", "is greater than", "is greater than or equal to", "is less than", "is less than or equal to" }, offered());
                choose("Linked");
                // A check box index offers one operator, and the condition's comparison value is
                // stored as "true".
                Assert.Equal(new[] { "is checked" }, offered());
                Assert.Equal("true", form.Query.GetCondition(0).ComparisonValue);
            }
        }
    }
}
