/*
 * Re-indexes archived documents by clearing each document's indexes through the adapter and then
 * setting them back, which makes the server queue background indexing. ReIndex first processes
 * every batch. It then walks the date range one calendar day at a time, building a creation-time
 * query for each day. When a day's search fails with the too-many-hits COM error, the day is
 * narrowed to hours, then minutes, then seconds. Every step calls CheckForCancel, which reads
 * either the progress dialog's flag or a flag set by a console Ctrl-C handler, and throws
 * WaitProgressException to stop. The last document whose indexes were set is remembered so the run
 * can wait until the server has caught up.
 */
using System;
using System.Globalization;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Tools.DMIndexUpdater
{
	/// <summary>
	/// Begins re-indexing, reports on its progress, and cancels based on user input. 
	/// </summary>
	public class IndexUpdater : IDisposable
	{	
		#region Fields

		/// <summary>
		/// COM error code compared with COMException.ErrorCode to recognise a search that returned
		/// too many hits. It triggers the split of a day into hours, an hour into minutes, and a
		/// minute into seconds.
		/// </summary>
		private const int _exceptionNumberCypressMaxDocHits	= -520083185;      // Too many hits in search!

		private CypressDVAAdapterDocuments		_dva;
		/// <summary>
		/// Supplies the IndexList used when querying all batches in ReIndexAllBatches.
		/// </summary>
		private ConfigurationMediatorLight		_configMed	= null;
		/// <summary>
		/// Created only by ReIndex when _showUI is true. Every member that touches it checks
		/// _showUI first, so it is never used in console mode.
		/// </summary>
		private SimpleProgressDialog			_progressDlg;
		private bool							_allowCancel	= false;
		private DateTime						_startDate;
		private DateTime						_endDate;
		private bool							_showUI;
		/// <summary>
		/// Console-mode count of progress units done so far; it is divided by _progressMax to print
		/// a percentage.
		/// </summary>
		private double							_progressPercentComplete;
		/// <summary>
		/// Together with _docIdLastSet, this holds the index values last written and the document
		/// they went to. WaitForAsynchIndexingToComplete polls that document until the server
		/// reports these same values.
		/// </summary>
		private DMIndexes						_idxsLastSet;
		private CypressDocId					_docIdLastSet;
		private int								_progressMax;
		/// <summary>
		/// A null or empty collection means every document type is re-indexed. Otherwise each entry
		/// becomes an OR term added to every date query.
		/// </summary>
		private StringCollection				_docTypesToReIndex;

		/// <summary>
		/// Set by OnConsoleCancel, which Windows runs on its own thread rather than the thread
		/// doing the work.
		/// </summary>
		private static volatile bool				_consoleCancelled;
		/// <summary>
		/// Stays true while OnConsoleCancel waits for the y/n answer, so CheckForCancel can wait
		/// for the answer instead of reading a stale _consoleCancelled.
		/// </summary>
		private static volatile bool				_waitingForResponse;

		public static readonly String			MsgAppTitle		= "DMIndexUpdater";

		/// <summary>
		/// Kept in a static field so the delegate handed to native SetConsoleCtrlHandler stays
		/// reachable and is not garbage-collected while Windows can still call it.
		/// </summary>
		private static ConsoleCancelEventHandler _consoleCancelHandler = new ConsoleCancelEventHandler(OnConsoleCancel);

		/// <summary>
		/// Matches the native console control handler signature: it receives the signal code and
		/// returns true when the signal has been handled.
		/// </summary>
		private delegate bool ConsoleCancelEventHandler(int sig);
		[DllImport("kernel32.dll")]
		private static extern bool SetConsoleCtrlHandler(ConsoleCancelEventHandler HandlerRoutine, bool Add);
	
		#endregion

		#region Constructor, Destructors, and Clone methods
		
		/// <summary>
		/// Private empty constructor.  Does not allow to instantiate empty object.
		/// </summary>
		private IndexUpdater()
		{
		}

		/// <summary>
		/// Re-indexes through the given connected adapter, with the settings' index list; the end date is the
		/// end of today (so that -t, whose start Program sets 24 hours before its own now, still reaches today)
		/// until EndDate sets another.
		/// </summary>
		public IndexUpdater(CypressDVAAdapterDocuments dva, ConfigurationMediatorLight configMed, bool allowCancel)
		{
			_dva			= dva;
			_configMed		= configMed;
			_allowCancel	= allowCancel;
			_endDate		= DateTime.Today.AddDays(1).AddTicks(-1);
		}

		/// <summary>
		/// Implementation of Dispose pattern
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		// The bulk of the clean-up code is implemented in Dispose(bool)
		protected virtual void Dispose(bool disposing)
		{
			// Only the progress dialog is owned here. The adapter is disconnected by Program.Main,
			// not by this class.
			if (disposing)
			{
				// individually dispose state managed resources here
				if (_progressDlg != null)
				{
					_progressDlg.Dispose();
					_progressDlg = null;
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Re-indexes documents created in the given date range.
		/// </summary>
		public void ReIndex()
		{
			// reset the last set indexes
			_idxsLastSet = null;

			// the start date will be incremented for each day
			DateTime incrementedStartDate		= _startDate;

			// calculate how many days are in our range
			DateTime startDate					= _startDate;
			// Counts whole days between start and end, dropping any partial day. For example,
			// start 3/1 00:00 and end 3/15 12:00 gives 14.
			TimeSpan daysInRange				= new TimeSpan(_endDate.Ticks - startDate.Ticks);
			int iDaysInRange					= daysInRange.Days;

			// calculate progress (add to first so the percentage is right)
			_progressPercentComplete			= 0;
			// One progress unit per day plus one per batch: ResetIndexes advances once for each
			// batch and the day loop once for each day. For example, 14 days and 4 batches give
			// 18.
			_progressMax						= iDaysInRange + _dva.GetBatchCount();
			if (_showUI)
			{
				// Shown non-modally while the work runs on this same thread, so the dialog only
				// repaints and reacts to clicks when its ProgressText setter calls DoEvents.
				_progressDlg					= new SimpleProgressDialog(_allowCancel);
				_progressDlg.Show();
				_progressDlg.ProgressMaximum	= _progressMax;
			}
			else
			{
				// In console mode, Ctrl-C and Ctrl-Break are routed to OnConsoleCancel instead of
				// ending the process.
				SetConsoleCtrlHandler(_consoleCancelHandler, true);
			}

			// re-index all batches (this avoids any organization query string limitations)
			ReIndexAllBatches();

			// A too-many-hits error that survives even the per-second split ends the whole run
			// here, skipping the wait for background indexing.
			try
			{
				// re-index documents within input date range
				while (incrementedStartDate <= _endDate)
				{
					// Day-level query built from year, month and day only. The hourly, minute and
					// second forms below each add one more time component to narrow the match.
					string organizeString = String.Format(CultureInfo.InvariantCulture, "[Document Creation Time] = tstamp({0}, {1}, {2})", incrementedStartDate.Year, incrementedStartDate.Month, incrementedStartDate.Day);

					UpdateProgress("Searching for documents to update..."); 

					try
					{
						FindDocumentsAndResetIndexes(organizeString);
					}
					catch (System.Runtime.InteropServices.COMException COMEx)
					{
						if (COMEx.ErrorCode == _exceptionNumberCypressMaxDocHits)
						{
							// The same day is re-run one hour at a time.
							ProcessDocumentsHourly(incrementedStartDate);
						}
						else
							throw;
					}

					// The day counts as one progress unit whether or not it had to be split.
					incrementedStartDate = incrementedStartDate.AddDays(1.0);
					IncrementProgressMeter(1); 
				}

				// wait for asynchronous indexing to complete
				WaitForAsynchIndexingToComplete();
                // The completion message appears only in UI mode with cancel allowed; console runs
                // end silently.
                if (_showUI && _allowCancel)
				    DisplayMessage(_showUI, null, "DocuVault update complete.", MsgAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (System.Runtime.InteropServices.COMException COMEx)
			{
				// Any other error, and this one in console mode, goes on to Program.Main, which
				// reports it.
				if (_showUI && (COMEx.ErrorCode == _exceptionNumberCypressMaxDocHits))
				{
					DisplayMessage(_showUI, null, COMEx.Message, MsgAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
					throw;
			}
		}

		/// <summary>
		/// Displays a message box or logs a message to the console depending on whether or not the UI is shown.
		/// </summary>
		/// <param name="showUI">boolean indicating if we are showing UI</param>
		/// <param name="thisControl">control displaying the message box</param>
		/// <param name="msgText">text displayed in message box</param>
		/// <param name="title">title of message box</param>
		/// <param name="msgButtons">buttons displayed</param>
		/// <param name="msgIcon">icon displayed</param>
		public static void DisplayMessage(bool showUI, Control thisControl, String msgText, String title, MessageBoxButtons msgButtons, MessageBoxIcon msgIcon)
		{
			// Static so Program.Main can report errors before any updater exists, using the same
			// UI or console choice.
			if (showUI)
			{
				MessageBox.Show(thisControl, msgText, title, msgButtons, msgIcon);
			}
			else
			{
				Console.WriteLine(msgText);
			}
		}

		#region Public properties

		public DateTime StartDate
		{
			set
			{
				_startDate = value;
			}
		}

		public DateTime EndDate
		{
			set
			{
				_endDate = value;
			}
		}

		public bool ShowUI
		{
			set
			{
				_showUI = value;
			}
		}

		public StringCollection DocTypesToReIndex
		{
			set
			{
				_docTypesToReIndex = value;
			}
		}

		#endregion

		#endregion

		#region Private methods

		/// <summary>
		/// Event called when Ctrl-C is hit on the console window
		/// </summary>
		/// <param name="sig">Control signal pressed</param>
		/// <returns>Returns true if it is handled</returns>
		private static bool OnConsoleCancel(int sig)
		{
			// Don't exit immediately, even for ctrl/break.
			_waitingForResponse				= true;
			// Windows runs this on a separate thread while the main thread keeps re-indexing,
			// which is why _waitingForResponse is raised around the prompt.
			Console.WriteLine("");
			Console.WriteLine("Are you sure you want to cancel (y/n)?");
			string answer					= Console.ReadLine();
			// Only "y" or "Y" cancels. Any other answer, including null at end of input, sets the
			// flag back to false, so an earlier "y" is undone by a later "n".
			_consoleCancelled				= (answer == "y" || answer == "Y");
			_waitingForResponse				= false;
		
			// Returning true tells Windows the signal is handled, so the process is not
			// terminated.
			return true;
		}

		/// <summary>
		/// Returns when the asynchronous indexing to is complete
		/// We do this by polling the last set document
		/// </summary>
		private void WaitForAsynchIndexingToComplete()
		{
			try
			{
				if (_showUI)
					Cursor.Current = Cursors.WaitCursor;
				// There is nothing to wait for if no document had its indexes set during this run.
				if ((_docIdLastSet != null) && (_idxsLastSet != null))
				{
					// tell the user we are polling
					UpdateProgress("Waiting for indexing process to complete...");
					// Lets the dialog paint the waiting message before the blocking poll loop
					// starts.
					Application.DoEvents();
					bool allIndexesEqual	= false;
					// Re-reads the last document's indexes every 3 seconds until they equal the
					// values written. The loop leaves only on a match or an exception, and cancel
					// is not checked inside it.
					do
					{
						DMIndexes idxsCurr	= _dva.GetIndexes(_docIdLastSet);
						allIndexesEqual		= idxsCurr.IndexesAreEqual(_idxsLastSet);
						if (!allIndexesEqual)
							Thread.Sleep(3000);
					}
					while (!allIndexesEqual);
				}
			}
			finally
			{
				// Runs even if GetIndexes throws, so the wait cursor is always restored.
				if (_showUI)
					Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Updates progress meter if UI is shown.
		/// Otherwise logs message to console.
		/// </summary>
		/// <param name="increment">number to increment by</param>
		private void IncrementProgressMeter(int increment)
		{
			// Cancel is checked before every progress step, so a pending cancel throws before the
			// count moves.
			CheckForCancel();
			if (_showUI)
			{
				_progressDlg.IncrementCounter(increment);
			}
			else
			{
				_progressPercentComplete	+= Convert.ToDouble(increment);
				// For example, 9 of 18 units gives 50, printed as "50.00% complete...". Values of
				// 100 or more are not printed.
				double percentComplete		= (_progressPercentComplete/Convert.ToDouble(_progressMax)) * 100;
				if (percentComplete < 100.0)
				{
                    string strPercentComplete   = String.Format("{0:F}% complete...", percentComplete);
				    Console.WriteLine(strPercentComplete);
				}
			}
		}

		/// <summary>
		/// Updates progress dialog
		/// </summary>
		/// <param name="progressMsg">new status to display</param>
		private void UpdateProgress(string progressMsg)
		{
			// UI mode relies on ReIndex having already created _progressDlg.
			if (_showUI)
			{
				_progressDlg.ProgressText		= progressMsg;
			}
			else
			{
				Console.WriteLine(progressMsg);
			}
		}

		/// <summary>
		/// Re-indexes all batches 
		/// This is a special case because there are no organization search limitations around batches
		/// which are not documents and documents do have limitations
		/// </summary>
		private void ReIndexAllBatches()
		{
			// Fetches every batch in one query using the AllDocs expression, restricted to the
			// CYBATCH type, with the configured index list.
			DMQueryResults results = _dva.DoQuery(DmXmlQueryExprHelper.AllDocs(), CypressDocType.Batch, _configMed.IndexList);

			// reset the indexes on documents from the set
			ResetIndexes(results);
		}

		/// <summary>
		/// Checks to see if the cancel button was clicked and throws exception if it was
		/// Throwing the exception keeps us from updating the index real time which was previous behavior.
		/// There is no more ability to cancel in that manner in V2 because it is possible that the server may
		/// be in a transient state when the process is cancelled.
		/// </summary>
		private void CheckForCancel()
		{
			// Spins while the console handler is reading its answer, so a "y" typed during this
			// call takes effect now rather than at the next check.
			if (!_showUI)
			{
				// need to allow OnConsoleCancel to completely process If Ctrl-C was hit
				while (_waitingForResponse) ;
			}

			if ((_showUI && _progressDlg.Cancelled) ||
				(!_showUI && _consoleCancelled))
			{
				// The exception unwinds out of ReIndex to Program.Main, which reports the cancel.
				// Documents already cleared and set keep their state.
				throw new WaitProgressException(new Exception());
			}
		}
		
		/// <summary>
		/// Resets the indexes on all the document ids in a document id set
		/// </summary>
		/// <param name="qryResults">document id container</param>
		private void ResetIndexes(DMQueryResults qryResults)
		{
			foreach (CypressDocId cypressId in qryResults)
			{
				CheckForCancel();

				// Only batches advance the meter here; documents are counted once per day by
				// ReIndex.
				if (cypressId.Type == CypressDocType.Batch)
				{
					IncrementProgressMeter(1);
					UpdateProgress(String.Format(Thread.CurrentThread.CurrentCulture, "Updating indexes on batch {0}...", cypressId.Id.ToString(CultureInfo.InvariantCulture)));
				}
				else
				{
					UpdateProgress(String.Format(Thread.CurrentThread.CurrentCulture, "Updating indexes on document {0}...", cypressId.Id.ToString(CultureInfo.InvariantCulture)));
				}

				// get the documents indexes
				DMIndexes idxs = _dva.GetIndexes(cypressId);
				// Documents with no indexes are skipped and never become the polled document.
				if (idxs != null && idxs.Count > 0)
				{
					// clear the indexes on the document
					// these are the indexes against the user managing organize tables
					_dva.ClearAllIndexes(cypressId, idxs);

					// this document id will be checked to see if indexing has completed
					// because all the indexing on the document is done in a single pass, checking one index is valid
					_docIdLastSet	= cypressId;
					// Recorded before SetIndexes, so the polled document is always the last one
					// sent to the server.
					_idxsLastSet	= idxs;

					// and set the indexes back
					// the server will then queue up a background indexing
					// this is done asynchronously so the RDC call returns immediatly
					_dva.SetIndexes(cypressId, idxs);
				}
			}
		}

		/// <summary>
		/// Resets the indexes on all the documents matching the given query.
		/// </summary>
		/// <param name="qryExpr">query expression</param>
		private void FindDocumentsAndResetIndexes(String qryExpr)
		{
			// Checked once per query, in addition to the per-document checks in ResetIndexes.
			CheckForCancel();

			// query the cypress server now
			DMQueryResults results;

			// create dv org init string
			if (_docTypesToReIndex != null && _docTypesToReIndex.Count > 0)
			{
				// For example, types "AP Invoice" and "Invoice" give ([CP_DM_TYPE] = "AP Invoice")
				// OR ([CP_DM_TYPE] = "Invoice"). Each type is inserted as given, between double
				// quotes.
				StringBuilder dvOrg			= new StringBuilder();
				foreach (string docType in _docTypesToReIndex)
				{
					// No " OR " is placed before the first term.
					string orString		= (dvOrg.Length == 0) ? "" : " OR ";
					dvOrg.AppendFormat(CultureInfo.InvariantCulture, "{0}([CP_DM_TYPE] = \"{1}\")", orString, docType);					
				}

				// now create the full query string
				qryExpr				= String.Format(CultureInfo.InvariantCulture, "{0} AND ({1})", qryExpr, dvOrg.ToString());
			}

			// query the cypress server now
			results				= _dva.DoQueryDV(qryExpr);

			// reset the indexes on the documents
			ResetIndexes(results);
		}

		/// <summary>
		/// Resets the indexes on all the documents matching the input minute
		/// </summary>
		/// <param name="dtMinute">Minute to query on</param>
		private void ProcessDocumentsBySecond(DateTime dtMinute)
		{
			// Starts at second 0 of the given minute. The loop ends when AddSeconds rolls into the
			// next minute, e.g. 10:15:59 becomes 10:16:00. This level has no catch, so a
			// too-many-hits error here passes out through the minute and hour catch blocks to
			// ReIndex's outer catch.
			DateTime dtSecond			= new DateTime(dtMinute.Year, dtMinute.Month, dtMinute.Day, dtMinute.Hour, dtMinute.Minute, 0);
			while ((dtSecond.Minute == dtMinute.Minute) && (dtSecond.Second < 60))
			{
				string organizeString	= String.Format(CultureInfo.InvariantCulture, "[Document Creation Time] = tstamp({0}, {1}, {2}, {3}, {4}, {5})", dtSecond.Year, dtSecond.Month, dtSecond.Day, dtSecond.Hour, dtSecond.Minute, dtSecond.Second);
				FindDocumentsAndResetIndexes(organizeString);
				dtSecond				= dtSecond.AddSeconds(1.0);
			}
		}

		/// <summary>
		/// Resets the indexes on all the documents matching the input hour
		/// </summary>
		/// <param name="dtHourly">Hour to query on</param>
		private void ProcessDocumentsByMinute(DateTime dtHourly)
		{
			// Starts at minute 0 of the given hour and stops when AddMinutes reaches the next
			// hour, e.g. 10:59 becomes 11:00.
			DateTime dtMinute			= new DateTime(dtHourly.Year, dtHourly.Month, dtHourly.Day, dtHourly.Hour, 0, 0);
			while ((dtMinute.Hour == dtHourly.Hour) && (dtMinute.Minute < 60))
			{
				string organizeString	= String.Format(CultureInfo.InvariantCulture, "[Document Creation Time] = tstamp({0}, {1}, {2}, {3}, {4})", dtMinute.Year, dtMinute.Month, dtMinute.Day, dtMinute.Hour, dtMinute.Minute);
				try
				{
					FindDocumentsAndResetIndexes(organizeString);
				}
				catch (System.Runtime.InteropServices.COMException COMEx)
				{
					if (COMEx.ErrorCode == _exceptionNumberCypressMaxDocHits)
					{
						// The minute is re-run one second at a time.
						ProcessDocumentsBySecond(dtMinute);
					}
					else
						throw;
				}
				dtMinute				= dtMinute.AddMinutes(1.0);
			}
		}
		/// <summary>
		/// Resets the indexes on all the documents matching the input day
		/// </summary>
		/// <param name="dtDaily">Day to query on</param>
		private void ProcessDocumentsHourly(DateTime dtDaily)
		{
			// Starts at midnight of the given day and stops when AddHours reaches the next day's
			// midnight, after the 23:00 hour.
			DateTime dtHourly			= new DateTime(dtDaily.Year, dtDaily.Month, dtDaily.Day);
			while ((dtHourly.Day == dtDaily.Day) && (dtHourly.Hour < 24))
			{
				string organizeString	= String.Format(CultureInfo.InvariantCulture, "[Document Creation Time] = tstamp({0}, {1}, {2}, {3})", dtHourly.Year, dtHourly.Month, dtHourly.Day, dtHourly.Hour);
				try
				{
					FindDocumentsAndResetIndexes(organizeString);
				}
				catch (System.Runtime.InteropServices.COMException COMEx)
				{
					if (COMEx.ErrorCode == _exceptionNumberCypressMaxDocHits)
					{
						// The hour is re-run one minute at a time.
						ProcessDocumentsByMinute(dtHourly);
					}
					else
						throw;
				}
				dtHourly				= dtHourly.AddHours(1.0);
			}
		}

		#endregion
	}
}
