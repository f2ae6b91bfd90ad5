using System;
using System.Collections.Specialized;
using Sage.DocumentManagement.Business;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Names the types a custom classification field can have: the text shown in the type
	/// drop-down and the Index.IndexDisplayType name it stands for.
	/// </summary>
	public class ClassificationFieldTypeBuilder
	{
		// shown names, in drop-down order, and the display type each stands for
		private static readonly string[] _displayNames = { "Check Box", "Date", "List", "Number", "Decimal Number", "Text" };
		private static readonly Index.IndexDisplayType[] _displayTypes = {
			Index.IndexDisplayType.Checkbox,
			Index.IndexDisplayType.Date,
			Index.IndexDisplayType.SimpleList,
			Index.IndexDisplayType.Integer,
			Index.IndexDisplayType.Double,
			Index.IndexDisplayType.Alpha };

		public ClassificationFieldTypeBuilder()
		{
		}

		/// <summary>
		/// Gets the names to fill the type drop-down with.
		/// </summary>
		public StringCollection DisplayDropDownList
		{
			get
			{
				StringCollection list = new StringCollection();
				list.AddRange(_displayNames);
				return list;
			}
		}

		/// <summary>
		/// Returns the display type name for a shown name, e.g. SimpleList for "List". A name that
		/// is not one of the shown names is returned as it is.
		/// </summary>
		public string GetValueFromDisplay(string display)
		{
			for (int i = 0; i < _displayNames.Length; i++)
			{
				if (string.Compare(_displayNames[i], display, true) == 0)
					return _displayTypes[i].ToString();
			}
			return display;
		}

		/// <summary>
		/// Returns the shown name for a display type name, e.g. "Check Box" for Checkbox. A type
		/// that custom fields cannot have is returned as it is.
		/// </summary>
		public string GetDisplayFromValue(string value)
		{
			for (int i = 0; i < _displayTypes.Length; i++)
			{
				if (_displayTypes[i].ToString() == value)
					return _displayNames[i];
			}
			return value;
		}
	}
}
