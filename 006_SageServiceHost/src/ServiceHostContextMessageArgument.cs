/*
 * Carries an originator's machine name, terminal-services session and inner argument through the
 * server's envelope handling, and gives handlers a channel back to that originator. The server
 * sets the session fields after construction. The first read of OriginatorMessageBoardChannel then
 * builds a proxy that connects to the originator's workstation message board. That proxy wraps
 * each outgoing descriptor in a session envelope when both session values are non-empty.
 */
using System.Runtime.Remoting;
using Sage.Messaging;

namespace Sage.ServiceHost
{
	// Summary:
	//		Accumulates pertinent information off the incoming message stream: the originating
	//		machine, its terminal services session and the inner message argument.
	//
	internal class ServiceHostContextMessageArgument : IServiceHostContextMessageArgument
	{
		public ServiceHostContextMessageArgument(string originatorMachineName, object innerMessageArgument)
		{
			_originatorMachineName = originatorMachineName;
			// These start as empty strings rather than null, so the network-broadcast envelope
			// always has values to copy.
			_originatorTerminalServicesSessionUserName = string.Empty;
			_originatorTerminalServicesSessionId = string.Empty;
			_innerMessageArgument = innerMessageArgument;
		}

		#region IServiceHostContextMessageArgument Members

		IMessageChannel IServiceHostContextMessageArgument.OriginatorMessageBoardChannel
		{
			get
			{
				// The proxy is built once and cached, and it copies the session values at that
				// moment. Setting them afterwards does not change the envelope it adds.
				if (_originatorMessageChannel == null)
				{
					_originatorMessageChannel 
						= new OriginatorMessageChannelProxy
						(
							_originatorMachineName, 
							_originatorTerminalServicesSessionUserName, 
							_originatorTerminalServicesSessionId
						);
				}

				return _originatorMessageChannel;
			}
		}

		object IServiceHostContextMessageArgument.InnerMessageArgument
		{
			get
			{
				return _innerMessageArgument;
			}
		}

		public string OriginatorMachineName
		{
			get
			{
				return _originatorMachineName;
			}
		}

		public string OriginatorTerminalServicesSessionUserName
		{
			get
			{
				return _originatorTerminalServicesSessionUserName;
			}
			set
			{
				_originatorTerminalServicesSessionUserName = value;
			}
		}

		public string OriginatorTerminalServicesSessionId
		{
			get
			{
				return _originatorTerminalServicesSessionId;
			}
			set
			{
				_originatorTerminalServicesSessionId = value;
			}
		}

		#endregion

		private class OriginatorMessageChannelProxy : IMessageChannel
		{
			public OriginatorMessageChannelProxy(string machineName, string userName, string sessionId)
			{
				_machineName = machineName;
				_userName = userName;
				_sessionId = sessionId;
			}

			public string SendMessage(string messageTypeDescriptorAsXml, object argument)
			{
				return MessageChannel.SendMessage
				(
					EncloseMessageInTerminalServicesSessionEnvelope(messageTypeDescriptorAsXml),
					argument
				);
			}

			public void PostMessage(string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink)
			{
				MessageChannel.PostMessage
				(
					EncloseMessageInTerminalServicesSessionEnvelope(messageTypeDescriptorAsXml),
					argument,
					messageResponseSink
				);
			}

			private IMessageChannel MessageChannel
			{
				get
				{
					// Connects on first use and reuses the same remoting proxy for later sends and
					// posts.
					if (_messageChannel == null)
					{
						_messageChannel = (IMessageChannel)RemotingServices.Connect
						(
							typeof(IMessageChannel),
							Config.WorkstationPipeLocalMessageBoardUri(_machineName)
						);
					}

					return _messageChannel;
				}
			}

			private string EncloseMessageInTerminalServicesSessionEnvelope(string messageTypeDescriptorAsXml)
			{
				string encodedMessageTypeDescriptorAsXml = messageTypeDescriptorAsXml;
				
				// Both user name and session id must be non-empty; otherwise the descriptor goes
				// out unchanged. For example, a user name with an empty session id adds no
				// envelope.
				if (_userName != null && _userName.Length > 0 && _sessionId != null && _sessionId.Length > 0)
				{
					MessageTypeDescriptor sessionMessageTypeDescriptor 
						= new MessageTypeDescriptor(SharedConstants.TerminalServicesSessionMessageId);

					sessionMessageTypeDescriptor[SharedConstants.OriginatorTerminalServicesSessionUserNameParamName] = _userName;
					sessionMessageTypeDescriptor[SharedConstants.OriginatorTerminalServicesSessionIdParamName] = _sessionId;

					// The caller's descriptor is nested as ExtendedXml under the session envelope,
					// with the session values as its parameters.
					sessionMessageTypeDescriptor.ExtendedXml = messageTypeDescriptorAsXml;

					encodedMessageTypeDescriptorAsXml = sessionMessageTypeDescriptor.Xml;
				}

				return encodedMessageTypeDescriptorAsXml;
			}

			private string _machineName;
			private string _userName;
			private string _sessionId;
			private IMessageChannel _messageChannel;
		}

		private string _originatorMachineName;
		private string _originatorTerminalServicesSessionUserName;
		private string _originatorTerminalServicesSessionId;
		private object _innerMessageArgument;
		private IMessageChannel _originatorMessageChannel;
	}
}
