/*
 * Four exception types derived from LoggedException: IsDisposedException, PalException,
 * UniqueNameException and GraphicsException. They hold no state and differ only by type, so
 * callers can catch each case on its own; each constructor passes its message and inner exception
 * unchanged to the base.
 */
using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    public class IsDisposedException : LoggedException
    {
        public IsDisposedException() { }
        public IsDisposedException(string message) : base(message)
        {
        }

        public IsDisposedException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class PalException : LoggedException
    {
        public PalException() { }
        public PalException(string message) : base(message)
        {
        }

        public PalException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class UniqueNameException : LoggedException
    {
        public UniqueNameException() { }
        public UniqueNameException(string message) : base(message)
        {
        }

        public UniqueNameException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class GraphicsException : LoggedException
    {
        public GraphicsException() { }
        public GraphicsException(string message) : base(message)
        {
        }

        public GraphicsException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
