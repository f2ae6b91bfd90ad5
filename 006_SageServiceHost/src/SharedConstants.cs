/*
 * Holds the strings that the service host and its channels must agree on: service identity,
 * message ids, descriptor parameter names, operation values, and pipe and mutex names. The
 * broadcast channel compares message ids by exact string equality, and parameter names index
 * descriptor fields. Sender and receiver therefore have to use these same values, and changing one
 * on only one side breaks the match.
 */
using System.Globalization;

namespace Sage.ServiceHost 
{
	internal sealed class SharedConstants
	{
		/// <summary>
		/// Every versioned name below is built from this value, so changing it renames the service,
		/// the ready mutex and both pipes together.
		/// </summary>
		public const string ServiceVersion						= "1.0";
		/// <summary>
		/// Const concatenation is folded at compile time, appending the version after a "v" here
		/// and after a dot in the service name.
		/// </summary>
		public const string ServiceDisplayName					= "Sage Service Host v" + SharedConstants.ServiceVersion;
		public const string ServiceName							= "Sage.ServiceHost.Host." + SharedConstants.ServiceVersion;
		public const string ServiceFilename						= "Sage.ServiceHost.Host.exe";

		public const string ServiceHostAppDataPathUrl			= "specialpath://system.CommonApplicationData\\Sage\\ServiceHost";

		public const string TargetCacheMessageId				= "__ServiceHost.MessageId.TARGET_CACHE";
		public const string TerminalServicesSessionMessageId	= "__ServiceHost.MessageId.TERMINAL_SERVICES_SESSION";
		public const string NetworkBroadcastRequestMessageId	= "__ServiceHost.MessageId.NETWORK_BROADCAST_REQUEST";
		public const string NetworkBroadcastMessageId			= "__ServiceHost.MessageId.NETWORK_BROADCAST";
		public const string ReturnAddressMessageId				= "__ServiceHost.MessageId.RETURN_ADDRESS";

		public const string TargetCacheOperationTypeParamName	= "__ServiceHost.ParamName.OperationType";
		public const string TargetMsgIdParamName				= "__ServiceHost.ParamName.TargetMsgId";
		public const string TargetIdParamName					= "__ServiceHost.ParamName.TargetId";
		public const string UrlParamName						= "__ServiceHost.ParamName.Url";
		public const string QualifiedTypeNameParamName			= "__ServiceHost.ParamName.QualifiedTypeName";
		public const string OriginatorTerminalServicesSessionUserNameParamName 
																= "__ServiceHost.ParamName.OriginatorTerminalServicesSessionUserName";
		public const string OriginatorTerminalServicesSessionIdParamName
																= "__ServiceHost.ParamName.OriginatorTerminalServicesSessionId";
		public const string OriginatorMachineNameParamName		= "__ServiceHost.ParamName.OriginatorMachineName";

		public const string RemoveTargetCacheOperationTypeParamValue 
																= "__ServiceHost.ParamValue.OperationType.RemoveRunningTarget";
		public const string AddTargetCacheOperationTypeParamValue
																= "__ServiceHost.ParamValue.OperationType.AddRunningTarget";

		/// <summary>
		/// The Global\ prefix places the named mutex in the Windows global kernel namespace, making
		/// it visible across terminal-services sessions.
		/// </summary>
		public static string ServiceHostReadyMutexName
		{
			get
			{
				return string.Format
					(CultureInfo.InvariantCulture, @"Global\__Sage.ServiceHost.Host.{0}_READY", SharedConstants.ServiceVersion);
			}
		}

		/// <summary>
		/// Computed with the invariant culture on each read; unlike the constants above, these are
		/// not compile-time values.
		/// </summary>
		public static string WorkstationPipeName
		{
			get
			{
				return string.Format
					(CultureInfo.InvariantCulture, @"Sage.ServiceHost.Host.{0}.WorkstationPipe", SharedConstants.ServiceVersion);
			}
		}

		public static string ServerPipeName
		{
			get
			{
				return string.Format
					(CultureInfo.InvariantCulture, @"Sage.ServiceHost.Host.{0}.ServerPipe", SharedConstants.ServiceVersion);
			}
		}

		public static string WorkstationPipeLocalMessageBoardUri
		{
			get
			{
				return string.Format
					(CultureInfo.InvariantCulture, @"pipe://{0}/LocalMessageBoard.rem", SharedConstants.WorkstationPipeName);
			}
		}

		public static string WorkstationPipeServerMessageBoardUri
		{
			get
			{
				return string.Format
					(CultureInfo.InvariantCulture, @"pipe://{0}/ServerMessageBoard.rem", SharedConstants.WorkstationPipeName);
			}
		}

		/// <summary>
		/// The private constructor and sealed class keep this type a holder of static members that
		/// is never instantiated.
		/// </summary>
		private SharedConstants()
		{
		}
	}
}
