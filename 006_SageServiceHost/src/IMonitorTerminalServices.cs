namespace Sage.ServiceHost
{
	/// <summary>
	/// Start and stop monitoring of terminal services sessions
	/// </summary>
	internal interface IMonitorTerminalServices
	{
		void StartMonitoring();
		void StopMonitoring();
	}
}
