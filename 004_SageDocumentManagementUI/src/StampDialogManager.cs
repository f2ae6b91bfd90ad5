using System;
using Sage.DocumentManagement.Business;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Makes the stamp dialogs for a document manager.
	/// </summary>
	public class StampDialogManager
	{
		// document manager the dialogs edit the active document of
		private DocumentManager _dm;

		public StampDialogManager(DocumentManager dm)
		{
			_dm = dm;
		}

		/// <summary>
		/// Returns a new dialog for the stamp layout with the given id.
		/// </summary>
		/// <param name="stampId">Id of the stamp layout, e.g. Received</param>
		public StampDialog GetInstance(string stampId)
		{
			return new StampDialog(stampId, _dm);
		}
	}
}
