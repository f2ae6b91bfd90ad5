namespace Sage.DocumentManagement.Common
{
	/// <summary>The indexes that are associated with a DocuVault document.</summary>
	public class DVIndexesCollection : DMNameObjectCollectionBase
	{
	
		#region GlobalVariables
		#endregion GlobalVariables
			
		#region Constructors -- Public
		
		/// <summary>Build the object.</summary>
		public DVIndexesCollection()
		{
		}
		#endregion Constructors -- Public
	}
}
