/*
 * Checks that a fresh start writes settings.xml with defaults and builds the WebSocket connection
 * configuration from them. It also checks that saved values are read back by a new ClientSettings
 * on the same folder. Undo returns to the last saved state, while reset returns to the defaults
 * but keeps the language and clears each serial device's port and enabled flag.
 * TestSettings.Create deletes the folder first unless fresh is false.
 */
using System;
using System.IO;
using System.Linq;
using Vellelia.CWSI.Client.Model;
using Xunit;

namespace Vellelia.CWSI.Client.Tests
{
    public class ClientSettingsTests
    {
        [Fact]
        public void FirstStartWritesTheDefaultsAndBuildsTheConnection()
        {
            var settings = TestSettings.Create();

            Assert.Single(Directory.GetFiles(TestSettings.Folder, "settings.xml", SearchOption.AllDirectories));
            Assert.Equal(180, settings.ConnectionTimeout);
            Assert.Equal(Environment.UserName, settings.UserName);
            Assert.Equal(Environment.MachineName, settings.Description);

            var configuration = settings.ClientConfiguration;
            Assert.Equal("ws://localhost:8080/cwsi", configuration.Location);
            Assert.Equal("cwsi", configuration.SubProtocol);
            // The headers must come in exactly this order, because the next lines read the client
            // type at index 0 and the secret at index 2.
            Assert.Equal(new[] { "ClientType", "UserName", "Secret", "Description", "ServerApiVersion" }, configuration.CustomHeaders.Select(h => h.Key));
            Assert.Equal("Cwsi", configuration.CustomHeaders[0].Value);
            Assert.Equal(configuration.Secret, configuration.CustomHeaders[2].Value);
            // The secret sent in the header is the configuration's own value, not the secret
            // stored in the settings.
            Assert.NotEqual(settings.Secret, configuration.Secret);
        }

        [Fact]
        public void SavedChangesAreReadOnTheNextStart()
        {
            var settings = TestSettings.Create();
            settings.Port = 9000;
            settings.Language = "fi";

            Assert.True(settings.SettingsHaveBeenChanged());
            Assert.True(settings.Save());
            // Save returns true only when there are changes to store, so the second call, with
            // none left, returns false.
            Assert.False(settings.Save());

            // fresh: false keeps the folder, so this instance reads the file the first one saved.
            var next = TestSettings.Create(fresh: false);
            Assert.Equal(9000, next.Port);
            Assert.Equal("fi", next.Language);
        }

        [Fact]
        public void UndoDropsUnsavedChangesAndResetKeepsTheLanguage()
        {
            var settings = TestSettings.Create();
            settings.Language = "fi";
            settings.SerialDevices = new[] { new cwsiSerialDevice { id = "{0000}", port = "COM3", enabled = true } };
            settings.Save();

            settings.Port = 9000;
            settings.UndoChanges();
            Assert.Equal(8080, settings.Port);
            Assert.False(settings.SettingsHaveBeenChanged());

            settings.Port = 9000;
            settings.ResetSettings();
            Assert.Equal(8080, settings.Port);
            Assert.Equal("fi", settings.Language);
            var device = settings.SerialDevices.Single();
            Assert.False(device.enabled);
            Assert.Null(device.port);
        }
    }
}
