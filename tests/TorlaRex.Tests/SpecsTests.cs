using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BxCommonInterface;
using TorlaRex.Helpers;
using Xunit;

namespace TorlaRex.Tests
{
    public class ConvTests
    {
        [Fact]
        public void IdentifierSurvivesTheRecordTextRoundTrip()
        {
            // As the instrument's ids go: converted, stored as bytes, read back and converted back.
            string stored = Conv.ToString(Conv.GetUTF8BytesFromString("Kühler Ω-1".UnicodeToUTF8()));

            Assert.Equal("Kühler Ω-1", stored.UTF8ToUnicode());
            Assert.Equal("abc", Conv.ToString(new byte[] { 0x61, 0x62, 0x63, 0, 0x64 }));
        }

        [Fact]
        public void ReservedFileNameCharactersAreReplacedAndRestored()
        {
            string mangled = Conv.MangleFileName("a/b:c?\"*<>|\\");

            Assert.DoesNotContain(mangled, c => "/:?\"*<>|\\".IndexOf(c) >= 0);
            Assert.Equal('\uE00A', mangled[1]);
            Assert.Equal("a/b:c?\"*<>|\\", Conv.UnMangleFileName(System.Text.Encoding.UTF8.GetBytes(mangled + "\0junk")));
        }

        [Fact]
        public void NumbersAreLittleEndian()
        {
            byte[] data = new byte[8];
            Conv.SetInt(data, 0, 0x01020304);
            Conv.SetFloat(data, 4, 1.5f);

            Assert.Equal(new byte[] { 4, 3, 2, 1 }, data.Take(4).ToArray());
            Assert.Equal(0x01020304, Conv.ToInt(data, 0));
            Assert.Equal(new[] { 1.5f }, Conv.ToArrayOfFloat(data.Skip(4).ToArray()));
            Assert.Equal(new ushort[] { 0x0304, 0x0102 }, Conv.ToArrayOfUshorts(data.Take(4).ToArray()));
        }

        [Fact]
        public void DatesOfTheCalibrator()
        {
            Assert.Equal(new DateTime(2020, 9, 13, 12, 26, 40), Conv.UnixSecondsToDateTime(1600000000));
            Assert.Equal(DateTime.MinValue, Conv.CreateDateTime(0, 0, 0));
            Assert.Equal(new DateTime(2024, 2, 29), new MC6Data.Date(new DateTime(2024, 2, 29)).ToDateTime());
        }
    }

    public class SpecsAndLoaderTests
    {
        [Fact]
        public void SpecsTablesGiveTheirRows()
        {
            Specs[] specs = new SpecsData(false, true).GetMC6R1TemperatureSpecs();
            Specs first = specs[0];

            Assert.Equal(IOMethods.R2Only, first.IOMethod);
            Assert.Equal(100.0, (double)first.High);
            Assert.Equal("ohm", first.Unit);
            Assert.Equal(0.016, (double)first.BasicError);
            Assert.Equal(SensorFamilies.ITS90, first.SensorFamily);
            Assert.Equal(3, first.WireCount);
            // A row given with seven values keeps the defaults for the rest.
            Specs cpm = new SpecsData(false, true).GetMC6INcphcpmSpecs()[0];
            Assert.Equal("cpm", cpm.Unit);
            Assert.Equal(0, cpm.WireCount);
        }

        [Fact]
        public void LoaderCreatesTheDriverClassOfTheDriverFile()
        {
            // The loader takes the class name from the file name of the driver assembly.
            string file = typeof(TorlaRex.Driver).Assembly.Location;
            Assert.Equal("BxDriverTorlaRex.dll", Path.GetFileName(file));
            Assembly assembly = Assembly.LoadFrom(file);

            IDriver driver = (IDriver)assembly.CreateInstance("BxDriverTorlaRex.Driver");

            Assert.IsAssignableFrom<ICalibrator>(driver);
            Assert.IsAssignableFrom<IUsers>(driver);
            Assert.Equal("MC6", driver.GetDriverInfo().SupportedCalibrator);
        }
    }
}
