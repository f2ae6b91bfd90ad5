/*
 * Shows an index value read-only in a Label, formatting it by the index's display type and turning
 * the label text back into the forms that CypressTypeConverter and the business layer use. The
 * Value setter normalises incoming text per type (short date, two decimals, whole number, or as
 * given). CypressValue reads the displayed text back and converts it to a number, date number,
 * boolean, string or null. The label is created fresh rather than pooled, so disposing releases
 * the tooltip, lets the base class dispose, then clears the control reference.
 */
using Sage.DocumentManagement.Common;
using System;
using System.Windows.Forms;
using CypressDocManager = Sage.DocumentManagement.Business.DocumentManager;
using CypressIndex = Sage.DocumentManagement.Business.Index;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// A IndexLabel does not trigger any events related to saving index values.
	/// </summary>
	public class LabelIndexControl : IndexControlBase
	{
		public LabelIndexControl(CypressIndex index, CypressDocManager dm) : base(index, dm) 
		{
			Label lb = new Label();

			// Turn off mnemonics to ensure that only label text appears -- e.g.
			// with & we want it to show on screen exactly as it appears in the doc properties/Index display contoller field --
			// we don't want to interpret the & as an accelerator
			lb.UseMnemonic = false;	

			SetInnerControl(lb);
			
			// Set the name property to debug errors such as Value is out of range.
			lb.Name = index.Id;
		}
		
		public override string Value
		{
			get { return InnerControl.Text; }
			set 
			{
				CypressIndex.IndexDisplayType indexDisplayType = IndexRef.DisplayType;

				switch(indexDisplayType)
				{
					case CypressIndex.IndexDisplayType.Date:
						// Unlike DateIndexControl, empty or whitespace input shows today's date
						// here, while "null" or a numeric 0 leaves the label blank.
						if (value == "null")
						{
							InnerControl.Text = "";
							return;
						}

						if (value == null || value.Trim().Length == 0)
						{
							InnerControl.Text = DateTime.Today.ToShortDateString();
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
							InnerControl.Text = dt.ToShortDateString();
						}
						else
						{
							double d = Convert.ToDouble(value);
							if (d == 0)
								InnerControl.Text = "";
							else
								InnerControl.Text = CypressTypeConverter.GetDateFromCypressDate(d).ToShortDateString();
						}
						break;
					case CypressIndex.IndexDisplayType.Double:
						// For example, "3.14159" shows as "3.14"; a value that fails to convert is
						// ignored and the previous text stays.
						try
						{
							Double dFloat = Convert.ToDouble(value);
							InnerControl.Text = dFloat.ToString("0.00");
						}
						catch (Exception e)
						{
							String strmesg = e.Message;
						}
						break;
					case CypressIndex.IndexDisplayType.Integer:
						try
						{
							// Going through double lets "2.0" convert; Convert.ToInt64 then rounds
							// halves to even, so "2.5" shows 2 and "3.5" shows 4.
							Double dNum1 = Convert.ToDouble(value);
							Int64 num1 = Convert.ToInt64(dNum1);
							InnerControl.Text = num1.ToString();
						}
						catch (Exception e1)
						{
							String strmesg = e1.Message;
						}
						break;
					default:
						InnerControl.Text = value;
						break;
				}
				
			}
		}

		public override object CypressValue
		{
			get 
			{
				object ret = null;
				CypressIndex.IndexDisplayType indexDisplayType = IndexRef.DisplayType;
				
				switch(indexDisplayType)
				{
					case CypressIndex.IndexDisplayType.Date:
						// A blank label, as left by "null" or 0 in the setter, maps to null rather
						// than to 0 as in DateIndexControl.
						if (InnerControl.Text == "")
							return null;

						ret = CypressTypeConverter.GetCypressDate(Convert.ToDateTime(InnerControl.Text));
						break;

					case CypressIndex.IndexDisplayType.Double:
					case CypressIndex.IndexDisplayType.Integer:
						// Empty text yields null, and text that will not parse as a double also
						// yields null instead of throwing.
						if (Value == null || Value.Length == 0)
						{
							ret = null;
							break;
						}

						try 
						{
							Double dVal= Convert.ToDouble(InnerControl.Text);
							ret = dVal;
						}
						catch (Exception)
						{
							ret = null;
						}
						break;

					case CypressIndex.IndexDisplayType.Checkbox:
						ret = CypressTypeConverter.GetCypressBoolean(Value);
						break;

					case CypressIndex.IndexDisplayType.DocumentId:
						if (Value == null || Value.Length == 0)
							ret = null;
						else
							ret = (string)Value;
						break;

					default:
						// Plain text indexes return an empty string when blank, whereas DocumentId
						// returns null.
						if (Value == null || Value.Length == 0)
							ret = "";
						else
							ret = (string)Value;
						break;
				}
				return ret;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                // Release tool tip
                if (_controlToolTip != null)
				{
					_controlToolTip.RemoveAll();
					_controlToolTip.Dispose();
                    _controlToolTip = null;
				}

				// The label is not pooled, so base disposal runs before the reference is dropped.
				base.Dispose(disposing);
				_control = null;
				return;
			}

			// Call Dispose in the base class.
			base.Dispose(disposing);
		}
	}
}
