/*
 * Holds a named group of operators as a list of logon id strings plus an email address. AddMember
 * and HasMember compare ids without regard to case. GetMember and RemoveMember work by position in
 * the list.
 */
using System;
using System.Collections.Specialized;

namespace Sage.DocumentManagement.Business
{
	public class OperatorGroup
	{
		public OperatorGroup(string groupName)
		{
			// An empty name throws. The member list starts empty and the email address starts as
			// an empty string.
			if (groupName.Length == 0 )
			{
				throw new ArgumentException("groupName is required");
			}
			_groupName = groupName;
			_members = new StringCollection();
			_emailAddress = string.Empty;
		}

		public int MemberCount
		{
			get { return _members.Count; }
		}

		public StringCollection Members
		{
			get {return _members;}
		}

		public string EmailAddress
		{
			get { return _emailAddress; }
			set { _emailAddress = value; }
		}

		public string Name
		{
			get { return _groupName; }
		}

		public void ClearMembers()
		{
			_members.Clear();
		}

		public string GetMember(int index)
		{
			return _members[index];
		}

		public bool HasMember(string logonId)
		{
			bool hasMember = false;
			foreach( string member in _members)
			{
				if ( String.Compare(member, logonId, true) == 0 )
				{
					hasMember = true;
					break;
				}
			}
			return hasMember;
		}

		/// <summary>
		/// Rejects an id that differs from an existing member only by case.
		/// </summary>
		public void AddMember(string logonId)
		{
			foreach( string member in _members)
			{
				if ( String.Compare(member, logonId, true) == 0 )
				{
					throw new Common.DmBaseException("Operator group already contains member");
				}
			}
			_members.Add(logonId);
		}

		public void RemoveMember(int index)
		{
			_members.RemoveAt(index);
		}

		/// <summary>
		/// Replaces all members with the list's elements. Each element is cast to string, and no
		/// duplicate check runs here, unlike AddMember.
		/// </summary>
		public void CopyMembers(System.Collections.IList lstMembers)
		{
			_members.Clear();
			foreach(object op in lstMembers)
			{
				_members.Add((string)op);
			}
		}

		private StringCollection _members;
		private string _groupName;
		private string _emailAddress;
	} // end of class OperatorGroup
}
