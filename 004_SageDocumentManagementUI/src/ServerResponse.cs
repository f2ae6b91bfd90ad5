/*
 * Stores a server message response as four strings (status, the MTD response text, a new vendor id
 * and a new invoice id), set through the four-argument constructor or the properties.
 */
namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Class that stores the server message response.
	/// </summary>
	internal class ServerResponse
	{
		/// <summary>
		/// Fields start empty, so the parameterless constructor yields all-empty values.
		/// </summary>
		private string _msgStatus = "";
		private string _msgResponseMTD = "";
		private string _newVendorId = "";
		private string _newInvoiceId = "";

		public ServerResponse()
		{
		}
		/// <summary>
		/// The vendor id argument comes before the invoice id argument.
		/// </summary>
		public ServerResponse( string msgStatus, string msgResponseMTD, string newVendorId, string newInvoiceId )
		{
			this._msgStatus			= msgStatus;
			this._msgResponseMTD	= msgResponseMTD;
			this._newInvoiceId		= newInvoiceId;
			this._newVendorId		= newVendorId;
		}
		
		public string MessageStatus
		{
			get{ return this._msgStatus; }
			set{ this._msgStatus = value; }
		}
		public string MessageResponseMTD
		{
			get{ return this._msgResponseMTD; }
			set{ this._msgResponseMTD = value; }
		}
		public string NewVendorId
		{
			get{ return this._newVendorId; }
			set{ this._newVendorId = value; }
		}
		public string NewInvoiceId
		{
			get{ return this._newInvoiceId; }
			set{ this._newInvoiceId = value; }
		}
	}
}
