namespace Sage.ServiceHost
{
	using Sage.Messaging;
	using Sage.Diagnostics;

	/// <summary>
	/// Message board serving a single Terminal Services session.
	/// </summary>
	internal class TerminalServicesSessionLocalMessageBoard : WorkstationModeLocalMessageBoard
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public TerminalServicesSessionLocalMessageBoard()
		{
		}
			
		#region MessageChannel Alternatives

		/// <summary>
		/// Default implementation for "synchronous" or request-response messaging.
		/// </summary>
		protected override string SendMessage( string messageTypeDescriptorAsXml, object argument )
		{
			MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(messageTypeDescriptorAsXml);
			InfoTrace.WriteLine( this, "Received '{0}' for message board '{1}'", reader.MessageId, (InternalMessageBoard as IMessageBoardIdentifier).Id );
			return base.SendMessage(messageTypeDescriptorAsXml, argument);
		}
		
		/// <summary>
		/// Default implementation for asynchronous or "response later on" messaging, using the provided sink
		/// </summary>
		protected override void PostMessage( string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink )
		{
			MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(messageTypeDescriptorAsXml);
			InfoTrace.WriteLine( this, "Received '{0}' for message board '{1}'", reader.MessageId, (InternalMessageBoard as IMessageBoardIdentifier).Id );
			base.PostMessage(messageTypeDescriptorAsXml, argument, messageResponseSink);
		}
		
		#endregion
	}
}
