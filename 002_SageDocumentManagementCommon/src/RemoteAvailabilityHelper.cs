using System;
using Sage.Diagnostics;
using Sage.Messaging;
using Sage.ServiceHost;

namespace Sage.DocumentManagement.Common
{
	public class RemoteAvailabilityHelper
	{
		private RemoteAvailabilityHelper(){ }
		public const string RtsMsg = "RtsPing";
		public const string DocuVaultMsg = "DocuVaultPing";
		
		public static bool PingMsgOk(string msgId)
		{
			// in demo mode, rts is unavailable, but is not really needed
			if (RtsMsg == msgId && ClientLocator.IsDemoMode)
				return true;
			
			IMessageBoard msgBoard = ClientLocator.CreateClientMessageBoard();
			
			//send a ping message
			MessageTypeDescriptor msgDesc = new MessageTypeDescriptor(msgId);
			MessageResponseCollection responses = 
				new MessageResponseCollection(msgBoard.SendMessage(msgDesc.Xml, null));
			return (0 == responses.ErrorCount);
		}

		public static bool ServiceHostAvailable()
		{
			// return true if proxy is responsive to rts messages
			bool fVal = false;
			try
			{
				fVal = ProxyFactory.IsServerResponsive;
			}
			catch (Exception ex)
			{
				VerboseTrace.WriteLine(null, "Caught exception in RemoteAvailabilityhelper::ServiceHostAvailable:  {0}", ex.Message);
			}

			return fVal;
		}

		public static bool AreServicesAvailable()
		{
			return (PingMsgOk(RtsMsg) && PingMsgOk(DocuVaultMsg));
		}

	}
}
