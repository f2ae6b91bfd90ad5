using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Sage.DocumentManagement.Business;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Summary description for InboxUserControl.
	/// </summary>
	public class InboxUserControl : System.Windows.Forms.UserControl
	{
		private AxCYPRESSINBOXLib.AxCypressInbox inboxOcx;
		// Required designer variable.
		private System.ComponentModel.Container components = null;
		
		// CypressAdapter instance Variable
		CypressAdapter _cypressAdapter;

		public InboxUserControl()
		{
			InitializeComponent();
			InitializeAdapter();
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
		
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InboxUserControl));
            this.inboxOcx = new AxCYPRESSINBOXLib.AxCypressInbox();
            ((System.ComponentModel.ISupportInitialize)(this.inboxOcx)).BeginInit();
            this.SuspendLayout();
            // 
            // inboxOcx
            // 
            this.inboxOcx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inboxOcx.Enabled = true;
            this.inboxOcx.Name = "inboxOcx";
            this.inboxOcx.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("inboxOcx.OcxState")));
            this.inboxOcx.Size = new System.Drawing.Size(696, 448);
            this.inboxOcx.TabIndex = 0;
            // 
            // InboxUserControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.inboxOcx});
            this.Name = "InboxUserControl";
            this.Size = new System.Drawing.Size(696, 448);
            ((System.ComponentModel.ISupportInitialize)(this.inboxOcx)).EndInit();
            this.ResumeLayout(false);

        }
		

		#endregion


		/// <summary>
		/// helper function that initializes cypress adapter
		/// </summary>
		private void InitializeAdapter()
		{
			_cypressAdapter = new CypressAdapter(inboxOcx);
		}

		/// <summary>
		/// Read only property that returns cypress adapter instance
		/// </summary>
		public CypressAdapter CypressAdapter
		{
			get { return _cypressAdapter; }
		}

	}
}
