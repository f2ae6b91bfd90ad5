/*
 * Configures a DateTimePickerAdv as a short-format date entry box that can hold an empty date,
 * with a styled dropdown calendar, all set in SetProperties from the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Drawing;

namespace Sage.DocumentManagement.UI
{
	public class DateTimePickerExt2 : DateTimePickerAdv
	{
		public DateTimePickerExt2()
		{
			SetProperties();
		}

		private void SetProperties()
		{
			this.BackColor = SystemColors.Window;
			this.BorderColor = Color.Black;
			this.UseCurrentCulture = true;
			this.Calendar.AllowMultipleSelection = false;
			// Copies the picker's Culture as it stands once UseCurrentCulture is on; a later
			// change to the picker's culture is not passed to the calendar by this code.
			this.Calendar.Culture = this.Culture;
			this.Calendar.DayNamesFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Calendar.DaysFont = new System.Drawing.Font("Tahoma", 7F);
			BrushInfo brushinfo1 = new BrushInfo(Color.FromArgb(212, 220, 238));
			this.Calendar.DaysHeaderInterior = brushinfo1;
			this.Calendar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Calendar.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Calendar.HeadForeColor = SystemColors.ControlText;
			// The calendar gets the same MinValue and MaxValue as the picker further down, so the
			// dropdown covers exactly the picker's own range.
			this.Calendar.MaxValue = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
			this.Calendar.MinValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
			this.Calendar.Name = "monthCalendar";
			this.Calendar.ScrollButtonSize = new System.Drawing.Size(15, 15); 
			this.Calendar.Size = new System.Drawing.Size(266, 174);
			this.Calendar.SizeToFit = true;
			this.Calendar.TabIndex = 0;
			this.Calendar.NoneButton.Dock = System.Windows.Forms.DockStyle.Right;
			// The None button starts at x 194 and is 72 wide, so it ends at 266, the calendar's
			// width. The Today button below is 194 wide, so the two buttons fill the bottom row
			// side by side.
			this.Calendar.NoneButton.Location = new System.Drawing.Point(194, 0);
			this.Calendar.NoneButton.Name = "nullButton";
			this.Calendar.NoneButton.Size = new System.Drawing.Size(72, 20);
			this.Calendar.NoneButton.TabIndex = 1;
			this.Calendar.NoneButton.Text = "None";
			this.Calendar.TodayButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Calendar.TodayButton.Name = "todayButton";
			this.Calendar.TodayButton.Size = new System.Drawing.Size(194, 20);
			this.Calendar.TodayButton.TabIndex = 0;
			this.Calendar.TodayButton.Text = "Today";
			this.CalendarFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.CalendarForeColor = SystemColors.ControlText;
			this.CalendarMonthBackground = SystemColors.Window;
			this.CalendarSize = new System.Drawing.Size(176, 176);
			this.CalendarTitleBackColor = Color.FromArgb(156, 173, 214);
			this.CalendarTitleForeColor = SystemColors.ControlText;
			this.CalendarTrailingForeColor = SystemColors.InactiveCaptionText;
			this.CustomDrop = false;
			this.CustomFormat = "";
			this.CustomPopupWindow = null;
			this.DigitYear = 2000;
			this.DropDownAlign = LeftRightAlignment.Left;
			// With null dates allowed, an empty value is shown as NullString, a single space, and
			// NullModeKeyReset is set to the Space key.
			this.EnableNullDate = true;
			this.Format = DateTimePickerFormat.Short;
			this.Location = new System.Drawing.Point(88, 120);
			this.MaxValue = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
			this.MinValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
			this.MonthImageList = null;
			this.NullModeKeyReset = Syncfusion.Windows.Forms.Tools.NullModeKeyReset.Space;
			this.NullString = " ";
			this.ShowCheckBox = false;
			this.Size = new System.Drawing.Size(88, 20);
			this.TabForwarding = true;
			this.TabLeave = true;
			this.TabStop = true;
		}
	}
}
