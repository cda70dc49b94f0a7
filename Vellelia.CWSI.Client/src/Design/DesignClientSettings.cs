/*
 * Supplies fixed client settings for the designer: every getter returns a constant, every setter
 * discards its value, and the persistence methods do nothing except report success or a change.
 * Serial devices and the client configuration are built fresh on each read, so nothing set or
 * changed here is ever kept.
 */
using System.Collections.Generic;
using Vellelia.CWSI.Client.Model;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Infrastructure.Configuration.Client;

namespace Vellelia.CWSI.Client.Design
{
    class DesignClientSettings : IClientSettings
    {
        public event SettingsChangedEventHandler SettingsChanged;

        public DesignClientSettings()
        {
            // A no-op handler is attached first so the raise below has a non-null delegate and
            // cannot throw; the event is then raised once with null arguments.
            SettingsChanged += (sender, args) => { };
            SettingsChanged(this, null);
        }

        public string Address { get => "cwsisrv.example"; set { } }
        public int Port { get => 443; set { } }
        public string Scheme { get => "wss"; set { } }
        public string Subprotcol { get => "cwsi"; set { } }
        public string UserName { get => "admin"; set { } }
        public string Secret { get => "password"; set { } }
        public string Description { get => "description"; }
        public string Endpoint { get => "cwsi"; set { } }
        public bool IsSecure { get => true; set { } }
        public int ReconnectAttempts { get => 10; set { } }
        public int ReconnectTimeout { get => 4; set { } }
        public bool AutoConnect { get => false; set { } }
        public string Language { get => ""; set { } }
        public int ConnectionTimeout { get => 15; set { } }

        public IEnumerable<cwsiSerialDevice> SerialDevices
        {
            get
            {
                // Four devices on COM1 to COM4, with the third disabled, give a mix of enabled and
                // disabled entries; a new array is built on each read.
                cwsiSerialDevice[] serialDevices =
                {
                    new cwsiSerialDevice {enabled = true, id = "clsid1", port = "COM1"},
                    new cwsiSerialDevice {enabled = true, id = "clsid2", port = "COM2"},
                    new cwsiSerialDevice {enabled = false, id = "clsid3", port = "COM3" },
                    new cwsiSerialDevice {enabled = true, id = "clsid4", port = "COM4" },
                };
                return serialDevices;
            }
            set { }
        }

        public ICWSIClientConfiguration ClientConfiguration { get => new CWSIClientConfiguration(); }

        public bool Save()
        {
            return true;
        }

        public void UndoChanges()
        {

        }

        public void ResetSettings()
        {

        }

        public void DeleteSettingsFile()
        {

        }

        /// <summary>
        /// Always true, so any check for unsaved changes finds some.
        /// </summary>
        public bool SettingsHaveBeenChanged()
        {
            return true;
        }
    }
}
