using System.Collections;

namespace Sage.DocumentManagement.Common
{
	/// <summary>
	/// Collection class used for StringPair objects.
	/// </summary>
	public class StringPairCollection : ArrayList
	{
		public StringPairCollection()
		{
		}
	}
}
