/*
 * Renders a MudSelect dropdown for choosing a ClanSort, building the render tree by hand instead
 * of from markup. BuildRenderTree passes the current Value and a change callback to the select,
 * and BuildSortItems supplies its options by calling RenderSortItem once per sort, so each option
 * shows an icon plus the name from ClanSortExtensions.GetDisplayName. Four more options appear
 * only when ShowAdminFilters is true. Before each render, OnParametersSet swaps any of those four
 * values for a public one when they are hidden. A choice travels back out through OnValueChanged
 * to the parent's ValueChanged, which makes two-way binding work.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans
{
    public class ClanOrderDropdown : ComponentBase
    {
        /// <summary>
        /// MudIcon renders these as inline SVG markup. The clock pair marks the date-based sorts
        /// and the plain pair marks all the others.
        /// </summary>
        private const string IconTimeDescending = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>sort-clock-descending-outline</title><path d=\"M18 7H15L19 3L23 7H20V21H18V7M8 5C4.14 5 1 8.13 1 12C1 15.87 4.13 19 8 19C11.86 19 15 15.87 15 12C15 8.13 11.87 5 8 5M8 7.15C10.67 7.15 12.85 9.32 12.85 12C12.850 14.68 10.68 16.85 8 16.85C5.32 16.85 3.15 14.68 3.15 12C3.15 9.32 5.32 7.15 8 7.15M7 9V12.69L10.19 14.53L10.94 13.23L8.5 11.82V9\" /></svg>";
        private const string IconTimeAscending = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>sort-clock-ascending-outline</title><path d=\"M20 17H23L19 21L15 17H18V3H20V17M8 5C4.14 5 1 8.13 1 12C1 15.87 4.13 19 8 19C11.86 19 15 15.87 15 12C15 8.13 11.87 5 8 5M8 7.15C10.67 7.15 12.85 9.32 12.85 12C12.85 14.68 10.68 16.85 8 16.85C5.32 16.85 3.15 14.68 3.15 12C3.15 9.32 5.32 7.15 8 7.15M7 9V12.69L10.19 14.53L10.94 13.23L8.5 11.82V9\" /></svg>";
        private const string IconDescending = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>sort-descending</title><path d=\"M19 7H22L18 3L14 7H17V21H19M2 17H12V19H2M6 5V7H2V5M2 11H9V13H2V11Z\" /></svg>";
        private const string IconAscending = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>sort-ascending</title><path d=\"M19 17H22L18 21L14 17H17V3H19M2 17H12V19H2M6 5V7H2V5M2 11H9V13H2V11Z\" /></svg>";

        /// <summary>
        /// Set by the parent, but OnParametersSet may overwrite it locally with a public sort. In
        /// that case ValueChanged is not raised, so the parent's own value stays as it was.
        /// </summary>
        [Parameter, EditorRequired]
        public ClanSort Value { get; set; }
        [Parameter]
        public EventCallback<ClanSort> ValueChanged { get; init; }
        [Parameter]
        public Variant Variant { get; init; }
        [Parameter]
        public bool Disabled { get; init; }

        /// <summary>
        /// Decides two things: whether the four admin options are rendered, and whether their
        /// values are kept or remapped in OnParametersSet.
        /// </summary>
        [Parameter]
        public bool ShowAdminFilters { get; init; }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService {  get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<ClanSort>>(0);
            builder.AddComponentParameter(1, "Label", "Sort");
            builder.AddComponentParameter(2, "Value", this.Value);
            builder.AddComponentParameter(3, "Class", "main-page-background");
            // Wraps the select's change in this component's handler, so the chosen sort is
            // forwarded to the parent's ValueChanged.
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<ClanSort>(this, this.OnValueChanged));
            builder.AddComponentParameter(5, "Disabled", this.Disabled);
            builder.AddComponentParameter(6, "Variant", this.Variant);
            builder.AddComponentParameter(7, "Margin", Margin.Dense);
            // Gives the text shown in the closed select for the chosen value, the same name each
            // option displays.
            builder.AddComponentParameter(8, "ToStringFunc", new Func<ClanSort, string>(sort => ClanSortExtensions.GetDisplayName(sort)));
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)this.BuildSortItems);
            builder.CloseComponent();
        }

        /// <summary>
        /// Items 0–7 always render in this order. The admin items come last, so showing or hiding
        /// them adds or removes them at the end without moving the first eight.
        /// </summary>
        private void BuildSortItems(RenderTreeBuilder builder)
        {
            RenderSortItem(builder, 0, ClanSort.CreatedDateDesc, IconTimeDescending, "Descending");
            RenderSortItem(builder, 1, ClanSort.CreatedDateAsc, IconTimeAscending, "Ascending");
            RenderSortItem(builder, 2, ClanSort.ViewsDesc, IconDescending, "Descending");
            RenderSortItem(builder, 3, ClanSort.ViewsAsc, IconAscending, "Ascending");
            RenderSortItem(builder, 4, ClanSort.MembersDesc, IconDescending, "Descending");
            RenderSortItem(builder, 5, ClanSort.MembersAsc, IconAscending, "Ascending");
            RenderSortItem(builder, 6, ClanSort.LevelDesc, IconDescending, "Descending");
            RenderSortItem(builder, 7, ClanSort.LevelAsc, IconAscending, "Ascending");

            if (ShowAdminFilters)
            {
                RenderSortItem(builder, 8, ClanSort.ModifiedDateDesc, IconTimeDescending, "Descending");
                RenderSortItem(builder, 9, ClanSort.ModifiedDateAsc, IconTimeAscending, "Ascending");
                RenderSortItem(builder, 10, ClanSort.LastViewDesc, IconDescending, "Descending");
                RenderSortItem(builder, 11, ClanSort.LastViewAsc, IconAscending, "Ascending");
            }
        }

        /// <summary>
        /// Each option gets its own region, so the inner sequence numbers 0–7 can repeat in every
        /// option. The region number must stay fixed per sort so that Blazor's diff matches the
        /// same option across renders.
        /// </summary>
        private static void RenderSortItem(RenderTreeBuilder builder, int region, ClanSort sort, string icon, string title)
        {
            builder.OpenRegion(region);
            builder.OpenComponent<MudSelectItem<ClanSort>>(0);
            builder.AddComponentParameter(1, "Value", sort);
            // The lambda captures sort, icon and title, so every option's content draws its own
            // values when the select renders it.
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "span");
                content.AddAttribute(1, "class", "d-flex flex-row flex-nowrap align-center align-content-center");
                content.OpenComponent<MudIcon>(2);
                content.AddComponentParameter(3, "Icon", icon);
                content.AddComponentParameter(4, "Title", title);
                content.AddComponentParameter(5, "Class", "mr-1");
                content.AddComponentParameter(6, "Size", Size.Small);
                content.CloseComponent();
                content.AddContent(7, ClanSortExtensions.GetDisplayName(sort));
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override void OnParametersSet()
        {
            // Runs each time the parent passes parameters, before rendering. Without it, a bound
            // admin sort would have no matching option when admin filters are hidden. For example,
            // LastViewAsc becomes ViewsAsc.
            if (ShowAdminFilters == false)
            {
                // ModifiedDate maps to CreatedDate and LastView maps to Views. Each
                // Asc variant maps to the matching Asc variant.
                if (Value == ClanSort.ModifiedDateDesc)
                    Value = ClanSort.CreatedDateDesc;
                else if (Value == ClanSort.ModifiedDateAsc)
                    Value = ClanSort.CreatedDateAsc;
                else if (Value == ClanSort.LastViewDesc)
                    Value = ClanSort.ViewsDesc;
                else if (Value == ClanSort.LastViewAsc)
                    Value = ClanSort.ViewsAsc;
            }
        }

        private Task OnValueChanged(ClanSort value)
        {
            // A ValueChanged the parent never set invokes nothing. Value itself is not changed
            // here, so the select shows the new choice only after the parent passes it back in.
            return this.ValueChanged.InvokeAsync(value);
        }
    }
}
