using System.Globalization;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Proivdes static methods for character stat formatting</summary>
    public static class CharacterStatFormatter
    {
        /// <summary>Formats provided integer stat.</summary>
        /// <param name="statID">Stat ID.</param>
        /// <param name="value">Stat value.</param>
        /// <returns><paramref name="value"/> of <paramref name="statID"/> formatted to string.</returns>
        public static string FormatIntegerStat(string statID, int value)
        {
            // These stat IDs are shown as money, with grouping and a ruble sign, e.g. 1234567
            // becomes "1,234,567 ₽" in an English culture.
            if (statID == "tpacks-money" || statID == "mon-gai-dro"
                || statID == "mon-gai-que" || statID == "mon-gai-tra"
                || statID == "max-mon-amo" || statID == "tpacks-money-w")
                return value.ToString("#,0 ₽", CultureInfo.CurrentCulture);
            // Any other integer stat gets plain grouped formatting with no decimals.
            return value.ToString("N0", CultureInfo.CurrentCulture);
        }

        /// <summary>Formats provided decimal stat.</summary>
        /// <param name="statID">Stat ID.</param>
        /// <param name="value">Stat value.</param>
        /// <returns><paramref name="value"/> of <paramref name="statID"/> formatted to string.</returns>
        public static string FormatDecimalStat(string statID, double value)
        {
            switch (statID)
            {
                // distance traveled
                case "dis-on-foo":
                // All distance stats share one conversion chain below.
                case "dis-cra": case "dis-sne": case "dis-air":
                case "tpacks-distance":
                    // API stores distance in centimeters
                    if (value > 100)
                    {
                        // Centimeters to meters, e.g. 250000 cm becomes 2500 m, which is over 1000
                        // and so is shown as "2.50 km".
                        value /= 100;
                        if (value > 1000)
                        {
                            value /= 1000;
                            return value.ToString("#,0.00 km", CultureInfo.CurrentCulture);
                        }
                        else
                            return value.ToString("0.00 m", CultureInfo.CurrentCulture);
                    }
                    else
                        return value.ToString("0.00 cm", CultureInfo.CurrentCulture);
                // food consumed
                case "foo-eat":
                    return value.ToString("#,0.00 kg", CultureInfo.CurrentCulture);
                // win percentage
                case "ravent-win-perc":
                    // The percent format multiplies by 100, so the value is expected as a
                    // fraction, e.g. 0.425 becomes "42.5%".
                    return value.ToString("#0.0%", CultureInfo.CurrentCulture);
            }
            // Unlisted decimal stats fall back to grouped formatting with two decimals.
            return value.ToString("#,0.00", CultureInfo.CurrentCulture);
        }
    }
}
