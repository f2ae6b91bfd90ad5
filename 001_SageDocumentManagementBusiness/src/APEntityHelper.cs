/*
 * Looks up one accounts payable invoice, by the vendor and invoice ids fixed at construction,
 * through the accounting entity service, and can return its state, build document indexes from it,
 * or delete it. Every public path goes through GetAPInvoice, which first runs ResolveNamedFiles so
 * that the new and history table-set file names, plus the vendor and invoice ids, are in the
 * shared _parameters table before any entity call. If the user cancels the resolve dialog,
 * _namedFileDialogCancel is set and each caller returns null or false instead of touching data.
 * Entity-service calls and resolver activation run under a lock on the class type, so they are
 * serialized across all instances.
 */
using System;
using System.Data;
using System.Collections;


using Sage.Business.CRE.Entities;
using Sage.Business.AOF;
using InvoiceTable = Sage.Business.CRE.Entities.PayableInvoices.InvoiceTable;
using EntityOperations = Sage.Business.CRE.Entities.PayableInvoices.EntityOperations;
using EntityOperationsParameters = Sage.Business.CRE.Entities.PayableInvoices.EntityOperations.EntityOperationsParameters;
using Sage.Data.CRE;
using Sage.Data.CRE.Transactional;

using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Summary description for APEntityHelper.
	/// </summary>
	public class APEntityHelper
	{
		#region ---- private state ----
		private string _newNamedFile = "";
		private string _historyNamedFile = "";
		/// <summary>
		/// Created once per instance and reused; its resolver list only grows, because the two
		/// table-set resolvers below are each added at most once.
		/// </summary>
		private ResolverAgent _namedFileResolver = null;
		private TableSetResolver _tableSetResolverNewAPI = null;
		private TableSetResolver _tableSetResolverHistoryAPI = null;

		private string _vendorId = "";
		private string _invoiceId = "";
		private Hashtable _parameters = null;	// Entity operations parameters

		private bool _namedFileDialogCancel = false;	// True when user escapes the dialog.
		/// <summary>
		/// Set only after the accounting controls were read and had a row; until then client mode
		/// re-queries the controls on every resolve.
		/// </summary>
		private bool _checkVerifyHistory = false;
		private bool _verifyHistory = false;
		/// <summary>
		/// In server mode a resolver is built only for a file name that was supplied; otherwise,
		/// for the new file always and for the history file when the controls ask for history
		/// verification.
		/// </summary>
		private bool _serverMode = true;
		#endregion

		#region ---- public methods ----
		public APEntityHelper(string vendorId, string invoiceId, string newNamedFile, string historyNamedFile, bool serverMode)
		{
			_vendorId = vendorId;
			_invoiceId = invoiceId;
			// Starts empty; AddNamedFileParameters fills it after the first successful resolve,
			// and later resolves never replace an existing key.
			_parameters = new Hashtable();
			_newNamedFile = newNamedFile;
			_historyNamedFile = historyNamedFile;
			_serverMode = serverMode;
		}

		public string NewNamedFile
		{
			get { return _newNamedFile; }
		}

		public string HistoryNamedFile
		{
			get { return _historyNamedFile; }
		}

		public bool NamedFileDialogCancel
		{
			get { return _namedFileDialogCancel; }
		}
        
		public InvoiceTable.StateType GetAPInvoiceState()
		{
			if (_vendorId == "")
			{
				throw new DmBaseException("GetAPInvoiceState called with invalid vendorId.");
			}

			if (_invoiceId == "")
			{
				throw new DmBaseException("GetAPInvoiceState called with invalid invoiceId.");
			}

			InvoiceTable.StateType invState = InvoiceTable.StateType.None;
			try
			{
				// Passing false selects the GetInvoiceState operation rather than the full
				// invoice, so only the state is fetched.
				DataSet tsData = GetAPInvoice(false);
				if (tsData != null && tsData.Tables.Contains(InvoiceTable.Name))
				{
					DataTable invoiceTable = tsData.Tables[InvoiceTable.Name];
					if (invoiceTable.Rows.Count > 0)
					{
						// Only the first row is read; with no rows the method returns
						// StateType.None.
						object invStateObj = invoiceTable.Rows[0][InvoiceTable.Fields.State];
						if (invStateObj != null)
						{
							// The stored value is narrowed to Int16 and then cast to the enum, so
							// the field must hold a number that fits in 16 bits.
							invState = (InvoiceTable.StateType)Convert.ToInt16(invStateObj);
						}
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
			return invState;
		}

		public DMIndexes GetDMIndexesForAPInvoice(DocumentTypeList docTypes)
		{
			if (docTypes == null)
			{
				throw new DmBaseException("GetDMIndexesForAPInvoice called with invalid docTypes.");
			}

			if (_vendorId == "")
			{
				throw new DmBaseException("GetDMIndexesForAPInvoice called with invalid vendorId.");
			}

			if (_invoiceId == "")
			{
				throw new DmBaseException("GetDMIndexesForAPInvoice called with invalid invoiceId.");
			}

			// The AP invoice document type must exist under this exact key, or the method throws
			// before any data is read.
			DocumentType docType = docTypes.DocTypeCollection["TS_APInvoice"];
			if (docType == null)
			{
				throw new DmBaseException("GetDMIndexesForAPInvoice could not retrieve data for AP Invoice document type.");
			}
				
			DMIndexes dmIndexes = null;		// Return without indexes if we can't obtain full data

			// Retrieve full data and extract TS indexes according to docType
			try
			{
				DataSet tsData = GetAPInvoiceForVendorAndInvoice();
				// A cancelled resolve leaves tsData null, so indexes are built only when the
				// dialog was not escaped, and null is returned otherwise.
				if (!NamedFileDialogCancel)
				{
					dmIndexes = EntityHelper.GetDMIndexesForTSData(tsData, docType);
				}
			}
			catch (Exception)
			{
				throw;
			}
			return dmIndexes;
		}

		/// <summary>
		/// Deletes an AP Invoice from the accounting data.
		/// The method searches the Invoice Table entity for the APInvoice with the specified
		/// VendorID and InvoiceNum.  If the AP Invoice is found, it is deleted.
		/// </summary>
		/// <returns>
		///   true	- if the AP Invoice was successfully deleted.
		///   false	- if the user canceled out of ResolveNamedFiles, which is the case when
		///			  the system is not configured to use FileID/DataFolderID.
		/// </returns>
		public bool DeleteAPInvoice()
		{
			bool success = false;

			if (_vendorId == "")
			{
				throw new DmBaseException("DeleteAPInvoice called with invalid vendorId.");
			}

			if (_invoiceId == "")
			{
				throw new DmBaseException("DeleteAPInvoice called with invalid invoiceId.");
			}

			try
			{
				// The writeable connection is fetched before the invoice lookup, so a connection
				// failure throws before any resolve dialog can appear.
				AccountingConnectionInfo connInfo = this.GetWriteableConnectionInfo();
				IEntityService entService = EntityServiceFactory.Create(connInfo);

				// This fetch also fills _parameters with the named files and ids that UpdateEntity
				// below relies on, so it has to come first.
				DataSet tsData = GetAPInvoiceForVendorAndInvoice();
				if (!NamedFileDialogCancel)
				{
					if (tsData == null || tsData.Tables[InvoiceTable.Name].Rows.Count <= 0)
					{
						string strMsg = String.Format("Invoice not found for vendorId = {0}, invoiceId = {1}.", _vendorId, _invoiceId);
						throw new DmBaseException(strMsg);
					}
					// Delete only marks the row as deleted in the DataSet; nothing changes in the
					// accounting data until UpdateEntity sends the DataSet back with the same
					// parameters.
					tsData.Tables[InvoiceTable.Name].Rows[0].Delete();
					entService.UpdateEntity(tsData, _parameters);
					success = true;
				}
			}
			catch (Exception)
			{
				throw;
			}
			return success;
		}
        
		/// <summary>
		/// Returns null when the resolve dialog was cancelled, so callers check
		/// NamedFileDialogCancel before using the result.
		/// </summary>
		public DataSet GetAPInvoiceForVendorAndInvoice()
		{
			return GetAPInvoice(true);
		}

		/// <summary>
		/// The preliminary fetch sets NamedFileDialogCancel; GetDMIndexesForAPInvoice then fetches
		/// again and applies its own argument checks.
		/// </summary>
		public DMIndexes GetAPInvoiceIndexesForVendorAndInvoice(DocumentTypeList docTypes)
		{
			DMIndexes dmIndexes = null;		// Return without indexes if we can't obtain full data

			// Retrieve full data and extract TS indexes according to docType
			try
			{
				GetAPInvoiceForVendorAndInvoice();
				if (!NamedFileDialogCancel)
				{
					dmIndexes = GetDMIndexesForAPInvoice(docTypes);
				}
			}
			catch (Exception)
			{
				throw;
			}
			return dmIndexes;
		}
		#endregion
		#region ---- private/protected methods ----
		/// <summary>
		/// Safe to call repeatedly: every resolver and the controls lookup are guarded so each is
		/// set up at most once per instance.
		/// </summary>
		private void InitializeNamedFileResolver()
		{
			if (_namedFileResolver == null)
			{
				_namedFileResolver = new ResolverAgent();
				_namedFileResolver.InstanceName = "ResolverAgent";
			}

			if (_tableSetResolverNewAPI == null)
			{
				// The inner _serverMode test is redundant; the rule is "client mode, or a new file
				// name was supplied".
				if (!_serverMode || (_serverMode && _newNamedFile != string.Empty))
				{
					_tableSetResolverNewAPI = new TableSetResolver();
					_tableSetResolverNewAPI.Code = APFileDetails.API.NewFileCode;		//"APV2" 
					_tableSetResolverNewAPI.Dictionary = APFileDetails.API.DictionaryName; //"APR2"
					_tableSetResolverNewAPI.Creatable = true;
					_tableSetResolverNewAPI.FileName = _newNamedFile;	// Supplied _namedFile may be empty.

					_namedFileResolver.Resolvers.Add(_tableSetResolverNewAPI);
				}
			}

			if (!_checkVerifyHistory && !_serverMode)
			{
				Hashtable parameters = new Hashtable();
				IEntityService entityService = EntityServiceFactory.Create(this.GetReadableConnectionInfo());

				DataSet controlsData = null;
				// Locks on the class type, so controls reads from different instances never
				// overlap.
				lock(typeof (APEntityHelper))
				{
					controlsData = entityService.GetEntity(
						APControls.Name,
						APControls.EntityOperations.GetAllControls,
						null
					);
				}
				// With no control rows, _verifyHistory stays false, so no history resolver is
				// added on this call.
				if (controlsData != null && controlsData.Tables[APControls.Name].Rows.Count > 0)
				{
					_verifyHistory = (bool)controlsData.Tables[APControls.Name].Rows[0][APControls.Fields.VerifyHistory];
					_checkVerifyHistory = true;
				}
			}

			if (_tableSetResolverHistoryAPI == null)
			{
				// Example: client mode with VerifyHistory true adds the history resolver even with
				// an empty name; server mode with an empty history name never adds it.
				if ((!_serverMode && _verifyHistory) || (_serverMode && _historyNamedFile != string.Empty))
				{
					_tableSetResolverHistoryAPI = new TableSetResolver();
					_tableSetResolverHistoryAPI.Code = APFileDetails.API.HistoryFileCode;		//"HIV2" 
					_tableSetResolverHistoryAPI.Dictionary = APFileDetails.API.DictionaryName; //"APR2"
					// The history file is optional and never created, unlike the new file resolver
					// above.
					_tableSetResolverHistoryAPI.Creatable = false;
					_tableSetResolverHistoryAPI.Optional = true;
					_tableSetResolverHistoryAPI.FileName = _historyNamedFile;	// Supplied _namedFile may be empty

					_namedFileResolver.Resolvers.Add(_tableSetResolverHistoryAPI);
				}
			}
		}

		private bool ResolveNamedFiles()
		{
			bool success = true;
			try
			{
				// Cleared on every call so a cancel from an earlier resolve does not block a later
				// one.
				_namedFileDialogCancel = false;

				// Initialize any resolvers that needed
				this.InitializeNamedFileResolver();

				if (_namedFileResolver != null)
				{
					lock(typeof (APEntityHelper))
					{
						// Activation may show the resolve dialog; cancelling it surfaces as a
						// ResolveCancelException, directly or as an inner exception, handled
						// below.
						_namedFileResolver.Activate(new Sage.AOF.WorkingSet());
					}

					// Retrieve named file to use from the resolvers...
					if (_tableSetResolverNewAPI != null)
					{
						// Activation can change the file name, so the resolved name replaces the
						// one given at construction.
						_newNamedFile = _tableSetResolverNewAPI.FileName;
					}
					if (_tableSetResolverHistoryAPI != null)
					{
						_historyNamedFile = _tableSetResolverHistoryAPI.FileName;
					}

					this.AddNamedFileParameters();
				}
				else
				{
					// _namedFileResolver is null if InitializeNamedFileResolver was not called or 
					// if the database is not configured for using named files.
					// Return false and do not overwrite _namedFile parameter.
					success = false;
				}
			}
			catch (Exception e)
			{
				success = false;		// Preset.
				// A cancel is not an error: the method returns false with the cancel flag set, and
				// callers skip their data work.
				if (e is ResolveCancelException ||
					(e.InnerException != null && e.InnerException is ResolveCancelException))
				{
					// The user cancelled the resolve dialog - no named file.
					_namedFileDialogCancel = true;
				}
				else 
				if (e is TableSetNotAvailableException ||
					(e.InnerException != null && e.InnerException is TableSetNotAvailableException))
				{
					// A missing required table set is reported through a plain Exception carrying
					// this message instead of the library's own exception.
					string strError = "Unable to access the ErrorFileName data file.\r" +
						"The file does not exist and it is required.";
					throw new Exception(strError);
				}
				else
				{
					throw;
				}
			}
			return success;
		}

		/// <summary>
		/// Keys are added only when absent, so the first resolved file names and ids stay for the
		/// life of the instance; an empty resolved file name adds no file parameter.
		/// </summary>
		private void AddNamedFileParameters()
		{
			// Add named file parameters to the entity operations parameters if necessary.
			if (!_parameters.ContainsKey(APFileDetails.API.ParamNewFile) &&
				_tableSetResolverNewAPI != null &&
				_tableSetResolverNewAPI.FileName != string.Empty)
			{
				_parameters.Add(APFileDetails.API.ParamNewFile, _tableSetResolverNewAPI.FileName);
			}

			if (!_parameters.ContainsKey(APFileDetails.API.ParamHistoryFile) &&
				_tableSetResolverHistoryAPI != null &&
				_tableSetResolverHistoryAPI.FileName != string.Empty)
			{
				_parameters.Add(APFileDetails.API.ParamHistoryFile, _tableSetResolverHistoryAPI.FileName);
			}

			// In server mode with no file names supplied, only these vendor and invoice keys end
			// up in the parameters.
			if (!_parameters.ContainsKey(EntityOperationsParameters.Vendor) &&
				_vendorId != "")
			{
				_parameters.Add(EntityOperationsParameters.Vendor, _vendorId);
			}

			if (!_parameters.ContainsKey(EntityOperationsParameters.Invoice) &&
				_invoiceId != "")
			{
				_parameters.Add(EntityOperationsParameters.Invoice, _invoiceId);
			}
		}
		
		private AccountingConnectionInfo GetReadableConnectionInfo()
		{
			IConnectionInfo connInfo = CurrentConnectionInfo.GetAccountingInfo();

			if (connInfo == null || !(connInfo is AccountingConnectionInfo))
			{
				throw new DmBaseException("In APEntityHelper::GetReadableConnectionInfo, could not get global accounting connection.");
			}

			AccountingConnectionInfo acctConnInfo = (AccountingConnectionInfo)connInfo;

			// Writes the flag back to the global connection info, so the compatibility check also
			// stays on for later users of CurrentConnectionInfo.
			acctConnInfo.SetFlag(ConnectionFlags.DoCompatibilityCheck, true);

			CurrentConnectionInfo.SetAccountingInfo(acctConnInfo);

			return acctConnInfo;
		}

		/// <summary>
		/// Builds on the readable connection and only adds license application, so it shares the
		/// global connection object and its flag.
		/// </summary>
		private AccountingConnectionInfo GetWriteableConnectionInfo()
		{
			AccountingConnectionInfo acctConnInfo = null;
			try
			{
				acctConnInfo = this.GetReadableConnectionInfo();

				acctConnInfo.ApplyLicenses(new string[] { "YOUR-LICENSE-ID" });
			}
			catch (Exception e)
			{
				throw e;
			}

			return acctConnInfo;
		}

		/// <summary>
		/// fullDataSet true asks for the whole invoice, false only for its state; the result is
		/// null when the resolve dialog was cancelled.
		/// </summary>
		private DataSet GetAPInvoice(bool fullDataSet)
		{
			DataSet tsData = null;
			
			if (_vendorId == "")
			{
				throw new DmBaseException("GetAPInvoiceForVendorAndInvoice called with invalid vendorId.");
			}

			if (_invoiceId == "")
			{
				throw new DmBaseException("GetAPInvoiceForVendorAndInvoice called with invalid invoiceId.");
			}
            
			try
			{
				IEntityService entService = EntityServiceFactory.Create(this.GetReadableConnectionInfo());

				// Must run before GetEntity because it places the named files and the vendor and
				// invoice ids in _parameters.
				this.ResolveNamedFiles();
				if (!NamedFileDialogCancel)
				{
					lock(typeof (APEntityHelper))
					{
						string operation =
							fullDataSet
							? EntityOperations.GetAnInvoice
							: EntityOperations.GetInvoiceState;

						// Held under the same class-wide lock as resolver activation, so entity
						// reads from different helper instances run one at a time.
						tsData = entService.GetEntity(PayableInvoices.Name, operation, _parameters, false, false);
					}
				}
			}
			catch (DataRetrievalException ex)
			{
				// If the passed parameters are invalid, we'll get an exception.
				// See if we can determine if the problem is upgrade related.
				if (ex.InnerException != null && ex.InnerException is TSMarshalDataException)
				{
					TSMarshalDataException tsMarshalDataException = ex.InnerException as TSMarshalDataException;

					// Check TSMarshalDataException.StatusCode
					if (tsMarshalDataException.GetStatusCode() == 15)	// table corruption
					{
						// The table is corrupt.
						// Could be caused by installing an upgrade without reindexing the 32-bit tables.
						string upgradeMsg = tsMarshalDataException.Message;
						// Wraps the marshal exception in DmUpgradeDataException so callers can
						// tell this status apart from other retrieval failures; any other status
						// is rethrown unchanged.
						throw new DmUpgradeDataException(upgradeMsg, tsMarshalDataException);
					}
					else
					{
						throw;
					}
				}
				else
				{
					throw;
				}
			}
			catch (Exception)
			{
				throw;
			}
			return tsData;
		}
		#endregion
	}
}
