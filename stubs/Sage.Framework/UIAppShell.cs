// Stand-in for the suite desktop shell's interfaces (Sage.UI.AppShell): IAppShell, which the shell hands to the
// screens it hosts (its window and its local message board), INeedAppShell, by which a screen takes it, and
// TaskReferenceFactory, which writes the task reference XML that an EXECUTE_TASK message carries to the shell.
// The shell itself is stubs/AppShell. The task reference is written from the arguments:
//   <TaskElement><TaskInfo Solution="..." Provider="..." TaskId="..." CallContext="" /></TaskElement>
using System;
using System.Xml;
using Sage.Messaging;

namespace Sage.UI.AppShell
{
	/// <summary>
	/// What the desktop shell offers the screens it hosts.
	/// </summary>
	public interface IAppShell
	{
		/// <summary>Handle of the shell's main window.</summary>
		int WindowHandle { get; }

		/// <summary>The message board of this desktop.</summary>
		IMessageBoard LocalMessageBoard { get; }
	}

	/// <summary>
	/// A screen that the shell hands itself to.
	/// </summary>
	public interface INeedAppShell
	{
		IAppShell AppShell { get; set; }
	}

	/// <summary>
	/// Writes task references for the shell's EXECUTE_TASK message.
	/// </summary>
	public class TaskReferenceFactory
	{
		private IAppShell _appShell;

		public void Initialize(IAppShell appShell)
		{
			if (appShell == null)
				throw new ArgumentNullException("appShell");
			_appShell = appShell;
		}

		/// <summary>
		/// The task reference for task <paramref name="taskId"/> of <paramref name="provider"/> in <paramref name="solution"/>,
		/// with an empty call context.
		/// </summary>
		public string GetTaskXml(string solution, string provider, string taskId)
		{
			if (_appShell == null)
				throw new InvalidOperationException("TaskReferenceFactory.Initialize must be called first.");

			XmlDocument doc = new XmlDocument();
			XmlElement element = doc.CreateElement("TaskElement");
			doc.AppendChild(element);
			XmlElement info = doc.CreateElement("TaskInfo");
			info.SetAttribute("Solution", solution);
			info.SetAttribute("Provider", provider);
			info.SetAttribute("TaskId", taskId);
			info.SetAttribute("CallContext", string.Empty);
			element.AppendChild(info);
			return doc.OuterXml;
		}
	}
}
