namespace MiriZa.Services
{
    // Ответ на вход или проверку сессии.
    public class AuthResult
    {
        public ApiStatus Status { get; set; }

        public bool Success => Status == ApiStatus.Ok;

        public string Username { get; set; }

        public string SessionToken { get; set; }

        public string Error { get; set; }

        // Неудача: отказ сайта, если rejected, иначе сайт недоступен.
        public static AuthResult Unavailable(string error, bool rejected)
        {
            return new AuthResult { Status = rejected ? ApiStatus.Rejected : ApiStatus.Unavailable, Error = error };
        }
    }
}
