/*
 * Shows a modal warning box with an OK button under a fixed caption and writes the same text to
 * the warning log through DmBaseException.LogWarning.
 */
using System;
using System.Windows.Forms;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.UI
{
	public sealed class DmMessage
	{
		public static void ShowWarning(string warningFormat, params string[] msgs)
		{
			string message = string.Format(warningFormat, msgs);
			MessageBox.Show(message, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			DmBaseException.LogWarning(message);
		}

		public static void ShowWarning(string warningFormat, Exception e)
		{
			// The exception's Message becomes the single {0} argument of the format string.
			ShowWarning(warningFormat, new string[] {e.Message});
		}

		public static void ShowWarning(string errMsg)
		{
			MessageBox.Show(errMsg, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			DmBaseException.LogWarning(errMsg);
		}
	}
}
