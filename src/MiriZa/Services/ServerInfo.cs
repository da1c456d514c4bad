namespace MiriZa.Services
{
    // Сервер из списка сайта.
    public class ServerInfo
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
