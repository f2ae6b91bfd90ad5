using Sage.Messaging;

namespace Sage.ServiceHost
{
	/// <summary>
	/// Post message out to message boards in terminal services sessions.
	/// </summary>
	internal interface IBrodcastToLocalTerminalServicesMessageBoards
	{
		string SendLocalBroadcastMessage(
			string userName, 
			string sessionId, 
			string messageTypeDescriptorAsXml, 
			object argument);

		void PostLocalBroadcastMessage(
			string userName, 
			string sessionId, 
			string messageTypeDescriptorAsXml, 
			object argument, 
			IPostMessageReturn messageResponseSink);
	}
}
