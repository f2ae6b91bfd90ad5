/*
 * Server-side channel that intercepts ServiceHost control messages by message id before anything
 * reaches the internal message board. SendMessage and PostMessage share one routing: a
 * return-address wrapper wraps the argument in a ServiceHostContextMessageArgument holding the
 * originator machine name, and a terminal-services wrapper copies the session user name and id
 * onto that context argument. In both cases the call re-enters the same interface method with the
 * reader's ExtendedXml. Handshake messages are answered locally by updating the Controller's list
 * of connected workstations. Every other message goes unchanged to InternalMessageBoard. Because
 * the terminal-services branch expects the context argument, it depends on the return-address
 * branch having run on an earlier pass.
 */
using System;
using System.Globalization;
using System.Net;
using Sage.Diagnostics;
using Sage.Messaging;

namespace Sage.ServiceHost
{
  /// <summary>
  /// A local-only message channel running on the server-side in this ServiceHost.
  /// </summary>
  internal class ServerModeLocalMessageBoard : LocalMessageBoardBase, IMessageChannel
  {
    #region Construction.

    /// <summary>
    /// Constructs an instance.
    /// </summary>
    public ServerModeLocalMessageBoard() : base(Config.ServerModeRoutingCatalogFolder) { }

    #endregion

    #region Private methods.

    /// <summary>
    /// Produces the XML of a response. Hello adds the originator to the Controller's connected
    /// workstations and Goodbye removes it. Both reply with a success carrying this host's name
    /// under OriginatorMachineName, so the workstation can log which server answered. Any other
    /// handshake type yields an ErrorResponse.
    /// </summary>
    private string HandleHandshakeMessage(MessageTypeDescriptorReader reader,
                                          object argument)
    {
      string returnValue = String.Empty;

      string machineName = reader["__ServiceHost.ParamName.OriginatorMachineName"];
      string handshakeType = reader["__ServiceHost.ParamName.HandshakeType"];
      
      InfoTrace.WriteLine(this, "Received '{0}' '{1}' '{2}' for message board '{3}'",
                    reader.MessageId, handshakeType, machineName, 
                    ((IMessageBoardIdentifier)InternalMessageBoard).Id);

      IMessageResponse response;
      // Matching uses the string == operator, which is ordinal and case-sensitive, so a type
      // differing only in case falls through to the error branch.
      if (handshakeType == "__ServiceHost.ParamValue.HandshakeType.Hello")
      {
        Controller.AddConnectedWorkstation(machineName);

        response = new SuccessResponse();
        ((SuccessResponse)response).ReturnParams.Add(new ReturnParam(
                       "__ServiceHost.ParamName.OriginatorMachineName",
                       Dns.GetHostName(), "xsd:string"));
      }
      else if (handshakeType == "__ServiceHost.ParamValue.HandshakeType.Goodbye")
      {
        Controller.RemoveConnectedWorkstation(machineName);

        response = new SuccessResponse();
        ((SuccessResponse)response).ReturnParams.Add(new ReturnParam(
                       "__ServiceHost.ParamName.OriginatorMachineName",
                       Dns.GetHostName(), "xsd:string"));
      }
      else
      {
        // The invariant culture keeps the error text the same on every server locale.
        string message = 
             String.Format(CultureInfo.InvariantCulture,
                           "Unhandled handshakeType='{0}' for MessageId='{1}'",
                           handshakeType, reader.MessageId);
        response = new ErrorResponse();
        ((ErrorResponse)response).Message = message;
      }

      // SendMessage returns this string directly, and PostMessage writes it into the response
      // sink.
      returnValue = response.Xml;
      return returnValue;
    }

    #endregion

    #region Implementation of IMessageChannel.

    /// <summary>
    /// Branches are tested in a fixed order on the message id, and each id matches exactly one
    /// branch. The two wrapper branches recurse with ExtendedXml, so nested wrappers are peeled one
    /// layer per call until a handshake or ordinary message is reached.
    /// </summary>
    string IMessageChannel.SendMessage(string messageTypeDescriptorAsXml,
                                       object argument)
    {
      string returnValue = String.Empty;

      MessageTypeDescriptorReader reader =
               new MessageTypeDescriptorReader(messageTypeDescriptorAsXml);

      InfoTrace.WriteLine(this, "Received '{0}' for message board '{1}'",
                    reader.MessageId, ((IMessageBoardIdentifier)InternalMessageBoard).Id);

      if (IsReturnAddressMessage(reader))
      {
        string machineName = 
                    reader["__ServiceHost.ParamName.OriginatorMachineName"];
        // The incoming argument is kept inside the new context object rather than replaced, so the
        // inner handler still receives it.
        IServiceHostContextMessageArgument newArgument = 
                            new ServiceHostContextMessageArgument(machineName, 
                                                                  argument);
        returnValue = ((IMessageChannel)this).
                          SendMessage(reader.ExtendedXml, newArgument);
      }
      else if (IsTerminalServicesSessionMessage(reader))
      {
        string userName =
                    reader["__ServiceHost.ParamName.OriginatorTerminalServicesSessionUserName"];
        string sessionID =
                    reader["__ServiceHost.ParamName.OriginatorTerminalServicesSessionId"];

        // Fields are written on the argument object the caller passed, so the session user name
        // and id travel with it into the recursive call.
        ServiceHostContextMessageArgument newArg = 
                            argument as ServiceHostContextMessageArgument;

        newArg.OriginatorTerminalServicesSessionUserName = userName;
        newArg.OriginatorTerminalServicesSessionId = sessionID;

        returnValue = ((IMessageChannel)this).
                          SendMessage(reader.ExtendedXml, newArg);
      }
      else if (IsHandshakeMessage(reader))
      {
        returnValue = HandleHandshakeMessage(reader, argument);
      }
      else
      {
        // Ordinary messages are forwarded with the original XML, not ExtendedXml, since nothing
        // was unwrapped.
        returnValue = InternalMessageBoard.
                           SendMessage(messageTypeDescriptorAsXml, argument);
      }

      return returnValue;
    }

    /// <summary>
    /// Mirrors SendMessage's routing; the difference is that results flow through
    /// messageResponseSink instead of a return value.
    /// </summary>
    void IMessageChannel.PostMessage(string messageTypeDescriptorAsXml,
                                     object argument,
                                     IPostMessageReturn messageResponseSink)
    {
      MessageTypeDescriptorReader reader =
               new MessageTypeDescriptorReader(messageTypeDescriptorAsXml);

      InfoTrace.WriteLine(this, "Received '{0}' for message board '{1}'",
                    reader.MessageId, ((IMessageBoardIdentifier)InternalMessageBoard).Id);

      if (IsReturnAddressMessage(reader))
      {
        string machineName = 
                    reader["__ServiceHost.ParamName.OriginatorMachineName"];
        IServiceHostContextMessageArgument newArgument = 
                            new ServiceHostContextMessageArgument(machineName, 
                                                                  argument);
        ((IMessageChannel)this).PostMessage(reader.ExtendedXml, 
                                            newArgument, 
                                            messageResponseSink);
      }
      else if (IsTerminalServicesSessionMessage(reader))
      {
        string userName =
                    reader["__ServiceHost.ParamName.OriginatorTerminalServicesSessionUserName"];
        string sessionID =
                    reader["__ServiceHost.ParamName.OriginatorTerminalServicesSessionId"];

        ServiceHostContextMessageArgument newArg = 
                            argument as ServiceHostContextMessageArgument;

        newArg.OriginatorTerminalServicesSessionUserName = userName;
        newArg.OriginatorTerminalServicesSessionId = sessionID;

        ((IMessageChannel)this).PostMessage(reader.ExtendedXml,
                                            newArg,
                                            messageResponseSink);
      }
      else if (IsHandshakeMessage(reader))
      {
        // Handshakes are answered synchronously even on the post path.
        string response = HandleHandshakeMessage(reader, argument);
        // A null sink means the caller wants no reply, so the response string is dropped.
        if (messageResponseSink != null)
          messageResponseSink.MessageResponse = response;
      }
      else
      {
        // The sink is handed on unchanged, so the internal board delivers the reply itself.
        InternalMessageBoard.PostMessage(messageTypeDescriptorAsXml, 
                                         argument, 
                                         messageResponseSink);
      }
    }

    #endregion

    #region Other private methods.

    private static bool IsReturnAddressMessage(
                                      MessageTypeDescriptorReader reader)
    {
      return (reader.MessageId == "__ServiceHost.MessageId.RETURN_ADDRESS");
    }

    /// <summary>
    /// Unlike the other two tests this one is protected, so derived classes can reuse it.
    /// </summary>
    protected static bool IsTerminalServicesSessionMessage(
                                      MessageTypeDescriptorReader reader)
    {
      return (reader.MessageId ==
                               "__ServiceHost.MessageId.TERMINAL_SERVICES_SESSION");
    }
    
    private static bool IsHandshakeMessage(
                                      MessageTypeDescriptorReader reader)
    {
      return (reader.MessageId == "__ServiceHost.MessageId.HANDSHAKE");
    }

    #endregion
  }
}
