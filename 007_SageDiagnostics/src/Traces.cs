/*
 * Four public trace classes each pass a fixed category name to TraceWriter, which formats the
 * message and puts in front of it the data block that TraceMessageDataReader splits off again.
 * Every class here carries TraceListenerIgnoreType, so their frames are passed over when the
 * caller of a trace is sought.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace Sage.Diagnostics
{
    /// <summary>
    /// Writes one formatted line through System.Diagnostics.Trace, tagged with its message category (MC)
    /// and, when a source object is given, that object's id (OID), for the listeners to show.
    /// </summary>
    [TraceListenerIgnoreType]
    internal static class TraceWriter
    {
        internal static void WriteLine(string category, object source, string format, object[] args)
        {
            // With no arguments the format is written as it is, so braces in it need no escaping;
            // with arguments it is formatted in the invariant culture, e.g. "{0} items" with 3
            // gives "3 items".
            string message = (args == null || args.Length == 0) ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            string data = TraceMessageDataReader.DataStart + "MC=" + category;
            if (source != null)
            {
                data += TraceMessageDataReader.DataSeparator + "OID=" + source.GetHashCode().ToString(CultureInfo.InvariantCulture);
            }
            // Block and message go out in one WriteLine, so a listener always receives them
            // together.
            Trace.WriteLine(data + TraceMessageDataReader.DataEnd + message);
        }
    }

    [TraceListenerIgnoreType]
    public static class VerboseTrace
    {
        /// <summary>
        /// Called with no extra arguments, params gives an empty array, which TraceWriter treats as
        /// no formatting.
        /// </summary>
        public static void WriteLine(object source, string format, params object[] args)
        {
            TraceWriter.WriteLine("Verbose", source, format, args);
        }
    }

    [TraceListenerIgnoreType]
    public static class InfoTrace
    {
        public static void WriteLine(object source, string format, params object[] args)
        {
            TraceWriter.WriteLine("Info", source, format, args);
        }
    }

    [TraceListenerIgnoreType]
    public static class WarningTrace
    {
        public static void WriteLine(object source, string format, params object[] args)
        {
            TraceWriter.WriteLine("Warning", source, format, args);
        }
    }

    [TraceListenerIgnoreType]
    public static class ErrorTrace
    {
        public static void WriteLine(object source, string format, params object[] args)
        {
            TraceWriter.WriteLine("Error", source, format, args);
        }
    }
}
