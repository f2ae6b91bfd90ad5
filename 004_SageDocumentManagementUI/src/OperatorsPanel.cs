/*
 * Lets the user pick which domain users are Document Management operators. The constructor loads
 * the domain users, and InitReferenceCache binds to the settings' operator list. It removes
 * operators that fail network validation after one warning, then fills the add/remove control.
 * Each change in the control is copied into SelectedOperators and raises UpdateObjectEvent.
 * UpdateOperators then brings the operator list in line with that selection.
 */
#region using statements
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;

using Sage.Network;
using Sage.DocumentManagement.UI.Utils;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Business.Interfaces;
#endregion

namespace Sage.DocumentManagement.UI
{
    #region Event Handler

    /// <summary>
    /// Parameterless callback raised after the operator selection changes.
    /// </summary>
    public delegate void OperatorPanelEventHandler();

	#endregion
	
	public class OperatorsPanel : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label label26;

        private OperatorPanelEventHandler ae;
    	private AddRemoveControl AddRemoveOperators;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblHeader;
        private OperatorList _operatorListCache;

		#region Events

		/// <summary>
		/// Subscriptions are changed under a lock on the panel so concurrent add and remove do not
		/// lose handlers.
		/// </summary>
		public event OperatorPanelEventHandler UpdateObjectEvent
		{
			add
			{
				lock (this)
				{
					ae += value;
				}
			}
			remove
			{
				lock (this)
				{
					ae -= value;
				}
			}
		}

		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private System.Collections.ArrayList _SelectedOperatorsList = null;
        private System.Collections.ArrayList _DomainUsers = null;

		#region Constructor

		public OperatorsPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // Fills _DomainUsers; if it stays null, SetOperators leaves the control unfilled.
            DomainList.DomainUserList(ref this._DomainUsers);
			InitializeContextHelp();
		}

        #endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label26 = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.AddRemoveOperators = new Sage.DocumentManagement.UI.AddRemoveControl();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label26
            // 
            this.label26.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label26.Location = new System.Drawing.Point(31, 40);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(368, 24);
            this.label26.TabIndex = 4;
            this.label26.Text = "Select Document Management operators.";
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(664, 40);
            this.lblHeader.TabIndex = 3;
            this.lblHeader.Text = "        Operators";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // AddRemoveOperators
            // 
            this.AddRemoveOperators.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AddRemoveOperators.AutoScroll = true;
            this.AddRemoveOperators.AutoScrollMinSize = new System.Drawing.Size(450, 170);
            this.AddRemoveOperators.AvailableListLabel = "A&vailable operators:";
            this.AddRemoveOperators.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.AddRemoveOperators.Location = new System.Drawing.Point(31, 120);
            this.AddRemoveOperators.MaxSelectedItems = 0;
            this.AddRemoveOperators.Name = "AddRemoveOperators";
            this.AddRemoveOperators.SelectedListLabel = "D&ocument Management operators:";
            this.AddRemoveOperators.Size = new System.Drawing.Size(608, 264);
            this.AddRemoveOperators.TabIndex = 0;
            this.AddRemoveOperators.UpdateObjectsEvent += new Sage.DocumentManagement.UI.AddRemoveUpdateEventHandler(this.OnUpdateObjects);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(30, 80);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(560, 31);
            this.label1.TabIndex = 5;
            this.label1.Text = "After you select operators, click the Operator Details link on the left, and type" +
                " a unique name for each operator.";
            // 
            // OperatorsPanel
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.AddRemoveOperators);
            this.Controls.Add(this.label26);
            this.Controls.Add(this.lblHeader);
            this.Font = new System.Drawing.Font("Tahoma", 8.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "OperatorsPanel";
            this.Size = new System.Drawing.Size(664, 432);
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            this.ResumeLayout(false);

		}
		#endregion

        #region Public Properties

        /// <summary>
        /// The getter creates an empty list on first use, so callers never get null; the setter
        /// ignores null.
        /// </summary>
        public System.Collections.ArrayList SelectedOperators
        {
            get
            {
                if (_SelectedOperatorsList == null)
					_SelectedOperatorsList = new System.Collections.ArrayList();

                return _SelectedOperatorsList;
            }
            set
            {
                if (value != null)
                {
                    _SelectedOperatorsList = value;
                }
            }
        }
        #endregion

        #region private void InitSelectedOperators(IList lstOper);

        /// <summary>
        /// Copies the given list only when no selection exists yet.
        /// </summary>
        private void InitSelectedOperators(IList lstOper)
        {
            if (this._SelectedOperatorsList != null) return;
            this._SelectedOperatorsList = new ArrayList(lstOper);
        }
        #endregion
	    
		#region InitializeContextHelp

        private void InitializeContextHelp ()
        {

            this.AddRemoveOperators.SelectedListContextHelp = "SettingsOperators_DocumentManagementOperatorsBox.htm";
            this.AddRemoveOperators.AvailableListContextHelp = "SettingsOperators_AvailableOperatorsBox.htm";
        }
		#endregion		

        #region OnUpdateObjects()

        /// <summary>
        /// Copies the control's selection into SelectedOperators before notifying subscribers, so
        /// handlers see the current selection.
        /// </summary>
        private void OnUpdateObjects()
        {                           
            this.AddRemoveOperators.GetSelectedList(this.SelectedOperators);
			if (ae != null)
				ae();
        }

        #endregion

        #region OnVisibleChanged()
        private void OnVisibleChanged(object sender, System.EventArgs e)
        {
            if (this.Visible == true)
                this.ScrollControlIntoView(this.lblHeader);
        }
        #endregion

        #region public void InitReferenceCache(DocumentManager dm)

        public void InitReferenceCache(DocumentManager dm)
        {
            this._operatorListCache = dm.Settings.OperatorList;
            RemoveInvalidOperators();
            SetOperators();
        }
        #endregion

        #region public bool CanLeave()

        /// <summary>
        /// Allowed only while at least one operator is selected.
        /// </summary>
        public bool CanLeave()
        {
            return this.AddRemoveOperators.SelectedListHasItems();
        }
        #endregion

        #region public void UpdateOperators()

        /// <summary>
        /// Works on a snapshot of the IDs because the loop removes from the cache. Existing
        /// operators that are not selected are removed; the rest are struck from the selection, so
        /// only new IDs remain, and each becomes an Operator. With cache {a, b} and selection {b,
        /// c}: a is removed, b stays, c is added, giving {b, c}. The selection is then reset to the
        /// cache's IDs.
        /// </summary>
        public void UpdateOperators()
        {
            System.Collections.ArrayList sKeys = new ArrayList(this._operatorListCache.OperatorIDList());
            foreach (string sCurrentKey in sKeys)
            {
                if (!this.SelectedOperators.Contains(sCurrentKey.ToString()))
                {
                    this._operatorListCache.Remove(sCurrentKey);
                }
                else
                {
                    this.SelectedOperators.Remove(sCurrentKey.ToString());
                }
            }

            for (int i = 0; i < this.SelectedOperators.Count; i++)
            {
                Operator objOper = new Operator(SelectedOperators[i].ToString());
                this._operatorListCache.Add(objOper);
            }
            SelectedOperators.Clear(); 
            SelectedOperators = this._operatorListCache.OperatorIDList();
        }
        #endregion

        #region private void RemoveInvalidOperators()
        /// <summary>
        /// Collects logon IDs that fail validation against their domain and shows one warning
        /// listing them, each on its own line. It removes them only after the loop, so the cache is
        /// not changed while being enumerated.
        /// </summary>
        private void RemoveInvalidOperators()
        {
            StringCollection sInvalidUsers = new StringCollection();
            UserValidation uv = new UserValidation();

            foreach (IOperator oper in this._operatorListCache)
            {
                if (!uv.Validate(oper.Domain, oper.LogonId))
                {
                    sInvalidUsers.Add(oper.LogonId);
                }
            }

            if (sInvalidUsers.Count > 0)
            {

                string sMsg = "The following operator(s) will be removed because they are no longer on the network:\n";

                foreach (string s in sInvalidUsers)
                {
                    sMsg = string.Format("{0}\n{1}", sMsg, s);
                }

                MessageBox.Show(this, sMsg, "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            foreach (object o in sInvalidUsers)
            {
                this._operatorListCache.Remove(o.ToString());
            }
        }

        #endregion

        #region private void SetOperators()
        /// <summary>
        /// The selection starts as a shallow copy of the operator IDs, so edits to it do not touch
        /// the cache's list.
        /// </summary>
        private void SetOperators()
        {
            this.SelectedOperators = (ArrayList)(_operatorListCache.OperatorIDList().Clone());
            if (_DomainUsers != null)
                this.AddRemoveOperators.SetListItems(this.SelectedOperators, this._DomainUsers);
        }
        #endregion
    }
}
