/*
 * Copies index values between document types when a document is linked or unlinked, and reads
 * stamp and document-type information out of a DMIndexes collection. GetIndexesAfterUnlink drives
 * the main path: it reads both stamp ids from the old indexes, writes them onto both document
 * types, calls PrefillIndexesFromOld to copy values, then sets the type, former type, linked flag
 * and stamp ids. The other methods look up stamps through a StampLayoutManager or map stamp types
 * to the index names that hold their ids.
 */
using System;
using System.Collections;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{

	public sealed class DMDocumentHelper
	{
		/// <summary>
		/// The private constructor stops instantiation, since every member is static.
		/// </summary>
		private DMDocumentHelper()
		{
		}

		public static void PrefillIndexesFromOld(bool unlinking,
												DocumentType docTypeOld,
												DocumentType docTypeNew,
												StampLayoutManager stampLayoutMgr,
												DMIndexes idxsOld,
												DMIndexes idxsNew)
		{
			// Nothing is copied if any of these inputs is missing; idxsNew is left as it was.
			if ((idxsOld == null) || (docTypeOld == null) || (docTypeNew == null) || (stampLayoutMgr == null))
			{
				return;
			}

			// If unlinking, then the old document type is really the new one; otherwise, the old document type is whatever
			// document type they are starting with before linking.
			DocumentType docType = DocTypeIsUnlinkedOrHistory(docTypeNew.DocumentTypeId) ? docTypeOld : docTypeNew;

			// Active indexes and coding-pane indexes both come from the same chosen type, so the
			// Contains test compares like with like.
			ArrayList codingIndexesInDocType = docType.CodingIndexesInUse;

			// Prefill only if in coding pane, in one of the coding stamps, or unlinking (then prefill everything).
			foreach (ActiveIndex activeIndex in docType.ActiveIndexes)
			{
				bool idxInCodingPane = codingIndexesInDocType.Contains(activeIndex);		// same for linked, unlinked, and history doc types
				// For a linked new type this is false for indexes that are read-only or hidden in
				// coding, so such indexes are copied only when unlinking.
				bool prefillOnlyIfAllowed = IndexShouldPrefillOnLinkedDocType(docTypeNew, activeIndex);
				// Stamp use is checked against the new type's stamp ids, which
				// GetIndexesAfterUnlink sets from the old indexes before calling here.
				bool idxInStamp = IndexUsedInEitherStamp(activeIndex.IndexId, docTypeNew.ReceivedStampId, docTypeNew.CodingStampId, stampLayoutMgr);

				// When unlinking, every active index that has an old value is copied, whatever the
				// pane, stamp or prefill rules say.
				if (unlinking || ((idxInCodingPane || idxInStamp) && prefillOnlyIfAllowed))
				{
					DMIndexValues idxOld = idxsOld[activeIndex.IndexId] as DMIndexValues;

					if (idxOld != null)
					{
						idxsNew[activeIndex.IndexId] = idxOld;
					}
				}
			}

			// Indexes that are prefill only, in certain cases.
			{
				// The document id is carried over whatever the filter above decided, stored as a
				// string.
				object oldDmDocId = idxsOld.GetSingleValue("TS_DM_DocID");

				if (oldDmDocId != null)
				{
					idxsNew["TS_DM_DocID"] = oldDmDocId.ToString();
				}
			}
		}

		public static DocumentType GetDocTypeFromIndexes(DMIndexes idxs,
														ConfigurationMediator configMediator)
		{
			if ((idxs == null) || (configMediator == null))
			{
				return null;
			}
			else
			{
				string docTypeDesc = _GetDocTypeDescriptionFromIndexes(idxs);

				// An empty description skips the lookup and yields null; a description matching no
				// configured type also gives null.
				return (docTypeDesc.Length > 0) ? configMediator.DocumentTypeList.FindFromDescription(docTypeDesc) : null;
			}
		}

		public static string GetStampIdFromIndexes(StampTypes stampType, DMIndexes idxs)
		{
			string idxNameForStampType = GetIndexNameForStampType(stampType);
			string stampId = "";

			if (idxs != null)
			{
				object idxVal = idxs.GetSingleValue(idxNameForStampType);

				if (idxVal != null)
				{
					// The cast throws if the stored value is not a string.
					stampId = (string)idxVal;
				}
			}

			return stampId;
		}

		public static StampTypes GetStampTypeForStampId(string stampId)
		{
			// Any id other than exactly "Received", including null, maps to the coding stamp.
			return (String.Compare(stampId, _StampNameReceived) == 0) ? StampTypes.Received : StampTypes.Coding;
		}

		public static bool IndexUsedInStamp(string indexId, string stampId, StampLayoutManager stampLayoutMgr)
		{
			if (stampLayoutMgr != null)
			{
				StampLayout stampLayout = stampLayoutMgr.GetStampById(stampId);

				if (stampLayout != null)
				{
					return stampLayout.UsesIndex(indexId);
				}
			}

			// False both when there is no manager and when no stamp has the given id.
			return false;
		}

		public static string GetIndexNameForStampType(StampTypes stampType)
		{
			return (stampType == StampTypes.Coding) ? "TS_DM_CodingStamp" : "TS_DM_ReceivedStamp";
		}

		public static bool IsEmptyDocTypeSelected(string idxId, object val, ConfigurationMediator configMediator)
		{
			// True when the document-type index holds a value that matches no configured document
			// type description.
			return (idxId == "CP_DM_TYPE" && val != null && configMediator.DocumentTypeList.FindFromDescription((string)val) == null);
		}

		public static string GetNewDmDocId()
		{
			return Guid.NewGuid().ToString();
		}

		public static DMIndexes GetIndexesAfterUnlink(bool isServer, 
													DocumentType docTypeOld, 
													DocumentType docTypeNew, 
													DMIndexes idxsOld)
		{ 
			DMIndexes idxsNew = new DMIndexes();
			StampLayoutManager stampLayoutMgr = new StampLayoutManager();

			// On the server the manager is filled from the defaults before PrefillIndexesFromOld
			// looks up stamps in it.
			if (isServer)
			{
				// Populate for server indexing
				stampLayoutMgr.PopulateOnServerFromDefault();
			}

			// We need to ensure that both received stamp and coding stamp are set up the same for both doc types.
			string receivedStampId = GetStampIdFromIndexes(StampTypes.Received, idxsOld);
			string codingStampId = GetStampIdFromIndexes(StampTypes.Coding, idxsOld);
			string receivedStampIndexName = GetIndexNameForStampType(StampTypes.Received);
			string codingStampIndexName = GetIndexNameForStampType(StampTypes.Coding);

			// Both types get the document's own stamp ids so the stamp checks during prefill see
			// the stamps the document actually used; the callers' objects are changed.
			docTypeNew.ReceivedStampId = receivedStampId;
			docTypeNew.CodingStampId = codingStampId;
			docTypeOld.ReceivedStampId = receivedStampId;
			docTypeOld.CodingStampId = codingStampId;

			// Passing true copies every active index with an old value.
			PrefillIndexesFromOld(true, docTypeOld, docTypeNew, stampLayoutMgr, idxsOld, idxsNew);

			idxsNew["CP_DM_TYPE"] = docTypeNew.Description;
			idxsNew["TS_DM_FormerDocType"] = docTypeOld.Description;
			idxsNew["TS_DM_Linked"] = CypressTypeConverter.GetCypressBoolean("false");

			if (receivedStampIndexName != "")
			{
				idxsNew[receivedStampIndexName] = receivedStampId;
			}

			if (codingStampIndexName != "")
			{
				idxsNew[codingStampIndexName] = codingStampId;
			}

			return idxsNew;
		}

		public static bool ActiveIndexIsLinked(ActiveIndex idx)
		{
			// An index counts as linked only when both its field name and table name are
			// non-empty.
			return ((idx.FieldName != "") && (idx.DbTableName != ""));
		}

		public static void ClearLinkedIndexes(DMIndexes idxs, ActiveIndexList activeIdxs)
		{
			foreach (ActiveIndex idx in activeIdxs)
			{
				if (ActiveIndexIsLinked(idx))
				{
					idxs.Remove(idx.IndexId);
				}
			}
		}

		private static string _GetDocTypeDescriptionFromIndexes(DMIndexes idxs)
		{
			object docTypeDescVal = idxs.GetSingleValue("CP_DM_TYPE");

			return (docTypeDescVal != null) ? docTypeDescVal.ToString() : "";
		}

		private static bool DocTypeIsUnlinkedOrHistory(string docTypeId)
		{
			// For these two ids, PrefillIndexesFromOld takes its active indexes from the old type
			// instead of the new one.
			return (docTypeId == "TS_Unlinked") || (docTypeId == "TS_History");
		}

		private static bool IndexUsedInEitherStamp(string idxId, string stampIdRec, string stampIdCoding, StampLayoutManager stampLayoutMgr)
		{
			return (IndexUsedInStamp(idxId, stampIdRec, stampLayoutMgr) || IndexUsedInStamp(idxId, stampIdCoding, stampLayoutMgr));
		}

		private static bool IndexShouldPrefillOnLinkedDocType(DocumentType docType, ActiveIndex idx)
		{
			return (!(docType.LinkedDocType && (idx.ReadOnlyInCodingPane || idx.HideInCoding)));
		}

		private static readonly string _StampNameReceived = "Received";
		
	}

}
