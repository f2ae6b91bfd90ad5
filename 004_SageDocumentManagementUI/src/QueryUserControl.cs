/*
 * Defines two event-argument classes that carry query type and name pairs: one holds a saved
 * query's original and new values, the other a deleted query's values. It also defines a user
 * control that hosts an ActiveX query component filling its whole area. The constructor builds
 * that layout first, then wraps the hosted component in a CypressAdapter exposed through a
 * read-only property.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using AxCYPRESSWEBUILib;
using Sage.DocumentManagement.Business;
using static Sage.DocumentManagement.Business.Query;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Summary description for QuerySavedEventArgs.
	/// </summary>
	public class QuerySavedEventArgs : System.EventArgs
	{
		#region Private Variables

		/// <summary>
		/// Both the original and the new type and name are kept, and each pair can be reassigned
		/// through its property after construction.
		/// </summary>
		private QueryType _origQueryType;
		private string _origQueryName;
		private QueryType _newQueryType;
		private string _newQueryName;

		#endregion Private Variables

		public QuerySavedEventArgs(QueryType origQueryType, string origQueryName, QueryType newQueryType, string newQueryName)
		{
			_origQueryType = origQueryType;
			_origQueryName = origQueryName;
			_newQueryType = newQueryType;
			_newQueryName = newQueryName;
		}

		#region Public Variables

		public QueryType OrigQueryType
		{
			get{return _origQueryType;}
			set{_origQueryType = value;}
		}
		
		public string OrigQueryName
		{
			get{return _origQueryName;}
			set{_origQueryName = value;}
		}

		public QueryType NewQueryType
		{
			get{return _newQueryType;}
			set{_newQueryType = value;}
		}
		
		public string NewQueryName
		{
			get{return _newQueryName;}
			set{_newQueryName = value;}
		}

		#endregion Public Variables

	}

	/// <summary>
	/// Summary description for QueryDeletedEventArgs.
	/// </summary>
	public class QueryDeletedEventArgs : System.EventArgs
	{
		#region Private Variables

		private QueryType _queryType;
		private string _queryName;

		#endregion Private Variables

		public QueryDeletedEventArgs(QueryType queryType, string queryName)
		{
			_queryType = queryType;
			_queryName = queryName;
		}

		#region Public Variables

		public QueryType QueryType
		{
			get{return _queryType;}
			set{_queryType = value;}
		}
		
		public string queryName
		{
			get{return _queryName;}
			set{_queryName = value;}
		}

		#endregion Public Variables
	}

	/// <summary>
	/// Summary description for QueryUserControl.
	/// </summary>
	public class QueryUserControl : System.Windows.Forms.UserControl
	{
		#region Private Members


		private AxCypressWebUI queryOcx;
		private CypressAdapter _cypressAdapter;

		#endregion Private Members

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The order matters: InitializeAdapter reads queryOcx, which is null until
		/// InitializeComponent has created it.
		/// </summary>
		public QueryUserControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Adapt the control after initialization
			InitializeAdapter();			
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the components container is released here; queryOcx sits in Controls, so the
			// base class disposes it.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}

			}
			// Control.Dispose disposes the child controls in Controls, which includes queryOcx.
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(QueryUserControl));
			this.queryOcx = new AxCYPRESSWEBUILib.AxCypressWebUI();
			((System.ComponentModel.ISupportInitialize)(this.queryOcx)).BeginInit();
			this.SuspendLayout();
			//
			// queryOcx
			//
			this.queryOcx.Dock = System.Windows.Forms.DockStyle.Fill;
			this.queryOcx.Enabled = true;
			this.queryOcx.Name = "queryOcx";
			this.queryOcx.OcxState = ((System.Windows.Forms.AxHost.State)resources.GetObject("queryOcx.OcxState"));
			this.queryOcx.Size = new System.Drawing.Size(696, 384);
			this.queryOcx.TabIndex = 0;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		   this.queryOcx});

			this.Name = "QueryUserControl";
			this.Size = new System.Drawing.Size(696, 384);
			((System.ComponentModel.ISupportInitialize)(this.queryOcx)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Runs once from the constructor, so the adapter always wraps the same component instance
		/// the control displays.
		/// </summary>
		private void InitializeAdapter()
		{
			_cypressAdapter = new CypressAdapter(queryOcx);
		}

		#endregion Private Methods

		#region Public methods
		/// <summary>
		/// There is no setter, so callers share the single adapter created during construction.
		/// </summary>
		public CypressAdapter CypressAdapter
		{
			get{return _cypressAdapter;}
		}

		#endregion Public methods
	}
}
