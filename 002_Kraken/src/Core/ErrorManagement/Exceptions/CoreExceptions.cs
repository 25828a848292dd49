/*
 * Two exception types, BadLayoutXML and BadStatsXML, both derived from LoggedException; they add
 * no state and only forward an optional message and inner exception to the base constructor.
 */
using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    public class BadLayoutXML : LoggedException
    {
        public BadLayoutXML() { }

        public BadLayoutXML(string message) : base(message) { }

        public BadLayoutXML(string message, Exception inner) : base(message, inner) { }
    }

    public class BadStatsXML : LoggedException
    {
        public BadStatsXML() { }

        public BadStatsXML(string message) : base(message) { }

        public BadStatsXML(string message, Exception inner) : base(message, inner) { }
    }
}
