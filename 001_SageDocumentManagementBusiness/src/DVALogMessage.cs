/*
 * Logs a document event described by the incoming message and then acknowledges it. The Operator,
 * EventType, UserID and IndexesXml fields default to empty strings when absent. The indexes are
 * unescaped and parsed into a DMIndexes object, and the event is written through DMLogHelper using
 * a fresh configuration mediator. There is no try/catch, so a failure in parsing or logging
 * propagates to the caller instead of becoming an error response.
 */
using System;

using Sage.Configuration;
using Sage.Diagnostics;
using Sage.Data.CRE;

using Sage.Messaging;

using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;

namespace Sage.DocumentManagement.Business
{
    /// <summary>
    /// Implementation of DVALogMessage message method.
    /// <para>Receives messages from the DMLogMessage message target.</para>
    /// </summary>
    public class DVALogMessage : IMessageTargetWithReturn
    {
        public String ReceiveMessage( String xmlTypeDescriptor, Object argument )
        {
            VerboseTrace.WriteLine( null, "In DVALogMessage::ReceiveMessage, message = {0}.", xmlTypeDescriptor);
            VerboseTrace.WriteLine( null, "In DVALogMessage::ReceiveMessage, argument = {0}.", argument);

            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader( xmlTypeDescriptor );

            String operatorName = reader["Operator"] != null ? reader["Operator"] : "";
            String eventType = reader["EventType"] != null ? reader["EventType"] : "";
            String userId = reader["UserID"] != null ? reader["UserID"] : "";
            String indexesXml = reader["IndexesXml"] != null ? reader["IndexesXml"] : "";

            // IndexesXml arrives escaped inside the descriptor and must be unescaped before it is
            // parsed.
            DMIndexes indexes = new DMIndexes(XmlStringEscape.UnEscape(indexesXml));

            ConfigurationMediatorLight configMed = new ConfigurationMediatorLight();

            // Success is returned only after this call completes; the argument is traced but not
            // otherwise used.
            DMLogHelper.LogEvent( eventType, operatorName, userId, indexes, configMed );

            // Message has already been logged so just send back success and return.
            return (new SuccessResponse()).Xml;
        }
    }
}
