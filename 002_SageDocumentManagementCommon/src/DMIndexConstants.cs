using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Common
{
    /// <summary>
    /// This class contains constants defined for our index names.
    /// </summary>
    public class DMIndexNames
    {
        #region Non-Public Documents API Indexes Constants

        /// <summary>
        /// Constant for the invoice number text index
        /// </summary>
        public const string IDX_DM_INVOICE_NUMBER = "TS_DM_InvoiceNumber";
        
        /// <summary>
        /// Constant for the AP vendor number index
        /// </summary>
        public const string IDX_DM_AP_VENDOR_NUMBER = "TS_AP_Vendor";
        
        /// <summary>
        /// Constant for the EQ equipment id index
        /// </summary>
        public const string IDX_DM_EQ_EQUIPMENT_ID = "TS_EQ_EquipmentID";
        
        /// <summary>
        /// Constant for the JC job id index
        /// </summary>
        public const string IDX_DM_JC_JOB = "TS_JC_Job";
        
        /// <summary>
        /// Constant for the JC extra id index
        /// </summary>
        public const string IDX_DM_JC_EXTRA = "TS_JC_Extra";
        
        /// <summary>
        /// Constant for the JC cost code id index
        /// </summary>
        public const string IDX_DM_JC_COSTCODE = "TS_JC_CostCode";
        
        /// <summary>
        /// Constant for the PM property id index
        /// </summary>
        public const string IDX_DM_PM_PROPERTY = "TS_PM_Property";
        
        /// <summary>
        /// Constant for the PM unit id text index
        /// </summary>
        public const string IDX_DM_PM_UNIT = "TS_PM_Unit";
        
        /// <summary>
        /// Constant for the PM lease id text index
        /// </summary>
        public const string IDX_DM_PM_LEASE = "TS_PM_Lease";
        
        /// <summary>
        /// Constant for the DocInfo PK index 
        /// </summary>
        public const string IDX_DM_DOC_ID = "TS_DM_DocID";
        
        /// <summary>
        /// Constant for the indication that a document is linked 
        /// </summary>
        public const string IDX_DM_LINKED = "TS_DM_Linked";
        
        #endregion Non-Public Documents API Indexes Constants

        #region Cypress Indexes

        /// <summary>
        /// Constant for the logical page count 
        /// </summary>
        public const string IDX_CYP_DOC_LOGICAL_PAGE_COUNT = "Document Logical Page Count";

        #endregion Cypress Indexes

        #region Document Indexes

        ///<summary>
        /// Constant for the document description index
        /// </summary>
        public const string IDX_DM_TITLE = "TS_DM_Title";
        
        /// <summary>
        /// Constant for the coding stamp date index
        /// </summary>
        public const string IDX_DM_CODING_STAMP = "TS_DM_CodingStamp";
        
        /// <summary>
        /// Constant for the received stamp date index
        /// </summary>
        public const string IDX_DM_RECEIVED_STAMP = "TS_DM_ReceivedStamp";

        /// <summary>
        /// Constant for the doc type index
        /// </summary>
        public const string IDX_DM_TYPE = "CP_DM_TYPE";

        /// <summary>
        /// Constant for Confidential indicator
        /// </summary>
        public const string IDX_DM_CONF1 = "TS_DM_Confidential1";
        public const string IDX_DM_CONF2 = "TS_DM_Confidential2";

        /// <summary>
        /// Constant for the former doc type index (before it was converted)
        /// </summary>
        public const string IDX_DM_FORMER_DOC_TYPE = "TS_DM_FormerDocType";
        
        #endregion Document Indexes

        #region Datafolder Indexes

        /// <summary>
        /// Constant for the date received index
        /// </summary>
        public const string IDX_DM_DATE_RECEIVED = "TS_DM_DateReceived";
        
        /// <summary>
        /// Constant for the company index
        /// </summary>
        public const string IDX_DM_COMPANY = "TS_Company";

        /// <summary>
        /// Constant for the DataFolder PK index 
        /// </summary>
        public const string IDX_DM_DATA_FOLDER_ID = "TS_DM_DataFolderId";
        
        #endregion Datafolder Indexes

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DMIndexNames()
        {
        }
    }

    /// <summary>
    /// This class contains constants defined for our document type names.
    /// </summary>
    public class DMDocTypeNames
    {
        /// <summary>
        /// Constant for the DocuView document type object class name for AP invoices.
        /// </summary>
        public const string DOC_TYPE_AP_INVOICE = "TS_APInvoice";

        /// <summary>
        /// Constant for the DocuView document type object class too for unlinked.
        /// </summary>
        public const string DOC_TYPE_UNLINKED = "TS_Unlinked";

        /// <summary>
        /// Constant for the DocuView document type object class too for the History doc type.
        /// </summary>
        public const string DOC_TYPE_HISTORY = "TS_History";
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DMDocTypeNames()
        {
        }
    }

    /// <summary>
    /// This class contains constants defined for our document type descriptions.
    /// </summary>
    public class DMDocTypeDescriptions
    {
        /// <summary>
        /// Constant for the DocuView document type object class description for Unlinked.
        /// </summary>
        public const string DOC_TYPE_UNLINKED_DESC = "Unlinked";

        /// <summary>
        /// Constant for the DocuView document type object class description for History.
        /// </summary>
        public const string DOC_TYPE_HISTORY_DESC = "History";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DMDocTypeDescriptions()
        {
        }
    }
}
