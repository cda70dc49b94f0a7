/*
 * Walks one sequence of reference requests against a fresh simulated device from
 * Mc6JobTests.NewMc6. Three references are added, listed and read, then one is updated and
 * deleted, the list is replaced, and finally all are deleted. Each step is checked through the
 * listing the chain returns and through the files in the device's references folder. Dispose
 * closes communication after the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using SimulatedMC6;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.CommonApi;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Xunit;

namespace Chain.Tests
{
    /// <summary>
    /// Reference requests through the chain to the MC6 driver and a simulated MC6 that keeps the
    /// reference modules.
    /// </summary>
    [Collection("chain")]
    public class Mc6ReferenceTests : IDisposable
    {
        private readonly Chain _chain;
        private readonly SimulatedMc6 _mc6;
        private readonly string _id;

        public Mc6ReferenceTests(Chain chain)
        {
            _chain = chain;
            _mc6 = Mc6JobTests.NewMc6(chain);
            _id = _chain.CalibratorId("MC6");
        }

        public void Dispose()
        {
            _chain.Send(ClientMethod.SetCalibratorCommunication, _id, new Communication { Active = false, PlantPathSeparator = "/" });
        }

        [Fact]
        public void ReferencesAreAddedListedReadUpdatedAndDeleted()
        {
            _chain.Link(_id, true);
            // The tuples are already in model order, which is the order of the sorted listing they
            // are compared against below.
            var added = new[] { ("DWT-1", 2024, 12, false), ("PRT-100", 2023, 24, true), ("RTD-5", 2022, 6, false) };
            foreach (var (model, year, interval, external) in added)
            {
                _chain.Expect(HttpStatusCode.OK, ClientMethod.AddCalibratorReference, _id, new Reference { Manufacturer = "Acme", Model = model, SerialNumber = model + "/1", CalibrationDate = new TimeStamp { Year = year, Month = 3, Day = 15 }, CalibrationInterval = interval, External = external });
            }

            // Both sides use the format of Calibration, with month and day unpadded, so month 3
            // and day 15 appear as 3-15.
            Assert.Equal(added.Select(a => $"{a.Item1} {a.Item2}-3-15 {a.Item3} {a.Item4}"), References().OrderBy(r => r.Model).Select(Calibration));
            // All the references are kept together in a single keyed file on the device.
            Assert.Single(Directory.GetFiles(Path.Combine(_mc6.Folder, "references"), "*.keyed"));
            var dwt = Assert.Single(References(), r => r.Model == "DWT-1");
            // The id is the Base64 of the UTF-8 manufacturer, model and serial number joined with
            // newlines.
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("Acme\nDWT-1\nDWT-1/1")), dwt.ReferenceId);
            var read = _chain.Get<Reference>(ClientMethod.GetCalibratorReference, _id, referenceId: dwt.ReferenceId);
            Assert.Equal((dwt.ReferenceId, "DWT-1/1"), (read.ReferenceId, read.SerialNumber));

            // An update changes the calibration date and interval and keeps the stored identity: the reference is
            // neither renamed nor doubled.
            _chain.Expect(HttpStatusCode.OK, ClientMethod.UpdateCalibratorReference, _id, new Reference { Manufacturer = "Other", Model = "X", SerialNumber = "9", CalibrationDate = new TimeStamp { Year = 2025, Month = 6, Day = 30 }, CalibrationInterval = 36 }, referenceId: dwt.ReferenceId);
            Assert.Equal("DWT-1 2025-6-30 36 False", Calibration(Assert.Single(References(), r => r.ReferenceId == dwt.ReferenceId)));
            Assert.Equal(new[] { "DWT-1", "PRT-100", "RTD-5" }, Models());

            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorReference, _id, referenceId: dwt.ReferenceId);
            Assert.Equal(new[] { "PRT-100", "RTD-5" }, Models());
            // Once the reference is deleted, its old id no longer matches, so an update with that
            // id answers 404.
            _chain.Expect(HttpStatusCode.NotFound, ClientMethod.UpdateCalibratorReference, _id, new Reference(), referenceId: dwt.ReferenceId);

            // The list is the device's list afterwards: RTD-5 kept, PRT-100 removed, SPRT-7 added.
            var list = new ReferenceCollection { Items = { new Reference { Manufacturer = "Acme", Model = "RTD-5", SerialNumber = "RTD-5/1" }, new Reference { Manufacturer = "Acme", Model = "SPRT-7", SerialNumber = "7" } } };
            _chain.Expect(HttpStatusCode.OK, ClientMethod.UpdateCalibratorReferenceList, _id, list);
            Assert.Equal(new[] { "RTD-5", "SPRT-7" }, Models());

            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorReferenceList, _id);
            Assert.Empty(References());
            // Deleting the whole list also removes the keyed file, leaving the folder with no
            // files at all.
            Assert.Empty(Directory.GetFiles(Path.Combine(_mc6.Folder, "references")));
        }

        private Reference[] References()
        {
            return _chain.Get<ReferenceCollection>(ClientMethod.GetCalibratorReferenceList, _id).Items.ToArray();
        }

        private static string Calibration(Reference r)
        {
            // Formats a reference as model, date with unpadded fields, interval and the External
            // flag as True or False; for the updated reference this gives "DWT-1 2025-6-30 36
            // False".
            return $"{r.Model} {r.CalibrationDate.Year}-{r.CalibrationDate.Month}-{r.CalibrationDate.Day} {r.CalibrationInterval} {r.External}";
        }

        private string[] Models()
        {
            // Sorting by model makes the comparisons independent of the order the device lists in.
            return References().Select(r => r.Model).OrderBy(m => m).ToArray();
        }
    }
}
