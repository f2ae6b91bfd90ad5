/*
 * Receives a messaging request and reads the method name and the DocuVault server and vault name
 * from its descriptor, falling back to ServerLocator defaults when either is empty. It then runs
 * the work synchronously on a DVAUpdateSTAThread. Every outcome, including exceptions, is returned
 * as response XML rather than thrown.
 */
using System;
using System.Xml;
using Sage.Messaging;
using Sage.Diagnostics;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	public class DVAUpdateTarget : Sage.Messaging.IMessageTargetWithReturn
	{
		public const string   _invalidParameter    = "Invalid input parameter.";
		public const string   _invalidParameterXXX = "Invalid input parameter:  {0}.";
		public const string   _missingDmDocId      = "Missing dmDocId.";

		public string ReceiveMessage(string xmlTypeDescriptor, object argument)
		{
            VerboseTrace.WriteLine(null, "In DVAUpdateTarget::ReceiveMessage, message = {0}.", xmlTypeDescriptor);
            VerboseTrace.WriteLine(null, "In DVAUpdateTarget::ReceiveMessage, argument = {0}.", argument);

			string   retVal = new ErrorResponse().Xml;

			try
			{
				MessageTypeDescriptorReader  reader     = new MessageTypeDescriptorReader(xmlTypeDescriptor);
				string                       methodName = reader["MethodName"];
				string                       dvServer   = reader["DVServer"];
                string                       dvName     = reader["DocuVault"];

                if (dvServer == null || dvServer == "")
                {
                    dvServer = ServerLocator.DefaultDocuVaultLocation;
                }

                if (dvName == null || dvName == "")
                {
                    dvName = ServerLocator.DefaultDocuVaultName;
                }

				// A null method name passes this check and reaches the worker, whose dispatch
				// matches no name and returns a generic error response.
				if (methodName == "")
				{
					retVal = new ErrorResponse(reader.MessageId, new DmDVUpdateException(_invalidParameter)).Xml;
				}
				else
				{
					DVUpdateParams parms = new DVUpdateParams(methodName, reader, argument, dvServer, dvName);
					retVal = DoUpdateOnSTAThread(parms);
				}
			}
			catch (Exception ex) 
			{
				retVal = new ErrorResponse(ex).Xml;
			}

			return retVal;
		}

		/* private methods --------------------------------------------- */
		private string DoUpdateOnSTAThread(DVUpdateParams parms)
		{
			DVAUpdateSTAThread   thread = new DVAUpdateSTAThread(parms);
			thread.Start();
			// Blocks with no timeout. The worker sets the event in its finally block, so the wait
			// ends on failure as well as on success.
			thread.ResetEvent.WaitOne(System.Threading.Timeout.Infinite, false);
			return thread.ReturnValue;
		}
	}
}
