using System;
using System.Diagnostics;

namespace Flow.Core
{
    /// <summary>
    /// Flow log: writes each entry as one line through System.Diagnostics.Trace
    /// </summary>
    public static class FlowLog
    {
        #region Methods

        /// <summary>
        /// Log a message
        /// </summary>
        /// <param name="source">Class and member that logs</param>
        /// <param name="severity">Severity of the entry</param>
        /// <param name="message">Message to log</param>
        public static void Log(string source, Severity severity, string message)
        {
            // Local time to the millisecond, then the severity name, source and message, all on
            // one line. Output goes only to the Trace listeners that are registered.
            Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + severity + " " + source + ": " + message);
        }

        /// <summary>
        /// Log a message with the exception that caused it
        /// </summary>
        /// <param name="source">Class and member that logs</param>
        /// <param name="severity">Severity of the entry</param>
        /// <param name="message">Message to log</param>
        /// <param name="ex">Exception whose message is logged</param>
        public static void Log(string source, Severity severity, string message, Exception ex)
        {
            // Only ex.Message is kept, with no stack trace or inner exception; a null ex throws
            // NullReferenceException.
            Log(source, severity, message + " -> " + ex.Message);
        }

        /// <summary>
        /// Log an exception
        /// </summary>
        /// <param name="source">Class and member that logs</param>
        /// <param name="severity">Severity of the entry</param>
        /// <param name="ex">Exception whose message is logged</param>
        public static void Log(string source, Severity severity, Exception ex)
        {
            Log(source, severity, ex.Message);
        }

        #endregion

    }   //  end of FlowLog
}   //  end of namespace
