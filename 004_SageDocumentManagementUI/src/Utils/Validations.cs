using System;
using System.Drawing.Text;
using System.Windows.Forms;
using Sage.DocumentManagement.Common;
using Sage.Windows.Forms.Shared;

namespace Sage.DocumentManagement.UI.Utils
{
	/// <summary>
	/// Summary description for Validations.
	/// </summary>
	public class Validations
	{
		/// <summary>
		/// This static function validates an iulinked email address string to see if 
		/// it contains any invalid characters.
		/// </summary>
		/// <param name="owner">IWin32Window owner of any parent form</param>
		/// <param name="sEmailToBeValidated">string email address to be validated.</param>
		/// <returns></returns>
		public static bool ValidateEmailString(IWin32Window owner, string sEmailToBeValidated)
		{
			bool blStatus;

			foreach (char ch in sEmailToBeValidated)
			{
				// initialize blStatus to false and check state later

				blStatus = false;

				#region Check if any character is a valid character or not.
				// 0 - 9
				if ((ch >= '0') && (ch <= '9')) 
					blStatus = true;

				// @, A - Z
				if ((ch >= '@') && (ch <= 'Z')) 
					blStatus = true;

				// a - z
				if ((ch >= 'a') && (ch <= 'z')) 
					blStatus = true;

				// '-'
				if (ch == '-') 
					blStatus = true;

				// '.'
				if (ch == '.') 
					blStatus = true;

				// '_'
				if (ch == '_') 
					blStatus = true;
	
				#endregion

				if (!blStatus)
				{
					string msg;
					
					msg = "Please type an e-mail address that does not have any '" + ch + "' character.";
					
					MessageBox.Show(owner, msg, "Document Management", MessageBoxButtons.OK,MessageBoxIcon.Error);

					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// This static function validates a required entry. For e.g. that the
		/// name entry is not empty, or that the password entry is not empty.
		/// </summary>
		/// <param name="owner">IWin32Window owner of any parent form</param>
		/// <param name="sRequiredValueString">string input that needs to be validated.</param>
		/// <param name="sInputString">string input, i.e. "Name", "Password" to be used in the messagebox.</param>
		/// <returns></returns>
		public static bool ValidateRequiredEntry(IWin32Window owner, string sRequiredValueString, string sInputString)
		{
			if (sRequiredValueString.Trim().Length <= 0)
			{
				string msg;
					
				msg = "Please type a " + sInputString + "name.";

				MessageBox.Show(owner, msg, "Document Management", MessageBoxButtons.OK,MessageBoxIcon.Error);

				return false;
			}

			return true;
		}
		/// <summary>
		/// This static function validates a numeric entry for e.g. 
		/// a numeric Password, or a numeric Document ID, or a numeric
		/// Account ID.
		/// </summary>
		/// <param name="owner">IWin32Window owner of any parent form</param>
		/// <param name="sStringToValidate">string input that needs to be validated.</param>
		/// <param name="sTitle">The mesage box title.</param>
		/// <returns></returns>
		public static bool ValidateNumericEntry(IWin32Window owner, string sStringToValidate, string sTitle)
		{
			for (int idx = 0; idx < sStringToValidate.Length; idx++)
			{
				if (!Char.IsNumber(sStringToValidate, idx))
				{
					MessageBox.Show(owner, "Please type only numeric characters.", sTitle, MessageBoxButtons.OK,MessageBoxIcon.Error);
					return false;
				}
			}
			
			return true;
		}

		/// <summary>
		/// This static member function checks to see if there is a model child of your main form
		/// showing.  This function is usually used by the Idle handler that is enabling and
		/// disabling toolbar, menu items, etc.  This prevents these items from getting enabled
		/// while you still have a modal child form showing.
		/// </summary>
		public static bool IsModalChildShowing(Control ctrl)
		{
			bool status = ctrl.Focus();

			return(status == false);
		}
	}
}
