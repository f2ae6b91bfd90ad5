using System;
using System.Xml.XPath;

using Sage.DocumentManagement.Common;


namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// OperatorGroupList collection class
	/// </summary>
	public class OperatorGroupList : ListBase
	{
		private const bool CASE_INSENSITIVE_COMPARE = true;

		public OperatorGroupList(ConfigurationMediator configMediator) : base(configMediator)
		{
		}

		/// <summary>
		/// Persistor class for this collection
		/// </summary>
		public override ListPersist CreateListPersist()
		{
			return new OperatorGroupPersist(this, this.ConfigurationMediator);
		}

		/// <summary>
		/// Add method
		/// </summary>
		/// <exception cref="DmBaseException">This operator group already exists
		/// in the collection</exception>
		/// <param name="operGroup">Operator group item to add</param>
		public void Add(OperatorGroup operGroup)
		{
			foreach(OperatorGroup oGroup in InnerList)
			{
				if(String.Compare(oGroup.Name, operGroup.Name, CASE_INSENSITIVE_COMPARE) == 0)
				{
					throw new DmBaseException("Operator group already exists in collection");
				}
			}
			InnerList.Add(operGroup);
		}



		/// <summary>
		/// indexer for the collection
		/// </summary>
		public OperatorGroup this[int index]
		{
			get
			{
				return (InnerList[index] as OperatorGroup);
			}
		}

		/// <summary>
		/// finds an OperatorGroup by group name
		/// </summary>
		public OperatorGroup this[string groupName]
		{
			get
			{
				foreach(OperatorGroup oGroup in InnerList)
				{

					if(String.Compare(oGroup.Name, groupName, CASE_INSENSITIVE_COMPARE) == 0)
					{
						return(oGroup);
					}
				}
				return null;
			}
		}
	}
}
