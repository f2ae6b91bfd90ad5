// Stand-in for what the DocuVault viewer controls (inbox, query and scan) have in common: an AxHost that shows the
// items of a VaultStore (see VaultStore.cs) in a list under a small toolbar, raises the before/after change
// events when the selection moves, and answers the stamp, metadata, role and toolbar calls over the store.
// Methods return the viewer return codes (0 success, 1 not allowed, 2 invalid parameter, 4 canceled,
// 6 stamp not found, 7 database error, 8 access denied, 9 record not found, 11 timeout).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

namespace Cypress.Viewers
{
	public abstract class StoreViewer : AxHost
	{
		protected const int Success = 0, NotAllowed = 1, InvalidParam = 2, Canceled = 4, StampNotFound = 6,
			DatabaseError = 7, AccessDenied = 8, RecordNotFound = 9, TimedOut = 11;

		static Action<Control> _createControlHandle;

		readonly string _kind;
		readonly ToolStrip _toolbar = new ToolStrip();
		readonly ListView _list = new ListView();
		readonly Timer _refresh = new Timer();
		string _docuVault = "";
		VaultStore _store;
		int _activeId;
		int _page = 1;
		bool _syncing, _pending, _moving, _toolbarVisible = true;
		string _creatorIndex;

		protected StoreViewer(string clsid, string kind, bool multiSelect) : base(clsid)
		{
			_kind = kind;
			_list.View = View.Details;
			_list.FullRowSelect = true;
			_list.HideSelection = false;
			_list.MultiSelect = multiSelect;
			_list.Dock = DockStyle.Fill;
			foreach (string header in new string[] { "Id", kind == VaultStore.BatchKind ? "Batch" : "Title", "Created", "Creator", "Pages" })
				_list.Columns.Add(header, header == "Title" || header == "Batch" ? 240 : 110);
			_list.SelectedIndexChanged += delegate { ListSelectionChanged(); };
			_toolbar.Dock = DockStyle.Top;
			_toolbar.ItemClicked += delegate(object sender, ToolStripItemClickedEventArgs e) { RaiseButtonClicked((int)e.ClickedItem.Tag); };
			Controls.Add(_list);
			Controls.Add(_toolbar);
			_refresh.Tick += delegate { Reload(); };
		}

		/// <summary>A disposed viewer re-reads nothing.</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_refresh.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>AxHost.CreateHandle looks for the ActiveX control; this one is plain Windows Forms, so Control's runs.</summary>
		protected override void CreateHandle()
		{
			if (_createControlHandle == null)
			{
				DynamicMethod method = new DynamicMethod("CreateControlHandle", null, new Type[] { typeof(Control) }, typeof(Control), true);
				ILGenerator il = method.GetILGenerator();
				il.Emit(OpCodes.Ldarg_0);
				il.Emit(OpCodes.Call, typeof(Control).GetMethod("CreateHandle", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null));
				il.Emit(OpCodes.Ret);
				_createControlHandle = (Action<Control>)method.CreateDelegate(typeof(Action<Control>));
			}
			_createControlHandle(this);
		}

		#region Connection and list

		/// <summary>"Vault@machine"; the list shows that vault's items. Only this machine's vaults open.</summary>
		public string DocuVault
		{
			get { return _docuVault; }
			set
			{
				_docuVault = value ?? "";
				try
				{
					_store = VaultStore.Connect(_docuVault);
				}
				catch (COMException)
				{
					_store = null;
				}
				Reload();
			}
		}

		public short LogoffOnLeave { get; set; }

		public int ToolbarVisible
		{
			get { return _toolbarVisible ? 1 : 0; }
			set { _toolbar.Visible = _toolbarVisible = value != 0; }
		}

		protected string VaultName
		{
			get { return _store == null ? "" : _store.Name; }
		}

		protected int ActiveId
		{
			get
			{
				Settle();
				return _activeId;
			}
		}

		protected int Page
		{
			get { return _page; }
		}

		protected ToolStrip Toolbar
		{
			get { return _toolbar; }
		}

		/// <summary>Minutes between re-reads of the store; 0 stops them.</summary>
		protected void SetRefreshMinutes(int minutes)
		{
			_refresh.Enabled = false;
			if (minutes > 0)
			{
				_refresh.Interval = minutes * 60000;
				_refresh.Enabled = true;
			}
		}

		/// <summary>The ids the list shows, in order.</summary>
		protected abstract List<int> ListedIds(XmlDocument items);

		/// <summary>The creator column shows the first value of this index instead, under this header.</summary>
		protected void ShowIndexAsCreator(string index, string header)
		{
			_creatorIndex = index;
			_list.Columns[3].Text = header;
			Reload();
		}

		protected void SetHeader(int column, string text)
		{
			_list.Columns[column].Text = text;
		}

		protected string GetHeader(int column)
		{
			return _list.Columns[column].Text;
		}

		/// <summary>Re-reads the store into the list, keeping the selection; an active item that went away is left.</summary>
		protected void Reload()
		{
			_syncing = true;
			try
			{
				_list.BeginUpdate();
				_list.Items.Clear();
				if (_store != null)
				{
					DateTime fileTime = _store.FileTime;
					_store.Read(doc =>
					{
						foreach (int id in ListedIds(doc))
						{
							XmlElement item = (XmlElement)doc.DocumentElement.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "{0}[@id='{1}']", _kind, id));
							if (item == null)
								continue;
							string creator = item.GetAttribute("creator");
							if (_creatorIndex != null)
							{
								creator = "";
								foreach (KeyValuePair<string, object> pair in VaultStore.Indexes(item))
									if (pair.Key == _creatorIndex)
									{
										creator = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
										break;
									}
							}
							ListViewItem row = new ListViewItem(new string[] {
								id.ToString(CultureInfo.InvariantCulture),
								item.GetAttribute(_kind == VaultStore.BatchKind ? "name" : "title"),
								VaultStore.Created(item, fileTime).ToString("g", CultureInfo.CurrentCulture),
								creator,
								VaultStore.Pages(item).ToString(CultureInfo.InvariantCulture) });
							row.Tag = id;
							_list.Items.Add(row);
							row.Selected = id == _activeId;
						}
						return true;
					});
				}
			}
			finally
			{
				_list.EndUpdate();
				_syncing = false;
			}
			SelectionMoved();
		}

		/// <summary>Ids of the selected rows, in list order.</summary>
		protected List<int> SelectedIds()
		{
			List<int> ids = new List<int>();
			foreach (ListViewItem row in _list.Items)
				if (row.Selected)
					ids.Add((int)row.Tag);
			return ids;
		}

		/// <summary>Brings the active item up to the list's selection (a list without a window raises no selection events).</summary>
		protected void Settle()
		{
			if (!_syncing && !_pending)
				SelectionMoved();
		}

		protected bool IsListed(int id)
		{
			foreach (ListViewItem row in _list.Items)
				if ((int)row.Tag == id)
					return true;
			return false;
		}

		/// <summary>Makes id active, raising the change events; unless keepSelection, its row becomes the only one selected.</summary>
		protected void MoveTo(int id, bool keepSelection = false)
		{
			_syncing = true;
			try
			{
				foreach (ListViewItem row in _list.Items)
				{
					if (!keepSelection)
						row.Selected = (int)row.Tag == id;
					if ((int)row.Tag == id)
						row.Focused = true;
				}
			}
			finally
			{
				_syncing = false;
			}
			SelectionMoved();
		}

		void ListSelectionChanged()
		{
			if (_syncing || _pending)
				return;
			if (IsHandleCreated)
			{
				// a click first clears the old row, then selects the new one: act once it settles
				_pending = true;
				BeginInvoke((MethodInvoker)delegate { _pending = false; SelectionMoved(); });
			}
			else
				SelectionMoved();
		}

		void SelectionMoved()
		{
			if (_moving)
				return;
			_moving = true;
			try
			{
				int id = 0;
				ListViewItem focused = _list.FocusedItem;
				if (focused != null && focused.Selected)
					id = (int)focused.Tag;
				else
					foreach (ListViewItem row in _list.Items)
						if (row.Selected)
						{
							id = (int)row.Tag;
							break;
						}
				if (id == _activeId)
					return;
				if (_activeId != 0 && IsListed(_activeId) && !RaiseBeforeChange(VaultName, _activeId))
				{
					MoveTo(_activeId);
					return;
				}
				_activeId = id;
				_page = 1;
				RaiseAfterChange(VaultName, id);
			}
			finally
			{
				_moving = false;
			}
		}

		/// <summary>Raises the viewer's before-change event; false when a handler cancels.</summary>
		protected abstract bool RaiseBeforeChange(string vault, int leavingId);

		protected abstract void RaiseAfterChange(string vault, int id);

		protected abstract void RaiseAfterPageChange(string vault, int id, int page);

		protected abstract void RaiseButtonClicked(int buttonId);

		/// <summary>Raises OnPrint / OnFax / OnEmail / OnRoute / OnRelease and gives back the return code the handlers left.</summary>
		protected abstract object RaiseRequest(string request);

		/// <summary>An event return code other than 0 stops the action.</summary>
		protected static bool Allowed(object retCode)
		{
			return retCode == null || Convert.ToInt32(retCode, CultureInfo.InvariantCulture) == 0;
		}

		protected int Request(string request)
		{
			if (_store == null || ActiveId == 0)
				return NotAllowed;
			return Allowed(RaiseRequest(request)) ? Success : Canceled;
		}

		#endregion

		#region Store access

		/// <summary>Runs work on the viewer's vault (vault names it, or is empty); store errors become return codes.</summary>
		private protected int Call(string vault, Func<VaultStore, int> work)
		{
			if (_store == null)
				return NotAllowed;
			if (!string.IsNullOrEmpty(vault) && !string.Equals(vault, _store.Name, StringComparison.OrdinalIgnoreCase))
				return InvalidParam;
			try
			{
				return work(_store);
			}
			catch (COMException e)
			{
				switch (e.ErrorCode)
				{
					case DvaErrors.RecordNotFound: return RecordNotFound;
					case DvaErrors.StampNotFound: return StampNotFound;
					case DvaErrors.Locked: return AccessDenied;
					default: return DatabaseError;
				}
			}
			catch (ArgumentException)
			{
				return InvalidParam;
			}
		}

		protected int Read(string vault, int id, Action<XmlElement> read)
		{
			return Call(vault, store => store.Read(doc => { read(VaultStore.Find(doc, _kind, id)); return Success; }));
		}

		/// <summary>Changes an item (given with the vault settings); a lock held by someone else denies it.</summary>
		protected int Change(string vault, int id, Func<XmlElement, XmlDocument, int> change)
		{
			return Call(vault, store =>
			{
				XmlDocument settings = store.LoadSettings();
				return store.Change(doc =>
				{
					XmlElement item = VaultStore.Find(doc, _kind, id);
					return VaultStore.LockedByOther(item) ? AccessDenied : change(item, settings);
				});
			});
		}

		protected int GetIndexes(string vault, int id, out object names, out object values)
		{
			List<KeyValuePair<string, object>> list = null;
			int rc = Read(vault, id, item => list = VaultStore.Indexes(item));
			object[] n = new object[list == null ? 0 : list.Count], v = new object[n.Length];
			for (int i = 0; i < n.Length; i++)
			{
				n[i] = list[i].Key;
				v[i] = list[i].Value;
			}
			names = n;
			values = v;
			return rc;
		}

		protected int SetIndexes(string vault, int id, object names, object values)
		{
			return Change(vault, id, (item, settings) => { VaultStore.AddIndexes(item, settings, names, values); return Success; });
		}

		protected int ClearIndex(string vault, int id, string name, object value)
		{
			return Change(vault, id, (item, settings) => { VaultStore.ClearIndex(item, settings, name, value); return Success; });
		}

		protected int SetRole(string vault, int id, string role, bool on)
		{
			return Change(vault, id, (item, settings) => { VaultStore.SetRole(item, role, on); return Success; });
		}

		protected int AcquireLock(string vault, int id, int timeoutSeconds)
		{
			if (id == 0)
				return NotAllowed;
			return Call(vault, store => store.AcquireLock(_kind, id, timeoutSeconds) ? Success : TimedOut);
		}

		protected int ReleaseLock(string vault, int id)
		{
			if (id == 0)
				return NotAllowed;
			return Call(vault, store => { store.ReleaseLock(_kind, id); return Success; });
		}

		protected int Pages(int id)
		{
			int pages = 0;
			Read(null, id, item => pages = VaultStore.Pages(item));
			return pages;
		}

		/// <summary>Shows page (1-based) of the active item.</summary>
		protected int JumpTo(int page)
		{
			int id = ActiveId;
			if (id == 0)
				return NotAllowed;
			if (page < 1 || page > Pages(id))
				return InvalidParam;
			_page = page;
			RaiseAfterPageChange(VaultName, id, page);
			return Success;
		}

		#endregion

		#region Stamps, metadata, roles

		public int SetStamp(string DBName, int DocID, int StampType, int Transparency, object StampBitmap, object StampData)
		{
			return Change(DBName, DocID, (item, settings) =>
			{
				XmlElement stamp = VaultStore.SetStamp(item, StampType, Transparency);
				VaultStore.SetBytes(stamp, "bitmap", StampBitmap);
				VaultStore.SetBytes(stamp, "data", StampData);
				return Success;
			});
		}

		/// <summary>A stamp from a bitmap file (kept with the stamp) and its text data.</summary>
		public int SetStampWithFile(string DBName, int DocID, int StampType, int Transparency, string FileName, string Data)
		{
			return Change(DBName, DocID, (item, settings) =>
			{
				XmlElement stamp = VaultStore.SetStamp(item, StampType, Transparency);
				stamp.SetAttribute("file", FileName ?? "");
				stamp.SetAttribute("text", Data ?? "");
				string path = FileName == null ? "" : FileName.Replace('\\', Path.DirectorySeparatorChar);
				if (path.Length > 0 && File.Exists(path))
					VaultStore.SetBytes(stamp, "bitmap", File.ReadAllBytes(path));
				return Success;
			});
		}

		public int GetStamp(string DBName, int DocID, int StampType, out object StampBitmap, out object StampData)
		{
			byte[] bitmap = null, data = null;
			bool found = false;
			int rc = Read(DBName, DocID, item =>
			{
				XmlElement stamp = VaultStore.Stamp(item, StampType);
				found = stamp != null;
				if (found)
				{
					bitmap = VaultStore.GetBytes(stamp, "bitmap");
					data = VaultStore.GetBytes(stamp, "data");
				}
			});
			StampBitmap = bitmap;
			StampData = data;
			return rc != Success ? rc : found ? Success : StampNotFound;
		}

		/// <summary>The stamp's text data, or its file name when it has no text.</summary>
		public int GetStampTextData(string DBName, int DocID, int StampType, ref object Data)
		{
			string text = null;
			Data = "";
			int rc = Read(DBName, DocID, item =>
			{
				XmlElement stamp = VaultStore.Stamp(item, StampType);
				if (stamp != null)
					text = stamp.GetAttribute("text").Length > 0 ? stamp.GetAttribute("text") : stamp.GetAttribute("file");
			});
			if (rc != Success)
				return rc;
			if (text == null)
				return StampNotFound;
			Data = text;
			return Success;
		}

		public int StampExists(string DBName, int DocID, int StampType, ref object Exists)
		{
			int exists = 0;
			int rc = Read(DBName, DocID, item => exists = VaultStore.Stamp(item, StampType) == null ? 0 : 1);
			Exists = exists;
			return rc;
		}

		public int SetStampActive(string DBName, int DocID, int StampType, int Active)
		{
			return Change(DBName, DocID, (item, settings) =>
			{
				XmlElement stamp = VaultStore.Stamp(item, StampType);
				if (stamp == null)
					return StampNotFound;
				stamp.SetAttribute("active", Active != 0 ? "1" : "0");
				return Success;
			});
		}

		public int ClearStamp(string DBName, int DocID, int StampType)
		{
			return Change(DBName, DocID, (item, settings) =>
			{
				XmlElement stamp = VaultStore.Stamp(item, StampType);
				if (stamp != null)
					item.RemoveChild(stamp);
				return Success;
			});
		}

		public int SetMetaData(string DBName, int DocID, string MetaData)
		{
			return Change(DBName, DocID, (item, settings) => { VaultStore.SetMetaData(item, MetaData); return Success; });
		}

		/// <summary>The item's metadata; record not found when it has none.</summary>
		public int GetMetaData(string DBName, int DocID, ref object MetaData)
		{
			string text = null;
			int rc = Read(DBName, DocID, item => text = VaultStore.MetaData(item));
			if (rc == Success && text == null)
				return RecordNotFound;
			if (rc == Success)
				MetaData = text;
			return rc;
		}

		public int ClearMetaData(string DBName, int DocID)
		{
			return Change(DBName, DocID, (item, settings) => { VaultStore.ClearMetaData(item); return Success; });
		}

		/// <summary>The vault roles the current user is a member of.</summary>
		public int GetSecurityRoles(string DBName, out object NumOfRoles, out object RoleNames)
		{
			List<string> roles = new List<string>();
			int rc = Call(DBName, store => { roles = store.RolesOfCurrentUser(); return Success; });
			NumOfRoles = roles.Count;
			RoleNames = roles.ConvertAll(r => (object)r).ToArray();
			return rc;
		}

		public int InvokeRoute()
		{
			return Request("Route");
		}

		#endregion

		#region Toolbar

		public int SetApplicationIcon(int IconHandle, int IconSize)
		{
			return Success;
		}

		/// <summary>Shows (adds) or hides the toolbar button with this id.</summary>
		public int ShowButton(int ButtonID, int Show)
		{
			ToolStripItem button = Button(ButtonID);
			if (button == null && Show != 0)
			{
				button = new ToolStripButton(ButtonID == 101 ? "Coding Pane" : ButtonID == 102 ? "Delete Document" : "Button " + ButtonID);
				button.Tag = ButtonID;
				_toolbar.Items.Add(button);
			}
			if (button != null)
				button.Available = Show != 0;
			return Success;
		}

		/// <summary>State 0 normal, 1 active (pressed), 2 disabled.</summary>
		public int SetButtonState(int ButtonID, int State)
		{
			ToolStripButton button = Button(ButtonID) as ToolStripButton;
			if (button == null)
				return InvalidParam;
			button.Checked = State == 1;
			button.Enabled = State != 2;
			return Success;
		}

		ToolStripItem Button(int id)
		{
			foreach (ToolStripItem item in _toolbar.Items)
				if ((int)item.Tag == id)
					return item;
			return null;
		}

		#endregion
	}
}
