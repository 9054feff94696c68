/*
 * Writes text to the browser clipboard by calling navigator.clipboard.writeText through JS
 * interop; a null string is sent as empty.
 */
using Microsoft.JSInterop;

namespace QuareRix.StalcraftClan.UI.Services
{
	public sealed class JsInteropClipboard : IClipboard
	{
		private readonly IJSRuntime _jsRuntime;

		public JsInteropClipboard(IJSRuntime jsRuntime)
		{
			_jsRuntime = jsRuntime;
		}

		/// <inheritdoc/>
		public ValueTask WriteTextAsync(string text, CancellationToken cancellationToken = default)
		{
			return _jsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", cancellationToken, (object)(text ?? string.Empty));
		}
	}
}
