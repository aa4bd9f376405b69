/*
 * Sends debug and error lines through Serilog's static Log, tagging each entry's SourceContext
 * with the caller's class name prefixed by " >>> ". The write methods are marked
 * Conditional("DEBUG"), so builds without the DEBUG symbol drop every call to them, along with the
 * evaluation of its arguments. Two readonly flags can switch off the shared and error paths
 * independently.
 */
using System.Diagnostics;
using Java.IO;
using Serilog;
using Serilog.Core;

namespace SelneVio.Shared.Diagnostics
{
    public static class DebugLogger
    {
        private const string seqAddress = "http://203.0.113.10:5341";

        /// <summary>
        /// Each flag is read at the start of its write method, and setting it false makes that
        /// method return without logging.
        /// </summary>
        private static readonly bool SharedLoggingEnabled = true;
        private static readonly bool ErrorLoggingEnabled = true;

        public static void Init()
        {

        }

        public static ILogger GetLogger(string tag)
        {
            var logger = new LoggerConfiguration()
                .CreateLogger();

            return logger;
        }

        [Conditional("DEBUG")]
        public static void WriteLine(string className, string message, bool useAndroidLog = true)
        {
            Log.ForContext(Constants.SourceContextPropertyName, " >>> " + className).Debug(message);
        }

        [Conditional("DEBUG")]
        public static void SharedWriteLine(string className, string message)
        {
            if (!SharedLoggingEnabled)
            {
                return;
            }

            Log.ForContext(Constants.SourceContextPropertyName, " >>> " + className).Debug(message);
        }

        [Conditional("DEBUG")]
        public static void WriteErrorLine(string className, string message)
        {
            if (!ErrorLoggingEnabled)
            {
                return;
            }

            Log.ForContext(Constants.SourceContextPropertyName, " >>> " + className).Error(message);
        }
    }
}
