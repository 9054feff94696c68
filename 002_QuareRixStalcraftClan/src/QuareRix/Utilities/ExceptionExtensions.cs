using Microsoft.Extensions.Logging;

namespace QuareRix.Utilities;

/// <summary>Extension methods for logging exceptions.</summary>
public static class ExceptionExtensions
{
	/// <summary>Logs the exception with error severity.</summary>
	/// <param name="exception">Exception to log.</param>
	/// <param name="log">Logger to use.</param>
	/// <param name="message">Message template.</param>
	/// <param name="args">Message template arguments.</param>
	/// <returns>Always true, so the call can be used in an exception filter.</returns>
	public static bool LogAsError(this Exception exception, ILogger log, string message, params object[] args)
	{
		log.LogError(exception, message, args);
		return true;
	}
}
