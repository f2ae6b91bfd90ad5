/*
 * Saves and restores a form's client size and screen location through StateSerializer, keyed by
 * the form's Name and an optional instance id. Saving happens only in the normal window state, so
 * maximized or minimized bounds are never stored. Loading switches the form to a manual start
 * position and normal state before applying the stored values.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Sage.DocumentManagement.UI
{
    public class FormStatePersist
    {
        [Serializable]
        class FormPos
        {
            internal Point Location;
            internal Size ClientSize;
        }

        public FormStatePersist()
        {
        }

        // BUG #1-37611: The form will open maximized because the final deserialized object causes multiple updates of the
        //               window.  If it's not maximized, it will open smaller (the last saved size) or minimized.
        public static void LoadWindowPosition(Form form)
        {
            LoadWindowPosition(form, null);
        }
        public static void LoadWindowPosition(Form form, string instanceId)
        {
            StateSerializer ss = new StateSerializer(form.Name, instanceId);

            FormPos pos = new FormPos();
            // The FormPos created above is discarded. When nothing was saved or the stored object
            // is not a FormPos, pos is null and the form keeps its designer size and position.
            pos = ss.Deserialize() as FormPos;
            if (pos != null)
            {
                // Windows Forms ignores an assigned Location at show time unless StartPosition is
                // Manual.
                form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                form.WindowState = System.Windows.Forms.FormWindowState.Normal;
                // Client size rather than outer size is stored and restored, so border and caption
                // sizes do not accumulate.
                form.ClientSize = pos.ClientSize;
                form.Location = pos.Location;
            }
        }
        public static void SaveWindowPosition(Form form)
        {
            SaveWindowPosition(form, null);
        }

        public static void SaveWindowPosition(Form form, string instanceId)
        {
            if (form.WindowState == FormWindowState.Normal)
            {
                FormPos pos = new FormPos();
                pos.ClientSize = form.ClientSize;
                pos.Location = form.Location;
                StateSerializer ss = new StateSerializer(form.Name, instanceId);
                ss.Serialize(pos);
            }
        }
    }
}
