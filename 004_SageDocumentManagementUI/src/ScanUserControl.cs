using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Sage.DocumentManagement.Business;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Summary description for ScanUserControl.
	/// </summary>
	public class ScanUserControl : System.Windows.Forms.UserControl
	{
		#region Private Members

		private AxCYPRESSSCANLib.AxCypressScan scanOcx;
		private CypressAdapter _cypressAdapter;

		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ScanUserControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Adapt the control after initialization
			InitializeAdapter();
			
			//Remove the Security tabs.
			scanOcx.HideSecTabs = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			ResourceManager resources = new ResourceManager(typeof(ScanUserControl));
			this.scanOcx = new AxCYPRESSSCANLib.AxCypressScan();
			((System.ComponentModel.ISupportInitialize)(this.scanOcx)).BeginInit();
			this.SuspendLayout();
			//
			// scanOcx
			//
			this.scanOcx.Dock = System.Windows.Forms.DockStyle.Fill;
			this.scanOcx.Enabled = true;
			this.scanOcx.Name = "scanOcx";
			this.scanOcx.OcxState = ((System.Windows.Forms.AxHost.State)resources.GetObject("scanOcx.OcxState"));
			this.scanOcx.Size = new System.Drawing.Size(576, 400);
			this.scanOcx.TabIndex = 0;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.scanOcx});

			//
			// ScanUserControl
			//
			this.Name = "ScanUserControl";
			this.Size = new System.Drawing.Size(576, 400);
			((System.ComponentModel.ISupportInitialize)(this.scanOcx)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Private Methods

		private void InitializeAdapter()
		{
			_cypressAdapter = new CypressAdapter(scanOcx);
		}

		#endregion Private Methods

		#region Public methods
		public CypressAdapter CypressAdapter
		{
			get{return _cypressAdapter;}
		}

		#endregion Public methods

	}
}
