/*
 * Shows a small fixed dialog with a message label and an animated image, with the wait cursor set
 * over the whole form. The constructor loads the image from an embedded resource. Load starts the
 * animation. Each frame change invalidates the form so that OnPaint draws the next frame. Closed
 * stops the animation and disposes the bitmap. Frame-change callbacks can arrive off the UI
 * thread, so they are marshalled onto it before the form is invalidated.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Sage.DocumentManagement.UI
{
	internal class WaitProgressForm : System.Windows.Forms.Form
	{
		private Bitmap _animatedImage;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components = null;
		public WaitProgressForm(string label)
		{
			InitializeComponent();
			// This Bitmap constructor looks the image up as a manifest resource, scoped by this
			// type's namespace and assembly.
			_animatedImage = new Bitmap(GetType(), "wait.gif");
            label1.Text = label;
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
			base.Dispose (disposing);
		}

		/// <summary>
		/// This event occurs when the current frame in an animated image has changed.
		/// This gets called every time the next frame should be displayed
		/// </summary>
		private void OnFrameChanged(object o, EventArgs e)
		{

			// Force a call to OnPaint.
			if (InvokeRequired)
			{
				// ImageAnimator raises frame changes on its own thread, so the same handler is
				// reposted to the UI thread without blocking the animator.
				BeginInvoke(new EventHandler(OnFrameChanged), new Object[] {o, e});	
			}
			else
			{
				Invalidate();
			}
	
		}

		/// <summary>
		/// This event occurs whenever the animation frame gets redrawn.
		/// This just draws the current image.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// get the current frame
			ImageAnimator.UpdateFrames();

			// The image is drawn at (8, 8), which is left of the label that starts at x = 56.
			e.Graphics.DrawImage(_animatedImage, new Point(8, 8));
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(56, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(296, 16);
            this.label1.TabIndex = 0;
            // 
            // WaitProgressForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(362, 50);
            this.ControlBox = false;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.label1});
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.WaitProgressForm_Load);
            this.Closed += new System.EventHandler(this.WaitProgressForm_Closed);
            this.ResumeLayout(false);

        }
        #endregion
        private void WaitProgressForm_Closed(object sender, System.EventArgs e)
        {
            // Tell the image to stop animating
            ImageAnimator.StopAnimate(_animatedImage, new EventHandler(OnFrameChanged));
            // Animation is stopped first so the animator no longer touches the bitmap once it is
            // disposed.
            _animatedImage.Dispose();

        }
        private void WaitProgressForm_Load(object sender, System.EventArgs e)
        {
            // CanAnimate is false for a single-frame image; that image is still painted, but no
            // frame events ever fire.
            if (ImageAnimator.CanAnimate(_animatedImage))
            {
                // Begin the animation only once.
                ImageAnimator.Animate(_animatedImage, new EventHandler(this.OnFrameChanged));
            }
        }
    }
}
