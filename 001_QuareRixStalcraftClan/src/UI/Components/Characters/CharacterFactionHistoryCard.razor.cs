/*
 * Shows a card titled Faction History that lists a character's faction changes newest first in a
 * scrolling, virtualized table. Each row pairs the faction, with logo and colour, with a long-date
 * timestamp. OnParametersSet rebuilds the sorted record array only when the character ID changes
 * and tracks the Loading flag separately; either change sets a dirty flag that ShouldRender
 * consumes. While Loading is true, a progress bar appears above the table and the collapse holding
 * it is folded shut. The footer names the date of the oldest known record as the limit of
 * available history.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Collections.Generic;
using System.Linq;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Components.Common;

namespace QuareRix.StalcraftClan.UI.Components.Characters
{
    public class CharacterFactionHistoryCard : ComponentBase
    {
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        [Parameter, EditorRequired]
        public CharacterProfileInfo Character { get; init; }
        [Parameter]
        public bool Loading { get; init; } = false;

        /// <summary>
        /// _character keeps the last accepted profile so its ID can be compared; _records holds
        /// that profile's history, sorted and materialized once rather than on every render.
        /// </summary>
        private CharacterProfileInfo _character;
        private IEnumerable<CharacterFactionHistoryRecordInfo> _records;

        private bool _dirty = false;
        /// <summary>
        /// Mirrors the last seen Loading value only for change detection; rendering reads the
        /// Loading parameter itself.
        /// </summary>
        private bool _loading = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // _records stays null until OnParametersSet accepts a character; e.g. when Character
            // is null on the first set, both IDs are null and compare equal, so the card renders
            // nothing at all.
            if (_records == null)
                return;

            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Elevation", 1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(3);
                card.AddComponentParameter(4, "Class", "pb-2 px-5");
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudText>(6);
                    header.AddComponentParameter(7, "Typo", Typo.h2);
                    header.AddAttribute(8, "ChildContent", (RenderFragment)(title =>
                        title.AddContent(9, "Faction History")));
                    header.CloseComponent();
                }));
                card.CloseComponent();
                card.AddMarkupContent(10, "\n    ");

                card.OpenComponent<MudCardContent>(11);
                card.AddComponentParameter(12, "Class", "px-5");
                card.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
                {
                    // The progress bar sits outside the collapse, so it stays visible while the
                    // collapse is folded.
                    if (Loading)
                    {
                        content.OpenComponent<MudProgressLinear>(14);
                        content.AddComponentParameter(15, "Indeterminate", true);
                        content.AddComponentParameter(16, "Color", Color.Primary);
                        content.AddComponentParameter(17, "Class", "w-100");
                        content.CloseComponent();
                    }

                    content.OpenComponent<MudCollapse>(18);
                    // Expanded is the inverse of Loading: the table is hidden during loading and
                    // shown once loading ends.
                    content.AddComponentParameter(19, "Expanded", !Loading);
                    content.AddAttribute(20, "ChildContent", (RenderFragment)(collapse =>
                    {
                        collapse.OpenComponent<MudTable<CharacterFactionHistoryRecordInfo>>(21);
                        collapse.AddComponentParameter(22, "Items", _records);
                        collapse.AddComponentParameter(23, "Loading", Loading);
                        collapse.AddComponentParameter(24, "Style", "max-height: 400px; overflow-y: scroll;");
                        collapse.AddComponentParameter(25, "Elevation", 0);
                        collapse.AddComponentParameter(26, "Class", "no-header force-footer");
                        // Virtualize limits the rendered rows to those near the visible part of
                        // the scroll area bounded by the 400px max-height above.
                        collapse.AddComponentParameter(27, "Virtualize", true);
                        // RowTemplate is a RenderFragment<T>: the outer lambda receives each
                        // record and returns the fragment that writes its two cells.
                        collapse.AddAttribute(28, "RowTemplate", (RenderFragment<CharacterFactionHistoryRecordInfo>)(record => row =>
                        {
                            row.OpenComponent<MudTd>(29);
                            row.AddComponentParameter(30, "Style", "text-align: center;");
                            row.AddAttribute(31, "ChildContent", (RenderFragment)(cell =>
                            {
                                cell.OpenComponent<StalcraftFactionText>(32);
                                cell.AddComponentParameter(33, "Faction", record.Faction);
                                cell.AddComponentParameter(34, "ShowFactionLogo", true);
                                cell.AddComponentParameter(35, "UseFactionColor", true);
                                cell.CloseComponent();
                            }));
                            row.CloseComponent();
                            row.AddMarkupContent(36, "\n                    ");

                            row.OpenComponent<MudTd>(37);
                            row.AddAttribute(38, "ChildContent", (RenderFragment)(cell =>
                            {
                                cell.OpenComponent<InlineTimestamp>(39);
                                cell.AddComponentParameter(40, "Timestamp", record.Timestamp);
                                cell.AddComponentParameter(41, "DisableHighlight", true);
                                cell.AddComponentParameter(42, "DisablePadding", true);
                                // Cells show the long date, and the tooltip reveals the full date
                                // and time.
                                cell.AddComponentParameter(43, "Format", TimestampFormat.LongDate);
                                cell.AddComponentParameter(44, "EnableTooltip", true);
                                cell.AddComponentParameter(45, "TooltipFormat", TimestampFormat.FullDateTime);
                                cell.CloseComponent();
                            }));
                            row.CloseComponent();
                        }));
                        collapse.AddAttribute(46, "FooterContent", (RenderFragment)(footer =>
                        {
                            footer.OpenComponent<MudTd>(47);
                            footer.AddComponentParameter(48, "Style", "text-align: center;");
                            // The placeholder cell is hidden on the smallest screens and shown as
                            // a table cell from the sm breakpoint up.
                            footer.AddComponentParameter(49, "Class", "d-none d-sm-table-cell");
                            footer.AddAttribute(50, "ChildContent", (RenderFragment)(cell =>
                                cell.AddContent(51, "???")));
                            footer.CloseComponent();
                            footer.AddMarkupContent(52, "\n                    ");

                            footer.OpenComponent<MudTd>(53);
                            footer.AddAttribute(54, "ChildContent", (RenderFragment)(cell =>
                            {
                                cell.OpenComponent<InlineTimestamp>(55);
                                cell.AddComponentParameter(56, "TextBefore", "We don't have data before ");
                                // Because _records is sorted descending by Timestamp, Last() is
                                // the oldest entry; e.g. records at times 5 and 9 give 5 here.
                                cell.AddComponentParameter(57, "Timestamp", _records.Last().Timestamp);
                                cell.AddComponentParameter(58, "DisableHighlight", true);
                                cell.AddComponentParameter(59, "DisablePadding", true);
                                cell.AddComponentParameter(60, "DisableUnderline", true);
                                cell.AddComponentParameter(61, "Format", TimestampFormat.LongDate);
                                cell.AddComponentParameter(62, "EnableTooltip", true);
                                cell.AddComponentParameter(63, "TooltipFormat", TimestampFormat.FullDateTime);
                                cell.AddComponentParameter(64, "TextAfter", " :(");
                                cell.CloseComponent();
                            }));
                            footer.CloseComponent();
                        }));
                        collapse.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // Null-conditional access lets the comparison run when either profile is null; a new
            // ID replaces the cached profile and re-sorts its FactionHistory by Timestamp, newest
            // first.
            if (_character?.ID != Character?.ID)
            {
                _character = Character;
                // ToArray fixes the sorted order once, so the table rows and the footer's Last()
                // read the same array without re-running the sort.
                _records = _character.FactionHistory.OrderByDescending(e => e.Timestamp).ToArray();
                _dirty = true;
            }

            // A Loading change alone also forces a render, so the progress bar and collapse update
            // without a character change.
            if (_loading != Loading)
            {
                _loading = Loading;
                _dirty = true;
            }
        }

        /// <summary>
        /// The flag is read and then cleared, so only a character or Loading change triggers a
        /// render after the first one.
        /// </summary>
        protected override bool ShouldRender()
        {
            bool result = _dirty;
            _dirty = false;
            return result;
        }
    }
}
