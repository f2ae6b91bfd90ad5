using System;

namespace Sage.DocumentManagement.Business.Interfaces
{
	/// <summary>
	/// An operator of Document Management: a network account with its display name.
	/// </summary>
	public interface IOperator
	{
		/// <summary>
		/// Gets the account's logon id.
		/// </summary>
		string LogonId { get; }

		/// <summary>
		/// Gets the domain of the account.
		/// </summary>
		string Domain { get; }

		/// <summary>
		/// Gets the unique name shown for the operator.
		/// </summary>
		string Name { get; }
	}
}
