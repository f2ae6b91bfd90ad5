/*
 * Shows a classification pane with a document-type drop-down and, below it, one labelled index
 * control per coding index of the active document's type, plus one custom control when that type
 * names a display specification. InitReferenceCache must run first: it stores the document
 * manager, type list, control factories and help provider that nearly every other member reads,
 * and Load then places the drop-down. UpdateUI works out from the active document whether
 * classification is editable, and RefreshIndexControls clears and rebuilds the dynamic controls
 * for the chosen or stored type. Picking a new type goes through a confirmation prompt and an
 * invoice-number check before the pane is rebuilt. Save, route and cancel raise events or cancel
 * the document, and UpdateButtonStatus sets their enabled state, lets subscribers veto it through
 * out-parameter events, and shows or hides matching toolbar buttons on the document's adapter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Sage.UI.WindowsAPI;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.UI.Utils;
using Sage.Windows.Forms.Shared;

namespace Sage.DocumentManagement.UI
{
    /// <summary>
    /// Summary description for CodingPane.
    /// </summary>
    public class CodingPane : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Each of the three status events lets a subscriber turn a button off through the out
        /// flag; the Fire methods start the flag at true, so with no subscriber the button stays as
        /// computed, and with several handlers the last one's value wins.
        /// </summary>
        public delegate void ChangeSaveButtonStatusDelegate(out bool Enabled);
        public event ChangeSaveButtonStatusDelegate ChangeSaveButtonStatus;

        public delegate void ChangeCancelButtonStatusDelegate(out bool Enabled);
        public event ChangeCancelButtonStatusDelegate ChangeCancelButtonStatus;

        public delegate void ChangeRouteButtonStatusDelegate(out bool Enabled);
        public event ChangeRouteButtonStatusDelegate ChangeRouteButtonStatus;

        private System.Windows.Forms.Button cmdHelp;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdRoute;
        private System.Windows.Forms.Panel pnlButtons;
        /// <summary>
        /// Created lazily by the DocumentTypes property, so it stays null until that property is
        /// first read.
        /// </summary>
        private Sage.DocumentManagement.UI.ClassificationDocTypeListIndexControl cboDocumentTypes;
        private System.Windows.Forms.Label lblReadonlyDocType;
        private System.Windows.Forms.Label lblDocType;
        private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Panel pnlDivider;
		private System.Windows.Forms.Panel pnlDocType;
        private Sage.DocumentManagement.UI.PanelThatIgnoresScrollWheel pnlMain;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.Panel pnlCustom;
        private System.Windows.Forms.Panel pnlCustomBuffer;

        // controls added to the pane
        private System.Collections.ArrayList _dynamicControls = new System.Collections.ArrayList();
        /// <summary>
        /// Set in InitReferenceCache and used by CreateControlForIndex to build one control per
        /// coding index.
        /// </summary>
        private IndexControlFactory _ctrlGenerator;
        private CustomCodingPaneControlFactory _customCtrlGenerator;
        private Sage.DocumentManagement.Business.DocumentManager _docManager;
        /// <summary>
        /// Filled from the document manager's settings in InitReferenceCache; CurrentdocumentType
        /// looks types up through it by description.
        /// </summary>
        private Sage.DocumentManagement.Business.DocumentTypeList _dtList = null;            // list of document types
        private Sage.UI.Help.HelpProvider _helpProvider;                                           // HelpProvider
        private Sage.UI.AppShell.IAppShell _appShell;              // the AppShell
        /// <summary>
        /// While true, DocTypeChangePrompt asks the user before a type change. It is set false
        /// after any change attempt and set true again by Cancel.
        /// </summary>
        bool _bPromptDocTypeChange = true;
        /// <summary>
        /// Read by SetControlAvailability: when true, the title index and indexes that become
        /// read-only after a received stamp are locked.
        /// </summary>
        bool _disableControl = false;
        bool _enabledOverride = true;
        /// <summary>
        /// Editability last worked out by UpdateUI; it drives pnlControls, pnlDivider, the button
        /// states and stamp deactivation.
        /// </summary>
        bool _pnlControlsEnabled = true;
        /// <summary>
        /// Copied from the custom control's inner control in AddCustomControl and reset to empty at
        /// the start of each rebuild.
        /// </summary>
        string _sCustomAccessibleDescription;
        /// <summary>
        /// Layout sizes in pixels; rows of index controls are spaced _Y_OFFSET (30) apart, labels
        /// are _LABEL_WIDTH (150) wide.
        /// </summary>
        private readonly int _LABEL_WIDTH = 150;
        private readonly int _DEF_CTRL_WIDTH = 170;
        private readonly int _CTRL_HEIGHT = 14;
        private readonly int _COMBO_CTRL_HT = 21;
        private readonly int _DEF_DATE_CTRL_WIDTH = 83;
        private readonly int _DROP_DOWN_WIDTH = 15;
        private readonly int _LABEL_Y_OFFSET = 3;
        private readonly int _Y_OFFSET = 30;
        /// <summary>
        /// Written to AccessibleName so each label, index control and custom control in the pane is
        /// tagged with its role.
        /// </summary>
        private static readonly string LABEL_TYPE = "Label";
        private static readonly string CONTROL_TYPE = "IndexControl";
        private static readonly string CUSTOM_CONTROL_TYPE = "CustomCodingPaneControl";
        /// <summary>
        /// Added to every measured text width in CalculateControlWidthForString to leave room next
        /// to the drop-down arrow.
        /// </summary>
        private readonly int _DROP_DOWN_ARROW_OFFSET = 4;

        /// <summary>
        /// Both buttons that submit work raise OnBeforeSave first, so its subscribers always run
        /// before RouteClicked or SaveClicked subscribers.
        /// </summary>
        internal event ClassificationPaneEventHandlers RouteClicked;
        internal event ClassificationPaneEventHandlers SaveClicked;
        internal event ClassificationPaneEventHandlers OnBeforeSave;
        internal event ClassificationPaneEventHandlers UIUpdated;

        /// <summary>
        /// Constructor
        /// </summary>
        public CodingPane(Sage.UI.AppShell.IAppShell appShell)
        {
            // Only the designer controls exist after this; the document manager, factories and
            // help provider arrive later through InitReferenceCache.
            InitializeComponent();
            _appShell = appShell;
        }

        /// <summary>
        /// Overriding without calling the base handler swallows the wheel message, so the pane does
        /// not scroll on the mouse wheel.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Turn off scroll wheel.
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.cmdHelp = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdRoute = new System.Windows.Forms.Button();
            this.pnlMain = new Sage.DocumentManagement.UI.PanelThatIgnoresScrollWheel();
            this.pnlCustom = new System.Windows.Forms.Panel();
            this.pnlCustomBuffer = new System.Windows.Forms.Panel();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.pnlDivider = new System.Windows.Forms.Panel();
            this.pnlDocType = new System.Windows.Forms.Panel();
            this.lblDocType = new System.Windows.Forms.Label();
            this.lblReadonlyDocType = new System.Windows.Forms.Label();
			this.pnlButtons.SuspendLayout();
			this.pnlMain.SuspendLayout();
			this.pnlDocType.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.cmdHelp);
			this.pnlButtons.Controls.Add(this.cmdCancel);
			this.pnlButtons.Controls.Add(this.cmdSave);
			this.pnlButtons.Controls.Add(this.cmdRoute);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(0, 225);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(350, 44);
			this.pnlButtons.TabIndex = 2;
			// 
			// cmdHelp
			// 
			this.cmdHelp.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cmdHelp.Location = new System.Drawing.Point(271, 12);
			this.cmdHelp.Name = "cmdHelp";
			this.cmdHelp.TabIndex = 3;
			this.cmdHelp.Text = "He&lp";
			this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
			this.cmdHelp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown_Help);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cmdCancel.Location = new System.Drawing.Point(191, 12);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "&Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown_Cancel);
			// 
			// cmdSave
			// 
			this.cmdSave.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cmdSave.Location = new System.Drawing.Point(111, 12);
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.TabIndex = 1;
			this.cmdSave.Text = "&Save";
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.cmdSave.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown_Save);
			// 
			// cmdRoute
			// 
			this.cmdRoute.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cmdRoute.Location = new System.Drawing.Point(25, 12);
			this.cmdRoute.Name = "cmdRoute";
			this.cmdRoute.Size = new System.Drawing.Size(80, 23);
			this.cmdRoute.TabIndex = 0;
			this.cmdRoute.Text = "Se&nd to Inbox";
			this.cmdRoute.Click += new System.EventHandler(this.cmdRoute_Click);
			this.cmdRoute.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown_Route);
			// 
			// pnlMain
			// 
			this.pnlMain.AutoScroll = true;
			this.pnlMain.AutoScrollMinSize = new System.Drawing.Size(0, 500);
			this.pnlMain.Controls.Add(this.pnlCustom);
			this.pnlMain.Controls.Add(this.pnlCustomBuffer);
			this.pnlMain.Controls.Add(this.pnlControls);
			this.pnlMain.Controls.Add(this.pnlDivider);
			this.pnlMain.Controls.Add(this.pnlDocType);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(350, 225);
			this.pnlMain.TabIndex = 1;
			// 
			// pnlCustom
			// 
			this.pnlCustom.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCustom.Location = new System.Drawing.Point(0, 129);
			this.pnlCustom.Name = "pnlCustom";
			this.pnlCustom.Size = new System.Drawing.Size(334, 96);
			this.pnlCustom.TabIndex = 1002;
			// 
			// pnlCustomBuffer
			// 
			this.pnlCustomBuffer.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCustomBuffer.Location = new System.Drawing.Point(0, 119);
			this.pnlCustomBuffer.Name = "pnlCustomBuffer";
			this.pnlCustomBuffer.Size = new System.Drawing.Size(334, 10);
			this.pnlCustomBuffer.TabIndex = 1003;
			// 
			// pnlControls
			// 
			this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlControls.Location = new System.Drawing.Point(0, 49);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(334, 70);
			this.pnlControls.TabIndex = 1001;
			// 
			// pnlDivider
			// 
			this.pnlDivider.BackColor = System.Drawing.Color.Black;
			this.pnlDivider.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlDivider.Location = new System.Drawing.Point(0, 47);
			this.pnlDivider.Name = "pnlDivider";
			this.pnlDivider.Size = new System.Drawing.Size(334, 2);
			this.pnlDivider.TabIndex = 1000;
			// 
			// pnlDocType
			// 
			this.pnlDocType.BackColor = System.Drawing.SystemColors.Control;
			this.pnlDocType.Controls.Add(this.lblReadonlyDocType);
			this.pnlDocType.Controls.Add(this.lblDocType);
			this.pnlDocType.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlDocType.Location = new System.Drawing.Point(0, 0);
			this.pnlDocType.Name = "pnlDocType";
			this.pnlDocType.Size = new System.Drawing.Size(334, 47);
			this.pnlDocType.TabIndex = 0;
			// 
			// lblDocType
			// 
			this.lblDocType.BackColor = System.Drawing.Color.Transparent;
			this.lblDocType.Location = new System.Drawing.Point(7, 16);
			this.lblDocType.Name = "lblDocType";
			this.lblDocType.Size = new System.Drawing.Size(150, 16);
			this.lblDocType.TabIndex = 18;
			this.lblDocType.Text = "Document type:";
			this.lblDocType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblReadonlyDocType
			// 
			this.lblReadonlyDocType.BackColor = System.Drawing.Color.Transparent;
			this.lblReadonlyDocType.Location = new System.Drawing.Point(164, 16);
			this.lblReadonlyDocType.Name = "lblReadonlyDocType";
			this.lblReadonlyDocType.Size = new System.Drawing.Size(124, 23);
			this.lblReadonlyDocType.TabIndex = 19;
			// 
			// CodingPane
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(350, 100);
			this.Controls.Add(this.pnlMain);
			this.Controls.Add(this.pnlButtons);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "CodingPane";
			this.Size = new System.Drawing.Size(328, 269);
			this.Resize += new System.EventHandler(this.OnResize);
			this.Load += new System.EventHandler(this.OnLoad_CodingPane);
			this.pnlButtons.ResumeLayout(false);
			this.pnlMain.ResumeLayout(false);
			this.pnlDocType.ResumeLayout(false);
			this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Null until InitReferenceCache has run InitializeContextHelp.
        /// </summary>
        public Sage.UI.Help.HelpProvider CodingPaneHelpProvider
        {
            get { return _helpProvider; }
        }

        /// <summary>
        /// Get the currently selected DocumentType
        /// </summary>
        public DocumentType CurrentdocumentType
        {
            // With an empty drop-down and a classified active document, the type is looked up by
            // the read-only label's text, because UpdateUI shows that label instead of the
            // drop-down; otherwise the drop-down's text is used. Reading DocumentTypes here
            // creates the drop-down if it does not exist yet.
            get
            {
                if (_docManager != null)
                {
                    DMDocument activeDoc = _docManager.ActiveDocument;
                    // An empty Text is taken to mean nothing is selected in the drop-down.
                    bool isEmptyList = (DocumentTypes.Text.Length <= 0);
                    if ((activeDoc != null) && (isEmptyList) && (activeDoc.IsClassified))
                    {
                        return _dtList.DocTypeCollection.GetDocumentTypeByDescription(lblReadonlyDocType.Text);
                    }
                }
                return _dtList.DocTypeCollection.GetDocumentTypeByDescription(DocumentTypes.Text);
            }
        }

        public bool DisableControl
        {
            get { return _disableControl; }
            set { _disableControl = value; }
        }

        /// <summary>
        /// Write-only; DocTypeChangePrompt reads the backing field directly.
        /// </summary>
        public bool PromptDocTypeChange
        {
            set { _bPromptDocTypeChange = value; }
        }

        public bool EnabledOverride
        {
            get { return _enabledOverride; }
            set { _enabledOverride = value; }
        }

        public Sage.UI.AppShell.IAppShell AppShell
        {
            get { return _appShell; }
            set { _appShell = value; }
        }

        public string CustomControlDescription
        { get { return _sCustomAccessibleDescription; } }

        /// <summary>
        /// Reports the flag as last set by UpdateUI, not the Enabled property of any control.
        /// </summary>
        public bool ClassificationEnabled { get { return _pnlControlsEnabled; } }

        /// <summary>
        /// Reference to the classification document type dropdown as a regular
        /// ComboBox. Creates on access.
        /// </summary>
        /// <returns>null if something goes horribly wrong</returns>
        private System.Windows.Forms.ComboBox DocumentTypes 
        {
            // The first read builds the drop-down from the "CP_DM_TYPE" index in the manager's
            // settings, so _docManager must already be set. The returned value is the inner
            // control cast with as, so it is null if that control is not a ComboBox.
            get
            {
                if (cboDocumentTypes == null)
                {
                    // The same index key is written with the chosen description in
                    // RefreshIndexControls.
                    Index idx = _docManager.Settings.IndexList["CP_DM_TYPE"];
                    cboDocumentTypes = new ClassificationDocTypeListIndexControl(idx, _docManager);
                    // Tells the drop-down whether the pane was given an app shell.
                    cboDocumentTypes.HasValidAppShellInstance = !(AppShell == null);

                }
                return cboDocumentTypes.InnerControl as System.Windows.Forms.ComboBox;
            }
        }

        /// <summary>
        /// Must run before Load and before any refresh or button update, since those read
        /// _docManager, the factories and _helpProvider without null checks.
        /// </summary>
        public void InitReferenceCache(DocumentManager dm)
        {
            _docManager = dm;
            _dtList = dm.Settings.DocumentTypeList;
            _ctrlGenerator = new IndexControlFactory(dm);
            _customCtrlGenerator = new CustomCodingPaneControlFactory();

            // Builds the help provider last, after all references are stored.
            InitializeContextHelp();
        }

        /// <summary>
        /// Works out one enabled flag from the collection and the active document, applies it to
        /// the panels, then updates the buttons and raises UIUpdated.
        /// </summary>
        public void UpdateUI()
        {
            // The pane itself is always re-enabled here; editability is then controlled panel by
            // panel, which keeps the scroll bar usable.
            Enabled = true;

            try { 
                if (_docManager != null)
                {
                    bool enabled = true;

                    DMDocument activeDoc = _docManager.ActiveDocument;
                    // When the collection cannot be classified, enabled always ends false. The
                    // type and indexes are also cleared first when there is no active document, or
                    // when at most one document is loaded and the active one allows stamping; for
                    // example, two loaded documents skip the clearing and just disable.
                    if ((_docManager.Documents.CanClassify() == false))
                    {
                        if (activeDoc != null)
                            enabled = _docManager.Documents.Count <= 1 && (activeDoc.IsStampingAllowed ? enabled : false);

                        if (enabled)
                        {
                            ClearDocumentType();
                            lblReadonlyDocType.Text = "";
                            enabled = false;
                        }
                    }

                    if (activeDoc != null)
                    {
                        bool showReadonlyDocTypeLabel = false;
                        DocumentType docType = activeDoc.DocType;
                        if (docType != null)
                        {
                            // The read-only label replaces the drop-down when the type's display
                            // conditions are not met or the document is linked.
                            showReadonlyDocTypeLabel = (!docType.DisplayConditionsMet || activeDoc.Linked);
                            lblReadonlyDocType.Text = docType.Description;
                            // A linked document type with no app shell forces the pane off.
                            // Whenever the pane ends up disabled at this point, the document's
                            // stamps are deactivated.
                            enabled = (null == AppShell) && docType.LinkedDocType ? false : enabled;
                            if (!enabled)
                                activeDoc.DocAdapter.DeActivateStamps(activeDoc.DocuVaultName, activeDoc.ID);
                        }
                        // The assignment sets the label's visibility and then gives the drop-down
                        // the opposite value, so exactly one of the two is shown.
                        this.DocumentTypes.Visible = !(lblReadonlyDocType.Visible = showReadonlyDocTypeLabel);
                    }

                    _pnlControlsEnabled = enabled;
                    // pnlDocType and pnlCustom are switched directly, while pnlControls and
                    // pnlDivider go through SetEnabledOrDisabledAllControlsInPanel.
                    pnlDocType.Enabled = enabled;                    
                    pnlCustom.Enabled = enabled;
                  
                    SetEnabledOrDisabledAllControlsInPanel(_pnlControlsEnabled);
                    // Buttons are updated before UIUpdated fires, so listeners see the final
                    // button states.
                    UpdateButtonStatus();

                    // fire event for UI update
                    if (UIUpdated != null)
                        UIUpdated(this, new System.EventArgs());
                }
            }
            catch (DmCypressAdapterException cae)
            {
                // Adapter failures are shown to the user and not rethrown; the rest of the file
                // handles them the same way.
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, cae.Message);
            }
        }   

        /// <summary>
        /// Update the controls on the coding pane.
        /// </summary>
        public void UpdateUINoRefresh()
        {
            // Only toggles the whole pane's Enabled from CanClassify; it rebuilds no controls and
            // leaves the buttons and stamps unchanged.
            try
            {
                if (_docManager != null)
                {
                    bool enabled = _docManager.Documents.CanClassify();
                    // can classify
                    Enabled = enabled;
                }
            }
            catch (DmCypressAdapterException cae)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, cae.Message);
            }
        }

        /// <summary>
        /// Route and help follow CanRoute or else the panel flag; save and cancel need a resolvable
        /// type, a dirty active document and an enabled panel. Subscribers can then veto each
        /// button, and the route button's final state decides which toolbar buttons the document's
        /// adapter shows.
        /// </summary>
        public void UpdateButtonStatus()
        {
            try{
                bool enabled = false;
                // Reads _docManager without a check, so InitReferenceCache must already have run.
                DMDocument activeDoc = _docManager.ActiveDocument;

                // Force the route button to be available for classified documents
                // since they can be set editable from the group docs page and a
                // saved classified doc can be edited and resaved.
                if (_docManager.Documents != null && _docManager.Documents.CanRoute())
                {
                    cmdRoute.Enabled = true;
                    cmdHelp.Enabled = true;
                }
                else
                {
                    cmdRoute.Enabled = _pnlControlsEnabled;
                    cmdHelp.Enabled = _pnlControlsEnabled;
                }

                // CurrentdocumentType may create the drop-down as a side effect.
                if (CurrentdocumentType != null && activeDoc != null && activeDoc.IsDirty)
                    enabled = true;
                cmdSave.Enabled = cmdCancel.Enabled = enabled && _pnlControlsEnabled;

                // The veto events are asked only for buttons that are already enabled, so a
                // subscriber can turn a button off but never on.
                if (cmdSave.Enabled)
                    cmdSave.Enabled = this.FireChangeSaveButtonStatusEvent();

                if (cmdCancel.Enabled)
                    cmdCancel.Enabled = this.FireChangeCancelButtonStatusEvent();

                if (cmdRoute.Enabled)
                    cmdRoute.Enabled = this.FireChangeRouteButtonStatusEvent();
               
                if (activeDoc != null && activeDoc.DocAdapter != null)
                {
                    Sage.DocumentManagement.Business.CypressAdapter adapter = activeDoc.DocAdapter.GetCypressAdapter();
                    if (null != adapter)
                    {
                        // All five toolbar buttons follow cmdRoute's final state: if a subscriber
                        // vetoes routing, for example, route, annotation toggle, highlight, edit
                        // and find text are all hidden.
                        CypressAdapter.ShowButtonVals btnVal = CypressAdapter.ShowButtonVals.Show;
                        if (!cmdRoute.Enabled) 
                            btnVal = CypressAdapter.ShowButtonVals.Hide;

                        adapter.ShowButton(CypressAdapter.ToolbarButtonVals.Route, btnVal);
                        adapter.ShowButton(CypressAdapter.ToolbarButtonVals.TOGGLERANNOTATION, btnVal);
                        adapter.ShowButton(CypressAdapter.ToolbarButtonVals.Highlight, btnVal);
                        adapter.ShowButton(CypressAdapter.ToolbarButtonVals.EDIT, btnVal);
                        adapter.ShowButton(CypressAdapter.ToolbarButtonVals.FindText, btnVal);
                    }
                }
            }
            catch (DmCypressAdapterException cae)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, cae.Message);
            }
        }

        /// <summary>
        /// With bClassifyNew set, the type chosen in the drop-down is applied to the document;
        /// otherwise the drop-down is reset to the document's stored type. In both cases the index
        /// controls are rebuilt when a type is known and the pane is visible, and then the enabled
        /// state, buttons and stamps are reapplied.
        /// </summary>
        public void RefreshIndexControls(bool bClassifyNew, bool RedrawStamps)
        {
            try
            {
                // Layout is suspended and the wait cursor is shown until the finally block
                // restores both.
                this.SuspendLayout();
                this.Cursor = Cursors.WaitCursor;
                DocumentType dt = null;
                DMDocument activeDoc = _docManager.ActiveDocument;
                // If nothing is selected in the drop-down, dt stays null, so the existing controls
                // are neither cleared nor rebuilt.
                if (bClassifyNew) //If this is a new classification, clear the indexes and reapply
                {
                    dt = CurrentdocumentType;
                    if (dt != null)
                    {
                        ClearIndexes();
                        if (activeDoc != null)
                        {
                            // The type index is written before OnDocumentTypeChange so the
                            // document already carries the new description when it is notified.
                            activeDoc.SetIndexValue("CP_DM_TYPE", dt.Description, false);
                            activeDoc.OnDocumentTypeChange(dt); // launch a change request if applicable
                            cboDocumentTypes.Value = dt.Description;
                        }
                    }
                }
                else
                {
                    // Clears the drop-down value and all dynamic controls before reloading from
                    // the document.
                    ClearDocumentType();

                    if (activeDoc != null)
                    {
                        dt = activeDoc.DocType;
                        // The null check is needed because the drop-down is only created on first
                        // access to DocumentTypes.
                        if (dt != null && cboDocumentTypes != null)
                        {
                            cboDocumentTypes.Value = dt.Description;
                        }
                    }
                }

                // A hidden pane gets no rebuild; its controls stay cleared until a later refresh
                // runs while it is visible.
                if (dt != null && Visible)
                {
                    // A recorded former type takes priority in CreateIndexesForDocumentType, so
                    // its fields are shown with the current type's fields after them.
                    DocumentType dtForClassificationPane = GetFormerDocumentTypeFromDMDoc(activeDoc);                    
                    CreateIndexesForDocumentType(dt, dtForClassificationPane);
                    
                    if(RedrawStamps)
                        activeDoc.ApplyStampsToActiveDocument(bClassifyNew);
                }
                pnlMain.RefreshScrollDisplay();
                // Rebuilt controls start enabled, so the last computed panel state is applied
                // again afterwards.
                this.SetEnabledOrDisabledAllControlsInPanel(_pnlControlsEnabled);
                this.UpdateButtonStatus();
                
                // Uses the flag from the last UpdateUI, so a disabled pane never leaves stamps
                // active on the document.
                if (!this.ClassificationEnabled && activeDoc != null)
                {
                    activeDoc.DocAdapter.DeActivateStamps(activeDoc.DocuVaultName, activeDoc.ID);
                }	
            }
            catch (DmCypressAdapterException cae)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, cae.Message);
            }
            finally
            {
                // Runs even when an exception escapes, so layout and the cursor are always
                // restored.
                this.ResumeLayout();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Writes the drop-down's value to its own index, then each dynamic control's value. The
        /// as-cast skips labels and the custom control, because only IIndexControl entries carry an
        /// index.
        /// </summary>
        public void SaveCurrentControlsValues()
        {
            try
            {
                DMDocument activeDoc = _docManager.ActiveDocument;
                if (activeDoc != null)
                {
                    //save the document types
                    if (cboDocumentTypes != null)
                        activeDoc.SetIndexValue(cboDocumentTypes.IndexRef.Id, cboDocumentTypes.CypressValue, false);
                    
                    //save all the index values
                    foreach (object ctrl in _dynamicControls)
                    {
                        IIndexControl idxCtrl = ctrl as IIndexControl;
                        if (idxCtrl != null)
                            activeDoc.SetIndexValue(idxCtrl.IndexRef.Id, idxCtrl.CypressValue, false);
                    }
                }
            }
            catch (DmCypressAdapterException cae)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, cae.Message);
            }
        }

        public void ForceSave()
        {
            // Goes through the same path as a click, so OnBeforeSave and SaveClicked fire whether
            // or not cmdSave is enabled.
            this.cmdSave_Click(cmdSave, new System.EventArgs());
        }

        /// <summary>
        /// Loops through Classification Panel to enable or disable controls.
        /// </summary>
        /// <param name="bEnabled">Whether to enable entire Classification pane controls or disable.</param>
        private void SetEnabledOrDisabledAllControlsInPanel(bool bEnabled)
        {
            //If we call pnlMain.Enabled, the scrollbar is also disabled preventing access to the bottom part of the
            //Classification so pnlMain itself is left enabled.
            pnlControls.Enabled = bEnabled;
            // The divider is switched together with the index controls so both look the same when
            // disabled.
            pnlDivider.Enabled = bEnabled;
        }

        #region Utility and Helper functions

        /// <summary>
        /// Compute the DocType from the metadata in a DMDoc. There is code in ClassifyCommand to reach 
        /// back to the cypress thread and get this, however there is no easy way to access ClassifyCommand
        /// from here since it is created dynamically. ClassifyCommand will call a command to the cypress
        /// thread to get the control information and then ask us to display it. 
        /// </summary>
        /// <returns></returns>
        Sage.DocumentManagement.Business.DocumentType GetFormerDocumentTypeFromDMDoc(DMDocument doc)
        {
            // Reads the "TS_DM_FormerDocType" index and looks its text up by description; returns
            // null when the document is null or the index has no value, and otherwise whatever the
            // lookup returns.
            DocumentType dt = null;
            
            if(doc != null)
            {
                object val = doc.GetIndexValue("TS_DM_FormerDocType");
                if (val != null)
                {
                    string description = val.ToString();
                    dt = _docManager.Settings.DocumentTypeList.FindFromDescription(description);
                }
            }
            return dt;
        }
         
        /// <summary>
        /// Initializes context help for classification pane
        /// </summary>
        private void InitializeContextHelp()
        {
            // A new provider is made on each call. Each button and panel gets its own page, and
            // the pane itself gets an empty page.
            _helpProvider = new Sage.UI.Help.HelpProvider();
            _helpProvider.FormHelpFile = "tsPath://Accounting.Help/DMContext.chm";
            // ParentForm is read now, so the provider's parent is the form hosting the pane at the
            // time InitReferenceCache runs.
            _helpProvider.Parent = ParentForm;

            _helpProvider.SetHelpFile(this,null);
            _helpProvider.SetHelpPage(this, "");
            
            _helpProvider.SetHelpFile(cmdRoute,null);
            _helpProvider.SetHelpPage(cmdRoute,"Classification_RouteButton.htm");
      
            _helpProvider.SetHelpFile(cmdSave,null);
            _helpProvider.SetHelpPage(cmdSave,"Classification_SaveButton.htm");

            _helpProvider.SetHelpFile(cmdCancel,null);
            _helpProvider.SetHelpPage(cmdCancel,"Classification_CancelButton.htm");

            _helpProvider.SetHelpFile(cmdHelp, null);
            _helpProvider.SetHelpPage(cmdHelp, "Common_HelpButton.htm");

            _helpProvider.SetHelpFile(pnlControls, null);
            _helpProvider.SetHelpPage(pnlControls, "Classification_Pane.htm");

            _helpProvider.SetHelpFile(pnlCustom, null);
            _helpProvider.SetHelpPage(pnlCustom, "Classification_Pane.htm");
        }

        /// <summary>
        /// Prompts the user when a document type has been changed and clears all the entered information when
        /// the user cancels their choice
        /// </summary>
        /// <returns>true -> continue, false -> cancel user choice</returns>
        private bool DocTypeChangePrompt()
        {
            // Returns false only when the user declines or the invoice-number check cancels; the
            // caller then keeps focus on the drop-down and does not rebuild.
            try
            {
                DocumentType type = CurrentdocumentType;

                if (type == null)
                    return true;

                DMDocument activeDoc = _docManager.ActiveDocument;

                if (activeDoc != null)
                {
                    DocumentType activeDocType = activeDoc.DocType;

                    // The comparison ignores case, so descriptions that differ only in letter case
                    // count as the same type and raise no prompt.
                    if (activeDocType != null && String.Compare(type.Description, activeDocType.Description, true) != 0)
                    {
                        bool change = true;
                        if (_bPromptDocTypeChange)
                        {
                            if (MessageBox.Show(this,
                                "Changing document types will cause you to lose classifications that are" + "\r" +
                                "not supported in the new document type. For more information, please" + "\r" +
                                "see the Help topic \"Effect of Changing Document Types.\"" + "\n\n" + 
                                "Do you want to continue?",
                                "Document Management",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning) == DialogResult.No)
                                change = false;
                        }

                        // The invoice check only runs when the user has agreed, or when prompting
                        // is switched off.
                        if (change && CheckForInvoiceDataLossOnDocTypeChange(activeDoc, activeDocType, type))
                            change = false;

                        // Set after every real change attempt, accepted or not, so later changes
                        // skip the dialog until Cancel turns prompting back on.
                        PromptDocTypeChange = false;
                        if (!change)
                        {
                            // Resets the drop-down and fields to the document's stored type,
                            // undoing the selection.
                            RefreshIndexControls(false, true);		//Revert back to old Document Type
                            return false;
                        }
                    }
                }
            }
            catch (DmCypressAdapterException cae)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, cae.Message);
            }

            // Also reached after an adapter exception has been shown, so the change goes ahead in
            // that case.
            return true; // no changes detected or no data lost
        }

        /// <summary>
        /// Returns true to cancel. Any exception from the length check is shown as a Yes/No
        /// question: Yes clears "TS_DM_InvoiceNumber" and lets the change go ahead, No cancels it.
        /// </summary>
        private bool CheckForInvoiceDataLossOnDocTypeChange(DMDocument activeDoc,
            Sage.DocumentManagement.Business.DocumentType docTypeOld, Sage.DocumentManagement.Business.DocumentType docTypeNew)
        {
            try
            {
                activeDoc.CheckForDataLengthProblem("TS_DM_InvoiceNumber",
                    docTypeOld, docTypeNew);
            }
            catch (Exception exc)
            {

                if (MessageBox.Show(this, exc.Message, "Document Management", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.Yes)
                {

                    activeDoc.SetIndexValue("TS_DM_InvoiceNumber", "", false);

                }
                else
                {
                    return true; // user canceled the change
                }
            }
            return false; // no data loss
        }


        /// <summary>
        /// Calls SendMessage to adjust the vertical scroll bar.
        /// </summary>
        /// <param name="control">Reference to the control on which to adjust the vertical scrollbar.</param>
        private void AdjustScrollBar(System.Windows.Forms.ScrollableControl control)
        {
            // Sends a fixed message to the control's window handle, and only once a document
            // manager exists; OnResize calls this on every resize.
            if (_docManager != null)
            {
                Win32Window win32 = new Win32Window(control.Handle);
                win32.SendMessage(276, 7, 0);
            }
        }

        private bool FireChangeSaveButtonStatusEvent()
        {
            // Defaults to true so that, with no subscriber, the button keeps the state
            // UpdateButtonStatus computed.
            bool ret = true;
            if (ChangeSaveButtonStatus != null)
            {
                ChangeSaveButtonStatus(out ret);
            }
            return ret;
        }

        private bool FireChangeCancelButtonStatusEvent()
        {
            bool ret = true;
            if (ChangeCancelButtonStatus != null)
            {
                ChangeCancelButtonStatus(out ret);
            }
            return ret;
        }

        private bool FireChangeRouteButtonStatusEvent()
        {
            bool ret = true;
            if (ChangeRouteButtonStatus != null)
            {
                ChangeRouteButtonStatus(out ret);
            }
            return ret;
        }

        /// <summary>
        /// Gets the length of a string based on a control's font size (USE GRAPHICS)
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="oCtrl"></param>
        /// <returns></returns>
        private int CalculateControlWidthForString(string strValue, System.Windows.Forms.Control oCtrl)
        {
            // Measures the text in the control's font and truncates it to whole pixels. A zero
            // width, as for "", falls back to 170 - (4 + 15) = 151; the arrow offset is then
            // added, giving 155, and SetDocumentTypes adds the drop-down width to reach 170.
            int iWidth = 0;
            using (Graphics g = oCtrl.CreateGraphics())
            {
                iWidth = (int)g.MeasureString(strValue, oCtrl.Font).Width;
                if (iWidth <= 0)
					iWidth = _DEF_CTRL_WIDTH - (_DROP_DOWN_ARROW_OFFSET + _DROP_DOWN_WIDTH);
            }

            return iWidth + _DROP_DOWN_ARROW_OFFSET;
        }

        /// <summary>
        /// Returns the longest string in a combobox control.
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        private string GetLongestStringInList(System.Windows.Forms.Control ctrl)
        {
            // Starts from the first item and keeps one only if it is strictly longer, so ties go
            // to the earlier item. An empty list gives "", and every item must be a string for the
            // cast to work.
            ComboBoxAdv1 ctrlCombo = ctrl as ComboBoxAdv1;
            System.Diagnostics.Trace.Assert(ctrl != null);
            string strResult = "";
            if (ctrlCombo.Items.Count > 0)
            {
                strResult = (string)ctrlCombo.Items[0];
                foreach (string str in ctrlCombo.Items)
                {
                    if (str.Length > strResult.Length)
                    {
                        strResult = str;
                    }
                }
            }
            return strResult;
        }

        /// <summary>
        /// Returns a size suitable for the type of index.
        /// </summary>
        /// <param name="idxType"></param>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        private System.Drawing.Size GetSizeForIndexCtrl(Index.IndexDisplayType idxType, System.Windows.Forms.Control ctrl)
        {
            // Dates get 83x21 and data lists 170x21. Simple lists are as wide as their longest
            // item: a 60-pixel item gives 60 + 4 + 15 = 79 by 14. Any other type gets 170x14.
            System.Drawing.Size size;
            switch (idxType)
            {
				case Index.IndexDisplayType.Date:
					size = new System.Drawing.Size(_DEF_DATE_CTRL_WIDTH, _COMBO_CTRL_HT);
					break;
				case Index.IndexDisplayType.DataList:
				    size = new System.Drawing.Size(_DEF_CTRL_WIDTH, _COMBO_CTRL_HT);
				    break;
				case Index.IndexDisplayType.SimpleList:
					string strValue = GetLongestStringInList(ctrl);
					size = new System.Drawing.Size(CalculateControlWidthForString(strValue,ctrl) + _DROP_DOWN_WIDTH, _CTRL_HEIGHT);
					break;
				default:
					size = new System.Drawing.Size(_DEF_CTRL_WIDTH, _CTRL_HEIGHT);
                    break;
            }
            return size;
        }

        /// <summary>
        /// Creates a label for the control.
        /// </summary>
        private void AddIndexLabel(int YPos, string Description)
        {
            // The label is two rows tall (28) and lines up with lblDocType's left edge, 3 pixels
            // below the row top. It goes into _dynamicControls so ClearIndexes disposes it.
            // Mnemonics are off so an ampersand in a description shows as written.
            Label lbl = new System.Windows.Forms.Label();
            lbl.Size = new System.Drawing.Size(_LABEL_WIDTH, _CTRL_HEIGHT*2);
            lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lbl.Location = new System.Drawing.Point(lblDocType.Location.X, YPos + _LABEL_Y_OFFSET);
            lbl.Text = Description + ":";
            lbl.AccessibleName = LABEL_TYPE;
            lbl.UseMnemonic = false;
            lbl.BackColor = System.Drawing.Color.Transparent;
            pnlControls.Controls.Add(lbl);
            _dynamicControls.Add(lbl);
            _helpProvider.SetHelpFile(lbl,null);
            _helpProvider.SetHelpPage(lbl,"Classification_ClassificationField.htm");
        }
    
        /// <summary>
        /// Adds the control to the coding pane and sets size
        /// </summary>
        private void AddIndexControl(int YPos, Index.IndexDisplayType idxType, System.Windows.Forms.Control ctrl)
        {
            // The caller has already put the control's wrapper into _dynamicControls. The control
            // lines up with the drop-down's left edge, so DocumentTypes must already be placed.
            // Checkboxes move 3 pixels down and get a transparent background.
            pnlControls.Controls.Add(ctrl);
            ctrl.AccessibleName = CONTROL_TYPE;
            ctrl.Size = GetSizeForIndexCtrl(idxType, ctrl);
			if (idxType == Index.IndexDisplayType.Checkbox)
			{
				YPos += 3;
				ctrl.BackColor = System.Drawing.Color.Transparent;
			}
            ctrl.Location = new System.Drawing.Point(DocumentTypes.Location.X, YPos);

            _helpProvider.SetHelpFile(ctrl, null);
            _helpProvider.SetHelpPage(ctrl, "Classification_ClassificationField.htm");
        }

        private void AddCustomControl(ICustomCodingPaneControl ctrl)
        {
			// The custom control spans from the label column to the drop-down's right edge: with
			// the label at 7 (width 150) and the drop-down at 160 (width 170), the width is 150 +
			// 170 + |157 - 160| = 323. pnlCustom then takes the control's height.
			ctrl.InnerControl.AccessibleName = CUSTOM_CONTROL_TYPE;
            ctrl.DrawControl(lblDocType.Location.X, 0);
			ctrl.InnerControl.Width = lblDocType.Width + DocumentTypes.Width + System.Math.Abs(lblDocType.Right - DocumentTypes.Left);
            pnlCustom.Controls.Add(ctrl.InnerControl);
            _sCustomAccessibleDescription = ctrl.InnerControl.AccessibleDescription;
            pnlCustom.Height = ctrl.InnerControl.Height;
            _helpProvider.SetHelpFile(ctrl.InnerControl, null);
            _helpProvider.SetHelpPage(ctrl.InnerControl, "Classification_ClassificationField.htm");
        }


        private void CreateControlForIndex(Sage.DocumentManagement.Business.DocumentType docType, 
			Sage.DocumentManagement.Business.DMDocument activeDoc, Sage.DocumentManagement.Business.ActiveIndex activeIndex, 
		    ref int CtrlCount, ref ArrayList ctrlsToDisplay, bool alwaysDisplay)
        {
			// Indexes with a custom display specification are skipped unless alwaysDisplay is set;
			// indexes hidden in coding are always skipped.
			if (alwaysDisplay || activeIndex.CustomDisplaySpecification == null || activeIndex.CustomDisplaySpecification == string.Empty)
			{
				if (!activeIndex.HideInCoding)
				{
					Index idx = activeIndex.Parent;
					System.Diagnostics.Trace.Assert(idx != null);
					// Controls are created hidden and collected in ctrlsToDisplay so that
					// CreateIndexesForDocumentType can show them all at once; the running count
					// sets the tab order.
					IIndexControl ctrl = _ctrlGenerator.CreateIndexControl(idx, false, docType);
					_dynamicControls.Add(ctrl);
					bool readOnly = activeIndex.ReadOnlyInCodingPane;
					SetControlAvailability(idx, activeDoc, ctrl.InnerControl, readOnly);
					System.Diagnostics.Trace.Assert(ctrl != null);
					ctrl.InnerControl.Hide();
					CtrlCount++;
					ctrlsToDisplay.Add(ctrl.InnerControl);
					ctrl.InnerControl.TabIndex = CtrlCount;

					// Rows start below the buffer height (10) and step by 30: the first at 10, the
					// third at 2 * 30 + 10 = 70.
					int YPos = CtrlCount == 1 ? pnlCustomBuffer.Height : (CtrlCount - 1) * _Y_OFFSET + pnlCustomBuffer.Height;
					AddIndexLabel(YPos, activeIndex.Description);
					AddIndexControl(YPos, idx.DisplayType, ctrl.InnerControl);
					// The panel grows to the bottom of the latest control; a 21-pixel combo in the
					// third row gives a height of 91.
					pnlControls.Height = ctrl.InnerControl.Height + YPos;     
				}
			}
        }

        /// <summary>
        /// Process the panel.
        /// </summary>
        private void CreateIndexesForDocumentType(
            Sage.DocumentManagement.Business.DocumentType docType, 
            Sage.DocumentManagement.Business.DocumentType docTypeFormer)
        {
            // When a former type is given, its indexes are all shown, including ones with a custom
            // specification, and the current type's visible indexes follow. Each call adds
            // controls to the existing ones, so RefreshIndexControls clears the pane before
            // calling this.
            try
            {
                int CtrlCount = 0;

                _sCustomAccessibleDescription = "";

                this.SuspendLayout();
                pnlMain.SuspendLayout();
                DMDocument activeDoc = _docManager.ActiveDocument;
                // Returning inside the try still runs the finally block, so both layouts are
                // resumed.
                if (activeDoc == null)
                    return;

                ArrayList ctrlsToDisplay = new ArrayList();
 
                // generate the controls for the coding pane
                DocumentType displayType = (docTypeFormer == null) ? docType : docTypeFormer;
                bool changeRequestingInProgress = (docTypeFormer != null);

                // reset positioning vars 
                pnlControls.Height = pnlCustom.Height = 0;

                foreach (ActiveIndex activeIndex in displayType.CodingIndexesInUse)
                {
                    CreateControlForIndex(displayType, activeDoc, activeIndex, ref CtrlCount,
                        ref ctrlsToDisplay, changeRequestingInProgress);
                }

                // when a former doc type is shown, also look for non-hidden controls in the current doc type.
                if (docTypeFormer != null) 
                {
                    // CtrlCount carries on from the first loop, so these rows and tab stops follow
                    // the former type's rows.
                    foreach (ActiveIndex activeIndex in docType.CodingIndexesInUse)
                    {
                        CreateControlForIndex(displayType, activeDoc, activeIndex, ref CtrlCount,
                            ref ctrlsToDisplay, false);
                    }
                }

                // The custom control depends on the active document's own type, not on the type
                // passed in.
                if (_customCtrlGenerator != null && _docManager.ActiveDocument != null && _docManager.ActiveDocument.DocType.CustomDisplaySpecificationName != "")
                {
                    ICustomCodingPaneControl ctrl = null;
                    try
                    {
                        ctrl = _customCtrlGenerator.CreateCustomCodingPaneControl(this, _docManager);
                    }
                    catch (DmBaseException ex)
                    {
                        // Probably a misconfigured control type.
                        CommonUIFunctions.FormattedMessageBox(this,
                            "Could not create the custom coding pane control.\n\nSee Windows Event Log for details.\n\nInnerException is: {0}",
                            ex.InnerException.Message, "Document Management", MessageBoxIcon.Error);
                    }

                    // If creation failed, the message has been shown and ctrl is still null, so
                    // the pane continues without a custom control.
                    if (ctrl != null)
                    {
                        _dynamicControls.Add(ctrl);
                        ctrl.InnerControl.Hide();
                        ctrlsToDisplay.Add(ctrl.InnerControl);
                        // The custom control's tab stop comes after the last index control.
                        ctrl.InnerControl.TabIndex = CtrlCount + 1;
                        AddCustomControl(ctrl);

                        // Places the custom panel below the index rows, leaving a gap the height
                        // of the buffer panel.
                        pnlCustom.Top = pnlControls.Height + pnlControls.Location.Y + pnlCustomBuffer.Height;
                    }
                }

                // All new controls are shown together only after they have been sized and placed.
                foreach (System.Windows.Forms.Control ctrl in ctrlsToDisplay)
                    ctrl.Show();
                ctrlsToDisplay.Clear();
            }
            catch (DmCypressAdapterException cae)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, cae.Message);
            }
            finally
            {
                pnlMain.ResumeLayout(false);
                this.ResumeLayout(false);
            }
        }


        /// <summary>
        /// Add the drop down box of document types.
        /// </summary>
        private void SetDocumentTypes()
        {
            // Puts the drop-down at x 160, y 16 and 170 wide (151 + 4 + 15 for an empty measure).
            // The read-only label gets the same bounds so UpdateUI can swap the two in place.
            DocumentTypes.Location = new System.Drawing.Point(_LABEL_WIDTH+10, 16);
            DocumentTypes.Size = new System.Drawing.Size(CalculateControlWidthForString("", DocumentTypes) + _DROP_DOWN_WIDTH, _COMBO_CTRL_HT);
            DocumentTypes.TabIndex = 0;
            DocumentTypes.SelectionChangeCommitted += new System.EventHandler(this.cboDocumentTypes_SelectionCommited);
			lblReadonlyDocType.Size = DocumentTypes.Size;
			lblReadonlyDocType.Location = DocumentTypes.Location;
        }

        /// <summary>
        /// Has the EventHandler shape so that SetDocumentTypes can be queued through BeginInvoke.
        /// </summary>
        private void OnSetDocumentTypes(object o, System.EventArgs e)
        {
            SetDocumentTypes();
        }

        /// <summary>
        /// Add the drop down box of document types.
        /// </summary>
        private void DrawDocumentTypeList()
        {
            // Runs its body only the first time, while the drop-down is not yet in pnlDocType;
            // reading DocumentTypes may create it, which needs _docManager.
            if (!pnlDocType.Controls.Contains(DocumentTypes))
            {
                pnlDocType.Controls.Add(DocumentTypes);

                // if thread that owns this control is NOT the thread that
                // called it we must call draw on it's invoking thread
                // which, by the outer if, must be the Control thread 
                if (DocumentTypes.InvokeRequired)
                    DocumentTypes.BeginInvoke(new EventHandler(this.OnSetDocumentTypes), new object[] { this, new System.EventArgs() });
                else
                    SetDocumentTypes();

                _helpProvider.SetHelpFile(DocumentTypes, null);
                _helpProvider.SetHelpPage(DocumentTypes, "Classification_DocumentTypeDropDownBox.htm");

                _helpProvider.SetHelpFile(lblDocType, null);
                _helpProvider.SetHelpPage(lblDocType, "Classification_DocumentTypeDropDownBox.htm");
            }
        }

        /// <summary>
        /// Clears the different index controls from the coding pane
        /// </summary>
        private void ClearIndexes()
        {
            // Takes help pages and children off both dynamic panels, then disposes each tracked
            // label, index wrapper and custom control. The foreach casts each entry to
            // IDisposable, so anything put in _dynamicControls must implement it.
            this.SuspendLayout();
            pnlMain.SuspendLayout();
            ClearControls(pnlControls);
            ClearControls(pnlCustom);
            foreach (IDisposable control in _dynamicControls)
            {
                control.Dispose();
            }
            _dynamicControls.Clear();
            GC.Collect();
            pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void ClearControls(System.Windows.Forms.Control ctrl)
        {
            // The child count is taken before clearing; each child's help page is set to null,
            // then the panel is emptied and its height set to zero.
            for (int i = ctrl.Controls.Count, ct = 0; ct < i; ct++)
                _helpProvider.SetHelpPage(ctrl.Controls[ct], null);
            ctrl.Controls.Clear();
            ctrl.Height = 0;
        }

        /// <summary>
        /// Clears the classification doctype combo box
        /// </summary>
        private void ClearDocumentType()
        {
            // The value is cleared only if the drop-down exists; the index controls are cleared
            // either way.
            if (cboDocumentTypes != null)
            {
                cboDocumentTypes.Value = "";
                this.DocumentTypes.Refresh();
            }

            ClearIndexes();
        }

        private void SetControlAvailability(Sage.DocumentManagement.Business.Index idx, Sage.DocumentManagement.Business.DMDocument activeDoc,
            System.Windows.Forms.Control ctrl, bool bReadOnly)
        {
            // A control is locked if it is read-only in coding, the user lacks permission, or
            // DisableControl is set and either the document is received-stamped with an index that
            // locks after stamping, or the index is "TS_DM_Title". Alpha indexes become read-only
            // text boxes (their inner control must be a TextBox); all other types are disabled.
            if (bReadOnly || (idx.HasUserPermission == false) || (DisableControl == true &&
                ((idx.ReadOnlyAfterReceivedStamped == true && activeDoc.IsReceivedStamped == true) ||
                 (idx.Id == "TS_DM_Title"))))
            {
				if (idx.DisplayType == Index.IndexDisplayType.Alpha)
				{
				    TextBox txtCtrl = ctrl as TextBox;
					txtCtrl.ReadOnly = true;
				}
				else
				{
					ctrl.Enabled = false;
				}
            }
        }
        #endregion

        #region Event handlers

        private void cmdRoute_Click(object sender, System.EventArgs e)
        {
            if (OnBeforeSave != null)
                OnBeforeSave(sender, e);

            if (RouteClicked != null)
                RouteClicked(sender, e);
        }

        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            if (OnBeforeSave != null)
                OnBeforeSave(sender, e);

            if (SaveClicked != null)
                SaveClicked(sender, e);
        }

        /// <summary>
        /// Cancels the document's changes, rebuilds the pane from its stored type, and turns the
        /// type-change prompt back on.
        /// </summary>
        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            try
            { 
                DMDocument activeDoc = _docManager.ActiveDocument;
                if (activeDoc != null)
                {
                    activeDoc.Cancel();
                    RefreshIndexControls(false, true);
                    PromptDocTypeChange = true;
                }
            }
            catch (DmCypressAdapterException cae){CommonUIFunctions.ShowMessageOnCypressAdapterException(this, cae.Message);}
        }

        private void cmdHelp_Click(object sender, System.EventArgs e)
        {
            // Opens a topic in a help file under the configured help folder, separate from the
            // context help file.
            string helpFile = string.Format(@"{0}\DM.chm", Sage.Configuration.Paths.AccountingPaths.HelpFolder);
            System.Windows.Forms.Help.ShowHelp(this, helpFile, System.Windows.Forms.HelpNavigator.Topic, "Classification_HelpButton.htm");
        }

        private void OnKeyDown_Route(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter runs the same handler as a click, but with null event arguments, which are
            // passed on to the subscribers.
            if (e.KeyCode == Keys.Enter)
                this.cmdRoute_Click(sender, null);
        }

        private void OnKeyDown_Save(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.cmdSave_Click(sender, null);
        }

        private void OnKeyDown_Cancel(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.cmdCancel_Click(sender, null);
        }

        private void OnKeyDown_Help(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.cmdHelp_Click(sender, null);
        }

        private void cboDocumentTypes_SelectionCommited(object sender, System.EventArgs e)
        {
            // Selections are ignored while the collection cannot be classified.
            if (_docManager.Documents.CanClassify() == false)
                return;

            if (!DocTypeChangePrompt())		//Display Prompt if the user tries to change the Document Type
            {
                this.DocumentTypes.Focus();
                return;
            }

            // doc type changed, mark as dirty
            DMDocument activeDoc = _docManager.ActiveDocument;
            // A confirmed type change marks the document dirty before rebuilding, so the save and
            // cancel buttons can turn on.
            if (activeDoc != null)
                activeDoc.IsDirty = true;

            // Rebuilds in new-classification mode, which writes the chosen type to the document
            // and redraws the stamps.
            RefreshIndexControls(true, true);
            this.DocumentTypes.Focus();
        }

        void OnLoad_CodingPane(object sender, System.EventArgs e)
        {
            // Depends on InitReferenceCache having run, since placing the drop-down reads
            // _docManager and _helpProvider.
            DrawDocumentTypeList();
        }

        private void OnResize(object sender, System.EventArgs e)
        {
            // Runs the scroll-bar message on every resize of the pane.
            AdjustScrollBar(this);
        }

        #endregion      
    }
}
