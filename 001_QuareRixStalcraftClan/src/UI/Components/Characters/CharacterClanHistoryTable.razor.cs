/*
 * Renders a collapsible, virtualized table of a character's clan membership history, and fetches
 * that history through the character provider only once the panel is open and a character ID is
 * set. OnParametersSetAsync copies each parameter into a private field, marks the component dirty
 * on any change and decides whether to load. LoadRecordsAsync fetches, de-duplicates and sorts the
 * records. ShouldRender consumes the dirty flag, so the component repaints only after one of those
 * changes. The render tree shows an indeterminate progress bar while loading, then a collapse
 * holding the table, whose rows and footer come from BuildRow and BuildFooter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Components.Clans;
using QuareRix.StalcraftClan.UI.Components.Common;
using MudBlazor;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using QuareRix.StalcraftClan.UI.Components.Rendering;

namespace QuareRix.StalcraftClan.UI.Components.Characters
{
    public class CharacterClanHistoryTable : ComponentBase
    {
        [Inject]
        private ICharacterProvider CharacterProvider { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        [Parameter, EditorRequired]
        public StalcraftFaction CharacterFaction { get; init; }
        [Parameter, EditorRequired]
        public Guid? CharacterID { get; init; }
        [Parameter]
        public bool Open { get; init; }
        [Parameter]
        public bool Loading { get; init; }

        /// <summary>
        /// Set only for the duration of this component's own fetch; the parent's loading state is
        /// kept separately in _parentLoading, and IsLoading combines the two.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Null means nothing is loaded for the current character; after a load it holds an array
        /// sorted newest first, which BuildFooter relies on.
        /// </summary>
        private IEnumerable<CharacterClanHistoryDetailsInfo> _records;
        /// <summary>
        /// Snapshots of the last seen parameter values, compared with the incoming parameters in
        /// OnParametersSetAsync to detect changes.
        /// </summary>
        private Guid? _characterID;
        private StalcraftFaction _characterFaction;
        private bool _open;
        private bool _parentLoading;
        /// <summary>
        /// Set by any parameter change or finished load and cleared by ShouldRender, so a change
        /// lets the next render through and later renders are skipped until another change.
        /// </summary>
        private bool _dirty = false;

        private bool IsLoading => _loading || _parentLoading;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The progress bar appears only while the panel is open and either this component or
            // its parent is loading.
            if (_open && IsLoading)
            {
                builder.OpenComponent<HidingProgressLinear>(0);
                builder.AddComponentParameter(1, "Hide", !_open || !IsLoading);
                builder.AddComponentParameter(2, "Indeterminate", true);
                builder.CloseComponent();
            }

            builder.OpenComponent<MudCollapse>(3);
            // Expands only when the panel is open, this component's own fetch has finished and
            // records exist; a parent-only loading state leaves the table expanded while the
            // progress bar shows above it.
            builder.AddComponentParameter(4, "Expanded", _open && !_loading && _records != null);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildTable);
            builder.CloseComponent();
        }

        private void BuildTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<CharacterClanHistoryDetailsInfo>>(0);
            builder.AddComponentParameter(1, "Items", _records);
            // The table also stays in its loading state when records are null or empty, so an
            // empty history is never shown as a bare empty table.
            builder.AddComponentParameter(2, "Loading", IsLoading || _records?.Any() != true);
            builder.AddComponentParameter(3, "Style", "max-height: 400px; overflow-y: scroll;");
            builder.AddComponentParameter(4, "Elevation", 0);
            builder.AddComponentParameter(5, "Class", "no-header force-footer");
            builder.AddComponentParameter(6, "Virtualize", true);
            // Each row is built by BuildRow through a closure that captures that row's record.
            builder.AddComponentParameter(7, "RowTemplate", (RenderFragment<CharacterClanHistoryDetailsInfo>)(record => rowBuilder => BuildRow(rowBuilder, record)));
            builder.AddComponentParameter(8, "FooterContent", (RenderFragment)BuildFooter);
            builder.CloseComponent();
        }

        private void BuildRow(RenderTreeBuilder builder, CharacterClanHistoryDetailsInfo record)
        {
            builder.OpenComponent<MudTd>(0);
            builder.AddComponentParameter(1, "Style", "text-align: center;");
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(clanBuilder =>
            {
                // Three cases, each with its own sequence numbers (7, 8, 9): a resolved clan gets
                // a link plus a suffix if deleted, a clan ID without a clan object is shown struck
                // out as deleted, and no clan ID shows "No Clan".
                if (record.Clan != null)
                {
                    clanBuilder.OpenComponent<ClanLink>(0);
                    clanBuilder.AddComponentParameter(1, "Clan", record.Clan);
                    clanBuilder.AddComponentParameter(2, "DisplayName", true);
                    clanBuilder.AddComponentParameter(3, "DisplayTag", true);
                    clanBuilder.AddComponentParameter(4, "ShowFactionLogo", true);
                    clanBuilder.AddComponentParameter(5, "UseFactionColor", true);
                    clanBuilder.AddComponentParameter(6, "Deleted", record.Clan.IsDeleted);
                    clanBuilder.CloseComponent();
                    if (record.Clan.IsDeleted)
                        clanBuilder.AddContent(7, "\u00A0(deleted)");
                }
                else if (record.ClanID.HasValue)
                    clanBuilder.AddMarkupContent(8, "<strike>(deleted clan)</strike>");
                else
                    clanBuilder.AddContent(9, "No Clan");
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(3);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(timestampBuilder =>
            {
                timestampBuilder.OpenComponent<InlineTimestamp>(0);
                timestampBuilder.AddComponentParameter(1, "Timestamp", record.Timestamp);
                timestampBuilder.AddComponentParameter(2, "DisableHighlight", true);
                timestampBuilder.AddComponentParameter(3, "DisablePadding", true);
                timestampBuilder.AddComponentParameter(4, "Format", TimestampFormat.RelativeMediumPrecision);
                timestampBuilder.AddComponentParameter(5, "EnableTooltip", true);
                timestampBuilder.AddComponentParameter(6, "TooltipFormat", TimestampFormat.FullDateTime);
                timestampBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildFooter(RenderTreeBuilder builder)
        {
            // Without records there is no oldest timestamp, so the footer stays empty; this also
            // keeps Last() below from throwing on an empty sequence.
            if (_records?.Any() != true)
                return;

            builder.OpenComponent<MudTd>(0);
            builder.AddComponentParameter(1, "Style", "text-align: center;");
            builder.AddComponentParameter(2, "Class", "d-none d-sm-table-cell");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(0, "???")));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(4);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(timestampBuilder =>
            {
                timestampBuilder.OpenComponent<InlineTimestamp>(0);
                timestampBuilder.AddComponentParameter(1, "TextBefore", "We don't have data before ");
                // _records is sorted newest first, so Last() is the oldest known entry, the point
                // before which no history is available.
                timestampBuilder.AddComponentParameter(2, "Timestamp", _records.Last().Timestamp);
                timestampBuilder.AddComponentParameter(3, "DisableHighlight", true);
                timestampBuilder.AddComponentParameter(4, "DisablePadding", true);
                timestampBuilder.AddComponentParameter(5, "DisableUnderline", true);
                timestampBuilder.AddComponentParameter(6, "Format", TimestampFormat.RelativeMediumPrecision);
                timestampBuilder.AddComponentParameter(7, "EnableTooltip", true);
                timestampBuilder.AddComponentParameter(8, "TooltipFormat", TimestampFormat.FullDateTime);
                timestampBuilder.AddComponentParameter(9, "TextAfter", " :(");
                timestampBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            bool loadData = false;
            // A new character invalidates the cached records; a load is requested only for a
            // non-null ID, and LoadRecordsAsync still skips it while the panel is closed.
            if (_characterID != CharacterID)
            {
                _characterID = CharacterID;
                _records = null;
                loadData = _characterID != null;
                _dirty = true;
            }
            if (_characterFaction != CharacterFaction)
            {
                _characterFaction = CharacterFaction;
                _dirty = true;
            }
            if (_open != Open)
            {
                _open = Open;
                // This overwrites loadData, so closing the panel also cancels a load requested by
                // a character change in the same call. For example, if the ID changes and Open
                // goes from true to false, loadData ends false and records stay null until the
                // panel reopens and loads them.
                loadData = _open && (_records == null || !_records.Any());
                _dirty = true;
            }
            if (_parentLoading != Loading)
            {
                _parentLoading = Loading;
                _dirty = true;
            }

            // The load runs after every field is updated, so LoadRecordsAsync sees the current ID
            // and open state.
            if (loadData)
                await LoadRecordsAsync();
        }

        protected override bool ShouldRender()
        {
            bool hasChanges = _dirty;
            _dirty = false;
            return hasChanges;
        }

        private async Task LoadRecordsAsync()
        {
            // A missing ID clears any records instead of fetching.
            if (!_characterID.HasValue)
            {
                _records = null;
                return;
            }

            // A closed panel never fetches; the next opening triggers the load from
            // OnParametersSetAsync.
            if (!_open)
                return;

            // Set before the await so that the render Blazor performs when OnParametersSetAsync
            // first yields shows the progress bar.
            _loading = true;

            IEnumerable<CharacterClanHistoryDetailsInfo> records = await CharacterProvider.GetCharacterClanHistoryAsync(_characterID.Value);
            // Records with the same clan ID and timestamp are compared by value through the record
            // struct; the first in provider order survives, and the rest are sorted newest first
            // and materialized so later enumerations don't repeat the query.
            _records = records
                .DistinctBy(c => new RecordIdentifier(c.ClanID, c.Timestamp)) // seems that API has a bug/quirk where it sometimes takes all previous data and replaces clan ID in last record
                .OrderByDescending(r => r.Timestamp)
                .ToArray();
            _loading = false;
            // Marks the component dirty so the render after the load completes gets through
            // ShouldRender.
            _dirty = true;
        }

        /// <summary>
        /// Value-equality key for DistinctBy: two records with the same clan ID, null included, and
        /// the same timestamp count as one.
        /// </summary>
        private record struct RecordIdentifier(Guid? ClanID, DateTime Timestamp);
    }
}
