/*
 * Runs a multi-page settings wizard in one borderless form. Ten page controls sit stacked in
 * pnlPages, and only the page for _CurrentPanel is visible and docked to fill. Back, Next and the
 * navigation links all follow the same path: SetCurrentPanel(false) validates and hides the old
 * page, the index changes, SetCurrentPanel(true) shows the new page, and ChangeLinkBehavior
 * updates the links. UpdateAssociatedObject writes page edits into _dm.Settings, and OnFinish
 * commits, saves through WaitProgress and closes. Every paint of the frame or of a page recomputes
 * button and link states from _bSetupMode, _CurrentPanel and the pages' CanLeave checks.
 */
namespace Sage.DocumentManagement.UI
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Sage.UI.AppShell;
	using Sage.UI.Help;
	using Sage.DocumentManagement.Business;
	using Sage.DocumentManagement.Common;
	using static Sage.Configuration.Paths;

	public class ConfigFrame : System.Windows.Forms.Form, Sage.UI.AppShell.INeedAppShell
	{
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Panel pnlButtons;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private HeaderPanel pnlHeader;
		private System.Windows.Forms.Button btnFinish;
		private DocumentGroups ucDocGroups;
		private DocumentTypes ucDocType;
		private EmailNotification ucEmail;
		private FinishPanel ucFinish;
		private OperatorDetails ucOperDetails;
		private OperatorGroupsPanel ucOperGroups;
		private OperatorsPanel ucOperators;
		private PrivilegedOperatorPanel ucPrivOper;
		private WelcomePanel ucWelcome;
		private CodingFieldsControl ucCodeFld;
		private NavigationPanel ucNavigationPanel;
		private System.Windows.Forms.Panel pnlPages;
		/// <summary>
		/// Finish button captions; OnClicked_Finish compares the caption against FINISH to decide
		/// the stored setup mode, so the two strings must stay different.
		/// </summary>
		private const string FINISH_LATER = "F&inish Later";
		private const string FINISH = "F&inish";

		private DocumentManager _dm = null;
		/// <summary>
		/// Index of the visible page; Back and Next move it by exactly one, so it relies on
		/// ConfigPanels values running contiguously from 0 to 7.
		/// </summary>
		private ConfigPanels _CurrentPanel;
		private Sage.UI.Help.HelpProvider _helpProvider; 
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Read once from stored settings. When true, the wizard shows the welcome and
		/// document-group pages with Back/Next; when false, it shows the document-type and
		/// classification-field pages and hides Back/Next.
		/// </summary>
		private bool _bSetupMode = true;
		private Sage.UI.AppShell.IAppShell _appShell = null;
		/// <summary>
		/// Help topic of the visible page, set by SetCurrentPanel and opened by the Help button.
		/// </summary>
		private string _windowTopic = "";

		//variable to detect if form was close from the form or paret child or DM Window
		private bool _closedFromForm = false;

		public ConfigFrame(DocumentManager dm)
		{
			InitializeComponent();
			_dm = dm;
			_bSetupMode = this._dm.Settings.ConfigurationSettings.SetupMode;
			// Resumes on the page stored by an earlier OnFinish.
			_CurrentPanel = (ConfigPanels) this._dm.Settings.ConfigurationSettings.CurrentPanel;
			//decipher which was closed and what panel should be use
			btnBack.Visible = btnNext.Visible = _bSetupMode ;

			// A stored Finish page is reopened only in setup mode; otherwise the wizard restarts
			// on the first page, document types.
			if (_CurrentPanel == ConfigPanels.Finish && _bSetupMode == false)
				_CurrentPanel = ConfigPanels.WelcomeorDocType;
			InitializeContextHelp();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConfigFrame));
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.btnFinish = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnBack = new System.Windows.Forms.Button();
			this.pnlPages = new System.Windows.Forms.Panel();
			this.ucWelcome = new Sage.DocumentManagement.UI.WelcomePanel();
			this.ucPrivOper = new Sage.DocumentManagement.UI.PrivilegedOperatorPanel();
			this.ucOperators = new Sage.DocumentManagement.UI.OperatorsPanel();
			this.ucOperGroups = new Sage.DocumentManagement.UI.OperatorGroupsPanel();
			this.ucOperDetails = new Sage.DocumentManagement.UI.OperatorDetails();
			this.ucFinish = new Sage.DocumentManagement.UI.FinishPanel();
			this.ucEmail = new Sage.DocumentManagement.UI.EmailNotification();
			this.ucCodeFld = new Sage.DocumentManagement.UI.CodingFieldsControl();
			this.ucDocType = new Sage.DocumentManagement.UI.DocumentTypes();
			this.ucDocGroups = new Sage.DocumentManagement.UI.DocumentGroups();
			this.ucNavigationPanel = new Sage.DocumentManagement.UI.NavigationPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.pnlHeader = new Sage.DocumentManagement.UI.HeaderPanel();
			this.pnlButtons.SuspendLayout();
			this.pnlPages.SuspendLayout();
			this.pnlHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlButtons
			// 

			this.pnlButtons.BackColor = Color.FromArgb(212, 220, 238);
			this.pnlButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.btnFinish,
																					 this.btnCancel,
																					 this.btnHelp,
																					 this.btnNext,
																					 this.btnBack});
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(0, 472);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(728, 64);
			this.pnlButtons.TabIndex = 1;
			// 
			// btnFinish
			// 
			this.btnFinish.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.btnFinish.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFinish.Location = new System.Drawing.Point(466, 17);
			this.btnFinish.Name = "btnFinish";
			this.btnFinish.TabIndex = 2;
			this.btnFinish.Text = FINISH_LATER;
			this.btnFinish.Click += new System.EventHandler(this.OnClicked_Finish);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(546, 17);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.OnClicked_Cancel);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnHelp.Location = new System.Drawing.Point(642, 17);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.TabIndex = 4;
			this.btnHelp.Text = "Hel&p";
			this.btnHelp.Click += new System.EventHandler(this.OnClicked_Help);
			// 
			// btnNext
			// 
			this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNext.Location = new System.Drawing.Point(370, 17);
			this.btnNext.Name = "btnNext";
			this.btnNext.TabIndex = 1;
			this.btnNext.Text = "Ne&xt >";
			this.btnNext.Click += new System.EventHandler(this.OnClicked_Next);
			// 
			// btnBack
			// 
			this.btnBack.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.btnBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBack.Location = new System.Drawing.Point(296, 17);
			this.btnBack.Name = "btnBack";
			this.btnBack.TabIndex = 0;
			this.btnBack.Text = "< &Back";
			this.btnBack.Click += new System.EventHandler(this.OnClicked_Back);
			// 
			// pnlPages
			// 
			this.pnlPages.BackColor = Color.FromArgb(212, 220, 238);
			this.pnlPages.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.ucWelcome,
																				   this.ucPrivOper,
																				   this.ucOperators,
																				   this.ucOperGroups,
																				   this.ucOperDetails,
																				   this.ucFinish,
																				   this.ucEmail,
																				   this.ucCodeFld,
																				   this.ucDocType,
																				   this.ucDocGroups});
			this.pnlPages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlPages.Location = new System.Drawing.Point(200,  71);
			this.pnlPages.Name = "pnlPages";
			this.pnlPages.Size = new System.Drawing.Size(528,  394 );
			this.pnlPages.TabIndex = 4;
			// 
			// ucWelcome
			// 
			this.ucWelcome.AccessibleName = "Welcome";
			this.ucWelcome.BackColor = Color.FromArgb(212, 220, 238);
			this.ucWelcome.Location = new System.Drawing.Point(16, 304);
			this.ucWelcome.Name = "ucWelcome";
			this.ucWelcome.Size = new System.Drawing.Size(168, 40);
			this.ucWelcome.TabIndex = 8;
			this.ucWelcome.TabStop = false;
			this.ucWelcome.Visible = false;
			this.ucWelcome.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucWelcome);
			// 
			// ucPrivOper
			// 
			this.ucPrivOper.AccessibleName = "Privileged operators";
			this.ucPrivOper.BackColor = Color.FromArgb(212, 220, 238);
			this.ucPrivOper.Location = new System.Drawing.Point(296, 248);
			this.ucPrivOper.Name = "ucPrivOper";
			this.ucPrivOper.SelectedPrivilegedOperators = ((System.Collections.ArrayList)(resources.GetObject("ucPrivOper.SelectedPrivilegedOperators")));
			this.ucPrivOper.Size = new System.Drawing.Size(256, 56);
			this.ucPrivOper.TabIndex = 7;
			this.ucPrivOper.Visible = false;
			this.ucPrivOper.UpdateObjectEvent += new Sage.DocumentManagement.UI.PrivilegedOperatorPanel.PrivOperatorPanelEventHandler(this.OnUpdate_ucPrivOper);
			this.ucPrivOper.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucPrivOper);
			// 
			// ucOperators
			// 
			this.ucOperators.AccessibleName = "Operators";
			this.ucOperators.BackColor = Color.FromArgb(212, 220, 238);
			this.ucOperators.Location = new System.Drawing.Point(16, 232);
			this.ucOperators.Name = "ucOperators";
			this.ucOperators.SelectedOperators = ((System.Collections.ArrayList)(resources.GetObject("ucOperators.SelectedOperators")));
			this.ucOperators.Size = new System.Drawing.Size(200, 48);
			this.ucOperators.TabIndex = 6;
			this.ucOperators.Visible = false;
			this.ucOperators.UpdateObjectEvent += new Sage.DocumentManagement.UI.OperatorPanelEventHandler(this.OnUpdate_ucOperators);
			this.ucOperators.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucOperators);
			// 
			// ucOperGroups
			// 
			this.ucOperGroups.AccessibleName = "Operator groups";
			this.ucOperGroups.AutoScroll = true;
			this.ucOperGroups.AutoScrollMinSize = new System.Drawing.Size(550, 450);
			this.ucOperGroups.BackColor = Color.FromArgb(212, 220, 238);
			this.ucOperGroups.Location = new System.Drawing.Point(312, 160);
			this.ucOperGroups.Name = "ucOperGroups";
			this.ucOperGroups.Size = new System.Drawing.Size(168, 64);
			this.ucOperGroups.TabIndex = 5;
			this.ucOperGroups.Visible = false;
			this.ucOperGroups.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
			// 
			// ucOperDetails
			// 
			this.ucOperDetails.AccessibleName = "Operator details";
			this.ucOperDetails.BackColor = Color.FromArgb(212, 220, 238);
			this.ucOperDetails.Location = new System.Drawing.Point(16, 160);
			this.ucOperDetails.Name = "ucOperDetails";
			this.ucOperDetails.Size = new System.Drawing.Size(272, 72);
			this.ucOperDetails.TabIndex = 4;
			this.ucOperDetails.Visible = false;
			this.ucOperDetails.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucOperDetails);
			// 
			// ucFinish
			// 
			this.ucFinish.AccessibleName = "Finish";
			this.ucFinish.BackColor = Color.FromArgb(212, 220, 238);
			this.ucFinish.Location = new System.Drawing.Point(240, 96);
			this.ucFinish.Name = "ucFinish";
			this.ucFinish.Size = new System.Drawing.Size(224, 40);
			this.ucFinish.TabIndex = 3;
			this.ucFinish.TabStop = false;
			this.ucFinish.Visible = false;
			this.ucFinish.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ucFinish);
			// 
			// ucEmail
			// 
			this.ucEmail.AccessibleName = "Email notification";
			this.ucEmail.BackColor = Color.FromArgb(212, 220, 238);
			this.ucEmail.Location = new System.Drawing.Point(240, 16);
			this.ucEmail.Name = "ucEmail";
			this.ucEmail.Size = new System.Drawing.Size(192, 72);
			this.ucEmail.TabIndex = 2;
			this.ucEmail.Visible = false;
			this.ucEmail.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
			// 
			// ucCodeFld
			// 
			this.ucCodeFld.AccessibleName = "Coding fields";
			this.ucCodeFld.AutoScroll = true;
			this.ucCodeFld.AutoScrollMinSize = new System.Drawing.Size(540, 400);
			this.ucCodeFld.BackColor = Color.FromArgb(212, 220, 238);
			this.ucCodeFld.Location = new System.Drawing.Point(304, 320);
			this.ucCodeFld.Name = "ucCodeFld";
			this.ucCodeFld.Size = new System.Drawing.Size(200, 40);
			this.ucCodeFld.TabIndex = 9;
			this.ucCodeFld.Visible = false;
			this.ucCodeFld.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
			// 
			// ucDocType
			// 
			this.ucDocType.AccessibleDescription = "";
			this.ucDocType.AccessibleName = "Document types";
			this.ucDocType.AutoScroll = true;
			this.ucDocType.AutoScrollMinSize = new System.Drawing.Size(700, 500);
			this.ucDocType.BackColor = Color.FromArgb(212, 220, 238);
			this.ucDocType.Location = new System.Drawing.Point(24, 72);
			this.ucDocType.Name = "ucDocType";
			this.ucDocType.Size = new System.Drawing.Size(176, 72);
			this.ucDocType.TabIndex = 1;
			this.ucDocType.Visible = false;
			this.ucDocType.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
			// 
			// ucDocGroups
			// 
			this.ucDocGroups.AccessibleName = "Document groups";
			this.ucDocGroups.BackColor = Color.FromArgb(212, 220, 238);
			this.ucDocGroups.Location = new System.Drawing.Point(24, 16);
			this.ucDocGroups.Name = "ucDocGroups";
			this.ucDocGroups.Size = new System.Drawing.Size(176, 72);
			this.ucDocGroups.TabIndex = 0;
			this.ucDocGroups.Visible = false;
			this.ucDocGroups.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
			// 
			// ucNavigationPanel
			// 
			this.ucNavigationPanel.BackColor = Color.FromArgb(164, 155, 146);
			this.ucNavigationPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.ucNavigationPanel.Location = new System.Drawing.Point(0, 71);
			this.ucNavigationPanel.Name = "ucNavigationPanel";
			this.ucNavigationPanel.Size = new System.Drawing.Size(192, 394);
			this.ucNavigationPanel.TabIndex = 3;
			this.ucNavigationPanel.TabStop = false;
			this.ucNavigationPanel.LinkClickEvent += new Sage.DocumentManagement.UI.NavigationEventHandler(this.OnClicked_NavLink);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Window;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 64);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(728, 7);
			this.panel1.TabIndex = 10;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.SystemColors.Window;
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 465);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(728, 7);
			this.panel2.TabIndex = 11;
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.SystemColors.Window;
			this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel3.Location = new System.Drawing.Point(192, 71);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(8,  394 );
			this.panel3.TabIndex = 12;
			// 
			// pnlHeader
			// 
			this.pnlHeader.BackColor = Color.FromArgb(156, 173, 214);
			this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(728, 64);
			this.pnlHeader.TabIndex = 0;
			// 
			// ConfigFrame
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(700, 450);
			this.BackColor = Color.FromArgb(212, 220, 238);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(728, 536);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pnlPages,
																		  this.panel3,
																		  this.ucNavigationPanel,
																		  this.panel2,
																		  this.pnlButtons,
																		  this.panel1,
																		  this.pnlHeader});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigFrame";
			this.Text = "Document Management Setup";
			this.Load += new System.EventHandler(this.ConfigFrame_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_ConfigFrame);
			this.Closed += new System.EventHandler(this.ConfigFrame_Closed);
			this.pnlButtons.ResumeLayout(false);
			this.pnlPages.ResumeLayout(false);
			this.pnlHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event handlers

		private void ConfigFrame_Load(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				// Shows the starting page first; InitUserControls then fills every page's cache
				// from _dm.
				SetCurrentPanel(true);
				InitUserControls();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
			this.Focus();
			this.Select();
		}

		private void ConfigFrame_Closed(object sender, System.EventArgs e)
		{
			// See if the user completely cancelled out or hit the finish button
			_dm.Settings.ConfigurationSettings.SettingsCanceled = (this.DialogResult == DialogResult.Cancel ? true : false);
		}

		/// <summary>
		/// Decides whether the form may close. A close started by Cancel or Finish skips the check;
		/// otherwise the visible page is committed silently so IsDirty sees its edits, and the user
		/// must confirm losing them. Returns false only when the user answers No.
		/// </summary>
		public bool CanClose()
		{
			if (_closedFromForm)
            {
                return true;
            }
			bool bReturn = true;
			this.Cursor = Cursors.WaitCursor;
			UpdateAssociatedObject(false);
			bool bIsDirty = _dm.Settings.IsDirty();
			this.Cursor = Cursors.Default;
			if (bIsDirty)
			{
				string sMsg = "Are you sure that you want to cancel?\nIf you click [Yes], you will lose your changes.";
				string sCap = "Document Management";
				if( MessageBox.Show(this, sMsg, sCap, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
				{
					bReturn = false;
					this.Focus();
				}

			}
			return bReturn;

		}

		private void OnClicked_Back(object sender, System.EventArgs e)
		{
			this.Invalidate();
			int _LastPanel = (int) _CurrentPanel;
			// SetCurrentPanel(false) both validates and hides the page; when it returns false the
			// user stays on the current page.
			if (SetCurrentPanel(false))
			{
				// The paint handler disables Back on page 0, so the index does not drop below
				// zero.
				_CurrentPanel = _CurrentPanel - 1;
				SetCurrentPanel(true);
				this.ucNavigationPanel.ChangeLinkBehavior((int)_CurrentPanel, _LastPanel);
			}
		}

		private void OnClicked_Next(object sender, System.EventArgs e)
		{
			int _LastPanel = (int) _CurrentPanel;
			if (SetCurrentPanel(false))
			{
				// Example: from Operators (2), Next hides ucOperators, moves to PrivOper (3),
				// shows ucPrivOper with its help topic and calls ChangeLinkBehavior(3, 2). Next is
				// disabled on Finish, so the index stays at most 7.
				_CurrentPanel = _CurrentPanel + 1;
				SetCurrentPanel(true);
				this.ucNavigationPanel.ChangeLinkBehavior((int)_CurrentPanel, _LastPanel);
			}
		}

		private void OnClicked_Finish(object sender, System.EventArgs e)
		{
			// The FINISH caption passes false, which clears setup mode; FINISH_LATER passes true,
			// which keeps setup mode so the wizard reopens at the saved page.
			OnFinish((btnFinish.Text == FINISH)? false : true);
		}

		private void OnClicked_Cancel(object sender, System.EventArgs e)
		{
			if (this.CanClose())
			{
				// Set before Close so a later CanClose call returns true without prompting a
				// second time.
				_closedFromForm = true;
				this.Close();
			}
		}

		// Event handler for Help button
		private void OnClicked_Help(object sender, System.EventArgs e)
		{
			// Opens DM.chm in the accounting help folder at the topic chosen for the visible page.
			string docMgtAdminHelp =  String.Format ("{0}\\DM.chm",  AccountingPaths.HelpFolder);
			Help.ShowHelp(this, docMgtAdminHelp, HelpNavigator.Topic, _windowTopic);
		}

		private void OnClicked_NavLink(object sender, EventArgs e)
		{
			// Each navigation link's AccessibleName holds a ConfigPanels value as text; clicking
			// the link of the current page does nothing.
			if ((int) _CurrentPanel ==  int.Parse(((LinkLabel) sender).AccessibleName.ToString())) 
            {
				return;
            }
			int _LastPanel = (int) _CurrentPanel;

			if (SetCurrentPanel(false))
			{
				_CurrentPanel = (ConfigPanels) int.Parse(((LinkLabel)sender).AccessibleName.ToString());
				SetCurrentPanel(true);
				this.ucNavigationPanel.ChangeLinkBehavior((int)_CurrentPanel, _LastPanel);
			}
		}

		/// <summary>
		/// Recomputes button states on every paint. Back is off on the first page and Next is off
		/// on Finish. Finish requires all three operator pages to be leavable whenever it would
		/// save a completed setup: always outside setup mode, and on the Finish page in setup mode.
		/// Finish Later is always enabled.
		/// </summary>
		private void OnPaint_ConfigFrame(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			this.btnBack.Visible = _bSetupMode;
			this.btnBack.Enabled = (_CurrentPanel == ConfigPanels.WelcomeorDocType) ? false : true;
			this.btnNext.Visible = _bSetupMode;
			this.btnNext.Enabled = (_CurrentPanel == ConfigPanels.Finish) ? false : true;
			if (!_bSetupMode)
			{
				// Not in setup mode, this means that the user chose to "Update Document Management",
				// so there is no concept of finishing later.
				this.btnFinish.Text = FINISH;
				this.btnFinish.Enabled = (ucOperators.CanLeave() && ucPrivOper.CanLeave() && ucOperDetails.CanLeave());
			}
			else
			{
				bool bOnFinishTab = (_CurrentPanel == ConfigPanels.Finish) ? true : false;
				this.btnFinish.Text = (bOnFinishTab ? FINISH : FINISH_LATER);
				if (bOnFinishTab)
				{
					this.btnFinish.Enabled = (ucOperators.CanLeave() && ucPrivOper.CanLeave() && ucOperDetails.CanLeave());
				}
				else
				{
					this.btnFinish.Enabled = true;
				}

			}
			UpdateUINavigationLinks();

		}

		private void OnPaint_ucWelcome(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			OnPaint_ConfigFrame(sender, e);
			
		}

		private void OnPaint_ucFinish(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			OnPaint_ConfigFrame(sender, e);
			
		}

		private void OnPaint_ucOperators(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			OnPaint_ConfigFrame(sender, e);
			// Each page-specific paint handler adds a stricter rule: Next stays disabled while
			// that page cannot be left.
			if (!ucOperators.CanLeave())
            {
                btnNext.Enabled = false;
            }
		}

		private void OnPaint_ucPrivOper(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			OnPaint_ConfigFrame(sender, e);
			if (!ucPrivOper.CanLeave()) 
            {
                btnNext.Enabled = false;
            }
		}

		private void OnPaint_ucOperDetails(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			OnPaint_ConfigFrame(sender, e);
			if (!ucOperDetails.CanLeave()) 
            {
                btnNext.Enabled = false;
            }

		}

		private void OnUpdate_ucOperators()
		{
			// Both operator pages raise UpdateObjectEvent; the handler commits whichever page is
			// current, with messages.
			UpdateAssociatedObject(true);
		}

		private void OnUpdate_ucPrivOper()
		{
			UpdateAssociatedObject(true);
		}
		#endregion

		#region Member functions

		// Shows (or hides) the control for the current panel index
		private bool SetCurrentPanel(bool bShowPanel)
		{
			// With bShowPanel false this is the leave check. Only the groups and e-mail pages
			// validate, and a failure returns false before the page is hidden. Otherwise the page
			// is hidden and undocked, or shown and docked to fill, and the method returns true.
			System.Windows.Forms.UserControl _SingleCtrl =  null;
			switch (_CurrentPanel)
			{
				// The first two indices name different pages depending on _bSetupMode.
				case ConfigPanels.WelcomeorDocType:
					if (!_bSetupMode)
					{
						_SingleCtrl = ucDocType;
						_windowTopic = "SettingsDocumentTypes_HelpButton.htm";
					}
					else
					{
						_SingleCtrl = ucWelcome;
						_windowTopic = "SettingsIntroduction_HelpButton.htm";
						btnNext.Focus(); //used to disable default button focus (issue with reskin button)
					}
					break;
				case ConfigPanels.DocGroupsorCodingFld:
					if (!_bSetupMode)
					{
						_SingleCtrl = ucCodeFld;
						_windowTopic = "SettingsClassificationFields_HelpButton.htm";
					}
					else
					{
						_SingleCtrl = ucDocGroups;
						_windowTopic = "SettingsDocumentGroups_HelpButton.htm";
						btnNext.Focus(); //used to disable default button focus (issue with reskin button)
					}
					break;
				case ConfigPanels.Operators:
					_SingleCtrl = ucOperators;
					_windowTopic = "SettingsOperators_HelpButton.htm";
					break;
				case ConfigPanels.PrivOper:
					_SingleCtrl = ucPrivOper;
					_windowTopic = "SettingsPrivilegedOperators_HelpButton.htm";
					break;
				case ConfigPanels.OperDetails:
					_SingleCtrl = ucOperDetails;
					_windowTopic = "SettingsOperatorDetails_HelpButton.htm";
					break;
				case ConfigPanels.OperGroups:
					if ((!bShowPanel) && (!this.ucOperGroups.ValidateEmail()))
						return false;
					_SingleCtrl = ucOperGroups;
					_windowTopic = "SettingsGroups_HelpButton.htm";
					break;
				case ConfigPanels.Email:
					if (!bShowPanel)
					{
						if (!this.ucEmail.ValidateEmail() || !this.ucEmail.ValidatePort())
							return false;
					}
					_SingleCtrl = ucEmail;
					_windowTopic = "SettingsEmail_HelpButton.htm";
					break;
				case ConfigPanels.Finish:
					
					// The Finish button's context help follows the page: showing Finish points it
					// at the Finish topic, and leaving Finish points it back at Finish Later.
					this._helpProvider.SetHelpFile(this.btnFinish,null);
					this._helpProvider.SetHelpPage(this.btnFinish, (bShowPanel)? "Settings_FinishButton.htm": "Settings_FinishLaterButton.htm");
					_SingleCtrl = ucFinish;
					_windowTopic = "SettingsEnd_HelpButton.htm";
					btnFinish.Focus(); //used to disable default button focus (issue with reskin button)
					break;
			}

			if (_SingleCtrl != null)
			{
				_SingleCtrl.Visible = bShowPanel;
				_SingleCtrl.Dock = (bShowPanel) ? DockStyle.Fill : DockStyle.None;

				if (bShowPanel)
				{
					// Scrolls the auto-scrolling form back to the header so a newly shown page
					// starts at the top.
					ScrollControlIntoView(this.pnlHeader);
				}
			}

			return true;

		}

		private void UpdateUINavigationLinks()
		{

			// Link numbers match ConfigPanels values. Each link after Operators is enabled only
			// while every earlier operator page can be left; for example, OperGroups (5) needs
			// Operators, PrivOper and OperDetails. The Finish link (7) is updated only in setup
			// mode.
			this.ucNavigationPanel.EnableDisableLinks(3, this.ucOperators.CanLeave());
			this.ucNavigationPanel.EnableDisableLinks(4,
				this.ucOperators.CanLeave() &&
				this.ucPrivOper.CanLeave());
			this.ucNavigationPanel.EnableDisableLinks(5,
				this.ucOperators.CanLeave() &&
				this.ucPrivOper.CanLeave() &&
				this.ucOperDetails.CanLeave());

			this.ucNavigationPanel.EnableDisableLinks(6,
				this.ucOperators.CanLeave() &&
				this.ucPrivOper.CanLeave() &&
				this.ucOperDetails.CanLeave());

			if (_bSetupMode)
			{
				this.ucNavigationPanel.EnableDisableLinks(7,
					this.ucOperators.CanLeave() &&
					this.ucPrivOper.CanLeave() &&
					this.ucOperDetails.CanLeave());
			}
		}

		/// <summary>
		/// The argument is stored as the intended setup mode and is not applied to _bSetupMode. The
		/// visible page is committed with messages first; if it fails validation, the form stays
		/// open.
		/// </summary>
		private void OnFinish(bool bSetupMode)
		{
			this.btnFinish.Focus();
			if (UpdateAssociatedObject(true))
			{
				_dm.Settings.ConfigurationSettings.IntendedSetupMode = bSetupMode;
				// Stores the page so the next opening resumes here.
				_dm.Settings.ConfigurationSettings.CurrentPanel = (int) _CurrentPanel;

				try
				{
					this.Cursor = Cursors.WaitCursor;
					// DoSave runs under WaitProgress; a WaitProgressException is shown as a
					// warning, and the form still closes afterwards.
					WaitProgress.ShowDialog(new WorkerDelegate(this.DoSave), "Saving settings to the DocuVault...");
				}
				catch (WaitProgressException oProgEx)
				{
					DmMessage.ShowWarning(oProgEx.Message);
				}
				finally
				{
					this.Cursor = Cursors.Default;
				}

				_closedFromForm = true;
				this.Close();
			}
			else
            {
                this.Focus();
            }
				
		}

		private void DoSave(object sender, WorkerEventArgs args)
		{
			_dm.Settings.Save();
		}

		/// <summary>
		/// Writes the visible page's edits into its cache or _dm.Settings. Returns false only when
		/// validation fails on the operator details, groups or e-mail page. With bShowMessage false
		/// the e-mail and details checks are skipped, while the groups page receives the flag
		/// itself.
		/// </summary>
		private bool UpdateAssociatedObject(bool bShowMessage)
		{
			switch (_CurrentPanel)
			{
				case ConfigPanels.WelcomeorDocType:
					 if(!_bSetupMode)
                       ucDocType.UpdateOnExit();
                    break;
				case ConfigPanels.DocGroupsorCodingFld:
					 if(!_bSetupMode)
                        ucCodeFld.UpdateOnExit();
                    break;
				case ConfigPanels.Operators:
					// Saving the operator list also refreshes the privileged operator and group
					// pages, which both show the operators picked here.
					this.ucOperators.UpdateOperators();
					this.ucPrivOper.RefreshSelectedPrivOperators();
					this.ucOperGroups.RefreshGroupOperators();
                    break;
				case ConfigPanels.PrivOper:
					this.ucPrivOper.UpdatePrivOperators();
                    break;
				case ConfigPanels.OperDetails:
					// Invalid operator details block leaving only outside setup mode, and only
					// when messages are wanted.
					if (bShowMessage && !_bSetupMode && !this.ucOperDetails.CanLeave())
							return false;
                    break;
				case ConfigPanels.OperGroups:
					if (!this.ucOperGroups.ValidateAndUpdate(bShowMessage))
							return false;
                    break;
				case ConfigPanels.Email:
					if (bShowMessage)
					{
						if (!this.ucEmail.ValidateEmail() || !this.ucEmail.ValidatePort())
							return false;
					}
					// Commits even without validation when bShowMessage is false, which lets
					// CanClose see e-mail edits in its dirty check.
					this.ucEmail.UpdateEmailNotification();
                    break;
			}
			return true;
		}

		private void InitUserControls()
		{
			// Builds the links for the current mode before marking the starting page's link.
			this.ucNavigationPanel.GenerateLinks(_bSetupMode);
			this.ucNavigationPanel.ChangeLinkBehavior((int) _CurrentPanel, (int) _CurrentPanel);
			// Every page builds its cache from _dm here, after the first page is already visible.
			ucDocGroups.InitReferenceCache(_dm);
			ucOperators.InitReferenceCache(_dm);
			ucPrivOper.InitReferenceCache(_dm);
			ucOperGroups.InitOperatorGroupCache(_dm);
			ucEmail.InitReferenceCache(_dm);
			ucOperDetails.InitReferenceCache(_dm);
			ucDocType.InitDocTypeCache(_dm);
			ucCodeFld.InitReferenceCache(_dm);
		}
		#endregion Member functions

		/// <summary>
		/// Page order used for Back/Next arithmetic and for navigation link numbers; the values
		/// must stay contiguous.
		/// </summary>
		private enum ConfigPanels : int
		{
			WelcomeorDocType = 0,
			DocGroupsorCodingFld = 1,
			Operators = 2,
			PrivOper = 3,
			OperDetails = 4,
			OperGroups = 5,
			Email = 6,
			Finish = 7
		}

		private void InitializeContextHelp()
		{
			this._helpProvider = new Sage.UI.Help.HelpProvider();
			// Each button gets a context-help page in the form's help file.
			this._helpProvider.FormHelpFile = "tsPath://Accounting.Help/DMContext.chm";
			this._helpProvider.Parent =this;
			_helpProvider.SetHelpFile(this.btnBack, null);
			_helpProvider.SetHelpPage(this.btnBack, "Common_BackButton.htm");
			_helpProvider.SetHelpFile(this.btnNext, null);
			_helpProvider.SetHelpPage(this.btnNext, "Common_NextButton.htm");
			_helpProvider.SetHelpFile(this.btnCancel, null);
			_helpProvider.SetHelpPage(this.btnCancel, "Common_CancelButton.htm");
			_helpProvider.SetHelpFile(this.btnHelp, null);
			_helpProvider.SetHelpPage(this.btnHelp, "Common_HelpButton.htm");
			_helpProvider.SetHelpFile(this.btnFinish, null);
			// The initial Finish help page depends on the mode; SetCurrentPanel replaces it on
			// entering or leaving the Finish page.
			_helpProvider.SetHelpPage(this.btnFinish, (this._bSetupMode)? "Settings_FinishLaterButton.htm" : "Settings_FinishButton.htm");
		}

		/// <summary>
		/// Shell reference required by INeedAppShell.
		/// </summary>
		public Sage.UI.AppShell.IAppShell AppShell
		{
			get
			{
				return this._appShell;
			}
			set
			{
				this._appShell = value;
			}
		}
	}
}
