/*
 * Carries one request's method name, descriptor reader, message argument, server and vault name
 * from DVAUpdateTarget to the STA worker thread, which reads them through the properties. Values
 * are stored as given; empty server and vault names are already replaced by defaults before
 * construction.
 */
namespace Sage.DocumentManagement.Business
{
	internal class DVUpdateParams
	{
		/// <summary>
		/// The same reader object is later passed to the chosen handler, which reads its own fields
		/// from it.
		/// </summary>
		private Sage.Messaging.MessageTypeDescriptorReader _reader;
		private object                                     _msgArg;
		private string                                     _dvServer;
		private string                                     _dvName;
		private string                                     _methodName;

		public DVUpdateParams(string methodName,
							  Sage.Messaging.MessageTypeDescriptorReader reader,
							  object msgArg,
							  string dvServer,
							  string dvName)
		{
			_methodName = methodName;
			_reader     = reader;
			_msgArg     = msgArg;
			_dvServer   = dvServer;
			_dvName     = dvName;
		}

		/* Properties ------------------------------------------ */

		public string MethodName
		{
			get
			{
				return _methodName;
			}
			set
			{
				_methodName = value;
			}
		}

		public Sage.Messaging.MessageTypeDescriptorReader Reader
		{
			get
			{
				return _reader;
			}
			set
			{
				_reader = value;
			}
		}

		public object MessageArg
		{
			get
			{
				return _msgArg;
			}
			set
			{
				_msgArg = value;
			}
		}

		public string DVServer
		{
			get
			{
				return _dvServer;
			}
			set
			{
				_dvServer = value;
			}
		}

		public string DVName
		{
			get
			{
				return _dvName;
			}
			set
			{
				_dvName = value;
			}
		}
	}
}
