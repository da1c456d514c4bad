// A stand-in for the launcher API of the site calraro.ru, which can't be had here. It serves the
// same contract on this machine, so that the launcher and its tests can sign in,
// check and end a session, and read the servers and their statuses. Accounts and servers are read
// from accounts.json and servers.json in the content root (this folder) on every request; session
// tokens are made at sign-in and held in memory until logout.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;

SiteApi.Build(args).Run();

public static class SiteApi
{
    private static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web);

    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.Create(args);
        var tokens = new ConcurrentDictionary<string, int>();  // token → account id

        List<T> Read<T>(string file) =>
            JsonSerializer.Deserialize<List<T>>(File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, file)), Json);

        string TokenOf(HttpRequest request) =>
            request.Headers.Authorization.ToString().Replace("Bearer ", "");

        Account SignedIn(HttpRequest request) =>
            tokens.TryGetValue(TokenOf(request), out var id) ? Read<Account>("accounts.json").FirstOrDefault(a => a.Id == id) : null;

        IResult Rejected() => Results.Json(new { error = "Сессия закончилась. Войдите снова." }, statusCode: 401);

        app.MapPost("/login", (LoginRequest request) =>
        {
            var account = Read<Account>("accounts.json").FirstOrDefault(a => a.Password == request.Password &&
                (string.Equals(a.Nick, request.Login, StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(a.Email, request.Login, StringComparison.OrdinalIgnoreCase)));
            if (account == null)
            {
                return Results.Json(new { error = "Неверный ник или пароль" }, statusCode: 401);
            }

            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            tokens[token] = account.Id;
            return Results.Ok(new { username = account.Nick, token });
        });

        app.MapGet("/session", (HttpRequest request) =>
            SignedIn(request) is Account account ? Results.Ok(new { username = account.Nick }) : Rejected());

        app.MapPost("/logout", (HttpRequest request) =>
        {
            tokens.TryRemove(TokenOf(request), out _);
            return Results.NoContent();
        });

        app.MapGet("/servers", (HttpRequest request) =>
            SignedIn(request) == null ? Rejected() : Results.Ok(Read<Server>("servers.json").Select(s => new { s.Id, s.Name })));

        app.MapGet("/servers/status", (HttpRequest request) =>
            SignedIn(request) == null
                ? Rejected()
                : Results.Ok(Read<Server>("servers.json").ToDictionary(s => s.Id, s => new { s.Online, s.Players })));

        return app;
    }

    private record Account(int Id, string Nick, string Email, string Password);

    private record Server(int Id, string Name, bool Online, int Players);

    private record LoginRequest(string Login, string Password);
}
