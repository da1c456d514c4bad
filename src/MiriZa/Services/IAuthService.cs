using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiriZa.Services
{
    // API лаунчера на сайте: вход, сессия и серверы.
    public interface IAuthService
    {
        Task<AuthResult> LoginAsync(string username, string password);

        Task<AuthResult> ValidateSessionAsync(Session session);

        Task LogoutAsync(Session session);

        Task<ApiResult<List<ServerInfo>>> GetServersAsync(Session session);

        // Статусы по Id сервера.
        Task<ApiResult<Dictionary<int, ServerStatus>>> GetStatusesAsync(Session session);
    }
}
