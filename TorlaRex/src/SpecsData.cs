using BxCommonInterface;
using MiraRen;

namespace TorlaRex
{
    partial class SpecsData
    {
        /// <summary>
        /// Both flags are fixed at construction, so one instance serves only one device variant.
        /// </summary>
        public SpecsData(bool mc6ExVersion, bool russianVersion)
        {
            _mc6ExVersion = mc6ExVersion;
            _russianVersion = russianVersion;
        }

        /// <summary>
        /// Specs of the MC6-OUT-cphcpm modules. The table is not part of this driver: no rows.
        /// </summary>
        public Specs[] GetMC6OUTcphcpmSpecs()
        {
            return new Specs[0];
        }

        /// <summary>
        /// Thermocouple specs of the TC-1 port. The table is not part of this driver: no rows.
        /// </summary>
        public Specs[] GetMC6TC1TemperatureSpecs()
        {
            return new Specs[0];
        }

        /// <summary>
        /// One row of a specs table: the range low..high in unit, with its basic error (in unit) and relative
        /// error (of the reading); the other arguments describe the sensor and the measurement.
        /// </summary>
        private static Specs GenerateSpec(IOMethods ioMethod, double low, double high, string unit, double basicError, double relativeError,
            string sensorType, SensorFamilies sensorFamily = 0, TemperatureScales temperatureScale = 0,
            IOBlockTemperatureTC.RJModes rjMode = 0, PressureTypes pressureType = 0,
            SpecsCalcAlgorithms specsCalcAlgorithm = 0, int wireCount = 0)
        {
            Specs specs = new Specs();
            specs.IOMethod = ioMethod;
            specs.Low = new Value(low);
            specs.High = new Value(high);
            specs.Unit = unit;
            specs.BasicError = new Value(basicError);
            specs.RelativeError = new Value(relativeError);
            specs.SensorType = sensorType;
            specs.SensorFamily = sensorFamily;
            specs.TemperatureScale = temperatureScale;
            specs.RJMode = rjMode;
            specs.PressureType = pressureType;
            specs.SpecsCalcAlgorithm = specsCalcAlgorithm;
            specs.WireCount = wireCount;
            return specs;
        }
    }
}
