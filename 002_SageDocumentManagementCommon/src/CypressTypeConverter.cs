using System;

namespace Sage.DocumentManagement.Common
{
	/// <summary>Utility class to use for conversions between reserved Cypress data types and their .NET representations.</summary>
	public class CypressTypeConverter
	{
		private static readonly string _TRUE = "true";
		private static readonly string _FALSE = "false";

		/// <summary>Disable default constructor.</summary>
		private CypressTypeConverter()
		{
		}

		public static object GetCypressDate( DateTime dateObj )
		{
			return dateObj.ToOADate();
		}

		public static string GetCypressDate( string FormattedDate )
		{
			// put in to address the null date issue with cypress
			if (FormattedDate == "")
				return "";

			return DateTime.Parse(FormattedDate).ToOADate().ToString();
		}

		public static string GetFormattedDateFromCypressDate( double NumericDate )
		{
			// put in to address the null date issue with cypress
			if (NumericDate == 0)
				return "";

			return GetDateFromCypressDate( NumericDate).ToShortDateString();
		}

		public static DateTime GetDateFromCypressDate( double NumericDate )
		{
			return DateTime.FromOADate( NumericDate );
		}

		public static string GetBooleanFromCypressBoolean( double BoolVal )
		{
			if ( BoolVal != 0 )
				return _TRUE;
			else
				return _FALSE;
		}

		public static bool GetBooleanFromCypressBoolean( object BoolVal )
		{
			return Convert.ToDouble( BoolVal ) == 1;
		}

		public static object GetCypressBoolean( string BoolVal )
		{
			if ( BoolVal.ToLower() == _TRUE )
				return 1d;
			else
				return 0d;
		}
	}
}
