/*
 * Lets the setup wizard choose which operators are privileged and write that choice back to them.
 * InitReferenceCache has to run first: it takes the operator list from the document manager's
 * settings and loads every operator id into the add/remove control, with the privileged ones on
 * the selected side. Each change in the control copies the selected ids into
 * SelectedPrivilegedOperators and raises UpdateObjectEvent. The operators themselves change only
 * when UpdatePrivOperators runs.
 */
#region using statements
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Sage.DocumentManagement.Business;
#endregion

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// The wizard page that picks, from the Document Management operators, the privileged ones.
	/// A privileged operator may delete documents and sees both confidential kinds, so marking an
	/// operator privileged also sets both of its confidential flags.
	/// </summary>
	public class PrivilegedOperatorPanel : System.Windows.Forms.UserControl
	{
		#region Event Handler

		/// <summary>
		/// Takes no arguments, so subscribers read SelectedPrivilegedOperators to get the new
		/// selection.
		/// </summary>
		public delegate void PrivOperatorPanelEventHandler();

		#endregion

		private System.Windows.Forms.Label label26;

		/// <summary>
		/// Handlers of UpdateObjectEvent, invoked by OnUpdateObjects.
		/// </summary>
		private PrivOperatorPanelEventHandler ae;
		private AddRemoveControl AddRemovePrivOperators;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblHeader;
		private OperatorList _operatorListCache;

		#region Events

		public event PrivOperatorPanelEventHandler UpdateObjectEvent
		{
			// Adding and removing handlers both lock on the panel itself.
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
		private System.Collections.ArrayList _SelectedPrivOperatorsList = null;

		#region Constructor

		public PrivilegedOperatorPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
			this.AddRemovePrivOperators = new Sage.DocumentManagement.UI.AddRemoveControl();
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
			this.label26.Text = "Select privileged operators.";
			// 
			// lblHeader
			// 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(664, 40);
			this.lblHeader.TabIndex = 3;
			this.lblHeader.Text = "        Privileged Operators";
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// AddRemovePrivOperators
			// 
			this.AddRemovePrivOperators.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.AddRemovePrivOperators.AutoScroll = true;
			this.AddRemovePrivOperators.AutoScrollMinSize = new System.Drawing.Size(450, 170);
			this.AddRemovePrivOperators.AvailableListLabel = "D&ocument Management operators:";
			this.AddRemovePrivOperators.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.AddRemovePrivOperators.Location = new System.Drawing.Point(31, 120);
			this.AddRemovePrivOperators.MaxSelectedItems = 0;
			this.AddRemovePrivOperators.Name = "AddRemovePrivOperators";
			this.AddRemovePrivOperators.SelectedListLabel = "&Privileged operators:";
			this.AddRemovePrivOperators.Size = new System.Drawing.Size(608, 264);
			this.AddRemovePrivOperators.TabIndex = 0;
			this.AddRemovePrivOperators.UpdateObjectsEvent += new Sage.DocumentManagement.UI.AddRemoveUpdateEventHandler(this.OnUpdateObjects);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(30, 80);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(560, 31);
			this.label1.TabIndex = 5;
			this.label1.Text = "Privileged operators can delete documents and can view documents of both confidential" +
				" kinds.";
			// 
			// PrivilegedOperatorPanel
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.AddRemovePrivOperators);
			this.Controls.Add(this.label26);
			this.Controls.Add(this.lblHeader);
			this.Font = new System.Drawing.Font("Tahoma", 8.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "PrivilegedOperatorPanel";
			this.Size = new System.Drawing.Size(664, 432);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Logon ids of the operators chosen as privileged, not yet written to the operators.
		/// </summary>
		public System.Collections.ArrayList SelectedPrivilegedOperators
		{
			get
			{
				// Created on first read, so callers never get null.
				if (_SelectedPrivOperatorsList == null)
					_SelectedPrivOperatorsList = new System.Collections.ArrayList();

				return _SelectedPrivOperatorsList;
			}
			set
			{
				// A null value is ignored and the current list is kept.
				if (value != null)
				{
					_SelectedPrivOperatorsList = value;
				}
			}
		}
		#endregion

		#region InitializeContextHelp

		private void InitializeContextHelp ()
		{
			this.AddRemovePrivOperators.SelectedListContextHelp = "SettingsPrivilegedOperators_PrivilegedOperatorsBox.htm";
			this.AddRemovePrivOperators.AvailableListContextHelp = "SettingsPrivilegedOperators_DocumentManagementOperatorsBox.htm";
		}
		#endregion

		#region OnUpdateObjects()

		private void OnUpdateObjects()
		{
			// The panel's own list is passed, so the control's selected ids are copied into it
			// before subscribers are told.
			this.AddRemovePrivOperators.GetSelectedList(this.SelectedPrivilegedOperators);
			if (ae != null)
				ae();
		}

		#endregion

		#region OnVisibleChanged()
		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			// Each time the page is shown, it scrolls so that its header is in view.
			if (this.Visible == true)
				this.ScrollControlIntoView(this.lblHeader);
		}
		#endregion

		#region public void InitReferenceCache(DocumentManager dm)

		public void InitReferenceCache(DocumentManager dm)
		{
			// Keeps the list that the settings return, so UpdatePrivOperators changes the
			// operators in that list.
			this._operatorListCache = dm.Settings.OperatorList;
			SetPrivOperators();
		}
		#endregion

		#region public bool CanLeave()

		/// <summary>
		/// The page can be left once at least one operator is privileged.
		/// </summary>
		public bool CanLeave()
		{
			return this.AddRemovePrivOperators.SelectedListHasItems();
		}
		#endregion

		#region public void RefreshSelectedPrivOperators()

		/// <summary>
		/// Shows the operators list again after the operators page changed it: operators no
		/// longer in it leave the privileged list, new ones become available.
		/// </summary>
		public void RefreshSelectedPrivOperators()
		{
			// Does nothing until InitReferenceCache has set the cache.
			if (this._operatorListCache == null) return;
			this.AddRemovePrivOperators.SetListItems(this.SelectedPrivilegedOperators, this._operatorListCache.OperatorIDList());
			// Read back so that SelectedPrivilegedOperators holds what the control now shows.
			this.AddRemovePrivOperators.GetSelectedList(this.SelectedPrivilegedOperators);
		}
		#endregion

		#region public void UpdatePrivOperators()

		/// <summary>
		/// Writes the chosen privileges into the operators.
		/// </summary>
		public void UpdatePrivOperators()
		{
			if (this._operatorListCache == null) return;
			foreach (Operator oper in this._operatorListCache)
			{
				// Contains compares the logon id using Equals. For example, with operators A, B
				// and C and the selection [A, C], A and C become privileged with both confidential
				// flags set, while B loses the privilege but keeps its confidential flags as they
				// were.
				oper.IsPrivileged = this.SelectedPrivilegedOperators.Contains(oper.LogonId);
				if (oper.IsPrivileged)
				{
					oper.IsConfidentialOne = true;
					oper.IsConfidentialTwo = true;
				}
			}
		}
		#endregion

		#region private void SetPrivOperators()
		private void SetPrivOperators()
		{
			// Rebuilt from the operators' current flags, so any earlier picks that were not
			// written are dropped.
			this.SelectedPrivilegedOperators.Clear();
			foreach (Operator oper in this._operatorListCache)
			{
				if (oper.IsPrivileged)
					this.SelectedPrivilegedOperators.Add(oper.LogonId);
			}
			this.AddRemovePrivOperators.SetListItems(this.SelectedPrivilegedOperators, this._operatorListCache.OperatorIDList());
		}
		#endregion
	}
}
