/*
 * Builds one formatted trace line in a caller-supplied StringBuilder: optional date, time,
 * process, thread, object id and category columns, then the calling type, method and signature,
 * then the message text, then an assembly and file suffix. The source frame is found by walking
 * the stack past frames whose type is in the configured ignore list or carries
 * TraceListenerIgnoreType, which is why the listener and this helper carry that attribute. Prefix
 * and suffix appear only when configuration data is present; the message body is written in every
 * case.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace Sage.Diagnostics
{
    [TraceListenerIgnoreType]
    internal sealed class TraceMessageHelper
    {
        /// <summary>
        /// Private constructor prevents instances; ComposeMessage is static.
        /// </summary>
        private TraceMessageHelper()
        { }

        /// <summary>
        /// Appends to messageBuilder rather than replacing its contents. A null stackTrace means no
        /// location details are written; a non-null stackTrace requires non-null configData,
        /// because the frame filter queries it.
        /// </summary>
        public static void ComposeMessage(ref StringBuilder messageBuilder, string messageData, ConfigSectionData configData, StackTrace stackTrace)
        {
            StackFrame sourceFrame = null;
            MethodBase sourceMethod = null;
            string sourceFrameTypeName;
            int count;
            bool topMostTraceMessageHelperFrame;
            Type traceListenerIgnoreAttrib; 
            
            if (stackTrace != null)
            {
                // We need to locate the top-most frame that's not a filtered type.
                // We iterate from the second frame to avoid including this type itself.
                count = 0;
                // The walk stops at the first unfiltered frame or at the last frame; with
                // FrameCount 5 it inspects frames 1 through 4 at most, and frame 0 is never
                // examined.
                topMostTraceMessageHelperFrame = false;
                traceListenerIgnoreAttrib = typeof(TraceListenerIgnoreTypeAttribute);
                do
                {
                    sourceFrame = stackTrace.GetFrame(++count);
                    sourceMethod = sourceFrame.GetMethod();
                    sourceFrameTypeName = sourceMethod.ReflectedType.FullName;

                    // The false argument means only an attribute declared on the type itself
                    // counts, not one inherited from a base class.
                    if (!(configData.IsStackTraceIgnoreTypeName(sourceFrameTypeName) ||
                          sourceMethod.ReflectedType.GetCustomAttributes(traceListenerIgnoreAttrib, false).Length > 0))
                    {
                        // If the frame is not a filtered type then we found our source frame.
                        topMostTraceMessageHelperFrame = true;
                    }
                } while (!topMostTraceMessageHelperFrame && count < stackTrace.FrameCount - 1);

                if (!topMostTraceMessageHelperFrame)
                {
                    // We've walked the entire callstack and just couldn't find a suitable
                    // stack frame.  We'll reset these values and the log messages will not
                    // reference the location info (type name, method name, line number, file name, etc.)
                    // even though the log config file requested it.
                    sourceFrame = null;
                    sourceMethod = null;
                }
            }

            // The reader is built even without configuration, because the message body is always
            // taken from it; the OID and MC values come from the same reader.
            TraceMessageDataReader messageDataReader = new TraceMessageDataReader(messageData);

            if (configData != null)
            {
                // Reading the clock once keeps date, time and AM/PM consistent within one line.
                DateTime now = DateTime.Now;
                
                // Add date to message log line.
                if (configData.ShowDate)
                {
                    // Month and day are zero-padded before formatting, giving month/day/year
                    // order; month 3 and day 7 appear as "03/07/" followed by the four-digit year
                    // and a space.
                    messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0,2}/{1,2}/{2,4} ",
                                                now.Month.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, '0'),
                                                now.Day.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, '0'), now.Year);
                }
                // Add timestamp.
                if (configData.ShowTime)
                {
                    // Add 12 or 24 hour time log line.
                    if (configData.Show24Hour)
                    {
                        // use 24 hour notation
                        messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0,2}:{1,2}:{2,2}", now.Hour.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, '0'),
                                                now.Minute.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, '0'), now.Second.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, '0'));
                    }
                    else
                    {
                        // use 12 hour notation
                        int hours = now.Hour % 12; // converts to 12 hour notation
                        if (hours == 0) hours = 12; // ensures 12 AM and 12 PM both work
                        // An hour of 13 becomes 1 and is written "01", so 13:05:09 appears as
                        // 01:05:09, with PM added below.
                        messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0,2}:{1,2}:{2,2}", hours.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, '0'),
                                                    now.Minute.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, '0'), now.Second.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, '0'));
                    }
                    // Add milliseconds if required.
                    if (configData.ShowMilliseconds)
                    {
                        // Milliseconds are padded to three digits, so 7 ms appears as ".007",
                        // placed between the seconds and the AM/PM marker.
                        messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ".{0,3}", now.Millisecond.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(3, '0'));
                    }
                    // Add AM/PM if using 12 hour notation.
                    if (!configData.Show24Hour)
                    {
                        // The marker uses the 24-hour value, so hour 0 gives AM and hour 12 gives
                        // PM even though both display as 12.
                        messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, " {0}", now.Hour >= 12 ? "PM" : "AM");
                    }
                    // Log file lines are columnized, so separate columns by a space.
                    messageBuilder.Append(" ");
                }
                // Add ProcessID.
                if(configData.ShowProcessId)
                {
                    // Left-aligned in six columns so ids of up to six digits keep later columns
                    // lined up; id 42 gives "p:42" followed by five spaces.
                    messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "p:{0,-6} ", Process.GetCurrentProcess().Id);
                }
                // Add ThreadID.
                if (configData.ShowThreadId)
                {
#pragma warning disable 0618
                    messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "t:{0,-6} ", AppDomain.GetCurrentThreadId());
#pragma warning restore 0618
                }
				// Add ObjectID
				if (configData.ShowObjectId && messageDataReader.ContainsData("OID"))
				{
					// The OID value is converted with Convert.ToInt32 using the invariant culture,
					// so text that is not an integer makes this call throw.
					messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "o:{0,-6} ", System.Convert.ToInt32(messageDataReader.GetData("OID"), System.Globalization.CultureInfo.InvariantCulture));
				}
				// Add Message Category.
				if (configData.ShowMessageCategory && messageDataReader.ContainsData("MC"))
				{
					// The category is written in brackets only when the message carries an MC
					// value.
					messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "[{0}] ", messageDataReader.GetData("MC"));
				}
                // Add the type name.
                if (configData.ShowTypeName && sourceMethod != null)
                {
                    if (configData.ShowMemberName)
                    {
                        // When the member name follows, the type ends with a dot so the two read
                        // as Type.Method; otherwise a space separates the type from the next
                        // column.
                        messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}.", sourceMethod.ReflectedType.FullName);
                    }
                    else
                    {
                        messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0} ", sourceMethod.ReflectedType.FullName);
                    }
                }
                // Add name of the method that called us.
                if (configData.ShowMemberName && sourceMethod != null)
                {
                    // The parentheses are opened even when the signature is off, giving output
                    // such as "Run(): ".
                    messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}(", sourceMethod.Name);

                    // Add the parameter info.
                    if (configData.ShowMemberSignature && sourceMethod != null)
                    {
                        ParameterInfo[] parameters = sourceMethod.GetParameters();

                        // Reuses count; the frame walk is finished, so its value is no longer
                        // needed.
                        for (count = 0; count < parameters.Length; count++)
                        {
                            // Writes the short type name and then the parameter name, so a method
                            // taking a string and an int shows "String name, Int32 id".
                            messageBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", parameters[count].ParameterType.Name, parameters[count].Name);
                            // A comma separator goes between parameters but not after the last
                            // one.
                            if (count + 1 != parameters.Length)
                            {
                                messageBuilder.Append(", ");
                            }
                        }
                    }

                    messageBuilder.Append("): ");
                }
            }

            // Our actual log message.
            messageBuilder.Append(messageDataReader.Message);

            // The suffix follows the message so location details trail each line.
            if (configData != null)
            {
                bool showAssembly = configData.ShowAssemblyName && !(sourceMethod == null);
                // GetFileName returns null when the stack trace was built without file information
                // or no symbols are available, so the file part is then dropped.
                bool showFile = configData.ShowFileLocation && sourceFrame != null && !(sourceFrame.GetFileName() == null);

                // With both parts on, the suffix reads " [Lib, File.cs(12)]"; with only one part
                // on, the comma is omitted.
                if (showAssembly || showFile)
                {
                    // Add the address info.
                    messageBuilder.Append(" [");

                    if (showAssembly)
                    {
                        // Only the simple assembly name is written, without version or public key.
                        messageBuilder.Append(sourceMethod.ReflectedType.Assembly.GetName().Name);
                    }
                    if (showFile)
                    {
                        if (showAssembly)
                        {
                            messageBuilder.Append(", ");
                        }
                        // Unlike the other columns, this uses the installed UI culture;
                        // GetFileLineNumber returns 0 when the frame has no line information.
                        messageBuilder.AppendFormat(System.Globalization.CultureInfo.InstalledUICulture, "{0}({1})", sourceFrame.GetFileName(), sourceFrame.GetFileLineNumber());
                    }
                    messageBuilder.Append("]");
                }
            }
        }
    }
}
