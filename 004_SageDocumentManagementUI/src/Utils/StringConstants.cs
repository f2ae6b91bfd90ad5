/*
 * Collects user-facing message text, format templates and help page names as compile-time
 * constants, grouped in nested classes by area. Callers fill templates containing {0} or {1} with
 * string.Format, so each caller must pass at least as many arguments as the template's highest
 * placeholder needs, or a FormatException follows. Because the values are const, they are copied
 * into calling assemblies at compile time, and those assemblies must be rebuilt to pick up a
 * change.
 */
using System;

namespace Sage.DocumentManagement.UI.Utils
{
	public class StringConstants
	{
		/// <summary>
		/// The outer class has no members of its own. Nested classes are reached by type name with
		/// no instance, e.g. StringConstants.ClassificationConstants.CLASSIFICATION_TITLE.
		/// </summary>
		public StringConstants()
		{
		}

		/// <summary>
		/// Text shared across the application rather than tied to one window.
		/// </summary>
		public class GeneralDMConstants
		{
			public const string EMPTY_STRING = "";
			public const string CONTEXT_HELP_NAME = "tsPath://Accounting.Help/DMContext.chm";
			/// <summary>
			/// {0} is a folder path. The result is that folder joined to DM.chm with a backslash,
			/// e.g. "C:\\Help" gives "C:\\Help\\DM.chm".
			/// </summary>
			public const string HELP_FILE_NAME = "{0}\\DM.chm";
			public const string COLON_TEXT = ":";
			public const string SPACE_STRING = " ";
			public const string DOUBLESPACE_STRING = "  ";
            /// <summary>
            /// Same text as SettingsConstants.DM_TITLE and the caption hard-coded in DmMessage;
            /// changing one does not change the others.
            /// </summary>
            public const string DM_TITLE = "Document Management";
        }

		/// <summary>
		/// Validation errors, prompts and help page names for the settings windows.
		/// </summary>
		public class SettingsConstants
		{
			/// <summary>
			/// {0} receives the maximum allowed length, e.g. 30 gives "Please enter a name with 30
			/// characters or fewer."
			/// </summary>
			public const string MAXLEN_EXCEEDED_ERR = "Please enter a name with {0} characters or fewer.";
			/// <summary>
			/// {0} receives the character that the address must not contain, shown inside single
			/// quotes.
			/// </summary>
			public const string SPACE_IN_EMAIL_ERR = "Please type an e-mail address that does not have any '{0}' character.";
			/// <summary>
			/// {0} sits directly before "name" with no space, so callers pass an empty string or a
			/// word ending in a space, e.g. "group " gives "Please type a group name."
			/// </summary>
			public const string EMPTY_NAME_ERR   = "Please type a {0}name.";
			public const string UNIQUE_NAME_ERR  = "Please type a unique name.";
			/// <summary>
			/// The embedded \n splits the message into two lines in a message box.
			/// </summary>
			public const string OPERGRPNAME_CONFLICT_ERR  = "This name is already in use as a group name. \nPlease type a unique name.";
			public const string OPERNAME_CONFLICT_ERR  = "This name is already in use as an operator name. \nPlease type a unique name.";
			/// <summary>
			/// The text refers to a [Yes] button, so it fits a prompt shown with Yes and No
			/// buttons.
			/// </summary>
			public const string CANCEL_WARNING  = "Are you sure that you want to cancel?\nIf you click [Yes], you will lose your changes.";
			public const string DM_TITLE = "Document Management";
			public const string NON_NUMERIC_ERR = "Please type only numeric characters.";
			public const string STARTS_OR_ENDS_WITH_SPACE_ERR = "A classification field cannot start or end with a space.";
			public const string HAS_CONSECUTIVE_SPACES_ERR = "A classification field cannot have consecutive spaces.";
			/// <summary>
			/// {0} receives the forbidden character or text, shown inside double quotes.
			/// </summary>
			public const string HAS_INVALID_CHAR_ERR = "A classification field cannot include \"{0}\".";

			// Privileged Operator
			public const string CONFID_PRIV_NOCHANGE = "You cannot clear this check box for a privileged operator.";

			// Window Help file for Settings
			public const string WINDOW_HELP_INTRODUCTION = "SettingsIntroduction_HelpButton.htm";
			/// <summary>
			/// The help page values are plain file names, not format strings.
			/// </summary>
			public const string WINDOW_HELP_END          = "SettingsEnd_HelpButton.htm";
			public const string WINDOW_HELP_DOCUMENTS    = "SettingsDocumentGroups_HelpButton.htm";
			public const string WINDOW_HELP_OPERATOR     = "SettingsOperators_HelpButton.htm";
			public const string WINDOW_HELP_PRIVOPER     = "SettingsPrivilegedOperators_HelpButton.htm";
			public const string WINDOW_HELP_OPERDETAIL   = "SettingsOperatorDetails_HelpButton.htm";
			public const string WINDOW_HELP_OPERGRP      = "SettingsGroups_HelpButton.htm";
			public const string WINDOW_HELP_EMAIL        = "SettingsEmail_HelpButton.htm";
			public const string WINDOW_HELP_DOCTYPE      = "SettingsDocumentTypes_HelpButton.htm";
			public const string WINDOW_HELP_CUSTCLSFLD   = "SettingsClassificationFields_HelpButton.htm";
	
			/// <summary>
			/// {0} is the document type name and {1} a past participle, e.g. "deleted" gives
			/// "Document Type 'X' cannot be deleted because...".
			/// </summary>
			public const string DOC_TYPE_IN_USE_MSG = "Document Type '{0}' cannot be {1} because one or more documents of this type have been saved to the DocuVault.";
			/// <summary>
			/// Same shape as DOC_TYPE_IN_USE_MSG, with {0} the index name and {1} the past
			/// participle.
			/// </summary>
			public const string IDX_IN_USE_MSG = "Index '{0}' cannot be {1} because one or more documents using this index have been saved to the DocuVault.";
		}

		/// <summary>
		/// Help page names for the query designer and results windows.
		/// </summary>
		public class QueryConstants
		{
			public const string QUERY_DESIGN_HELP  = "QueryDesigner_HelpButton.htm";
			public const string QUERY_RESULTS_HELP = "QueryResults_HelpButton.htm";
		}

		/// <summary>
		/// Messages for the classification pane, document linking with invoices, deletion and data
		/// folder checks.
		/// </summary>
		public class ClassificationConstants
		{
			public const string STAMP_NOT_ALLOWED_ERR = "The Classification pane will be disabled while you have the document pinned or rotated. To use the Classification pane, unpin the document and rotate it back to its original position.";
			public const string TASK_NOT_ALLOWED_ERR = "This task cannot be performed.\n\nPlease unpin the document or rotate the document\nback to its original position; then try again.";
			public const string CLSPANE_WINDOW_HELP  = "Classification_HelpButton.htm";
			public const string CLASSIFICATION_TITLE = "Classification";
			public const string DOC_TYPE_DESC        = "Document Type";
			/// <summary>
			/// Uses \r for its inner line breaks, unlike the \n used by most other messages here.
			/// </summary>
			public const string STAMP_CHANGING_WARNING = "Changing document types will cause you to lose classifications that are\rnot supported in the new document type. For more information, please\rsee the Help topic \"Effect of Changing Document Types.\"\n\nDo you want to continue?";
			/// <summary>
			/// An identifier rather than text shown to the user.
			/// </summary>
			public const string PROP_ID_STAMPPERM  = "StampPermissionMessage";
			public const string SAVE_CLASSIFICATION_WARNING = "Classification of the current document has changed\n\nDo you want to save the changes?";
			public const string CONCUR_SAVE_WARNING = "This document was classified by another operator \nwhile you had it open. Do you want to replace \nthe other operator's classifications with your classifications?";
			/// <summary>
			/// {0} receives the error detail after a blank line.
			/// </summary>
			public const string GET_DATA_LIST_ERROR = "An error occurred while retrieving the requested data list.\n\n{0}";
			public const string LOCK_ACQUISITION_FAILURE_ERROR = "Cannot classify batch - another user has modified this batch or released it to the DocuVault.";
			public const string DOC_SAVE_FAILURE_DOC_INVALID = "Cannot modify document - the document may have been deleted.";
			public const string DOC_SAVE_FAILURE_DOC_UNLINKED = "Cannot save document - this document has been unlinked by another user.";
			/// <summary>
			/// {0} receives the invoice number and {1} the vendor, matching the order used by the
			/// other invoice messages below.
			/// </summary>
			public const string DOC_ALREADY_LINKED_VENDOR_INVOICE = "An AP Invoice document type is currently linked with \nthis invoice. If you want to associate this new document \nwith invoice {0} for vendor {1}, you must first \nunlink the existing document before you can continue.";
			public const string DOC_VERIFY_DOC_LINKED_FAILED = "Could not verify whether document already exists:  {0}.";
			public const string DOC_UNLINK_FAILED            = "Could not un-link document:  {0}.";
			public const string DOC_LINK_COULD_NOT_LAUNCH_AP = "Could not launch AP task:  {0}.";
			public const string DOC_LINK_COULD_NOT_VERIFY_DATA_FOLDER = "Could not verify data folder:  {0}.";
			public const string DOC_DATA_FOLDERS_DONT_MATCH = "The current data folder does not match the data folder for which this document or batch was associated with the specified AP Invoice.\nPlease close this task and select the correct data folder.";
			public const string DOC_LAUNCH_AP_FAIL_DOC_UNLINKED = "Cannot launch AP - another user has unlinked this document.";
			public const string DOC_UNLINK_FAIL_DOC_ALREADY_UNLINKED = "Another user has already unlinked this document.";
			public const string AP_LAUNCH_EXCEPTION_MSG              = "An error occurred when trying to launch AP:\n{0}";
			public const string AP_LAUNCH_DM_SERVER_PROCESSING_ERR_MSG = "An exception occurred when trying to update DocuVault:  {0}.";
			public const string AP_NO_SECURITY_CREATE = "You do not have Sage Timberline Office Security permissions\nto create invoices through Document Management. Contact your\nsystem administrator to have your security permissions changed.";
			public const string AP_NO_SECURITY_EDIT   = "This invoice is already linked.  You do not \nhave Sage Timberline Office Security permissions \nto edit invoices through Document Management. \nContact your system administrator to have \nyour security permissions changed.";
			/// <summary>
			/// {0} is the invoice and {1} the vendor, as in AP_EXISTING_INVOICE_MSG and
			/// AP_INVOICE_ALREADY_LINKED_MSG.
			/// </summary>
			public const string AP_NO_SECURITY_LINK   = "Invoice {0} for vendor {1} already exists; however, you do not have \nSage Timberline Office Security permissions to link existing invoices \nthrough Document Management. Contact your system administrator \nto have your security permissions changed.";
			public const string AP_EXISTING_INVOICE_MSG = "Invoice {0} for vendor {1} already exists.\nDo you want to link this document with the existing invoice?";
			public const string AP_INVOICE_ALREADY_LINKED_MSG = "You can view only pending invoices in Document Management.\nTo view the details of completed invoice {0} for vendor {1}, use an Accounts Payable inquiry.";
			/// <summary>
			/// {0} names the linked item, such as the STRING_DOCUMENT or STRING_BATCH values below.
			/// </summary>
			public const string AP_PROMPT_TO_UNLINK = "This {0} is linked to an Accounts Payable (AP) invoice. Do you want to unlink this document?";
			/// <summary>
			/// The &amp; marks the next letter as the keyboard mnemonic when this is used as a
			/// Windows Forms control's Text.
			/// </summary>
			public const string AP_PROMPT_TO_DEL_INVOICE = "&Delete the associated pending invoice";
			public const string PROMPT_TO_DEL_DM_DOCS = "This action deletes all selected documents from the DocuVault.\nYou will no longer be able to access them. \n\nAre you sure you want to delete them?";
			/// <summary>
			/// Meant to be joined as part 1, then a list of document names, then
			/// COULD_NOT_DEL_LINKED_DM_DOCS2. Part 1 ends with a blank line and part 2 starts with
			/// one, so the list stands apart.
			/// </summary>
			public const string COULD_NOT_DEL_LINKED_DM_DOCS1 = "The following document(s) could not be deleted because they are associated with AP Invoices:\n\n";
			public const string ERROR_DELETING_DOC_FROM_DV = "DocuVault cannot delete the document. \n\n{0}.";
			public const string COULD_NOT_DEL_LINKED_DM_DOCS2 = "\n\nTo disassociate a document from an AP Invoice, select the document and press the Un-link button on the classification pane.";
			public const string LAUNCHING_AP = "Connected to Accounts Payable...";
			public const string AP_TOOK_TOO_LONG_TO_START = "The Accounts Payable Pending Invoice task did not start in a timely manner.";
			public const string AP_LAUNCH_DM_SERVER_PROCESSING_TIMEOUT = "DocuVault update of invoice did not finish in a timely manner.";
			public const string DV_UPDATE_TIMED_OUT = "Timed out waiting for the DocuVault to update itself.";
			/// <summary>
			/// {0} names the field that must be entered before saving.
			/// </summary>
			public const string CANNOT_SAVE_UNLINKED_DOC = "Before you can save changes, you must classify the document \nand enter the {0}. \n\nDo you want to finish classifying and linking the document?";
			/// <summary>
			/// {0} is meant for the inner exception text.
			/// </summary>
			public const string COULD_NOT_CREATE_CUSTOMCODINGPANECONTROL = "Could not create the custom coding pane control.\n\nSee Windows Event Log for details.\n\nInnerException is: {0}";
			public const string DATA_NEEDS_TO_BE_UPGRADED = "You must first upgrade the files in the current \ndata folder and other data folders. \n\nTo upgrade from the Tasks pane, double-click \nthe Sage Timberline Office\\Common Tasks\\Tools\\ \nUpgrade Files task. \n\nWhen upgrading the files, select the \n“Force file upgrades” check box.";
			/// <summary>
			/// {0} names the field that must be entered, as in CANNOT_SAVE_UNLINKED_DOC.
			/// </summary>
			public const string CANNOT_LAUNCH_STAMP_DIALOG_LINK = "Before you can change the stamp, you must classify \nthe document and enter the {0}";
			public const string DATA_MUST_EXIST_ON_SAME_MACHINE_AS_ACCT_SERVER = "The current data folder is not on the Accounting server.\nClose Document Management. Then select File > Data Folder > Open Data Folder to open a data folder on the Accounting server.\nIf a data folder is not available on the Accounting server, contact your system administrator for assistance.";
			public const string COULD_NOT_RETRIEVE_DATA_FOLDER = "The data folder could not be found.\nClose Document Management. Then select File > Data Folder > Open Data Folder to open a data folder on the Accounting server.\nIf a data folder is not available on the Accounting server, contact your system administrator for assistance.";

			public const string STRING_DOCUMENT = "Document";
			public const string STRING_BATCH = "Batch";

			/// <summary>
			/// Ends with a newline so operator names can be appended after it.
			/// </summary>
			public const string REMOVED_INVALID_OPERATORS = "The following operator(s) will be removed because they are no longer on the network:\n";
			/// <summary>
			/// {0} receives the error detail on the line after the heading.
			/// </summary>
			public const string ERROR_LINKING_WITH_AP		  = "An error occurred when trying to link with an AP invoice:\n{0}";
		}

        
    }
}
