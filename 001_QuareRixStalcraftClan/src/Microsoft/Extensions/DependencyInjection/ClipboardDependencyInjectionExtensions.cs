/*
 * Registers the JS-interop implementation of IClipboard.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.UI;
using QuareRix.StalcraftClan.UI.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ClipboardDependencyInjectionExtensions
    {
        public static IServiceCollection AddClipboard(this IServiceCollection services)
        {
            // Keeps an IClipboard registered earlier, if any.
            services.TryAddTransient<IClipboard, JsInteropClipboard>();
            return services;
        }
    }
}
