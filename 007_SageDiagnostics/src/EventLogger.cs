/*
 * Logs a message twice, first as a trace line whose category is the message type's name, then as
 * an event log entry of the matching type; the interface member forwards to the static method, so
 * both routes log the same way.
 */
using System.Diagnostics;

namespace Sage.Diagnostics
{
    public enum MessageType
    {
        Info,
        Warning,
        Error
    }

    public interface IEventLogger
    {
        void WriteMessage(string source, string message, MessageType messageType);
    }

    /// <summary>
    /// Writes entries to the Application event log under the given source; also traces them.
    /// </summary>
    [TraceListenerIgnoreType]
    public sealed class EventLogger : IEventLogger
    {
        public static void WriteMessage(string source, string message, MessageType messageType)
        {
            // Tracing comes first, so the line is traced even when writing the event log entry
            // throws.
            TraceWriter.WriteLine(messageType.ToString(), null, "{0}: {1}", new object[] { source, message });
            // Any value other than Error or Warning, including an undefined cast number, becomes
            // Information.
            EventLogEntryType entryType = messageType == MessageType.Error ? EventLogEntryType.Error
                : messageType == MessageType.Warning ? EventLogEntryType.Warning : EventLogEntryType.Information;
            EventLog.WriteEntry(source, message, entryType);
        }

        void IEventLogger.WriteMessage(string source, string message, MessageType messageType)
        {
            WriteMessage(source, message, messageType);
        }
    }
}
