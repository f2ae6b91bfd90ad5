using System;
using System.Web;
using System.Timers;
using System.Resources;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace Sage.DocumentManagement.Common
{
	/// <summary>Utility class to use for Cypress security (i.e. manage user). Required by an add user operation on the service.</summary>
	public class CypressUser
	{
		/// <summary>Read, Append permissions.</summary>
		public const string PERM_READ_APPEND		= "0021";
		/// <summary>Read, Copy, Append permissions.</summary>
        public const string PERM_READ_APPEND_COPY	= "0029";
		/// <summary>full, owner permissions.</summary>
		public const string PERM_OWNER				= "807F";

		string _domainName = "";
		string _accountName = "";
		string _perms = "";

		/**
		 * Constructor.
		 *
		 */
		/// <summary>Build the object.</summary>
		public CypressUser(string domainName, string accountName, string permissions)
		{ 
			_domainName = domainName;
			_accountName = accountName;
			_perms = permissions;
		}

		public string DomainName
		{
			get { return _domainName; }
			set { _domainName = value; }
		}

		public string AccountName
		{
			get { return _accountName; }
			set { _accountName = value; }
		}

		public string Permissions
		{
			get { return _perms; }
			set { _perms = value; }
		}

		public override bool Equals(object obj)
		{
			if ( obj == null )
				return false;
			else if (! (obj is CypressUser))
				return false;

			CypressUser user2 = (CypressUser)obj;
			
			// Permissions are dependent on servers' config => don't count in comparison.
			if ( user2.AccountName == AccountName && DomainNamesMatch( user2.DomainName ) )
				return true;
			else
				return false;
		}

		public static bool operator !=( CypressUser user1, CypressUser user2 )
		{
			return ( ! object.Equals( user1, user2 ) );
		}

		public static bool operator ==( CypressUser user1, CypressUser user2 )
		{
			return object.Equals( user1, user2 );
		}

		/// <summary>Required method when overriding Equals.</summary>
		public override int GetHashCode()
		{
			return this.AccountName.GetHashCode() + NormalizeDomain( this.DomainName ).GetHashCode();
		}

		private bool DomainNamesMatch( string domainNameToCompare )
		{
			return ( NormalizeDomain( DomainName ) == NormalizeDomain( domainNameToCompare ) );
		}

		private static string NormalizeDomain( string domainName )
		{
			return ( domainName == "." ) ? Environment.MachineName : domainName;
		}
	}
}
