/*
 * Checks that the server's error answers reach client provider calls as the typed exceptions, or
 * the status-bearing HttpRequestException, that pages catch. Each test resolves a provider from
 * the shared container and signs in first where the outcome depends on the caller's role.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Jobs;

/// <summary>
/// RequestExceptionsHttpHandler turns the stand-in server's error answers (status, Exception-Type header, message) into
/// the exceptions the client's pages catch.
/// </summary>
public class ErrorTranslationTests : JobTestBase
{
    /// <summary>
    /// Resolves from the base class's Services, so each test uses the providers as registered
    /// there.
    /// </summary>
    private T Get<T>() => this.Services.GetRequiredService<T>();

    [Fact]
    public async Task InvalidClanTag_IsAValidationExceptionWithTheServersMessage()
    {
        // The server rejects this tag, and the test checks that its message reaches the exception
        // text unchanged.
        var error = await Assert.ThrowsAsync<ValidationException>(() => this.Get<IClanProvider>().GetClanAsync(StalcraftRegion.EU, "AB-CD", false));
        Assert.Equal("'AB-CD' is not a valid clan tag.", error.Message);
    }

    [Fact]
    public async Task UnknownClan_NotFoundBecomesNoClan()
        // The handler's NotFoundException carries status 404, which the client's JSON calls turn into null.
        => Assert.Null(await this.Get<IClanProvider>().GetClanAsync(StalcraftRegion.EU, "ZZZZ", false));

    [Fact]
    public async Task AdminCallWhileSignedOut_IsA401WithoutAType()
    {
        // With no one signed in, the expected result is a plain HttpRequestException that keeps
        // the 401 status and the server's message, not a typed exception.
        var error = await Assert.ThrowsAsync<HttpRequestException>(() => this.Get<IUserAccountProvider>().GetUsersSummaryAsync());
        Assert.Equal(HttpStatusCode.Unauthorized, error.StatusCode);
        Assert.Equal("Not logged in.", error.Message);
    }

    [Fact]
    public async Task AdminCallAsPlainUser_IsAnAccessForbiddenException()
    {
        // Signed in as a non-admin user, the same call must become AccessForbiddenException rather
        // than a 401.
        await this.SignInAsync("player");
        await Assert.ThrowsAsync<AccessForbiddenException>(() => this.Get<IUserAccountProvider>().GetUsersSummaryAsync());
    }

    [Fact]
    public async Task SaveWithAStaleVersion_IsAResourceVersionConflictException()
    {
        await this.SignInAsync("admin");
        // A freshly generated Guid cannot match the stored ResourceVersion, so the save must be
        // refused as a version conflict.
        await Assert.ThrowsAsync<ResourceVersionConflictException>(()
            => this.Get<IRequestBlockRuleProvider>().SaveBlockingRulesAsync(new RequestMatchingSettingsInfo { ResourceVersion = Guid.NewGuid() }));
    }
}
