/*
 * Renders the admin dashboard's characters card by laying out a CharactersSummary from the parent
 * as label/value rows inside a DashboardBox titled "Characters". Active and deleted counts are
 * shown as plain numbers. The three history rows also show their share of the stored total,
 * computed by the percentage properties at render time. A row linking to the most recently stored
 * character appears only when the summary has one, and a full-width button at the bottom leads to
 * the characters admin page. The Loading flag is forwarded to DashboardBox, which shows a spinner
 * in place of all these rows.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin
{
    public class DashboardCharactersBox : ComponentBase
    {
        [Parameter]
        public bool Loading { get; set; }
        /// <summary>
        /// The rows below dereference Summary without a null check, so it must be set by the time
        /// Loading is false. While loading, the body fragment is not invoked, so Summary is not
        /// read.
        /// </summary>
        [Parameter, EditorRequired]
        public CharactersSummary Summary { get; init; }

        /// <summary>
        /// Casting the numerator to double makes this a floating-point division, so 25 of 200 gives
        /// 0.125 rather than a truncated whole number. The percent format later multiplies the
        /// ratio by 100. The property is expression-bodied, so every render recomputes it from the
        /// current Summary. With a zero total nothing throws: the result is NaN for 0/0 or positive
        /// infinity otherwise, and that value is what gets formatted.
        /// </summary>
        private double FactionHistoryPercentage => (double)Summary.MultipleFactionsHistoryCount / Summary.StoredTotalCharactersCount;
        private double ClanHistoryPercentage => (double)Summary.MultipleClansHistoryCount / Summary.StoredTotalCharactersCount;
        /// <summary>
        /// Same ratio for name changes. Its row formats the result with one more decimal place than
        /// the other two.
        /// </summary>
        private double NameHistoryPercentage => (double)Summary.MultipleNamesHistoryCount / Summary.StoredTotalCharactersCount;

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Sequence numbers continue in one ascending run through every nested fragment. The
            // conditional latest-character block keeps its own numbers, which lets diffing tell
            // whether that row is present.
            __builder.OpenComponent<DashboardBox>(0);
            // Forwarded unchanged. While it is true, DashboardBox never invokes the ChildContent
            // fragment below, so none of the Summary reads or percentage divisions run until
            // loading finishes.
            __builder.AddComponentParameter(1, "Loading", (object)Loading);
            __builder.AddAttribute(2, "TitleContent", (RenderFragment)((__builder2) => {
                // The newlines and spaces around the word collapse as HTML whitespace, so the
                // heading reads just "Characters".
                __builder2.AddMarkupContent(3, "\n        Characters\n    ");
            }
            ));
            // The body slot, which DashboardBox places under the title or replaces with its
            // spinner.
            __builder.AddAttribute(4, "ChildContent", (RenderFragment)((__builder2) => {
                // Row false stacks the metric rows vertically, with spacing 1 between them.
                __builder2.OpenComponent<MudBlazor.MudStack>(5);
                __builder2.AddComponentParameter(6, "Row", (object)false);
                __builder2.AddComponentParameter(7, "Spacing", (object)1);
                __builder2.AddAttribute(8, "ChildContent", (RenderFragment)((__builder3) => {
                    // Each metric row is a horizontal stack (Row true, spacing 2) holding a label
                    // text and a value text. Every row below repeats this shape, so adding a
                    // metric means copying one such stack with fresh sequence numbers.
                    __builder3.OpenComponent<MudBlazor.MudStack>(9);
                    __builder3.AddComponentParameter(10, "Row", (object)true);
                    __builder3.AddComponentParameter(11, "Spacing", (object)2);
                    __builder3.AddAttribute(12, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudBlazor.MudText>(13);
                        __builder4.AddComponentParameter(14, "Typo", (object)Typo.body1);
                        __builder4.AddAttribute(15, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.AddContent(16, "Active: ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(17, "\n                ");
                        __builder4.OpenComponent<MudBlazor.MudText>(18);
                        __builder4.AddComponentParameter(19, "Typo", (object)Typo.body1);
                        __builder4.AddAttribute(20, "ChildContent", (RenderFragment)((__builder5) => {
                            // The count is added as content and rendered with its default string
                            // form. No number formatting is applied, unlike the percentages.
                            __builder5.AddContent(21, Summary.StoredActiveCharactersCount);
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(22, "\n            ");
                    // Like the active row, the deleted row shows a bare count with no percentage
                    // beside it.
                    __builder3.OpenComponent<MudBlazor.MudStack>(23);
                    __builder3.AddComponentParameter(24, "Row", (object)true);
                    __builder3.AddComponentParameter(25, "Spacing", (object)2);
                    __builder3.AddAttribute(26, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudBlazor.MudText>(27);
                        __builder4.AddComponentParameter(28, "Typo", (object)Typo.body1);
                        __builder4.AddAttribute(29, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.AddContent(30, "Deleted: ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(31, "\n                ");
                        __builder4.OpenComponent<MudBlazor.MudText>(32);
                        __builder4.AddComponentParameter(33, "Typo", (object)Typo.body1);
                        __builder4.AddAttribute(34, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.AddContent(35, Summary.StoredDeletedCharactersCount);
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(36, "\n            ");
                    // The count in this row is the same summary field that
                    // FactionHistoryPercentage divides, so the number and its percentage describe
                    // the same set of characters.
                    __builder3.OpenComponent<MudBlazor.MudStack>(37);
                    __builder3.AddComponentParameter(38, "Row", (object)true);
                    __builder3.AddComponentParameter(39, "Spacing", (object)2);
                    __builder3.AddAttribute(40, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudBlazor.MudText>(41);
                        __builder4.AddComponentParameter(42, "Typo", (object)Typo.body1);
                        __builder4.AddAttribute(43, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.AddContent(44, "With Faction History: ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(45, "\n                ");
                        __builder4.OpenComponent<MudBlazor.MudText>(46);
                        __builder4.AddComponentParameter(47, "Typo", (object)Typo.body1);
                        __builder4.AddAttribute(48, "ChildContent", (RenderFragment)((__builder5) => {
                            // Each history row shows the raw count, a space, and then the share in
                            // smaller inline body2 text, for example "25 (12.5%)".
                            __builder5.AddContent(49, Summary.MultipleFactionsHistoryCount);
                            __builder5.AddContent(50, " ");
                            __builder5.OpenComponent<MudBlazor.MudText>(51);
                            __builder5.AddComponentParameter(52, "Typo", (object)Typo.body2);
                            __builder5.AddComponentParameter(53, "Inline", (object)true);
                            __builder5.AddAttribute(54, "ChildContent", (RenderFragment)((__builder6) => {
                                __builder6.AddContent(55, "(");
                                // The "##0.##%" format multiplies the ratio by 100 and keeps at
                                // most two decimals, dropping trailing zeros. So 0.125 becomes
                                // "12.5%", 0.5 becomes "50%", and 0.001234 becomes "0.12%". The
                                // percent symbol and decimal separator follow the current culture.
                                __builder6.AddContent(56, FactionHistoryPercentage.ToString("##0.##%"));
                                __builder6.AddContent(57, ")");
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(58, "\n            ");
                    // Clan history row, with the same layout as the faction row and backed by
                    // ClanHistoryPercentage.
                    __builder3.OpenComponent<MudBlazor.MudStack>(59);
                    __builder3.AddComponentParameter(60, "Row", (object)true);
                    __builder3.AddComponentParameter(61, "Spacing", (object)2);
                    __builder3.AddAttribute(62, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudBlazor.MudText>(63);
                        __builder4.AddComponentParameter(64, "Typo", (object)Typo.body1);
                        __builder4.AddAttribute(65, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.AddContent(66, "With Clan History: ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(67, "\n                ");
                        __builder4.OpenComponent<MudBlazor.MudText>(68);
                        __builder4.AddComponentParameter(69, "Typo", (object)Typo.body1);
                        __builder4.AddAttribute(70, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.AddContent(71, Summary.MultipleClansHistoryCount);
                            __builder5.AddContent(72, " ");
                            __builder5.OpenComponent<MudBlazor.MudText>(73);
                            __builder5.AddComponentParameter(74, "Typo", (object)Typo.body2);
                            __builder5.AddComponentParameter(75, "Inline", (object)true);
                            __builder5.AddAttribute(76, "ChildContent", (RenderFragment)((__builder6) => {
                                __builder6.AddContent(77, "(");
                                // Same two-decimal format as the faction row. For example, 3 of 7
                                // gives 0.428571, which shows as "42.86%".
                                __builder6.AddContent(78, ClanHistoryPercentage.ToString("##0.##%"));
                                __builder6.AddContent(79, ")");
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(80, "\n                ");
                    // Name-change row, with the same layout as the two history rows above but a
                    // finer percentage format.
                    __builder3.OpenComponent<MudBlazor.MudStack>(81);
                    __builder3.AddComponentParameter(82, "Row", (object)true);
                    __builder3.AddComponentParameter(83, "Spacing", (object)2);
                    __builder3.AddAttribute(84, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudBlazor.MudText>(85);
                        __builder4.AddComponentParameter(86, "Typo", (object)Typo.body1);
                        __builder4.AddAttribute(87, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.AddContent(88, "With Changed Name: ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(89, "\n                ");
                        __builder4.OpenComponent<MudBlazor.MudText>(90);
                        __builder4.AddComponentParameter(91, "Typo", (object)Typo.body1);
                        __builder4.AddAttribute(92, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.AddContent(93, Summary.MultipleNamesHistoryCount);
                            __builder5.AddContent(94, " ");
                            __builder5.OpenComponent<MudBlazor.MudText>(95);
                            __builder5.AddComponentParameter(96, "Typo", (object)Typo.body2);
                            __builder5.AddComponentParameter(97, "Inline", (object)true);
                            __builder5.AddAttribute(98, "ChildContent", (RenderFragment)((__builder6) => {
                                __builder6.AddContent(99, "(");
                                // This format allows three decimals instead of two. So 1 of 3
                                // gives 0.33333 and shows "33.333%", and 1 of 100000 gives 0.00001
                                // and shows "0.001%", where the two-decimal format would print
                                // "0%".
                                __builder6.AddContent(100, NameHistoryPercentage.ToString("##0.###%"));
                                __builder6.AddContent(101, ")");
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    // The latest-character row is emitted only when the summary carries one. When
                    // it is null the card simply has no "Latest Stored" line, and nothing inside
                    // the block touches LatestCharacter's members.
                    if (Summary?.LatestCharacter != null)
                    {
                        // This row keeps the same horizontal label/value shape, but its value cell
                        // holds a link, a line break and a timestamp.
                        __builder3.OpenComponent<MudBlazor.MudStack>(102);
                        __builder3.AddComponentParameter(103, "Row", (object)true);
                        __builder3.AddComponentParameter(104, "Spacing", (object)2);
                        __builder3.AddAttribute(105, "ChildContent", (RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<MudBlazor.MudText>(106);
                            __builder4.AddComponentParameter(107, "Typo", (object)Typo.body1);
                            __builder4.AddAttribute(108, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.AddContent(109, "Latest Stored: ");
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(110, "\n                    ");
                            __builder4.OpenComponent<MudBlazor.MudText>(111);
                            __builder4.AddComponentParameter(112, "Typo", (object)Typo.body1);
                            __builder4.AddAttribute(113, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudLink>(114);
                                // The link target comes from LinkBuilder.GetCharacterLink for this
                                // character. The link text is the character's name followed by its
                                // region's display name in parentheses.
                                __builder5.AddComponentParameter(115, "Href", (object)LinkBuilder.GetCharacterLink(Summary.LatestCharacter, false));
                                __builder5.AddAttribute(116, "ChildContent", (RenderFragment)((__builder6) => {
                                    __builder6.AddContent(117, Summary.LatestCharacter.Name);
                                    __builder6.AddContent(118, " (");
                                    __builder6.AddContent(119, Summary.LatestCharacter.Region.GetDisplayName());
                                    __builder6.AddContent(120, ")");
                                }
                                ));
                                __builder5.CloseComponent();
                                // The br tag puts the timestamp on its own line under the
                                // character link.
                                __builder5.AddMarkupContent(121, "\n                        <br>\n                        ");
                                // The stored time appears as relative text prefixed by "Stored ",
                                // with highlighting turned off. Its tooltip shows the full date
                                // and time including seconds.
                                __builder5.OpenComponent<InlineTimestamp>(122);
                                __builder5.AddComponentParameter(123, "Timestamp", (object)Summary.LatestCharacter.StoredTimestamp);
                                __builder5.AddComponentParameter(124, "Format", (object)QuareRix.StalcraftClan.Globalization.TimestampFormat.RelativeMediumPrecision);
                                __builder5.AddComponentParameter(125, "DisableHighlight", (object)true);
                                __builder5.AddComponentParameter(126, "EnableTooltip", (object)true);
                                __builder5.AddComponentParameter(127, "TooltipFormat", (object)QuareRix.StalcraftClan.Globalization.TimestampFormat.FullDateTimeWithSeconds);
                                __builder5.AddComponentParameter(128, "TextBefore", (object)"Stored ");
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    // Rendered after the optional latest row as a full-width text button, with a
                    // small top margin, that navigates to /admin/characters.
                    __builder3.OpenComponent<MudBlazor.MudButton>(129);
                    __builder3.AddComponentParameter(130, "Href", (object)"/admin/characters");
                    __builder3.AddComponentParameter(131, "Variant", (object)Variant.Text);
                    __builder3.AddComponentParameter(132, "Color", (object)Color.Primary);
                    __builder3.AddComponentParameter(133, "FullWidth", (object)true);
                    __builder3.AddComponentParameter(134, "Class", (object)"mt-1");
                    __builder3.AddAttribute(135, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(136, "View All");
                    }
                    ));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
