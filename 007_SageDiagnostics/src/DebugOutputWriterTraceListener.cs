/*
 * Trace listener for debug output that decorates each Write and WriteLine message before passing
 * it to the default listener. On every call it reads the configuration section named after the
 * listener's Name, builds a stack trace only when a location detail is requested, and hands both
 * to TraceMessageHelper to compose the text.
 */
using System.Diagnostics;
using System.Text;
using System.Configuration;

namespace Sage.Diagnostics
{
    [TraceListenerIgnoreType]
    internal sealed class DebugOutputWriterTraceListener : DefaultTraceListener
    {
        public DebugOutputWriterTraceListener() 
        { }

        public override void Write(string message)
        {
            base.Write(ComposeMessage(message));
        }
        public override void WriteLine(string message)
        {
            base.WriteLine(ComposeMessage(message));
        }
        private string ComposeMessage(string messageData)
        {
            StringBuilder messageBuilder = new StringBuilder();
            StackTrace stackTrace = null;
            // A listener named "Debug" reads section "DebugConfigSection"; if that section is
            // absent, configData is null and the helper writes only the message body.
            ConfigSectionData configData = (ConfigSectionData)ConfigurationSettings.GetConfig(this.Name + "ConfigSection");

            if (configData != null)
            {
                if (configData.ShowTypeName || configData.ShowMemberName || configData.ShowMemberSignature || configData.ShowFileLocation || configData.ShowAssemblyName)
                {
                    // ShowFileLocation is passed through so file and line data are captured only
                    // when they will be printed; otherwise stackTrace stays null and no frame
                    // lookup happens.
                    stackTrace = new StackTrace(configData.ShowFileLocation);
                }
            }

            TraceMessageHelper.ComposeMessage(ref messageBuilder, messageData, configData, stackTrace);

            return messageBuilder.ToString();
        }
    }
}
