// Stand-in for the DocuVault query viewer control (AxCYPRESSWEBUILib.AxCypressWebUI): DoQuery runs the query
// language of VaultQuery.cs over the vault (see VaultStore.cs) and lists the hits; moving the selection raises
// BeforeDocumentChange / AfterDocumentChange. Events and their argument classes are in AxCypressWebUIEvents.cs.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using Cypress;
using Cypress.Viewers;

namespace AxCYPRESSWEBUILib
{
	public partial class AxCypressWebUI : DocumentViewer
	{
		List<int> _hits = new List<int>();

		public AxCypressWebUI() : base("9a1d3e7c-52b4-4f08-8c6e-17b0f4a2d556")
		{
		}

		protected override List<int> ListedIds(XmlDocument items)
		{
			return new List<int>(_hits);
		}

		/// <summary>Lists the documents the query finds; false when it cannot run or finds more than the vault's maximum hits.</summary>
		public bool DoQuery(string Criteria)
		{
			List<int> hits = null;
			int rc;
			try
			{
				VaultQuery query = new VaultQuery(Criteria);
				rc = Call(null, store =>
				{
					DateTime fileTime = store.FileTime;
					hits = store.Read(doc => query.Run(doc, fileTime, ShowExpiredDoc != 0));
					return hits.Count > VaultStore.MaxHits(store.LoadSettings()) ? NotAllowed : Success;
				});
			}
			catch (COMException)
			{
				return false;
			}
			if (rc != Success)
				return false;
			if (QueryDocLimit > 0 && hits.Count > QueryDocLimit)
				hits.RemoveRange(QueryDocLimit, hits.Count - QueryDocLimit);
			_hits = hits;
			Reload();
			return true;
		}

		/// <summary>Adds a vault document to the list and shows it.</summary>
		public bool AddDocument(string DBName, int DocID, string Title)
		{
			if (Read(DBName, DocID, item => { }) != Success)
				return false;
			if (!_hits.Contains(DocID))
				_hits.Add(DocID);
			Reload();
			MoveTo(DocID);
			return true;
		}

		/// <summary>Shows the newest document that has the active document's title.</summary>
		public int ViewLatestSrcDocWithSameTitle()
		{
			if (ActiveId == 0)
				return NotAllowed;
			int latest = ActiveId;
			int rc = Call(null, store =>
			{
				DateTime fileTime = store.FileTime;
				return store.Read(doc =>
				{
					XmlElement active = VaultStore.Find(doc, VaultStore.DocumentKind, ActiveId);
					DateTime newest = VaultStore.Created(active, fileTime);
					foreach (XmlElement item in doc.DocumentElement.SelectNodes(VaultStore.DocumentKind))
						if (item.GetAttribute("title") == active.GetAttribute("title") && VaultStore.Created(item, fileTime) > newest)
						{
							newest = VaultStore.Created(item, fileTime);
							latest = VaultStore.Id(item);
						}
					return Success;
				});
			});
			if (rc == Success && latest != ActiveId)
				AddDocument(null, latest, null);
			return rc;
		}

		public int RemoveCurrDocFromViewer()
		{
			if (ActiveId == 0)
				return NotAllowed;
			_hits.Remove(ActiveId);
			Reload();
			return Success;
		}

		public bool AllowCancelQuery { get; set; }
		public short BrowserTreePos { get; set; }
		public string DdocDbase { get; set; }
		public int DdocId { get; set; }
		public short DocSortingType { get; set; }
		public string InitQuery { get; set; }
		public int QueryDocLimit { get; set; }
		public short QueryLevel { get; set; }
		public int QueryPageLimit { get; set; }
		public bool ShowBrowserTree { get; set; }
		public int TitleGen { get; set; }
		public int ShowExpiredDoc { get; set; }

		/// <summary>4: initialised and ready (the control loads nothing asynchronously).</summary>
		public int ReadyState
		{
			get { return 4; }
		}

		protected override bool RaiseBeforeChange(string vault, int leavingId)
		{
			_DCypressWebUIEvents_BeforeDocumentChangeEvent e = new _DCypressWebUIEvents_BeforeDocumentChangeEvent(vault, leavingId, 1, 0);
			if (BeforeDocumentChange != null)
				BeforeDocumentChange(this, e);
			return Allowed(e.pvlRetCode);
		}

		protected override void RaiseAfterChange(string vault, int id)
		{
			if (AfterDocumentChange != null)
				AfterDocumentChange(this, new _DCypressWebUIEvents_AfterDocumentChangeEvent(vault, id));
		}

		protected override void RaiseAfterPageChange(string vault, int id, int page)
		{
			if (AfterPageChange != null)
				AfterPageChange(this, new _DCypressWebUIEvents_AfterPageChangeEvent(vault, id, page));
		}

		protected override void RaiseButtonClicked(int buttonId)
		{
			if (OnButtonClicked != null)
				OnButtonClicked(this, new _DCypressWebUIEvents_OnButtonClickedEvent(buttonId));
		}

		protected override object RaiseRequest(string request)
		{
			switch (request)
			{
				case "Print":
					_DCypressWebUIEvents_OnPrintEvent print = new _DCypressWebUIEvents_OnPrintEvent(0);
					if (OnPrint != null)
						OnPrint(this, print);
					return print.pvRetCode;
				case "Fax":
					_DCypressWebUIEvents_OnFaxEvent fax = new _DCypressWebUIEvents_OnFaxEvent(0);
					if (OnFax != null)
						OnFax(this, fax);
					return fax.pvlRetCode;
				case "Email":
					_DCypressWebUIEvents_OnEmailEvent email = new _DCypressWebUIEvents_OnEmailEvent(0);
					if (OnEmail != null)
						OnEmail(this, email);
					return email.pvRetCode;
				default:
					_DCypressWebUIEvents_OnRouteEvent route = new _DCypressWebUIEvents_OnRouteEvent(0);
					if (OnRoute != null)
						OnRoute(this, route);
					return route.pvRetCode;
			}
		}
	}
}
