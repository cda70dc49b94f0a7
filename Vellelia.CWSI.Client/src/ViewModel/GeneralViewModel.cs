/*
 * Exposes the connection settings (security flag, auto-connect, user id, secret, server, port and
 * connection timeout) as bindable properties that validate input before writing it to
 * IClientSettings. Rejected input leaves the stored value as it was and raises MessageBoxEvent
 * with a translated error. Server and Port are also checked as a whole: ValidateLocation builds an
 * absolute URI from the proposed part plus the stored scheme and the other stored parts, and only
 * a well-formed result is saved. The view model subscribes to SettingsChanged and re-raises every
 * exposed property, so external changes such as a reset show up in the view.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;

namespace Vellelia.CWSI.Client.ViewModel
{
    public class GeneralViewModel : LocalizedViewModel
    {
        private readonly IClientSettings _clientSettings;

        public delegate void CWSIMessageBoxEventAction(object sender, DisplayCWSIEventArgs e);

        public event CWSIMessageBoxEventAction MessageBoxEvent;


        /// <summary>
        /// Passing null selects the shared default localization manager in the base class.
        /// </summary>
        public GeneralViewModel(IClientSettings clientSettings) : base(null)
        {
            if (clientSettings == null)
            {
                throw new ArgumentNullException(nameof(clientSettings));
            }

            _clientSettings = clientSettings;
            // A reset or undo done elsewhere reaches the view through this subscription.
            _clientSettings.SettingsChanged += SettingsChanged;
        }

        private void SettingsChanged(object sender, SettingsChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(IsSecure));
            RaisePropertyChanged(nameof(AutoConnect));
            RaisePropertyChanged(nameof(CmxUserId));
            RaisePropertyChanged(nameof(Secret));
            RaisePropertyChanged(nameof(Server));
            RaisePropertyChanged(nameof(Port));
            RaisePropertyChanged(nameof(ConnectionTimeout));
        }


        /// <summary>
        /// IsSecure and AutoConnect are plain pass-throughs with no validation.
        /// </summary>
        public bool IsSecure
        {
            get { return _clientSettings.IsSecure; }
            set { _clientSettings.IsSecure = value; }
        }

        public bool AutoConnect
        {
            get { return _clientSettings.AutoConnect; }
            set { _clientSettings.AutoConnect = value; }
        }

        /// <summary>
        /// Shown as the CMX user id but stored as the settings' UserName.
        /// </summary>
        public string CmxUserId
        {
            get { return _clientSettings.UserName;}
            set
            {
                // Null, empty and whitespace-only values are rejected; any other value is stored
                // as given.
                if (string.IsNullOrWhiteSpace(value))
                {
                    if (MessageBoxEvent != null)
                    {
                        var e = new DisplayCWSIEventArgs(tr("Error"), tr("CMX user id is not allowed to be empty."), DisplayCWSIEventArgs.CWSIEventType.Error, null);
                        MessageBoxEvent(this, e);
                    }
                }
                else
                {
                    _clientSettings.UserName = value;
                }
            }
        }

        public string Secret
        {
            get { return _clientSettings.Secret; }
            set
            {
                // Any whitespace character anywhere rejects the value. An empty string contains
                // none, so it is accepted. A null value makes the LINQ Any call throw, because it
                // needs a sequence.
                if (value.Any(Char.IsWhiteSpace))
                {
                    if (MessageBoxEvent != null)
                    {
                        var e = new DisplayCWSIEventArgs(tr("Error"), tr("Whitespaces are not allowed in the secret."), DisplayCWSIEventArgs.CWSIEventType.Error, null);
                        MessageBoxEvent(this, e);
                    }
                }
                else
                {
                    _clientSettings.Secret = value;
                }
            }
        }

        public string Server
        {
            get
            {
                // Joins address and endpoint with a slash: address "srv" and endpoint "api" give
                // "srv/api", and an empty endpoint gives just "srv".
                if(_clientSettings.Endpoint.Length > 0)
                    return _clientSettings.Address + "/" + _clientSettings.Endpoint;

                return _clientSettings.Address;
            }
            set
            {
                // A null value is ignored without any message.
                if (value == null)
                    return;

                string address = value;
                // Splits at the first slash only: "srv/api/v1" becomes address "srv" and endpoint
                // "api/v1". With no slash the endpoint stays empty. A leading slash (position 0)
                // keeps the whole text as the address.
                int pos = address.IndexOf('/');

                string endpoint = "";

                if (pos > 0)
                {
                    endpoint = address.Substring(pos + 1);
                    address = address.Remove(pos);
                }
                
                // A non-null endpoint is always passed, so validation uses the proposed endpoint
                // instead of the stored one. Endpoint and address are written together only after
                // the URI check passes.
                if (ValidateLocation(address, null, pos > 0 ? endpoint : ""))
                {
                    _clientSettings.Endpoint = endpoint;
                    _clientSettings.Address = address;
                }
            }
        }

        public string Port
        {
            get { return _clientSettings.Port.ToString(); }
            set
            {
                int number;
                int minvalue = 1;
                int maxvalue = 65535;
                // The range check comes first, so only a number from 1 to 65535 reaches the URI
                // check.
                if (int.TryParse(value, out number) && number >= minvalue && number <= maxvalue)
                {
                    // Passing null for address and endpoint makes ValidateLocation use the stored
                    // ones, so a port is checked against the current server.
                    if (ValidateLocation(null, number.ToString(), null))
                    {
                        _clientSettings.Port = number;
                    }
                }
                else
                {
                    if (MessageBoxEvent != null)
                    {
                        var e = new DisplayCWSIEventArgs(tr("Error"), tr("Port field must contain a value between {0} and {1}.", minvalue, maxvalue), DisplayCWSIEventArgs.CWSIEventType.Error, null);
                        MessageBoxEvent(this, e);
                    }
                }
            }
        }

        public string ConnectionTimeout
        {
            get { return _clientSettings.ConnectionTimeout.ToString(); }
            set
            {
                int minvalue = 1;
                int maxvalue = 65535;
                int number;
                // Same 1 to 65535 rule as the port, without any URI check.
                if (int.TryParse(value, out number) && number >= minvalue && number <= maxvalue)
                {
                    _clientSettings.ConnectionTimeout = number;
                }
                else
                {
                    if (MessageBoxEvent != null)
                    {
                        var e = new DisplayCWSIEventArgs(tr("Error"), tr("Connection timeout field must contain a value between {0} and {1}.", minvalue, maxvalue), DisplayCWSIEventArgs.CWSIEventType.Error, null);
                        MessageBoxEvent(this, e);
                    }
                }
            }
        }

        /// <summary>
        /// Each null argument is replaced by the stored value. For example, address "srv", port
        /// "8080" and endpoint "api" give "&lt;Scheme&gt;://srv:8080/api", which must pass
        /// Uri.IsWellFormedUriString as an absolute URI for the method to return true.
        /// </summary>
        private bool ValidateLocation(string address, string port, string endpoint)
        {
            if (!Uri.IsWellFormedUriString(string.Format("{0}://{1}:{2}/{3}", _clientSettings.Scheme, address==null?_clientSettings.Address:address, port == null ? _clientSettings.Port.ToString() : port, endpoint == null ? _clientSettings.Endpoint : endpoint), UriKind.Absolute))
            {
                // These bounds are only used to fill in the error text.
                int minvalue = 1;
                int maxvalue = 65535;

                if (MessageBoxEvent != null)
                {
                    var e = new DisplayCWSIEventArgs(tr("Error"), tr("The combination of server and port settings is not valid.\n • Check the server address\n • Port values between {0} and {1} allowed", minvalue, maxvalue), DisplayCWSIEventArgs.CWSIEventType.Error, null);
                    MessageBoxEvent(this, e);
                    return false;
                }
            }

            return true;
        }
    }
}
