/*
 * Extends a ComboBoxBase with a remembered text value, SavedValue, which typing, selection
 * commits, Enter and validation update and which ShowPopup writes back into the text and popup, so
 * the dropdown opens on the last kept text. Keys pass first through ProcessKey. It handles Enter,
 * flags Back and Delete for OnTextChanged, and leaves navigation and clipboard keys to the base
 * class. All other keys go to a non-public ProcessKey method found by reflection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using System.Reflection;


namespace Sage.DocumentManagement.UI
{
	public class ComboBoxExt1 : ComboBoxBase
	{
		#region Member Variable Declarations
		private string m_sPreviousValue = "";
		/// <summary>
		/// Set by ProcessKey for Back or Delete and cleared by OnTextChanged, so a deletion saves
		/// the text even when it already matches the popup text.
		/// </summary>
		private bool m_bDeleteKeyPress = false;
		private MethodInfo m_refViolator = null;
		/// <summary>
		/// Only ever set to false in this class, so FindItem always searches from -1 rather than
		/// from the caller's start.
		/// </summary>
		private bool m_bExecuteDefaultFindItem = false;
		#endregion 

		#region Constructor / Destructor
		public ComboBoxExt1()
		{
			m_bExecuteDefaultFindItem = false;
		}
		#endregion

		#region Member Property Definitions
		public string SavedValue
		{
			get
			{
				return m_sPreviousValue;
			}
			set
			{
				m_sPreviousValue = value;
			}
		}

		private MethodInfo ProcessKeyEncapViolator
		{
			get
			{
				// Looked up on the type two levels above the runtime type; if no such method is
				// found this stays null and the lookup is repeated on the next read.
				if (m_refViolator == null)
				{
					m_refViolator =  base.GetType().BaseType.BaseType.GetMethod("ProcessKey", BindingFlags.NonPublic | BindingFlags.Instance);
				}
				return m_refViolator;
			}
		}
		#endregion

		#region Member Function Overrides
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (!TextBox.ReadOnly)
			{
				// Returning true marks the key as handled and skips the base class processing.
				if (ProcessKey(keyData))
				{
					return true;
				}

				return base.ProcessCmdKey (ref msg, keyData);
			}
			else
				return base.ProcessCmdKey (ref msg, keyData);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);

			if(this.PopupControl != null)
			{
				if (this.GetPopupText() != this.Text || m_bDeleteKeyPress)
				{
					SavedValue = this.Text;

					if (this.PopupContainer.IsShowing())
						this.SetPopupText(this.Text);

					m_bDeleteKeyPress = false;
				}
			}
		}

		protected override int FindItem(string prefix, bool select, int start, bool ignoreCase)
		{
			if (m_bExecuteDefaultFindItem)
				return base.FindItem (prefix, select, start, ignoreCase);
			else
				return base.FindItem (prefix, select, -1, ignoreCase);
		}


		protected override void OnValidated (EventArgs e)
		{
			// Saved before base.OnValidated so that Validated handlers already read the current
			// text from SavedValue.
			SavedValue = this.Text;
			base.OnValidated (e);
			
			// I have no idea why the hell sync can't get this right
			// Hide the popup on the way out.
			HidePopup();
		}


		protected override void ShowPopup ()
		{
			base.ShowPopup ();
			// Runs after base.ShowPopup so the restored SavedValue replaces whatever the base left
			// in the text box, and the popup is then given the same text.
			Text = SavedValue;
			SetPopupText(Text);
		}

		protected override void OnSelectionChangeCommitted(EventArgs e)
		{
			base.OnSelectionChangeCommitted(e);
			SavedValue = this.Text;
		}
		#endregion

		#region Internal Member Functions
		private bool ProcessKey(Keys key)
		{
			m_bDeleteKeyPress = false;
			if (TextBox.ReadOnly)
				return false;

			switch (key)
			{
				case Keys.Enter:
				{
					if (PopupContainer.IsShowing())
					{
						PopupContainer.HidePopup(PopupCloseType.Done);
						SavedValue = this.Text;
						return true;
					}
					else
						break;
				}
				
				case Keys.Back:
				case Keys.Delete:
				{
					// Only when both the text and SavedValue are empty, for example "" and "", is
					// the flag left unset; with text "ab" it is set.
					if (!(this.Text.Length <= 0 && SavedValue == this.Text))
						m_bDeleteKeyPress = true;
					break;
				}

				case Keys.Escape:
				case Keys.PageDown:
				case Keys.PageUp:
				case Keys.Right:
				case Keys.Up:
				case Keys.Left:
				case Keys.Down:
				case Keys.End:
				case Keys.Home:
				case Keys.Control | Keys.Delete:
				case Keys.Control | Keys.Home:
					// Returning false leaves these keys to base.ProcessCmdKey.
					return false;

				case Keys.Control | Keys.X:
				case Keys.Shift | Keys.Delete:
				case Keys.Control | Keys.V:
				case Keys.Shift | Keys.Insert:
				case Keys.Control | Keys.A:
				case Keys.Alt | Keys.Back:
				case Keys.Control:
				case Keys.Alt | Keys.Left:
				case Keys.Alt | Keys.Right:
				case Keys.Control | Keys.Left:
				case Keys.Control | Keys.Right:
					return false;

				default:
				{
					// Overridden because Sync shut off editing capability after you set the max length 
					// equal to the number of characters in the text box.  However, if you have the text
					// selected and you are typing over it this is permissable.
					if (this.Text.Length >= this.MaxLength && TextBox.SelectionLength == 0)
						return true;

					// With MaxLength 10, ten characters typed and nothing selected, the check
					// above returns true and the key is dropped. Otherwise the key goes to the
					// reflected ProcessKey, whose bool result decides whether it counts as
					// handled.
					if (null != ProcessKeyEncapViolator)
					{
						object[] rgo = new object[1];
						rgo[0] = key;
						return (bool)ProcessKeyEncapViolator.Invoke (this, rgo);
					}
					break;
				}
			}

			return false;
		}
		#endregion
	}
}
