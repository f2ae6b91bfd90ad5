/*
 * Edits a whole-number index in a text box. KeyPress allows digits and a single leading minus and
 * marks the document dirty. TextChanged normalizes the number and cuts it to IndexRef.Length
 * digits. Validating keeps focus while the text does not parse as a long.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.UI.Utils;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Summary description for IntegerIndexControl.
	/// </summary>
	public class IntegerIndexControl : IndexControlBase
	{
		#region Constructors
		public IntegerIndexControl(Index index, DocumentManager dm) : base (index, dm)
		{
			TextBox textBox = new TextBox();

			textBox.KeyPress += new KeyPressEventHandler(OnKeyPress);
			SetInnerControl(textBox);
			
			textBox.Name = index.Id;
			textBox.TextChanged += new EventHandler(OnTextChanged);
			textBox.Validating += new CancelEventHandler(OnValidating);
		}
		#endregion
		#region Methods
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				TextBox textBox = (TextBox)this.InnerControl;

				textBox.KeyPress -= new KeyPressEventHandler(OnKeyPress);
				textBox.TextChanged -= new EventHandler(OnTextChanged);
				textBox.Validating -= new CancelEventHandler(OnValidating);
			}
		
			base.Dispose (disposing);
		}

		/// <summary>
		/// Read-only boxes do not raise the base focus-change event.
		/// </summary>
		protected override void OnFocusChangeEvent()
		{
            if (!((TextBox)this.InnerControl).ReadOnly)
                base.OnFocusChangeEvent();
		}
		#endregion
		#region Attributes
		public override string Value
		{
			set
			{
				TextBox textBox = (TextBox)InnerControl;

				try
				{
					// Values go through double, so "12.7" is accepted and Convert.ToInt64 rounds
					// it to 13. Halves round to even, so 2.5 gives 2. Unparsable text clears the
					// box.
					double doubleVal = Convert.ToDouble(value);
					long longVal = Convert.ToInt64(doubleVal);

					textBox.Text = longVal.ToString();
				}
				catch (Exception e)
				{
					string msg = e.Message;
					textBox.Text = string.Empty;
				}
			}

			get
			{
				return this.InnerControl.Text;
			}
		}

		/// <summary>
		/// Returns the text as a double, not a long; empty or unparsable text gives null.
		/// </summary>
		public override object CypressValue
		{
			get
			{
				if (this.Value == null || this.Value.Length == 0)
					return null;
				else
				{
					TextBox textBox = (TextBox)InnerControl;

					try
					{
						double doubleVal = Convert.ToDouble(textBox.Text);

						return doubleVal;
					}
					catch (Exception)
					{
						return null;
					}
				}
			}
		}
		#endregion
		#region Events
		/// <summary>
		/// Round-trips through long.Parse and ToString, so "007" becomes "7". The number is then
		/// cut to IndexRef.Length digits, plus one for a minus sign: with Length 4, "-12345"
		/// becomes "-1234". A value too large for long, or any other parse failure, drops the last
		/// character instead.
		/// </summary>
		private void OnTextChanged(object sender, EventArgs args)
		{		
			try
			{
				string s = InnerControl.Text.Trim();

				if (s != string.Empty && s != "-")
				{
					long l = long.Parse(InnerControl.Text);

					string strVal = l.ToString();
					int cutAt = (l >= 0) ? Math.Min(strVal.Length, this.IndexRef.Length) : Math.Min(strVal.Length, this.IndexRef.Length + 1);
					
					if (cutAt < strVal.Length)
					{
						InnerControl.Text = strVal.Substring(0,cutAt);
						TextBox t = InnerControl as TextBox;
						t.SelectionStart = t.Text.Length;
					}
					else
					{
						InnerControl.Text = strVal;
					}
				}
			}
			catch (Exception e)
			{
				String s = e.Message;

				TextBox t = (TextBox)InnerControl;
				t.Text =  t.Text.Substring(0,t.Text.Length-1);
				t.SelectionStart = t.Text.Length;
				t.Focus();
			}
		}

		/// <summary>
		/// A '-' typed into non-empty text with no selected dash is prefixed to the text and the
		/// key swallowed, so the sign always ends up first. A second '-' is refused unless the
		/// existing one is selected, in which case it replaces the selection normally.
		/// </summary>
		private void OnKeyPress(object sender, KeyPressEventArgs args)
		{
			TextBox textBox = sender as TextBox;

            if (!textBox.ReadOnly)
            {
                SetActiveDocumentDirty();
            }

			char key = args.KeyChar;
			bool highlighted = false;

			int dashPos = textBox.Text.IndexOf("-");
			// flag indicating whether it is highlighted
			if ((dashPos >= 0) && (textBox.SelectionStart <= dashPos) && ((textBox.SelectionStart + textBox.SelectionLength) > dashPos))
				highlighted = true;

			if (Char.IsDigit(key) || Char.IsControl(key) || ((key == '-') && (dashPos == -1 || highlighted)))
			{
				// the key is '-' and the text box is not empty
				if (key == '-' && textBox.Text.Length > 0 && !highlighted)
				{
					textBox.Text = "-" + textBox.Text;
					textBox.SelectionStart = textBox.Text.Length;
					args.Handled = true;
				}
			}
			else
				args.Handled = true;
		}

		/// <summary>
		/// Blank text passes. Otherwise text that long.Parse rejects is fully selected and the
		/// focus change is cancelled.
		/// </summary>
		private void OnValidating(object sender, CancelEventArgs args)
		{
			TextBox t = sender as TextBox;

			try
			{
				string s = InnerControl.Text.Trim();

				if (s != string.Empty)
					long.Parse(InnerControl.Text);
			}
			catch(Exception)
			{
				t.SelectionStart = 0;
				t.SelectionLength = t.Text.Length;
				args.Cancel= true;
			}
		}
		#endregion
	}
}
