/*
 * Shows a server-time label for the user's preferred single region, falling back to RU when that
 * region is unsupported. The region is reloaded from the preferences provider whenever parameters
 * are set, and on the client a change event updates it live until Dispose unsubscribes.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Components.Rendering;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Components;

public partial class FloatingStalcraftServerTime : IDisposable
{
    [Inject]
    private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }

    [Parameter]
    public Size Size { get; init; } = Size.Medium;

    private StalcraftRegion _region;
    private string _hoverText;

    protected override void OnInitialized()
    {
        // The handler is attached only when rendering on the client, so Dispose skips
        // unsubscribing on the server.
        if (RenderLocation.IsClient)
            RegionPreferencesProvider.PreferencesChanged += OnRegionPreferencesChanged;
        base.OnInitialized();
    }

    private bool _popoverOpen;

    protected override async Task OnParametersSetAsync()
    {
        StalcraftRegion region = await RegionPreferencesProvider.GetPreferredSingleRegionAsync();
        UpdateRegion(region);
        await base.OnParametersSetAsync();
    }

    private void UpdateRegion(StalcraftRegion region)
    {
        // For example, an unsupported region yields RU, giving hover text "Stalcraft Server Time
        // (" plus RU's display name and ")".
        _region = !region.IsSupported() ? StalcraftRegion.RU : region;
        _hoverText = $"Stalcraft Server Time ({_region.GetDisplayName()})";
    }

    private void OnRegionPreferencesChanged(object sender, RegionPreferences preferences)
    {
        UpdateRegion(preferences.SingleRegion);
        // The event arrives outside Blazor's own lifecycle, so a re-render must be requested
        // explicitly.
        StateHasChanged();
    }

    public void Dispose()
    {
        if (RenderLocation.IsServer)
            return;
        try
        {
            RegionPreferencesProvider.PreferencesChanged -= OnRegionPreferencesChanged;
        }
        catch { }
    }
}
