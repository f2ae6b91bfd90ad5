/*
 * Picks one of four document security roles from the document's two confidentiality index flags
 * and applies it through the document adapter. The new role is set first, and then each of the
 * other three roles is cleared, so a document ends up with only the chosen role. AccessDenied
 * errors from the adapter are swallowed at every step and any other adapter error is rethrown.
 * Because setting and clearing share one try block, an AccessDenied on the set also skips all of
 * the clearing.
 */
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
    public class DMDocumentSecurity
    {
        /// <summary>
        /// Role used when neither confidentiality flag is true, including when no indexes are
        /// supplied.
        /// </summary>
        readonly string _DM_USER_ROLE = "DMDocUser";
        readonly string _DM_CONF1_ROLE = "DMDocConfidential1";
        readonly string _DM_CONF2_ROLE = "DMDocConfidential2";
        readonly string _DM_CONF1And2_ROLE = "DMDocConfidential1And2";
        IDocumentAdapter _DocAdapter;
        private DMDocumentSecurity()
        {
        }
        /// <summary>
        /// The adapter is required for every call, because the parameterless constructor is
        /// private.
        /// </summary>
        public DMDocumentSecurity(IDocumentAdapter DocAdapter)
        {
            _DocAdapter = DocAdapter;
        }
        /// <summary>
        /// Setting the role before clearing means that if a later clear fails with an error that is
        /// rethrown, the new role is already in place on the document.
        /// </summary>
        public void ApplyDocSecurity(string DocuVaultName, int DocID, DMIndexes idxs)
        {
            string RoleName = _GetRoleToSet(idxs);
            try
            {
                _DocAdapter.SetDocumentSecurityRole(DocuVaultName, DocID, RoleName);
                _ClearAllDocumentSecurity(DocuVaultName, DocID, RoleName);
            }
            catch(DmCypressAdapterException sdEx)
            {
                if (sdEx.ErrCode != CypressAdapter.CypressReturnCodes.AccessDenied)
                    throw sdEx;
            }
        }

        /// <summary>
        /// Each flag counts as true only when its index value is present and converts to true, and
        /// a null idxs treats both as false. Example: Confidential1 converts to true and
        /// Confidential2 is absent, which gives DMDocConfidential1. Both true gives
        /// DMDocConfidential1And2.
        /// </summary>
        string _GetRoleToSet(DMIndexes idxs)
        {
            object val_conf1 = (idxs == null) ? null : idxs.GetSingleValue("TS_DM_Confidential1");
            object val_conf2 = (idxs == null) ? null : idxs.GetSingleValue("TS_DM_Confidential2");
            bool bHasConf1 = (val_conf1 != null) && CypressTypeConverter.GetBooleanFromCypressBoolean(val_conf1);
            bool bHasConf2 = (val_conf2 != null) && CypressTypeConverter.GetBooleanFromCypressBoolean(val_conf2);
            if (bHasConf1 && bHasConf2)
                return _DM_CONF1And2_ROLE;
            else if (bHasConf1)
                return _DM_CONF1_ROLE;
            else if (bHasConf2)
                return _DM_CONF2_ROLE;
            else
                return _DM_USER_ROLE;
        }
        /// <summary>
        /// All four roles are passed, and the role just set is skipped inside the helper by value
        /// comparison.
        /// </summary>
        void _ClearAllDocumentSecurity(string DocuVaultName, int DocID, string RoleToKeep)
        {
            _ClearDocumentSecurityRole(DocuVaultName, DocID, RoleToKeep, _DM_USER_ROLE);
            _ClearDocumentSecurityRole(DocuVaultName, DocID, RoleToKeep, _DM_CONF1_ROLE);
            _ClearDocumentSecurityRole(DocuVaultName, DocID, RoleToKeep, _DM_CONF2_ROLE);
            _ClearDocumentSecurityRole(DocuVaultName, DocID, RoleToKeep, _DM_CONF1And2_ROLE);
        }
        /// <summary>
        /// Each role has its own catch, so an AccessDenied on one role still lets the remaining
        /// roles be cleared.
        /// </summary>
        void _ClearDocumentSecurityRole(string DocuVaultName, int DocID, string RoleNameSet, string RoleNameToClear)
        {
            if (RoleNameSet != RoleNameToClear)
            {
                try
                {
                    _DocAdapter.ClearDocumentSecurityRole(DocuVaultName, DocID, RoleNameToClear);
                }
                catch (DmCypressAdapterException sdEx)
                {
                    if (sdEx.ErrCode != CypressAdapter.CypressReturnCodes.AccessDenied)
                        throw sdEx;
                }
            }
        }
    }
}
