/*
 * Drives the main window's connection commands and status tooltip on top of IConnectionHandler,
 * and delegates About, Help and Options to IWindowService. The connection state arrives through
 * the handler's ConnectionChanged, ReConnectChanged and UnhandledException events. Each refreshes
 * the tooltip where needed and raises InfoEvent with translated text. Whether Connect, Cancel and
 * Disconnect can execute depends on the local connecting flag and the handler's IsConnected.
 * UpdateConnectStatuses re-queries these conditions on the dispatcher after every change. With
 * AutoConnect set, a connect is queued at construction.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Vellelia.Common.Localization;
using Vellelia.CWSI.Domain.ClientApi;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;

namespace Vellelia.CWSI.Client.ViewModel
{
    public sealed class MainViewModel : LocalizedViewModel
    {
        private string _cwsiToolTip;
        private readonly IWindowService _windowService;
        private readonly IClientSettings _clientSettings;
        private readonly IConnectionHandler _connectionHandler;
        private readonly RelayCommand _connectRelayCommand;
        private readonly RelayCommand _disconnectRelayCommand;
        private readonly RelayCommand _cancelConnectRelayCommand;

        /// <summary>
        /// True only while ConnectExecute awaits the handler, or until a cancel clears it.
        /// </summary>
        private bool _connecting = false;

        public delegate void CWSIMessageBoxEventAction(object sender, DisplayCWSIEventArgs e);

        public event CWSIMessageBoxEventAction InfoEvent;

        /// <summary>
        /// The parameterless base call selects the shared default localization manager.
        /// </summary>
        public MainViewModel(IWindowService windowService, IClientSettings clientSettings, IConnectionHandler connectionHandler) : base()
        {
            if (connectionHandler == null)
            {
                throw new ArgumentNullException(nameof(connectionHandler));
            }

            if (clientSettings == null)
            {
                throw new ArgumentNullException(nameof(clientSettings));
            }

            if (windowService == null)
            {
                throw new ArgumentNullException(nameof(windowService));
            }

            _windowService = windowService;
            _clientSettings = clientSettings;
            _connectionHandler = connectionHandler;
            _connectionHandler.ConnectionChanged += ConnectionChanged;
            _connectionHandler.UnhandledException += UnhandledException;
            _connectionHandler.ReConnectChanged += ReConnectionChanged;

            // A language switch has to re-translate the tooltip, which is cached as text.
            LocalizationManager.LanguageChanged += OnLanguageChanged;

            ShowAbout = new RelayCommand(ShowAboutExecute);
            ShowHelp = new RelayCommand(ShowHelpExecute);
            ShowOptions = new RelayCommand(ShowOptionsExecute);
            _connectRelayCommand = new RelayCommand(ConnectExecute, CanConnect);
            _cancelConnectRelayCommand = new RelayCommand(CancelConnectExecute, CanCancelConnect);
            _disconnectRelayCommand = new RelayCommand(DisconnectExecute, CanDisconnect);
            ExitApplication = new RelayCommand(ExitApplicationExecute);

            // Sets the first tooltip and command states before any connection event arrives.
            UpdateToolTip();

            // Queued rather than called directly, so it runs after the constructor returns and
            // InfoEvent subscribers have had a chance to attach. Without Application.Current, the
            // calling thread's dispatcher is used.
            if (_clientSettings.AutoConnect)
            {
                (Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher).BeginInvoke(DispatcherPriority.Background, (Action)ConnectExecute);
            }
        }

        public ICommand ShowAbout { get; private set; }

        public ICommand ShowHelp { get; private set; }

        public ICommand ShowOptions { get; private set; }

        public ICommand Connect => _connectRelayCommand;

        public ICommand CancelConnect => _cancelConnectRelayCommand;

        public ICommand Disconnect => _disconnectRelayCommand;

        public ICommand ExitApplication { get; private set; }

        public string CWSIToolTip
        {
            get { return _cwsiToolTip; }
            set
            {
                // Skips the notification when the text has not changed.
                if (_cwsiToolTip == value)
                {
                    return;
                }

                _cwsiToolTip = value;
                RaisePropertyChanged(nameof(CWSIToolTip));
            }
        }

        /// <summary>
        /// The computer name shown is the settings' Description.
        /// </summary>
        public string ComputerName => _clientSettings.Description;

        public bool IsConnecting
        {
            get
            {
                return _connecting;
            }
            // Raises a change on every set, even if the value is unchanged.
            private set
            {
                _connecting = value;
                RaisePropertyChanged(nameof(IsConnecting));
            }
        }

        private bool CanCancelConnect()
        {
            return IsConnecting;
        }

        /// <summary>
        /// The three conditions split the state: while a connect is awaited only Cancel is enabled,
        /// once connected only Disconnect is enabled, and otherwise only Connect is enabled.
        /// </summary>
        private bool CanConnect()
        {
            return !IsConnecting && !_connectionHandler.IsConnected;
        }

        private bool CanDisconnect()
        {
            return _connectionHandler.IsConnected;
        }

        private void UpdateToolTip()
        {
            // Takes the connected state from the handler. The bool overload is used by reconnect
            // events that must show a state IsConnected does not report.
            UpdateToolTip(CanDisconnect());
        }

        private void UpdateToolTip(bool connected)
        {
            if (connected)
            {
                // Both tooltip texts also call UpdateConnectStatuses, so every tooltip refresh
                // also re-evaluates the commands.
                CWSIToolTip = tr("Connected as '{0}' at {1}", _clientSettings.UserName, DescriptonAndGuid());
            }
            else
            {
                CWSIToolTip = tr("Disconnected as '{0}' at {1}", _clientSettings.UserName, DescriptonAndGuid());
            }
            UpdateConnectStatuses();
        }

        private void UpdateConnectStatuses()
        {
            (Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher).BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            {
                _connectRelayCommand.RaiseCanExecuteChanged();
                _disconnectRelayCommand.RaiseCanExecuteChanged();
                _cancelConnectRelayCommand.RaiseCanExecuteChanged();
            }));
        }

        private string DescriptonAndGuid()
        {
            // The handler's client id is appended only while connected, for example "Desk-01
            // (id)".
            if (_connectionHandler.IsConnected)
            {
                return _clientSettings.Description + " (" + _connectionHandler.ClientUniqueId + ")";
            }

            return _clientSettings.Description;
        }

        private void ShowAboutExecute()
        {
            _windowService.ShowAbout();
        }

        private void ShowHelpExecute()
        {
            _windowService.ShowHelp();
        }

        private void ShowOptionsExecute()
        {
            _windowService.ShowOptions();
        }

        /// <summary>
        /// Async void, so the caller does not wait for it. The flag is set and the commands
        /// re-evaluated before and after the awaited connect, which keeps Connect disabled and
        /// Cancel enabled during the attempt.
        /// </summary>
        private async void ConnectExecute()
        {
            if (InfoEvent != null)
            {
                var details = tr(" as '{0}' at {1}", _clientSettings.UserName, DescriptonAndGuid());
                var e = new DisplayCWSIEventArgs(tr("Connecting..."), details, DisplayCWSIEventArgs.CWSIEventType.Info, null);
                InfoEvent(this, e);
            }

            IsConnecting = true;
            UpdateConnectStatuses();
            await _connectionHandler.Connect();
            IsConnecting = false;
            UpdateConnectStatuses();
        }

        /// <summary>
        /// The flag and the commands are not touched here; they are refreshed through UpdateToolTip
        /// when ConnectionChanged arrives.
        /// </summary>
        private void DisconnectExecute()
        {
            if (InfoEvent != null)
            {
                var details = tr(" as '{0}' at {1}", _clientSettings.UserName, DescriptonAndGuid());
                var e = new DisplayCWSIEventArgs(tr("Disconnecting..."), details, DisplayCWSIEventArgs.CWSIEventType.Info, null);
                InfoEvent(this, e);
            }

            _connectionHandler.Disconnect();
        }

        /// <summary>
        /// Clears the flag at once instead of waiting for the pending connect, so Connect becomes
        /// available again right away.
        /// </summary>
        private void CancelConnectExecute()
        {
            _connectionHandler.CancelConnect();
            IsConnecting = false;
            UpdateConnectStatuses();
        }

        /// <summary>
        /// Both branches rebuild the tooltip from the handler's current state rather than from e,
        /// then reuse the tooltip text as the message details.
        /// </summary>
        private void ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            if (e.IsConnected)
            {
                UpdateToolTip();

                if (InfoEvent != null)
                {
                    var args = new DisplayCWSIEventArgs(tr("Connected"), CWSIToolTip, DisplayCWSIEventArgs.CWSIEventType.Info, null);
                    InfoEvent(this, args);
                }
            }
            else
            {
                UpdateToolTip();

                if (InfoEvent != null)
                {
                    var args = new DisplayCWSIEventArgs(tr("Disconnected"), CWSIToolTip, DisplayCWSIEventArgs.CWSIEventType.Info, null);
                    InfoEvent(this, args);
                }
            }
        }

        /// <summary>
        /// Disconnected while IsConnected is still true means a live connection dropped and a
        /// reconnect is under way; with IsConnected false, the first connection could not be made.
        /// Failed also queues a full Disconnect on the dispatcher.
        /// </summary>
        private void ReConnectionChanged(object sender, ReconnectEventArgs e)
        {
            if (e.EventType == ReconnectEventType.Disconnected)
            {
                UpdateToolTip(false);

                if (_connectionHandler.IsConnected)
                {
                    if (InfoEvent != null)
                    {
                        var args = new DisplayCWSIEventArgs(tr("Client disconnected, trying to reconnect..."), CWSIToolTip, DisplayCWSIEventArgs.CWSIEventType.Info, null);
                        InfoEvent(this, args);
                    }
                }
                else
                {
                    if (InfoEvent != null)
                    {
                        var args = new DisplayCWSIEventArgs(tr("Could not connect, please check that the CWSI server is running and that the CWSI client configuration is correct."), CWSIToolTip, DisplayCWSIEventArgs.CWSIEventType.Info, null);
                        InfoEvent(this, args);
                    }
                }
            }
            else if (e.EventType == ReconnectEventType.Connected)
            {
                UpdateToolTip(true);

                if (InfoEvent != null)
                {
                    var args = new DisplayCWSIEventArgs(tr("Connected"), CWSIToolTip, DisplayCWSIEventArgs.CWSIEventType.Info, null);
                    InfoEvent(this, args);
                }
            }
            else if (e.EventType == ReconnectEventType.Failed)
            {
                UpdateToolTip(false);

                if (InfoEvent != null)
                {
                    var args = new DisplayCWSIEventArgs(tr("Failed to reconnect!"), CWSIToolTip, DisplayCWSIEventArgs.CWSIEventType.Info, null);
                    InfoEvent(this, args);
                }
                (Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher).BeginInvoke(DispatcherPriority.Background, (Action)_connectionHandler.Disconnect);
            }
        }

        private void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // A canceled operation is reported as an unreachable server; any other exception gets
            // the general connection error.
            if (e.ExceptionObject is OperationCanceledException)
            {
                if (InfoEvent != null)
                {
                    var args = new DisplayCWSIEventArgs(tr("Connection error"), tr("The connection attempt was canceled. The CWSI server is not reachable."), DisplayCWSIEventArgs.CWSIEventType.Error, null);
                    InfoEvent(this, args);
                }
            }
            else if (InfoEvent != null)
            {
                var args = new DisplayCWSIEventArgs(tr("Connection error"), tr("An error occurred while trying to connect to the CWSI server, please check that the CWSI server is running and that your CWSI client configuration is correct."), DisplayCWSIEventArgs.CWSIEventType.Error, null);
                InfoEvent(this, args);
            }
        }

        private void ExitApplicationExecute()
        {
            // Ends the WPF application through Application.Current.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Rebuilds the tooltip in the new language.
        /// </summary>
        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            UpdateToolTip();
        }
    }
}
