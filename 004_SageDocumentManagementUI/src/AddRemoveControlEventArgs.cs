/*
 * Carries a Cancel flag from the host's add and remove event handlers back to the control, which
 * skips the move when a handler sets it to true.
 */
using System;

namespace Sage.DocumentManagement.UI
{
	//Public class that holds the AddRemoveControlEventArgs used to send 
	//information back through the add and remove events.
	public class AddRemoveControlEventArgs : System.EventArgs
	{
		//Private members of the class.
		private bool	_bCancel = false;

		/// <summary>
		/// The control always passes false, so a move goes ahead unless a handler changes it.
		/// </summary>
		public AddRemoveControlEventArgs(bool bCancel)
		{
			_bCancel = bCancel;
		}

		/// <summary>
		/// Get or Set the cancel value. Used by the AddRemove control to determine if the 
		/// add or remove operation should be cancelled.
		/// </summary>
		public bool Cancel 
		{
			get { return _bCancel; }
			set { _bCancel = value; }
		}
	}
}
