/*
 * Runs the service under the Windows service control manager and forwards each control request to
 * one Controller. Start is handed to a thread-pool thread, while pause, continue, stop and
 * shutdown run on the caller's thread. All of them lock on the Host type, so they run one at a
 * time and a stop waits for a start in progress. The Controller is created lazily on the first
 * start.
 */
using System;
using System.ServiceProcess;
using System.Threading;

namespace Sage.ServiceHost
{
	internal sealed class Host : ServiceBase
	{
        #region Main entry point

		/// <summary>
		/// The main entry point for the process
		/// </summary>
		static void Main()
		{
			ServiceBase[] ServicesToRun;
			ServicesToRun = new ServiceBase[] { new Host() };
			Run(ServicesToRun);
		}
		#endregion

        #region Constructors

        public Host()
		{
			// This call is required by the Designer.
			InitializeComponent();

            // Event-log entries come from the Controller, so the base class's automatic logging is
            // turned off. Pause and continue, stop and shutdown requests are accepted; power
            // events are not.
            this.AutoLog = false;
            this.CanHandlePowerEvent = false;
            this.CanPauseAndContinue = true;
            this.CanShutdown = true;
            this.CanStop = true;
		}
        #endregion

        #region Private and Protected methods

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			// 
			// Host
			// 
            this.ServiceName = "Sage.ServiceHost.Host.1.0";
		}

		/// <summary>
		/// Set things in motion so your service can do its work.
		/// </summary>
		protected override void OnStart(string[] args)
		{
			//Start the control code in a seperate thread so we can
			//return to the system as quickly as possible.
			lock (typeof(Host))
			{
				_stopRequested = false;
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(OnStartThreadProc), args);
		}

		/// <summary>
		/// Pause this service.
		/// </summary>
		protected override void OnPause()
		{
			// Takes the same type lock as the start work item, so a pause issued during start
			// waits until DoStart finishes.
			lock (typeof(Host))
			{
				_controller.DoPause();
			}
		}

		/// <summary>
		/// Resume a service after its suspended.
		/// </summary>
		protected override void OnContinue()
		{
			lock (typeof(Host))
			{
				_controller.DoContinue();
			}
		}
		
		/// <summary>
		/// Stop this service.
		/// </summary>
		protected override void OnStop()
		{
			lock (typeof(Host))
			{
				_stopRequested = true;
				if (null != _controller)
				{
					_controller.DoStop();
				}
			}
		}

        protected override void OnShutdown()
        {
            lock (typeof(Host))
            {
                _stopRequested = true;
                if (null != _controller)
                {
                    _controller.DoShutdown();
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs on a thread-pool thread. The Controller is created only once and reused if start is
        /// requested again.
        /// </summary>
        private void OnStartThreadProc(Object args)
        {
            lock (typeof(Host))
            {
                if (_stopRequested)
                {
                    return;
                }

                if (null == _controller)
                {
                    _controller = new Controller();
                }

                _controller.DoStart((string[]) args);
            }
        }

		#region Private variables

        private System.ComponentModel.Container components = null;
        private Controller _controller = null;
        private bool _stopRequested = false;

		#endregion
	}
}
