using System;
using System.Threading;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using System.Windows.Forms;

namespace Sage.DocumentManagement.UI
{
    /// <summary>
    /// Displays a 'generic' modal wait message form.
    /// </summary>
    public class WaitProgress
    {
        /// <summary>
        /// ShowDialog of static class
        /// </summary>
        /// <param name="worker">worker delegate function to get invoked</param>
        /// <param name="label">Label corresponding to the action. It would be shown on WaitProgressForm</param>
        public static void ShowDialog(WorkerDelegate worker, string label)
        {
            WaitProgress progress = new WaitProgress(worker, label, null);
            progress.ShowDialog();
        }

        /// <summary>
        /// ShowDialog of static class
        /// </summary>
        /// <param name="worker">worker delegate function to get invoked.</param>
        /// <param name="label">Label corresponding to the action. It would be shown on WaitProgressForm</param>
        /// <param name="owner">IWin32Window owner of the WaitProgress control</param>
        public static void ShowDialog(WorkerDelegate worker, string label, IWin32Window owner)
        {
            WaitProgress progress = new WaitProgress(worker, label, owner);
            progress.ShowDialog();
        }

        /// <summary>
        /// ShowDialog of static class
        /// </summary>
        /// <param name="worker">worker delegate function to get invoked</param>
        /// <param name="args">arguments passed to worker delegate function</param>
        /// <param name="label">Label corresponding to the action. It would be shown on WaitProgressForm</param>
        public static void ShowDialog(WorkerDelegate worker, object[] args, string label)
        {
            WaitProgress waitprogress = new WaitProgress(worker, args, label);
            waitprogress.ShowDialog();
        }

        /// <summary>
        /// WaitProgress constructor
        /// </summary>
        /// <param name="worker">worker delegate function to get invoked</param>
        /// <param name="label">Label corresponding to the action. It would be shown on WaitProgressForm</param>
        /// <param name="owner">IWin32Window owner of the WaitProgress control</param>
        public WaitProgress(WorkerDelegate worker, string label, IWin32Window owner)
        {
            _worker = worker;
            _label = label;
            _owner = owner;
        }
        /// <summary>
        /// WaitProgress constructor
        /// </summary>
        /// <param name="worker">worker delegate function to get invoked</param>
        /// <param name="args">arguments passed to worker delegate function</param>
        /// <param name="label">Label corresponding to the action. It would be shown on WaitProgressForm</param>
        public WaitProgress(WorkerDelegate worker, object[] args, string label)
            : this(worker, label, null)
        {
            _workerParams = args;
            _owner = null;
        }

        /// <summary>
        /// WaitProgress ShowDialog function 
        /// </summary>
        internal void ShowDialog()
        {
            Thread t = new Thread(new ThreadStart(DoWorkThreadFn));
            _form = new WaitProgressForm(_label);
            _form.Load += delegate { t.Start(); };
            if (_owner == null)
            {
                _form.ShowDialog();
            }
            else
            {
                _form.ShowDialog(_owner);
            }

            if (_threadException != null)
            {
                throw new WaitProgressException(_threadException);
            }
        }


        private void DoWorkThreadFn()
        {
            if (_worker != null)
            {
                System.Threading.Thread.Sleep(0);
                try
                {
                    _worker.Invoke(this, new WorkerEventArgs(_workerParams));
                }
                catch (Exception ex)
                {
                    _threadException = ex;
                }
                finally
                {
                    _form.BeginInvoke(new MethodInvoker(_form.Close));
                }
            }
        }
        #region Private Members
        private string _label;
        private WorkerDelegate _worker;
        private object[] _workerParams;
        private Exception _threadException;
        private IWin32Window _owner;
        private WaitProgressForm _form;
        #endregion
    }
}
