// Stand-in for the vendor's FCI calibrator COM driver and the calibrator on its serial port: a
// simulated calibrator that answers on any serial port (1 and up), keeps what it is sent in its
// memory folder and uploads the calibrations recorded with RecordCalibration. Its settings dialogs
// have no UI.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Bx.Proxy;
using Fcintf_wrapper;

namespace FcintfCalibrator
{
    public class SimulatedCalibrator : IFciCalibrator
    {
        /// <summary>
        /// FCI_CAP_ID, DATESET, TEMPSTD, MEMCLEAR, DOWNLOAD and UPLOAD.
        /// </summary>
        public const int Capabilities = 0x023D;
        public const string Manufacturer = "Simulated";
        public const string Model = "FCI calibrator";
        public const string SerialNumber = "SIM-0001";
        public const double AmbientCelsius = 23.0;
        private const int MaxTestPoints = 21;

        private bool m_open;
        private bool m_downloading;
        private Queue<HeldTag> m_upload;

        #region Link and settings

        public RETVAL Open(int port, ref int caps, out STATUS status)
        {
            if (m_open) return Done(STATUS.FCI_ALREADY_OPEN, out status);
            // No calibrator answers without a serial port (COM1 is port 1).
            if (port < 1) return Done(STATUS.FCI_COMM_ERROR, out status);
            Settings settings = Memory.LoadSettings();
            settings.Port = port;
            Memory.Save(settings);
            m_open = true;
            caps = Capabilities;
            return Done(STATUS.NO_ERROR, out status);
        }

        public RETVAL GetId(out string manufacturer, out string model, out string serial, out STATUS status)
        {
            manufacturer = Manufacturer;
            model = Model;
            serial = SerialNumber;
            return Done(Linked(), out status);
        }

        public RETVAL Close(out STATUS status)
        {
            STATUS linked = Linked();
            m_open = false;
            m_downloading = false;
            m_upload = null;
            return Done(linked, out status);
        }

        public RETVAL SetDateAndTime(out STATUS status)
        {
            if (!m_open) return Done(STATUS.FCI_COMM_ERROR, out status);
            Settings settings = Memory.LoadSettings();
            settings.ClockSetTo = DateTime.Now;
            Memory.Save(settings);
            return Done(STATUS.NO_ERROR, out status);
        }

        public RETVAL SetTempStandard(TEMPERATURESTD temperatureStd, out STATUS status)
        {
            if (!m_open) return Done(STATUS.FCI_COMM_ERROR, out status);
            if (!Enum.IsDefined(typeof(TEMPERATURESTD), temperatureStd)) return Done(STATUS.FCI_ERR_ENUM, out status);
            Settings settings = Memory.LoadSettings();
            settings.TemperatureStd = temperatureStd;
            Memory.Save(settings);
            return Done(STATUS.NO_ERROR, out status);
        }

        public RETVAL DriverProperties(out STATUS status)
        {
            return ShowDialog("Driver properties", out status);
        }

        public RETVAL Properties(out STATUS status)
        {
            return ShowDialog("Properties", out status);
        }

        #endregion Link and settings

        #region Download

        public RETVAL ClearMemory(out STATUS status)
        {
            if (!m_open) return Done(STATUS.FCI_COMM_ERROR, out status);
            Memory.Clear();
            return Done(STATUS.NO_ERROR, out status);
        }

        public RETVAL ValidateTag(COMMDEF commDef, DEVIN inputDef, DEVOUT outputDef, DEVRELATION relationDef, TEST testDef, out STATUS status)
        {
            return Done(m_open ? Validate(inputDef, outputDef, relationDef, testDef) : STATUS.FCI_COMM_ERROR, out status);
        }

        public RETVAL StartDownloading(string sessionName, out STATUS status)
        {
            if (!m_open) return Done(STATUS.FCI_COMM_ERROR, out status);
            m_downloading = true;
            return Done(STATUS.NO_ERROR, out status);
        }

        /// <summary>
        /// Stores the tag under the next free location.
        /// </summary>
        public RETVAL DownloadTag(string tag, string serial, COMMDEF commDef, DEVIN inputDef, DEVOUT outputDef, DEVRELATION relationDef, TEST testDef,
                                  string setupInstructions, string cleanupInstructions, out string location, out STATUS status)
        {
            location = null;
            STATUS result = !m_open ? STATUS.FCI_COMM_ERROR
                          : !m_downloading ? STATUS.FCI_WRONG_SESSION
                          : string.IsNullOrEmpty(tag) ? STATUS.FCI_ERR_TAG
                          : Validate(inputDef, outputDef, relationDef, testDef);
            if (result != STATUS.NO_ERROR) return Done(result, out status);

            location = Memory.NextLocation();
            Memory.Save(new HeldTag
            {
                Location = location, Tag = tag, Serial = serial, SetupInstructions = setupInstructions, CleanupInstructions = cleanupInstructions,
                CommDef = commDef, Input = inputDef, Output = outputDef, Relation = relationDef, Test = testDef
            });
            return Done(STATUS.NO_ERROR, out status);
        }

        public RETVAL FinishDownloading(out STATUS status)
        {
            STATUS result = !m_open ? STATUS.FCI_COMM_ERROR : !m_downloading ? STATUS.FCI_WRONG_SESSION : STATUS.NO_ERROR;
            m_downloading = false;
            return Done(result, out status);
        }

        /// <summary>
        /// The setups this calibrator cannot run.
        /// </summary>
        private static STATUS Validate(DEVIN inputDef, DEVOUT outputDef, DEVRELATION relationDef, TEST testDef)
        {
            bool switchTest = testDef.TestType == TESTTTYPE.restSwitch;
            if (switchTest ? testDef.SwitchTest == null : testDef.Test == null) return STATUS.FCI_ERR_TESTTYPE;
            if (!IsUnit(inputDef.wUnits)) return STATUS.FCI_ERR_IN_UNITS;
            if (inputDef.rLowerRange == inputDef.rUpperRange) return STATUS.FCI_ERR_IN_RANGE;
            if (inputDef.wProbe == (ushort)Probe.Pt100A391) return STATUS.FCI_ERR_PROBE;
            if (relationDef.RelType == RELATIONTYPE.restFlow && relationDef.SqrtData == null) return STATUS.FCI_ERR_RELATION;
            if (switchTest) return STATUS.NO_ERROR;

            if (!IsUnit(outputDef.wUnits)) return STATUS.FCI_ERR_OUT_UNITS;
            if (outputDef.rLowerRange == outputDef.rUpperRange) return STATUS.FCI_ERR_OUT_RANGE;
            if (testDef.Test.wNumTestPoints > MaxTestPoints) return STATUS.FCI_ERR_MAXPOINTS;
            return STATUS.NO_ERROR;
        }

        private static bool IsUnit(ushort code)
        {
            return code != (ushort)Units.None && Enum.IsDefined(typeof(Units), code);
        }

        #endregion Download

        #region Upload

        /// <summary>
        /// Queues the held tags that have a recorded calibration.
        /// </summary>
        public RETVAL StartUploading(out STATUS status)
        {
            if (!m_open) return Done(STATUS.FCI_COMM_ERROR, out status);
            m_upload = new Queue<HeldTag>(Memory.LoadTags().Where(t => t.AsFound != null));
            return Done(STATUS.NO_ERROR, out status);
        }

        public RETVAL UploadNextTag(out string location, out string tag, out string serial, out string technician, out string serviceNote,
                                    out TEMPERATURESTD temperatureStd, out COMMDEF commDef, out RESULT asFound, out RESULT asLeft, out STATUS status)
        {
            HeldTag held = m_upload != null && m_upload.Count > 0 ? m_upload.Dequeue() : new HeldTag();
            location = held.Location;
            tag = held.Tag;
            serial = held.Serial;
            technician = held.Technician;
            serviceNote = held.ServiceNote;
            temperatureStd = held.TemperatureStd;
            commDef = held.CommDef;
            asFound = held.AsFound;
            asLeft = held.AsLeft;
            return Done(held.Location == null ? STATUS.TAG_NOT_FOUND : STATUS.NO_ERROR, out status);
        }

        public RETVAL FinishUploading(out STATUS status)
        {
            STATUS result = !m_open ? STATUS.FCI_COMM_ERROR : m_upload == null ? STATUS.FCI_WRONG_SESSION : STATUS.NO_ERROR;
            m_upload = null;
            return Done(result, out status);
        }

        #endregion Upload

        #region Calibration

        /// <summary>
        /// Records a calibration of a held tag, as a technician runs it on the device: the readings
        /// follow from the tag's ranges, relation and test points, off by the given error in
        /// percent of span (of the output for transmitters, of the input for switches). Without an
        /// as-left error only the as-found test is recorded.
        /// </summary>
        public static void RecordCalibration(string location, string technician, string serviceNote, double asFoundError, double? asLeftError)
        {
            HeldTag tag = Memory.LoadTags().FirstOrDefault(t => t.Location == location);
            if (tag == null) throw new ArgumentException("No tag is held at location " + location + ".", "location");

            tag.TemperatureStd = Memory.LoadSettings().TemperatureStd;
            tag.Technician = technician;
            tag.ServiceNote = serviceNote;
            tag.AsFound = Measure(tag, asFoundError);
            tag.AsLeft = asLeftError.HasValue ? Measure(tag, asLeftError.Value) : new RESULT { ResultType = tag.Test.TestType };
            Memory.Save(tag);
        }

        private static RESULT Measure(HeldTag tag, double error)
        {
            RESULT result = new RESULT { ResultType = tag.Test.TestType };
            double inputSpan = tag.Input.rUpperRange - tag.Input.rLowerRange;
            if (tag.Test.TestType == TESTTTYPE.restSwitch)
            {
                TEST_SWITCH test = tag.Test.SwitchTest;
                float trip = (float)(test.rTripSetPoint + error / 100 * inputSpan);
                result.SwitchResults = new RESULT_SWITCH { rTripPoint = trip, rResetPoint = trip - test.rResetDeadband, bResetTested = test.bTestReset, TestDate = DateTime.Now };
                return result;
            }

            TEST_PROPORTIONAL points = tag.Test.Test;
            double outputSpan = tag.Output.rUpperRange - tag.Output.rLowerRange;
            RESULT_PROPORTIONAL readings = new RESULT_PROPORTIONAL
            {
                nNumberOfTestPoints = points.wNumTestPoints,
                TestDate = DateTime.Now,
                dAmbientTemperature = FromCelsius(AmbientCelsius, tag.TemperatureStd),
                nAmbientTemperatureUnits = (int)tag.TemperatureStd,
                dInputLowerRangeValue = tag.Input.rLowerRange,
                dInputUpperRangeValue = tag.Input.rUpperRange,
                dOutputLowerRangeValue = tag.Output.rLowerRange,
                dOutputUpperRangeValue = tag.Output.rUpperRange,
                nInputRangeUnits = tag.Input.wUnits,
                nOutputRangeUnits = tag.Output.wUnits
            };
            for (int i = 0; i < points.wNumTestPoints; i++)
            {
                double fraction = points.arTestPoint[i] / 100.0;
                double outputFraction = tag.Relation.RelType == RELATIONTYPE.restFlow ? Math.Sqrt(Math.Max(fraction, 0)) : fraction;
                readings.adInput[i] = tag.Input.rLowerRange + fraction * inputSpan;
                readings.adOutput[i] = tag.Output.rLowerRange + (outputFraction + error / 100) * outputSpan;
            }
            result.Results = readings;
            return result;
        }

        private static double FromCelsius(double celsius, TEMPERATURESTD temperatureStd)
        {
            switch (temperatureStd)
            {
                case TEMPERATURESTD.fahrenheit: return celsius * 9 / 5 + 32;
                case TEMPERATURESTD.kelvin: return celsius + 273.15;
                default: return celsius;
            }
        }

        #endregion Calibration

        private STATUS Linked()
        {
            return m_open ? STATUS.NO_ERROR : STATUS.FCI_COMM_ERROR;
        }

        /// <summary>
        /// A settings dialog: there is no UI, so the request is only reported and remembered.
        /// </summary>
        private static RETVAL ShowDialog(string name, out STATUS status)
        {
            Trace.TraceInformation("Simulated FCI calibrator: \"{0}\" dialog requested (no UI).", name);
            Settings settings = Memory.LoadSettings();
            settings.LastDialog = name;
            Memory.Save(settings);
            return Done(STATUS.NO_ERROR, out status);
        }

        private static RETVAL Done(STATUS result, out STATUS status)
        {
            status = result;
            return RETVAL.SUCCESS;
        }
    }
}
