using System;
using System.Windows.Forms;

using Sage.DocumentManagement;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;

namespace Sage.DocumentManagement.Business
{
	public class  DocumentAdapterBase
	{
        protected CypressAdapter _CypressAdapter;
        #region constructor
            private DocumentAdapterBase() {}
	        public DocumentAdapterBase(CypressAdapter ocxAdapter)
	        {
		        _CypressAdapter = ocxAdapter;
	        }  
        #endregion

        public CypressAdapter GetCypressAdapter()
        {
            return _CypressAdapter;
        }

        public bool StampExists(string DocuVaultName, int DocID, StampTypes StampType)
        {
            try
            {
                return _CypressAdapter.StampExists(DocuVaultName, DocID, StampType);
            }
            catch (System.Exception )
            {
            }
            return false;
        }
        public void DeActivateStamps(string DocuVaultName, int DocID)
        {
            SetStampActive(DocuVaultName, DocID, StampTypes.Coding, StampActiveVals.Inactive);
            SetStampActive(DocuVaultName, DocID, StampTypes.Received, StampActiveVals.Inactive);
        }
        protected void ApplyStamp(StampGenerator stampGenerator, string DocuVaultName, int DocID, string StampID, StampTypes StampType,
			                            bool ClearStampFirst)
		{
			if(ClearStampFirst)
			{
                ClearStamp(DocuVaultName, DocID, StampType);
			}
            
			if((StampID.Length > 0) && (stampGenerator != null))
			{
                byte[] aBA = stampGenerator.GenerateStamp(StampID, true);
                _CypressAdapter.SetStamp(DocuVaultName, DocID, StampType, TransparencyVals.Transparent, aBA, null);
            }  
			
		}
        protected bool SetStampActive(string DocuVaultName, int DocID, StampTypes StampType, StampActiveVals SetActive)
        {
            if(StampExists(DocuVaultName, DocID, StampType) == true)
            {
                _CypressAdapter.SetStampActive(DocuVaultName, DocID, StampType, SetActive);
                return true;
            }
            return false;
        }
        protected void ClearStamp(string DocuVaultName, int DocID, StampTypes StampType)
        {
            //On Rare Occasions, we have had situations where Applying stamps after a Save
			// will fail... DocuVaultName will not raise an error but will not give correct results
			//from the StampExists method.  Tough for us to track down but this 
			//happens.
			//So now, we are checking to see if either Stamp exists 
			//before attempting to clear them and (reapply)
			if(StampExists(DocuVaultName, DocID, StampType))
			{
                _CypressAdapter.ClearStamp(DocuVaultName, DocID, StampType);
			}  
        }
        protected void ApplyStampToDocument(StampGenerator stampGenerator, string DocuVaultName, int DocID, string StampId, StampTypes StampType, bool IsReceivedStamped,
            							bool ClearStampFirst, bool NeedToJump)

		{
			//JumpToPage is used to workaround a Cypress limitation where stamps (Clear, Exists))
			//return bad results (No stamp exists) when no stammps is on page 1.
			int CurrPage = _CypressAdapter.GetCurrPageNum(); 
            //if document is not open, don't process
            if (CurrPage > 0)
            {
                if (NeedToJump)
                {
                    if (CurrPage != 1)
                        _CypressAdapter.JumpToPage(1);
                }

                _ApplyStampToDocument(stampGenerator, DocuVaultName, DocID, StampId, StampType, IsReceivedStamped, ClearStampFirst);

                if (CurrPage != 1)
                {
                    if (NeedToJump)
                        _CypressAdapter.JumpToPage(CurrPage);
                }

            }
		}
	
        protected void ApplyStampsToDocument(StampGenerator stampGenerator, string DocuVaultName, int DocID, string CodingStampId, string ReceivedStampId,
            						bool IsReceivedStamped, bool ClearStampsFirst, bool NeedToJump)
		{
			//JumpToPage is used to workaround a Cypress limitation where stamps (Clear, Exists))
			//return bad results (No stamp exists) when no page 1.
			int CurrPage = _CypressAdapter.GetCurrPageNum();
            //if document is not open, don't process
            if (CurrPage > 0)
            {
                if (NeedToJump)
                {
                    if (CurrPage != 1)
                        _CypressAdapter.JumpToPage(1);
                }

                _ApplyStampToDocument(stampGenerator, DocuVaultName, DocID, CodingStampId, StampTypes.Coding, IsReceivedStamped, ClearStampsFirst);
                _ApplyStampToDocument(stampGenerator, DocuVaultName, DocID, ReceivedStampId, StampTypes.Received, IsReceivedStamped, ClearStampsFirst);

                if (CurrPage != 1)
                {
                    if (NeedToJump)
                        _CypressAdapter.JumpToPage(CurrPage);
                }

            }
		}
	
        protected string GetReceivedStampIdBase(bool IsReceivedStamped, string OldReceivedStampId, string DocTypeReceivedStampId)
		{
			if(IsReceivedStamped && OldReceivedStampId.Length > 0)
			{
				return OldReceivedStampId;	
			}
			else //Use New Received Stamp.
			{
				return  DocTypeReceivedStampId;
			}
		}
	
        protected void BaseSetupEventHandlers(bool AddEvents)
        {
			CypressAdapter ocx = GetCypressAdapter();

            if (AddEvents)
            {
                ocx.OnStampActivate += new OnStampActivateEventHandler(this.Cypress_OnStampActivate);
                ocx.OnInactiveStampDblClicked += new OnInactiveStampDblClickedEventHandler(this.Cypress_OnInactiveStampDblClicked);
                ocx.OnInactiveStampClicked += new OnInactiveStampClickedEventHandler(this.Cypress_OnInactiveStampClicked);
                ocx.OnStampAllowed += new OnStampAllowedEventHandler(this.Cypress_OnStampAllowed);
            }
            else
            {
                ocx.OnStampActivate -= new OnStampActivateEventHandler(this.Cypress_OnStampActivate);
                ocx.OnInactiveStampDblClicked -= new OnInactiveStampDblClickedEventHandler(this.Cypress_OnInactiveStampDblClicked);
                ocx.OnInactiveStampClicked -= new OnInactiveStampClickedEventHandler(this.Cypress_OnInactiveStampClicked);
                ocx.OnStampAllowed -= new OnStampAllowedEventHandler(this.Cypress_OnStampAllowed);
            }
        }

        #region private methods
        void  _ApplyStampToDocument(StampGenerator stampGenerator, string DocuVaultName, int DocID, string StampId, StampTypes StampType, bool IsReceivedStamped,
            							bool ClearStampFirst)
		{
			if((StampType != StampTypes.Received) ||		//Do coding stamp stuff
                        (IsReceivedStamped == false) ||		//Not Received stamped
                        (StampExists(DocuVaultName, DocID, StampType) == false)) //no received stamp exists - nothing to do
            {
				if(StampId.Length > 0)
				{
                    ApplyStamp(stampGenerator, DocuVaultName, DocID, StampId, StampType, ClearStampFirst);
                    StampActiveVals ShouldBeActiveVal = (StampType == StampTypes.Coding) ? StampActiveVals.Active : StampActiveVals.Inactive;
                    SetStampActive(DocuVaultName, DocID, StampType, ShouldBeActiveVal);
				}
				else
				{
					//Need to clear stamps?
					if(ClearStampFirst ||
                            ((StampId.Length == 0) &&														//Removing Stamps?
                            (StampExists(DocuVaultName, DocID, StampType)) &&						//Having current stamps?
                            ((StampType == StampTypes.Coding) ||										//Coding or ...
                            ((StampType == StampTypes.Received) && (IsReceivedStamped == false)))))		//...  Received Stamped and Switching off received stamps
                    {
                        ClearStamp(DocuVaultName, DocID, StampType);
					}
				}
			}
		}
        #endregion

        #region Event Handlers
        //*************************************
        // Event Member Variables
        //*************************************
        public event OnStampActivateEventHandler OnStampActivate;
        private void Cypress_OnStampActivate(object sender, OnStampActivateEventArgs e)
        {
            if (OnStampActivate != null)
            {
                OnStampActivate(this, e);
            }
        }
        public event OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
        private void Cypress_OnInactiveStampDblClicked(object sender, OnInactiveStampDblClickedEventArgs e)
        {
            if (OnInactiveStampDblClicked != null)
            {
                OnInactiveStampDblClicked(this, e);
            }
            //We should cancel every request in DeskTop version; Should never pop any 
            //explorer window
            e.RetCode = CypressAdapter.EventRetCodes.Cancelled;
        }
        public event OnInactiveStampClickedEventHandler OnInactiveStampClicked;
        private void Cypress_OnInactiveStampClicked(object sender, OnInactiveStampClickedEventArgs e)
        {
            if (OnInactiveStampClicked != null)
            {
                OnInactiveStampClicked(this, e);
            }
            //We should cancel every request in DeskTop version; Should never pop any 
            //explorer window
            e.RetCode = CypressAdapter.EventRetCodes.Cancelled;
        }
        public event OnStampAllowedEventHandler OnStampAllowed;
        private void Cypress_OnStampAllowed(object sender, OnStampAllowedEventArgs e)
        {
            if (OnStampAllowed != null)
            {
                OnStampAllowed(this, e);
            }
        }
        #endregion
    }
    
}
