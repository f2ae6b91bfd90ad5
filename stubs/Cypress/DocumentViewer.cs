// Stand-in for what the DocuVault inbox and query viewer controls have in common: the document viewer calls
// (selection, pages, document indexes, security roles, locks, deletion, print/fax/e-mail) over the VaultStore.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace Cypress.Viewers
{
	public abstract class DocumentViewer : StoreViewer
	{
		short _toolbarPos;

		protected DocumentViewer(string clsid) : base(clsid, VaultStore.DocumentKind, true)
		{
		}

		public void AboutBox()
		{
			MessageBox.Show(string.Format("DocuVault viewer\nVault: {0}\nStore: {1}", DocuVault, VaultStore.Root), "About");
		}

		#region Selection and pages

		public int GetActiveDocument(out object DBName, out object DocID)
		{
			DBName = VaultName;
			DocID = ActiveId;
			return ActiveId == 0 ? NotAllowed : Success;
		}

		public int NumDocumentsSelected(out object Count)
		{
			Settle();
			Count = SelectedIds().Count;
			return Success;
		}

		/// <summary>The index-th selected document.</summary>
		public int GetSelectedDocument(int Index, out object DBName, out object DocID)
		{
			Settle();
			List<int> ids = SelectedIds();
			DBName = VaultName;
			DocID = Index >= 0 && Index < ids.Count ? ids[Index] : 0;
			return Index >= 0 && Index < ids.Count ? Success : InvalidParam;
		}

		/// <summary>Makes the index-th selected document the active one.</summary>
		public int SetActiveDocument(int Index)
		{
			List<int> ids = SelectedIds();
			if (ids.Count == 0)
				return NotAllowed;
			if (Index < 0 || Index >= ids.Count)
				return InvalidParam;
			MoveTo(ids[Index], true);
			return Success;
		}

		public int GetCurrPageNum(out object PageNum)
		{
			PageNum = ActiveId == 0 ? 0 : Page;
			return ActiveId == 0 ? NotAllowed : Success;
		}

		public int JumpToPage(int PageNum)
		{
			return JumpTo(PageNum);
		}

		public int PropertyTabsDisplay(int DialogID, int TabID, int Display)
		{
			return Success;
		}

		#endregion

		#region Indexes, roles, locks, deletion

		public int GetDocumentIndexes(string DBName, int DocID, out object IndexNames, out object IndexValues)
		{
			return GetIndexes(DBName, DocID, out IndexNames, out IndexValues);
		}

		public int SetDocumentIndexes(string DBName, int DocID, object IndexNames, object IndexValues)
		{
			return SetIndexes(DBName, DocID, IndexNames, IndexValues);
		}

		public int ClearDocumentIndex(string DBName, int DocID, string IndexName, object IndexValue)
		{
			return ClearIndex(DBName, DocID, IndexName, IndexValue);
		}

		/// <summary>Indexes the active document with one value.</summary>
		public int DoDataIndex(string IndexName, string IndexValue, int PageOption)
		{
			if (ActiveId == 0)
				return NotAllowed;
			return SetIndexes(null, ActiveId, new object[] { IndexName }, new object[] { IndexValue });
		}

		public int SetDocumentSecurityRole(string DBName, int DocID, string RoleName)
		{
			return SetRole(DBName, DocID, RoleName, true);
		}

		public int ClearDocumentSecurityRole(string DBName, int DocID, string RoleName)
		{
			return SetRole(DBName, DocID, RoleName, false);
		}

		public int AcquireDocLock(int TimeoutSec)
		{
			return AcquireLock(null, ActiveId, TimeoutSec);
		}

		public int ReleaseDocLock()
		{
			return ReleaseLock(null, ActiveId);
		}

		public int DeleteDocument(string DBName, int DocID)
		{
			int rc = Change(DBName, DocID, (item, settings) => { item.ParentNode.RemoveChild(item); return Success; });
			if (rc == Success)
				Reload();
			return rc;
		}

		public int InvokePrint()
		{
			return Request("Print");
		}

		public int InvokeFax()
		{
			return Request("Fax");
		}

		public int InvokeEmail()
		{
			return Request("Email");
		}

		#endregion

		#region Properties kept for the host

		public short EmailClient { get; set; }
		public short FontLoading { get; set; }
		public int ImageQuality { get; set; }
		public string LogoffDlgTitle { get; set; }
		public string LogonDlgTitle { get; set; }
		public string LogonDomain { get; set; }
		public short ShowStickyNote { get; set; }
		public string ToolbarButtons { get; set; }
		public string InitOutputRecipCrit { get; set; }

		/// <summary>The title of the document shown.</summary>
		public string DocumentTitle
		{
			get
			{
				string title = "";
				if (ActiveId != 0)
					Read(null, ActiveId, item => title = item == null ? "" : item.GetAttribute("title"));
				return title;
			}
			set
			{
				if (ActiveId != 0)
					Change(null, ActiveId, (item, settings) => { item.SetAttribute("title", value ?? ""); return Success; });
			}
		}

		public int EnableDocLevelMetaData { get; set; }

		/// <summary>0 toolbar at the top, otherwise at the bottom.</summary>
		public short ToolbarPos
		{
			get { return _toolbarPos; }
			set
			{
				_toolbarPos = value;
				Toolbar.Dock = value == 0 ? DockStyle.Top : DockStyle.Bottom;
			}
		}

		#endregion
	}
}
