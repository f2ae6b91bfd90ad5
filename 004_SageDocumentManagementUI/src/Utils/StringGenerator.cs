using System;
using System.Windows.Forms;

namespace Sage.DocumentManagement.UI.Utils {
    public class StringGenerator {
        public const string FORMAT_PARENTHESES = "{0} ({1})";
        public const string FORMAT_HYPHEN = "{0} - {1}";

        /// <summary>
        /// Checks to see if the ListViewItem's name exists in the ListView and
        /// returns a unique item name in the form of:
        /// [sBaseName][sFormatString.Number] For Example: this generates:
        /// Foo (2), appending a new number to the end of the string.
        /// </summary>
        /// <param name="lstView">The ListView reference in which to search for duplicates</param>
        /// <param name="sBaseName">The base name of the list item (i.e. "Foo")</param>
        /// <param name="sFormatString">The format string to use. Example: Hyphen Format: {0} - {1}</param>
        /// <returns></returns>
        public static string GenerateUniqueListItemName(ListView lstView, string sBaseName, string sFormatString) {
            string sReturnName;

            if (lstView == null) {
                sReturnName = "Null reference for ListView class passed to the GenerateUniqueListItemName()";
                throw new System.ArgumentException(sReturnName);
            }

            sReturnName = sBaseName;
            int iCount = 1;
            bool bDuplicate = false;
            do {
                iCount++;
                foreach (ListViewItem lvItem in lstView.Items) {
                    if (lvItem.Text == sReturnName) {
                        bDuplicate = true;
                        break;
                    }
                }
                if (bDuplicate) {
                    sReturnName = string.Format(sFormatString, sBaseName, iCount.ToString());
                    bDuplicate = false;
                } else
                    break;
            }
            while (true);
            return sReturnName;
        }

        public static string GenerateIDFromDescription(string sPrefix, string sDescForID) {
            if (sDescForID == null || sDescForID.Trim().Length == 0) {
                return null;
            }
            string sID = sPrefix;
            foreach (char c in sDescForID) {
                if (c != ' ')
                    sID += c;
            }
            return sID;
        }
    }
}
