using System.Net;
using Sage.Diagnostics;
using Sage.Messaging;

namespace Sage.ServiceHost
{
  /// <summary>
  /// This class provides a workstation-side representation of the "primary"
  /// message board (running in-process on the server-side in server mode).
  /// </summary>
  /// <remarks>
  /// <para><font color="red"><b>NOTE:</b> Do not add public methods to this
  /// class; they will be exposed to remote clients.</font></para>
  /// </remarks>
  internal class WorkstationModeServerMessageBoardProxy : MessageBoardProxyBase,
    IHandshake
  {
    #region Construction.

    /// <summary>
    /// Constructs an instance.
    /// </summary>
    public WorkstationModeServerMessageBoardProxy()
                  : base(new WorkstationModeServerMessageBoardProxyPolicy(),
                         true) { }

    #endregion

    #region Implementation of IHandshake.

    /// <summary>
    /// Sends a hello message to the server-side ServiceHost.
    /// </summary>
    /// <returns>
    /// True if a success response is received from the server-side
    /// ServiceHost.
    /// </returns>
    bool IHandshake.SayHello()
    {
      bool returnValue = false;

      MessageTypeDescriptor request =
                              new MessageTypeDescriptor(
                                      "__ServiceHost.MessageId.HANDSHAKE");
      request["__ServiceHost.ParamName.OriginatorMachineName"] = Dns.GetHostName();
      request["__ServiceHost.ParamName.HandshakeType"] =
                            "__ServiceHost.ParamValue.HandshakeType.Hello";

      // Send the hello.
      MessageResponseCollection responses = new MessageResponseCollection();
      InfoTrace.WriteLine(this,
                          "Workstation-side ServiceHost sending hello " +
                          "message;  OriginatorMachineName={0}",
                          request["__ServiceHost.ParamName.OriginatorMachineName"]);
      responses.Xml =
        ((IMessageChannel)this).SendMessage(request.Xml, null);

      // Verify success.
      if (responses.SuccessCount == 1)
      {
        InfoTrace.WriteLine(this,
                            "Server-side ServiceHost responded to hello " +
                            "message;  OriginatorMachineName={0}",
                            responses.Successes[0].ReturnParams.Find(
                           "__ServiceHost.ParamName.OriginatorMachineName").Value);
        returnValue = true;
      }
      else
      {
        InfoTrace.WriteLine(this,
                            "Did not receive success response from " +
                            "Server-side ServiceHost to hello message");
      }

      return returnValue;
    }

    /// <summary>
    /// Sends a goodbye message to the server-side ServiceHost.
    /// </summary>
    /// <returns>
    /// True if a success response is received from the server-side
    /// ServiceHost.
    /// </returns>
    bool IHandshake.SayGoodbye()
    {
      bool returnValue = false;

      MessageTypeDescriptor request =
                              new MessageTypeDescriptor(
                                        "__ServiceHost.MessageId.HANDSHAKE");
      request["__ServiceHost.ParamName.OriginatorMachineName"] = Dns.GetHostName();
      request["__ServiceHost.ParamName.HandshakeType"] =
                              "__ServiceHost.ParamValue.HandshakeType.Goodbye";

      // Send the goodbye.
      MessageResponseCollection responses = new MessageResponseCollection();
      InfoTrace.WriteLine(this,
                          "Workstation-side ServiceHost sending goodbye " +
                          "message;  OriginatorMachineName={0}",
                          request["__ServiceHost.ParamName.OriginatorMachineName"]);
      responses.Xml =
                 ((IMessageChannel)this).SendMessage(request.Xml, null);

      // Verify success.
      if (responses.SuccessCount == 1)
      {
        InfoTrace.WriteLine(this,
                            "Server-side ServiceHost responded to " +
                            "goodbye message;  OriginatorMachineName={0}",
                            responses.Successes[0].ReturnParams.Find(
                          "__ServiceHost.ParamName.OriginatorMachineName").Value);
        returnValue = true;
      }
      else
      {
        InfoTrace.WriteLine(this,
                            "Did not receive success response from " +
                            "Server-side ServiceHost to goodbye message");
      }

      return returnValue;
    }

    #endregion
  }
}
