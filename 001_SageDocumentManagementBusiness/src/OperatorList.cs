using System;
using System.Collections;
using System.Xml.XPath;

using Sage.DocumentManagement.Common;


namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// OperatorList collection class
	/// </summary>
	public class OperatorList : ListBase
	{
		private const bool CASE_INSENSITIVE_COMPARE = true;
		private Operator _currentUser;

		/// <summary>
		/// constructor
		/// </summary>
		public OperatorList(ConfigurationMediator configMediator) : base(configMediator)
		{
		}

		/// <summary>
		/// Persistor class for this collection
		/// </summary>
		public override ListPersist CreateListPersist()
		{
			return new OperatorPersist(this, this.ConfigurationMediator);
		}

		/// <summary>
		/// Determines if a user is in the operator list
		/// </summary>
		/// <param name="userName">The logon of the user to check the list containment for</param>
		/// <returns>true if the userName is in the list, otherwise false</returns>
		public bool Contains(string userName)
		{
			bool retVal = false;
			foreach(Operator myOperator in InnerList)
			{
				if(String.Compare(myOperator.LogonId, userName, CASE_INSENSITIVE_COMPARE) == 0)
				{
					// Found the operator in the list - don't look any more

					retVal = true;
					break;
				}
			}
			return(retVal);
		}

		/// <summary>
		/// Add method
		/// </summary>
		/// <exception cref="DmBaseException">Collection already contains element</exception>
		/// <param name="oper"></param>
		public void Add(Operator oper)
		{
			foreach(Operator op in InnerList)
			{
				if(String.Compare(op.LogonId, oper.LogonId, CASE_INSENSITIVE_COMPARE) == 0)
				{
					throw new DmBaseException("Operator collection already contains element");
				}
			}
			InnerList.Add(oper);
		}



		/// <summary>
		/// returns the Operator object created for the current user
		/// </summary>
		public Operator CurrentUser
		{
			get
			{
				if(_currentUser == null)
				{

					foreach(Operator iterator in InnerList)
					{
						if(String.Compare(iterator.LogonId,
							System.Environment.UserName, CASE_INSENSITIVE_COMPARE) == 0)
						{
							_currentUser = iterator;
							break;
						}
					}
				}
				return _currentUser;
			}
		}

		/// <summary>
		/// Remove method
		/// </summary>
		/// <param name="sLoginID">ID of the Operator to find and remove.</param>
		public void Remove(string sLoginID)
		{
			foreach(Operator oper in InnerList)
			{
				if(String.Compare(oper.LogonId, sLoginID, CASE_INSENSITIVE_COMPARE) == 0)
				{
					InnerList.Remove(oper);
					break;
				}
			}
		}



		/// <summary>
		/// Return an array list of operator id's
		/// </summary>
		/// <returns>An ArrayList that contains String objects denoting the operator login id's</returns>
		public ArrayList OperatorIDList()
		{
			ArrayList oIDList = new ArrayList();

			foreach(Operator iter in InnerList)
			{
				oIDList.Add(iter.LogonId);
			}
			oIDList.Sort();

			return oIDList;
		}







		/// <summary>
		/// Index by position
		/// </summary>
		/// <remarks>
		/// Getter only
		/// </remarks>
		public Operator this[int operatorIndex]
		{
			get
			{
				return(InnerList[operatorIndex] as Operator);
			}
		}
	}
}
