/*
 * Builds the vertical list of link labels used for wizard or settings navigation and moves a
 * highlight slider behind the current entry. GenerateLinks must run before EnableDisableLinks or
 * ChangeLinkBehavior, because those find labels by the names "lnkLabel1", "lnkLabel2" and so on
 * that it assigns. Link IDs passed to them are zero-based list positions, and an ID with no
 * matching label is ignored. Clicking a label raises LinkClickEvent with the label as sender. Its
 * AccessibleName holds the zero-based index as text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// NavigationPanel UserControl
	/// </summary>
	public class NavigationPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Label name prefix; the label at index i is named this prefix plus (i + 1).
		/// </summary>
		const string _lnklabelname = "lnkLabel";
		const string _Welcome = "Introduction"; 
		const string _DocGroups = "Documents";
		const string _Operators = "Operators"; 
		const string _PrivOper = "Privileged Operators"; 
		const string _OperDetails = "Operator Details"; 
		const string _OperGroups = "Groups"; 
		const string _Email = "E-mail"; 
		const string _Finish = "End"; 
		const string _DocType = "Document Types"; 
		const string _CodeFld = "Classification Fields";

		//Nav panel Strings
		const string TWO_SPACES = "  ";
		/// <summary>
		/// Filled by InitLinkArray; null until GenerateLinks runs.
		/// </summary>
		string[] _strLink;

		/// <summary>
		/// Parent of the slider and of every generated label, so the lookup methods scan its
		/// Controls.
		/// </summary>
		Syncfusion.Windows.Forms.Tools.GradientPanel navPanel;
		private System.Windows.Forms.Panel panel2;
		/// <summary>
		/// White strip with panel2 inset two pixels at top and bottom, drawn as a bordered band
		/// behind the current link.
		/// </summary>
		private System.Windows.Forms.Panel pnlSlider;
		private Sage.UI.Help.HelpProvider _helpProvider;

		public event NavigationEventHandler LinkClickEvent;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region public methods
		public NavigationPanel()
		{
			InitializeComponent();
			InitializeContextHelp();
		}
		#endregion
		#region protected methods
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
		#region private methods
		/// <summary>
		/// this method initializes the navigation panel
		/// </summary>
		private void InitializeComponent()
		{
			this.navPanel = new Syncfusion.Windows.Forms.Tools.GradientPanel();
			this.pnlSlider = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.navPanel.SuspendLayout();
			this.pnlSlider.SuspendLayout();
			this.SuspendLayout();
			// 
			// navPanel
			// 
			this.navPanel.Border3DStyle = System.Windows.Forms.Border3DStyle.Raised;
			this.navPanel.BorderColor = System.Drawing.Color.Black;this.navPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.navPanel.Controls.AddRange(new System.Windows.Forms.Control[] {this.pnlSlider});
			this.navPanel.Dock = System.Windows.Forms.DockStyle.Fill;Color[] colors = new Color[]{ Color.FromArgb(((System.Byte)(156)), ((System.Byte)(173)), ((System.Byte)(214))),
																		  Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)))
																	  };
			Syncfusion.Drawing.BrushInfoColorArrayList brushColorList = new Syncfusion.Drawing.BrushInfoColorArrayList(colors);
			this.navPanel.BackgroundColor = new Syncfusion.Drawing.BrushInfo( Syncfusion.Drawing.GradientStyle.ForwardDiagonal, brushColorList);      
			this.navPanel.Name = "navPanel";
			this.navPanel.Size = new System.Drawing.Size(200, 160);
			this.navPanel.TabIndex = 1;
			// 
			// pnlSlider
			// 
			this.pnlSlider.BackColor = System.Drawing.Color.White;
			this.pnlSlider.Controls.AddRange(new System.Windows.Forms.Control[] { this.panel2});
			this.pnlSlider.Location = new System.Drawing.Point(0, 48);
			this.pnlSlider.Name = "pnlSlider";
			this.pnlSlider.Size = new System.Drawing.Size(192, 40);
			this.pnlSlider.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(117)), ((System.Byte)(138)), ((System.Byte)(183)));
			this.panel2.Location = new System.Drawing.Point(0, 2);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(192, 36);
			this.panel2.TabIndex = 0;
			// 
			// NavigationPanel
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(164)), ((System.Byte)(155)), ((System.Byte)(146)));this.Controls.AddRange(new System.Windows.Forms.Control[] {this.navPanel});
			this.Name = "NavigationPanel";
			this.Size = new System.Drawing.Size(200, 160);
			this.navPanel.ResumeLayout(false);
			this.pnlSlider.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		#region event handlers
		/// <summary>
		/// this method handles on link event for the navigation panel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnLink(object sender, System.EventArgs e)
		{
			// With no subscribers a click does nothing.
			if(LinkClickEvent != null)
			{
				LinkClickEvent(sender,e);
			}
		}
		#endregion
		/// <summary>
		/// this method initializes the string array for the label links in the nav panel
		/// </summary>
		private void InitLinkArray(bool bSetup)
		{
			// The non-setup list has seven entries starting at "Document Types". The setup list
			// has eight, from "Introduction" to "End". So the same index names a different page in
			// each mode: index 0 is "Document Types" in one and "Introduction" in the other.
			if(!bSetup)
			{
				this._strLink = new string[]{
											_DocType,                                    
											_CodeFld,
											_Operators,
											_PrivOper,
											_OperDetails,
											_OperGroups,
											_Email
										    };
			}
			else
			{
				this._strLink = new string[]{
											_Welcome,                                    
											_DocGroups,                                    
											_Operators, 
											_PrivOper, 
											_OperDetails, 
											_OperGroups, 
											_Email, 
											_Finish 
										    };
			}
		}
		/// <summary>
		/// this method is used to initilaize context messaging.
		/// </summary>
		private void InitializeContextHelp()
		{
			_helpProvider = new Sage.UI.Help.HelpProvider();
			_helpProvider.FormHelpFile = "tsPath://Accounting.Help/DMContext.chm";
			_helpProvider.Parent = ParentForm;
			// This is added to avoid unnecessary calling of serveHelpPage function due to focus change
			_helpProvider.SetHelpFile(this, null);
			_helpProvider.SetHelpPage(this, "");
		}
		#endregion
		#region public members
		/// <summary>
		/// this method generates the label links in the nav panel
		/// </summary>
		public void GenerateLinks(bool bSetup)
		{
			// initialize the link array
			this.InitLinkArray(bSetup);
			LinkLabel lbl;
			// starting position for the link label
			int iLabelPos = 27;
			// iterate tthrough the array to set the position, name and tag names for all the links in the nav panel
			for (int i=0,j=1 ; i<_strLink.Length ; i++,j++)
			{
				lbl = new LinkLabel();
				//Name
				lbl.Name = _lnklabelname.ToString() + j.ToString();
				// The label is added to navPanel before its properties are set.
				this.navPanel.Controls.AddRange(new System.Windows.Forms.Control[] {lbl});
				//Text
				if(bSetup) 
				{
					// In setup mode entries are numbered from 1, e.g. "1  Introduction".
					lbl.Text = j.ToString() + TWO_SPACES + this._strLink[i].ToString();
				}
				else
				{
					lbl.Text = this._strLink[i].ToString();
				}
				//tag  
				lbl.AccessibleName = i.ToString();
				//Other links
				lbl.Location = new System.Drawing.Point(32, iLabelPos);
				lbl.Size = new System.Drawing.Size(160, 16);
				lbl.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
				lbl.Click += new System.EventHandler(this.OnLink);
				lbl.LinkColor = Color.Black;
				lbl.DisabledLinkColor = Color.FromArgb(((System.Byte)(102)), ((System.Byte)(102)), ((System.Byte)(102)));
				lbl.ForeColor = Color.White;
				lbl.BackColor = Color.Transparent;
				lbl.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
				lbl.FlatStyle = System.Windows.Forms.FlatStyle.System;
				// Places the label in front of pnlSlider so the slider shows behind its text.
				lbl.BringToFront();

				_helpProvider.SetHelpFile(lbl, null);
				_helpProvider.SetHelpPage(lbl, "Settings_NavigationList.htm");

				// Each label sits 43 pixels below the previous one, so label i is at y = 27 +
				// 43*i: 27, 70, 113, up to 328 for the eighth setup link.
				iLabelPos = iLabelPos + 43;
			}																			   
		}
		/// <summary>
		/// this method enables the label links in the nav panel
		/// </summary>
		public void EnableDisableLinks(int nLinkID, bool bEnable)
		{
			// ID 0 looks for "lnkLabel1"; only the first label with that name is changed.
			string lnklbl_name = _lnklabelname.ToString() + (nLinkID + 1).ToString();
			for(int j = 0; j < navPanel.Controls.Count; j++)
			{
				if(navPanel.Controls[j].Name == lnklbl_name)
				{
					navPanel.Controls[j].Enabled = bEnable;
					break;
				}
			}
		}
		/// <summary>
		/// this method sets the slider to point to the correct label link
		/// </summary>
		public void ChangeLinkBehavior(int nLinkIDNoLink, int nLinkIDLink)
		{
			// nLinkIDNoLink is the current page. Its label loses its link area, takes panel2's
			// colour, and has the slider moved to its Y minus 14. Label 2 at y=113 puts the slider
			// at 99, so the 36-pixel inner band covers 101 to 137 around the 16-pixel label. If
			// both IDs are equal, the first branch wins and the label stays unlinked.
			string lnklbl_nolink = _lnklabelname.ToString() + (nLinkIDNoLink + 1).ToString();
			string lnklbl_link = _lnklabelname.ToString() + (nLinkIDLink + 1).ToString();
			System.Windows.Forms.LinkArea linkArea = new LinkArea(0,0);

			for(int j = 0; j < navPanel.Controls.Count; j++)
			{
				if(navPanel.Controls[j].Name == lnklbl_nolink)
				{
					linkArea.Length = 0;
					this.pnlSlider.Location = new System.Drawing.Point(0,( ( LinkLabel ) navPanel.Controls[j] ).Location.Y-14);
					( ( LinkLabel ) navPanel.Controls[j] ).LinkArea = linkArea;
	
					( ( LinkLabel ) navPanel.Controls[j] ).BackColor = panel2.BackColor;
				}
				else if(navPanel.Controls[j].Name == lnklbl_link)
				{
					// LinkArea is a struct, so each assignment copies it; changing Length here
					// does not alter the area already given to the current label.
					linkArea.Length = navPanel.Controls[j].Text.Length;

					( ( LinkLabel ) navPanel.Controls[j] ).BackColor = Color.Transparent;
					( ( LinkLabel ) navPanel.Controls[j] ).LinkArea = linkArea;
				}
			}
		}
		#endregion
	}
}
