/*
 * One exception type for a duplicate reference name, derived directly from Exception rather than
 * from LoggedException like the others.
 */
using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    public class DuplicateRefrenceNameException : Exception
    {
        public DuplicateRefrenceNameException() { }
        public DuplicateRefrenceNameException(string message) : base(message)
        {
        }

        /// <summary>
        /// The inner exception becomes InnerException, so the original cause and its stack trace
        /// remain available.
        /// </summary>
        public DuplicateRefrenceNameException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
