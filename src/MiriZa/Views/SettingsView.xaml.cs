/*
 * Settings screen inside the shell window; its back button asks the shell to return to whichever
 * view was shown before.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiriZa.Views
{
    // Настройки лаунчера.
    public partial class SettingsView : UserControl
    {
        private readonly ShellWindow _shell;

        public SettingsView(ShellWindow shell)
        {
            InitializeComponent();
            _shell = shell;
        }

        private void OnBackClick(object sender, RoutedEventArgs e)
        {
            _shell.ShowPrevious();
        }
    }
}
