/*
 * Bootstraps the Blazor WebAssembly client: it sets up early logging and JSON defaults, loads
 * configuration files over HTTP from the host, binds option sections, registers services, then
 * swaps in configuration-driven Serilog logging before building and running the host. Option and
 * service registration is split into shared and client-only methods. The client methods call the
 * shared ones first and then add or replace registrations, so where both register the same service
 * the client registration wins.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using MudBlazor.Services;
using Serilog;
using Serilog.Events;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI;
using QuareRix.StalcraftClan.UI.Services;
using QuareRix.StalcraftClan.DeadTime;
using Blazored.LocalStorage.Serialization;
using QuareRix.StalcraftClan.UI.Utilities.Google;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Services;
using QuareRix.StalcraftClan.Utilities.Serialization;
using QuareRix.StalcraftClan.Services;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.Utilities;
using QuareRix.Utilities.Services;

namespace QuareRix.StalcraftClan.UI;

public class Program
{
    public static async Task Main(string[] args)
    {
        // A temporary logger, so that failures during startup reach the browser console before
        // configuration has been read; ConfigureLogging replaces it.
        Log.Logger = new LoggerConfiguration().MinimumLevel.Error()
            .WriteTo.BrowserConsole(LogEventLevel.Verbose)
            .CreateLogger();
        LoggingConfiguration.StartLoggingUnhandledExceptions();

        JsonConfiguration.InitializeDefaultSettings();

        WebAssemblyHostBuilder builder = WebAssemblyHostBuilder.CreateDefault(args);
        builder.RootComponents.Add<App>("#app");
        builder.RootComponents.Add<HeadOutlet>("head::after");

        // Created before the host is built because configuration is fetched through it; the same
        // instance is then returned for every scope.
        HttpClient client = new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) };
        builder.Services.AddScoped(sp => client);
        // make configuration load through HttpClient as regular files
        await builder.Configuration.AddJsonFileAsync(client, "appsettings.json", false).ConfigureAwait(false);
        // Environment-specific settings are layered on top only outside Production.
        if (!builder.HostEnvironment.IsProduction())
            await builder.Configuration.AddJsonFileAsync(client, $"appsettings.{builder.HostEnvironment.Environment}.json", true).ConfigureAwait(false);

        ConfigureOptions(builder.Services, builder.Configuration);
        ConfigureServices(builder.Services, builder.HostEnvironment.Environment);
        // Runs after the configuration files are loaded, since it reads the Serilog section from
        // them.
        ConfigureLogging(builder);
       
        await builder.Build().RunAsync();
    }

    public static void ConfigureSharedOptions(IServiceCollection services, IConfiguration configuration)
    {
        services.Configure<CdnOptions>(configuration.GetSection("CDN"));
        services.Configure<StalcraftApiOptions>(configuration.GetSection("StalcraftAPI"));
        services.Configure<DiscordOptions>(configuration.GetSection("Discord"));
        services.Configure<DeadTimeOptions>(configuration.GetSection("Stalcraft:DeadTime"));
    }

    internal static void ConfigureOptions(IServiceCollection services, WebAssemblyHostConfiguration configuration)
    {
        ConfigureSharedOptions(services, configuration);
        // The chained GetSection calls are equivalent to the key Google:Analytics.
        services.Configure<GoogleAnalyticsOptions>(configuration.GetSection("Google").GetSection("Analytics"));
    }

    public static void ConfigureSharedServices(IServiceCollection services, string environment)
    {
        services.AddMudServices(config =>
        {
            config.SnackbarConfiguration.SnackbarVariant = MudBlazor.Variant.Outlined;
            config.SnackbarConfiguration.NewestOnTop = true;
            config.SnackbarConfiguration.PositionClass = "mud-snackbar-location-bottom-right";
            config.SnackbarConfiguration.ShowCloseIcon = true;
            config.SnackbarConfiguration.PreventDuplicates = false;
        });
        services.AddMudBlazorScrollManager();

        services.AddAuthorizationCore();
        services.AddAuthShared();
        services.AddEntityCaching();
        services.AddScoped<Microsoft.AspNetCore.Components.WebAssembly.Services.LazyAssemblyLoader>();
        services.AddBlazoredLocalStorage();
        services.AddSingleton(typeof(ILockProvider<>), typeof(LockProvider<>));
        // Replace removes the first IJsonSerializer registration already present, such as one
        // added by the local-storage setup above, and adds the Newtonsoft-based one in its place.
        services.Replace(ServiceDescriptor.Scoped<IJsonSerializer, NewtonsoftJsonSerializer>());
        services.AddClipboard();
        services.AddGlobalization();

        services.AddTransient<ICdnUrlResolver, CdnUrlResolver>();
        // TryAdd keeps any earlier registration. Here it supplies a Server default, which
        // ConfigureServices then replaces with a Client provider, so in this app IRenderLocation
        // resolves to Client.
        services.TryAddSingleton<IRenderLocation>(s => new RenderLocationProvider(RenderLocation.Server, environment));

        services.AddGuides();
    }

    internal static void ConfigureServices(IServiceCollection services, string environment)
    {
        ConfigureSharedServices(services, environment);

        services.Replace(ServiceDescriptor.Singleton<IRenderLocation>(new RenderLocationProvider(RenderLocation.Client, environment)));
        // The client versions of response override and prerendering tracking are registered here,
        // outside the shared set.
        services.AddScoped<IResponseOverride, ClientResponseOverride>();
        services.AddScoped<IPrerenderingTracker, ClientPrerenderingTracker>();

        services.AddApiClient();
        services.AddAuthFrontend();
        services.AddStalcraftApiFrontend();
        services.AddClientPreferencesFrontend();
        services.AddAuditingFrontend();
        services.AddClansFrontend();
        services.AddEmissionsFrontend();
        services.AddCharactersFrontend();
        services.AddDeadTimeFrontend();
        services.AddItemsFrontend();
    }

    private static void ConfigureLogging(WebAssemblyHostBuilder builder)
    {
        // https://github.com/serilog/serilog-settings-configuration/issues/216
        Serilog.Debugging.SelfLog.Enable(m => Console.Error.WriteLine(m));
        // Rebuilt from the Serilog configuration section, replacing the bootstrap logger set in
        // Main.
        Log.Logger = new LoggerConfiguration()
            .ReadFrom.Configuration(builder.Configuration, new Serilog.Settings.Configuration.ConfigurationReaderOptions() { SectionName = "Serilog" })
            .CreateLogger();
        // Removing the default providers makes Serilog the only logging sink; dispose: true lets
        // the provider dispose Log.Logger when the host shuts down.
        builder.Logging.ClearProviders();
        builder.Logging.AddSerilog(Log.Logger, dispose: true);
    }
}
