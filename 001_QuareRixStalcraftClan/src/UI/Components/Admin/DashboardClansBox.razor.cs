/*
 * Renders the admin dashboard card that summarises clans. The card is a DashboardBox titled
 * "Clans", and its body lists active, deleted, modified and multi-leader counts, then a
 * collapsible per-region table and a link to the full clan list. Every figure comes from the
 * Summary parameter, and every percentage is computed by GetPercentageOfTotal against TotalCount,
 * the sum of active and deleted clans. The Loading flag is only forwarded to DashboardBox, while
 * Summary is still read on each render. Output is built in BuildRenderTree with nested
 * RenderFragment lambdas, one for each child-content slot.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin;

/// <summary>
/// Each render recomputes the totals and percentages from Summary, so a new Summary from the parent
/// shows up on the next render without any extra bookkeeping here.
/// </summary>
public class DashboardClansBox : ComponentBase
{
    /// <summary>
    /// Passed straight through to DashboardBox. This component never branches on it, so the counts
    /// below are still rendered from Summary while it is true.
    /// </summary>
    [Parameter]
    public bool Loading { get; set; }

    /// <summary>
    /// Source of every number shown. It is read during rendering with no null check, so the parent
    /// supplies it before the first render. EditorRequired only makes the editor warn when the
    /// parameter is omitted; it does not enforce a value at run time.
    /// </summary>
    [Parameter, EditorRequired]
    public ClansSummary Summary { get; init; }

    /// <summary>
    /// Denominator for all percentages: active plus deleted, so 30 active and 10 deleted give 40.
    /// Modified, multi-leader and regional counts are not added to it; they are only expressed as
    /// shares of this sum.
    /// </summary>
    private int TotalCount => Summary.ActiveCount + Summary.DeletedCount;

    /// <summary>
    /// Returns a fraction, not a percentage. The int TotalCount is converted to double, so 10 / 40
    /// yields 0.25 rather than integer 0, and the "%" in the callers' format string scales it to
    /// 25%. When TotalCount is 0 nothing throws: floating-point division gives NaN for a zero value
    /// and positive infinity for a positive one, and that value is then printed in place of a
    /// percentage.
    /// </summary>
    private double GetPercentageOfTotal(double value)
        => value / TotalCount;

    private double GetPercentageOfActive(double value)
        => value / Summary.ActiveCount;

    [Inject]
    private IUserContext UserContext { get; set; }
    [Inject]
    private IRenderLocation RenderLocation { get; set; }

    [Inject]
    private ICdnUrlResolver CdnUrlResolver { get; set; }

    [Inject]
    private ITypedAuthorizationService AuthService { get; set; }

    /// <summary>
    /// The sequence number in each builder call identifies a fixed position in this method and lets
    /// Blazor's diff match frames between renders. Keep them literal, unique and increasing in
    /// source order, and give new content new numbers instead of computing them at run time. Every
    /// Open call is paired with a Close inside the same lambda. The lambdas run when the child
    /// component renders its fragment, not when this method runs.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // DashboardBox receives only Loading and two fragments, TitleContent and ChildContent. The
        // clan data reaches it only through the fragments below, which read Summary when
        // DashboardBox invokes them.
        __builder.OpenComponent<DashboardBox>(0);
        // TypeCheck returns its argument unchanged; it only pins the value to the parameter's type
        // before it is boxed to object.
        __builder.AddComponentParameter(1, "Loading", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Loading));
        __builder.AddAttribute(2, "TitleContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            // Static title text. The surrounding newlines and spaces are emitted as literal markup
            // whitespace.
            __builder2.AddMarkupContent(3, "\n        Clans\n    ");
        }));
        __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            // Vertical stack (Row false) that holds the four statistic rows, the region panel and
            // the button, one spacing unit apart.
            __builder2.OpenComponent<global::MudBlazor.MudStack>(5);
            __builder2.AddComponentParameter(6, "Row", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder2.AddComponentParameter(7, "Spacing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
            __builder2.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                // Active row. Each statistic row has the same shape: a horizontal stack with a
                // body1 label, then a body1 value holding the raw count, a space, and an inline
                // body2 percentage in parentheses.
                __builder3.OpenComponent<global::MudBlazor.MudStack>(9);
                __builder3.AddComponentParameter(10, "Row", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.AddComponentParameter(11, "Spacing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                __builder3.AddAttribute(12, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(13);
                    __builder4.AddComponentParameter(14, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                    __builder4.AddAttribute(15, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(16, "Active: ");
                    }
                    ));
                    __builder4.CloseComponent();
                    // Whitespace between the label and value texts. Inside the flex stack, the
                    // visible gap comes from Spacing rather than from this text.
                    __builder4.AddMarkupContent(17, "\n                ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(18);
                    __builder4.AddComponentParameter(19, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                    __builder4.AddAttribute(20, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        // The count goes in as its own frame and is converted to plain text. Only
                        // the percentage goes through an explicit format string.
                        __builder5.AddContent(21, Summary.ActiveCount);
                        __builder5.AddContent(22, " ");
                        // Inline makes this MudText render as an inline element, which keeps the
                        // percentage on the same line as the count, in the smaller body2 style.
                        __builder5.OpenComponent<global::MudBlazor.MudText>(23);
                        __builder5.AddComponentParameter(24, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                        __builder5.AddComponentParameter(25, "Inline", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder5.AddAttribute(26, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddContent(27, "(");
                            // Format "##0.##%" multiplies the fraction by 100, always keeps at
                            // least one integer digit, and shows up to two decimals with trailing
                            // zeros dropped. For example, 0.3 becomes "30%", 1/3 becomes "33.33%"
                            // and 0 becomes "0%". ToString with only a format uses the current
                            // culture, so the decimal separator and percent symbol follow it.
                            __builder6.AddContent(28, GetPercentageOfTotal(Summary.ActiveCount).ToString("##0.##%"));
                            __builder6.AddContent(29, ")");
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                // Closes the Active row stack. Dropping or moving a Close call would nest the
                // following rows inside the wrong parent.
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(30, "\n            ");
                // Deleted row, laid out the same way as Active.
                __builder3.OpenComponent<global::MudBlazor.MudStack>(31);
                __builder3.AddComponentParameter(32, "Row", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.AddComponentParameter(33, "Spacing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                __builder3.AddAttribute(34, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(35);
                    __builder4.AddComponentParameter(36, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                    __builder4.AddAttribute(37, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(38, "Deleted: ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(39, "\n                ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(40);
                    __builder4.AddComponentParameter(41, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                    __builder4.AddAttribute(42, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        // Deleted count, shown raw like the active count.
                        __builder5.AddContent(43, Summary.DeletedCount);
                        __builder5.AddContent(44, " ");
                        __builder5.OpenComponent<global::MudBlazor.MudText>(45);
                        __builder5.AddComponentParameter(46, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                        __builder5.AddComponentParameter(47, "Inline", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder5.AddAttribute(48, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddContent(49, "(");
                            // Because TotalCount is active plus deleted, the Active and Deleted
                            // percentages are two parts of one whole. For example, 30 active and
                            // 10 deleted display "75%" and "25%".
                            __builder6.AddContent(50, GetPercentageOfTotal(Summary.DeletedCount).ToString("##0.##%"));
                            __builder6.AddContent(51, ")");
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(52, "\n            ");
                // Modified row, same layout.
                __builder3.OpenComponent<global::MudBlazor.MudStack>(53);
                __builder3.AddComponentParameter(54, "Row", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.AddComponentParameter(55, "Spacing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                __builder3.AddAttribute(56, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(57);
                    __builder4.AddComponentParameter(58, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                    __builder4.AddAttribute(59, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(60, "Modified: ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(61, "\n                ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(62);
                    __builder4.AddComponentParameter(63, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                    __builder4.AddAttribute(64, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(65, Summary.ModifiedCount);
                        __builder5.AddContent(66, " ");
                        __builder5.OpenComponent<global::MudBlazor.MudText>(67);
                        __builder5.AddComponentParameter(68, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                        __builder5.AddComponentParameter(69, "Inline", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder5.AddAttribute(70, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddContent(71, "(");
                            // Modified clans are divided by TotalCount, not by the active count,
                            // so deleted clans enlarge the base. For example, 6 modified with 30
                            // active and 10 deleted shows "15%", not "20%".
                            __builder6.AddContent(72, GetPercentageOfTotal(Summary.ModifiedCount).ToString("##0.##%"));
                            __builder6.AddContent(73, ")");
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(74, "\n            ");
                // Multi-leader row, fed from MultipleLeadersInHistoryCount and laid out like the
                // rows above.
                __builder3.OpenComponent<global::MudBlazor.MudStack>(75);
                __builder3.AddComponentParameter(76, "Row", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.AddComponentParameter(77, "Spacing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                __builder3.AddAttribute(78, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(79);
                    __builder4.AddComponentParameter(80, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                    __builder4.AddAttribute(81, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(82, "With 2+ Leaders: ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(83, "\n                ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(84);
                    __builder4.AddComponentParameter(85, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                    __builder4.AddAttribute(86, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(87, Summary.MultipleLeadersInHistoryCount);
                        __builder5.AddContent(88, " ");
                        __builder5.OpenComponent<global::MudBlazor.MudText>(89);
                        __builder5.AddComponentParameter(90, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                        __builder5.AddComponentParameter(91, "Inline", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder5.AddAttribute(92, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddContent(93, "(");
                            // Also measured against active plus deleted. For example, 4 such clans
                            // out of a total of 40 prints "10%".
                            __builder6.AddContent(94, GetPercentageOfTotal(Summary.MultipleLeadersInHistoryCount).ToString("##0.##%"));
                            __builder6.AddContent(95, ")");
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(96, "\n            ");
                // Panel group styled to sit flush inside the card: dense, no gutters, square
                // corners, no shadow, and the mx-0 class for zero horizontal margin.
                __builder3.OpenComponent<global::MudBlazor.MudExpansionPanels>(97);
                __builder3.AddComponentParameter(98, "Dense", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.AddComponentParameter(99, "Gutters", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder3.AddComponentParameter(100, "Square", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.AddComponentParameter(101, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                __builder3.AddComponentParameter(102, "Class", (object)"mx-0");
                __builder3.AddAttribute(103, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    // Single collapsible panel headed "Per-Region", whose ChildContent is the
                    // region table.
                    __builder4.OpenComponent<global::MudBlazor.MudExpansionPanel>(104);
                    __builder4.AddComponentParameter(105, "Dense", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder4.AddComponentParameter(106, "Gutters", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                    __builder4.AddComponentParameter(107, "Text", (object)"Per-Region");
                    __builder4.AddAttribute(108, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        // Dense table with row hover highlighting and no elevation, placed inside
                        // the panel.
                        __builder5.OpenComponent<global::MudBlazor.MudSimpleTable>(109);
                        __builder5.AddComponentParameter(110, "Dense", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder5.AddComponentParameter(111, "Hover", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder5.AddComponentParameter(112, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                        __builder5.AddComponentParameter(113, "Square", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder5.AddAttribute(114, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // The header row is emitted as one static markup block, so it is not
                            // diffed cell by cell. Its two columns match the two td elements in
                            // every body row.
                            __builder6.AddMarkupContent(115, "<thead><tr><th>Region</th>\n                                <th>Count</th></tr></thead>\n                        ");
                            // The tbody stays open across all four region rows and is closed only
                            // after the RU row.
                            __builder6.OpenElement(116, "tbody");
                            __builder6.OpenElement(117, "tr");
                            __builder6.OpenElement(118, "td");
                            // First cell holds the region's display text from GetDisplayName. The
                            // four regions are written out in the fixed order EU, NA, SEA, RU
                            // rather than found by iterating over the enum.
                            __builder6.AddContent(119, (object)global::QuareRix.StalcraftClan.StalcraftRegionExtensions.GetDisplayName(global::QuareRix.StalcraftClan.StalcraftRegion.EU));
                            __builder6.CloseElement();
                            __builder6.AddMarkupContent(120, "\n                                ");
                            __builder6.OpenElement(121, "td");
                            // Region count, looked up in TotalCountPerRegion by enum key. The same
                            // lookup feeds the percentage that follows in this cell.
                            __builder6.AddContent(122, Summary.TotalCountPerRegion[StalcraftRegion.EU]);
                            __builder6.AddContent(123, " ");
                            __builder6.OpenComponent<global::MudBlazor.MudText>(124);
                            __builder6.AddComponentParameter(125, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                            __builder6.AddComponentParameter(126, "Inline", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder6.AddAttribute(127, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                            {
                                __builder7.AddContent(128, "(");
                                // Region rows divide by TotalCount, the same base as the rows
                                // above. For example, 15 of 40 is shown as "37.5%". The four
                                // regional percentages add up to 100% only when every clan falls
                                // in one of these regions.
                                __builder7.AddContent(129, GetPercentageOfTotal(Summary.TotalCountPerRegion[StalcraftRegion.EU]).ToString("##0.##%"));
                                __builder7.AddContent(130, ")");
                            }
                            ));
                            __builder6.CloseComponent();
                            // Closes the count td, and the next call closes the EU tr. Each region
                            // row repeats this pattern: open tr, td, close, td, close, close tr.
                            __builder6.CloseElement();
                            __builder6.CloseElement();
                            __builder6.AddMarkupContent(131, "\n                            ");
                            __builder6.OpenElement(132, "tr");
                            __builder6.OpenElement(133, "td");
                            // NA row. It differs from EU only in the region key used for both the
                            // label and the lookup.
                            __builder6.AddContent(134, (object)global::QuareRix.StalcraftClan.StalcraftRegionExtensions.GetDisplayName(global::QuareRix.StalcraftClan.StalcraftRegion.NA));
                            __builder6.CloseElement();
                            __builder6.AddMarkupContent(135, "\n                                ");
                            __builder6.OpenElement(136, "td");
                            __builder6.AddContent(137, Summary.TotalCountPerRegion[StalcraftRegion.NA]);
                            __builder6.AddContent(138, " ");
                            __builder6.OpenComponent<global::MudBlazor.MudText>(139);
                            __builder6.AddComponentParameter(140, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                            __builder6.AddComponentParameter(141, "Inline", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder6.AddAttribute(142, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                            {
                                __builder7.AddContent(143, "(");
                                // For example, 8 NA clans with a TotalCount of 40 gives 0.2,
                                // printed as "20%".
                                __builder7.AddContent(144, GetPercentageOfTotal(Summary.TotalCountPerRegion[StalcraftRegion.NA]).ToString("##0.##%"));
                                __builder7.AddContent(145, ")");
                            }
                            ));
                            __builder6.CloseComponent();
                            __builder6.CloseElement();
                            __builder6.CloseElement();
                            __builder6.AddMarkupContent(146, "\n                            ");
                            __builder6.OpenElement(147, "tr");
                            __builder6.OpenElement(148, "td");
                            // SEA row, same pattern.
                            __builder6.AddContent(149, (object)global::QuareRix.StalcraftClan.StalcraftRegionExtensions.GetDisplayName(global::QuareRix.StalcraftClan.StalcraftRegion.SEA));
                            __builder6.CloseElement();
                            __builder6.AddMarkupContent(150, "\n                                ");
                            __builder6.OpenElement(151, "td");
                            __builder6.AddContent(152, Summary.TotalCountPerRegion[StalcraftRegion.SEA]);
                            __builder6.AddContent(153, " ");
                            __builder6.OpenComponent<global::MudBlazor.MudText>(154);
                            __builder6.AddComponentParameter(155, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                            __builder6.AddComponentParameter(156, "Inline", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder6.AddAttribute(157, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                            {
                                __builder7.AddContent(158, "(");
                                __builder7.AddContent(159, GetPercentageOfTotal(Summary.TotalCountPerRegion[StalcraftRegion.SEA]).ToString("##0.##%"));
                                __builder7.AddContent(160, ")");
                            }
                            ));
                            __builder6.CloseComponent();
                            __builder6.CloseElement();
                            __builder6.CloseElement();
                            __builder6.AddMarkupContent(161, "\n                            ");
                            __builder6.OpenElement(162, "tr");
                            __builder6.OpenElement(163, "td");
                            // RU row, the last one in the body.
                            __builder6.AddContent(164, (object)global::QuareRix.StalcraftClan.StalcraftRegionExtensions.GetDisplayName(global::QuareRix.StalcraftClan.StalcraftRegion.RU));
                            __builder6.CloseElement();
                            __builder6.AddMarkupContent(165, "\n                                ");
                            __builder6.OpenElement(166, "td");
                            __builder6.AddContent(167, Summary.TotalCountPerRegion[StalcraftRegion.RU]);
                            __builder6.AddContent(168, " ");
                            __builder6.OpenComponent<global::MudBlazor.MudText>(169);
                            __builder6.AddComponentParameter(170, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                            __builder6.AddComponentParameter(171, "Inline", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder6.AddAttribute(172, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                            {
                                __builder7.AddContent(173, "(");
                                __builder7.AddContent(174, GetPercentageOfTotal(Summary.TotalCountPerRegion[StalcraftRegion.RU]).ToString("##0.##%"));
                                __builder7.AddContent(175, ")");
                            }
                            ));
                            __builder6.CloseComponent();
                            __builder6.CloseElement();
                            __builder6.CloseElement();
                            // Closes tbody. The table component closes next, then the panel and
                            // the panel group, in the reverse order they were opened.
                            __builder6.CloseElement();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                // Whitespace separating the panel group from the button.
                __builder3.AddMarkupContent(176, "\n                \n            ");
                // Text-style button that navigates to the clan list at /admin/clans through its
                // Href. It spans the card width and has a small top margin.
                __builder3.OpenComponent<global::MudBlazor.MudButton>(177);
                __builder3.AddComponentParameter(178, "Href", (object)"/admin/clans");
                __builder3.AddComponentParameter(179, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Text));
                __builder3.AddComponentParameter(180, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
                __builder3.AddComponentParameter(181, "FullWidth", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder3.AddComponentParameter(182, "Class", (object)"mt-1");
                __builder3.AddAttribute(183, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.AddContent(184, "View All");
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        // Closes DashboardBox and ends the output. By this point every Open call above has been
        // matched.
        __builder.CloseComponent();
    }
}
