/*
 * Backs the Options dialog's OK, Cancel and Help buttons, using the settings object's save,
 * change-tracking and undo. OK saves, and if anything changed while the client is connected, it
 * raises MessageBoxEvent with a callback that disconnects and then connects again. The dialog is
 * closed right after. Cancel closes at once when nothing changed. Otherwise it raises
 * MessageBoxEvent with a callback that undoes the changes and then closes the window, so the close
 * depends on that callback being invoked.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Vellelia.CWSI.Client.ViewModel
{
    public class OptionsViewModel : LocalizedViewModel
    {
        private readonly IWindowService _windowService;
        private readonly IClientSettings _clientSettings;
        private readonly IConnectionHandler _connectionHandler;

        public delegate void CWSIMessageBoxEventAction(object sender, DisplayCWSIEventArgs e);

        public event CWSIMessageBoxEventAction MessageBoxEvent;

        public OptionsViewModel(IWindowService windowService, IClientSettings clientSettings, IConnectionHandler connectionHandler) : base(null)
        {
            if (clientSettings == null)
            {
                throw new ArgumentNullException(nameof(clientSettings));
            }

            if (windowService == null)
            {
                throw new ArgumentNullException(nameof(windowService));
            }

            if (connectionHandler == null)
            {
                throw new ArgumentNullException(nameof(connectionHandler));
            }

            _windowService = windowService;
            _clientSettings = clientSettings;
            _connectionHandler = connectionHandler;

            OnOkButton = new RelayCommand(OnOkButtonExecute);
            OnCancelButton = new RelayCommand(OnCancelButtonExecute);
            OnHelpButton = new RelayCommand(OnHelpButtonExecute);
        }

        public ICommand OnOkButton { get; set; }

        public ICommand OnCancelButton { get; set; }

        public ICommand OnHelpButton { get; set; }

        public void OnOkButtonExecute()
        {
            // Save reports whether any setting changed, and only a change while connected leads to
            // the reconnect question.
            var changed = _clientSettings.Save();

            if(changed && _connectionHandler.IsConnected)
            {
                if (MessageBoxEvent != null)
                {
                    var args = new DisplayCWSIEventArgs(tr("CWSI"), tr("Some of the settings have been changed, do you want to reconnect the CWSI client to enable the new settings?"), DisplayCWSIEventArgs.CWSIEventType.Info, () =>
                    {
                        // Disconnect comes before Connect so the new connection is made with the
                        // saved settings.
                        _connectionHandler.Disconnect();
                        _connectionHandler.Connect();
                    });
                    MessageBoxEvent(this, args);
                }
            }

            // Runs right after the event is raised, whether or not the reconnect callback is ever
            // invoked.
            _windowService.CloseOptions();
        }

        public void OnCancelButtonExecute()
        {
            if (_clientSettings.SettingsHaveBeenChanged())
            {
                if (MessageBoxEvent != null)
                {
                    var args = new DisplayCWSIEventArgs(tr("CWSI"), tr("Some of the settings have been changed, do you want to close this window without saving?"), DisplayCWSIEventArgs.CWSIEventType.Info, () =>
                    {
                        // Changes are undone before the window closes, so the stored settings
                        // match their last saved state.
                        _clientSettings.UndoChanges();
                        _windowService.CloseOptions();

                    });
                    MessageBoxEvent(this, args);
                }
            }
            else
            {
                _windowService.CloseOptions();
            }
        }

        public void OnHelpButtonExecute()
        {
            _windowService.ShowHelp();
        }

    }
}
