/*
 * Lets the user edit the e-mail notification server, port and default sender address.
 * InitReferenceCache must be called first with a DocumentManager so the control holds its
 * EmailSettings object. Until then, showing or hiding the control leaves both the text boxes and
 * the settings untouched. Each time the control becomes visible the settings are copied into the
 * text boxes, and each time it is hidden the text boxes are written back. ValidateEmail and
 * ValidatePort are separate checks for callers to run, because the write-back itself does no
 * validation beyond skipping an unparsable port.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.UI.Utils;

namespace Sage.DocumentManagement.UI 
{
	/// <summary>
	/// Email Notification UserControl
	/// </summary>
	public class EmailNotification : System.Windows.Forms.UserControl
	{
		#region add member variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtDfltEmail;
		private System.Windows.Forms.TextBox txtEPort;
		private System.Windows.Forms.TextBox txtEServer;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds whatever dm.Settings.EmailSettings returned. It stays null until
		/// InitReferenceCache runs, and both InitEmailNotification and UpdateEmailNotification
		/// return early while it is null.
		/// </summary>
		private Sage.DocumentManagement.Business.EmailSettings _emailSettingsCache;
		private Sage.UI.Help.HelpProvider _helpProvider;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.Label lblSender;
		private System.Windows.Forms.Label lblHeader;
		#endregion
		#region public members
		/// <summary>
		/// EmailNotification class
		/// </summary>
		public EmailNotification()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because it registers help pages on the text boxes
			// and labels, which are null until InitializeComponent creates them.
			InitializeContextHelp();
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
		/// this method initializes the email notification tab of the setup wizard
		/// </summary>
		private void InitializeComponent()
		{
			this.txtDfltEmail = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.txtEPort = new System.Windows.Forms.TextBox();
			this.txtEServer = new System.Windows.Forms.TextBox();
			this.lblHeader = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.lblPort = new System.Windows.Forms.Label();
			this.lblServer = new System.Windows.Forms.Label();
			this.lblSender = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtDfltEmail
			// 
			this.txtDfltEmail.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
			this.txtDfltEmail.Location = new System.Drawing.Point(142, 150);
			this.txtDfltEmail.MaxLength = 50;
			this.txtDfltEmail.Name = "txtDfltEmail";
			this.txtDfltEmail.Size = new System.Drawing.Size(328, 20);
			this.txtDfltEmail.TabIndex = 3;
			this.txtDfltEmail.Text = "";
			// 
			// label14
			// 
			this.label14.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label14.Location = new System.Drawing.Point(30, 40);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(432, 32);
			this.label14.TabIndex = 16;
			this.label14.Text = "Enter the name and port of the server that will provide Document Management e-mai" +
				"l notification.";
			// 
			// txtEPort
			// 
			this.txtEPort.Location = new System.Drawing.Point(398, 85);
			this.txtEPort.MaxLength = 5;
			this.txtEPort.Name = "txtEPort";
			this.txtEPort.Size = new System.Drawing.Size(80, 20);
			this.txtEPort.TabIndex = 2;
			this.txtEPort.Text = "";
			this.txtEPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_txtEPort);
			// 
			// txtEServer
			// 
			this.txtEServer.AccessibleName = "Server:";
			this.txtEServer.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtEServer.Location = new System.Drawing.Point(70, 85);
			this.txtEServer.MaxLength = 100;
			this.txtEServer.Name = "txtEServer";
			this.txtEServer.Size = new System.Drawing.Size(272, 20);
			this.txtEServer.TabIndex = 1;
			this.txtEServer.Text = "";
			// 
			// lblHeader
			// 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(520, 40);
			this.lblHeader.TabIndex = 9;
			this.lblHeader.Text = "        E-mail";
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label5
			// 
			this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label5.Location = new System.Drawing.Point(30, 130);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(456, 23);
			this.label5.TabIndex = 17;
			this.label5.Text = "Enter the default e-mail address from which e-mail notifications will be sent.";
			// 
			// lblPort
			// 
			this.lblPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblPort.Location = new System.Drawing.Point(366, 88);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(32, 20);
			this.lblPort.TabIndex = 2;
			this.lblPort.Text = "Port:";
			// 
			// lblServer
			// 
			this.lblServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblServer.Location = new System.Drawing.Point(30, 88);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(40, 16);
			this.lblServer.TabIndex = 1;
			this.lblServer.Text = "Server:";
			// 
			// lblSender
			// 
			this.lblSender.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblSender.Location = new System.Drawing.Point(30, 154);
			this.lblSender.Name = "lblSender";
			this.lblSender.Size = new System.Drawing.Size(120, 23);
			this.lblSender.TabIndex = 3;
			this.lblSender.Text = "Default sender e-mail:";
			// 
			// EmailNotification
			// 
			this.Controls.Add(this.txtDfltEmail);
			this.Controls.Add(this.lblSender);
			this.Controls.Add(this.txtEPort);
			this.Controls.Add(this.txtEServer);
			this.Controls.Add(this.lblHeader);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.lblPort);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label14);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "EmailNotification";
			this.Size = new System.Drawing.Size(520, 272);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.ResumeLayout(false);

		}
		
		#region event handlers
		/// <summary>
		/// this method handles the Visible change event for the control
		/// This method simulates the UserControl Open event.  The UserControl Load event doesn't work because
		/// it occurrs before the UserControl is added to the tab's control collection.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			if (Visible)
			{
				// The control has no parent form while the constructor runs, so the help provider
				// is pointed at the real form here, once the control is shown.
				_helpProvider.Parent = ParentForm;
				InitEmailNotification();
				ScrollControlIntoView(lblHeader);
			}
			else
			{
				// Hiding the control, for example when another page is shown, is what saves the
				// edits back into the cached settings.
				UpdateEmailNotification();
			}
		}
		
		/// <summary>
		/// this method handles the key press event for the port text box.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnKeyPress_txtEPort(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{	
			// Digits and control keys such as Backspace pass through; setting Handled drops any
			// other key before it reaches the box.
			if (!(Char.IsNumber(e.KeyChar)|| Char.IsControl(e.KeyChar)))
			{
				e.Handled = true;
			}
		}
		#endregion
		#endregion
		#region public methods
		/// <summary>
		/// this method initializes the email notification with the user's current settings
		/// </summary>
		public void InitReferenceCache(DocumentManager dm)
		{
			_emailSettingsCache = dm.Settings.EmailSettings;
		}
		
		/// <summary>
		/// this method updates the email notification tab page with the user's new settings 
		/// </summary>
		public void UpdateEmailNotification()
		{
			if  (_emailSettingsCache == null)
			{
				return;
			}
			_emailSettingsCache.Server = txtEServer.Text;
			// A blank port leaves the existing Port unchanged. Text that fails to parse is also
			// ignored and keeps the old value. MaxLength 5 caps input at 99999, so Int32.Parse
			// cannot overflow; "25" becomes 25.
			if (txtEPort.Text.Trim().Length > 0) 
			{
				try
				{
					_emailSettingsCache.Port = Int32.Parse(txtEPort.Text);
				}
				catch (FormatException)
				{
				}
			}
			_emailSettingsCache.SenderEmail = txtDfltEmail.Text;
		}
		
		/// <summary>
		/// this method validates the email address
		/// </summary>
		/// <returns></returns>
		public bool ValidateEmail()
		{
			if (!Validations.ValidateEmailString(txtDfltEmail, txtDfltEmail.Text))
			{
				// On failure focus returns to the address box so the user can correct it.
				txtDfltEmail.Focus();
				return false;
			}	
			return true;
		}

		/// <summary>
		/// this method validates the port number
		/// </summary>
		/// <returns></returns>
		public bool ValidatePort()
		{
			if (!Validations.ValidateNumericEntry(txtEPort,txtEPort.Text, "Document Management"))
			{
				txtEPort.Focus();
				return false;
			}	
			return true;
		}
		#endregion
		#region private methods
		/// <summary>
		/// this method initializes email notification
		/// </summary>
		private void InitEmailNotification()
		{
			if (_emailSettingsCache == null)
			{
				return;
			}
			txtEServer.Text = _emailSettingsCache.Server;  
			// Every time the control is shown, all three boxes are overwritten from the cache; a
			// port of 25 appears as "25".
			txtEPort.Text = _emailSettingsCache.Port.ToString();
			txtDfltEmail.Text = _emailSettingsCache.SenderEmail;
			txtEServer.Focus();
		}
		/// <summary>
		/// this method is used to initilaize context messaging.
		/// </summary>
		private void InitializeContextHelp()
		{
			_helpProvider = new Sage.UI.Help.HelpProvider();
			_helpProvider.FormHelpFile = "tsPath://Accounting.Help/DMContext.chm";
			_helpProvider.Parent = ParentForm;
			// This is added to avoid unnecessary calling of serveHelpPage function due to focus change
			_helpProvider.SetHelpFile(this, null);
			_helpProvider.SetHelpPage(this, "");
			//
			_helpProvider.SetHelpFile(txtEServer, null);
			// Each label shares its text box's help page, so the same topic appears whichever of
			// the two is selected.
			_helpProvider.SetHelpPage(txtEServer, "SettingsE-mail_ServerTextBox.htm");
			//
			_helpProvider.SetHelpFile(lblServer, null);
			_helpProvider.SetHelpPage(lblServer, "SettingsE-mail_ServerTextBox.htm");
			//
			_helpProvider.SetHelpFile(txtEPort, null);
			_helpProvider.SetHelpPage(txtEPort, "SettingsE-mail_PortTextBox.htm");
			//
			_helpProvider.SetHelpFile(lblPort, null);
			_helpProvider.SetHelpPage(lblPort, "SettingsE-mail_PortTextBox.htm");
			//
			_helpProvider.SetHelpFile(txtDfltEmail, null);
			_helpProvider.SetHelpPage(txtDfltEmail, "SettingsE-mail_DefaultSenderE-mailTextBox.htm");
			//
			_helpProvider.SetHelpFile(lblSender, null);
			_helpProvider.SetHelpPage(lblSender, "SettingsE-mail_DefaultSenderE-mailTextBox.htm");
		}
		#endregion
	}
}
