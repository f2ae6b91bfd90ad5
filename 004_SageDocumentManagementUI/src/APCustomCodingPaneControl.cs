using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;

using Microsoft.Win32;
using Syncfusion.Windows.Forms.Tools;

using Sage.Diagnostics;
using Sage.Messaging;
using Sage.ServiceHost;
using Sage.UI.WindowsAPI;
using Sage.UI.AppShell;
using Sage.Windows.Forms.Shared;

using PayableInvoices = Sage.Business.CRE.Entities.PayableInvoices;

using Sage.Data.CRE;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.UI.Utils;

namespace Sage.DocumentManagement.UI
{
    /// <summary>
    /// APCustomCodingPaneControl is the UserControl that controls the View portion of the
    /// View/Model/Controller structure.  It receives requests from and displays the contents
    /// of its companion APCustomUserControl.  It observes for any updates from the APDocument 
    /// model and passes requests to the controller.
    /// </summary>
    public class APCustomCodingPaneControl : CustomCodingPaneControlBase, IMessageTarget
    {
        private static AutoResetEvent        _ServerProcessingCompleteEvent = new AutoResetEvent(false);
        private static ServerResponse        _serverResponse                = new ServerResponse();
        private static bool                  _APLaunchedSuccessfully        = false;
        private DocStateWithInvoice          _docState                      = new DocStateWithInvoice();
        private        APCustomUserControl   _innerControl                 = null;
        private        APCustomIndexControlFactory _ctrlGenerator          = null;
        private        ArrayList            _dynamicControls               = null;
        private        IIndexControl        _vendorCtrl                    = null;
        private        IIndexControl        _invoiceNumCtrl                = null;
        private        MouseAndKeyEventFilter _msgFilter                   = new MouseAndKeyEventFilter();
        private        int                  _NumStaticCtrlsInCodingPanel   = 0;
        private static AutoResetEvent       _waitForAPToShutDownEvent      = new AutoResetEvent(false);
        private Sage.DocumentManagement.Business.APDocument _apDoc         = null;
        private        string               _mutexNameGuid;

        // Display constants
        private readonly int _LABEL_WIDTH      = 150;
        private readonly int _DEF_CTRL_WIDTH   = 170;
        private readonly int _CTRL_HEIGHT      = 14;
        private readonly int _COMBO_CTRL_HT    = 21;
        private readonly int _DROP_DOWN_WIDTH  = 15;
        private readonly int _LABEL_X_OFFSET   = 4;
        private readonly int _LABEL_Y_OFFSET   = 3;
        private readonly int _X_OFFSET         = 4;
        private readonly int _Y_OFFSET         = 30;
        private readonly int _DROP_DOWN_ARROW_OFFSET = 4;
        private readonly int _END_Y_OFFSET     = 15;

        private static readonly string LABEL_TYPE          = "Label";
        private static readonly string CONTROL_TYPE        = "IndexControl";
        private static readonly string CUSTOM_DISPLAY_SPEC_VALUE = "APLink";
        private static readonly string DM_APP_NAME         = "DM";
        private static readonly string REG_KEY_DM          = @"Software\Solvinor\Document Management\";
        private static readonly string _DM_AP_LAUNCH_DELIM = "!$^&";  //string that delimits vars in call context

        // AP Invoice Desktop Task GUID and message IDs
        private static readonly string AP_PENDING_INVOICE_TASK_ID = "0FEC0B00-A092-40fe-B690-3B4C698E6464";
        private static readonly string DESKTOP_TASK_ENABLE_APPSHELL_WIN = "Task.EnabledAppShellWindow:" + AP_PENDING_INVOICE_TASK_ID;
        private static readonly string DESKTOP_TASK_FAILED_TO_START     = "TaskFailedToStart:" + AP_PENDING_INVOICE_TASK_ID;
        private static readonly string DESKTOP_TASK_COMPLETED           = "TaskCompleted:" + AP_PENDING_INVOICE_TASK_ID;
        private static readonly string DESKTOP_TASK_NOT_COMPLETED       = "TaskNotCompleted:" + AP_PENDING_INVOICE_TASK_ID;

        /// <summary>
        /// APCustomCodingPaneControl constructor.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="docManager"></param>
        public APCustomCodingPaneControl(CodingPane parent, DocumentManager docManager)
        : base(parent, docManager)
        {
            _innerControl   = new APCustomUserControl();
            _ctrlGenerator  = new APCustomIndexControlFactory(docManager);
            _dynamicControls = new ArrayList();

            _vendorCtrl     = null;
            _invoiceNumCtrl = null;

            _innerControl.CmdInvoiceDetails.Click += new EventHandler( this.CmdInvoiceDetails_Click );
            _innerControl.CmdUnlink.Click         += new EventHandler( this.CmdUnlink_Click );
            _innerControl.Load                    += new EventHandler( this.APCustomUserControl_Load );

            ParentCodingPane.ChangeSaveButtonStatus      += new CodingPane.ChangeSaveButtonStatusDelegate(this.OnChangeSaveButtonStatus);
            ParentCodingPane.ChangeRouteButtonStatus     += new CodingPane.ChangeRouteButtonStatusDelegate(this.OnChangeRouteButtonStatus);
            ParentCodingPane.OnBeforeSave                += new ClassificationPaneEventHandlers(this.OnBeforeSave);

            _NumStaticCtrlsInCodingPanel = _innerControl.GrpAPInvoice.Controls.Count;

            _apDoc = new Sage.DocumentManagement.Business.APDocument(Document);
        }

        /// <summary>
        /// Cleanup resources.
        /// </summary>
        public override void Dispose()
        {
            _innerControl.CmdInvoiceDetails.Click -= new EventHandler( this.CmdInvoiceDetails_Click );
            _innerControl.CmdUnlink.Click         -= new EventHandler( this.CmdUnlink_Click );
            _innerControl.Load                    -= new EventHandler( this.APCustomUserControl_Load );

            ParentCodingPane.ChangeSaveButtonStatus  -= new CodingPane.ChangeSaveButtonStatusDelegate(this.OnChangeSaveButtonStatus);
            ParentCodingPane.ChangeRouteButtonStatus -= new CodingPane.ChangeRouteButtonStatusDelegate(this.OnChangeRouteButtonStatus);
            ParentCodingPane.OnBeforeSave            -= new ClassificationPaneEventHandlers(this.OnBeforeSave);
        }

        public override Control InnerControl
        {
            get
            {
                return _innerControl;
            }

            set
            {
                _innerControl = (APCustomUserControl)value;
            }
        }

        /// <summary>
        /// Notify the underlying control to redraw itself.
        /// </summary>
        /// <param name="xPos">The x position.</param>
        /// <param name="yPos">The y position.</param>
        /// <returns>The height of the control.</returns>
        public override int DrawControl(int xPos, int yPos)
        {
            _innerControl.Location = new System.Drawing.Point(xPos, yPos);

            CreateIndexesForDocumentType();

            DrawInvoiceDetailsButton();
            DrawUnlinkButton();

            return 1;
        }

        /// <summary>
        /// Inner function to enable or disable the invoice details 
        /// button, to speed up our update times.
        /// </summary>
        private void DrawInvoiceDetailsButton()
        {
            bool drawControl = false;
            DocumentType docType = _apDoc.Document.DocType;
            if (docType != null)
            {
                drawControl = docType.DisplayConditionsMet && (VendorCtrlValue != string.Empty) && (InvoiceCtrlValue != string.Empty);
            }
            _innerControl.CmdInvoiceDetails.Enabled = drawControl;
        }

        /// <summary>
        /// Inner function to enable or disable the unlink
        /// button, to speed up our update times.
        /// </summary>
        private void DrawUnlinkButton()
        {
            bool drawControl = false;
            DocumentType docType = _apDoc.Document.DocType;
            if (docType != null)
            {
                drawControl = docType.DisplayConditionsMet;
                // Go through the document type and get the security stuff.
                foreach (IDMSecurity security in docType.DMSecurityColl)
                {
                    // DMSecurity is an agnostic class, make sure it's downcasted to 
                    // an APDMSecurity before we use it.
                    APDMSecurity apSec = security as APDMSecurity;
                    if (apSec != null)
                    {
                        drawControl = (apSec.HasTaskUnlinkClearance && _apDoc.Document.Linked);
                    }
                }
            }
            _innerControl.CmdUnlink.Enabled = drawControl;
        }

        /// <summary>
        /// Creates the indexes for the currently active document type.
        /// </summary>
        private void CreateIndexesForDocumentType()
        {
            try
            {
                ClearIndexes();

                DocumentType docType = _apDoc.Document.DocType;
                int numVisibleControls = 0;

                this.InnerControl.SuspendLayout();

                _vendorCtrl = null;
                _invoiceNumCtrl = null;

                ArrayList arrNewCtrls = new ArrayList();
                Button btnCmdInvDetails = _innerControl.CmdInvoiceDetails;

                // loop through the indexes in the active document type
                if (docType != null)
                foreach (ActiveIndex activeIndex in docType.CodingIndexesInUse)
                {
                    Index index = activeIndex.Parent;
                    Trace.Assert(index != null);

                    // we can remove this restriction once we
                    // come up with a way to configure the indexes for APLink
                    if (activeIndex.CustomDisplaySpecification == CUSTOM_DISPLAY_SPEC_VALUE && !activeIndex.HideInCoding && !index.HideInCoding)
                    {
                        bool bReadOnly = !docType.DisplayConditionsMet || _apDoc.Document.Linked || (activeIndex.ReadOnlyInCodingPane);

                        // index control creation.
                        IIndexControl apCtrl = _ctrlGenerator.CreateIndexControl(index, bReadOnly, docType);
                        _dynamicControls.Add(apCtrl);
                        Trace.Assert(apCtrl != null);

                        // add control to arrList
                        apCtrl.InnerControl.Hide();

                            // Vendor combo box for future use in finding correct invoice number.
                            if (activeIndex.IndexId == "TS_AP_Vendor")
                            {
                                _vendorCtrl = apCtrl;
                                ComboBoxExt1 cbo = _vendorCtrl.InnerControl as ComboBoxExt1;
                                if (cbo != null)
                                {
                                    cbo.SelectionChangeCommitted += new System.EventHandler(comboBox_SelectionChangeCommitted);
                                }
                            }

                            // Invoice Number text box for future use in finding correct invoice number.
                            if (activeIndex.IndexId == "TS_DM_InvoiceNumber")
                            {
                                _invoiceNumCtrl = apCtrl;
                                TextBox txt = _invoiceNumCtrl.InnerControl as TextBox;
                                if (txt != null)
                                {
                                    txt.TextChanged += new EventHandler(this.OnInvoiceTextChanged);
                                }
                            }

                            arrNewCtrls.Add(apCtrl.InnerControl);
                            numVisibleControls++;
                            apCtrl.InnerControl.TabIndex = numVisibleControls;

                            int yPos = btnCmdInvDetails.Location.Y + (numVisibleControls * _Y_OFFSET);

                            // Add the label.
                            AddIndexLabel(yPos, activeIndex.Description);

                            // Add the control.
                            AddIndexControl(yPos, index.DisplayType, apCtrl.InnerControl, bReadOnly);
                    }

                }

                foreach (Control ctrl in arrNewCtrls)
                ctrl.Show();

                arrNewCtrls.Clear();

                AdjustControlHeight(numVisibleControls);

                this.InnerControl.ResumeLayout(false);

            }
            catch (DmCypressAdapterException cyEx)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(InnerControl, cyEx.Message);
            }
        }

        /// <summary>
        /// Clear out any old controls and add new ones.
        /// </summary>
        private void ClearIndexes()
        {
            GroupBox gb = _innerControl.GrpAPInvoice;

            int ctrlCount = gb.Controls.Count;
            for (int i = _NumStaticCtrlsInCodingPanel; i < ctrlCount; i++)
            {
                // There seems to be a bug with help files when we remove controls.
                // I'm not sure if there's a memory leak.  I'm turning off the help
                // page for this control.
                ParentCodingPane.CodingPaneHelpProvider.SetHelpPage(gb.Controls[_NumStaticCtrlsInCodingPanel], null);
                gb.Controls.Remove(gb.Controls[_NumStaticCtrlsInCodingPanel]);
            }

            // clean up
            foreach (IDisposable control in _dynamicControls)
                control.Dispose();
            _dynamicControls.Clear();

            // try to resolve the help provider issues.
            GC.Collect();
        }

        /// <summary>
        /// Adjusts the heiht of the DM control so that it can incorporate
        /// new index controls.
        /// </summary>
        /// <param name="controlCount">Number of new controls we've added</param>
        private void AdjustControlHeight(int controlCount)
        {
            APCustomUserControl apControl = null;

            try 
            {
                apControl = (APCustomUserControl)this.InnerControl;
            }
            catch (Exception ex)
            {
                throw new Exception("Error in AdjustControlHeight: InnerControl was not of type APCustomUserControl.", ex);
            }

            int initialHeight = apControl.InitialHeight; 
            initialHeight += controlCount * _Y_OFFSET + _END_Y_OFFSET;

            apControl.Height = initialHeight;
        }

        /// <summary>
        /// Helper function to create a label in the generated AP link control
        /// </summary>
        /// <param name="YPos">The y-position of the new label.</param>
        /// <param name="Description">The description of this label (copied from the index Description).</param>
        private void AddIndexLabel(int YPos, string Description)
        {
            Label lbl = new Label();
            APCustomUserControl apControl = null;

            try
            {
                apControl = (APCustomUserControl)this.InnerControl;
                apControl.GrpAPInvoice.Controls.Add(lbl);
            }
            catch (Exception ex)
            {
                throw new Exception("Failure Adding Index Label: InnerControl was not of type APCustomUserControl or could not access properties within the control.", ex);
            }
            lbl.Size = new System.Drawing.Size(this._LABEL_WIDTH - this._LABEL_X_OFFSET, this._CTRL_HEIGHT * 2);

            lbl.TextAlign = ContentAlignment.TopRight;
            lbl.Location = new System.Drawing.Point(
                apControl.CmdInvoiceDetails.Location.X,
                YPos + _LABEL_Y_OFFSET);

            lbl.Text = Description + ":";
            lbl.AccessibleName = APCustomCodingPaneControl.LABEL_TYPE;

            // to allow for "&" to show up and not be interpreted as a keyboard accelerator ("Name &:")
            lbl.UseMnemonic = false;
            lbl.BackColor = Color.Transparent;

            _dynamicControls.Add(lbl);

            // this enables us to see some help
            ParentCodingPane.CodingPaneHelpProvider.SetHelpFile(lbl, null);
            ParentCodingPane.CodingPaneHelpProvider.SetHelpPage(lbl, "Classification_ClassificationField.htm");
        }

        /// <summary>
        /// Helper function to add the control to the new custom index control.
        /// </summary>
        /// <param name="YPos"></param>
        /// <param name="idxType"></param>
        /// <param name="ctrl"></param>
        /// <param name="bReadOnly"></param>
        private void AddIndexControl(int YPos, Index.IndexDisplayType idxType, 
            System.Windows.Forms.Control ctrl, bool bReadOnly)
        {
            APCustomUserControl apControl = null;

            try
            {
                apControl = (APCustomUserControl)this.InnerControl;
                apControl.GrpAPInvoice.Controls.Add(ctrl);
            }
            catch (Exception ex)
            {
                throw new Exception("Failure Adding Index Control: InnerControl was not of type APCustomUserControl or could not access properties within the control.", ex);
            }

            ctrl.AccessibleName = APCustomCodingPaneControl.CONTROL_TYPE;
            ctrl.Size = this.GetSizeForIndexCtrl(idxType, ctrl, bReadOnly);

            if (idxType == Index.IndexDisplayType.Checkbox)
            {
                YPos += 3;
                ctrl.BackColor = Color.Transparent;
            }


            // setting the x-position is a special case for the read-only
            // textboxes - the label is higher to make it look like everything
            // is aligned for that special case.  Yuck.  But it works.
            if (bReadOnly)
            {
                ctrl.Location = new System.Drawing.Point(apControl.CmdUnlink.Location.X, YPos + this._LABEL_Y_OFFSET);
            }
            else
            {
                ctrl.Location = new System.Drawing.Point(apControl.CmdUnlink.Location.X, YPos);
            }

            // this is for help that is associated with each control
            ParentCodingPane.CodingPaneHelpProvider.SetHelpFile(ctrl, null);
            ParentCodingPane.CodingPaneHelpProvider.SetHelpPage(ctrl, "Classification_ClassificationField.htm");
        }

        /// <summary>
        /// Helper function to center the new control in the appropriate area. If we're using 
        /// a combo box, we make adjustments so that it won't be off or hide the drop down button.
        /// 
        /// I implemented this code in anticipation of adjusting the control so that it will
        /// expand left-to-right.  This worked fine for read-only and text box controls, but
        /// not with date / time / combo box controls.
        /// </summary>
        /// <param name="idxType"></param>
        /// <param name="ctrl"></param>
        /// <param name="bReadOnly"></param>
        /// <returns></returns>
        private Size GetSizeForIndexCtrl(Index.IndexDisplayType idxType,
            Control ctrl, bool bReadOnly)
        {
            Size ctrlSize;

            // read-only style controls
            if (bReadOnly)
            {
                ctrlSize = new Size(this._LABEL_WIDTH - this._LABEL_X_OFFSET, this._CTRL_HEIGHT * 2);
            }
            else
            {
                switch (idxType)
                {
                    case Index.IndexDisplayType.DataList:
                        ctrlSize = new Size(this._DEF_CTRL_WIDTH - 
                            this._X_OFFSET, this._COMBO_CTRL_HT);
                        break;
                    
                    case Index.IndexDisplayType.DataListNoEdit:
                        ctrlSize = new Size(this._DEF_CTRL_WIDTH - 
                            this._X_OFFSET, this._COMBO_CTRL_HT);
                        break;

                    case Index.IndexDisplayType.SimpleList:
                        string style = GetLongestStringInList(ctrl);
                        ctrlSize = new Size(this.CalculateControlWidthForString( style, ctrl) + 
                            this._DROP_DOWN_WIDTH - this._X_OFFSET, this._CTRL_HEIGHT);
                        break;

                    default:
                        ctrlSize = new Size(this._DEF_CTRL_WIDTH - 
                            this._X_OFFSET, this._CTRL_HEIGHT);
                        break;
                }
            }

            return ctrlSize;
        }

        /// <summary>
        /// Search for the longest item in the list.  We use this to figure 
        /// out how wide to make the new combo box controls.
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        private string GetLongestStringInList(Control ctrl)
        {
            ComboBoxAdv1 cb = ctrl as ComboBoxAdv1;
            Trace.Assert(ctrl != null);
            string style = "";
            if (cb.Items.Count > 0)
            {
                style = (string)cb.Items[0];
                foreach (string s in cb.Items)
			    {
                    if (s.Length > style.Length)
                    {
                        style = s;
                    }
			    }
            }
            return style;
        }

        /// <summary>
        /// Helper function to give us the correct width so we can give a precise length
        /// to the new combo box control.
        /// </summary>
        /// <param name="strValue">String we're using to stuff the new combo box control.</param>
        /// <param name="oCtrl">The control we're imitating.</param>
        /// <returns>The predicted width of a string item in a combo box control.</returns>
        private int CalculateControlWidthForString(string strValue, Control oCtrl)
        {
            int width = 0;

            using (Graphics g = oCtrl.CreateGraphics())
            {
                SizeF textSize = g.MeasureString(strValue, oCtrl.Font);
                width          = (int)textSize.Width;
                if (width <= 0)
                {
                    width = this._DEF_CTRL_WIDTH - (this._DROP_DOWN_ARROW_OFFSET + this._DROP_DOWN_WIDTH);
                }
            }

            return (width + this._DROP_DOWN_ARROW_OFFSET);
        }

        private void SetupApLaunchConditionEventHandlers(APLaunchConditions launchConditions)
        {
            launchConditions.CreateSecurityError        += new APLaunchConditions.CreateSecurityErrorDelegate(this.OnCreateSecurityError);
            launchConditions.EditSecurityError          += new APLaunchConditions.EditSecurityErrorDelegate(this.OnEditSecurityError);
            launchConditions.InvoiceAlreadyLinkedMsg    += new APLaunchConditions.InvoiceAlreadyLinkedMsgDelegate(this.OnInvoiceAlreadyLinkedMsg);
            launchConditions.LinkSecurityError          += new APLaunchConditions.LinkSecurityErrorDelegate(this.OnLinkSecurityError);
            launchConditions.PromptToLink               += new APLaunchConditions.PromptToLinkDelegate(this.OnPromptToLink);
            launchConditions.DataNeedsUpgrading         += new APLaunchConditions.DataNeedsUpgradingDelegate(this.OnDataNeedsUpgrading);
            launchConditions.UnknownException           += new APLaunchConditions.UnknownExceptionDelegate(this.OnUnknownException);
        }

        private void RemoveApLaunchConditionEventHandlers(APLaunchConditions launchConditions)
        {
            launchConditions.CreateSecurityError        -= new APLaunchConditions.CreateSecurityErrorDelegate(this.OnCreateSecurityError);
            launchConditions.EditSecurityError          -= new APLaunchConditions.EditSecurityErrorDelegate(this.OnEditSecurityError);
            launchConditions.InvoiceAlreadyLinkedMsg    -= new APLaunchConditions.InvoiceAlreadyLinkedMsgDelegate(this.OnInvoiceAlreadyLinkedMsg);
            launchConditions.LinkSecurityError          -= new APLaunchConditions.LinkSecurityErrorDelegate(this.OnLinkSecurityError);
            launchConditions.PromptToLink               -= new APLaunchConditions.PromptToLinkDelegate(this.OnPromptToLink);
            launchConditions.DataNeedsUpgrading         -= new APLaunchConditions.DataNeedsUpgradingDelegate(this.OnDataNeedsUpgrading);
            launchConditions.UnknownException           -= new APLaunchConditions.UnknownExceptionDelegate(this.OnUnknownException);
        }

        /// <summary>
        /// Check AP security, data folder, etc. to determine if everything matches up such that
        /// AP can be launched.
        /// </summary>
        /// <param name="vendorId">Vendor ID of an invoice</param>
        /// <param name="invoiceId">Invoice ID of an invoice</param>
        /// <returns>True if AP can be launched, false if not</returns>
        private bool CanLaunchAP(string vendorId, string invoiceId)
        {
            bool bCanLaunchAP = false;
            APLaunchConditions launchConditions = new APLaunchConditions(_apDoc, _docState.NewNamedFile, _docState.HistoryNamedFile);
            try
            {
                // Can't launch AP if the current data folder does not match the linked doc's data folder
                if (!VerifyDataFolderMatchesForLinkedDoc(true)) 
                    return false;
                                        
                // Can't launch AP if the doc being linked with is already part of a different invoice.
                // Otherwise the invoice that the doc was previously part of would loose record of its doc.
                if (!VerifyDocNotAlreadyAssocWithInvoice(vendorId, invoiceId))
                    return false;

                // Can't launch AP if the current data folder is not on the Acct server
                if (!VerifyDataFolderOnAcctServer())
                    return false;

                // Can't launch AP if the document is not still linked - someone could have 
                // un-linked the doc since the last time we redrew this control
                if (!VerifyDocumentIsStillLinked())
                    return false;

                SetupApLaunchConditionEventHandlers(launchConditions);

                // initialize launch conditions
                if (launchConditions.Initialize(vendorId, invoiceId))
                {
                    bCanLaunchAP = launchConditions.CanLaunchAP(vendorId, invoiceId);
                }
            }
            catch(Exception ex)
            {
                _docState = launchConditions.DocState;

                OnUnknownException(ex.Message, ex.StackTrace);
                bCanLaunchAP = false;
            }
            finally
            {
                _docState = launchConditions.DocState;
                RemoveApLaunchConditionEventHandlers(launchConditions);
            }
            return bCanLaunchAP;
        }
        
        /// <summary>
        /// Launch the AP Invoice task in the context of a new or an existing invoice
        /// </summary>
        /// <param name="vendorId">Vendor ID of the invoice - "" if creating a new invoice</param>
        /// <param name="invoiceId">Invoice ID of the invoice - "" if creating a new invoice</param>
        /// <returns>true if AP task was sucessfully launched</returns> 
        private bool LaunchAP(string vendorId, string invoiceId)
        {
            bool bAPLaunched = false;  // Don't know if AP should be launched successfully yet, just returning False as default

            if (CanLaunchAP(vendorId, invoiceId))     // CanLaunchAP is false if anything happened that would prevent AP from being launched
            {
                IAppShell appShell = ParentCodingPane.AppShell;
                TaskReferenceFactory taskFactory = new TaskReferenceFactory();
                taskFactory.Initialize(appShell);
                string taskXmlString = taskFactory.GetTaskXml("Sage Solvinor Office", "APProvider.acx", AP_PENDING_INVOICE_TASK_ID);

                XmlDocument taskXml = new XmlDocument();
                taskXml.LoadXml(taskXmlString);
                XmlNode taskInfo;

                // fill in the call context, which is empty by default - this is how DM deliver the data essential for AP linking
                if (vendorId != "" && invoiceId != "")
                {
                    taskInfo = taskXml.SelectSingleNode("TaskElement/TaskInfo");

                    if(taskInfo != null)
                    {
                        // Add the call context params
                        string sCallContextAttributeValue = SetupCallContext(vendorId, invoiceId);
                        XmlAttribute callContextAttribute = taskInfo.Attributes["CallContext"];
                        if (callContextAttribute == null)
                        {
                            callContextAttribute = taskXml.CreateAttribute("CallContext");
                            taskInfo.Attributes.Append(callContextAttribute);
                        }
                        callContextAttribute.Value = sCallContextAttributeValue;
                       
                        // Instruct AP to reset the initial processing record each time it launches from DM
                        XmlAttribute reinitializeAttribute = taskInfo.Attributes["Reinitialize"];
                        if (reinitializeAttribute == null)
                        {
                            reinitializeAttribute = taskXml.CreateAttribute("Reinitialize");
                            taskInfo.Attributes.Append(reinitializeAttribute);
                        }
                        reinitializeAttribute.Value = "true";

                        if (CacheAP())
                        {
                            // Instruct AP to cache the task after it's been launched, useful for quick 2nd invoice launch
                            XmlAttribute cachingAttribute = taskInfo.Attributes["CacheProcess"];
                            if (cachingAttribute == null)
                            {
                                cachingAttribute = taskXml.CreateAttribute("CacheProcess");
                                taskInfo.Attributes.Append(cachingAttribute);
                            }
                            cachingAttribute.Value = "true";
                        }
                    }
                }
                ProxyFactory.LocalMessageBoardTargetCache.AddRunningTarget("APMessageProcessingComplete", this);

                AddRunningTargets();
                Application.AddMessageFilter(this._msgFilter);

                // Set this to false first to avoid race condition where AP started event can get fired before this bool indicates it should have
                _APLaunchedSuccessfully = false;
                IMessageTypeDescriptor message = new MessageTypeDescriptor("EXECUTE_TASK");
                message.ExtendedXml = taskXml.OuterXml;
                appShell.LocalMessageBoard.SendMessage(message.Xml, null);

                bAPLaunched = true;
            }

            // We still want to do this stuff even if we weren't able to launch AP
            if (_docState.IsInvoiceNewlyLinkedWithRealInvoice || _docState.IsInvoiceNewlyLinked)
            {
                if (_docState.IsInvoiceLinked)
                {
                    // When refreshing the document we do unnecessary things like refreshing the
                    // 'Reviewed' indexes and the flow chart.  Really we only need to update the
                    // AP indexes that we could have been linked with. 
                    RefreshDocument();
                }
            }

            return bAPLaunched;
        }

        /// <summary>
        /// Based on registry, determine whether AP should cache the tasks it's launched
        /// </summary>
        private bool CacheAP()
        {
            bool bCacheAP = true;  // Default to true (desktop shell's default)

            RegistryKey subkey = Registry.LocalMachine.OpenSubKey(REG_KEY_DM, false);
            if (subkey != null)
            {
                object objectValue = subkey.GetValue("CacheAP");
                if (objectValue != null && String.Compare(objectValue.ToString(), "false", true) == 0)
                {
                    bCacheAP = false;
                }
                subkey.Close();
            }

            return bCacheAP;
        }

        /// <summary>
        /// Gets the server side processing timeout in milliseconds.
        /// </summary>
        private int GetServerSideProcessingTimeout()
        {
            int timeOutMsec = 60000; // Default to 60 seconds

            RegistryKey subkey = Registry.LocalMachine.OpenSubKey(REG_KEY_DM, false);
            if (subkey != null)
            {
                object objectValue = subkey.GetValue("ServerProcessingTimeout");
                if (objectValue != null)
                {
                    timeOutMsec = Convert.ToInt32(objectValue);
                }
                subkey.Close();
            }

            return timeOutMsec;
        }

        /// <summary>
        /// Set up the call context to pass a vendorId, invoiceId, mutex, and app name to AP
        /// 
        /// The text values of ControlVendorNamedFile and ControlInvoiceNamedFile will be generated if 
        /// they are blank at the time the document was indexed.
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="invoiceId"></param>
        /// <returns>The call context string.</returns>
        private string SetupCallContext(string vendorId, string invoiceId)
        {
            string callContextParms = String.Empty;

            // These are the additional call context fields that our task uses: (need to do this for AP tasks only for now)
            try
            {
                _mutexNameGuid = Guid.NewGuid().ToString();

                callContextParms = string.Format(
                                    "AP_VENDOR=\"{0}\"{1}AP_INVOICE=\"{2}\"{3}MUTEX_NAME=\"{4}\"{5}APPLICATION_NAME=\"{6}\"{7}"
                                  + "NEW_INVOICE_FILENAME=\"{8}\"{9}HISTORY_INVOICE_FILENAME=\"{10}\"",
                                    vendorId, _DM_AP_LAUNCH_DELIM, invoiceId, _DM_AP_LAUNCH_DELIM,
                                    _mutexNameGuid, _DM_AP_LAUNCH_DELIM, DM_APP_NAME, _DM_AP_LAUNCH_DELIM,
                                    _docState.NewNamedFile, _DM_AP_LAUNCH_DELIM, _docState.HistoryNamedFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                callContextParms = String.Empty;
            }

            VerboseTrace.WriteLine(null, "CallContext parameters: {0}", callContextParms);
            return callContextParms;
        }

        /// <summary>
        /// Function called when we should show the wait message.
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void ShowWaitProgress(object o, EventArgs e)
        {
            WaitProgress.ShowDialog(new WorkerDelegate(WaitForAPToShutDown), "Connected to Accounts Payable...", InnerControl);
            EnableDesktopWindow(true);

            UpdateUIAfterAPLaunchComplete();
        }

        private void RemoveMessageFilter(object o, EventArgs e)
        {
            Application.RemoveMessageFilter(this._msgFilter);
        }

        /// <summary Accessor for the vendor ID control in the generated control >
        /// <see cref="" Vendor ID as a string >
        /// </summary>
        private string VendorCtrlValue
        {
            get
            {
                string val = "";
                if (_vendorCtrl != null)
                {
                    val = _vendorCtrl.Value;
                }
                return val;
            }
            set
            {
                if (_vendorCtrl != null)
                {
                    _vendorCtrl.Value = value;
                }
            }
        }

        /// <summary Accessor for the invoice ID control in the generated control >
        /// <see cref="" Invoice ID as a string >
        /// </summary>
        private string InvoiceCtrlValue
        {
            get
            {
                string val = "";
                if (_invoiceNumCtrl != null)
                {
                    val = _invoiceNumCtrl.Value;
                }
                return val;
            }
            set
            {
                if (_invoiceNumCtrl != null)
                {
                    _invoiceNumCtrl.Value = value;
                }
            }
        }

        /// <summary>
        /// Function called when the AP shutdown event is fired.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void WaitForAPToShutDown(object sender, WorkerEventArgs args)
        {
            _waitForAPToShutDownEvent.WaitOne();    // Wait for AP invoice task to signal it has completed successfully
            VerboseTrace.WriteLine(null, "AP shut down!");

            // Wait for AP DLL refresh to complete successfully (set via message board) - added for 2.2 
            if (!_ServerProcessingCompleteEvent.WaitOne(GetServerSideProcessingTimeout(), false))
            {
                // We timed out waiting for AP cancelling or link - show message to user and cleanup
                MessageBox.Show(this.InnerControl, "DocuVault update of invoice did not finish in a timely manner.", 
                    "Document Management",  MessageBoxButtons.OK, MessageBoxIcon.Error);
                _serverResponse.MessageStatus = "Error";

                ProxyFactory.LocalMessageBoardTargetCache.RemoveRunningTarget("APMessageProcessingComplete", this);

                InnerControl.BeginInvoke(new EventHandler(this.RemoveMessageFilter),
                    new object[] { this, new EventArgs() });
            }

            ProxyFactory.LocalMessageBoardTargetCache.RemoveRunningTarget("APMessageProcessingComplete", this);
        }

        /// <summary>
        /// Enable/disable the desktop window
        /// </summary>
        /// <param name="enabled">
        ///     If true, enable the desktop window
        ///     If false, disable the desktop window
        /// </param>
        private void EnableDesktopWindow(bool enabled)
        {
            IAppShell appShell = ParentCodingPane.AppShell;
            Win32Window appShellWindow = new Win32Window((IntPtr) appShell.WindowHandle);
            appShellWindow.EnableWindow(enabled);
        }
        
        /// <summary>
        /// Check if the current data folder matches the data folder that the doc being uploaded is linked with.
        /// </summary>
        /// <returns>True if the datafolders match or if the document being uploaded isn't linked</returns>
        private bool VerifyDataFolderMatchesForLinkedDoc(bool displayResult)
        {
            bool bDataFoldersMatch = true;
            try 
            {
                if (_apDoc.Document.Linked)
                {        
                    Sage.DocumentManagement.Business.ServiceState currentFolderServiceState = _apDoc.Document.ConfigMediator.ServiceManager.ServiceState;
                    if (null != currentFolderServiceState)
                    {
                        string currentDataFolderID = (string) currentFolderServiceState.GetValue("DataFolderID", ServiceStateScope.Account);
                        string docsDataFolderID = _apDoc.Document.DataFolderID;

                        // If the two data folders IDs don't match then the source
                        // server can't have been the account server and vice versa.
                        bDataFoldersMatch = (currentDataFolderID == docsDataFolderID);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonUIFunctions.FormattedMessageBox(InnerControl, "Could not verify data folder:  {0}.", ex.Message, "Document Management", MessageBoxIcon.Error);
                bDataFoldersMatch = false;
            }

            // Prompt the user to open up the correct data-folder
            if (!bDataFoldersMatch)
            {
                if (displayResult)
                {
                    MessageBox.Show(InnerControl, "The current data folder does not match the data folder for which this document or batch was associated with the specified AP Invoice.\n" +
                                                         "Please close this task and select the correct data folder.", "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return bDataFoldersMatch;
        }


        /// <summary>
        /// Ensure a document is not already associated with given Vendor and Invoice Id (does not include self)
        /// </summary>
        private bool VerifyDocNotAlreadyAssocWithInvoice(string vendorId, string invoiceId)
        {
            bool bAssoc = true;
            try 
            {
                // If the doc being linked is already associated with a different invoice, just return false.
                if ( _apDoc.IsAssociatedWithInvoice(vendorId, invoiceId))
                {
                    string sMsg = String.Format(
                        "An AP Invoice document type is currently linked with " +
                        "\nthis invoice. If you want to associate this new document " +
                        "\nwith invoice {0} for vendor {1}, you must first " +
                        "\nunlink the existing document before you can continue.",
                        invoiceId, vendorId);
                    MessageBox.Show(InnerControl, sMsg, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bAssoc = false;
                }

            }
            catch(Exception ex)
            {
                CommonUIFunctions.FormattedMessageBox(InnerControl, "Could not verify whether document already exists:  {0}.", ex.Message, "Document Management", MessageBoxIcon.Error);
                bAssoc = false;
            }
            return bAssoc;
        }

        /// <summary>
        /// Determines whether the current data folder is on the AP server - through msg board. 
        /// </summary>
        /// <returns>true if the current data folder is on the AP server</returns>
        private bool VerifyDataFolderOnAcctServer()
        {
            bool bDatafolderOnAcctServer = true;
            try
            {
                Sage.DocumentManagement.Business.ServiceState currentFolderServiceState = _apDoc.Document.ConfigMediator.ServiceManager.ServiceState;
                if (null != currentFolderServiceState)
                {
                    // We need to pass the database, which is the account name, when calling msg board.  The
                    // message board will go to the accounting server and return the data folder ID that 
                    // is on the account.  If the device parameter is not the accounting server, a Message
                    // Response Exception will be thrown and caught.
                    AccountingConnectionInfo connInfo = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
                    string database = connInfo.Database;
                    DMMessageHelper.VerifyDataFolder(database);
                }
                else
                {
                    MessageBox.Show(InnerControl, 
                        "The data folder could not be found."
                        + "\nClose Document Management. Then select File > Data Folder > Open Data Folder to open a data folder on the Accounting server."
                        + "\nIf a data folder is not available on the Accounting server, contact your system administrator for assistance.",
                        "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bDatafolderOnAcctServer = false;
                }
            }
            catch (MessageResponseErrorException)
            {
                MessageBox.Show(InnerControl,
                    "The current data folder is not on the Accounting server."
                    + "\nClose Document Management. Then select File > Data Folder > Open Data Folder to open a data folder on the Accounting server."
                    + "\nIf a data folder is not available on the Accounting server, contact your system administrator for assistance.",
                    "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
                bDatafolderOnAcctServer = false;
            }

            return bDatafolderOnAcctServer;
        }

        /// <summary>
        /// Determines whether the current document is still 'linked'.
        /// </summary>
        /// <returns>true if the current document is still linked</returns>
        private bool VerifyDocumentIsStillLinked()
        {
            bool bDocLinked = true;
            if (_apDoc.Document.Linked && (_apDoc.IsDocumentStillLinked() == false))
            {
                MessageBox.Show(InnerControl, "Cannot launch AP - another user has unlinked this document.", 
                                "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                RefreshDocument();
                bDocLinked = false;
            }
            return bDocLinked;
        }

        /// <summary>
        /// Refreshed the document - updating the coding pane and UI.
        /// </summary>
        private void RefreshDocument()
        {
            _apDoc.Document.PopulateCurrentIndexes();
            // This a little weird because ApCodingPane class is derived off of Classification, not
            // off CodingPane, so we can't call this.CodingPane.RefreshCodingPaneIndex - because it
            // doesn't exist.  
            ParentCodingPane.RefreshIndexControls(false, true);
            ParentCodingPane.UpdateUI();
        }

        /// <summary>
        /// Refreshes the document.
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void RefreshDocumentThreadMethod(object o, EventArgs e)
        {
            RefreshDocument();
        }

        /// <summary>
        /// Helper function to show an error message.
        /// </summary>
        /// <param name="message"></param>
        private void DisplayErrorFromServerUpdate(string message)
        {
            CommonUIFunctions.FormattedMessageBox(InnerControl, "An exception occurred when trying to update DocuVault:  {0}.", message, "Document Management", MessageBoxIcon.Error);
        }

        /// <summary>
        /// Updates the document and UI according to the status AP reported.
        /// </summary>
        private void UpdateUIAfterAPLaunchComplete()
        {
            switch (_serverResponse.MessageStatus)
            {
                case "Success":
                    LinkWithAPInvoice();        // Link the document with the AP Invoice
                    break;

                case "Canceled":
                    ProcessCancelMessageOnCancelOrError();
                    break;

                case "Error":
                    ProcessCancelMessageOnCancelOrError();

                    // if no message was sent just return, no need to popup dialog
                    if (_serverResponse.MessageResponseMTD.Length > 0)
                    {
                        MessageResponseCollection messageStatus = new MessageResponseCollection(_serverResponse.MessageResponseMTD);
                        string formattedMessage = messageStatus.FormattedErrorString;

                        if (formattedMessage.Length > 0)
                        {
                            DisplayErrorFromServerUpdate(formattedMessage);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Links the document with the AP Invoice specified in the serverResponse.
        /// </summary>
        private void LinkWithAPInvoice()
        {
            try
            {
                _docState.IsInvoiceNewlyLinked = !_apDoc.Document.Linked;
                _apDoc.Link(_serverResponse.NewVendorId, _serverResponse.NewInvoiceId, _docState.NewNamedFile, _docState.HistoryNamedFile);
                // Populate the indexes (with AP index changes). ClassificationPane synchronizes with
                // DocumentManager, and gets the link state and AP indexes updated.
                RefreshDocument();
            }
            catch (Exception ex)
            {
                CommonUIFunctions.FormattedMessageBox(InnerControl, "An error occurred when trying to link with an AP invoice:\n{0}", ex.Message, "Document Management", MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets up delegates in case we need to update the UI due to cancelation.
        /// </summary>
        private void ProcessCancelMessageOnCancelOrError()
        {
            if (_apDoc.Document.Linked)
            {
                InnerControl.BeginInvoke(new EventHandler(this.RefreshDocumentThreadMethod), new object[] { this, new EventArgs() });
            }
            else
            {
                ParentCodingPane.UpdateUI();
            }
        }

        #region AppLink Notification
        /// <summary>
        /// Add the running targets that DM is interested in
        /// </summary>
        private void AddRunningTargets()
        {
            IAppShell appShell = ParentCodingPane.AppShell;
            appShell.LocalMessageBoard.TargetCache.AddRunningTarget(DESKTOP_TASK_ENABLE_APPSHELL_WIN, this);
            appShell.LocalMessageBoard.TargetCache.AddRunningTarget(DESKTOP_TASK_FAILED_TO_START, this);

            appShell.LocalMessageBoard.TargetCache.AddRunningTarget(DESKTOP_TASK_COMPLETED, this);
            appShell.LocalMessageBoard.TargetCache.AddRunningTarget(DESKTOP_TASK_NOT_COMPLETED, this);
        }

        /// <summary>
        /// Remove the running targets that DM is interested in.
        /// This is usually done for scalability to get rid of targets that are no longer needed.
        /// </summary>
        private void RemoveRunningTargets()
        {
            IAppShell appShell = ParentCodingPane.AppShell;
            appShell.LocalMessageBoard.TargetCache.RemoveRunningTarget(DESKTOP_TASK_ENABLE_APPSHELL_WIN, this);
            appShell.LocalMessageBoard.TargetCache.RemoveRunningTarget(DESKTOP_TASK_FAILED_TO_START, this);

            appShell.LocalMessageBoard.TargetCache.RemoveRunningTarget(DESKTOP_TASK_COMPLETED, this);
            appShell.LocalMessageBoard.TargetCache.RemoveRunningTarget(DESKTOP_TASK_NOT_COMPLETED, this);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// When the changed status save button has changed.
        /// </summary>
        /// <param name="Enabled"></param>
        private void OnChangeSaveButtonStatus(out bool Enabled)
        {
            bool bEnabled = true;
            if (_apDoc.Document != null)
            {
                // If the document is not linked, disable the Save button so dubious 
                // values don't creep in.
                if (!_apDoc.Document.Linked)
                {
                    bEnabled = false;
                }
            }
            Enabled = bEnabled;
        }

        /// <summary>
        /// When the route button status has changed.
        /// </summary>
        /// <param name="Enabled"></param>
        private void OnChangeRouteButtonStatus(out bool Enabled)
        {
            bool bEnabled = false;
            if (_apDoc.Document != null)
            {
                // Only enable the Route button when the document is linked, so dubious 
                // values can't contaminate the process.
                if (_apDoc.Document.Linked)
                {
                    bEnabled = true;
                }
            }
            Enabled = bEnabled;
        }

        /// <summary>
        /// When an event is triggered before the save button is finished.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBeforeSave(object sender, EventArgs e)
        {
            // fires for both save and route

            // We need to bring our state in line with the AP invoice
            if (_apDoc.Document.Linked)
            {
                _apDoc.UpdateDMDocumentWithLatestAPInvoiceValues();
            }
        }

        /// <summary>
        /// When we change the invoice ID text box, notify the Invoice Details button
        /// to redraw.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInvoiceTextChanged(object sender, EventArgs e)
        {
            DrawInvoiceDetailsButton();
        }

        /// <summary>
        /// When we change the value in the combo box, notify the Invoice Details button
        /// to redraw.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox_SelectionChangeCommitted(System.Object sender, System.EventArgs e)
        {
            DrawInvoiceDetailsButton();
        }

        #region AP Dll Launch Event handlers

        /// <summary>
        /// The user perfectly valid user has attempted to create an invoice that already exists.
        /// Present them with an option to link the pending invoice.
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="InvoiceId"></param>
        /// <param name="Link"></param>
        private void OnPromptToLink(string vendorId, string InvoiceId, out bool Link)
        {
            DialogResult response = MessageBox.Show(InnerControl,
                String.Format("Invoice {0} for vendor {1} already exists.\nDo you want to link this document with the existing invoice?",
                InvoiceId, vendorId), "Document Management", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            Link = (response == DialogResult.Yes);
        }

        /// <summary>
        /// If we've have detected that DM needs to be upgraded across all of the data
        /// folders it's now using.
        /// </summary>
        private void OnDataNeedsUpgrading()
        {
            MessageBox.Show(InnerControl,
                "You must first upgrade the files in the current \n" +
                "data folder and other data folders. \n\n"+
                "To upgrade from the Tasks pane, double-click \n" +
                "the Sage Solvinor Office\\Common Tasks\\Tools\\ \n" +
                "Upgrade Files task. \n\n" +
                "When upgrading the files, select the \n" +
                "“Force file upgrades” check box.",
                "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// If the user attempts to open a pending invoice that exists in a different accounting period,
        /// the user will be given this message
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="InvoiceId"></param>
        private void OnInvoiceAlreadyLinkedMsg(String vendorId, String InvoiceId)
        {
            MessageBox.Show(InnerControl,
                String.Format("You can view only pending invoices in Document Management.\n" +
                "To view the details of completed invoice {0} for vendor {1}, use an Accounts Payable inquiry.",
                InvoiceId, vendorId), "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// No security permissions to create and edit AP Invoices.
        /// </summary>
        private void OnCreateSecurityError()
        {
            MessageBox.Show(InnerControl, 
                "You do not have Sage Solvinor Office Security permissions\n" +
                "to create invoices through Document Management. Contact your\n" +
                "system administrator to have your security permissions changed.",
                "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// No security to edit (not create) and AP Invoices.
        /// </summary>
        private void OnEditSecurityError()
        {
            MessageBox.Show(InnerControl,
                "This invoice is already linked.  You do not \n" +
                "have Sage Solvinor Office Security permissions \n" +
                "to edit invoices through Document Management. \n" + 
                "Contact your system administrator to have \n" +
                "your security permissions changed.",
                "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }


        /// <summary>
        /// User attempted to open a pending invoice without security permissions to link.
        /// </summary>
        /// <param name="sVendorID"></param>
        /// <param name="sInvoiceNum"></param>
        private void OnLinkSecurityError(String sVendorID, String sInvoiceNum)
        {
            String sMsg = String.Format("Invoice {0} for vendor {1} already exists; however, you do not have " +
                                        "\nSage Solvinor Office Security permissions to link existing invoices "  +
                                        "\nthrough Document Management. Contact your system administrator " +
                                        "\nto have your security permissions changed.", sInvoiceNum, sVendorID);
            
            MessageBox.Show(InnerControl, sMsg, ("Document Management"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// An unhandled exception occurred so display a message, if some error and log it.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="stacktrace"></param>
        private void OnUnknownException(string message, string stacktrace)
        {
            string msg = String.Format("An error occurred when trying to launch AP:\n{0}", message);
            string logMsg = String.Format("{0}\nStack Trace:\n{1}", msg, stacktrace);
            DmBaseException.LogError(logMsg);

            MessageBox.Show(InnerControl, msg, ("Document Management"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion
        #region Button events
        /// <summary>
        /// Handler for when the user clicks on the 'Invoice Details'
        /// or 'Link' button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmdInvoiceDetails_Click(object sender, System.EventArgs e)    // Click event - click on 'Link' button
        {
            this.InnerControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                LaunchAP(VendorCtrlValue, InvoiceCtrlValue);
            }
            catch (Exception ex)
            {
                CommonUIFunctions.FormattedMessageBox(InnerControl, "Could not launch AP task:  {0}.", ex.Message, "Document Management", MessageBoxIcon.Error);
            }
            finally
            {
                InnerControl.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Handler for when the user clicks 'Unlink'
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmdUnlink_Click(object sender, System.EventArgs e)  // Click event - click on 'Unlink' button
        {
            try
            {
                if (!_apDoc.IsDocumentStillLinked())
                {
                    // Show an error message and prevent the user from going into
                    // AP and deleting the linked document - in case another user
                    // already did a 'delete' from AP.
                    MessageBox.Show(InnerControl, "Another user has already unlinked this document.", 
                        "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    RefreshDocument();
                    return;
                }

                bool bDataFoldersMatch = VerifyDataFolderMatchesForLinkedDoc(false);

                this.InnerControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                APDMSecurity apSecurity = new APDMSecurity();
                APEntityHelper helper = new APEntityHelper(VendorCtrlValue, InvoiceCtrlValue, _docState.NewNamedFile, _docState.HistoryNamedFile, false);

                Sage.DocumentManagement.Business.CypressAdapter.CypressControlTypes controlType =
                    _apDoc.Document.DocAdapter.GetCypressAdapter().GetControlType();
                PayableInvoices.InvoiceTable.StateType apInvoiceState = helper.GetAPInvoiceState();

                // We allow the removal of Pending Invoices that have no entries.
                //   (Empty, no lines? OffHold, done deal.)
                // If we have a 'My Entries' State we offer removal through a message 
                // box with a check box w/ specific wording (depending on what
                // type we are messing with).
                // If we have a 'Posted' 'Approved' or 'Paid' invoice, we display
                // a different message that indicates we cannot delete it but
                // remove the association between it and the DocuVault document.
                string sDocType     = (controlType == Sage.DocumentManagement.Business.CypressAdapter.CypressControlTypes.Scan ? "Batch" : "Document");

                string sDisplayMessage = String.Format("This {0} is linked to an Accounts Payable (AP) invoice. Do you want to unlink this document?", sDocType.ToLower());

                Sage.Windows.Forms.Shared.MessageWithCheckBoxOption messageWithCheckBoxOption = new MessageWithCheckBoxOption();

                bool bCheckInvExist = (apSecurity.HasDeletePendingClearance && (apInvoiceState == PayableInvoices.InvoiceTable.StateType.Collected) && bDataFoldersMatch);

                DialogResult unlinkResult = messageWithCheckBoxOption.DisplayDialog(InnerControl, bCheckInvExist, sDisplayMessage, "&Delete the associated pending invoice", SystemIcons.Question, "Document Management");
                // Start unlink process
                if (unlinkResult == DialogResult.Yes)
                {
                    // Only 'Enable' the delete button if the DM security allow for deleting AP invoices.
                    if (bCheckInvExist && messageWithCheckBoxOption.OptionChecked)
                    {
                        helper.DeleteAPInvoice();
                    }
                    // Unlink the document 
                    _apDoc.Document.Unlink();

                    ParentCodingPane.RefreshIndexControls(false, true);
                    ParentCodingPane.UpdateUI();
                    ParentCodingPane.ForceSave();
                }
            }
            catch (DmUpgradeDataException)
            {
                OnDataNeedsUpgrading();
            }
            catch (Exception ex)
            {
                CommonUIFunctions.FormattedMessageBox(InnerControl, "Could not un-link document:  {0}.", ex.Message, "Document Management", MessageBoxIcon.Error);
                return;
            }
            finally
            {
                InnerControl.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }
        #endregion

        /// <summary>
        /// Set some of the old help settings so help works the way it did before the changes.
        /// (Channel help).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void APCustomUserControl_Load(object sender, System.EventArgs e)
        {
            // we put a value into the help page so that we get the small yellow icon to load

            ParentCodingPane.CodingPaneHelpProvider.SetHelpFile(_innerControl.CmdInvoiceDetails, null);
            ParentCodingPane.CodingPaneHelpProvider.SetHelpPage(_innerControl.CmdInvoiceDetails, "Classification_APInvoiceDetailsButton.htm");

            ParentCodingPane.CodingPaneHelpProvider.SetHelpFile(_innerControl.CmdUnlink, null);
            ParentCodingPane.CodingPaneHelpProvider.SetHelpPage(_innerControl.CmdUnlink, "Classification_UnlinkButton.htm");
        }

        #region ReceiveMessage AP Launch Messages
        /// <summary>
        /// When AP has made it to actually launching, and then is in its startup phase.
        /// </summary>
        private void OnAPStarted()
        {
            // show the wait progress
            _innerControl.BeginInvoke(new EventHandler(this.ShowWaitProgress),
                new object[] { this, new EventArgs() });
            _APLaunchedSuccessfully = true;
        }

        /// <summary>
        /// Task has finished processing the invoice and posted its final results, signal ready for updating
        /// from AP to the DM document in event queue
        /// </summary>
        private void OnAPMessageProcessingComplete(MessageTypeDescriptorReader reader)
        {
            string mutex = (reader["MutexID"] == null) ? "" : reader["MutexID"];
            string debugMsg = String.Format("Expected mutex name: {0} Received mutex name: {1}", _mutexNameGuid, mutex);
            VerboseTrace.WriteLine(null, debugMsg);

            if (_mutexNameGuid == mutex)    // Task has finished processing the invoice
            {
                string status = reader["Status"];
                _serverResponse.MessageStatus = (status != null) ? status : "";

                string updateResponse = (reader["UpdateResponse"] == null) ? "" : reader["UpdateResponse"];
                _serverResponse.MessageResponseMTD = Sage.Diagnostics.XmlStringEscape.UnEscape(updateResponse);

                string vendorId = (reader["Vendor"] == null) ? "" : reader["Vendor"];
                string invoiceId = (reader["Invoice"] == null) ? "" : reader["Invoice"];
                _serverResponse.NewVendorId = Sage.Diagnostics.XmlStringEscape.UnEscape(vendorId);
                _serverResponse.NewInvoiceId = Sage.Diagnostics.XmlStringEscape.UnEscape(invoiceId);

                _ServerProcessingCompleteEvent.Set();

                // We might already be at the AP Complete stage - this means we didn't get a chance to
                // call UpdateUIAfterAPLaunchComplete because we were waiting for _ServerProcessingCompleteEvent,
                // so if AP has been launched, we call UpdateUIAfterAPLaunchComplete to update the UI - otherwise
                // OnAPStarted will do it for us.
                if (!_APLaunchedSuccessfully)
                {
                    UpdateUIAfterAPLaunchComplete();
                }

                InnerControl.BeginInvoke(new EventHandler(this.RemoveMessageFilter),
                    new object[] { this, new EventArgs() });
            }
        }

        /// <summary>
        /// Task failed to start.
        /// </summary>
        private void OnAPFailedToStart()
        {
            ProcessCancelMessageOnCancelOrError();
            RemoveRunningTargets();

            ProxyFactory.LocalMessageBoardTargetCache.RemoveRunningTarget("APMessageProcessingComplete", this);

            InnerControl.BeginInvoke(new EventHandler(this.RemoveMessageFilter),
                new object[] { this, new EventArgs() });
        }

        /// <summary>
        /// Successful completion
        /// </summary>
        private void OnAPTaskCompleted()
        {
            EnableDesktopWindow(false);
            _waitForAPToShutDownEvent.Set();
            RemoveRunningTargets();
        }

        /// <summary>
        /// Incomplete completion
        /// </summary>
        private void OnAPTaskNotCompleted()
        {
            EnableDesktopWindow(false);
            _serverResponse.MessageStatus = "Error";

            _waitForAPToShutDownEvent.Set();
            _ServerProcessingCompleteEvent.Set();

            ProcessCancelMessageOnCancelOrError();
            RemoveRunningTargets();

            ProxyFactory.LocalMessageBoardTargetCache.RemoveRunningTarget("APMessageProcessingComplete", this);

            InnerControl.BeginInvoke(new EventHandler(this.RemoveMessageFilter),
                new object[] { this, new EventArgs() });
        }

        #endregion // ReceiveMessage Method

        /// <summary>
        /// Receive the message back from AP and interpret what actions to take.
        /// </summary>
        /// <param name="xmlTypeDescriptor"></param>
        /// <param name="argument"></param>
        public void ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);

            // Successfully launched AP
            if (reader.MessageId == DESKTOP_TASK_ENABLE_APPSHELL_WIN)
            {
                VerboseTrace.WriteLine(null, "Received Task.EnabledAppShellWindow");
                OnAPStarted();
            }
            // AP task failed to start
            else if (reader.MessageId == DESKTOP_TASK_FAILED_TO_START)
            {
                VerboseTrace.WriteLine(null, "Received TaskFailedToStart");
                OnAPFailedToStart();
            }
            // AP task successfully completed
            else if (reader.MessageId == DESKTOP_TASK_COMPLETED)
            {
                VerboseTrace.WriteLine(null, "Received TaskCompleted");
                OnAPTaskCompleted();
            }
            // AP task didn't complete
            else if (reader.MessageId == DESKTOP_TASK_NOT_COMPLETED)
            {
                VerboseTrace.WriteLine(null, "Received TaskNotCompleted");
                OnAPTaskNotCompleted();
            }
            // Data updates are available for DM
            else if (reader.MessageId == "APMessageProcessingComplete")
            {
                VerboseTrace.WriteLine(null, "Received APMessageProcessingComplete");
                OnAPMessageProcessingComplete(reader);
            }
        }

        #endregion
    }
}
