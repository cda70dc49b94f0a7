using BxCommonInterface;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using Settings = SelriVo.Internal.Constants.Settings;

// The devices folder is process-wide (an environment variable), and so are the driver's settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelriVo.Tests
{
    /// <summary>
    /// A fresh devices folder holding one mobile device, "SV-1001", with an empty bmobile\inspections folder.
    /// </summary>
    public sealed class DeviceFolder : IDisposable
    {
        public const string Salt = "test-salt";

        public DeviceFolder()
        {
            Root = Path.Combine(Path.GetTempPath(), "wpd-" + Guid.NewGuid().ToString("N"));
            Device = Path.Combine(Root, "SV-1001");
            Inspections = Path.Combine(Device, "bmobile", "inspections");
            Directory.CreateDirectory(Inspections);
            File.WriteAllLines(Path.Combine(Device, "device.txt"), new[] { "Model=SV 10", "SerialNumber=1001", "Firmware=2.1" });
            Environment.SetEnvironmentVariable("WPD_DEVICES_FOLDER", Root);

            Settings.Salt = Salt;
            Settings.Checksum = true;
            Settings.Encryption = false;
            Settings.EncryptionKey = Convert.ToBase64String(Encoding.ASCII.GetBytes("0123456789abcdef0123456789abcdef"));
        }

        public string Root { get; }
        public string Device { get; }
        public string Inspections { get; }

        /// <summary>
        /// The driver as the loader creates it: by assembly and class name.
        /// </summary>
        public static IDriver CreateDriver()
        {
            return (IDriver)Assembly.Load("BxDriverSelriVo").CreateInstance("BxDriverSelriVo.Driver");
        }

        public IDriver OpenDriver()
        {
            var driver = CreateDriver();
            ((ICalibrator)driver).Open(Assert.Single(driver.ListDevicesOnLine()), null);
            return driver;
        }

        public string Read(string file)
        {
            return File.ReadAllText(Path.Combine(Inspections, file));
        }

        /// <summary>
        /// Writes a file as the device software does: indented, with the salted checksum.
        /// </summary>
        public void WriteAsDevice(string file, string items)
        {
            var json = "{\n  \"items\": [\n    " + items + "\n  ],\n  \"checksum\": \"\",\n  \"version\": \"1.0\"\n}";
            File.WriteAllText(Path.Combine(Inspections, file), json.Replace("\"checksum\": \"\"", "\"checksum\": \"" + Checksum(json) + "\""));
        }

        /// <summary>
        /// The rule the device shares: uppercase hex SHA-512 of salt + JSON, with the checksum field empty.
        /// </summary>
        public static string Checksum(string jsonWithEmptyChecksum)
        {
            using (var sha = SHA512.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(Salt + jsonWithEmptyChecksum))).Replace("-", "");
            }
        }

        public static void AssertChecksum(string json)
        {
            var match = Regex.Match(json, "\"checksum\":\"([0-9A-F]{128})\"");
            Assert.True(match.Success, json);
            Assert.Equal(Checksum(json.Replace(match.Value, "\"checksum\":\"\"")), match.Groups[1].Value);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WPD_DEVICES_FOLDER", null);
            Directory.Delete(Root, true);
        }
    }
}
