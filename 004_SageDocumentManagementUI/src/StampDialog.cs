/*
 * Builds a modal dialog from a stamp layout whose positions and sizes are in character cells,
 * turning them into pixels by measuring one character of the dialog font. OnLoad must measure the
 * cell (SetGraphicsUnit) before it sizes the form and adds the element panels, because both
 * multiply by _widthPixel and _heightPixel, which are zero until then. Each visible text field
 * becomes a StampDialogElement holding a label and an index control, and the panel's Layout event
 * rescales their horizontal positions and widths. The constructor starts a temporary backup of the
 * active document's indices, and closing with Cancel rolls that backup back.
 */
using System;
using System.Collections;
using System.Drawing;

using System.Windows.Forms;



using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.UI.Utils;
using Sage.UI.Help;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Dialog for entering the index values of a document stamp.
	/// </summary>
    public class StampDialog : Sage.DocumentManagement.UI.WindowStatePersistForm
	{

        /// <summary>
        /// Unit of measurment string
        /// </summary>
        const string MeasureString = "M";

        /// <summary>
        /// Horizontal spacing
        /// </summary>
        const int HorizontalSpacing = 5;

        // received stamp id
        const string ReceivedStampId = "Received";
        
        // DM document manager
        Sage.DocumentManagement.Business.DocumentManager _dm;

        // stamp id
        string _stampId;
      

        // height in pixel
        short _heightPixel;

        // width in pixel
        short _widthPixel;

        private System.Windows.Forms.Panel buttonPanel1;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button helpButton;
        /// <summary>
        /// Docked to fill the form and holding the StampDialogElement panels; its Layout event, not
        /// a Resize event, drives OnIndexPanelResize.
        /// </summary>
        private System.Windows.Forms.Panel indexPanel;

        /// <summary>
        /// Index panel width
        /// </summary>
        int indexPanelWidth;

        /// <summary>
        /// Controls collection
        /// </summary>
        private ArrayList stampElements;

        // context-sensitive help provider
        Sage.UI.Help.HelpProvider _helpProvider;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
     
        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="stampId"></param>
        /// <param name="dm"></param>
        public StampDialog(string stampId, Sage.DocumentManagement.Business.DocumentManager dm)
        {
            // setup document manager
            _dm = dm;

            // Must be set before InitializeContextHelp, which reads it to choose help pages;
            // InitializeComponent must also run first so the buttons it configures exist.
            _stampId = stampId;
            
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // initialize elements list
            this.stampElements = new ArrayList();
            // Zero makes OnIndexPanelResize do nothing until OnLoad records the real panel width,
            // so layout events raised during construction never divide by zero.
            this.indexPanelWidth = 0;

            // initize context-sensitive help
            InitializeContextHelp();

            // start temp backup for indices to be able to back out changes
            try
            {
                // start backup
                DMDocument document = _dm.ActiveDocument;
                // With no active document no backup is started, and StampDialog_Close then also
                // skips the rollback.
                if (document != null)
                    document.StartTempIdxsBackup();
            }
            catch (Sage.DocumentManagement.Business.DmCypressAdapterException ex)
            {
                // A backup failure is only reported; the dialog is still built and can be shown.
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
            } 
        }

        /// <summary>
        /// Set window title
        /// </summary>
        /// <param name="title"></param>
        public void SetTitle(string title)
        {
            // OnLoad always assigns Text, so a title set before the dialog loads is replaced; only
            // a call made after load keeps its value.
            this.Text = title;
        }

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// okButton returns DialogResult.OK and is the AcceptButton; cancelButton returns
        /// DialogResult.Cancel and is the CancelButton, so Escape also produces the Cancel result
        /// that StampDialog_Close checks.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StampDialog));
            this.buttonPanel1 = new System.Windows.Forms.Panel();
            this.helpButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.indexPanel = new System.Windows.Forms.Panel();
            this.buttonPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPanel1
            // 
            this.buttonPanel1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                       this.helpButton,
                                                                                       this.cancelButton,
                                                                                       this.okButton});
            this.buttonPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel1.Location = new System.Drawing.Point(5, 289);
            this.buttonPanel1.Name = "buttonPanel1";
            this.buttonPanel1.Size = new System.Drawing.Size(558, 35);
            this.buttonPanel1.TabIndex = 5;
            // 
            // helpButton
            // 
            this.helpButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.helpButton.Location = new System.Drawing.Point(440, 11);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(104, 23);
            this.helpButton.TabIndex = 2;
            this.helpButton.Text = "&Help";
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelButton.Location = new System.Drawing.Point(320, 11);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(104, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.okButton.Location = new System.Drawing.Point(200, 11);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(104, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "&Save and Close";
            // 
            // indexPanel
            // 
            this.indexPanel.AutoScroll = true;
            this.indexPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.indexPanel.Location = new System.Drawing.Point(5, 5);
            this.indexPanel.Name = "indexPanel";
            this.indexPanel.Size = new System.Drawing.Size(558, 284);
            this.indexPanel.TabIndex = 6;
            this.indexPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.OnIndexPanelResize);
            // 
            // StampDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(568, 334);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.indexPanel,
                                                                          this.buttonPanel1});
            this.DockPadding.Bottom = 10;
            this.DockPadding.Left = 5;
            this.DockPadding.Right = 5;
            this.DockPadding.Top = 5;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(380, 5);
            this.Name = "StampDialog";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.StampDialog_Close);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.buttonPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// On load
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
             // initialize stamp
            StampLayoutManager manager = new StampLayoutManager();
            // The stamp's Width, Height and element positions are counted in character cells, not
            // pixels.
            StampLayout stamp = manager.GetStampById(_stampId);
          
            // determine if the received date stamp
            if (_stampId == ReceivedStampId)
            {
                this.Text = "Received Stamp";
                this.Name = "Received";
            }
            else
            {
                this.Text = "Classification Stamp";
                this.Name = "Classification";
            }

            // set unit of measurement
           	SetGraphicsUnit (MeasureString, Font.Name, Font.Size, Font.Style);

            // calculate height 
            Size delta = this.indexPanel.Size;
            Size toolBarSize = this.Size;
            // For example, a 40 x 10 cell stamp with an 11 x 13 pixel cell gives 440 x 130 pixels.
            Size newStampSize = new Size(stamp.Width * _widthPixel, stamp.Height * _heightPixel);
            // The form grows or shrinks by the gap between the wanted stamp size and the current
            // panel size, so the fill-docked panel ends up stamp-sized: with a 568 x 334 form and
            // a 558 x 284 panel, the 440 x 130 stamp gives a 450 x 180 form, subject to
            // MinimumSize.
            this.Size =  this.Size + newStampSize - delta;
           
            // save inital panel width
            this.indexPanelWidth = indexPanel.Width;        
       
            // add stamp elements to the panel
            AddStampElementsToPanel(stamp, this.indexPanel);

            // peform default action
            base.OnLoad (e);
        }

		/// <summary>
		/// Set unit of measurement
		/// </summary>
		/// <param name="measureString">Measurement string</param>
		/// <param name="font">Font family name, taken from Font.Name</param>
		/// <param name="fontSize">Font size in points</param>
		/// <param name="fontStyle">Font style</param>
        void SetGraphicsUnit (string measureString, string font, float fontSize, FontStyle fontStyle)
        {
            // initialize graphic
            Graphics g = CreateGraphics();

            // create font
            Font newFont = new Font (font, fontSize, fontStyle);

            // get size of the characters measured
            SizeF measure = g.MeasureString (measureString, newFont);
                     
            // calculate height pixel
            _heightPixel = (short)measure.Height;

            // calculate width pixel
            _widthPixel = (short)measure.Width;
			
			// dispose
			g.Dispose();
			newFont.Dispose();
        }

		/// <summary>
		/// Add stamp elements to the panel
		/// </summary>
		/// <param name="stamp">Document information stamp</param>
		/// <param name="panel">Panel to add controls</param>
        void AddStampElementsToPanel(StampLayout stamp, Panel panel)
        {
            // Only adapter exceptions are caught; one thrown inside the loop skips the remaining
            // elements and the step that adds the built ones to the panel.
            try
            {
                // get index control factory
                IndexControlFactory controlFactory = new IndexControlFactory(_dm);

                // get document type list
                DocumentTypeList docTypeList = _dm.Settings.DocumentTypeList;

                // get index list
                IndexList indexList = _dm.Settings.IndexList;

                // get active document
                DMDocument document = _dm.ActiveDocument;         

                // generate controls for stamp elements
                foreach (StampElement element in stamp.Elements)
                {
                    // locate the index for the element
                    Index index = indexList[element.Id];
                    // Elements whose Id matches no configured index get no control.
                    if (index == null)
                        continue;

                    // ignore if the index is not active for this document type
                    if (!docTypeList.IsIndexActive (element.Id))
                        continue;

                    // show dialog only for text box index
                    TextFieldElement textElement = element as TextFieldElement;
                    // Only text fields marked ShowOnDialog are shown; every other element type is
                    // skipped.
                    if (textElement != null && textElement.ShowOnDialog)
                    {
                        // create panel
                        StampDialogElement panelElement = new StampDialogElement();
                        // Cell coordinates become pixels, e.g. Xposition 5 with an 11-pixel cell
                        // width puts the element at x = 55.
                        panelElement.Location = new Point(element.Xposition * _widthPixel, element.Yposition * _heightPixel);
						
                        // create index label
                        Label label = new Label();
                        label.Text = index.Description;
                        // Docking left keeps the label at the element's left edge at its default
                        // width, which the control's position and size below depend on.
                        label.Dock = System.Windows.Forms.DockStyle.Left;
                        label.Location = new Point(0, 0);
                        label.TextAlign = ContentAlignment.MiddleLeft;

						// do not show context help for the element
                        _helpProvider.SetHelpFile(label, null);

                        // setup context-help page
                        if (_stampId == ReceivedStampId)
                            _helpProvider.SetHelpPage(label, "ReceivedStamp_DateReceivedDropDownBox.htm");
                        else
                            _helpProvider.SetHelpPage(label, "ClassificationStamp_ClassificationField.htm");

                        // create index
                        IIndexControl indexControl = controlFactory.CreateIndexControl(index);
                        // The index control starts just right of the label, separated by
                        // HorizontalSpacing pixels.
                        indexControl.InnerControl.Location = new Point (label.Location.X + label.Size.Width+HorizontalSpacing, 0);
                        // Label plus control are meant to fill the field length: FieldLength 20 at
                        // 11 pixels is 220, so a 100-pixel label leaves the control 120 pixels.
                        indexControl.InnerControl.Size = new Size (textElement.FieldLength * _widthPixel - label.Size.Width, indexControl.InnerControl.Size.Height);
                        // Anchoring to both sides makes the control stretch when
                        // OnIndexPanelResize changes the element's width.
                        indexControl.InnerControl.Anchor =  (AnchorStyles.Left | AnchorStyles.Right);
                        
						// The control gets the same help page as its label, chosen by stamp type.
						System.Windows.Forms.Control control = indexControl.InnerControl;
						
						// do not show context help for the element
						_helpProvider.SetHelpFile(control, null);
						
						// setup context-sensitive help page
                        if (_stampId == ReceivedStampId)
                            _helpProvider.SetHelpPage(control, "ReceivedStamp_DateReceivedDropDownBox.htm");
                        else
                            _helpProvider.SetHelpPage(control, "ClassificationStamp_ClassificationField.htm");

                        
                        // determine height of control
                        int controlHeight = Math.Max(label.Size.Height, indexControl.InnerControl.Size.Height);
                        // The element is as wide as the field or as label plus control, whichever
                        // is larger; 220 against 100 + 120 gives 220, and the next line adds 5 for
                        // the gap, giving 225.
                        int controlWidth = Math.Max(textElement.FieldLength * _widthPixel, label.Width + indexControl.InnerControl.Width);
                        panelElement.Size = new Size(controlWidth + HorizontalSpacing, controlHeight);
                        panelElement.Controls.AddRange(new Control[]{label, ((Control)indexControl.InnerControl)});

                        // update the positions of the index panel
                        panelElement.XPosition = panelElement.Location.X;
                        // XPosition, YPosition and ElementWidth are the values the resize handler
                        // scales; it reads them instead of the live Location.
                        panelElement.YPosition = panelElement.Location.Y;
                        panelElement.ElementWidth = panelElement.Width;

                        // add panel element to the list
						this.stampElements.Add (panelElement);
		
                    }
                }

                // add elements to the panel
                panel.SuspendLayout();

                // Elements are added only after all are built, under SuspendLayout, so the panel
                // lays out once; that layout event reaches OnIndexPanelResize with an unchanged
                // width and a factor of 1.
                foreach (StampDialogElement control in this.stampElements)
                {
                    panel.Controls.Add (control);
                }
                
                panel.ResumeLayout();

            }
            catch (Sage.DocumentManagement.Business.DmCypressAdapterException ex)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
            }
                        
        }

        /// <summary>
        /// Resize controls when the panel changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnIndexPanelResize(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            // resize only if the indexPanel width is greater than 0
            if (this.indexPanelWidth > 0)
            {
                // Each layout event scales by the ratio of the new panel width to the last
                // recorded one: widening from 450 to 540 gives 1.2, moving x from 55 to 66 and
                // widening 225 to 270.
                Double factor = (Double) this.indexPanel.Width / (Double) this.indexPanelWidth;
                // Recording the new width makes the next factor relative to this layout, so
                // repeated resizes build on each other.
                this.indexPanelWidth = this.indexPanel.Width;

                // re-layout child controls
                this.indexPanel.SuspendLayout();
                
                foreach (StampDialogElement control in this.stampElements)
                {
                    control.SuspendLayout();

                    // set new sizes
                    control.XPosition = System.Convert.ToInt32 (control.XPosition * factor);
                    // Only the horizontal position is scaled; the vertical position never changes.
                    control.Location = new Point (control.XPosition, control.YPosition);
                    control.Width = System.Convert.ToInt32 (control.ElementWidth * factor);
                    // The rounded, scaled width becomes the new base, so rounding carries over
                    // from one resize to the next.
                    control.ElementWidth = control.Width;

                    control.ResumeLayout();
                    
                }
                
                this.indexPanel.ResumeLayout();

            }


        }

        /// <summary>
        /// Help button click
        /// </summary>
        /// <param name="sender">An object</param>
        /// <param name="e">The event</param>
        private void helpButton_Click(object sender, System.EventArgs e)
        {
            // link to help file
            string helpFile = String.Format ("{0}\\DM.chm", Sage.Configuration.Paths.AccountingPaths.HelpFolder);

            // link to page
            string page;
            // The Help button opens a topic in the product help file, chosen by stamp type like
            // the context pages.
            if (_stampId == ReceivedStampId)
                page = "ReceivedStampWindow_HelpButton.htm";
            else
                page = "ClassificationStampWindow_HelpButton.htm";
            
            // do it
            Help.ShowHelp(this, helpFile, HelpNavigator.Topic, page);
        }

        /// <summary>
        /// Initialize context help
        /// </summary>
        private void InitializeContextHelp()
        {
            // create instance of help provider
            _helpProvider = new Sage.UI.Help.HelpProvider();

            // setup help file
            _helpProvider.FormHelpFile = "tsPath://Accounting.Help/DMContext.chm";

            // do not show context help for OK button
            _helpProvider.SetHelpFile(this.okButton, null);

            // setup context help page
            if (_stampId == ReceivedStampId)
                _helpProvider.SetHelpPage(this.okButton, "ReceivedStamp_SaveAndCloseButton.htm");
            else
                _helpProvider.SetHelpPage(this.okButton, "ClassificationStamp_SaveAndCloseButton.htm");
            
            // do not show context help for cancel button
            _helpProvider.SetHelpFile(this.cancelButton, null);
            // Cancel and Help share common pages for both stamp types, unlike OK.
            _helpProvider.SetHelpPage(this.cancelButton, "Common_CancelButton.htm");

            // do not show context help for help button
            _helpProvider.SetHelpFile(this.helpButton, null);
            _helpProvider.SetHelpPage(this.helpButton, "Common_HelpButton.htm");

        }

        /// <summary>
        /// Revert any temporary changes to the indices
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StampDialog_Close(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The handler is attached to this form's Closing event, so sender is the dialog
            // itself.
            Form form = sender as Form;
            // A modal dialog closed with Cancel, Escape or the title-bar close box reports
            // DialogResult.Cancel, so each of these rolls the index changes back.
            if (form.DialogResult == DialogResult.Cancel)
            {
                // set back focus to Cancel for the Received stamp so that the Position index dropdown
                // can roll back to the position based on the index value cause by the Cancel event
                // on the Classification index dropdown, if any
                if (_stampId == ReceivedStampId)
                    this.cancelButton.Focus();
                    
                // document is not saved, revert the index changes
                try
                {
                    // cancel the backup
                    DMDocument document = _dm.ActiveDocument;
                    // The stamp id is passed along with the rollback of the backup started in the
                    // constructor.
                    if (document != null)
                        document.CancelTmpIdxsBackup(_stampId);
                }
                catch (Sage.DocumentManagement.Business.DmCypressAdapterException ex)
                {
                    // A rollback failure is reported, but the close goes ahead because e.Cancel is
                    // never set.
                    CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
                } 
            }

            // cleanup controls
            foreach (StampDialogElement panel in this.stampElements)
            {
                // On every close, OK included, the labels and index controls inside each element
                // are disposed.
                foreach (Control control in new ArrayList(panel.Controls))
                {
                    if (control != null)
                    {
                        control.Dispose();
                    }

                }
            }
        }
	}
}
