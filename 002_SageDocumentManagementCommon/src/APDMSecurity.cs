/*
 * Caches seven access-permission checks for the "AP" solution. Each property asks
 * DefaultSecurityManager.IsAccessAllowed only on its first read, with AP_SOLUTION and its own
 * ushort code. It stores the answer and returns that stored value on every later read.
 * CheckSecurity combines three of these properties into one yes/no answer.
 */
using Sage.ApplicationServices.UI.Desktop;

namespace Sage.DocumentManagement.Common
{
	public class APDMSecurity : IDMSecurity
	{
		/// <summary>
		/// Each of these seven codes is passed by exactly one property as the second argument of
		/// IsAccessAllowed.
		/// </summary>
		readonly ushort PAYABLE_INVOICES = 3300;
		readonly ushort EDIT_PENDING = 3320;
		readonly ushort CREATE_PENDING = 3340;
		readonly ushort DELETE_PENDING = 3360;
		readonly ushort TASK_COMPLETE = 3380;
		readonly ushort TASK_LINK = 3400;
		readonly ushort TASK_UNLINK = 3420;

		readonly string AP_SOLUTION = "AP";

		/// <summary>
		/// Cached results. Each one holds the real answer only after its matching _check flag has
		/// been set to false.
		/// </summary>
		bool _hasPayableInvoiceClearance;
		bool _hasEditPendingClearance;
		bool _hasCreatePendingClearance;
		bool _hasDeletePendingClearance;
		bool _hasTaskCompleteClearance;
		bool _hasTaskLinkClearance;
		bool _hasTaskUnlinkClearance;

		// do access check only once, only set in corresponding properties
		bool _checkPayableInvoiceClearance;
		bool _checkEditPendingClearance;
		bool _checkCreatePendingClearance;
		bool _checkDeletePendingClearance;
		bool _checkTaskCompleteClearance;
		bool _checkTaskLinkClearance;
		bool _checkTaskUnlinkClearance;

		/// <summary>
		/// Every flag starts true, so no query runs until a property is first read. Until then each
		/// cached value is false.
		/// </summary>
		public APDMSecurity()
		{
			_hasPayableInvoiceClearance = false;
			_hasEditPendingClearance = false;
			_hasCreatePendingClearance = false;
			_hasDeletePendingClearance = false;
			_hasTaskCompleteClearance = false;
			_hasTaskLinkClearance = false;
			_hasTaskUnlinkClearance = false;

			_checkPayableInvoiceClearance = true;
			_checkEditPendingClearance = true;
			_checkCreatePendingClearance = true;
			_checkDeletePendingClearance = true;
			_checkTaskCompleteClearance = true;
			_checkTaskLinkClearance = true;
			_checkTaskUnlinkClearance = true;
		}

		public bool HasPayableInvoiceClearance
		{
			get
			{
				// Querying once and then clearing the flag means later changes to the user's
				// rights are never seen by this instance. To re-check, create a new APDMSecurity.
				if (_checkPayableInvoiceClearance)
				{
					_hasPayableInvoiceClearance = 
						DefaultSecurityManager.IsAccessAllowed(AP_SOLUTION, PAYABLE_INVOICES);

					_checkPayableInvoiceClearance = false;
				}
				return _hasPayableInvoiceClearance;
			}
		}
		
		public bool HasEditPendingClearance
		{
			get
			{
				if (_checkEditPendingClearance)
				{
					_hasEditPendingClearance = 
						DefaultSecurityManager.IsAccessAllowed(AP_SOLUTION, EDIT_PENDING);

					_checkEditPendingClearance = false;
				}
				return _hasEditPendingClearance;
			}
		}

		public bool HasCreatePendingClearance
		{
			get
			{
				if (_checkCreatePendingClearance)
				{
					_hasCreatePendingClearance = 
						DefaultSecurityManager.IsAccessAllowed(AP_SOLUTION, CREATE_PENDING);

					_checkCreatePendingClearance = false;
				}
				return _hasCreatePendingClearance;
			}
		}

		public bool HasDeletePendingClearance
		{
			get
			{
				if (_checkDeletePendingClearance)
				{
					_hasDeletePendingClearance = 
						DefaultSecurityManager.IsAccessAllowed(AP_SOLUTION, DELETE_PENDING);

					_checkDeletePendingClearance = false;
				}
				return _hasDeletePendingClearance;
			}
		}

		public bool HasTaskCompleteClearance
		{
			get
			{
				if (_checkTaskCompleteClearance)
				{
					_hasTaskCompleteClearance = 
						DefaultSecurityManager.IsAccessAllowed(AP_SOLUTION, TASK_COMPLETE);

					_checkTaskCompleteClearance = false;
				}
				return _hasTaskCompleteClearance;
			}
		}

		public bool HasTaskLinkClearance
		{
			get
			{
				if (_checkTaskLinkClearance)
				{
					_hasTaskLinkClearance = 
						DefaultSecurityManager.IsAccessAllowed(AP_SOLUTION, TASK_LINK);

					_checkTaskLinkClearance = false;
				}
				return _hasTaskLinkClearance;
			}
		}

		public bool HasTaskUnlinkClearance
		{
			get
			{
				if (_checkTaskUnlinkClearance)
				{
					_hasTaskUnlinkClearance =
						DefaultSecurityManager.IsAccessAllowed(AP_SOLUTION, TASK_UNLINK);

					_checkTaskUnlinkClearance = false;
				}
				return _hasTaskUnlinkClearance;
			}
		}

		/// <summary>
		/// Returns true when any of the three clearances is held. Because || short-circuits, if
		/// HasTaskLinkClearance is true the other two are never queried and their flags stay true.
		/// Delete, task-complete, task-unlink and payable-invoice clearances play no part here.
		/// </summary>
		public bool CheckSecurity()
		{
			return (HasTaskLinkClearance || 
				HasCreatePendingClearance || 
				HasEditPendingClearance);
		}
	}
}
