/*
 * Hosts the inbox list and a coding pane in a borderless form. A docking helper and a
 * classification mediator connect them, and the mediator is built from the document manager passed
 * in. Classification is made available on Load. Each time the form becomes visible, the mediator's
 * document set is refreshed. CanClose and CanHide refuse while a modal child is open or when the
 * user cancels saving the classification.
 */
namespace Sage.DocumentManagement.UI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
    using Sage.DocumentManagement.UI.Utils;
    using Sage.UI.AppShell;

    public class InboxForm : System.Windows.Forms.Form, INeedAppShell
	{

        private Business.DocumentManager _dm;
        private ClassificationMediator _classificationMediator = null;
        private Sage.UI.AppShell.IAppShell _appShell = null;
        private CodingPane   codingPane;
        private InboxUserControl ucInbox;
        private DMClassifyDocking _classifyDock;        
        

        /// <summary>
        /// This button serves only as the control handed to Validations.IsModalChildShowing; it is
        /// 8×8 and sent to the back.
        /// </summary>
        private System.Windows.Forms.Button btnCheckFocus;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public InboxForm(Business.DocumentManager dm)
		{         
            _dm       = dm;            
      
            InitializeComponent();
            InitializeControls();          

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
                {
                    components.Dispose();
                }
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
            this.btnCheckFocus = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnCheckFocus
            // 
            this.btnCheckFocus.Location = new System.Drawing.Point(0, 712);
            this.btnCheckFocus.Name = "btnCheckFocus";
            this.btnCheckFocus.Size = new System.Drawing.Size(8, 8);
            this.btnCheckFocus.TabIndex = 0;
            // 
            // InboxForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(964, 724);
            this.Controls.Add(this.btnCheckFocus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "InboxForm";
            this.Text = "InboxForm";
            this.Load += new System.EventHandler(this.InboxForm_Load);
            this.VisibleChanged += new EventHandler(OnVisibleChanged);
            this.ResumeLayout(false);

        }
		#endregion

        private void InboxForm_Load(object sender, System.EventArgs e)
        {
            // The mediator was created in the constructor, so it is always set by the time Load
            // runs.
            _classificationMediator.MakeClassificationAvailable( true );
        }

		private void InitializeControls()
		{		
			ucInbox = new InboxUserControl();
            Application.DoEvents();

            // No AppShell has been assigned yet during construction, so the pane receives its
            // shell later through the AppShell setter.
            codingPane = new CodingPane  ( AppShell );            
            _classifyDock = new DMClassifyDocking ( this, ucInbox, codingPane );             
            // Saving, enabling classification and refreshing documents all go through this
            // mediator afterwards.
            _classificationMediator = new ClassificationMediator ( ucInbox.CypressAdapter, 
			                                           _classifyDock,
                                                         _dm );            
 

            btnCheckFocus.SendToBack();
        }



        public bool CanClose()
        {
            if (Validations.IsModalChildShowing(this.btnCheckFocus))
            {                
                return false;
            }
    
            // Every return code other than OperationCancelled lets the form close.
            if (_classificationMediator.SaveClassification() == Business.CypressAdapter.CypressReturnCodes.Canceled)
            {
                // Focus is returned to the form so the user can keep working on the unsaved
                // classification.
                this.Focus();
                return false;
            }

            
            return true;
        }

        public bool CanHide()
        {
            // Hiding runs the same checks as closing, so pending classification is saved or the
            // hide is refused.
            return CanClose();
        }



        #region INeedAppShell Members

        public Sage.UI.AppShell.IAppShell AppShell
        {
            get
            {
                return this._appShell;
            }
            set
            {
                this._appShell = value;

                // The coding pane is created in the constructor, so the setter can always forward
                // the shell to it.
                codingPane.AppShell = _appShell;
            }
        }

        #endregion

        /// <summary>
        /// Refresh documents.
        /// </summary>
        private void OnVisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                try
                {
                    var owner = _classificationMediator.DocumentsReference;
                    // The refresh is skipped when the mediator has no document set.
                    if (owner != null) owner.Refresh(false);
                }
                catch (Business.DmCypressAdapterException ex)
                {
                    // Adapter failures are shown in a message box rather than escaping the event
                    // handler.
                    CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
                }
            }
        }
	}
}
