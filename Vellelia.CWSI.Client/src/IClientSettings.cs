/*
 * Joins most connection fields of IVelleliaClientSection with the preferences of IAppSettings,
 * plus serial device entries and a client configuration, and adds change tracking, undo, reset and
 * settings-file deletion.
 */
using System.Collections.Generic;
using Vellelia.CWSI.Client.Model;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;

namespace Vellelia.CWSI.Client
{
    public delegate void SettingsChangedEventHandler(object sender, SettingsChangedEventArgs e);

    public interface IClientSettings
    {
        event SettingsChangedEventHandler SettingsChanged;
        string Address { get; set; }
        int Port { get; set; }
        string Scheme { get; set; }
        string Subprotcol { get; set; }
        string UserName { get; set; }
        string Secret { get; set; }
        /// <summary>
        /// Description has no setter, so it can only be read through this interface.
        /// </summary>
        string Description { get; }
        string Endpoint { get; set; }
        bool IsSecure { get; set; }
        int ReconnectAttempts { get; set; }
        int ReconnectTimeout { get; set; }
        bool AutoConnect { get; set; }
        string Language { get; set; }
        int ConnectionTimeout { get; set; }
        IEnumerable<cwsiSerialDevice> SerialDevices { get; set; }
        ICWSIClientConfiguration ClientConfiguration { get; }
        bool Save();
        void UndoChanges();
        void ResetSettings();
        void DeleteSettingsFile();
        bool SettingsHaveBeenChanged();
    }
}
