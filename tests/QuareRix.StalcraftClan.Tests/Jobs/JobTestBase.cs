using Bunit;
using System.Net;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using MudBlazor;
using QuareRix.StalcraftClan.ApiServer;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Utilities.Serialization;
using Xunit;
using ClientProgram = QuareRix.StalcraftClan.UI.Program;

namespace QuareRix.StalcraftClan.Tests.Jobs;

/// <summary>
/// The stand-in server (stubs/ApiServer, seeded from its seed.json), started once per test run.
/// </summary>
public static class StandInServer
{
    public static readonly string Root = FindRoot();
    private static readonly Lazy<string> _address = new(() =>
    {
        JsonConfiguration.InitializeDefaultSettings();
        // Kestrel on a free loopback port, so the client's own HttpClients and its SignalR hub connection reach it.
        WebApplicationFactory<Store> factory = new WebApplicationFactory<Store>();
        factory.UseKestrel(o => o.Listen(IPAddress.Loopback, 0));
        factory.StartServer();
        return factory.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/";
    });

    /// <summary>The server's address; the pages are rendered at it, as the browser loads them from it.</summary>
    public static string Address => _address.Value;

    private static string FindRoot()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "QuareRix.StalcraftClan.sln")))
            dir = dir.Parent;
        return dir.FullName;
    }
}

[CollectionDefinition("jobs")]
public sealed class JobsCollection
{ }

/// <summary>
/// Renders pages with the services the client's own Program registers; every API call goes to the
/// stand-in server. Tests share the server's store, so they run one at a time.
/// </summary>
[Collection("jobs")]
public abstract class JobTestBase : BunitContext, IAsyncLifetime
{
    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services dispose only asynchronously.
    Task IAsyncLifetime.DisposeAsync() => this.DisposeAsync().AsTask();

    static JobTestBase() => DefaultWaitTimeout = TimeSpan.FromSeconds(10);

    protected JobTestBase()
    {
        this.JSInterop.Mode = JSRuntimeMode.Loose;
        this.JSInterop.Setup<string>("getUserAgent").SetResult("bUnit");
        this.AddLocalStorage();
        WebAssemblyHostConfiguration configuration = new WebAssemblyHostConfiguration();
        configuration.AddJsonFile(Path.Combine(StandInServer.Root, "001_QuareRixStalcraftClan/src/wwwroot/appsettings.json"));
        // bUnit's stand-ins would keep the client's TryAdd registrations out.
        this.Services.RemoveAll<AuthenticationStateProvider>();
        this.Services.RemoveAll<Microsoft.AspNetCore.Authorization.IAuthorizationService>();
        ClientProgram.ConfigureOptions(this.Services, configuration);
        ClientProgram.ConfigureServices(this.Services, "Development");
        this.Services.AddLogging();
        // The WebAssembly host provides the prerendering state.
        this.AddBunitPersistentComponentState();
        this.Services.AddScoped(_ => new HttpClient { BaseAddress = new Uri(StandInServer.Address) });
        this.Navigation.NavigateTo(StandInServer.Address);
    }

    /// <summary>The browser's localStorage, as Blazored.LocalStorage calls it, kept in memory for the test.</summary>
    protected Dictionary<string, string> LocalStorage { get; } = new();

    private void AddLocalStorage()
    {
        JSRuntimeInvocationHandler<string> get = null;
        JSRuntimeInvocationHandler<bool> has = null;
        get = this.JSInterop.Setup<string>("localStorage.getItem", i => Answer(get, this.LocalStorage.GetValueOrDefault((string)i.Arguments[0])));
        has = this.JSInterop.Setup<bool>("localStorage.hasOwnProperty", i => Answer(has, this.LocalStorage.ContainsKey((string)i.Arguments[0])));
        this.JSInterop.SetupVoid("localStorage.setItem", i => (this.LocalStorage[(string)i.Arguments[0]] = (string)i.Arguments[1]) != null).SetVoidResult();
        this.JSInterop.SetupVoid("localStorage.removeItem", i => this.LocalStorage.Remove((string)i.Arguments[0]) || true).SetVoidResult();
    }

    private static bool Answer<T>(JSRuntimeInvocationHandler<T> handler, T value)
    {
        handler.SetResult(value);
        return true;
    }

    /// <summary>Signs in through the client's own auth provider with a stand-in access code (a login name).</summary>
    protected Task SignInAsync(string loginName)
        => this.Services.GetRequiredService<IAuthStateProvider>().LoginWithExboAsync(loginName, CancellationToken.None);

    /// <summary>Where dialogs and notifications the page opens are shown.</summary>
    protected IRenderedComponent<MudDialogProvider> Dialogs { get; private set; }
    protected IRenderedComponent<MudSnackbarProvider> Snackbars { get; private set; }

    /// <summary>Renders a page at its address inside the authentication state and MudBlazor's providers, as App and the layout do.</summary>
    protected IRenderedComponent<CascadingAuthenticationState> RenderPage<TPage>(string uri, Action<ComponentParameterCollectionBuilder<TPage>> parameters = null)
        where TPage : IComponent
    {
        this.Navigation.NavigateTo(uri.StartsWith('/') ? StandInServer.Address + uri[1..] : uri);
        this.Render<MudPopoverProvider>();
        this.Dialogs = this.Render<MudDialogProvider>();
        this.Snackbars = this.Render<MudSnackbarProvider>();
        return this.Render<CascadingAuthenticationState>(p => p.AddChildContent(parameters ?? (_ => { })));
    }

    protected NavigationManager Navigation => this.Services.GetRequiredService<NavigationManager>();

    /// <summary>What the user reads: the page's text, compared without its whitespace (the markup decides where it falls).</summary>
    protected static string Text(IRenderedComponent<CascadingAuthenticationState> cut)
        => NoSpace(string.Concat(cut.Nodes.Select(n => n.TextContent)));

    private static string NoSpace(string text) => System.Text.RegularExpressions.Regex.Replace(text, @"\s+", "");

    /// <summary>Types a value into the (last) text field with the given label.</summary>
    protected static void Type(IRenderedComponent<CascadingAuthenticationState> cut, string label, string value)
    {
        var input = cut.FindAll(".mud-input-control").Last(c => c.QuerySelector("label")?.TextContent.Trim() == label).QuerySelector("input");
        if (input.HasAttribute("blazor:oninput"))
            input.Input(value);
        if (input.HasAttribute("blazor:onchange"))
            input.Change(value);
    }

    /// <summary>Picks a value in a drop-down component, as choosing it in its popover does.</summary>
    protected static void Choose<TDropdown, TValue>(IRenderedComponent<CascadingAuthenticationState> cut, Func<TDropdown, EventCallback<TValue>> changed, TValue value)
        where TDropdown : IComponent
    {
        TDropdown dropdown = cut.FindComponent<TDropdown>().Instance;
        cut.InvokeAsync(() => changed(dropdown).InvokeAsync(value)).GetAwaiter().GetResult();
    }

    /// <summary>Clicks the first button whose text is the given one; it must be enabled.</summary>
    protected static void Click<T>(IRenderedComponent<T> cut, string text) where T : IComponent
        => cut.InvokeAsync(() =>
        {
            // Found and clicked in one go, so no render comes between.
            var button = cut.FindAll("button").First(b => b.TextContent.Trim() == text);
            Assert.False(button.HasAttribute("disabled"), text + " is disabled");
            button.Click();
        }).GetAwaiter().GetResult();

    /// <summary>Waits until a condition the page's work brings about holds.</summary>
    protected static async Task WaitAsync(Func<Task<bool>> condition)
    {
        for (int i = 0; i < 100 && !await condition(); i++)
            await Task.Delay(100);
        Assert.True(await condition());
    }

    /// <summary>Waits until the page shows every text.</summary>
    protected static void WaitForText(IRenderedComponent<CascadingAuthenticationState> cut, params string[] texts)
        => cut.WaitForAssertion(() => Assert.All(texts, t => Assert.True(Text(cut).Contains(NoSpace(t)), $"'{t}' not in: {Text(cut)}")));
}
