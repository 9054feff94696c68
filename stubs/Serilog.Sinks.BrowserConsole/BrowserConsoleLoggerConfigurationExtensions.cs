// Stand-in for the Serilog.Sinks.BrowserConsole package (not served here): WriteTo.BrowserConsole
// hands on to the served console sink. In the browser, standard output goes to console.log and
// standard error to console.error. The theme must be None: a themed console sets console colours,
// which the browser runtime does not support.
using Serilog.Configuration;
using Serilog.Events;
using Serilog.Sinks.SystemConsole.Themes;

namespace Serilog
{
    public static class BrowserConsoleLoggerConfigurationExtensions
    {
        /// <summary>Writes log events to the browser's console, from the given level up.</summary>
        public static LoggerConfiguration BrowserConsole(this LoggerSinkConfiguration sinkConfiguration, LogEventLevel restrictedToMinimumLevel)
        {
            return sinkConfiguration.Console(restrictedToMinimumLevel, standardErrorFromLevel: LogEventLevel.Warning, theme: ConsoleTheme.None);
        }
    }
}
