using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Reactive;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ConnectCenter.Launcher.Wpf.Properties;
using H.NotifyIcon;
using ReactiveUI;
using Evvovik.Connect.Logging.Frontend.Library;
using Evvovik.Connect.Logging.Interfaces;
using TelraRo;

namespace ConnectCenter.Launcher.Wpf
{
    public class App : Application
    {
        private const string ProcessName = "BraviLio";

        private static readonly IClassLogger Log = LoggerFactory.GetClassLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        // Named mutex to ensure only one application instance runs.
        private static readonly Mutex InstanceMutex = new Mutex(true, ProcessName);

        private TaskbarIcon _icon;

        private Startup _framework;

        /// <summary>
        /// <see cref="ReactiveCommand" /> to exit the application.
        /// </summary>
        /// <value>
        /// <see cref="ReactiveCommand" /> to exit the application.
        /// </value>
        private ReactiveCommand<object, Unit> ContextMenuQuitCommand { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            DispatcherUnhandledException += OnDispatcherUnhandledException;

            if (alreadyRunning())
            {
                var errorMessage = "BraviLio is already running.";
                Log.Log.Warn(errorMessage);
                Shutdown(0);
                return;
            }

            try
            {
                InitializeTaskbarIcon();

                _framework = new Startup();

                // Start the local services.
                _framework.Start(ProcessName);
            }
            catch (Exception ex)
            {
                Log.Log.Error("Unhandled exeption: " + ex);
                Shutdown(1);
            }
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs eventArgs)
        {
            Log.Log.Error("An unhandled exception occured in the current AppDomain. Exception=" + eventArgs.Exception);
            eventArgs.Handled = true;
        }

        private bool alreadyRunning()
        {
            // If we can grant mutex ownership immediately, this is the first instance otherwise it is a subsequent instance.
            if (InstanceMutex.WaitOne(TimeSpan.Zero, true))
            {
                return false;
            }

            // Another instance is already running.
            return true;
        }

        private void InitializeTaskbarIcon()
        {
            _icon = new TaskbarIcon { Icon = new Icon("images/BraviLio.ico") };
            // H.NotifyIcon shows an icon created in code only once it is forced to.
            _icon.ForceCreate(false);

            _icon.ContextMenu = CreateContextMenu();
        }

        /// <summary>
        /// Creates the <see cref="ContextMenu" />.
        /// </summary>
        internal ContextMenu CreateContextMenu()
        {
            var quitCommand = ReactiveCommand.Create<object>(ContextMenuQuitClicked);
            ContextMenuQuitCommand = quitCommand;

            var contextMenu = new ContextMenu
            {
                Items =
                {
                    new MenuItem
                    {
                        Command = ContextMenuQuitCommand,
                        Header = Strings.ButtonCaptionQuit + "   BraviLio"
                    }
                }
            };

            return contextMenu;
        }

        internal void ContextMenuQuitClicked(object parameter)
        {
            _framework.Stop();
            Current.Shutdown();
        }

        /// <summary>
        ///     Application Entry Point.
        /// </summary>
        [STAThread]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            var app = new App();
            app.Run();
        }
    }
}
