/*
 * Declares a channel factory and paired before/after hooks for sends and posts, each taking a long
 * message cookie. The before hooks return a bool and may rewrite the descriptor by ref.
 */
using System.Security.Principal;

using Sage.Messaging;


namespace Sage.ServiceHost
{
	/// <summary>
	/// Specify policy on MessageBoard proxies
	/// </summary>
	internal interface IMessageBoardProxyPolicy
	{
		IMessageChannel CreateMessageChannel();

		bool BeforeSendMessage(long messageCookie, ref string messageTypeDescriptorAsXml, object argument);
		string AfterSendMessage(long messageCookie, string response);

		bool BeforePostMessage(long messageCookie, ref string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink);
		void AfterPostMessage(long messageCookie);
	}
}
