/*
 * Edits a date-valued index through a pooled DateTimePickerExt2, converting between the picker's
 * state, short date text and the numeric date form produced by CypressTypeConverter. The
 * constructor takes a picker from a static stack or makes a new one, installs it as the inner
 * control, sets its name and calendar, then hooks popup-close and value-change handlers. Value
 * accepts date text, a numeric date or empty markers; CypressValue reports the picker as a number
 * with 0 meaning no date. Disposing unhooks the handlers and pushes the picker back onto the stack
 * for the next instance.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Sage.DocumentManagement.Common;
using Syncfusion.Windows.Forms;
using CypressDocManager = Sage.DocumentManagement.Business.DocumentManager;
using CypressIndex = Sage.DocumentManagement.Business.Index;
using Sage.DocumentManagement.UI.Utils;

namespace Sage.DocumentManagement.UI
{
	public class DateIndexControl : IndexControlBase
	{
		/// <summary>
		/// Set only when Value loads a nonzero numeric date; CustomizeDateProperties reads it to
		/// choose the calendar's starting value.
		/// </summary>
		private bool _ValueSet = false;

		public DateIndexControl(CypressIndex index, CypressDocManager dm) : base(index, dm)
		{
			DateTimePickerExt2 ctkDT = CreateControl();
			SetInnerControl(ctkDT);

			// Runs after SetInnerControl because CustomizeDateProperties may read InnerControl as
			// well as the picker passed in.
			this.CustomizeDateProperties(ctkDT);

			RegisterEvents(ctkDT);
		}

		public override string Value
		{
			get { return (((DateTimePickerExt2)InnerControl).IsNullDate == false) ? ((DateTimePickerExt2)InnerControl).Value.Date.ToShortDateString() : string.Empty; }
			set
			{
				// The literal text "null" clears the date without touching the picker's value,
				// while empty or whitespace text first resets the value to today and then clears
				// it.
				if (value == "null")
				{
					((DateTimePickerExt2)InnerControl).IsNullDate = true;
					return;
				}

				if (value == null || value.Trim().Length == 0)
				{
					((DateTimePickerExt2)InnerControl).Value = DateTime.Today;
					((DateTimePickerExt2)InnerControl).IsNullDate = true;
					return;
				}

				DateTime dt = DateTime.Now;
				bool bDate = false;

				try
				{
					dt = DateTime.Parse(value);
					bDate = true;
				}
				catch (FormatException)
				{
				}

				if (bDate)
				{
					((DateTimePickerExt2)InnerControl).Value = dt;
				}
				else
				{
					double d = Convert.ToDouble(value);
					if (d == 0)
						((DateTimePickerExt2)InnerControl).IsNullDate = true;
					else
					{
						((DateTimePickerExt2)InnerControl).Value = CypressTypeConverter.GetDateFromCypressDate(d);
						_ValueSet = true;
					}
				}
			}
		}

		public override object CypressValue
		{
			get
			{
				// A cleared picker is reported as 0.0, the same number the Value setter reads as
				// no date, so the two properties round-trip.
				if (((DateTimePickerExt2)InnerControl).IsNullDate)
					return (double)0;
				else
				{
					DateTime dt = ((DateTimePickerExt2)InnerControl).Value;
					return CypressTypeConverter.GetCypressDate(dt.Date);
				}

			}
		}

		private void CustomizeDateProperties(DateTimePickerExt2 ctlDT)
		{
			// Set the name property to debug errors such as Value is out of range.
			ctlDT.Name = IndexRef.Id;

			if (_ValueSet == true)
			{
				ctlDT.Calendar.Value = ((DateTimePickerExt2)InnerControl).Value;
			}
			else if (ctlDT.IsNullDate == false)
			{
				ctlDT.Calendar.Value = DateTime.Today;
			}
		}


		private void RegisterEvents(DateTimePickerExt2 ctlDT)
		{
			ctlDT.PopupClosed += new PopupClosedEventHandler(this.OnPopup_Closed);
			ctlDT.ValueChanged += new EventHandler(OnSetActiveDocumentDirty);
		}

		private void UnregisterEvents(DateTimePickerExt2 ctlDT)
		{
			ctlDT.PopupClosed -= new PopupClosedEventHandler(this.OnPopup_Closed);
			ctlDT.ValueChanged -= new EventHandler(OnSetActiveDocumentDirty);
		}

		private DateTimePickerExt2 CreateControl()
		{
			// A reused picker is re-enabled and un-cleared because its previous owner may have
			// left it disabled or holding no date.
			if (ControlStack.Count > 0)
			{
				DateTimePickerExt2 datePicker = (DateTimePickerExt2)ControlStack.Pop();
				
				datePicker.Enabled = true;
				datePicker.IsNullDate = false;
				return datePicker;
			}
			else
				return new DateTimePickerExt2();
		}

		protected override void Dispose(bool disposing)
		{
			// If disposing equals true, dispose all managed 
			// and unmanaged resources.
			if(disposing)
			{
				// Remove databinding events
				UnregisterEvents((DateTimePickerExt2)InnerControl);

                // Local index mgr handler
                UnregisterEvents2();

                // Release tool tip
                if (_controlToolTip != null)
				{
					_controlToolTip.RemoveAll();
					_controlToolTip.Dispose();
                    _controlToolTip = null;
				}

				// The picker goes back onto the shared stack for the next CreateControl, and the
				// method returns before base.Dispose so the pooled control stays usable.
				ControlStack.Push(_control);
				_control = null;
				return;
			}

			// Call Dispose in the base class.
			base.Dispose(disposing);
		}

		private void OnPopup_Closed(object sender, PopupClosedEventArgs e)
		{
			// The logic below will modify month calendar style defined at Document Manager level
			// to match dock property page controls.
			// WARNING: This function should only be called from OnPopup_Closed event !!!
			CommonUIFunctions.RefreshControls(this.InnerControl.Parent.Controls);
		}


		/// <summary>
		/// Static, so one pool of pickers serves every DateIndexControl instance.
		/// </summary>
		private static Stack ControlStack = new Stack();
	}
}
