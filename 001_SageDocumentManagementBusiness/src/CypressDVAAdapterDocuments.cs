using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using Sage.Diagnostics;
using Sage.DocumentManagement.Common;
using Cypress.DVA;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Interacts with Cypress for operations on batches and documents.  See 
	/// CypressDVAAdapterIndexes for index operations.
	/// </summary>
	public class CypressDVAAdapterDocuments : CypressDVAAdapterBase
	{
		// Cypress error code returned when a document has no metadata.
		private const int DVA_NODOCMETADATA = -520082393;

		#region Ctors
		public CypressDVAAdapterDocuments() : base()
		{
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Given an exact XML query string (as created by 
		/// DmXmlQueryExprHelper), return results as a DMQueryResults object.
		/// An ArrayList contained in CypressDocId objects is provided.
		/// </summary>
		/// <param name="dmQueryXml">A query expression.</param>
		/// <param name="docTypeToSearch">Whether or not to search documents or batches.</param>
		/// <param name="idxList">The current doc type's IndexList object.</param>
		/// <returns>A collection of DM doc ids, as CypressDocId objects.</returns>
		public virtual DMQueryResults DoQuery(string dmQueryXml, CypressDocType docTypeToSearch, IndexList idxList)
		{
			ArgumentValidator.ValidateNonEmptyString(dmQueryXml, "dmQueryXml", 
				"CypressDVAAdapterDocuments::DoQuery");

			// Determine which type of search to perform.  Note that we don't modify the
			// Cypress expression as we normally would because Cypress doesn't handle
			// the IndexType tag elements in the expression.

			switch (docTypeToSearch)
			{
				case CypressDocType.Document:
					return DoQueryOnDocuments(dmQueryXml, idxList);

				case CypressDocType.Batch:
					return DoQueryOnBatches(dmQueryXml, idxList);

				default:
					// This occurs when we're searching documents and batches.
					DMQueryResults docResults = DoQueryOnDocuments(dmQueryXml, idxList);
					DMQueryResults batchResults = DoQueryOnBatches(dmQueryXml, idxList);
					docResults.Merge(batchResults);
					return docResults;
			}
		}

		/// <summary>
		/// Given a Cypress query expression, do the search directly against
		/// the Cypress DocuVault database and return results as a
		/// DMQueryResults object.  An ArrayList contained in CypressDocId 
		/// objects is provided.
		/// </summary>
		/// <param name="cypQueryExpr">Cypress query expression.</param>
		/// <returns>A collection of DM doc ids, as CypressDocId objects.</returns>
		public virtual DMQueryResults DoQueryDV(string cypQueryExpr)
		{
			ArgumentValidator.ValidateNonEmptyString(cypQueryExpr, "cypQueryExpr", 
				"CypressDVAAdapterDocuments::DoQueryDV");

			return DoQueryDirect(cypQueryExpr);
		}

		/// <summary>
		/// Get the complete list of batches for the DV.  This uses the DVA
		/// method GetBatchList() to get all batches.
		/// </summary>
		public DMQueryResults GetBatchList()
		{
			object results = null;
			_oDVA.GetBatchList(_dvName, out results);
			return CypressAdapterHelper.GetDMQueryResultsForObjects(results, CypressDocType.Batch);
		}

		/// <summary>
		/// Set the given doc or batch with the given indexes.
		/// </summary>
		/// <param name="cypDocId">Cypress doc id containing doc type (batch or document)
		/// and the document to batch id.</param>
		/// <param name="Idxs">DM indexes.</param>
		public virtual void SetIndexes(CypressDocId cypDocId, DMIndexes Idxs)
		{
			// The DM adapter gets the correct set of document types to
			// search.  We don't have to specify that here.
			object DocIndexNames = null;
			object DocIndexValues = null;
			CypressAdapterHelper.GetIndexObjectsForDMIndexes(Idxs, out DocIndexNames, out DocIndexValues);

			if (cypDocId.Type == CypressDocType.Document)
			{
				_oDVA.SetDocumentIndexes(_dvName, cypDocId.Id, DocIndexNames, DocIndexValues);
			}
			else if (cypDocId.Type == CypressDocType.Batch)
			{
				_oDVA.SetBatchIndexes(_dvName, cypDocId.Id, DocIndexNames, DocIndexValues);
			}
		}

		/// <summary>
		/// Get the given doc or batch's indexes as an object.
		/// </summary>
		/// <param name="cypDocId">Cypress doc id containing doc type (batch or document)
		/// and the document to batch id.</param>
		/// <returns>DM indexes as DMIndexes object.</returns>
		public virtual DMIndexes GetIndexes(CypressDocId cypDocId)
		{
			object DocIndexNames = null;
			object DocIndexValues = null;

			if (cypDocId.Type == CypressDocType.Document)
			{
				_oDVA.GetDocumentIndexes(_dvName, cypDocId.Id, out DocIndexNames, out DocIndexValues);
			}
			else if (cypDocId.Type == CypressDocType.Batch)
			{
				_oDVA.GetBatchIndexes(_dvName, cypDocId.Id, 1,
					out DocIndexNames, out DocIndexValues);
			}
			return CypressAdapterHelper.GetDMIndexesForObjects(DocIndexNames, DocIndexValues);
		}

		/// <summary>
		/// Clears all indexes from any indexes collection that has values.
		/// </summary>
		/// <param name="cypDocId">Cypress doc id containing doc type (batch or document)
		/// and the document to batch id.</param>
		/// <param name="idxs">The DM indexes to clear from Cypress.</param>
		public void ClearAllIndexes(CypressDocId cypDocId, DMIndexes idxs)
		{
			if (null != idxs)
			{
				foreach (string name in idxs.Keys) 
				{
					DMIndexValues vals = (DMIndexValues)idxs[name];
					foreach (object val in (ArrayList)vals) 
					{
						ClearIndex(cypDocId, name, val);
					}
				}
			}
		}

		/// <summary>
		/// Clear the given index.
		/// </summary>
		/// <param name="cypDocId">Cypress doc id containing doc type (batch or document)
		/// and the document to batch id.</param>
		/// <param name="IndexName">Cypress index type name.</param>
		/// <param name="IndexValue">Cypress index value.</param>
		public virtual void ClearIndex(CypressDocId cypDocId, string IndexName, object IndexValue)
		{
			if (cypDocId.Type == CypressDocType.Document)
			{
				_oDVA.ClearDocumentIndex(_dvName, cypDocId.Id, IndexName, IndexValue);
			}
			else if (cypDocId.Type == CypressDocType.Batch)
			{
				_oDVA.ClearBatchIndex(_dvName, cypDocId.Id, IndexName, IndexValue);
			}
		}

		/// <summary>
		/// Set the stamp on the given document.
		/// </summary>
		/// <param name="docId">Cypress document id.</param>
		/// <param name="StampType">What kind of stamp it is, image or data.</param>
		/// <param name="Transparency">Transparency for the stamp.  Ignored for data.</param>
		/// <param name="XPos">X position for the stamp.</param>
		/// <param name="YPos">Y position for the stamp.</param>
		/// <param name="StampBmp">Stamp bitmap.</param>
		/// <param name="StampData">Cypress stamp data.  This can be null.</param>
		public virtual void SetStamp(int docId, StampTypes StampType, 
			TransparencyVals Transparency, float XPos, float YPos, byte[] StampBmp, byte[] StampData)
		{
			byte[] bitmapBytes = GDIConverter.ConvertBitmap2GDI(StampBmp);

			byte[] stampBytes = StampData;

			_oDVA.SetStamp(_dvName, docId, (int)StampType, (int)Transparency, 
				XPos, YPos, bitmapBytes, stampBytes);
		}

		/// <summary>
		/// Get the stamp on the given document.
		/// </summary>
		/// <param name="docId">Cypress document id.</param>
		/// <param name="StampType">What kind of stamp it is, image or data.</param>
		/// <param name="StampBmp">Stamp bitmap as out parameter.</param>
		/// <param name="StampData">Cypress stamp data as out parameter.</param>
		public virtual void GetStamp(int docId, StampTypes StampType, 
			out byte[] StampBmp, out byte[] StampData)
		{
			object oStampBmp = null;
			object oStampData = null;

			_oDVA.GetStamp(_dvName, docId, (int)StampType, out oStampBmp, out oStampData);

			StampBmp = (byte[])oStampBmp;
			StampData = (byte[])oStampData;
		}

		/// <summary>
		/// Clear the stamp on the given document.
		/// </summary>
		/// <param name="docId">Cypress document id.</param>
		/// <param name="StampType">What kind of stamp it is, image or data.</param>
		public virtual void ClearStamp(int docId, StampTypes StampType)
		{
			_oDVA.ClearStamp(_dvName, docId, (int)StampType);
		}

		/// <summary>
		/// Set the metadata on the given document.
		/// </summary>
		/// <param name="docId">Cypress document id.</param>
		/// <param name="MetaData">Cypress metadata.</param>
		public virtual void SetMetaData(int docId, string MetaData)
		{
			_oDVA.SetMetaData(_dvName, docId, MetaData);
		}

		/// <summary>
		/// Get the metadata on the given document.
		/// </summary>
		/// <param name="docId">Cypress document id.</param>
		/// <returns>Cypress metadata.  This can be null.</returns>
		public virtual string GetMetaData(int docId)
		{
			object metaData = null;
			try
			{
				_oDVA.GetMetaData(_dvName, docId, out metaData);
			}
			catch (COMException e)
			{
				if (e.ErrorCode == DVA_NODOCMETADATA)
				{
					return "";
				}
				else
				{
					throw e;
				}
			}

			if (null != metaData)
			{
				return metaData.ToString();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Clear the metadata on the given document.
		/// </summary>
		/// <param name="docId">Cypress document id.</param>
		public virtual void ClearMetaData(int docId)
		{
			_oDVA.ClearMetaData(_dvName, docId);
		}

		/// <summary>
		/// Acquire a lock on the given document.
		/// </summary>
		/// <param name="docId">Cypress document id.</param>
		/// <param name="timeout">Timeout in seconds.</param>
		public virtual void AcquireDocLock(int docId, int timeout)
		{
			_oDVA.AcquireDocLock(_dvName, docId, timeout);
		}

		/// <summary>
		/// Acquire a lock on the given batch.
		/// </summary>
		/// <param name="batchId">Cypress batch id.</param>
		/// <param name="timeout">Timeout in seconds.</param>
		public virtual void AcquireBatchLock(int batchId, int timeout)
		{
			_oDVA.AcquireBatchLock(_dvName, batchId, timeout);
		}

		/// <summary>
		/// Release a lock on the given document.
		/// </summary>
		/// <param name="docId">Cypress document id.</param>
		public virtual void ReleaseDocLock(int docId)
		{
			_oDVA.ReleaseDocLock(_dvName, docId);
		}

		/// <summary>
		/// Release a lock on the given batch.
		/// </summary>
		/// <param name="batchId">Cypress batch id.</param>
		public virtual void ReleaseBatchLock(int batchId)
		{
			_oDVA.ReleaseBatchLock(_dvName, batchId);
		}

		/// <summary>
		/// Delete the document.  Note that Cypress is asynchronous, so this method
		/// waits until the document is reported to be deleted.
		/// </summary>
		/// <param name="docId">Cypress document id.</param>
		public virtual void DeleteDocument(int docId)
		{
			//Get the cypress document id

			CypressDocId cypDocId = new CypressDocId(docId, CypressDocType.Document);
			
			//generate new dm doc id

			string newDmDocId = DMDocumentHelper.GetNewDmDocId();
			//change the doc id to the new one so the deletion can be tracked

			DMIndexes Idxs = new DMIndexes();
			Idxs["TS_DM_DocID"] = newDmDocId;
			SetIndexes(cypDocId,Idxs);
			// delete the document
			 _oDVA.DeleteDocument(_dvName, docId);
			 // wait for document to be deleted
			 WaitForDocToBeDeleted(newDmDocId);			 
		}


		/// <summary>
		/// Get/set whether to show expired documents.  Expiration is controlled
		/// with the ExpirationTime index.
		/// </summary>
		public virtual bool ShowExpiredDocs
		{
			get
			{
				if (0 != _oDVA.ShowExpiredDoc)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			set
			{
				_oDVA.ShowExpiredDoc = (value) ? 1 : 0;
			}
		}

		/// <summary>
		/// Get the number of batches in this DV.
		/// </summary>
		/// <returns>Number of batches.</returns>
		public int GetBatchCount()
		{
			return _oDVA.GetBatchCount();
		}

		/// <summary>
		/// Get the matching Cypress IndexType for the given DocuMerge display type.
		/// </summary>
		/// <param name="displayType">IndexDisplayType.</param>
		/// <returns>Cypress index value type.</returns>
		public static DVIndexType GetDVIndexTypeForDMDisplayType(Index.IndexDisplayType displayType)
		{
			switch (displayType)
			{
				case Index.IndexDisplayType.Alpha:
				case Index.IndexDisplayType.SimpleList:
				case Index.IndexDisplayType.DataList:
				case Index.IndexDisplayType.DataListNoEdit:
				case Index.IndexDisplayType.Stamp:

					return DVIndexType.Text;

				case Index.IndexDisplayType.Integer:
				case Index.IndexDisplayType.Double:
				case Index.IndexDisplayType.Date:
				case Index.IndexDisplayType.Checkbox:

					return DVIndexType.Numeric;

				default:
					return DVIndexType.Text;
			}
		}
		#endregion

		#region Private Methods

		private bool CompareValueForTextIdx(ComparisonOperatorEnum compOp, object objIdxInDV,
			string compValue)
		{
			string valInDV = objIdxInDV.ToString();

			switch (compOp)
			{
				case ComparisonOperatorEnum.Is:
					return (valInDV == compValue);

				case ComparisonOperatorEnum.IsNot:
					return (valInDV != compValue);

				default:
					return false;
			}
		}

		/// <summary>
		/// Get the Cypress double value for the DM query engine query given
		/// below.
		/// </summary>
		/// <param name="idxValue">DM query string value to convert.</param>
		/// <param name="idxDisplayType">DM index display type, which means its type.</param>
		/// <returns>Value converted to double.</returns>
		private double GetCypressNumericForDmQueryValue(string idxValue, Index.IndexDisplayType idxDisplayType)
		{
			double dblResult = 0.0;

			switch (idxDisplayType)
			{
				case Index.IndexDisplayType.Integer:
				case Index.IndexDisplayType.Double:
					dblResult = double.Parse(idxValue);
					break;

				case Index.IndexDisplayType.Date:
					DateTime idxDateTime = DateTime.Parse(idxValue);

					// The adapter converts dates back and forth auto-
					// matically, but we need to convert to a double for this comparison.
					object oCypDate = CypressTypeConverter.GetCypressDate(idxDateTime);
					dblResult = Convert.ToDouble(oCypDate);
					break;

				case Index.IndexDisplayType.Checkbox:
					dblResult = Convert.ToDouble(CypressTypeConverter.GetCypressBoolean(idxValue));
					break;

				default:
					string err = string.Format(
						"Unexpected display type passed to CypressDVAAdapter::GetCypressNumericForDmQueryValue:  {0}.",
						idxDisplayType.ToString());
					throw new DmBaseException(err);
			}
			return dblResult;
		}

		/// <summary>
		/// Compare the given item in DV with the given index name for the given 
		/// comparison operator.
		/// </summary>
		/// <param name="compOp">The operator used to compare values.</param>
		/// <param name="objIdxInDV">The cypress indexed value to be compared with the given
		/// value.</param>
		/// <param name="compValue">The value to compare with.</param>
		/// <param name="idxDisplayType">The index type.</param>
		/// <returns>bool (true if evaluated, false if no evaluation)</returns>
		private bool CompareValueForNumericIdx(ComparisonOperatorEnum compOp,
			object objIdxInDV, string compValue, Index.IndexDisplayType idxDisplayType)
		{
			double dblVal = Convert.ToDouble(objIdxInDV);
			double compValueAsDouble = GetCypressNumericForDmQueryValue(compValue,
				idxDisplayType);

			switch (compOp)
			{
				case ComparisonOperatorEnum.Is:
					return (dblVal == compValueAsDouble);

				case ComparisonOperatorEnum.IsNot:
					return (dblVal != compValueAsDouble);

				case ComparisonOperatorEnum.IsGreaterThan:
					return (dblVal > compValueAsDouble);

				case ComparisonOperatorEnum.IsGreaterThanOrEqualTo:
					return (dblVal >= compValueAsDouble);

				case ComparisonOperatorEnum.IsLessThan:
					return (dblVal < compValueAsDouble);

				case ComparisonOperatorEnum.IsLessThanOrEqualTo:
					return (dblVal <= compValueAsDouble);
					
				default:
					return false;
			}
		}

		private DMQueryResults DoQueryOnDocuments(string dmQueryXml, IndexList idxList)
		{
			string cypQueryExpr = GetCypressQueryExprForDMXmlExpr(dmQueryXml, idxList);
			return DoQueryDirect(cypQueryExpr);
		}

		private DMQueryResults DoQueryDirect(string cypQueryExpr)
		{
			object results = null;
			object queryInfo = null;
			_oDVA.DoQuery(cypQueryExpr, out queryInfo, out results);

			return CypressAdapterHelper.GetDMQueryResultsForObjects(results, 
				CypressDocType.Document);
		}

		// keep in mind that batches don't have a typing mechanism
		private DMQueryResults DoQueryOnBatches(string dmQueryXml, IndexList idxList)
		{
			if (DmXmlQueryExprHelper.IsQryExprAllDocs(dmQueryXml))
			{
				return GetBatchList();
			}

			DMQueryResults res = new DMQueryResults();
			Query query = GetDMQueryObjectForDmQueryExpr(dmQueryXml, idxList);
			if (null == query)
			{
				string err = string.Format("Could not create Query object for query xml:  {0}.",
					dmQueryXml);
				throw new DmBaseException(err);
			}

			DMQueryResults batchList = GetBatchList();
			foreach (CypressDocId cypBatchId in batchList)
			{
				// Did any idx match for this batch?
				DMIndexes batchIdxs = null;

				// The batch may not have any indexes, so get exceptions.
				try 
				{
					batchIdxs = GetIndexes(cypBatchId);
				}
				catch (Exception)
				{
				}

				// Sometimes CypressAdapter returns null potentially.
				if (null != batchIdxs)
				{
					QueryExpressionResults batchExprRes = 
						new QueryExpressionResults();
					foreach (QueryCondition cond in query.Conditions) 
					{
						// Search against each condition.
						bool bCurrResult = false;

						// Was there any indexed value in the batch?
						object idxVal = batchIdxs.GetSingleValue(cond.ComparisonIndex.Id);
						if (null != idxVal)
						{
							// Parse the rest of the query stuff out.
							// Does the given indexed value for the given
							// index for the current batch match the DM
							// query string?

							DVIndexType cypType = GetDVIndexTypeForDMDisplayType(
								cond.ComparisonIndex.DisplayType);

							switch (cypType)
							{
								case DVIndexType.Numeric:
									bCurrResult = CompareValueForNumericIdx(
										cond.ComparisonOperator, idxVal, cond.ComparisonValue,
										cond.ComparisonIndex.DisplayType);
									break;

								case DVIndexType.Text:
									bCurrResult = CompareValueForTextIdx(
										cond.ComparisonOperator, idxVal, cond.ComparisonValue);
									break;
							}
						}

						batchExprRes.Add(new SingleExpressionResult(bCurrResult,
							cond.JoinOperator));
					}

					// Should we add this batch to the result list?
					if (batchExprRes.AllConditionsSucceed())
					{
						res.Add(new CypressDocId(cypBatchId.Id, CypressDocType.Batch));
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Get the DM Business query engine object for the given DM batch query
		/// expression.
		/// </summary>
		/// <param name="dmQueryXml">DM query expression.</param>
		/// <param name="idxList">Current IndexList, which is the idx collection for the
		/// current document type.</param>
		/// <returns>DM Business query object.</returns>
		private Query GetDMQueryObjectForDmQueryExpr(string dmQueryXml, IndexList idxList)
		{
			Query query = new Query();

			// This is required for accessing index IDs.
			query.IndexListReference = idxList;

			query.Type = Query.QueryType.ProgrammaticQuery;
			query.PopulateByXMLString(dmQueryXml);
			return query;
		}

		private string GetCypressQueryExprForDMXmlExpr(string dmQueryXml, IndexList idxList)
		{
			Query query = GetDMQueryObjectForDmQueryExpr(dmQueryXml, idxList);
			return query.ToCypressExpression(false);
		}

		private void WaitForDocToBeDeleted(string dmDocId)
		{
			int waitCnt = 0;
			string docIdExpr = CypressQueryExprHelper.DocId(dmDocId);
			DMQueryResults docIds = DoQueryDV(docIdExpr);
			while ((docIds != null) &&
					(docIds.Count > 0) && (waitCnt <= 10))
			{
				Thread.Sleep(2000);
				docIds = DoQueryDV(docIdExpr);
				waitCnt++;
			}

		}

		#endregion
	}
}
