/*
 * Holds a string parameter and a shared, culture-invariant regex that matches line breaks.
 */
using Microsoft.AspNetCore.Components;
using System.Text.RegularExpressions;
using System.Web;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    public partial class MultilineString : ComponentBase
    {
        /// <summary>
        /// Matches CRLF, a lone LF or a lone CR, each as one break.
        /// </summary>
        private static Regex _linebreakRegex = new Regex(@"\r?\n|\r", RegexOptions.Singleline | RegexOptions.CultureInvariant);

        [Parameter]
        public string Value { get; set; }
    }
}
