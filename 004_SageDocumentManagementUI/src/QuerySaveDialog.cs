/*
 * Lets the user name a query, choose whether it is a user or a system query, and write its file.
 * The constructor shows the query's current name and type. OK trims the name, rejects any
 * character a file name may not hold, sets the name and type on the query, and tries to save. If
 * that save does not go through, it asks before forcing it. An exception while writing shows an
 * error and leaves the dialog open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using Sage.DocumentManagement.Business;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Saves a query under a name, among the user queries or the system queries.
	/// OK gives the query the typed name and chosen type and writes its file; when a file of that
	/// name exists or was changed since the query was read, the user is asked before it is
	/// replaced. The dialog closes with OK only after the file is written.
	/// </summary>
	public class QuerySaveDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.GroupBox grpSaveIn;
		private System.Windows.Forms.RadioButton rbUserQuery;
		private System.Windows.Forms.RadioButton rbSystemQuery;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		// the query being saved
		private Query _query;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Constructor

		public QuerySaveDialog(Query query)
		{
			InitializeComponent();
			_query = query;

			// A query without a name starts with an empty box.
			this.txtName.Text = (_query.QueryName == null) ? "" : _query.QueryName;
			this.rbSystemQuery.Checked = (_query.Type == Query.QueryType.SystemQuery);
			// Only system queries start with System chosen; any other type shows as a user query.
			this.rbUserQuery.Checked = !this.rbSystemQuery.Checked;
			// Same rule as the TextChanged handler, so a blank or whitespace-only name cannot be
			// saved even before the user types.
			this.btnOK.Enabled = (this.txtName.Text.Trim().Length > 0);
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
			this.grpSaveIn = new System.Windows.Forms.GroupBox();
			this.rbUserQuery = new System.Windows.Forms.RadioButton();
			this.rbSystemQuery = new System.Windows.Forms.RadioButton();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpSaveIn.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(12, 16);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(300, 16);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "&Query name:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(12, 36);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(300, 20);
			this.txtName.TabIndex = 1;
			this.txtName.Text = "";
			this.txtName.TextChanged += new System.EventHandler(this.OnTextChanged_txtName);
			// 
			// grpSaveIn
			// 
			this.grpSaveIn.Controls.Add(this.rbUserQuery);
			this.grpSaveIn.Controls.Add(this.rbSystemQuery);
			this.grpSaveIn.Location = new System.Drawing.Point(12, 68);
			this.grpSaveIn.Name = "grpSaveIn";
			this.grpSaveIn.Size = new System.Drawing.Size(300, 72);
			this.grpSaveIn.TabIndex = 2;
			this.grpSaveIn.TabStop = false;
			this.grpSaveIn.Text = "Save in:";
			// 
			// rbUserQuery
			// 
			this.rbUserQuery.Location = new System.Drawing.Point(12, 20);
			this.rbUserQuery.Name = "rbUserQuery";
			this.rbUserQuery.Size = new System.Drawing.Size(276, 20);
			this.rbUserQuery.TabIndex = 0;
			this.rbUserQuery.Text = "&User queries";
			// 
			// rbSystemQuery
			// 
			this.rbSystemQuery.Location = new System.Drawing.Point(12, 44);
			this.rbSystemQuery.Name = "rbSystemQuery";
			this.rbSystemQuery.Size = new System.Drawing.Size(276, 20);
			this.rbSystemQuery.TabIndex = 1;
			this.rbSystemQuery.Text = "&System queries";
			// 
			// btnOK
			// 
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(156, 152);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "&Save";
			this.btnOK.Click += new System.EventHandler(this.OnClick_btnOK);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(237, 152);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			// 
			// QuerySaveDialog
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(326, 188);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpSaveIn);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "QuerySaveDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Save Query";
			this.grpSaveIn.ResumeLayout(false);
			this.ResumeLayout(false);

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

			// the name becomes the query's file name
			if (sName.Length == 0 || sName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			{
				MessageBox.Show(this, "Please type a query name that does not have any of the following characters:\n\\ / : * ? \" < > |",
					"Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.txtName.Focus();
				return;
			}

			// The name and type are set before writing and are not undone if the user declines the
			// replacement or the write fails.
			_query.QueryName = sName;
			_query.Type = this.rbSystemQuery.Checked ? Query.QueryType.SystemQuery : Query.QueryType.UserQuery;

			try
			{
				QueryFileWriter writer = new QueryFileWriter(_query);
				// A false result from AttemptSave leads to the question. ForceSave runs only after
				// Yes; No returns to the name box with the dialog still open.
				if (!writer.AttemptSave())
				{
					string sMsg = String.Format("A query named \"{0}\" already exists or has been changed by someone else.\nDo you want to replace it?", sName);
					if (MessageBox.Show(this, sMsg, "Document Management", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
					{
						this.txtName.Focus();
						return;
					}
					writer.ForceSave();
				}
			}
			catch (Exception)
			{
				// Errors from either save land here, and the dialog stays open so the user can try
				// again.
				string sMsg = String.Format("The query cannot be saved.\r\rPlease make sure that your hardware is working properly, that you have sufficient disk space, and that the \"{0}\" query file is not read-only; then save again.", sName);
				MessageBox.Show(this, sMsg, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#endregion
	}
}
