/*
 * Keeps the operator groups list from the document manager's settings in step with a combo box of
 * group names, an add/remove control for group members and a notification e-mail box.
 * InitOperatorGroupCache must run first: it points the two caches at the settings lists and prunes
 * group members, and until then most handlers return at once. The name in _sLastDisplayedGroup is
 * the key used to look up the group whenever edits are written back. Writes happen on leaving the
 * e-mail box, on add/remove updates and when the panel is hidden. Showing the panel fills or
 * reloads the combo.
 */
#region using statements
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;

using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Business.Interfaces;
using Sage.DocumentManagement.Common;

using Sage.Network;

using Sage.DocumentManagement.UI.Utils;
#endregion

namespace Sage.DocumentManagement.UI
{
    public class OperatorGroupsPanel : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Suffix for the member list label; OnChangeCommitted_cmbOperGroups appends it to the
        /// group name, so "Sales" gives "Sales operator&amp;s:", where the ampersand marks the
        /// mnemonic letter.
        /// </summary>
        private const string _sOperLabel = " operator&s:";
        private System.Windows.Forms.Button btnNewGrp;
        private System.Windows.Forms.ComboBox cmbOperGroups;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox txtEmail;

        private const string DELETE_GROUP_WARNING = "Are you sure you want to delete '{0}'?";

        private OperatorList _lstOperatorsCache;
        private OperatorGroupList _lstGrpOperatorsCache;
        /// <summary>
        /// Name of the group whose members and e-mail are on screen; every save looks the group up
        /// by this name.
        /// </summary>
        private string _sLastDisplayedGroup;
        private AddRemoveControl AddRemoveOperGroups;
        private System.Windows.Forms.Button btnDeleteGrp;
        private System.Windows.Forms.ContextMenu cmOperGroup;
        private System.Windows.Forms.MenuItem mnuNewGrp;
        private System.Windows.Forms.MenuItem mnuDeleteGrp;
        private System.Windows.Forms.Label label2;
        private Sage.UI.Help.HelpProvider _helpProvider;
        private System.Windows.Forms.Label lblNotification;
        private System.Windows.Forms.Label lblHeader;

        #region Properties

        public string LastGroupName
        {
            get
            {
                return _sLastDisplayedGroup;
            }
        }

        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region Constructor

        public OperatorGroupsPanel()
        {
            InitializeComponent();
            InitializeContextHelp();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnNewGrp = new System.Windows.Forms.Button();
            this.cmbOperGroups = new System.Windows.Forms.ComboBox();
            this.label28 = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.AddRemoveOperGroups = new Sage.DocumentManagement.UI.AddRemoveControl();
            this.lblNotification = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.btnDeleteGrp = new System.Windows.Forms.Button();
            this.cmOperGroup = new System.Windows.Forms.ContextMenu();
            this.mnuNewGrp = new System.Windows.Forms.MenuItem();
            this.mnuDeleteGrp = new System.Windows.Forms.MenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnNewGrp
            // 
            this.btnNewGrp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNewGrp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnNewGrp.Location = new System.Drawing.Point(258, 133);
            this.btnNewGrp.Name = "btnNewGrp";
            this.btnNewGrp.Size = new System.Drawing.Size(88, 23);
            this.btnNewGrp.TabIndex = 2;
            this.btnNewGrp.Text = "New &Group";
            this.btnNewGrp.Click += new System.EventHandler(this.OnClick_btnNewGrp);
            // 
            // cmbOperGroups
            // 
            this.cmbOperGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOperGroups.Location = new System.Drawing.Point(31, 134);
            this.cmbOperGroups.MaxLength = 20;
            this.cmbOperGroups.Name = "cmbOperGroups";
            this.cmbOperGroups.Size = new System.Drawing.Size(216, 21);
            this.cmbOperGroups.Sorted = true;
            this.cmbOperGroups.TabIndex = 1;
            this.cmbOperGroups.TextChanged += new System.EventHandler(OnChangeCommitted_cmbOperGroups);
            this.cmbOperGroups.SelectedValueChanged += new System.EventHandler(OnChangeCommitted_cmbOperGroups);
            this.cmbOperGroups.SelectionChangeCommitted += new System.EventHandler(OnChangeCommitted_cmbOperGroups);
            // 
            // label28
            // 
            this.label28.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label28.Location = new System.Drawing.Point(31, 40);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(488, 32);
            this.label28.TabIndex = 7;
            this.label28.Text = "Create groups and add members to groups. Also, enter the address of the operator " +
                "who will receive e-mail notifications for the group.";
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(722, 40);
            this.lblHeader.TabIndex = 5;
            this.lblHeader.Text = "        Groups";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // AddRemoveOperGroups
            // 
            this.AddRemoveOperGroups.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.AddRemoveOperGroups.AutoScroll = true;
            this.AddRemoveOperGroups.AutoScrollMinSize = new System.Drawing.Size(450, 170);
            this.AddRemoveOperGroups.AvailableListLabel = "D&ocument Management operators:";
            this.AddRemoveOperGroups.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.AddRemoveOperGroups.Location = new System.Drawing.Point(31, 170);
            this.AddRemoveOperGroups.MaxSelectedItems = 0;
            this.AddRemoveOperGroups.Name = "AddRemoveOperGroups";
            this.AddRemoveOperGroups.SelectedListLabel = "";
            this.AddRemoveOperGroups.Size = new System.Drawing.Size(661, 199);
            this.AddRemoveOperGroups.TabIndex = 4;
            this.AddRemoveOperGroups.UpdateObjectsEvent += new Sage.DocumentManagement.UI.AddRemoveUpdateEventHandler(this.OnUpdate_OperGrps);
            this.AddRemoveOperGroups.AvailableList.MultiSelect = true;
            this.AddRemoveOperGroups.SelectedList.MultiSelect = true;

            // 
            // lblNotification
            // 
            this.lblNotification.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lblNotification.Location = new System.Drawing.Point(306, 391);
            this.lblNotification.Name = "lblNotification";
            this.lblNotification.Size = new System.Drawing.Size(99, 16);
            this.lblNotification.TabIndex = 11;
            this.lblNotification.Text = "Notification e-mail:";
            // 
            // txtEmail
            // 
            this.txtEmail.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.txtEmail.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.txtEmail.Location = new System.Drawing.Point(409, 387);
            this.txtEmail.MaxLength = 50;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(238, 20);
            this.txtEmail.TabIndex = 5;
            this.txtEmail.Text = "";
            this.txtEmail.Leave += new System.EventHandler(OnLeave_txtEmail);
            // 
            // btnDeleteGrp
            // 
            this.btnDeleteGrp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDeleteGrp.Location = new System.Drawing.Point(357, 133);
            this.btnDeleteGrp.Name = "btnDeleteGrp";
            this.btnDeleteGrp.Size = new System.Drawing.Size(88, 23);
            this.btnDeleteGrp.TabIndex = 3;
            this.btnDeleteGrp.Text = "Delete Gro&up";
            this.btnDeleteGrp.Click += new System.EventHandler(OnClick_btnDeleteGroup);
            // 
            // cmOperGroup
            // 
            this.cmOperGroup.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
                                                    {
                                                        this.mnuNewGrp,
                                                        this.mnuDeleteGrp
                                                    });
            // 
            // mnuNewGrp
            // 
            this.mnuNewGrp.Index = 0;
            this.mnuNewGrp.Text = "N&ew Group";
            this.mnuNewGrp.Click += new System.EventHandler(OnClick_btnNewGrp);
            // 
            // mnuDeleteGrp
            // 
            this.mnuDeleteGrp.Index = 1;
            this.mnuDeleteGrp.Text = "&Delete Group";
            this.mnuDeleteGrp.Click += new System.EventHandler(OnClick_btnDeleteGroup);
            // 
            // label2
            // 
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.Location = new System.Drawing.Point(31, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(496, 32);
            this.label2.TabIndex = 13;
            this.label2.Text = "Groups let you route documents to multiple recipients by sending the documents to" +
                " a shared group inbox.";
            // 
            // OperatorGroupsPanel
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(550, 450);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnDeleteGrp);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.lblNotification);
            this.Controls.Add(this.AddRemoveOperGroups);
            this.Controls.Add(this.btnNewGrp);
            this.Controls.Add(this.cmbOperGroups);
            this.Controls.Add(this.label28);
            this.Controls.Add(this.lblHeader);
            this.Font = new System.Drawing.Font("Tahoma", 8.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "OperatorGroupsPanel";
            this.Size = new System.Drawing.Size(722, 454);
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            this.ResumeLayout(false);
        }

        #endregion

        #region private void InitControls();

        /// <summary>
        /// Resets the editors for the case where no group is left: empties both lists, drops the
        /// group name from the member label and blanks the e-mail.
        /// </summary>
        private void InitControls()
        {
            this.AddRemoveOperGroups.SelectedList.Items.Clear();
            this.AddRemoveOperGroups.AvailableList.Items.Clear();
            this.AddRemoveOperGroups.SelectedListLabel = _sOperLabel;
            this.txtEmail.Text = "";
        }

        /// <summary>
        /// Checks a proposed group name case-insensitively, first against the names in the combo
        /// and then against operator names, so "sales" clashes with an existing "Sales". sMessage
        /// is empty when it returns false. The operator cache must already be set by
        /// InitOperatorGroupCache.
        /// </summary>
        public bool GroupNameAlreadyExist(string sText, out string sMessage)
        {
            sMessage = "";

            // compare with items in dropdown
            for (int i = 0; i < this.cmbOperGroups.Items.Count; i++)
            {
                if (string.Compare(this.cmbOperGroups.Items[i].ToString(), sText, true) == 0)
                {
                    sMessage = "This name is already in use as a group name. \nPlease type a unique name.";
                    return true;
                }
            }

            // compare with items in operator cache
            foreach (IOperator objOper in this._lstOperatorsCache)
            {
                if (string.Compare(objOper.Name, sText, true) == 0)
                {
                    sMessage = "This name is already in use as an operator name. \nPlease type a unique name.";
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when nothing more is needed: there is no cache, or the combo was just
        /// filled. Selecting index 0 raises the combo's change handlers, which load that group.
        /// Returns false when the combo already had items, after recording its text as the last
        /// group, so the caller reloads that group itself.
        /// </summary>
        private bool InitGroupDropDown()
        {
            if (this._lstGrpOperatorsCache == null) return true;
            if (this.cmbOperGroups.Items.Count > 0)
            {
                this._sLastDisplayedGroup = this.cmbOperGroups.Text;
                return false;
            }

            foreach (OperatorGroup objGrpOper in this._lstGrpOperatorsCache)
            {
                this.cmbOperGroups.Items.Add(objGrpOper.Name);
            }

            if (this.cmbOperGroups.Items.Count > 0)
                this.cmbOperGroups.SelectedIndex = 0;

            UpdateUI();
            return true;
        }

        /// <summary>
        /// Hands the group's members and the full operator ID list to the add/remove control and
        /// shows the group's e-mail; a name with no matching group gives null and nothing changes.
        /// </summary>
        private void LoadGroupOperators(OperatorGroup objGrpOper, IList lstOper)
        {
            if (objGrpOper == null) return;
            this.AddRemoveOperGroups.SetListItems(objGrpOper.Members, lstOper);
            this.txtEmail.Text = objGrpOper.EmailAddress;
        }

        /// <summary>
        /// Adds the group to both the combo and the cache. Setting Text on the drop-down list
        /// selects the new item, and the change handlers then load it and set the label. Focus
        /// moves to the available list so members can be picked straight away.
        /// </summary>
        private void AddNewGroup(string NewGroupName)
        {
            if (this._lstGrpOperatorsCache == null) return;
            this.cmbOperGroups.Items.Add(NewGroupName);
            OperatorGroup objGrpOper = new OperatorGroup(NewGroupName);
            this._lstGrpOperatorsCache.Add(objGrpOper);
            this.cmbOperGroups.Text = NewGroupName;
            UpdateUI();
            this.AddRemoveOperGroups.AvailableList.Focus();
        }

        /// <summary>
        /// Reads the control's selected list into a fresh list and copies it into the group.
        /// </summary>
        private void UpdateGroupOperators(OperatorGroup objGrpOper)
        {
            if (objGrpOper == null) return;
            ArrayList lstOper = new ArrayList();
            this.AddRemoveOperGroups.GetSelectedList(lstOper);
            objGrpOper.CopyMembers(lstOper);
        }

        private void UpdateEmail(OperatorGroup objGrpOper)
        {
            if (objGrpOper == null) return;
            objGrpOper.EmailAddress = this.txtEmail.Text;
        }

        /// <summary>
        /// Delete is enabled, in both button and menu, only while a group name is showing; the
        /// combo is disabled when it holds no groups.
        /// </summary>
        private void UpdateUI()
        {
            this.btnDeleteGrp.Enabled = this.mnuDeleteGrp.Enabled = this.cmbOperGroups.Text.Length > 0;
            this.cmbOperGroups.Enabled = (this.cmbOperGroups.Items.Count > 0);
        }

        /// <summary>
        /// Gives each control its own page in the context help file. AddRemoveControl takes its
        /// pages through its own properties rather than the provider.
        /// </summary>
        private void InitializeContextHelp()
        {
            _helpProvider = new Sage.UI.Help.HelpProvider();
            _helpProvider.FormHelpFile = "tsPath://Accounting.Help/DMContext.chm";
            _helpProvider.Parent = this.ParentForm;

            this._helpProvider.SetHelpFile(this, null);
            this._helpProvider.SetHelpPage(this, "");

            this._helpProvider.SetHelpFile(this.txtEmail, null);
            this._helpProvider.SetHelpPage(this.txtEmail, "SettingsGroups_NotificationE-mailTextBox.htm");

            this._helpProvider.SetHelpFile(this.lblNotification, null);
            this._helpProvider.SetHelpPage(this.lblNotification, "SettingsGroups_NotificationE-mailTextBox.htm");

            this._helpProvider.SetHelpFile(this.cmbOperGroups, null);
            this._helpProvider.SetHelpPage(this.cmbOperGroups, "SettingsGroups_GroupDropDownBox.htm");

            this._helpProvider.SetHelpFile(this.btnNewGrp, null);
            this._helpProvider.SetHelpPage(this.btnNewGrp, "SettingsGroups_NewGroupButton.htm");

            this._helpProvider.SetHelpFile(this.btnDeleteGrp, null);
            this._helpProvider.SetHelpPage(this.btnDeleteGrp, "SettingsGroups_DeleteGroupButton.htm");

            this.AddRemoveOperGroups.AvailableListContextHelp = "SettingsGroups_DocumentManagementOperatorsBox.htm";
            this.AddRemoveOperGroups.SelectedListContextHelp = "SettingsGroups_SelectedGroupOperatorsListBox.htm";
        }

        /// <summary>
        /// Binds to the manager's settings lists and prunes group members before anything is shown.
        /// </summary>
        public void InitOperatorGroupCache(DocumentManager dm)
        {
            this._lstGrpOperatorsCache = dm.Settings.OperatorGroupList;
            this._lstOperatorsCache = dm.Settings.OperatorList;
            RemoveInvalidOperators();
        }

        /// <summary>
        /// For each group, builds a new collection of members that are non-empty and for which
        /// Validate returns true against the client's domain. It then clears the group and refills
        /// it with that collection, so every other member is dropped.
        /// </summary>
        private void RemoveInvalidOperators()
        {
            UserValidation uv = new UserValidation();
            string sDomain = ClientLocator.DomainName;

            StringCollection sInvalidUsers;
            foreach (OperatorGroup objGroup in this._lstGrpOperatorsCache)
            {
                sInvalidUsers = new StringCollection();
                for (int i = 0; i < objGroup.MemberCount; i++)
                {
                    string sOperator = objGroup.GetMember(i);

                    if (sOperator != "" && uv.Validate(sDomain, sOperator))
                    {
                        sInvalidUsers.Add(sOperator);
                    }
                }

                objGroup.ClearMembers();
                objGroup.CopyMembers(sInvalidUsers);
            }
        }

        /// <summary>
        /// Removes from each group any member that is no longer in the operator list. The loop runs
        /// backwards so removing by index does not shift unvisited members. With members a, b, c
        /// and b gone: i=2 keeps c, i=1 removes b, i=0 keeps a.
        /// </summary>
        public void RefreshGroupOperators()
        {
            if ((this._lstGrpOperatorsCache == null) || (this._lstOperatorsCache == null)) return;

            foreach (OperatorGroup objGroup in this._lstGrpOperatorsCache)
            {
                for (int i = objGroup.MemberCount - 1; i >= 0; i--)
                {
                    if (!this._lstOperatorsCache.Contains(objGroup.GetMember(i)))
                        objGroup.RemoveMember(i);
                }
            }
        }

        #endregion

        #region Events

        #region OnClick_btnNewGrp()
        /// <summary>
        /// Shared by the New Group button and menu item. The dialog is given this panel, and on OK
        /// the trimmed name becomes a new group.
        /// </summary>
        private void OnClick_btnNewGrp(object sender, System.EventArgs e)
        {
            using (NewOperatorGroupDlg frm = new NewOperatorGroupDlg(this))
            {
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    this.AddNewGroup(frm.GetNewOperatorGroupName().Trim());
                }
            }
        }
        #endregion

        #region OnClick_btnDeleteGrp()
        /// <summary>
        /// Shared by the Delete Group button and menu item. After confirmation the group is removed
        /// from the cache by its name and from the combo.
        /// </summary>
        private void OnClick_btnDeleteGroup(object sender, System.EventArgs e)
        {
            string sMsg = String.Format(DELETE_GROUP_WARNING, this.cmbOperGroups.Text);
            if (MessageBox.Show(this.cmbOperGroups, sMsg, "Document Management", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                this._lstGrpOperatorsCache.InnerList.Remove(this._lstGrpOperatorsCache[this.cmbOperGroups.Text]);
                this.cmbOperGroups.Items.Remove(this.cmbOperGroups.SelectedItem);
                if (this.cmbOperGroups.Items.Count > 0)
                {
                    // Selecting index 0 raises the combo's change handlers, which load that group
                    // and call UpdateUI, so the method returns here.
                    this.cmbOperGroups.SelectedIndex = 0;
                    return;
                }
                else
                    this.InitControls();
                UpdateUI();
            }
        }

        #endregion

        #region OnChangeCommitted_cmbOperGroups()
        /// <summary>
        /// Wired to TextChanged, SelectedValueChanged and SelectionChangeCommitted, so it may run
        /// several times for one change. It loads the group named by the combo text, relabels the
        /// member list, records the name as last displayed and refreshes button state.
        /// </summary>
        private void OnChangeCommitted_cmbOperGroups(object sender, System.EventArgs e)
        {
            if (this._lstGrpOperatorsCache == null || this._lstOperatorsCache == null) return;
            LoadGroupOperators(this._lstGrpOperatorsCache[((ComboBox)sender).Text], this._lstOperatorsCache.OperatorIDList());
            this.AddRemoveOperGroups.SelectedListLabel = this.cmbOperGroups.Text + _sOperLabel;
            this._sLastDisplayedGroup = this.cmbOperGroups.Text;
            UpdateUI();
        }
        #endregion

        #region OnLeave_txtEmail()
        /// <summary>
        /// Saves the e-mail to the last displayed group only when it passes validation; on failure
        /// ValidateEmail returns focus to the box.
        /// </summary>
        private void OnLeave_txtEmail(object sender, System.EventArgs e)
        {
            if ((this._lstGrpOperatorsCache != null) && (ValidateEmail()))
            {
                UpdateEmail(this._lstGrpOperatorsCache[LastGroupName]);
            }
        }
        #endregion

        #region OnUpdate_OperGrps()
        /// <summary>
        /// Raised by the add/remove control after members change; validates the e-mail and saves
        /// both e-mail and members.
        /// </summary>
        private void OnUpdate_OperGrps()
        {
            ValidateAndUpdate(true);
        }
        #endregion

        #region OnVisibleChanged()
        /// <summary>
        /// When shown, fills the combo, or reloads the last group when the combo was already
        /// filled, and scrolls to the header. When hidden, saves a valid e-mail for the last group.
        /// </summary>
        private void OnVisibleChanged(object sender, System.EventArgs e)
        {
            if (this.Visible == true)
            {
                if ((this._lstGrpOperatorsCache == null) || (this._lstOperatorsCache == null)) return;

                if (!InitGroupDropDown())
                    this.LoadGroupOperators(this._lstGrpOperatorsCache[LastGroupName], this._lstOperatorsCache.OperatorIDList());

                this.ScrollControlIntoView(this.lblHeader);
            }
            else
            {
                if ((this._lstGrpOperatorsCache != null) && (ValidateEmail()))
                {
                    UpdateEmail(this._lstGrpOperatorsCache[LastGroupName]);
                }
            }
        }
        #endregion

        #endregion

        #region public bool ValidateEmail()
		/// <summary>
		/// Delegates the check to Validations.ValidateEmailString with the text box; on failure
		/// focus returns to the box and false is returned.
		/// </summary>
		public bool ValidateEmail()
		{
            if (!Utils.Validations.ValidateEmailString(this.txtEmail, this.txtEmail.Text))
			{
				this.txtEmail.Focus();
                return false;
			}
            return true;
		}

		#endregion
			
		#region public bool ValidateAndUpdate(bool bShowMessage)

		/// <summary>
		/// With bShowMessage false the e-mail is not validated at all, and both e-mail and members
		/// are written. With true, a failing e-mail returns false and nothing is written. It
		/// returns true when there is no group cache.
		/// </summary>
		public bool ValidateAndUpdate(bool bShowMessage)
		{
            if (this._lstGrpOperatorsCache == null) return true;
            bool bValid = (bShowMessage == false) || ValidateEmail();
            if (!bValid) return bValid;

            UpdateEmail(this._lstGrpOperatorsCache[LastGroupName]);
            UpdateGroupOperators(this._lstGrpOperatorsCache[LastGroupName]);
            return true;
		}

		#endregion
    }
}
