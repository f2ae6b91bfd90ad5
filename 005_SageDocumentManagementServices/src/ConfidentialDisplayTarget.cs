/*
 * Answers a message by setting the request-scoped "ReturnValue" to "true" when the current
 * document's type has, among its coding indexes in use, an index whose id equals the message's
 * parameter text, and to "false" otherwise. The document type is looked up by its id in the
 * ConfigurationMediator stored in request scope.
 */
using System;
using Sage.Messaging;

namespace Sage.DocumentManagement.Services
{
	/// <summary>
	/// Determines whether or not the current document has been coded with 
	/// the given index. Sets the value of the BooleanResponse to true/false.
	/// </summary>
	public class ConfidentialDisplayTarget : ServiceTargetBase
	{
		protected override IMessageResponse HandleMessage(MessageTypeDescriptorReader reader, Business.ServiceState serviceState)
		{
			try
			{
				// The default is written first so that every early exit still leaves "false" for
				// the caller: no document, no document type, no mediator, or an empty type id.
				ServiceState.AddOrUpdateValue("ReturnValue", "false", Business.ServiceStateScope.RequestScope);

				if ( Document != null && Document.DocType != null )
				{
					String docTypeUid = Document.DocType.DocumentTypeId;
					
					Business.ConfigurationMediator configurationMediator = ServiceState.GetValue("ConfigurationMediator", Business.ServiceStateScope.RequestScope) as Business.ConfigurationMediator;
					if ( configurationMediator != null )
					{
						if ( docTypeUid != null && docTypeUid.Length > 0 )
						{
							Business.DocumentType documentType = configurationMediator.DocumentTypeList.DocTypeCollection[docTypeUid];
							string compareId = ContextNodeParams.InnerText;

							foreach ( Business.ActiveIndex index in documentType.CodingIndexesInUse )
							{
								if ( index.IndexId == compareId )
								{
									ServiceState.AddOrUpdateValue("ReturnValue", "true", Business.ServiceStateScope.RequestScope);
									break;
								}
							}
						}
					}
				}

				return new SuccessResponse("ConfidentialDisplayTarget");
			}
			catch (Exception exc)
			{
				return new ErrorResponse(exc);
			}
		}
	}
}
