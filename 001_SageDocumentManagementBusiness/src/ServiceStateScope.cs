namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Where a ServiceState keeps a value: Local in its own dictionary, every other scope in the global
	/// dictionary that all ServiceStates of the process share.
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
