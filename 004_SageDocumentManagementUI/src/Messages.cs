/*
 * Holds the template shown when server data cannot be read; {0} receives the internal error text.
 */
namespace Sage.DocumentManagement.UI
{
	public sealed class Messages
	{
		public const string Remoting = "Unable to read data from the DocuVault server.\nPlease verify that the DocuVault server machine and the Sage Remote Target Service are running\n\nInternal Error: {0}";
	}
}
