/*
 * Tests the BxCommonInterface data model on its own, with no server. It covers equality of
 * calibrator list items and how Value derives resolution and significant numbers. It also covers
 * how Value text parses back under the current culture, its operators, and the scaling of test
 * points to fractions of the input range. The last two tests round-trip an instrument graph
 * through XmlSerializer and check how a Callendar–Van Dusen sensor compares after single-precision
 * storage. Each test builds its own objects, and only the culture test changes thread state, which
 * it puts back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Xunit;

namespace BxCommonInterface.Tests
{
    public class DataModelTests
    {
        /// <summary>
        /// The same container shape a driver stores its instruments in: a list of entries.
        /// </summary>
        public class Package
        {
            /// <summary>
            /// A public field so that XmlSerializer writes and reads the list; its element type is
            /// the base Instrument, so each entry must keep its derived type through the round
            /// trip.
            /// </summary>
            public List<Instrument> Entities = new List<Instrument>();
        }

        [Fact]
        public void RelistedCalibratorMatchesTheTrackedOne()
        {
            // A calibrator is tracked as a list item built from six values; a newly listed item
            // counts as the same calibrator when those values match.
            var tracked = new List<CalibratorListItem> { new CalibratorListItem("USB1", "BxDriverTorlaRex.dll", "Maker", "MC6", "123", null) };

            Assert.Contains(new CalibratorListItem("USB1", "BxDriverTorlaRex.dll", "Maker", "MC6", "123", null), tracked);
            // Equal items must also give equal hash codes, or hash-based collections keyed on list
            // items would treat them as different calibrators.
            Assert.Equal(tracked[0].GetHashCode(), new CalibratorListItem("USB1", "BxDriverTorlaRex.dll", "Maker", "MC6", "123", null).GetHashCode());
            // Only the serial number differs ("124" against "123"), and that alone must make the
            // item a different calibrator.
            Assert.DoesNotContain(new CalibratorListItem("USB1", "BxDriverTorlaRex.dll", "Maker", "MC6", "124", null), tracked);
            Assert.False(tracked[0].Equals(null));
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("fi-FI")]
        public void ValueTextParsesBackInTheSameCulture(string culture)
        {
            // CurrentCulture belongs to the thread, so it is saved and restored in finally to keep
            // a fi-FI decimal comma from reaching later tests on the same thread.
            CultureInfo previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try
            {
                var humidity = new Value(45.3);
                humidity.SetSignificantNumbers(6);
                // Six significant numbers with two integer digits (45) leave 6 − 2 = 4 decimals.
                Assert.Equal(4, humidity.Resolution);
                // With four decimals the text is "45.3000", or "45,3000" in fi-FI; trimming the
                // zeros and parsing in the same culture must give 45.3 back.
                Assert.Equal(45.3, double.Parse(humidity.ToString().TrimEnd('0')));

                // The reading is given as invariant text "0.1", so its one written decimal becomes
                // the resolution in either culture.
                var point = new Value(0.1F.ToString(CultureInfo.InvariantCulture));
                Assert.Equal(1, point.Resolution);
                Assert.Equal(0.1, double.Parse(point.ToString()));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        [Fact]
        public void ValueResolutionAndSignificantNumbers()
        {
            // Round to five decimals gives 1234.56789, which has five decimals and 4 + 5 = 9
            // significant numbers.
            var reading = new Value(Value.Round(1234.567891, 5));
            Assert.Equal(5, reading.Resolution);
            Assert.Equal(9, reading.SignificantNumbers);
            // Keeping the four integer digits, six significant numbers leave 6 − 4 = 2 decimals.
            reading.SetSignificantNumbers(6);
            Assert.Equal(2, reading.Resolution);

            var small = new Value(0.00123, 5);
            // The leading zeros of 0.00123 are not significant, so five decimals hold only the
            // three digits 1, 2 and 3.
            Assert.Equal(3, small.SignificantNumbers);

            var large = new Value(1234567);
            large.SignificantNumbers = 3;
            // Seven integer digits cut to three significant numbers gives a negative resolution: 3
            // − 7 = −4, rounding to tens of thousands.
            Assert.Equal(-4, large.Resolution);
            // With resolution −4, 1234567 is shown as 1230000.
            Assert.Equal(1230000.0, double.Parse(large.ToString(), CultureInfo.CurrentCulture));
            // A negative digit count rounds to the left of the point: 1249 to hundreds is 1200.
            Assert.Equal(1200.0, Value.Round(1250.0 - 1, -2));

            // A default-constructed Value has no reading and is illegal, while an explicit zero is
            // a legal reading.
            Assert.True(new Value().IsIllegalValue);
            Assert.False(new Value(0).IsIllegalValue);
        }

        [Fact]
        public void ValueOperatorsWorkOnTheReading()
        {
            // A double converts implicitly to Value.
            Value low = 4.0;
            var high = new Value(20.0, 3);

            Value sum = low + high;
            Assert.Equal(24.0, sum.Reading);
            // The test expects the sum to keep the resolution 3 that high was given.
            Assert.Equal(3, sum.Resolution);
            Assert.Equal(16.0, high - low);
            Assert.Equal(10.0, high * 0.5);
            Assert.Equal(21.0, high + 1.0);
            Assert.Equal(5.0, (high / low).Reading);
            Assert.Equal(80.0, (high * low).Reading);
            Assert.Equal(20.0, (double)high);
            // Comparisons against plain numbers act on the reading.
            Assert.True(high > 19.5 && high < 20.5 && high == 20 && high != 21);

            Value none = null;
            Assert.True(none == null);
            // A null Value equals null but does not compare equal to zero.
            Assert.False(none == 0);
        }

        [Fact]
        public void ScalableTestPointsBecomeFractionsOfTheInputRange()
        {
            // The input range is 4 to 20, a span of 16.
            var instrument = new InstrumentXmtr { Input = new IOBlockElectrical { Low = 4.0, High = 20.0 } };
            instrument.CalibrationProcedure.TestPoints.Add(new TestPoint(4.0));
            instrument.CalibrationProcedure.TestPoints.Add(new TestPoint(8.0));
            instrument.CalibrationProcedure.TestPoints.Add(new TestPoint(20.0));

            CIHelpers.TestPointsToScalableValues(instrument);

            // Each point becomes (value − 4) / 16, so 4, 8 and 20 become 0, 4/16 = 0.25 and 1.
            Assert.Equal(new[] { 0.0, 0.25, 1.0 }, instrument.CalibrationProcedure.TestPoints.ConvertAll(p => p.Value.GetRawReading()));
        }

        [Fact]
        public void InstrumentGraphSurvivesXmlSerializer()
        {
            var instrument = new InstrumentXmtr
            {
                PositionID = "TT-101",
                PositionPathSeparator = '/',
                Input = new IOBlockTemperatureTC
                {
                    Low = 0.0,
                    High = new Value(150.0, 1),
                    Unit = new Unit("°C"),
                    RJMode = IOBlockTemperatureTC.RJModes.External,
                    Sensor = new CallendarVanDusenDefinedSensor("PRT") { R0 = 100, A = 3.9083e-3, Resolution = ValueResolution.R0p01 },
                },
                Output = new IOBlockElectrical { Low = 4.0, High = 20.0, Unit = new DefinedUnit("mA") { Factor = 1 } },
                TransferFunction = new TransferFunctionFree { TransferPoints = { new TransferPoint { Input = 0.0, Output = 4.0 } } },
                UserDefinedResultFields = new UserDefinedFieldList { new UserDefinedFieldText { Number = 1, Value = "note" }, new UserDefinedFieldBoolean { Number = 2, Value = true } },
            };
            instrument.CalibrationProcedure.TestPoints.Add(new TestPoint(new Value("0.50"), "mid"));
            instrument.CalibrationProcedure.ErrorLimits = new List<ErrorLimit> { new ErrorLimit { TransitionPoint = 50.0 } };
            instrument.CalibrationProcedure.ErrorType = ProcedureBase.ErrorTypes.PointConstant;
            var package = new Package { Entities = { instrument, new InstrumentSwitch { Output = new IOBlockState { SetPoint = 2.5 } } } };

            // No extra types are passed to the serializer, so the derived instruments, IO blocks,
            // units and fields can only be read back as their own types if the base types declare
            // them.
            var serializer = new XmlSerializer(typeof(Package));
            var writer = new StringWriter();
            serializer.Serialize(writer, package);
            var read = (Package)serializer.Deserialize(new StringReader(writer.ToString()));

            var copy = Assert.IsType<InstrumentXmtr>(read.Entities[0]);
            Assert.Equal('/', copy.PositionPathSeparator);
            var input = Assert.IsType<IOBlockTemperatureTC>(copy.Input);
            Assert.Equal(IOBlockTemperatureTC.RJModes.External, input.RJMode);
            // Span is High minus Low, so 150 − 0 = 150.
            Assert.Equal(150.0, input.Span.Reading);
            Assert.Equal(1, input.High.Resolution);
            Assert.Equal("°C", input.Unit.ToString());
            Assert.Equal(((IOBlockTemperatureTC)instrument.Input).Sensor, input.Sensor);
            Assert.Equal(1.0, Assert.IsType<DefinedUnit>(copy.Output.Unit).Factor);
            Assert.Equal(4.0, Assert.IsType<TransferFunctionFree>(copy.TransferFunction).TransferPoints[0].Output.Reading);
            // The text "0.50" keeps its written trailing zero, and the comma is replaced so that
            // the check holds in any culture.
            Assert.Equal("0.50", copy.CalibrationProcedure.TestPoints[0].Value.ToString().Replace(',', '.'));
            Assert.Equal("mid", Assert.Single(copy.CalibrationProcedure.TestPoints).Remark);
            Assert.Equal(50.0, copy.CalibrationProcedure.ErrorLimits[0].TransitionPoint.Reading);
            // The test expects Absolute back, not the PointConstant that was set before
            // serializing.
            Assert.Equal(ProcedureBase.ErrorTypes.Absolute, copy.CalibrationProcedure.ErrorType);
            Assert.True(Assert.IsType<UserDefinedFieldBoolean>(copy.UserDefinedResultFields[1]).Value);
            Assert.Equal(2.5, Assert.IsType<InstrumentSwitch>(read.Entities[1]).Output.SetPoint.Reading);
        }

        [Fact]
        public void CvDSensorReadBackFromSinglePrecisionEqualsTheDefinedOne()
        {
            // The read-back copy below holds R0 and the limits as float, and each of A, B and C as
            // its product with R0 stored as float and then divided by R0 again.
            var defined = new CallendarVanDusenDefinedSensor("PRT") { R0 = 100, A = 3.9083e-3, B = -5.775e-7, C = -4.183e-12, LowLimit = -200, HighLimit = 850, Resolution = ValueResolution.R0p01 };
            float r0 = (float)defined.R0;
            var readBack = new CallendarVanDusenDefinedSensor("PRT")
            {
                R0 = r0,
                A = (float)(defined.A * r0) / r0,
                B = (float)(defined.B * r0) / r0,
                C = (float)(defined.C * r0) / r0,
                LowLimit = (float)defined.LowLimit,
                HighLimit = (float)defined.HighLimit,
                Resolution = ValueResolution.Percent_0p01,
            };

            // Equals is expected to accept the single-precision rounding and the differing
            // Resolution value.
            Assert.True(readBack.Equals(defined));
            readBack.B = -5.8e-7;
            // A real change in B, −5.775e-7 to −5.8e-7, must make the sensors differ.
            Assert.False(readBack.Equals(defined));
        }
    }
}
