// Filename: MessageBoardProxies.cs

using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Xml;

using Sage.Diagnostics;
using Sage.Messaging;
using Sage.ServiceHost;

using System.Globalization;



// All of the proxies below are wrapped by an exception handler that will catch a
// NullReferenceException and wrap it in an ErrorResponse (for SendMessage()) and
// marshal out an IErrorResponse (for PostMessage().)  This is required because these
// are cross app doman boundaries, and the NullReferenceException that gets thrown
// while trying to return a remote proxy (in cases where the channel doesn't exist)
// is not serializable by the server side.
//
// This situation only occurs when a message can't be routed to any local message
// listeners and requires a remote database connection of a 3-tier system which isn't
// setup.
//

namespace Sage.ServiceHost
{
	/// <summary>
	/// Supplies hooks that change nothing. The Before methods let MessageBoardProxyBase forward the
	/// call and the After methods pass the result through, so a subclass overrides only what it
	/// needs.
	/// </summary>
	internal abstract class MessageBoardProxyPolicyBase : IMessageBoardProxyPolicy
	{
		/// <summary>
		/// Called once, on the proxy's first send or post.
		/// MessageBoardProxyBase.InternalMessageChannel caches the channel it returns.
		/// </summary>
		abstract public IMessageChannel CreateMessageChannel();
		
		
		/// <summary>
		/// Returning false makes the proxy skip both the channel and AfterSendMessage and return an
		/// empty string. The descriptor is passed by ref, so a policy may rewrite it before it is
		/// sent.
		/// </summary>
		public virtual bool BeforeSendMessage(long messageCookie, ref string messageTypeDescriptorAsXml, object argument)
		{
			return true;
		}

		public virtual string AfterSendMessage(long messageCookie, string response)
		{
			return response;
		}

		/// <summary>
		/// Returning false skips both the post and AfterPostMessage, and nothing is written to the
		/// sink.
		/// </summary>
		public virtual bool BeforePostMessage(long messageCookie, ref string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink)
		{
			return true;
		}

		public virtual void AfterPostMessage(long messageCookie)
		{
		}
	}


	internal class WorkstationModeLocalMessageBoardProxyPolicy : MessageBoardProxyPolicyBase
	{
		public override IMessageChannel CreateMessageChannel()
		{
			VerboseTrace.WriteLine(this, "Invoked");

			return new WorkstationModeLocalMessageBoard();
		}
	}
	
	
	internal class WorkstationModeServerMessageBoardProxyPolicy : MessageBoardProxyPolicyBase
	{
		public override IMessageChannel CreateMessageChannel()
		{
			VerboseTrace.WriteLine(this, "Invoked");

			// The Config format string receives Controller.ServerName, which gives the remoting
			// URI of the server's local board.
			string uri = String.Format(CultureInfo.InvariantCulture, Config.ServerPipeServerModeLocalMessageBoardUri, Controller.ServerName);

			// RemotingServices.Connect only builds a transparent proxy. The server is first
			// contacted on the first send or post.
			return RemotingServices.Connect(typeof(IMessageChannel), uri) as IMessageChannel;
		}
	}
	
	
	/// <summary>
	/// Fans a network broadcast out to this workstation's Terminal Services sessions before the
	/// proxy forwards it to the server, then merges both sets of replies. For sends, the local
	/// replies wait in _sendMessageResponses between the Before and After hooks.
	/// </summary>
	internal class WorkstationModeNetworkBroadcastMessageBoardProxyPolicy : MessageBoardProxyPolicyBase
	{
		public override bool BeforeSendMessage(long messageCookie, ref string messageTypeDescriptorAsXml, object argument)
		{
			// The cast further down relies on the object at this URI also implementing
			// IMessageChannel, as WorkstationModeLocalMessageBoardProxy does.
			IBrodcastToLocalTerminalServicesMessageBoards brodcastMessageChannel = Activator.GetObject(typeof(IBrodcastToLocalTerminalServicesMessageBoards), SharedConstants.WorkstationPipeLocalMessageBoardUri) as IBrodcastToLocalTerminalServicesMessageBoards;
			string userName = string.Empty;
			string sessionId = string.Empty;
			// userName and sessionId start empty and take the originator's values from the
			// request. Local boards receive the payload without its transfer and broadcast
			// wrappers.
			string messageTypeDescriptorAsXml2 = ExtractPayloadFromFromNetworkBroadcastRequestMessage(messageTypeDescriptorAsXml, ref userName, ref sessionId);
			string localResponse = brodcastMessageChannel.SendLocalBroadcastMessage(userName, sessionId, messageTypeDescriptorAsXml2, argument);
			
			MessageResponseCollection responses = new MessageResponseCollection(localResponse);
			
			// The payload also goes to the local board itself, and its reply joins the same
			// collection, only when the request names both an originating user and a session.
			if (userName != null && userName.Length > 0 &&
				sessionId != null && sessionId.Length > 0)
			{
				IMessageChannel messageChannel = brodcastMessageChannel as IMessageChannel;

				localResponse = messageChannel.SendMessage(messageTypeDescriptorAsXml2, argument);

				// A reply that is already a response collection is merged entry by entry. Any
				// other reply is added as one response tagged LocalMessageBoard.
				if (MessageResponse.IsMessageResponseCollection(localResponse))
					((IMessageResponses2)responses).Merge(new MessageResponseCollection(localResponse));
				else
					responses.Add(MessageResponse.Create("LocalMessageBoard", localResponse));
			}

			// The merged XML is parked under the cookie's decimal string (cookie 7 becomes key
			// "7") for AfterSendMessage. The lock is needed because remoting calls can arrive on
			// several threads at once.
			lock (_sendMessageResponses.SyncRoot)
				_sendMessageResponses[messageCookie.ToString()] = responses.Xml;

			// The ref descriptor is left unchanged, so the server still receives the full wrapped
			// request.
			return true;
		}

		public override string AfterSendMessage(long messageCookie, string response)
		{
			// Starts from the server's reply, which is the ErrorResponse XML if the send threw a
			// NullReferenceException, and adds the local replies stored under the same cookie.
			MessageResponseCollection responses = new MessageResponseCollection(response);
			string localResponse;
			
			lock (_sendMessageResponses.SyncRoot)
			{
				if (_sendMessageResponses.ContainsKey(messageCookie.ToString()))
				{
					localResponse = (string)_sendMessageResponses[messageCookie.ToString()];
					if (MessageResponse.IsMessageResponseCollection(localResponse))
						((IMessageResponses2)responses).Merge(new MessageResponseCollection(localResponse));
					else
						responses.Add(MessageResponse.Create("LocalTerminalServicesSessions", localResponse));
					// Removing the entry keeps the table from growing with each broadcast. A
					// cookie with no entry just returns the server's reply as a collection.
					_sendMessageResponses.Remove(messageCookie.ToString());
				}
			}
			
			return responses.Xml;
		}


		/// <summary>
		/// The local sessions, and the local board when an originator is named, all answer through
		/// the same messageResponseSink. Nothing is stored here, and the inherited AfterPostMessage
		/// does nothing.
		/// </summary>
		public override bool BeforePostMessage(long messageCookie, ref string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink)
		{
			IBrodcastToLocalTerminalServicesMessageBoards brodcastMessageChannel = Activator.GetObject(typeof(IBrodcastToLocalTerminalServicesMessageBoards), SharedConstants.WorkstationPipeLocalMessageBoardUri) as IBrodcastToLocalTerminalServicesMessageBoards;
			string userName = string.Empty;
			string sessionId = string.Empty;
			string messageTypeDescriptorAsXml2 = ExtractPayloadFromFromNetworkBroadcastRequestMessage(messageTypeDescriptorAsXml, ref userName, ref sessionId);

			brodcastMessageChannel.PostLocalBroadcastMessage(userName, sessionId, messageTypeDescriptorAsXml2, argument, messageResponseSink);

			if (userName != null && userName.Length > 0 &&
				sessionId != null && sessionId.Length > 0)
			{
				IMessageChannel messageChannel = brodcastMessageChannel as IMessageChannel;

				messageChannel.PostMessage(messageTypeDescriptorAsXml2, argument, messageResponseSink);
			}

			return true;
		}

		public override IMessageChannel CreateMessageChannel()
		{
			VerboseTrace.WriteLine(this, "Invoked");

			string uri = String.Format(CultureInfo.InvariantCulture, Config.ServerPipeServerModeNetworkBroadcastMessageBoardUri, Controller.ServerName);

			return RemotingServices.Connect(typeof(IMessageChannel), uri) as IMessageChannel;
		}


		/// <summary>
		/// Unwraps the transfer message, then the broadcast message. If that inner message is the
		/// NETWORK_BROADCAST_REQUEST, its own inner XML is the payload; otherwise one more level is
		/// read. In the sample below the second level has that id, so the result is the
		/// &lt;msg/&gt; element.
		/// </summary>
		private static string ExtractPayloadFromFromNetworkBroadcastRequestMessage(string messageTypeDescriptorAsXml, ref string userName, ref string sessionId)
		{
			//
			// The request looks like this:
			//
			// <__MessageTransfer-msg msgId="__BrodcastMessagesToPeerNetwork" executionMode="__ServiceHost.ExecutionMode.PostMessage">
			//	<__BrodcastMessagesToPeerNetwork msgId="__ServiceHost.MessageId.NETWORK_BROADCAST_REQUEST" executionMode="__ServiceHost.ExecutionMode.PostMessage" anmb-sid="127.0.0.1">
			//		<msg/>
			//	</__BrodcastMessagesToPeerNetwork>
			// </__MessageTransfer-msg>

			MessageTypeDescriptorReader messageReader = new MessageTypeDescriptorReader(messageTypeDescriptorAsXml);
			MessageTypeDescriptorReader innerReader1 = new MessageTypeDescriptorReader(messageReader.ExtendedXml);
			MessageTypeDescriptorReader innerReader2 = null;

			if (innerReader1.MessageId == "__ServiceHost.MessageId.NETWORK_BROADCAST_REQUEST")
				innerReader2 = innerReader1;
			else
				innerReader2 = new MessageTypeDescriptorReader(innerReader1.ExtendedXml);

			// The originator values are always read from the first inner message, whichever level
			// supplied the payload. Callers treat null and empty alike as "no originator".
			userName	= innerReader1["__ServiceHost.ParamName.OriginatorTerminalServicesSessionUserName"];			
			sessionId	= innerReader1["__ServiceHost.ParamName.OriginatorTerminalServicesSessionId"];			
			
			return innerReader2.ExtendedXml;
		}

		/// <summary>
		/// Maps a cookie string to local-reply XML. An entry exists only between the
		/// BeforeSendMessage and AfterSendMessage of one send.
		/// </summary>
		private Hashtable _sendMessageResponses = new Hashtable();
	}
	
	
	internal class ServerModeLocalMessageBoardProxyPolicy : MessageBoardProxyPolicyBase
	{
		public override IMessageChannel CreateMessageChannel()
		{
			VerboseTrace.WriteLine(this, "Invoked");

			return new ServerModeLocalMessageBoard();
		}
	}
	
	
	internal class ServerModeNetworkBroadcastMessageBoardProxyPolicy : MessageBoardProxyPolicyBase
	{
		public override IMessageChannel CreateMessageChannel()
		{
			VerboseTrace.WriteLine(this, "Invoked");

			return new ServerModeNetworkBroadcastMessageChannel();
		}
	}
	
	
	/// <summary>
	/// Base proxy class that forwards messages to the channel created by its policy.
	/// </summary>
	internal class MessageBoardProxyBase : MarshalByRefObject, IMessageChannel
	{		
		/// <summary>
		/// isWorkstationModeServerProxy marks the proxy whose calls go to the server. Only that
		/// proxy records Controller.ResultOfLastServerRequest.
		/// </summary>
		public MessageBoardProxyBase(IMessageBoardProxyPolicy policy, bool isWorkstationModeServerProxy)
		{
			_policy = policy;
			_isWorkstationModeServerProxy = isWorkstationModeServerProxy;
		}

		public override object InitializeLifetimeService()
		{
			// Have it live forever.
			return null;
		}

	#region IMessageChannel implementation
		string IMessageChannel.SendMessage(string messageTypeDescriptorAsXml, object argument)
		{
			VerboseTrace.WriteLine(this, "Invoked");
			
			string result = string.Empty;
			// Interlocked.Increment gives each send or post on this proxy a distinct cookie even
			// across threads, starting at 1. The policy uses the cookie to pair its Before and
			// After hooks.
			long messageCookie =  System.Threading.Interlocked.Increment(ref _messageCookie);

			if (_policy.BeforeSendMessage(messageCookie, ref messageTypeDescriptorAsXml, argument))
			{
				VerboseTrace.WriteLine(this, "About to SendMessage");

                try
                {
                    // The channel is created lazily inside the try. A NullReferenceException from
                    // creating it or from the call is therefore caught here and becomes an
                    // ErrorResponse.
                    result = InternalMessageChannel.SendMessage(messageTypeDescriptorAsXml, argument);

                    // A reply counts as acknowledged even if it carries an error response from
                    // further along.
                    if (IsWorkstationModeServerProxy)
                        Controller.ResultOfLastServerRequest = ServerRequestResult.RequestAcknowldged;
                }
                catch (NullReferenceException ex)
                {
                    result = new ErrorResponse(GetType().FullName, ex).Xml;

                    if (IsWorkstationModeServerProxy)
                        Controller.ResultOfLastServerRequest = ServerRequestResult.RequestNotAcknowledged;
                }
				// The After hook runs after success and after a caught failure alike, so a
				// broadcast can merge local replies with an error reply.
				result = _policy.AfterSendMessage(messageCookie, result);
			}

			return result;
		}
		
		void IMessageChannel.PostMessage(string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink)
		{
			VerboseTrace.WriteLine(this, "Invoked");

			long messageCookie = System.Threading.Interlocked.Increment(ref _messageCookie);
            
			if (_policy.BeforePostMessage(messageCookie, ref messageTypeDescriptorAsXml, argument, messageResponseSink))
			{
				VerboseTrace.WriteLine(this, "About to PostMessage");
				
				try
				{
					InternalMessageChannel.PostMessage(messageTypeDescriptorAsXml, argument, messageResponseSink);

					if (IsWorkstationModeServerProxy)
						Controller.ResultOfLastServerRequest = ServerRequestResult.RequestAcknowldged;
				}
                catch (NullReferenceException ex)
                {
                    // With no sink the error goes nowhere. For the server proxy, only the
                    // acknowledgement flag records the failure.
                    if (messageResponseSink != null)
                    {
                        ErrorResponse response = new ErrorResponse(GetType().FullName, ex);

                        messageResponseSink.MessageResponse = response.Xml;
                    }

					if (IsWorkstationModeServerProxy)
						Controller.ResultOfLastServerRequest = ServerRequestResult.RequestNotAcknowledged;
                }

				_policy.AfterPostMessage(messageCookie);
			}
		}
	#endregion

		/// <summary>
		/// Created on first use through the policy and cached. Every later send, post and interface
		/// forward reuses this one channel.
		/// </summary>
		protected Sage.Messaging.IMessageChannel InternalMessageChannel
		{
			get
			{
				lock (_messageChannelLock)
				{
					if (_messageChannel == null)
						_messageChannel = _policy.CreateMessageChannel();

					return _messageChannel;
				}
			}
		}

		private readonly object _messageChannelLock = new object();

		private bool IsWorkstationModeServerProxy
		{
			get { return _isWorkstationModeServerProxy; }
		}


		private long							_messageCookie;
		private IMessageBoardProxyPolicy		_policy;
		private Sage.Messaging.IMessageChannel	_messageChannel;
		private bool							_isWorkstationModeServerProxy;
	}


	/// <summary>
	/// Also forwards Terminal Services monitoring and local broadcasts by casting its in-process
	/// channel to those interfaces. It never updates the server acknowledgement flag.
	/// </summary>
	internal class WorkstationModeLocalMessageBoardProxy : MessageBoardProxyBase, IMonitorTerminalServices, IBrodcastToLocalTerminalServicesMessageBoards
	{
		public WorkstationModeLocalMessageBoardProxy()
			: base(new WorkstationModeLocalMessageBoardProxyPolicy(), false)
		{
		}

		#region IMonitorTerminalServices Members

		void IMonitorTerminalServices.StartMonitoring()
		{
			(InternalMessageChannel as IMonitorTerminalServices).StartMonitoring();
		}

		void IMonitorTerminalServices.StopMonitoring()
		{
			(InternalMessageChannel as IMonitorTerminalServices).StopMonitoring();
		}

		#endregion

		#region IBrodcastToLocalTerminalServicesMessageBoards Members

		string IBrodcastToLocalTerminalServicesMessageBoards.SendLocalBroadcastMessage(string userName, string sessionId, string messageTypeDescriptorAsXml, object argument)
		{
			return (InternalMessageChannel as IBrodcastToLocalTerminalServicesMessageBoards).SendLocalBroadcastMessage(userName, sessionId, messageTypeDescriptorAsXml, argument);
		}

		void IBrodcastToLocalTerminalServicesMessageBoards.PostLocalBroadcastMessage(string userName, string sessionId, string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink)
		{
			(InternalMessageChannel as IBrodcastToLocalTerminalServicesMessageBoards).PostLocalBroadcastMessage(userName, sessionId, messageTypeDescriptorAsXml, argument, messageResponseSink);
		}

		#endregion
	}
}
