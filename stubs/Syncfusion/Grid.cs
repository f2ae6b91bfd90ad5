// Stand-in for the Syncfusion.Windows.Forms.Grid namespace of the Syncfusion Windows Forms
// library: the data-bound grid with bound columns and cell styles, and the grid list control that
// drop-down combos show as their popup list, both over the Windows Forms DataGridView. Rows and
// columns are counted as that grid counts them: row 0 is the column header row, column 0 the row
// header column, and data cells start at row 1, column 1 (columns in display order). Only the
// members the UI calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
	public enum GridCellActivateAction { ClickOnCell }

	[Flags]
	public enum GridSelectionFlags { None = 0 }

	[Flags]
	public enum GridControllerOptions { ClickCells = 1, ResizeCells = 2, DragColumnHeader = 4 }

	[Flags]
	public enum GridResizeCellsBehavior { ResizeAll = 1, OutlineHeaders = 2, OutlineBounds = 4, IgnoreHeaders = 8 }

	public enum GridShowCurrentCellBorder { GrayWhenLostFocus }

	public enum GridSortBehavior { None }

	public enum GridBorderStyle { Solid }

	public enum GridCellAppearance { Flat }

	public enum GridTextAlign { Center }

	public enum GridVerticalAlignment { Middle }

	public enum GridHorizontalAlignment { Left, Center }

	public enum GridShowButtons { Hide }

	public enum GridWrapCellBehavior { ClipEllipsis }

	public class GridBorder
	{
		private readonly GridBorderStyle _style;

		public GridBorder(GridBorderStyle style)
		{
			_style = style;
		}
	}

	public class GridBordersInfo
	{
		public GridBorder Bottom { get; set; }
		public GridBorder Left { get; set; }
		public GridBorder Right { get; set; }
		public GridBorder Top { get; set; }
	}

	public class GridFontInfo
	{
		public bool Bold { get; set; }
	}

	public class GridCheckBoxOptions
	{
		public string CheckedValue { get; set; }
		public string UncheckedValue { get; set; }
	}

	/// <summary>
	/// The look and behaviour of a cell, column or base style; got from a grid's indexer it also
	/// reads and writes that cell's text and value.
	/// </summary>
	public class GridStyleInfo
	{
		private readonly GridControlBase _grid;
		private readonly int _row;
		private readonly int _col;
		private string _text = string.Empty;
		private object _cellValue;

		public GridStyleInfo()
		{
			Borders = new GridBordersInfo();
			Font = new GridFontInfo();
			CheckBoxOptions = new GridCheckBoxOptions();
			Enabled = true;
			Clickable = true;
			WrapText = true;
		}

		internal GridStyleInfo(GridControlBase grid, int row, int col) : this()
		{
			_grid = grid;
			_row = row;
			_col = col;
		}

		public GridBordersInfo Borders { get; private set; }
		public GridFontInfo Font { get; private set; }
		public GridCheckBoxOptions CheckBoxOptions { get; private set; }
		public GridCellAppearance CellAppearance { get; set; }
		public string CellType { get; set; }
		public string BaseStyle { get; set; }
		public bool Clickable { get; set; }
		public bool Enabled { get; set; }
		public bool ReadOnly { get; set; }
		public bool AutoSize { get; set; }
		public bool WrapText { get; set; }
		public HotkeyPrefix HotkeyPrefix { get; set; }
		public BrushInfo Interior { get; set; }
		public GridTextAlign TextAlign { get; set; }
		public StringTrimming Trimming { get; set; }
		public GridVerticalAlignment VerticalAlignment { get; set; }
		public GridHorizontalAlignment HorizontalAlignment { get; set; }
		public GridShowButtons ShowButtons { get; set; }
		public int MaxLength { get; set; }
		public CharacterCasing CharacterCasing { get; set; }
		public Type CellValueType { get; set; }

		public string Text
		{
			get { return _grid != null ? _grid.GetCellText(_row, _col) : _text; }
			set
			{
				if (_grid != null)
					_grid.SetCellValue(_row, _col, value);
				else
					_text = value;
			}
		}

		public object CellValue
		{
			get { return _grid != null ? _grid.GetCellValue(_row, _col) : _cellValue; }
			set
			{
				if (_grid != null)
					_grid.SetCellValue(_row, _col, value);
				else
					_cellValue = value;
			}
		}
	}

	/// <summary>A named style the grid's headers and cells take their look from.</summary>
	public class GridBaseStyle
	{
		public GridBaseStyle()
		{
			StyleInfo = new GridStyleInfo();
		}

		public string Name { get; set; }
		public GridStyleInfo StyleInfo { get; private set; }
	}

	public class GridBaseStylesMap
	{
		private readonly GridDataBoundGrid _grid;
		private readonly List<GridBaseStyle> _styles = new List<GridBaseStyle>();

		internal GridBaseStylesMap(GridDataBoundGrid grid)
		{
			_grid = grid;
		}

		public void AddRange(GridBaseStyle[] styles)
		{
			_styles.AddRange(styles);
			_grid.ApplyBaseStyles();
		}

		internal GridBaseStyle this[string name]
		{
			get { return _styles.Find(delegate(GridBaseStyle s) { return s.Name == name; }); }
		}
	}

	/// <summary>One column of a data-bound grid, bound to a property of the rows by its mapping name.</summary>
	public class GridBoundColumn
	{
		private string _headerText;

		public GridBoundColumn()
		{
			StyleInfo = new GridStyleInfo();
		}

		public string MappingName { get; set; }
		public bool ReadOnly { get; set; }
		public GridStyleInfo StyleInfo { get; private set; }

		public string HeaderText
		{
			get { return _headerText; }
			set
			{
				_headerText = value;
				if (Column != null)
					Column.HeaderText = value;
			}
		}

		/// <summary>The grid column made for this bound column, once the grid has built it.</summary>
		internal DataGridViewColumn Column { get; set; }

		internal bool TogglesCheckBox { get; private set; }

		internal DataGridViewColumn CreateColumn(bool sortable)
		{
			DataGridViewColumn column;
			bool readOnly = ReadOnly || StyleInfo.ReadOnly || !StyleInfo.Enabled;
			TogglesCheckBox = StyleInfo.CellType == "CheckBox" && !readOnly;
			if (StyleInfo.CellType == "CheckBox")
				column = new DataGridViewCheckBoxColumn();
			else
			{
				DataGridViewTextBoxColumn textColumn = new DataGridViewTextBoxColumn();
				if (StyleInfo.MaxLength > 0)
					textColumn.MaxInputLength = StyleInfo.MaxLength;
				column = textColumn;
			}
			column.Name = MappingName;
			column.DataPropertyName = MappingName;
			column.HeaderText = HeaderText != null ? HeaderText : MappingName;
			// A check box column is toggled by the grid itself (see GridDataBoundGrid).
			column.ReadOnly = readOnly || TogglesCheckBox;
			column.SortMode = sortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
			if (StyleInfo.HorizontalAlignment == GridHorizontalAlignment.Center)
				column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			column.DefaultCellStyle.WrapMode = StyleInfo.WrapText ? DataGridViewTriState.True : DataGridViewTriState.False;
			Column = column;
			return column;
		}
	}

	public class GridBoundColumnsCollection
	{
		private readonly GridDataBoundGrid _grid;
		private readonly List<GridBoundColumn> _columns = new List<GridBoundColumn>();

		internal GridBoundColumnsCollection(GridDataBoundGrid grid)
		{
			_grid = grid;
		}

		public void AddRange(GridBoundColumn[] columns)
		{
			_columns.AddRange(columns);
			_grid.BuildColumns();
		}

		internal int Count
		{
			get { return _columns.Count; }
		}

		internal IList<GridBoundColumn> Items
		{
			get { return _columns; }
		}

		internal GridBoundColumn Find(DataGridViewColumn column)
		{
			return _columns.Find(delegate(GridBoundColumn c) { return c.Column == column; });
		}
	}

	public class GridModelOptions
	{
		public GridWrapCellBehavior WrapCellBehavior { get; set; }
	}

	/// <summary>Row heights by grid row number; row 0 is the column header row.</summary>
	public class GridRowHeights
	{
		private readonly GridControlBase _grid;

		internal GridRowHeights(GridControlBase grid)
		{
			_grid = grid;
		}

		public int this[int rowIndex]
		{
			get
			{
				if (rowIndex == 0)
					return _grid.ColumnHeadersVisible ? _grid.ColumnHeadersHeight : 0;
				return _grid.Rows[rowIndex - 1].Height;
			}
		}
	}

	public class GridModel
	{
		private readonly GridControlBase _grid;

		internal GridModel(GridControlBase grid)
		{
			_grid = grid;
			Options = new GridModelOptions();
			RowHeights = new GridRowHeights(grid);
		}

		public GridModelOptions Options { get; private set; }
		public GridRowHeights RowHeights { get; private set; }

		/// <summary>Number of data rows (rows 1..RowCount), without the new-row line.</summary>
		public int RowCount
		{
			get { return _grid.NewRowIndex >= 0 ? _grid.Rows.Count - 1 : _grid.Rows.Count; }
		}
	}

	public class GridCellRendererBase
	{
		private readonly GridControlBase _grid;

		internal GridCellRendererBase(GridControlBase grid)
		{
			_grid = grid;
		}

		/// <summary>The current cell's text as shown, including an edit not yet accepted.</summary>
		public string ControlText
		{
			get
			{
				DataGridViewCell cell = ((DataGridView)_grid).CurrentCell;
				if (cell == null)
					return string.Empty;
				if (_grid.IsCurrentCellInEditMode && _grid.EditingControl != null)
					return _grid.EditingControl.Text;
				return Convert.ToString(cell.FormattedValue);
			}
		}
	}

	public class GridCurrentCell
	{
		private readonly GridControlBase _grid;

		internal GridCurrentCell(GridControlBase grid)
		{
			_grid = grid;
			Renderer = new GridCellRendererBase(grid);
		}

		public GridCellRendererBase Renderer { get; private set; }

		public int RowIndex
		{
			get
			{
				DataGridViewCell cell = ((DataGridView)_grid).CurrentCell;
				return cell == null ? -1 : cell.RowIndex + 1;
			}
		}

		public int ColIndex
		{
			get
			{
				DataGridViewCell cell = ((DataGridView)_grid).CurrentCell;
				return cell == null ? -1 : _grid.ColIndexOf(cell.OwningColumn);
			}
		}

		public bool BeginEdit()
		{
			return BeginEdit(false);
		}

		public bool BeginEdit(bool selectAll)
		{
			return _grid.BeginEdit(selectAll);
		}

		/// <summary>Makes the cell at the row and column current; false when it can't be.</summary>
		public bool MoveTo(int rowIndex, int colIndex)
		{
			DataGridViewCell cell = _grid.CellAt(rowIndex, colIndex);
			if (cell == null)
				return false;
			try
			{
				((DataGridView)_grid).CurrentCell = cell;
				// Mono keeps the old cell without throwing when the cell being left refuses its change.
				return ((DataGridView)_grid).CurrentCell == cell;
			}
			catch (InvalidOperationException)
			{
				// The cell being left refused its change.
				return false;
			}
		}
	}

	/// <summary>The grid both grid controls are: a DataGridView addressed by grid row and column numbers.</summary>
	public class GridControlBase : DataGridView
	{
		private readonly GridModel _model;
		private readonly GridCurrentCell _currentCell;

		public GridControlBase()
		{
			_model = new GridModel(this);
			_currentCell = new GridCurrentCell(this);
		}

		public GridModel Model
		{
			get { return _model; }
		}

		public new GridCurrentCell CurrentCell
		{
			get { return _currentCell; }
		}

		public new GridStyleInfo this[int rowIndex, int colIndex]
		{
			get { return new GridStyleInfo(this, rowIndex, colIndex); }
		}

		public int ColCount
		{
			get { return VisibleColumns().Count; }
		}

		public new int RowCount
		{
			get { return _model.RowCount; }
		}

		public int GetColWidth(int colIndex)
		{
			if (colIndex == 0)
				return RowHeadersVisible ? RowHeadersWidth : 0;
			DataGridViewColumn column = ColumnAt(colIndex);
			return column == null ? 0 : column.Width;
		}

		public void SetColWidth(int from, int to, int width)
		{
			for (int col = from; col <= to; col++)
			{
				if (col == 0)
					RowHeadersWidth = width;
				else if (ColumnAt(col) != null)
					ColumnAt(col).Width = width;
			}
		}

		/// <summary>The grid row and column under a client point; false when the point is on no cell.</summary>
		public bool PointToRowCol(Point pt, out int rowIndex, out int colIndex)
		{
			HitTestInfo hit = HitTest(pt.X, pt.Y);
			rowIndex = hit.RowIndex + 1;
			colIndex = hit.ColumnIndex < 0 ? 0 : ColIndexOf(Columns[hit.ColumnIndex]);
			return hit.Type != DataGridViewHitTestType.None;
		}

		public bool ScrollCellInView(int rowIndex, int colIndex)
		{
			DataGridViewCell cell = CellAt(rowIndex, colIndex);
			if (cell == null)
				return false;
			if (!cell.OwningRow.Displayed && IsHandleCreated)
				FirstDisplayedScrollingRowIndex = cell.RowIndex;
			return true;
		}

		internal List<DataGridViewColumn> VisibleColumns()
		{
			List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
			foreach (DataGridViewColumn column in Columns)
			{
				if (column.Visible)
					columns.Add(column);
			}
			columns.Sort(delegate(DataGridViewColumn a, DataGridViewColumn b) { return a.DisplayIndex.CompareTo(b.DisplayIndex); });
			return columns;
		}

		internal DataGridViewColumn ColumnAt(int colIndex)
		{
			List<DataGridViewColumn> columns = VisibleColumns();
			return colIndex >= 1 && colIndex <= columns.Count ? columns[colIndex - 1] : null;
		}

		internal int ColIndexOf(DataGridViewColumn column)
		{
			return VisibleColumns().IndexOf(column) + 1;
		}

		internal DataGridViewCell CellAt(int rowIndex, int colIndex)
		{
			DataGridViewColumn column = ColumnAt(colIndex);
			if (column == null || rowIndex < 1 || rowIndex > _model.RowCount)
				return null;
			return Rows[rowIndex - 1].Cells[column.Index];
		}

		internal object GetCellValue(int rowIndex, int colIndex)
		{
			if (rowIndex == 0)
				return ColumnAt(colIndex) == null ? string.Empty : ColumnAt(colIndex).HeaderText;
			DataGridViewCell cell = CellAt(rowIndex, colIndex);
			object value = cell == null ? null : cell.Value;
			return value == null || value == DBNull.Value ? string.Empty : value;
		}

		internal string GetCellText(int rowIndex, int colIndex)
		{
			return Convert.ToString(GetCellValue(rowIndex, colIndex));
		}

		internal void SetCellValue(int rowIndex, int colIndex, object value)
		{
			if (rowIndex == 0)
			{
				if (ColumnAt(colIndex) != null)
					ColumnAt(colIndex).HeaderText = Convert.ToString(value);
				return;
			}
			DataGridViewCell cell = CellAt(rowIndex, colIndex);
			if (cell != null)
				cell.Value = value;
		}
	}

	/// <summary>
	/// A grid bound to a list: its bound columns show and edit the rows' properties, and it tells
	/// when the current cell is about to change, has a key pressed, and has its edit accepted.
	/// </summary>
	public class GridDataBoundGrid : GridControlBase, ISupportInitialize
	{
		private readonly GridBoundColumnsCollection _boundColumns;
		private readonly GridBaseStylesMap _baseStylesMap;
		private bool _initializing;
		private GridSortBehavior _sortBehavior = GridSortBehavior.None;
		private GridControllerOptions _controllerOptions;
		private GridCellActivateAction _activateBehavior;
		private GridSelectionFlags _allowSelection;

		public event CancelEventHandler CurrentCellAcceptedChanges;
		public event KeyEventHandler CurrentCellKeyDown;
		public event CancelEventHandler CurrentCellChanging;

		public GridDataBoundGrid()
		{
			_boundColumns = new GridBoundColumnsCollection(this);
			_baseStylesMap = new GridBaseStylesMap(this);
			MultiSelect = false;
		}

		public GridBoundColumnsCollection GridBoundColumns
		{
			get { return _boundColumns; }
		}

		public GridBaseStylesMap BaseStylesMap
		{
			get { return _baseStylesMap; }
		}

		/// <summary>ClickOnCell: a click on a cell starts editing it.</summary>
		public GridCellActivateAction ActivateCurrentCellBehavior
		{
			get { return _activateBehavior; }
			set
			{
				_activateBehavior = value;
				EditMode = DataGridViewEditMode.EditOnEnter;
			}
		}

		public bool AllowDragSelectedCols
		{
			get { return AllowUserToOrderColumns; }
			set { AllowUserToOrderColumns = value; }
		}

		public GridSelectionFlags AllowSelection
		{
			get { return _allowSelection; }
			set
			{
				_allowSelection = value;
				MultiSelect = value != GridSelectionFlags.None;
			}
		}

		public GridControllerOptions ControllerOptions
		{
			get { return _controllerOptions; }
			set
			{
				_controllerOptions = value;
				AllowUserToResizeColumns = AllowUserToResizeRows = (value & GridControllerOptions.ResizeCells) != 0;
				AllowUserToOrderColumns = (value & GridControllerOptions.DragColumnHeader) != 0;
			}
		}

		public bool EnableAddNew
		{
			get { return AllowUserToAddRows; }
			set { AllowUserToAddRows = value; }
		}

		public bool EnableRemove
		{
			get { return AllowUserToDeleteRows; }
			set { AllowUserToDeleteRows = value; }
		}

		public bool ThemesEnabled
		{
			get { return EnableHeadersVisualStyles; }
			set { EnableHeadersVisualStyles = value; }
		}

		public GridSortBehavior SortBehavior
		{
			get { return _sortBehavior; }
			set
			{
				_sortBehavior = value;
				foreach (DataGridViewColumn column in Columns)
					column.SortMode = DataGridViewColumnSortMode.NotSortable;
			}
		}

		public bool HighlightCurrentColumnHeader { get; set; }
		public bool AllowResizeToFit { get; set; }
		public GridResizeCellsBehavior ResizeColsBehavior { get; set; }
		public GridResizeCellsBehavior ResizeRowsBehavior { get; set; }
		public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior { get; set; }

		void ISupportInitialize.BeginInit()
		{
			_initializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			_initializing = false;
			BuildColumns();
			ApplyBaseStyles();
		}

		/// <summary>Makes one grid column per bound column; the rows then bind by mapping name.</summary>
		internal void BuildColumns()
		{
			if (_initializing || _boundColumns.Count == 0)
				return;
			AutoGenerateColumns = false;
			Columns.Clear();
			foreach (GridBoundColumn bound in _boundColumns.Items)
				Columns.Add(bound.CreateColumn(false));
		}

		internal void ApplyBaseStyles()
		{
			if (_initializing)
				return;
			GridBaseStyle header = _baseStylesMap["Header"];
			if (header != null && header.StyleInfo.Interior != null)
			{
				ColumnHeadersDefaultCellStyle.BackColor = header.StyleInfo.Interior.BackColor;
				RowHeadersDefaultCellStyle.BackColor = header.StyleInfo.Interior.BackColor;
			}
			GridBaseStyle standard = _baseStylesMap["Standard"];
			if (standard != null && standard.StyleInfo.Interior != null)
				DefaultCellStyle.BackColor = standard.StyleInfo.Interior.BackColor;
		}

		protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
		{
			base.OnCellBeginEdit(e);
			if (!e.Cancel)
				e.Cancel = AskCurrentCellChanging();
		}

		/// <summary>An edit is accepted when the cell is left with a text other than its value.</summary>
		protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e)
		{
			base.OnCellValidating(e);
			if (e.Cancel || CurrentCellAcceptedChanges == null || e.RowIndex < 0 || e.ColumnIndex < 0)
				return;
			DataGridViewCell cell = Rows[e.RowIndex].Cells[e.ColumnIndex];
			if (Convert.ToString(e.FormattedValue) == Convert.ToString(cell.FormattedValue))
				return;
			CancelEventArgs args = new CancelEventArgs();
			CurrentCellAcceptedChanges(this, args);
			e.Cancel = args.Cancel;
		}

		protected override void OnCellContentClick(DataGridViewCellEventArgs e)
		{
			base.OnCellContentClick(e);
			ToggleCheckBox(e.RowIndex, e.ColumnIndex);
		}

		/// <summary>
		/// Check boxes are toggled here, not by the cell, so that CurrentCellChanging can refuse the
		/// change before it is made; the new value goes straight to the bound row.
		/// </summary>
		private void ToggleCheckBox(int rowIndex, int columnIndex)
		{
			if (rowIndex < 0 || columnIndex < 0)
				return;
			GridBoundColumn bound = _boundColumns.Find(Columns[columnIndex]);
			if (bound == null || !bound.TogglesCheckBox || AskCurrentCellChanging())
				return;
			DataGridViewCell cell = Rows[rowIndex].Cells[columnIndex];
			cell.Value = !(cell.Value is bool && (bool)cell.Value);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			DataGridViewCell cell = ((DataGridView)this).CurrentCell;
			if (CurrentCellKeyDown != null && cell != null)
				CurrentCellKeyDown(this, e);
			if (!e.Handled && cell != null && e.KeyData == Keys.Space && cell is DataGridViewCheckBoxCell)
			{
				ToggleCheckBox(cell.RowIndex, cell.ColumnIndex);
				e.Handled = true;
			}
			if (!e.Handled)
				base.OnKeyDown(e);
		}

		protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
		{
			base.OnEditingControlShowing(e);
			e.Control.KeyDown -= new KeyEventHandler(OnEditingControlKeyDown);
			e.Control.KeyDown += new KeyEventHandler(OnEditingControlKeyDown);
			TextBox textBox = e.Control as TextBox;
			if (textBox != null)
			{
				GridBoundColumn bound = _boundColumns.Find(((DataGridView)this).CurrentCell.OwningColumn);
				textBox.CharacterCasing = bound != null ? bound.StyleInfo.CharacterCasing : CharacterCasing.Normal;
			}
		}

		private void OnEditingControlKeyDown(object sender, KeyEventArgs e)
		{
			if (CurrentCellKeyDown != null)
				CurrentCellKeyDown(this, e);
		}

		private bool AskCurrentCellChanging()
		{
			if (CurrentCellChanging == null)
				return false;
			CancelEventArgs args = new CancelEventArgs();
			CurrentCellChanging(this, args);
			return args.Cancel;
		}
	}

	/// <summary>The grid a grid list control shows its rows in.</summary>
	public class GridControl : GridControlBase
	{
		public bool HScrollPixel { get; set; }
	}

	/// <summary>
	/// A list control that shows its data source's rows in a grid, one column per property (or
	/// just the display member's), and tells when the user picks a row.
	/// </summary>
	public class GridListControl : ListControl
	{
		private readonly GridControl _grid;
		private readonly GridStyleInfo _tableStyle = new GridStyleInfo();
		private int _selectedIndex = -1;
		private bool _multiColumn;

		/// <summary>Raised when the user clicks a row of the list.</summary>
		internal event EventHandler ItemChosen;

		public GridListControl()
		{
			_grid = new GridControl();
			_grid.Dock = DockStyle.Fill;
			_grid.ReadOnly = true;
			_grid.AllowUserToAddRows = false;
			_grid.AllowUserToDeleteRows = false;
			_grid.RowHeadersVisible = false;
			_grid.MultiSelect = false;
			_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			// Its own binding context binds the rows wherever the popup puts the list.
			_grid.BindingContext = new BindingContext();
			_grid.CellClick += new DataGridViewCellEventHandler(OnGridCellClick);
			_grid.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(OnGridBindingComplete);
			Controls.Add(_grid);
		}

		public GridControl Grid
		{
			get { return _grid; }
		}

		public GridStyleInfo TableStyle
		{
			get { return _tableStyle; }
		}

		public bool MultiColumn
		{
			get { return _multiColumn; }
			set
			{
				_multiColumn = value;
				ShowColumns();
			}
		}

		public bool AutoSizeColumns
		{
			get { return _grid.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.AllCells; }
			set { _grid.AutoSizeColumnsMode = value ? DataGridViewAutoSizeColumnsMode.AllCells : DataGridViewAutoSizeColumnsMode.None; }
		}

		public bool AllowResizeColumns
		{
			get { return _grid.AllowUserToResizeColumns; }
			set { _grid.AllowUserToResizeColumns = value; }
		}

		public int ItemHeight
		{
			get { return _grid.RowTemplate.Height; }
		}

		public override int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				if (value < -1 || value >= Count)
					value = -1;
				_selectedIndex = value;
				ShowSelection();
				OnSelectedIndexChanged(EventArgs.Empty);
			}
		}

		/// <summary>The first row whose display text starts with the text (any case), or -1.</summary>
		public int FindString(string s)
		{
			return FindString(s, -1);
		}

		internal int FindString(string s, int startIndex)
		{
			int count = Count;
			for (int i = startIndex + 1; i < count; i++)
			{
				if (TextAt(i).StartsWith(s, StringComparison.CurrentCultureIgnoreCase))
					return i;
			}
			return -1;
		}

		internal int Count
		{
			get
			{
				IList items = Items;
				return items == null ? 0 : items.Count;
			}
		}

		internal string TextAt(int index)
		{
			return GetItemText(Items[index]);
		}

		private IList Items
		{
			get { return DataSource == null ? null : ListBindingHelper.GetList(DataSource) as IList; }
		}

		protected override void OnDataSourceChanged(EventArgs e)
		{
			_selectedIndex = -1;
			_grid.DataSource = DataSource;
			ShowColumns();
			base.OnDataSourceChanged(e);
		}

		protected override void OnDisplayMemberChanged(EventArgs e)
		{
			ShowColumns();
			base.OnDisplayMemberChanged(e);
		}

		/// <summary>
		/// The list keeps its own selection: the binding position must not select a row (a list with
		/// no selection would otherwise show its first row selected).
		/// </summary>
		protected override bool AllowSelection
		{
			get { return false; }
		}

		protected override void RefreshItem(int index)
		{
			if (index >= 0 && index < _grid.Rows.Count)
				_grid.InvalidateRow(index);
		}

		protected override void SetItemsCore(IList items)
		{
			// The grid binds the data source itself; it shows the new items as they come.
			_grid.Invalidate();
		}

		private void ShowColumns()
		{
			_grid.ColumnHeadersVisible = _multiColumn;
			_grid.DefaultCellStyle.WrapMode = _tableStyle.WrapText ? DataGridViewTriState.True : DataGridViewTriState.False;
			foreach (DataGridViewColumn column in _grid.Columns)
			{
				column.SortMode = DataGridViewColumnSortMode.NotSortable;
				column.Visible = _multiColumn || DisplayMember.Length == 0 || column.DataPropertyName == DisplayMember;
			}
		}

		private void ShowSelection()
		{
			_grid.ClearSelection();
			if (_selectedIndex < 0 || _selectedIndex >= _grid.Rows.Count)
				return;
			DataGridViewRow row = _grid.Rows[_selectedIndex];
			row.Selected = true;
			DataGridViewColumn column = _grid.ColumnAt(1);
			if (column != null)
				((DataGridView)_grid).CurrentCell = row.Cells[column.Index];
		}

		private void OnGridBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
		{
			ShowColumns();
			// Mono's AllCells mode sizes a column only when it is added, before its rows.
			if (AutoSizeColumns)
				_grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
			ShowSelection();
		}

		private void OnGridCellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
				return;
			SelectedIndex = e.RowIndex;
			if (ItemChosen != null)
				ItemChosen(this, EventArgs.Empty);
		}
	}
}
