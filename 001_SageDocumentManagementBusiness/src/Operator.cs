/*
 * Represents a user account identified by a logon id and a domain, with name, email and privilege
 * and confidentiality flags. Index.SetHasUserPermission reads the two confidentiality flags. When
 * no domain is given, the operator takes the domain from ClientLocator.
 */
using System;
using Sage.Diagnostics;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	public class Operator : IComparable, Interfaces.IOperator
    {
		public Operator(string logonId)
		{
			Initialize(logonId, "");
		}

		public Operator(string logonId, string domain)
		{
			Initialize(logonId, domain);
		}

		/// <summary>
		/// The logon id must be non-empty. A null or empty domain falls back to
		/// ClientLocator.DomainName.
		/// </summary>
		private void Initialize (string logonId, string domain)
		{
			ArgumentValidator.ValidateNonEmptyString (logonId, "logonId", "Operator::Initialize()");
			_logonId = logonId;
			_name = _emailAddress = _oldName = "";
			_isPrivileged = _isConfidentialOne = _isConfidentialTwo = false;
            if (domain == null || domain == "")
            {
                Domain = ClientLocator.DomainName;
            }
            else
            {
                Domain = domain;
            }
		}

		public string LogonId
		{
			get { return _logonId;}
		}

		public string Name
		{
			get {return _name;}
			// Surrounding whitespace is trimmed before storing, as in OldName and EmailAddress.
			set {_name = value.Trim();}
		}

		public string OldName
		{
			get {return _oldName;}
			set {_oldName = value.Trim();}
		}

		public string Domain
		{
			get {return _domain;}
			set {_domain = value;}
		}

		public string LogonWithDomain
		{
			get {return Domain + "\\" + LogonId;}
		}
		
		public bool IsPrivileged
		{
			get {return _isPrivileged;}
			set {_isPrivileged = value;}
		}

		public bool IsConfidentialOne
		{
			get {return _isConfidentialOne;}
			set {_isConfidentialOne = value;}
		}

		public bool IsConfidentialTwo
		{
			get {return _isConfidentialTwo;}
			set {_isConfidentialTwo = value;}
		}


		public string EmailAddress
		{
			get {return _emailAddress;}
			set {_emailAddress = value.Trim();}
		}

		/// <summary>
		/// Orders operators by logon id alone, ignoring case. Any object that is not an Operator,
		/// null included, throws ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			Operator theOp = obj as Operator;
			if (theOp == null)
			{
				throw new ArgumentException("The types being comnpared are not both of type Operator");
			}
			return string.Compare(LogonId, theOp.LogonId, true);
		}

		private string _logonId;
		private string _name;
		private string _oldName;
		private string _emailAddress;
		private string _domain;
		private bool _isPrivileged;
		private bool _isConfidentialOne;
		private bool _isConfidentialTwo;
	} // end of class Operator
}
