using System;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;

namespace Sage.Windows.Forms.Shared
{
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
