// Stand-in for the suite framework's Sage.Messaging routing catalogs: which targets receive which
// message id, read from and saved to XML files, and where the catalog folders live.
//
// Routing catalog XML (this stand-in's format):
//   <RoutingCatalog ServerName="host">
//     <Message MessageId="MESSAGE_ID">
//       <Target TargetId="ID" Location="local" Assembly="Some.Assembly.dll" QualifiedTypeName="Ns.Type"
//               CacheTarget="true|false" HasReturnParams="true|false" ExecutionEnvironment="managed"/>
//       <Target TargetId="ID" Location="remote" URI="pipe://{ServerName}/PipeName/Object.rem"
//               QualifiedTypeName="Sage.Messaging.IMessageTargetWithReturn" HasReturnParams="true" .../>
//     </Message>
//   </RoutingCatalog>
// Local targets are created from Assembly (a file name beside the running program, or a full path)
// and QualifiedTypeName; remote targets are reached over remoting at URI, where {ServerName} stands for
// the catalog's ServerName attribute (IRemoteServerInfo). A catalog folder is every *.xml catalog in it.
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Sage.Messaging
{
	public interface IRoutingCatalogTarget
	{
		string Assembly { get; set; }
		string CacheTarget { get; set; }
		string ExecutionEnvironment { get; set; }
		string HasReturnParams { get; set; }
		string Location { get; set; }
		string QualifiedTypeName { get; set; }
		string TargetId { get; set; }
		string URI { get; set; }
	}

	public interface IRoutingCatalogTargets : IEnumerable
	{
		int Count { get; }
		IRoutingCatalogTarget Find(string targetId);
		void Add(IRoutingCatalogTarget target);
		void Remove(string targetId);
	}

	public interface IRoutingCatalogMessage
	{
		string MessageId { get; set; }
		IRoutingCatalogTargets RoutingCatalogTargets { get; }
	}

	public interface IRoutingCatalogMessages : IEnumerable
	{
		IRoutingCatalogMessage Find(string messageId);
		void Add(IRoutingCatalogMessage message);
		void Remove(string messageId);
	}

	public interface IRoutingCatalog
	{
		IRoutingCatalogMessages RoutingCatalogMessages { get; }
	}

	/// <summary>
	/// The server that a catalog's remote targets live on.
	/// </summary>
	public interface IRemoteServerInfo
	{
		string ServerName { get; set; }
	}

	public interface IRoutingCatalogPersist
	{
		void Save();
	}

	public class RoutingCatalogTarget : IRoutingCatalogTarget
	{
		public string Assembly { get; set; }
		public string CacheTarget { get; set; }
		public string ExecutionEnvironment { get; set; }
		public string HasReturnParams { get; set; }
		public string Location { get; set; }
		public string QualifiedTypeName { get; set; }
		public string TargetId { get; set; }
		public string URI { get; set; }

		internal static readonly string[] AttributeNames = new string[] {
			"TargetId", "Location", "Assembly", "QualifiedTypeName", "URI", "CacheTarget", "HasReturnParams", "ExecutionEnvironment" };

		internal string Get(string name)
		{
			switch (name)
			{
				case "TargetId": return TargetId;
				case "Location": return Location;
				case "Assembly": return Assembly;
				case "QualifiedTypeName": return QualifiedTypeName;
				case "URI": return URI;
				case "CacheTarget": return CacheTarget;
				case "HasReturnParams": return HasReturnParams;
				default: return ExecutionEnvironment;
			}
		}

		internal void Set(string name, string value)
		{
			switch (name)
			{
				case "TargetId": TargetId = value; break;
				case "Location": Location = value; break;
				case "Assembly": Assembly = value; break;
				case "QualifiedTypeName": QualifiedTypeName = value; break;
				case "URI": URI = value; break;
				case "CacheTarget": CacheTarget = value; break;
				case "HasReturnParams": HasReturnParams = value; break;
				default: ExecutionEnvironment = value; break;
			}
		}
	}

	internal class RoutingCatalogTargets : IRoutingCatalogTargets
	{
		public int Count { get { return _targets.Count; } }

		public IRoutingCatalogTarget Find(string targetId)
		{
			foreach (IRoutingCatalogTarget target in _targets)
				if (target.TargetId == targetId)
					return target;
			return null;
		}

		public void Add(IRoutingCatalogTarget target)
		{
			_targets.Add(target);
		}

		public void Remove(string targetId)
		{
			IRoutingCatalogTarget target = Find(targetId);
			if (target != null)
				_targets.Remove(target);
		}

		public IEnumerator GetEnumerator()
		{
			return ((ArrayList)_targets.Clone()).GetEnumerator();
		}

		private readonly ArrayList _targets = new ArrayList();
	}

	public class RoutingCatalogMessage : IRoutingCatalogMessage
	{
		public string MessageId { get; set; }

		public IRoutingCatalogTargets RoutingCatalogTargets
		{
			get { return _targets; }
		}

		private readonly RoutingCatalogTargets _targets = new RoutingCatalogTargets();
	}

	internal class RoutingCatalogMessages : IRoutingCatalogMessages
	{
		public IRoutingCatalogMessage Find(string messageId)
		{
			return (IRoutingCatalogMessage)_messages[messageId];
		}

		public void Add(IRoutingCatalogMessage message)
		{
			_messages[message.MessageId] = message;
		}

		public void Remove(string messageId)
		{
			_messages.Remove(messageId);
		}

		public IEnumerator GetEnumerator()
		{
			return new ArrayList(_messages.Values).GetEnumerator();
		}

		private readonly Hashtable _messages = Hashtable.Synchronized(new Hashtable());
	}

	/// <summary>
	/// A routing catalog read from one file, or merged from every catalog file of a folder.
	/// </summary>
	public class MessageRoutingCatalog : IRoutingCatalog, IRemoteServerInfo, IRoutingCatalogPersist
	{
		public MessageRoutingCatalog(string path)
		{
			_path = path;
			if (Directory.Exists(path))
			{
				string[] files = Directory.GetFiles(path, "*.xml");
				Array.Sort(files);
				foreach (string file in files)
					Load(file);
			}
			else
			{
				Load(path);
			}
		}

		internal MessageRoutingCatalog()
		{
		}

		public IRoutingCatalogMessages RoutingCatalogMessages
		{
			get { return _messages; }
		}

		public string ServerName
		{
			get { return _serverName; }
			set { _serverName = value; }
		}

		/// <summary>
		/// Writes the catalog back to the file it was read from.
		/// </summary>
		public void Save()
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("RoutingCatalog");
			document.AppendChild(root);
			if (_serverName != null)
				root.SetAttribute("ServerName", _serverName);
			foreach (IRoutingCatalogMessage message in _messages)
			{
				XmlElement messageElement = document.CreateElement("Message");
				messageElement.SetAttribute("MessageId", message.MessageId);
				root.AppendChild(messageElement);
				foreach (IRoutingCatalogTarget target in message.RoutingCatalogTargets)
				{
					RoutingCatalogTarget own = target as RoutingCatalogTarget;
					XmlElement targetElement = document.CreateElement("Target");
					foreach (string name in RoutingCatalogTarget.AttributeNames)
					{
						string value = own != null ? own.Get(name) : null;
						if (value != null)
							targetElement.SetAttribute(name, value);
					}
					messageElement.AppendChild(targetElement);
				}
			}
			document.Save(_path);
		}

		/// <summary>
		/// The file name (or folder name) the catalog was read from.
		/// </summary>
		internal string Name
		{
			get { return _path == null ? "Default" : Path.GetFileName(_path.Replace('\\', '/').TrimEnd('/')); }
		}

		/// <summary>
		/// The target's URI with the catalog's server name put in for {ServerName}.
		/// </summary>
		internal string ResolveUri(IRoutingCatalogTarget target)
		{
			string uri = target.URI == null ? string.Empty : target.URI;
			string serverName = _serverName == null || _serverName.Length == 0 ? Environment.MachineName : _serverName;
			return uri.Replace("{ServerName}", serverName);
		}

		private void Load(string file)
		{
			XmlDocument document = new XmlDocument();
			document.Load(file);
			XmlElement root = document.DocumentElement;
			if (root.HasAttribute("ServerName"))
				_serverName = root.GetAttribute("ServerName");
			foreach (XmlElement messageElement in root.SelectNodes("Message"))
			{
				string messageId = messageElement.GetAttribute("MessageId");
				IRoutingCatalogMessage message = _messages.Find(messageId);
				if (message == null)
				{
					message = new RoutingCatalogMessage();
					message.MessageId = messageId;
					_messages.Add(message);
				}
				foreach (XmlElement targetElement in messageElement.SelectNodes("Target"))
				{
					RoutingCatalogTarget target = new RoutingCatalogTarget();
					foreach (string name in RoutingCatalogTarget.AttributeNames)
						if (targetElement.HasAttribute(name))
							target.Set(name, targetElement.GetAttribute(name));
					message.RoutingCatalogTargets.Add(target);
				}
			}
		}

		private readonly string _path;
		private string _serverName;
		private readonly RoutingCatalogMessages _messages = new RoutingCatalogMessages();
	}

	/// <summary>
	/// Where the routing catalog folders are: CommonApplicationData\Sage\Messaging\RoutingCatalogs.
	/// </summary>
	public sealed class MessagingConfigLocator
	{
		private MessagingConfigLocator()
		{
		}

		public static string RoutingCatalogFoldersPath
		{
			get { return Sage.Configuration.PathRegistrar.ResolveUrl(@"specialpath://system.CommonApplicationData\Sage\Messaging\RoutingCatalogs"); }
		}

		public static string RoutingCatalogFoldersPathName
		{
			get { return RoutingCatalogFoldersPath; }
		}
	}
}
