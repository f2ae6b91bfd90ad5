/*
 * Builds the drop-down entries for a document-type index field and refreshes sibling controls once
 * a choice is committed. CreateListItems hands off to a private builder that walks the configured
 * document types and keeps the active ones, plus the open document's type, matched by description.
 */
using System;
using System.Collections;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.UI.Utils;

namespace Sage.DocumentManagement.UI
{
	public class DocTypeListIndexControl : DotNetListIndexControl
	{
		#region Constructors

		public DocTypeListIndexControl(Index index, DocumentManager dm)
			: base(index, dm)
		{
		}

		#endregion

		#region Overrides

		protected override IList CreateListItems()
		{
			return CreateDocTypeList();
		}

		#endregion

		#region Private methods

		private IList CreateDocTypeList()
		{
			string activeDocTypeName = string.Empty;
			if (ActiveDocument != null && ActiveDocument.DocType != null)
			{
				activeDocTypeName = ActiveDocument.DocType.Description;
			}

			ArrayList docTypeList = new ArrayList();
			DocumentTypeList docTypes = base.DocumentManager.Settings.DocumentTypeList;
			// Items keep the settings list's order, and duplicate descriptions give duplicate
			// entries.
			foreach (DocumentType type in docTypes)
			{
				// Also include the active document's type, even when it is no longer active
				if (type.IsActive || type.Description == activeDocTypeName)
				{
					DisplayItem displayItem = new DisplayItem(type.Description);
					docTypeList.Add(displayItem);
				}
			}
			return docTypeList;
		}

		#endregion

        #region Event handling

        protected override void OnSelection_Commited(object sender, EventArgs e)
        {
            // Refreshes every control that shares the drop-down's parent, so neighbouring fields
            // update after a commit.
            CommonUIFunctions.RefreshControls(InnerDropDown.Parent.Controls);
        }

        #endregion
    }
}
