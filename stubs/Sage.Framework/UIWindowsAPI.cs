// Stand-in for the suite's Windows API helpers (Sage.UI.WindowsAPI): GetMessageHookForm, a form that sees the
// thread's messages through a WH_GETMESSAGE hook; MSG, the native message record; Win32Window, which wraps
// PostMessage / SendMessage / EnableWindow on a window handle.
// There is no user32 under Mono. GetMessageHookForm installs no hook, so OnGetMessageHookEvent is never
// raised here and the form handles its keys as any form does. Win32Window delivers the message to the
// window procedure of the control in this process that owns the handle (Send at once, Post through the
// control's message loop) and enables or disables that control; a handle no control of this process owns
// gets nothing (SendMessage answers 0).
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Sage.UI.WindowsAPI
{
	/// <summary>
	/// What a WH_GETMESSAGE hook procedure receives.
	/// </summary>
	public class GetMessageHookEventArgs : EventArgs
	{
		private int _hookCode;
		private bool _removeFromMsgQueue;
		private IntPtr _lParam;

		public GetMessageHookEventArgs(int hookCode, bool removeFromMsgQueue, IntPtr lParam)
		{
			_hookCode = hookCode;
			_removeFromMsgQueue = removeFromMsgQueue;
			_lParam = lParam;
		}

		/// <summary>Hook code; negative means pass the message on untouched.</summary>
		public int HookCode
		{
			get { return _hookCode; }
		}

		/// <summary>True when the message is being removed from the queue (PM_REMOVE).</summary>
		public bool RemoveFromMsgQueue
		{
			get { return _removeFromMsgQueue; }
		}

		/// <summary>Pointer to the MSG being retrieved.</summary>
		public IntPtr LParam
		{
			get { return _lParam; }
		}
	}

	/// <summary>
	/// The native MSG structure.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct MSG
	{
		public IntPtr hwnd;
		public uint message;
		public IntPtr wParam;
		public IntPtr lParam;
		public uint time;
		public int ptX;
		public int ptY;
	}

	/// <summary>
	/// A form that is told of the messages its thread retrieves.
	/// </summary>
	public class GetMessageHookForm : Form
	{
		private bool _hookMessages;

		/// <param name="hookMessages">Whether the form asks to see its thread's messages.</param>
		public GetMessageHookForm(bool hookMessages)
		{
			_hookMessages = hookMessages;
		}

		/// <summary>
		/// Called for each message retrieved while hooked; derived forms look at it and call the base for the rest.
		/// No hook is installed here, so it is not called.
		/// </summary>
		protected virtual void OnGetMessageHookEvent(object sender, GetMessageHookEventArgs args)
		{
		}
	}

	/// <summary>
	/// A window by its handle.
	/// </summary>
	public class Win32Window
	{
		private static readonly MethodInfo WndProcMethod =
			typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic, null,
				new Type[] { typeof(Message).MakeByRefType() }, null);

		private IntPtr _handle;

		public Win32Window(IntPtr handle)
		{
			_handle = handle;
		}

		/// <summary>Delivers the message now and returns the window procedure's result.</summary>
		public int SendMessage(int msg, int wParam, int lParam)
		{
			Control control = Control.FromHandle(_handle);
			if (control == null)
				return 0;
			return Deliver(control, msg, wParam, lParam);
		}

		/// <summary>Queues the message for the window's thread and returns at once.</summary>
		public bool PostMessage(int msg, int wParam, int lParam)
		{
			Control control = Control.FromHandle(_handle);
			if (control == null || !control.IsHandleCreated)
				return false;
			control.BeginInvoke(new MethodInvoker(delegate { Deliver(control, msg, wParam, lParam); }));
			return true;
		}

		/// <summary>Enables or disables input to the window; returns true when it was disabled before.</summary>
		public bool EnableWindow(bool enable)
		{
			Control control = Control.FromHandle(_handle);
			if (control == null)
				return false;
			bool wasDisabled = !control.Enabled;
			control.Enabled = enable;
			return wasDisabled;
		}

		private static int Deliver(Control control, int msg, int wParam, int lParam)
		{
			if (control.IsDisposed)
				return 0;
			Message message = Message.Create(control.Handle, msg, new IntPtr(wParam), new IntPtr(lParam));
			object[] args = new object[] { message };
			WndProcMethod.Invoke(control, args);
			return ((Message)args[0]).Result.ToInt32();
		}
	}
}
