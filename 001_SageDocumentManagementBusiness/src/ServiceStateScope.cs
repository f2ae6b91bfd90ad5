namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// The dictionaries of a ServiceState. Local and RequestScope belong to one ServiceState (its service
	/// instance and the request it carries to a target); Global, Account, SessionScope and Persistent are
	/// shared by every ServiceState of the process: values of the whole program, of the accounting data
	/// it works on, of the user's session, and cached objects kept for the process's lifetime.
	/// </summary>
	public enum ServiceStateScope
	{
		Local,
		Global,
		Account,
		Persistent,
		RequestScope,
		SessionScope
	}
}
