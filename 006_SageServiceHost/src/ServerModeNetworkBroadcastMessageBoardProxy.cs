namespace Sage.ServiceHost
{
  /// <summary>
  /// This class provides a workstation-side representation of the
  /// external "n-to-n and n-to-1" message board (always running out-of-process
  /// on the server-side).
  /// </summary>
  /// <remarks>
  /// <para><font color="red"><b>NOTE:</b> Do not add public methods to this
  /// class; they will be exposed to remote clients.</font></para>
  /// </remarks>
  internal class ServerModeNetworkBroadcastMessageBoardProxy : 
    MessageBoardProxyBase
  {
    #region Construction.

    /// <summary>
    /// Constructs an instance.
    /// </summary>
    public ServerModeNetworkBroadcastMessageBoardProxy()
                  : base(
               new ServerModeNetworkBroadcastMessageBoardProxyPolicy(), false) { }

    #endregion
  }
}
