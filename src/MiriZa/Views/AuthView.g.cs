#pragma warning disable 1591

namespace MiriZa.Views {
    
    
    /// <summary>
    /// AuthView
    /// </summary>
    public class AuthView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private readonly MiriZa.ShellWindow _shell;
        
        private readonly MiriZa.Services.IAuthService _auth;
        
        private bool _busy;
        
        #line 49 "..\..\..\Views\AuthView.xaml"
        internal System.Windows.Controls.TextBox LoginBox;
        
        #line default
        #line hidden
        
        
        #line 54 "..\..\..\Views\AuthView.xaml"
        internal System.Windows.Controls.PasswordBox PasswordInputBox;
        
        #line default
        #line hidden
        
        
        #line 58 "..\..\..\Views\AuthView.xaml"
        internal System.Windows.Controls.Border ErrorPanel;
        
        #line default
        #line hidden
        
        
        #line 62 "..\..\..\Views\AuthView.xaml"
        internal System.Windows.Controls.TextBlock ErrorText;
        
        #line default
        #line hidden
        
        
        #line 69 "..\..\..\Views\AuthView.xaml"
        internal System.Windows.Controls.Button LoginButton;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        public AuthView(MiriZa.ShellWindow shell, string initialError) {
            this.InitializeComponent();
            this._shell = shell;
            this._auth = shell.Auth;
            this.Loaded += delegate (object s, System.Windows.RoutedEventArgs e) {
                if ((string.IsNullOrWhiteSpace(initialError) == false)) {
                    this.ShowError(initialError);
                }
                this.LoginBox.Focus();
            };
        }
        
        private void OnInputKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if ((e.Key != System.Windows.Input.Key.Return)) {
                return;
            }
            e.Handled = true;
            this.SubmitAsync();
        }
        
        private void OnLoginClick(object sender, System.Windows.RoutedEventArgs e) {
            this.SubmitAsync();
        }
        
        private async void SubmitAsync() {
            if (this._busy) {
                return;
            }
            string username = this.LoginBox.Text.Trim();
            string password = this.PasswordInputBox.Password;
            if (((username.Length == 0) 
                        || (password.Length == 0))) {
                this.ShowError("Введите ник и пароль TALRINIA Игры");
                return;
            }
            this.SetBusy(true);
            MiriZa.Services.AuthResult result;
            try {
                result = await this._auth.LoginAsync(username, password);
            }
            catch (System.Exception ) {
                result = Services.AuthResult.Unavailable("Не удалось выполнить вход. Попробуйте ещё раз.", false);
            }
            this.SetBusy(false);
            if ((result.Success == false)) {
                this.ShowError((string.IsNullOrWhiteSpace(result.Error) ? "Неверный ник или пароль TALRINIA Игры" : result.Error));
                this.PasswordInputBox.Clear();
                this.PasswordInputBox.Focus();
                return;
            }
            this.PasswordInputBox.Clear();
            this._shell.OnLoggedIn(result);
        }
        
        private void SetBusy(bool busy) {
            this._busy = busy;
            this.LoginButton.IsEnabled = (busy == false);
            this.LoginButton.Content = (busy ? "Входим…" : "Войти");
            this.LoginBox.IsEnabled = (busy == false);
            this.PasswordInputBox.IsEnabled = (busy == false);
        }
        
        private void ShowError(string text) {
            this.ErrorText.Text = text;
            this.ErrorPanel.Visibility = System.Windows.Visibility.Visible;
            this.ErrorPanel.BeginAnimation(System.Windows.UIElement.OpacityProperty, new System.Windows.Media.Animation.DoubleAnimation(0, 1, ((System.Windows.Duration)(this.FindResource("DurationNormal")))));
        }
        
        private void OnSiteLinkClick(object sender, System.Windows.RoutedEventArgs e) {
            this._shell.OpenUrl("https://calraro.ru");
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
            System.Uri resourceLocater = new System.Uri("/MiriZa;component/views/authview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\AuthView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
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
            this.LoginBox = ((System.Windows.Controls.TextBox)(target));
            
            #line 49 "..\..\..\Views\AuthView.xaml"
            this.LoginBox.KeyDown += new System.Windows.Input.KeyEventHandler(this.OnInputKeyDown);
            
            #line default
            #line hidden
            return;
            case 2:
            this.PasswordInputBox = ((System.Windows.Controls.PasswordBox)(target));
            
            #line 54 "..\..\..\Views\AuthView.xaml"
            this.PasswordInputBox.KeyDown += new System.Windows.Input.KeyEventHandler(this.OnInputKeyDown);
            
            #line default
            #line hidden
            return;
            case 3:
            this.ErrorPanel = ((System.Windows.Controls.Border)(target));
            return;
            case 4:
            this.ErrorText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.LoginButton = ((System.Windows.Controls.Button)(target));
            
            #line 69 "..\..\..\Views\AuthView.xaml"
            this.LoginButton.Click += new System.Windows.RoutedEventHandler(this.OnLoginClick);
            
            #line default
            #line hidden
            return;
            case 6:
            
            #line 80 "..\..\..\Views\AuthView.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnSiteLinkClick);
            
            #line default
            #line hidden
            return;
            case 7:
            
            #line 89 "..\..\..\Views\AuthView.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnSiteLinkClick);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
