/*
 * Checks how the library's trace listener decorates the lines written through its trace helpers. A
 * listener that logs to a temp file is attached around one write, and the file is read back. A
 * class marked with the ignore attribute must be passed over when the listener names the calling
 * method.
 */
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Sage.Diagnostics;
using Xunit;

namespace DocumentManagement.Tests
{
    public class DiagnosticsTests
    {
        [TraceListenerIgnoreType]
        private static class IgnoredCaller
        {
            /// <summary>
            /// NoInlining keeps this frame on the stack, so the marked type really is the direct
            /// caller that the listener has to skip.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void Trace(object source)
            {
                InfoTrace.WriteLine(source, "from {0}", "ignored");
            }
        }

        /// <summary>
        /// The listener is removed and disposed in finally, before the file is read, so it never
        /// outlives the single write.
        /// </summary>
        private static string TraceThrough(System.Action write)
        {
            string logFile = Path.GetTempFileName();
            var listener = new DebugOutputWriterTraceListener { Name = "DiagnosticsTest", LogFileName = logFile };
            Trace.Listeners.Add(listener);
            try { write(); }
            finally { Trace.Listeners.Remove(listener); listener.Dispose(); }
            string text = File.ReadAllText(logFile);
            File.Delete(logFile);
            return text;
        }

        [Fact]
        public void TracedLineIsDecoratedAsTheConfigSectionSays()
        {
            string text = TraceThrough(() => VerboseTrace.WriteLine(this, "hello {0}", 42));

            // Expected pieces are the source object's hash code, the level with the caller's type
            // prefix, and the message with the assembly name; no 0x02 control character may
            // remain.
            Assert.Contains("o:" + GetHashCode(), text);
            Assert.Contains("[Verbose] DocumentManagement.Tests.DiagnosticsTests.", text);
            Assert.Contains("(): hello 42 [DocumentManagement.Tests]", text);
            Assert.DoesNotContain("\u0002", text);
        }

        [Fact]
        public void TypeMarkedIgnoreIsSkippedWhenTheCallerIsFound()
        {
            string text = TraceThrough(() => IgnoredCaller.Trace(null));

            Assert.Contains("[Info] DocumentManagement.Tests.DiagnosticsTests", text);
            Assert.DoesNotContain("IgnoredCaller", text);
            Assert.Contains("from ignored", text);
        }
    }
}
