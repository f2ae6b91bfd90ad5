using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Sage.Diagnostics;

namespace Sage.DocumentManagement.Common
{
    /// <summary>
    /// Provides  Base Property Access for the Exception Class for the Document Manager,
    /// also logs a message to the event log
    /// </summary>
    [Serializable()]
    [ComVisible(false)]
    public class LoggingBaseException:System.ApplicationException
    {
        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        /// <param name="si"></param>
        /// <param name="sc"></param>
        protected LoggingBaseException(SerializationInfo si, StreamingContext sc):base(si,sc){}

        /// <summary>
        /// default constructor
        /// </summary>

        protected LoggingBaseException():base(){}

        /// <summary>
        /// Log the event + store it in the base class - only format the string in this class.
        /// The default, oldest constructor - it also writes the message to the event log. this has been kept for backwards compatibility.
        /// </summary>
        /// <param name="source">Who's the source</param>
        /// <param name="errorMsg">The Message</param>
        protected LoggingBaseException(string source, string errorMsg):base(errorMsg)
        {
          try
            {
                EventLogger.WriteMessage(source, errorMsg, MessageType.Error);
            }
            catch(System.Exception) { }
             }
    

        /// <summary>
        /// Constructor that wraps an inner exception
        /// </summary>
        /// <param name="source">who's throwing from?</param>
        /// <param name="errorMsg">The original exception message</param>
        /// <param name="inner">The inner exception from any other base </param>
        protected LoggingBaseException(string source, string errorMsg, Exception inner):base(errorMsg,inner)
        {
            try
            {
                EventLogger.WriteMessage(source, errorMsg, MessageType.Error);
            }
            catch(System.Exception) { }
        }

        /// <summary>
        ///  symantic sugar for logging from the derived class
        /// </summary>
        /// <param name="source"></param>
        /// <param name="msg"></param>
        /// <param name="msgType"></param>
        protected static void LogMessage(string source, string msg, MessageType msgType)
        {
            try
            {
                EventLogger.WriteMessage(source, msg, msgType);
            }
            catch(System.Exception) { }
        }
        
    }
}
