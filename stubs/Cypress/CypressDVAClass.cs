// Stand-in for the DocuVault imaging server's COM class Cypress.DVA.CypressDVAClass (its DVA automation object),
// with the members the adapters in Sage.DocumentManagement.Common and .Business call. It works over the
// file-backed VaultStore (see VaultStore.cs for where the vaults live and their format). Failures are
// COMExceptions carrying the HRESULTs in DvaErrors; VARIANT arrays are object[] (names and values in
// parallel, ids as int, numbers and dates as double).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Cypress;

namespace Cypress.DVA
{
	public class CypressDVAClass
	{
		VaultStore _store;

		/// <summary>Page indexing option of the session (0 single page, 1 multi page).</summary>
		public int PageIndexOption { get; set; }

		/// <summary>Non-zero: queries also return documents whose ExpirationTime has passed.</summary>
		public int ShowExpiredDoc { get; set; }

		/// <summary>Connects to "Vault@machine"; only this machine's names are served.</summary>
		public void ConnectDB(string connect)
		{
			_store = VaultStore.Connect(connect);
		}

		public void DisconnectDB()
		{
			_store = null;
		}

		VaultStore Store(string vault)
		{
			if (_store == null)
				throw DvaErrors.Error(DvaErrors.NotConnected, "Not connected to a DocuVault.");
			if (!string.IsNullOrEmpty(vault) && !string.Equals(vault, _store.Name, StringComparison.OrdinalIgnoreCase))
				throw DvaErrors.Error(DvaErrors.NotConnected, "Not connected to DocuVault '{0}'.", vault);
			return _store;
		}

		#region Settings import and export

		/// <summary>
		/// Imports a settings file (docuvault_settings with index_list, role_list, parameter_list,
		/// delete_obj_list, rename_obj_list). importType: 0 error on an existing name, 1 replace, 2 leave
		/// existing, 3 delete, 4 rename. A line per object goes to logFile (relative to the vault folder).
		/// </summary>
		public void Import(string xmlFile, int importType, string logFile)
		{
			VaultStore store = Store(null);
			XmlDocument import = new XmlDocument();
			import.Load(LocalPath(xmlFile));
			List<string> log = new List<string>();
			store.ChangeSettings(settings => Import(store, settings, import, importType, log));
			if (!string.IsNullOrEmpty(logFile))
			{
				string path = LocalPath(logFile);
				if (!Path.IsPathRooted(path))
					path = Path.Combine(store.Folder, path);
				File.AppendAllText(path, string.Join(Environment.NewLine, log.ToArray()) + Environment.NewLine);
			}
		}

		static void Import(VaultStore store, XmlDocument settings, XmlDocument import, int importType, List<string> log)
		{
			foreach (XmlElement list in import.DocumentElement.ChildNodes.Elements())
			{
				switch (list.Name)
				{
					case "index_list":
					case "role_list":
						foreach (XmlElement obj in list.SelectNodes(list.Name == "index_list" ? "index" : "role").Elements())
							ImportObject(settings, list.Name, obj, importType, log);
						break;
					case "parameter_list":
						MergeParameters(settings.DocumentElement, list, log);
						break;
					case "delete_obj_list":
						foreach (XmlElement obj in list.ChildNodes.Elements())
							DeleteObject(store, settings, obj, log);
						break;
					case "rename_obj_list":
						foreach (XmlElement obj in list.ChildNodes.Elements())
							RenameObject(store, settings, obj, log);
						break;
				}
			}
		}

		static void ImportObject(XmlDocument settings, string listName, XmlElement obj, int importType, List<string> log)
		{
			string name = obj.GetAttribute("obj_name");
			XmlElement list = (XmlElement)settings.DocumentElement.SelectSingleNode(listName);
			if (list == null)
				list = (XmlElement)settings.DocumentElement.AppendChild(settings.CreateElement(listName));
			XmlElement existing = FindObject(list, obj.Name, name);
			if (existing != null)
			{
				if (importType == 0)
					throw DvaErrors.Error(DvaErrors.ImportFailed, "{0} '{1}' already exists.", obj.Name, name);
				if (importType == 2)
				{
					log.Add(string.Format("{0} {1}: kept", obj.Name, name));
					return;
				}
				list.RemoveChild(existing);
			}
			list.AppendChild(settings.ImportNode(obj, true));
			log.Add(string.Format("{0} {1}: {2}", obj.Name, name, existing == null ? "added" : "replaced"));
		}

		static void MergeParameters(XmlElement target, XmlElement source, List<string> log)
		{
			XmlElement into = (XmlElement)target.SelectSingleNode(source.Name);
			if (into == null)
				into = (XmlElement)target.AppendChild(target.OwnerDocument.CreateElement(source.Name));
			foreach (XmlAttribute a in source.Attributes)
			{
				into.SetAttribute(a.Name, a.Value);
				log.Add(string.Format("parameter {0}@{1} = {2}", into.Name, a.Name, a.Value));
			}
			foreach (XmlElement child in source.ChildNodes.Elements())
				MergeParameters(into, child, log);
		}

		static void DeleteObject(VaultStore store, XmlDocument settings, XmlElement obj, List<string> log)
		{
			string name = obj.GetAttribute("obj_name");
			XmlElement list = (XmlElement)settings.DocumentElement.SelectSingleNode(obj.Name + "_list");
			XmlElement existing = list == null ? null : FindObject(list, obj.Name, name);
			if (existing == null)
			{
				log.Add(string.Format("{0} {1}: not found", obj.Name, name));
				return;
			}
			list.RemoveChild(existing);
			if (obj.Name == "index")
				store.Change(doc =>
				{
					foreach (XmlElement idx in doc.DocumentElement.SelectNodes("*/index").Elements())
						if (idx.GetAttribute("name") == name)
							idx.ParentNode.RemoveChild(idx);
					return true;
				});
			log.Add(string.Format("{0} {1}: deleted", obj.Name, name));
		}

		static void RenameObject(VaultStore store, XmlDocument settings, XmlElement obj, List<string> log)
		{
			string name = obj.GetAttribute("obj_name"), newName = obj.GetAttribute("new_name");
			XmlElement list = (XmlElement)settings.DocumentElement.SelectSingleNode(obj.Name + "_list");
			XmlElement existing = list == null ? null : FindObject(list, obj.Name, name);
			if (existing == null)
				throw DvaErrors.Error(DvaErrors.ImportFailed, "{0} '{1}' does not exist.", obj.Name, name);
			if (FindObject(list, obj.Name, newName) != null)
				throw DvaErrors.Error(DvaErrors.ImportFailed, "{0} '{1}' already exists.", obj.Name, newName);
			existing.SetAttribute("obj_name", newName);
			if (obj.Name == "index")
				store.Change(doc =>
				{
					foreach (XmlElement idx in doc.DocumentElement.SelectNodes("*/index").Elements())
						if (idx.GetAttribute("name") == name)
							idx.SetAttribute("name", newName);
					return true;
				});
			log.Add(string.Format("{0} {1}: renamed to {2}", obj.Name, name, newName));
		}

		static XmlElement FindObject(XmlElement list, string element, string name)
		{
			foreach (XmlElement e in list.SelectNodes(element))
				if (e.GetAttribute("obj_name") == name)
					return e;
			return null;
		}

		static readonly Dictionary<int, string> _exportNames = new Dictionary<int, string>
		{
			{ 0, "all" }, { 1, "banners" }, { 2, "bundles" }, { 3, "devices" }, { 4, "formats" }, { 5, "indexes" },
			{ 6, "rdm_groups" }, { 7, "address_book" }, { 8, "regions" }, { 9, "roles" }, { 10, "stocks" },
			{ 11, "stock_subs" }, { 12, "rdm_reports" }, { 13, "rdb_subreports" }, { 14, "imaging" },
			{ 15, "imaging_queues" }, { 16, "imaging_prototypes" }, { 17, "dv_params" }, { 18, "databoxes" },
		};

		/// <summary>
		/// Writes DocuVault_&lt;kind&gt;.xml into dir: the index list (5), the role list (9), the parameters (17),
		/// everything (0); kinds the store does not keep give an empty settings file. A non-empty
		/// resourceName exports only that object.
		/// </summary>
		public void Export(int exportType, string resourceName, string dir)
		{
			VaultStore store = Store(null);
			string kind;
			if (!_exportNames.TryGetValue(exportType, out kind))
				throw new ArgumentException("Unknown export type " + exportType);
			XmlDocument settings = store.LoadSettings();
			XmlDocument export = new XmlDocument();
			XmlElement root = export.CreateElement("docuvault_settings");
			root.SetAttribute("docuvault_name", store.Name);
			export.AppendChild(root);
			foreach (XmlElement list in settings.DocumentElement.ChildNodes.Elements())
			{
				bool wanted = exportType == 0
					|| (exportType == 5 && list.Name == "index_list")
					|| (exportType == 9 && list.Name == "role_list")
					|| (exportType == 17 && list.Name == "parameter_list");
				if (!wanted)
					continue;
				XmlElement copy = (XmlElement)export.ImportNode(list, true);
				if (!string.IsNullOrEmpty(resourceName) && list.Name != "parameter_list")
					foreach (XmlElement obj in copy.ChildNodes.Elements())
						if (obj.GetAttribute("obj_name") != resourceName)
							copy.RemoveChild(obj);
				root.AppendChild(copy);
			}
			string folder = LocalPath(dir);
			Directory.CreateDirectory(folder);
			export.Save(Path.Combine(folder, "DocuVault_" + kind + ".xml"));
		}

		/// <summary>The callers write Windows paths; on this machine a backslash is a folder separator.</summary>
		static string LocalPath(string path)
		{
			return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
		}

		#endregion

		#region Queries and lists

		/// <summary>Runs a query over the documents; results holds the ids (int), info the number of hits.</summary>
		public void DoQuery(string expression, out object info, out object results)
		{
			VaultStore store = Store(null);
			VaultQuery query = new VaultQuery(expression);
			int max = VaultStore.MaxHits(store.LoadSettings());
			DateTime fileTime = store.FileTime;
			List<int> hits = store.Read(doc => query.Run(doc, fileTime, ShowExpiredDoc != 0));
			if (hits.Count > max)
				throw DvaErrors.Error(DvaErrors.TooManyHits, "Too many hits in search! {0} documents match, at most {1} may be returned.", hits.Count, max);
			info = hits.Count;
			results = Boxed(hits);
		}

		public void GetBatchList(string vault, out object batches)
		{
			batches = Boxed(Store(vault).Read(doc => VaultStore.Ids(doc, VaultStore.BatchKind)));
		}

		public int GetBatchCount()
		{
			return Store(null).Read(doc => VaultStore.Ids(doc, VaultStore.BatchKind).Count);
		}

		static object[] Boxed(List<int> ids)
		{
			object[] boxed = new object[ids.Count];
			for (int i = 0; i < ids.Count; i++)
				boxed[i] = ids[i];
			return boxed;
		}

		#endregion

		#region Indexes

		public void GetDocumentIndexes(string vault, int docId, out object names, out object values)
		{
			GetIndexes(vault, VaultStore.DocumentKind, docId, out names, out values);
		}

		/// <summary>Batch indexes; page is the page whose indexes the batch level carries (the batch keeps one set).</summary>
		public void GetBatchIndexes(string vault, int batchId, int page, out object names, out object values)
		{
			GetIndexes(vault, VaultStore.BatchKind, batchId, out names, out values);
		}

		public void SetDocumentIndexes(string vault, int docId, object names, object values)
		{
			SetIndexes(vault, VaultStore.DocumentKind, docId, names, values);
		}

		public void SetBatchIndexes(string vault, int batchId, object names, object values)
		{
			SetIndexes(vault, VaultStore.BatchKind, batchId, names, values);
		}

		public void ClearDocumentIndex(string vault, int docId, string name, object value)
		{
			ClearIndex(vault, VaultStore.DocumentKind, docId, name, value);
		}

		public void ClearBatchIndex(string vault, int batchId, string name, object value)
		{
			ClearIndex(vault, VaultStore.BatchKind, batchId, name, value);
		}

		void GetIndexes(string vault, string kind, int id, out object names, out object values)
		{
			List<KeyValuePair<string, object>> list = Store(vault).Read(doc => VaultStore.Indexes(VaultStore.Find(doc, kind, id)));
			object[] n = new object[list.Count], v = new object[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				n[i] = list[i].Key;
				v[i] = list[i].Value;
			}
			names = n;
			values = v;
		}

		void SetIndexes(string vault, string kind, int id, object names, object values)
		{
			VaultStore store = Store(vault);
			XmlDocument settings = store.LoadSettings();
			store.Change(doc =>
			{
				VaultStore.AddIndexes(VaultStore.Find(doc, kind, id), settings, names, values);
				return true;
			});
		}

		void ClearIndex(string vault, string kind, int id, string name, object value)
		{
			VaultStore store = Store(vault);
			XmlDocument settings = store.LoadSettings();
			store.Change(doc => VaultStore.ClearIndex(VaultStore.Find(doc, kind, id), settings, name, value));
		}

		#endregion

		#region Stamps and metadata

		public void SetStamp(string vault, int docId, int stampType, int transparency, float x, float y, object bitmap, object data)
		{
			Store(vault).Change(doc =>
			{
				XmlElement stamp = VaultStore.SetStamp(VaultStore.Find(doc, VaultStore.DocumentKind, docId), stampType, transparency);
				stamp.SetAttribute("x", x.ToString("R", CultureInfo.InvariantCulture));
				stamp.SetAttribute("y", y.ToString("R", CultureInfo.InvariantCulture));
				VaultStore.SetBytes(stamp, "bitmap", bitmap);
				VaultStore.SetBytes(stamp, "data", data);
				return true;
			});
		}

		public void GetStamp(string vault, int docId, int stampType, out object bitmap, out object data)
		{
			byte[][] parts = Store(vault).Read(doc =>
			{
				XmlElement stamp = VaultStore.Stamp(VaultStore.Find(doc, VaultStore.DocumentKind, docId), stampType);
				if (stamp == null)
					throw DvaErrors.Error(DvaErrors.StampNotFound, "Document {0} has no stamp of type {1}.", docId, stampType);
				return new byte[][] { VaultStore.GetBytes(stamp, "bitmap"), VaultStore.GetBytes(stamp, "data") };
			});
			bitmap = parts[0];
			data = parts[1];
		}

		public void ClearStamp(string vault, int docId, int stampType)
		{
			Store(vault).Change(doc =>
			{
				XmlElement item = VaultStore.Find(doc, VaultStore.DocumentKind, docId);
				XmlElement stamp = VaultStore.Stamp(item, stampType);
				if (stamp != null)
					item.RemoveChild(stamp);
				return true;
			});
		}

		public void SetMetaData(string vault, int docId, string metaData)
		{
			Store(vault).Change(doc =>
			{
				VaultStore.SetMetaData(VaultStore.Find(doc, VaultStore.DocumentKind, docId), metaData);
				return true;
			});
		}

		/// <summary>The document's metadata; a document without any raises 0xE1002C27.</summary>
		public void GetMetaData(string vault, int docId, out object metaData)
		{
			string text = Store(vault).Read(doc => VaultStore.MetaData(VaultStore.Find(doc, VaultStore.DocumentKind, docId)));
			if (text == null)
				throw DvaErrors.Error(DvaErrors.NoMetaData, "Document {0} has no metadata.", docId);
			metaData = text;
		}

		public void ClearMetaData(string vault, int docId)
		{
			Store(vault).Change(doc =>
			{
				VaultStore.ClearMetaData(VaultStore.Find(doc, VaultStore.DocumentKind, docId));
				return true;
			});
		}

		#endregion

		#region Locks and deletion

		public void AcquireDocLock(string vault, int docId, int timeoutSeconds)
		{
			AcquireLock(vault, VaultStore.DocumentKind, docId, timeoutSeconds);
		}

		public void AcquireBatchLock(string vault, int batchId, int timeoutSeconds)
		{
			AcquireLock(vault, VaultStore.BatchKind, batchId, timeoutSeconds);
		}

		public void ReleaseDocLock(string vault, int docId)
		{
			Store(vault).ReleaseLock(VaultStore.DocumentKind, docId);
		}

		public void ReleaseBatchLock(string vault, int batchId)
		{
			Store(vault).ReleaseLock(VaultStore.BatchKind, batchId);
		}

		void AcquireLock(string vault, string kind, int id, int timeoutSeconds)
		{
			if (!Store(vault).AcquireLock(kind, id, timeoutSeconds))
				throw DvaErrors.Error(DvaErrors.Locked, "The {0} {1} is locked by another user.", kind, id);
		}

		public void DeleteDocument(string vault, int docId)
		{
			Store(vault).Change(doc =>
			{
				XmlElement item = VaultStore.Find(doc, VaultStore.DocumentKind, docId);
				if (VaultStore.LockedByOther(item))
					throw DvaErrors.Error(DvaErrors.Locked, "The document {0} is locked by another user.", docId);
				item.ParentNode.RemoveChild(item);
				return true;
			});
		}

		#endregion
	}
}
