/*
 * Shows one message over the window and gives the caller a task for the answer. ShowMessageAsync
 * fills in the texts, colours and buttons, makes the host visible and stores a fresh completion
 * source. The OK and cancel handlers both go through Answer, which hides the host and completes
 * that task. Only one message is pending at a time.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiriZa.Controls
{
    // Сообщение поверх всего окна. Задача завершается true по кнопке OK и false по отмене.
    public partial class DialogHost : UserControl
    {
        private TaskCompletionSource<bool> _answer;

        public DialogHost()
        {
            InitializeComponent();
        }

        public bool IsOpen => _answer != null;

        public Task<bool> ShowMessageAsync(string title, string text, DialogKind kind, string okText = "Понятно", string cancelText = null)
        {
            // Новое сообщение сменяет открытое — то считается отменённым.
            _answer?.TrySetResult(false);
            _answer = new TaskCompletionSource<bool>();

            TitleText.Text = title;
            MessageText.Text = text;
            DialogBox.BorderBrush = kind == DialogKind.Error ? Brushes.IndianRed : Brushes.SteelBlue;
            TitleText.Foreground = kind == DialogKind.Error ? Brushes.DarkRed : Brushes.Black;
            OkButton.Content = okText;
            CancelButton.Content = cancelText;
            // Без текста отмены кнопки отмены нет.
            CancelButton.Visibility = cancelText == null ? Visibility.Collapsed : Visibility.Visible;

            Visibility = Visibility.Visible;
            OkButton.Focus();
            return _answer.Task;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            Answer(true);
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Answer(false);
        }

        /// <summary>
        /// The field and the visibility are reset before SetResult because continuations may run
        /// inline. A continuation that opens the next message would otherwise have its new source
        /// and its visibility wiped.
        /// </summary>
        private void Answer(bool confirmed)
        {
            var answer = _answer;
            _answer = null;
            Visibility = Visibility.Collapsed;
            answer.SetResult(confirmed);
        }
    }
}
