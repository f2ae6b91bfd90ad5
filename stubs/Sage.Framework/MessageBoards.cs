// Stand-in for the suite framework's Sage.Messaging message boards: a board delivers each message to
// every target its routing catalog names for the message id (see MessagingRouting.cs for the catalog
// format), and to the running targets added to its target cache; it answers with one response
// collection (see MessagingResponses.cs) holding each target's answer. Also the named boards of the
// desktop (MessageBoardProvider) and the lease count client (RefCountClient).
//
// Delivery: a local target is created by reflection from the catalog's Assembly and QualifiedTypeName
// (kept for later messages when CacheTarget is "true"); a remote target is reached over remoting at its
// URI as an IMessageChannel, IMessageTargetWithReturn or IMessageTarget (QualifiedTypeName, else
// HasReturnParams); pipe:// URIs go through PipeClientChannel (MessagingRemoting.cs). An
// IMessageTargetWithReturn answers with its response XML; an IMessageTarget answers with a success
// named by its target id; a target that throws answers with an error. A message no target receives
// answers with one error. PostMessage delivers on a pool thread and hands the collection to the sink.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;

namespace Sage.Messaging
{
	/// <summary>
	/// Targets that are already running, added per message id.
	/// </summary>
	public interface ITargetCache
	{
		void AddRunningTarget(string messageId, object target);
		void RemoveRunningTarget(string messageId, object target);
	}

	public interface IMessageBoard : IMessageChannel
	{
		IRoutingCatalog RoutingCatalog { get; }
		ITargetCache TargetCache { get; }
	}

	public interface IMessageBoardIdentifier
	{
		string Id { get; }
	}

	internal class TargetCache : ITargetCache
	{
		public void AddRunningTarget(string messageId, object target)
		{
			lock (_targets)
			{
				ArrayList list = (ArrayList)_targets[messageId];
				if (list == null)
					_targets[messageId] = list = new ArrayList();
				if (!list.Contains(target))
					list.Add(target);
			}
		}

		public void RemoveRunningTarget(string messageId, object target)
		{
			lock (_targets)
			{
				ArrayList list = (ArrayList)_targets[messageId];
				if (list != null)
				{
					list.Remove(target);
					if (list.Count == 0)
						_targets.Remove(messageId);
				}
			}
		}

		internal object[] For(string messageId)
		{
			lock (_targets)
			{
				ArrayList list = (ArrayList)_targets[messageId];
				return list == null ? new object[0] : list.ToArray();
			}
		}

		private readonly Hashtable _targets = new Hashtable();
	}

	internal class MessageBoard : IMessageBoard, IMessageBoardIdentifier
	{
		public MessageBoard(MessageRoutingCatalog catalog)
		{
			_catalog = catalog;
		}

		public string Id
		{
			get { return _catalog.Name; }
		}

		public IRoutingCatalog RoutingCatalog
		{
			get { return _catalog; }
		}

		public ITargetCache TargetCache
		{
			get { return _targetCache; }
		}

		public string SendMessage(string messageTypeDescriptorAsXml, object argument)
		{
			string messageId = new MessageTypeDescriptorReader(messageTypeDescriptorAsXml).MessageId;
			MessageResponseCollection responses = new MessageResponseCollection();
			int delivered = 0;

			foreach (object running in _targetCache.For(messageId))
			{
				string targetId = running.GetType().FullName;
				Deliver(responses, targetId, running, Kind(running), messageTypeDescriptorAsXml, argument);
				delivered++;
			}

			IRoutingCatalogMessage message = _catalog.RoutingCatalogMessages.Find(messageId);
			if (message != null)
			{
				foreach (IRoutingCatalogTarget target in message.RoutingCatalogTargets)
				{
					object instance;
					Type kind;
					try
					{
						instance = GetTarget(target);
						kind = IsRemote(target) ? RemoteInterface(target) : Kind(instance);
					}
					catch (Exception ex)
					{
						Add(responses, target.TargetId, new ErrorResponse(target.TargetId, ex));
						delivered++;
						continue;
					}
					Deliver(responses, target.TargetId, instance, kind, messageTypeDescriptorAsXml, argument);
					delivered++;
				}
			}

			if (delivered == 0)
			{
				ErrorResponse error = new ErrorResponse();
				error.Message = string.Format(CultureInfo.InvariantCulture, "No target for message '{0}' on message board '{1}'", messageId, Id);
				responses.Add(error);
			}
			return responses.Xml;
		}

		public void PostMessage(string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink)
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					string response = SendMessage(messageTypeDescriptorAsXml, argument);
					if (messageResponseSink != null)
						messageResponseSink.MessageResponse = response;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "Message board '{0}': post failed: {1}", Id, ex));
				}
			});
		}

		/// <summary>
		/// The message interface a local object is reached through, or null.
		/// </summary>
		private static Type Kind(object target)
		{
			if (target is IMessageChannel)
				return typeof(IMessageChannel);
			if (target is IMessageTargetWithReturn)
				return typeof(IMessageTargetWithReturn);
			if (target is IMessageTarget)
				return typeof(IMessageTarget);
			return null;
		}

		private static void Deliver(MessageResponseCollection responses, string targetId, object target, Type kind, string xml, object argument)
		{
			try
			{
				if (kind == typeof(IMessageChannel))
				{
					AddReply(responses, targetId, ((IMessageChannel)target).SendMessage(xml, argument));
				}
				else if (kind == typeof(IMessageTargetWithReturn))
				{
					AddReply(responses, targetId, ((IMessageTargetWithReturn)target).ReceiveMessage(xml, argument));
				}
				else if (kind == typeof(IMessageTarget))
				{
					((IMessageTarget)target).ReceiveMessage(xml, argument);
					responses.Add(new SuccessResponse(targetId));
				}
				else
				{
					throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture, "Target '{0}' ({1}) is no message target", targetId, target.GetType().FullName));
				}
			}
			catch (Exception ex)
			{
				Add(responses, targetId, new ErrorResponse(targetId, ex));
			}
		}

		/// <summary>
		/// Adds a target's answer: a collection is merged, a single response keeps its own target id
		/// (or takes the catalog's when it has none).
		/// </summary>
		private static void AddReply(MessageResponseCollection responses, string targetId, string reply)
		{
			if (MessageResponse.IsMessageResponseCollection(reply))
			{
				((IMessageResponses2)responses).Merge(new MessageResponseCollection(reply));
				return;
			}
			MessageResponse response = MessageResponse.FromElement(MessageResponse.Parse(reply));
			if (response == null)
				response = (MessageResponse)MessageResponse.Create(targetId, reply);
			Add(responses, targetId, response);
		}

		private static void Add(MessageResponseCollection responses, string targetId, MessageResponse response)
		{
			if (response.TargetId.Length == 0)
				response.TargetId = targetId;
			responses.Add(response);
		}

		private object GetTarget(IRoutingCatalogTarget target)
		{
			if (IsRemote(target))
			{
				PipeClientChannel.Register();
				return RemotingServices.Connect(RemoteInterface(target), _catalog.ResolveUri(target));
			}

			bool cache = string.Equals(target.CacheTarget, "true", StringComparison.OrdinalIgnoreCase);
			lock (_cachedTargets)
			{
				object instance = cache ? _cachedTargets[target.TargetId] : null;
				if (instance == null)
				{
					instance = Activator.CreateInstance(LoadType(target.Assembly, target.QualifiedTypeName), true);
					if (cache)
						_cachedTargets[target.TargetId] = instance;
				}
				return instance;
			}
		}

		private static bool IsRemote(IRoutingCatalogTarget target)
		{
			return string.Equals(target.Location, "remote", StringComparison.OrdinalIgnoreCase);
		}

		private static Type RemoteInterface(IRoutingCatalogTarget target)
		{
			string typeName = target.QualifiedTypeName == null ? string.Empty : target.QualifiedTypeName.Split(',')[0].Trim();
			if (typeName == typeof(IMessageChannel).FullName)
				return typeof(IMessageChannel);
			if (typeName == typeof(IMessageTarget).FullName)
				return typeof(IMessageTarget);
			if (typeName == typeof(IMessageTargetWithReturn).FullName
				|| string.Equals(target.HasReturnParams, "true", StringComparison.OrdinalIgnoreCase))
				return typeof(IMessageTargetWithReturn);
			return typeof(IMessageTarget);
		}

		/// <summary>
		/// Loads a type from an assembly file beside the running program (or at a full path), else by
		/// assembly name.
		/// </summary>
		internal static Type LoadType(string assemblyFile, string qualifiedTypeName)
		{
			string typeName = qualifiedTypeName.Split(',')[0].Trim();
			string file = assemblyFile.Replace('\\', Path.DirectorySeparatorChar);
			if (!Path.IsPathRooted(file))
				file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
			Assembly assembly = File.Exists(file)
				? Assembly.LoadFrom(file)
				: Assembly.Load(Path.GetFileNameWithoutExtension(assemblyFile));
			return assembly.GetType(typeName, true);
		}

		private readonly MessageRoutingCatalog _catalog;
		private readonly TargetCache _targetCache = new TargetCache();
		private readonly Hashtable _cachedTargets = new Hashtable();
	}

	/// <summary>
	/// Builds message boards from routing catalog files and folders.
	/// </summary>
	public sealed class MessageBoardFactory
	{
		private MessageBoardFactory()
		{
		}

		public static IMessageBoard CreateMessageBoardFromCatalogFile(string path)
		{
			return new MessageBoard(new MessageRoutingCatalog(path));
		}

		public static IMessageBoard CreateMessageBoardFromCatalogFolder(string path)
		{
			return new MessageBoard(new MessageRoutingCatalog(path));
		}

		/// <summary>
		/// A board over Default.xml in the routing catalog folders, or over an empty catalog when there
		/// is none (its running targets still receive messages).
		/// </summary>
		public static IMessageBoard CreateMessageBoardFromDefaultCatalogFile()
		{
			string path = Path.Combine(MessagingConfigLocator.RoutingCatalogFoldersPath, "Default.xml");
			return new MessageBoard(File.Exists(path) ? new MessageRoutingCatalog(path) : new MessageRoutingCatalog());
		}
	}

	public interface IMessageBoardProvider
	{
		IMessageBoard GetMessageBoard(string name);
	}

	/// <summary>
	/// The named boards of this process: a board over the catalog file &lt;name&gt;.xml in the routing
	/// catalog folders (or the default catalog), made once per name.
	/// </summary>
	public class MessageBoardProvider : IMessageBoardProvider
	{
		public IMessageBoard GetMessageBoard(string name)
		{
			lock (_boards)
			{
				IMessageBoard board = (IMessageBoard)_boards[name];
				if (board == null)
				{
					string path = Path.Combine(MessagingConfigLocator.RoutingCatalogFoldersPath, name + ".xml");
					board = File.Exists(path)
						? MessageBoardFactory.CreateMessageBoardFromCatalogFile(path)
						: MessageBoardFactory.CreateMessageBoardFromDefaultCatalogFile();
					_boards[name] = board;
				}
				return board;
			}
		}

		private static readonly Hashtable _boards = new Hashtable();
	}

	/// <summary>
	/// Counts the holders of a named lease: the files in CommonApplicationData\Sage\Messaging\RefCounts\&lt;name&gt;
	/// written within the last lease interval (a holder renews its file to keep its lease).
	/// </summary>
	public class RefCountClient
	{
		public RefCountClient(int leaseIntervalInMillisecs, string name)
		{
			_leaseInterval = leaseIntervalInMillisecs;
			_folder = Path.Combine(Sage.Configuration.PathRegistrar.ResolveUrl(@"specialpath://system.CommonApplicationData\Sage\Messaging\RefCounts"), name);
		}

		public int Count
		{
			get
			{
				if (!Directory.Exists(_folder))
					return 0;
				int count = 0;
				DateTime oldest = DateTime.UtcNow.AddMilliseconds(-_leaseInterval);
				foreach (string file in Directory.GetFiles(_folder))
					if (File.GetLastWriteTimeUtc(file) >= oldest)
						count++;
				return count;
			}
		}

		private readonly int _leaseInterval;
		private readonly string _folder;
	}
}
