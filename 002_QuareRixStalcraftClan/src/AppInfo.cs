using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuareRix.StalcraftClan.Characters;

namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// Provides information about StalcraftClan
    /// </summary>
    public static class AppInfo
    {
        /// <summary>
        /// Cached once the version has been read; null or whitespace makes the getter read it
        /// again.
        /// </summary>
        private static string _version;

        /// <summary>
        /// StalcraftClan brand name.
        /// </summary>
        public static string Name => "StalcraftClan";

        /// <summary>
        /// Brand's website domain.
        /// </summary>
        public static string Domain => "ClanList.example";

        /// <summary>
        /// Brand's URL.
        /// </summary>
        public static string URL => "https://clanlist.example";

        /// <summary>
        /// Brand's Discord invite link.
        /// </summary>
        public static string DiscordInvite => "https://discord.gg/example-invite";
        /// <summary>
        /// Brand's Discord channel for clan requests.
        /// </summary>
        public static string DiscordClanSubmissionChannel => "#listing-requests";
        /// <summary>
        /// Brand's Discord channel for bugs and features.
        /// </summary>
        public static string DiscordBugsChannel => "#bugs-features";

        /// <summary>
        /// Application author's name.
        /// </summary>
        public static string AuthorName => "ExampleAuthor";

        /// <summary>
        /// Application author's website.
        /// </summary>
        public static string AuthorWebsite => "https://author.example";

        /// <summary>
        /// Application author's Twitter account handle (without @).
        /// </summary>
        public static string AuthorTwitter => "ExampleAuthor";

        /// <summary>
        /// Application author's GitHub Sponsors donations link
        /// </summary>
        public static string AuthorGithubSponsorsLink => "https://github.com/sponsors/ExampleAuthor";

        /// <summary>
        /// Application author's Patreon donations link
        /// </summary>
        public static string AuthorPatreonLink => "https://www.patreon.com/exampleauthor";

        /// <summary>
        /// Application author's BMC donations link
        /// </summary>
        public static string AuthorBuyMeACoffeLink => "https://www.buymeacoffee.com/ExampleAuthor";

        /// <summary>
        /// Project's Patreon donations link
        /// </summary>
        public static string ProjectPatreonLink => "https://www.patreon.com/join/ExampleProject";

        /// <summary>
        /// Application's current version.
        /// </summary>
        public static string Version
        {
            get
            {
                // GetCustomAttribute returns null when the assembly has no informational version,
                // and reading InformationalVersion then throws NullReferenceException.
                if (string.IsNullOrWhiteSpace(_version))
                    _version = Assembly.GetExecutingAssembly()
                        .GetCustomAttribute<AssemblyInformationalVersionAttribute>()
                        .InformationalVersion;
                // The read is not locked, so concurrent first calls can each read the attribute;
                // they store the same value.
                return _version;
            }
        }

        /// <summary>
        /// Game Stalcraft's region the application's author plays in.
        /// </summary>
        public static StalcraftRegion AuthorStalcraftRegion => StalcraftRegion.EU;

        /// <summary>
        /// Character IDs for characters owned by the application's author.
        /// </summary>
        public static readonly IEnumerable<Guid> AuthorCharacterIDs = new HashSet<Guid>()
        {
            Guid.Parse("00000000-0000-0000-0000-000000000001"),
            Guid.Parse("00000000-0000-0000-0000-000000000002")
        };

        /// <summary>
        /// Checks whether given character is owned by the application author.
        /// </summary>
        /// <param name="character">Character to check</param>
        /// <returns>Check result</returns>
        public static bool IsAuthorCharacter(CharacterProfileInfo character)
            => character != null && AuthorCharacterIDs.Contains(character.ID);
    }
}
