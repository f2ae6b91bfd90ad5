/*
 * Defines an exception that carries a CypressAdapter.CypressReturnCodes value alongside its
 * message, plus a set of EventArgs subclasses that only hold data. Each args class copies its
 * constructor arguments into public fields unchanged, with no validation or defaulting, so null
 * names and zero or negative numbers pass straight through. The fields stay writable after
 * construction, so any code holding an args instance can overwrite them. Documents are identified
 * by DBName plus DocID, and batches by DBName plus BatchID.
 */
namespace Sage.DocumentManagement.Business
{ 
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// The return code is stored apart from the message, which lets callers branch on ErrCode
	/// without parsing text. It is set once in the constructor and exposed read-only.
	/// </summary>
	public class DmCypressAdapterException :  System.ApplicationException 
	{
		private CypressAdapter.CypressReturnCodes _ErrCode;
		public CypressAdapter.CypressReturnCodes ErrCode
		{
			get {return _ErrCode;}
		}

		/// <summary>
		/// The parameter ErrCode hides the property of the same name. Inside the body the bare name
		/// binds to the parameter, so the assignment stores the argument in _ErrCode.
		/// </summary>
		public DmCypressAdapterException(string errorMsg, CypressAdapter.CypressReturnCodes ErrCode) : base(errorMsg)
		{
			_ErrCode = ErrCode;
		}
	}

	public class AfterDocumentChangeEventArgs : EventArgs
	{
		public string DBName;
		public int DocID;
		public bool ForceRefresh;
		
		/// <summary>
		/// The parameters share the field names, so the this. prefix is what makes each assignment
		/// target a field. Without it, each line would assign a parameter to itself and the fields
		/// would keep null, 0 and false.
		/// </summary>
		public AfterDocumentChangeEventArgs(string DBName,int DocID,bool ForceRefresh)
		{
			this.DBName = DBName;
			this.DocID = DocID;
			this.ForceRefresh = ForceRefresh;
		}
	}

	public class AfterPageChangeEventArgs : EventArgs
	{
		public string DBName;
		public int DocID;
		public int PageNum;

		public AfterPageChangeEventArgs(string DBName, int DocID, int PageNum)
		{
			this.DBName = DBName;
			this.DocID = DocID;
			this.PageNum = PageNum;
		}
	}

	public class BeforeDocumentChangeEventArgs : EventArgs
	{
		public string DBName;
		/// <summary>
		/// CanCancel is kept as an int rather than a bool, and this class gives its values no
		/// meaning; it only copies them.
		/// </summary>
		public int CanCancel;
		public int DocID;
		/// <summary>
		/// RetCode is a public field typed object, so it can be replaced after construction. A new
		/// value is seen only by code holding this same args instance.
		/// </summary>
		public object RetCode;

		public BeforeDocumentChangeEventArgs(string DBName, int DocID, int CanCancel, object RetCode)
		{
			this.DBName = DBName;
			this.CanCancel = CanCancel;
			this.DocID = DocID;
			this.RetCode = RetCode;
		}
	}

	public class OnButtonClickedEventArgs : EventArgs
	{
		/// <summary>
		/// The field's type is an enum nested in CypressAdapter, so this args class cannot be used
		/// without that type.
		/// </summary>
		public CypressAdapter.ToolbarButtonVals tlbrButton;
		
		public OnButtonClickedEventArgs(CypressAdapter.ToolbarButtonVals tlbrButton)
		{
			this.tlbrButton = tlbrButton;
		}
	}

	public class OnEmailEventArgs : EventArgs
	{
		public object RetCode;

		public OnEmailEventArgs(object RetCode)
		{
			this.RetCode = RetCode;
		}
	}

	public class OnFaxEventArgs : EventArgs
	{
		public object RetCode;

		public OnFaxEventArgs(object RetCode)
		{
			this.RetCode = RetCode;
		}
	}

	public class OnPrintEventArgs : EventArgs
	{
		public object RetCode;

		public OnPrintEventArgs(object RetCode)
		{
			this.RetCode = RetCode;
		}
	}

	public class OnRouteEventArgs : EventArgs
	{
		public object RetCode;

		public OnRouteEventArgs(object RetCode)
		{
			this.RetCode = RetCode;
		}
	}

	public class OnInactiveStampDblClickedEventArgs : EventArgs
	{
		public object RetCode;
		public int StampType;
		
		public OnInactiveStampDblClickedEventArgs(object RetCode, int StampType)
		{
			// The fields are assigned in the opposite order to the parameters. This has no effect,
			// since the fields are independent.
			this.StampType = StampType;
			this.RetCode = RetCode;
		}
	}

	public class OnInactiveStampClickedEventArgs : EventArgs
	{
		public object RetCode;
		public int StampType;
		
		public OnInactiveStampClickedEventArgs(object RetCode, int StampType)
		{
			this.StampType = StampType;
			this.RetCode = RetCode;
		}
	}

	public class OnStampAllowedEventArgs : EventArgs
	{
		/// <summary>
		/// StampAllowed is an int, not a bool, and is stored exactly as passed.
		/// </summary>
		public int StampAllowed;
		
		public OnStampAllowedEventArgs(int StampAllowed)
		{
			this.StampAllowed = StampAllowed;
		}
	}

	public class OnStampActivateEventArgs : EventArgs
	{
		public string DBName;
		public int DocID;
		public int StampType;
		public object RetCode;

		public OnStampActivateEventArgs(string DBName, int DocID, int StampType, object RetCode)
		{
			this.DBName = DBName;
			this.DocID = DocID;
			this.StampType = StampType;
			this.RetCode = RetCode;
		}
	}

	public class OnSelectionChangedEventArgs : EventArgs
	{
		public int CurrSelType;
		public string DBName;
		public int DocID;

		public OnSelectionChangedEventArgs(int CurrSelType, string DBName, int DocID)	
		{
			this.CurrSelType = CurrSelType;
			this.DBName = DBName;
			this.DocID = DocID;
		}
	}
	
	#region batch functionality
	public class AfterBatchChangeEventArgs : EventArgs
	{
		public string DBName;
		public int BatchID;

		public AfterBatchChangeEventArgs(string DBName, int BatchID) 
		{
			this.DBName = DBName;
			this.BatchID = BatchID;
		}
	}
	public class AfterBatchPageChangeEventArgs : EventArgs
	{
		public string DBName;
		public int BatchID;
		/// <summary>
		/// The display and logical page numbers are two independent ints that nothing here relates
		/// or checks. For example, (3, 7) is stored as 3 and 7 unchanged.
		/// </summary>
		public int DisplayPageNum;
		public int LogicalPageNum;
		
		public AfterBatchPageChangeEventArgs(string DBName, int BatchID,int DisplayPageNum, int LogicalPageNum) 
		{
			this.DBName = DBName;
			this.BatchID = BatchID;
			this.DisplayPageNum = DisplayPageNum;
			this.LogicalPageNum = LogicalPageNum;
		}
	}
	public class BeforeBatchChangeEventArgs : EventArgs
	{
		public string DBName;
		public int BatchID;
		public int CanCancel;
		public object RetCode;

		public BeforeBatchChangeEventArgs(string DBName, int BatchID, int CanCancel, object RetCode)
		{
			this.DBName = DBName;
			this.BatchID = BatchID;
			this.CanCancel = CanCancel;
			this.RetCode = RetCode;
		}
	}
	public class OnReleaseEventArgs : EventArgs
	{
		public object RetCode;

		public OnReleaseEventArgs(object RetCode)
		{
			this.RetCode = RetCode;
		}
	}
	public class RequestActivatingStampArgs : EventArgs
	{
		public int StampType;
		public object RetCode;
		
		public RequestActivatingStampArgs(int StampType, object RetCode)
		{
			this.StampType = StampType;
			this.RetCode = RetCode;
		}
	}
	/// <summary>
	/// PageCount is stored as given, so 0 or a negative count is accepted without complaint.
	/// </summary>
	public class AfterPageCountChangedEventArgs : EventArgs
	{
		public string DBName;
		public int BatchID;
		public int PageCount;

		public AfterPageCountChangedEventArgs(string DBName, int BatchID, int PageCount)
		{
			this.DBName = DBName;
			this.BatchID = BatchID;
			this.PageCount = PageCount;
		}
	}
	public class BeforePageMovedEventArgs : EventArgs
	{
		public string DBName;
		public int BatchID;

		public BeforePageMovedEventArgs(string DBName, int BatchID) 
		{
			this.DBName = DBName;
			this.BatchID = BatchID;
		}
	}
	public class AfterPageMovedEventArgs : EventArgs
	{
		public string DBName;
		public int BatchID;

		public AfterPageMovedEventArgs(string DBName, int BatchID) 
		{
			this.DBName = DBName;
			this.BatchID = BatchID;
		}
	}
	public class AfterDocStatusChangedEventArgs : EventArgs
	{
		public string DBName;
		public int DocID;
		public int DocStatus;

		public AfterDocStatusChangedEventArgs(string DBName, int DocID, int DocStatus) 
		{
			this.DBName = DBName;
			this.DocID = DocID;
			this.DocStatus = DocStatus;
		}
	}
	public class AfterBatchNameChangedEventArgs : EventArgs
	{
		public string DBName;
		public int BatchID;

		public AfterBatchNameChangedEventArgs(string DBName, int BatchID) 
		{
			this.DBName = DBName;
			this.BatchID = BatchID;
		}
	}
	/// <summary>
	/// ViewType is a raw int with no range check; its meaning comes from whoever constructs the
	/// args.
	/// </summary>
	public class AfterTicketViewChangeEventArgs : EventArgs
	{
		public int ViewType;
		
		public AfterTicketViewChangeEventArgs(int ViewType) 
		{
			this.ViewType = ViewType;
		}
	}
	public class AfterPageViewChangeEventArgs : EventArgs
	{
		public int PageView;
		
		public AfterPageViewChangeEventArgs(int PageView) 
		{
			this.PageView = PageView;
		}
	}
	#endregion
	

	/// <summary>
	/// This class is separate from OnSelectionChangedEventArgs and carries only an item type, with
	/// no database name or document ID.
	/// </summary>
	public class OnSelChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Despite the underscore prefix, this field is public and can be written after the
		/// constructor sets it.
		/// </summary>
		public CypressAdapter.ScanTreeItemType _itemType;

		public OnSelChangedEventArgs(CypressAdapter.ScanTreeItemType itemType)
		{
			_itemType = itemType;
		}
	}

}
