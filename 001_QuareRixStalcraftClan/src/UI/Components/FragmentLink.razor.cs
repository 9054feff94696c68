/*
 * Builds a link to an element on the current page by putting FragmentID into the fragment part of
 * the current navigation URI, and returns null when the ID is empty or whitespace.
 */
using Microsoft.AspNetCore.Components;
using System;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components
{
    public partial class FragmentLink : ComponentBase
    {
        private string _anchor;

        [Inject] private NavigationManager Navigation { get; set; }

        [Parameter, EditorRequired]
        public string FragmentID { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        public string Link
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FragmentID))
                    return null;

                // The URI is built on the first read and kept in _anchor, so later reads return
                // that same string.
                if (_anchor == null)
                {
                    UriBuilder builder = new UriBuilder(Navigation.Uri);
                    // Setting Fragment replaces any fragment the current URI already has.
                    builder.Fragment = FragmentID;
                    _anchor = builder.ToString();
                }
                return _anchor;
            }
        }
    }
}
