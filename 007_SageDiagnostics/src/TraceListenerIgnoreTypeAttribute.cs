using System;

namespace Sage.Diagnostics
{
    /// <summary>
    /// Marks a type whose frames the trace listener passes over when it looks for the caller of a trace.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public sealed class TraceListenerIgnoreTypeAttribute : Attribute
    {
    }
}
