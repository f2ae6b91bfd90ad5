/*
 * Runs one DocuVault request on its own single-threaded-apartment thread and hands the XML result
 * back to the waiting caller. The constructor creates the thread and marks it STA, and Start
 * launches it. The worker signals ResetEvent once _retVal is final, so the caller must wait on
 * that event before reading ReturnValue. A lock on the class type lets only one request run at a
 * time across all instances.
 */
using System;
using System.Threading;
using System.Security.Principal;
using Sage.Diagnostics;
using Sage.Messaging;
using Sage.Security;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	internal class DVAUpdateSTAThread
	{
		//////////////  instance variables...

		private System.Threading.Thread   _theThread;
		private DVUpdateParams            _parms;
		private string                    _retVal              = "";
		/// <summary>
		/// Auto-reset and initially unsignalled, so one WaitOne is released once per completed
		/// request.
		/// </summary>
		private AutoResetEvent            _ResetEvent;

		/////// ------------------------  class methods...

		private DVAUpdateSTAThread()
		{
		}

		public DVAUpdateSTAThread(DVUpdateParams parms)
		{
			_retVal              = "";
			_parms               = parms;
			_ResetEvent          = new AutoResetEvent(false);

			VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::DVAUpdateSTAThread, creating new thread...");

			_theThread = new System.Threading.Thread(new ThreadStart(STAThreadStart));
			VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::DVAUpdateSTAThread, initial thread state = {0}.", _theThread.ApartmentState.ToString());
			// Must be set before Start; the apartment cannot be changed once the thread runs.
			_theThread.ApartmentState = System.Threading.ApartmentState.STA;
			VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::DVAUpdateSTAThread, now thread state = {0}.", _theThread.ApartmentState.ToString());
		}


		/////// ------------------------  accessors...

		public AutoResetEvent ResetEvent
		{
			get
			{
				return _ResetEvent;
			}
		}

		public string ReturnValue
		{
			get
			{
				return _retVal;
			}
		}

		//////////////  public functions...

		public void Start()
		{
			_theThread.Start();

		}

		private void STAThreadStart()
		{
			VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, creating ImpersonateUser object...");

			// Locking the Type object serialises every worker of this class in the process, so
			// impersonation and adapter use do not overlap between requests.
			lock(typeof(DVAUpdateSTAThread))
			{
				ImpersonateUser   user = null;

				// Impersonation happens only when the process runs as the local system account.
				// Otherwise the request uses the current identity, and user stays null, which is
				// also what the handler receives.
				if(WindowsIdentity.GetCurrent().IsSystem)
				{
					user = new ImpersonateUser(".", "DMDocuVaultUser", "<password>");
				}

				CypressDVAAdapterDocuments    adapter = new CypressDVAAdapterDocuments();

				try
				{
					ConfigurationMediatorLight configMed = new ConfigurationMediatorLight();
					configMed.ForceLoad();

					VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, before impersonation...");
					VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, username = {0}",  DMSecurityHelper.GetCurrentUserName());

					if(user != null)
					{
						try
						{
							user.BeginImpersonation();
						}
						catch (Exception ex)
						{
							string   exceptionMsg = String.Format("DocuVault update failed on impersonation of {0}\\{1}:  {2}", ".", "DMDocuVaultUser", ex.Message);
							throw new Exception(exceptionMsg, ex);
						}
					}

					VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, beginning impersonation...");
					VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, username = {0}",  DMSecurityHelper.GetCurrentUserName());

					// Connects after impersonation begins, so the connection is made under the
					// impersonated identity when there is one.
					adapter.Connect(_parms.DVName, _parms.DVServer);

					IDVAUpdate    updateDoc = null;

					// Dispatch is an exact, case-sensitive string match, and "Unlink" and
					// "MoveToHistory" share one handler. An unknown name yields a generic error
					// response without running any handler.
					if (_parms.MethodName == "Unlink" ||
						_parms.MethodName == "MoveToHistory")
					{
						updateDoc = new DVAUnlinkDoc();
					}
					else
					if (_parms.MethodName == "DoQuery")
					{
						updateDoc = new DVAQuery();
					}
					else
					if (_parms.MethodName == "Update")
					{
						updateDoc = new DVAUpdateDoc();
					}
					else
					if (_parms.MethodName == "GetInvoicesAssociatedWithDM")
					{
						updateDoc     = new DVAGetInvoicesLinkedWithDM();
					}
					else
					{
						_retVal = new ErrorResponse().Xml;
					}

					if (updateDoc != null)
					{
						_retVal = updateDoc.DoUpdate(user,
												     adapter,
												     _parms.Reader,
												     _parms.MessageArg,
												     configMed);
					}
				}
				catch(Exception ex)
				{
					// Any exception, including a failed impersonation or connection, becomes the
					// return value instead of escaping the thread.
					_retVal = new ErrorResponse(ex).Xml;
				}
				finally
				{
					if(user != null)
					{
						user.EndImpersonation();

						VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, done with impersonation.");
						VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, username = {0}",  DMSecurityHelper.GetCurrentUserName());

						user.Dispose();
					}

					// Signalled before Disconnect, so the waiting caller may resume and read
					// ReturnValue while the adapter is still disconnecting.
					_ResetEvent.Set();

					adapter.Disconnect();
				}
			}
		}
	}
}
