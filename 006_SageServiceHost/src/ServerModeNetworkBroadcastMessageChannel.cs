/*
 * Routes messages that arrive at the server's broadcast channel through nested envelopes and sends
 * broadcast requests out to the connected workstations. SendMessage and PostMessage use the same
 * three-way dispatch on the descriptor's message id. A return-address envelope wraps the argument
 * with the originator machine name. A terminal-services envelope then stamps the session user and
 * id onto that wrapper. Each of these re-enters the same method with the enclosed descriptor, and
 * only a broadcast-request descriptor reaches workstations, each receiving a network-broadcast
 * envelope over a remoting connection; any other id is answered with an error response rather than
 * an exception.
 */
using System;
using System.Runtime.Remoting;
using System.Globalization;
using Sage.Messaging;
using Sage.Diagnostics;

namespace Sage.ServiceHost
{
	internal class ServerModeNetworkBroadcastMessageChannel : MarshalByRefObject, IMessageChannel
	{
		public ServerModeNetworkBroadcastMessageChannel()
		{
		}

		/// <summary>
		/// Returning null gives this remoting object an infinite lease, so the remoting lifetime
		/// manager does not disconnect it after a lease period.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		#region IMessageChannel Members

		string Sage.Messaging.IMessageChannel.SendMessage(string messageTypeDescriptorAsXml, object argument)
		{
			string messageResponseAsXml = string.Empty;

			MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(messageTypeDescriptorAsXml);

			InfoTrace.WriteLine(this, "Received '{0}' for network broadcast message channel", reader.MessageId);

			// Dispatch is by exact message id, and each recursive call peels one envelope. A
			// return-address descriptor whose inner XML is a terminal-services descriptor around a
			// broadcast request therefore passes through all three branches in turn.
			if (IsReturnAddressMessage(reader))
			{
				string originatorMachineName = reader[SharedConstants.OriginatorMachineNameParamName];

				// The caller's argument becomes the inner argument of this wrapper, and the
				// recursive call sees only the wrapper.
				IServiceHostContextMessageArgument messageArgument = new ServiceHostContextMessageArgument(originatorMachineName, argument);

				// ExtendedXml holds the enclosed descriptor, so the recursion handles the next
				// envelope level with the wrapper as its argument.
				messageResponseAsXml = ((IMessageChannel)this).SendMessage(reader.ExtendedXml, messageArgument);
			}
			else if (IsTerminalServicesSessionMessage(reader))
			{
				string userName = reader[SharedConstants.OriginatorTerminalServicesSessionUserNameParamName];
				string sessionId = reader[SharedConstants.OriginatorTerminalServicesSessionIdParamName];

				// This branch expects to be reached from the return-address branch, whose wrapper
				// arrives here as the argument. The session values set on it are later copied into
				// the network-broadcast envelope.
				ServiceHostContextMessageArgument messageArgument = argument as ServiceHostContextMessageArgument;
				
				messageArgument.OriginatorTerminalServicesSessionUserName = userName;
				messageArgument.OriginatorTerminalServicesSessionId = sessionId;
				
				messageResponseAsXml = ((IMessageChannel)this).SendMessage(reader.ExtendedXml, messageArgument);
			}
			else if (IsNetworkBroadcastRequestMessage(reader))
			{
				ServiceHostContextMessageArgument serviceHostContextMessageArgument 
					= argument as ServiceHostContextMessageArgument;

				// The broadcast needs the wrapper's originator name to skip the sender, so an
				// unwrapped argument is answered with an error instead of a broadcast.
				if (serviceHostContextMessageArgument == null)
				{
					string messageArgumentErrorMessage 
						= string.Format(
							CultureInfo.InvariantCulture, 
							"argument for '{0}' message does not implement IServiceHostContextMessageArgument", 
							reader.MessageId);

					ErrorResponse errorResponse = new ErrorResponse();
					errorResponse.Message = messageArgumentErrorMessage;

					messageResponseAsXml = errorResponse.Xml;
				}
				else
				{
					string originatorMachineName = serviceHostContextMessageArgument.OriginatorMachineName;
					// The workstation list is read once per broadcast; an empty list yields an
					// empty response collection.
					string[] workstationMachineNames = Controller.ConnectedWorkstations;

					VerboseTrace.WriteLine(this, "workstationMachineNames.Length={0}", workstationMachineNames.Length);

					VerboseTrace.WriteLine(this, "Begin broadcasting message from:  {0}", originatorMachineName);

					// Collects one or more entries per workstation reached and becomes the
					// method's result after the loop.
					MessageResponseCollection engineBroadcastMessageResponseCollection = new MessageResponseCollection();

					foreach (string workstationMachineName in workstationMachineNames)
					{
						VerboseTrace.WriteLine(this, "Broadcast candidate:  {0}", workstationMachineName);

						// Exact, case-sensitive comparison; the originator is left out so it does
						// not receive its own broadcast.
						if (workstationMachineName == originatorMachineName)
						{
							VerboseTrace.WriteLine(this, "Skipping broadcast originator:  {0}", workstationMachineName);
						}
						else
						{
							try
							{
								VerboseTrace.WriteLine(this, "Sending broadcast message to workstation:  {0}", workstationMachineName);

								// A remoting proxy is made for each workstation on every message.
								// Exceptions from connecting or sending are caught below, so one
								// failing workstation does not stop the loop.
								IMessageChannel workstationMessageChannel
									= (IMessageChannel)RemotingServices.Connect
									(
										typeof(IMessageChannel),
										Config.WorkstationPipeLocalMessageBoardUri(workstationMachineName)
									);

								// The inner argument is sent rather than the wrapper, while the
								// session user and id travel as parameters of the envelope.
								messageResponseAsXml
									= workstationMessageChannel.SendMessage
									(
										EncloseMessageInNetworkBroadcastEnvelope(reader.ExtendedXml, serviceHostContextMessageArgument),
										((IServiceHostContextMessageArgument)serviceHostContextMessageArgument).InnerMessageArgument
									);
							}
							catch (Exception processSessionMessagesException)
							{
								ErrorTrace.WriteLine(this, "Unhandled exception during SendMessage to {0}:  \n{1}", workstationMachineName, processSessionMessagesException.ToString());

								// The exception becomes an error reply in messageResponseAsXml, so
								// it is collected below like any other reply.
								ErrorResponse sendErrorResponse = new ErrorResponse();
								sendErrorResponse.Message = processSessionMessagesException.Message;
								messageResponseAsXml = sendErrorResponse.Xml;
							}

							// A reply that is already a collection is merged entry by entry, and
							// any other reply is tagged with the workstation name. Example: with
							// workstations A (the originator), B and C each giving a single reply,
							// the result holds two entries, from B and from C.
							if (MessageResponse.IsMessageResponseCollection(messageResponseAsXml))
							{
								((IMessageResponses2)engineBroadcastMessageResponseCollection).Merge(new MessageResponseCollection(messageResponseAsXml));
							}
							else
							{
								engineBroadcastMessageResponseCollection.Add
								(
									MessageResponse.Create(workstationMachineName, messageResponseAsXml)
								);
							}
						}
					}

					// Replaces the last workstation's reply with the combined collection.
					messageResponseAsXml = engineBroadcastMessageResponseCollection.Xml;

					VerboseTrace.WriteLine(this, "End broadcasting message from:  {0}", originatorMachineName);
				}
			}
			else
			{
				// Unknown ids come back as a bare error response, whereas PostMessage wraps its
				// errors in a collection.
				ErrorResponse unexpectedMessageResponse = new ErrorResponse();
				unexpectedMessageResponse.Message
					= string.Format
					( 
						CultureInfo.InvariantCulture, 
						"ServerModeNetworkBroadcastMessageChannel received an unexpected message '{0}'",
						reader.MessageId
					);

				messageResponseAsXml	= unexpectedMessageResponse.Xml;
			}

			return messageResponseAsXml;
		}

		/// <summary>
		/// Uses the same envelope dispatch as SendMessage, but replies go to messageResponseSink
		/// instead of a return value, and no replies are combined here.
		/// </summary>
		void Sage.Messaging.IMessageChannel.PostMessage(string messageTypeDescriptorAsXml, object argument, Sage.Messaging.IPostMessageReturn messageResponseSink)
		{
			MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(messageTypeDescriptorAsXml);

			InfoTrace.WriteLine(this, "Received '{0}' for network broadcast message channel", reader.MessageId);

			if (IsReturnAddressMessage(reader))
			{
				string originatorMachineName = reader[SharedConstants.OriginatorMachineNameParamName];

				IServiceHostContextMessageArgument messageArgument = new ServiceHostContextMessageArgument(originatorMachineName, argument);

				((IMessageChannel)this).PostMessage(reader.ExtendedXml, messageArgument, messageResponseSink);
			}
			else if (IsTerminalServicesSessionMessage(reader))
			{
				string userName = reader[SharedConstants.OriginatorTerminalServicesSessionUserNameParamName];
				string sessionId = reader[SharedConstants.OriginatorTerminalServicesSessionIdParamName];

				ServiceHostContextMessageArgument messageArgument = argument as ServiceHostContextMessageArgument;
				
				messageArgument.OriginatorTerminalServicesSessionUserName = userName;
				messageArgument.OriginatorTerminalServicesSessionId = sessionId;
				
				((IMessageChannel)this).PostMessage(reader.ExtendedXml, messageArgument, messageResponseSink);
			}
			else if (IsNetworkBroadcastRequestMessage(reader))
			{
				ServiceHostContextMessageArgument serviceHostContextMessageArgument 
					= argument as ServiceHostContextMessageArgument;

				if (serviceHostContextMessageArgument == null)
				{
					string messageArgumentErrorMessage 
						= string.Format
						(
							CultureInfo.InvariantCulture,
							"argument for '{0}' message does not implement IServiceHostContextMessageArgument", 
							reader.MessageId
						);

					ErrorResponse errorResponse = new ErrorResponse();
					errorResponse.Message = messageArgumentErrorMessage;

					// Unlike SendMessage, the error reaches the sink inside a one-entry response
					// collection.
					MessageResponseCollection engineBroadcastMessageResponseCollection = new MessageResponseCollection();
					engineBroadcastMessageResponseCollection.Add(errorResponse);

					messageResponseSink.MessageResponse = engineBroadcastMessageResponseCollection.Xml;
				}
				else
				{
					string originatorMachineName = serviceHostContextMessageArgument.OriginatorMachineName;
					string[] workstationMachineNames = Controller.ConnectedWorkstations;

					VerboseTrace.WriteLine(this, "workstationMachineNames.Length={0}", workstationMachineNames.Length);

					VerboseTrace.WriteLine(this, "Begin broadcasting message from:  {0}", originatorMachineName);

					foreach (string workstationMachineName in workstationMachineNames)
					{
						VerboseTrace.WriteLine(this, "Broadcast candidate:  {0}", workstationMachineName);

						if (workstationMachineName == originatorMachineName)
						{
							VerboseTrace.WriteLine(this, "Skipping broadcast originator:  {0}", workstationMachineName);
						}
						else
						{
							try
							{
								VerboseTrace.WriteLine(this, "Posting broadcast message to workstation:  {0}", workstationMachineName);

								IMessageChannel workstationMessageChannel
									= (IMessageChannel)RemotingServices.Connect
									(
										typeof(IMessageChannel),
										Config.WorkstationPipeLocalMessageBoardUri(workstationMachineName)
									);

								// The same sink is handed to every workstation; on this path this
								// method writes nothing to it itself.
								workstationMessageChannel.PostMessage
								(
									EncloseMessageInNetworkBroadcastEnvelope(reader.ExtendedXml, serviceHostContextMessageArgument),
									((IServiceHostContextMessageArgument)serviceHostContextMessageArgument).InnerMessageArgument,
									messageResponseSink
								);
							}
							catch (Exception processSessionMessagesException)
							{
								// A failed post is only traced; nothing is written to the sink for
								// that workstation.
								ErrorTrace.WriteLine(this, "Unhandled exception during PostMessage to {0}:  \n{1}", workstationMachineName, processSessionMessagesException.ToString());
							}
						}
					}

					VerboseTrace.WriteLine(this, "End broadcasting message from:  {0}", originatorMachineName);
				}
			}
			else
			{
				string unexpectedMessageIdErrorMessage
					= string.Format
					( 
						CultureInfo.InvariantCulture, 
						"ServerModeNetworkBroadcastMessageChannel received an unexpected message '{0}'",
						reader.MessageId
					);

				ErrorResponse unexpectedMessageResponse = new ErrorResponse();
				unexpectedMessageResponse.Message = unexpectedMessageIdErrorMessage;

				MessageResponseCollection unexpectedMessageResponseCollection = new MessageResponseCollection();
				unexpectedMessageResponseCollection.Add(unexpectedMessageResponse);

				messageResponseSink.MessageResponse = unexpectedMessageResponseCollection.Xml;
			}
		}

		#endregion

		private static bool IsReturnAddressMessage(MessageTypeDescriptorReader reader)
		{
			return reader.MessageId == SharedConstants.ReturnAddressMessageId;
		}

		protected static bool IsTerminalServicesSessionMessage(MessageTypeDescriptorReader reader)
		{
			return reader.MessageId == SharedConstants.TerminalServicesSessionMessageId;
		}

		private static bool IsNetworkBroadcastRequestMessage(MessageTypeDescriptorReader reader)
		{
			return reader.MessageId == SharedConstants.NetworkBroadcastRequestMessageId;
		}

		/// <summary>
		/// Builds a network-broadcast descriptor around the request's inner descriptor and carries
		/// the originator's session user and id as parameters. These are empty strings when no
		/// terminal-services envelope set them, because the wrapper's constructor starts them
		/// empty.
		/// </summary>
		private static string EncloseMessageInNetworkBroadcastEnvelope(string messageTypeDescriptorAsXml, ServiceHostContextMessageArgument serviceHostContextMessageArgument)
		{
			MessageTypeDescriptor networkBroadcastMessage = new MessageTypeDescriptor(SharedConstants.NetworkBroadcastMessageId);
			networkBroadcastMessage.ExtendedXml = messageTypeDescriptorAsXml;

			networkBroadcastMessage[SharedConstants.OriginatorTerminalServicesSessionUserNameParamName] = serviceHostContextMessageArgument.OriginatorTerminalServicesSessionUserName;
			networkBroadcastMessage[SharedConstants.OriginatorTerminalServicesSessionIdParamName] = serviceHostContextMessageArgument.OriginatorTerminalServicesSessionId;

			return networkBroadcastMessage.Xml;
		}
	}
}
