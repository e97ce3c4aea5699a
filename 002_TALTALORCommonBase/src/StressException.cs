/*
 * Exception for stress errors that keeps its message and a numeric code; the code stays 0 when the
 * one-argument constructor is used.
 */
using Cimetrix.Library;
using System;

namespace TALTALOR.Common.Base
{
    public class StressException : ApplicationException
    {

        public StressException(string message, int ExceptionCode) : base(message) { mMessage = message; mExceptionCode = ExceptionCode; }
        public StressException(string message) : base(message) { mMessage = message; }
        public int mExceptionCode{ get; private set; } = 0;

        public string mMessage { get; private set; }
    }
}
