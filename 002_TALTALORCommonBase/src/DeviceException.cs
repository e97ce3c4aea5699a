/*
 * Defines an ApplicationException that carries an integer code next to its message, and a table of
 * common codes counted up from BASE_CODE_COMMON.
 */
using System;

namespace TALTALOR.Common.Base
{
    public class DeviceException : System.ApplicationException
    {
        public string mMessage { get; private set; } = string.Empty;
        public int mExceptionCode { get; private set; } = 0;

        public DeviceException(string message, int ExceptionCode) : base(message)
        {
            this.mMessage = message;
            this.mExceptionCode = ExceptionCode;
        }

        /// <summary>
        /// This constructor leaves mExceptionCode at 0, the same value as BASE_CODE_COMMON, and not
        /// one of the error codes such as ERROR_UnknownError (1).
        /// </summary>
        public DeviceException(string message) : base(message)
        {
            this.mMessage = message;
        }
    }

    public class CommonExceptionCode
    {
        public const int BASE_CODE_COMMON = 0;

        public const int ERROR_UnknownError = BASE_CODE_COMMON + 1;
        public const int NOT_CONNECTED = BASE_CODE_COMMON + 2;
        public const int STATE_REJECTED = BASE_CODE_COMMON + 3;
        public const int ERROR_CreateVariablesFailed = BASE_CODE_COMMON + 4;
    }
}
