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

        // Тихая проверка входа при возвращении в окно — та же, что для сохранённого входа при запуске:
        // отказ сайта — выход, новый ник — в шапку, сбой не поднимает тревогу.
        internal async void RefreshAccountQuietly()
        {
            await _shell.ValidateStoredSessionAsync(_shell.CurrentSession);
        }

        private void OnBackClick(object sender, RoutedEventArgs e)
        {
            _shell.ShowServers();
        }
    }
}
