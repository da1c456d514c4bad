namespace MiriZa.Services
{
    // Вход на сайт: ник и токен сессии, которым подписаны запросы.
    public class Session
    {
        public string Username { get; set; }

        public string SessionToken { get; set; }
    }
}
