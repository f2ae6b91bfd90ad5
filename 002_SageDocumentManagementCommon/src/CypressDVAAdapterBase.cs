/*
 * Holds one DVA object per instance and tracks whether it is connected; Connect joins name and
 * machine as "name@machine" and then pushes the page indexing mode, so that mode must be set
 * before connecting.
 */
using System;
using Cypress.DVA;

namespace Sage.DocumentManagement.Common
{
	public class CypressDVAAdapterBase
	{
		protected Cypress.DVA.CypressDVAClass _oDVA = new CypressDVAClass();

		protected string _dvServer = "";
		protected string _dvName = "";
		private	bool	_connected = false;

		private PageIndexingMode _indexingMode = PageIndexingMode.SinglePage;

		public virtual void Connect(string DBName, string DocuVaultMachine)
		{
			try
			{
				_oDVA.ConnectDB(string.Format("{0}@{1}", DBName, DocuVaultMachine));
				_oDVA.PageIndexOption = (int)_indexingMode;
			}
			catch (Exception e)
			{
				_connected = false;
				throw e;
			}
			finally
			{
				// Runs even when connecting fails, so the stored names reflect the last attempt.
				this._dvName = DBName;
				this._dvServer = DocuVaultMachine;
			}
			_connected = true;
		}

		/// <summary>
		/// Page indexing mode
		/// </summary>
		public PageIndexingMode PageIndexingMode 
		{
			get
			{
				return _indexingMode;
			}
			set
			{
				_indexingMode = value;
			}
		}

		public virtual void Connect()
		{
			this.Connect( 	ServerLocator.DefaultDocuVaultName,
					ServerLocator.DefaultDocuVaultLocation);
		}

		public virtual void Disconnect()
		{
			// Disconnecting is skipped unless a connect succeeded.
			if (( _oDVA != null ) && (_connected))
			{
				_oDVA.DisconnectDB();
				_connected = false;
			}
		}

	}
}
