using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Sage.DocumentManagement.Business;
using Sage.Windows.Forms.Shared;

namespace Sage.DocumentManagement.UI
{
    /// <summary>
    /// Summary description for ListIndexControl.
    /// </summary>
    public class ListIndexControl : ListControl
	{
        /// <summary>
        /// A list of the items.
        /// </summary>
        protected IList _listItems;
        /// <summary>
        /// Are we filling the list
        /// </summary>
        protected bool _bProcessingGetList = false;
        /// <summary>
        /// Creates an instance of our list control
        /// </summary>
        /// <param name="index">the index to use</param>
        /// <param name="dm">the document manager reference</param>
        public ListIndexControl(Index index, DocumentManager dm)
            : base(index, dm)
        {
            SetInnerControl(new ComboBoxAdv1());
            InitializeProperties(index);
            RegisterEvents();
            _listItems = ArrayList.Adapter(CreateListItems());
            ((ArrayList)_listItems).Sort();

        }

        /// <summary>
        /// gets the inner combobox
        /// </summary>
        protected ComboBoxAdv1 InnerDropDown
        {
            get
            {
                return this.InnerControl as ComboBoxAdv1;
            }
        }
        /// <summary>
        /// gets the cypress value
        /// </summary>
        public override object CypressValue
        {
            get
            {
                return Value;
            }
        }
        #region IIndexControl Members
        /// <summary>
        /// Sets value for the control
        /// </summary>
        public override string Value
        {
            set
            {
                FillDropDown();
                InnerDropDown.Text = value;
                if (InnerDropDown.Items.Contains(value))
                    InnerDropDown.SelectedText = value;
            }
            get
            {
                ComboBoxAdv1 combo = InnerDropDown;
                if (combo.SelectedIndex < 0)
                    return combo.Text;
                else
                {
                    return ((DisplayItem)_listItems[combo.SelectedIndex]).Value;
                }
            }
        }
        #endregion
        #region Event handling
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnregisterEvents();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Configures the properties of the control
        /// </summary>
        /// <param name="index">the index reference</param>
        private void InitializeProperties(Index index)
        {
            InnerDropDown.Name = index.Id;
            InnerDropDown.DropDownStyle = ComboBoxStyle.DropDown;
            InnerDropDown.MaxLength = index.Length;
            InnerDropDown.FlatStyle = Syncfusion.Windows.Forms.Tools.ComboFlatStyle.Flat;
        }
        /// <summary>
        /// Registers the events for the control
        /// </summary>
        private void RegisterEvents()
        {
            InnerDropDown.DropDown += new EventHandler(OnListDropDown);
            this.InnerDropDown.SelectionChangeCommitted += new EventHandler(OnSelection_Commited);
            this.InnerControl.CausesValidation = true;
            this.InnerControl.Validated += new EventHandler(OnValidatedHandler);
            InnerDropDown.KeyPress += new KeyPressEventHandler(OnKeyPress);
        }
        private void UnregisterEvents()
        {
            InnerDropDown.DropDown -= new EventHandler(OnListDropDown);
            this.InnerDropDown.SelectionChangeCommitted -= new EventHandler(OnSelection_Commited);
            this.InnerControl.Validated -= new EventHandler(OnValidatedHandler);
            InnerDropDown.KeyPress -= new KeyPressEventHandler(OnKeyPress);
       }
        protected virtual IList CreateListItems()
        {
            return IndexDataReader.GetListData() as IList;
        }
        /// <summary>
        /// Get the list of items to fill the combo
        /// </summary>
        protected override void GetListData()
        {
            if (_bProcessingGetList)
                return;
            if (InnerDropDown.Items.Count > 0)
                return;

            ComboBoxAdv1 combo = InnerDropDown;
            try
            {
                combo.Cursor = Cursors.WaitCursor;
                InnerDropDown.DroppedDown = false;
                FillDropDown();
                _bProcessingGetList = true;
                InnerDropDown.DroppedDown = true;
                _bProcessingGetList = false;
            }
            finally
            {
                combo.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// fill the dropdown
        /// </summary>
        protected virtual void FillDropDown()
        {
            if (_listItems != null && _listItems.Count > 0)
            {
                if (InnerDropDown.Items.Count <= 0)
                {
                    ComboBoxAdv1 combo = InnerDropDown;
                    foreach (DisplayItem item in _listItems)
                    {
                        combo.Items.Add(item.Display);
                    }
                }
            }
        }
        /// <summary>
        /// Handler for the validating
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnValidatedHandler(object sender, System.EventArgs args)
        {
            base.OnFocusChangeEvent();
        }
        /// <summary>
        /// What happens on the combo box selecting
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        protected virtual void OnListDropDown(object o, EventArgs e)
        {
            GetListData();
        }
        /// <summary>
        /// Updates controls on the form if we've selected an item from this list
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event args</param>
        protected virtual void OnSelection_Commited(object sender, EventArgs e)
        {
            Sage.DocumentManagement.UI.Utils.CommonUIFunctions.RefreshControls(InnerDropDown.Parent.Controls);
            SetActiveDocumentDirty();
        }
        protected virtual void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            SetActiveDocumentDirty();
        }
        #endregion
    }
    /// <summary>
    /// DotNetListIndexControl.
    /// </summary>
    public class DotNetListIndexControl : ListControl
    {
        /// <summary>
        /// A list of the items.
        /// </summary>
        protected IList _listItems;
        /// <summary>
        /// Are we filling the list
        /// </summary>
        protected bool _bProcessingGetList = false;
        /// <summary>
        /// Creates an instance of our list control
        /// </summary>
        /// <param name="index">the index to use</param>
        /// <param name="dm">the document manager reference</param>
        public DotNetListIndexControl(Index index, DocumentManager dm)
            : base(index, dm)
        {
            SetInnerControl(new ComboBox());
            InitializeProperties(index);
            RegisterEvents();
            _listItems = ArrayList.Adapter(CreateListItems());
            ((ArrayList)_listItems).Sort();

        }

        /// <summary>
        /// gets the inner combobox
        /// </summary>
        protected ComboBox InnerDropDown
        {
            get
            {
                return this.InnerControl as ComboBox;
            }
        }
        /// <summary>
        /// gets the cypress value
        /// </summary>
        public override object CypressValue
        {
            get
            {
                return Value;
            }
        }
        #region IIndexControl Members
        /// <summary>
        /// Sets value for the control
        /// </summary>
        public override string Value
        {
            set
            {
                FillDropDown();
                if (InnerDropDown.Items.Contains(value))
                    InnerDropDown.SelectedItem = value;
                else
                    InnerDropDown.SelectedIndex = -1;
            }
            get
            {
                if (InnerDropDown.SelectedIndex < 0)
                    return "";
                else
                {
                    return ((DisplayItem)_listItems[InnerDropDown.SelectedIndex]).Value;
                }
            }
        }
        #endregion
        /// <summary>
        /// Configures the properties of the control
        /// </summary>
        /// <param name="index">the index reference</param>
        private void InitializeProperties(Index index)
        {
            InnerDropDown.Name = index.Id;
            InnerDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
            InnerDropDown.MaxLength = index.Length;
        }
        /// <summary>
        /// Registers the events for the control
        /// </summary>
        private void RegisterEvents()
        {
            InnerDropDown.DropDown += new EventHandler(OnListDropDown);
            this.InnerDropDown.SelectionChangeCommitted += new EventHandler(OnSelection_Commited);
            this.InnerControl.CausesValidation = true;
            this.InnerControl.Validated += new EventHandler(OnValidatedHandler);
        }
        protected virtual IList CreateListItems()
        {
            return IndexDataReader.GetListData() as IList;
        }
        /// <summary>
        /// Get the list of items to fill the combo
        /// </summary>
        protected override void GetListData()
        {
            if (_bProcessingGetList)
                return;
            if (InnerDropDown.Items.Count > 0)
                return;

            ComboBox combo = InnerDropDown;
            try
            {
                combo.Cursor = Cursors.WaitCursor;
                InnerDropDown.DroppedDown = false;
                FillDropDown();
                _bProcessingGetList = true;
                InnerDropDown.DroppedDown = true;
                _bProcessingGetList = false;
            }
            finally
            {
                combo.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// fill the dropdown
        /// </summary>
        protected virtual void FillDropDown()
        {
            if (_listItems != null && _listItems.Count > 0)
            {
                if (InnerDropDown.Items.Count <= 0)
                {
                    ComboBox combo = InnerDropDown;
                    foreach (DisplayItem item in _listItems)
                    {
                        combo.Items.Add(item.Display);
                    }
                }
            }
        }
        /// <summary>
        /// Handler for the validating
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnValidatedHandler(object sender, System.EventArgs args)
        {
            base.OnFocusChangeEvent();
        }
        /// <summary>
        /// What happens on the combo box selecting
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        protected virtual void OnListDropDown(object o, EventArgs e)
        {
            GetListData();
        }
        /// <summary>
        /// Updates controls on the form if we've selected an item from this list
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event args</param>
        protected virtual void OnSelection_Commited(object sender, EventArgs e)
        {
            Sage.DocumentManagement.UI.Utils.CommonUIFunctions.RefreshControls(InnerDropDown.Parent.Controls);
			SetActiveDocumentDirty() ;
        }
    }
    /// <summary>
    /// A specialized classification list index control. Here because document 
    /// type list is like all others in that they don't have a business object layer
    /// to track them regardless of active document refreshes.
    /// </summary>
    public class ClassificationDocTypeListIndexControl : DotNetListIndexControl
    {
        bool _bHasValidAppShell = true;
        bool _bForcePopulate = false;
#region CTORs
        /// <summary>
        /// Creates an instance of our classification list control
        /// </summary>
        /// <param name="index">the index to use</param>
        /// <param name="dm">the document manager reference</param>
        public ClassificationDocTypeListIndexControl(Index index, DocumentManager dm)
            : base(index, dm)
		{
		}
#endregion

        /// <summary>
        /// Value of the cotrnol is overridden because the doc type list is like all others in that they don't have a business object layer
        /// </summary>
        public override string Value
        {
            set
            {
                // this is a bit of fudging around here sadly. Since there is no Business object layer and its not dependant
                // on refreshes of the DM we need to refill this drop down when we get a value.
                _listItems = ArrayList.Adapter(CreateListItems());
                ((ArrayList)_listItems).Sort();
                base.Value = value;
            }
            get
            {
                int idx = -1;
                // there can be "duplicates" due to the users not having rights to the App Shell that pushes it to the firest document
                // so, we have to manually search for the first one
                if (_listItems != null)
                {
                    for (int i = 0; i < _listItems.Count; i++)
                    {
                        DisplayItem dspItem = _listItems[i] as DisplayItem;
                        if (dspItem != null)
                            if (dspItem.Value == (InnerDropDown.SelectedItem as String))
                            {
                                idx = i;
                                break;
                            }
                    }
                }
                if (idx < 0)
                    return "";
                else
                {
                    return ((DisplayItem)_listItems[idx]).Value;
                }
            }
        }


        /// <summary>
        /// Create a list of document types to select.
        /// </summary>
        protected override IList CreateListItems()
        {
            return CreateDocTypeList();
        }

        /// <summary>
        /// What happens on the combo box selecting - always refill
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        protected override void OnListDropDown(object o, EventArgs e)
        {
            // this is a bit of fudging around here sadly. Since there is no Business object layer
            // and its not dependant on refreshes of the DM we need to refill this drop down when we get a value.
            _listItems = ArrayList.Adapter(CreateListItems());
            ((ArrayList)_listItems).Sort();
            FillDropDown();
        }
        /// <summary>
        /// fill the dropdown - unlike the base class, because tis list is not stored in its own 
        /// business object we can't just count
        /// </summary>
        protected override void FillDropDown()
        {
            if (_listItems != null && _listItems.Count > 0)
            {
                // since the events handler gets called multiple times
                if (InnerDropDown.Items.Count != _listItems.Count || _bForcePopulate)
                {
                    _bForcePopulate = false;
                    string oldValue = this.Value;
                    ComboBox combo = InnerDropDown;
                    combo.Items.Clear();
                    foreach (DisplayItem item in _listItems)
                    {
                        combo.Items.Add(item.Display);
                    }
                    InnerDropDown.SelectedItem = oldValue;
                }
            }
        }
		/// <summary>
		/// Creates a list of document type names to display in the list.
		/// </summary>
		/// <returns>An Arraylist of strings that represent the document type names.</returns>
		private IList CreateDocTypeList() 
		{
            String DocTypeDescription = String.Empty;
            if (ActiveDocument != null && ActiveDocument.DocType != null)
                DocTypeDescription = ActiveDocument.DocType.Description;
            IList lst = new ArrayList();
			ConfigurationMediator settings  = DocumentManager.Settings;
            foreach (DocumentType dt in settings.DocumentTypeList)
                if ((dt.IsActive && dt.Visible && dt.DisplayConditionsMet) || (dt.Description == DocTypeDescription))
                {
                    if (HasValidAppShellInstance || !dt.LinkedDocType)
                    {
                        //We're adding a DocType we wouldn't show the user just becauue of reclassification. Let the function know we want to repopulat the list if the function gets called again
                        if (!dt.Visible)
                            _bForcePopulate = true;
                        lst.Add(new DisplayItem(dt.Description));
                    }
                }
            return lst;
        }
        /// <summary>
        /// Updates controls on the form if we've selected an item from this list
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event args</param>
        protected override void OnSelection_Commited(object sender, EventArgs e)
        {
            Sage.DocumentManagement.UI.Utils.CommonUIFunctions.RefreshControls(InnerDropDown.Parent.Controls);
        }
        /// <summary>
        /// Do we have a valid app shell instance
        /// </summary>
        public bool HasValidAppShellInstance
        {
            get { return _bHasValidAppShell; }
            set { _bHasValidAppShell = value; }
        }
    }

	/// <summary>
    /// The looakup oparater control is actually the listcontrol specialized. Operator list is a list
    /// which is restricted to the LogonID and ID of the people from Cypress.
    /// </summary>
	public class OperatorListIndexControl : ListIndexControl
	{
		public OperatorListIndexControl(Index index, DocumentManager dm) : base(index, dm)
		{
            string defValue = IndexDataReader.GetDefaultIndexValue();
            if (defValue != null && defValue != String.Empty)
            {
                InnerDropDown.Items.Add(defValue);
                this.Value = defValue;
            }
		}
        /// <summary>
        /// Get or set the value
        /// </summary>
        public override string Value
        {
            set
            {
                this.InnerDropDown.TextBox.Text = value;
            }
            get
            {
                return InnerDropDown.TextBox.Text;
            }
        }

        protected override IList CreateListItems()
        {
            IList lst = new ArrayList();
            lst.Add(new DisplayItem(IndexDataReader.GetDefaultIndexValue()));
            return lst;
        }
        /// <summary>
        /// Get the list of items to fill the combo - combo needs to be jam packed, check 
        /// for the changed text. If its changed, then refill.
        /// </summary>
        protected override void GetListData()
        {
            if (_bProcessingGetList)
                return;
            if (InnerDropDown.Items.Count > 1)
                return;
            ComboBoxAdv1 combo = InnerDropDown;
            try
            {
                combo.Cursor = Cursors.WaitCursor;
                InnerDropDown.DroppedDown = false;
                combo.Items.Clear();
                _listItems = CreateOperatorList();
                foreach (DisplayItem item in _listItems)
                {
                    combo.Items.Add(item.Display);
                }
                _bProcessingGetList = true;
                InnerDropDown.DroppedDown = true;
                _bProcessingGetList = false;
            }
            finally
            {
                combo.Cursor = Cursors.Default;
            }
        }

        private IList CreateOperatorList()
        {
		    IList lst = new ArrayList();
			ConfigurationMediator settings  = DocumentManager.Settings;
            foreach (Operator oper in settings.OperatorList)
                lst.Add(new DisplayItem(oper.LogonId));
			return lst;
        }
	}
}
