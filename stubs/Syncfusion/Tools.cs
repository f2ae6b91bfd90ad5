// Stand-in for the Syncfusion.Windows.Forms.Tools namespace of the Syncfusion Windows Forms
// library: the gradient panel, the date picker that allows a null date (with its drop-down
// month calendar), the combo box base that shows a list control in a popup, and the docking
// manager that docks a control to a side of its host form. Thin subclasses of the Windows Forms
// controls; only the members the UI calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Grid;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>A panel whose background is painted with a brush (solid or gradient).</summary>
	public class GradientPanel : Panel
	{
		private BrushInfo _backgroundColor;
		private BorderStyle _borderStyle = BorderStyle.None;

		public GradientPanel()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			Border3DStyle = Border3DStyle.Etched;
			BorderColor = SystemColors.ControlDark;
		}

		public BrushInfo BackgroundColor
		{
			get { return _backgroundColor; }
			set
			{
				_backgroundColor = value;
				Invalidate();
			}
		}

		public Border3DStyle Border3DStyle { get; set; }

		public Color BorderColor { get; set; }

		/// <summary>Drawn by the panel itself: FixedSingle in BorderColor, Fixed3D in Border3DStyle.</summary>
		public new BorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				_borderStyle = value;
				Invalidate();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (_backgroundColor == null)
			{
				base.OnPaintBackground(e);
				return;
			}
			using (Brush brush = _backgroundColor.CreateBrush(ClientRectangle))
				e.Graphics.FillRectangle(brush, ClientRectangle);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (_borderStyle == BorderStyle.FixedSingle)
				ControlPaint.DrawBorder(e.Graphics, ClientRectangle, BorderColor, ButtonBorderStyle.Solid);
			else if (_borderStyle == BorderStyle.Fixed3D)
				ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle);
		}
	}

	/// <summary>The key that clears a date picker to its null date.</summary>
	public enum NullModeKeyReset
	{
		Space
	}

	/// <summary>
	/// The month calendar a date picker drops down: a month view with a Today button and a None
	/// button under it.
	/// </summary>
	public class MonthCalendarAdv : UserControl
	{
		private readonly MonthCalendar _monthCalendar;
		private readonly Panel _buttonBar;
		private readonly ButtonAdv _todayButton;
		private readonly ButtonAdv _noneButton;
		private BrushInfo _daysHeaderInterior;

		/// <summary>Raised when the user picks a date, Today, or None (null).</summary>
		internal event EventHandler<DateChosenEventArgs> DateChosen;

		public MonthCalendarAdv()
		{
			_monthCalendar = new MonthCalendar();
			_monthCalendar.Dock = DockStyle.Fill;
			_monthCalendar.MaxSelectionCount = 1;
			_monthCalendar.DateSelected += new DateRangeEventHandler(OnDateSelected);
			// Mono lays the day names and days out with LineLimit in cells one font height high, which libgdiplus leaves empty
			StringFormat cellFormat = typeof(MonthCalendar).GetField("centered_format", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(_monthCalendar) as StringFormat;
			if (cellFormat != null)
				cellFormat.FormatFlags &= ~StringFormatFlags.LineLimit;

			_todayButton = new ButtonAdv();
			_todayButton.Text = "Today";
			_todayButton.Dock = DockStyle.Fill;
			_todayButton.Click += new EventHandler(OnTodayClick);
			_noneButton = new ButtonAdv();
			_noneButton.Text = "None";
			_noneButton.Dock = DockStyle.Right;
			_noneButton.Click += new EventHandler(OnNoneClick);

			_buttonBar = new Panel();
			_buttonBar.Dock = DockStyle.Bottom;
			_buttonBar.Height = _todayButton.PreferredSize.Height;
			_buttonBar.Controls.Add(_todayButton);
			_buttonBar.Controls.Add(_noneButton);

			Controls.Add(_monthCalendar);
			Controls.Add(_buttonBar);
			SizeToFit = true;
		}

		public ButtonAdv TodayButton
		{
			get { return _todayButton; }
		}

		public ButtonAdv NoneButton
		{
			get { return _noneButton; }
		}

		public bool AllowMultipleSelection
		{
			get { return _monthCalendar.MaxSelectionCount > 1; }
			set { _monthCalendar.MaxSelectionCount = value ? 42 : 1; }
		}

		/// <summary>
		/// Only stored in this stub: the month view keeps drawing month and day names in its own
		/// culture. In Syncfusion, the calendar uses this culture for those names.
		/// </summary>
		public CultureInfo Culture { get; set; }

		/// <summary>
		/// Only stored in this stub, as is ScrollButtonSize below: the month view is drawn with
		/// DaysFont throughout. In Syncfusion, this font draws the day-name row.
		/// </summary>
		public Font DayNamesFont { get; set; }

		public Font DaysFont
		{
			get { return _monthCalendar.Font; }
			set { _monthCalendar.Font = value; }
		}

		public BrushInfo DaysHeaderInterior
		{
			get { return _daysHeaderInterior; }
			set
			{
				_daysHeaderInterior = value;
				if (value != null)
					_monthCalendar.TitleBackColor = value.BackColor;
			}
		}

		public Color HeadForeColor
		{
			get { return _monthCalendar.TitleForeColor; }
			set { _monthCalendar.TitleForeColor = value; }
		}

		public DateTime MinValue
		{
			get { return _monthCalendar.MinDate; }
			set { _monthCalendar.MinDate = value < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : value; }
		}

		public DateTime MaxValue
		{
			get { return _monthCalendar.MaxDate; }
			set { _monthCalendar.MaxDate = value > DateTimePicker.MaximumDateTime ? DateTimePicker.MaximumDateTime : value; }
		}

		public Size ScrollButtonSize { get; set; }

		/// <summary>When set, the popup takes the size the month view needs rather than Size.</summary>
		public bool SizeToFit { get; set; }

		/// <summary>The selected date, kept within the calendar's range.</summary>
		public DateTime Value
		{
			get { return _monthCalendar.SelectionStart; }
			set
			{
				DateTime date = value < _monthCalendar.MinDate ? _monthCalendar.MinDate : value > _monthCalendar.MaxDate ? _monthCalendar.MaxDate : value;
				_monthCalendar.SetDate(date);
			}
		}

		internal Color MonthBackground
		{
			get { return _monthCalendar.BackColor; }
			set { _monthCalendar.BackColor = value; }
		}

		internal Color TrailingForeColor
		{
			get { return _monthCalendar.TrailingForeColor; }
			set { _monthCalendar.TrailingForeColor = value; }
		}

		internal Size PopupSize
		{
			get
			{
				if (!SizeToFit)
					return Size;
				Size month = _monthCalendar.GetPreferredSize(Size.Empty);
				return new Size(Math.Max(month.Width, 150), month.Height + _buttonBar.Height);
			}
		}

		private void OnDateSelected(object sender, DateRangeEventArgs e)
		{
			Choose(e.Start, false);
		}

		private void OnTodayClick(object sender, EventArgs e)
		{
			Value = DateTime.Today;
			Choose(DateTime.Today, false);
		}

		private void OnNoneClick(object sender, EventArgs e)
		{
			Choose(Value, true);
		}

		private void Choose(DateTime date, bool none)
		{
			if (DateChosen != null)
				DateChosen(this, new DateChosenEventArgs(date, none));
		}
	}

	internal class DateChosenEventArgs : EventArgs
	{
		public readonly DateTime Date;
		public readonly bool None;

		public DateChosenEventArgs(DateTime date, bool none)
		{
			Date = date;
			None = none;
		}
	}

	/// <summary>
	/// A date box with a drop-down month calendar. With EnableNullDate it can hold no date: it then
	/// shows NullString, and the reset key, an emptied box or the None button set it so.
	/// </summary>
	public class DateTimePickerAdv : UserControl
	{
		private readonly TextBox _textBox;
		private readonly Button _dropButton;
		private readonly MonthCalendarAdv _calendar;
		private readonly PopupControlContainer _popup = new PopupControlContainer();
		private DateTime _value = DateTime.Today;
		private bool _isNullDate;
		private string _nullString = string.Empty;
		private CultureInfo _culture = CultureInfo.CurrentCulture;
		private bool _useCurrentCulture;
		private DateTimePickerFormat _format = DateTimePickerFormat.Long;
		private string _customFormat = string.Empty;
		private DateTime _minValue = DateTimePicker.MinimumDateTime;
		private DateTime _maxValue = DateTime.MaxValue;
		private Color _borderColor = SystemColors.ControlDark;

		public event EventHandler ValueChanged;
		public event PopupClosedEventHandler PopupClosed;

		public DateTimePickerAdv()
		{
			_textBox = new TextBox();
			_textBox.BorderStyle = BorderStyle.None;
			_textBox.Dock = DockStyle.Fill;
			_textBox.KeyDown += new KeyEventHandler(OnTextKeyDown);
			_textBox.Validating += new CancelEventHandler(OnTextValidating);

			_dropButton = new Button();
			_dropButton.Dock = DockStyle.Right;
			_dropButton.Width = SystemInformation.VerticalScrollBarWidth;
			_dropButton.TabStop = false;
			_dropButton.Paint += new PaintEventHandler(ComboBoxBase.PaintDropArrow);
			_dropButton.Click += new EventHandler(OnDropButtonClick);

			_calendar = new MonthCalendarAdv();
			_calendar.DateChosen += new EventHandler<DateChosenEventArgs>(OnDateChosen);
			_popup.PopupClosed += new PopupClosedEventHandler(OnPopupClosed);

			Padding = new Padding(1);
			Controls.Add(_textBox);
			Controls.Add(_dropButton);
			Height = _textBox.PreferredHeight + 2;
			ShowText();
		}

		public MonthCalendarAdv Calendar
		{
			get { return _calendar; }
		}

		/// <summary>Setting a date clears the null date.</summary>
		public DateTime Value
		{
			get { return _value; }
			set
			{
				if (value < _minValue || value > _maxValue)
					throw new ArgumentOutOfRangeException("Value", value, "The date is outside MinValue and MaxValue.");
				bool changed = _value != value || _isNullDate;
				_value = value;
				_isNullDate = false;
				ShowText();
				if (changed)
					OnValueChanged(EventArgs.Empty);
			}
		}

		public bool IsNullDate
		{
			get { return _isNullDate; }
			set
			{
				bool changed = _isNullDate != value;
				_isNullDate = value;
				ShowText();
				if (changed)
					OnValueChanged(EventArgs.Empty);
			}
		}

		public bool EnableNullDate { get; set; }

		public string NullString
		{
			get { return _nullString; }
			set
			{
				_nullString = value == null ? string.Empty : value;
				ShowText();
			}
		}

		public NullModeKeyReset NullModeKeyReset { get; set; }

		public CultureInfo Culture
		{
			get { return _useCurrentCulture ? CultureInfo.CurrentCulture : _culture; }
			set
			{
				_culture = value;
				ShowText();
			}
		}

		public bool UseCurrentCulture
		{
			get { return _useCurrentCulture; }
			set
			{
				_useCurrentCulture = value;
				ShowText();
			}
		}

		public DateTimePickerFormat Format
		{
			get { return _format; }
			set
			{
				_format = value;
				ShowText();
			}
		}

		public string CustomFormat
		{
			get { return _customFormat; }
			set
			{
				_customFormat = value == null ? string.Empty : value;
				ShowText();
			}
		}

		public DateTime MinValue
		{
			get { return _minValue; }
			set { _minValue = value; }
		}

		public DateTime MaxValue
		{
			get { return _maxValue; }
			set { _maxValue = value; }
		}

		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				_borderColor = value;
				Invalidate();
			}
		}

		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				base.BackColor = value;
				if (_textBox != null)
					_textBox.BackColor = value;
			}
		}

		public Font CalendarFont
		{
			get { return _calendar.Font; }
			set { _calendar.Font = value; }
		}

		public Color CalendarForeColor
		{
			get { return _calendar.ForeColor; }
			set { _calendar.ForeColor = value; }
		}

		public Color CalendarMonthBackground
		{
			get { return _calendar.MonthBackground; }
			set { _calendar.MonthBackground = value; }
		}

		public Size CalendarSize
		{
			get { return _calendar.Size; }
			set { _calendar.Size = value; }
		}

		public Color CalendarTitleBackColor
		{
			get { return _calendar.DaysHeaderInterior == null ? Color.Empty : _calendar.DaysHeaderInterior.BackColor; }
			set { _calendar.DaysHeaderInterior = new BrushInfo(value); }
		}

		public Color CalendarTitleForeColor
		{
			get { return _calendar.HeadForeColor; }
			set { _calendar.HeadForeColor = value; }
		}

		public Color CalendarTrailingForeColor
		{
			get { return _calendar.TrailingForeColor; }
			set { _calendar.TrailingForeColor = value; }
		}

		/// <summary>The popup shows under the box, its left or right edge on the box's.</summary>
		public LeftRightAlignment DropDownAlign { get; set; }

		public bool CustomDrop { get; set; }
		public Control CustomPopupWindow { get; set; }
		public int DigitYear { get; set; }
		public ImageList MonthImageList { get; set; }
		/// <summary>
		/// Only stored in this stub: no check box is drawn, and the null date is reached only
		/// through the reset key, an emptied box or the None button. In Syncfusion, this shows a
		/// check box in the control.
		/// </summary>
		public bool ShowCheckBox { get; set; }
		public bool TabForwarding { get; set; }
		public bool TabLeave { get; set; }

		protected virtual void OnValueChanged(EventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			ControlPaint.DrawBorder(e.Graphics, ClientRectangle, _borderColor, ButtonBorderStyle.Solid);
		}

		private string FormatString
		{
			get
			{
				switch (_format)
				{
					case DateTimePickerFormat.Long: return "D";
					case DateTimePickerFormat.Time: return "T";
					case DateTimePickerFormat.Custom: return _customFormat.Length > 0 ? _customFormat : "d";
					default: return "d";
				}
			}
		}

		private void ShowText()
		{
			_textBox.Text = _isNullDate ? _nullString : _value.ToString(FormatString, Culture);
		}

		private void ShowPopup()
		{
			_calendar.Value = _isNullDate ? DateTime.Today : _value;
			_calendar.NoneButton.Visible = EnableNullDate;
			_popup.ShowPopup(this, _calendar, delegate { return _calendar.PopupSize; }, DropDownAlign == LeftRightAlignment.Right);
		}

		private void OnDropButtonClick(object sender, EventArgs e)
		{
			if (_popup.IsShowing())
				_popup.HidePopup(PopupCloseType.Canceled);
			else
				ShowPopup();
		}

		private void OnDateChosen(object sender, DateChosenEventArgs e)
		{
			if (e.None && EnableNullDate)
				IsNullDate = true;
			else if (!e.None && e.Date >= _minValue && e.Date <= _maxValue)
				Value = _isNullDate ? e.Date.Date : e.Date.Date + _value.TimeOfDay;
			_popup.HidePopup(PopupCloseType.Done);
		}

		private void OnPopupClosed(object sender, PopupClosedEventArgs e)
		{
			_textBox.Focus();
			if (PopupClosed != null)
				PopupClosed(this, e);
		}

		private void OnTextKeyDown(object sender, KeyEventArgs e)
		{
			if (EnableNullDate && e.KeyData == Keys.Space)
			{
				IsNullDate = true;
				e.SuppressKeyPress = true;
			}
			else if (e.KeyData == Keys.F4 || e.KeyData == (Keys.Alt | Keys.Down))
			{
				OnDropButtonClick(this, EventArgs.Empty);
				e.SuppressKeyPress = true;
			}
		}

		/// <summary>Takes a typed date; an emptied box is the null date; anything else is put back.</summary>
		private void OnTextValidating(object sender, CancelEventArgs e)
		{
			string text = _textBox.Text.Trim();
			DateTime date;
			if (_isNullDate && _textBox.Text == _nullString)
				return;
			if (text.Length == 0 && EnableNullDate)
				IsNullDate = true;
			else if (DateTime.TryParse(text, Culture, DateTimeStyles.AllowWhiteSpaces, out date) && date >= _minValue && date <= _maxValue)
				Value = date;
			ShowText();
		}
	}

	public enum ComboFlatStyle
	{
		Flat,
		System
	}

	/// <summary>
	/// An editable box with a drop button that shows a list control (PopupControl) in a popup. Typing
	/// finds the list item that starts with the text; Enter or a click on an item takes it
	/// into the box and commits the selection.
	/// </summary>
	public class ComboBoxBase : UserControl
	{
		private readonly TextBox _textBox;
		private readonly Button _dropButton;
		private readonly PopupControlContainer _popupContainer = new PopupControlContainer();
		private Control _popupControl;
		private ListControl _listControl;
		private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;
		private ComboFlatStyle _flatStyle = ComboFlatStyle.System;

		public event EventHandler DropDown;
		public event EventHandler SelectionChangeCommitted;

		public ComboBoxBase()
		{
			_textBox = new TextBox();
			_textBox.BorderStyle = BorderStyle.None;
			_textBox.Dock = DockStyle.Fill;
			_textBox.TextChanged += new EventHandler(OnTextBoxTextChanged);
			_textBox.KeyPress += new KeyPressEventHandler(OnTextBoxKeyPress);
			_textBox.Click += new EventHandler(OnTextBoxClick);

			_dropButton = new Button();
			_dropButton.Dock = DockStyle.Right;
			_dropButton.Width = SystemInformation.VerticalScrollBarWidth;
			_dropButton.TabStop = false;
			_dropButton.Paint += new PaintEventHandler(PaintDropArrow);
			_dropButton.Click += new EventHandler(OnDropButtonClick);

			_popupContainer.PopupClosed += new PopupClosedEventHandler(OnPopupClosed);

			BackColor = SystemColors.Window;
			BorderStyle = BorderStyle.Fixed3D;
			Controls.Add(_textBox);
			Controls.Add(_dropButton);
			Height = _textBox.PreferredHeight + 4;
		}

		public TextBox TextBox
		{
			get { return _textBox; }
		}

		public override string Text
		{
			get { return _textBox != null ? _textBox.Text : base.Text; }
			set
			{
				if (_textBox != null)
					_textBox.Text = value;
				else
					base.Text = value;
			}
		}

		public int MaxLength
		{
			get { return _textBox.MaxLength; }
			set { _textBox.MaxLength = value; }
		}

		/// <summary>DropDownList makes the box read-only: its text then comes only from the list.</summary>
		public ComboBoxStyle DropDownStyle
		{
			get { return _dropDownStyle; }
			set
			{
				_dropDownStyle = value;
				_textBox.ReadOnly = value == ComboBoxStyle.DropDownList;
				_textBox.BackColor = BackColor;
			}
		}

		public ComboFlatStyle FlatStyle
		{
			get { return _flatStyle; }
			set
			{
				_flatStyle = value;
				BorderStyle = value == ComboFlatStyle.Flat ? BorderStyle.FixedSingle : BorderStyle.Fixed3D;
			}
		}

		/// <summary>Width of the popup; it is never narrower than the box.</summary>
		public int DropDownWidth { get; set; }

		public Control PopupControl
		{
			get { return _popupControl; }
			set { _popupControl = value; }
		}

		public ListControl ListControl
		{
			get { return _listControl; }
			set
			{
				GridListControl grid = _listControl as GridListControl;
				if (grid != null)
					grid.ItemChosen -= new EventHandler(OnListItemChosen);
				_listControl = value;
				grid = value as GridListControl;
				if (grid != null)
					grid.ItemChosen += new EventHandler(OnListItemChosen);
			}
		}

		public PopupControlContainer PopupContainer
		{
			get { return _popupContainer; }
		}

		public bool DroppedDown
		{
			get { return _popupContainer.IsShowing(); }
			set
			{
				if (value)
					ShowPopup();
				else
					HidePopup();
			}
		}

		/// <summary>The list's selected item as text, or empty when none is selected.</summary>
		public string GetPopupText()
		{
			GridListControl grid = _listControl as GridListControl;
			return grid != null && grid.SelectedIndex >= 0 ? grid.TextAt(grid.SelectedIndex) : string.Empty;
		}

		/// <summary>Selects the first list item that starts with the text, or none.</summary>
		public void SetPopupText(string text)
		{
			if (_listControl == null)
				return;
			if (text == null || text.Length == 0 || FindItem(text, true, -1, true) < 0)
				_listControl.SelectedIndex = -1;
		}

		/// <summary>Puts the list's selected item into the box (empty when none is selected).</summary>
		public void UpdateText(bool selectText)
		{
			Text = GetPopupText();
			if (selectText)
				_textBox.SelectAll();
		}

		/// <summary>Index of the first item after start whose text begins with prefix, or -1.</summary>
		protected virtual int FindItem(string prefix, bool select, int start, bool ignoreCase)
		{
			GridListControl grid = _listControl as GridListControl;
			if (grid == null)
				return -1;
			StringComparison comparison = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
			int count = grid.Count;
			for (int i = start + 1; i < count; i++)
			{
				if (grid.TextAt(i).StartsWith(prefix, comparison))
				{
					if (select)
						grid.SelectedIndex = i;
					return i;
				}
			}
			return -1;
		}

		protected virtual void ShowPopup()
		{
			if (_popupControl == null)
				return;
			if (_popupContainer.ShowPopup(this, _popupControl, PopupSize, false))
			{
				_textBox.Focus();
				if (DropDown != null)
					DropDown(this, EventArgs.Empty);
			}
		}

		protected void HidePopup()
		{
			_popupContainer.HidePopup(PopupCloseType.Canceled);
		}

		protected virtual void OnSelectionChangeCommitted(EventArgs e)
		{
			if (SelectionChangeCommitted != null)
				SelectionChangeCommitted(this, e);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			bool showing = _popupContainer.IsShowing();
			switch (keyData)
			{
				case Keys.F4:
				case Keys.Alt | Keys.Down:
					DroppedDown = !showing;
					return true;
				case Keys.Enter:
					if (!showing)
						break;
					_popupContainer.HidePopup(PopupCloseType.Done);
					return true;
				case Keys.Escape:
					if (!showing)
						break;
					HidePopup();
					return true;
				case Keys.Down:
				case Keys.Up:
					if (!showing || _listControl == null)
						break;
					int index = _listControl.SelectedIndex + (keyData == Keys.Down ? 1 : -1);
					GridListControl grid = _listControl as GridListControl;
					if (grid != null && index >= 0 && index < grid.Count)
						grid.SelectedIndex = index;
					return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private Size PopupSize()
		{
			return new Size(Math.Max(DropDownWidth, Width), _popupControl.Height);
		}

		private void OnPopupClosed(object sender, PopupClosedEventArgs e)
		{
			if (e.PopupCloseType != PopupCloseType.Done || _listControl == null || _listControl.SelectedIndex < 0)
				return;
			UpdateText(false);
			_textBox.SelectionStart = _textBox.TextLength;
			OnSelectionChangeCommitted(EventArgs.Empty);
		}

		private void OnListItemChosen(object sender, EventArgs e)
		{
			_popupContainer.HidePopup(PopupCloseType.Done);
		}

		private void OnDropButtonClick(object sender, EventArgs e)
		{
			DroppedDown = !DroppedDown;
		}

		private void OnTextBoxTextChanged(object sender, EventArgs e)
		{
			OnTextChanged(e);
		}

		private void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			OnKeyPress(e);
		}

		private void OnTextBoxClick(object sender, EventArgs e)
		{
			OnClick(e);
		}

		/// <summary>Draws the down arrow on a drop button.</summary>
		internal static void PaintDropArrow(object sender, PaintEventArgs e)
		{
			Control button = (Control)sender;
			int x = button.Width / 2, y = button.Height / 2;
			Point[] arrow = new Point[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) };
			using (Brush brush = new SolidBrush(button.Enabled ? SystemColors.ControlText : SystemColors.GrayText))
				e.Graphics.FillPolygon(brush, arrow);
		}
	}

	public enum DockingStyle
	{
		Right
	}

	public class DragAllowEventArgs : CancelEventArgs
	{
	}

	public delegate void DragAllowEventHandler(object sender, DragAllowEventArgs e);

	public class DockStateChangeEventArgs : EventArgs
	{
	}

	public delegate void DockStateChangeEventHandler(object sender, DockStateChangeEventArgs e);

	public class DockActivationChangedEventArgs : EventArgs
	{
	}

	public delegate void DockActivationChangedEventHandler(object sender, DockActivationChangedEventArgs e);

	public class DockVisibilityChangedEventArgs : EventArgs
	{
	}

	public delegate void DockVisibilityChangedEventHandler(object sender, DockVisibilityChangedEventArgs e);

	/// <summary>What a docked control's caption is drawn with; handlers may change each item.</summary>
	public class ProvideGraphicsItemsEventArgs : EventArgs
	{
		private readonly Control _control;

		internal ProvideGraphicsItemsEventArgs(Control control)
		{
			_control = control;
			CaptionFont = SystemFonts.CaptionFont;
			CaptionBackground = SystemBrushes.ActiveCaption;
			CaptionForeground = SystemColors.ActiveCaptionText;
		}

		public Control Control
		{
			get { return _control; }
		}

		public Font CaptionFont { get; set; }
		public Brush CaptionBackground { get; set; }
		public Color CaptionForeground { get; set; }
	}

	public delegate void ProvideGraphicsItemsEventHandler(object sender, ProvideGraphicsItemsEventArgs arg);

	/// <summary>
	/// Docks controls to a side of a host: each one goes into a panel with a caption (its dock
	/// label) and a splitter to resize it, and can be shown or hidden. Docked controls do not float
	/// here, so DragAllow is never asked.
	/// </summary>
	public class DockingManager : Component
	{
		private readonly System.Collections.Generic.Dictionary<Control, DockPanel> _panels = new System.Collections.Generic.Dictionary<Control, DockPanel>();

#pragma warning disable 67 // nothing floats or drags here, so nothing asks DragAllow
		public event DragAllowEventHandler DragAllow;
#pragma warning restore 67
		public event DockStateChangeEventHandler DockStateChanged;
		public event DockActivationChangedEventHandler DockControlActivated;
		public event DockVisibilityChangedEventHandler DockVisibilityChanged;
		public event ProvideGraphicsItemsEventHandler ProvideGraphicsItems;

		public bool DisallowFloating { get; set; }
		/// <summary>
		/// Only stored in this stub: the captions it paints carry the dock label alone, with no pin
		/// or close buttons, so docked panels never auto-hide. In Syncfusion, this flag enables
		/// auto-hide on docked windows.
		/// </summary>
		public bool AutoHideEnabled { get; set; }
		/// <summary>
		/// Only stored in this stub: nothing saves or restores the dock layout, so each run docks
		/// afresh from the DockControl calls. In Syncfusion, setting this makes the manager save
		/// the docking state and load it again.
		/// </summary>
		public bool PersistState { get; set; }
		public Form HostForm { get; set; }

		/// <summary>The docked control that was last activated, or null.</summary>
		public Control ActiveControl { get; private set; }

		/// <summary>
		/// The style argument is ignored in this stub, which always docks to the right of the host
		/// at the given width with a splitter beside it. Syncfusion docks to whichever side the
		/// DockingStyle names.
		/// </summary>
		public void DockControl(Control control, Control host, DockingStyle style, int size)
		{
			DockPanel panel = new DockPanel(this, control);
			panel.Dock = DockStyle.Right;
			panel.Width = size;
			_panels[control] = panel;

			host.SuspendLayout();
			host.Controls.Add(panel.Splitter);
			host.Controls.Add(panel);
			host.ResumeLayout(true);

			if (DockStateChanged != null)
				DockStateChanged(this, new DockStateChangeEventArgs());
		}

		public void SetDockLabel(Control control, string label)
		{
			DockPanel panel = PanelOf(control);
			panel.Label = label;
			panel.Caption.Invalidate();
		}

		public bool GetDockVisibility(Control control)
		{
			return PanelOf(control).DockVisible;
		}

		public void SetDockVisibility(Control control, bool visible)
		{
			DockPanel panel = PanelOf(control);
			bool changed = panel.DockVisible != visible;
			panel.DockVisible = visible;
			panel.Visible = visible;
			panel.Splitter.Visible = visible;
			if (changed && DockVisibilityChanged != null)
				DockVisibilityChanged(this, new DockVisibilityChangedEventArgs());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (DockPanel panel in _panels.Values)
					panel.Detach();
				_panels.Clear();
				ActiveControl = null;
			}
			base.Dispose(disposing);
		}

		private DockPanel PanelOf(Control control)
		{
			DockPanel panel;
			if (!_panels.TryGetValue(control, out panel))
				throw new ArgumentException("The control is not docked by this manager.", "control");
			return panel;
		}

		private void OnPanelEnter(DockPanel panel)
		{
			ActiveControl = panel.Docked;
			panel.Caption.Invalidate();
			if (DockControlActivated != null)
				DockControlActivated(this, new DockActivationChangedEventArgs());
		}

		private void PaintCaption(DockPanel panel, PaintEventArgs e)
		{
			ProvideGraphicsItemsEventArgs items = new ProvideGraphicsItemsEventArgs(panel.Docked);
			if (ProvideGraphicsItems != null)
				ProvideGraphicsItems(this, items);
			Rectangle bounds = panel.Caption.ClientRectangle;
			e.Graphics.FillRectangle(items.CaptionBackground, bounds);
			TextRenderer.DrawText(e.Graphics, panel.Label, items.CaptionFont, bounds, items.CaptionForeground,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
		}

		/// <summary>The panel a docked control sits in, under its caption.</summary>
		private class DockPanel : Panel
		{
			private readonly DockingManager _manager;
			public readonly Control Docked;
			public readonly Control Caption;
			public readonly Splitter Splitter;
			public string Label = string.Empty;
			public bool DockVisible = true;

			public DockPanel(DockingManager manager, Control docked)
			{
				_manager = manager;
				Docked = docked;
				Caption = new Panel();
				Caption.Dock = DockStyle.Top;
				Caption.Height = 20;
				Caption.Paint += new PaintEventHandler(OnCaptionPaint);
				Splitter = new Splitter();
				Splitter.Dock = DockStyle.Right;

				docked.Dock = DockStyle.Fill;
				Controls.Add(docked);
				Controls.Add(Caption);
				Enter += new EventHandler(OnEnterPanel);
				Leave += new EventHandler(OnLeavePanel);
			}

			public void Detach()
			{
				Caption.Paint -= new PaintEventHandler(OnCaptionPaint);
				Enter -= new EventHandler(OnEnterPanel);
				Leave -= new EventHandler(OnLeavePanel);
			}

			private void OnCaptionPaint(object sender, PaintEventArgs e)
			{
				_manager.PaintCaption(this, e);
			}

			private void OnEnterPanel(object sender, EventArgs e)
			{
				_manager.OnPanelEnter(this);
			}

			private void OnLeavePanel(object sender, EventArgs e)
			{
				Caption.Invalidate();
			}
		}
	}
}
