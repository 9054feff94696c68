/*
 * Rewraps a detailed HTTP request failure as a Stalcraft API error. It copies the message, method,
 * path, status code, headers and response body, and keeps the original as the inner exception.
 */
using System.Net;
using System.Net.Http;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	/// <summary>Sent to indicate error occured during Stalcraft API request.</summary>
	public sealed class StalcraftApiException : DetailedHttpRequestException, IApiException
	{
		public StalcraftApiException(DetailedHttpRequestException exception)
			: base(exception.Message, exception.Method, exception.Path, exception.StatusCode, exception.Headers, exception.ResponseContent, exception)
		{ }

		HttpStatusCode? IApiException.StatusCode => this.StatusCode;
	}
}
