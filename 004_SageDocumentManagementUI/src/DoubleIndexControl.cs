/*
 * Edits a decimal index in a text box, limited to digits, one minus sign, one point,
 * IndexRef.Length integer characters and two decimals. KeyPress filters characters and marks the
 * document dirty, TextChanged trims or rounds whatever got through, and Validating keeps focus
 * while the text does not parse. Setting Value formats it to two decimals, and unparsable input
 * clears the box. CypressValue returns a double, or null when the text is empty or unparsable.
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
	/// Summary description for DoubleIndexControl.
	/// </summary>
	public class DoubleIndexControl : IndexControlBase
	{
		#region Constructors
		/// <summary>
		/// Digits allowed after the point. Used both by the key filter and by the rounding in
		/// OnTextChanged.
		/// </summary>
		private const int DecimalDigits = 2;

		public DoubleIndexControl(Index index, DocumentManager dm) : base (index, dm)
		{
			TextBox textBox = new TextBox();

			textBox.KeyPress += new KeyPressEventHandler(OnKeyPress);
			SetInnerControl(textBox);
			
			this.InnerControl.Name = index.Id;
			this.InnerControl.TextChanged += new EventHandler(OnTextChanged);
			this.InnerControl.Validating += new CancelEventHandler(OnValidating);
		}
		#endregion
		#region Methods
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.InnerControl.KeyPress -= new KeyPressEventHandler(OnKeyPress);
				this.InnerControl.TextChanged -= new EventHandler(OnTextChanged);
				this.InnerControl.Validating -= new CancelEventHandler(OnValidating);
			}
		
			base.Dispose (disposing);
		}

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
					double d = Convert.ToDouble(value);

					textBox.Text = d.ToString("0.00");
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
						// Parses the text afresh; empty or unparsable text gives null rather than
						// zero.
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
		/// Trims each change to fit. Empty text, or "-" or "." alone, is left as it is so typing
		/// can continue. Without a point, the number is rewritten via d.ToString() and cut to
		/// IndexRef.Length characters, one more when negative: with Length 3, typing 1234 gives
		/// 123. With a point, an integer part that is too long is cut before the point; otherwise
		/// more than two decimals are rounded, so 1.239 becomes 1.24.
		/// </summary>
		private void OnTextChanged(object sender, EventArgs args)
		{		
			string strVal;

			try 
			{
				string s = InnerControl.Text.Trim();

				if (s != string.Empty && s != "-" && s != ".")
				{
					double d = double.Parse(InnerControl.Text);
					int pos = InnerControl.Text.LastIndexOf('.');

					if (pos == -1)
					{
						strVal = d.ToString();
						int cutAt = (d >= 0) ? Math.Min(strVal.Length, this.IndexRef.Length) : Math.Min(strVal.Length, this.IndexRef.Length + 1);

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
					else
					{
						//value that need to be cutdown
						int cutAt = (d >= 0) ? Math.Min(this.IndexRef.Length, pos) : Math.Min(this.IndexRef.Length + 1, pos);

						if (cutAt < pos)
						{
							InnerControl.Text = InnerControl.Text.Substring(0,cutAt);
							TextBox t = InnerControl as TextBox;
							t.SelectionStart = t.Text.Length;
						}
						else
						{
							int decimalRange = InnerControl.Text.Length - pos - 1;
							if(decimalRange>DecimalDigits)
							{
								//Due to floating value issue, passin as rounded value try-catch is not working.
								//sample value 0.085 but takes 0.08599999 so we are directly double getting the double value
								//[single mode,remove extra decimal round off the value and assigin to the control]
								double strictDoubleValue=Math.Round(d,DecimalDigits);
								InnerControl.Text=strictDoubleValue.ToString("f");
								TextBox t = InnerControl as TextBox;
								t.SelectionStart = t.Text.Length;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				string s = e.Message;

				TextBox t = (TextBox)InnerControl;
				// On a parse failure the last character is dropped and the caret moves to the end.
				// Setting the shorter text raises TextChanged again.
				t.Text =  t.Text.Substring(0,t.Text.Length-1);
				t.SelectionStart = t.Text.Length;
				t.Focus();
			}
		}

		/// <summary>
		/// Digits and control keys pass. '-' and '.' pass only when the box lacks them or the
		/// existing one is selected and will be overwritten. A '-' typed into non-empty text that
		/// has no minus is prefixed instead, and the key is swallowed, so "12" becomes "-12". A
		/// digit typed at the end when two decimals already exist is swallowed.
		/// </summary>
		private void OnKeyPress(object sender, KeyPressEventArgs args)
		{
			TextBox textBox = sender as TextBox;

			if (!textBox.ReadOnly)
			{
				SetActiveDocumentDirty();
			}

			char key = args.KeyChar;

			if (Char.IsDigit(key) || Char.IsControl(key) || ((key == '-' || key == '.') && (IsHighlightedOrNotExist(textBox, key))))
			{
				// the key is '-' and the text box is not empty
				if (key == '-' && textBox.Text.Length > 0 && textBox.Text.IndexOf(key) < 0)
				{
					textBox.Text = "-" + textBox.Text;
					textBox.SelectionStart = textBox.Text.Length;
					args.Handled = true;
				}

				// this checks to see if we should handle the key.
				int decimalLocation = textBox.Text.LastIndexOf('.');
				if (decimalLocation >= 0)
				{
					int decimalRange = textBox.Text.Length - decimalLocation - 1;
					// numbers after decimal point
					
					if ((decimalRange == DecimalDigits) && char.IsDigit(key))
					{
						// we're at the end...
						if (textBox.SelectionStart == textBox.Text.Length)
						{
							args.Handled = true;
						}
					}
				}
			}
			else
				args.Handled = true;
		}

		/// <summary>
		/// True when the key's character is absent from the text, or when its first occurrence lies
		/// inside the selection. For "1.5" with ".5" selected, '.' is allowed.
		/// </summary>
		private bool IsHighlightedOrNotExist(TextBox control, Char key)
		{
			bool flag = false;

			int pos = control.Text.IndexOf(key);
			if(pos>=0)
			{
				if (control.SelectionStart <= pos && (control.SelectionStart + control.SelectionLength) > pos)
					flag = true;
			}
			else
			{
				flag=true;
			}
			return flag;
		}

		/// <summary>
		/// Blank text passes. Otherwise text that double.Parse rejects is fully selected and the
		/// focus change is cancelled.
		/// </summary>
		private void OnValidating(object sender, CancelEventArgs args)
		{
			TextBox t = sender as TextBox;

			try 
			{
				string s = InnerControl.Text.Trim();

				if (s != string.Empty)
					double.Parse(InnerControl.Text);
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
