/*
 * An exception that writes itself to Logger at ERROR level as soon as it is constructed, through
 * any of the three constructors, so creating one logs it even if it is never thrown.
 */
using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    public class LoggedException : Exception
    {
        #region Constructors

        public LoggedException()
        {
            Logger.Log(Logger.LogType.ERROR, this);
        }

        public LoggedException(string message)
            : base(message)
        {
            Logger.Log(Logger.LogType.ERROR, this);
        }

        public LoggedException(string message, Exception inner)
            : base(message, inner)
        {
            Logger.Log(Logger.LogType.ERROR, this);
        }
        #endregion
    }
}
