/*
 * Shows the document groups from a DocumentManager's settings as check boxes built at run time,
 * and writes each toggle back into that group list. InitReferenceCache must be called to bind the
 * list and build the boxes; before that, only the fixed labels appear. Each check box carries its
 * group's Id in AccessibleName, and the click handler matches that Id against the list to set
 * IsActive. Context help is set up in the constructor and pointed at the hosting form each time
 * the control becomes visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Sage.DocumentManagement.Business;
using Sage.UI.Help;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Document Group selection listing user control.
	/// </summary>

	public class DocumentGroups : UserControl 
	{
        /// <summary>
        /// Prefix for generated check box names, joined with a 1-based counter, so the first
        /// group's box is named "chkBox1".
        /// </summary>
        private const string _chkBox = "chkBox";
        /// <summary>
        /// Hidden label whose Y position (160) marks where the first generated check box is placed.
        /// </summary>
        private System.Windows.Forms.Label markerlabel;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label24;
        /// <summary>
        /// Moved by GenerateDocGroups so it always sits below the last check box.
        /// </summary>
        private System.Windows.Forms.Label EndText;
        /// <summary>
        /// Container for gui doc group objects.
        /// </summary>
        private DocumentGroupList _docGroupListCache;

        private Sage.UI.Help.HelpProvider _helpProvider;

        private System.Windows.Forms.Label lblHeader;
        private System.ComponentModel.Container components = null;

		public DocumentGroups()
		{
			InitializeComponent();
            InitializeContextHelp();
		}

		/// <summary>
		/// Dispose of controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.markerlabel = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.EndText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // markerlabel
            // 
            this.markerlabel.Location = new System.Drawing.Point(29, 160);
            this.markerlabel.Name = "markerlabel";
            this.markerlabel.Size = new System.Drawing.Size(424, 16);
            this.markerlabel.TabIndex = 7;
            this.markerlabel.Text = "<<check box drawing starts here>>";
            this.markerlabel.Visible = false;
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(29, 80);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(416, 40);
            this.label25.TabIndex = 6;
            this.label25.Text = "Your selections below determine which document types and corresponding classific" +
                "ation fields you can assign to your documents. To see a complete list of document" +
                " types by document group, click [Help].";
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(29, 40);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(448, 23);
            this.label24.TabIndex = 5;
            this.label24.Text = "Select document groups to use with Document Management.";
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(472, 40);
            this.lblHeader.TabIndex = 4;
            this.lblHeader.Text = "        Documents";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // EndText
            // 
            this.EndText.Location = new System.Drawing.Point(29, 304);
            this.EndText.Name = "EndText";
            this.EndText.Size = new System.Drawing.Size(416, 32);
            this.EndText.TabIndex = 9;
            this.EndText.Text = "After you complete the wizard, you can revise the list of available classificatio" +
                "n fields by selecting Document Management > Settings from the Tasks pane.";
            // 
            // DocumentGroups
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.EndText,
                                                                          this.markerlabel,
                                                                          this.label25,
                                                                          this.label24,
                                                                          this.lblHeader});
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DocumentGroups";
            this.Size = new System.Drawing.Size(472, 352);
            this.VisibleChanged += new System.EventHandler(this.OnVisible_Changed);
            this.ResumeLayout(false);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Document Group CheckBox click event handler.
        /// </summary>
        private void OnClickDocGroup( object sender, EventArgs e )
        {
            // Stops at the first matching Id, so with duplicate Ids only the first entry changes;
            // if nothing matches, no entry changes.
            for ( int i = 0; i < _docGroupListCache.Count; i++ )
            {
                if ( ((CheckBox)sender).AccessibleName == _docGroupListCache[i].Id )
                {
                    _docGroupListCache[i].IsActive = ((CheckBox)sender).Checked;
                    break;
                }
            }
        }
        /// <summary>
        /// Auto-scroll when visible event handler.
        /// </summary>
        private void OnVisible_Changed( object sender, EventArgs e )
        {
            if ( this.Visible )
            {
                // The help provider is pointed at the form that hosts the control each time the
                // control is shown.
                this._helpProvider.Parent = this.ParentForm;
                this.ScrollControlIntoView(this.lblHeader);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialize reference cache for document group list settings.
        /// </summary>
        public void InitReferenceCache(DocumentManager dm)
        {
            // Clicks later update this list, which is the one returned by
            // dm.Settings.DocumentGroupList.
            _docGroupListCache = dm.Settings.DocumentGroupList;
            GenerateDocGroups();
        }

        /// <summary>
        /// Generate document group controls reflecting
        /// current configuration settings.
        /// </summary>
        private void GenerateDocGroups()
        {
            // With no list bound, the control keeps only its static labels.
            if ( _docGroupListCache == null )
                return;

            CheckBox cboxDocGrp;
            int loc = markerlabel.Location.Y;   //Starting control drawing location.
            int i = 0;
            int num = 1;

            for ( ;i < _docGroupListCache.Count; i++ )
            {
                cboxDocGrp = new CheckBox();
                cboxDocGrp.Name = _chkBox + num;
                cboxDocGrp.AccessibleName = _docGroupListCache[i].Id;
                this.Controls.Add(cboxDocGrp);
                cboxDocGrp.Text = _docGroupListCache[i].Description;
                cboxDocGrp.Checked = _docGroupListCache[i].IsActive;
                cboxDocGrp.Location = new Point(29, loc) ;
                cboxDocGrp.Size = new System.Drawing.Size(500,23);
                cboxDocGrp.Click += new EventHandler(OnClickDocGroup);
                _helpProvider.SetHelpFile(cboxDocGrp, null);
                _helpProvider.SetHelpPage(cboxDocGrp, @"SettingsDocumentGroups_DocumentGroupCheckBox.htm");

                // Rows are 36 pixels apart; with three groups the boxes sit at Y 160, 196 and 232,
                // and loc ends at 268.
                loc = loc + 36;
                num++;
            }
            // loc is already one row below the last box, so adding 36 leaves a blank row; three
            // groups put EndText at 304, and zero groups put it at 232.
            EndText.Location = new Point(29, loc + 36);
        }
        /// <summary>
        /// Initialize Context help base and properties.
        /// </summary>
        private void InitializeContextHelp()
        {
            this._helpProvider = new Sage.UI.Help.HelpProvider();
            this._helpProvider.FormHelpFile = @"tsPath://Accounting.Help/DMContext.chm";
            // ParentForm may not be set yet at construction, so OnVisible_Changed assigns Parent
            // again.
            this._helpProvider.Parent = this.ParentForm;

            _helpProvider.SetHelpFile(this, null);
            _helpProvider.SetHelpPage(this, "");
        }
        #endregion

    }
}
