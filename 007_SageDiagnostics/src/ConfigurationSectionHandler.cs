/*
 * Lets the configuration system turn a section's XML node into a ConfigSectionData object,
 * ignoring the parent and context arguments.
 */
using System.Xml;
using System.Configuration;

namespace Sage.Diagnostics
{
    public sealed class ConfigurationSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            return new ConfigSectionData(section);
        }
    }
}
