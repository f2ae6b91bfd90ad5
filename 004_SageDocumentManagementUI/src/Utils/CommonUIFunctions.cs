/*
 * Static helpers for WinForms dialogs. They refresh a set of controls, show a message built with
 * string.Format, show a message box the user can switch off, and show a CypressAdapter error under
 * a fixed title.
 */
using System.Windows.Forms;
using Sage.Windows.Forms.Shared;
using Sage.DocumentManagement.Common;



namespace Sage.DocumentManagement.UI.Utils
{
    public class CommonUIFunctions
    {
        public static void RefreshControls(Control.ControlCollection ctrlCollect)
        {
            foreach (Control ctrl in ctrlCollect)
            {
                // Each direct member of the collection is refreshed; Control.Refresh also repaints
                // that control's own children.
                ctrl.Refresh();
            }
        }

        public static void FormattedMessageBox(IWin32Window owner, string sBaseMessage, string sReplacementString, string sTitle, MessageBoxIcon eIcon)
        {
            string sToDisplay;

            // sBaseMessage is the format string, so "Cannot open {0}." with "a.tif" gives "Cannot
            // open a.tif."; a stray brace makes string.Format throw a FormatException.
            sToDisplay = string.Format(sBaseMessage, sReplacementString);

            MessageBox.Show(owner, sToDisplay, sTitle, MessageBoxButtons.OK, eIcon);
        }

        public static void ShowDNSAMessageBox(IWin32Window owner,
            string sInstanceId, string sMessage, string sTitle, string sPropertyName)
        {
            DoNotShowAgainMessageBox dnsaMessageBox;
            dnsaMessageBox = new DoNotShowAgainMessageBox(sInstanceId, sPropertyName);

            // The dialog appears only if the box built from sInstanceId and sPropertyName reports
            // that it should; otherwise nothing is shown.
            if (dnsaMessageBox.ShouldShowMessage)
            {
                dnsaMessageBox.DialogTitle = sTitle;
                dnsaMessageBox.MessageText = sMessage;
                dnsaMessageBox.ShowCancel = false;

                dnsaMessageBox.ShowDialog(owner);
            }
        }
        /// <summary>
        /// shows messages on Exceptions from CypressAdapter
        /// </summary>
        /// <param name="Message"></param>
        public static void ShowMessageOnCypressAdapterException(IWin32Window owner, string Message)
        {
            MessageBox.Show(owner, Message, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

    }

    
    
}
