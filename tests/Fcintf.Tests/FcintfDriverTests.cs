/*
 * Tests the FCINTF driver loaded the way a host loads it, against the simulated calibrator that
 * Registration.Register installs in a temporary registry and memory folder.
 * SimulatedCalibratorSetup points both environment variables at its own folder before registering,
 * and deletes the folder on Dispose. UserData is the in-memory key–value store given to the driver
 * on Open. ErrorHandlerTests check how Interface.ErrorHandler turns return values and statuses
 * into CommunicationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BxCommonInterface;
using FcintfCalibrator;
using Fcintf_wrapper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fcintf.Tests
{
    /// <summary>
    /// Registers the simulated calibrator in a registry and a memory folder of the test's own.
    /// </summary>
    public sealed class SimulatedCalibratorSetup : IDisposable
    {
        /// <summary>
        /// The random name gives each fixture instance its own registry and calibrator memory.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "fcintf-" + Guid.NewGuid().ToString("N"));

        public SimulatedCalibratorSetup()
        {
            // Both variables must be set before Register, so that the registration and the
            // calibrator's files land under this folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
            Environment.SetEnvironmentVariable(Memory.FolderVariable, Path.Combine(Folder, "calibrator"));
            Registration.Register();
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// The host's user data store handed to the driver on Open.
    /// </summary>
    internal class UserData : ICallback
    {
        private readonly Dictionary<string, string> m_data = new Dictionary<string, string>();

        /// <summary>
        /// Returns null for an unknown key. Setting an existing key overwrites its value.
        /// </summary>
        public string GetUserDefinedData(string key) { string value; return m_data.TryGetValue(key, out value) ? value : null; }
        public void SetUserDefinedData(string key, string value) { m_data[key] = value; }
        public bool RemoveUserDefinedData(string key) { return m_data.Remove(key); }
        public string[] GetUserDefinedKeys() { return m_data.Keys.ToArray(); }
    }

    public class FcintfDriverTests : IClassFixture<SimulatedCalibratorSetup>
    {
        private readonly UserData m_userData = new UserData();

        /// <summary>
        /// Created as the host's driver loader does: assembly by name, then its Driver class.
        /// </summary>
        private static IDriver LoadDriver()
        {
            // The as cast yields null if the created object does not implement IDriver.
            return Assembly.Load("BxDriverFCINTF").CreateInstance("BxDriverFCINTF.Driver") as IDriver;
        }

        private IDriver OpenDriver()
        {
            IDriver driver = LoadDriver();
            ((ICalibrator)driver).Open(driver.ListDevicesOnLine().Single(), m_userData, 3);
            return driver;
        }

        /// <summary>
        /// Builds a 0 to 200 gauge pressure transmitter with a 4 to 20 mA output, a linear transfer
        /// function and test points 0, 0.5 and 1.0. Only the input unit symbol changes between
        /// tests.
        /// </summary>
        private static InstrumentXmtr PressureTransmitter(string inputUnit)
        {
            InstrumentXmtr instrument = new InstrumentXmtr
            {
                PositionID = "PT-101",
                DeviceID = "DEV-7",
                DeviceSerialNumber = "SN-42",
                FunctionName = "Pressure",
                Input = new IOBlockPressure { IOMethod = IOBlockBase.IOMethods.Read, Low = new Value(0.0), High = new Value(200.0), Unit = new Unit(inputUnit), PressureType = PressureTypes.Gauge },
                Output = new IOBlockElectrical { IOMethod = IOBlockBase.IOMethods.Read, Low = new Value(4.0), High = new Value(20.0), Unit = new Unit("mA"), LoopSupply = LoopSupplys.TwoWHART },
                TransferFunction = new TransferFunctionFixed { Function = TransferFunctions.LINEAR },
                CalibrationProcedure = new ProcedureXmtr
                {
                    ErrorType = ProcedureBase.ErrorTypes.PercentSpan,
                    RejectIfConstant = new Value(1.0),
                    RejectIfRelative = new Value(0.0),
                    AdjustIf = new Value(0.5),
                    ErrorResolution = ValueResolution.Percent_0p001
                }
            };
            foreach (double point in new[] { 0.0, 0.5, 1.0 })
            {
                instrument.CalibrationProcedure.TestPoints.Add(new TestPoint(new Value(point)) { MaxDeviation = 0.2 });
            }
            return instrument;
        }

        [Fact]
        public void SetsTheTemperatureScaleAndRejectsOneTheCalibratorLacks()
        {
            ICalibrator calibrator = (ICalibrator)OpenDriver();

            calibrator.SetTemperatureScaling(TemperatureScales.Kelvin);
            // The scale set through the driver is stored in the calibrator memory as kelvin.
            Assert.Equal(TEMPERATURESTD.kelvin, Memory.LoadSettings().TemperatureStd);

            // Reaumur is not a scale the calibrator has, so the driver throws with
            // unsupported_temperature_scale.
            CommunicationException e = Assert.Throws<CommunicationException>(() => calibrator.SetTemperatureScaling(TemperatureScales.Reaumur));
            Assert.Equal(ComStatus.unsupported_temperature_scale, e.Status);
        }

        [Fact]
        public void ASetupTheCalibratorRejectsFailsBeforeItsMemoryIsCleared()
        {
            // The first driver downloads a valid instrument and closes, leaving one tag in memory.
            IDriver first = OpenDriver();
            ((ICalibratorDownload)first).DownloadInstrument(PressureTransmitter("kPa"));
            ((ICalibrator)first).Close();

            // An unknown unit symbol is sent as "no unit", which the calibrator refuses.
            IDriver second = OpenDriver();
            CommunicationException e = Assert.Throws<CommunicationException>(() => ((ICalibratorDownload)second).DownloadInstrument(PressureTransmitter("kp/in")));

            Assert.Equal(ComStatus.UNITNOTSUPPORTED, e.Status);
            // The message carries the calibrator's status text, prefixed with "status: ".
            Assert.Contains("status: The input engineering unit is not supported by this calibrator.", e.Message);
            // The tag from the first download is still the only one, so the refused setup failed
            // before the memory was cleared.
            Assert.Single(Memory.LoadTags());
        }
    }

    public class ErrorHandlerTests
    {
        [Fact]
        public void NoErrorUnderEachOfItsNamesPassesAndAFailedReturnValueAloneThrowsAGeneralError()
        {
            // Both success pairs pass without throwing: SUCCESS with NO_ERROR, and OK with FCI_OK.
            Interface.ErrorHandler("Open", RETVAL.SUCCESS, STATUS.NO_ERROR);
            Interface.ErrorHandler("Open", RETVAL.OK, STATUS.FCI_OK);

            // A failing return value with a status that is not itself an error still gives
            // ComStatus.ERROR. The message is the function name, CRLF, and the return value text
            // only.
            CommunicationException e = Assert.Throws<CommunicationException>(() => Interface.ErrorHandler("Open", RETVAL.FAIL, STATUS.CFM_PROC_NEVER_RUN));
            Assert.Equal(ComStatus.ERROR, e.Status);
            Assert.Equal("Open\r\nreturn value: Unspecified failure", e.Message);
        }

        [Fact]
        public void AStatusIsReportedWithItsTextAndConvertedForTheHost()
        {
            // A success return with an error status still throws. FCI_COMM_ERROR is converted to
            // COM_ERROR_NO_RESPONSE, and the message carries the status text.
            CommunicationException e = Assert.Throws<CommunicationException>(() => Interface.ErrorHandler("GetId", RETVAL.SUCCESS, STATUS.FCI_COMM_ERROR));

            Assert.Equal(ComStatus.COM_ERROR_NO_RESPONSE, e.Status);
            Assert.Equal("GetId\r\nstatus: Unable to communicate with the calibrator.", e.Message);
        }
    }
}
