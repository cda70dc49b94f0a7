using System;
using System.Linq;
using FcintfCalibrator;
using Vellelia.CWSI.Client.CommonInterface;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.CommonApi;
using Xunit;
using Ci = BxCommonInterface;
using HttpStatusCode = Vellelia.CWSI.Domain.CommonApi.Entities.HttpStatusCode;

namespace Chain.Tests
{
    /// <summary>
    /// Requests through the chain to the FCINTF driver, the wrapper and the simulated FCI calibrator,
    /// registered in the chain's registry folder.
    /// </summary>
    [Collection("chain")]
    public class FcintfJobTests
    {
        /// <summary>
        /// The collection fixture is created once for all tests in the "chain" collection, so
        /// anything a test stores in settings or calibrator memory is still there for the next
        /// test.
        /// </summary>
        private readonly Chain _chain;

        public FcintfJobTests(Chain chain)
        {
            _chain = chain;
            // xUnit builds a new instance for each test, so registration runs before every test.
            Registration.Register();
        }

        private ICalibrator SerialDevice(bool enabled, string port)
        {
            // Writes the enabled flag and port into the serial device settings, then returns the
            // calibrator that applying those settings produces.
            return _chain.SerialDevice(Registration.Clsid, enabled, port);
        }

        private string EnabledOn(string port)
        {
            // Enabling the device makes it appear in the calibrator list, where Single requires
            // exactly one entry with the registered model name.
            SerialDevice(true, port);
            return _chain.CalibratorId(Registration.Name);
        }

        private void Link(string id, bool active)
        {
            // Unlike Chain.Link, no plant path separator is sent.
            _chain.Expect(HttpStatusCode.OK, ClientMethod.SetCalibratorCommunication, id, new Communication { Active = active });
        }

        private static Ci.InstrumentXmtr Transmitter()
        {
            // A gauge-pressure transmitter reading 0–200 kPa into a linear 4–20 mA output.
            var instrument = new Ci.InstrumentXmtr
            {
                PositionID = "PT-101",
                DeviceSerialNumber = "SN-42",
                Input = new Ci.IOBlockPressure { IOMethod = Ci.IOBlockBase.IOMethods.Read, Low = new Ci.Value(0.0), High = new Ci.Value(200.0), Unit = new Ci.Unit("kPa"), PressureType = Ci.PressureTypes.Gauge },
                Output = new Ci.IOBlockElectrical { IOMethod = Ci.IOBlockBase.IOMethods.Read, Low = new Ci.Value(4.0), High = new Ci.Value(20.0), Unit = new Ci.Unit("mA"), LoopSupply = Ci.LoopSupplys.TwoWHART },
                TransferFunction = new Ci.TransferFunctionFixed { Function = Ci.TransferFunctions.LINEAR },
                CalibrationProcedure = new Ci.ProcedureXmtr { ErrorType = Ci.ProcedureBase.ErrorTypes.PercentSpan, RejectIfConstant = new Ci.Value(1.0), RejectIfRelative = new Ci.Value(0.0), AdjustIf = new Ci.Value(0.5) }
            };
            // Three test points at 0, 0.5 and 1.
            foreach (var point in new[] { 0.0, 0.5, 1.0 })
            {
                instrument.CalibrationProcedure.TestPoints.Add(new Ci.TestPoint(new Ci.Value(point)));
            }
            return instrument;
        }

        private static Ci.InstrumentSwitch Switch()
        {
            // A pressure switch on a 0–10 bar input that sets at 6.0 bar and resets at 5.5 bar.
            return new Ci.InstrumentSwitch
            {
                PositionID = "PS-7",
                DeviceSerialNumber = "SN-8",
                Input = new Ci.IOBlockPressure { IOMethod = Ci.IOBlockBase.IOMethods.Read, Low = new Ci.Value(0.0), High = new Ci.Value(10.0), Unit = new Ci.Unit("bar"), PressureType = Ci.PressureTypes.Gauge },
                Output = new Ci.IOBlockState { SetPoint = new Ci.Value(6.0), ReSetPoint = new Ci.Value(5.5) },
                CalibrationProcedure = new Ci.ProcedureSwitch { RejectIf = new Ci.Value(0.1), ResetErrMult = 2 }
            };
        }

        /// <summary>
        /// Downloads the instruments in one session, closes the link and records a calibration of
        /// each held tag (as-found error in percent of span), as a technician does in the field.
        /// </summary>
        private void DownloadAndCalibrate(string id, params Ci.Instrument[] instruments)
        {
            // Instruments are added only while the link is open, and the link is closed again
            // before any calibration is recorded, so the results are found only in a later
            // session.
            Link(id, true);
            foreach (var instrument in instruments)
            {
                _chain.Get<InstrumentCollectionItem>(ClientMethod.AddCalibratorInstrument, id, Chain.Dto(instrument));
            }
            Link(id, false);
            // Every stored tag gets an as-found error of 0.5, including tags left by earlier
            // tests.
            foreach (var tag in Memory.LoadTags())
            {
                SimulatedCalibrator.RecordCalibration(tag.Location, "Technician", "", 0.5, null);
            }
        }

        [Fact]
        public void FciCalibratorIsListedOnceEnabledAndGivenAPort()
        {
            // The device appears among the client's serial devices before this test sets it
            // enabled or disabled.
            Assert.Contains(_chain.Get<ClientInfo>(ClientMethod.GetClientInfo).SerialDevices, d => d.Model == Registration.Name);
            SerialDevice(false, "COM3");
            // A disabled device is not offered as a calibrator.
            Assert.DoesNotContain(_chain.Get<CalibratorInfoCollection>(ClientMethod.GetCalibratorInfoList).Items, i => i.Model == Registration.Name);

            SerialDevice(true, "COM3");
            var item = _chain.Get<CalibratorInfoCollection>(ClientMethod.GetCalibratorInfoList).Items.Single(i => i.Model == Registration.Name);

            Assert.Equal("FCINTF", item.CalibratorFamily);
            // The listed item has to report all five of these interfaces.
            Assert.True(item.Interfaces.Fcintf && item.Interfaces.Serial && item.Interfaces.Data && item.Interfaces.Instruments && item.Interfaces.Results);
        }

        [Fact]
        public void CommunicationOpensOnThePortAndSetsTheClock()
        {
            var id = EnabledOn("COM7");
            var before = DateTime.Now;

            Link(id, true);
            Assert.True(_chain.Get<Communication>(ClientMethod.GetCalibratorCommunication, id).Active);
            Link(id, false);

            // The port text "COM7" is stored in the calibrator's settings as the number 7.
            Assert.Equal(7, Memory.LoadSettings().Port);
            // Opening the link sets the calibrator's clock to a time between the start of the test
            // and the check.
            Assert.InRange(Memory.LoadSettings().ClockSetTo, before, DateTime.Now);
            Assert.False(_chain.Get<Communication>(ClientMethod.GetCalibratorCommunication, id).Active);
        }

        [Fact]
        public void AnEnabledCalibratorWithoutAComPortDoesNotOpen()
        {
            // An empty port still enables the device, so it is listed, but opening the link has to
            // fail.
            var id = EnabledOn("");

            var reply = _chain.Send(ClientMethod.SetCalibratorCommunication, id, new Communication { Active = true });

            Assert.Equal(HttpStatusCode.InternalServerError, reply.Item1.Status.Code);
            Assert.Equal("Could not open communication.", reply.Item1.Status.Message);
            Assert.False(_chain.Get<Communication>(ClientMethod.GetCalibratorCommunication, id).Active);
        }

        [Fact]
        public void CalibratorInfoIsReadFromTheCalibrator()
        {
            var id = EnabledOn("COM3");

            Link(id, true);
            var info = _chain.Get<CalibratorInfo>(ClientMethod.GetCalibratorInfo, id);
            Link(id, false);

            // The identity comes from the simulated calibrator itself during the open session.
            Assert.Equal(new[] { SimulatedCalibrator.Manufacturer, SimulatedCalibrator.Model, SimulatedCalibrator.SerialNumber }, new[] { info.Manufacturer, info.Model, info.SerialNumber });
        }

        [Fact]
        public void TransmitterAndSwitchAreAddedAndTheirResultsComeBack()
        {
            var id = EnabledOn("COM3");
            DownloadAndCalibrate(id, Transmitter(), Switch());

            Link(id, true);
            var instruments = _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, id).Items;
            var results = _chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, id).Items;
            var transmitter = Chain.FromXml<Ci.Result>(_chain.Get<Result>(ClientMethod.GetCalibratorResult, id, resultId: results[0].ResultId).ResultXml);
            var sw = _chain.Get<Instrument>(ClientMethod.GetCalibratorInstrument, id, instrumentId: instruments[1].InstrumentId);
            var switchResult = Chain.FromXml<Ci.Result>(_chain.Get<Result>(ClientMethod.GetCalibratorResult, id, resultId: results[1].ResultId).ResultXml);
            var switchPoint = (Ci.ResultPointSwitch)switchResult.Repeats.Single().Points.Single();
            Link(id, false);

            Assert.Equal(new[] { "PT-101", "PS-7" }, instruments.Select(i => i.PositionId));
            Assert.Equal(instruments.Select(i => i.Results.Single().ResultId), results.Select(r => r.ResultId));
            // Half of the 4–20 mA span is 12 mA, and a 0.5 % error of the 16 mA span adds 0.08,
            // giving 12.08.
            Assert.Equal(12.08, ((Ci.ResultPointXmtr)transmitter.Repeats[0].Points[1]).OutputValue.Reading, 3);
            Assert.IsType<Ci.InstrumentSwitch>(Chain.FromXml<Ci.Instrument>(sw.InstrumentXml));
            // A 0.5 % error of the 10 bar span adds 0.05, so set point 6.0 and reset point 5.5
            // come back as 6.05 and 5.55.
            Assert.Equal(new[] { 6.05, 5.55 }, new[] { switchPoint.SetValue.Reading, switchPoint.ResetValue.Reading }.Select(v => Math.Round(v, 3)));
        }

        [Fact]
        public void ResultOfAnInstrumentAddedAfterAResultListIsListed()
        {
            var id = EnabledOn("COM3");
            // The link stays open for the whole sequence, and the calibrations are recorded while
            // it is open.
            Link(id, true);

            _chain.Get<InstrumentCollectionItem>(ClientMethod.AddCalibratorInstrument, id, Chain.Dto(Transmitter()));
            CalibrateNewTags();
            // The result list is fetched once here, before the second instrument is added.
            _chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, id);
            _chain.Get<InstrumentCollectionItem>(ClientMethod.AddCalibratorInstrument, id, Chain.Dto(Switch()));
            CalibrateNewTags();
            var results = _chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, id).Items;
            Link(id, false);

            // The result of the instrument added after that fetch still has to be listed.
            Assert.Equal(2, results.Count);
        }

        /// <summary>
        /// The technical atmosphere (1 kgf/cm²) is not the standard atmosphere the calibrator knows.
        /// </summary>
        [Fact]
        public void PressureInTechnicalAtmospheresIsRefused()
        {
            var id = EnabledOn("COM3");
            var instrument = Transmitter();
            ((Ci.IOBlockPressure)instrument.Input).Unit = new Ci.Unit("at");
            // The input unit is "at" from the line above.
            Link(id, true);

            var reply = _chain.Send(ClientMethod.AddCalibratorInstrument, id, Chain.Dto(instrument));
            Link(id, false);

            Assert.Equal(HttpStatusCode.InternalServerError, reply.Item1.Status.Code);
            // The refused unit name is returned as the error message.
            Assert.Equal("at", reply.Item1.Status.Message);
        }

        private static void CalibrateNewTags()
        {
            // Only tags without an as-found result are recorded, so tags calibrated earlier keep
            // their results.
            foreach (var tag in Memory.LoadTags().Where(t => t.AsFound == null))
            {
                SimulatedCalibrator.RecordCalibration(tag.Location, "Technician", "", 0.5, null);
            }
        }

        [Fact]
        public void RequestsTheDriverLeavesOutAnswerWithItsErrorAndAnUnknownStateClosesTheLink()
        {
            var id = EnabledOn("COM3");
            Link(id, true);

            var settings = _chain.Send(ClientMethod.GetCalibratorSettings, id);
            var refresh = _chain.Send(ClientMethod.RefreshCalibratorInstrumentList, id);

            // Both requests answer with an internal server error, and their messages tell the two
            // failures apart.
            Assert.Equal(new[] { HttpStatusCode.InternalServerError, HttpStatusCode.InternalServerError }, new[] { settings.Item1.Status.Code, refresh.Item1.Status.Code });
            Assert.Equal(new[] { "Not supported!", new NotImplementedException().Message }, new[] { settings.Item1.Status.Message, refresh.Item1.Status.Message });
            // After these replies the link is expected to be closed.
            Assert.False(_chain.Get<Communication>(ClientMethod.GetCalibratorCommunication, id).Active);
        }

        [Fact]
        public void DataIsAddedReadAndDeleted()
        {
            var id = EnabledOn("COM3");
            var data = new Data();
            data.Content.Add(new Data.Pair { Key = "route", Value = "7" });

            // Data is added, read and deleted without opening the link.
            _chain.Expect(HttpStatusCode.OK, ClientMethod.AddCalibratorData, id, data);
            Assert.Contains(_chain.Get<Data>(ClientMethod.GetCalibratorData, id).Content, p => p.Key == "route" && p.Value == "7");
            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorData, id);

            Assert.Empty(_chain.Get<Data>(ClientMethod.GetCalibratorData, id).Content);
        }

        [Fact]
        public void DeletedDataForgetsWhichInstrumentsTheCalibratorHolds()
        {
            var id = EnabledOn("COM3");
            DownloadAndCalibrate(id, Transmitter());
            // The key joins manufacturer, model and serial number with colons, and its value names
            // the instruments held, so PT-101 must appear in it.
            var key = SimulatedCalibrator.Manufacturer + ":" + SimulatedCalibrator.Model + ":" + SimulatedCalibrator.SerialNumber;
            Assert.Contains(_chain.Get<Data>(ClientMethod.GetCalibratorData, id).Content, p => p.Key == key && p.Value.Contains("PT-101"));

            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorData, id);
            Link(id, true);
            var results = _chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, id);
            Link(id, false);

            // With that data deleted, the result of the downloaded transmitter is no longer
            // listed.
            Assert.Empty(results.Items);
        }

        [Fact]
        public void PropertyDialogsOpenAsTheSerialOptionsOpenThem()
        {
            // The calibrator is used directly, as the Serial options use it, not through the
            // server.
            var calibrator = SerialDevice(true, "COM3");

            Assert.Equal(HttpStatusCode.OK, calibrator.OpenCommunication().Status.Code);
            Assert.Equal(HttpStatusCode.OK, calibrator.FcIntf.OpenPropertiesDialog().Status.Code);
            calibrator.CloseCommunication();
            // The simulated calibrator stores the name of the last dialog it opened.
            Assert.Equal("Properties", Memory.LoadSettings().LastDialog);

            calibrator.OpenCommunication();
            Assert.Equal(HttpStatusCode.OK, calibrator.FcIntf.OpenDriverPropertiesDialog().Status.Code);
            calibrator.CloseCommunication();
            Assert.Equal("Driver properties", Memory.LoadSettings().LastDialog);
            // Closing after each dialog leaves the communication inactive.
            Assert.False(calibrator.IsCommunicationActive);
        }
    }
}
