// Stand-in for the suite's desktop security manager (Sage.ApplicationServices.UI.Desktop.DefaultSecurityManager),
// which answers whether the signed-in operator may run a task of a solution.
// Here the task rights come from one settings file for this machine:
//   <CommonApplicationData>/Sage/ApplicationServices/TaskRights.xml   (/usr/share/Sage/... under Mono)
//   <TaskRights>
//     <Solution Name="AP">
//       <Task Id="3300" />   <!-- one element per task id that is granted -->
//     </Solution>
//   </TaskRights>
// A task is allowed when its id is listed under the solution's name (compared without case).
// When the file is missing, no task is allowed.
using System;
using System.IO;
using System.Xml;

namespace Sage.ApplicationServices.UI.Desktop
{
	public sealed class DefaultSecurityManager
	{
		private DefaultSecurityManager() {}

		// full path of the task rights file
		private static string TaskRightsFilePath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
					"Sage", "ApplicationServices", "TaskRights.xml");
			}
		}

		/// <summary>
		/// True when task <paramref name="taskId"/> of <paramref name="solution"/> is granted in the task rights file.
		/// </summary>
		public static bool IsAccessAllowed(string solution, ushort taskId)
		{
			string path = TaskRightsFilePath;
			if (solution == null || !File.Exists(path))
				return false;

			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			foreach (XmlNode solutionNode in doc.SelectNodes("/TaskRights/Solution"))
			{
				XmlAttribute name = solutionNode.Attributes["Name"];
				if (name == null || string.Compare(name.Value, solution, StringComparison.OrdinalIgnoreCase) != 0)
					continue;
				foreach (XmlNode taskNode in solutionNode.SelectNodes("Task"))
				{
					XmlAttribute id = taskNode.Attributes["Id"];
					ushort granted;
					if (id != null && ushort.TryParse(id.Value.Trim(), out granted) && granted == taskId)
						return true;
				}
			}
			return false;
		}
	}
}
