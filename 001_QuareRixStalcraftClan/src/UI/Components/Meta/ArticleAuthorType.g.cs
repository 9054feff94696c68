using System;
using System.Diagnostics.CodeAnalysis;
using QuareRix.StalcraftClan.UI.Components.Meta;
namespace QuareRix.StalcraftClan.UI.Components.Meta
{
    public static class ArticleAuthorTypeExtensions
    {
        /// <summary>
        /// Converts a value to string.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>A string representation of this value.</returns>
        public static string ToStringFast(this ArticleStructuredData.ArticleAuthorType value) => value switch
        {
            ArticleStructuredData.ArticleAuthorType.Person => "Person",
            ArticleStructuredData.ArticleAuthorType.Organization => "Organization",
            _ => value.ToString()
        };

        /// <summary>
        /// Gets a display name for the value.
        /// </summary>
        /// <param name="value">Value to get display name for.</param>
        /// <returns>A display name of this value.</returns>
        public static string GetDisplayName(this ArticleStructuredData.ArticleAuthorType value) => value switch
        {
            ArticleStructuredData.ArticleAuthorType.Person => "Person",
            ArticleStructuredData.ArticleAuthorType.Organization => "Organization",
            _ => value.ToString()
        };


        /// <summary>
        /// Gets a description for the value.
        /// </summary>
        /// <param name="value">Value to get description for.</param>
        /// <returns>A description of this value.</returns>
        public static string GetDescriptionText(this ArticleStructuredData.ArticleAuthorType value) => null;

        /// <summary>
        /// Determines whether this value is one of the defined in <see cref="ArticleStructuredData.ArticleAuthorType"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>
        ///     <see langword="true"/> if value is one of the defined in <see cref="ArticleStructuredData.ArticleAuthorType"/>, otherwise <see langword="false"/>.
        /// </returns>
        public static bool IsDefined(this ArticleStructuredData.ArticleAuthorType value) => value switch
        {
            ArticleStructuredData.ArticleAuthorType.Person => true,
            ArticleStructuredData.ArticleAuthorType.Organization => true,
            _ => false
        };

        /// <summary>
        /// Attempts to convert specified value to an <see cref="ArticleStructuredData.ArticleAuthorType"/>.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="ignoreCase">Determines whether the parsing should be case-insensitive.</param>
        /// <param name="result">Converted result.</param>
        /// <returns>
        ///     <see langword="true"/> if value was successfully converted, otherwise <see langword="false"/>.
        /// </returns>
        public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out ArticleStructuredData.ArticleAuthorType result)
        {
            if (value is null)
            {
                result = default;
                return false;
            }

            // try to determine by enum value
            if (int.TryParse(value, out int intValue))
            {
                result = (ArticleStructuredData.ArticleAuthorType)intValue;
                return true;
            }

            // trim it for easier comparison
            value = value.Trim();
            StringComparison stringComparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            // try to determine by enum name
            if (value.Equals("Person", stringComparison))
            {
                result = ArticleStructuredData.ArticleAuthorType.Person;
                return true;
            }
            if (value.Equals("Organization", stringComparison))
            {
                result = ArticleStructuredData.ArticleAuthorType.Organization;
                return true;
            }

            // give up
            result = default;
            return false;
        }

        /// <summary>
        /// Attempts to convert specified value to an <see cref="ArticleStructuredData.ArticleAuthorType"/>. The conversion is case-sensitive.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="result">Converted result.</param>
        /// <returns>
        ///     <see langword="true"/> if value was successfully converted, otherwise <see langword="false"/>.
        /// </returns>
        public static bool TryParse([NotNullWhen(true)] string value, out ArticleStructuredData.ArticleAuthorType result)
        {
            return TryParse(value, false, out result);
        }

        /// <summary>
        /// Gets all available values for <see cref="ArticleStructuredData.ArticleAuthorType"/>.
        /// </summary>
        /// <returns></returns>
        public static ArticleStructuredData.ArticleAuthorType[] GetValues()
        {
            return new ArticleStructuredData.ArticleAuthorType[]
            {
                ArticleStructuredData.ArticleAuthorType.Person,
                ArticleStructuredData.ArticleAuthorType.Organization,
            };
        }
    }
}
