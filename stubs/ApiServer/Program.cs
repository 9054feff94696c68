// Stand-in for the site's server: serves the client, its API under /api/, the emission hub, the sign-in stand-in page and sample item-database files.
using System.ComponentModel;
using System.Reflection;
using System.Security.Cryptography;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuareRix.StalcraftClan;
using QuareRix.StalcraftClan.ApiServer;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Clans.Auditing;
using QuareRix.StalcraftClan.Clans.Policies;
using QuareRix.StalcraftClan.DeadTime;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Emissions.Hubs;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.Auditing;
using QuareRix.StalcraftClan.Security.Policies;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.Auditing;
using QuareRix.StalcraftClan.Utilities.Discord;
using QuareRix.StalcraftClan.Utilities.Serialization;
using QuareRix.Utilities;
using QuareRix.Utilities.UniqueIDs;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddSignalR();
builder.Services.AddScoped<IUserContext, UserContext>();
Store store = Store.Load(Path.Combine(builder.Environment.ContentRootPath, "seed.json"));
string[] adminLoginNames = builder.Configuration.GetSection("StandIn:AdminLoginNames").Get<string[]>() ?? Array.Empty<string>();
WebApplication app = builder.Build();
IHubContext<EmissionHub> hub = app.Services.GetRequiredService<IHubContext<EmissionHub>>();
SemaphoreSlim gate = new SemaphoreSlim(1);

app.Use(async (c, next) =>
{
    if (!c.Request.Path.StartsWithSegments("/api"))
    {
        await next();
        return;
    }
    await gate.WaitAsync();
    IUserContext user = Caller(c);
    HttpRequestContext request = new HttpRequestContext(c);
    int code = SpecialResponseCodes.UnhandledRequest;
    try
    {
        string header = c.Request.Headers.Authorization.ToString();
        if (header.StartsWith("Bearer ") && store.Tokens.TryGetValue(header[7..], out var token) && !token.Refresh)
        {
            if (token.Expires > DateTime.UtcNow)
                user.LoginUser(store.Users.First(u => u.ID == token.User));
            else
                c.Items["expired"] = true;
        }
        if (store.BlockRules.Matches(request))
        {
            c.Response.StatusCode = StatusCodes.Status403Forbidden;
            code = SpecialResponseCodes.RequestBlocked;
            return;
        }
        user.CurrentUser?.ThrowIfBanned();
        await next();
        code = c.Response.StatusCode;
    }
    catch (Exception ex) when (ex is IApiException or JsonException or UnauthorizedAccessException)
    {
        IApiException error = ex as IApiException ?? (ex is JsonException ? new ValidationException(ex.Message) : null);
        c.Response.StatusCode = code = (int?)error?.StatusCode ?? StatusCodes.Status401Unauthorized;
        if (error != null)
            c.Response.Headers[CustomHeaders.ExceptionType] = error.GetType().Name;
        await c.Response.WriteAsync(error?.Message ?? "Not logged in.");
    }
    finally
    {
        store.History.Add(new RequestHistoryEntryInfo(c.TraceIdentifier, c.Connection.RemoteIpAddress?.ToString(), c.Request.Headers.UserAgent,
            c.Request.Method, c.Request.Path + c.Request.QueryString, DateTime.UtcNow)
        { ResponseCode = code, IsBot = store.BotRules.Matches(request), UserID = user.CurrentUser?.ID });
        if (store.History.Count > 10000)
            store.History.RemoveAt(0);
        gate.Release();
    }
});
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

RouteGroupBuilder api = app.MapGroup("/api");
RouteGroupBuilder admin = api.MapGroup("").AddEndpointFilter((ctx, next) =>
{
    Demand(new AuthorizeAdminPolicy(LoggedIn(ctx.HttpContext)).EvaluateAsync());
    return next(ctx);
});

api.MapPost("auth/login", async (HttpContext c) =>
{
    string code = (await Body<LoginRequest>(c)).ExboAccessCode?.Trim();
    if (string.IsNullOrEmpty(code) || code.Length > UserAccountUpdateValidator.MaxLoginNameLength)
        throw new ValidationException("Invalid Exbo access code.");
    UserAccountInfo user = store.Users.FirstOrDefault(u => u.ExboLoginName.Equals(code, StringComparison.OrdinalIgnoreCase));
    if (user == null)
    {
        DateTime now = DateTime.UtcNow;
        user = new UserAccountInfo(Guid.NewGuid(), store.Users.Max(u => u.ExboID) + 1, code, code,
            adminLoginNames.Contains(code, StringComparer.OrdinalIgnoreCase) ? new[] { UserRoles.Admin } : null)
        { FirstLoginTimestamp = now, Characters = new List<UserCharacterInfo>() };
        store.Users.Add(user);
        store.Events.Add(new UserCreatedSystemEventInfo(Guid.NewGuid(), now) { UserID = user.ID, UserName = code });
    }
    return Issue(user);
});
api.MapPost("auth/refresh", async (HttpContext c) =>
{
    string refresh = (await Body<RefreshRequest>(c)).RefreshToken ?? "";
    if (!store.Tokens.Remove(refresh, out var token) || !token.Refresh || token.Expires < DateTime.UtcNow)
        throw new UnauthorizedAccessException();
    return Issue(store.Users.First(u => u.ID == token.User));
});
api.MapDelete("auth/logout", async (HttpContext c) =>
{
    store.Tokens.Remove((await Body<RefreshRequest>(c)).RefreshToken ?? "");
    return Results.Ok();
});

api.MapGet("clans", (HttpContext c) => FindClans(c, e => Can(new CanViewClanPolicy(Caller(c)).EvaluateAsync(e))));
api.MapGet("clans/current-user", (HttpContext c) =>
{
    IUser user = LoggedIn(c).CurrentUser;
    return FindClans(c, e => user.IsInClan(e.ID));
});
api.MapGet("clans/{id:guid}", (HttpContext c, Guid id) => ShowClan(c, store.Clans.FirstOrDefault(e => e.ID == id)));
api.MapGet("clans/{region}/{tag}", (HttpContext c, string region, string tag) =>
{
    StalcraftRegion r = Region(region);
    if (!ClanTagValidator.IsTagValid(tag))
        throw new ValidationException($"'{tag}' is not a valid clan tag.");
    return ShowClan(c, store.Clans.Where(e => e.Clan.Region == r && e.Clan.Tag == tag.Trim().ToUpperInvariant()).OrderBy(e => e.Clan.IsDeleted).FirstOrDefault());
});
api.MapGet("clans/{region}/{id:guid}/members", (HttpContext c, string region, Guid id) =>
{
    ClanEntry e = Clan(id);
    if (e.Clan.Region != Region(region) || !Can(new CanViewClanPolicy(Caller(c)).EvaluateAsync(e)))
        throw new NotFoundException("Clan not found.");
    return Json(e.Members.OrderByDescending(m => m.Rank).ThenBy(m => m.JoinTime).ToList());
});
api.MapPut("clans/{id:guid}", async (HttpContext c, Guid id) =>
{
    ClanEntry e = Clan(id);
    IUserContext user = LoggedIn(c);
    Demand(new CanEditClanPolicy(user).EvaluateAsync(e));
    ClanEditRequest request = await Body<ClanEditRequest>(c);
    request.Sanitize();
    ClanEditValidator.ThrowIfInvalid(request);
    ClanEditValidator.ThrowIfInGameContactsInvalid(request.InGameContacts, e.Clan.Region);
    if (!ClanEditValidator.AreAllMembersInClan(request.InGameContacts, e.Members.Select(m => m.CharacterName)))
        throw new ValidationException("Every in-game contact must be a member of the clan.");
    e.ResourceVersion = NewVersion(e.ResourceVersion, request.ResourceVersion);
    Store.Set(e.Clan, (nameof(ClanInfo.RecruitmentState), request.RecruitmentState), (nameof(ClanInfo.WebsiteURL), request.WebsiteURL),
        (nameof(ClanInfo.DiscordURL), request.DiscordURL), (nameof(ClanInfo.Languages), request.Languages),
        (nameof(ClanInfo.MainActivities), request.MainActivities), (nameof(ClanInfo.InGameContacts), request.InGameContacts),
        (nameof(ClanInfo.DiscordContacts), request.DiscordContacts), (nameof(ClanInfo.ModifiedTimestamp), DateTime.UtcNow));
    return Json(Visible(e, user));
});
api.MapGet("clans/{id:guid}/settings", (HttpContext c, Guid id) => Json(ClanSettings(c, Clan(id))));
api.MapPut("clans/{id:guid}/settings/permissions", async (HttpContext c, Guid id) =>
{
    ClanEntry e = Clan(id);
    ClanSettings(c, e);
    EditClanRankPermissionsRequest request = await Body<EditClanRankPermissionsRequest>(c);
    ClanSettingsValidator.ThrowIfInvalid(request);
    e.ResourceVersion = NewVersion(e.ResourceVersion, request.ResourceVersion);
    e.Permissions = ClanRankPermissionsInfo.FromPermissions(request);
    return Json(ClanSettings(c, e));
});
admin.MapPost("clans/{id:guid}/settings/bans", async (HttpContext c, Guid id) =>
{
    ClanEntry e = Clan(id);
    AddClanBanRequest request = await Body<AddClanBanRequest>(c);
    request.Sanitize();
    ClanSettingsValidator.ThrowIfInvalid(request);
    e.ResourceVersion = NewVersion(e.ResourceVersion, request.ResourceVersion);
    DateTime now = DateTime.UtcNow;
    e.Bans.RemoveAll(b => b.Type == request.Type && !b.IsExpired());
    e.Bans.Add(new ClanBanInfo(Guid.NewGuid(), request.Type, request.Reason, request.Duration, now + request.Duration, now));
    return Json(ClanSettings(c, e));
});
admin.MapDelete("clans/{clanId:guid}/settings/bans/{banId:guid}", async (HttpContext c, Guid clanId, Guid banId) =>
{
    ClanEntry e = Clan(clanId);
    RemoveClanBanRequest request = await Body<RemoveClanBanRequest>(c, true);
    ClanBanInfo ban = e.Bans.FirstOrDefault(b => b.ID == banId) ?? throw new NotFoundException("Ban not found.");
    e.ResourceVersion = NewVersion(e.ResourceVersion, request.ResourceVersion);
    // Lifting expires the ban at once; it stays in the ban history.
    Store.Set(ban, (nameof(ClanBanInfo.ExpirationTime), (DateTime?)DateTime.UtcNow));
    return Json(ClanSettings(c, e));
});
admin.MapDelete("clans/popular/{id:guid}", (Guid id) =>
{
    ClanEntry e = Clan(id);
    e.Views.Clear();
    Store.Set(e.Clan, (nameof(ClanInfo.TotalViews), 0L), (nameof(ClanInfo.LastViewTimestamp), default(DateTime)));
    return Results.Ok();
});
admin.MapGet("clans/summary", () => Json(store.ClansSummary()));
api.MapGet("clans/statistics", (HttpContext c) =>
{
    int days = int.TryParse(c.Request.Query["historyDays"], out int d) ? d : 0;
    if (days < 0)
        throw new ValidationException("History days cannot be negative.");
    DateTime from = days == 0 ? store.Statistics.Max(s => s.Timestamp) : DateTime.UtcNow.AddDays(-days);
    return Json(store.Statistics.Where(s => s.Timestamp >= from).ToList());
});
admin.MapGet("clans/statistics/summary", () => Json(store.StatisticsSummary()));
admin.MapGet("clans/imports/last", () => Json(store.Imports.MaxBy(i => i.EndTimestamp) ?? throw new NotFoundException("No clan import yet.")));
admin.MapPost("clans/imports", () => Json(ImportClans()));
Settings(admin, "clans/settings/views", () => store.ClanViews, v => store.ClanViews = v,
    v => ValidateViews(v.Cooldown, v.PrefixLength));

api.MapGet("characters/{region}/{name}", (HttpContext c, string region, string name) =>
{
    StalcraftRegion r = Region(region);
    if (!CharacterNameValidator.IsNameValid(name, r))
        throw new ValidationException($"'{name}' is not a valid character name.");
    CharacterEntry e = store.Characters.FirstOrDefault(x => !x.Character.IsDeleted
        && LinkableCharacterComparer.Default.Equals(x.Character, new CharacterLinkInfo(name, r))) ?? throw new NotFoundException("Character not found.");
    StoredCharacterInfo s = e.Character;
    if (IsView(c) && !s.HasBan(CharacterBanType.Views))
        AddView(s, e.Views, nameof(StoredCharacterInfo.TotalViews), nameof(StoredCharacterInfo.LastViewTimestamp));
    (ClanEntry clan, ClanMembershipInfo membership) = store.Membership(s);
    return Json(new CharacterProfileInfo(s.ID, s.Name, s.Region, e.Faction)
    {
        Clan = clan == null ? null : Visible(clan, Caller(c)),
        ClanMembership = membership,
        Description = s.HasBan(CharacterBanType.DisplayingDescription) ? null : e.Status,
        LastLoginTimestamp = e.LastLogin,
        FactionHistory = s.FactionHistory,
        HasClanHistory = s.ClanHistory?.Any() == true,
        PastNames = s.PastNames?.Select(n => n.Name).ToList(),
        DisplayedAchievementIDs = e.Achievements,
        Stats = e.Stats
    });
});
api.MapGet("characters/{id:guid}/clan/history", (Guid id) => Json(Character(id).Character.ClanHistory?.OrderByDescending(h => h.Timestamp)
    .Select(h => new CharacterClanHistoryDetailsInfo(h.Timestamp, h.ClanID, store.Clans.FirstOrDefault(e => e.ID == h.ClanID)?.Clan.TrimToBasic()))
    .ToList() ?? new()));
admin.MapGet("characters", (HttpContext c) =>
{
    CharacterSearchFilter f = Bind(c, new CharacterSearchFilter());
    IEnumerable<StoredCharacterInfo> found = store.Characters.Select(e => e.Character)
        .Where(x => (f.Name == null || x.Name.Contains(f.Name, StringComparison.OrdinalIgnoreCase)) && Overlaps(f.IsFilteringRegions, x.Region, f.Regions)
            && (x.PastNames?.Count() ?? 0) >= f.MinNameChanges && (x.FactionHistory?.Count() ?? 1) - 1 >= f.MinFactionChanges
            && (x.ClanHistory?.Count() ?? 1) - 1 >= f.MinClanChanges);
    Func<StoredCharacterInfo, object> key = f.Sort switch
    {
        CharacterSort.ViewsAsc or CharacterSort.ViewsDesc => x => x.TotalViews,
        CharacterSort.LastViewAsc or CharacterSort.LastViewDesc => x => x.LastViewTimestamp,
        CharacterSort.StoredTimestampAsc or CharacterSort.StoredTimestampDesc => x => x.StoredTimestamp,
        CharacterSort.RefreshedTimestampAsc or CharacterSort.RefreshedTimestampDesc => x => x.RefreshedTimestamp,
        _ => x => x.Name
    };
    return Json(Page(found, key, f.Sort.ToStringFast().EndsWith("Desc"), f));
});
admin.MapGet("characters/summary", () => Json(store.CharactersSummary()));
admin.MapGet("characters/{id:guid}/settings", (Guid id) => Json(CharacterSettings(Character(id).Character)));
admin.MapPost("characters/{id:guid}/settings/bans", async (HttpContext c, Guid id) =>
{
    CharacterEntry e = Character(id);
    AddCharacterBanRequest request = await Body<AddCharacterBanRequest>(c);
    request.Sanitize();
    CharacterSettingsValidator.ThrowIfInvalid(request);
    e.Character.ResourceVersion = NewVersion(e.Character.ResourceVersion, request.ResourceVersion);
    DateTime now = DateTime.UtcNow;
    e.Bans.RemoveAll(b => b.Type == request.Type && !b.IsExpired());
    e.Bans.Add(new CharacterBanInfo(Guid.NewGuid(), request.Type, request.Reason, request.Duration, now + request.Duration, now));
    return Json(CharacterSettings(e.Character));
});
admin.MapDelete("characters/{characterId:guid}/settings/bans/{banId:guid}", async (HttpContext c, Guid characterId, Guid banId) =>
{
    CharacterEntry e = Character(characterId);
    RemoveCharacterBanRequest request = await Body<RemoveCharacterBanRequest>(c, true);
    CharacterBanInfo ban = e.Bans.FirstOrDefault(b => b.ID == banId) ?? throw new NotFoundException("Ban not found.");
    e.Character.ResourceVersion = NewVersion(e.Character.ResourceVersion, request.ResourceVersion);
    Store.Set(ban, (nameof(CharacterBanInfo.ExpirationTime), (DateTime?)DateTime.UtcNow));
    return Json(CharacterSettings(e.Character));
});
api.MapGet("characters/popular", () =>
{
    DateTime now = DateTime.UtcNow;
    List<CharacterEntry> shown = store.Characters.Where(e => !e.Character.IsDeleted && !e.Character.HasBan(CharacterBanType.Views)).ToList();
    List<CharacterLinkInfo> Top(Func<CharacterEntry, long> key) => shown.Where(e => key(e) > 0).OrderByDescending(key).Take(10)
        .Select(e => new CharacterLinkInfo(e.Character.Name, e.Character.Region, e.Faction)).ToList();
    return Json(new PopularCharactersInfo(Top(e => e.Character.TotalViews), Top(e => e.Character.LastViewTimestamp.Ticks),
        Top(e => e.Views.Count(v => v > now.AddDays(-7))), Top(e => e.Views.Count(v => v > now.AddDays(-30)))));
});
admin.MapDelete("characters/popular/{id:guid}", (Guid id) =>
{
    CharacterEntry e = Character(id);
    e.Views.Clear();
    Store.Set(e.Character, (nameof(StoredCharacterInfo.TotalViews), 0L), (nameof(StoredCharacterInfo.LastViewTimestamp), default(DateTime)));
    return Results.Ok();
});
api.MapGet("characters/leaderboard/{regions}/{category}", (string regions, string category) =>
{
    if (!Enum.TryParse(regions, true, out StalcraftRegion r))
        throw new ValidationException($"'{regions}' is not a valid region.");
    if (!CharacterLeaderboardCategory.TryFindByID(category, out CharacterLeaderboardCategory found))
        throw new NotFoundException($"Unknown leaderboard category '{category}'.");
    IEnumerable<LeaderboardCharacterInfo> entries = store.Characters
        .Where(e => (e.Character.Region & r) != 0 && !e.Character.IsDeleted && !e.Character.HasBan(CharacterBanType.Leaderboard))
        .Select(e => new LeaderboardCharacterInfo(e.Character.ID, e.Character.Name, e.Character.Region, e.Faction,
            JObject.FromObject(e.Stats.ToDictionary(s => s.ID, s => s.Value)).ToObject<LeaderboardCharacterInfo.TrackedStats>()));
    return Json(CharacterLeaderboardCategory.OrderEntries(found, entries).Take(100).ToList());
});
Settings(admin, "characters/settings/views", () => store.CharacterViews, v => store.CharacterViews = v,
    v => ValidateViews(v.Cooldown, v.PrefixLength));
Settings(admin, "characters/settings/refresh", () => store.Refresh, v => store.Refresh = v, v =>
{
    if (v.IsEnabled && v.RefreshRate <= TimeSpan.Zero || v.MinTimeSinceLastRefresh < TimeSpan.Zero || v.BatchSize < 1 || v.MinAvailableTokens < 0)
        throw new ValidationException("Refresh rate must be positive when enabled, minimum age and tokens not negative, and batch size at least 1.");
});

api.MapGet("emissions", () => Json(Store.Regions.Select(LastEmission).Where(e => e != null).ToList()));
api.MapGet("emissions/{region}", (string region) => Json(LastEmission(Region(region)) ?? throw new NotFoundException("No emission yet.")));
api.MapGet("emissions/history", (HttpContext c) =>
{
    int days = int.TryParse(c.Request.Query["days"], out int d) ? d : 0, ignored = int.TryParse(c.Request.Query["ignoredDays"], out int i) ? i : 0;
    if (days <= 0 || ignored < 0 || ignored >= days)
        throw new ValidationException("Days must be positive, and ignored days between zero and days.");
    DateTime now = DateTime.UtcNow;
    return Json(store.Emissions.Where(e => e.StartTimestamp >= now.AddDays(-days) && e.StartTimestamp <= now.AddDays(-ignored)).OrderBy(e => e.StartTimestamp).ToList());
});
admin.MapGet("emissions/search", (HttpContext c) =>
{
    EmissionSearchFilter f = Bind(c, new EmissionSearchFilter());
    return Json(Page(store.Emissions.Where(e => Overlaps(f.IsFilteringRegions, e.Region, f.Regions)
        && (f.After == null || e.StartTimestamp > Time(f.After.Value)) && (f.Before == null || e.StartTimestamp < Time(f.Before.Value))),
        e => e.StartTimestamp, f.Sort == SortOrder.Descending, f));
});
admin.MapGet("emissions/summary", () => Json(store.EmissionsSummary()));
api.MapPost("emissions/april-fools-click", (HttpContext c) =>
{
    store.AprilFoolsClicks.Add((c.Connection.RemoteIpAddress?.ToString(), DateTime.UtcNow));
    return Results.Ok();
});
api.MapPost("dev/emissions/{region}", async (string region) =>
{
    StalcraftRegion r = Region(region);
    EmissionInfo last = LastEmission(r);
    bool ongoing = last != null && last.EndTimestamp == null;
    EmissionInfo next = ongoing ? new EmissionInfo(r, last.StartTimestamp, DateTime.UtcNow) : new EmissionInfo(r, DateTime.UtcNow);
    if (ongoing)
        store.Emissions.Remove(last);
    store.Emissions.Add(next);
    await hub.Clients.All.SendAsync("ReceiveEmissionUpdate", new EmissionUpdateMessage(next));
    return Json(next);
});
Subscriptions<EmissionDiscordWebhookRegistrationModel, EmissionSubscriptionsSummary>("emissions");
Subscriptions<DeadTimeDiscordWebhookRegistrationModel, DeadTimeSubscriptionsSummary>("dead-time");

admin.MapGet("users", (HttpContext c) =>
{
    UserAccountSearchFilter f = Bind(c, new UserAccountSearchFilter());
    Guid? id = ParseID(f.ID);
    return Json(Page(store.Users.Where(u => (f.Name == null || u.ExboLoginName.Contains(f.Name, StringComparison.OrdinalIgnoreCase)
            || u.ExboDisplayName?.Contains(f.Name, StringComparison.OrdinalIgnoreCase) == true)
        && (f.ID == null || u.ID == id || u.ExboID == f.ExboID) && f.Roles.All(r => u.Roles.Contains(r))),
        u => u.FirstLoginTimestamp, f.Sort == UserSort.FirstLoginDateDesc, f));
});
admin.MapGet("users/{id:guid}", (Guid id) => Json(UserAccount(id)));
admin.MapPut("users/{id:guid}", async (HttpContext c, Guid id) =>
{
    IUserContext caller = Caller(c);
    UserAccountInfo target = UserAccount(id);
    UserAccountUpdateRequest request = await Body<UserAccountUpdateRequest>(c);
    if (request.ExboLoginName == null)
        throw new ValidationException("Login name is required.");
    request.Sanitize();
    UserAccountUpdateValidator.ThrowIfInvalid(request);
    if (request.IsBanned != target.IsBanned)
        Demand(new CanBanUserPolicy(caller).EvaluateAsync(target));
    if (request.HasRoleChanged(UserRoles.Admin, target) || request.HasRoleChanged(UserRoles.MasterAdmin, target))
        Demand(new CanAssignAdminRolesPolicy(caller).EvaluateAsync());
    UserAccountInfo updated = new UserAccountInfo(target.ID, target.ExboID, request.ExboLoginName, request.ExboDisplayName, request.Roles)
    {
        IsBanned = request.IsBanned,
        FirstLoginTimestamp = target.FirstLoginTimestamp,
        Characters = target.Characters,
        KnownCharacters = target.KnownCharacters,
        ResourceVersion = NewVersion(target.ResourceVersion, request.ResourceVersion)
    };
    store.Users[store.Users.IndexOf(target)] = updated;
    return Json(updated);
});
admin.MapGet("users/summary", () => Json(store.UsersSummary()));
admin.MapGet("admin/dashboard", () => Json(new AdminDashboardInfo
{
    LastClanImport = store.Imports.MaxBy(i => i.EndTimestamp),
    Clans = store.ClansSummary(),
    Emissions = store.EmissionsSummary(),
    EmissionNotificationSubscriptions = store.SubscriptionsSummary<EmissionSubscriptionsSummary>("emissions"),
    UserAccounts = store.UsersSummary(),
    DeadTimeNotificationSubscriptions = store.SubscriptionsSummary<DeadTimeSubscriptionsSummary>("dead-time"),
    StoredCharacters = store.CharactersSummary(),
    ClansStatistics = store.StatisticsSummary()
}));
admin.MapGet("admin/request-history", (HttpContext c) =>
{
    RequestHistorySearchFilter f = Bind(c, new RequestHistorySearchFilter());
    string path = f.Path == null ? null : System.Web.HttpUtility.UrlDecode(f.Path);
    return Json(Page(store.History.Where(h => (path == null || h.RequestPath.Contains(path, StringComparison.OrdinalIgnoreCase))
            && (f.HttpMethods == null || f.HttpMethods.Contains(h.Method, StringComparer.OrdinalIgnoreCase))
            && (f.UserAgent == null || h.UserAgent?.Contains(f.UserAgent, StringComparison.OrdinalIgnoreCase) == true)
            && (f.After == null || h.Timestamp > Time(f.After.Value)) && (f.Before == null || h.Timestamp < Time(f.Before.Value))
            && (f.Address == null || h.IPAddress == f.Address) && (f.Bot == null || h.IsBot == f.Bot)).ToList(),
        h => h.Timestamp, f.Sort == SortOrder.Descending, f));
});
Settings(admin, "admin/settings/bot-detection", () => store.BotRules, v => store.BotRules = v, ValidateRules);
Settings(admin, "admin/settings/request-blocking", () => store.BlockRules, v => store.BlockRules = v, ValidateRules);
admin.MapGet("audit/system-events", (HttpContext c) =>
{
    SystemEventSearchFilter f = Bind(c, new SystemEventSearchFilter());
    return Json(Page(store.Events.Where(e => f.Type == null || e.GetType().GetCustomAttribute<JsonDiscriminatorAttribute>()?.Discriminator == f.Type),
        e => e.Timestamp, f.Sort == SortOrder.Descending, f));
});

api.MapFallback(() => Results.NotFound());
app.MapHub<EmissionHub>(HubEndpoints.EmissionUpdates);
app.MapFallbackToFile("index.html");
app.Run();

IUserContext Caller(HttpContext c) => c.RequestServices.GetRequiredService<IUserContext>();

IUserContext LoggedIn(HttpContext c)
{
    IUserContext user = Caller(c);
    if (!user.IsLoggedIn())
        throw c.Items.ContainsKey("expired") ? new AccessTokenNeedsRefreshException() : new UnauthorizedAccessException();
    return user;
}

static bool Can(Task<TypedAuthorizationResult> evaluation) => evaluation.GetAwaiter().GetResult().Succeeded;

static void Demand(Task<TypedAuthorizationResult> evaluation)
{
    TypedAuthorizationResult result = evaluation.GetAwaiter().GetResult();
    if (!result.Succeeded)
        throw result.Reason == null ? new AccessForbiddenException() : new AccessForbiddenException(result.Reason);
}

static IResult Json<T>(T value) => Results.Content(JsonConvert.SerializeObject(value, typeof(T), Store.Json), "application/json");

static async Task<T> Body<T>(HttpContext c, bool optional = false)
{
    T body = JsonConvert.DeserializeObject<T>(await new StreamReader(c.Request.Body).ReadToEndAsync(), Store.Json);
    return body != null ? body : optional ? (T)Activator.CreateInstance(typeof(T), true) : throw new ValidationException("A request body is required.");
}

static T Bind<T>(HttpContext c, T filter) where T : PaginationFilter
{
    foreach (PropertyInfo p in typeof(T).GetProperties().Where(p => p.CanWrite && c.Request.Query.ContainsKey(p.Name)))
    {
        Microsoft.Extensions.Primitives.StringValues raw = c.Request.Query[p.Name];
        Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
        TypeConverter converter = TypeDescriptor.GetConverter(type);
        object value = type == typeof(ICollection<string>) ? raw.ToList()
            : type == typeof(UnixTimestamp) ? (long.TryParse(raw, out long seconds) ? new UnixTimestamp(seconds) : null)
            : type.IsEnum ? (Enum.TryParse(type, raw, true, out object e) ? e : null)
            : converter.IsValid(raw.ToString()) ? converter.ConvertFromInvariantString(raw) : null;
        if (value != null)
            p.SetValue(filter, value);
    }
    return filter;
}

static PaginatedResults<T> Page<T>(IEnumerable<T> items, Func<T, object> key, bool descending, PaginationFilter filter)
{
    List<T> sorted = (descending ? items.OrderByDescending(key) : items.OrderBy(key)).ToList();
    return new PaginatedResults<T>(sorted.Skip(filter.Skip).Take(filter.Limit), sorted.Count);
}

static bool Overlaps(bool filtering, Enum value, Enum wanted) => !filtering || (Convert.ToInt64(value) & Convert.ToInt64(wanted)) != 0;

static DateTime Time(UnixTimestamp t) => DateTimeOffset.FromUnixTimeSeconds(t.Value).UtcDateTime;

static Guid? ParseID(string id) => Guid.TryParse(id, out Guid g) ? g : Base64Guid.TryParse(id, out Base64Guid b) ? (Guid)b : null;

static StalcraftRegion Region(string value)
    => StalcraftRegionExtensions.TryParse(value, true, out StalcraftRegion r) && r.IsSupported() ? r : throw new NotFoundException($"Unknown region '{value}'.");

static Guid NewVersion(Guid stored, Guid requested)
    => requested != Guid.Empty && requested != stored ? throw new ResourceVersionConflictException() : Guid.NewGuid();

static bool IsView(HttpContext c) => bool.TryParse(c.Request.Query["view"], out bool view) && view;

static void AddView(object entity, List<DateTime> views, string total, string last)
{
    DateTime now = DateTime.UtcNow;
    views.Add(now);
    Store.Set(entity, (total, (long)entity.GetType().GetProperty(total).GetValue(entity) + 1), (last, now));
}

static void ValidateViews(TimeSpan cooldown, int prefixLength)
{
    if (cooldown < TimeSpan.Zero || prefixLength is < 0 or > 128)
        throw new ValidationException("Cooldown cannot be negative, and prefix length must be between 0 and 128.");
}

static void ValidateRules(RequestMatchingSettingsInfo rules)
{
    rules.Sanitize();
    if (rules.Rules.Any(r => !r.IsValid))
        throw new ValidationException("At least one rule has an invalid condition.");
}

static CharacterSettingsInfo CharacterSettings(StoredCharacterInfo c)
    => new CharacterSettingsInfo(c.ID, c.Region, c.Name) { Bans = c.Bans.ToList(), ResourceVersion = c.ResourceVersion };

ClanEntry Clan(Guid id) => store.Clans.FirstOrDefault(e => e.ID == id) ?? throw new NotFoundException("Clan not found.");

CharacterEntry Character(Guid id) => store.Characters.FirstOrDefault(e => e.Character.ID == id) ?? throw new NotFoundException("Character not found.");

UserAccountInfo UserAccount(Guid id) => store.Users.FirstOrDefault(u => u.ID == id) ?? throw new NotFoundException("User not found.");

EmissionInfo LastEmission(StalcraftRegion region) => store.Emissions.Where(e => e.Region == region).MaxBy(e => e.StartTimestamp);

ClanInfo Visible(ClanEntry e, IUserContext user)
    => e.HasBan(ClanBanType.DisplayingDescription) && !user.IsAdmin() && user.CurrentUser?.IsInClan(e.ID) != true
        ? Store.Set(JsonConvert.DeserializeObject<ClanInfo>(JsonConvert.SerializeObject(e.Clan, Store.Json), Store.Json), (nameof(ClanInfo.PublicDescription), null))
        : e.Clan;

IResult ShowClan(HttpContext c, ClanEntry e)
{
    if (e == null || !Can(new CanViewClanPolicy(Caller(c)).EvaluateAsync(e)))
        throw new NotFoundException("Clan not found.");
    if (IsView(c) && !e.HasBan(ClanBanType.Views))
        AddView(e.Clan, e.Views, nameof(ClanInfo.TotalViews), nameof(ClanInfo.LastViewTimestamp));
    return Json(Visible(e, Caller(c)));
}

IResult FindClans(HttpContext c, Func<ClanEntry, bool> scope)
{
    ClanSearchFilter f = Bind(c, new ClanSearchFilter());
    Guid? id = ParseID(f.ID);
    IEnumerable<ClanInfo> found = store.Clans.Where(e => scope(e) && !e.Clan.IsDeleted).Select(e => Visible(e, Caller(c)))
        .Where(x => (f.ID == null || x.ID == id) && (f.Name == null || x.Name.Contains(f.Name, StringComparison.OrdinalIgnoreCase) || x.Tag.Contains(f.Name, StringComparison.OrdinalIgnoreCase))
            && Overlaps(f.IsFilteringRegions, x.Region, f.Regions) && Overlaps(f.IsFilteringFactions, x.Faction, f.Factions)
            && Overlaps(f.IsFilteringRecruitment, x.RecruitmentState, f.Recruitment) && Overlaps(f.IsFilteringLanguages, x.Languages, f.Languages)
            && Overlaps(f.IsFilteringActivities, x.MainActivities, f.Activities) && (f.Edited == null || (x.ModifiedTimestamp != null) == f.Edited))
        .OrderBy(x => x.Name);
    Func<ClanInfo, object> key = f.Sort switch
    {
        ClanSort.MembersAsc or ClanSort.MembersDesc => x => x.MemberCount,
        ClanSort.LevelAsc or ClanSort.LevelDesc => x => (x.Level, x.LevelPoints),
        ClanSort.ViewsAsc or ClanSort.ViewsDesc => x => x.TotalViews,
        ClanSort.ModifiedDateAsc or ClanSort.ModifiedDateDesc => x => x.ModifiedTimestamp ?? default,
        ClanSort.LastViewAsc or ClanSort.LastViewDesc => x => x.LastViewTimestamp,
        _ => x => x.CreatedTimestamp
    };
    return Json(Page(found, key, f.Sort.ToStringFast().EndsWith("Desc"), f));
}

ClanSettingsInfo ClanSettings(HttpContext c, ClanEntry e)
{
    IUserContext user = LoggedIn(c);
    Demand(new CanAccessClanSettingsPolicy(user).EvaluateAsync(e));
    return new ClanSettingsInfo(e.Clan, new ClanUserPermissionsOverview { AccessSettings = true, Edit = Can(new CanEditClanPolicy(user).EvaluateAsync(e)) })
    {
        RankPermissions = ClanRankPermissionsInfo.FromPermissions(e.Permissions),
        Bans = e.Bans.ToList(),
        ResourceVersion = e.ResourceVersion
    };
}

IResult Issue(UserAccountInfo user)
{
    user.ThrowIfBanned();
    string access = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)), refresh = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
    DateTime expires = DateTime.UtcNow.AddMinutes(15);
    store.Tokens[access] = (user.ID, expires, false);
    store.Tokens[refresh] = (user.ID, DateTime.UtcNow.AddDays(30), true);
    return Json(new LoginResponse(access, refresh, expires, user));
}

ClanImportResultInfo ImportClans()
{
    DateTime start = DateTime.UtcNow;
    foreach (ClanInfo clan in store.Clans.Select(e => e.Clan).Where(x => !x.IsDeleted))
        Store.Set(clan, (nameof(ClanInfo.HistoricalData), (clan.HistoricalData ?? Enumerable.Empty<ClanHistoricalDataInfo>())
            .Append(new ClanHistoricalDataInfo(start, clan.MemberCount, clan.Level, clan.LevelPoints)).ToList()));
    store.TakeSnapshot(start);
    ClanImportResultInfo.ClanImportCountsInfo Count(StalcraftRegion r) => new(store.Clans.Count(e => e.Clan.Region == r && !e.Clan.IsDeleted), 0);
    ClanImportResultInfo result = new ClanImportResultInfo(Guid.NewGuid(), start, DateTime.UtcNow)
    {
        EuCount = Count(StalcraftRegion.EU),
        NaCount = Count(StalcraftRegion.NA),
        SeaCount = Count(StalcraftRegion.SEA),
        RuCount = Count(StalcraftRegion.RU),
        TotalDeletedCount = store.Clans.Count(e => e.Clan.IsDeleted)
    };
    store.Imports.Add(result);
    store.Events.Add(new ClansImportedSystemEventInfo(Guid.NewGuid(), result.EndTimestamp)
    {
        Duration = result.Duration,
        EuCount = result.EuCount,
        NaCount = result.NaCount,
        SeaCount = result.SeaCount,
        RuCount = result.RuCount,
        TotalDeletedCount = result.TotalDeletedCount,
        ImportID = result.ID
    });
    return result;
}

void Settings<T>(RouteGroupBuilder group, string path, Func<T> get, Action<T> set, Action<T> validate)
{
    group.MapGet(path, () => Json(get()));
    group.MapPost(path, async (HttpContext c) =>
    {
        T request = await Body<T>(c);
        validate(request);
        Guid Version(T v) => (Guid)typeof(T).GetProperty("ResourceVersion").GetValue(v);
        set(Store.Set(request, ("ResourceVersion", NewVersion(Version(get()), Version(request)))));
        return Json(get());
    });
}

void Subscriptions<TModel, TSummary>(string area) where TModel : DiscordWebhookNotificationRegistrationModel
{
    admin.MapGet(area + "/notifications/summary", () => Json(store.SubscriptionsSummary<TSummary>(area)));
    api.MapPost(area + "/notifications/discord-webhook", async (HttpContext c) =>
    {
        TModel model = await Body<TModel>(c);
        if (string.IsNullOrWhiteSpace(c.Request.Query["redirectUrl"]) || string.IsNullOrWhiteSpace(model.DiscordAccessCode) || model.DiscordAccessCode.Length > 50)
            throw new ValidationException("A redirect URL and a Discord access code are required.");
        if (!model.Regions.Any() || !model.Regions.All(r => r.IsSupported()) || !model.NotificationMode.IsDefined()
            || model.PingRoleID is ulong role && !DiscordIDValidator.IsDiscordIDValid(role))
            throw new ValidationException("Regions, notification mode or ping role are not valid.");
        store.Subscriptions[area].RemoveAll(s => s.DiscordAccessCode == model.DiscordAccessCode && s.Regions.Intersect(model.Regions).Any());
        store.Subscriptions[area].Add(model);
        return Results.Ok();
    });
}

public sealed class EmissionHub : Hub
{ }
