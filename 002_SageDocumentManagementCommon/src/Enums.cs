using System;
using Sage.Xml;

namespace Sage.DocumentManagement.Common
{
	/// <summary>
	/// Constant values used in Where Clauses.
	/// </summary>
	public enum JoinOperatorEnum : int
	{
		/// <summary>
		/// AND
		/// </summary>
		And = 1,
		/// <summary>
		/// OR
		/// </summary>
		Or
	}

	/// <summary>
	/// Constant values used in Where Clause Terms.
	/// </summary>
	public enum ComparisonOperatorEnum : int
	{
		/// <summary>
		/// IS
		/// </summary>
		Is = 1,
		/// <summary>
		/// IS NOT
		/// </summary>
		IsNot,
		/// <summary>
		/// >
		/// </summary>
		IsGreaterThan,
		/// <summary>
		/// >=
		/// </summary>
		IsGreaterThanOrEqualTo,
		/// <summary>
		/// <
		/// </summary>
		IsLessThan,
		/// <summary>
		/// <=
		/// </summary>
		IsLessThanOrEqualTo,
		/// <summary>
		/// BEFORE
		/// </summary>
		IsBefore,
		/// <summary>
		/// AFTER
		/// </summary>
		IsAfter,
		/// <summary>
		/// CONTAINS
		/// </summary>
		Contains,
		/// <summary>
		/// NOT CONTAINS
		/// </summary>
		DoesNotContain
	}

    /// <summary>
    /// Constants for the different types of stamps
    /// </summary>
    public enum StampTypes:int
    {
        /// <summary>
        /// Received Stamp
        /// </summary>
        Received,
        /// <summary>
        /// Coding Stamp
        /// </summary>
        Coding
    }

    /// <summary>
    /// Defines the Types of Documents
    /// </summary>
    public enum CypressDocType:int
    {
        /// <summary>
        /// Document
        /// </summary>
        Document = 0,
        /// <summary>
        /// Batch
        /// </summary>
        Batch,
        /// <summary>
        /// Both
        /// </summary>
        Both
    }

    /// <summary>
    /// Constants representing the index types.
    /// </summary>
    public enum DVIndexType:int
    {
        /// <summary>
        /// No Type
        /// </summary>
        None = 0,
        /// <summary>
        /// Text Type
        /// </summary>
        Text,
        /// <summary>
        /// Numeric Type
        /// </summary>
        Numeric
    }

    /// <summary>
    /// Constants for the different page indexing modes
    /// </summary>
    public enum PageIndexingMode:int
    {
        /// <summary>
        /// Single Page Mode
        /// </summary>
        SinglePage = 0,
        /// <summary>
        /// Multi Page Mode
        /// </summary>
        MultiPage,
        /// <summary>
        /// Internal indexes only, no page indexing
        /// </summary>
        InternalOnly
    }

    /// <summary>
    /// Constants for the Role Types on DV security
    /// </summary>
    public enum CypressRoleType:int
    {
        /// <summary>
        /// Super Type Role
        /// </summary>
        Super = 0,
        /// <summary>
        /// Admin Type Role
        /// </summary>
        Admin,
        /// <summary>
        /// Master Type Role
        /// </summary>
        Master
    }

    /// <summary>
    /// Constants for the values for the Opaque/Transparent settings for Stamps in view home and other base viewer implementations.
    /// </summary>
    public enum TransparencyVals:int
    {
        /// <summary>
        /// Opaque Value
        /// </summary>
        Opaque = 0,
        /// <summary>
        /// Transparent Value
        /// </summary>
        Transparent
    }

    /// <summary>
    /// Constants for the values for the Active/Inactive settings for Stamps in view home and other base viewer implementations.
    /// </summary>
    public enum StampActiveVals:int
    {
        /// <summary>
        /// Inactive Value
        /// </summary>
        Inactive = 0,
        /// <summary>
        /// Active Value
        /// </summary>
        Active
    } 
    
    /// <summary>
    /// Constants for the DVA Import Types - Integer value for each
    /// </summary>
    public enum DVAImportTypes:int
    {
        /// <summary>
        ///Error - if duplicate object names exist in db and dva file.
        /// </summary>
        Error = 0,
        /// <summary>
        /// Replace - force the replacement of object names that exist in db and dva file.
        /// </summary>
        Replace,
        /// <summary>
        /// Leave - don't replace the existing old each object in the db with one in the DVA file (if the dva file has the same object name).
        /// </summary>
        Leave,
        /// <summary>
        /// Delete - delete the object.
        /// </summary>
        Delete,
        /// <summary>
        /// Rename - create a second copy of the object.
        /// </summary>
        Rename
    }

    /// <summary>
    /// Export Type Constants for the DVA Export Utility.
    /// </summary>
    public enum DVAExportTypes:int
    {
        /// <summary>
        /// All Documents.
        /// </summary>
        All=0,
        /// <summary>
        /// Banner Export.
        /// </summary>
        Banner,
        /// <summary>
        /// Bundle Export.
        /// </summary>
        Bundle,
        /// <summary>
        /// Device Export.
        /// </summary>
        Device,
        /// <summary>
        /// Format Export.
        /// </summary>
        Format,
        /// <summary>
        /// Index Export.
        /// </summary>
        Index,
        /// <summary>
        /// RDM Distribution Group Export.
        /// </summary>
        RDM_Group,
        /// <summary>
        /// Recipient Export.
        /// </summary>
        Recipient,
        /// <summary>
        /// Region Export.
        /// </summary>
        Region,
        /// <summary>
        /// Role Export.
        /// </summary>
        Role,
        /// <summary>
        /// Stock Export.
        /// </summary>
        Stock,
        /// <summary>
        /// Stock Subdocument Export.
        /// </summary>
        Stock_Sub,
        /// <summary>
        /// RDM Distribution Report Export.
        /// </summary>
        RDM_Report,
        /// <summary>
        /// RDB Subreport Export.
        /// </summary>
        RDB_Subreport,
        /// <summary>
        /// Imaging Export.
        /// </summary>
        Imaging,
        /// <summary>
        /// Imaging Queue Export.
        /// </summary>
        Imaging_Queue,
        /// <summary>
        /// Imaging Prototype Export.
        /// </summary>
        Imaging_Prototype,
        /// <summary>
        /// Naming Control Export.
        /// </summary>
        DV_Param,
        /// <summary>
        /// DataBox Export.
        /// </summary>
        Databox
    }

    /// <summary>
    /// Icon Sizes for the Doc History
    /// </summary>
    public enum IconSizes:int
    {
        /// <summary>
        /// Use addins with size 16x16
        /// </summary>
        SixteenX=0,
        /// <summary>
        /// Use addins with ssize 32x32
        /// </summary>
        ThirtyTwoX
    }
}
