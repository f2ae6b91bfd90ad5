/*
 * Non-modal progress form driven by IndexUpdater. The work runs on the same thread, so the form
 * only repaints and handles clicks when the ProgressText setter calls DoEvents. The Cancel button,
 * the Escape key and the close box all end up in On_Closing. That handler either refuses to close
 * or asks for confirmation, then sets the Cancelled flag that IndexUpdater polls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Tools.DMIndexUpdater
{
	/// <summary>
	/// This dialog simply displays progress with a progress bar and a cancel button.
	/// </summary>
	public class SimpleProgressDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar	progressBar1;
		private System.Windows.Forms.Label			lblStatus;
		private System.Windows.Forms.Button			cmdCancel;
		
		///<summary>
		/// Private members
		///</summary>
		private bool								_cancelled					= false;
		/// <summary>
		/// When false, the cancel button is hidden and every close attempt is refused.
		/// </summary>
		private bool								_allowCancel				= false;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Sets members.
		/// </summary>
		/// <param name="allowCancel">If the dialog has a cancel button.</param>
		public SimpleProgressDialog(bool allowCancel)
		{
			// needs to be called before InitializeComponent
			_allowCancel					= allowCancel;

			// Required for Windows Form Designer support
			InitializeComponent();

			// apply object to form
			if (!allowCancel)
				cmdCancel.Visible			= false;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SimpleProgressDialog));
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.lblStatus = new System.Windows.Forms.Label();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(8, 32);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(376, 23);
			this.progressBar1.TabIndex = 0;
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(8, 8);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(376, 16);
			this.lblStatus.TabIndex = 1;
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(159, 64);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// SimpleProgressDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(392, 96);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "SimpleProgressDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DMIndexUpdater";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.On_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		#region Public methods and properties

		/// <summary>
		/// Increments the progress counter.
		/// </summary>
		/// <param name="value">algebraic value to add to the counter</param>
		public void IncrementCounter(int value)
		{
			// ProgressBar.Increment clamps the value at Maximum, so extra increments leave the bar
			// full.
			progressBar1.Increment(value);
		}

		/// <summary>
		/// Changes the maximum of the progress bar
		/// </summary>
		public int ProgressMaximum
		{
			set
			{
				progressBar1.Maximum	= value;
			}
		}

		/// <summary>
		/// Changes the text of the text above the progress bar
		/// </summary>
		public string ProgressText
		{
			set
			{
				// Pumps pending messages before the label changes, so a queued Cancel click is
				// handled here.
				Application.DoEvents();
				lblStatus.Text			= value;
			}
		}

		/// <summary>
		/// Returns true if cancelled.
		/// </summary>
		public bool Cancelled
		{
			get
			{
				return _cancelled;
			}
		}

		#endregion

		#region Handler for cancel button

		private void On_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            // only show the cancel confirmation dialog if we are allowing cancel
            // don't allow us to close if we are not allowing cancel
            if (!_allowCancel)
            {
                // This also blocks the title-bar close box, not just the hidden button.
                e.Cancel = true;
                return;
            }

			DialogResult res = MessageBox.Show("Are you sure you want to cancel?", IndexUpdater.MsgAppTitle, MessageBoxButtons.YesNo);
			if (res == DialogResult.No)
			{
				e.Cancel = true;
			}
			// True only when the user confirmed; answering No sets it to false.
			_cancelled = !e.Cancel;
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Close raises Closing, so On_Closing decides whether the form actually closes and
			// cancels.
			Close();
		}

		#endregion

	}
}
