// Stand-in for the query viewer control's event interface (AxCYPRESSWEBUILib.AxCypressWebUI): the events the calling code
// handles, each with its _DCypressWebUIEvents_<Event>Event argument class and ...EventHandler delegate.
#pragma warning disable 67 // declared for the hosts that handle them; the stand-in raises the ones its list and calls drive
namespace AxCYPRESSWEBUILib
{
	public partial class AxCypressWebUI
	{
		public event _DCypressWebUIEvents_AfterDocumentChangeEventHandler AfterDocumentChange;
		public event _DCypressWebUIEvents_AfterPageChangeEventHandler AfterPageChange;
		public event _DCypressWebUIEvents_BeforeDocumentChangeEventHandler BeforeDocumentChange;
		public event _DCypressWebUIEvents_OnButtonClickedEventHandler OnButtonClicked;
		public event _DCypressWebUIEvents_OnEmailEventHandler OnEmail;
		public event _DCypressWebUIEvents_OnFaxEventHandler OnFax;
		public event _DCypressWebUIEvents_OnPrintEventHandler OnPrint;
		public event _DCypressWebUIEvents_OnRouteEventHandler OnRoute;
		public event _DCypressWebUIEvents_OnStampActivateEventHandler OnStampActivate;
		public event _DCypressWebUIEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked;
		public event _DCypressWebUIEvents_OnStampAllowedEventHandler OnStampAllowed;
		public event _DCypressWebUIEvents_RequestActivatingStampEventHandler RequestActivatingStamp;
		public event _DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
	}

	public class _DCypressWebUIEvents_AfterDocumentChangeEvent
	{
		public string bsDBName;
		public int lDocID;
		public _DCypressWebUIEvents_AfterDocumentChangeEvent(string bsDBName, int lDocID)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
		}
	}
	public delegate void _DCypressWebUIEvents_AfterDocumentChangeEventHandler(object sender, _DCypressWebUIEvents_AfterDocumentChangeEvent e);

	public class _DCypressWebUIEvents_AfterPageChangeEvent
	{
		public string bsDBName;
		public int lDocID;
		public int lPageNum;
		public _DCypressWebUIEvents_AfterPageChangeEvent(string bsDBName, int lDocID, int lPageNum)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lPageNum = lPageNum;
		}
	}
	public delegate void _DCypressWebUIEvents_AfterPageChangeEventHandler(object sender, _DCypressWebUIEvents_AfterPageChangeEvent e);

	public class _DCypressWebUIEvents_BeforeDocumentChangeEvent
	{
		public string bsDBName;
		public int lDocID;
		public int lCanCancel;
		public object pvlRetCode;
		public _DCypressWebUIEvents_BeforeDocumentChangeEvent(string bsDBName, int lDocID, int lCanCancel, object pvlRetCode)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lCanCancel = lCanCancel;
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressWebUIEvents_BeforeDocumentChangeEventHandler(object sender, _DCypressWebUIEvents_BeforeDocumentChangeEvent e);

	public class _DCypressWebUIEvents_OnButtonClickedEvent
	{
		public int lButtonID;
		public _DCypressWebUIEvents_OnButtonClickedEvent(int lButtonID)
		{
			this.lButtonID = lButtonID;
		}
	}
	public delegate void _DCypressWebUIEvents_OnButtonClickedEventHandler(object sender, _DCypressWebUIEvents_OnButtonClickedEvent e);

	public class _DCypressWebUIEvents_OnEmailEvent
	{
		public object pvRetCode;
		public _DCypressWebUIEvents_OnEmailEvent(object pvRetCode)
		{
			this.pvRetCode = pvRetCode;
		}
	}
	public delegate void _DCypressWebUIEvents_OnEmailEventHandler(object sender, _DCypressWebUIEvents_OnEmailEvent e);

	public class _DCypressWebUIEvents_OnFaxEvent
	{
		public object pvlRetCode;
		public _DCypressWebUIEvents_OnFaxEvent(object pvlRetCode)
		{
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressWebUIEvents_OnFaxEventHandler(object sender, _DCypressWebUIEvents_OnFaxEvent e);

	public class _DCypressWebUIEvents_OnPrintEvent
	{
		public object pvRetCode;
		public _DCypressWebUIEvents_OnPrintEvent(object pvRetCode)
		{
			this.pvRetCode = pvRetCode;
		}
	}
	public delegate void _DCypressWebUIEvents_OnPrintEventHandler(object sender, _DCypressWebUIEvents_OnPrintEvent e);

	public class _DCypressWebUIEvents_OnRouteEvent
	{
		public object pvRetCode;
		public _DCypressWebUIEvents_OnRouteEvent(object pvRetCode)
		{
			this.pvRetCode = pvRetCode;
		}
	}
	public delegate void _DCypressWebUIEvents_OnRouteEventHandler(object sender, _DCypressWebUIEvents_OnRouteEvent e);

	public class _DCypressWebUIEvents_OnStampActivateEvent
	{
		public string bsDBName;
		public int lDocID;
		public int lStampType;
		public object pvlRetCode;
		public _DCypressWebUIEvents_OnStampActivateEvent(string bsDBName, int lDocID, int lStampType, object pvlRetCode)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lStampType = lStampType;
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressWebUIEvents_OnStampActivateEventHandler(object sender, _DCypressWebUIEvents_OnStampActivateEvent e);

	public class _DCypressWebUIEvents_OnInactiveStampClickedEvent
	{
		public object pvlRetCode;
		public int lStampType;
		public _DCypressWebUIEvents_OnInactiveStampClickedEvent(object pvlRetCode, int lStampType)
		{
			this.pvlRetCode = pvlRetCode;
			this.lStampType = lStampType;
		}
	}
	public delegate void _DCypressWebUIEvents_OnInactiveStampClickedEventHandler(object sender, _DCypressWebUIEvents_OnInactiveStampClickedEvent e);

	public class _DCypressWebUIEvents_OnStampAllowedEvent
	{
		public int lStampAllowed;
		public _DCypressWebUIEvents_OnStampAllowedEvent(int lStampAllowed)
		{
			this.lStampAllowed = lStampAllowed;
		}
	}
	public delegate void _DCypressWebUIEvents_OnStampAllowedEventHandler(object sender, _DCypressWebUIEvents_OnStampAllowedEvent e);

	public class _DCypressWebUIEvents_RequestActivatingStampEvent
	{
		public int lStampType;
		public object pvlRetCode;
		public _DCypressWebUIEvents_RequestActivatingStampEvent(int lStampType, object pvlRetCode)
		{
			this.lStampType = lStampType;
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressWebUIEvents_RequestActivatingStampEventHandler(object sender, _DCypressWebUIEvents_RequestActivatingStampEvent e);

	public class _DCypressWebUIEvents_OnInactiveStampDblClickedEvent
	{
		public object pvlRetCode;
		public int lStampType;
		public _DCypressWebUIEvents_OnInactiveStampDblClickedEvent(object pvlRetCode, int lStampType)
		{
			this.pvlRetCode = pvlRetCode;
			this.lStampType = lStampType;
		}
	}
	public delegate void _DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler(object sender, _DCypressWebUIEvents_OnInactiveStampDblClickedEvent e);
}
