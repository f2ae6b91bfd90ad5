using Sage.Messaging;
using Sage.Security;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// A DocuVault update worker of the DM server (DVAUpdateSTAThread picks one by the message's
	/// MethodName): it does its work on the connected adapter and answers the message's response XML.
	/// </summary>
	internal interface IDVAUpdate
	{
		string DoUpdate(ImpersonateUser user, CypressDVAAdapterDocuments adapter, MessageTypeDescriptorReader reader,
			object msgArg, ConfigurationMediatorLight configMed);
	}
}
