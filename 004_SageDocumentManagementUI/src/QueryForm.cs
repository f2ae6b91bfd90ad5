using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Sage.DocumentManagement.Business;
using static Sage.DocumentManagement.Business.CypressAdapter;
using Sage.DocumentManagement.UI;
using Sage.DocumentManagement.UI.Utils;
using Sage.Messaging;
using Sage.UI.AppShell;
using Sage.UI.Help;
using Sage.UI.WindowsAPI;
using static Sage.Configuration.Paths;

namespace Sage.DocumentManagement.UI
{
	public class QueryForm : GetMessageHookForm, INeedAppShell
	{
		#region Constructors

		public QueryForm(DocumentManager dm, QueryWindowStyle windowStyle) : base(windowStyle == QueryWindowStyle.StandaloneWindow)
		{
			this._windowStyle = windowStyle;
			this._queryName = "";
			this._queryType = Query.QueryType.Standalone;
			this._dmCache = dm;

			Initialize();
		}

		public QueryForm(Query query, DocumentManager dm, QueryWindowStyle windowStyle) : base(windowStyle == QueryWindowStyle.StandaloneWindow)
		{
			this._windowStyle = windowStyle;
			this._query = query;
			this._queryName = query.QueryName;
			this._queryType = query.Type;
			this._dmCache = dm;

			Initialize();
		}

		public QueryForm(string queryName, Query.QueryType queryType, DocumentManager dm, QueryWindowStyle windowStyle) : base(windowStyle == QueryWindowStyle.StandaloneWindow)
		{
			this._windowStyle = windowStyle;
			this._queryName = queryName;
			this._queryType = queryType;
			this._dmCache = dm;

			Initialize();
		}

		#endregion

		#region Properties

		public Sage.UI.AppShell.IAppShell AppShell
		{
			get { return _appShell; }
			set
			{
				_appShell = value;
				codingPane.AppShell = this._appShell;
			}
		}

		public Query Query
		{
			get {return _query;}
		}

		public string QueryName
		{
			get
			{
				if (_query != null)
					return _queryName = _query.QueryName;
				else
					return _queryName;
			}
		}

		public DocumentManager CachedDocumentManager
		{
			get {return this._dmCache;}
		}

		public bool EnableCodingPane
		{
			get {return this._enableCodingPane;}
			set {this._enableCodingPane = value;}
		}

		public Form ParentForm
		{
			get
			{
				if (_parentForm != null)
					return _parentForm;
				else
					return this;
			}
			set {this._parentForm = value;}
		}
		#endregion

		#region Public Methods

		public bool CanClose()
		{
			// Handle case where design panel controls are disabled due to a modal dialog being displayed
			// we don't want to do anything.  This is necessary because the parent window could have
			// been closed while the design panel is not in control...
			if (panelButton.Visible && Validations.IsModalChildShowing(this.buttonReturn))
				return false;

			// Verify whether current condition
			_queryDesignPanel.ForceSaveOnCurrentCondition();

			// Be default can close
			bool closeResult = true;

			// First see if the classification is unsaveable... it won't close if it's
			// bad (missing classes, which can't be validated from within the panel)
			if (_classificationMediator.SaveClassification() == CypressReturnCodes.Canceled)
			{
				Focus();
				return false;
			}

			// No classification issues, time to check if query "file" modified
			if (this._query != null && this._query.Modified && 
				_query.Type != Query.QueryType.EditorPane )
			{
				string message = String.Format("The \"{0}\" query has been modified.  Do you want to save it?", _query.QueryName);
				switch (MessageBox.Show(ParentForm, message, "Document Management", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation))
				{
					case DialogResult.Yes:
						// Validate and attempt to save, if valid
						if (this._queryDesignPanel.ValidateQuery())
							closeResult = DoSave();
						else
							closeResult = false;	// Abort close if fails (invalid or cancelled)
						break;
					case DialogResult.No:
						closeResult = true;		// Allow close without save
						break;
					case DialogResult.Cancel:
						closeResult = false;	// Abort close request
						break;
					default:
						closeResult = true;		// Allow close without save...
						break;
				}

			}
			if (!closeResult)
				Focus();

			return closeResult;
		}

		public bool CanHide()
		{
			if (_classificationMediator.SaveClassification() == CypressReturnCodes.Canceled)
			{
				Focus();
				return false;
			}
			else
				return true;
		}

		public void DoQuery()
		{
			ShowResults();
			try
			{
				ucQuery.CypressAdapter.DoQuery(_query.ToCypressExpression(true));
			} 
			catch (DmCypressAdapterException e)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(this, e.Message);
			}

			_classificationMediator.CodingPane.EnabledOverride = _enableCodingPane;
			_classificationMediator.CodingPane.UpdateUI();			
			panelTop.Focus();
		}

		public bool DoSave()
		{
			bool bSaved = false;
			// Save Query
			Query.QueryType origType = _query.Type;
			string origName = _query.QueryName;
			QuerySaveDialog saveBox = new QuerySaveDialog(_query);
			saveBox.ShowDialog(ParentForm);
			if (saveBox.DialogResult == DialogResult.OK)
			{
				bSaved = true;

				if (QuerySavedEvent != null)
				{
					QuerySavedEventArgs eventArgs = new QuerySavedEventArgs(origType, origName, _query.Type, _query.QueryName);
					QuerySavedEvent(this, eventArgs);
				}

				RefreshQueryFolders();
			}
			saveBox.Dispose();
			_query.QueryName = origName;
			_query.Type = origType;
			return bSaved;
		}

		public bool DoDelete()
		{
			bool bDeleted = false;
			string message = String.Format("Are you sure you want to delete the \"{0}\" query?", _query.QueryName);
			if (MessageBox.Show(ParentForm, message, "Document Management", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				try
				{
					QueryFileWriter queryFile = new QueryFileWriter(_query);
					queryFile.Delete();
					bDeleted = true;

					if (QueryDeletedEvent != null)
					{
						QueryDeletedEventArgs eventArgs = new QueryDeletedEventArgs(_query.Type, _query.QueryName);
						QueryDeletedEvent(this, eventArgs);

						RefreshQueryFolders();
					}
				}
				catch
				{
					message = String.Format("The \"{0}\" query cannot be deleted. The file may be in use or read-only.", _query.QueryName);
					MessageBox.Show(ParentForm, message, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			Focus();
			return bDeleted;
		}

		public void DisplayMessage(string Message, string Caption, MessageBoxButtons ButtonStyle, MessageBoxIcon Icon)
		{
			MessageBox.Show(ParentForm, Message, Caption, ButtonStyle, Icon);
		}

		#endregion

		#region Private Instance Members

		[DllImport("User32.dll", EntryPoint="GetKeyState")]
		extern static short GetKeyState(int nVirtKey);

		private enum					LocalConstants
		{
			VK_TAB = 0x09,
			VK_RETURN = 0x0D,
			VK_SHIFT = 0x10,
			WM_NEXTDLGCTL = 0x28,
			WM_KEYDOWN = 0x0100
		};
		public enum						QueryWindowStyle
		{
			DesktopContentWindow = 1,
			StandaloneWindow = 2	
		};

		public	event					QuerySavedEventHandler QuerySavedEvent;
		public	event					QueryDeletedEventHandler QueryDeletedEvent;

		private	QueryWindowStyle		_windowStyle;
		private	bool					_loaded = false;
		private	Query					_query;
		private string					_queryName;
		private Query.QueryType			_queryType;
		private DocumentManager			_dmCache;
		private	ClassificationMediator	_classificationMediator;
		private	Form					_parentForm;
		private IAppShell				_appShell;
		private	Sage.UI.Help.HelpProvider	_helpProvider;
		private	bool					_enableCodingPane = true;
		private	QueryDesignPanel		_queryDesignPanel;
		private	DMClassifyDocking		_classifyDock;
		private	QueryUserControl		ucQuery;
		private	CodingPane				codingPane;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Panel panelButton;
		private System.Windows.Forms.Button buttonReturn;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Label labelHeaderTitle;
		private System.Windows.Forms.Label labelHint2;
		private System.Windows.Forms.Label labelHint1;
		private System.Windows.Forms.Panel panelHSpacer;
		#endregion

		#region Hooks

		protected override void OnGetMessageHookEvent(object sender, Sage.UI.WindowsAPI.GetMessageHookEventArgs args)
		{
			bool alreadyProcessed = false;

			// If message has been queued and if it is a KeyDown msg, check for Tab or Enter key

			if (args.HookCode >= 0 && args.RemoveFromMsgQueue)
			{
				IntPtr lParam = args.LParam;
				MSG msg = (MSG)Marshal.PtrToStructure(lParam, typeof(MSG));

				// Check if KeyDown
				if (msg.message == (uint)LocalConstants.WM_KEYDOWN)
				{
					// Check if Tab
					if (msg.wParam.ToInt32() == (int)LocalConstants.VK_TAB)
					{
						// Move to next tab-able control, Shift means move to previous
						Control newActiveControl = null;
						if (GetKeyState((int)LocalConstants.VK_SHIFT) < 0)
							newActiveControl = PrevControlInTabOrder(ActiveControl);
						else
							newActiveControl = NextControlInTabOrder(ActiveControl);

						if (newActiveControl != null)
						{
							MoveFocusToControl(newActiveControl);
							alreadyProcessed = true;
						}

					}
					// Check if Enter
					else if (msg.wParam.ToInt32() == (int)LocalConstants.VK_RETURN)
					{
						// Determine if default Enter key should apply...
						// If focus is not already on a Button then send the click to the form's AcceptButton...
						if(AcceptButton != null)
						{
							Control activeLeafControl = ActiveLeafControl(ActiveControl);
							Button activeLeafButton = activeLeafControl as Button;
							if (activeLeafControl == null || activeLeafButton == null)
							{
								AcceptButton.PerformClick();
								alreadyProcessed = true;
							}
						}
					}
				}
			}

			if (!alreadyProcessed)	// then let base take a look...
				base.OnGetMessageHookEvent (sender, args);
		}
		#region dynamic tab stops
		protected Control NextControlInTabOrder(Control currentControl)
		{
			Control nextControl = null;

			// Search for next parent who might have a sibling (start at lowest leaf of current control)...
			for (Control testControl = ActiveLeafControl(currentControl); 
				nextControl == null && testControl != null; 
				nextControl = NextSiblingControl(testControl), testControl = testControl.Parent) 
				;

			// Expand any container controls found to search for first child in wrap...
			if (nextControl != null && nextControl.Controls.Count > 0)
				nextControl = FirstLeafControl(nextControl);

			return nextControl;
		}

		protected Control PrevControlInTabOrder(Control currentControl)
		{
			Control prevControl = null;

			// Search for next parent who might have a sibling (start at lowest leaf of current control)...
			for (Control testControl = ActiveLeafControl(currentControl); 
				 prevControl == null && testControl != null; 
				 prevControl = PrevSiblingControl(testControl), testControl = testControl.Parent
				) 
				;

			// Expand any container controls found to search for last child in wrap...
			if (prevControl != null && prevControl.Controls.Count > 0)
				prevControl = LastLeafControl(prevControl);

			return prevControl;
		}

		protected Control ActiveLeafControl(Control activeControl)
		{
			ContainerControl containerControl = activeControl as ContainerControl;
			if (containerControl != null)
				return ActiveLeafControl(containerControl.ActiveControl);
			else
				return activeControl;
		}

		protected Control FirstLeafControl(Control parentControl)
		{
			Control firstControl = null;
			foreach (Control testControl in parentControl.Controls)
			{
				if (testControl.TabStop && testControl.Visible)
				{
					if (firstControl == null || firstControl.TabIndex > testControl.TabIndex)
						firstControl = testControl;
				}
			}

			// Expand containers that are found as a leaf to find first descendant...
			if (firstControl != null && firstControl.Controls.Count > 0)
				firstControl = FirstLeafControl(firstControl);

			return firstControl;
		}

		protected Control LastLeafControl(Control parentControl)
		{
			Control lastLeafControl = null;
			foreach (Control testControl in parentControl.Controls)
			{
				if (testControl.TabStop && testControl.Visible)
				{
					if (lastLeafControl == null || lastLeafControl.TabIndex < testControl.TabIndex)
						lastLeafControl = testControl;
				}
			}

			// Expand containers that are found as a leaf to find last descendant...
			if (lastLeafControl != null && lastLeafControl.Controls.Count > 0)
				lastLeafControl = LastLeafControl(lastLeafControl);

			return lastLeafControl;
		}

		protected Control NextSiblingControl(Control c)
		{
			// See if first pass at this is GreaterToLower our current control (check visibility and tabstop)
			Control firstControl = null;
			bool isChildOfForm = (c.Parent == this);
			foreach (Control testControl in c.Parent.Controls)
			{
				if (testControl.TabStop && testControl.Visible && testControl.TabIndex > c.TabIndex)
				{
					if (firstControl == null || testControl.TabIndex < firstControl.TabIndex)
						firstControl = testControl;
				}
			}

			// No sibling found...
			if (firstControl == null)
			{
				// If this is a direct child of the form then wrap back to the
				// first control on the form...

				// Otherwise leave firstControl null so the search continues
				// with the siblings of the parent...
				if (isChildOfForm)
					firstControl = FirstLeafControl(c.Parent);	
			}

			return firstControl;
		}

		protected Control PrevSiblingControl(Control c)
		{
			// See if first pass at this is GreaterToLower our current control (check visibility and tabstop)
			Control prevControl = null;
			bool isChildOfForm = (c.Parent == this);
			foreach (Control testControl in c.Parent.Controls)
			{
				if (testControl.TabStop && testControl.Visible && testControl.TabIndex < c.TabIndex)
				{
					if (prevControl == null || testControl.TabIndex > prevControl.TabIndex)
						prevControl = testControl;
				}
			}

			// No sibling found...
			if (prevControl == null)
			{
				// If this is a direct child of the form then wrap back to the
				// last control on the form...

				// Otherwise leave prevControl null so the search continues
				// with the siblings of the parent...
				if (isChildOfForm)
					prevControl = LastLeafControl(c.Parent);	
			}

			return prevControl;
		}

		protected void MoveFocusToControl(Control c)
		{
			// Build stack of controls upward to form via Parent hierarchy (use an ArrayList to simulate a stack so nothing is ever removed)...
			ArrayList fnStack = new ArrayList();
			fnStack.Add(c);
			for (Control testControl = c.Parent; testControl != null; testControl = testControl.Parent)
				fnStack.Add(testControl);

			// Only the last node needs Focus, all others need to have the appropriate child
			// selected by assigning the appropriate ActiveControl property on any containers...
			for (int i = fnStack.Count - 1; i >= 0; i--)
			{
				Control fnControl = fnStack[i] as Control;
				ContainerControl cControl = fnControl as ContainerControl;
				if (cControl != null)
				{
					// Mark the next object in our stack as the active...
					Control activeControlTest = fnStack[i-1] as Control;
					cControl.ActiveControl = activeControlTest;

					// Ask the container to move its focus to that control...
					Win32Window fnControlAsWin32 = new Win32Window(cControl.Handle);
					fnControlAsWin32.PostMessage((int)LocalConstants.WM_NEXTDLGCTL, activeControlTest.Handle.ToInt32(), 1);
				}

				fnControl.Focus();
				fnControl.Select();
			}
		}
		#endregion dynamic tab stops

		#endregion

		#region Windows Form Designer generated code

		#region Component Designer generated code

		// Required designer variable.
		private System.ComponentModel.Container components = null;

		#endregion

		#region Windows Form Initialization

		void Initialize()
		{
			// Create design panel and add to form first since Dock can't be set to fill after other controls added...
			this._queryDesignPanel = new QueryDesignPanel();
			this._queryDesignPanel.Dock = DockStyle.Fill;
			this.Controls.Add(this._queryDesignPanel);

			// Do default initialization
			InitializeComponent();
			InitializeContextHelp();

			if (_windowStyle == QueryWindowStyle.StandaloneWindow)
			{
				// Alter windows style in code if dialog
				this.FormBorderStyle = FormBorderStyle.Sizable;
				this.HelpButton = true;
				Text = "Document Management Query";
			}

			ucQuery = new QueryUserControl();

			// Create the coding pane with the app shell, so that
			// when the coding pane is created a manager will be present...
			codingPane = new CodingPane(AppShell);
			_classifyDock = new DMClassifyDocking(this, ucQuery, codingPane);
			ucQuery.Top = this.panelHSpacer.Bottom;
			_classificationMediator = new ClassificationMediator(ucQuery.CypressAdapter, _classifyDock, _dmCache);

			ShowDesign();
			Focus();
			_queryDesignPanel.buttonFindNow.Focus();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				_queryDesignPanel.Dispose();
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QueryForm));
			this.panelTop = new System.Windows.Forms.Panel();
			this.panelButton = new System.Windows.Forms.Panel();
			this.buttonReturn = new System.Windows.Forms.Button();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.labelHeaderTitle = new System.Windows.Forms.Label();
			this.labelHint2 = new System.Windows.Forms.Label();
			this.labelHint1 = new System.Windows.Forms.Label();
			this.panelHSpacer = new System.Windows.Forms.Panel();
			this.panelTop.SuspendLayout();
			this.panelButton.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTop
			// 
			this.panelTop.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(117)), ((System.Byte)(138)), ((System.Byte)(183)));
			this.panelTop.Controls.Add(this.panelButton);
			this.panelTop.Controls.Add(this.labelHeaderTitle);
			this.panelTop.Controls.Add(this.labelHint2);
			this.panelTop.Controls.Add(this.labelHint1);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.DockPadding.All = 7;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(792, 70);
			this.panelTop.TabIndex = 1;
			// 
			// panelButton
			// 
			this.panelButton.Controls.Add(this.buttonReturn);
			this.panelButton.Controls.Add(this.buttonSave);
			this.panelButton.Controls.Add(this.buttonHelp);
			this.panelButton.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelButton.Location = new System.Drawing.Point(623, 7);
			this.panelButton.Name = "panelButton";
			this.panelButton.Size = new System.Drawing.Size(162, 56);
			this.panelButton.TabIndex = 6;
			// 
			// buttonReturn
			// 
			this.buttonReturn.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.buttonReturn.BackColor = System.Drawing.SystemColors.Control;
			this.buttonReturn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonReturn.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonReturn.Location = new System.Drawing.Point(6, 2);
			this.buttonReturn.Name = "buttonReturn";
			this.buttonReturn.Size = new System.Drawing.Size(154, 23);
			this.buttonReturn.TabIndex = 0;
			this.buttonReturn.Text = "Ret&urn to Conditions";
			this.buttonReturn.Click += new System.EventHandler(this.buttonReturn_Click);
			// 
			// buttonSave
			// 
			this.buttonSave.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.buttonSave.BackColor = System.Drawing.SystemColors.Control;
			this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonSave.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonSave.Location = new System.Drawing.Point(6, 32);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.TabIndex = 1;
			this.buttonSave.Text = "S&ave...";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// buttonHelp
			// 
			this.buttonHelp.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.buttonHelp.BackColor = System.Drawing.SystemColors.Control;
			this.buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonHelp.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonHelp.Location = new System.Drawing.Point(86, 32);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.TabIndex = 2;
			this.buttonHelp.Text = "H&elp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// labelHeaderTitle
			// 
			this.labelHeaderTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelHeaderTitle.ForeColor = System.Drawing.Color.White;
			this.labelHeaderTitle.Location = new System.Drawing.Point(10, 7);
			this.labelHeaderTitle.Name = "labelHeaderTitle";
			this.labelHeaderTitle.Size = new System.Drawing.Size(112, 18);
			this.labelHeaderTitle.TabIndex = 3;
			this.labelHeaderTitle.Text = "Query Results";
			// 
			// labelHint2
			// 
			this.labelHint2.AutoSize = true;
			this.labelHint2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelHint2.ForeColor = System.Drawing.Color.White;
			this.labelHint2.Location = new System.Drawing.Point(10, 48);
			this.labelHint2.Name = "labelHint2";
			this.labelHint2.Size = new System.Drawing.Size(288, 16);
			this.labelHint2.TabIndex = 5;
			this.labelHint2.Text = "To select multiple documents, check multiple check boxes.";
			// 
			// labelHint1
			// 
			this.labelHint1.AutoSize = true;
			this.labelHint1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelHint1.ForeColor = System.Drawing.Color.White;
			this.labelHint1.Location = new System.Drawing.Point(10, 30);
			this.labelHint1.Name = "labelHint1";
			this.labelHint1.Size = new System.Drawing.Size(458, 16);
			this.labelHint1.TabIndex = 4;
			this.labelHint1.Text = "To select a single document or page, click the yellow document symbol or the docu" +
				"ment title.";
			// 
			// panelHSpacer
			// 
			this.panelHSpacer.BackColor = System.Drawing.SystemColors.Window;
			this.panelHSpacer.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelHSpacer.Location = new System.Drawing.Point(0, 70);
			this.panelHSpacer.Name = "panelHSpacer";
			this.panelHSpacer.Size = new System.Drawing.Size(792, 7);
			this.panelHSpacer.TabIndex = 4;
			// 
			// QueryForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 528);
			this.Controls.Add(this.panelHSpacer);
			this.Controls.Add(this.panelTop);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "QueryForm";
			this.Text = "QueryParentForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.panelTop.ResumeLayout(false);
			this.panelButton.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// events

		private void OnLoad(object sender, System.EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;

				if (!_loaded)
				{
					// load query
					LoadQuery();

					// setup checkboxes
					this._classificationMediator.MakeClassificationAvailable(false);

					// setup query editor after classification (so can add docs around it)...
					this._queryDesignPanel.OnLoad(this);

					// set loaded flag
					_loaded = true;
				}
			}
			finally {Cursor = Cursors.Default;}
		}

		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_windowStyle == QueryWindowStyle.StandaloneWindow && !CanClose())
				e.Cancel = true;
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			string helpfile = String.Format("{0}\\DM.chm", AccountingPaths.HelpFolder);
			Help.ShowHelp(this, helpfile, HelpNavigator.Topic, "QueryResults_HelpButton.htm");
		}

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			DoSave();
		}

		private void buttonReturn_Click(object sender, System.EventArgs e)
		{
			ShowDesign();
		}

		// utility private method to send message to shell to refresh query folders

		private void RefreshQueryFolders()
		{
			IMessageTypeDescriptor reqDesc = new MessageTypeDescriptor("DM_REFRESH_QUERY_CATALOG");
			IMessageBoardProvider provider = new MessageBoardProvider();
			IMessageBoard board = provider.GetMessageBoard("DESKTOP_BROADCAST");
			board.PostMessage(reqDesc.Xml, null, null);
		}

		private void InitializeContextHelp()
		{
			//	Context Help
			this._helpProvider = new Sage.UI.Help.HelpProvider();
			this._helpProvider.FormHelpFile = "tsPath://Accounting.Help/DMContext.chm";
			this._helpProvider.Parent = this.ParentForm;

			this._helpProvider.SetHelpFile(this.buttonSave, null);
			this._helpProvider.SetHelpPage(this.buttonSave, "Query_SaveButton.htm");

			this._helpProvider.SetHelpFile(this.buttonReturn, null);
			this._helpProvider.SetHelpPage(this.buttonReturn, "Query_ReturnToConditionsButton.htm");

			this._helpProvider.SetHelpFile(this.buttonHelp, null);
			this._helpProvider.SetHelpPage(this.buttonHelp, "Common_HelpButton.htm");
		}


		#endregion

		#region Private Members

		private void LoadQuery()
		{
			if (_query == null)
			{
				// Load query settings first to ensure indexlist exists...
				this._dmCache.Settings.Load();

				// Attempt to load the query by name and type
				QueryFolderReader queryFolder = new QueryFolderReader();
				queryFolder.IndexList = this._dmCache.Settings.IndexList.QueryIndexes;
				try
				{
					_query = queryFolder.ReadQuery(_queryType, _queryName);
				}
				catch (Exception)
				{
				}
			}
		}

		private void ShowDesign()
		{
			// See if classification is saveable...
			if (_classificationMediator.SaveClassification() == CypressReturnCodes.Canceled)
			{
				Focus();
				return;
			}

			// No issues so we're safe to hide...
			_classificationMediator.MakeClassificationAvailable(false);
			this._queryDesignPanel.Show();
			this._queryDesignPanel.SetAcceptButton(this._queryDesignPanel.FindNow);
			this.panelButton.Hide();
			this.labelHeaderTitle.Text = "Query Designer";
			this.labelHint1.Text = "Click a row of text to modify a condition.";
			this.labelHint2.Text = "Right-click a row of text to see additional options.";
			this._queryDesignPanel.DeactivateCurrentCondition();
			this._queryDesignPanel.Focus();
		}

		private void ShowResults()
		{
			this._queryDesignPanel.Hide();
			this.AcceptButton = null;
			this.panelButton.Show();
			this.labelHeaderTitle.Text = "Query Results";
			this.labelHint1.Text = "Select a page to view an image of the page. Right-click an image to see additional options.";
			this.labelHint2.Text = "Use check boxes to select multiple pages.";

			// Keep classification controls hidden
			this._classificationMediator.MakeClassificationAvailable(false);

			try
			{
				// Clear these since we are showing query results
				DMDocuments dmDocs = this._classificationMediator.DocumentsReference;
				dmDocs.ClearActiveDocuments();
			}
			catch (DmCypressAdapterException e)
			{
				CommonUIFunctions.ShowMessageOnCypressAdapterException(this, e.Message);
			}
		}

		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			if (Visible && !_queryDesignPanel.Visible)
			{
				// This is necessary if all documents are deleted in the coding pane (eg delete for this page only on all pages)
				// The DMDocuments.Refresh is only called from query use... (see ClassificationMediator.DmWindSyncReplaced())
				// but DmWindSyncReplaced didn't fire so search results actually were never refreshed since tabs weren't change
				// by the user...
				try
				{
					DMDocuments dmDocs = this._classificationMediator.DocumentsReference;
					if (dmDocs != null)
						dmDocs.Refresh(false);
				}
				catch (DmCypressAdapterException ex)
				{
					CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
				}
			}
		}
		#endregion
	}
}
