using System;
using Sage.Business.CRE.Entities.PayableInvoices;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.UI {

	// implements the AP Emulator errors to:
	// Error #1 : Unable to open pending invoice
	// Error #2 : Unable to create a new pending invoice
	// Error #3 : Unable to open pending invoice for editing
	internal class APLaunchConditions  {
		
		private APDocument _apDoc;
		private DocStateWithInvoice _docState;
        
		#region delegates
		public delegate void PromptToLinkDelegate(string vendorId, string InvoiceId, out bool Link);
		public delegate void InvoiceAlreadyLinkedMsgDelegate(string vendorId, string InvoiceId);
		public delegate void CreateSecurityErrorDelegate();    
		public delegate void EditSecurityErrorDelegate();
		public delegate void LinkSecurityErrorDelegate(string sVendorID, string sInvoiceNum);
		public delegate void DataNeedsUpgradingDelegate();
		public delegate void UnknownExceptionDelegate(string message, string stacktrace);

		public event PromptToLinkDelegate PromptToLink;
		public event InvoiceAlreadyLinkedMsgDelegate InvoiceAlreadyLinkedMsg;
		public event CreateSecurityErrorDelegate CreateSecurityError;
		public event EditSecurityErrorDelegate EditSecurityError;
		public event LinkSecurityErrorDelegate LinkSecurityError;
		public event DataNeedsUpgradingDelegate DataNeedsUpgrading;
		public event UnknownExceptionDelegate UnknownException;
		#endregion delegates


		#region ctor
		public APLaunchConditions(APDocument apDoc, string newNamedFile, string historyNamedFile)
		{
			this._apDoc = apDoc;
			_docState = new DocStateWithInvoice();
			_docState.NewNamedFile = newNamedFile;
			_docState.HistoryNamedFile = historyNamedFile;
		}
        #endregion

        #region Properties
        public DocStateWithInvoice DocState
		{
			get { return _docState; }
		}
		#endregion

		// Initialize the doc state.  Call before any launch check.
		// Return Value
		//		true	No error, continute
		//		false	Error, abort other launch processing
		public bool Initialize(string vendorId, string InvoiceId)
		{
			bool success = true;
			
			try
			{
                APDMSecurity apdmSecurity = new APDMSecurity();

				APEntityHelper apEntityHelper = new APEntityHelper(vendorId, InvoiceId, _docState.NewNamedFile, _docState.HistoryNamedFile, false);
				InvoiceTable.StateType apState = apEntityHelper.GetAPInvoiceState();

                // If the named file dialog was cancelled then no error - just abort
				if (apEntityHelper.NamedFileDialogCancel)
				{
                    success = false;
				}
				else
                {
                    _docState.NewNamedFile = apEntityHelper.NewNamedFile;
                    _docState.HistoryNamedFile = apEntityHelper.HistoryNamedFile;

                    _docState.IsNewInvoice = (apState == InvoiceTable.StateType.New);
                    _docState.IsPendingInvoice = ((apState == InvoiceTable.StateType.Cleared) || (apState == InvoiceTable.StateType.Pending) || (apState == InvoiceTable.StateType.Paid));

                    if (_apDoc.Document != null)
                    {
                        _docState.IsInvoiceLinked = _apDoc.Document.Linked;
                    }

                    _docState.HasCreateRights = apdmSecurity.HasCreatePendingClearance;
                    _docState.HasEditRights = apdmSecurity.HasEditPendingClearance;
                    _docState.HasLinkRights = apdmSecurity.HasTaskLinkClearance;
				}
			}
			catch (DmUpgradeDataException)
			{
				FireDataNeedsUpgrading();
				success = false;
			}
			catch (Exception exc)
			{
				string message = string.Empty;

				// This is so we can get the original exception message, which may not be a DmBaseException
				if (exc.InnerException != null)
				{
					message = exc.InnerException.Message;
				}
				else
				{
					message = exc.Message;
				}

				FireUnknownException(message, exc.StackTrace);
				success = false;
			}

			return success;
		}
		
		
		public bool CanLaunchAP(string vendorId, string InvoiceId)
		{
			bool launchOK = false;

			try
			{
				// Check for errors
				if (_docState.IsNewInvoice)
				{
					// Trying to create a new invoice, no pending state in DM for this invoice.
					// Check for proper rights.
					if (_docState.HasCreateRights)
					{
						launchOK = true;
					}
					else
					{
						FireCreateSecurityError();
						launchOK = false;
					}
				}
				else if (_docState.IsInvoiceLinked)
				{
					// Invoice already linked to DM invoice but in an unexpected state, don't try to add it again, just notify the user.

					// Currently we do not support linking more than 1 document to an AP Invoice.

					// If not a pending invoice, don't allow them to launch the desktop
					if (_docState.IsPendingInvoice)
					{
						// Make sure user has proper modify invoice rights.
						if (_docState.HasEditRights)
						{
							launchOK = true;
						}
						else
						{
							FireEditSecurityError();
							launchOK = false;
						}
					}
					else
					{
						// Invoice Already Linked and not Pending
						FireInvoiceAlreadyLinkedMsg(vendorId, InvoiceId);
						launchOK = false;
					}
				}
				else if (_docState.HasLinkRights)
				{	
					bool linkDoc = FirePromptToLink(vendorId, InvoiceId);
					if (linkDoc)
					{
						if (_apDoc != null && _apDoc.Document != null)
						{
							_apDoc.Link(vendorId, InvoiceId, _docState.NewNamedFile, _docState.HistoryNamedFile);
							
                            // Since we have just linked a document now, we must set the appropriate flags
                            _docState.IsInvoiceNewlyLinked = true;
                            _docState.IsInvoiceLinked = true;
						}

						if (_docState.IsPendingInvoice)
						{
							if (_docState.HasEditRights)
                            {
								launchOK = true;
                            }
							else
                            {
								FireEditSecurityError();
								launchOK = false;
                            }
						}
						else
						{
							launchOK = false;

                            _docState.IsInvoiceNewlyLinkedWithRealInvoice = true;
						}
					}
						// Not linking - do nothing
					else
					{
						launchOK = false;
					}
				}
				else
				{
					FireLinkSecurityError(vendorId, InvoiceId);
					launchOK = false;
				}
			}
			catch (DmUpgradeDataException)
			{
                FireDataNeedsUpgrading();
				launchOK = false;
			}
			catch (DmBaseException exc)
			{			
				FireUnknownException(exc.Message, exc.StackTrace);
				launchOK = false;
			}
		
			return launchOK;
		}

		
	#region Events
		private bool FirePromptToLink(string vendorId, string InvoiceId)
		{
			bool link = false;
			
			if (PromptToLink != null)
			{
				PromptToLink(vendorId, InvoiceId, out link);
			}

			return link;
		}
		private void FireInvoiceAlreadyLinkedMsg(string vendorId, string InvoiceId)
		{
			if (InvoiceAlreadyLinkedMsg != null)
			{
				InvoiceAlreadyLinkedMsg(vendorId, InvoiceId);
			}
		}

		private void FireCreateSecurityError()
		{
			if (CreateSecurityError != null)
			{
				CreateSecurityError();
			}
		}
		private void FireEditSecurityError()
		{
			if (EditSecurityError != null)
			{
				EditSecurityError();
			}
		}
		private void FireLinkSecurityError(string sVendorID, string sInvoiceNum)
		{
			if (LinkSecurityError != null)
			{
				LinkSecurityError(sVendorID, sInvoiceNum);
			}
		}
		private void FireDataNeedsUpgrading()
		{
			if (DataNeedsUpgrading != null)
			{
				DataNeedsUpgrading();
			}
		}
		private void FireUnknownException(string message, string stacktrace)
		{
			if (UnknownException != null)
			{
				UnknownException(message, stacktrace);
			}
		}



		#endregion Events
	}
}
