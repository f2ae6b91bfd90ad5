/*
 * Holds one Cypress role (a name, a CypressRoleType and two user lists) and converts role types to
 * and from the strings "super_role", "admin_role" and "master_role". The two static converters are
 * inverses of each other for those three values, and each throws DmBaseException for anything
 * else.
 */
using System;
using System.Web;
using System.Timers;
using System.Net.Sockets;
using System.Resources;
using System.Runtime;
using System.Security.Permissions;

namespace Sage.DocumentManagement.Common
{
	/// <summary>Utility class to use for Cypress methods involving roles.</summary>
	public class CypressRole
	{
		private CypressRoleType		_type;
		private string				_name = "";
		private CypressUserListMembers _memberList = null;
		private CypressUserListSecurity _securityList = null;

		/**
		 * Constructor.
		 */
		/// <summary>Build the object.</summary>
        public CypressRole(string name, CypressRoleType type, CypressUserListMembers memberList, CypressUserListSecurity securityList)
		{ 
			// The lists are stored by reference, so later changes a caller makes to them show in
			// this role, and the same list objects may be shared between roles.
			_name = name;
			_type = type;
			_memberList = memberList;
			_securityList = securityList;
		}
		
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public CypressRoleType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public CypressUserListMembers MemberList
		{
			get { return _memberList; }
			set { _memberList = value; }
		}

		public CypressUserListSecurity SecurityList
		{
			get { return _securityList; }
			set { _securityList = value; }
		}

		public static string GetRoleTypeAsStringForEnum( CypressRoleType type )
		{
			switch ( type )
			{
				case CypressRoleType.Super:
					return "super_role";
			case CypressRoleType.Admin:
                    return "admin_role";
			case CypressRoleType.Master:
                    return "master_role";
			default:
				throw new DmBaseException( string.Format( "Invalid role type passed to CypressRole::GetRoleTypeAsStringForEnum:  {0}.", type ) );
			}
		}

		public static CypressRoleType GetRoleTypeAsEnumForString( string roleType )
		{
			// A switch on a string compares ordinally and case-sensitively, so "Super_Role" falls
			// to the default and throws.
			switch ( roleType )
			{
				case "super_role":
					return CypressRoleType.Super;
				case "admin_role":
					return CypressRoleType.Admin;
				case "master_role":
					return CypressRoleType.Master;
			default:
				throw new DmBaseException( string.Format( "Invalid role type string passed to CypressRole::GetRoleTypeAsEnumForString:  {0}.", roleType ) );
			}
		}
	}
}
