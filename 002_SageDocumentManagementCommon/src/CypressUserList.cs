using System;
using System.Collections;
using System.Web;
using System.Timers;
using System.Net.Sockets;
using System.Resources;
using System.Runtime;
using System.Security.Permissions;

namespace Sage.DocumentManagement.Common
{
	/// <summary>Base class for CypressUserListMembers and CypressUserListSecurity</summary>
	public class CypressUserList : ArrayList
	{
		/**
		 * This method overrides the default Contains() which checks
		 * if the object is memory-equivalent.  Equals() is overridden
		 * to determine whether the objects are equal conceptually
		 * as defined by this class.
		 *
		 */
		public override bool Contains(object item)
		{
			if ( item == null ) return false;
			else if ( !( item is CypressUser ) )
				throw new ArgumentException("Invalid object passed to CypressUserList::Contains.");

			CypressUser userNew = (CypressUser)item;

			foreach ( CypressUser userCurrent in this )
			{
				if ( userNew == userCurrent )
					return true;
			}

			return false;
		}
	}
}
