/*
 * Discriminator strings for system event kinds, built at compile time from "SystemEvent", the
 * group name and the event name joined by colons; Clans.ClansImported, for example, is
 * "SystemEvent:Clans:ClansImported". Renaming a nested class or constant changes its string too,
 * since nameof supplies both parts.
 */
namespace QuareRix.StalcraftClan.Utilities.Auditing;

public static class SystemEventDiscriminators
{
    public static class Characters
    {
        public const string CharactersRefreshed = "SystemEvent" + ":" + nameof(Characters) + ":" + nameof(Characters.CharactersRefreshed);
    }

    public static class Clans
    {
        public const string ClansImported = "SystemEvent" + ":" + nameof(Clans) + ":" + nameof(Clans.ClansImported);
    }

    public static class Items
    {
        public const string ItemsUpdated = "SystemEvent" + ":" + nameof(Items) + ":" + nameof(Items.ItemsUpdated);
    }

    public static class Security
    {
        public const string UserCreated = "SystemEvent" + ":" + nameof(Security) + ":" + nameof(Security.UserCreated);
    }
}
