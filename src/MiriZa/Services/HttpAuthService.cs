/*
 * Talks to the launcher API over HTTP, with each public call being one request through SendAsync.
 * SendAsync adds the Bearer token and the JSON body, sends the request, and folds the outcome into
 * an ApiResult of Ok, Rejected or Unavailable. Login and session checks read the shared Answer
 * shape and pass through ToAuthResult. One HttpClient holding the base address is reused for every
 * request.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace MiriZa.Services
{
    // API лаунчера на сайте по HTTP: JSON, после входа — токен в заголовке Authorization.
    public class HttpAuthService : IAuthService
    {
        private const string RejectedText = "Сайт отклонил вход. Войдите снова.";
        private const string UnavailableText = "Сайт не отвечает. Проверьте подключение к интернету и попробуйте ещё раз.";

        /// <summary>
        /// Web defaults give camelCase names and case-insensitive reading. So the anonymous body
        /// goes out as login and password, and Answer is filled from username, token and error.
        /// </summary>
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        private readonly HttpClient _http;

        public HttpAuthService(Uri baseAddress)
        {
            // Paths are relative, so the base address needs a trailing slash or its last segment
            // is replaced. A request that takes over 15 seconds ends in TaskCanceledException,
            // which is reported as Unavailable.
            _http = new HttpClient { BaseAddress = baseAddress, Timeout = TimeSpan.FromSeconds(15) };
        }

        public async Task<AuthResult> LoginAsync(string username, string password)
        {
            // There is no session, so no Authorization header is sent and the token must come from
            // the response.
            return ToAuthResult(await SendAsync<Answer>(HttpMethod.Post, "login", null, new { login = username, password }), null);
        }

        public async Task<AuthResult> ValidateSessionAsync(Session session)
        {
            // The current token is the fallback, so a session check that returns only the name
            // keeps the same token.
            return ToAuthResult(await SendAsync<Answer>(HttpMethod.Get, "session", session), session.SessionToken);
        }

        public Task LogoutAsync(Session session)
        {
            return SendAsync<Answer>(HttpMethod.Post, "logout", session);
        }

        public Task<ApiResult<List<ServerInfo>>> GetServersAsync(Session session)
        {
            return SendAsync<List<ServerInfo>>(HttpMethod.Get, "servers", session);
        }

        public Task<ApiResult<Dictionary<int, ServerStatus>>> GetStatusesAsync(Session session)
        {
            return SendAsync<Dictionary<int, ServerStatus>>(HttpMethod.Get, "servers/status", session);
        }

        // 2xx — Ok, 401 и 403 — Rejected, всё прочее — Unavailable.
        private async Task<ApiResult<T>> SendAsync<T>(HttpMethod method, string path, Session session, object body = null)
        {
            var request = new HttpRequestMessage(method, path);

            if (session != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", session.SessionToken);
            }

            if (body != null)
            {
                request.Content = JsonContent.Create(body, options: Json);
            }

            try
            {
                using (var response = await _http.SendAsync(request))
                {
                    // The body is read before the status checks so that a rejection can carry the
                    // site's own error text.
                    var text = await response.Content.ReadAsStringAsync();

                    if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        return new ApiResult<T> { Status = ApiStatus.Rejected, Error = ErrorOf(text) ?? RejectedText };
                    }

                    if (!response.IsSuccessStatusCode)
                    {
                        return new ApiResult<T> { Status = ApiStatus.Unavailable, Error = UnavailableText };
                    }

                    // A 204 leaves Data at its default. Any other 2xx must be valid JSON for T; an
                    // empty or malformed body throws JsonException, which the catch turns into
                    // Unavailable.
                    var data = response.StatusCode == HttpStatusCode.NoContent ? default : JsonSerializer.Deserialize<T>(text, Json);
                    return new ApiResult<T> { Status = ApiStatus.Ok, Data = data };
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is JsonException)
            {
                return new ApiResult<T> { Status = ApiStatus.Unavailable, Error = UnavailableText };
            }
        }

        /// <summary>
        /// Returns null when the body is not JSON or has no error field, so the caller falls back
        /// to the fixed rejection text.
        /// </summary>
        private static string ErrorOf(string text)
        {
            try
            {
                return JsonSerializer.Deserialize<Answer>(text, Json)?.Error;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static AuthResult ToAuthResult(ApiResult<Answer> result, string token)
        {
            if (!result.Success)
            {
                return AuthResult.Unavailable(result.Error, result.Status == ApiStatus.Rejected);
            }

            return new AuthResult { Status = ApiStatus.Ok, Username = result.Data.Username, SessionToken = result.Data.Token ?? token };
        }

        // Ответ сайта на вход и проверку сессии, или его ошибка.
        private class Answer
        {
            public string Username { get; set; }

            public string Token { get; set; }

            public string Error { get; set; }
        }
    }
}
