#pragma warning disable 1591

namespace MiriZa {
    
    
    /// <summary>
    /// ShellWindow
    /// </summary>
    public class ShellWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        private readonly MiriZa.Services.IAuthService _auth = MiriZa.Services.AppConfig.CreateAuthService();
        
        private System.Windows.Controls.ContentControl _activeHost;
        
        private MiriZa.Views.ServersView _serversView;
        
        private System.Windows.UIElement _beforeSettings;
        
        private MiriZa.Services.Session _session;
        
        private System.DateTime _lastAccountRefresh = System.DateTime.UtcNow;
        
        #line 15 "..\..\ShellWindow.xaml"
        internal System.Windows.Controls.Grid RootLayer;
        
        #line default
        #line hidden
        
        
        #line 28 "..\..\ShellWindow.xaml"
        internal System.Windows.Controls.Border UserChip;
        
        #line default
        #line hidden
        
        
        #line 29 "..\..\ShellWindow.xaml"
        internal System.Windows.Controls.TextBlock UserInitial;
        
        #line default
        #line hidden
        
        
        #line 31 "..\..\ShellWindow.xaml"
        internal System.Windows.Controls.TextBlock UserNameText;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\ShellWindow.xaml"
        internal System.Windows.Controls.Button SiteButton;
        
        #line default
        #line hidden
        
        
        #line 65 "..\..\ShellWindow.xaml"
        internal System.Windows.Controls.Button SettingsButton;
        
        #line default
        #line hidden
        
        
        #line 80 "..\..\ShellWindow.xaml"
        internal System.Windows.Controls.Button LogoutButton;
        
        #line default
        #line hidden
        
        
        #line 95 "..\..\ShellWindow.xaml"
        internal System.Windows.Controls.Button MinimizeButton;
        
        #line default
        #line hidden
        
        
        #line 110 "..\..\ShellWindow.xaml"
        internal System.Windows.Controls.Button CloseButton;
        
        #line default
        #line hidden
        
        
        #line 137 "..\..\ShellWindow.xaml"
        internal System.Windows.Controls.ContentControl HostA;
        
        #line default
        #line hidden
        
        
        #line 141 "..\..\ShellWindow.xaml"
        internal System.Windows.Controls.ContentControl HostB;
        
        #line default
        #line hidden
        
        
        #line 145 "..\..\ShellWindow.xaml"
        internal MiriZa.Controls.DialogHost DialogLayer;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// Имя учётной записи на сайте; пока вход не выполнен — null.
        /// </summary>
        public string UserName {
            get;
            private set;
        }
        
        internal MiriZa.Services.IAuthService Auth {
            get {
                return this._auth;
            }
        }
        
        internal MiriZa.Services.Session CurrentSession {
            get {
                return this._session;
            }
        }
        
        public ShellWindow() {
            this.InitializeComponent();
            this._activeHost = this.HostA;
            this.Activated += this.OnWindowActivated;
            MiriZa.Services.Session saved = MiriZa.Services.SessionStore.Load();
            if (((saved != null) 
                        && (MiriZa.Services.AppConfig.UseTestAuth == false))) {
                if ((string.IsNullOrEmpty(saved.SessionToken) == true)) {
                    MiriZa.Services.SessionStore.Clear();
                    saved = null;
                }
            }
            if ((saved != null)) {
                this._session = saved;
                this.ApplyUser(saved.Username);
                this.Navigate(this.GetServersView(), false);
                this.Loaded += async delegate (object sender, System.Windows.RoutedEventArgs e) {
                    await this.ValidateStoredSessionAsync(saved);
                };
                return;
            }
            this.Navigate(new MiriZa.Views.AuthView(this, null), false);
        }
        
        internal async System.Threading.Tasks.Task ValidateStoredSessionAsync(MiriZa.Services.Session session) {
            MiriZa.Services.AuthResult validation = await this._auth.ValidateSessionAsync(session);
            if ((object.ReferenceEquals(this._session, session) == false)) {
                return;
            }
            if ((validation.Status == MiriZa.Services.ApiStatus.Rejected)) {
                this.SignOut(validation.Error);
                return;
            }
            if ((validation.Success 
                        && (validation.Username != session.Username))) {
                this.UpdateSession(validation.Username);
            }
        }
        
        internal void OnLoggedIn(MiriZa.Services.AuthResult result) {
            this._session = new MiriZa.Services.Session();
            this._session.Username = result.Username;
            this._session.SessionToken = result.SessionToken;
            MiriZa.Services.SessionStore.Save(result.Username, result.SessionToken);
            this.ApplyUser(result.Username);
            this.Navigate(this.GetServersView(), true);
        }
        
        internal void UpdateSession(string username) {
            if (((this._session == null) 
                        || (string.IsNullOrWhiteSpace(username) == true))) {
                return;
            }
            if ((username == this._session.Username)) {
                return;
            }
            this._session.Username = username;
            MiriZa.Services.SessionStore.Save(username, this._session.SessionToken);
            this.ApplyUser(username);
        }
        
        internal void SignOut(string error) {
            if ((this._session == null)) {
                return;
            }
            MiriZa.Services.Session ended = this._session;
            this._session = null;
            MiriZa.Services.SessionStore.Clear();
            if ((error == null)) {
                this._auth.LogoutAsync(ended);
            }
            this.ApplyUser(null);
            this._serversView = null;
            this._beforeSettings = null;
            this.Navigate(new MiriZa.Views.AuthView(this, error), true);
        }
        
        internal void ShowServers() {
            if ((this._session != null)) {
                this.Navigate(this.GetServersView(), true);
            }
        }
        
        internal void ShowServer(MiriZa.Services.ServerInfo server) {
            if ((this._session != null)) {
                this.Navigate(new MiriZa.Views.ServerView(this, server), true);
            }
        }
        
        private void OnWindowActivated(object sender, System.EventArgs e) {
            if (((this._session == null) 
                        || (this.DialogLayer.IsOpen == true))) {
                return;
            }
            if (((System.DateTime.UtcNow - this._lastAccountRefresh).TotalSeconds < 5)) {
                return;
            }
            this._lastAccountRefresh = System.DateTime.UtcNow;
            MiriZa.Views.ServersView serversView = (this._activeHost.Content as MiriZa.Views.ServersView);
            if ((serversView != null)) {
                serversView.RefreshQuietly();
            }
            MiriZa.Views.ServerView serverView = (this._activeHost.Content as MiriZa.Views.ServerView);
            if ((serverView != null)) {
                serverView.RefreshAccountQuietly();
            }
        }
        
        internal void ShowPrevious() {
            if ((this._session == null)) {
                return;
            }
            System.Windows.UIElement previous = this._beforeSettings;
            this._beforeSettings = null;
            this.Navigate(previous ?? this.GetServersView(), true);
        }
        
        private MiriZa.Views.ServersView GetServersView() {
            return (this._serversView ?? (this._serversView = new MiriZa.Views.ServersView(this)));
        }
        
        private void ApplyUser(string userName) {
            this.UserName = userName;
            bool signedIn = (string.IsNullOrEmpty(userName) == false);
            this.UserNameText.Text = (userName ?? "");
            this.UserInitial.Text = (signedIn ? userName.Substring(0, 1).ToUpperInvariant() : "");
            System.Windows.Visibility visibility = (signedIn ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            this.UserChip.Visibility = visibility;
            this.SettingsButton.Visibility = visibility;
            this.LogoutButton.Visibility = visibility;
        }
        
        private void Navigate(System.Windows.UIElement view, bool animate) {
            if ((this._activeHost.Content == view)) {
                return;
            }
            System.Windows.Controls.ContentControl from = this._activeHost;
            System.Windows.Controls.ContentControl incoming = (ReferenceEquals(from, this.HostA) ? this.HostB : this.HostA);
            incoming.Content = view;
            incoming.Visibility = System.Windows.Visibility.Visible;
            incoming.IsHitTestVisible = true;
            from.IsHitTestVisible = false;
            this._activeHost = incoming;
            if ((animate == false)) {
                incoming.BeginAnimation(System.Windows.UIElement.OpacityProperty, null);
                incoming.Opacity = 1;
                from.BeginAnimation(System.Windows.UIElement.OpacityProperty, null);
                from.Opacity = 0;
                from.Visibility = System.Windows.Visibility.Collapsed;
                from.Content = null;
                return;
            }
            System.Windows.Duration duration = ((System.Windows.Duration)(this.FindResource("DurationNormal")));
            System.Windows.Media.Animation.IEasingFunction ease = ((System.Windows.Media.Animation.IEasingFunction)(this.FindResource("EaseInOut")));
            incoming.BeginAnimation(System.Windows.UIElement.OpacityProperty, new System.Windows.Media.Animation.DoubleAnimation(1, duration) {
                    EasingFunction = ease});
            System.Windows.Media.Animation.DoubleAnimation fadeOut = new System.Windows.Media.Animation.DoubleAnimation(0, duration);
            fadeOut.EasingFunction = ease;
            fadeOut.Completed += delegate (object s, System.EventArgs e) {
                if ((ReferenceEquals(this._activeHost, from) == true)) {
                    return;
                }
                from.Visibility = System.Windows.Visibility.Collapsed;
                from.Content = null;
            };
            from.BeginAnimation(System.Windows.UIElement.OpacityProperty, fadeOut);
        }
        
        internal System.Threading.Tasks.Task<bool> ShowMessageAsync(string title, string text, MiriZa.Controls.DialogKind kind = MiriZa.Controls.DialogKind.Info, string okText = "Понятно", string cancelText = null) {
            return this.DialogLayer.ShowMessageAsync(title, text, kind, okText, cancelText);
        }
        
        public void ShowError(string title, string text) {
            this.DialogLayer.ShowMessageAsync(title, text, Controls.DialogKind.Error);
        }
        
        /// <summary>
        /// Открывает ссылку во внешнем браузере.
        /// </summary>
        internal void OpenUrl(string url) {
            try {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) {UseShellExecute = true});
            }
            catch (System.Exception ) {
                this.ShowError("Не удалось открыть ссылку", ("Откройте адрес в браузере вручную: " + url));
            }
        }
        
        /// <summary>
        /// Поднимает уже запущенный лаунчер вместо запуска второго экземпляра.
        /// </summary>
        public void BringToFront() {
            if ((this.WindowState == System.Windows.WindowState.Minimized)) {
                this.WindowState = System.Windows.WindowState.Normal;
            }
            this.Show();
            this.Activate();
            this.Topmost = true;
            this.Topmost = false;
        }
        
        private void OnSiteClick(object sender, System.Windows.RoutedEventArgs e) {
            this.OpenUrl("https://calraro.ru");
        }
        
        private void OnSettingsClick(object sender, System.Windows.RoutedEventArgs e) {
            if (((this.UserName == null) 
                        || (this._activeHost.Content is MiriZa.Views.SettingsView))) {
                return;
            }
            this._beforeSettings = (this._activeHost.Content as System.Windows.UIElement);
            this.Navigate(new MiriZa.Views.SettingsView(this), true);
        }
        
        private async void OnLogoutClick(object sender, System.Windows.RoutedEventArgs e) {
            if (((this.UserName == null) 
                        || (this.DialogLayer.IsOpen == true))) {
                return;
            }
            bool confirmed = await this.ShowMessageAsync("Выйти из аккаунта?", "Лаунчер забудет сохранённый вход. Чтобы играть, нужно будет снова ввести email или ник и пароль.", MiriZa.Controls.DialogKind.Info, "Выйти", "Отмена");
            if ((confirmed == false)) {
                return;
            }
            this.SignOut(null);
        }
        
        private void OnMinimizeClick(object sender, System.Windows.RoutedEventArgs e) {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        
        private void OnCloseClick(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.11.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/MiriZa;component/shellwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\ShellWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.11.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        /// <summary>
        /// Connect
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.11.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.RootLayer = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.UserChip = ((System.Windows.Controls.Border)(target));
            return;
            case 3:
            this.UserInitial = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 4:
            this.UserNameText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.SiteButton = ((System.Windows.Controls.Button)(target));
            
            #line 36 "..\..\ShellWindow.xaml"
            this.SiteButton.Click += new System.Windows.RoutedEventHandler(this.OnSiteClick);
            
            #line default
            #line hidden
            return;
            case 6:
            this.SettingsButton = ((System.Windows.Controls.Button)(target));
            
            #line 65 "..\..\ShellWindow.xaml"
            this.SettingsButton.Click += new System.Windows.RoutedEventHandler(this.OnSettingsClick);
            
            #line default
            #line hidden
            return;
            case 7:
            this.LogoutButton = ((System.Windows.Controls.Button)(target));
            
            #line 80 "..\..\ShellWindow.xaml"
            this.LogoutButton.Click += new System.Windows.RoutedEventHandler(this.OnLogoutClick);
            
            #line default
            #line hidden
            return;
            case 8:
            this.MinimizeButton = ((System.Windows.Controls.Button)(target));
            
            #line 95 "..\..\ShellWindow.xaml"
            this.MinimizeButton.Click += new System.Windows.RoutedEventHandler(this.OnMinimizeClick);
            
            #line default
            #line hidden
            return;
            case 9:
            this.CloseButton = ((System.Windows.Controls.Button)(target));
            
            #line 110 "..\..\ShellWindow.xaml"
            this.CloseButton.Click += new System.Windows.RoutedEventHandler(this.OnCloseClick);
            
            #line default
            #line hidden
            return;
            case 10:
            this.HostA = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 11:
            this.HostB = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 12:
            this.DialogLayer = ((MiriZa.Controls.DialogHost)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
