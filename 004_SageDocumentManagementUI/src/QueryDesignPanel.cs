/*
 * Hosts the editable list of search conditions for the query held by the parent QueryForm and
 * routes the search, save, delete and help actions to that form. The constructor builds the
 * controls and the context help, and OnLoad must then be called once with the parent form, because
 * every handler that touches the query reads it through _parentForm. OnLoad either builds one
 * QueryConditionControl per query condition, or shows the load error if the form has no query. At
 * most one condition control is in the Dynamic (editing) state at a time, and the Deactivate,
 * Highlight and Validate helpers all walk panelConditions.Controls to find it. RolloverLinkLabel
 * is the hover link used inside condition controls to switch their parent control into the Dynamic
 * state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.UI;
using static Sage.Configuration.Paths;
using Sage.UI.Help;

namespace Sage.DocumentManagement.UI
{
    /// <summary>
    /// Summary description for QueryDesignPanel.
    /// </summary>
    internal class QueryDesignPanel : System.Windows.Forms.UserControl
    {
		#region Constructor

        public QueryDesignPanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            InitializeContextHelp();
            // Turns on scroll bars for the user control itself; panelConditions scrolls on its own
            // through AutoScroll.
            this.HScroll = Type.GetType("Mono.Runtime") == null;//Add this code to enable horizontal scroll for Query dialog (Mono cannot range a forced bar: Hide throws)
            this.VScroll = true;
            // Mono aligns a link label's measured text a second time, so bottom-aligned link text lies below
            // its box, neither drawn nor clickable: under Mono the link's text stands at the top of its box.
            if (Type.GetType("Mono.Runtime") != null)
                linkLabelAddCondition.TextAlign = ContentAlignment.TopLeft;
        }
        #endregion Constructor

        #region Public Properties
        public QueryForm QueryForm
        {
            get
            {
                return _parentForm;
            }
        }
        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Initialize the panel control.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelButton = new System.Windows.Forms.Panel();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonFindNow = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.panelConditions = new System.Windows.Forms.Panel();
            this.labelQueryLoadError = new System.Windows.Forms.Label();
            this.pictureBoxQueryLoadError = new System.Windows.Forms.PictureBox();
            this.labelWhoseSizeControlsAutoScroll = new System.Windows.Forms.Label();
            linkLabelAddCondition = new System.Windows.Forms.LinkLabel();
            this.panelVSpacer = new System.Windows.Forms.Panel();
            this.panelSearchText = new System.Windows.Forms.Panel();
            this.labelSearchText = new System.Windows.Forms.Label();
            this.panelButton.SuspendLayout();
            this.panelConditions.SuspendLayout();
            this.panelSearchText.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButton
            // 
            this.panelButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.panelButton.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                      this.buttonDelete,
                                                                                      this.buttonFindNow,
                                                                                      this.buttonSave,
                                                                                      this.buttonHelp});
            this.panelButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelButton.DockPadding.Bottom = 32;
            this.panelButton.DockPadding.Left = 32;
            this.panelButton.DockPadding.Right = 32;
            this.panelButton.DockPadding.Top = 32;
            this.panelButton.Location = new System.Drawing.Point(433, 0);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(95, 456);
            this.panelButton.TabIndex = 2;
            this.panelButton.TabStop = true;
            // 
            // buttonDelete
            // 
            this.buttonDelete.BackColor = System.Drawing.SystemColors.Control;
            this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonDelete.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonDelete.Location = new System.Drawing.Point(10, 66);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.TabIndex = 2;
            this.buttonDelete.Text = "&Delete";
            this.buttonDelete.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // buttonFindNow
            // 
            this.buttonFindNow.BackColor = System.Drawing.SystemColors.Control;
            this.buttonFindNow.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonFindNow.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonFindNow.Location = new System.Drawing.Point(10, 10);
            this.buttonFindNow.Name = "buttonFindNow";
            this.buttonFindNow.TabIndex = 0;
            this.buttonFindNow.Text = "F&ind Now";
            this.buttonFindNow.Click += new System.EventHandler(this.FindNowButton_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.BackColor = System.Drawing.SystemColors.Control;
            this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSave.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonSave.Location = new System.Drawing.Point(10, 38);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.TabIndex = 1;
            this.buttonSave.Text = "&Save...";
            this.buttonSave.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // buttonHelp
            // 
            this.buttonHelp.BackColor = System.Drawing.SystemColors.Control;
            this.buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonHelp.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonHelp.Location = new System.Drawing.Point(10, 94);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.TabIndex = 3;
            this.buttonHelp.Text = "Hel&p";
            this.buttonHelp.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // panelConditions
            // 
            this.panelConditions.AutoScroll = true;
            this.panelConditions.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.panelConditions.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                          this.labelQueryLoadError,
                                                                                          this.pictureBoxQueryLoadError,
                                                                                          this.labelWhoseSizeControlsAutoScroll,
                                                                                          this.linkLabelAddCondition});
            this.panelConditions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelConditions.DockPadding.Left = 32;
            this.panelConditions.DockPadding.Right = 32;
            this.panelConditions.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.panelConditions.Location = new System.Drawing.Point(0, 35);
            this.panelConditions.Name = "panelConditions";
            this.panelConditions.Size = new System.Drawing.Size(425, 421);
            this.panelConditions.TabIndex = 1;
            this.panelConditions.TabStop = true;
            this.panelConditions.Click += new System.EventHandler(this.PanelConditions_Click);
            this.panelConditions.Validated += new System.EventHandler(this.PanelConditions_Validated);
            this.panelConditions.Layout += new System.Windows.Forms.LayoutEventHandler(this.PanelConditions_Layout);
            // 
            // labelQueryLoadError
            // 
            this.labelQueryLoadError.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.labelQueryLoadError.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelQueryLoadError.Location = new System.Drawing.Point(72, 8);
            this.labelQueryLoadError.Name = "labelQueryLoadError";
            this.labelQueryLoadError.Size = new System.Drawing.Size(323, 56);
            this.labelQueryLoadError.TabIndex = 3;
            this.labelQueryLoadError.Text = "The query file cannot be opened.  The query file may be missing or corrupt.";
            this.labelQueryLoadError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelQueryLoadError.Visible = false;
            // 
            // pictureBoxQueryLoadError
            // 
            this.pictureBoxQueryLoadError.Location = new System.Drawing.Point(10, 10);
            this.pictureBoxQueryLoadError.Name = "pictureBoxQueryLoadError";
            this.pictureBoxQueryLoadError.Size = new System.Drawing.Size(50, 56);
            this.pictureBoxQueryLoadError.TabIndex = 2;
            this.pictureBoxQueryLoadError.TabStop = false;
            this.pictureBoxQueryLoadError.Visible = false;
            // 
            // labelWhoseSizeControlsAutoScroll
            // 
            this.labelWhoseSizeControlsAutoScroll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom 
                | System.Windows.Forms.AnchorStyles.Left)));
            this.labelWhoseSizeControlsAutoScroll.Enabled = false;
            this.labelWhoseSizeControlsAutoScroll.Location = new System.Drawing.Point(12, 358);
            this.labelWhoseSizeControlsAutoScroll.Name = "labelWhoseSizeControlsAutoScroll";
            this.labelWhoseSizeControlsAutoScroll.Size = new System.Drawing.Size(300, 1);
            this.labelWhoseSizeControlsAutoScroll.TabIndex = 1;
            // 
            // linkLabelAddCondition
            // 
            this.linkLabelAddCondition.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkLabelAddCondition.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkLabelAddCondition.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.linkLabelAddCondition.LinkColor = System.Drawing.Color.Blue;
            this.linkLabelAddCondition.Location = new System.Drawing.Point(32, 0);
            this.linkLabelAddCondition.Name = "linkLabelAddCondition";
            this.linkLabelAddCondition.Size = new System.Drawing.Size(361, 25);
            this.linkLabelAddCondition.TabIndex = 0;
            this.linkLabelAddCondition.TabStop = true;
            this.linkLabelAddCondition.Text = "Add Condition";
            this.linkLabelAddCondition.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.linkLabelAddCondition.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabelAddCondition.Click += new System.EventHandler(this.AddConditionLink_Click);
            this.linkLabelAddCondition.Enter += new System.EventHandler(this.AddConditionLink_Enter);
            this.linkLabelAddCondition.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AddConditionLink_LinkClick);
            this.linkLabelAddCondition.Leave += new System.EventHandler(this.AddConditionLink_Leave);
            // 
            // panelVSpacer
            // 
            this.panelVSpacer.BackColor = System.Drawing.SystemColors.Window;
            this.panelVSpacer.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelVSpacer.Location = new System.Drawing.Point(425, 0);
            this.panelVSpacer.Name = "panelVSpacer";
            this.panelVSpacer.Size = new System.Drawing.Size(8, 456);
            this.panelVSpacer.TabIndex = 4;
            // 
            // panelSearchText
            // 
            this.panelSearchText.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.panelSearchText.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                          this.labelSearchText});
            this.panelSearchText.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSearchText.Name = "panelSearchText";
            this.panelSearchText.Size = new System.Drawing.Size(425, 35);
            this.panelSearchText.TabIndex = 5;
            // 
            // labelSearchText
            // 
            this.labelSearchText.AutoSize = true;
            this.labelSearchText.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)));
            this.labelSearchText.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelSearchText.Location = new System.Drawing.Point(10, 10);
            this.labelSearchText.Name = "labelSearchText";
            this.labelSearchText.Size = new System.Drawing.Size(187, 15);
            this.labelSearchText.TabIndex = 4;
            this.labelSearchText.Text = "Search for documents where:";
            this.labelSearchText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // QueryDesignPanel
            // 
            this.BackColor = Color.White;
            this.Controls.AddRange(new System.Windows.Forms.Control[] 
            {
                this.panelConditions,
                this.panelSearchText,
                this.panelVSpacer,
                this.panelButton
            });
            this.Name = "QueryDesignPanel";
            this.Size = new System.Drawing.Size(528, 456);
            this.panelButton.ResumeLayout(false);
            this.panelConditions.ResumeLayout(false);
            this.panelSearchText.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Loads panel controls.
        /// </summary>
        /// <param name="parent"></param>
        public void OnLoad(QueryForm parent)
        {
            // The flag makes later calls do nothing, so the condition controls are never added
            // twice and the parent form is never replaced.
            if (!_loaded)
            {
                _loaded = true;
                _parentForm = parent;

                // A null Query means the query could not be loaded, and the else branch turns the
                // panel into an error display.
                if (_parentForm.Query != null)
                {
                    AddConditionLines();
                    SetAcceptButton(buttonFindNow);

                    // For QBE queries Delete is hidden and Help moves into Delete's slot at
                    // (10, 66), so the button column has no gap.
                    if (_parentForm.Query.Type == Query.QueryType.QBE)
                    {
                        buttonDelete.Hide();
                        buttonHelp.Location = buttonDelete.Location;
                    }

                    // Faulty conditions were already dropped while loading; the user is told which
                    // ones, and the cleaned query is written back.
                    if (_parentForm.Query.LoadFailures.Count > 0)
                    {
                        _HandleQueryLoadFailures(parent.Query);
                    }
                }
                else //Query object not loaded OK - disable buttons, hide conditions sections, show error message
                {
                    // Find Now, Save and Delete are disabled because each of them needs a loaded
                    // query.
                    buttonFindNow.Enabled = false;
                    buttonSave.Enabled = false;
                    buttonDelete.Enabled = false;

                    panelSearchText.Hide();
                    labelSearchText.Hide();
                    linkLabelAddCondition.Hide();

                    pictureBoxQueryLoadError.Image = SystemIcons.Error.ToBitmap();
                    pictureBoxQueryLoadError.Show();

                    labelQueryLoadError.Text = string.Format("The query cannot be opened.  The \"{0}\" query file may be missing or corrupt.", _parentForm.QueryName);
                    labelQueryLoadError.Show();

                    // Help becomes the accept button because it is the only action still usable.
                    SetAcceptButton(buttonHelp);
                }
            }
        }

        /// <summary>
        /// Displays that the current condition is inactive.
        /// </summary>
        public void DeactivateCurrentCondition()
        {
            // Only controls whose exact type is QueryConditionControl are handled; the active one
            // is validated before it becomes Static, so its edits are checked before the editing
            // view is closed.
            foreach (Control control in panelConditions.Controls)
            {
                if (control.GetType() == typeof(QueryConditionControl) && ((QueryConditionControl)control).CurrentState == QueryConditionControl.ConditionState.Dynamic)
                {
                    ((QueryConditionControl)control).Validate();
                    ((QueryConditionControl)control).CurrentState = QueryConditionControl.ConditionState.Static;
                }
            }
        }

        /// <summary>
        /// Removes existing highlight
        /// </summary>
        public void RemoveExistingHighlight()
        {
            foreach (Control control in panelConditions.Controls)
            {
                // Clears the highlight that ValidateQuery puts on an invalid condition.
                if (control.GetType() == typeof(QueryConditionControl) && ((QueryConditionControl)control).CurrentState == QueryConditionControl.ConditionState.StaticHighlighted)
                {
                    ((QueryConditionControl)control).CurrentState = QueryConditionControl.ConditionState.Static;
                }    
            }
        }

        /// <summary>
        /// Add a new condition panel.
        /// </summary>
        public void AddNewCondition()
        {
            // Default new condition is keywords/contains/""
            _parentForm.Query.AddCondition("CP_DM_TEXT", Sage.DocumentManagement.Common.ComparisonOperatorEnum.Contains, string.Empty);
            // The new condition is the last one in the query. For example, with two existing
            // conditions the count becomes 3, the new index is 2, the control gets tab index 2 and
            // the link gets 3.
            int condIndex = _parentForm.Query.NumConditions() - 1;
            QueryConditionControl ctrl = new QueryConditionControl(this, _parentForm.Query.GetCondition(condIndex));

            // Set tabIndex for new control
            ctrl.TabIndex = condIndex;

            panelConditions.Controls.Add(ctrl);
            // WinForms docks controls in reverse child order. Putting the new control at index 0
            // and then the link in front of it lays the link out after every condition.
            panelConditions.Controls.SetChildIndex(ctrl, 0);
            panelConditions.Controls.SetChildIndex(linkLabelAddCondition, 0);        // Set link to last control
            linkLabelAddCondition.TabIndex = condIndex + 1;

            // Deactivation runs before the new control is set Dynamic, so the new control ends as
            // the only active condition.
            DeactivateCurrentCondition();                           // Deactivate prevously active condition
            ctrl.CurrentState = QueryConditionControl.ConditionState.Dynamic;     // Set state of newly create condition
        }

        /// <summary>
        /// Removes conditions controls
        /// </summary>
        /// <param name="qcc">the condition control to remove</param>
        /// <param name="conditionIndex">the query condition index</param>
        public void RemoveCondition(QueryConditionControl qcc, int conditionIndex)
        {
            // The condition leaves the query model before its control is removed, so later index
            // lookups see the new count.
            this.QueryForm.Query.RemoveCondition(conditionIndex);

            // Focus moves to the link before the control is disposed. Entering the link also runs
            // AddConditionLink_Enter, which deactivates any condition and clears the accept
            // button.
            this.ActiveControl = linkLabelAddCondition;
            panelConditions.Controls.Remove(qcc);
            qcc.Dispose();

            // If first condition was deleted, need to refresh all conditions page
            // after setting active control, so the correct conditions receive the tab offset image.
            if(conditionIndex == 0 && this.QueryForm.Query.NumConditions() != 0)
            {
                RefreshConditionControls();
            }
        }

        /// <summary>
        /// Clears the values for all the existing conditions controls.
        /// </summary>
        public void ClearAllConditions()
        {
            // Only the values are cleared; the conditions stay in the query and on screen.
            foreach (Control control in panelConditions.Controls)
            {
                if (control.GetType() == typeof(QueryConditionControl))
                    ((QueryConditionControl)control).ClearConditionValue();
            }
        }

        /// <summary>
        /// Refresh panal using currentValues
        /// </summary>
        public void RefreshConditionControls()
        {
            foreach (Control control in panelConditions.Controls)
            {
                if (control.GetType() == typeof(QueryConditionControl))
                {
                    ((QueryConditionControl)control).RefreshDisplay();
                }
            }
        }

		/// <summary>
		/// Forces the save on the currently active condition control
		/// </summary>
		public void ForceSaveOnCurrentCondition ()
		{
			foreach (Control control in panelConditions.Controls)
			{
				if (control.GetType () == typeof (QueryConditionControl) && ((QueryConditionControl) control).CurrentState == QueryConditionControl.ConditionState.Dynamic)
				{
					( (QueryConditionControl) control ).ForceSave ();
				}
			}
		}//Method - ForceSaveOnCurrentCondition

        /// <summary>
		///	Handle auto scroll with different lables based on the horizon control size
        /// </summary>
        public void SetHorizontalScroll()
        {
            // The helper label's width drives the auto-scroll width. For example, a widest
            // condition of 400 plus 32 left and 32 right padding gives 464, and a horizontal
            // scroll bar appears when that is wider than the panel.
            int size = 0;
            int temp = 0;
            foreach (Control control in panelConditions.Controls)
            {
                if (control.GetType() == typeof(QueryConditionControl))
                {
                    temp = ((QueryConditionControl)control).HorizontalExtent();
                    if (temp > size)
                        size = temp;
                }
            }

            size += panelConditions.DockPadding.Left + panelConditions.DockPadding.Right;
            labelWhoseSizeControlsAutoScroll.Width = size;
        }

		/// <summary>
		/// Sets the accept button.
		/// </summary>
		public void SetAcceptButton(Button btn)
		{
			// Before OnLoad there is no parent form, so the call does nothing.
			if (_parentForm != null)
				_parentForm.AcceptButton = btn;
		}

        /// <summary>
        /// Connects each button and the add link to its topic page in the context help file;
        /// condition controls get their page in AddConditionLines.
        /// </summary>
        private void InitializeContextHelp()
        {
            _helpProvider = new Sage.UI.Help.HelpProvider();
            _helpProvider.FormHelpFile = "tsPath://Accounting.Help/DMContext.chm";
            _helpProvider.Parent = base.ParentForm;

            _helpProvider.SetHelpFile(this.buttonFindNow, null);
            _helpProvider.SetHelpPage(buttonFindNow, "Query_FindNowButton.htm");

            _helpProvider.SetHelpFile(this.buttonSave, null);
            _helpProvider.SetHelpPage(buttonSave, "Query_SaveButton.htm");

            _helpProvider.SetHelpFile(this.buttonDelete, null);
            _helpProvider.SetHelpPage(buttonDelete, "Query_DeleteButton.htm");

            _helpProvider.SetHelpFile(this.buttonHelp, null);
            _helpProvider.SetHelpPage(buttonHelp, "Common_HelpButton.htm");

            _helpProvider.SetHelpFile(this.linkLabelAddCondition, null);
            _helpProvider.SetHelpPage(linkLabelAddCondition, "Query_AddConditionLink.htm");
        }

        private void AddConditionLines()
        {
            // Controls are appended from the last condition to the first, but each control takes
            // its condition index as its tab index, so tab order follows the query. With three
            // conditions the controls are added as 2, 1, 0 and the link gets tab index 3.
            for (int index = _parentForm.Query.NumConditions() - 1; index >= 0; index--)
            {
                QueryConditionControl ctrl = new QueryConditionControl(this, _parentForm.Query.GetCondition(index));

                // Set tabIndex and helpfile properties for new control
                ctrl.TabIndex = index;
                _helpProvider.SetHelpFile(ctrl, null);
                _helpProvider.SetHelpPage(ctrl, "Query_Conditions.htm");

                panelConditions.Controls.Add(ctrl);
            }

            // Set tab index of AddCondition link to be last
            linkLabelAddCondition.TabIndex = _parentForm.Query.NumConditions();
        }

        /// <summary>
        /// The condition control whose condition stands at the index in the query. Loaded conditions
        /// follow the four fixed controls and added ones come first, so the control is found by its
        /// condition. Null when there is none, which ValidateQuery treats as having no line to
        /// highlight.
        /// </summary>
        private QueryConditionControl GetQueryConditionControl(int index)
        {
            foreach (Control control in panelConditions.Controls)
            {
                if (control.GetType() == typeof(QueryConditionControl) && ((QueryConditionControl)control).ConditionIndex() == index)
                    return (QueryConditionControl)control;
            }
            return null;
        }

        internal bool ValidateQuery()
        {
            bool retVal = true;
            int invalidIndex;
            string invalidReason;

            // Validate reports the index of the first bad condition and the reason it is bad.
            if (!_parentForm.Query.Validate(out invalidIndex, out invalidReason))
            {
                retVal = false;

                // don't attempt to highlight first condition line which might actually be composite with parens
                QueryConditionControl qcc = GetQueryConditionControl(invalidIndex);
                // If a line is found, it is highlighted and focused after the message. If not, the
                // message points the user to the add link.
                if (qcc != null)
                {
                    qcc.CurrentState = QueryConditionControl.ConditionState.StaticHighlighted;

                    string msg = invalidReason + "\r\rRight-click a condition to add or remove parentheses.";
                    MessageBox.Show(this, msg, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    if (qcc != null)
                        qcc.Focus();
                }
                else
                {
                    string msg = invalidReason + "\r\rUse the Add Conditions link to add conditions to the query.";
                    MessageBox.Show(this, msg, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return retVal;
        }

        private void _DisplayQueryLoadFailures(Query query)
        {
            // The header ends in a newline and each failure starts with one, so two failures give
            // the header, a blank line, then one failure per line.
            string errorMessageBegin = "Query condition(s) were removed due to the following:\n";

            StringBuilder errorMessageQueryFailures = new StringBuilder();
            foreach (string queryFailure in query.LoadFailures)
            {
                errorMessageQueryFailures.AppendFormat("\n{0}", queryFailure);
            }

            _parentForm.DisplayMessage(string.Format("{0}{1}", errorMessageBegin, errorMessageQueryFailures),
                                       "Document Management",
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Save errors are caught and shown rather than thrown, so OnLoad still finishes when the
        /// rewrite fails.
        /// </summary>
        private void _SaveQuery(Query query)
        {
            try
            {
                QueryFileWriter writer = new QueryFileWriter(query);
                writer.ForceSave();
            }
            catch (Exception)
            {
                string errorMessage = string.Format(
                    "The query cannot be saved.\r\rPlease make sure that your hardware is working properly, that you have sufficient disk space, and that the \"{0}\" query file is not read-only; then save again.",
                    _parentForm.Query);

                _parentForm.DisplayMessage(errorMessage, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void _HandleQueryLoadFailures(Query query)
        {
            // Since this query has some bad conditions when it was loaded,
            // we need to display the failures and save the query,
            // so the query is valid for the next time users open it.
            _DisplayQueryLoadFailures(query);
            // The failures are shown before saving, so the user sees what was removed even if the
            // save then fails.
            _SaveQuery(query);
        }
        
        #endregion Private Methods

        #region Overrides
        /// <summary>
        /// Paints the panel.
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
        #endregion Overrides

        #region EventHandlers

        private void FindNowButton_Click(object sender, EventArgs e)
        {
            // A search runs only when the query is valid; otherwise ValidateQuery has already told
            // the user why.
            if (ValidateQuery())
            {
                _parentForm.DoQuery();
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Save uses the same validation gate as Find Now.
            if (ValidateQuery())
            {
                _parentForm.DoSave();
            }
        }

        /// <summary>
        /// Deletes the query.
        /// </summary>
        private void DeleteButton_Click(object sender, EventArgs e)
        {
            // Delete skips validation because the condition contents do not matter for it.
            _parentForm.DoDelete();
        }

        /// <summary>
        /// Displays the Help window when the "Help" button is clicked.
        /// </summary>
        private void HelpButton_Click(object sender, EventArgs e)
        {
            // Builds the path of the help file in the accounting help folder and opens it at the
            // query designer topic.
            string strPath = string.Format(@"{0}\DM.chm", AccountingPaths.HelpFolder);
            Help.ShowHelp(this, strPath, HelpNavigator.Topic, "QueryDesigner_HelpButton.htm");
        }

        /// <summary>
        /// Event handler for the link clicked.
        /// </summary>
        private void AddConditionLink_LinkClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Find Now is restored as the accept button because entering the link had cleared it.
            SetAcceptButton(buttonFindNow);
            AddNewCondition();
        }

        /// <summary>
        /// Add link clicked event
        /// </summary>
        private void AddConditionLink_Click(object sender, EventArgs e)
        {
            SetAcceptButton(buttonFindNow);
            // A plain click also clears any active or highlighted condition, as a click on the
            // panel does.
            PanelConditions_Click(sender, e);
        }

        /// <summary>
        /// Add link Enter event
        /// </summary>
        private void AddConditionLink_Enter(object sender, EventArgs e)
        {
            DeactivateCurrentCondition();
            RemoveExistingHighlight();
            // With no accept button, pressing Enter on the focused link follows the link instead
            // of running Find Now.
            SetAcceptButton(null);
        }

        /// <summary>
        /// Add link leave event
        /// </summary>
        private void AddConditionLink_Leave(object sender, EventArgs e)
        {
            SetAcceptButton(buttonFindNow);
        }

        /// <summary>
        /// Removes right-click highlighting (which appears after error).
        /// </summary>
        private void PanelConditions_Click(object sender, EventArgs e)
        {
            DeactivateCurrentCondition();
            RemoveExistingHighlight();
        }

        /// <summary>
        /// Readjust the horizon scroll.
        /// </summary>
        private void PanelConditions_Layout(object sender, LayoutEventArgs e)
        {
            // Every layout pass recomputes the scroll width, so adding, removing or resizing
            // conditions keeps the scroll range current.
            SetHorizontalScroll();
        }

        /// <summary>
        /// If the panel's child control is a QueryConditionControl 
        /// and it is the active condition, validate it
        /// </summary>
        private void PanelConditions_Validated(object sender, EventArgs e)
        {
            // When the panel is validated, the event is passed on to the active Dynamic condition
            // so it can run its own validation.
            foreach (Control control in panelConditions.Controls)
            {
                if (control.GetType() == typeof(QueryConditionControl) && ((QueryConditionControl)control).CurrentState == QueryConditionControl.ConditionState.Dynamic)
                {
                    ((QueryConditionControl)control).QueryConditionControl_Validated(sender, e);
                }
            }
        }
        #endregion EventHandlers

        #region Private Variables

        /// <summary>
        /// Stays null until OnLoad; SetAcceptButton checks for that, but the other handlers assume
        /// it is set.
        /// </summary>
        private QueryForm _parentForm = null;
        private Sage.UI.Help.HelpProvider _helpProvider = null;
        /// <summary>
        /// Set by the first OnLoad call so that later calls do nothing.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// A disabled one-pixel-high label, anchored bottom-left, whose width SetHorizontalScroll
        /// sets to control the horizontal scroll range.
        /// </summary>
        private System.Windows.Forms.Label labelWhoseSizeControlsAutoScroll;
        private System.Windows.Forms.Panel panelButton;
        internal System.Windows.Forms.Button buttonFindNow;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.Panel panelConditions;
        private System.Windows.Forms.LinkLabel linkLabelAddCondition;
        private System.Windows.Forms.Label labelQueryLoadError;
        private System.Windows.Forms.PictureBox pictureBoxQueryLoadError;
        private System.Windows.Forms.Button buttonDelete;
        private Panel panelSearchText;
        private Panel panelVSpacer;
        private Label labelSearchText;

        #endregion Private Variables

        /// <summary>
        /// Read-only access to the Find Now button for callers in this assembly.
        /// </summary>
        internal Button FindNow
        {
            get { return buttonFindNow; }
        }
    }//Class QueryDesignPanel

    /// <summary>
    /// Addconditionlink lable class
    /// </summary>
    class RolloverLinkLabel : LinkLabel
    {
        /// <summary>
        /// Must be set before the mouse and focus overrides run, because they use it without a null
        /// check.
        /// </summary>
        private QueryConditionControl _parentControl;
        private Control _associatedDynamicControl = null;

        public RolloverLinkLabel()
        {
            // Underlines the link only while the pointer is over it.
            LinkBehavior = LinkBehavior.HoverUnderline;
        }

        public QueryConditionControl ParentControl
        {
            get { return _parentControl; }
            set { _parentControl = value; }
        }

        public Control AssociatedDynamicControl
        {
            get { return _associatedDynamicControl; }
            set { _associatedDynamicControl = value; }
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Shows blue while hovered; OnMouseLeave restores the parent control's static text
            // colour.
            LinkColor = Color.Blue;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            LinkColor = _parentControl.StaticControlTextColor();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            // If control is currently right click highlighted, then switch to static state
            // otherwise the "add and/or" lable won't respond to mouse click
            if (_parentControl.CurrentState == QueryConditionControl.ConditionState.StaticHighlighted)
            {
                // A first click on a highlighted condition only clears the highlight back to
                // Static; the next click starts editing.
                _parentControl.CurrentState = QueryConditionControl.ConditionState.Static;
            }
            else
            {
                // Go to dynamic state
                _parentControl.QueryDesignPanel.DeactivateCurrentCondition();
                // Other conditions are deactivated first, so this becomes the only Dynamic one.
                _parentControl.CurrentState = QueryConditionControl.ConditionState.Dynamic;
                // Set focus on active dynamic control.  The AssociatedDycnamicControl could either be a textbox or combobox 
                AssociatedDynamicControl.Focus();
                // AssociatedDynamicControl must be set before a click; it receives focus and
                // selection so typing goes to the edit field straight away.
                AssociatedDynamicControl.Select();
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            // Entering by keyboard activates the condition by clicking the parent's buttonAdv1,
            // unless it is already Dynamic, and then moves focus to the associated edit control.
            if (_parentControl.CurrentState != QueryConditionControl.ConditionState.Dynamic)
            {
                // Go to dynamic state
                ((Button)_parentControl.buttonAdv1).PerformClick();
                AssociatedDynamicControl.Focus();
            }
        }
    }
}//namespace
