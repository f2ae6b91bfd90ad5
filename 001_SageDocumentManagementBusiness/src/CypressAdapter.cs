using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	#region Event Definitions and Handler Delagates

	public delegate void AfterDocumentChangeEventHandler(object sender, AfterDocumentChangeEventArgs args);

	public delegate void AfterPageChangeEventHandler(object sender, AfterPageChangeEventArgs args);

	public delegate void BeforeDocumentChangeEventHandler(object sender, BeforeDocumentChangeEventArgs args);

	public delegate void OnButtonClickedEventHandler(object sender, OnButtonClickedEventArgs args);

	public delegate void OnEmailEventHandler(object sender, OnEmailEventArgs args);

	public delegate void OnInactiveStampDblClickedEventHandler(object sender, OnInactiveStampDblClickedEventArgs args);

	public delegate void OnInactiveStampClickedEventHandler(object sender, OnInactiveStampClickedEventArgs args);

	public delegate void OnStampAllowedEventHandler(object sender, OnStampAllowedEventArgs args);

	public delegate void OnFaxEventHandler(object sender, OnFaxEventArgs args);

	public delegate void OnPrintEventHandler(object sender, OnPrintEventArgs args);

	public delegate void OnRouteEventHandler(object sender, OnRouteEventArgs args);

	public delegate void OnSelectionChangedEventHandler(object sender, OnSelectionChangedEventArgs args);

	public delegate void OnStampActivateEventHandler(object sender, OnStampActivateEventArgs args);

	public delegate void AfterBatchChangeEventHandler(object sender, AfterBatchChangeEventArgs args);

	public delegate void AfterBatchPageChangeEventHandler(object sender, AfterBatchPageChangeEventArgs args);

	public delegate void BeforeBatchChangeEventHandler(object sender, BeforeBatchChangeEventArgs args);

	public delegate void OnReleaseEventHandler(object sender, OnReleaseEventArgs args);

	public delegate void RequestActivatingStampEventHandler(object sender, RequestActivatingStampArgs args);

	public delegate void AfterPageCountChangedEventHandler(object sender, AfterPageCountChangedEventArgs args);

	public delegate void BeforePageMovedEventHandler(object sender, BeforePageMovedEventArgs args);

	public delegate void AfterPageMovedEventHandler(object sender, AfterPageMovedEventArgs args);

	public delegate void AfterDocStatusChangedEventHandler(object sender, AfterDocStatusChangedEventArgs args);

	public delegate void AfterBatchNameChangedEventHandler(object sender, AfterBatchNameChangedEventArgs args);

	public delegate void AfterTicketViewChangeEventHandler(object sender, AfterTicketViewChangeEventArgs args);

	public delegate void AfterPageViewChangeEventHandler(object sender, AfterPageViewChangeEventArgs args);

	public delegate void OnSelChangedEventHandler(object sender, OnSelChangedEventArgs args);

	#endregion

	/// <summary>
	/// Wrapper class for Cypress Controls.  Note that we only have use for one Cypress control per form
	/// so we don't bother storing for which control we're acting as a wrapper for, because from the
	/// perspective of any calling classes, it only accesses _the_one_cypress_control_that_counts ;-)
	/// </summary>
	public class CypressAdapter
	{
		#region Enums Defined in Cypress

		// See comments in CYPRESSINBOX.CTL Interface Definition
		public enum BatchView
		{
			Property, // no thumbnails displayed
			Page // thumbnails are displayed
		}

		/// <summary>
		/// The type of the Summit composite control type
		/// </summary>
		public enum CypressControlTypes
		{
			Inbox,
			Query,
			Scan,
			None,
			tlbrCtlType
		}


		/// <summary>
		/// Enumerated type of Cypress Return Codes
		/// </summary>
		public enum CypressReturnCodes
		{
			SaveCanceled = -1,
			Success, // the operation was successful
			NotAllowed, // the operation is not allowed at this time
			InvalidParam, // Invalid input parameters
			InvalidRetCode, // OCX user returned invalid code
			Canceled, // The Event called was canceled by the end user.
			VariantConversionFailed,
			StampNotFound,
			DatabaseError,
			AccessDenied,
			RecordNotFound,
			InvalidImage,
			Timeout
		}

		/// <summary>
		/// Property dialog types
		/// </summary>
		public enum DialogTypes
		{
			DocumentProperties = 0, // < Document Properties dialog for Cypress Query and Inbox
			InboxProperties,        // < Inbox Properties dialog for Cypress Inbox
			DTICProperties,         // < DTIC Properties dialog for Cypress Inbox
			StickyNoteProperties,   // < Sticky Note
			Classification,
			Query,
			Email
		}

		/// <summary>
		/// Display order for tabs in the Inbox and DTIC Properties Dialogs
		/// </summary>
		public enum DisplayDialogVals
		{
			Hide,
			Show
		}

		/// <summary>
		/// Display order for tabs in the Document Properties Dialog
		/// </summary>
		public enum DocPropsDlgTabs
		{
			General,
			Time,
			Resource,
			ExtVol,
			Security
		}

		public enum DocumentStatus
		{
			Ready = 0,	//< The batch/document is ready for releasing or viewing
			Pending,	//< The batch/document is under processing such as OCR and releasing
			Released,	//< The batch/document is released
			Error		//< The batch is not released or the document is corrupted
		}

		/// <summary>
		/// Return code for Cypress Events
		/// </summary>
		public enum EventRetCodes
		{
			Allowed,
			Cancelled,
			Error
		}

		/// <summary>
		/// Selection Types Used by Cypress Inbox Control
		/// </summary>
		public enum InboxCtrlSelectionType
		{
			None = -1,
			Document = 0,
			Documents = 1,
			Inbox = 3,
			Recipient = 4,
			Root = 5,
		}

		/// <summary>
		/// Tabs of the Inbox Properties Dialog
		/// </summary>
		public enum InboxPropsDlgTabs
		{
			General,
			Subscription,
			Security
		}

		/// <summary>
		/// Inbox ticket view type
		/// </summary>
		public enum InboxTicketViewType
		{
			Document, // < Display the document ticket
			Note // < Display the note ticket
		}

		/// <summary>
		/// Cypress Scan Tree Item Types
		/// </summary>
		public enum ScanTreeItemType
		{
			None = -1,
			DVImg = 0,   // < Node for Source directory with TIF files
			QueueImg,    // < Node for Queue
			BatchImg,    // < Node for batches with pages
			FormatImg    // < Node for unrecognized formats for batches
		}

		/// <summary>
		/// Show/Hide
		/// </summary>
		public enum ShowButtonVals
		{
			Hide,
			Show
		}

		/// <summary>
		/// Display order and present in the Sticky Note Properties Dialog
		/// </summary>
		public enum StickyNoteDlgTabs
		{
			Note,
			Properties,
			Security
		}

		/// <summary>
		/// Tool Bar Button States
		/// </summary>
		public enum ToolbarBtnState
		{
			Active = 1,
			Disabled,
			Normal = 0
		}


		/// <summary>
		/// Tool Bar Button Vals
		/// </summary>
		public enum ToolbarButtonVals
		{
			None = -1,
			// See CYPRESSINBOXDEFS.H

			PageFirst = 0,
			NewBatch = 1,
			AddPage = 2,
			ReleaseBatch = 3,
			MoveLeft = 4,
			MoveRight = 5,
			DeletePage = 6,
			MovePage = 7,
			RotateLeft = 8,
			RotateRight = 9,
			InvertPage = 10,
			SavePage = 11,
			PagePrevious = 12,
			PageNext = 13,
			PageLast = 14,
			ZoomIn = 15,
			ZoomOut = 16,
			Zoom = 17,
			ZoomBox = 18,
			PageView = 19,
			ToHitPage = 20,
			Rotate = 21,
			StickyNote = 22,
			FindText = 23,
			LaunchApp = 24,
			Monarch = 25,

			// extended toolbar buttons for Inbox/Query
			Print = 26,
			Email = 27,
			Fax = 28,
			SendTo = 29,
			Logon = 30,

			// see notes under IndexButton in CYPRESSINBOXDEFS
			CodingPane = 31,

			TreeView = 32,
			MoveToBatch = 33,

			/// This button is customizable. Use the CypressInbox.ToolbarButtons property to add
			/// the Send to DocuVault toolbar button (0) in the application.
			SendToDV = 34,

			Logoff = 35,

			Help = 36,

			DeleteDocument = 37,

			// buttons the UI hides or toggles; not mapped to viewer buttons
			Link,
			Unlink,
			CutPages,
			CopyPages,
			Undo,
			Highlight,
			Route,
			TOGGLERANNOTATION,
			EDIT,
		}
		#endregion // Enums Defined in Cypress

		#region Class Variabels

		private ListDictionary _inboxButtonMappings = new ListDictionary();
		private ListDictionary _queryButtonMappings = new ListDictionary();
		private ListDictionary _scanButtonMappings = new ListDictionary();

		private AxCYPRESSWEBUILib.AxCypressWebUI _queryOcx = null;
		private AxCYPRESSINBOXLib.AxCypressInbox _inboxOcx = null;
		private AxCYPRESSSCANLib.AxCypressScan _scanOcx = null;
		private ListDictionary _delegates = new ListDictionary();
		private string _lastQry = "";

		#endregion

		/// <summary>
		/// The last query criteria passed to DoQuery
		/// </summary>
		public string LastQuery
		{
			get
			{
				return _lastQry;
			}
		}

		#region CypressAdapter Constructors (accepting a AxHost)

		/// <summary>
		/// Default constructor is private because we need to control what control is wrapped
		/// </summary>
		private CypressAdapter()
		{
		}

		/// <summary>
		/// Construct a new instance of the CypressAdapter
		/// </summary>
		/// <param name="ocx">The Control to wrap (one of type CypressWebUI, CypressInbox, or CypressScan)</param>
		public CypressAdapter(AxHost ocx)
		{
			// on init, all the ocx objects were create with a dummy connect
			// string in the project setup tab. As soon as we have a connect
			// string, we need to overwrite the existing connect string property.
			//
			string connect = ClientLocator.GetCypressConnectionString();
			if (ocx is AxCYPRESSWEBUILib.AxCypressWebUI)
			{
				_queryOcx = (AxCYPRESSWEBUILib.AxCypressWebUI)ocx;
				_queryOcx.DocuVault = connect;
				_queryOcx.LogoffOnLeave = 1;
				_queryOcx.AllowCancelQuery = false;
				_queryOcx.ImageQuality = 1;	// Highest Quality
			}
			else if (ocx is AxCYPRESSINBOXLib.AxCypressInbox)
			{
				_inboxOcx = (AxCYPRESSINBOXLib.AxCypressInbox)ocx;
				_inboxOcx.DocuVault = connect;
				_inboxOcx.LogoffOnLeave = 1;
				//Description: Set a more frequent refresh of the items displayed in the Cypress tree
				// so that access is quicker when loading a new item in DV.
				// This interval is in minutes.
				//Date: May 27, 2008
				_inboxOcx.RefreshInterval = 2;
				_inboxOcx.ImageQuality = 1;	// Highest Quality
			}
			else if (ocx is AxCYPRESSSCANLib.AxCypressScan)
			{
				_scanOcx = (AxCYPRESSSCANLib.AxCypressScan)ocx;
				_scanOcx.DocuVault = connect;
				_scanOcx.LogoffOnLeave = 1;
				_scanOcx.EnableBatchLevelStamp = true;
				_scanOcx.EnableBatchRename = false;
			}
			Application.DoEvents();

			// Adding other buttons to the ListDictionary
			// Mapping from a merged list of button vals to the specific control button vals.
			_InitToolbarButtonMappings();
		}

		#endregion CypressAdapter Constructors

		#region Public wrapper functions (Event Handlers)

		/// <summary>
		/// Returns an enum indicating what type of Cypress control wrapped
		/// Will be none if something like a dialog window is displaing in the
		/// Document Management form instead.
		/// </summary>
		/// <returns></returns>
		public CypressControlTypes GetControlType()
		{
			if (_inboxOcx != null)
			{
				return CypressControlTypes.Inbox;
			}

			if (_queryOcx != null)
			{
				return CypressControlTypes.Query;
			}

			if (_scanOcx != null)
			{
				return CypressControlTypes.Scan;
			}

			return CypressControlTypes.None;
		}

		public event AfterDocumentChangeEventHandler AfterDocumentChange
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.AfterDocumentChange +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterDocumentChangeEventHandler(InboxAfterDocumentChange);
					// Install sender delegate handler
					_delegates.Add("AfterDocumentChange", value);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.AfterDocumentChange +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterDocumentChangeEventHandler(QueryAfterDocumentChange);
					// Install sender delegate handler
					_delegates.Add("AfterDocumentChange", value);
				}
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.AfterDocumentChange -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterDocumentChangeEventHandler(InboxAfterDocumentChange);
					// Remove the delegate handler
					_delegates.Remove("AfterDocumentChange");
				}
				else if (_queryOcx != null)
				{
					_queryOcx.AfterDocumentChange -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterDocumentChangeEventHandler(QueryAfterDocumentChange);
					// Remove the delegate handler
					_delegates.Remove("AfterDocumentChange");
				}
			}
		}

		public event AfterPageChangeEventHandler AfterPageChange
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.AfterPageChange +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterPageChangeEventHandler(InboxAfterPageChange);
					// Install sender delegate handler
					_delegates.Add("AfterPageChange", value);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.AfterPageChange +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterPageChangeEventHandler(QueryAfterPageChange);
					// Install sender delegate handler
					_delegates.Add("AfterPageChange", value);
				}
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.AfterPageChange -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterPageChangeEventHandler(InboxAfterPageChange);
					_delegates.Remove("AfterPageChange");
				}
				else if (_queryOcx != null)
				{
					_queryOcx.AfterPageChange -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterPageChangeEventHandler(QueryAfterPageChange);
					_delegates.Remove("AfterPageChange");
				}
			}
		}

		public event BeforeDocumentChangeEventHandler BeforeDocumentChange
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.BeforeDocumentChange +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_BeforeDocumentChangeEventHandler(InboxBeforeDocumentChange);
					// Install sender delegate handler
					_delegates.Add("BeforeDocumentChange", value);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.BeforeDocumentChange +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_BeforeDocumentChangeEventHandler(QueryBeforeDocumentChange);
					// Install sender delegate handler
					_delegates.Add("BeforeDocumentChange", value);
				}
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.BeforeDocumentChange -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_BeforeDocumentChangeEventHandler(InboxBeforeDocumentChange);
					// Remove the delegate handler
					_delegates.Remove("BeforeDocumentChange");
				}
				else if (_queryOcx != null)
				{
					_queryOcx.BeforeDocumentChange -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_BeforeDocumentChangeEventHandler(QueryBeforeDocumentChange);
					// Remove the delegate handler
					_delegates.Remove("BeforeDocumentChange");
				}
			}
		}

		public event OnButtonClickedEventHandler OnButtonClicked
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnButtonClicked +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnButtonClickedEventHandler(InboxOnButtonClicked);
				}
				else if (_scanOcx != null)
				{
					_scanOcx.OnButtonClicked +=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnButtonClickedEventHandler(ScanOnButtonClicked);
				}
				else
				{
					_queryOcx.OnButtonClicked +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnButtonClickedEventHandler(QueryOnButtonClicked);
				}
				// Install sender delegate handler
				_delegates.Add("OnButtonClicked", value);
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnButtonClicked -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnButtonClickedEventHandler(InboxOnButtonClicked);
				}
				else if (_scanOcx != null)
				{
					_scanOcx.OnButtonClicked -=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnButtonClickedEventHandler(ScanOnButtonClicked);
				}
				else
				{
					_queryOcx.OnButtonClicked -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnButtonClickedEventHandler(QueryOnButtonClicked);
				}
				// Remove the delegate handler
				_delegates.Remove("OnButtonClicked");
			}
		}

		public event OnEmailEventHandler OnEmail
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnEmail +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnEmailEventHandler(InboxOnEmail);
					// Install sender delegate handler
					_delegates.Add("OnEmail", value);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnEmail +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnEmailEventHandler(QueryOnEmail);
					// Install sender delegate handler
					_delegates.Add("OnEmail", value);
				}
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnEmail -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnEmailEventHandler(InboxOnEmail);
					_delegates.Remove("OnEmail");
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnEmail -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnEmailEventHandler(QueryOnEmail);
					_delegates.Remove("OnEmail");
				}
			}
		}

		public event OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnInactiveStampDblClicked +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampDblClickedEventHandler(InboxOnInactiveStampDblClicked);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnInactiveStampDblClicked +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler(QueryOnInactiveStampDblClicked);
				}
				else if (_scanOcx != null)
				{
					_scanOcx.OnInactiveStampDblClicked +=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampDblClickedEventHandler(ScanOnInactiveStampDblClicked);
				}
				_delegates.Add("OnInactiveStampDblClicked", value);
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnInactiveStampDblClicked -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampDblClickedEventHandler(InboxOnInactiveStampDblClicked);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnInactiveStampDblClicked -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler(QueryOnInactiveStampDblClicked);
				}
				else if (_scanOcx != null)
				{
					_scanOcx.OnInactiveStampDblClicked -=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampDblClickedEventHandler(ScanOnInactiveStampDblClicked);
				}
				_delegates.Remove("OnInactiveStampDblClicked");
			}
		}

		public event OnInactiveStampClickedEventHandler OnInactiveStampClicked
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnInactiveStampClicked +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampClickedEventHandler(InboxOnInactiveStampClicked);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnInactiveStampClicked +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampClickedEventHandler(QueryOnInactiveStampClicked);
				}
				else if (_scanOcx != null)
				{
					_scanOcx.OnInactiveStampClicked +=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampClickedEventHandler(ScanOnInactiveStampClicked);
				}
				_delegates.Add("OnInactiveStampClicked", value);
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnInactiveStampClicked -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampClickedEventHandler(InboxOnInactiveStampClicked);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnInactiveStampClicked -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampClickedEventHandler(QueryOnInactiveStampClicked);
				}
				else if (_scanOcx != null)
				{
					_scanOcx.OnInactiveStampClicked -=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampClickedEventHandler(ScanOnInactiveStampClicked);
				}
				_delegates.Remove("OnInactiveStampClicked");
			}
		}

		public event OnStampAllowedEventHandler OnStampAllowed
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnStampAllowed +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampAllowedEventHandler(InboxOnStampAllowed);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnStampAllowed +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampAllowedEventHandler(QueryOnStampAllowed);
				}
				else if (_scanOcx != null)
				{
					_scanOcx.OnStampAllowed +=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnStampAllowedEventHandler(ScanOnStampAllowed);
				}
				_delegates.Add("OnStampAllowed", value);
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnStampAllowed -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampAllowedEventHandler(InboxOnStampAllowed);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnStampAllowed -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampAllowedEventHandler(QueryOnStampAllowed);
				}
				else if (_scanOcx != null)
				{
					_scanOcx.OnStampAllowed -=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnStampAllowedEventHandler(ScanOnStampAllowed);
				}
				_delegates.Remove("OnStampAllowed");
			}
		}

		public event OnFaxEventHandler OnFax
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnFax +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnFaxEventHandler(InboxOnFax);
					// Install sender delegate handler
					_delegates.Add("OnFax", value);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnFax +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnFaxEventHandler(QueryOnFax);
					// Install sender delegate handler
					_delegates.Add("OnFax", value);
				}
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnFax -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnFaxEventHandler(InboxOnFax);
					// Remove the delegate handler
					_delegates.Remove("OnFax");
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnFax -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnFaxEventHandler(QueryOnFax);
					// Remove the delegate handler
					_delegates.Remove("OnFax");
				}
			}
		}

		public event OnPrintEventHandler OnPrint
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnPrint +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnPrintEventHandler(InboxOnPrint);
					// Install sender delegate handler
					_delegates.Add("OnPrint", value);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnPrint +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnPrintEventHandler(QueryOnPrint);
					// Install sender delegate handler
					_delegates.Add("OnPrint", value);
				}
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnPrint -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnPrintEventHandler(InboxOnPrint);
					// Remove the delegate handler
					_delegates.Remove("OnPrint");
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnPrint -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnPrintEventHandler(QueryOnPrint);
					// Remove the delegate handler
					_delegates.Remove("OnPrint");
				}
			}
		}

		public event OnRouteEventHandler OnRoute
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnRoute +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnRouteEventHandler(InboxOnRoute);
					// Install sender delegate handler
					_delegates.Add("OnRoute", value);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnRoute +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnRouteEventHandler(QueryOnRoute);
					// Install sender delegate handler
					_delegates.Add("OnRoute", value);
				}
				else
				{
					_scanOcx.OnRoute +=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnRouteEventHandler(ScanOnRoute);
					// Install sender delegate handler
					_delegates.Add("OnRoute", value);
				}
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnRoute -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnRouteEventHandler(InboxOnRoute);
					// Remove the delegate handler
					_delegates.Remove("OnRoute");
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnRoute -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnRouteEventHandler(QueryOnRoute);
					// Remove the delegate handler
					_delegates.Remove("OnRoute");
				}
				else
				{
					_scanOcx.OnRoute -=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnRouteEventHandler(ScanOnRoute);
					// Remove the delegate handler
					_delegates.Remove("OnRoute");
				}
			}
		}

		public event OnSelectionChangedEventHandler OnSelectionChanged
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnSelectionChanged +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnSelectionChangedEventHandler(InboxOnSelectionChanged);
					// Install sender delegate handler
					_delegates.Add("OnSelectionChanged", value);
				}
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnSelectionChanged -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnSelectionChangedEventHandler(InboxOnSelectionChanged);
					// Remove the delegate handler
					_delegates.Remove("OnSelectionChanged");
				}
			}
		}

		public event OnStampActivateEventHandler OnStampActivate
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnStampActivate +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampActivateEventHandler(InboxOnStampActivate);
					// Install sender delegate handler
					_delegates.Add("OnStampActivate", value);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnStampActivate +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampActivateEventHandler(QueryOnStampActivate);
					// Install sender delegate handler
					_delegates.Add("OnStampActivate", value);
				}
				else
				{
					_scanOcx.OnStampActivate +=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnStampActivateEventHandler(ScanOnStampActivate);
					// Install sender delegate handler
					_delegates.Add("OnStampActivate", value);
				}
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.OnStampActivate -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampActivateEventHandler(InboxOnStampActivate);
					// Remove the delegate handler
					_delegates.Remove("OnStampActivate");
				}
				else if (_queryOcx != null)
				{
					_queryOcx.OnStampActivate -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampActivateEventHandler(QueryOnStampActivate);
					// Remove the delegate handler
					_delegates.Remove("OnStampActivate");
				}
				else
				{
					_scanOcx.OnStampActivate -=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnStampActivateEventHandler(ScanOnStampActivate);
					// Remove the delegate handler
					_delegates.Remove("OnStampActivate");
				}
			}
		}

		public event AfterBatchChangeEventHandler AfterBatchChange
		{
			add
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterBatchChange +=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchChangeEventHandler(ScanAfterBatchChange);
					// Install sender delegate handler
					_delegates.Add("AfterBatchChange", value);
				}
			}
			remove
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterBatchChange -=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchChangeEventHandler(ScanAfterBatchChange);
					//Remove the delegate handler
					_delegates.Remove("AfterBatchChange");
				}
			}
		}

		public event AfterBatchPageChangeEventHandler AfterBatchPageChange
		{
			add
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterPageChange +=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageChangeEventHandler(ScanAfterBatchPageChange);
					// Install sender delegate handler
					_delegates.Add("AfterBatchPageChange", value);
				}
			}
			remove
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterPageChange -=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageChangeEventHandler(ScanAfterBatchPageChange);
					// Remove the delegate handler
					_delegates.Remove("AfterBatchPageChange");
				}
			}
		}

		public event BeforeBatchChangeEventHandler BeforeBatchChange
		{
			add
			{
				if (_scanOcx != null)
				{
					_scanOcx.BeforeBatchChange +=
						new AxCYPRESSSCANLib._DCypressScanEvents_BeforeBatchChangeEventHandler(ScanBeforeBatchChange);
					// Install sender delegate handler
					_delegates.Add("BeforeBatchChange", value);
				}
			}
			remove
			{
				if (_scanOcx != null)
				{
					_scanOcx.BeforeBatchChange -=
						new AxCYPRESSSCANLib._DCypressScanEvents_BeforeBatchChangeEventHandler(ScanBeforeBatchChange);
					//Remove the delegate handler
					_delegates.Remove("BeforeBatchChange");
				}
			}
		}

		public event OnReleaseEventHandler OnRelease
		{
			add
			{
				if (_scanOcx != null)
				{
					_scanOcx.OnRelease +=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnReleaseEventHandler(ScanOnRelease);
					// Install sender delegate handler
					_delegates.Add("OnRelease", value);
				}
			}
			remove
			{
				if (_scanOcx != null)
				{
					_scanOcx.OnRelease -=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnReleaseEventHandler(ScanOnRelease);
					// Remove the delegate handler
					_delegates.Remove("OnRelease");
				}
			}
		}

		public event RequestActivatingStampEventHandler RequestActivatingStamp
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.RequestActivatingStamp +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_RequestActivatingStampEventHandler(InboxRequestActivatingStamp);
					// Install sender delegate handler
					_delegates.Add("RequestActivatingStamp", value);
				}
				else if (_queryOcx != null)
				{
					_queryOcx.RequestActivatingStamp +=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_RequestActivatingStampEventHandler(QueryRequestActivatingStamp);
					// Install sender delegate handler
					_delegates.Add("RequestActivatingStamp", value);
				}
				else
				{
					_scanOcx.RequestActivatingStamp +=
						new AxCYPRESSSCANLib._DCypressScanEvents_RequestActivatingStampEventHandler(ScanRequestActivatingStamp);
					// Install sender delegate handler
					_delegates.Add("RequestActivatingStamp", value);
				}
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.RequestActivatingStamp -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_RequestActivatingStampEventHandler(InboxRequestActivatingStamp);
					// Remove the delegate handler
					_delegates.Remove("RequestActivatingStamp");
				}
				else if (_queryOcx != null)
				{
					_queryOcx.RequestActivatingStamp -=
						new AxCYPRESSWEBUILib._DCypressWebUIEvents_RequestActivatingStampEventHandler(QueryRequestActivatingStamp);
					// Remove the delegate handler
					_delegates.Remove("RequestActivatingStamp");
				}
				else
				{
					_scanOcx.RequestActivatingStamp -=
						new AxCYPRESSSCANLib._DCypressScanEvents_RequestActivatingStampEventHandler(ScanRequestActivatingStamp);
					// Remove the delegate handler
					_delegates.Remove("RequestActivatingStamp");
				}
			}
		}

		public event AfterPageCountChangedEventHandler AfterPageCountChanged
		{
			add
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterPageCntChanged +=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageCntChangedEventHandler(ScanAfterPageCountChanged);
					//Install sender delegate handler
					_delegates.Add("AfterPageCountChanged", value);
				}
			}
			remove
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterPageCntChanged -=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageCntChangedEventHandler(ScanAfterPageCountChanged);
					//Remove the delegate handler
					_delegates.Remove("AfterPageCountChanged");
				}
			}
		}

		public event BeforePageMovedEventHandler BeforePageMoved
		{
			add
			{
				if (_scanOcx != null)
				{
					_scanOcx.BeforePageMoved +=
						new AxCYPRESSSCANLib._DCypressScanEvents_BeforePageMovedEventHandler(ScanBeforePageMoved);
					//Install sender delegate handler
					_delegates.Add("BeforePageMoved", value);
				}
			}
			remove
			{
				if (_scanOcx != null)
				{
					_scanOcx.BeforePageMoved -=
						new AxCYPRESSSCANLib._DCypressScanEvents_BeforePageMovedEventHandler(ScanBeforePageMoved);
					//Remove the delegate handler
					_delegates.Remove("BeforePageMoved");
				}
			}
		}

		public event AfterPageMovedEventHandler AfterPageMoved
		{
			add
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterPageMoved +=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageMovedEventHandler(ScanAfterPageMoved);
					//Install sender delegate handler
					_delegates.Add("AfterPageMoved", value);
				}
			}
			remove
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterPageMoved -=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageMovedEventHandler(ScanAfterPageMoved);
					//Remove the delegate handler
					_delegates.Remove("AfterPageMoved");
				}
			}
		}

		public event AfterDocStatusChangedEventHandler AfterDocStatusChanged
		{
			add
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterBatchStatusChanged +=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchStatusChangedEventHandler(ScanAfterDocStatusChanged);
					//Install sender delegate handler
					_delegates.Add("AfterDocStatusChanged", value);
				}
			}
			remove
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterBatchStatusChanged -=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchStatusChangedEventHandler(ScanAfterDocStatusChanged);
					//Remove the delegate handler
					_delegates.Remove("AfterDocStatusChanged");
				}
			}
		}


		public event AfterBatchNameChangedEventHandler AfterBatchNameChanged
		{
			add
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterBatchNameChanged +=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchNameChangedEventHandler(ScanAfterBatchNameChanged);
					//Install sender delegate handler
					_delegates.Add("AfterBatchNameChanged", value);
				}
			}
			remove
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterBatchNameChanged -=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchNameChangedEventHandler(ScanAfterBatchNameChanged);
					//Remove the delegate handler
					_delegates.Remove("AfterBatchNameChanged");
				}
			}
		}

		public event AfterTicketViewChangeEventHandler AfterTicketViewChange
		{
			add
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.AfterTicketViewChange +=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterTicketViewChangeEventHandler(InboxAfterTicketViewChange);
					//Install sender delegate handler
					_delegates.Add("AfterTicketViewChange", value);
				}
			}
			remove
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.AfterTicketViewChange -=
						new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterTicketViewChangeEventHandler(InboxAfterTicketViewChange);
					//Remove the delegate handler
					_delegates.Remove("AfterTicketViewChange");
				}
			}
		}

		public event AfterPageViewChangeEventHandler AfterPageViewChange
		{
			add
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterPageViewChange +=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageViewChangeEventHandler(ScanAfterPageViewChange);
					//Install sender delegate handler
					_delegates.Add("AfterPageViewChange", value);
				}
			}
			remove
			{
				if (_scanOcx != null)
				{
					_scanOcx.AfterPageViewChange -=
						new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageViewChangeEventHandler(ScanAfterPageViewChange);
					//Remove the delegate handler
					_delegates.Remove("AfterPageViewChange");
				}
			}
		}

		public event OnSelChangedEventHandler OnSelChanged
		{
			add
			{
				if (_scanOcx != null)
				{
					_scanOcx.OnSelChanged +=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnSelChangedEventHandler(ScanOnSelChanged);
					//Install sender delegate handler
					_delegates.Add("OnSelChanged", value);
				}
			}
			remove
			{
				if (_scanOcx != null)
				{
					_scanOcx.OnSelChanged -=
						new AxCYPRESSSCANLib._DCypressScanEvents_OnSelChangedEventHandler(ScanOnSelChanged);
					//Remove the delegate handler
					_delegates.Remove("OnSelChanged");
				}
			}
		}

		#endregion

		#region Events Delegates and Get/Set Events

		#region Inbox Events, Delegates and Get/Set Event

		private void InboxAfterDocumentChange(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_AfterDocumentChangeEvent args)
		{
			AfterDocumentChangeEventHandler afterDocumentChangeEventHandler =
				(AfterDocumentChangeEventHandler)_delegates["AfterDocumentChange"];
			// Invoke the handler with the updated event class.
			afterDocumentChangeEventHandler(
				sender,
				new AfterDocumentChangeEventArgs(
				args.bsDBName, args.lDocID, false));
		}

		private void InboxAfterPageChange(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_AfterPageChangeEvent args)
		{
			AfterPageChangeEventHandler afterPageChangeEventHandler =
				(AfterPageChangeEventHandler)_delegates["AfterPageChange"];
			// Invoke the handler with the updated event class.
			afterPageChangeEventHandler(
				sender,
				new AfterPageChangeEventArgs(
				args.bsDBName, args.lDocID, args.lPageNum));
		}

		private void InboxBeforeDocumentChange(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_BeforeDocumentChangeEvent args)
		{
			BeforeDocumentChangeEventHandler beforeDocumentChangeEventHandler =
				(BeforeDocumentChangeEventHandler)_delegates["BeforeDocumentChange"];
			// Get Orig Inbox Property Handler Value
			BeforeDocumentChangeEventArgs beforeDocumentChangeEventArgs =
				new BeforeDocumentChangeEventArgs(args.bsDBName, args.lDocID, args.lCanCancel, args.pvlRetCode);
			// Invoke the handler with the updated event class.
			beforeDocumentChangeEventHandler(sender, beforeDocumentChangeEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = beforeDocumentChangeEventArgs.RetCode;
		}

		private void InboxOnButtonClicked(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_OnButtonClickedEvent args)
		{
			OnButtonClickedEventHandler onButtonClickedEventHandler =
				(OnButtonClickedEventHandler)(_delegates["OnButtonClicked"]);
			// Invoke Handler
			onButtonClickedEventHandler(sender, new OnButtonClickedEventArgs(_GetUnifiedButtonID(args.lButtonID)));
		}

		private void InboxOnEmail(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_OnEmailEvent args)
		{
			OnEmailEventHandler onEmailEventHandler =
				(OnEmailEventHandler)_delegates["OnEmail"];
			// Invoke the handler with the updated event class.
			OnEmailEventArgs onEmailEventArgs = new OnEmailEventArgs(args.pvRetCode);
			onEmailEventHandler(sender, onEmailEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvRetCode = onEmailEventArgs.RetCode;
		}

		private void InboxOnFax(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_OnFaxEvent args)
		{
			OnFaxEventHandler onFaxEventHandler =
				(OnFaxEventHandler)_delegates["OnFax"];
			//Invoke the handler with the updated event class.
			onFaxEventHandler(sender, new OnFaxEventArgs(args.pvlRetCode));
		}

		private void InboxOnPrint(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_OnPrintEvent args)
		{
			OnPrintEventHandler onPrintEventHandler =
				(OnPrintEventHandler)_delegates["OnPrint"];
			// Invoke the handler with the updated event class.
			OnPrintEventArgs onPrintEventArgs = new OnPrintEventArgs(args.pvRetCode);
			onPrintEventHandler(sender, onPrintEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvRetCode = onPrintEventArgs.RetCode;
		}

		private void InboxOnRoute(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_OnRouteEvent args)
		{
			OnRouteEventHandler onRouteEventHandler =
				(OnRouteEventHandler)_delegates["OnRoute"];
			// Invoke the handler with the updated event class.
			OnRouteEventArgs onRouteEventArgs = new OnRouteEventArgs(args.pvRetCode);
			onRouteEventHandler(sender, onRouteEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvRetCode = onRouteEventArgs.RetCode;
		}

		private void InboxOnStampActivate(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampActivateEvent args)
		{
			OnStampActivateEventHandler onStampActivateEventHandler =
				(OnStampActivateEventHandler)_delegates["OnStampActivate"];
			// Invoke the handler with the updated event class.
			OnStampActivateEventArgs onStampActivateEventArgs =
				new OnStampActivateEventArgs(args.bsDBName, args.lDocID, args.lStampType, args.pvlRetCode);
			onStampActivateEventHandler(sender, onStampActivateEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = onStampActivateEventArgs.RetCode;
		}

		private void InboxOnInactiveStampDblClicked(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampDblClickedEvent args)
		{
			OnInactiveStampDblClickedEventHandler onInactiveStampDblClickedEventHandler =
				(OnInactiveStampDblClickedEventHandler)_delegates["OnInactiveStampDblClicked"];
			// Invoke the handler with the updated event class.
			OnInactiveStampDblClickedEventArgs onInactiveStampDblClickedEventArgs =
				new OnInactiveStampDblClickedEventArgs(args.pvRetCode, args.lStampType);
			onInactiveStampDblClickedEventHandler(sender, onInactiveStampDblClickedEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvRetCode = onInactiveStampDblClickedEventArgs.RetCode;
		}

		private void InboxOnInactiveStampClicked(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampClickedEvent args)
		{
			OnInactiveStampClickedEventHandler onInactiveStampClickEventHandler =
				(OnInactiveStampClickedEventHandler)_delegates["OnInactiveStampClicked"];
			// Invoke the handler with the updated event class.
			OnInactiveStampClickedEventArgs onInactiveStampClickedEventArgs =
				new OnInactiveStampClickedEventArgs(args.pvlRetCode, args.lStampType);
			onInactiveStampClickEventHandler(sender, onInactiveStampClickedEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = onInactiveStampClickedEventArgs.RetCode;
		}

		private void InboxOnStampAllowed(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampAllowedEvent args)
		{
			OnStampAllowedEventHandler onStampAllowedEventHandler =
				(OnStampAllowedEventHandler)_delegates["OnStampAllowed"];
			// Invoke the handler with the updated event class.
			onStampAllowedEventHandler(sender, new OnStampAllowedEventArgs(args.lStampAllowed));
		}

		private void InboxOnSelectionChanged(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_OnSelectionChangedEvent args)
		{
			OnSelectionChangedEventHandler onSelectionChangedEventHandler =
				(OnSelectionChangedEventHandler)_delegates["OnSelectionChanged"];
			// Invoke the handler with the updated event class.
			onSelectionChangedEventHandler(
				sender,
				new OnSelectionChangedEventArgs(
				args.lCurrSelType, args.bsDBName, args.lDocID));
		}

		private void InboxRequestActivatingStamp(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_RequestActivatingStampEvent args)
		{
			RequestActivatingStampEventHandler requestActivatingStampEventHandler =
				(RequestActivatingStampEventHandler)_delegates["RequestActivatingStamp"];
			// Invoke the handler with the updated event class.
			RequestActivatingStampArgs requestActivatingStampArgs =
				new RequestActivatingStampArgs(args.lStampType, args.pvlRetCode);
			requestActivatingStampEventHandler(sender, requestActivatingStampArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = requestActivatingStampArgs.RetCode;
		}

		private void InboxAfterTicketViewChange(
			object sender,
			AxCYPRESSINBOXLib._DCypressInboxEvents_AfterTicketViewChangeEvent args)
		{
			AfterTicketViewChangeEventHandler afterTicketViewChangeEventHandler =
				(AfterTicketViewChangeEventHandler)_delegates["AfterTicketViewChange"];
			// Invoke the handler with the updated event class.
			afterTicketViewChangeEventHandler(sender, new AfterTicketViewChangeEventArgs(args.lViewType));
		}
		#endregion

		#region Query Events, Delegates and Get/Set Event

		private void QueryAfterDocumentChange(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterDocumentChangeEvent args)
		{
			AfterDocumentChangeEventHandler afterDocumentChangeEventHandler =
				(AfterDocumentChangeEventHandler)_delegates["AfterDocumentChange"];
			// Invoke the handler with the updated event class.
			afterDocumentChangeEventHandler(sender,
				new AfterDocumentChangeEventArgs(
				args.bsDBName, args.lDocID, false));
		}

		private void QueryAfterPageChange(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterPageChangeEvent args)
		{
			AfterPageChangeEventHandler afterPageChangeEventHandler =
				(AfterPageChangeEventHandler)_delegates["AfterPageChange"];
			// Invoke the handler with the updated event class.
			afterPageChangeEventHandler(
				sender,
				new AfterPageChangeEventArgs(
				args.bsDBName, args.lDocID, args.lPageNum));
		}

		private void QueryBeforeDocumentChange(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_BeforeDocumentChangeEvent args)
		{
			BeforeDocumentChangeEventHandler beforeDocumentChangeEventHandler =
				(BeforeDocumentChangeEventHandler)_delegates["BeforeDocumentChange"];
			// Get Orig Inbox Property Handler Value
			BeforeDocumentChangeEventArgs beforeDocumentChangeEventArgs =
				new BeforeDocumentChangeEventArgs(args.bsDBName,
				args.lDocID, args.lCanCancel, args.pvlRetCode);
			// Invoke the handler with the updated event class.
			beforeDocumentChangeEventHandler(sender, beforeDocumentChangeEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = beforeDocumentChangeEventArgs.RetCode;
		}

		private void QueryOnButtonClicked(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_OnButtonClickedEvent args)
		{
			OnButtonClickedEventHandler onButtonClickedEventHandler =
				(OnButtonClickedEventHandler)(_delegates["OnButtonClicked"]);
			// Invoke Handler
			onButtonClickedEventHandler(sender, new OnButtonClickedEventArgs(_GetUnifiedButtonID(args.lButtonID)));
		}

		private void QueryOnEmail(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_OnEmailEvent args)
		{
			OnEmailEventHandler onEmailEventHandler =
				(OnEmailEventHandler)_delegates["OnEmail"];
			// Invoke the handler with the updated event class.
			OnEmailEventArgs onEmailEventArgs = new OnEmailEventArgs(args.pvRetCode);
			onEmailEventHandler(sender, onEmailEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvRetCode = onEmailEventArgs.RetCode;
		}

		private void QueryOnFax(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_OnFaxEvent args)
		{
			OnFaxEventHandler onFaxEventHandler =
				(OnFaxEventHandler)_delegates["OnFax"];
			//Invoke the handler with the updated event class.
			onFaxEventHandler(sender, new OnFaxEventArgs(args.pvlRetCode));
		}

		private void QueryOnPrint(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_OnPrintEvent args)
		{
			OnPrintEventHandler onPrintEventHandler =
				(OnPrintEventHandler)_delegates["OnPrint"];
			// Invoke the handler with the updated event class.
			OnPrintEventArgs onPrintEventArgs = new OnPrintEventArgs(args.pvRetCode);
			onPrintEventHandler(sender, onPrintEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvRetCode = onPrintEventArgs.RetCode;
		}

		private void QueryOnRoute(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_OnRouteEvent args)
		{
			OnRouteEventHandler onRouteEventHandler =
				(OnRouteEventHandler)_delegates["OnRoute"];
			// Invoke the handler with the updated event class.
			OnRouteEventArgs onRouteEventArgs = new OnRouteEventArgs(args.pvRetCode);
			onRouteEventHandler(sender, onRouteEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvRetCode = onRouteEventArgs.RetCode;
		}

		private void QueryOnStampActivate(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampActivateEvent args)
		{
			OnStampActivateEventHandler onStampActivateEventHandler =
				(OnStampActivateEventHandler)_delegates["OnStampActivate"];
			// Invoke the handler with the updated event class.
			OnStampActivateEventArgs onStampActivateEventArgs =
				new OnStampActivateEventArgs(args.bsDBName, args.lDocID, args.lStampType, args.pvlRetCode);
			onStampActivateEventHandler(sender, onStampActivateEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = onStampActivateEventArgs.RetCode;
		}

		private void QueryOnInactiveStampDblClicked(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampDblClickedEvent args)
		{
			OnInactiveStampDblClickedEventHandler inactiveStampDblClickedEventHandler =
				(OnInactiveStampDblClickedEventHandler)_delegates["OnInactiveStampDblClicked"];
			// Invoke the handler with the updated event class.
			OnInactiveStampDblClickedEventArgs inactiveStampDblClickedEventArgs =
				new OnInactiveStampDblClickedEventArgs(args.pvlRetCode, args.lStampType);
			inactiveStampDblClickedEventHandler(sender, inactiveStampDblClickedEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = inactiveStampDblClickedEventArgs.RetCode;
		}

		private void QueryOnInactiveStampClicked(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampClickedEvent args)
		{
			OnInactiveStampClickedEventHandler onInactiveStampClickEventHandler =
				(OnInactiveStampClickedEventHandler)_delegates["OnInactiveStampClicked"];
			// Invoke the handler with the updated event class.
			OnInactiveStampClickedEventArgs onInactiveStampClickedEventArgs =
				new OnInactiveStampClickedEventArgs(args.pvlRetCode, args.lStampType);
			onInactiveStampClickEventHandler(sender, onInactiveStampClickedEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = onInactiveStampClickedEventArgs.RetCode;
		}

		private void QueryOnStampAllowed(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampAllowedEvent args)
		{
			OnStampAllowedEventHandler onStampAllowedEventHandler =
				(OnStampAllowedEventHandler)_delegates["OnStampAllowed"];
			// Invoke the handler with the updated event class.
			onStampAllowedEventHandler(sender, new OnStampAllowedEventArgs(args.lStampAllowed));
		}

		private void QueryRequestActivatingStamp(
			object sender,
			AxCYPRESSWEBUILib._DCypressWebUIEvents_RequestActivatingStampEvent args)
		{
			RequestActivatingStampEventHandler requestActivatingStampEventHandler =
				(RequestActivatingStampEventHandler)_delegates["RequestActivatingStamp"];
			// Invoke the handler with the updated event class.
			RequestActivatingStampArgs requestActivatingStampArgs =
				new RequestActivatingStampArgs(args.lStampType, args.pvlRetCode);
			requestActivatingStampEventHandler(sender, requestActivatingStampArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = requestActivatingStampArgs.RetCode;
		}
		#endregion

		#region Scan Events, Delegates and Get/Set Event

		private void ScanOnButtonClicked(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_OnButtonClickedEvent args)
		{
			OnButtonClickedEventHandler onButtonClickedEventHandler =
				(OnButtonClickedEventHandler)(_delegates["OnButtonClicked"]);
			// Invoke Handler
			onButtonClickedEventHandler(sender, new OnButtonClickedEventArgs(_GetUnifiedButtonID(args.lButtonID)));
		}

		private void ScanAfterBatchChange(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchChangeEvent args)
		{
			AfterBatchChangeEventHandler afterBatchChangeEventHandler =
				(AfterBatchChangeEventHandler)_delegates["AfterBatchChange"];
			// Invoke the handler with the updated event class.
			afterBatchChangeEventHandler(
				sender,
				new AfterBatchChangeEventArgs(
				args.bsDBName, args.lBatchID));
		}

		private void ScanAfterBatchPageChange(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_AfterPageChangeEvent args)
		{
			AfterBatchPageChangeEventHandler afterBatchPageChangeEventHandler =
				(AfterBatchPageChangeEventHandler)_delegates["AfterBatchPageChange"];
			// Invoke the handler with the updated event class.
			afterBatchPageChangeEventHandler(
				sender,
				new AfterBatchPageChangeEventArgs(
				args.bsDBName, args.lBatchID, args.lDispPageNum, args.lLogPageNum));
		}

		private void ScanBeforeBatchChange(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_BeforeBatchChangeEvent args)
		{
			BeforeBatchChangeEventHandler beforeBatchChangeEventHandler =
				(BeforeBatchChangeEventHandler)_delegates["BeforeBatchChange"];
			// Get Orig Inbox Property Handler Value
			BeforeBatchChangeEventArgs beforeBatchChangeEventArgs =
				new BeforeBatchChangeEventArgs(args.bsDBName, args.lBatchID,
				args.lCancelable, args.pvlRetCode);
			// Invoke the handler with the updated event class.
			beforeBatchChangeEventHandler(sender, beforeBatchChangeEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = beforeBatchChangeEventArgs.RetCode;
		}

		private void ScanOnRelease(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_OnReleaseEvent args)
		{
			OnReleaseEventHandler onReleaseEventHandler =
				(OnReleaseEventHandler)_delegates["OnRelease"];
			//Invoke the handler with the updated event class.
			onReleaseEventHandler(sender, new OnReleaseEventArgs(args.pvlRetCode));
		}

		private void ScanOnInactiveStampDblClicked(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampDblClickedEvent args)
		{
			OnInactiveStampDblClickedEventHandler inactiveStampDblClickedEventHandler =
				(OnInactiveStampDblClickedEventHandler)_delegates["OnInactiveStampDblClicked"];
			// Invoke the handler with the updated event class.
			OnInactiveStampDblClickedEventArgs inactiveStampDblClickedEventArgs =
				new OnInactiveStampDblClickedEventArgs(args.pvlRetCode, args.lStampType);
			inactiveStampDblClickedEventHandler(sender, inactiveStampDblClickedEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = inactiveStampDblClickedEventArgs.RetCode;
		}

		private void ScanOnInactiveStampClicked(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampClickedEvent args)
		{
			OnInactiveStampClickedEventHandler onInactiveStampClickEventHandler =
				(OnInactiveStampClickedEventHandler)_delegates["OnInactiveStampClicked"];
			// Invoke the handler with the updated event class.
			OnInactiveStampClickedEventArgs onInactiveStampClickedEventArgs =
				new OnInactiveStampClickedEventArgs(args.pvlRetCode, args.lStampType);
			onInactiveStampClickEventHandler(sender, onInactiveStampClickedEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = onInactiveStampClickedEventArgs.RetCode;
		}

		private void ScanOnRoute(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_OnRouteEvent args)
		{
			OnRouteEventHandler onRouteEventHandler =
				(OnRouteEventHandler)_delegates["OnRoute"];
			// Invoke the handler with the updated event class.
			OnRouteEventArgs onRouteEventArgs = new OnRouteEventArgs(args.pvlRetCode);
			onRouteEventHandler(sender, onRouteEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = onRouteEventArgs.RetCode;
		}

		private void ScanOnStampAllowed(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_OnStampAllowedEvent args)
		{
			OnStampAllowedEventHandler onStampAllowedEventHandler =
				(OnStampAllowedEventHandler)_delegates["OnStampAllowed"];
			// Invoke the handler with the updated event class.
			onStampAllowedEventHandler(sender, new OnStampAllowedEventArgs(args.lStampAllowed));
		}

		private void ScanOnStampActivate(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_OnStampActivateEvent args)
		{
			OnStampActivateEventHandler onStampActivateEventHandler =
				(OnStampActivateEventHandler)_delegates["OnStampActivate"];
			// Invoke the handler with the updated event class.
			OnStampActivateEventArgs onStampActivateEventArgs =
				new OnStampActivateEventArgs(args.bsDBName, args.lBatchID, args.lStampType, args.pvlRetCode);
			onStampActivateEventHandler(sender, onStampActivateEventArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = onStampActivateEventArgs.RetCode;
		}

		private void ScanRequestActivatingStamp(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_RequestActivatingStampEvent args)
		{
			RequestActivatingStampEventHandler requestActivatingStampEventHandler =
				(RequestActivatingStampEventHandler)_delegates["RequestActivatingStamp"];
			// Invoke the handler with the updated event class.
			RequestActivatingStampArgs requestActivatingStampArgs =
				new RequestActivatingStampArgs(args.lStampType, args.pvlRetCode);
			requestActivatingStampEventHandler(sender, requestActivatingStampArgs);
			// Set new pvlRetCode value from Event Handler
			args.pvlRetCode = requestActivatingStampArgs.RetCode;
		}

		private void ScanAfterPageCountChanged(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_AfterPageCntChangedEvent args)
		{
			AfterPageCountChangedEventHandler afterPageCountChangedEventHandler =
				(AfterPageCountChangedEventHandler)_delegates["AfterPageCountChanged"];
			// Invoke the handler with the updated event class.
			afterPageCountChangedEventHandler(sender,
				new AfterPageCountChangedEventArgs(
				args.bsDBName, args.lBatchID, args.lPageCount));
		}

		private void ScanBeforePageMoved(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_BeforePageMovedEvent args)
		{
			BeforePageMovedEventHandler beforePageMovedEventHandler =
				(BeforePageMovedEventHandler)_delegates["BeforePageMoved"];
			// Invoke the handler with the updated event class.
			beforePageMovedEventHandler(
				sender,
				new BeforePageMovedEventArgs(
				args.bsDBName, args.lBatchID));
		}

		private void ScanAfterPageMoved(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_AfterPageMovedEvent args)
		{
			AfterPageMovedEventHandler afterPageMovedEventHandler =
				(AfterPageMovedEventHandler)_delegates["AfterPageMoved"];
			// Invoke the handler with the updated event class.
			afterPageMovedEventHandler(
				sender,
				new AfterPageMovedEventArgs(
				args.bsDBName, args.lBatchID));
		}

		private void ScanAfterDocStatusChanged(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchStatusChangedEvent args)
		{
			AfterDocStatusChangedEventHandler afterDocStatusChangedEventHandler =
				(AfterDocStatusChangedEventHandler)_delegates["AfterDocStatusChanged"];
			// Invoke the handler with the updated event class.
			afterDocStatusChangedEventHandler(
				sender,
				new AfterDocStatusChangedEventArgs(
				args.bsDBName, args.lBatchID, args.lBatchStatus));
		}

		private void ScanAfterBatchNameChanged(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchNameChangedEvent args)
		{
			AfterBatchNameChangedEventHandler afterBatchNameChangedEventHandler =
				(AfterBatchNameChangedEventHandler)_delegates["AfterBatchNameChanged"];
			// Invoke the handler with the updated event class.
			afterBatchNameChangedEventHandler(
				sender,
				new AfterBatchNameChangedEventArgs(
				args.bsDBName, args.lBatchID));
		}

		private void ScanAfterPageViewChange(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_AfterPageViewChangeEvent args)
		{
			AfterPageViewChangeEventHandler afterPageViewChangeEventHandler =
				(AfterPageViewChangeEventHandler)_delegates["AfterPageViewChange"];
			// Invoke the handler with the updated event class.
			afterPageViewChangeEventHandler(sender, new AfterPageViewChangeEventArgs(args.lPageView));
		}

		private void ScanOnSelChanged(
			object sender,
			AxCYPRESSSCANLib._DCypressScanEvents_OnSelChangedEvent args)
		{
			OnSelChangedEventHandler onSelChangedEventHandler =
				(OnSelChangedEventHandler)_delegates["OnSelChanged"];
			// Invoke the handler with the updated event class.
			onSelChangedEventHandler(sender, new OnSelChangedEventArgs((CypressAdapter.ScanTreeItemType)(args.lItem)));
		}

		#endregion
		#endregion

		#region Private CypressAdapter Functions

		/// <summary>
		/// Adding other buttons to the ListDictionary
		/// Mapping from a merged list of button vals to the specific control button vals.
		/// </summary>
		private void _InitToolbarButtonMappings()
		{

			// Inbox
			_inboxButtonMappings.Add((int)ToolbarButtonVals.PageFirst, 0);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.PagePrevious, 1);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.PageNext, 2);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.PageLast, 3);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.ZoomIn, 4);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.ZoomOut, 5);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.Zoom, 6);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.Rotate, 7);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.StickyNote, 8);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.FindText, 9);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.LaunchApp, 10);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.Monarch, 11);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.Print, 12);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.Email, 13);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.Fax, 14);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.SendTo, 15); // fax or email
			_inboxButtonMappings.Add((int)ToolbarButtonVals.Logon, 16);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.CodingPane, 101);
			_inboxButtonMappings.Add((int)ToolbarButtonVals.Help, 17);

			// Query
			_queryButtonMappings.Add((int)ToolbarButtonVals.PageFirst, 0);
			_queryButtonMappings.Add((int)ToolbarButtonVals.PagePrevious, 1);
			_queryButtonMappings.Add((int)ToolbarButtonVals.PageNext, 2);
			_queryButtonMappings.Add((int)ToolbarButtonVals.PageLast, 3);
			_queryButtonMappings.Add((int)ToolbarButtonVals.ZoomIn, 4);
			_queryButtonMappings.Add((int)ToolbarButtonVals.ZoomOut, 5);
			_queryButtonMappings.Add((int)ToolbarButtonVals.Zoom, 6);
			_queryButtonMappings.Add((int)ToolbarButtonVals.ToHitPage, 7);
			_queryButtonMappings.Add((int)ToolbarButtonVals.Rotate, 8);
			_queryButtonMappings.Add((int)ToolbarButtonVals.StickyNote, 9);
			_queryButtonMappings.Add((int)ToolbarButtonVals.FindText, 10);
			_queryButtonMappings.Add((int)ToolbarButtonVals.LaunchApp, 11);
			_queryButtonMappings.Add((int)ToolbarButtonVals.Monarch, 12);
			_queryButtonMappings.Add((int)ToolbarButtonVals.Print, 13);
			_queryButtonMappings.Add((int)ToolbarButtonVals.Email, 14);
			_queryButtonMappings.Add((int)ToolbarButtonVals.Fax, 15);
			_queryButtonMappings.Add((int)ToolbarButtonVals.SendTo, 16);
			_queryButtonMappings.Add((int)ToolbarButtonVals.Logon, 17);
			_queryButtonMappings.Add((int)ToolbarButtonVals.CodingPane, 101);
			_queryButtonMappings.Add((int)ToolbarButtonVals.Help, 18);
			_queryButtonMappings.Add((int)ToolbarButtonVals.DeleteDocument, 102);

			// scan
			_scanButtonMappings.Add((int)ToolbarButtonVals.NewBatch, 0);
			_scanButtonMappings.Add((int)ToolbarButtonVals.AddPage, 1);
			_scanButtonMappings.Add((int)ToolbarButtonVals.MoveLeft, 3);
			_scanButtonMappings.Add((int)ToolbarButtonVals.MoveRight, 4);
			_scanButtonMappings.Add((int)ToolbarButtonVals.DeletePage, 5);
			_scanButtonMappings.Add((int)ToolbarButtonVals.MovePage, 6);
			_scanButtonMappings.Add((int)ToolbarButtonVals.RotateLeft, 8);
			_scanButtonMappings.Add((int)ToolbarButtonVals.RotateRight, 9);
			_scanButtonMappings.Add((int)ToolbarButtonVals.InvertPage, 10);
			_scanButtonMappings.Add((int)ToolbarButtonVals.SavePage, 11);
			_scanButtonMappings.Add((int)ToolbarButtonVals.ZoomIn, 14);
			_scanButtonMappings.Add((int)ToolbarButtonVals.ZoomOut, 13);
			_scanButtonMappings.Add((int)ToolbarButtonVals.ZoomBox, 16);
			_scanButtonMappings.Add((int)ToolbarButtonVals.PageView, 18);
			_scanButtonMappings.Add((int)ToolbarButtonVals.TreeView, 19);
			_scanButtonMappings.Add((int)ToolbarButtonVals.ReleaseBatch, 21);
			_scanButtonMappings.Add((int)ToolbarButtonVals.SendTo, 22);
			_scanButtonMappings.Add((int)ToolbarButtonVals.CodingPane, 101);
			_scanButtonMappings.Add((int)ToolbarButtonVals.MoveToBatch, 23);
			_scanButtonMappings.Add((int)ToolbarButtonVals.SendToDV, 24);
			_scanButtonMappings.Add((int)ToolbarButtonVals.Logoff, 26);
			_scanButtonMappings.Add((int)ToolbarButtonVals.Help, 28);
		}/// _InitToolbarButtonMappings

		/// <summary>
		/// Throws exception based on error code
		/// </summary>
		/// <param name="retval">The error code</param>
		public static void ThrowExceptionForCypressError(CypressReturnCodes retval)
		{
			switch (retval)
			{
				case CypressReturnCodes.AccessDenied:
					throw new DmCypressAdapterException("Access was denied for using the database record.", retval);
				case CypressReturnCodes.Canceled:
					throw new DmCypressAdapterException("The method was canceled.", retval);
				case CypressReturnCodes.DatabaseError:
					throw new DmCypressAdapterException("An error occurred during the database transaction.", retval);
				case CypressReturnCodes.InvalidParam:
					throw new DmCypressAdapterException("The parameter(s) passed in is (are) invalid (wrong types, values etc.)", retval);
				case CypressReturnCodes.InvalidRetCode:
					throw new DmCypressAdapterException("Invalid return code.", retval);
				case CypressReturnCodes.StampNotFound:
					throw new DmCypressAdapterException("Could not find the specified stamp.", retval);
				case CypressReturnCodes.NotAllowed:
					throw new DmCypressAdapterException("This method is not allowed under current circumstance.", retval);
				case CypressReturnCodes.RecordNotFound:
					throw new DmCypressAdapterException("Could not find the required database record.", retval);
				case CypressReturnCodes.VariantConversionFailed:
					throw new DmCypressAdapterException("Failed to convert the VARIANT type.", retval);
				case CypressReturnCodes.InvalidImage:
					throw new DmCypressAdapterException("Invalid image.", retval);
				case CypressReturnCodes.Timeout:
					throw new DmCypressAdapterException("The operation timed out.", retval);
			}
		}

		private int _GetMappedButtonID(ToolbarButtonVals ButtonID)
		{

			object val;

			if (_inboxOcx != null)
			{
				val = _inboxButtonMappings[(int)ButtonID];
			}
			else if (_queryOcx != null)
			{
				val = _queryButtonMappings[(int)ButtonID];
			}
			else
			{
				val = _scanButtonMappings[(int)ButtonID];
			}

			if (val != null)
			{
				return (int)val;
			}
			return -1;
		}

		private ToolbarButtonVals _GetUnifiedButtonID(int cypressBtnId)
		{

			ListDictionary mapping = null;

			if (_inboxOcx != null)
			{
				mapping = _inboxButtonMappings;
			}
			else if (_queryOcx != null)
			{
				mapping = _queryButtonMappings;
			}
			else
			{
				mapping = _scanButtonMappings;
			}

			foreach (System.Collections.DictionaryEntry pair in mapping)
			{
				int nVal = Convert.ToInt32(pair.Value);
				if (nVal == cypressBtnId)
				{
					return (ToolbarButtonVals)pair.Key;
				}
			}

			return ToolbarButtonVals.None;
		}
		#endregion Private CypressAdapter Functions

		#region Public CypressCtrl Interface Specification (Methods, Properties, Events)

		/// <summary>
		/// Displays Cypress's about box
		/// </summary>
		public virtual void AboutBox()
		{
			if (_inboxOcx != null)
			{
				_inboxOcx.AboutBox();
			}
			else if (_queryOcx != null)
			{
				_queryOcx.AboutBox();
			}
		}

		/// <summary>
		/// Add a value to the navigator virtual home
		/// </summary>
		/// <param name="ddoc_dbase">Type of addition to the home. Currently Cypress only supports document</param>
		/// <param name="ddoc_id">The database Id of the document to add</param>
		/// <returns>Returns result of the add operation</returns>
		public virtual bool AddDocument(string ddoc_dbase, int ddoc_id)
		{
			if (_queryOcx != null)
				return _queryOcx.AddDocument(ddoc_dbase, ddoc_id, string.Empty);
			else
				return false;
		}

		/// <summary>
		/// Adds a document to Browser Tree.
		/// </summary>
		/// <param name="ddoc_dbase">Database containing document to be added to the Browser Tree.</param>
		/// <param name="ddoc_id">Document ID to be added to the Browser Tree.</param>
		/// <param name="title">Title to be added to the Browser Tree.</param>
		/// <returns></returns>
		public virtual bool AddDocument(string ddoc_dbase, int ddoc_id, string title)
		{
			if (_queryOcx != null)
				return _queryOcx.AddDocument(ddoc_dbase, ddoc_id, title);
			else
				return false;
		}

		/// <summary>
		/// Clears the stamp of any active document.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="DocID">Document ID.</param>
		/// <param name="StampType">Type of stamp to be included in the scan.</param>
		public virtual void ClearStamp(string DBName, int DocID, StampTypes StampType)
		{
			CypressReturnCodes retval;

			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.ClearStamp((string)DBName, (int)DocID, (int)StampType);
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.ClearStamp((string)DBName, (int)DocID, (int)StampType);
			}
			else
			{
				retval = (CypressReturnCodes)_scanOcx.ClearStamp((string)DBName, (int)DocID, (int)StampType);
			}

			if(retval != CypressReturnCodes.NotAllowed)
			{
				ThrowExceptionForCypressError(retval);
			}
		}

		/// <summary>
		/// Indexes the active document or page.
		/// </summary>
		/// <param name="indexKey">Index key</param>
		/// <param name="indexValue">Index value</param>
		/// <param name="pageOption">Page indexing option</param>
		public virtual void DoDataIndex(string indexKey, string indexValue, int pageOption)
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.DoDataIndex(indexKey, indexValue, pageOption);
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.DoDataIndex(indexKey, indexValue, pageOption);
			}

			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Does a batch of og_im_indexes calls of the _inboxOcx, _queryOcx or _scanOcx, based on
		/// the types of grouped indexes passed in.
		/// </summary>
		/// <param name="DBName"></param>
		/// <param name="DocID">Can be the DocID or BatchId, depending on the Indexes (indexes are grouped)</param>
		/// <param name="idxs">The indexes and index values</param>
		public void ClearAllIndexes(string DBName, int DocID, DMIndexes idxs)
		{
			if (idxs != null)
			{
				bool isdoc = (_inboxOcx != null || _queryOcx != null);
				foreach (string idx in idxs.Keys)
				{
					DMIndexValues idxv = (DMIndexValues)idxs[idx];

					foreach (object val in idxv)
					{
						if (isdoc)
						{
							ClearDocumentIndex(DBName, DocID, idx, val);
						}
						else
						{
							ClearBatchIndex(DBName, DocID, idx, val);
						}
					}
				}
			}
		}

		/// <summary>
		/// The index value of the document is cleared
		/// </summary>
		/// <param name="DBName">The Database Name associated with document.</param>
		/// <param name="DocID">The document ID of the document to clear the indexes from.</param>
		/// <param name="IndexName">The Index Name used for indexing which should be cleared. If set to "/*"
		/// all indexes of the specified document are cleared.</param>
		/// <param name="IndexValue">
		/// The index value to be deleted if deletion is index type specific. If all instances of a particular
		/// index are to be cleared pass null as a parameter for this parameter.</param>
		/// <returns>A non-negative value on success and a negative value on failure.</returns>
		public virtual CypressReturnCodes ClearDocumentIndex(string DBName, int DocID, string IndexName, object IndexValue)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.ClearDocumentIndex((string)DBName, (int)DocID, IndexName, IndexValue);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.ClearDocumentIndex((string)DBName, (int)DocID, IndexName, IndexValue);
			}
			return rval;
		}

		/// <summary>
		/// Views the most recent released document with the same title as the currently selected
		/// document in the Cypress Query Viewer. Both documents are kept in view until the user
		/// explicitly removes one of the documents from the viewer.
		/// </summary>
		public virtual void ViewLatestSrcDocWithSameTitle()
		{
			if (_queryOcx != null)
				_queryOcx.ViewLatestSrcDocWithSameTitle();
		}

		/// <summary>
		/// Removes the currently selected document from the Cypress Query Viewer if
		/// multiple documents are being viewed.
		/// </summary>
		public virtual void RemoveCurrDocFromViewer()
		{
			if (_queryOcx != null)
				_queryOcx.RemoveCurrDocFromViewer();
		}

		/// <summary>
		/// Sets the criteria to search for documents in the Cypress database.
		/// Query string must follow specific format of <document_index_key>=<index_value>&<document_index_key2>=<index_value2>...
		/// Using ? not supported.
		/// </summary>
		/// <param name="query_crit"></param>
		/// <returns>Returns true if can do query as specified or false otherwise.</returns>
		public virtual bool DoQuery(string query_crit)
		{
			if (_queryOcx != null)
			{
				_lastQry = query_crit;
				// Set the vault first,
				// as if the user has queried two different vaults, then the
				// init stuff does not work correctly.
				_queryOcx.DocuVault = DocuVault;

				// Make sure the controls has completed any initialization before we query
				// Otherwise an exception will be thrown.
				System.Windows.Forms.Application.DoEvents();
				return _queryOcx.DoQuery(query_crit);
			}
			return false;
		}

		/// <summary>
		/// Returns the document ID and database name of the currently selected document.
		/// </summary>
		/// <param name="DBName">The argument that will contain the database name that is returned</param>
		/// <returns>Returns the document ID</returns>
		public virtual int GetActiveDocument(out string DBName)
		{
			object dbName = null;
			object docId = null;
			CypressReturnCodes retval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.GetActiveDocument(out dbName, out docId);
				DBName = (string)dbName;
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.GetActiveDocument(out dbName, out docId);
				DBName = (string)dbName;
			}
			else
			{
				DBName = "";
				return 0;
			}

			ThrowExceptionForCypressError(retval);
			return (int)docId;
		}

		/// <summary>
		/// Obtains current page number for the active document
		/// </summary>
		/// <returns>Returns the page number for the active document</returns>
		public virtual int GetCurrPageNum()
		{
			object currPageNum = null;
			CypressReturnCodes retval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.GetCurrPageNum(out currPageNum);
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.GetCurrPageNum(out currPageNum);
			}
			else
			{
				retval = (CypressReturnCodes)_scanOcx.GetCurrLogicalPageNum(ref currPageNum);
			}

			ThrowExceptionForCypressError(retval);
			return (int)currPageNum;
		}

		/// <summary>
		///	Obtains the indexes and index values of a document.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="DocID">Document ID.</param>
		/// <returns></returns>
		public virtual DMIndexes GetDocumentIndexes(string DBName, int DocID)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			object idxNames = null;
			object idxVals = null;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.GetDocumentIndexes((string)DBName, (int)DocID, out idxNames, out idxVals);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.GetDocumentIndexes((string)DBName, (int)DocID, out idxNames, out idxVals);
			}
			else
			{
				// not applicable here
				return null;
			}

			ThrowExceptionForCypressError(rval);
			return CypressAdapterHelper.GetDMIndexesForObjects(idxNames, idxVals);
		}

		/// <summary>
		/// Sets the indexes and index values of a document.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="DocID">Document ID.</param>
		/// <param name="Idxs">The indexes and index values.</param>
		public virtual void SetDocumentIndexes(string DBName, int DocID, DMIndexes Idxs)
		{

			CypressReturnCodes rval = CypressReturnCodes.Success;
			object idxNames = null;
			object idxVals = null;

			CypressAdapterHelper.GetIndexObjectsForDMIndexes(Idxs, out idxNames, out idxVals);

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.SetDocumentIndexes(DBName, (int)DocID, idxNames, idxVals);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.SetDocumentIndexes(DBName, (int)DocID, idxNames, idxVals);
			}
			else
			{
				return; // not applicable here
			}

			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Obtains the number of security roles and the specific roles associated with a specific database.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="NumOfRoles">Number of security roles.</param>
		/// <param name="RoleNames">Specific roles associated with a database.</param>
		public virtual void GetSecurityRoles(string DBName, out int NumOfRoles, out string[] RoleNames)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			object numOfRoles = null;
			object roleNames = null;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.GetSecurityRoles(DBName, out numOfRoles, out roleNames);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.GetSecurityRoles(DBName, out numOfRoles, out roleNames);
			}
			else
			{
				rval = (CypressReturnCodes)_scanOcx.GetSecurityRoles(DBName, out numOfRoles, out roleNames);
			}

			ThrowExceptionForCypressError(rval);
			NumOfRoles = (int)numOfRoles;
			CypressAdapterHelper.GetStringArrayForObject(roleNames, out RoleNames);
		}

		/// <summary>
		/// Retrieves the document ID and database name of the document in the specified position
		/// in a multiple-document selection.
		/// </summary>
		/// <param name="DocIndex">Document index in the multiple-selection list.</param>
		/// <param name="DBName">Name of the database.</param>
		/// <returns>Document ID</returns>
		public virtual int GetSelectedDocument(int DocIndex, out string DBName)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			object dbName = null;
			object docID = null;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.GetSelectedDocument(DocIndex, out dbName, out docID);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.GetSelectedDocument(DocIndex, out dbName, out docID);
			}
			else
			{
				DBName = "";
				return 0;
			}

			DBName = (string)dbName;

			ThrowExceptionForCypressError(rval);
			return (int)docID;
		}

		/// <summary>
		/// Retrieves the stamp's bitmap and data of the active document.
		/// </summary>
		/// <param name="DBName">Name of the database</param>
		/// <param name="DocID">Document ID</param>
		/// <param name="StampType">Type of stamp to be included in the scan</param>
		/// <param name="StampBitmap">The bitmap of the stamp</param>
		/// <param name="StampData">The data of the stamp</param>
		public virtual void GetStamp(string DBName, int DocID, StampTypes StampType, out byte[] StampBitmap, out byte[] StampData)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			object stampBitmap = null;
			object stampData = null;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.GetStamp(DBName, DocID, (int)StampType, out stampBitmap, out stampData);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.GetStamp(DBName, DocID, (int)StampType, out stampBitmap, out stampData);
			}
			else
			{
				rval = (CypressReturnCodes)_scanOcx.GetStamp(DBName, DocID, (int)StampType, out stampBitmap, out stampData);
			}

			StampBitmap = (byte[])stampBitmap;
			StampData = (byte[])stampData;
			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Checks if the stamp exists for the active document.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="DocID">Document ID.</param>
		/// <param name="StampType">Type of stamp to be included in the scan.</param>
		/// <returns>The returned value determines if the stamp exists or not.</returns>
		public virtual bool StampExists(string DBName, int DocID, StampTypes StampType)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			object stampExists = null;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.StampExists(DBName, DocID, (int)StampType, ref stampExists);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.StampExists(DBName, DocID, (int)StampType, ref stampExists);
			}
			else
			{
				rval = (CypressReturnCodes)_scanOcx.StampExists(DBName, DocID, (int)StampType, ref stampExists);
			}

			ThrowExceptionForCypressError(rval);
			if (stampExists != null)
			{
				if ((int)stampExists == 1)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Invokes the route edit dialog box, allowing the user to change the route.
		/// </summary>
		public virtual void InvokeRoute()
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.InvokeRoute();
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.InvokeRoute();
			}
			else if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.InvokeRoute();
			}
			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Jumps the page in the active document.
		/// </summary>
		/// <param name="PageNum">Page number.</param>
		public virtual void JumpToPage(int PageNum)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.JumpToPage(PageNum);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.JumpToPage(PageNum);
			}
			else
			{
				rval = (CypressReturnCodes)_scanOcx.JumpToLogicalPage(PageNum);
			}
			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Returns the number of documents currently selected
		/// </summary>
		/// <returns>Returns the number of selected documents</returns>
		public virtual int NumDocumentsSelected()
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			object val = null;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.NumDocumentsSelected(out val);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.NumDocumentsSelected(out val);
			}
			else
			{
				return 0;
			}

			ThrowExceptionForCypressError(rval);
			return (int)val;
		}

		/// <summary>
		/// Configures the property dialog to include only the tabs specified when accessed for a particular item.  By default
		/// all dialogs are available. Not supported by the _scanOcx instance.
		/// </summary>
		/// <param name="DlgID">The Dialog to Configure</param>
		/// <param name="TabID">The enumerated value of the tab</param>
		/// <param name="Display">Enum indicating to including the tab in the dialog, hide it or show it.</param>
		public virtual void PropertyTabsDisplay(DialogTypes DlgID, int TabID, DisplayDialogVals Display)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.PropertyTabsDisplay((int)DlgID, TabID, (int)Display);
			}
			else if (_queryOcx != null)
			{
				if ((DlgID == DialogTypes.DocumentProperties) ||
					(DlgID == DialogTypes.StickyNoteProperties))
				{
					rval = (CypressReturnCodes)_queryOcx.PropertyTabsDisplay((int)DlgID, TabID, (int)Display);
				}
			}
			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Sets the active document to the document in the specific position in a multiple-document selection.
		/// </summary>
		/// <param name="DocIndex">Position of the document in a multiple-document selection.</param>
		public virtual void SetActiveDocument(int DocIndex)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.SetActiveDocument(DocIndex);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.SetActiveDocument(DocIndex);
			}
			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Sets the application icon used by the control.
		/// </summary>
		/// <param name="IconHandle">Handle to the icon that needs to be applied.</param>
		/// <param name="IconSize">Size of the icon to be applied.</param>
		public virtual void SetApplicationIcon(int IconHandle, IconSizes IconSize)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.SetApplicationIcon(IconHandle, (int)IconSize);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.SetApplicationIcon(IconHandle, (int)IconSize);
			}
			else if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.SetApplicationIcon(IconHandle, (int)IconSize);
			}
			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Implements the ButtonID and State methods.
		/// </summary>
		/// <param name="ButtonID">ID of the toolbar button.</param>
		/// <param name="State">State of the toolbar button.</param>
		public virtual void SetButtonState(ToolbarButtonVals ButtonID, ToolbarBtnState State)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			int btn = _GetMappedButtonID(ButtonID);

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.SetButtonState(btn, (int)State);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.SetButtonState(btn, (int)State);
			}
			else
			{
				rval = (CypressReturnCodes)_scanOcx.SetButtonState(btn, (int)State);
			}
			try
			{
				ThrowExceptionForCypressError(rval);
			}
			catch(DmCypressAdapterException)
			{
				// fail silently
			}
		}

		/// <summary>
		/// Sets the active document security role.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="DocID">Document ID.</param>
		/// <param name="RoleName">Name of the security role.</param>
		public virtual void SetDocumentSecurityRole(string DBName, int DocID, string RoleName)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.SetDocumentSecurityRole(DBName, DocID, RoleName);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.SetDocumentSecurityRole(DBName, DocID, RoleName);
			}

			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Clears the active document security role.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="DocID">Document ID.</param>
		/// <param name="RoleName">
		/// Role to be cleared. Use "/*" for all roles or the exact role name for a specific role.
		/// </param>
		public virtual void ClearDocumentSecurityRole(string DBName, int DocID, string RoleName)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.ClearDocumentSecurityRole(DBName, DocID, RoleName);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.ClearDocumentSecurityRole(DBName, DocID, RoleName);
			}
			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Sets the stamp of any active document.
		/// </summary>
		/// <param name="dBName">Database name</param>
		/// <param name="docId">Document ID</param>
		/// <param name="stampType">The type of a stamp to be set. <see cref="Sage.DocumentManagement.Common.StampTypes"/> For other types such as <see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeText"/> and <see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeBarcode"/> the fileName and data are NOT used, instead data itself carries stamp text. </param>
		/// <param name="transparency"></param>
		/// <param name="fileName">The name of a bitmap file used as a stamp</param>
		/// <param name="data">The data of a stamp <see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeBitmap"/> or <see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeMisc"/> is used for emboss</param>
		public virtual void SetStampWithFile(string dBName, int docId, StampTypes stampType, TransparencyVals transparency, string fileName, string data)
		{
			if (_inboxOcx != null)
			{
				_inboxOcx.SetStampWithFile(dBName, docId, (int)stampType, (int)transparency, fileName, data);
			}
			else if (_queryOcx != null)
			{
				_queryOcx.SetStampWithFile(dBName, docId, (int)stampType, (int)transparency, fileName, data);
			}
			else
			{
				_scanOcx.SetStampWithFile(dBName, docId, (int)stampType, (int)transparency, fileName, data);
			}
		}

		/// <summary>
		/// Gets the stamp text <see cref="Sage.DocumentManagement.Common.StampTypes"/> for other types such as <see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeBitmap"/> and <see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeMisc"/> the file name or embossed data is returned
		/// </summary>
		/// <param name="dBName">Database name</param>
		/// <param name="docId">Document ID</param>
		/// <param name="stampType">the type of stamp to retrieve data from. <see cref="Sage.DocumentManagement.Common.StampTypes"/></param>
		/// <returns></returns>
		public virtual string GetStampTextData(string dBName, int docId, StampTypes stampType)
		{
			object val = null;
			if (_inboxOcx != null)
			{
				_inboxOcx.GetStampTextData(dBName, docId, (int)stampType, ref val);
			}
			else if (_queryOcx != null)
			{
				_queryOcx.GetStampTextData(dBName, docId, (int)stampType, ref val);
			}
			else
			{
				_scanOcx.GetStampTextData(dBName, docId, (int)stampType, ref val);
			}
			return val.ToString();
		}

		/// <summary>
		/// Sets the stamp data of any active document. This sets the snippet of text or file that will be scanned onto
		/// a new page or added to batch settings.
		/// </summary>
		/// <param name="DBName">Database Name</param>
		/// <param name="DocID">Document ID</param>
		/// <param name="StampType">The type of a stamp to be set. <see cref="Sage.DocumentManagement.Common.StampTypes"/> For other types such as <see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeText"/> and <see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeBarcode"/> the StampBitmap is NOT used</param>
		/// <param name="Transparent">
		///	Indicates a stamp transparency mode. Set this parameter to 1 to have the stamp transparent; otherwise to 0 that has opaque stamp.
		///	Set this parameter to 2 to use the XOR operation. Refer to <see cref="Sage.DocumentManagement.Common.TransparencyVals"/>
		///	</param>
		/// <param name="StampBitmap">The bitmap data of a stamp this will NOT be used if StampType is one of 
		///	<see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeBarcode"/>, 
		///	<see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeFaxCSID"/>,
		///	<see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeIndex"/> or
		///	<see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeText"/></param>
		/// <param name="StampData">The data of a stamp. If the stamp's type <see cref="Sage.DocumentManagement.Common.StampTypes"/>is <see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeBitmap"/> or <see cref="Sage.DocumentManagement.Common.StampTypes.StampTypeMisc"/> you can set this field to an embossed data.</param>
		public virtual void SetStamp(string DBName, int DocID, StampTypes StampType, TransparencyVals Transparent,
			byte[] StampBitmap, byte[] StampData)
		{
			byte[] gdiBmp = GDIConverter.ConvertBitmap2GDI(StampBitmap);
			byte[] gdiData = StampData;
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.SetStamp(DBName, DocID, (int)StampType, (int)Transparent, gdiBmp, gdiData);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.SetStamp(DBName, DocID, (int)StampType, (int)Transparent, gdiBmp, gdiData);
			}
			else
			{
				rval = (CypressReturnCodes)_scanOcx.SetStamp(DBName, DocID, (int)StampType, (int)Transparent, gdiBmp, gdiData);
			}
			if(rval != CypressReturnCodes.NotAllowed)
			{
				ThrowExceptionForCypressError(rval);
			}
		}

		/// <summary>
		/// Sets the inactive stamp of any active document active.
		/// </summary>
		/// <param name="DBName">Database Name</param>
		/// <param name="DocID">Document ID</param>
		/// <param name="StampType">Type</param>
		/// <param name="SetActive">Flag for set active/inactive</param>
		public virtual void SetStampActive(string DBName, int DocID, StampTypes StampType, StampActiveVals SetActive)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.SetStampActive(DBName, DocID, (int)StampType, (int)SetActive);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.SetStampActive(DBName, DocID, (int)StampType, (int)SetActive);
			}
			else
			{
				rval = (CypressReturnCodes)_scanOcx.SetStampActive(DBName, DocID, (int)StampType, (int)SetActive);
			}

			if (rval != CypressReturnCodes.NotAllowed)
			{
				ThrowExceptionForCypressError(rval);
			}
		}

		/// <summary>
		/// Displays ("hides") a Cypress built-in toolbar button.
		/// </summary>
		/// <param name="ButtonID">ID of that toolbar button.</param>
		/// <param name="Show">Enum value (Hide, Show).</param>
		public virtual void ShowButton(ToolbarButtonVals ButtonID, ShowButtonVals Show)
		{

			CypressReturnCodes rval = CypressReturnCodes.Success;
			int btn = _GetMappedButtonID(ButtonID);
			if (btn >= 0)
			{
				if (_inboxOcx != null)
				{
					rval = (CypressReturnCodes)_inboxOcx.ShowButton(btn, (int)Show);
				}
				else if (_queryOcx != null)
				{
					rval = (CypressReturnCodes)_queryOcx.ShowButton(btn, (int)Show);
				}
				else
				{
					rval = (CypressReturnCodes)_scanOcx.ShowButton(btn, (int)Show);
				}
			}
			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Obtains the BatchID and Database name of the active batch.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <returns>The ID of the active batch.</returns>
		public virtual int GetActiveBatch(out string DBName)
		{
			object dbName = null;
			object batchId = null;
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.GetActiveBatch(out dbName, out batchId);
			}
			else
			{
				DBName = "";
				return 0;
			}

			ThrowExceptionForCypressError(rval);
			DBName = (string)dbName;
			return (int)batchId;
		}

		/// <summary>
		/// Gets the queue.
		/// </summary>
		/// <returns></returns>
		public virtual string GetQueue()
		{
			object queue = null;
			CypressReturnCodes rval = CypressReturnCodes.Success;
			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.GetQueue(out queue);
			}
			else
			{
				return "";
			}

			ThrowExceptionForCypressError(rval);
			return (string)queue;
		}

		/// <summary>
		/// Indexes the batch.
		/// </summary>
		/// <param name="name">Name of the indexing variable.</param>
		/// <param name="val">Value of the indexing variable.</param>
		/// <param name="type">Type of the indexing.</param>
		/// <returns></returns>
		public virtual short IndexBatch(string name, string val, int type)
		{
			if (_scanOcx != null)
			{
				return _scanOcx.IndexBatch(name, val, type);
			}
			return 0;
		}

		/// <summary>
		/// Indexes the active batch or scanned page.
		/// </summary>
		/// <param name="name">Name of the indexing variable.</param>
		/// <param name="val">Value of the indexing variable.</param>
		/// <param name="type">Type of the indexing.</param>
		/// <returns></returns>
		public virtual short IndexPage(string name, string val, int type)
		{
			if (_scanOcx != null)
			{
				return _scanOcx.IndexPage(name, val, type);
			}
			return 0;
		}

		/// <summary>
		/// Releases the active batch.
		/// </summary>
		/// <returns></returns>
		public virtual short ReleaseBatch()
		{
			if (_scanOcx != null)
			{
				return _scanOcx.ReleaseBatch();
			}
			return 0;
		}

		/// <summary>
		/// Sets the indexes and index values of a batch.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="BatchID">Batch ID.</param>
		/// <param name="Idxs">The indexes and index values.</param>
		public virtual void SetBatchIndexes(string DBName, int BatchID, DMIndexes Idxs)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			object idxNames = null;
			object idxVals = null;
			CypressAdapterHelper.GetIndexObjectsForDMIndexes(Idxs, out idxNames, out idxVals);

			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.SetBatchIndexes(DBName, BatchID, idxNames, idxVals);
			}
			else
			{
				return; //not applicable here
			}


			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Gets the Batch Indexes Given an Index Name
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="BatchID">Batch ID.</param>
		/// <returns></returns>
		public virtual DMIndexes GetBatchIndexes(string DBName, int BatchID)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			object idxNames = null;
			object idxVals = null;

			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.GetBatchIndexes(DBName, BatchID, out idxNames, out idxVals);
			}
			else
			{
				return null; // not applicable here
			}

			ThrowExceptionForCypressError(rval);
			return CypressAdapterHelper.GetDMIndexesForObjects(idxNames, idxVals);
		}

		/// <summary>
		/// Clears an Index of a batch
		/// </summary>
		/// <param name="DBName"></param>
		/// <param name="BatchID"></param>
		/// <param name="IndexName"></param>
		/// <param name="IndexValue"></param>
		/// <returns></returns>
		public virtual CypressReturnCodes ClearBatchIndex(string DBName, int BatchID, string IndexName, object IndexValue)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.ClearBatchIndex((string)DBName, (int)BatchID, IndexName, IndexValue);
			}
			return rval;
		}


		/// <summary>
		/// Sets the active batch security role.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="BatchID">Batch ID.</param>
		/// <param name="RoleName">Name of the security role.</param>
		public virtual void SetBatchSecurityRole(string DBName, int BatchID, string RoleName)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.SetBatchSecurityRole(DBName, BatchID, RoleName);
			}
			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Clears the active batch security role.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="BatchID">Batch ID.</param>
		/// <param name="RoleName">
		/// Role to be cleared. Use "/*" for all roles or the exact role name for a specific role.
		/// </param>
		public virtual void ClearBatchSecurityRole(string DBName, int BatchID, string RoleName)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.ClearBatchSecurityRole(DBName, BatchID, RoleName);
			}
			ThrowExceptionForCypressError(rval);
		}


		/// <summary>
		/// Jumps to a particular logical page in the active batch
		/// </summary>
		/// <param name="PageNum"></param>
		public virtual void JumpToLogicalPage(int PageNum)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.JumpToLogicalPage(PageNum);
			}
			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Sets the batch name.
		/// </summary>
		/// <param name="DBName">Name of the database.</param>
		/// <param name="BatchID">ID of the batch.</param>
		/// <param name="BatchName">Name of the batch.</param>
		public virtual void SetBatchName(string DBName, int BatchID, string BatchName)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.SetBatchName(DBName, BatchID, BatchName);
			}
			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Obtains the name of the active batch.
		/// </summary>
		/// <returns></returns>
		public virtual string GetBatchName()
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;
			object val = null;
			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.GetBatchName(ref val);
			}
			ThrowExceptionForCypressError(rval);
			return val.ToString();
		}

		/// <summary>
		/// Obtains logical pages numbers of the document to which the active batch page belongs.
		/// </summary>
		/// <returns>The number of the page</returns>
		public virtual int GetCurrLogicalPageNum()
		{
			object val = null;
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.GetCurrLogicalPageNum(ref val);
			}
			else
			{
				return 0;
			}

			ThrowExceptionForCypressError(rval);
			return (int)val;
		}

		/// <summary>
		/// Deletes the document from the associated database
		/// </summary>
		/// <param name="DBName">The Database Name</param>
		/// <param name="DocID">The document ID</param>
		public virtual void DeleteDocument(string DBName, int DocID)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.DeleteDocument(DBName, DocID);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.DeleteDocument(DBName, DocID);
			}

			ThrowExceptionForCypressError(rval);
		}


		/// <summary>
		/// Shows an index in the creator column of the inbox ctl. This is Defaulted to the creater except in special
		/// occasions (like for the sets ledger who uses a different index for the crerator column.
		/// Since this has to be set before the initialization, doing it in the Util Server when we re-create the Inbox
		/// ctrl makes better sense, as that is a common thread to all ctrl creations and no forms anyway use the Inbox CTL.
		/// </summary>
		/// <param name="IndexName"></param>
		/// <param name="ColumnName"></param>
		public virtual void ShowIndexInCreatorColumn(string IndexName, string ColumnName)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.ShowIndexInCreatorColumn(IndexName, ColumnName);
			}

			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Jumps to a particular batch.
		/// </summary>
		/// <param name="DBName"></param>
		/// <param name="BatchID"></param>
		public virtual void JumpToBatch(string DBName, int BatchID)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.JumpToBatch(DBName, BatchID);
			}

			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Acquire a lock on the batch.
		/// </summary>
		/// <param name="DBName"></param>
		/// <param name="BatchID"></param>
		/// <param name="LockType"></param>
		/// <param name="Timeout"></param>
		public virtual void AcquireBatchLock(string DBName, int BatchID, int LockType, int Timeout)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.AcquireBatchLock(DBName, BatchID, LockType, Timeout);
			}

			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Releases a batch lock.
		/// </summary>
		/// <param name="DBName"></param>
		/// <param name="BatchID"></param>
		public virtual void ReleaseBatchLock(string DBName, int BatchID)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.ReleaseBatchLock(DBName, BatchID);
			}

			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Gets the number of pages in the current batch
		/// </summary>
		/// <returns>The number of pages in the current batch</returns>
		public virtual int GetCurrBatchPageCnt()
		{
			object pageCnt = null;
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_scanOcx != null)
			{
				rval = (CypressReturnCodes)_scanOcx.GetCurrBatchPageCnt(ref pageCnt);
			}
			else
			{
				return 0;
			}

			ThrowExceptionForCypressError(rval);
			return (int)pageCnt;
		}

		/// <summary>
		/// Sets meta data for a document
		/// </summary>
		/// <param name="DBName">The database name</param>
		/// <param name="DocID">The document ID in the database</param>
		/// <param name="MetaData">The meta data information for the document.  For XML metadata, this must be a valid XML format.</param>
		public virtual void SetMetaData(string DBName, int DocID, string MetaData)
		{
			CypressReturnCodes rval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				rval = (CypressReturnCodes)_inboxOcx.SetMetaData(DBName, DocID, MetaData);
			}
			else if (_queryOcx != null)
			{
				rval = (CypressReturnCodes)_queryOcx.SetMetaData(DBName, DocID, MetaData);
			}
			else
			{
				rval = (CypressReturnCodes)_scanOcx.SetMetaData(DBName, DocID, MetaData);
			}

			ThrowExceptionForCypressError(rval);
		}

		/// <summary>
		/// Gets meta data for a document
		/// </summary>
		/// <param name="DBName">The database name</param>
		/// <param name="DocID">The document ID in the database</param>
		/// <returns></returns>
		public virtual string GetMetaData(string DBName, int DocID)
		{
			object val = null;
			CypressReturnCodes retval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.GetMetaData(DBName, DocID, ref val);
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.GetMetaData(DBName, DocID, ref val);
			}
			else
			{
				retval = (CypressReturnCodes)_scanOcx.GetMetaData(DBName, DocID, ref val);
			}

			ThrowExceptionForCypressError(retval);
			return val.ToString();
		}

		/// <summary>
		/// Clears previously set meta data for a document
		/// </summary>
		/// <param name="DBName">The database name</param>
		/// <param name="DocID">The document ID in the database</param>
		public virtual void ClearMetaData(string DBName, int DocID)
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.ClearMetaData(DBName, DocID);
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.ClearMetaData(DBName, DocID);
			}
			else
			{
				retval = (CypressReturnCodes)_scanOcx.ClearMetaData(DBName, DocID);
			}

			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Acquires a specific lock on a document; locks have different levels of restrictions on users.
		/// </summary>
		/// <param name="TimeoutSec">Timeout value in terms of seconds.</param>
		public virtual void AcquireDocLock(int TimeoutSec)
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.AcquireDocLock(TimeoutSec);
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.AcquireDocLock(TimeoutSec);
			}

			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Releases a specific lock on a document; locks have different levels of restrictions on users.
		/// </summary>
		public virtual void ReleaseDocLock()
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.ReleaseDocLock();
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.ReleaseDocLock();
			}

			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Deletes the Selected DTIC of the Inbox Control.
		/// </summary>
		public virtual void DeleteSelectedDTIC()
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.DeleteSelectedDTIC();
			}
			else if (_queryOcx != null)
			{
				// Can't delete anything with query.
			}

			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Invokes the Print dialog box
		/// </summary>
		public virtual void InvokePrint()
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.InvokePrint();
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.InvokePrint();
			}

			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Invokes the Fax dialog box
		/// </summary>
		public virtual void InvokeFax()
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.InvokeFax();
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.InvokeFax();
			}

			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Invokes the e-mail client if specified via the EmailClient property. If there is no specified
		/// email client, then the preffered email client specified via DV is used. If
		/// none of these work, then the OLE2 interface for the DocumentManager composite control
		/// is called specifically for email and fax.
		/// </summary>
		public virtual void InvokeEmail()
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;

			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.InvokeEmail();
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.InvokeEmail();
			}

			ThrowExceptionForCypressError(retval);
		}

		#endregion

		#region Public CypressCtrl Properties

		/// <summary>
		/// Sets or Gets the refresh interval for Cypress Inbox and Scan in minutes.  Unused for query which has 
		/// automatic refreshing instead
		/// </summary>
		public virtual int RefreshInterval
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.RefreshInterval;
				}
				else if (_scanOcx != null)
				{
					return _scanOcx.RefreshInterval;
				}
				return 0;
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.RefreshInterval = value;
				}
				else if (_scanOcx != null)
				{
					_scanOcx.RefreshInterval = value;
				}
			}
		}

		/// <summary>
		/// Gets - Get the position of Browser Tree
		/// Sets - Set the position of Browser Tree after the next _DoQuery() is executed.
		/// Restriction: Only with Cypress Query OCX not Scan.
		/// </summary>
		public virtual short BrowserTreePos
		{
			get
			{
				return _queryOcx.BrowserTreePos;
			}
			set
			{
				_queryOcx.BrowserTreePos = value;
			}
		}

		/// <summary>
		/// Gets - Gets and return the Created column name of the Cypress inbox.
		/// Sets - Sets the Created column name of the Cypress inbox
		/// Restriction: Only with Cypress Inbox, Not Query or Scan 
		/// </summary>
		public virtual string ColHdrCreated
		{
			get
			{
				return _inboxOcx.ColHdrCreated;
			}
			set
			{
				_inboxOcx.ColHdrCreated = value;
			}
		}

		/// <summary>
		/// Gets - Gets and return the Creator column name of the inbox.
		/// Sets - Sets the Creator column name of the inbox
		/// </summary>
		public virtual string ColHdrCreator
		{
			get
			{
				return _inboxOcx.ColHdrCreator;
			}
			set
			{
				_inboxOcx.ColHdrCreator = value;
			}
		}

		/// <summary>
		/// Gets - Gets and return the Subject column name of the inbox.
		/// Sets - Sets the Subject column name of the inbox
		/// </summary>
		public virtual string ColHdrSubject
		{
			get
			{
				return _inboxOcx.ColHdrSubject;
			}
			set
			{
				_inboxOcx.ColHdrSubject = value;
			}
		}

		/// <summary>
		/// Gets - Gets and return the Title column name of the inbox.
		/// Sets - Sets the title column name of the inbox
		/// </summary>
		public virtual string ColHdrTitle
		{
			get
			{
				return _inboxOcx.ColHdrTitle;
			}
			set
			{
				_inboxOcx.ColHdrTitle = value;
			}
		}

		/// <summary>
		/// Returns or sets the database name from which to invoke the DQL query to find documents.
		/// </summary>
		public virtual string DdocDbase
		{
			get
			{
				return _queryOcx.DdocDbase;
			}
			set
			{
				_queryOcx.DdocDbase = value;
			}
		}

		/// <summary>
		/// Returns or sets the Document Id with which to invoke the DQL query to find documents
		/// </summary>
		public virtual int DdocId
		{
			get
			{
				return _queryOcx.DdocId;
			}
			set
			{
				_queryOcx.DdocId = value;
			}
		}

		/// <summary>
		/// Gets - Get the document background color of the Viewer displaying the document segment.
		/// Sets - Set the document background color of the Viewer displaying the document segment.
		///        <c>RRGGBB</c> is the color information by hexadecimal format.
		/// Restriction: Only with Cypress Inbox. Not Query or scan
		/// </summary>
		public virtual string DocBGColor
		{
			get
			{
				return _inboxOcx.DocBGColor;
			}
			set
			{
				_inboxOcx.DocBGColor = value;
			}
		}

		/// <summary>
		/// Returns or sets how the documents are displayed: date ascending, descending, or alphabetical
		/// </summary>
		public virtual short DocSortingType
		{
			get
			{
				return _queryOcx.DocSortingType;
			}
			set
			{
				_queryOcx.DocSortingType = value;
			}
		}

		/// <summary>
		/// Gets or sets the Docuvault connect string used by Cypress
		/// </summary>
		public virtual string DocuVault
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.DocuVault;
				}
				else if (_scanOcx != null)
				{
					return _scanOcx.DocuVault;
				}
				return _queryOcx.DocuVault;
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.DocuVault = value;
				}
				else if (_scanOcx != null)
				{
					_scanOcx.DocuVault = value;
				}
				else
				{
					_queryOcx.DocuVault = value;
				}
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Returns or sets the ID of the current selected DTIC for the inbox
		/// </summary>
		public virtual double DticID
		{
			get
			{
				return _inboxOcx.DticID;
			}
			set
			{
				_inboxOcx.DticID = value;
			}
		}

		/// <summary>
		/// Returns the URL associated with a recipient ticket (DTIC) 
		/// Restriction: Only with Cypress Inbox.
		/// </summary>
		public virtual string DticLink
		{
			get
			{
				return _inboxOcx.DticLink;
			}
			set
			{
				_inboxOcx.DticLink = value;
			}
		}

		/// <summary>
		/// Sets or returns the email client to be used to send email when using the Email button
		/// </summary>
		public virtual short EmailClient
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.EmailClient;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.EmailClient;
				}
				return 0;
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.EmailClient = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.EmailClient = value;
				}
			}
		}

		/// <summary>
		/// Returns or sets ID of the currently selected folder in New Item Inbox
		/// </summary>
		public virtual double FolderID
		{
			get
			{
				return _inboxOcx.FolderID;
			}
			set
			{
				_inboxOcx.FolderID = value;
			}
		}

		/// <summary>
		/// Returns or defines whether and how to load fonts for the OCX.
		/// </summary>
		public virtual short FontLoading
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.FontLoading;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.FontLoading;
				}
				return 0;
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.FontLoading = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.FontLoading = value;
				}
			}
		}

		/// <summary>
		/// Defines the image quality of the OCX. The higher the image quality is, the better the scaled image displayed. This setting will have no affect on multi-page TIF/PDF images, AFP images,  UFA images or any images that have been scaled in the server.
		/// </summary>
		public virtual int ImageQuality
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.ImageQuality;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.ImageQuality;
				}
				return 0;
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.ImageQuality = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.ImageQuality = value;
				}
			}
		}

		/// <summary>
		/// Sets or returns the initial query to run on the browser tree to populate the browser tree
		/// data when the control is ready to be used 
		/// </summary>
		public virtual string InitQuery
		{
			get
			{
				return _queryOcx.InitQuery;
			}
			set
			{
				_queryOcx.InitQuery = value;
			}
		}

		/// <summary>
		/// Gets - Gets and return the background color of the Cypress Inbox ctl.
		/// Sets - Sets the background color(LRGGBB) of the Cypress Inbox ctl.(listview, editview)
		/// Restriction: Only with Cypress Inbox. Not Query or Scan
		/// </summary>
		public virtual string ListBGColor
		{
			get
			{
				return _inboxOcx.ListBGColor;
			}
			set
			{
				_inboxOcx.ListBGColor = value;
			}
		}

		/// <summary>
		/// Returns or sets the Cypress logoff dialog box title. Not supported in Scan class.
		/// </summary>
		public virtual string LogoffDlgTitle
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.LogoffDlgTitle;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.LogoffDlgTitle;
				}
				return "";
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.LogoffDlgTitle = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.LogoffDlgTitle = value;
				}
			}
		}

		/// <summary>
		/// Gets - Gets the set value for the logoff on leave status of the this control.
		/// Sets - Sets whether or not the current user does the logoff process when the form contains Cypress Control which 
		///	disposed all the time, or the form or the application is closed.
		/// </summary>
		public virtual short LogoffOnLeave
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.LogoffOnLeave;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.LogoffOnLeave;
				}
				return _scanOcx.LogoffOnLeave;
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.LogoffOnLeave = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.LogoffOnLeave = value;
				}
				else
				{
					_scanOcx.LogoffOnLeave = value;
				}
			}
		}

		/// <summary>
		/// Returns or sets the Cypress logon dialog box title.  Not supported in Scan class
		/// </summary>
		public virtual string LogonDlgTitle
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.LogonDlgTitle;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.LogonDlgTitle;
				}
				return "";
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.LogonDlgTitle = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.LogonDlgTitle = value;
				}
			}
		}

		/// <summary>
		/// Returns or sets the Cypress domain for NT security user verification
		/// </summary>
		public virtual string LogonDomain
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.LogonDomain;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.LogonDomain;
				}

				return "";
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.LogonDomain = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.LogonDomain = value;
				}
			}
		}

		/// <summary>
		/// Returns or sets the limit to the number of documents shown as a result of query
		/// </summary>
		public virtual int QueryDocLimit
		{
			get
			{
				return _queryOcx.QueryDocLimit;
			}
			set
			{
				_queryOcx.QueryDocLimit = value;
			}
		}
		/// <summary>
		/// Gets or sets the query level.  Use Browser "3", or search "4"
		/// </summary>
		public virtual short QueryLevel
		{
			get
			{
				return _queryOcx.QueryLevel;
			}
			set
			{
				_queryOcx.QueryLevel = value;
			}
		}

		/// <summary>
		/// Returns or sets the limit to the number of pages shown as a result of query
		/// </summary>
		public virtual int QueryPageLimit
		{
			get
			{
				return _queryOcx.QueryPageLimit;
			}
			set
			{
				_queryOcx.QueryPageLimit = value;
			}
		}

		/// <summary>
		/// Returns completion of ActiveX control. Returns TRUE once the ActiveX control is ready to be used
		/// </summary>
		public virtual int ReadyState
		{
			get
			{
				return _queryOcx.ReadyState;
			}
		}

		/// <summary>
		/// Returns or sets the database name from which to invoke the DQL query to find recipient list
		/// </summary>
		public virtual string RecipDbase
		{
			get
			{
				return _inboxOcx.RecipDbase;
			}
			set
			{
				_inboxOcx.RecipDbase = value;
			}
		}

		/// <summary>
		///  Returns or sets the Document Id with which to invoke the DQL query to find recipient list
		/// </summary>
		public virtual int RecipID
		{
			get
			{
				return _inboxOcx.RecipID;
			}
			set
			{
				_inboxOcx.RecipID = value;
			}
		}

		/// <summary>
		/// Returns or sets whether or not to display all recipients (group, pool, package) in the recipient list
		/// for the active DTIC. This must be set before any operations are performed.
		/// </summary>
		public virtual short ShowAllRecip
		{
			get
			{
				return _inboxOcx.ShowAllRecip;
			}
			set
			{
				_inboxOcx.ShowAllRecip = value;
			}
		}

		/// <summary>
		/// Returns or sets whether or not the browser tree (Document tree window) displays when the Cypress OCX is loaded. It does not
		/// control whether or not the browser tree is shown after queries.
		/// </summary>
		public virtual bool ShowBrowserTree
		{
			get
			{
				return _queryOcx.ShowBrowserTree;
			}
			set
			{
				_queryOcx.ShowBrowserTree = value;
			}
		}

		/// <summary>
		/// Returns or sets whether or not the document ticket from which the Cypress control was invoked
		/// should be displayed with other documents for a package route.
		/// </summary>
		public virtual short ShowRecentDTIC
		{
			get
			{
				return _inboxOcx.ShowRecentDTIC;
			}
			set
			{
				_inboxOcx.ShowRecentDTIC = value;
			}
		}

		/// <summary>
		/// Sets or gets whether the stickynote is visible.
		/// Note: Method name model off inbox control and has to remain for consistency.
		/// </summary>
		public virtual short ShowStickyNote
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.ShowStickyNote;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.ShowStickyNote;
				}
				return 0;
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.ShowStickyNote = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.ShowStickyNote = value;
				}
			}
		}
		/// <summary>
		/// Returns or sets document title generation mode.
		/// </summary>
		public virtual int TitleGen
		{
			get
			{
				return _queryOcx.TitleGen;
			}
			set
			{
				_queryOcx.TitleGen = value;
			}
		}

		/// <summary>
		/// Sets or gets customized built-in toolbar button list. Comma separated button name strings which is a subset of 
		/// the whole button name list.
		/// </summary>
		public virtual string ToolbarButtons
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.ToolbarButtons;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.ToolbarButtons;
				}
				return "";
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.ToolbarButtons = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.ToolbarButtons = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the position of the Cypress toolbars
		/// </summary>
		public virtual short ToolbarPos
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.ToolbarPos;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.ToolbarPos;
				}
				return 0;
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.ToolbarPos = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.ToolbarPos = value;
				}
			}
		}

		/// <summary>
		/// Gets - Get the current state of visibility of Cypress toolbar.
		/// Sets - Set the visibility of Cypress toolbar. Display and hide the toolbar
		/// replacing parameters passed in Startup().
		/// </summary>
		public virtual int ToolbarVisible
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.ToolbarVisible;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.ToolbarVisible;
				}
				return _scanOcx.ToolbarVisible;
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.ToolbarVisible = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.ToolbarVisible = value;
				}
				else
				{
					_scanOcx.ToolbarVisible = value;
				}
			}
		}

		/// <summary>
		/// Gets - Get the background color of the Cypress Inbox tree in HTML "#RRGGBB" format.
		/// Sets - Set the default background color of the Cypress Inbox tree in HTML "#RRGGBB" format.
		/// </summary>
		public virtual string TreeBGColor
		{
			get
			{
				return _inboxOcx.TreeBGColor;
			}
			set
			{
				_inboxOcx.TreeBGColor = value;
			}
		}

		/// <summary cref="IScan.HideProperty">
		/// Hides Property tab in scanning window. This property must be set to true before scanning starts.
		/// </summary>
		public virtual bool HideProperty
		{
			get
			{
				return _scanOcx.HideProperty;
			}
			set
			{
				_scanOcx.HideProperty = value;
			}
		}

		/// <summary cref="IScan.HideSecTabs">
		/// Hides security tabs scanning window. This property must be set to true before scanning starts
		/// </summary>
		public virtual bool HideSecTabs
		{
			get
			{
				return _scanOcx.HideSecTabs;
			}
			set
			{
				_scanOcx.HideSecTabs = value;
			}
		}

		/// <summary cref="IScan.EnableBatchRename">
		/// Enables renaming in batch mode when true. Means scan window will stay visible after save.
		/// </summary>
		public virtual bool EnableBatchRename
		{
			get
			{
				return _scanOcx.EnableBatchRename;
			}
			set
			{
				_scanOcx.EnableBatchRename = value;
			}
		}

		/// <summary>
		/// Returns or sets the initial ouput recipient query.
		/// </summary>
		public virtual string InitOutputRecipCrit
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.InitOutputRecipCrit;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.InitOutputRecipCrit;
				}
				return "";
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.InitOutputRecipCrit = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.InitOutputRecipCrit = value;
				}
			}
		}

		/// <summary>
		/// Returns or sets the default title for the application.
		/// </summary>
		public virtual string DocumentTitle
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.DocumentTitle;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.DocumentTitle;
				}
				return "";
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.DocumentTitle = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.DocumentTitle = value;
				}
			}
		}

		/// <summary>
		///  Returns or sets the document ticket title. Inbox only.
		/// </summary>
		public virtual string DocumentTicketTitle
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.DocumentTicketTitle;
				}
				else if (_queryOcx != null)
				{
					return ""; // not supportd here
				}
				return "";
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.DocumentTicketTitle = value;
				}
				else if (_queryOcx != null)
				{
					// not supported here
				}
			}
		}

		/// <summary>
		/// Returns or sets whether tag-based document level meta data capture is enabled.
		/// </summary>
		public virtual int EnableDocLevelMetaData
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.EnableDocLevelMetaData;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.EnableDocLevelMetaData;
				}
				return -1;
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.EnableDocLevelMetaData = value;
				}
				else if (_queryOcx != null)
				{
					// not supported
				}
			}
		}

		/// <summary>
		/// Set this property to true to show the expired documents
		/// </summary>
		public virtual bool ShowExpiredDocs
		{
			get
			{
				if (_queryOcx != null)
				{

					if (_queryOcx.ShowExpiredDoc != 0)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			set
			{
				if (_queryOcx != null)
				{
					_queryOcx.ShowExpiredDoc = (value ? 1 : 0);
				}
			}
		}

		/// <summary>
		/// Set this property to support AllowCancelQuery
		/// </summary>
		public virtual bool AllowCancelQuery
		{
			get
			{
				return (_queryOcx != null && _queryOcx.AllowCancelQuery);
			}
			set
			{
				if (_queryOcx != null)
				{
					_queryOcx.AllowCancelQuery = value;
				}
			}
		}

		#endregion
	}
}
