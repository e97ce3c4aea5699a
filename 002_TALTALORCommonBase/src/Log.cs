using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TALTALOR.Common.Logging
{
    public enum LogCategory
    {
        Usr,
        Error,
        OUTPUT,
        DEBUG,
        Debug,
        Trace,
        Warning,
        Notice,
        Image
    }

    /// <summary>
    /// Writes one line per entry (time, category, source, message) through System.Diagnostics.Trace,
    /// so whoever hosts the code chooses where it goes.
    /// </summary>
    public static class Log
    {
        public static void Write(LogCategory category, string source, string message)
        {
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} {3}", DateTime.Now, category, source, message));
        }

        /// <summary>
        /// The format is used as the message itself when no arguments are given.
        /// </summary>
        public static void WriteIfEnabled(LogCategory category, string source, string format, params object[] args)
        {
            Write(category, source, args.Length == 0 ? format : string.Format(format, args));
        }

        public static void WriteExceptionCatch(string source, Exception exception)
        {
            Write(LogCategory.Error, source, exception.ToString());
        }
    }

    /// <summary>
    /// Logs the entry of the calling member when created and its exit when disposed.
    /// </summary>
    public class LogEntryExit : IDisposable
    {
        private readonly string mMember;

        public LogEntryExit([CallerMemberName] string member = "")
        {
            mMember = member;
            Log.Write(LogCategory.Trace, mMember, "--->>>");
        }

        public void Dispose()
        {
            Log.Write(LogCategory.Trace, mMember, "---<<<");
        }
    }
}
