/*
 * Carries the invoice state of a document as independent boolean flags (new, pending, linked,
 * newly linked, newly linked with a real invoice), three rights flags and two file name strings.
 * Each property reads or writes its backing field directly with no validation, so nothing here
 * enforces which flag combinations are allowed.
 */
namespace Sage.DocumentManagement.UI
{
	internal class DocStateWithInvoice
	{
		/// <summary>
		/// All flags start false, so a new instance reports no invoice state and no rights until a
		/// caller sets them.
		/// </summary>
		private bool  _isNewInvoice = false;
		private bool  _isPendingInvoice = false;
		private bool _isInvoiceLinked = false;
		private bool _isInvoiceNewlyLinked = false;
		private bool _isInvoiceNewlyLinkedWithRealInvoice = false;
		private bool _hasCreateRights = false;
		private bool _hasEditRights = false;
		private bool _hasLinkRights = false;
		/// <summary>
		/// File names start empty rather than null until a caller assigns one.
		/// </summary>
		private string _newNamedFile = "";
		private string _historyNamedFile = "";


		public DocStateWithInvoice()
		{
		}
		
		public bool IsNewInvoice
		{
			get{ return _isNewInvoice; }
			set{ _isNewInvoice = value; }
		}
		
		public bool IsPendingInvoice
		{
			get{ return _isPendingInvoice; }
			set{ _isPendingInvoice = value; }
		}

		public bool IsInvoiceLinked
		{
			get{ return _isInvoiceLinked; }
			set{ _isInvoiceLinked = value; }
		}		
		
		public bool IsInvoiceNewlyLinked
		{
			get{ return _isInvoiceNewlyLinked; }
			set{ _isInvoiceNewlyLinked = value; }
		}		
		
		public bool IsInvoiceNewlyLinkedWithRealInvoice
		{
			get{ return _isInvoiceNewlyLinkedWithRealInvoice; }
			set{ _isInvoiceNewlyLinkedWithRealInvoice = value; }
		}
		
		public bool HasCreateRights
		{
			get{ return _hasCreateRights; }
			set{ _hasCreateRights = value; }
		}				
		
		public bool HasEditRights
		{
			get{ return _hasEditRights; }
			set{ _hasEditRights = value; }
		}			
		
		public bool HasLinkRights
		{
			get{ return _hasLinkRights; }
			set{ _hasLinkRights = value; }
		}			
		
		public string NewNamedFile {
			get{ return _newNamedFile; }
			set{ _newNamedFile = value; }
		}

		public string HistoryNamedFile {
			get{ return _historyNamedFile; }
			set{ _historyNamedFile = value; }
		}		
	}
}
