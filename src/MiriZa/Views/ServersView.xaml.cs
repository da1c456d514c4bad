using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MiriZa.Controls;
using MiriZa.Services;

namespace MiriZa.Views
{
    // Главный раздел: сетка карточек всех серверов.
    public partial class ServersView : UserControl
    {
        private readonly ShellWindow _shell;

        // Живые карточки — по ним идёт опрос состояния.
        private readonly List<ServerCard> _cards = new List<ServerCard>();

        private readonly DispatcherTimer _statusTimer;
        private bool _pollingStatuses;
        private bool _loadedOnce;
        private bool _loading;

        public ServersView(ShellWindow shell)
        {
            InitializeComponent();
            _shell = shell;

            // Опрос не начинается сразу — сначала загружается список: без имён
            // серверов опросить их всё равно нечего.
            _statusTimer = new DispatcherTimer { Interval = System.TimeSpan.FromSeconds(10) };
            _statusTimer.Tick += (s, e) => { PollStatuses(); };

            Loaded += OnLoaded;
            // Loaded can fire again when the view is shown again. It restarts the timer that this
            // handler stops.
            Unloaded += (s, e) => _statusTimer.Stop();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // This starts before any cards exist; until then PollStatuses returns without a
            // request.
            _statusTimer.Start();

            // При возврате из серверного раздела данные уже на месте — только
            // обновляется состояние серверов, без «Загружаем список…».
            if (_loadedOnce)
            {
                // The poll that ApplyServers starts later is skipped while this one is still
                // running.
                PollStatuses();
                RefreshQuietly();
            }
            else
            {
                ReloadAsync();
            }
        }

        // Фоновое обновление сетки — без индикатора загрузки, без сообщений об ошибках,
        // без смены заголовка. Сетка перестраивается только при реальных
        // изменениях, чтобы не мигала при каждом обновлении.
        internal async void RefreshQuietly()
        {
            if (_loading || !_loadedOnce)
            {
                return;
            }

            // This shares _loading with ReloadAsync. A Refresh or Retry click while this runs
            // returns without loading, because the button stays enabled here.
            _loading = true;

            // The session is captured before the await so that a sign-in made meanwhile is not
            // signed out.
            var session = _shell.CurrentSession;
            var result = await _shell.Auth.GetServersAsync(session);

            // Reset before the result is checked, so a rejected or failed response still allows
            // the next load.
            _loading = false;

            if (result.Status == ApiStatus.Rejected)
            {
                if (ReferenceEquals(_shell.CurrentSession, session))  // не выйти в новом входе
                {
                    _shell.SignOut(result.Error);
                }

                return;
            }

            // Тихое обновление: сбой не должен поднимать тревогу
            // посреди работы.
            if (result.Success)
            {
                ApplyServers(result.Data);
            }
        }

        private void OnRefreshClick(object sender, RoutedEventArgs e)
        {
            // «Повторить» и «Обновить»: полноценная загрузка с показом состояния.
            ReloadAsync();
        }

        // Начальная или повторная загрузка с видимым показом состояния.
        private async void ReloadAsync()
        {
            if (_loading)
            {
                return;
            }

            _loading = true;
            // Set before the request, so even a failed first load sends later returns to the view
            // through the quiet path.
            _loadedOnce = true;
            RefreshButton.IsEnabled = false;

            await LoadServersAsync();

            _loading = false;
            RefreshButton.IsEnabled = true;
        }

        private async Task LoadServersAsync()
        {
            ShowPanel(LoadingPanel);
            SubtitleText.Text = "Загружаем список…";

            var session = _shell.CurrentSession;
            var result = await _shell.Auth.GetServersAsync(session);

            if (result.Status == ApiStatus.Rejected)
            {
                if (ReferenceEquals(_shell.CurrentSession, session))  // не выйти в новом входе
                {
                    _shell.SignOut(result.Error);
                }

                return;
            }

            if (!result.Success)
            {
                // With no cards, PollStatuses returns at once, and the next successful load always
                // rebuilds.
                _cards.Clear();
                ServersList.Children.Clear();
                ErrorDetails.Text = result.Error;
                SubtitleText.Text = "Список серверов недоступен";
                ShowPanel(ErrorPanel);
                return;
            }

            ApplyServers(result.Data);
        }

        // Сетка карточек. При том же наборе серверов карточки обновляются на
        // месте, иначе перестраиваются.
        private void ApplyServers(List<ServerInfo> servers)
        {
            // A set counts as the same only when every Id matches at the same position. A
            // reordered list is rebuilt, not updated in place.
            var sameSet = servers.Count == _cards.Count;

            for (int i = 0; sameSet && i < servers.Count; i++)
            {
                sameSet = _cards[i].Server.Id == servers[i].Id;
            }

            if (sameSet)
            {
                for (int i = 0; i < servers.Count; i++)
                {
                    _cards[i].Update(servers[i]);
                }
            }
            else
            {
                _cards.Clear();
                ServersList.Children.Clear();

                foreach (var server in servers)
                {
                    var card = new ServerCard(server);
                    card.Activated += OnCardActivated;
                    _cards.Add(card);
                    ServersList.Children.Add(card);
                }
            }

            // An empty list shows the empty panel and starts no poll.
            if (_cards.Count == 0)
            {
                SubtitleText.Text = "Серверы появятся здесь, когда будут запущены";
                ShowPanel(EmptyPanel);
            }
            else
            {
                SubtitleText.Text = ServersCountText(_cards.Count);
                ShowPanel(ServersScroll);
                PollStatuses();  // сразу, не дожидаясь первого тика
            }
        }

        private void ShowPanel(UIElement panel)
        {
            foreach (UIElement element in new UIElement[] { ServersScroll, LoadingPanel, EmptyPanel, ErrorPanel })
            {
                // A panel outside this list leaves all four collapsed.
                element.Visibility = ReferenceEquals(element, panel) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private static string ServersCountText(int count)
        {
            // This follows Russian plural agreement. For example, 1 and 21 take the singular form,
            // 3 and 24 take the few form, and 11, 12, 112 and 0 take the many form.
            int mod100 = count % 100;
            int mod10 = count % 10;

            if (mod100 >= 11 && mod100 <= 14)
            {
                return "Доступно " + count + " серверов";
            }

            if (mod10 == 1)
            {
                return "Доступен " + count + " сервер";
            }

            if (mod10 >= 2 && mod10 <= 4)
            {
                return "Доступно " + count + " сервера";
            }

            return "Доступно " + count + " серверов";
        }

        private void OnCardActivated(object sender, System.EventArgs e)
        {
            // Только переход в раздел сервера.
            _shell.ShowServer(((ServerCard)sender).Server);
        }

        // ------------------------------------------------------------------
        // Онлайн-статус. Один запрос раз в несколько секунд обновляет все
        // карточки.
        // ------------------------------------------------------------------
        private async void PollStatuses()
        {
            if (_pollingStatuses || _cards.Count == 0)
            {
                return;
            }

            _pollingStatuses = true;

            var result = await _shell.Auth.GetStatusesAsync(_shell.CurrentSession);

            // Cleared before Success is checked, so a failed poll does not block the next tick.
            _pollingStatuses = false;

            if (!result.Success)
            {
                return;
            }

            // Карточки проверяются поштучно по снимку списка: пока шёл запрос,
            // набор карточек мог смениться.
            foreach (var card in _cards.ToArray())
            {
                ServerStatus status;
                // A server missing from the response gets a null status.
                card.SetStatus(result.Data.TryGetValue(card.Server.Id, out status) ? status : null);
            }
        }
    }
}
