/*
 * A WinForms user control that binds the cached operator list to a Syncfusion data-bound grid,
 * where users edit names, e-mail addresses and two confidential-access check boxes.
 * InitReferenceCache must run before the control is shown. Each time it becomes visible,
 * OnVisibleChanged rebinds the grid through LoadDetailsGrid, which also relabels the confidential
 * columns from the document manager's index settings. Grid events check edits as they are
 * committed: names must be non-empty and unique among operators and groups, addresses must pass
 * e-mail validation, and privileged operators' confidential flags cannot change. The host calls
 * CanLeave before moving away; it combines the name-validation flag with a scan for blank names.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.UI.Utils;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.DocumentManagement.UI
{
  /// <summary>
  /// OperatorDetails is a grid for editing operator names and email addresses,
  /// and designating users with access to confidential documents.
  /// </summary>
  public class OperatorDetails : UserControl
  {
    #region Class variables

    private Container components = null;
    private Label label2;
    private ColumnHeader columnHeader1;
    private Syncfusion.Windows.Forms.Grid.GridDataBoundGrid grdDetails;
    /// <summary>
    /// Set false when a Name cell fails validation and true when it passes; CanLeave returns false
    /// at once while it is false.
    /// </summary>
    private bool _CanLeave = true;
    private DocumentManager _dm;
    /// <summary>
    /// The grid binds to this list's SortedInnerList; while it is null, LoadDetailsGrid does
    /// nothing and CanLeave returns false.
    /// </summary>
    private OperatorList _operatorListCache;
    private Sage.UI.Help.HelpProvider _helpProvider;
    private GridBoundColumn LoginId;
    private GridBoundColumn operName;
    private GridBoundColumn EmailAddress;
    private GridBoundColumn Confid1;
    private GridBoundColumn Confid2;
    private System.Windows.Forms.Label lblHeader;

    #endregion

    #region Lifecycle functions

    public OperatorDetails()
    {
      InitializeComponent();
      grdDetails.AllowResizeToFit = false;

      // ParentForm may still be null here, so OnVisibleChanged assigns the help provider's Parent
      // again each time the control is shown.
      InitializeContextHelp();
      // Column widths are fixed explicitly here rather than by resize-to-fit.
      InitializeGridColumnWidths();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      Syncfusion.Windows.Forms.Grid.GridBaseStyle gzHeader = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
      Syncfusion.Windows.Forms.Grid.GridBaseStyle gzColumnHeader = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
      Syncfusion.Windows.Forms.Grid.GridBaseStyle gzRowHeader = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
      Syncfusion.Windows.Forms.Grid.GridBaseStyle gzStandard = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
      this.lblHeader = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.grdDetails = new Syncfusion.Windows.Forms.Grid.GridDataBoundGrid();
      this.LoginId = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
      this.operName = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
      this.EmailAddress = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
      this.Confid1 = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
      this.Confid2 = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
      ((System.ComponentModel.ISupportInitialize)(this.grdDetails)).BeginInit();
      this.SuspendLayout();
      // 
      // lblHeader
      // 
      this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.lblHeader.Name = "lblHeader";
      this.lblHeader.Size = new System.Drawing.Size(576, 40);
      this.lblHeader.TabIndex = 1;
      this.lblHeader.Text = "        Operator Details";
      this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // label2
      // 
      this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.label2.Location = new System.Drawing.Point(31, 40);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(512, 48);
      this.label2.TabIndex = 3;
      this.label2.Text = "Enter the names of operators and the addresses at which they will receive Documen" +
          "t Management e-mails. Also, select whether operators can view documents that hav" +
          "e been classified as confidential.";
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "Confidential 2";
      // 
      // grdDetails
      // 
      this.grdDetails.ActivateCurrentCellBehavior = Syncfusion.Windows.Forms.Grid.GridCellActivateAction.ClickOnCell;
      this.grdDetails.AllowDragSelectedCols = true;
      this.grdDetails.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.None;
      this.grdDetails.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom |
                                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
      gzHeader.Name = "Header";
      gzHeader.StyleInfo.Borders.Bottom = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
      gzHeader.StyleInfo.Borders.Left = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
      gzHeader.StyleInfo.Borders.Right = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
      gzHeader.StyleInfo.Borders.Top = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
      gzHeader.StyleInfo.CellAppearance = Syncfusion.Windows.Forms.Grid.GridCellAppearance.Flat;
      gzHeader.StyleInfo.CellType = "Header";
      gzHeader.StyleInfo.Clickable = false;
      gzHeader.StyleInfo.Font.Bold = true;
      gzHeader.StyleInfo.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
      gzHeader.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.FromArgb(((System.Byte)(156)), ((System.Byte)(173)), ((System.Byte)(214))));
      gzHeader.StyleInfo.TextAlign = Syncfusion.Windows.Forms.Grid.GridTextAlign.Center;
      gzHeader.StyleInfo.Trimming = StringTrimming.EllipsisCharacter;
      gzHeader.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
      gzHeader.StyleInfo.WrapText = false;
      gzColumnHeader.Name = "Column Header";
      gzColumnHeader.StyleInfo.BaseStyle = "Header";
      gzColumnHeader.StyleInfo.CellType = "ColumnHeaderCell";
      gzColumnHeader.StyleInfo.Enabled = false;
      gzColumnHeader.StyleInfo.Font.Bold = false;
      gzColumnHeader.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
      gzRowHeader.Name = "Row Header";
      gzRowHeader.StyleInfo.BaseStyle = "Header";
      gzRowHeader.StyleInfo.CellAppearance = Syncfusion.Windows.Forms.Grid.GridCellAppearance.Flat;
      gzRowHeader.StyleInfo.CellType = "RowHeaderCell";
      gzRowHeader.StyleInfo.Clickable = true;
      gzRowHeader.StyleInfo.Enabled = true;
      gzRowHeader.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
      gzStandard.Name = "Standard";
      gzStandard.StyleInfo.CheckBoxOptions.CheckedValue = "True";
      gzStandard.StyleInfo.CheckBoxOptions.UncheckedValue = "False";
      gzStandard.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Window);
      // 
      // gridBaseStylesMap1
      // 
      this.grdDetails.BaseStylesMap.AddRange(new Syncfusion.Windows.Forms.Grid.GridBaseStyle[] {
            gzHeader,
            gzColumnHeader,
            gzRowHeader,
            gzStandard});
      this.grdDetails.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.grdDetails.ControllerOptions = (Syncfusion.Windows.Forms.Grid.GridControllerOptions.ClickCells | Syncfusion.Windows.Forms.Grid.GridControllerOptions.ResizeCells | Syncfusion.Windows.Forms.Grid.GridControllerOptions.DragColumnHeader);
      this.grdDetails.EnableAddNew = false;
      this.grdDetails.EnableRemove = false;
      // 
      // gridBoundColumnsCollection1
      // 
      this.grdDetails.GridBoundColumns.AddRange(new Syncfusion.Windows.Forms.Grid.GridBoundColumn[] {
            this.LoginId,
            this.operName,
            this.EmailAddress,
            this.Confid1,
            this.Confid2});
      this.grdDetails.HighlightCurrentColumnHeader = true;
      this.grdDetails.Location = new System.Drawing.Point(30, 95);
      this.grdDetails.Name = "grdDetails";
      this.grdDetails.ResizeColsBehavior = (Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.ResizeAll |
                                            Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.OutlineHeaders |
                                            Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.OutlineBounds |
                                            Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.IgnoreHeaders);
      this.grdDetails.ResizeRowsBehavior = (Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.ResizeAll |
                                            Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.OutlineHeaders |
                                            Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.OutlineBounds |
                                            Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.IgnoreHeaders);
      this.grdDetails.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.GrayWhenLostFocus;
      this.grdDetails.Size = new System.Drawing.Size(512, 316);
      this.grdDetails.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.None;
      this.grdDetails.TabIndex = 4;
      this.grdDetails.Text = "Operator Details";
      this.grdDetails.ThemesEnabled = true;
      this.grdDetails.CurrentCellAcceptedChanges += new System.ComponentModel.CancelEventHandler(this.OnCellAccepted);
      this.grdDetails.CurrentCellKeyDown += new System.Windows.Forms.KeyEventHandler(this.OnCell_KeyDown);
      this.grdDetails.CurrentCellChanging += new System.ComponentModel.CancelEventHandler(this.OnCell_Changing);
      // 
      // LoginId
      // 
      this.LoginId.HeaderText = "Operator";
      this.LoginId.MappingName = "LogonId";
      this.LoginId.ReadOnly = true;
      this.LoginId.StyleInfo.AutoSize = false;
      this.LoginId.StyleInfo.CellType = "Static";
      this.LoginId.StyleInfo.Clickable = false;
      this.LoginId.StyleInfo.Enabled = false;
      this.LoginId.StyleInfo.ReadOnly = true;
      this.LoginId.StyleInfo.ShowButtons = Syncfusion.Windows.Forms.Grid.GridShowButtons.Hide;
      this.LoginId.StyleInfo.WrapText = false;
      // 
      // Name
      // 
      this.operName.HeaderText = "Name";
      this.operName.MappingName = "Name";
      this.operName.StyleInfo.AutoSize = false;
      this.operName.StyleInfo.MaxLength = 30;
      this.operName.StyleInfo.Trimming = StringTrimming.EllipsisCharacter;
      this.operName.StyleInfo.WrapText = false;
      // 
      // EmailAddress
      // 
      this.EmailAddress.HeaderText = "E-mail Address";
      this.EmailAddress.MappingName = "EmailAddress";
      this.EmailAddress.StyleInfo.AutoSize = false;
      this.EmailAddress.StyleInfo.CharacterCasing = CharacterCasing.Lower;
      this.EmailAddress.StyleInfo.MaxLength = 50;
      this.EmailAddress.StyleInfo.Trimming = StringTrimming.EllipsisCharacter;
      this.EmailAddress.StyleInfo.WrapText = false;
      // 
      // Confid1
      // 
      this.Confid1.HeaderText = "Confidential 1";
      this.Confid1.MappingName = "IsConfidentialOne";
      this.Confid1.StyleInfo.AutoSize = false;
      this.Confid1.StyleInfo.CellType = "CheckBox";
      this.Confid1.StyleInfo.CellValueType = typeof(bool);
      this.Confid1.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
      this.Confid1.StyleInfo.Trimming = StringTrimming.EllipsisCharacter;
      this.Confid1.StyleInfo.WrapText = false;
      // 
      // Confid2
      // 
      this.Confid2.HeaderText = "Confidential 2";
      this.Confid2.MappingName = "IsConfidentialTwo";
      this.Confid2.StyleInfo.AutoSize = false;
      this.Confid2.StyleInfo.CellType = "CheckBox";
      this.Confid2.StyleInfo.CellValueType = typeof(bool);
      this.Confid2.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
      this.Confid2.StyleInfo.Trimming = StringTrimming.EllipsisCharacter;
      this.Confid2.StyleInfo.WrapText = false;
      // 
      // OperatorDetails
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.grdDetails,
            this.label2,
            this.lblHeader});
      this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.Name = "OperatorDetails";
      this.Size = new System.Drawing.Size(576, 456);
      this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelp_OperatorDetails);
      ((System.ComponentModel.ISupportInitialize)(this.grdDetails)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    #region Event functions

    private void OnVisibleChanged(object sender, System.EventArgs e)
    {
      // When shown, the grid is rebound from the cache; when hidden, the current cell moves back
      // to row 1, column 2 (Name).
      if (this.Visible)
      {
        _helpProvider.Parent = this.ParentForm;
        this.LoadDetailsGrid();
        grdDetails.Focus();
        this.ScrollControlIntoView(lblHeader);
      }
      else
        grdDetails.CurrentCell.MoveTo(1, 2);
    }

    private void OnHelp_OperatorDetails(object sender, HelpEventArgs hlpevent)
    {
      int iRow, iCol;
      Point ptMouseClick = grdDetails.PointToClient(hlpevent.MousePos);

      // PointToRowCol gives a 1-based column, and 1 to 5 match the bound columns in the order they
      // were added; any other column shows no topic but the event is still marked handled.
      grdDetails.PointToRowCol(ptMouseClick, out iRow, out iCol);

      switch (iCol)
      {
        case 1:
          _helpProvider.ShowWhatsThisHelp(hlpevent.MousePos, "tsPath://Accounting.Help/DMContext.chm",
            "SettingsOperatorDetails_OperatorColumn.htm");
          break;
        case 2:
          _helpProvider.ShowWhatsThisHelp(hlpevent.MousePos, "tsPath://Accounting.Help/DMContext.chm",
            "SettingsOperatorDetails_NameColumn.htm");
          break;
        case 3:
          _helpProvider.ShowWhatsThisHelp(hlpevent.MousePos, "tsPath://Accounting.Help/DMContext.chm",
            "SettingsOperatorDetails_E-mailAddressColumn.htm");
          break;
        case 4:
          _helpProvider.ShowWhatsThisHelp(hlpevent.MousePos, "tsPath://Accounting.Help/DMContext.chm",
            "SettingsOperatorDetails_Confidential1Column.htm");
          break;
        case 5:
          _helpProvider.ShowWhatsThisHelp(hlpevent.MousePos, "tsPath://Accounting.Help/DMContext.chm",
            "SettingsOperatorDetails_Confidential2Column.htm");
          break;
      }

      // Marking the event handled keeps the help request from passing on to the parent control.
      hlpevent.Handled = true;
   }

    private void OnCellAccepted(object sender, System.ComponentModel.CancelEventArgs e)
    {
      GridCurrentCell curCell = ((GridDataBoundGrid) sender).CurrentCell;
      
      // Only the Name (2) and E-mail (3) columns are checked; the read-only Operator column and
      // the check-box columns are accepted as they are.
      switch(curCell.ColIndex)
      {
        // User name(s) (only allow update on leaving cell and/or field)
        case 2:
          // ColIndex is 1-based
          if (!Validations.ValidateRequiredEntry(grdDetails, curCell.Renderer.ControlText, "") || IsDuplicateOperatorName())
          {
            // Cancelling leaves the edit uncommitted, focus and BeginEdit put the user back in the
            // cell, and _CanLeave false makes CanLeave refuse until a valid name is accepted.
            e.Cancel = true;
            grdDetails.Focus();
            curCell.BeginEdit(true);
            _CanLeave = false;
          }
          else
          {
            _CanLeave = true;
          }
          // force the form to redraw so that the Okay button will be newly enabled or disabled
          // now that we've changed the user name.
          grdDetails.Parent.Invalidate();
          break;
        // email addresses
        case 3:
          // A bad address also cancels and reopens the cell, but it leaves _CanLeave unchanged, so
          // CanLeave does not see it.
          if (!Validations.ValidateEmailString(grdDetails, curCell.Renderer.ControlText))
          { 
            e.Cancel = true;
            grdDetails.Focus();
            curCell.BeginEdit();
          }
          break;
      }
    }

    private void OnValidating(object sender, CancelEventArgs e)
    {
      // The sender is cast to GridDataBoundGrid inside OnCellAccepted, so it must be that grid.
      OnCellAccepted(sender, e);
    }

    /// <summary>
    /// Handle Confidential 1 and 2 - don't allow CTRL + C, CTRL + V, CTRL + X
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnCell_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      GridCurrentCell curCell = grdDetails.CurrentCell;
      
      switch (curCell.ColIndex)
      {
        // ColIndex is 1-based
        case 4:   //Intentional fall through
        case 5:
          if (e.Control)
          {
            if (e.KeyCode == Keys.X ||
              e.KeyCode == Keys.V ||
              e.KeyCode == Keys.C)
            {
              // Handled stops the grid from acting on these shortcuts; other keys, and every key
              // in other columns, pass through.
              e.Handled = true;
            }
          }
          break;
      }
    }

    /// <summary>
    /// Handle Confidential 1 and 2 - don't allow modifying the column if the 
    /// operator is a privileged operator
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnCell_Changing(object sender, CancelEventArgs e)
    {
      GridCurrentCell curCell = grdDetails.CurrentCell;
      
      switch (curCell.ColIndex)
      {
        // ColIndex is 1-based
        case 4:   //Intentional fall through
        case 5:
          //Check to see if the row is a privileged operator
          if ( IsPrivilegedOperator(grdDetails[curCell.RowIndex, 1].Text) )
          {
            // can't modify priviliged operators confidential settings.
            MessageBox.Show(grdDetails, "You cannot clear this check box for a privileged operator.",
              "Document Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
            
            // since change is not really done cancel the whole event.
            // no need to update the row.
            e.Cancel = true;
          }
          break;
      }
    }

    #endregion

    #region Methods

    public void InitReferenceCache(DocumentManager dm)
    {
      _operatorListCache = dm.Settings.OperatorList;
      // _dm is used without a null check by IsDuplicateOperatorName and
      // InitializeCustomHeaderText.
      _dm = dm;
    }

    public void LoadDetailsGrid()
    {
      if (_operatorListCache == null)
        return;
            // Clearing DataSource before assigning it makes the grid bind the list again, even
            // when the same list object is passed.
            grdDetails.DataSource = null;
            grdDetails.DataSource = _operatorListCache.SortedInnerList;
            // Header text is applied after binding.
            InitializeCustomHeaderText();
            grdDetails.Refresh();
            grdDetails.Select();
            // Starts on the first data row's Name cell, the first editable column.
            grdDetails.CurrentCell.MoveTo(1, 2);
            grdDetails.ScrollCellInView(1, 1);
            grdDetails.Model.Options.WrapCellBehavior = GridWrapCellBehavior.ClipEllipsis;
        }

    public bool CanLeave()
    {
      if (_CanLeave == false)
        return false;

      // Returns false for a null or empty list. With three operators where one name is "  ", Trim
      // gives length 0, so the result is false.
      if (_operatorListCache != null && _operatorListCache.Count > 0)
      {
        foreach (Operator op in _operatorListCache)
        {
          if (op.Name.Trim().Length <= 0)
            return false;
        }

        return true;
      }
      else
        return false;
    }

    private void InitializeContextHelp()
    {
      _helpProvider = new Sage.UI.Help.HelpProvider();
      _helpProvider.FormHelpFile = "tsPath://Accounting.Help/DMContext.chm";
      _helpProvider.Parent = this.ParentForm;
    }

    private void InitializeGridColumnWidths()
    {
      // The widths total 100+150+250+80+80 = 660 pixels, which is wider than the 512-pixel grid
      // set in InitializeComponent.
      this.grdDetails.SetColWidth(1, 1, 100);
      this.grdDetails.SetColWidth(2, 2, 150);
      this.grdDetails.SetColWidth(3, 3, 250);
      this.grdDetails.SetColWidth(4, 4, 80);
      this.grdDetails.SetColWidth(5, 5, 80);
    }

    private bool IsPrivilegedOperator(string sLoginID)
    {
      foreach( Sage.DocumentManagement.Business.Operator op in this._operatorListCache )
      {
        // LogonId is compared with == and is case-sensitive, unlike the case-insensitive name
        // checks.
        if ( op.IsPrivileged && op.LogonId == sLoginID)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Checks the current cell for a duplicate user name, including group names.
    /// </summary>
    /// <returns>True if a duplicate exists.</returns>
    private bool IsDuplicateOperatorName()
    {
      GridCurrentCell curCell = grdDetails.CurrentCell;
      // ControlText is the text still being edited, not the committed cell value.
      string sCellValue = curCell.Renderer.ControlText;

      // first make sure it's not a dupe operator name
      for (int iRow = 1; iRow <= grdDetails.Model.RowCount; iRow++)
      {
        // The comparison is case-insensitive and skips the edited row itself. For example, typing
        // "smith" in row 3 while row 1 holds "Smith" counts as a duplicate.
        if ((string.Compare(sCellValue, grdDetails[iRow, 2].CellValue.ToString(), true) == 0)
          && (iRow != curCell.RowIndex))
        {
                    // duplicate so show error message
                    MessageBox.Show(
                        this, 
                        "Please type a unique name.",
                        "Document Management",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                        );

          return true;
        }
      }

      // now make sure it's not the same as any group name
      foreach (OperatorGroup og in _dm.Settings.OperatorGroupList)
      {
        // Group names are matched case-insensitively too, so an operator cannot share a name with
        // any operator group.
        if (String.Compare(og.Name, sCellValue, true) == 0)
        {
          // duplicate so show error message
                    MessageBox.Show(
                        this,
                        "This name is already in use as a group name. \nPlease type a unique name.",
                        "Document Management",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                        );

          return true;
        }
      }

      // no dupes so return false
      return false;
    }

    /// <summary>
    /// Retrieves the user-defined confidential custom column names and set them in the datagrid.
    /// </summary>
    private void InitializeCustomHeaderText()
    {
      Index customconf1column;
      Index customconf2column;

      // use the IndexList in the the global settings in the
      // datamanager instead of the outdated operatorlist's.
      
      customconf1column = this._dm.Settings.IndexList["TS_DM_Confidential1"];
      // If an index key is not found, the column keeps its current header: "Confidential 1" or
      // "Confidential 2" from InitializeComponent, or whatever an earlier load set.
      if (customconf1column != null)
      {
        Confid1.HeaderText = customconf1column.Description;
      }

      customconf2column = this._dm.Settings.IndexList["TS_DM_Confidential2"];
      if (customconf2column != null)
      {
        Confid2.HeaderText = customconf2column.Description;
      }
    }

    #endregion
  }
}
