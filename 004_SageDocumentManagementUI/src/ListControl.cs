/*
 * Abstract base for list-style index controls; subclasses must supply GetListData to load their
 * entries.
 */
using System;
using Sage.DocumentManagement.Business;

namespace Sage.DocumentManagement.UI
{
    public abstract class ListControl : IndexControlBase
    {
        protected ListControl(Index index, DocumentManager dm) 
            :base(index, dm)
        {
        }

        protected abstract void GetListData();
    }
}
