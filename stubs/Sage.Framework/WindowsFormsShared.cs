// Stand-in for the suite framework's shared Windows Forms dialogs and controls (Sage.Windows.Forms.Shared):
// DoNotShowAgainMessageBox, a message box with a "Do not show this message again" check box whose choice
// is kept per user, MessageWithCheckBoxOption, a Yes/No question with one optional check box, and ComboBoxAdv1,
// the editable combo box of the list index controls.
// The choices are kept in <ApplicationData>/Sage/Windows.Forms.Shared/DoNotShowAgain.xml
// (~/.config/... under Mono): <DoNotShowAgain><Message InstanceId="..." Property="..." /></DoNotShowAgain>,
// one Message element per message the user asked not to see again.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Syncfusion.Windows.Forms.Tools;

namespace Sage.Windows.Forms.Shared
{
	/// <summary>
	/// A message box that the user can turn off; the choice is kept for (instance id, property).
	/// </summary>
	public class DoNotShowAgainMessageBox : Form
	{
		private string _instanceId;
		private string _property;
		private Label _message;
		private CheckBox _doNotShowAgain;
		private Button _cancel;

		public DoNotShowAgainMessageBox(string instanceId, string property)
		{
			_instanceId = instanceId;
			_property = property;

			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			FlowLayoutPanel layout = new FlowLayoutPanel();
			layout.FlowDirection = FlowDirection.TopDown;
			layout.AutoSize = true;
			layout.Padding = new Padding(10);

			_message = new Label();
			_message.AutoSize = true;
			_message.MaximumSize = new Size(400, 0);
			_message.Margin = new Padding(3, 3, 3, 12);

			_doNotShowAgain = new CheckBox();
			_doNotShowAgain.Text = "&Do not show this message again";
			_doNotShowAgain.AutoSize = true;

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.AutoSize = true;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			_cancel = new Button();
			_cancel.Text = "Cancel";
			_cancel.DialogResult = DialogResult.Cancel;
			buttons.Controls.Add(ok);
			buttons.Controls.Add(_cancel);

			layout.Controls.Add(_message);
			layout.Controls.Add(_doNotShowAgain);
			layout.Controls.Add(buttons);
			Controls.Add(layout);
			AcceptButton = ok;
			CancelButton = _cancel;
		}

		/// <summary>False once the user has checked "Do not show this message again" for this message.</summary>
		public bool ShouldShowMessage
		{
			get { return FindEntry(LoadStore(), _instanceId, _property) == null; }
		}

		public string DialogTitle
		{
			get { return Text; }
			set { Text = value; }
		}

		public string MessageText
		{
			get { return _message.Text; }
			set { _message.Text = value; }
		}

		public bool ShowCancel
		{
			get { return _cancel.Visible; }
			set { _cancel.Visible = value; }
		}

		protected override void OnClosed(EventArgs e)
		{
			if (DialogResult == DialogResult.OK && _doNotShowAgain.Checked)
			{
				XmlDocument store = LoadStore();
				if (FindEntry(store, _instanceId, _property) == null)
				{
					XmlElement entry = store.CreateElement("Message");
					entry.SetAttribute("InstanceId", _instanceId);
					entry.SetAttribute("Property", _property);
					store.DocumentElement.AppendChild(entry);
					Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
					store.Save(StorePath);
				}
			}
			base.OnClosed(e);
		}

		private static string StorePath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					"Sage", "Windows.Forms.Shared", "DoNotShowAgain.xml");
			}
		}

		private static XmlDocument LoadStore()
		{
			XmlDocument store = new XmlDocument();
			if (File.Exists(StorePath))
				store.Load(StorePath);
			else
				store.AppendChild(store.CreateElement("DoNotShowAgain"));
			return store;
		}

		private static XmlNode FindEntry(XmlDocument store, string instanceId, string property)
		{
			foreach (XmlElement entry in store.DocumentElement.SelectNodes("Message"))
			{
				if (entry.GetAttribute("InstanceId") == (instanceId ?? "") && entry.GetAttribute("Property") == (property ?? ""))
					return entry;
			}
			return null;
		}
	}

	/// <summary>
	/// A Yes/No question with one check box option under it.
	/// </summary>
	public class MessageWithCheckBoxOption
	{
		private bool _optionChecked;

		/// <summary>Whether the check box was checked when the dialog closed.</summary>
		public bool OptionChecked
		{
			get { return _optionChecked; }
		}

		/// <summary>
		/// Shows <paramref name="message"/> with Yes and No buttons and a check box labelled
		/// <paramref name="optionText"/>, which the user can check only when <paramref name="optionEnabled"/>.
		/// Returns DialogResult.Yes or DialogResult.No.
		/// </summary>
		public DialogResult DisplayDialog(IWin32Window owner, bool optionEnabled, string message, string optionText, Icon icon, string title)
		{
			using (Form form = new Form())
			{
				form.Text = title;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MaximizeBox = false;
				form.MinimizeBox = false;
				form.ShowInTaskbar = false;
				form.StartPosition = FormStartPosition.CenterParent;
				form.AutoSize = true;
				form.AutoSizeMode = AutoSizeMode.GrowAndShrink;

				TableLayoutPanel layout = new TableLayoutPanel();
				layout.AutoSize = true;
				layout.ColumnCount = 2;
				layout.Padding = new Padding(10);

				PictureBox picture = new PictureBox();
				picture.SizeMode = PictureBoxSizeMode.AutoSize;
				if (icon != null)
					picture.Image = icon.ToBitmap();
				layout.Controls.Add(picture, 0, 0);

				Label label = new Label();
				label.AutoSize = true;
				label.MaximumSize = new Size(400, 0);
				label.Text = message;
				label.Margin = new Padding(3, 3, 3, 12);
				layout.Controls.Add(label, 1, 0);

				CheckBox option = new CheckBox();
				option.AutoSize = true;
				option.Text = optionText;
				option.Enabled = optionEnabled;
				layout.Controls.Add(option, 1, 1);

				FlowLayoutPanel buttons = new FlowLayoutPanel();
				buttons.AutoSize = true;
				Button yes = new Button();
				yes.Text = "&Yes";
				yes.DialogResult = DialogResult.Yes;
				Button no = new Button();
				no.Text = "&No";
				no.DialogResult = DialogResult.No;
				buttons.Controls.Add(yes);
				buttons.Controls.Add(no);
				layout.Controls.Add(buttons, 1, 2);

				form.Controls.Add(layout);
				form.AcceptButton = yes;
				form.CancelButton = no;

				DialogResult result = form.ShowDialog(owner);
				if (result != DialogResult.Yes)
					result = DialogResult.No;
				_optionChecked = option.Enabled && option.Checked;
				return result;
			}
		}
	}

	/// <summary>
	/// The editable combo box of the list index controls: a combo box whose flat style is set the
	/// way the other combo controls of the coding pane set theirs, and whose edit portion can be
	/// written without going through the list.
	/// </summary>
	public class ComboBoxAdv1 : System.Windows.Forms.ComboBox
	{
		private ComboFlatStyle _flatStyle;
		private EditPortion _textBox;

		public ComboBoxAdv1()
		{
			_textBox = new EditPortion(this);
		}

		/// <summary>
		/// Gets or sets the flat style; Flat draws the combo box flat, any other style draws it standard.
		/// </summary>
		public new ComboFlatStyle FlatStyle
		{
			get { return _flatStyle; }
			set
			{
				_flatStyle = value;
				base.FlatStyle = (value == ComboFlatStyle.Flat) ? System.Windows.Forms.FlatStyle.Flat : System.Windows.Forms.FlatStyle.Standard;
			}
		}

		/// <summary>
		/// Gets the edit portion of the combo box.
		/// </summary>
		public EditPortion TextBox
		{
			get { return _textBox; }
		}

		/// <summary>
		/// The text box part of a ComboBoxAdv1.
		/// </summary>
		public class EditPortion
		{
			private ComboBoxAdv1 _owner;

			internal EditPortion(ComboBoxAdv1 owner)
			{
				_owner = owner;
			}

			/// <summary>
			/// Gets or sets the text in the edit portion.
			/// </summary>
			public string Text
			{
				get { return _owner.Text; }
				set { _owner.Text = value; }
			}
		}
	}
}
