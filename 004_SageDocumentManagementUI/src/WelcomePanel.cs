/*
 * Shows the wizard's introduction page: a bold header docked at the top and three labels of fixed
 * text, with no input and no state of its own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Welcome Panel UserControl: the introduction page of the setup wizard.
	/// </summary>
	public class WelcomePanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lblHeader;

		#region public members
		public WelcomePanel()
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
		/// this method initializes the welcome panel
		/// </summary>
		private void InitializeComponent()
		{
			this.lblHeader = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(544, 40);
			this.lblHeader.TabIndex = 4;
			this.lblHeader.Text = "        Introduction";
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(31, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(448, 23);
			this.label1.TabIndex = 5;
			this.label1.Text = "Welcome to the Document Management Setup Wizard.";
			// 
			// label2
			// 
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(31, 72);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(472, 56);
			this.label2.TabIndex = 6;
			this.label2.Text = "This wizard helps you choose the documents you keep in the DocuVault, the operato" +
				"rs who work with them and their privileges, operator groups, and the e-mail se" +
				"ttings used to notify them.";
			// 
			// label3
			// 
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label3.Location = new System.Drawing.Point(31, 136);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(472, 40);
			this.label3.TabIndex = 7;
			this.label3.Text = "To continue, click [Next]. You can click [Finish Later] at any time to save your " +
				"choices and come back to the wizard.";
			// 
			// WelcomePanel
			// 
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblHeader);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "WelcomePanel";
			this.Size = new System.Drawing.Size(544, 296);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.ResumeLayout(false);
		}
		
		#region event handlers
		/// <summary>
		/// this method handles the Visible change event for the control
		/// </summary>
		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			if (Visible)
			{
				// Each time the page is shown, it scrolls back so the docked header is in view, as
				// PrivilegedOperatorPanel also does.
				ScrollControlIntoView(lblHeader);
			}
		}
		#endregion
		#endregion
	}
}
