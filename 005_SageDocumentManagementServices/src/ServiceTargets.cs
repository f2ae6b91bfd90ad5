/*
 * Message targets that answer data-list requests for document indexing by reading a per-call
 * ServiceState and running accounting stored procedures. ServiceTargetBase receives each message,
 * stores the ServiceState argument and passes it to the subclass's HandleMessage, then returns
 * that response's XML. The actual data travels back through the ReturnValue entry of the state,
 * not through the response. TSCustomDataTarget decides from the Active nodes under Params in
 * ContextXml whether the list applies, then calls GetData, or GetScalarData for scalar requests,
 * and records the result. Subclasses override GetData, and in the JC chain also the activity test,
 * to choose a stored procedure from index values such as job, cost code, property or unit. Most of
 * them fall back to a standard procedure when those values are missing.
 */
namespace Sage.DocumentManagement.Services
{
    using System;
    using System.Xml;
    using Sage.Configuration;
    using Sage.AOF;
    using Sage.Data.CRE;
    using Sage.DocumentManagement.Business;
    using Sage.DocumentManagement.Common;
    using Sage.Messaging;
    using System.Data;
    using System.Data.SqlClient;
    using Sage.Business.CRE;
    

	#region ServiceTargetBase

	/// <summary>
	/// ReceiveMessage must run before any protected property is read, because each of them reads
	/// the state that call stores.
	/// </summary>
	public abstract class ServiceTargetBase : IMessageTargetWithReturn
    {
        /// <summary>
        /// Replaced on every ReceiveMessage call. It becomes null when the argument is not a
        /// ServiceState, and the property reads then throw.
        /// </summary>
        private Sage.DocumentManagement.Business.ServiceState _serviceState = null;

        protected abstract Sage.Messaging.IMessageResponse HandleMessage(Sage.Messaging.MessageTypeDescriptorReader reader, Sage.DocumentManagement.Business.ServiceState serviceState);
           

        #region Protected Properties

        protected Sage.DocumentManagement.Business.ServiceState ServiceState
        {
            get
            {
                return this._serviceState;
            }
        }

        
        /// <summary>
        /// Throws ArgumentException when the ContextXml entry is missing or is not a string.
        /// </summary>
        protected string ContextXml
        {
            get
            {
                string context = this._serviceState["ContextXml"] as string;
                if (context == null)
                {
                    throw new ArgumentException("ContextXml must exist in ServiceState as string.");
                }
                return context;
            }
        }

        /// <summary>
        /// Parses the context again on each read. The "//Params" query searches the whole document
        /// and returns the first Params element found anywhere, or null.
        /// </summary>
        protected XmlNode ContextNodeParams
        {
            get
            {   
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(ContextXml);
                XmlNode paramsNode = doc.DocumentElement.SelectSingleNode("//Params");
                return paramsNode;
            }
        }

        protected Sage.DocumentManagement.Business.DMDocument Document
        {
            get
            {
                return this._serviceState["Document"] as Sage.DocumentManagement.Business.DMDocument;
            }
        }
        

        
        protected Sage.DocumentManagement.Business.Index Index
        {
            get
            {
                return this._serviceState["Index"] as Sage.DocumentManagement.Business.Index;
            }
        }
        

        
        protected Sage.DocumentManagement.Common.DMIndexes Parameters
        {
            get
            {
                return this._serviceState["Parameters"] as Sage.DocumentManagement.Common.DMIndexes;
            }
        }

        
        /// <summary>
        /// The output channel of every target: HandleMessage writes here, and the caller reads the
        /// entry from the same ServiceState after ReceiveMessage returns.
        /// </summary>
        protected object ReturnValue
        {
            set
            {
                this._serviceState["ReturnValue"] = value;
            }
            get
            {
                return this._serviceState["ReturnValue"];
            }
        }


        #endregion


        #region IMessageTargetWithReturn Members

        /// <summary>
        /// Returns only the XML of the response; a subclass's HandleMessage must not return null,
        /// or this line throws.
        /// </summary>
        public string ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            this._serviceState = argument as Sage.DocumentManagement.Business.ServiceState;
            Sage.Messaging.MessageTypeDescriptorReader reader = new Sage.Messaging.MessageTypeDescriptorReader(xmlTypeDescriptor);
            Sage.Messaging.IMessageResponse response = this.HandleMessage(reader, this._serviceState);

            return response.Xml;
        }

        #endregion    

    }

    #endregion 

    #region ServiceDataTargetBase

    /// <summary>
    /// Adds accounting credentials and the SM board and RM connection that CacheServiceEventTarget
    /// caches in the same ServiceState.
    /// </summary>
    public abstract class ServiceDataTargetBase : ServiceTargetBase 
    {
        #region Protected Properties
        protected string AccountingDataFolder
        {
            get
            {
                AccountingConnectionInfo cI = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
                return (string)cI.Database;
            }
        }

        protected string AccountingUID
        {
            get
            {
                AccountingConnectionInfo cI = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
                return (string)cI.UserId;
            }
        }

        /// <summary>
        /// Uses the same transform as CacheServiceEventTarget.GetPassword: a non-empty password
        /// goes through SDTransformer in the Encrypt direction, and an empty one is returned
        /// unchanged.
        /// </summary>
        protected string AccountingPWD
        {
            get
            {
                AccountingConnectionInfo cI = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
                string password = cI.EncryptedPassword;
                if (password.Length > 0)
                {
                    password = SDTransformer.Transform(password, SDTransformer.Direction.Encrypt);
                }
                return password;
            }
        }


        

        /// <summary>
        /// Null until CacheServiceEventTarget has cached a board whose activation returned no
        /// errors.
        /// </summary>
        protected IMessageBoard SM
        {
            get
            {
                return this.ServiceState["SMMessageBoard"] as IMessageBoard;
            }
        }


        /// <summary>
        /// Null when no RM connection string exists or when opening the connection failed.
        /// </summary>
        protected System.Data.SqlClient.SqlConnection RM
        {
            get
            {
                return this.ServiceState["RMConnection"] as System.Data.SqlClient.SqlConnection;
            }
        }
        #endregion


        #region Utility
        /// <summary>
        /// A string is valid only when it is non-null and non-empty.
        /// </summary>
        protected bool IsStringValid(string x)
        {

            if (x != null && x.Length > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

    }

    #endregion

    #region TSCustomDataTarget

    class TSCustomDataTarget : ServiceDataTargetBase
    {
        /// <summary>
        /// A SecurityException is reported as success with a null ReturnValue, the same as an
        /// inactive list. Any other exception becomes an ErrorResponse and leaves ReturnValue as it
        /// was.
        /// </summary>
        protected override IMessageResponse HandleMessage(MessageTypeDescriptorReader reader, Sage.DocumentManagement.Business.ServiceState serviceState)
        {
            try
            {
                switch (reader.MessageId)
                {
                    case "TS_ScalarDataTarget":
                        {
                            this.ReturnValue = this.GetScalarData();
                            break;
                        }
                    default:
                        {
                            if (DataListActive())
                            {
                                DataTable t = GetData();
                                // An empty table becomes null, so consumers need only a null check
                                // and the column map is never updated from an empty result.
                                if (t != null && t.Rows.Count == 0)
                                {
                                    t = null;
                                }
                                if (t != null)
                                {
                                    // Applies the result's columns to the current Index's column
                                    // map before the table is handed back.
                                    this.Index.ColumnMap.UpdateColumns(t);
                                }
                                this.ReturnValue = t;
                            }
                            else
                            {
                                this.ReturnValue = null;
                            }
                            break;
                        }
                }

                return new SuccessResponse();
            }
            catch (System.Security.SecurityException)
            {
                this.ReturnValue = null;
                return new SuccessResponse();
            }
            catch (Exception exc)
            {
                return new ErrorResponse(exc);
            }
        }

        #region Protected virtual methods

        /// <summary>
        /// The list is active only when every top-level Active node under Params passes. With no
        /// Active nodes it is active.
        /// </summary>
        protected virtual bool DataListActive()
        {

            XmlNode paramsNode = this.ContextNodeParams;

            XmlNodeList activeNodes = paramsNode.SelectNodes("./Active");
            return this.EvalActiveNodes(activeNodes);
        }

        /// <summary>
        /// Evaluates the nodes as a logical AND and stops at the first failure, so later checks,
        /// including database queries, are skipped. For example, AppExists true and then FileExists
        /// false returns false without evaluating a third node. An empty list returns true.
        /// </summary>
        private bool EvalActiveNodes(XmlNodeList activeNodes)
        {
            bool ret = true;
            foreach (XmlNode n in activeNodes)
            {
                ret = this.EvalActiveNode(n);
                if (ret == false)
                {
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Dispatches on the Type attribute. Any type not listed here evaluates to false.
        /// </summary>
        private bool EvalActiveNode(XmlNode activeNode)
        {

            switch (activeNode.Attributes.GetNamedItem("Type").Value)
            {
                case "AppExists":
                    {
                        bool result = InstalledAppsTarget.IsInstalled(activeNode.InnerText, this.ServiceState);
                        return result;
                    }
                case "FileExists":
                    {
                        bool result = InstalledAppsTarget.FileExists(activeNode.InnerText, this.ServiceState);
                        return result;
                    }
                // An Or node is true as soon as one child Active node passes, and false when it
                // has no children.
                case "Or":
                    {
                        bool result = this.EvalActiveOrNode(activeNode);
                        return result;
                    }
                // An And node applies the same all-must-pass rule to its child Active nodes, so an
                // And with no children is true.
                case "And":
                    {
                        bool result = this.EvalActiveNodes(activeNode.SelectNodes("./Active"));
                        return result;
                    }
                // Each Cond child is tried in order. When its own Active conditions pass, the
                // Active nodes under its Result decide. A false Result does not end the search:
                // the loop moves on to the next Cond. For example, if Cond 1 matches with a false
                // Result and Cond 2 matches with a true Result, the node is true. If no Cond
                // matches, it is false.
                case "Cond":
                    {
                        bool result = false;
                        foreach (XmlNode condNode in activeNode.SelectNodes("./Cond"))
                        {
                            if (EvalActiveNodes(condNode.SelectNodes("./Active")))
                            {
                                XmlNode resNode = condNode.SelectSingleNode("./Result");
                                result = this.EvalActiveNodes(resNode.SelectNodes("./Active"));
                                if (result)
                                {
                                    break;
                                }
                            }
                        }
                        return result;
                    }
                // Passes the node text as @tableName to the accounting procedure, and treats any
                // non-empty returned name as proof that the table exists.
                case "AccountingTableExists":
                    {
                        bool result = false;
                        WorkingSet ws = new WorkingSet();
                        ws.AddValue("@tableName", activeNode.InnerText);
                        string tableName = ExecuteScalar(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spAccountingTableName"), ws) as String;
                        if (tableName != null && tableName != string.Empty)
                        {
                            result = true;
                        }
                        return result;

                    }
                // Needs the FormattingService cached by CacheServiceEventTarget; without it the
                // result is false. A parsed token type of 0 also gives false without asking for a
                // length. Otherwise the section is active when its length is non-zero.
                case "SectionActive":
                    {
                        bool result = false;
                        Sage.Business.CRE.FormattingService formattingService = this.ServiceState["FormattingService"] as Sage.Business.CRE.FormattingService;
                        if (formattingService != null)
                        {
                            int tokenType;
                            int index;
                            formattingService.Parse(activeNode.InnerText, out tokenType, out index);
                            if (tokenType != 0)
                            {
                                result = formattingService.GetSectionLength(tokenType, index) != 0;
                            }
                        }

                        return result;
                    }
                // With no Document in the state this check passes. With a Document, only a
                // non-empty string value passes; a value of another type gives false.
                case "IndexHasValue":
                    {
                        bool result = false;
                        if(this.Document != null)
                        {
                            string val = this.Document.GetIndexValue(activeNode.InnerText) as string;
                            result = val != null && val != string.Empty;
                        }
                        else
                        {
                            result = true;
                        }
                        return result;
                    }
                default:
                    {
                        break;
                    }
            }

            return false;
        }

        private bool EvalActiveOrNode(XmlNode orNode)
        {
            bool ret = false;
            foreach (XmlNode activeNode in orNode.SelectNodes("./Active"))
            {
                ret = this.EvalActiveNode(activeNode);
                if (ret)
                {
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Runs the procedure named by the Name attribute of the StoredProc node under Params, with
        /// no parameters. A missing node or an empty name returns null, and the caller then reports
        /// a null list.
        /// </summary>
        protected virtual DataTable GetData()
        {
            XmlNode paramsNode = this.ContextNodeParams;

            XmlNode storedProcNode = paramsNode.SelectSingleNode("./StoredProc");
            string spName = TSCustomDataTarget.GetStoredProcName(storedProcNode);
            if (spName == null || spName == string.Empty)
            {
                return null;
            }

            return Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName(spName), null);
        }

        /// <summary>
        /// Parameters take precedence over the Document. When Parameters exist but lack the index,
        /// the result is whatever GetSingleValue returns, with no fallback to the document.
        /// </summary>
        protected virtual object GetParameterValue(string indexName)
        {
            object retValue = null;
            if (this.Parameters != null)
            {
                retValue = this.Parameters.GetSingleValue(indexName);
            }
            else if (this.Document != null)
            {
                retValue = this.Document.GetIndexValue(indexName);
            }
            return retValue;
        }
        #endregion
        #region Protected non-virtual methods
        /// <summary>
        /// Uses the same StoredProc lookup as GetData but returns a single scalar. A missing name
        /// yields null.
        /// </summary>
        protected virtual object GetScalarData()
        {

            XmlNode paramsNode = this.ContextNodeParams;

            XmlNode storedProcNode = paramsNode.SelectSingleNode("./StoredProc");
            string spName = TSCustomDataTarget.GetStoredProcName(storedProcNode);
            if (spName == null || spName == string.Empty)
            {
                return null;
            }

            return ExecuteScalar(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName(spName), null);
        }
        #endregion

        #region Static Utility methods
        /// <summary>
        /// Returns null for a missing node. Otherwise the Name attribute is read directly.
        /// </summary>
        protected static string GetStoredProcName(XmlNode node)
        {
            if (node == null)
            {
                return null;
            }
            return node.Attributes.GetNamedItem("Name").Value;
        }

        /// <summary>
        /// Sends the procedure as a raw "Call name" command through DataAccessor's
        /// RawCommandsGroup. A null WorkingSet means the call has no parameters.
        /// </summary>
        protected static DataTable Execute(IConnectionInfo connectionInfo, string sp, WorkingSet ws)
        {

            if (connectionInfo == null)
            {
                throw new ArgumentNullException("connectionInfo", "Database connection must be non-null.");
            }

            DataAccessor da = new DataAccessor(connectionInfo);
            DataTable ret = da.GetDataTable(DataAccessor.RawCommandsGroup, String.Format("Call {0}", sp), ws);

            return ret;
        }

        /// <summary>
        /// The scalar version of Execute, with the same command format and the same null check on
        /// the connection.
        /// </summary>
        protected static Object ExecuteScalar(IConnectionInfo connectionInfo, string sp, WorkingSet ws)
        {

            if (connectionInfo == null)
            {
                throw new ArgumentNullException("connectionInfo", "Database connection must be non-null.");
            }

            DataAccessor da = new DataAccessor(connectionInfo);
            Object ret = da.ExecuteScalarCommand(DataAccessor.RawCommandsGroup, String.Format("Call {0}", sp), ws);

            return ret;
        }
        #endregion
    }

    #endregion

    #region EQCostCodeTarget

    class EQCostCodeTarget : TSCustomDataTarget 
    {

        private string EquipmentID()
        {
            string ret = GetParameterValue("TS_EQ_EquipmentID") as string;
            return ret;
        }

        private bool HasEquipmentID()
        {
            string eq = EquipmentID();
            return eq != null && eq != string.Empty;
        }


        protected override DataTable GetData()
        {
            if (HasEquipmentID())
            {
                WorkingSet ws = new WorkingSet();

                ws.AddValue("@eq", this.EquipmentID());
                return Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spEQCostCode"), ws); 
            }
            else
            {
                return Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spEQStandardCostCode"), null);                
            }
        }
    }

    #endregion

    #region JobListTarget

    /// <summary>
    /// Prefers the PJ job list. If that call throws and JC is installed, the JC job list is
    /// returned instead; otherwise the exception is rethrown. With neither PJ nor JC installed, no
    /// list is returned.
    /// </summary>
    class JobListTarget : TSCustomDataTarget
    {
        protected override DataTable GetData()
        {
            if (InstalledAppsTarget.IsInstalled("PJ", this.ServiceState))
            {
                try
                {
                    DataTable dt = Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPJJob"), null);
                    return dt;                    
                }
                catch(Exception ex)
                {
                    if (InstalledAppsTarget.IsInstalled("JC", this.ServiceState))
                    {
                        return Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCJob"), null);
                    }
                    throw ex;
                }
            }
            else
            {
                if (InstalledAppsTarget.IsInstalled("JC", this.ServiceState))
                {
                    return Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCJob"), null);
                }
                return null;
            }

        }
    }

    #endregion

    #region JCExtraListTarget

    /// <summary>
    /// The Active rules from the context are checked first, and the &amp;&amp; skips the
    /// JC-specific test, and its database query, when they fail.
    /// </summary>
    class JCExtraListTarget : TSCustomDataTarget
    {

        #region Utility
        /// <summary>
        /// The scalar must unbox as a short. Only a value of 2 counts as extras tracking being on.
        /// </summary>
        protected bool TrackingExtras()
        {
            short trackExtrasValue = (short)ExecuteScalar(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCTrackingExtras"), null);

            bool isExtraTrackingActive = trackExtrasValue == 2;

            return isExtraTrackingActive;
        }

        protected string Job()
        {
            string ret  = GetParameterValue("TS_JC_Job") as string; 
            return ret;
        }

        protected bool HasJob()
        {
            string job = this.Job();
            return job != null && job != string.Empty;
        }
        #endregion

        #region Overrides

        protected override bool DataListActive()
        {
            return base.DataListActive() && this.JCListActive();
        }

        protected virtual bool JCListActive()
        {
            return this.TrackingExtras();
        }

        /// <summary>
        /// Passes the job as given, even when it is null or empty.
        /// </summary>
        protected override DataTable GetData()
        {
            WorkingSet ws = new WorkingSet();

            ws.AddValue("@job", Job());
            return Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCExtra"), ws);
        }
        #endregion
    }

    #endregion

    /// <summary>
    /// Always active beyond the context rules, because JCListActive is overridden to true.
    /// </summary>
    class JCCostCodeListTarget : JCExtraListTarget
    {
        #region Utility
        
        /// <summary>
        /// Without a job it returns false without a database call. Otherwise the first cell of the
        /// first row must unbox as an int equal to 1.
        /// </summary>
        protected bool IsJobValid()
        {
            int ret = 0;

            string job = this.Job();
            if (job != null && job.Length > 0)
            {
                WorkingSet ws = new WorkingSet();
                ws.AddValue("@job", this.Job());
                DataTable dt = Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCJobExists"), ws);
                if (dt != null)
                {
                    ret = (int)dt.Rows[0][0];
                }
            }

            return ret == 1;
        }

        #endregion

        #region Overrides

        protected override bool JCListActive()
        {
            return true;
        }

        protected string Extra()
        {
            string ret = GetParameterValue("TS_JC_Extra") as string;
            return ret;
        }


        protected override DataTable GetData()
        {
            DataTable dt = null; 
            // Stays true while the standard list is still needed; it is cleared only when a
            // job-specific call returned at least one row.
            bool calledSp = true;

            if (this.HasJob() && this.IsJobValid())
            {
                if (this.TrackingExtras())
                {
                    string extra = Extra();

                    if (this.IsStringValid(extra))
                    {
                        WorkingSet ws = new WorkingSet();
                        ws.AddValue("@job", this.Job());
                        ws.AddValue("@extra", extra);

                        dt = Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCCostCode"), ws);
                    }
                    else
                    {
                        WorkingSet ws = new WorkingSet();
                        ws.AddValue("@job", this.Job());

                        dt = Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCCostCodeNoExtra"), ws);
                    }
                }
                else
                {
                    WorkingSet ws = new WorkingSet();
                    ws.AddValue("@job", this.Job());

                    dt = JCCostCodeListTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCCostCodeWJob"), ws);
                }

                if (dt.Rows.Count > 0)
                {
                    calledSp = false;
                }
            }

            // No job selected or no rows found, get Standard CostCode
            if (calledSp == true)
            {
                // Proc will work when @job is NULL
                dt = Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCStandardCostCode"), null);
            }
            return dt;
        }

        #endregion        
    }

    /// <summary>
    /// Active only when the company uses categories, through the JCListActive override.
    /// </summary>
    class JCCategoryListTarget : JCCostCodeListTarget
    {
        protected string CostCode()
        {
            string ret = GetParameterValue("TS_JC_CostCode") as string;
            return ret;
        }

        protected bool HasCostCode()
        {
            string cc = this.CostCode();
            return cc != null && cc != string.Empty;
        }
        /// <summary>
        /// The scalar must unbox as a short; only 1 counts as using categories.
        /// </summary>
        private bool UsingCategories()
        {
            short usingCatVal = (short)ExecuteScalar(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCUsingCategories"), null);
            return usingCatVal == 1; // 1 = using Categories
        }
        #region Overrides

        protected override bool JCListActive()
        {
            return this.UsingCategories();
        }

        protected override DataTable GetData()
        {
            DataTable dt = null;
            bool calledSp = true;

            if (this.HasJob() && this.HasCostCode())
            {
                string extra = this.Extra();
                if (this.IsStringValid(extra))
                {
                    WorkingSet ws = new WorkingSet();
                    ws.AddValue("@job", this.Job());
                    ws.AddValue("@extra", extra);
                    ws.AddValue("@costcode", this.CostCode());

                    dt = JCCategoryListTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCCategory"), ws);
                }
                else
                {
                    WorkingSet ws = new WorkingSet();
                    ws.AddValue("@job", this.Job());
                    ws.AddValue("@costcode", this.CostCode());

                    dt = JCCategoryListTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCCategoryNoExtra"), ws);
                }

                if (dt.Rows.Count > 0)
                {
                    calledSp = false;
                }

            }

            // No job selected or no rows found, get Standard Category
            if (calledSp == true)
            {
                // Proc will work when @job is NULL
                dt = Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCStandardCategory"), null);
            }
            return dt;
        }

        #endregion
    }

    /// <summary>
    /// Always active beyond the context rules, and it runs commitment procedures instead of the
    /// category lookup it inherits.
    /// </summary>
    class JCCommitmentTarget : JCCategoryListTarget
    {
        #region Overrides

        protected override bool JCListActive()
        {
            return true;
        }

        protected override DataTable GetData()
        {
            if (this.HasJob() && this.IsJobValid())
            {
                WorkingSet ws = new WorkingSet();
                ws.AddValue("@job", this.Job());

                return JCCommitmentTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCCommitment"), ws);
            }
            else
            {
                // no Job specified
                return JCCommitmentTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spJCStandardCommitment"), null);
            }

        }

        #endregion        
    }

    /// <summary>
    /// Reads the property, unit and lease index values through GetParameterValue. Each Has method
    /// is true only for a non-empty string.
    /// </summary>
    class PMBaseTarget : TSCustomDataTarget
    {
        protected string PropertyIndex()
        {
            string ret = GetParameterValue("TS_PM_Property") as string;
            return ret;
        }

        protected bool HasPropertyIndex()
        {
            string prop = PropertyIndex();
            return prop != null && prop != string.Empty;
        }


        protected string UnitIndex()
        {
            string ret = GetParameterValue("TS_PM_Unit") as string;
            return ret;
        }

        protected bool HasUnitIndex()
        {
            string unit = UnitIndex();
            return unit != null && unit != string.Empty;
        }

        protected string LeaseIndex()
        {
            string ret = GetParameterValue("TS_PM_Lease") as string;
            return ret;
        }

        protected bool HasLeaseIndex()
        {
            string lease = LeaseIndex();
            return lease != null && lease != string.Empty;
        }
    }

    class PMUnitTarget : PMBaseTarget
    {

        #region Overrides
        protected override DataTable GetData()
        {
            string prop = PropertyIndex();
            if (IsStringValid(prop))
            {
                WorkingSet ws = new WorkingSet();
                ws.AddValue("@prop", prop);

                return PMUnitTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMUnit"), ws);
            }
            else
            {
                // no prop specified
                return PMUnitTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMUnitNoProp"), null);
            }
        }

        #endregion        
    }

    class PMLeaseTarget : PMBaseTarget
    {

        #region Overrides
        protected override DataTable GetData()
        {
            DataTable dt = null;

            string prop = PropertyIndex();
            string unit = UnitIndex();
            if (IsStringValid(prop) && IsStringValid(unit))
            {
                WorkingSet ws = new WorkingSet();
                ws.AddValue("@prop", prop);
                ws.AddValue("@unit", unit);

                dt = PMLeaseTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMLeaseComboFromPropUnit"), ws);
            }
            else if (IsStringValid(prop) && !IsStringValid(unit))
            {
                WorkingSet ws = new WorkingSet();
                ws.AddValue("@prop", prop);

                dt = PMLeaseTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMLeaseComboFromProp"), ws);
            }
            else if (!IsStringValid(prop) && IsStringValid(unit))
            {
                WorkingSet ws = new WorkingSet();
                ws.AddValue("@unit", unit);

                dt = PMLeaseTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMLeaseComboFromUnit"), ws);
            }
            else
            {
                // no prop or unit specified
                dt = PMLeaseTarget.Execute(CurrentConnectionInfo.GetAccountingInfo(), SpNameResolver.AccountingName("spPMLeaseCombo"), null);
            }

            // Renames the first column so all four procedures yield the same column name.
            dt.Columns[0].ColumnName = "LLRCMB";
            return dt; 
        }

        #endregion        
    }
}
