/*
 * Client side of the service host, for programs on a workstation: the channel to the server through
 * the workstation's ServerMessageBoard, whether the server answers, and the target cache of the
 * workstation's local board. A running target added to that cache is published on a pipe of this
 * process (Sage.ServiceHost.Client.<process id>) and the local board learns its URL through a
 * TARGET_CACHE message, so messages for its id reach it from the service.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;

using Sage.Messaging;

namespace Sage.ServiceHost
{
	public sealed class ProxyFactory
	{
		private ProxyFactory()
		{
		}

		public static IMessageChannel ServerMessageBoardChannel
		{
			get
			{
				PipeClientChannel.Register();
				return (IMessageChannel)RemotingServices.Connect(typeof(IMessageChannel), SharedConstants.WorkstationPipeServerMessageBoardUri);
			}
		}

		/// <summary>
		/// Asks the workstation's service host state object, which the type registry's Proxy section
		/// names, whether the server answers a hello.
		/// </summary>
		public static bool IsServerResponsive
		{
			get
			{
				IServiceHostState state = (IServiceHostState)TypeRegistry.GetProxyTypeFactoryForLookup("IServiceHostState").GetObject();
				return state.IsServerResponsive;
			}
		}

		public static ITargetCache LocalMessageBoardTargetCache
		{
			get { return _localMessageBoardTargetCache; }
		}

		private static readonly LocalMessageBoardTargetCache _localMessageBoardTargetCache = new LocalMessageBoardTargetCache();
	}

	/// <summary>
	/// Adds and removes running targets of this process on the workstation's local board.
	/// </summary>
	internal sealed class LocalMessageBoardTargetCache : ITargetCache
	{
		public void AddRunningTarget(string messageId, object target)
		{
			string objectUri;
			lock (_targets)
			{
				EnsureListening();
				objectUri = (string)_targets[target];
				if (objectUri == null)
				{
					objectUri = Guid.NewGuid().ToString("N") + ".rem";
					RemotingServices.Marshal((MarshalByRefObject)target, objectUri);
					_targets[target] = objectUri;
				}
			}

			MessageTypeDescriptor request = new MessageTypeDescriptor(SharedConstants.TargetCacheMessageId);
			request[SharedConstants.TargetCacheOperationTypeParamName] = SharedConstants.AddTargetCacheOperationTypeParamValue;
			request[SharedConstants.TargetMsgIdParamName] = messageId;
			request[SharedConstants.TargetIdParamName] = objectUri;
			request[SharedConstants.UrlParamName] = string.Format(CultureInfo.InvariantCulture, "pipe://{0}/{1}", _pipeName, objectUri);
			request[SharedConstants.QualifiedTypeNameParamName] = (target is IMessageTargetWithReturn ? typeof(IMessageTargetWithReturn) : typeof(IMessageTarget)).FullName;
			Send(request);
		}

		public void RemoveRunningTarget(string messageId, object target)
		{
			string objectUri;
			lock (_targets)
			{
				objectUri = (string)_targets[target];
			}
			if (objectUri == null)
			{
				return;
			}

			MessageTypeDescriptor request = new MessageTypeDescriptor(SharedConstants.TargetCacheMessageId);
			request[SharedConstants.TargetCacheOperationTypeParamName] = SharedConstants.RemoveTargetCacheOperationTypeParamValue;
			request[SharedConstants.TargetMsgIdParamName] = messageId;
			request[SharedConstants.TargetIdParamName] = objectUri;
			Send(request);
		}

		private static void Send(MessageTypeDescriptor request)
		{
			IMessageChannel localMessageBoard = (IMessageChannel)RemotingServices.Connect(typeof(IMessageChannel), SharedConstants.WorkstationPipeLocalMessageBoardUri);
			new MessageResponseCollection(localMessageBoard.SendMessage(request.Xml, null)).ThrowExceptionIfErrorExists();
		}

		/// <summary>
		/// Opens this process's pipe once, so the local board can call its running targets.
		/// </summary>
		private void EnsureListening()
		{
			if (_channel == null)
			{
				PipeClientChannel.Register();
				_pipeName = string.Format(CultureInfo.InvariantCulture, "Sage.ServiceHost.Client.{0}", Process.GetCurrentProcess().Id);
				IDictionary properties = new Hashtable();
				properties["name"] = "pipe:" + _pipeName;
				properties["portName"] = _pipeName;
				BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
				_channel = new IpcServerChannel(properties, serverProvider);
				ChannelServices.RegisterChannel(_channel, false);
				AppDomain.CurrentDomain.DomainUnload += delegate { _channel.StopListening(null); };
				AppDomain.CurrentDomain.ProcessExit += delegate { _channel.StopListening(null); };
			}
		}

		private readonly Hashtable _targets = new Hashtable();
		private IpcServerChannel _channel;
		private string _pipeName;
	}
}
