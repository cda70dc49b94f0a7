/*
 * Exercises the options view models over real ClientSettings. GeneralViewModel and
 * AdvancedViewModel take text input, write valid values through to the settings, and raise
 * MessageBoxEvent for invalid ones, leaving the stored value as it was. Reset runs only after the
 * user confirms. SerialCommunicationViewModel rows write device changes straight into the
 * settings' serial device list.
 */
using System.Collections.Generic;
using System.Linq;
using FcintfCalibrator;
using Vellelia.CWSI.Client.CommonInterface;
using Vellelia.Common.Localization;
using Vellelia.CWSI.Client.Design;
using Vellelia.CWSI.Client.Model;
using Vellelia.CWSI.Client.ViewModel;
using Xunit;

namespace Vellelia.CWSI.Client.Tests
{
    public class OptionsViewModelTests
    {
        [Fact]
        public void GeneralRejectsInvalidValuesWithAnError()
        {
            var settings = TestSettings.Create();
            var general = new GeneralViewModel(settings);
            var errors = new List<string>();
            general.MessageBoxEvent += (sender, e) => errors.Add(e.Message);

            // Each of the six assignments is rejected with exactly one error: port 0 and 65536 are
            // out of range, abc is not a number, and the blank user id, the secret with a space
            // and the host with a space are refused.
            general.Port = "0";
            general.Port = "abc";
            general.ConnectionTimeout = "65536";
            general.CmxUserId = " ";
            general.Secret = "a b";
            general.Server = "bad host";

            Assert.Equal(6, errors.Count);
            Assert.Equal("Port field must contain a value between 1 and 65535.", errors[0]);
            Assert.Equal(8080, settings.Port);
            Assert.Equal(180, settings.ConnectionTimeout);
            // The server text still shows the default address and endpoint joined by a slash.
            Assert.Equal("localhost/cwsi", general.Server);

            general.Port = "65535";
            general.ConnectionTimeout = "1";
            Assert.Equal(6, errors.Count);
            Assert.Equal(65535, settings.Port);
            Assert.Equal(1, settings.ConnectionTimeout);
        }

        [Fact]
        public void GeneralSplitsTheServerIntoAddressAndEndpoint()
        {
            var settings = TestSettings.Create();
            var general = new GeneralViewModel(settings);

            // The text before the slash becomes the address and the rest, here api/v2, the
            // endpoint. With no slash the endpoint is empty, and the location ends in a bare slash
            // after the port.
            general.Server = "cwsi.example/api/v2";
            Assert.Equal("cwsi.example", settings.Address);
            Assert.Equal("api/v2", settings.Endpoint);

            general.Server = "cwsi.example";
            Assert.Equal("", settings.Endpoint);
            Assert.Equal("ws://cwsi.example:8080/", settings.ClientConfiguration.Location);
        }

        [Fact]
        public void AdvancedResetsOnlyWhenConfirmed()
        {
            var settings = TestSettings.Create();
            var advanced = new AdvancedViewModel(settings, new DesignCommonInterfaceHandler());
            DisplayCWSIEventArgs question = null;
            advanced.MessageBoxEvent += (sender, e) => question = e;

            advanced.ReconnectAttempts = "3";
            // 3 is accepted. 0 is refused with a message, and the timeout keeps its value of 4.
            advanced.ReconnectTimeout = "0";
            Assert.Equal(3, settings.ReconnectAttempts);
            Assert.Equal(4, settings.ReconnectTimeout);
            Assert.NotNull(question);

            question = null;
            // The command only asks the question. The default of 10 attempts comes back only when
            // the raised message's YesAction runs.
            advanced.ResetSettingsCommand.Execute(null);
            Assert.Equal(3, settings.ReconnectAttempts);
            question.YesAction();
            Assert.Equal(10, settings.ReconnectAttempts);
        }

        [Fact]
        public void ChosenLanguageTranslatesTheTextsAndIsStored()
        {
            var settings = TestSettings.Create();
            var localization = new LocalizationManager { LanguageFileType = LanguageFileType.PO, LanguageFilesPath = "locale" };
            var advanced = new AdvancedViewModel(settings, new DesignCommonInterfaceHandler(), localization);
            string error = null;
            advanced.MessageBoxEvent += (sender, e) => error = e.Message;

            // The language list comes from the locale folder. Choosing Suomi stores fi and
            // translates the validation messages raised after it.
            Assert.Equal(new[] { "English", "Suomi" }, advanced.Languages.Select(l => l.DisplayName));
            advanced.SelectedLanguage = advanced.Languages.Last();
            advanced.ReconnectAttempts = "0";

            Assert.Equal("fi", settings.Language);
            Assert.Equal("Uudelleenyhdistämisyritysten määrän on oltava välillä 1 - 65535.", error);
        }

        [Fact]
        public void SerialRowsKeepWritingToTheSettingsAfterAnUndo()
        {
            var settings = TestSettings.Create();
            settings.SerialDevices = new[] { new cwsiSerialDevice { id = "clsid1", port = "COM1", enabled = false } };
            settings.Save();
            var page = new SerialCommunicationViewModel(new DesignSerialDeviceSettings(), settings, new DesignCommonInterfaceHandler(), new DesignSerialPortService());
            var row = page.SerialItems.Single();

            // The row was bound before the undo. Enabling it afterwards must still reach the
            // settings' current device list and count as a change for Save.
            settings.UndoChanges();
            row.IsEnabled = true;

            Assert.True(settings.SerialDevices.Single().enabled);
            Assert.True(settings.Save());
        }

        [Fact]
        public void SerialPageEnablesTheFciCalibratorOnAPortAndOpensItsDialogs()
        {
            var settings = TestSettings.Create();
            var handler = CommonInterfaceFactory.HandlerInstance;
            // Uses the real SerialDeviceSettings and handler. Enabling the FCI row on COM3 stores
            // the device and adds the calibrator to the handler's list. The two commands open its
            // dialogs, and the FCI memory records each dialog's title as LastDialog.
            var page = new SerialCommunicationViewModel(new SerialDeviceSettings(handler, settings), settings, handler, new DesignSerialPortService());
            var row = page.SerialItems.Single(r => r.Name == Registration.Name);
            var saved = settings.SerialDevices.Single(d => d.id == row.ClsId);

            row.SelectedPort = "COM3";
            row.IsEnabled = true;

            Assert.True(saved.enabled && saved.port == "COM3");
            Assert.Contains(handler.GetCalibrators().DtoResult.Items, i => i.Model == Registration.Name);
            Assert.True(row.IsFcintf);
            row.OnDisplayProperties.Execute(null);
            Assert.Equal("Properties", Memory.LoadSettings().LastDialog);
            row.OnDisplayDriverProperties.Execute(null);
            Assert.Equal("Driver properties", Memory.LoadSettings().LastDialog);
        }
    }
}
