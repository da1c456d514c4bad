/*
 * Builds the auth service on a base address: MIRIZA_API when it is set and non-empty, otherwise
 * the built-in site API. The variable is read at each call.
 */
using System;

namespace MiriZa.Services
{
    public static class AppConfig
    {
        private const string SiteApi = "https://calraro.ru/api/launcher/";

        // MIRIZA_API — адрес другого API, например тестового сервера stubs/SiteApi.
        private static string TestApi => Environment.GetEnvironmentVariable("MIRIZA_API");

        public static bool UseTestAuth => !string.IsNullOrEmpty(TestApi);

        public static IAuthService CreateAuthService()
        {
            return new HttpAuthService(new Uri(UseTestAuth ? TestApi : SiteApi));
        }
    }
}
