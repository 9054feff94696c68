using System;

namespace Microsoft.Extensions.Hosting
{
    /// <summary>
    /// Provides extension methods for logging configuration.
    /// </summary>
    public static class LoggingConfiguration
    {
        /// <summary>
        /// Adds logger to handle and log <see cref="AppDomain.UnhandledException"/> event
        /// </summary>
        public static void StartLoggingUnhandledExceptions()
            => AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                // Exceptions are swallowed because a failure while logging in this handler must
                // not replace the original crash.
                try
                {
                    // ExceptionObject can be a non-Exception object; the cast then throws and is
                    // swallowed by the catch below.
                    Serilog.Log.Logger.Error((Exception)e.ExceptionObject, $"An exception was unhandled");
                    // The process is about to end, so buffered log events are flushed here or
                    // lost.
                    Serilog.Log.CloseAndFlush();
                }
                catch { }
            };
    }
}
