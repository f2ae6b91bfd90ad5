namespace Sage.DocumentManagement.Common
{
	/// <summary>Contains the return of a query comparison between the value in the query and the value in Cypress.</summary>
	public class SingleExpressionResult
	{
		private bool _valuesMatch = false;
		private JoinOperatorEnum _joinOp;

		/// <summary>Build the object.</summary>
		public SingleExpressionResult()
		{
		}

		/// <summary>Overloaded constructor.</summary>
		/// <param name="valuesMatch">The return value from a previous query.</param>
		/// <param name="joinOp">The operator to use in determining a result.</param>
		public SingleExpressionResult(bool valuesMatch, JoinOperatorEnum joinOp)
		{
			_valuesMatch = valuesMatch;
			_joinOp = joinOp;
		}

		public bool ValuesMatch
		{
			get { return _valuesMatch; }
			set { _valuesMatch = value; }
		}

		public JoinOperatorEnum JoinOperator
		{
			get { return _joinOp; }
			set { _joinOp = value; }
		}
	}
}
