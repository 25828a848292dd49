/*
 * Turns an exception and its whole inner-exception chain into multi-line text for the log, one
 * block per exception from outermost to innermost. A null exception gives a fixed one-line
 * message.
 */
using System;
using System.Text;

namespace Kraken.Core.ErrorManagement
{
    public static class Describe
    {
        public static string DescribeException(Exception e)
        {
            var builder = new StringBuilder();
            if (e == null)
            {
                builder.Append("No excpetion provided");
                return builder.ToString();
            }
            builder.AppendLine("Exception : " + e.Message);
            builder.AppendLine("AT : " + e.StackTrace);
            builder.AppendLine("Target Site : " + e.StackTrace);
            // Moves e down to its inner exception on each pass, so every level prints once and the
            // loop stops at the innermost.
            while (e.InnerException != null)
            {
                builder.AppendLine("Inner Exception : " + e.InnerException.Message);
                builder.AppendLine("AT : " + e.InnerException.StackTrace);
                builder.AppendLine("Target Site : " + e.InnerException.StackTrace);
                e = e.InnerException;
            }
            return builder.ToString();
        }
    }
}
