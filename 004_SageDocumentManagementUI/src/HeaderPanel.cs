/*
 * Banner strip, 704 by 64 pixels, showing two images from this class's resources. One image is
 * docked left and one docked right. Both picture boxes share the control's background colour, so
 * any gap between them blends in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Header Panel UserControl
	/// </summary>
	public class HeaderPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.PictureBox pctboxRightHdr;
		private System.Windows.Forms.PictureBox pctbxHeader;
		private System.ComponentModel.Container components = null;

		#region public members
		public HeaderPanel()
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
		/// this method initializes the header panel
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HeaderPanel));
			this.pctboxRightHdr = new System.Windows.Forms.PictureBox();
			this.pctbxHeader = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pctboxRightHdr
			// 
			this.pctboxRightHdr.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(156)), ((System.Byte)(173)), ((System.Byte)(214)));
			this.pctboxRightHdr.Dock = System.Windows.Forms.DockStyle.Right;
			this.pctboxRightHdr.Image = ((System.Drawing.Image)(resources.GetObject("pctboxRightHdr.Image")));
			this.pctboxRightHdr.Location = new System.Drawing.Point(216, 0);
			this.pctboxRightHdr.Name = "pctboxRightHdr";
			this.pctboxRightHdr.Size = new System.Drawing.Size(488, 64);
			this.pctboxRightHdr.TabIndex = 5;
			this.pctboxRightHdr.TabStop = false;
			// 
			// pctbxHeader
			// 
			this.pctbxHeader.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(156)), ((System.Byte)(173)), ((System.Byte)(214)));
			this.pctbxHeader.Dock = System.Windows.Forms.DockStyle.Left;
			this.pctbxHeader.Image = ((System.Drawing.Image)(resources.GetObject("pctbxHeader.Image")));
			this.pctbxHeader.Location = new System.Drawing.Point(0, 0);
			this.pctbxHeader.Name = "pctbxHeader";
			this.pctbxHeader.Size = new System.Drawing.Size(208, 64);
			this.pctbxHeader.TabIndex = 4;
			this.pctbxHeader.TabStop = false;
			// 
			// HeaderPanel
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(156)), ((System.Byte)(173)), ((System.Byte)(214)));
			this.Controls.Add(this.pctboxRightHdr);
			this.Controls.Add(this.pctbxHeader);
			this.Name = "HeaderPanel";
			this.Size = new System.Drawing.Size(704, 64);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
