using Xml = System.Xml;
using System.Collections;

namespace Sage.DocumentManagement.Common
{
	/// <summary>An Arraylist typed collection containing a list of the results of DocuVault queries.</summary>
	public class QueryExpressionResults : ArrayList
	{
		/// <summary>Build the object.</summary>
		public QueryExpressionResults()
		{
		}

		/// <summary>Makes a logical return based on the individual results in this collection.</summary>
		/// <returns>Determines whether values held in this collection were logically positive or negative.</returns>
		public bool AllConditionsSucceed()
		{
			bool operationSucceeded = true; 

			if ( Count == 1)
			{
				SingleExpressionResult res = (SingleExpressionResult)this[0];
				if (res == null)
					operationSucceeded = false;
				else
					operationSucceeded = res.ValuesMatch;
			}
			else
			{
				bool lastGood = true;

				// The results are joined left to right by their operators; the first one's is not used
				bool firstResult = true;
				foreach (SingleExpressionResult res in this)
				{
					if (firstResult)
					{
						lastGood = res.ValuesMatch;
						firstResult = false;
						continue;
					}

					switch ( res.JoinOperator )
					{
						case JoinOperatorEnum.And:
							lastGood = res.ValuesMatch && lastGood;
							break;
						case JoinOperatorEnum.Or:
							lastGood = res.ValuesMatch || lastGood;
							break;
					}
				}
				operationSucceeded = lastGood;
			}

			return operationSucceeded;
		}
	}
}
