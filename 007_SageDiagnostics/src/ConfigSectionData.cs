/*
 * Reads a trace listener's configuration section into read-only flags and a list of type names to
 * pass over when the listener looks for the caller of a trace. The constructor reads each Show
 * attribute through ReadFlag and collects the Name of every StackTraceIgnoreType child, and
 * IsStackTraceIgnoreTypeName then checks a type name against that list and the System.Diagnostics
 * namespace.
 */
using System;
using System.Collections.Specialized;
using System.Xml;

namespace Sage.Diagnostics
{
    /// <summary>
    /// What a DebugOutputWriterTraceListener adds to each line, read from its configuration section:
    /// &lt;NameConfigSection ShowDate="true" ShowTime="true" ... &gt;
    ///     &lt;StackTraceIgnoreType Name="Full.Type.Name"/&gt;
    /// &lt;/NameConfigSection&gt;
    /// Each Show... attribute is false when absent. Types of System.Diagnostics (the trace machinery) are always ignored.
    /// </summary>
    [TraceListenerIgnoreType]
    public sealed class ConfigSectionData
    {
        public ConfigSectionData(XmlNode section)
        {
            ShowTypeName = ReadFlag(section, "ShowTypeName");
            ShowMemberName = ReadFlag(section, "ShowMemberName");
            ShowMemberSignature = ReadFlag(section, "ShowMemberSignature");
            ShowFileLocation = ReadFlag(section, "ShowFileLocation");
            ShowAssemblyName = ReadFlag(section, "ShowAssemblyName");
            ShowDate = ReadFlag(section, "ShowDate");
            ShowTime = ReadFlag(section, "ShowTime");
            Show24Hour = ReadFlag(section, "Show24Hour");
            ShowMilliseconds = ReadFlag(section, "ShowMilliseconds");
            ShowProcessId = ReadFlag(section, "ShowProcessId");
            ShowThreadId = ReadFlag(section, "ShowThreadId");
            ShowObjectId = ReadFlag(section, "ShowObjectId");
            ShowMessageCategory = ReadFlag(section, "ShowMessageCategory");
            // A null section means every flag stays false and the list stays empty; SelectNodes
            // cannot be called on null.
            if (section != null)
            {
                // The XPath selects the Name attributes themselves, so node.Value is the type
                // name, and a child without Name adds nothing; a name given twice is stored twice,
                // which Contains does not mind.
                foreach (XmlNode node in section.SelectNodes("StackTraceIgnoreType/@Name"))
                {
                    _ignoreTypeNames.Add(node.Value);
                }
            }
        }

        public bool IsStackTraceIgnoreTypeName(string typeName)
        {
            // typeName must not be null. The prefix test is ordinal and includes the dot, so
            // "System.Diagnostics.Eventing.X" matches but "System.DiagnosticsX" does not; the list
            // test is an exact, case-sensitive match on the full name.
            return typeName.StartsWith("System.Diagnostics.", StringComparison.Ordinal) || _ignoreTypeNames.Contains(typeName);
        }

        private static bool ReadFlag(XmlNode section, string name)
        {
            XmlAttribute attribute = section == null ? null : section.Attributes[name];
            // Lowercasing lets "True" or "TRUE" parse, since XmlConvert.ToBoolean accepts only
            // true, false, 1 and 0; ShowDate="True" gives true, an absent attribute gives false,
            // and a value such as "yes" throws FormatException.
            return attribute != null && XmlConvert.ToBoolean(attribute.Value.ToLowerInvariant());
        }

        public readonly bool ShowTypeName;
        public readonly bool ShowMemberName;
        public readonly bool ShowMemberSignature;
        public readonly bool ShowFileLocation;
        public readonly bool ShowAssemblyName;
        public readonly bool ShowDate;
        public readonly bool ShowTime;
        public readonly bool Show24Hour;
        public readonly bool ShowMilliseconds;
        public readonly bool ShowProcessId;
        public readonly bool ShowThreadId;
        public readonly bool ShowObjectId;
        public readonly bool ShowMessageCategory;
        private readonly StringCollection _ignoreTypeNames = new StringCollection();
    }
}
