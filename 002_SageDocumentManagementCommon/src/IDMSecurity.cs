namespace Sage.DocumentManagement.Common
{
	/// <summary>
	/// Interface declaration for the DocuView Secuity Module
	/// </summary>
	public interface IDMSecurity
	{
		/// <summary>
		/// Call into the assembly to perform the security check.
		/// </summary>
		/// <returns></returns>
		bool CheckSecurity();
	}
}
