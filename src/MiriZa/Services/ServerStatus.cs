/*
 * One server's online flag and player count from the status endpoint.
 */
namespace MiriZa.Services
{
    // Онлайн-статус сервера.
    public class ServerStatus
    {
        public bool Online { get; set; }

        public int Players { get; set; }
    }
}
