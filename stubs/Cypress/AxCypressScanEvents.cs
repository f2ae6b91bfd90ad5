// Stand-in for the scan viewer control's event interface (AxCYPRESSSCANLib.AxCypressScan): the events the calling code
// handles, each with its _DCypressScanEvents_<Event>Event argument class and ...EventHandler delegate.
#pragma warning disable 67 // declared for the hosts that handle them; the stand-in raises the ones its list and calls drive
namespace AxCYPRESSSCANLib
{
	public partial class AxCypressScan
	{
		public event _DCypressScanEvents_OnButtonClickedEventHandler OnButtonClicked;
		public event _DCypressScanEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
		public event _DCypressScanEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked;
		public event _DCypressScanEvents_OnStampAllowedEventHandler OnStampAllowed;
		public event _DCypressScanEvents_OnRouteEventHandler OnRoute;
		public event _DCypressScanEvents_OnReleaseEventHandler OnRelease;
		public event _DCypressScanEvents_RequestActivatingStampEventHandler RequestActivatingStamp;
		public event _DCypressScanEvents_OnStampActivateEventHandler OnStampActivate;
		public event _DCypressScanEvents_AfterBatchChangeEventHandler AfterBatchChange;
		public event _DCypressScanEvents_AfterPageChangeEventHandler AfterPageChange;
		public event _DCypressScanEvents_BeforeBatchChangeEventHandler BeforeBatchChange;
		public event _DCypressScanEvents_AfterPageCntChangedEventHandler AfterPageCntChanged;
		public event _DCypressScanEvents_BeforePageMovedEventHandler BeforePageMoved;
		public event _DCypressScanEvents_AfterPageMovedEventHandler AfterPageMoved;
		public event _DCypressScanEvents_AfterBatchNameChangedEventHandler AfterBatchNameChanged;
		public event _DCypressScanEvents_AfterBatchStatusChangedEventHandler AfterBatchStatusChanged;
		public event _DCypressScanEvents_AfterPageViewChangeEventHandler AfterPageViewChange;
		public event _DCypressScanEvents_OnSelChangedEventHandler OnSelChanged;
	}

	public class _DCypressScanEvents_OnButtonClickedEvent
	{
		public int lButtonID;
		public _DCypressScanEvents_OnButtonClickedEvent(int lButtonID)
		{
			this.lButtonID = lButtonID;
		}
	}
	public delegate void _DCypressScanEvents_OnButtonClickedEventHandler(object sender, _DCypressScanEvents_OnButtonClickedEvent e);

	public class _DCypressScanEvents_OnInactiveStampDblClickedEvent
	{
		public object pvlRetCode;
		public int lStampType;
		public _DCypressScanEvents_OnInactiveStampDblClickedEvent(object pvlRetCode, int lStampType)
		{
			this.pvlRetCode = pvlRetCode;
			this.lStampType = lStampType;
		}
	}
	public delegate void _DCypressScanEvents_OnInactiveStampDblClickedEventHandler(object sender, _DCypressScanEvents_OnInactiveStampDblClickedEvent e);

	public class _DCypressScanEvents_OnInactiveStampClickedEvent
	{
		public object pvlRetCode;
		public int lStampType;
		public _DCypressScanEvents_OnInactiveStampClickedEvent(object pvlRetCode, int lStampType)
		{
			this.pvlRetCode = pvlRetCode;
			this.lStampType = lStampType;
		}
	}
	public delegate void _DCypressScanEvents_OnInactiveStampClickedEventHandler(object sender, _DCypressScanEvents_OnInactiveStampClickedEvent e);

	public class _DCypressScanEvents_OnStampAllowedEvent
	{
		public int lStampAllowed;
		public _DCypressScanEvents_OnStampAllowedEvent(int lStampAllowed)
		{
			this.lStampAllowed = lStampAllowed;
		}
	}
	public delegate void _DCypressScanEvents_OnStampAllowedEventHandler(object sender, _DCypressScanEvents_OnStampAllowedEvent e);

	public class _DCypressScanEvents_OnRouteEvent
	{
		public object pvlRetCode;
		public _DCypressScanEvents_OnRouteEvent(object pvlRetCode)
		{
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressScanEvents_OnRouteEventHandler(object sender, _DCypressScanEvents_OnRouteEvent e);

	public class _DCypressScanEvents_OnReleaseEvent
	{
		public object pvlRetCode;
		public _DCypressScanEvents_OnReleaseEvent(object pvlRetCode)
		{
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressScanEvents_OnReleaseEventHandler(object sender, _DCypressScanEvents_OnReleaseEvent e);

	public class _DCypressScanEvents_RequestActivatingStampEvent
	{
		public int lStampType;
		public object pvlRetCode;
		public _DCypressScanEvents_RequestActivatingStampEvent(int lStampType, object pvlRetCode)
		{
			this.lStampType = lStampType;
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressScanEvents_RequestActivatingStampEventHandler(object sender, _DCypressScanEvents_RequestActivatingStampEvent e);

	public class _DCypressScanEvents_OnStampActivateEvent
	{
		public string bsDBName;
		public int lBatchID;
		public int lStampType;
		public object pvlRetCode;
		public _DCypressScanEvents_OnStampActivateEvent(string bsDBName, int lBatchID, int lStampType, object pvlRetCode)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
			this.lStampType = lStampType;
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressScanEvents_OnStampActivateEventHandler(object sender, _DCypressScanEvents_OnStampActivateEvent e);

	public class _DCypressScanEvents_AfterBatchChangeEvent
	{
		public string bsDBName;
		public int lBatchID;
		public _DCypressScanEvents_AfterBatchChangeEvent(string bsDBName, int lBatchID)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
		}
	}
	public delegate void _DCypressScanEvents_AfterBatchChangeEventHandler(object sender, _DCypressScanEvents_AfterBatchChangeEvent e);

	public class _DCypressScanEvents_AfterPageChangeEvent
	{
		public string bsDBName;
		public int lBatchID;
		public int lDispPageNum;
		public int lLogPageNum;
		public _DCypressScanEvents_AfterPageChangeEvent(string bsDBName, int lBatchID, int lDispPageNum, int lLogPageNum)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
			this.lDispPageNum = lDispPageNum;
			this.lLogPageNum = lLogPageNum;
		}
	}
	public delegate void _DCypressScanEvents_AfterPageChangeEventHandler(object sender, _DCypressScanEvents_AfterPageChangeEvent e);

	public class _DCypressScanEvents_BeforeBatchChangeEvent
	{
		public string bsDBName;
		public int lBatchID;
		public int lCancelable;
		public object pvlRetCode;
		public _DCypressScanEvents_BeforeBatchChangeEvent(string bsDBName, int lBatchID, int lCancelable, object pvlRetCode)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
			this.lCancelable = lCancelable;
			this.pvlRetCode = pvlRetCode;
		}
	}
	public delegate void _DCypressScanEvents_BeforeBatchChangeEventHandler(object sender, _DCypressScanEvents_BeforeBatchChangeEvent e);

	public class _DCypressScanEvents_AfterPageCntChangedEvent
	{
		public string bsDBName;
		public int lBatchID;
		public int lPageCount;
		public _DCypressScanEvents_AfterPageCntChangedEvent(string bsDBName, int lBatchID, int lPageCount)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
			this.lPageCount = lPageCount;
		}
	}
	public delegate void _DCypressScanEvents_AfterPageCntChangedEventHandler(object sender, _DCypressScanEvents_AfterPageCntChangedEvent e);

	public class _DCypressScanEvents_BeforePageMovedEvent
	{
		public string bsDBName;
		public int lBatchID;
		public _DCypressScanEvents_BeforePageMovedEvent(string bsDBName, int lBatchID)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
		}
	}
	public delegate void _DCypressScanEvents_BeforePageMovedEventHandler(object sender, _DCypressScanEvents_BeforePageMovedEvent e);

	public class _DCypressScanEvents_AfterPageMovedEvent
	{
		public string bsDBName;
		public int lBatchID;
		public _DCypressScanEvents_AfterPageMovedEvent(string bsDBName, int lBatchID)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
		}
	}
	public delegate void _DCypressScanEvents_AfterPageMovedEventHandler(object sender, _DCypressScanEvents_AfterPageMovedEvent e);

	public class _DCypressScanEvents_AfterBatchNameChangedEvent
	{
		public string bsDBName;
		public int lBatchID;
		public _DCypressScanEvents_AfterBatchNameChangedEvent(string bsDBName, int lBatchID)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
		}
	}
	public delegate void _DCypressScanEvents_AfterBatchNameChangedEventHandler(object sender, _DCypressScanEvents_AfterBatchNameChangedEvent e);

	public class _DCypressScanEvents_AfterBatchStatusChangedEvent
	{
		public string bsDBName;
		public int lBatchID;
		public int lBatchStatus;
		public _DCypressScanEvents_AfterBatchStatusChangedEvent(string bsDBName, int lBatchID, int lBatchStatus)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
			this.lBatchStatus = lBatchStatus;
		}
	}
	public delegate void _DCypressScanEvents_AfterBatchStatusChangedEventHandler(object sender, _DCypressScanEvents_AfterBatchStatusChangedEvent e);

	public class _DCypressScanEvents_AfterPageViewChangeEvent
	{
		public int lPageView;
		public _DCypressScanEvents_AfterPageViewChangeEvent(int lPageView)
		{
			this.lPageView = lPageView;
		}
	}
	public delegate void _DCypressScanEvents_AfterPageViewChangeEventHandler(object sender, _DCypressScanEvents_AfterPageViewChangeEvent e);

	public class _DCypressScanEvents_OnSelChangedEvent
	{
		public int lItem;
		public _DCypressScanEvents_OnSelChangedEvent(int lItem)
		{
			this.lItem = lItem;
		}
	}
	public delegate void _DCypressScanEvents_OnSelChangedEventHandler(object sender, _DCypressScanEvents_OnSelChangedEvent e);
}
