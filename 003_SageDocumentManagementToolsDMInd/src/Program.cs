/*
 * Entry point. It parses command-line switches into Action flags and static settings, checks that
 * the Cypress Windows service is running, connects the document adapter with a raised maximum hit
 * count, then hands the options to an IndexUpdater and calls ReIndex. Help switches print usage
 * and return before any connection is made. A cancel arrives as WaitProgressException and is
 * reported as cancelled; any other exception's message is shown in a message box or on the
 * console, depending on silent mode. The finally block restores the hit limit and disconnects only
 * if Connect succeeded.
 */
using System;
using System.Collections.Specialized;
using System.ServiceProcess;
using System.Windows.Forms;

using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Tools.DMIndexUpdater
{
	/// <summary>
	/// Bits are combined with |= while parsing and tested with &amp; by Main,
	/// ApplyCommandLineParamsToUpdater and the final validation.
	/// </summary>
	[Flags]
	internal enum Action
	{
		None				= 0x00, 
		Silent				= 0x01,
		Today				= 0x02,
		DateRangeStartOnly	= 0x04,
		DateRangeStartAndEnd= 0x08,
		DocType				= 0x10,
		MaxHits				= 0x20,
		Help				= 0x40,
		HelpVerbose			= 0x80
	}

	///<summary>
	///</summary>
	internal sealed class Program
	{
		#region Fields

		/// <summary>
		/// Hit limit applied for the duration of the run; -m replaces it.
		/// </summary>
		private static int				_maxDvQueryHits			= 500000;
		/// <summary>
		/// Value written back in Main's finally block once the adapter was connected.
		/// </summary>
		private const int				_defaultMaxDvQueryHits	= 1000;
		/// <summary>
		/// Filled by each -dt switch in order; duplicates are kept.
		/// </summary>
		private static StringCollection _docTypesToReIndex		= new StringCollection();
		private static DateTime			_startDate;
		private static DateTime			_endDate;
		/// <summary>
		/// Cleared by -s during parsing. Main's error reporting reads it too, so it already applies
		/// to errors raised after the switch was parsed.
		/// </summary>
		private static bool				_showUI					= true;

		#endregion

		#region Constructors and Destructors

		private Program()
		{
		}

		#endregion

		#region Static methods

		[STAThread]
		static void Main()
		{
			CypressDVAAdapterDocuments	dvAdapter		= null;
			bool						dvConnected		= false;
			try
			{
				Action action						= ParseCommandLine();
				// Help only prints usage: the run ends before the service check or any connection.
				if ((long)(action & (Action.Help | Action.HelpVerbose)) != 0)
					return;

				// First check to make sure the service is running
				if (!IsCypressServiceRunning())
				{
					IndexUpdater.DisplayMessage(_showUI, null, "Please make sure the Cypress Service is running before launching this application.", IndexUpdater.MsgAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

                // connect to the DVA
                dvAdapter						= new CypressDVAAdapterDocuments();
                // Raised before connecting; the finally block sets it back to
                // _defaultMaxDvQueryHits.
                CypressDVAAdapterResources.ChangeMaxDVHits(_maxDvQueryHits);
				dvAdapter.PageIndexingMode		= PageIndexingMode.InternalOnly;
				dvAdapter.Connect();
				// Marks that the finally block must reset the hit limit and disconnect; a failed
				// Connect leaves this false.
				dvConnected						= true;

				// start re-indexing
				ConfigurationMediatorLight	cmLite	= new ConfigurationMediatorLight();
				// Loaded before being handed to the updater.
				cmLite.ForceLoad();
				using (IndexUpdater updater		= new IndexUpdater(dvAdapter, cmLite, true))
				{
					// Must run before ReIndex, which reads the dates, document types and UI flag.
					// The using block disposes the updater and its progress dialog afterwards.
					ApplyCommandLineParamsToUpdater(action, updater);
					updater.ReIndex();
				}
			}
			catch (WaitProgressException)
			{
				IndexUpdater.DisplayMessage(_showUI, null, "DocuVault update canceled.", IndexUpdater.MsgAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			catch (Exception ex)
			{
				// Also receives parse errors from ParseCommandLine (ArgumentException,
				// FormatException, overflow) and the InvalidOperationException that
				// ServiceController.Status throws when no service with that name exists.
				IndexUpdater.DisplayMessage(_showUI, null, ex.Message, IndexUpdater.MsgAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (dvAdapter != null)
				{
					if (dvConnected)
                    {
                        CypressDVAAdapterResources.ChangeMaxDVHits(_defaultMaxDvQueryHits);
						dvAdapter.Disconnect();
                    }
				}
			}
		}

		/// <summary>
		/// Applies command line args to updater
		/// </summary>
		/// <param name="action">enum (flag) that indicates the action chosen</param>
		/// <param name="updater">index updater to adjust</param>
		static private void ApplyCommandLineParamsToUpdater(Action action, IndexUpdater updater)
		{
			// set date range options
			if ((long)(action & (Action.Today)) != 0)
			{
				// Start is exactly 24 hours before now, so ReIndex's first day is yesterday's
				// calendar date.
				DateTime	today			= DateTime.Now.Subtract(new TimeSpan(24, 0, 0));
				updater.StartDate			= today;
			}
			else if ((long)(action & Action.DateRangeStartOnly) != 0)
			{
				// Start-only leaves the updater's end date unchanged.
				updater.StartDate			= _startDate;
			}
			else if ((long)(action & Action.DateRangeStartAndEnd) != 0)
			{
				updater.StartDate			= _startDate;
				updater.EndDate				= _endDate;
			}

			// set the document types to re-index
			if ((long)(action & (Action.DocType)) != 0)
			{
				updater.DocTypesToReIndex	= _docTypesToReIndex;
			}

			// tell updated whether or not we are showing UI
			updater.ShowUI					= _showUI;
		}

		static private Action ParseCommandLine()
		{
			Action action		= Action.None;
			// The first element holds the program name or path.
			String[] args		= Environment.GetCommandLineArgs();

			int nArgs			= args.GetLength(0);
			for (int i = 0; i < nArgs; i++)
			{
				string scmdArg	= args[i];

				// skip first arg, that is program name
				if (String.Compare(scmdArg, "DMIndexUpdater", true) == 0)
					continue;
                if (String.Compare(scmdArg, "DMIndexUpdater.exe", true) == 0)
                    continue;

				// Matching is case-sensitive; only the spellings listed are recognised.
				switch(scmdArg)
				{
					// Verbose Help
					case "/??":
					case "/vh":
					case "/VH":
					case "-??":
					case "-vh":
					case "-VH":
						action |= Action.HelpVerbose;
						// Help text is printed immediately, and parsing continues, so a later bad
						// argument can still throw.
						DisplayVerboseHelp();
						break;

					// Help
					case "/?":
					case "/h":
					case "/H":
					case "-?":
					case "-h":
					case "-H":
						action |= Action.Help;
						DisplayShortHelp();
						break;

					// Silent
					case "-s":
					case "-S":
					case "/s":
					case "/S":
						action |= Action.Silent;
						_showUI = false;
						break;

					// Today
					case "-t":
					case "-T":
					case "/t":
					case "/T":
						action |= Action.Today;
						break;

					// Date Range
					case "-dr":
					case "-DR":
					case "/dr":
					case "/DR":
						// The start date is required and must be the next argument.
						if ((i + 1) >= nArgs)
						{
							throw new ArgumentException("Invalid command line - must specify a start date.");
						}
						i++;
						string strStartDate = args[i];
						// Parsed with the current culture; an unparsable start date throws
						// FormatException to Main.
						_startDate			= DateTime.Parse(strStartDate);
						
						// end date is optional
						if ((i + 1) < nArgs)
						{
							i++;
							string strEndDate	= args[i];
							try
							{
								_endDate		= DateTime.Parse(strEndDate);
							}
							catch (FormatException)
							{
								// if we failed to parse it assume it's another argument
								action |= Action.DateRangeStartOnly;
								// For example, in "-dr 3/1/2007 -dt Invoice", "-dt" fails to parse
								// as a date, so i steps back and the next pass reads -dt as a
								// switch.
								i--;
								break;
							}

							// Equal dates are rejected as well as reversed ones.
							if (_startDate >= _endDate)
							{
								throw new ArgumentException("Invalid command line - start date must be before end date.");
							}
							action		|= Action.DateRangeStartAndEnd;
						}
						else
						{
							// Reached only when -dr with its start date ends the command line.
							action		|= Action.DateRangeStartOnly;
						}
						break;

					// Document type
					case "-dt":
					case "-DT":
					case "/dt":
					case "/DT":
						action |= Action.DocType;
						if ((i + 1) >= nArgs)
						{
							throw new ArgumentException("Invalid command line - must specify a document type.");
						}
						i++;
						// Embedded quotes are removed, e.g. "AP Invoice" with quotes becomes AP
						// Invoice.
						string strDocType = args[i].Replace("\"","");
						_docTypesToReIndex.Add(strDocType);
						break;

					// Maximum document hits
					case "-m":
					case "-M":
					case "/m":
					case "/M":
						action |= Action.MaxHits;
						if ((i + 1) >= nArgs)
						{
							throw new ArgumentException("Invalid command line - must specify a maximum document hits.");
						}
						i++;
						string strMaxHits = args[i];
						// Throws FormatException for non-numeric text and OverflowException for
						// values outside the int range.
						_maxDvQueryHits = Convert.ToInt32(strMaxHits);
						break;
				}
			}

			// Validate the actions are being set
			if ((long)(action & (Action.Today)) != 0)
			{
				// Today may not be combined with either kind of date range.
				if (((long)(action & Action.DateRangeStartAndEnd) != 0) || ((long)(action & Action.DateRangeStartOnly) != 0))
				{
					// can't specify both a date range and today
					throw new ArgumentException("Invalid command line - cannot specify today and a date range.");
				}
			}
			return action;
		}

		/// <summary>
		/// Displays the verbose command line help.
		/// </summary>
		static private void DisplayVerboseHelp()
		{
			string usage = @"DMIndexUpdater usage:  DMIndexUpdater [args]

where args can be the following:
	
[-s | -S | /s | /S]
Run in silent mode (no UI).  Hit Ctrl-C to cancel re-indexing.

[-t | -T | /t | /T]
Re-index documents created today.

[-dr | -DR | /dr | /DR] [mm/dd//yyyy] [mm/dd/yyyy]
Re-index documents created within the specified date range.  If end date is omitted, current date is used.

[-dt | -DT | /dt | /DT] ""[document type]""
Re-index documents with the specified document type.  Option can be repeated.

[-m | -M | /m | /M] [new number for max. document hits]
Change the default maximum document hits to the specified value.

[-h | -H | /h | /H | -? | /?]
Command-line help.

[-vh | -VH | /vh | /VH | -?? | /??]
Verbose command-line help.  More options are displayed.
	
Examples:

DMIndexUpdater -s -t
Runs tool in silent mode and indexes only documents created today.

DMIndexUpdater -s -dr 3/1/2007 3/15/2007
Runs tool in silent mode and indexes only documents created between March 1st 2007 and March 15th 2007.

DMIndexUpdater -s -dt ""AP Invoice"" -dt ""Invoice""
Runs tool in silent mode and indexes only documents of type AP Invoice and Invoice.

DMIndexUpdater -s -dr 3/1/2007 -dt ""AP Invoice""
Runs tool in silent mode and indexes only documents of type AP Invoice, created between March 1st 2007 and current date.";

			Console.WriteLine(usage);
		}

		/// <summary>
		/// Displays the short command line help.
		/// </summary>
		static private void DisplayShortHelp()
		{
			string usage = @"DMIndexUpdater usage:  DMIndexUpdater [args]

where args can be the following:
	
[-s | -S | /s | /S]
Run in silent mode (no UI).  Hit Ctrl-C to cancel re-indexing.

[-dr | -DR | /dr | /DR] [mm/dd//yyyy] [mm/dd/yyyy]
Re-index documents created within the specified date range.  If end date is omitted, current date is used.

[-h | -H | /h | /H | -? | /?]
Command Line help.

[-vh | -VH | /vh | /VH | -?? | /??]
Verbose command Line help.  More options are displayed.";

			Console.WriteLine(usage);
		}

		/// <summary>
		/// Checks to see if the Cypress Service is running.
		/// </summary>
		/// <returns>true if it is running, false otherwise</returns>
		static private bool IsCypressServiceRunning()
		{
			// The name is matched against the service's name, not its display name.
			ServiceController sc  = new ServiceController("Cypress");
			return ((sc != null) && (sc.Status == ServiceControllerStatus.Running));
		}

		#endregion
	}
}
