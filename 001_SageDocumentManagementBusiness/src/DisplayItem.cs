using System;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Each entry in the combobox value is composed of display and associated value
	/// </summary>
	public class DisplayItem : IComparable
	{
		/// <summary>
		/// Construct a DisplayItem object
		/// </summary>
		/// <param name="display">The string for the combo box to show</param>
		public DisplayItem( string display )
			: this( display, display )
		{
		}

		/// <summary>
		/// Construct a DisplayItem object
		/// </summary>
		/// <param name="display">The string for the combo box to show</param>
		/// <param name="val">The value</param>
		public DisplayItem( string display, string val )
		{
			_display = display;
			_value = val;
		}

		/// <summary>
		/// Gets or sets the string for the combo box to show
		/// </summary>
		public string Display
		{
			get
			{
				return _display;
			}
			set
			{
				_display = value;
			}
		}

		/// <summary>
		/// Gets or sets the Value
		/// </summary>
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// Get the first part of the DisplayItem as a string
		/// </summary>
		/// <returns>String representing this DisplayItem Object</returns>
		public override string ToString()
		{
			return _display;
		}

		/// <summary>
		/// Required by the IComparable interface for the DisplayItem
		/// </summary>
		/// <param name="obj">Object</param>
		/// <returns>int</returns>
		public int CompareTo(Object obj)
		{       
			if(!(obj is DisplayItem)) 
			{
				throw new ArgumentException("The types being comnpared are not both of type DisplayItem");
			}
			return (string.Compare(this.Display, ((DisplayItem)obj).Display));
		}

		private string _display;
		private string _value;
	}
}
