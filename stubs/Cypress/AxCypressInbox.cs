// Stand-in for the DocuVault inbox viewer control (AxCYPRESSINBOXLib.AxCypressInbox): lists every document of the
// vault (see VaultStore.cs) and raises BeforeDocumentChange / OnSelectionChanged / AfterDocumentChange as the
// selection moves. Events and their argument classes are in AxCypressInboxEvents.cs.
using System.Collections.Generic;
using System.Xml;
using Cypress;
using Cypress.Viewers;

namespace AxCYPRESSINBOXLib
{
	public partial class AxCypressInbox : DocumentViewer
	{
		readonly HashSet<int> _ticketsDeleted = new HashSet<int>();
		int _refreshInterval;

		public AxCypressInbox() : base("3f6c8a41-9d2e-4b57-a0c4-5e71d2b9f403")
		{
		}

		protected override List<int> ListedIds(XmlDocument items)
		{
			List<int> ids = VaultStore.Ids(items, VaultStore.DocumentKind);
			ids.RemoveAll(id => _ticketsDeleted.Contains(id));
			return ids;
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

		/// <summary>Takes the selected documents' tickets out of this inbox (the documents stay in the vault).</summary>
		public int DeleteSelectedDTIC()
		{
			List<int> ids = SelectedIds();
			if (ids.Count == 0)
				return NotAllowed;
			_ticketsDeleted.UnionWith(ids);
			Reload();
			return Success;
		}

		public int ShowIndexInCreatorColumn(string IndexName, string ColumnName)
		{
			ShowIndexAsCreator(IndexName, ColumnName);
			return Success;
		}

		public string ColHdrTitle { get { return GetHeader(1); } set { SetHeader(1, value); } }
		public string ColHdrCreated { get { return GetHeader(2); } set { SetHeader(2, value); } }
		public string ColHdrCreator { get { return GetHeader(3); } set { SetHeader(3, value); } }
		public string ColHdrSubject { get; set; }
		public string DocBGColor { get; set; }
		public string ListBGColor { get; set; }
		public string TreeBGColor { get; set; }
		public double DticID { get; set; }
		public string DticLink { get; set; }
		public double FolderID { get; set; }
		public string RecipDbase { get; set; }
		public int RecipID { get; set; }
		public short ShowAllRecip { get; set; }
		public short ShowRecentDTIC { get; set; }
		public string DocumentTicketTitle { get; set; }

		protected override bool RaiseBeforeChange(string vault, int leavingId)
		{
			_DCypressInboxEvents_BeforeDocumentChangeEvent e = new _DCypressInboxEvents_BeforeDocumentChangeEvent(vault, leavingId, 1, 0);
			if (BeforeDocumentChange != null)
				BeforeDocumentChange(this, e);
			return Allowed(e.pvlRetCode);
		}

		protected override void RaiseAfterChange(string vault, int id)
		{
			// selection type: -1 none, 0 one document, 1 several documents
			int selectionType = id == 0 ? -1 : SelectedIds().Count > 1 ? 1 : 0;
			if (OnSelectionChanged != null)
				OnSelectionChanged(this, new _DCypressInboxEvents_OnSelectionChangedEvent(selectionType, vault, id));
			if (AfterDocumentChange != null)
				AfterDocumentChange(this, new _DCypressInboxEvents_AfterDocumentChangeEvent(vault, id));
		}

		protected override void RaiseAfterPageChange(string vault, int id, int page)
		{
			if (AfterPageChange != null)
				AfterPageChange(this, new _DCypressInboxEvents_AfterPageChangeEvent(vault, id, page));
		}

		protected override void RaiseButtonClicked(int buttonId)
		{
			if (OnButtonClicked != null)
				OnButtonClicked(this, new _DCypressInboxEvents_OnButtonClickedEvent(buttonId));
		}

		protected override object RaiseRequest(string request)
		{
			switch (request)
			{
				case "Print":
					_DCypressInboxEvents_OnPrintEvent print = new _DCypressInboxEvents_OnPrintEvent(0);
					if (OnPrint != null)
						OnPrint(this, print);
					return print.pvRetCode;
				case "Fax":
					_DCypressInboxEvents_OnFaxEvent fax = new _DCypressInboxEvents_OnFaxEvent(0);
					if (OnFax != null)
						OnFax(this, fax);
					return fax.pvlRetCode;
				case "Email":
					_DCypressInboxEvents_OnEmailEvent email = new _DCypressInboxEvents_OnEmailEvent(0);
					if (OnEmail != null)
						OnEmail(this, email);
					return email.pvRetCode;
				default:
					_DCypressInboxEvents_OnRouteEvent route = new _DCypressInboxEvents_OnRouteEvent(0);
					if (OnRoute != null)
						OnRoute(this, route);
					return route.pvRetCode;
			}
		}
	}
}
