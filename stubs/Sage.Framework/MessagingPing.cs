// Stand-in for the ping targets of the suite's remote target service and of the DocuVault service: the
// server-side answer to "RtsPing" and "DocuVaultPing" (RemoteAvailabilityHelper asks them before it sends
// DocuVault updates). A service that receives the ping is running, so the target answers success for the
// message id; when the service is down no answer comes back and the sender's board reports the error.
// Named for both ids in 006_SageServiceHost/data/RoutingCatalogs/ServerMode/DocumentManagement.xml.
namespace Sage.Messaging
{
	public class PingTarget : IMessageTargetWithReturn
	{
		public string ReceiveMessage(string xmlTypeDescriptor, object argument)
		{
			return new SuccessResponse(new MessageTypeDescriptorReader(xmlTypeDescriptor).MessageId).Xml;
		}
	}
}
