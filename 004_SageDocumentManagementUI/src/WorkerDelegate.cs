using System;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Work that WaitProgress runs on its worker thread while the wait form is shown.
	/// </summary>
	public delegate void WorkerDelegate(object sender, WorkerEventArgs args);

	/// <summary>
	/// Carries the arguments given to WaitProgress.ShowDialog on to the worker delegate.
	/// </summary>
	public class WorkerEventArgs : System.EventArgs
	{
		private object[] _args;

		/// <summary>
		/// The arguments may be null when the caller gave none.
		/// </summary>
		public WorkerEventArgs(object[] args)
		{
			_args = args;
		}

		/// <summary>
		/// Gets the arguments passed to the worker.
		/// </summary>
		public object[] Args
		{
			get { return _args; }
		}
	}
}
