/*
 * Routes messages that arrive at a workstation-mode local message board, and keeps one child board
 * for each Terminal Services session. Each incoming descriptor is read once and dispatched by its
 * MessageId. Session messages go to the originating session's board. Network broadcasts go to the
 * other session boards and then back through this board's own channel. Target-cache messages edit
 * the routing catalog under a writer lock, and all other messages go to InternalMessageBoard under
 * a reader lock. The session table is a Hashtable guarded by its SyncRoot monitor and kept current
 * by a one-minute timer plus a thread-pool wait on logon and logoff events, both started by
 * StartMonitoring and stopped by StopMonitoring.
 */
namespace Sage.ServiceHost
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.Net;
	using System.Runtime.InteropServices;
	using System.Threading;
	using Sage.Messaging;
	using Sage.Diagnostics;

	/// <summary>
	/// Local message board for workstation mode that also manages one message board per Terminal Services session.
	/// </summary>
	internal class WorkstationModeLocalMessageBoard : LocalMessageBoardBase, IMessageChannel, IMonitorTerminalServices, IBrodcastToLocalTerminalServicesMessageBoards
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public WorkstationModeLocalMessageBoard() : base (Config.WorkstationModeRoutingCatalogFolder)
		{
		}
		
		#region IMessageChannel Members
		
		/// <summary>
		/// Both explicit interface members forward to the protected virtual methods, so on a
		/// per-session board the TerminalServicesSessionLocalMessageBoard override runs first and
		/// then defers back here.
		/// </summary>
		string IMessageChannel.SendMessage( string messageTypeDescriptorAsXml, object argument )
		{
			return SendMessage( messageTypeDescriptorAsXml, argument );
		}
		
		void IMessageChannel.PostMessage( string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink )
		{
			PostMessage( messageTypeDescriptorAsXml, argument, messageResponseSink );
		}
		
		#endregion

		#region IMonitorTerminalServices Members

		/// <summary>
		/// Runs one sync right away, starts the periodic timer only if none exists, and queues a
		/// blocking wait for logon and logoff events. The lock is the same monitor the sync takes,
		/// so a timer tick cannot interleave with this first sync. Monitor locks are reentrant, so
		/// the nested lock inside the sync does not deadlock.
		/// </summary>
		void IMonitorTerminalServices.StartMonitoring()
		{
			if ( PInvoke.Kernel32.IsTerminalServicesInstalledInAppServerMode() )
			{
				lock( _messageBoardsByTerminalServicesSessionKey.SyncRoot )
				{
					SyncTerminalServicesSessionMessageBoards( null );
					if ( _terminalServicesSessionSyncTimer == null )
					{
						VerboseTrace.WriteLine( this, "Starting Terminal Services session sync timer" );
						// Due time and period are both 60000 ms, so the first timer sync comes one
						// minute after the immediate sync above, and then once a minute after
						// that.
						_terminalServicesSessionSyncTimer = 
							new Timer( 
								new TimerCallback( SyncTerminalServicesSessionMessageBoards ),
								null,
								_timerIntervalAsMilliseconds,
								_timerIntervalAsMilliseconds );
					}
					// The wait runs on a thread-pool thread and queues a new wait after each logon
					// or logoff, so the session table also updates between timer ticks.
					QueueUpWaitForTerminalServicesSystemEvent();
				}
			}
			else
			{
				VerboseTrace.WriteLine( this, "Bypassing Terminal Services monitoring ... Terminal Services not installed" );
			}
		}

		/// <summary>
		/// Disposes the timer and flushes outstanding event waits.
		/// WaitForTerminalServicesSystemEvent queues a new wait only when the returned flags
		/// include logon or logoff, so a wait released by the flush without those flags ends the
		/// event loop.
		/// </summary>
		void IMonitorTerminalServices.StopMonitoring()
		{
			if ( PInvoke.Kernel32.IsTerminalServicesInstalledInAppServerMode() )
			{
				if ( _terminalServicesSessionSyncTimer != null )
				{
					VerboseTrace.WriteLine( this, "Stopping Terminal Services session sync timer" );
					_terminalServicesSessionSyncTimer.Dispose();
					_terminalServicesSessionSyncTimer = null;
				}
				//WTS_EVENT_FLUSH releases any pending WTSWaitSystemEvent calls
				VerboseTrace.WriteLine( this, "About to unblock any outstanding WTSWaitSystemEvent calls" );
				IntPtr	serverHandle	= IntPtr.Zero;												//WTS_CURRENT_SERVER_HANDLE - we only monitor there, thus zero as value
				// 0x80000000 is above int.MaxValue, so the literal needs an unchecked cast; the
				// cast back to uint below keeps the same bit pattern.
				int	eventMask	= unchecked((int)0x80000000);								//WTS_EVENT_FLUSH
				uint	eventFlags;
				// The returned flags are not used; this call only releases blocked waiters.
				PInvoke.WTSapi32.WTSWaitSystemEvent( serverHandle, (uint)eventMask, out eventFlags );
			}
			else
			{
				VerboseTrace.WriteLine( this, "Bypassing Terminal Services monitoring ... Terminal Services not installed" );
			}
		}
		#endregion

		#region IBrodcastToLocalTerminalServicesMessageBoards Members

		/// <summary>
		/// Sends the message synchronously to every session board whose key differs from the
		/// originator's and merges all answers into one MessageResponseCollection. When Terminal
		/// Services is not in application server mode, the table is not touched and the XML of an
		/// empty collection is returned. The NETWORK_BROADCAST path of SendMessage calls this while
		/// holding the SyncRoot lock, which keeps the sync from changing the table during the
		/// foreach.
		/// </summary>
		string IBrodcastToLocalTerminalServicesMessageBoards.SendLocalBroadcastMessage( string userName, string sessionId, string messageTypeDescriptorAsXml, object argument )
		{
			MessageResponseCollection messageResponses = new MessageResponseCollection();
			
			if ( PInvoke.Kernel32.IsTerminalServicesInstalledInAppServerMode() )
			{
				//send the message to message boards for other terminal services sessions
				TerminalServicesSessionKey	messageBoardToExclude		= new TerminalServicesSessionKey( userName, sessionId);
				// Keys compare by their text, so the originator is skipped only when both user
				// name and session id match. For example, user name u and session id 3 give the
				// text 'UserName=u, SessionId=3'.
				VerboseTrace.WriteLine( this, "Begin Terminal Services session message board broadcasting message from:  {0}", messageBoardToExclude );
				foreach( DictionaryEntry messageBoard in _messageBoardsByTerminalServicesSessionKey )
				{
					VerboseTrace.WriteLine( this, "Broadcast candidate:  {0}", messageBoard.Key );
					if ( messageBoard.Key.Equals( messageBoardToExclude ) )
					{
						VerboseTrace.WriteLine( this, "Skipping broadcast originator:  {0}", messageBoard.Key );
					}
					else
					{
						VerboseTrace.WriteLine( this, "Sending broadcast message to message board:  {0}", messageBoard.Key );
						string	responses		= (messageBoard.Value as IMessageChannel).SendMessage( messageTypeDescriptorAsXml, argument );
						// A board that answers with a whole collection has its entries merged into
						// this collection. A single answer is wrapped in a response whose target
						// id is the session key text.
						if ( MessageResponse.IsMessageResponseCollection( responses ) )
						{
							((IMessageResponses2)messageResponses).Merge( new MessageResponseCollection( responses ) );
						}
						else
						{
							messageResponses.Add( MessageResponse.Create( (messageBoard.Key as TerminalServicesSessionKey).ToString(), responses ) );
						}
					}
				}
				VerboseTrace.WriteLine( this, "End Terminal Services session message board broadcasting message from:  {0}", messageBoardToExclude );
			}
			return messageResponses.Xml;
		}

		/// <summary>
		/// Asynchronous counterpart: every board except the originator's gets the same message and
		/// the same response sink, and nothing is collected here.
		/// </summary>
		void IBrodcastToLocalTerminalServicesMessageBoards.PostLocalBroadcastMessage( string userName, string sessionId, string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink )
		{
			if ( PInvoke.Kernel32.IsTerminalServicesInstalledInAppServerMode() )
			{
				TerminalServicesSessionKey	messageBoardToExclude		= new TerminalServicesSessionKey( userName, sessionId);
				VerboseTrace.WriteLine( this, "Begin Terminal Services session message board broadcasting message from:  {0}", messageBoardToExclude );
				foreach( DictionaryEntry messageBoard in _messageBoardsByTerminalServicesSessionKey )
				{
					VerboseTrace.WriteLine( this, "Broadcast candidate:  {0}", messageBoard.Key );
					if ( messageBoard.Key.Equals( messageBoardToExclude ) )
					{
						VerboseTrace.WriteLine( this, "Skipping broadcast originator:  {0}", messageBoard.Key );
					}
					else
					{
						VerboseTrace.WriteLine( this, "Posting broadcast message to message board:  {0}", messageBoard.Key );
						(messageBoard.Value as IMessageChannel).PostMessage( messageTypeDescriptorAsXml, argument, messageResponseSink );
					}
				}
				VerboseTrace.WriteLine( this, "End Terminal Services session message board broadcasting message from:  {0}", messageBoardToExclude );
			}
		}
		#endregion

		#region MessageChannel Alternatives
		
		/// <summary>
		/// Default implementation for "synchronous" or request-response messaging.
		/// </summary>
		protected virtual string SendMessage( string messageTypeDescriptorAsXml, object argument )
		{
			string			returnValue		= string.Empty;
			
			MessageTypeDescriptorReader	reader			= new MessageTypeDescriptorReader( messageTypeDescriptorAsXml );
			InfoTrace.WriteLine( this, "Received '{0}' for message board '{1}'", reader.MessageId, (InternalMessageBoard as IMessageBoardIdentifier).Id );
			if ( IsTerminalServicesSessionMessage( reader ) )
			{
				// The board is looked up or created from the originator user name and session id
				// carried in the descriptor, and it receives the extended XML rather than the raw
				// descriptor.
				IMessageChannel messageChannel = this.MessageChannelForTerminalServicesSessionMessage( reader );
				returnValue = messageChannel.SendMessage( reader.ExtendedXml, argument );
			}
			else if ( IsNetworkBroadcastMessage( reader ) )
			{
				MessageResponseCollection messageResponses = new MessageResponseCollection();
				// The lock is held across the whole local broadcast so the table cannot change
				// while SendLocalBroadcastMessage enumerates it. With no session boards the step
				// is skipped and the collection starts empty.
				lock( _messageBoardsByTerminalServicesSessionKey.SyncRoot )
				{
					//first send the message to message boards for other terminal services sessions
					if ( _messageBoardsByTerminalServicesSessionKey.Count > 0 )
					{
						string	userName						= reader[ "__ServiceHost.ParamName.OriginatorTerminalServicesSessionUserName" ];
						string	sessionId						= reader[ "__ServiceHost.ParamName.OriginatorTerminalServicesSessionId" ];
						string	terminalSessionLocalResponses	= ((IBrodcastToLocalTerminalServicesMessageBoards)this).SendLocalBroadcastMessage( userName, sessionId, reader.ExtendedXml, argument );
						if (MessageResponse.IsMessageResponseCollection(terminalSessionLocalResponses))
						{
							((IMessageResponses2)messageResponses).Merge( new MessageResponseCollection( terminalSessionLocalResponses ) );
						}
						else
						{
							// A non-collection answer from the local broadcast is filed under the
							// fixed target id LocalTerminalServicesSessions.
							messageResponses.Add( MessageResponse.Create( "LocalTerminalServicesSessions", terminalSessionLocalResponses ) );
						}
					}
				}
				//then broadcast the message to other app server boxes
				string	otherBoxResponses	= ((IMessageChannel)this).SendMessage( reader.ExtendedXml, argument );
				// The second leg above goes back through the explicit interface, so it re-enters
				// this virtual SendMessage with the extended descriptor instead of calling
				// InternalMessageBoard directly. Its answer is merged, or is filed under this
				// machine's DNS host name when it is a single response.
				if (MessageResponse.IsMessageResponseCollection(otherBoxResponses))
				{
					((IMessageResponses2)messageResponses).Merge( new MessageResponseCollection( otherBoxResponses ) );
				}
				else
				{
					messageResponses.Add( MessageResponse.Create( Dns.GetHostName(), otherBoxResponses ) );
				}
				returnValue = messageResponses.Xml;
			}
			else if ( IsTargetCacheMessage( reader ) )
			{
				VerboseTrace.WriteLine( this, "Locking InternalMessageBoard.RoutingCatalog" );
				// Target-cache messages add or remove catalog entries, so they take the writer
				// lock, which waits until every reader in the default branch has left.
				// Timeout.Infinite makes the call block until the lock is granted.
				_routingCatalogLock.AcquireWriterLock( Timeout.Infinite );
				try
				{
					VerboseTrace.WriteLine( this, "Locked InternalMessageBoard.RoutingCatalog" );
					returnValue				= this.HandleTargetCacheMessage( reader );
				}
				finally
				{
					_routingCatalogLock.ReleaseWriterLock();
					VerboseTrace.WriteLine( this, "Unlocked InternalMessageBoard.RoutingCatalog" );
				}
			}
			else
			{
				VerboseTrace.WriteLine( this, "Locking InternalMessageBoard.RoutingCatalog" );
				// Ordinary messages only read the routing catalog, so many can run at once under
				// the reader lock while a target-cache update waits.
				_routingCatalogLock.AcquireReaderLock( Timeout.Infinite );
				try
				{
					VerboseTrace.WriteLine( this, "Locked InternalMessageBoard.RoutingCatalog" );
					returnValue				= InternalMessageBoard.SendMessage( messageTypeDescriptorAsXml, argument );
				}
				finally
				{
					_routingCatalogLock.ReleaseReaderLock();
					VerboseTrace.WriteLine( this, "Unlocked InternalMessageBoard.RoutingCatalog" );
				}
			}
			return returnValue;
		}
		
		/// <summary>
		/// Default implementation for asynchronous or "response later on" messaging, using the provided sink
		/// </summary>
		protected virtual void PostMessage( string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink )
		{
			// Uses the same dispatch as SendMessage, but each leg posts with the caller's sink and
			// nothing is collected here. The response built by the target-cache branch is
			// discarded.
			MessageTypeDescriptorReader	reader		= new MessageTypeDescriptorReader( messageTypeDescriptorAsXml );
			InfoTrace.WriteLine( this, "Received '{0}' for message board '{1}'", reader.MessageId, (InternalMessageBoard as IMessageBoardIdentifier).Id );
			if ( IsTerminalServicesSessionMessage( reader ) )
			{
				IMessageChannel messageChannel = this.MessageChannelForTerminalServicesSessionMessage( reader );
				messageChannel.PostMessage( reader.ExtendedXml, argument, messageResponseSink );
			}
			else if ( IsNetworkBroadcastMessage( reader ) )
			{
				// As in SendMessage, the table stays locked while the session boards are posted
				// to, and the post to other machines runs after the lock is released.
				lock( _messageBoardsByTerminalServicesSessionKey.SyncRoot )
				{
					//first send the message to message boards for other terminal services sessions
					if ( _messageBoardsByTerminalServicesSessionKey.Count > 0 )
					{
						string	userName			= reader[ "__ServiceHost.ParamName.OriginatorTerminalServicesSessionUserName" ];
						string	sessionId			= reader[ "__ServiceHost.ParamName.OriginatorTerminalServicesSessionId" ];
						((IBrodcastToLocalTerminalServicesMessageBoards)this).PostLocalBroadcastMessage( userName, sessionId, reader.ExtendedXml, argument, messageResponseSink );
					}
				}
				//then broadcast the message to other app server boxes
				(this as IMessageChannel).PostMessage( reader.ExtendedXml, argument, messageResponseSink );
			}
			else if ( IsTargetCacheMessage( reader ) )
			{
				VerboseTrace.WriteLine( this, "Locking InternalMessageBoard.RoutingCatalog" );
				_routingCatalogLock.AcquireWriterLock( Timeout.Infinite );
				try
				{
					VerboseTrace.WriteLine( this, "Locked InternalMessageBoard.RoutingCatalog" );
					this.HandleTargetCacheMessage( reader );
				}
				finally
				{
					_routingCatalogLock.ReleaseWriterLock();
					VerboseTrace.WriteLine( this, "Unlocked InternalMessageBoard.RoutingCatalog" );
				}
			}
			else
			{
				VerboseTrace.WriteLine( this, "Locking InternalMessageBoard.RoutingCatalog" );
				_routingCatalogLock.AcquireReaderLock( Timeout.Infinite );
				try
				{
					VerboseTrace.WriteLine( this, "Locked InternalMessageBoard.RoutingCatalog" );
					InternalMessageBoard.PostMessage( messageTypeDescriptorAsXml, argument, messageResponseSink );
				}
				finally
				{
					_routingCatalogLock.ReleaseReaderLock();
					VerboseTrace.WriteLine( this, "Unlocked InternalMessageBoard.RoutingCatalog" );
				}
			}
		}
		
		#endregion
		
		#region Helper Methods
		/// <summary>
		/// The three predicates compare the MessageId exactly; an id that matches none of them
		/// takes the default InternalMessageBoard branch.
		/// </summary>
		private static bool IsTargetCacheMessage( MessageTypeDescriptorReader reader )
		{
			return reader.MessageId == "__ServiceHost.MessageId.TARGET_CACHE";
		}
		
		protected static bool IsTerminalServicesSessionMessage( MessageTypeDescriptorReader reader )
		{
			return reader.MessageId == "__ServiceHost.MessageId.TERMINAL_SERVICES_SESSION";
		}
		
		protected static bool IsNetworkBroadcastMessage( MessageTypeDescriptorReader reader )
		{
			return reader.MessageId == "__ServiceHost.MessageId.NETWORK_BROADCAST";
		}
		
		/// <summary>
		/// Edits the routing catalog from the descriptor's parameters and returns the XML of one
		/// response. Callers must hold the writer lock on _routingCatalogLock.
		/// </summary>
		private string HandleTargetCacheMessage( MessageTypeDescriptorReader reader )
		{
			string				returnValue		= string.Empty;
			IMessageResponse	messageResponse	= null;
			string				operationType	= reader["__ServiceHost.ParamName.OperationType"];
			string				targetMsgId		= reader["__ServiceHost.ParamName.TargetMsgId"];
			string				targetId		= reader["__ServiceHost.ParamName.TargetId"];
			string				url				= reader["__ServiceHost.ParamName.Url"];
			IRoutingCatalog		catalog			= InternalMessageBoard.RoutingCatalog;
			
			// Add is idempotent: the message entry and the target are created only when missing.
			// An existing target keeps its old URI and type even if the request carries new ones,
			// and success is reported either way.
			if ( operationType == "__ServiceHost.ParamValue.OperationType.AddRunningTarget" )
			{
				string				qualifiedTypeName	= reader["__ServiceHost.ParamName.QualifiedTypeName"];
				IRoutingCatalogMessage	msg = catalog.RoutingCatalogMessages.Find( targetMsgId );
				
				if ( msg == null )
				{
					msg = new RoutingCatalogMessage();
					msg.MessageId	= targetMsgId;
					catalog.RoutingCatalogMessages.Add( msg );
				}

				IRoutingCatalogTarget	target	= msg.RoutingCatalogTargets.Find( targetId );
				
				if ( target == null )
				{
					target = new RoutingCatalogTarget();
					target.Assembly					= "TSMessagingInterfaces.dll";
					target.CacheTarget				= "false";
					target.ExecutionEnvironment		= "managed";
					// HasReturnParams is 'true' only for the exact type name
					// Sage.Messaging.IMessageTargetWithReturn; any other name, including null,
					// yields 'false'.
					target.HasReturnParams			= ( qualifiedTypeName == "Sage.Messaging.IMessageTargetWithReturn" ) ? "true" : "false";
					target.Location					= "remote";
					target.QualifiedTypeName		= qualifiedTypeName;
					target.TargetId					= targetId;
					target.URI						= url;
					msg.RoutingCatalogTargets.Add( target );
					InfoTrace.WriteLine( this, "Target added:  {0}", targetId );
				}
				
				messageResponse	= new SuccessResponse( targetId );
			}
			else if ( operationType == "__ServiceHost.ParamValue.OperationType.RemoveRunningTarget" )
			{
				// Remove reports success even when the message entry is not found. When the last
				// target of an entry is removed, the entry itself is dropped, so no empty message
				// entry stays in the catalog.
				IRoutingCatalogMessage	msg = catalog.RoutingCatalogMessages.Find( targetMsgId );
				
				if ( msg != null )
				{
					msg.RoutingCatalogTargets.Remove(targetId);
					if ( msg.RoutingCatalogTargets.Count == 0 )
					{
						catalog.RoutingCatalogMessages.Remove(targetMsgId);
					}
					InfoTrace.WriteLine( this, "Target removed:  {0}", targetId );
				}

				messageResponse	= new SuccessResponse( targetId );
			}
			else
			{
				// Any other operation type, including a missing one, yields an ErrorResponse
				// naming the operation type and MessageId, and the catalog is left unchanged.
				string	errorMessage	= string.Format( CultureInfo.InvariantCulture, "Unhandled operationType='{0}' for MessageId='{1}'", operationType, reader.MessageId );
				messageResponse			= new ErrorResponse();
				messageResponse.TargetId= targetId;
				((ErrorResponse)messageResponse).Message	= errorMessage;
			}
			
			returnValue	= messageResponse.Xml;
			return returnValue;
		}

		/// <summary>
		/// Builds the session key from the descriptor and returns that session's board, creating
		/// one if needed. The board is created even when no such session exists; the next sync
		/// removes it once IsSessionValid reports false.
		/// </summary>
		private IMessageChannel MessageChannelForTerminalServicesSessionMessage( MessageTypeDescriptorReader reader )
		{
			string				userName		= reader[ "__ServiceHost.ParamName.OriginatorTerminalServicesSessionUserName" ];
			string				sessionId		= reader[ "__ServiceHost.ParamName.OriginatorTerminalServicesSessionId" ];
			IMessageChannel		messageChannel	= null;
			lock( _messageBoardsByTerminalServicesSessionKey.SyncRoot )
			{
				TerminalServicesSessionKey	key	= new TerminalServicesSessionKey( userName, sessionId );
				messageChannel	= this.MessageChannelForTerminalServicesSessionKey( key );
			}
			
			return messageChannel;
		}
		
		/// <summary>
		/// Looks up or creates the board for a key under the table's lock, so two callers with the
		/// same key end up with one board. The sync uses this to add boards for new sessions and
		/// ignores the return value.
		/// </summary>
		private IMessageChannel MessageChannelForTerminalServicesSessionKey( TerminalServicesSessionKey key )
		{
			IMessageChannel		messageChannel	= null;
			lock( _messageBoardsByTerminalServicesSessionKey.SyncRoot )
			{
				if ( _messageBoardsByTerminalServicesSessionKey.Contains( key ) )
				{
					VerboseTrace.WriteLine( this, "Found existing message board for valid Terminal Services session '{0}'", key );
					messageChannel	= (IMessageChannel)_messageBoardsByTerminalServicesSessionKey[key];
				}
				else
				{
					VerboseTrace.WriteLine( this, "No existing message board for valid Terminal Services session '{0}';  creating", key );
					messageChannel = new TerminalServicesSessionLocalMessageBoard();
					_messageBoardsByTerminalServicesSessionKey[key] = messageChannel;
				}
			}
			
			return messageChannel;
		}
		
		/// <summary>
		/// Brings the table in line with the live sessions in two passes. It first drops boards
		/// whose session no longer reports the recorded user, then adds boards for sessions that
		/// have a user. The parameter only satisfies the TimerCallback signature.
		/// </summary>
		private void SyncTerminalServicesSessionMessageBoards( object dummy )
		{
			lock( _messageBoardsByTerminalServicesSessionKey.SyncRoot )
			{
				//first remove any message boards for sessions no longer valid
				VerboseTrace.WriteLine( this, "Searching for Terminal Services sessions which are no longer valid" );
				ArrayList	terminalServicesSessionKeysToRemove = null;
				// Stale keys are collected first and removed after the foreach, because changing a
				// Hashtable while enumerating it makes the enumerator throw.
				foreach( DictionaryEntry terminalServicesSessionKeyAndMessageBoard in _messageBoardsByTerminalServicesSessionKey )
				{
					if ( (terminalServicesSessionKeyAndMessageBoard.Key as TerminalServicesSessionKey).IsSessionValid == false )
					{
						VerboseTrace.WriteLine( this, "Found Terminal Services session which is no longer valid '{0}'", (terminalServicesSessionKeyAndMessageBoard.Key as TerminalServicesSessionKey) );
						if ( terminalServicesSessionKeysToRemove == null )
						{
							terminalServicesSessionKeysToRemove = new ArrayList();
						}
						terminalServicesSessionKeysToRemove.Add( terminalServicesSessionKeyAndMessageBoard.Key );
					}
				}
				if ( terminalServicesSessionKeysToRemove != null )
				{
					foreach( TerminalServicesSessionKey terminalServicesSessionKey in terminalServicesSessionKeysToRemove )
					{
						_messageBoardsByTerminalServicesSessionKey.Remove( terminalServicesSessionKey );
						VerboseTrace.WriteLine( this, "Removed message board for Terminal Services session which is no longer valid '{0}'", terminalServicesSessionKey );
					}
				}
				
				VerboseTrace.WriteLine( this, "Searching for new Terminal Services sessions" );
				//Now add any message boards for new sessions
				IntPtr	sessionInfoAsNonManaged	= IntPtr.Zero;
				
				try
				{
					uint	sessionCount	= 0;
					// IntPtr.Zero selects the current server, with reserved value 0 and version 1.
					// On success the API allocates the session array, which is freed in the outer
					// finally.
					bool	enumWasSuccessful		= PInvoke.WTSapi32.WTSEnumerateSessions( IntPtr.Zero, 0, 1, ref sessionInfoAsNonManaged, ref sessionCount );

					if ( enumWasSuccessful )
					{
						//The console session and listening sessions are skipped.
						int	structSize	= Marshal.SizeOf( typeof( PInvoke.WTSapi32.WTS_SESSION_INFO ) );
						// The array is walked by hand: each WTS_SESSION_INFO is read at
						// currentPtr, which then advances by the marshaled struct size. For
						// example, with a 12-byte struct the third entry is read at base + 24.
						long	currentPtr	= sessionInfoAsNonManaged.ToInt64();
						for (int i = 0; i < (long)sessionCount; i++)
						{
							PInvoke.WTSapi32.WTS_SESSION_INFO	sessionInfo	= (PInvoke.WTSapi32.WTS_SESSION_INFO)Marshal.PtrToStructure( (IntPtr)currentPtr,typeof(PInvoke.WTSapi32.WTS_SESSION_INFO));
							currentPtr	+= structSize;
							// The console session and sessions in the listening state are skipped,
							// so neither gets a board from this pass.
							if ( sessionInfo.SessionID != PInvoke.Kernel32.SafeWTSGetActiveConsoleSessionId()
								&& ( sessionInfo.State != PInvoke.WTSapi32.WTS_CONNECTSTATE_CLASS.WTSListen ) )
							{
								IntPtr	buffer				= IntPtr.Zero;
								int		bytesReturned		= 0;
								string	userName			= null;

								try
								{
									if	( PInvoke.WTSapi32.WTSQuerySessionInformation( IntPtr.Zero, (IntPtr)(long)sessionInfo.SessionID, PInvoke.WTSapi32.WTS_INFO_CLASS.WTSUserName, ref buffer, ref bytesReturned ) )
									{
										userName = Marshal.PtrToStringAuto(buffer);
										// Sessions that report no user name get no board. The
										// session id is stored as its decimal string, so session 5
										// becomes '5', which IsSessionValid parses back in base
										// 10.
										if ( userName != null && userName.Length > 0 )
										{
											TerminalServicesSessionKey	key	= new TerminalServicesSessionKey( userName, Convert.ToString( (long)sessionInfo.SessionID ) );
											this.MessageChannelForTerminalServicesSessionKey( key );
										}
									}
									else
									{
										InfoTrace.WriteLine( this, "WTSQuerySessionInformation returned error={0}", Marshal.GetLastWin32Error() );
									}
								}
								finally
								{
									// The name buffer is freed here even if the conversion throws,
									// and only when the API allocated one.
									if ( buffer != IntPtr.Zero )
									{
										PInvoke.WTSapi32.WTSFreeMemory( buffer );
										buffer = IntPtr.Zero;
									}
								}
							}
						}
					}
					else
					{
						ErrorTrace.WriteLine( this, "WTSEnumerateSessions returned error={0}", Marshal.GetLastWin32Error() );
					}
				}
				finally
				{
					if ( sessionInfoAsNonManaged != IntPtr.Zero )
					{
						PInvoke.WTSapi32.WTSFreeMemory(sessionInfoAsNonManaged);
						sessionInfoAsNonManaged = IntPtr.Zero;
					}
				}
			}
		}
		
		/// <summary>
		/// Blocks a thread-pool thread until a logon or logoff occurs, then syncs the table and
		/// queues the next wait. Each wait queues at most one successor. The parameter only
		/// satisfies the WaitCallback signature.
		/// </summary>
		private void WaitForTerminalServicesSystemEvent( object dummy )
		{
			uint	eventsThatOccurred	= 0;

			VerboseTrace.WriteLine( this, "Begin WTSWaitSystemEvent(WTS_EVENT_LOGON | WTS_EVENT_LOGOFF)" );
			bool	waitResult		= PInvoke.WTSapi32.WTSWaitSystemEvent( IntPtr.Zero, PInvoke.WTSapi32.WTS_EVENT_LOGON | PInvoke.WTSapi32.WTS_EVENT_LOGOFF, out eventsThatOccurred );
			VerboseTrace.WriteLine( this, "End WTSWaitSystemEvent(WTS_EVENT_LOGON | WTS_EVENT_LOGOFF);  waitResult={0}, eventFlags={1}", waitResult, eventsThatOccurred );
			// A failed wait is traced and no new wait is queued. The same holds for a successful
			// wait whose flags include neither logon nor logoff, so either case ends the loop
			// until StartMonitoring queues a new wait.
			if ( waitResult )
			{
				if ( 
					(eventsThatOccurred & PInvoke.WTSapi32.WTS_EVENT_LOGON) == PInvoke.WTSapi32.WTS_EVENT_LOGON || 
					(eventsThatOccurred & PInvoke.WTSapi32.WTS_EVENT_LOGOFF) == PInvoke.WTSapi32.WTS_EVENT_LOGOFF )
				{
					VerboseTrace.WriteLine( this, "WTS_EVENT_LOGON | WTS_EVENT_LOGOFF detected;  manually invoking SyncTerminalServicesSessionMessageBoards" );
					// The sync and the queuing of the next wait happen under the table lock, in
					// the same order StartMonitoring uses.
					lock( _messageBoardsByTerminalServicesSessionKey.SyncRoot )
					{
						this.SyncTerminalServicesSessionMessageBoards( null );
						QueueUpWaitForTerminalServicesSystemEvent();
					}
				}
			}
			else
			{
				ErrorTrace.WriteLine( this, "WTSWaitSystemEvent(WTS_EVENT_LOGON | WTS_EVENT_LOGOFF) returned error={0}", Marshal.GetLastWin32Error() );
			}
		}
		
		private void QueueUpWaitForTerminalServicesSystemEvent()
		{
			VerboseTrace.WriteLine( this, "queueing up WaitForLogonEvent" );
			ThreadPool.QueueUserWorkItem( new WaitCallback( WaitForTerminalServicesSystemEvent ) );
		}
		#endregion
		
		#region class TerminalServicesSessionKey
		/// <summary>
		/// Identifies a session board by user name and session id. Equality and hashing both use
		/// the ToString text, so equal keys always share a hash code, as Hashtable requires.
		/// </summary>
		private class TerminalServicesSessionKey
		{
			public TerminalServicesSessionKey( string userName, string sessionId )
			{
				_userName	= userName;
				_sessionId	= sessionId;
			}
			
			public override string ToString()
			{
				return string.Format( System.Globalization.CultureInfo.InvariantCulture, "UserName={0}, SessionId={1}", _userName, _sessionId );
			}

			public override int GetHashCode()
			{
				return this.ToString().GetHashCode();
			}
			
			public override bool Equals(object obj)
			{
				bool isEqual = false;
				// A null argument is never equal; any other argument is cast to
				// TerminalServicesSessionKey and compared by its text.
				if ( obj != null )
				{
					isEqual = this.ToString() == ((TerminalServicesSessionKey)obj).ToString();
				}
				
				return isEqual;
			}

			/// <summary>
			/// True only while the session with this id reports exactly the stored user name; a
			/// failed query or a different user gives false. _sessionId must parse as a base-10
			/// unsigned number, or Convert.ToUInt32 throws.
			/// </summary>
			public bool IsSessionValid
			{
				get
				{
					bool isValid = false;
					
					IntPtr	buffer			= IntPtr.Zero;
					int		bytesReturned	= 0;
					string	userName		= String.Empty;
					if ( PInvoke.WTSapi32.WTSQuerySessionInformation( IntPtr.Zero, (IntPtr)(long)Convert.ToUInt32( _sessionId, 10 ), PInvoke.WTSapi32.WTS_INFO_CLASS.WTSUserName, ref buffer, ref bytesReturned ) )
					{
						userName = Marshal.PtrToStringAuto(buffer);
						// The buffer is freed right after it is read; on a failed query nothing is
						// freed here.
						PInvoke.WTSapi32.WTSFreeMemory( buffer );
						buffer = IntPtr.Zero;
						if ( userName == _userName )
						{
							isValid = true;
						}
					}
					return isValid;
				}
			}
			
			private string _userName;
			private string _sessionId;
		}
		#endregion
		
		#region Constants

		/// <summary>
		/// 60000 ms, so the session table is resynced once a minute in addition to the event-driven
		/// syncs.
		/// </summary>
		const long _timerIntervalAsMilliseconds		= 60000;

		#endregion
		
		#region Instance Variables
		/// <summary>
		/// Guards InternalMessageBoard.RoutingCatalog: target-cache edits take it as writer, and
		/// all other catalog dispatch takes it as reader.
		/// </summary>
		private ReaderWriterLock	_routingCatalogLock									= new ReaderWriterLock();
		/// <summary>
		/// Null while not monitoring; StartMonitoring creates it only when it is null, and
		/// StopMonitoring disposes and clears it.
		/// </summary>
		private Timer 				_terminalServicesSessionSyncTimer;
		/// <summary>
		/// Maps each TerminalServicesSessionKey to that session's board. Access is serialized by
		/// locking its SyncRoot.
		/// </summary>
		private Hashtable			_messageBoardsByTerminalServicesSessionKey			= new Hashtable();
		#endregion
	}
}
