/*
 * Defines the viewer operations that DMDocument and DMDocuments call: saving documents and their
 * indexes, tracking the active and selected documents, setting titles and security roles, handling
 * stamps, reacting to page changes and locks, and the viewer events they subscribe to. Most
 * methods name a document by its DocuVault (or database) name and its integer DocID.
 */
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// What a DMDocument and DMDocuments need from the viewer a document is shown in: the inbox and query
	/// viewers (InboxQueryDocumentAdapter) or the scan viewer (ScanDocumentAdapter), both built on
	/// DocumentAdapterBase over a CypressAdapter.
	/// </summary>
	public interface IDocumentAdapter
	{
		CypressAdapter GetCypressAdapter();

		/// <summary>
		/// Save gets the UI's indexes for the document and returns a DMDocument.SaveReturnVals;
		/// GetIndexesFromDV reads the stored indexes back.
		/// </summary>
		DMDocument.SaveReturnVals Save(string DocuVaultName, int DocID, DMIndexes Idxs);
		void ClearDocumentIndexesFromDV(string DocuVaultName, int DocID);
		DMIndexes GetIndexesFromDV(string DocuVaultName, int DocID);

		/// <summary>
		/// The viewer reports the active document as an integer id, and SetActiveDocument takes an
		/// id back.
		/// </summary>
		int GetActiveDocument();
		void SetActiveDocument(int DocID);
		/// <summary>
		/// The selection is read in two steps: the count from NumDocumentsSelected, then one
		/// document per index from GetSelectedDocument.
		/// </summary>
		int NumDocumentsSelected();
		int GetSelectedDocument(int DocIndex);
		bool IsDocumentValid();
		string GetDocumentTitle();
		bool SetDocumentTitle(string DocuVaultName, int DocID, string DocTitle);

		void SetDocumentSecurityRole(string DocuVaultName, int DocID, string RoleName);
		void ClearDocumentSecurityRole(string DocuVaultName, int DocID, string RoleName);

		/// <summary>
		/// Stamp calls take a StampTypes value and the IsReceivedStamped flag;
		/// ApplyStampsToDocument also takes both the coding and the received stamp id.
		/// </summary>
		bool StampExists(string DocuVaultName, int DocID, StampTypes StampType);
		void ActivateStamps(string DocuVaultName, int DocID, bool IsReceivedStamped);
		void DeActivateStamps(string DocuVaultName, int DocID);
		CypressAdapter.EventRetCodes StampActivate(StampTypes StampType, bool IsReceivedStamped);
		void ClearStamps(string DocuVaultName, int DocID);
		void ApplyStampToDocument(StampGenerator stampGenerator, string DocuVaultName, int DocID, string StampId, StampTypes StampType,
			bool IsReceivedStamped, bool ClearStampFirst);
		void ApplyStampsToDocument(StampGenerator stampGenerator, string DocuVaultName, int DocID, string CodingStampId, string ReceivedStampId,
			bool IsReceivedStamped, bool ClearStampsFirst);
		string GetReceivedStampId(bool IsReceivedStamped, string OldReceivedStampId, string DocTypeReceivedStampId);

		/// <summary>
		/// Both page handlers get the UI's current indexes for the document whose pages change.
		/// </summary>
		void ProcessPageCountChanged(string DBName, int DocID, int PageCount, bool IsClassified, DMIndexes idxsUI);
		void ProcessBeforePageMoved(string DBName, int DocID, DMIndexes idxsUISrcDoc);
		void Redraw();
		/// <summary>
		/// AcquireLock and ReleaseLock take the same database name and document id.
		/// </summary>
		void AcquireLock(string DBName, int DocID);
		void ReleaseLock(string DBName, int DocID);
		bool CanRoute();
		void SetupEventHandlers(bool AddEvents);

		event BeforeDocumentChangeEventHandler BeforeDocumentChange;
		event AfterDocumentChangeEventHandler AfterDocumentChange;
		event OnStampActivateEventHandler OnStampActivate;
		event OnStampAllowedEventHandler OnStampAllowed;
		event OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
		event OnInactiveStampClickedEventHandler OnInactiveStampClicked;
		event OnSelectionChangedEventHandler OnSelectionChanged;
		event AfterPageCountChangedEventHandler AfterPageCountChanged;
		event BeforePageMovedEventHandler BeforePageMoved;
		event AfterPageMovedEventHandler AfterPageMoved;
		event AfterDocStatusChangedEventHandler AfterDocStatusChanged;
		event AfterTicketViewChangeEventHandler AfterTicketViewChange;
		event AfterPageViewChangeEventHandler AfterPageViewChange;
		event OnSelChangedEventHandler OnSelChanged;
	}
}
