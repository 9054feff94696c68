namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// Provides options for app's CDN.
    /// </summary>
    public sealed class CdnOptions
    {
        /// <summary>
        /// Whether CDN is enabled or not.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Host address.
        /// </summary>
        public string Host { get; set; } = "cdn.clanlist.example";
        /// <summary>
        /// Whether CDN responses use HTTPS or not.
        /// </summary>
        public bool Https { get; set; } = true;

        /// <summary>
        /// Gets protocol name for responses.
        /// </summary>
        /// <returns>Protocol name</returns>
        public string GetScheme()
        {
            // The Https flag decides the scheme, and with it the scheme of GetBaseAddress.
            if (!Https)
                return "http";
            return "https";
        }

        /// <summary>
        /// Gets base address for CDN responses.
        /// </summary>
        /// <returns>CDN base address</returns>
        public string GetBaseAddress() => $"{GetScheme()}://{Host}";
    }
}
