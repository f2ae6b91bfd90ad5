// Stand-in for the suite framework's Sage.Threading.InterProcessEvent, a named event other processes
// can watch. Here the event is a marker file in the system's temporary folder, named after the event
// (characters that cannot be in a file name become '_', so Global\X is the file Global_X): Set makes the
// file, Reset removes it, and a process sees the event set while the file exists.
using System;
using System.IO;
using System.Threading;

namespace Sage.Threading
{
	public class InterProcessEvent
	{
		/// <summary>
		/// Sets the named event, retrying for up to timeout milliseconds while the file cannot be
		/// written; false when it could not be set in time.
		/// </summary>
		public bool Set(string name, int timeout)
		{
			string path = PathOf(name);
			DateTime giveUp = DateTime.UtcNow.AddMilliseconds(timeout);
			while (true)
			{
				try
				{
					File.WriteAllText(path, System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
					_path = path;
					return true;
				}
				catch (IOException)
				{
					if (DateTime.UtcNow >= giveUp)
						return false;
					Thread.Sleep(100);
				}
			}
		}

		/// <summary>
		/// Resets the event this object set last; nothing when it set none.
		/// </summary>
		public void Reset()
		{
			if (_path != null)
			{
				File.Delete(_path);
				_path = null;
			}
		}

		public static string PathOf(string name)
		{
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			return Path.Combine(Path.GetTempPath(), name.Replace('\\', '_'));
		}

		private string _path;
	}
}
