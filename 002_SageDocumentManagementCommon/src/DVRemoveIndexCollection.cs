/*
 * A StringCollection with no added members, so it behaves exactly like its base.
 */
using System.Collections.Specialized;


namespace Sage.DocumentManagement.Common
{
	/// <summary>Summary description for DVRemoveIndexCollection.</summary>
	public class DVRemoveIndexCollection : StringCollection
	{
		public DVRemoveIndexCollection()
		{
		}
	}
}
