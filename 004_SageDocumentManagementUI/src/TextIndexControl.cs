/*
 * Edits a free-text index in a text box. Its maximum length comes from the index, or from the
 * index's override length when a document type is given. Typing, or pressing Delete, marks the
 * active document dirty unless the box is read-only. An empty value is stored as an empty string.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.UI.Utils;
using Sage.DocumentManagement.UI;


namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Summary description for TextIndexControl.
	/// </summary>
	public class TextIndexControl : IndexControlBase
	{
        #region Constructors
        public TextIndexControl (Index index, DocumentManager dm) : base (index, dm)
		{
			InitControl(index, null);
		}
        public TextIndexControl(Index index, DocumentManager dm, DocumentType docType)
            : base(index, dm)
        {
            InitControl(index, docType);
        }

        /// <summary>
        /// Returns index.OverrideLength only when a document type is passed, the override is zero
        /// or more, and OverrideDocType differs from that type's id; otherwise it returns
        /// index.Length. With no docType, as from the two-argument constructor, the override never
        /// applies.
        /// </summary>
        private int GetControlLength(Index index, DocumentType docType)
        {
            int length = -1;
            if (docType != null)
            {
                if (index.OverrideLength > -1 && index.OverrideDocType != docType.DocumentTypeId)
                {
                    length = index.OverrideLength;
                }
            }
            if (length > -1)
                return length;
            else
                return index.Length;
        }

        private void InitControl(Index index, DocumentType docType)
        {
            TextBox textBox = new TextBox();

            textBox.KeyPress += new KeyPressEventHandler(OnKeyPress);
            textBox.KeyDown += new KeyEventHandler(OnKeyDown);
            SetInnerControl(textBox);
			
            textBox.Name = index.Id;
            textBox.MaxLength = GetControlLength(index, docType);
        }
		#endregion
		#region Methods
		protected override void Dispose(bool disposing)
		{
	
			if (disposing)
			{
				TextBox textBox = (TextBox)this.InnerControl;

				textBox.KeyPress -= new KeyPressEventHandler(OnKeyPress);
			}
		
			base.Dispose (disposing);
		}
        /// <summary>
        /// Read-only boxes skip the base focus-change event.
        /// </summary>
        protected override void OnFocusChangeEvent()
        {
            if (!((TextBox)this.InnerControl).ReadOnly)
                base.OnFocusChangeEvent();
        }

		#endregion
		#region Attributes
		public override string Value
		{
			set
			{
				this.InnerControl.Text = value;
			}

			get
			{
				return this.InnerControl.Text;
			}
		}

		public override object CypressValue
		{
			get
			{
				// If indexvalue is empty, return an empty string. The old client did 
				// this when saving a string attribute value that was NULL.
				if (this.Value == null || this.Value.Length == 0)
					return "";
				else
					return Value;
			}
		}
		#endregion
		#region Events
        private void OnKeyDown(object sender, KeyEventArgs args)
        {
            TextBox control = sender as TextBox;

            //we need only delete button for dirty flag, rest of the events are considered at onkeypress event
            if (control != null)
            {
                // KeyPress is not raised for non-character keys such as Delete, so this check has
                // to live in KeyDown.
                if (!control.ReadOnly && args.KeyCode == Keys.Delete)
                {
                    SetActiveDocumentDirty();
                }
            }
        }
		private void OnKeyPress(object sender, KeyPressEventArgs args)
		{
            TextBox control = sender as TextBox;

			if (control != null)
			{
                if (!control.ReadOnly)
                {
                    SetActiveDocumentDirty();
                }
			}
		}	
		#endregion

	}
}
