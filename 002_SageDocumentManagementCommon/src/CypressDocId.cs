using System;

namespace Sage.DocumentManagement.Common
{
	public class CypressDocId
	{
		private int id;
		private CypressDocType type;

		/// <summary>
		/// CypressDocId constructor.
		/// </summary>
		public CypressDocId() 
		{
		}

		/// <summary>
		/// CypressDocId full constructor.
		/// </summary>
		/// <param name="id">The ID of a Cypress document or batch.</param>
		/// <param name="type">The type of the ID parameter (a document or a batch).</param>
		public CypressDocId(int id, CypressDocType type) 
		{
			this.id = id;
			this.type = type;
		}

		public int Id 
		{
			get { return id; }
			set { id = value; }
		}

		public CypressDocType Type 
		{
			set { type = value; }
			get { return type; }
		}

		public static string TypeAsString(CypressDocType type) 
		{
			if (type == CypressDocType.Document) 
			{
				return "document";
			}
			else if (type == CypressDocType.Batch) 
			{
				return "batch";
			}
			else if (type == CypressDocType.Both) 
			{
				return "both";
			}
			else 
			{
				throw new DmBaseException("Invalid doc type passed to CypressDocId::TypeAsString");
			}
		}
			
		public static CypressDocType TypeFromString(string cypDocType) 
		{
			if (cypDocType == "document") 
			{
				return CypressDocType.Document;
			}
			else if (cypDocType == "batch") 
			{
				return CypressDocType.Batch;
			}
			else if (cypDocType == "both") 
			{
				return CypressDocType.Both;
			}
			else 
			{
				throw new DmBaseException(string.Format("Invalid string passed to CypressDocId::TypeFromString:  {0}.", cypDocType));
			}
		}
	}
}
