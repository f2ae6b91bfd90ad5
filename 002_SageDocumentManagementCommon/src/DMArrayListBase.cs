using System;
using System.Collections;

namespace Sage.DocumentManagement.Common
{
	/// <summary>
	/// This class is a collection mechanism, used as a base class to implement
	/// list which may be composed of some number of homogeneous objects.
	/// </summary>
	public class DMArrayListBase : ArrayList
	{
		//constructors
		public DMArrayListBase()
		{
		}

		//this constructor creates the list with one initial item
		public DMArrayListBase(object val)
		{
			Add(val);
		}

		public bool ObjectsAreEqual(ArrayList valsComp)
		{
			if(Count != valsComp.Count)
			{
				return false;
			}

			for(int i=0; i < this.Count; i++)
			{
				if(this[i].ToString() != valsComp[i].ToString())
				{
					return false;
				}
			}
			return true;
		}
	} //end public class DMArrayListBase
}
