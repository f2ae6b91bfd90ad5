// Stand-in for the DocuVault scan viewer control (AxCYPRESSSCANLib.AxCypressScan): lists the vault's scan batches
// (see VaultStore.cs), raises BeforeBatchChange / AfterBatchChange / OnSelChanged as the selection moves, and
// ReleaseBatch turns the active batch into a document of the vault. Events are in AxCypressScanEvents.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Cypress;
using Cypress.Viewers;

namespace AxCYPRESSSCANLib
{
	public partial class AxCypressScan : StoreViewer
	{
		int _refreshInterval;

		public AxCypressScan() : base("c47e2b19-8f3a-4d6e-b1a5-92d0e6f3c788", VaultStore.BatchKind, false)
		{
		}

		protected override List<int> ListedIds(XmlDocument items)
		{
			return VaultStore.Ids(items, VaultStore.BatchKind);
		}

		/// <summary>Minutes between re-reads of the vault.</summary>
		public int RefreshInterval
		{
			get { return _refreshInterval; }
			set
			{
				_refreshInterval = value;
				SetRefreshMinutes(value);
			}
		}

		public bool EnableBatchLevelStamp { get; set; }
		public bool EnableBatchRename { get; set; }
		public bool HideProperty { get; set; }
		public bool HideSecTabs { get; set; }

		#region Active batch

		public int GetActiveBatch(out object DBName, out object BatchID)
		{
			DBName = VaultName;
			BatchID = ActiveId;
			return ActiveId == 0 ? NotAllowed : Success;
		}

		public int JumpToBatch(string DBName, int BatchID)
		{
			if (!IsListed(BatchID))
				return RecordNotFound;
			MoveTo(BatchID);
			return Success;
		}

		public int GetQueue(out object Queue)
		{
			string queue = "";
			int rc = ActiveId == 0 ? NotAllowed : Read(null, ActiveId, item => queue = item.GetAttribute("queue"));
			Queue = queue;
			return rc;
		}

		public int GetBatchName(ref object Name)
		{
			string name = "";
			int rc = ActiveId == 0 ? NotAllowed : Read(null, ActiveId, item => name = item.GetAttribute("name"));
			Name = name;
			return rc;
		}

		public int SetBatchName(string DBName, int BatchID, string BatchName)
		{
			int rc = Change(DBName, BatchID, (item, settings) => { item.SetAttribute("name", BatchName ?? ""); return Success; });
			if (rc == Success)
			{
				Reload();
				if (AfterBatchNameChanged != null)
					AfterBatchNameChanged(this, new _DCypressScanEvents_AfterBatchNameChangedEvent(VaultName, BatchID));
			}
			return rc;
		}

		public int GetCurrLogicalPageNum(ref object PageNum)
		{
			PageNum = ActiveId == 0 ? 0 : Page;
			return ActiveId == 0 ? NotAllowed : Success;
		}

		public int JumpToLogicalPage(int PageNum)
		{
			return JumpTo(PageNum);
		}

		public int GetCurrBatchPageCnt(ref object PageCount)
		{
			PageCount = ActiveId == 0 ? 0 : Pages(ActiveId);
			return ActiveId == 0 ? NotAllowed : Success;
		}

		/// <summary>Indexes the active batch with one value; type 1 is a number. Returns 0 on success.</summary>
		public short IndexBatch(string Name, string Value, int Type)
		{
			double number;
			object value = Type == 1 && double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : Value;
			if (ActiveId == 0)
				return NotAllowed;
			return (short)SetIndexes(null, ActiveId, new object[] { Name }, new object[] { value });
		}

		/// <summary>The batch keeps one set of indexes, so a page's index goes to its batch.</summary>
		public short IndexPage(string Name, string Value, int Type)
		{
			return IndexBatch(Name, Value, Type);
		}

		/// <summary>Raises OnRelease, then turns the active batch into a new document of the vault. Returns 0 on success.</summary>
		public short ReleaseBatch()
		{
			int rc = Request("Release");
			if (rc != Success)
				return (short)rc;
			int batchId = ActiveId;
			rc = Call(null, store => store.Change(doc =>
			{
				XmlElement batch = VaultStore.Find(doc, VaultStore.BatchKind, batchId);
				if (VaultStore.LockedByOther(batch))
					return AccessDenied;
				List<int> ids = VaultStore.Ids(doc, VaultStore.DocumentKind);
				XmlElement document = doc.CreateElement(VaultStore.DocumentKind);
				document.SetAttribute("id", (ids.Count == 0 ? 1 : ids[ids.Count - 1] + 1).ToString(CultureInfo.InvariantCulture));
				document.SetAttribute("title", batch.GetAttribute("name"));
				document.SetAttribute("created", DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
				document.SetAttribute("creator", Environment.UserName);
				document.SetAttribute("pages", VaultStore.Pages(batch).ToString(CultureInfo.InvariantCulture));
				foreach (XmlElement child in batch.ChildNodes.Elements())
					if (child.Name != "lock")
						document.AppendChild(child);
				doc.DocumentElement.ReplaceChild(document, batch);
				return Success;
			}));
			if (rc == Success)
				Reload();
			return (short)rc;
		}

		#endregion

		#region Batch indexes, roles, locks

		public int GetBatchIndexes(string DBName, int BatchID, out object IndexNames, out object IndexValues)
		{
			return GetIndexes(DBName, BatchID, out IndexNames, out IndexValues);
		}

		public int SetBatchIndexes(string DBName, int BatchID, object IndexNames, object IndexValues)
		{
			return SetIndexes(DBName, BatchID, IndexNames, IndexValues);
		}

		public int ClearBatchIndex(string DBName, int BatchID, string IndexName, object IndexValue)
		{
			return ClearIndex(DBName, BatchID, IndexName, IndexValue);
		}

		public int SetBatchSecurityRole(string DBName, int BatchID, string RoleName)
		{
			return SetRole(DBName, BatchID, RoleName, true);
		}

		public int ClearBatchSecurityRole(string DBName, int BatchID, string RoleName)
		{
			return SetRole(DBName, BatchID, RoleName, false);
		}

		public int AcquireBatchLock(string DBName, int BatchID, int LockType, int Timeout)
		{
			return AcquireLock(DBName, BatchID, Timeout);
		}

		public int ReleaseBatchLock(string DBName, int BatchID)
		{
			return ReleaseLock(DBName, BatchID);
		}

		#endregion

		#region Events

		protected override bool RaiseBeforeChange(string vault, int leavingId)
		{
			_DCypressScanEvents_BeforeBatchChangeEvent e = new _DCypressScanEvents_BeforeBatchChangeEvent(vault, leavingId, 1, 0);
			if (BeforeBatchChange != null)
				BeforeBatchChange(this, e);
			return Allowed(e.pvlRetCode);
		}

		protected override void RaiseAfterChange(string vault, int id)
		{
			// the batch first, then the tree item (-1 none, 2 a batch): a host reading the active batch on the
			// tree event has then already been told of the change
			if (AfterBatchChange != null)
				AfterBatchChange(this, new _DCypressScanEvents_AfterBatchChangeEvent(vault, id));
			if (OnSelChanged != null)
				OnSelChanged(this, new _DCypressScanEvents_OnSelChangedEvent(id == 0 ? -1 : 2));
		}

		protected override void RaiseAfterPageChange(string vault, int id, int page)
		{
			if (AfterPageChange != null)
				AfterPageChange(this, new _DCypressScanEvents_AfterPageChangeEvent(vault, id, page, page));
		}

		protected override void RaiseButtonClicked(int buttonId)
		{
			if (OnButtonClicked != null)
				OnButtonClicked(this, new _DCypressScanEvents_OnButtonClickedEvent(buttonId));
		}

		protected override object RaiseRequest(string request)
		{
			if (request == "Release")
			{
				_DCypressScanEvents_OnReleaseEvent release = new _DCypressScanEvents_OnReleaseEvent(0);
				if (OnRelease != null)
					OnRelease(this, release);
				return release.pvlRetCode;
			}
			_DCypressScanEvents_OnRouteEvent route = new _DCypressScanEvents_OnRouteEvent(0);
			if (OnRoute != null)
				OnRoute(this, route);
			return route.pvlRetCode;
		}

		#endregion
	}
}
