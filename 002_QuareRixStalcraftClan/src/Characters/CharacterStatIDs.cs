/*
 * Provides string identifiers for character statistics, grouped into nested static classes by
 * category, for lookups by string ID such as ICharacterProfile.GetStat and
 * ICharacterStatDefinitionProvider.GetStatDefinitionAsync.
 */
namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>
    /// These are const fields, so the C# compiler copies each value into every referencing assembly
    /// at build time. After changing a value, rebuild those assemblies or they will keep the old
    /// string.
    /// </summary>
    public static class CharacterStatIDs
    {
        /// <summary>
        /// Identifiers for shooting, hit, headshot and damage counters.
        /// </summary>
        public static class Combat
        {
            public const string ShotsFired = "sho-fir";
            public const string ShotsHit = "sho-hit";
            public const string DamageDealtToPlayers = "dam-dea-pla";
            public const string DamageReceivedFromPlayers = "dam-rec-pla";
            public const string TotalDamageDealt = "dam-dea-all";
            public const string TotalDamageReceived = "dam-rec-all";
            public const string Headshots = "sho-hea";
        }

        /// <summary>
        /// Identifiers for the open-world PvP score and the crow arena win ratio.
        /// </summary>
        public static class Custom
        {
            public const string OpenWorldPvPScore = "owpvps";
            public const string CrowArenaWinRatio = "ravent-win-perc";
        }

        /// <summary>
        /// Identifiers for money gained and spent, and for packages delivered.
        /// </summary>
        public static class Economy
        {
            public const string MaxMoneyCollected = "max-mon-amo";
            public const string MoneyFromMerchantSales = "mon-gai-tra";
            public const string MoneyFromQuests = "mon-gai-que";
            public const string MoneyFound = "mon-gai-dro";
            public const string MoneyFromPackageDelivery = "tpacks-money";
            public const string MoneySpentOnPackages = "tpacks-money-w";
            public const string PackagesDelivered = "tpacks-delivered";
        }

        /// <summary>
        /// Identifiers for play time, creation time, achievements, food, travel distances and
        /// artifacts.
        /// </summary>
        public static class Exploration
        {
            public const string PlayTime = "pla-tim";
            public const string CreationTime = "reg-tim";
            public const string AchievementsObtained = "ach-gai";
            public const string FoodsEaten = "foo-eat";
            public const string DistanceTravelledOnFoot = "dis-on-foo";
            public const string DistanceTravelledCrawling = "dis-cra";
            public const string DistanceTravelledCrouching = "dis-sne";
            public const string DistanceTravelledFalling = "dis-air";
            public const string DistanceWithTraderBackpack = "tpacks-distance";
            public const string ArtifactsCollected = "art-col";
        }

        /// <summary>
        /// Holds the achievement points identifier apart from the category groups.
        /// </summary>
        public static class None
        {
            public const string AchievementPoints = "ach-points";
        }

        /// <summary>
        /// Per-mode identifiers. Kills appears in BattleRoyale, in Standoff and in Survival with a
        /// different string each time, so the full nesting path decides which stat is meant.
        /// </summary>
        public static class SessionModes
        {
            public static class BattleRoyale
            {
                public const string Kills = "br-kills";
                public const string GamesPlayed = "br-count";
                public const string Victories = "br-won";
            }

            public static class CrowArena
            {
                public const string MatchesPlayed = "ravent-count";
                public const string MatchesWon = "ravent-won";
            }

            public static class Standoff
            {
                public const string Kills = "kills-bf";
                public const string Deaths = "deaths-bf";
            }
        }

        /// <summary>
        /// Identifiers for kills, assists, deaths by cause, suicides and the longest streak.
        /// Survival.Kills is "kil", not "br-kills" or "kills-bf".
        /// </summary>
        public static class Survival
        {
            public const string Kills = "kil";
            public const string Assists = "ast";
            public const string Deaths = "dea";
            public const string Suicides = "suicides";
            public const string LongestKillstreak = "max-kil-ser";
            public const string DeathsFromBullets = "bul-dea";
            public const string DeathsFromMelee = "col-dea";
            public const string DeathsFromExplosions = "exp-dea";
            public const string DeathsFromBloodLoss = "ble-to-dea";
        }
    }
}
