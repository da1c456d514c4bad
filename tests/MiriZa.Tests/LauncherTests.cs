/*
 * xUnit makes a new instance per test, so each test gets its own site on a free loopback port and
 * its own temp copy of the data files. The tests then drive the services as the launcher does: log
 * in, build a session, and call the other endpoints with it.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using MiriZa.Services;
using Xunit;

// The launcher's services against stubs/SiteApi on loopback, created by AppConfig as ShellWindow does.
// MIRIZA_API and the application-data folder are process-wide: the tests of one class run one at a time.
public sealed class LauncherTests : IAsyncLifetime
{
    // The stand-in reads a copy of its data files, so that a test can edit them.
    private readonly string _root = Directory.CreateTempSubdirectory("miriza-tests").FullName;
    private WebApplication _site;
    private string _address;

    public async Task InitializeAsync()
    {
        foreach (var file in new[] { "accounts.json", "servers.json" })
        {
            // The data files come from the test build output and go into the temp folder, which is
            // passed below as the site's content root.
            File.Copy(Path.Combine(AppContext.BaseDirectory, file), Path.Combine(_root, file));
        }

        // Port 0 lets the system pick a free port. The real address is read back from Urls after
        // start, and the trailing slash lets relative paths append.
        _site = SiteApi.Build(new[] { "--urls", "http://127.0.0.1:0", "--contentRoot", _root });
        await _site.StartAsync();
        _address = _site.Urls.First() + "/";
    }

    public async Task DisposeAsync()
    {
        await _site.DisposeAsync();
        Directory.Delete(_root, true);
    }

    private static IAuthService Connect(string api)
    {
        // Set before CreateAuthService, since AppConfig reads the variable when the service is
        // built.
        Environment.SetEnvironmentVariable("MIRIZA_API", api);
        return AppConfig.CreateAuthService();
    }

    private static Session SessionOf(AuthResult result)
    {
        return new Session { Username = result.Username, SessionToken = result.SessionToken };
    }

    [Fact]
    public async Task SignIn_ByNickOrEmail_GivesTheNickAndAToken()
    {
        var auth = Connect(_address);

        var byNick = await auth.LoginAsync("Steve", "diamond42");
        var byEmail = await auth.LoginAsync("alex@example.com", "emerald77");

        Assert.True(byNick.Success);
        Assert.Equal("Steve", byNick.Username);
        Assert.False(string.IsNullOrEmpty(byNick.SessionToken));
        Assert.True(byEmail.Success);
        Assert.Equal("Alex", byEmail.Username);
        Assert.NotEqual(byNick.SessionToken, byEmail.SessionToken);
    }

    [Fact]
    public async Task SignIn_WithAWrongPassword_IsRejectedWithTheSitesError()
    {
        // The password belongs to the other account, so the site answers 401 or 403 and its error
        // text replaces the fixed one. With no data there is no token.
        var result = await Connect(_address).LoginAsync("Steve", "emerald77");

        Assert.Equal(ApiStatus.Rejected, result.Status);
        Assert.False(result.Success);
        Assert.Null(result.SessionToken);
        Assert.Equal("Неверный ник или пароль", result.Error);
    }

    [Fact]
    public async Task SessionCheck_GivesTheCurrentNick_AndIsRejectedAfterLogout()
    {
        var auth = Connect(_address);
        var session = SessionOf(await auth.LoginAsync("steve@example.com", "diamond42"));
        var accounts = Path.Combine(_root, "accounts.json");
        // Renames the account in the site's data after login. The check below must then return the
        // name the site holds now, while keeping the token through the fallback in
        // ValidateSessionAsync.
        File.WriteAllText(accounts, File.ReadAllText(accounts).Replace("\"Steve\"", "\"SteveTheSecond\""));

        var renamed = await auth.ValidateSessionAsync(session);
        await auth.LogoutAsync(session);
        var ended = await auth.ValidateSessionAsync(session);
        var servers = await auth.GetServersAsync(session);

        Assert.True(renamed.Success);
        Assert.Equal("SteveTheSecond", renamed.Username);
        Assert.Equal(session.SessionToken, renamed.SessionToken);
        Assert.Equal(ApiStatus.Rejected, ended.Status);
        Assert.False(string.IsNullOrEmpty(ended.Error));
        Assert.Equal(ApiStatus.Rejected, servers.Status);
        Assert.False(servers.Success);
    }

    [Fact]
    public async Task ServersAndStatuses_AreKeyedByTheIdsOfTheList()
    {
        var auth = Connect(_address);
        var session = SessionOf(await auth.LoginAsync("Alex", "emerald77"));

        var servers = await auth.GetServersAsync(session);
        var statuses = await auth.GetStatusesAsync(session);

        Assert.True(servers.Success);
        Assert.Equal(new[] { "Выживание", "Творческий", "Мини-игры" }, servers.Data.Select(s => s.Name));
        Assert.True(statuses.Success);
        // Compared in sorted order, since the dictionary's key order is not defined.
        Assert.Equal(servers.Data.Select(s => s.Id).OrderBy(id => id), statuses.Data.Keys.OrderBy(id => id));
        Assert.True(statuses.Data[servers.Data[0].Id].Online);
        Assert.Equal(12, statuses.Data[servers.Data[0].Id].Players);
        Assert.False(statuses.Data[servers.Data[2].Id].Online);
    }

    [Fact]
    public async Task NoSiteAtTheAddress_IsUnavailableWithAMessage()
    {
        // Binding to port 0 and then stopping gives a port with nothing listening, so the
        // connection is refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var refused = await Connect("http://127.0.0.1:" + port + "/").LoginAsync("Steve", "diamond42");
        // A path that does not exist under the base answers neither 2xx nor 401 or 403, so it
        // counts as Unavailable rather than Rejected.
        var notFound = await Connect(_address + "missing/").GetServersAsync(new Session { SessionToken = "x" });

        Assert.Equal(ApiStatus.Unavailable, refused.Status);
        Assert.False(refused.Success);
        Assert.False(string.IsNullOrEmpty(refused.Error));
        Assert.Equal(ApiStatus.Unavailable, notFound.Status);
        Assert.False(string.IsNullOrEmpty(notFound.Error));
    }

    [Fact]
    public void SessionStore_SavesLoadsAndClears_AndAnUnreadableFileIsNoSession()
    {
        // On Unix, .NET takes the application-data folder from XDG_CONFIG_HOME, so the store
        // writes into the temp folder.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _root);

        Assert.Null(SessionStore.Load());
        SessionStore.Save("Steve", "token-1");
        var saved = SessionStore.Load();
        SessionStore.Clear();
        var cleared = SessionStore.Load();
        SessionStore.Save("Steve", "token-1");
        // A malformed file must load as no session, through the JsonException branch.
        File.WriteAllText(Path.Combine(_root, "MiriZa", "session.json"), "{ not json");

        Assert.Equal("Steve", saved.Username);
        Assert.Equal("token-1", saved.SessionToken);
        Assert.Null(cleared);
        Assert.Null(SessionStore.Load());
    }
}
