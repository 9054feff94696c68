namespace QuareRix.StalcraftClan.UI.Utilities
{
    /// <summary>Helps resolving app URLs into CDN URLs.</summary>
    public interface ICdnUrlResolver
    {
        /// <summary>Resolves URL into CDN URL, if CDN is available.</summary>
        /// <param name="url">URL to resolve.</param>
        /// <returns>URL to use (either original one or resolved CDN URL).</returns>
        /// <remarks>This method will return <paramref name="url"/> unmodified if <see cref="ShouldUseCDN(string)"/> returns <see langword="false"/>.</remarks>
        string ResolveURL(string url);
        /// <summary>Checks if a URL should be resolved via CDN.</summary> 
        /// <param name="url">URL to check.</param>
        /// <returns>Flag indicating if URL should be resolved via CDN.</returns>
        bool ShouldUseCDN(string url);
    }
}
