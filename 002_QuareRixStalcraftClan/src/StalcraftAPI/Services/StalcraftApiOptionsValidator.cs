/*
 * Checks API options at startup and reports only the first problem found. BaseUrl and RedirectUri
 * must be non-empty. When UsesDemoApi is true, because BaseUrl starts with the demo base URL, both
 * demo access tokens must be set as well.
 */
using Microsoft.Extensions.Options;

namespace QuareRix.StalcraftClan.StalcraftAPI.Services;

/// <summary>Validates Stalcraft API options upon startup.</summary>
public sealed class StalcraftApiOptionsValidator : IValidateOptions<StalcraftApiOptions>
{
    /// <inheritdoc/>
    public ValidateOptionsResult Validate(string name, StalcraftApiOptions options)
    {
        if (String.IsNullOrEmpty(options.BaseUrl))
            return ValidateOptionsResult.Fail($"{nameof(options.BaseUrl)} cannot be empty.");
        if (String.IsNullOrEmpty(options.RedirectUri))
            return ValidateOptionsResult.Fail($"{nameof(options.RedirectUri)} cannot be empty.");
        
        // Demo tokens are checked only in demo mode; with any other BaseUrl they may be empty.
        if (options.UsesDemoApi)
        {
            if (String.IsNullOrEmpty(options.DemoAppAccessToken))
                return ValidateOptionsResult.Fail($"{nameof(options.DemoAppAccessToken)} is required when {nameof(options.BaseUrl)} is set to Demo API ({StalcraftApiOptions.DemoBaseUrl}).");
            if (String.IsNullOrEmpty(options.DemoUserAccessToken))
                return ValidateOptionsResult.Fail($"{nameof(options.DemoUserAccessToken)} is required when {nameof(options.BaseUrl)} is set to Demo API ({StalcraftApiOptions.DemoBaseUrl}).");
        }

        return ValidateOptionsResult.Success;
    }
}
