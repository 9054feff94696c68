/*
 * Computes an integer PvP score from a profile's stats. Kills plus half the assists are divided by
 * a weighted death count, and the result is scaled by 1000.
 */
namespace QuareRix.StalcraftClan.Characters
{
    public static class PvpPointsCalculator
    {
        public static int CalculateForCharacter(CharacterProfileInfo character)
        {
            // A null profile scores 0 rather than throwing.
            if (character == null)
                return 0;

            // Kills are "kil" minus the "kills-bf" and "br-kills" stats.
            double kills = CharacterProfileExtensions.GetStatOrDefault<int>(character, "kil")
                - CharacterProfileExtensions.GetStatOrDefault<int>(character, "kills-bf")
                - CharacterProfileExtensions.GetStatOrDefault<int>(character, "br-kills");
            double assists = CharacterProfileExtensions.GetStatOrDefault<int>(character, "ast") * 0.5;
            // Deaths sum four stats, then subtract "deaths-bf" and the difference br-count minus
            // br-won. The result is weighted by 0.33 below.
            double pvpDeaths = CharacterProfileExtensions.GetStatOrDefault<int>(character, "bul-dea")
                + CharacterProfileExtensions.GetStatOrDefault<int>(character, "col-dea")
                + CharacterProfileExtensions.GetStatOrDefault<int>(character, "exp-dea")
                + CharacterProfileExtensions.GetStatOrDefault<int>(character, "ble-to-dea")
                - CharacterProfileExtensions.GetStatOrDefault<int>(character, "deaths-bf")
                - (CharacterProfileExtensions.GetStatOrDefault<int>(character, "br-count") - CharacterProfileExtensions.GetStatOrDefault<int>(character, "br-won"));
            pvpDeaths *= 0.33;

            // A divisor of zero or less is replaced by 1. Example: kil 90 and ast 20 give 90 + 10
            // = 100. Deaths of 150 give 49.5. Then 100 / 49.5 × 1000 is about 2020.2, which the
            // cast truncates to 2020.
            return (int)((kills + assists) / (pvpDeaths > 0 ? pvpDeaths : 1) * 1000);
        }
    }
}
