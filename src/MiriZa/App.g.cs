#pragma warning disable 1591

namespace MiriZa {
    
    
    /// <summary>
    /// App
    /// </summary>
    public class App : System.Windows.Application {
        
        private const string MutexName = "MiriZa.SingleInstance";
        
        private const string ActivateEventName = "MiriZa.Activate";
        
        private System.Threading.Mutex _instanceMutex;
        
        private System.Threading.EventWaitHandle _activateEvent;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// OnStartup
        /// </summary>
        protected override void OnStartup(System.Windows.StartupEventArgs e) {
            base.OnStartup(e);
            bool first;
            this._instanceMutex = new System.Threading.Mutex(true, App.MutexName, out first);
            if ((first == false)) {
                try {
                    using (System.Threading.EventWaitHandle duplicate = System.Threading.EventWaitHandle.OpenExisting(App.ActivateEventName)) {
                        duplicate.Set();
                    }
                }
                catch (System.Exception ) {
                }
                this._instanceMutex.Dispose();
                this._instanceMutex = null;
                this.Shutdown();
                return;
            }
            this.DispatcherUnhandledException += this.OnUnhandledException;
            MiriZa.ShellWindow window = new MiriZa.ShellWindow();
            this.MainWindow = window;
            window.Show();
            this.ListenForActivation(window);
        }
        
        private void ListenForActivation(MiriZa.ShellWindow window) {
            this._activateEvent = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset, App.ActivateEventName);
            System.Threading.Thread listener = new System.Threading.Thread(delegate () {
                    for (; ; ) {
                        try {
                            this._activateEvent.WaitOne();
                        }
                        catch (System.Exception ) {
                            break;
                        }
                        this.Dispatcher.BeginInvoke(new System.Action(window.BringToFront));
                    }
                });
            listener.IsBackground = true;
            listener.Name = "SingleInstanceListener";
            listener.Start();
        }
        
        private void OnUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {
            MiriZa.ShellWindow shell = this.MainWindow as MiriZa.ShellWindow;
            if (((shell != null) && shell.IsVisible)) {
                e.Handled = true;
                shell.ShowError("Непредвиденная ошибка", e.Exception.Message);
            }
        }
        
        protected override void OnExit(System.Windows.ExitEventArgs e) {
            if ((this._instanceMutex != null)) {
                try {
                    this._instanceMutex.ReleaseMutex();
                }
                catch (System.Exception ) {
                }
                this._instanceMutex.Dispose();
            }
            base.OnExit(e);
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
            System.Uri resourceLocater = new System.Uri("/MiriZa;component/app.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\App.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.11.0")]
        [global::System.STAThreadAttribute()]
        public static void Main() {
            MiriZa.App app = new MiriZa.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}

#pragma warning restore 1591
