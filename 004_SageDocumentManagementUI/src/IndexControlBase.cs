using System;
using System.Drawing;
using System.Windows.Forms;
using Sage.DocumentManagement.UI.Utils;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.UI
{
    /// <summary>
    /// Summary description for IndexControlBase.
    /// </summary>
    public abstract class IndexControlBase : IIndexControl, IDisposable
    {
        // has enough information to talk to cypress adapter
        private IndexDataReader _indexDataReader;
        protected Control _control;
        // the index information for the control
        private Index _indexRef;
        // our doc manager
        private DocumentManager _documentManager;
        // our tool tip for the control
        protected ToolTip _controlToolTip;
		// the parameters passed
		private DMIndexes _paramIndexes = null;
        /// <summary>
        /// Gets the value represented by this control
        /// </summary>
        public abstract string Value
        {
            set;
            get;
        }
        /// <summary>
        /// Gets the value to be stored in the document
        /// </summary>
        public abstract object CypressValue
        {
            get;
        }
        private IndexControlBase()
        {
        }
        private bool _bAllowDocumentDirty = true;

        /// <summary>
        /// Creates an instance of a new index control.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dm"></param>
        protected IndexControlBase(Index index, DocumentManager dm)
        {
            _indexRef = index;
            _documentManager = dm;
            _indexDataReader = new IndexDataReader(index, dm.ServiceManager, dm.ActiveDocument);
        }
        protected DMDocument ActiveDocument
        {
            get
            {
                return _documentManager.ActiveDocument;
            }
        }
        /// <summary>
        /// Rollup for setting the dirty flag
        /// </summary>
        protected void SetActiveDocumentDirty()
        {
            if (ActiveDocument != null)
                if (AllowDocumentDirty)
                    ActiveDocument.IsDirty = true;
        }

        /// <summary>
        /// Determines if the DM can be dirty when this control is edited
        /// Default to TRUE
        /// </summary>
        public virtual bool AllowDocumentDirty
        {
            get
            {
                return _bAllowDocumentDirty;
            }
            set
            {
                _bAllowDocumentDirty = value;
            }
        }
        protected void OnSetActiveDocumentDirty(object sender, System.EventArgs args)
        {
            SetActiveDocumentDirty();
        }

        /// <summary>
        /// gets the IndexDataHelper registered for this index
        /// </summary>
        protected IndexDataReader IndexDataReader
        {
            get
            {
                return _indexDataReader;
            }
        }

        /// <summary>
        /// gets our class tool tip
        /// </summary>
        protected ToolTip ControlToolTip
        {
            get
            {
                if (_controlToolTip == null)
                {
                    _controlToolTip = new ToolTip();
                    _controlToolTip.InitialDelay = 200;
                }
                return _controlToolTip;
            }
        }

        /// <summary>
        /// gets our doc manager
        /// </summary>
        protected DocumentManager DocumentManager
        {
            get
            {
                return _documentManager;
            }
        }
        /// <summary>
        /// gets the inner control. For use by subclasses only
        /// </summary>
        public virtual Control InnerControl
        {
            get
            {
                return _control;
            }
        }

        /// <summary>
        /// Gets/Sets the location of the control
        /// </summary>
        public virtual Point Location
        {
            set
            {
                _control.Location = value;
            }
            get
            {
                return _control.Location;
            }
        }

        /// <summary>
        /// gets the Index.
        /// </summary>
        public Index IndexRef
        {
            get
            {
                return _indexRef;
            }
        }

        /// <summary>
        /// Gets/Sets the size of the control
        /// </summary>
        public virtual Size Size
        {
            set
            {
                _control.Size = value;
            }
            get
            {
                return _control.Size;
            }
        }

		public DMIndexes ParameterIndexes
		{
			get 
			{
				return this._paramIndexes ;
			}
			set
			{
				this._paramIndexes = value ;
			}
		}


        /// <summary>
        /// </summary>
        /// <param name="ctl"></param>
        protected void SetInnerControl(Control ctl)
        {
            _control = ctl;
            // sets the default value after the control has been set
            SetControlValueFromDefault();
            RegisterEvents();
        }
        private void RegisterEvents()
        {
            _control.LostFocus += new System.EventHandler(LostFocusHandler);
            _control.MouseHover += new System.EventHandler(OnMouseHover);
        }
        private void UnregisterEvents()
        {
            _control.LostFocus -= new System.EventHandler(LostFocusHandler);
            _control.MouseHover -= new System.EventHandler(OnMouseHover);
        }
        protected void UnregisterEvents2()
        {
            UnregisterEvents();
        }
        protected virtual void OnMouseHover(object sender, EventArgs e)
        {
            ControlToolTip.SetToolTip(this.InnerControl, this.InnerControl.Text.Trim());
        }
        /// <summary>
        /// Handler for the losing focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void LostFocusHandler(object sender, System.EventArgs args)
        {
            OnFocusChangeEvent();
        }

        /// <summary>
        /// Called when the control as lost focus
        /// </summary>
        protected virtual void OnFocusChangeEvent()
        {
            if (ActiveDocument != null)
                if (CypressValue != null)
                    SetDocIndexValueFromControl(false);
        }

        /// <summary>
        /// Sets the document's index value from this control
        /// </summary>
        private void SetDocIndexValueFromControl(bool SetFromDefault)
        {
            try
            {
                if (ActiveDocument != null)
                    if (CypressValue != null)
                        ActiveDocument.SetIndexValue(IndexRef.Id, CypressValue, !(SetFromDefault));
            }
            catch (DmCypressAdapterException ex)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(null, ex.Message);
            }
        }

        /// <summary>
        /// Sets this control's value from the active document or the index default
        /// </summary>
        private void SetControlValueFromDefault()
        {
            if (ActiveDocument != null)
            {
                object val = ActiveDocument.GetIndexValue(IndexRef.Id);
                if (val != null)
                {
                    if (val is String)
                        Value = val as String;
                    else
                        Value = Convert.ToString(val);
                }
                else
                {
                    if (!ActiveDocument.IsClassified)
                    {
                        DocumentManager.ServiceManager.ServiceState.AddOrUpdateValue("ConfigurationMediator", DocumentManager.Settings, ServiceStateScope.Global);
                        string val2 = IndexDataReader.GetDefaultIndexValue();
                        if (val2 != null)
                            Value = val2;
                        SetDocIndexValueFromControl(true);
                    }
                }
            }
        }

        /// <summary>
        /// IDisposable implemented
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Disposes resources in a class
        /// </summary>
        /// <param name="disposing">true to force the disposal</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnregisterEvents();
                if (_controlToolTip != null)
                {
                    _controlToolTip.RemoveAll();
                    _controlToolTip.Dispose();
                    _controlToolTip = null;
                }
                _control.Dispose();
                _control = null;
            }
        }
    }
}
