namespace Sage.ServiceHost
{
  /// <summary>
  /// This class provides a workstation-side representation of the
  /// "n-to-n and n-to-1" message board (plugin service dispatching called from
  /// this message board runs in-process on the workstation-side).
  /// </summary>
  /// <remarks>
  /// <para><font color="red"><b>NOTE:</b> Do not add public methods to this
  /// class; they will be exposed to remote clients.</font></para>
  /// </remarks>
  internal class WorkstationModeNetworkBroadcastMessageBoardProxy : 
    MessageBoardProxyBase
  {
    #region Construction.

    /// <summary>
    /// Constructs an instance.
    /// </summary>
    public WorkstationModeNetworkBroadcastMessageBoardProxy()
                  : base(
               new WorkstationModeNetworkBroadcastMessageBoardProxyPolicy(),
               true) { }

    #endregion
  }
}
