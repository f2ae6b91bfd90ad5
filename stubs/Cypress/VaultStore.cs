// Stand-in for the DocuVault imaging server's document store: the small file-backed store that the COM class
// Cypress.DVA.CypressDVAClass and the three viewer controls (AxCypressInbox, AxCypressWebUI, AxCypressScan) share.
//
// WHERE IT LIVES
//   Root folder: the environment variable DOCUVAULT_ROOT, else <CommonApplicationData>/DocuVault
//   (/usr/share/DocuVault under Mono). One folder per vault: <root>/<vault name>/ (e.g. <root>/DocuVault/).
//   A vault folder that does not exist is created, empty, on first connect. Only this machine connects
//   ("Vault@localhost", "Vault@127.0.0.1", "Vault@<host name>").
//
// settings.xml - the vault's settings, in the same shape Import reads and Export writes:
//   <docuvault_settings docuvault_name="DocuVault">
//     <index_list>
//       <index obj_name="CP_DM_TYPE"><inx_type>text</inx_type><length>64</length><description>..</description>
//         <folder_mask .../><security><role obj_name="DMUser" docuvault="DocuVault" permission="4021"/></security></index>
//     </index_list>
//     <role_list>
//       <role obj_name="DMUser"><role_type>admin_role</role_type>
//         <members><user domain_name="HOST" account_name="root" permission=""/></members><security/></role>
//     </role_list>
//     <parameter_list><view><web max_document_hits="1000"/></view></parameter_list>
//   </docuvault_settings>
//   max_document_hits defaults to 1000 when absent. An index of inx_type "numeric" stores numbers; other
//   indexes store what they are given (strings as text, numbers, booleans and dates as numbers).
//
// documents.xml - the documents and the scan batches:
//   <vault>
//     <document id="1" title="Invoice 1001" created="2024-03-01T10:15:00" creator="root" pages="2">
//       <index name="CP_DM_TYPE">APInvoice</index>                   text value
//       <index name="TS_DM_Amount" type="number">125.5</index>       number (dates are OLE Automation dates)
//       <index name="TS_DM_DateReceived" type="date">2024-03-01</index>   seeding aid: read as its OLE date
//       <stamp type="0" transparency="0" x="0.5" y="0.5" active="1" file="" text="">
//         <bitmap>base64</bitmap><data>base64</data></stamp>
//       <metadata>free text</metadata>
//       <role name="DMUser"/>
//       <lock owner="user@host:pid" since="2024-03-01T10:20:00"/>
//     </document>
//     <batch id="1" name="Batch 1" queue="Default" created="..." creator="..." pages="3">
//       (same children as a document)
//     </batch>
//   </vault>
//   Every attribute but id may be left out when seeding (created: file time, creator: "", pages: 1).
//   An index may hold several values: one <index> element per value. Times are local, ISO 8601.
//   A document with an ExpirationTime index (OLE date) in the past is left out of queries unless
//   ShowExpiredDoc is set. A lock whose owner process on this machine has ended no longer counts.
//   Releasing a batch in the scan viewer turns it into a new document. Writers take <file>.lock and
//   replace the file in one rename; edit the files by hand only while no program is writing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;

namespace Cypress
{
	/// <summary>HRESULTs the store raises. The first two are the codes the calling code tests; the rest are the stand-in's own.</summary>
	internal static class DvaErrors
	{
		public const int TooManyHits = unchecked((int)0xE100290F);		// -520083185
		public const int NoMetaData = unchecked((int)0xE1002C27);		// -520082393
		public const int ConnectRefused = unchecked((int)0xE1001001);
		public const int NotConnected = unchecked((int)0xE1001002);
		public const int RecordNotFound = unchecked((int)0xE1001003);
		public const int Locked = unchecked((int)0xE1001004);
		public const int QuerySyntax = unchecked((int)0xE1001005);
		public const int StampNotFound = unchecked((int)0xE1001006);
		public const int ImportFailed = unchecked((int)0xE1001007);

		public static COMException Error(int code, string format, params object[] args)
		{
			return new COMException(string.Format(CultureInfo.InvariantCulture, format, args), code);
		}
	}

	internal sealed class VaultStore
	{
		public const string RootVariable = "DOCUVAULT_ROOT";
		public const int DefaultMaxHits = 1000;
		static readonly object _sync = new object();

		public readonly string Name;
		public readonly string Folder;

		VaultStore(string name)
		{
			Name = name;
			Folder = Path.Combine(Root, name);
			lock (_sync)
			{
				Directory.CreateDirectory(Folder);
				if (!File.Exists(SettingsFile))
					File.WriteAllText(SettingsFile, string.Format(
						"<docuvault_settings docuvault_name=\"{0}\"><index_list/><role_list/><parameter_list><view><web max_document_hits=\"{1}\"/></view></parameter_list></docuvault_settings>",
						SecurityElementEscape(name), DefaultMaxHits));
				if (!File.Exists(ItemsFile))
					File.WriteAllText(ItemsFile, "<vault/>");
			}
		}

		public static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable(RootVariable);
				if (string.IsNullOrEmpty(root))
					root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "DocuVault");
				return root;
			}
		}

		public string SettingsFile { get { return Path.Combine(Folder, "settings.xml"); } }
		public string ItemsFile { get { return Path.Combine(Folder, "documents.xml"); } }

		/// <summary>The lock owner name of this process.</summary>
		public static string Owner
		{
			get { return string.Format("{0}@{1}:{2}", Environment.UserName, Environment.MachineName, Process.GetCurrentProcess().Id); }
		}

		/// <summary>Opens "Vault@machine"; only this machine's names connect.</summary>
		public static VaultStore Connect(string connect)
		{
			int at = (connect ?? "").LastIndexOf('@');
			string vault = at < 0 ? connect : connect.Substring(0, at);
			string machine = at < 0 ? "localhost" : connect.Substring(at + 1);
			if (string.IsNullOrEmpty(vault) || vault.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				throw DvaErrors.Error(DvaErrors.ConnectRefused, "Invalid DocuVault name in '{0}'.", connect);
			if (!IsThisMachine(machine))
				throw DvaErrors.Error(DvaErrors.ConnectRefused, "The DocuVault server '{0}' cannot be reached; only this machine serves DocuVaults.", machine);
			return new VaultStore(vault);
		}

		public static bool IsThisMachine(string machine)
		{
			machine = (machine ?? "").Trim().TrimStart('\\');
			if (machine.Length == 0)
				return false;
			if (string.Equals(machine, "localhost", StringComparison.OrdinalIgnoreCase) || machine == "127.0.0.1" || machine == "::1" || machine == ".")
				return true;
			string host = Dns.GetHostName();
			return string.Equals(machine, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(machine, host, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(machine.Split('.')[0], host.Split('.')[0], StringComparison.OrdinalIgnoreCase);
		}

		#region Reading and changing the files

		public XmlDocument LoadSettings()
		{
			return Load(SettingsFile);
		}

		/// <summary>Reads, changes and writes settings.xml, one writer at a time.</summary>
		public void ChangeSettings(Action<XmlDocument> change)
		{
			Update(SettingsFile, doc => { change(doc); return true; });
		}

		/// <summary>Reads documents.xml.</summary>
		public T Read<T>(Func<XmlDocument, T> read)
		{
			return read(Load(ItemsFile));
		}

		/// <summary>Reads, changes and writes documents.xml, one writer at a time (across processes too).</summary>
		public T Change<T>(Func<XmlDocument, T> change)
		{
			return Update(ItemsFile, change);
		}

		/// <summary>
		/// Writers take &lt;file&gt;.lock (created exclusively, removed on close; one older than 30 seconds is
		/// left over from an ended process and is broken) and replace the file in one rename, so readers
		/// never see a half-written file.
		/// </summary>
		static T Update<T>(string file, Func<XmlDocument, T> change)
		{
			lock (_sync)
			{
				string lockFile = file + ".lock";
				FileStream held = null;
				while (held == null)
				{
					try
					{
						held = new FileStream(lockFile, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose);
					}
					catch (IOException)
					{
						try
						{
							if (File.GetLastWriteTime(lockFile) < DateTime.Now.AddSeconds(-30))
								File.Delete(lockFile);
						}
						catch (IOException)
						{
						}
						Thread.Sleep(20);
					}
				}
				using (held)
				{
					XmlDocument doc = Load(file);
					T result = change(doc);
					string temp = file + ".new";
					doc.Save(temp);
					File.Replace(temp, file, null);
					return result;
				}
			}
		}

		static XmlDocument Load(string file)
		{
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
						doc.Load(fs);
					return doc;
				}
				catch (IOException)
				{
					if (attempt > 100)
						throw;
					Thread.Sleep(20);
				}
			}
		}

		#endregion

		#region Items

		public const string DocumentKind = "document";
		public const string BatchKind = "batch";

		public static XmlElement Find(XmlDocument doc, string kind, int id)
		{
			XmlElement item = (XmlElement)doc.DocumentElement.SelectSingleNode(string.Format("{0}[@id='{1}']", kind, id));
			if (item == null)
				throw DvaErrors.Error(DvaErrors.RecordNotFound, "There is no {0} {1} in this DocuVault.", kind, id);
			return item;
		}

		public static List<int> Ids(XmlDocument doc, string kind)
		{
			List<int> ids = new List<int>();
			foreach (XmlElement item in doc.DocumentElement.SelectNodes(kind))
				ids.Add(Id(item));
			ids.Sort();
			return ids;
		}

		public static int Id(XmlElement item)
		{
			return int.Parse(item.GetAttribute("id"), CultureInfo.InvariantCulture);
		}

		public static DateTime Created(XmlElement item, DateTime fileTime)
		{
			string created = item.GetAttribute("created");
			return created.Length == 0 ? fileTime : DateTime.Parse(created, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
		}

		public static int Pages(XmlElement item)
		{
			string pages = item.GetAttribute("pages");
			return pages.Length == 0 ? 1 : int.Parse(pages, CultureInfo.InvariantCulture);
		}

		public DateTime FileTime
		{
			get { return File.GetLastWriteTime(ItemsFile); }
		}

		#endregion

		#region Indexes

		/// <summary>Index values of an item as (name, value) pairs; values are strings or doubles.</summary>
		public static List<KeyValuePair<string, object>> Indexes(XmlElement item)
		{
			List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
			foreach (XmlElement idx in item.SelectNodes("index"))
				list.Add(new KeyValuePair<string, object>(idx.GetAttribute("name"), ValueOf(idx)));
			return list;
		}

		static object ValueOf(XmlElement idx)
		{
			switch (idx.GetAttribute("type"))
			{
				case "number":
					return double.Parse(idx.InnerText, CultureInfo.InvariantCulture);
				case "date":
					return DateTime.Parse(idx.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal).ToOADate();
				default:
					return idx.InnerText;
			}
		}

		/// <summary>Adds values (names and values in parallel arrays); a value the item already holds is not added twice.</summary>
		public static void AddIndexes(XmlElement item, XmlDocument settings, object names, object values)
		{
			Array n = names as Array, v = values as Array;
			if (n == null || v == null)
				return;
			if (n.Length != v.Length)
				throw new ArgumentException("Index names and values differ in number.");
			for (int i = 0; i < n.Length; i++)
			{
				string name = Convert.ToString(n.GetValue(i), CultureInfo.InvariantCulture);
				object value = Coerce(settings, name, v.GetValue(i));
				if (value == null || HasValue(item, name, value))
					continue;
				XmlElement idx = item.OwnerDocument.CreateElement("index");
				idx.SetAttribute("name", name);
				if (value is double)
				{
					idx.SetAttribute("type", "number");
					idx.InnerText = ((double)value).ToString("R", CultureInfo.InvariantCulture);
				}
				else
					idx.InnerText = (string)value;
				item.AppendChild(idx);
			}
		}

		/// <summary>Removes the given value of an index (all its values when value is null); true if one went.</summary>
		public static bool ClearIndex(XmlElement item, XmlDocument settings, string name, object value)
		{
			object wanted = value == null ? null : Coerce(settings, name, value);
			bool removed = false;
			foreach (XmlElement idx in item.SelectNodes("index").Elements())
			{
				if (idx.GetAttribute("name") == name && (wanted == null || SameValue(ValueOf(idx), wanted)))
				{
					item.RemoveChild(idx);
					removed = true;
				}
			}
			return removed;
		}

		static bool HasValue(XmlElement item, string name, object value)
		{
			foreach (KeyValuePair<string, object> pair in Indexes(item))
				if (pair.Key == name && SameValue(pair.Value, value))
					return true;
			return false;
		}

		static bool SameValue(object a, object b)
		{
			if (a is double && b is double)
				return (double)a == (double)b;
			return Convert.ToString(a, CultureInfo.InvariantCulture) == Convert.ToString(b, CultureInfo.InvariantCulture);
		}

		/// <summary>Brings a VARIANT value to what the store keeps: a double or a string.</summary>
		static object Coerce(XmlDocument settings, string name, object value)
		{
			if (value == null || value is DBNull)
				return null;
			if (value is DateTime)
				value = ((DateTime)value).ToOADate();
			else if (value is bool)
				value = (bool)value ? 1.0 : 0.0;
			bool numericIndex = settings != null && IndexType(settings, name) == "numeric";
			if (value is string)
			{
				double d;
				if (numericIndex && double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return d;
				return value;
			}
			if (value is IConvertible)
			{
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (settings != null && IndexType(settings, name) == "text")
					return d.ToString(CultureInfo.InvariantCulture);
				return d;
			}
			return value.ToString();
		}

		public static string IndexType(XmlDocument settings, string name)
		{
			foreach (XmlElement idx in settings.DocumentElement.SelectNodes("index_list/index"))
				if (idx.GetAttribute("obj_name") == name)
				{
					XmlNode type = idx.SelectSingleNode("inx_type");
					return type == null ? "" : type.InnerText.Trim();
				}
			return "";
		}

		public static int MaxHits(XmlDocument settings)
		{
			XmlElement web = (XmlElement)settings.DocumentElement.SelectSingleNode("parameter_list/view/web");
			int max;
			if (web != null && int.TryParse(web.GetAttribute("max_document_hits"), NumberStyles.Integer, CultureInfo.InvariantCulture, out max))
				return max;
			return DefaultMaxHits;
		}

		#endregion

		#region Stamps, metadata, roles, locks

		public static XmlElement Stamp(XmlElement item, int type)
		{
			return (XmlElement)item.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "stamp[@type='{0}']", type));
		}

		public static XmlElement SetStamp(XmlElement item, int type, int transparency)
		{
			XmlElement stamp = Stamp(item, type);
			if (stamp != null)
				item.RemoveChild(stamp);
			stamp = item.OwnerDocument.CreateElement("stamp");
			stamp.SetAttribute("type", type.ToString(CultureInfo.InvariantCulture));
			stamp.SetAttribute("transparency", transparency.ToString(CultureInfo.InvariantCulture));
			stamp.SetAttribute("active", "1");
			item.AppendChild(stamp);
			return stamp;
		}

		public static void SetBytes(XmlElement stamp, string name, object bytes)
		{
			byte[] b = bytes as byte[];
			if (b == null)
				return;
			XmlElement e = stamp.OwnerDocument.CreateElement(name);
			e.InnerText = Convert.ToBase64String(b);
			stamp.AppendChild(e);
		}

		public static byte[] GetBytes(XmlElement stamp, string name)
		{
			XmlNode e = stamp.SelectSingleNode(name);
			return e == null ? null : Convert.FromBase64String(e.InnerText);
		}

		/// <summary>The item's metadata, or null when it has none.</summary>
		public static string MetaData(XmlElement item)
		{
			XmlNode meta = item.SelectSingleNode("metadata");
			return meta == null ? null : meta.InnerText;
		}

		public static void SetMetaData(XmlElement item, string text)
		{
			ClearMetaData(item);
			XmlElement meta = item.OwnerDocument.CreateElement("metadata");
			meta.InnerText = text ?? "";
			item.AppendChild(meta);
		}

		public static void ClearMetaData(XmlElement item)
		{
			XmlNode meta = item.SelectSingleNode("metadata");
			if (meta != null)
				item.RemoveChild(meta);
		}

		public static void SetRole(XmlElement item, string role, bool on)
		{
			foreach (XmlElement r in item.SelectNodes("role").Elements())
				if (r.GetAttribute("name") == role)
					item.RemoveChild(r);
			if (on)
			{
				XmlElement r = item.OwnerDocument.CreateElement("role");
				r.SetAttribute("name", role);
				item.AppendChild(r);
			}
		}

		/// <summary>The vault roles whose members include the current user.</summary>
		public List<string> RolesOfCurrentUser()
		{
			List<string> roles = new List<string>();
			foreach (XmlElement role in LoadSettings().DocumentElement.SelectNodes("role_list/role"))
				foreach (XmlElement user in role.SelectNodes("members/user"))
					if (string.Equals(user.GetAttribute("account_name"), Environment.UserName, StringComparison.OrdinalIgnoreCase))
					{
						roles.Add(role.GetAttribute("obj_name"));
						break;
					}
			return roles;
		}

		/// <summary>Takes the lock of an item, waiting up to timeout seconds while another live owner holds it.</summary>
		public bool AcquireLock(string kind, int id, int timeoutSeconds)
		{
			DateTime until = DateTime.Now.AddSeconds(Math.Max(0, timeoutSeconds));
			string me = Owner;
			while (true)
			{
				bool got = Change(doc =>
				{
					XmlElement item = Find(doc, kind, id);
					if (LockedByOther(item))
						return false;
					XmlElement lck = (XmlElement)item.SelectSingleNode("lock");
					if (lck == null)
					{
						lck = doc.CreateElement("lock");
						item.AppendChild(lck);
					}
					lck.SetAttribute("owner", me);
					lck.SetAttribute("since", DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
					return true;
				});
				if (got)
					return true;
				if (DateTime.Now >= until)
					return false;
				Thread.Sleep(200);
			}
		}

		public void ReleaseLock(string kind, int id)
		{
			string me = Owner;
			Change(doc =>
			{
				XmlElement item = Find(doc, kind, id);
				XmlElement lck = (XmlElement)item.SelectSingleNode("lock");
				if (lck != null && lck.GetAttribute("owner") == me)
					item.RemoveChild(lck);
				return true;
			});
		}

		/// <summary>True when a live owner other than this process holds the item's lock.</summary>
		public static bool LockedByOther(XmlElement item)
		{
			XmlElement lck = (XmlElement)item.SelectSingleNode("lock");
			return lck != null && lck.GetAttribute("owner") != Owner && OwnerAlive(lck.GetAttribute("owner"));
		}

		/// <summary>A lock taken by a process of this machine that has ended no longer counts.</summary>
		static bool OwnerAlive(string owner)
		{
			int colon = owner.LastIndexOf(':');
			int at = owner.LastIndexOf('@');
			int pid;
			if (colon < 0 || at < 0 || !int.TryParse(owner.Substring(colon + 1), out pid))
				return true;
			if (!string.Equals(owner.Substring(at + 1, colon - at - 1), Environment.MachineName, StringComparison.OrdinalIgnoreCase))
				return true;
			try
			{
				return !Process.GetProcessById(pid).HasExited;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		#endregion

		static string SecurityElementEscape(string s)
		{
			return System.Security.SecurityElement.Escape(s);
		}
	}

	internal static class XmlNodeListExtensions
	{
		/// <summary>The elements of a node list, copied (safe to change the document while walking them).</summary>
		public static List<XmlElement> Elements(this XmlNodeList nodes)
		{
			List<XmlElement> list = new List<XmlElement>();
			foreach (XmlNode n in nodes)
				if (n is XmlElement)
					list.Add((XmlElement)n);
			return list;
		}
	}
}
