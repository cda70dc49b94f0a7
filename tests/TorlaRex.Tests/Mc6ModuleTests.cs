/*
 * Attaches a simulated MC6 unit to a simulated bus and opens the driver on the listed device whose
 * communication ID matches. It then checks the modules in the calibrator info: their specs, units
 * and calibration date. The finally block closes the driver, detaches the unit and deletes the
 * folder, so a failed assertion still cleans up.
 */
using System;
using System.IO;
using System.Linq;
using BxCommonInterface;
using MiraRen;
using SimulatedMC6;
using Xunit;

namespace TorlaRex.Tests
{
    /// <summary>
    /// The calibrator's modules as the driver builds them from the device's module records (the
    /// server's calibrator info carries no modules, so they are checked here).
    /// </summary>
    public class Mc6ModuleTests
    {
        [Fact]
        public void ModulesCarryTheirSpecsFromTheDevice()
        {
            // A new GUID in "N" form (32 hex digits) gives each run its own folder.
            string root = Path.Combine(Path.GetTempPath(), "mc6-" + Guid.NewGuid().ToString("N"));
            SimulatedMc6 unit = new SimulatedMc6(Path.Combine(root, "MC6-modules")) { PartnerCommunicationOption = true };
            SimulatedBus.Attach(unit);
            BxDriverTorlaRex.Driver driver = new BxDriverTorlaRex.Driver();
            try
            {
                driver.Open(driver.ListDevicesOnLine().Single(i => i.CommunicationID == unit.CommunicationId), null);
                Calibrator calibrator = driver.GetCalibratorInfo();

                Module pressure = calibrator.Modules.Single(m => m.Model == "P20C");
                Specs specs = Assert.Single(pressure.Specs, s => s.Unit == "kPa");
                Assert.Equal(2000.0, (double)specs.High);
                // BasicError is compared to six decimal places, not exactly.
                Assert.Equal(0.05, (double)specs.BasicError, 6);
                Assert.Equal(new DateTime(2026, 1, 15), pressure.CalibrationDate);
                Assert.NotEmpty(calibrator.Modules.Single(m => m.Model == "INpm").Specs);
            }
            finally
            {
                driver.Close();
                SimulatedBus.Detach(unit);
                Directory.Delete(root, true);
            }
        }
    }
}
