// Stand-in for the suite framework's Sage.Messaging remote hosting: RemoteHost publishes a host's
// objects over remoting as its host settings say, HostNavigatorFactory reads those settings from a
// folder, and PipeClientChannel lets remoting reach pipe:// URIs.
//
// Pipes: the framework names named-pipe endpoints pipe://machine/pipe/object.rem (or pipe://pipe/object.rem
// on this machine). Mono's IpcChannel serves local pipes as ipc://pipe/object.rem, so a pipe URI maps to
// the ipc URI of the same pipe and object; the machine part can only be this machine.
//
// Host settings (this stand-in's format), the file RemoteHost.xml in the host's folder:
//   <RemoteHost>
//     <Channel Pipe="PipeName"/>
//     <WellKnownObject ObjectUri="Object.rem" Type="Ns.Type, Assembly" Mode="Singleton|SingleCall"/>
//   </RemoteHost>
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters;
using System.Xml.XPath;

namespace Sage.Messaging
{
	/// <summary>
	/// Client channel for pipe:// URIs (and ipc:// ones), over Mono's IpcClientChannel.
	/// </summary>
	public sealed class PipeClientChannel : IChannelSender
	{
		public const string Name = "pipe";

		private PipeClientChannel()
		{
		}

		/// <summary>
		/// Registers the channel once per application domain.
		/// </summary>
		public static void Register()
		{
			lock (typeof(PipeClientChannel))
			{
				if (ChannelServices.GetChannel(Name) == null)
					ChannelServices.RegisterChannel(new PipeClientChannel(), false);
			}
		}

		/// <summary>
		/// pipe://machine/pipe/object.rem and pipe://pipe/object.rem become ipc://pipe/object.rem;
		/// other URIs stay as they are.
		/// </summary>
		public static string ToIpcUrl(string url)
		{
			if (url == null || !url.StartsWith("pipe://", StringComparison.OrdinalIgnoreCase))
				return url;
			string[] parts = url.Substring("pipe://".Length).Split('/');
			int first = parts.Length >= 3 ? 1 : 0;
			return "ipc://" + string.Join("/", parts, first, parts.Length - first);
		}

		public string ChannelName { get { return Name; } }

		public int ChannelPriority { get { return 1; } }

		public string Parse(string url, out string objectURI)
		{
			return _inner.Parse(ToIpcUrl(url), out objectURI);
		}

		public IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectURI)
		{
			IMessageSink sink = _inner.CreateMessageSink(ToIpcUrl(url), remoteChannelData, out objectURI);
			return sink == null ? null : new IpcUriSink(sink);
		}

		/// <summary>
		/// Sends each call to the ipc URI of the pipe URI the proxy was made for.
		/// </summary>
		private sealed class IpcUriSink : IMessageSink
		{
			public IpcUriSink(IMessageSink next)
			{
				_next = next;
			}

			public IMessageSink NextSink { get { return _next; } }

			public IMessage SyncProcessMessage(IMessage msg)
			{
				return _next.SyncProcessMessage(ToIpc(msg));
			}

			public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
			{
				return _next.AsyncProcessMessage(ToIpc(msg), replySink);
			}

			private static IMessage ToIpc(IMessage msg)
			{
				IMethodMessage call = msg as IMethodMessage;
				if (call != null && call.Uri != null && call.Uri.StartsWith("pipe://", StringComparison.OrdinalIgnoreCase))
					msg.Properties["__Uri"] = ToIpcUrl(call.Uri);
				return msg;
			}

			private readonly IMessageSink _next;
		}

		private readonly IpcClientChannel _inner = new IpcClientChannel();
	}

	/// <summary>
	/// Reads a host's settings.
	/// </summary>
	public sealed class HostNavigatorFactory
	{
		public const string SettingsFileName = "RemoteHost.xml";

		private HostNavigatorFactory()
		{
		}

		public static XPathNavigator CreateFromFolderPath(string folderPath)
		{
			string file = Path.Combine(folderPath.Replace('\\', Path.DirectorySeparatorChar), SettingsFileName);
			return new XPathDocument(file).CreateNavigator();
		}
	}

	/// <summary>
	/// Publishes a host's objects on its pipe, and withdraws them.
	/// </summary>
	public class RemoteHost
	{
		public RemoteHost(XPathNavigator hostNavigator)
		{
			_hostNavigator = hostNavigator;
		}

		/// <summary>
		/// Listens on the host's pipe (binary formatting, full type filter so callers can pass
		/// callback objects) and registers each well-known object at its URI.
		/// </summary>
		public void ConfigureRemoting()
		{
			XPathNavigator channel = _hostNavigator.SelectSingleNode("/RemoteHost/Channel");
			if (channel == null)
				throw new RemotingException("Host settings name no channel.");
			string pipe = channel.GetAttribute("Pipe", string.Empty);

			PipeClientChannel.Register();

			IDictionary properties = new Hashtable();
			properties["name"] = "pipe:" + pipe;
			properties["portName"] = pipe;
			BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
			serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
			_channel = new IpcChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider);
			ChannelServices.RegisterChannel(_channel, false);

			XPathNodeIterator objects = _hostNavigator.Select("/RemoteHost/WellKnownObject");
			while (objects.MoveNext())
			{
				string typeName = objects.Current.GetAttribute("Type", string.Empty);
				Type type = Type.GetType(typeName, true);
				string mode = objects.Current.GetAttribute("Mode", string.Empty);
				RemotingConfiguration.RegisterWellKnownServiceType(
					type,
					objects.Current.GetAttribute("ObjectUri", string.Empty),
					string.Equals(mode, "SingleCall", StringComparison.OrdinalIgnoreCase) ? WellKnownObjectMode.SingleCall : WellKnownObjectMode.Singleton);
			}
		}

		/// <summary>
		/// Stops listening on the host's pipe.
		/// </summary>
		public void UnConfigureRemoting()
		{
			if (_channel != null)
			{
				_channel.StopListening(null);
				ChannelServices.UnregisterChannel(_channel);
				_channel = null;
			}
		}

		private readonly XPathNavigator _hostNavigator;
		private IpcChannel _channel;
	}
}
