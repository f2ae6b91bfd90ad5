/*
 * Defines the add-on's exception hierarchy, with DmBaseException as the common root derived from
 * LoggingBaseException. Every constructor that takes a message hands the base the same fixed
 * source name, so subclasses pick it up just by chaining to a message constructor. The
 * parameterless and deserialization constructors pass no source, so objects built through them get
 * whatever the base class supplies. The subclasses add no state; they differ only in type, so
 * callers can catch a particular failure. WaitProgressException reuses its inner exception's
 * Message as its own, so passing null throws a NullReferenceException before the base constructor
 * runs.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Sage.Diagnostics;

namespace Sage.DocumentManagement.Common
{
	/// <summary>
	/// The base class for all DM Exceptions.
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	public class DmBaseException : LoggingBaseException
	{
		/// <summary>
		/// Shared by the message constructors and both static logging helpers, so thrown exceptions
		/// and direct log calls carry the same source name. Changing it changes both at once.
		/// Exceptions made with the parameterless constructor, such as new
		/// DmUpgradeDataException(), never use it.
		/// </summary>
		private const string SOURCE = "DocumentManagement";

		#region Constructors

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="si">The object that holds the serialized object data.</param>
		/// <param name="sc">The contextual information about the source or destination.</param>
		protected DmBaseException(SerializationInfo si, StreamingContext sc)
			: base(si, sc)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public DmBaseException()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="errorMsg">Message describing the exception.</param>
		public DmBaseException(string errorMsg) : base(SOURCE, errorMsg)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="errorMsg">Message describing the exception.</param>
		/// <param name="inner">Inner exception.</param>
		public DmBaseException(string errorMsg, Exception inner)
			: base(SOURCE, errorMsg, inner)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Log an error message.
		/// </summary>
		/// <param name="errorMsg">The error message to log.</param>
		public static void LogError(string errorMsg)
		{
			// Static, so code can record an error under the shared source without creating or
			// throwing an exception. It forwards to the inherited LogMessage with
			// MessageType.Error; the message text passes through unchanged.
			LogMessage(SOURCE, errorMsg, MessageType.Error);
		}

		/// <summary>
		/// Log a warning message.
		/// </summary>
		/// <param name="warningMsg">The warning message to log.</param>
		public static void LogWarning(string warningMsg)
		{
			// Same path as LogError, but tagged MessageType.Warning so the entry's severity shows
			// it as a warning rather than a failure.
			LogMessage(SOURCE, warningMsg, MessageType.Warning);
		}

		#endregion
	}

	/// <summary>
	/// Exception thrown whenever a concurrency error occurs.
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	public class DmConcurrencyException : DmBaseException
	{
		#region Constructors

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="si">The object that holds the serialized object data.</param>
		/// <param name="sc">The contextual information about the source or destination.</param>
		protected DmConcurrencyException(SerializationInfo si, StreamingContext sc)
			: base(si, sc)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="errorMsg">Message describing the exception.</param>
		public DmConcurrencyException(string errorMsg) : base(errorMsg)
		{
		}

		#endregion
	}

	/// <summary>
	/// Exception thrown whenever a DocuVault error occurs.
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	public class DmDocuVaultException : DmBaseException
	{
		#region Constructors

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="si">The object that holds the serialized object data.</param>
		/// <param name="sc">The contextual information about the source or destination.</param>
		protected DmDocuVaultException(SerializationInfo si, StreamingContext sc)
			: base(si, sc)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="errorMsg">Message describing the exception.</param>
		public DmDocuVaultException(string errorMsg) : base(errorMsg)
		{
		}

		#endregion
	}

	/// <summary>
	/// Exception thrown whenever a an exception occurs while updating the progress bar.
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	public class WaitProgressException : DmBaseException
	{
		#region Constructors

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="si">The object that holds the serialized object data.</param>
		/// <param name="sc">The contextual information about the source or destination.</param>
		protected WaitProgressException(SerializationInfo si, StreamingContext sc)
			: base(si, sc)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public WaitProgressException(Exception inner) : base(inner.Message, inner)
		{
		}

		#endregion
	}

	/// <summary>
	/// Exception thrown whenever an error occurs while updating DocuVault.
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	public class DmDVUpdateException : DmBaseException
	{
		#region Constructors

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="si">The object that holds the serialized object data.</param>
		/// <param name="sc">The contextual information about the source or destination.</param>
		protected DmDVUpdateException(SerializationInfo si, StreamingContext sc)
			: base(si, sc)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="errorMsg">Message describing the exception.</param>
		public DmDVUpdateException(string errorMsg) : base(errorMsg)
		{
		}

		#endregion
	}

	/// <summary>
	/// Exception thrown whenever an error occurs while upgrading or restoring Document Management data.
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	public class DmUpgradeDataException : DmBaseException
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public DmUpgradeDataException()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="errorMsg">Message describing the exception.</param>
		public DmUpgradeDataException(string errorMsg) : base(errorMsg)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="errorMsg">Message describing the exception.</param>
		/// <param name="inner">Inner exception.</param>
		public DmUpgradeDataException(string errorMsg, Exception inner) : base(errorMsg, inner)
		{
		}

		#endregion
	}
}
