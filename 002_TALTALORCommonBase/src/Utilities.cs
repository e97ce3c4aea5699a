/*
 * AllMessage joins the messages of an exception and of each nested inner exception, outermost
 * first and one per line, then appends the outer stack trace. For example, an "A" wrapping a "B"
 * gives "A", "B", then the trace.
 */
using System;
using System.Text;

namespace TALTALOR.Common.Base
{
    public static class Utilities
    {
        public static string AllMessage(this Exception e)
        {
            var message = new StringBuilder();
            GetMessage(message, e);
            message.AppendLine(e.StackTrace);
            return message.ToString();
        }
        private static void GetMessage(StringBuilder s, Exception e)
        {
            if (s == null || e == null)
            {
                return;
            }
            s.AppendLine(e.Message);
            if (e.InnerException == null)
            {
                return;
            }
            GetMessage(s, e.InnerException);
        }
    }
}
