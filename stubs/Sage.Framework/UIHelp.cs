// Stand-in for the suite's context help provider (Sage.UI.Help.HelpProvider), which ties controls to pages
// of the suite's compiled help and opens them in the suite's help viewer.
// Plain stand-in: the help viewer is the suite's, not here. It keeps the help file and page set for each
// control, and a "What's this" request is traced with the file and page it would open.
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Sage.UI.Help
{
	public class HelpProvider
	{
		private string _formHelpFile;
		private Form _parent;
		private Hashtable _helpFiles = new Hashtable();
		private Hashtable _helpPages = new Hashtable();

		/// <summary>Help file for the form's controls that set no file of their own.</summary>
		public string FormHelpFile
		{
			get { return _formHelpFile; }
			set { _formHelpFile = value; }
		}

		/// <summary>The form whose controls this provider serves.</summary>
		public Form Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		/// <summary>Help file for <paramref name="control"/>; null means the form's help file.</summary>
		public void SetHelpFile(Control control, string helpFile)
		{
			if (control == null)
				return;
			if (helpFile == null)
				_helpFiles.Remove(control);
			else
				_helpFiles[control] = helpFile;
		}

		/// <summary>Help page for <paramref name="control"/>; null or empty removes it.</summary>
		public void SetHelpPage(Control control, string helpPage)
		{
			if (control == null)
				return;
			if (helpPage == null || helpPage.Length == 0)
				_helpPages.Remove(control);
			else
				_helpPages[control] = helpPage;
		}

		/// <summary>
		/// "What's this" help at <paramref name="position"/> for page <paramref name="helpPage"/> of <paramref name="helpFile"/>.
		/// </summary>
		public void ShowWhatsThisHelp(Point position, string helpFile, string helpPage)
		{
			Trace.WriteLine(string.Format("Sage.UI.Help.HelpProvider: what's this help at {0}: {1} page {2} (no help viewer here)",
				position, helpFile, helpPage));
		}
	}
}
