using System;

namespace Sage.DocumentManagement.Common
{
	/// <summary>Type-safe container for cypress users.</summary>
	public class CypressUserListMembers : CypressUserList
	{
		public CypressUserListMembers()
		{
		}
	}
}
