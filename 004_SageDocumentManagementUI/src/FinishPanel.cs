/*
 * Last wizard page, showing fixed completion text. Its only behaviour is scrolling its header into
 * view each time it becomes visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Finish Panel UserControl
	/// </summary>
	public class FinishPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Top-docked heading reading "End".
		/// </summary>
		private System.Windows.Forms.Label lblHeader;

		#region public members
		public FinishPanel()
		{
			InitializeComponent();
		}
		#endregion

		#region protected members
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
		#endregion
		#region private methods
		/// <summary>
		/// this method initializes the finish panel
		/// </summary>
		private void InitializeComponent()
		{
			this.label23 = new System.Windows.Forms.Label();
			this.lblHeader = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label23
			// 
			this.label23.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label23.Location = new System.Drawing.Point(31, 80);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(448, 23);
			this.label23.TabIndex = 7;
			this.label23.Text = "To close this wizard, click [Finish].";
			// 
			// lblHeader
			// 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(544, 40);
			this.lblHeader.TabIndex = 4;
			this.lblHeader.Text = "        End";
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(31, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(408, 23);
			this.label1.TabIndex = 8;
			this.label1.Text = "You have successfully completed the Document Management Setup Wizard.";
			// 
			// label7
			// 
			this.label7.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label7.Location = new System.Drawing.Point(31, 104);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(472, 40);
			this.label7.TabIndex = 14;
			this.label7.Text = "After you close the wizard, you can modify your setup by selecting Document Manag" +
				"ement > Settings from the Tasks pane.";
			// 
			// FinishPanel
			// 
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label23);
			this.Controls.Add(this.lblHeader);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "FinishPanel";
			this.Size = new System.Drawing.Size(544, 296);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.ResumeLayout(false);
		}
		
		#region event handlers
		/// <summary>
		/// this method handles the Visible change event for the control
		/// This method simulates the UserControl Open event.  The UserControl Load event doesn't work because
		/// it occurrs before the UserControl is added to the tab's control collection.
		/// </summary>
		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			if (Visible)
			{
				// ScrollControlIntoView only takes effect when the control scrolls. When it does,
				// this shows the top-docked header, which is the top of the page.
				ScrollControlIntoView(lblHeader);
			}
		}
		#endregion
		#endregion
	}
}
