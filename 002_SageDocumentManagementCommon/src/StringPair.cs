namespace Sage.DocumentManagement.Common
{
	/// <summary>
	/// Used to wrap a pair of strings.
	/// </summary>
	public class StringPair
	{
		private string _str1;
		private string _str2;

		public StringPair()
		{
		}

		/// <summary>
		/// Constructor with parameters.
		/// </summary>
		/// <param name="str1">The first string.</param>
		/// <param name="str2">The second string.</param>
		public StringPair(string str1, string str2)
		{
			_str1 = str1;
			_str2 = str2;
		}

		/// <summary>
		/// The first string.
		/// </summary>
		public string StringOne
		{
			set {_str1 = value;}
			get {return _str1;}
		}

		/// <summary>
		/// The second string.
		/// </summary>
		public string StringTwo
		{
			set {_str2 = value;}
			get {return _str2;}
		}
	}
}
