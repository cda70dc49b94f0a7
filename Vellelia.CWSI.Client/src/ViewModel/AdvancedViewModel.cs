/*
 * Exposes the reconnect settings and the interface language to the view, and offers two commands
 * that ask for confirmation before they act. The text setters parse and range-check their input.
 * Valid input is written through to IClientSettings. Invalid input leaves the setting unchanged
 * and raises MessageBoxEvent with a translated error. Resetting settings and releasing calibrators
 * do not act directly: each raises MessageBoxEvent with the work packed into the event args as a
 * callback. If nothing subscribes, both commands do nothing. The settings object's SettingsChanged
 * is re-announced as property changes, so bound fields refresh after changes made elsewhere.
 */
using System;
using System.Windows;
using Vellelia.Common.Localization;
using Vellelia.CWSI.Client.CommonInterface;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Vellelia.CWSI.Client.ViewModel
{
    public class AdvancedViewModel : LocalizedViewModel
    {
        private readonly IClientSettings _clientSettings;
        private readonly ICommonInterfaceHandler _commonInterfaceHandler;

        public delegate void CWSIMessageBoxEventAction(object sender, DisplayCWSIEventArgs e);

        /// <summary>
        /// Null while nothing subscribes; every error and confirmation below is then silently
        /// skipped.
        /// </summary>
        public event CWSIMessageBoxEventAction MessageBoxEvent;


        /// <summary>
        /// A null localizationManager is passed on to the base class, which substitutes the shared
        /// default manager.
        /// </summary>
        public AdvancedViewModel(IClientSettings clientSettings, ICommonInterfaceHandler commonInterfaceHandler, ILocalizationManager localizationManager = null) : base(localizationManager)
        {
            if (clientSettings == null)
            {
                throw new ArgumentNullException(nameof(clientSettings));
            }

            if (commonInterfaceHandler == null)
            {
                throw new ArgumentNullException(nameof(commonInterfaceHandler));
            }

            _clientSettings = clientSettings;
            _commonInterfaceHandler = commonInterfaceHandler;
            // The subscription lets changes made through the settings object, such as a reset,
            // reach the bound fields.
            _clientSettings.SettingsChanged += SettingsChanged;

            ReleaseCalibratorsCommand = new RelayCommand(ReleaseCalibrators);
            ResetSettingsCommand = new RelayCommand(ResetSettings);
        }

        /// <summary>
        /// Only the three properties this view model shows are re-raised, whatever setting actually
        /// changed.
        /// </summary>
        private void SettingsChanged(object sender, SettingsChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(ReconnectAttempts));
            RaisePropertyChanged(nameof(ReconnectTimeout));
            RaisePropertyChanged(nameof(SelectedLanguage));
        }

        public System.Windows.Input.ICommand ReleaseCalibratorsCommand { get; private set; }

        public System.Windows.Input.ICommand ResetSettingsCommand { get; private set; }

        /// <summary>
        /// The language list comes from the localization manager, not from the client settings.
        /// </summary>
        public System.Collections.Generic.IEnumerable<LanguageItem> Languages => LocalizationManager.Languages;

        public LanguageItem SelectedLanguage
        {
            // The current language is read from the localization manager, so the settings only
            // mirror it.
            get { return LocalizationManager.CurrentLanguage; }
            set
            {
                LocalizationManager.CurrentLanguage = value;
                // The manager is updated first, and its language code is then read back and
                // stored, so the settings hold whatever language the manager took.
                _clientSettings.Language = LocalizationManager.CurrentLanguage.LanguageCode;
                RaisePropertyChanged(nameof(SelectedLanguage));
            }
        }

        /// <summary>
        /// Bound as a string so the setter can reject text a plain int binding could not hold; for
        /// example "abc", "0" and "70000" are all rejected and "5" is stored.
        /// </summary>
        public string ReconnectAttempts
        {
            get
            {
                return _clientSettings.ReconnectAttempts.ToString();
            }
            set
            {
                int number;
                int minvalue = 1;
                // The accepted range is 1 to 65535 inclusive, and the same bounds are filled into
                // the error text.
                int maxvalue = 65535;
                if (int.TryParse(value, out number) && number >= minvalue && number <= maxvalue)
                {
                    _clientSettings.ReconnectAttempts = number;
                }
                else
                {
                    if (MessageBoxEvent != null)
                    {
                        var e = new DisplayCWSIEventArgs(tr("Error"), tr("Reconnect attempts field must contain a value between {0} and {1}.", minvalue, maxvalue), DisplayCWSIEventArgs.CWSIEventType.Error, null);
                        MessageBoxEvent(this, e);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same parse, range and error path as ReconnectAttempts, but writes
        /// ReconnectTimeout.
        /// </summary>
        public string ReconnectTimeout
        {
            get
            {
                return _clientSettings.ReconnectTimeout.ToString();
            }
            set
            {
                int number;
                int minvalue = 1;
                int maxvalue = 65535;
                if (int.TryParse(value, out number) && number >= minvalue && number <= maxvalue)
                {
                    _clientSettings.ReconnectTimeout = number;
                }
                else
                {
                    if (MessageBoxEvent != null)
                    {
                        var e = new DisplayCWSIEventArgs(tr("Error"), tr("Time between reconnect attempts field must contain a value between {0} and {1}.", minvalue, maxvalue), DisplayCWSIEventArgs.CWSIEventType.Error, null);
                        MessageBoxEvent(this, e);
                    }
                }
            }
        }

        /// <summary>
        /// The reset only happens if whoever handles the event invokes the callback carried in the
        /// args.
        /// </summary>
        private void ResetSettings()
        {
            if (MessageBoxEvent != null)
            {
                var args = new DisplayCWSIEventArgs(tr("CWSI"), tr("Are you sure you want to reset all settings to default values?"), DisplayCWSIEventArgs.CWSIEventType.Info, () =>
                {
                    _clientSettings.ResetSettings();
                });

                MessageBoxEvent(this, args);
            }
        }

        private void ReleaseCalibrators()
        {
            if (MessageBoxEvent != null)
            {
                // Info rather than Error marks this as a question, and the callback releases every
                // calibrator through the interface handler.
                var args = new DisplayCWSIEventArgs(tr("CWSI"), tr("Are you sure you want to release all calibrator communication?"), DisplayCWSIEventArgs.CWSIEventType.Info, () =>
                {
                    _commonInterfaceHandler.ReleaseAllCalibrators();
                });

                MessageBoxEvent(this, args);
            }
        }
    }
}
