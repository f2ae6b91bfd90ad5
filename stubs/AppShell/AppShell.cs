// Stand-in for the accounting suite's desktop shell, which hosts the document-management screens (004): it creates
// the real DocumentManager (settings from the DM server folders through the service host, the DocuVault named in
// DMServerName.xml), hands each screen an IAppShell (its main window's handle and a local message board over
// AppShellCatalog.xml) and opens, by a command-line word, the setup wizard (setup), the query window (query), the
// inbox (inbox) or the scan view (scan). The accounting data folder open on the desktop is $ACCOUNTING_DATA_FOLDER
// (default <CommonApplicationData>/Sage/Accounting/Data/Sample Company): the shell sets it as the current accounting
// connection, tells the lookup services of it (UpdatedAccountingConnection) when the folder exists and sets its path
// as the DataFolderID of the service state. Tasks the screens ask the shell to run (EXECUTE_TASK, e.g. the AP invoice
// task of the AP coding pane) belong to the suite: TaskTarget only logs each request.
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Sage.Data.CRE;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.UI;
using Sage.Messaging;

namespace Sage.UI.AppShell.StandIn
{
	public class Shell : Form, IAppShell
	{
		public const string CatalogFile = "AppShellCatalog.xml";
		private const string DataFolderIdKey = "DataFolderID";

		private readonly DocumentManager _dm;
		private readonly IMessageBoard _board;
		private readonly Form _screen;

		public Shell(string word, DocumentManager dm) : this(word, null, dm)
		{
		}

		/// <summary>
		/// Opens the screen named by <paramref name="word"/>; for the query window, the saved query
		/// <paramref name="queryName"/> (a user query, else the system query of that name) or a new query.
		/// </summary>
		public Shell(string word, string queryName, DocumentManager dm)
		{
			_dm = dm;
			// the accounting data folder open on the desktop, and its id for the documents coded on it
			string dataFolder = Environment.GetEnvironmentVariable("ACCOUNTING_DATA_FOLDER")
				?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Sage", "Accounting", "Data", "Sample Company");
			CurrentConnectionInfo.SetAccountingInfo(new AccountingConnectionInfo(dataFolder, Environment.UserName, ""));
			if (Directory.Exists(dataFolder))
				dm.ServiceManager.SendServiceEvent(ServiceEvents.UpdatedAccountingConnection);
			dm.ServiceManager.ServiceState.AddOrUpdateValue(DataFolderIdKey, dataFolder, ServiceStateScope.Global);
			_board = MessageBoardFactory.CreateMessageBoardFromCatalogFile(Path.Combine(Path.GetDirectoryName(typeof(Shell).Assembly.Location), CatalogFile));
			Text = "Desktop - " + word;
			ClientSize = new System.Drawing.Size(1000, 740);
			CreateHandle();
			switch (word)
			{
				case "setup":
					ConfigFrame wizard = new ConfigFrame(dm);
					wizard.FormClosing += delegate(object s, FormClosingEventArgs e) { e.Cancel = !wizard.CanClose(); };
					_screen = wizard;
					break;
				case "query":
					_screen = OpenQuery(queryName, dm);
					break;
				case "inbox":
					_screen = new InboxForm(dm);
					break;
				case "scan":
					_screen = new ScanForm(dm, this);
					break;
				default:
					throw new ArgumentException("Open one of: setup, query, inbox, scan", "word");
			}
			INeedAppShell needsShell = _screen as INeedAppShell;
			if (needsShell != null)
				needsShell.AppShell = this;
			if (_screen is InboxForm || _screen is ScanForm)
			{
				// content windows live inside the desktop
				_screen.TopLevel = false;
				_screen.FormBorderStyle = FormBorderStyle.None;
				_screen.Dock = DockStyle.Fill;
				Controls.Add(_screen);
				_screen.Show();
			}
			else
			{
				_screen.Owner = this;
				_screen.FormClosed += delegate { Close(); };
				Shown += delegate { _screen.Show(); };
			}
		}

		private static QueryForm OpenQuery(string queryName, DocumentManager dm)
		{
			QueryFolderReader folders = new QueryFolderReader();
			Console.WriteLine("System queries: " + string.Join(", ", folders.SystemQueryNames));
			Console.WriteLine("User queries: " + string.Join(", ", folders.UserQueryNames));
			if (queryName == null)
			{
				Query query = new Query();
				query.QueryName = "New Query";
				query.Type = Query.QueryType.Standalone;
				query.IndexListReference = dm.Settings.IndexList.QueryIndexes;
				return new QueryForm(query, dm, QueryForm.QueryWindowStyle.StandaloneWindow);
			}
			Query.QueryType type = Array.IndexOf(folders.UserQueryNames, queryName) >= 0 ? Query.QueryType.UserQuery : Query.QueryType.SystemQuery;
			return new QueryForm(queryName, type, dm, QueryForm.QueryWindowStyle.StandaloneWindow);
		}

		/// <summary>The screen the shell opened.</summary>
		public Form Screen
		{
			get { return _screen; }
		}

		public int WindowHandle
		{
			get { return unchecked((int)Handle.ToInt64()); }
		}

		public IMessageBoard LocalMessageBoard
		{
			get { return _board; }
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			InboxForm inbox = _screen as InboxForm;
			if (inbox != null && !inbox.CanClose())
				e.Cancel = true;
			base.OnFormClosing(e);
		}

		[STAThread]
		public static int Main(string[] args)
		{
			if (args.Length < 1 || args.Length > 2)
			{
				Console.Error.WriteLine("usage: AppShell.exe setup|query [query name]|inbox|scan");
				return 1;
			}
			Application.EnableVisualStyles();
			Shell shell = new Shell(args[0], args.Length > 1 ? args[1] : null, new DocumentManager());
			// Mono can leave the loop running after the main form closed when a message box was shown from a focus change
			shell.FormClosed += delegate { Application.ExitThread(); };
			Application.Run(shell);
			return 0;
		}
	}

	/// <summary>
	/// The scan view as the shell shows it: the scan viewer with the coding pane docked beside it.
	/// </summary>
	public class ScanForm : Form
	{
		public ScanForm(DocumentManager dm, IAppShell appShell)
		{
			Text = "Scan";
			ClientSize = new System.Drawing.Size(964, 724);
			ScanControl = new ScanUserControl();
			Mediator = new ClassificationMediator(ScanControl.CypressAdapter,
				new DMClassifyDocking(this, ScanControl, new CodingPane(appShell)), dm);
			Load += delegate { Mediator.MakeClassificationAvailable(true); };
		}

		public ScanUserControl ScanControl { get; private set; }

		public ClassificationMediator Mediator { get; private set; }
	}

	/// <summary>
	/// Receives the tasks the screens ask the shell to run; the tasks are the suite's, so each request is only logged.
	/// </summary>
	public class TaskTarget : IMessageTarget
	{
		public static readonly ArrayList Requests = ArrayList.Synchronized(new ArrayList());

		public void ReceiveMessage(string xmlTypeDescriptor, object argument)
		{
			Requests.Add(xmlTypeDescriptor);
			Console.WriteLine("AppShell: task request " + xmlTypeDescriptor);
		}
	}
}
