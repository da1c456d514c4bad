namespace MiriZa.Services
{
    // Чем закончился запрос к API сайта.
    public enum ApiStatus
    {
        Ok,
        // Сайт отказал: сессия закончилась или пароль не подошёл.
        Rejected,
        // Сайт не ответил или ответил непонятно.
        Unavailable
    }

    public class ApiResult<T>
    {
        public ApiStatus Status { get; set; }

        public bool Success => Status == ApiStatus.Ok;

        public string Error { get; set; }

        public T Data { get; set; }
    }
}
