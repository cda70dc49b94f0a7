/*
 * Starts the desktop client as a single instance. Main claims a named mutex, sets up
 * log4net-backed logging, and runs the app with a main window that starts hidden and minimized.
 * OnStartup then subscribes a fatal-error logger and shows a splash form while localization loads,
 * keeping it visible for a minimum time. The logger is created in OnStartup, so the exception
 * handlers and OnExit rely on startup having run first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Vellelia.CWSI.Client.ViewModel;
using Vellelia.CWSI.Infrastructure.Logging;
using Vellelia.Common.Localization;
using CommonServiceLocator;
using Vellelia.CWSI.Domain.CommonApi.Interfaces;
using Vellelia.CWSI.Infrastructure.Logging.Log4Net;
using ILogger = Vellelia.CWSI.Domain.CommonApi.Interfaces.ICWSILogger;
using System.Windows.Forms;

namespace Vellelia.CWSI.Client
{
  public partial class App
  {

    #region Fields

    private static readonly Mutex AppMutex = new Mutex(true, "{3A430C5F-A9AA-4FE6-9CF2-AEA9D5C2F57E}");
    private ILogger _log;

    #endregion Fields

    #region Constructor

    public App()
    {
      InitializeComponent();
    }

    #endregion Constructor

    #region Methods
    [STAThread]
    private static void Main()
    {
      // A zero timeout makes WaitOne return at once. When another process holds the mutex it
      // returns false, and this instance exits without showing anything.
      if (!AppMutex.WaitOne(TimeSpan.Zero, true))
      {

        return;
      }

      // setup the logging
      LoggerFactory.SetFactoryMethod(type => new CWSILogger(type));
      // Logging must be configured before App is constructed, because OnStartup asks LoggerFactory
      // for a logger.
      log4net.Config.XmlConfigurator.Configure();

      var app = new App();
      var mainWindow = new Vellelia.CWSI.Client.View.MainWindow
      {
        Visibility = Visibility.Hidden,
        WindowState = WindowState.Minimized
      };

      try
      {
        app.Run(mainWindow);
      }
      finally
      {
        // I use a mutex to allow only one instance of the application at a time
        AppMutex.ReleaseMutex();
      }
    }

    protected override void OnStartup(StartupEventArgs e)
    {
      AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;

      _log = LoggerFactory.GetLogger(typeof(App));

      _log.Info("Starting CWSI");
      
      //Splash-screen thingy
      Initialize(3000);

      base.OnStartup(e);
    }

    protected override void OnExit(ExitEventArgs e)
    {
      _log.Info("Shutdown CWSI");
      ViewModelLocator.Cleanup();
      base.OnExit(e);
    }

    private void Initialize(int milliseconds)
    {
      //Load our resource stream
      var resourceInfo = GetResourceStream(new Uri("/Resources/CWSI-about.png", UriKind.Relative));

      // Show the splash screen
      var splash = new global::System.Windows.Forms.Form
      {
        FormBorderStyle = FormBorderStyle.None,
        ShowInTaskbar = false,
        StartPosition = FormStartPosition.CenterScreen
      };

      if (resourceInfo != null)
      {
        System.Drawing.Image image = global::System.Drawing.Image.FromStream(resourceInfo.Stream);
        splash.BackgroundImage = image;
        splash.Width = image.Width;
        splash.Height = image.Height;
      }

      // Show and time it.
      var timer = Stopwatch.StartNew();
      splash.Show();

      // Hands the splash form to the device-settings service from the service locator while the
      // form is still shown.
      ServiceLocator.Current.GetInstance<IFcIntfDeviceSettings>().Form = splash;

      var clientSettings = ServiceLocator.Current.GetInstance<IClientSettings>();

      try
      {
        LocalizationManager.Default.LanguageFileType = LanguageFileType.PO;
        LocalizationManager.Default.LanguageFilesPath = @".\locale";
        LocalizationManager.Default.StringFormatter = StringFormatter.CSharp;
        // Picks the language whose code matches the client setting. If no language matches,
        // FirstOrDefault assigns null. Any failure here is logged and startup continues.
        LocalizationManager.Default.CurrentLanguage =
          LocalizationManager.Default.Languages
            .FirstOrDefault(x => x.LanguageCode == clientSettings.Language);
      }
      catch (Exception e)
      {
        _log.Error("Error while loading language files. Exception:" + e);
      }

      // Ensure the splash is visible for at least the specified time
      timer.Stop();
      // Tops up the display time. If loading took 1200 ms of the 3000, it sleeps the remaining
      // 1800 ms; past 3000 ms it does not sleep.
      if (timer.ElapsedMilliseconds < milliseconds)
      {
        Thread.Sleep(milliseconds - (Int32)timer.ElapsedMilliseconds);
      }

      splash.Visible = false;
    }

    private void CurrentDomainOnUnhandledException(Object sender, UnhandledExceptionEventArgs e)
    {
      // Yields null when the thrown object is not an Exception.
      _log.Fatal(e.ExceptionObject as Exception);
    }

    private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
      _log.Fatal(e.Exception);
      // Leaving Handled false lets the exception keep propagating after it is logged.
      e.Handled = false;
    }

    #endregion Methods
  }
}
