using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using QuareRix.Utilities;

namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// Provides extension methods for logging <see cref="Exception"/>
    /// </summary>
    public static class ExceptionLogging
    {
        /// <summary>
        /// Logs an exception with error severity, returning whether exception was logged.
        /// </summary>
        /// <param name="exception"><see cref="Exception"/> to log</param>
        /// <param name="log"><see cref="ILogger"/> to use</param>
        /// <param name="message">Message to log</param>
        /// <returns>Whether exception was logged</returns>
        public static bool LogError(Exception exception, ILogger log, string message, params object[] args)
        {
            // Only DetailedHttpRequestException gets the request details scope; every other
            // exception is logged as is.
            if (exception is DetailedHttpRequestException detailedException)
            {
                // The scope lasts only while the log call runs, so the request details attach to
                // that single entry.
                using var scope = log.BeginScope(detailedException.ToLogScopeDictionary());
                return detailedException.LogAsError(log, message, args);
            }
            else
            {
                // Without the scope the entry carries no request or response details.
                return exception.LogAsError(log, message, args);
            }
        }

        /// <summary>
        /// The details sit under one RequestException key so they appear as a single nested object
        /// in the log.
        /// </summary>
        private static Dictionary<string, object> ToLogScopeDictionary(this DetailedHttpRequestException exception)
        {
            // StatusCode.Value throws InvalidOperationException when the exception has no status
            // code.
            return new Dictionary<string, object>()
            {
                { "RequestException", new Dictionary<string, object>()
                {
                    { "Message", exception.Message },
                    { "StatusCode", (int)exception.StatusCode.Value },
                    { "Method", exception.Method.ToString() },
                    { "Path", exception.Path },
                    { "Headers", exception.Headers },
                    { "ResponseContent", exception.ResponseContent},
                } },
            };
        }
    }
}
