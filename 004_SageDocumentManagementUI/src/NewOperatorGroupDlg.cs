using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Sage.DocumentManagement.UI.Utils;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Asks for the name of a new operator group. OK closes the dialog only when the name is not
	/// empty and is used by no group or operator of the groups page that opened it.
	/// </summary>
	public class NewOperatorGroupDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		// the groups page that checks the name
		private OperatorGroupsPanel _groupsPanel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Constructor

		public NewOperatorGroupDlg(OperatorGroupsPanel groupsPanel)
		{
			InitializeComponent();
			_groupsPanel = groupsPanel;
		}

		#endregion

		#region Dispose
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(12, 16);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(280, 16);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "&Group name:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(12, 36);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(280, 20);
			this.txtName.TabIndex = 1;
			this.txtName.Text = "";
			this.txtName.TextChanged += new System.EventHandler(this.OnTextChanged_txtName);
			// 
			// btnOK
			// 
			this.btnOK.Enabled = false;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(136, 72);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.OnClick_btnOK);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(217, 72);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// NewOperatorGroupDlg
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(306, 108);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewOperatorGroupDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New Group";
			this.ResumeLayout(false);

		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the name typed for the new group.
		/// </summary>
		public string GetNewOperatorGroupName()
		{
			return this.txtName.Text;
		}

		#endregion

		#region Events

		private void OnTextChanged_txtName(object sender, System.EventArgs e)
		{
			this.btnOK.Enabled = (this.txtName.Text.Trim().Length > 0);
		}

		private void OnClick_btnOK(object sender, System.EventArgs e)
		{
			string sName = this.txtName.Text.Trim();
			string sMessage;

			if (!Validations.ValidateRequiredEntry(this, sName, "group "))
			{
				this.txtName.Focus();
				return;
			}

			if (_groupsPanel != null && _groupsPanel.GroupNameAlreadyExist(sName, out sMessage))
			{
				MessageBox.Show(this, sMessage, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.txtName.SelectAll();
				this.txtName.Focus();
				return;
			}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#endregion
	}
}
