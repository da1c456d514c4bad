using System.Windows;
using System.Windows.Controls;
using MiriZa.Services;

namespace MiriZa.Views
{
    // Раздел одного сервера.
    public partial class ServerView : UserControl
    {
        private readonly ShellWindow _shell;

        public ServerView(ShellWindow shell, ServerInfo server)
        {
            InitializeComponent();
            _shell = shell;
            NameText.Text = server.Name;
        }

        // Тихая проверка входа при возвращении в окно: сбой не поднимает тревогу.
        internal async void RefreshAccountQuietly()
        {
            var session = _shell.CurrentSession;
            var result = await _shell.Auth.ValidateSessionAsync(session);

            if (!ReferenceEquals(_shell.CurrentSession, session))  // не выйти в новом входе
            {
                return;
            }

            if (result.Status == ApiStatus.Rejected)
            {
                _shell.SignOut(result.Error);
            }
            else if (result.Success)
            {
                _shell.UpdateSession(result.Username);
            }
        }

        private void OnBackClick(object sender, RoutedEventArgs e)
        {
            _shell.ShowServers();
        }
    }
}
