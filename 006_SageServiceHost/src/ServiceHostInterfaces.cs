using Sage.Messaging;

namespace Sage.ServiceHost
{
	/// <summary>
	/// State of the service host as a client of the workstation sees it.
	/// </summary>
	public interface IServiceHostState
	{
		bool IsServerResponsive { get; }
	}

	/// <summary>
	/// The argument a server-side target receives for a message that came with a return address: the
	/// channel back to the originating workstation's board, and the argument the originator sent.
	/// </summary>
	public interface IServiceHostContextMessageArgument
	{
		IMessageChannel OriginatorMessageBoardChannel { get; }
		object InnerMessageArgument { get; }
	}
}
