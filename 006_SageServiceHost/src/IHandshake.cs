namespace Sage.ServiceHost
{
	/// <summary>
	/// Specify members on MessageBoard proxies/servers
	/// </summary>
	internal interface IHandshake
	{
		bool SayHello();
		bool SayGoodbye();
	}
}
