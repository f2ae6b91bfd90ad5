using System;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// A collection of DocumentGroup objects
	/// </summary>
	public class DocumentGroupList : ListBase
	{
		public DocumentGroupList(ConfigurationMediator configMediator) : base(configMediator)
		{
		}
		
		
		public override ListPersist CreateListPersist()
		{
			return new DocumentGroupPersist(this, this.ConfigurationMediator);
		}
		

		public DocumentGroup this [int index]
		{
			get
			{
				return this.InnerList[index] as DocumentGroup;
			}
			set
			{
				this.InnerList[index] = value;
			}
		}

		/// <summary>
		/// Gets the DocumentGroup object with the id
		/// </summary>
		/// <param name="id">DocumentGroup object</param>
		/// <returns></returns>
		public DocumentGroup this [string id]
		{
			get
			{
				DocumentGroup group = null;
				foreach (DocumentGroup docGroup in this.InnerList)
				{
					if (docGroup.Id.ToLower() == id.ToLower())
					{
						group = docGroup;
						break;
					}
				}
				return group;
			}
		}

		/// <summary>
		/// Adds a DocumentGroup
		/// </summary>
		/// <param name="docGroup"></param>
		public void Add(DocumentGroup docGroup)
		{
			foreach (DocumentGroup d in this.InnerList)
			{
				if (d.Id.ToLower() == docGroup.Id.ToLower())
				{
					throw new DmBaseException("Document group collection already contains element");
				}
			}
			this.InnerList.Add(docGroup);
		}
	}
}
