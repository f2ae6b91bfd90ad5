/*
 * Document status collection that adds no members of its own; all of its behaviour comes from
 * DMNameObjectCollectionBase.
 */
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{  
    public class DMDocumentStatus: DMNameObjectCollectionBase
    {
        #region constructor
	        public DMDocumentStatus() : base() {}
        #endregion
        
    }
}
