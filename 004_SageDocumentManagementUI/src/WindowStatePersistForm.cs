/*
 * Base form that restores its saved position before Load handlers run and saves it when closing,
 * before Closed handlers run. Both steps go through FormStatePersist, keyed by Name and an
 * optional instance id. Subclasses can also store and read named values through StateSerializer,
 * using the same key plus a property name.
 */
using System;
using System.Windows.Forms;

namespace Sage.DocumentManagement.UI
{
    public class WindowStatePersistForm : Form
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used. It is passed to every
        /// StateSerializer this form creates.
        /// </summary>
        private string _instanceId = null;
        public WindowStatePersistForm() : base()
        {
        }
        public WindowStatePersistForm(string instanceId) : base()
        {
            _instanceId = instanceId;
        }
        protected override void OnLoad(EventArgs e)
        {
            // Runs before base.OnLoad, so Load handlers see the restored size and location.
            FormStatePersist.LoadWindowPosition(this, _instanceId);  // BUG #1-37611

            base.OnLoad(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Runs before base.OnClosed, so the position is stored before any Closed handler runs.
            FormStatePersist.SaveWindowPosition(this, _instanceId);  // BUG #1-37611

            base.OnClosed(e);
        }

        protected virtual void SetPersistentProperty(string propertyName, Object val)
        {
            // The property name becomes part of the key, so each property is stored separately
            // from the window position.
            StateSerializer ss = new StateSerializer(this.Name, _instanceId, propertyName);
            ss.Serialize(val);
        }

        protected virtual Object GetPersistentProperty(string propertyName)
        {
            StateSerializer ss = new StateSerializer(this.Name, _instanceId, propertyName);
            return ss.Deserialize();
        }
    }
}
