// Stand-in for the inbox viewer control's event interface (AxCYPRESSINBOXLib.AxCypressInbox): the events the calling code
// handles, each with its _DCypressInboxEvents_<Event>Event argument class and ...EventHandler delegate.
#pragma warning disable 67 // declared for the hosts that handle them; the stand-in raises the ones its list and calls drive
namespace AxCYPRESSINBOXLib
{
	public partial class AxCypressInbox
	{
		public event _DCypressInboxEvents_AfterDocumentChangeEventHandler AfterDocumentChange;
		public event _DCypressInboxEvents_AfterPageChangeEventHandler AfterPageChange;
		public event _DCypressInboxEvents_BeforeDocumentChangeEventHandler BeforeDocumentChange;
		public event _DCypressInboxEvents_OnButtonClickedEventHandler OnButtonClicked;
		public event _DCypressInboxEvents_OnEmailEventHandler OnEmail;
		public event _DCypressInboxEvents_OnFaxEventHandler OnFax;
		public event _DCypressInboxEvents_OnPrintEventHandler OnPrint;
		public event _DCypressInboxEvents_OnRouteEventHandler OnRoute;
		public event _DCypressInboxEvents_OnStampActivateEventHandler OnStampActivate;
		public event _DCypressInboxEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked;
		public event _DCypressInboxEvents_OnStampAllowedEventHandler OnStampAllowed;
		public event _DCypressInboxEvents_RequestActivatingStampEventHandler RequestActivatingStamp;
		public event _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
		public event _DCypressInboxEvents_OnSelectionChangedEventHandler OnSelectionChanged;
		public event _DCypressInboxEvents_AfterTicketViewChangeEventHandler AfterTicketViewChange;
	}

	public class _DCypressInboxEvents_AfterDocumentChangeEvent
	{
		public string bsDBName;
		public int lDocID;
		public _DCypressInboxEvents_AfterDocumentChangeEvent(string bsDBName, int lDocID)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
		}
	}
	public delegate void _DCypressInboxEvents_AfterDocumentChangeEventHandler(object sender, _DCypressInboxEvents_AfterDocumentChangeEvent e);

	public class _DCypressInboxEvents_AfterPageChangeEvent
	{
		public string bsDBName;
		public int lDocID;
		public int lPageNum;
		public _DCypressInboxEvents_AfterPageChangeEvent(string bsDBName, int lDocID, int lPageNum)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lPageNum = lPageNum;
		}
	}
	public delegate void _DCypressInboxEvents_AfterPageChangeEventHandler(object sender, _DCypressInboxEvents_AfterPageChangeEvent e);

	public class _DCypressInboxEvents_BeforeDocumentChangeEvent
	{
		public string bsDBName;
		public int lDocID;
		public int lCanCancel;
		public object pvlRetCode;
		public _DCypressInboxEvents_BeforeDocumentChangeEvent(string bsDBName, int lDocID, int lCanCancel, object pvlRetCode)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lCanCancel = lCanCancel;
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressInboxEvents_BeforeDocumentChangeEventHandler(object sender, _DCypressInboxEvents_BeforeDocumentChangeEvent e);

	public class _DCypressInboxEvents_OnButtonClickedEvent
	{
		public int lButtonID;
		public _DCypressInboxEvents_OnButtonClickedEvent(int lButtonID)
		{
			this.lButtonID = lButtonID;
		}
	}
	public delegate void _DCypressInboxEvents_OnButtonClickedEventHandler(object sender, _DCypressInboxEvents_OnButtonClickedEvent e);

	public class _DCypressInboxEvents_OnEmailEvent
	{
		public object pvRetCode;
		public _DCypressInboxEvents_OnEmailEvent(object pvRetCode)
		{
			this.pvRetCode = pvRetCode;
		}
	}
	public delegate void _DCypressInboxEvents_OnEmailEventHandler(object sender, _DCypressInboxEvents_OnEmailEvent e);

	public class _DCypressInboxEvents_OnFaxEvent
	{
		public object pvlRetCode;
		public _DCypressInboxEvents_OnFaxEvent(object pvlRetCode)
		{
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressInboxEvents_OnFaxEventHandler(object sender, _DCypressInboxEvents_OnFaxEvent e);

	public class _DCypressInboxEvents_OnPrintEvent
	{
		public object pvRetCode;
		public _DCypressInboxEvents_OnPrintEvent(object pvRetCode)
		{
			this.pvRetCode = pvRetCode;
		}
	}
	public delegate void _DCypressInboxEvents_OnPrintEventHandler(object sender, _DCypressInboxEvents_OnPrintEvent e);

	public class _DCypressInboxEvents_OnRouteEvent
	{
		public object pvRetCode;
		public _DCypressInboxEvents_OnRouteEvent(object pvRetCode)
		{
			this.pvRetCode = pvRetCode;
		}
	}
	public delegate void _DCypressInboxEvents_OnRouteEventHandler(object sender, _DCypressInboxEvents_OnRouteEvent e);

	public class _DCypressInboxEvents_OnStampActivateEvent
	{
		public string bsDBName;
		public int lDocID;
		public int lStampType;
		public object pvlRetCode;
		public _DCypressInboxEvents_OnStampActivateEvent(string bsDBName, int lDocID, int lStampType, object pvlRetCode)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lStampType = lStampType;
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressInboxEvents_OnStampActivateEventHandler(object sender, _DCypressInboxEvents_OnStampActivateEvent e);

	public class _DCypressInboxEvents_OnInactiveStampClickedEvent
	{
		public object pvlRetCode;
		public int lStampType;
		public _DCypressInboxEvents_OnInactiveStampClickedEvent(object pvlRetCode, int lStampType)
		{
			this.pvlRetCode = pvlRetCode;
			this.lStampType = lStampType;
		}
	}
	public delegate void _DCypressInboxEvents_OnInactiveStampClickedEventHandler(object sender, _DCypressInboxEvents_OnInactiveStampClickedEvent e);

	public class _DCypressInboxEvents_OnStampAllowedEvent
	{
		public int lStampAllowed;
		public _DCypressInboxEvents_OnStampAllowedEvent(int lStampAllowed)
		{
			this.lStampAllowed = lStampAllowed;
		}
	}
	public delegate void _DCypressInboxEvents_OnStampAllowedEventHandler(object sender, _DCypressInboxEvents_OnStampAllowedEvent e);

	public class _DCypressInboxEvents_RequestActivatingStampEvent
	{
		public int lStampType;
		public object pvlRetCode;
		public _DCypressInboxEvents_RequestActivatingStampEvent(int lStampType, object pvlRetCode)
		{
			this.lStampType = lStampType;
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressInboxEvents_RequestActivatingStampEventHandler(object sender, _DCypressInboxEvents_RequestActivatingStampEvent e);

	public class _DCypressInboxEvents_OnInactiveStampDblClickedEvent
	{
		public object pvRetCode;
		public int lStampType;
		public _DCypressInboxEvents_OnInactiveStampDblClickedEvent(object pvRetCode, int lStampType)
		{
			this.pvRetCode = pvRetCode;
			this.lStampType = lStampType;
		}
	}
	public delegate void _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler(object sender, _DCypressInboxEvents_OnInactiveStampDblClickedEvent e);

	public class _DCypressInboxEvents_OnSelectionChangedEvent
	{
		public int lCurrSelType;
		public string bsDBName;
		public int lDocID;
		public _DCypressInboxEvents_OnSelectionChangedEvent(int lCurrSelType, string bsDBName, int lDocID)
		{
			this.lCurrSelType = lCurrSelType;
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
		}
	}
	public delegate void _DCypressInboxEvents_OnSelectionChangedEventHandler(object sender, _DCypressInboxEvents_OnSelectionChangedEvent e);

	public class _DCypressInboxEvents_AfterTicketViewChangeEvent
	{
		public int lViewType;
		public _DCypressInboxEvents_AfterTicketViewChangeEvent(int lViewType)
		{
			this.lViewType = lViewType;
		}
	}
	public delegate void _DCypressInboxEvents_AfterTicketViewChangeEventHandler(object sender, _DCypressInboxEvents_AfterTicketViewChangeEvent e);
}
