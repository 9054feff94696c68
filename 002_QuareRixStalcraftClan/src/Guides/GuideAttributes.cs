using QuareRix.StalcraftClan.Characters;

namespace QuareRix.StalcraftClan.Guides
{
    /// <summary>Contains information about the guide's author</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class GuideAuthorAttribute : Attribute
    {
        /// <summary>Name of the author</summary>
        public string Name { get; }

        /// <summary>Creates new <see cref="GuideAuthorAttribute"/></summary>
        /// <param name="name">Name of the author</param>
        public GuideAuthorAttribute(string name)
        {
            // No null or empty check is made; the name is stored exactly as given.
            Name = name;
        }
    }

    /// <summary>Contains keywords of the guide</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class GuideKeywordsAttribute : Attribute
    {
        /// <summary>Keywords of the guide</summary>
        public IEnumerable<string> Keywords { get; }

        /// <summary>Creates new <see cref="GuideKeywordsAttribute"/></summary>
        /// <param name="keywords">Keywords of the guide</param>
        public GuideKeywordsAttribute(params string[] keywords)
        {
            // A null array, for example from an explicit null argument, becomes an empty sequence
            // so readers never see null.
            this.Keywords = keywords ?? Enumerable.Empty<string>();
        }
    }

    /// <summary>Contains guide information</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class GuidePageAttribute : Attribute
    {
        /// <summary>Name of the guide</summary>
        public string Name { get; }

        /// <summary>Slug (URL ending) of the guide</summary>
        public string Slug { get; }

        /// <summary>Summary of the guide</summary>
        public string Summary { get; }

        /// <summary>Creates new <see cref="GuidePageAttribute"/> without summary</summary>
        /// <param name="name">Name of the guide</param>
        /// <param name="slug">Slug (URL ending) of the guide</param>
        public GuidePageAttribute(string name, string slug)
            : this(name, slug, string.Empty) { }

        /// <summary>Creates new <see cref="GuidePageAttribute"/></summary>
        /// <param name="name">Name of the guide</param>
        /// <param name="slug">Slug (URL ending) of the guide</param>
        /// <param name="summary">Summary of the guide</param>
        public GuidePageAttribute(string name, string slug, string summary)
        {
            // Name, slug and summary are stored without validation; the shorter constructor passes
            // an empty summary rather than null.
            Name = name;
            Slug = slug;
            Summary = summary;
        }
    }

    /// <summary>Contains tags of the guide</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class GuideTagsAttribute : Attribute
    {
        /// <summary>Tags of the guide</summary>
        public IEnumerable<string> Tags { get; }

        /// <summary>Creates new <see cref="GuideTagsAttribute"/></summary>
        /// <param name="tags">Tags of the guide</param>
        public GuideTagsAttribute(params string[] tags)
        {
            // As with keywords, a null array becomes an empty sequence.
            this.Tags = tags ?? Enumerable.Empty<string>();
        }
    }

    /// <summary>Contains information about a predefined guide author</summary>
    public sealed class GuidePredefinedAuthor
    {
        /// <summary>Predefined Author Names</summary>
        public static class Names
        {
            /// <summary>Name of the developer author</summary>
            public const string QuareRix = "Quillwright";
            /// <summary>Name of the second predefined author</summary>
            public const string SpectreCassie = "Harbor Vale";
        }

        /// <summary>Name; usually character name</summary>
        public string Name { get; }
        /// <summary>Associated Discord account name</summary>
        public string? DiscordName { get; init; }
        /// <summary>Associated character</summary>
        public ICharacterReference? Character { get; init; }
        /// <summary>Additional tag text that can be displayed on the author</summary>
        public string? TagText { get; init; }
        /// <summary>URL to a custom avatar</summary>
        public string? AvatarURL { get; init; }
        /// <summary>If the author is officially affiliated with this service</summary>
        public bool IsAffiliate { get; init; }

        /// <summary>Creates new <see cref="GuidePredefinedAuthor"/></summary>
        /// <param name="name">Name; usually character name</param>
        /// <param name="character">Associated character</param>
        /// <param name="discordName">Associated Discord name</param>
        public GuidePredefinedAuthor(string name, ICharacterReference? character, string? discordName)
        {
            // Name is the only required value; character and Discord name may be null.
            Name = name;
            Character = character;
            DiscordName = discordName;
        }

        /// <summary>Creates new <see cref="GuidePredefinedAuthor"/></summary>
        /// <param name="name">Name; usually character name</param>
        public GuidePredefinedAuthor(string name)
            : this(name, default, default) { }

        /// <summary>Gets predefined author info by author name</summary>
        /// <param name="name">Author name</param>
        /// <returns>Found information; <see langword="null"/> if none found</returns>
        public static GuidePredefinedAuthor? GetByName(string name)
        {
            // Matching ignores case, so any casing of a predefined name returns the same shared
            // instance; an unknown name returns null, and a null name throws.
            if (name.Equals(Names.QuareRix, StringComparison.OrdinalIgnoreCase))
                return QuareRix;
            if (name.Equals(Names.SpectreCassie, StringComparison.OrdinalIgnoreCase))
                return SpectreCassie;
            return null;
        }

        /// <summary>Predefined author info for the developer</summary>
        public static GuidePredefinedAuthor QuareRix { get; } = new GuidePredefinedAuthor(Names.QuareRix, new CharacterLinkInfo(Names.QuareRix, StalcraftRegion.EU), default)
        {
            TagText = $"{AppInfo.Name} Dev",
            AvatarURL = "/img/guides/_avatars/quillwright.webp",
            IsAffiliate = true
        };

        /// <summary>Predefined author info for the second predefined author</summary>
        public static GuidePredefinedAuthor SpectreCassie { get; } = new GuidePredefinedAuthor(Names.SpectreCassie, new CharacterLinkInfo("Vale", StalcraftRegion.EU), "harborvale00")
        {
            AvatarURL = "/img/guides/_avatars/harborvale.webp"
        };
    }

}
