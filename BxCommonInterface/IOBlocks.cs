/*
 * A class tree of the blocks that describe an instrument's input or output. IOBlockBase holds what
 * every block shares (the method, the Low/High range and the unit) and computes Span from the
 * range. Each subclass adds the settings of one quantity, such as a pressure type, a thermocouple
 * reference junction or a switch's set points. The XmlInclude list on the base names every
 * subclass, so a property typed IOBlockBase, such as InstrumentXmtr.Input, can be written and read
 * back by XmlSerializer with its real type.
 */
using System.Xml.Serialization;

namespace BxCommonInterface
{
    /// <summary>
    /// One side (input or output) of an instrument: how it is measured or driven, and its range.
    /// </summary>
    [XmlInclude(typeof(IOBlockSpanBase))]
    [XmlInclude(typeof(IOBlockQuantity))]
    [XmlInclude(typeof(IOBlockGeneric))]
    [XmlInclude(typeof(IOBlockElectrical))]
    [XmlInclude(typeof(IOBlockFrequency))]
    [XmlInclude(typeof(IOBlockPressure))]
    [XmlInclude(typeof(IOBlockTemperatureBase))]
    [XmlInclude(typeof(IOBlockTemperatureTC))]
    [XmlInclude(typeof(IOBlockTemperatureRTD))]
    [XmlInclude(typeof(IOBlockAnalogReadout))]
    [XmlInclude(typeof(IOBlockDigitalReadout))]
    [XmlInclude(typeof(IOBlockDigital))]
    [XmlInclude(typeof(IOBlockState))]
    public abstract class IOBlockBase
    {
        /// <summary>
        /// How a block is measured or driven. The names of all drivers stand in this one enum.
        /// </summary>
        public enum IOMethods
        {
            None = 0,
            Read,
            Gen,
            Sim,
            Vgen,
            Vsim,
            HART,
            Manual,
            GenericFloatCurrentInput,
            GenericFloatVoltageInput,
            Measurement,
            SimulateOutput,
            ControlledOutput,
            KeyedInput,
            MeasuredPressureTemp,
            CurrentMeasurementHart,
            CurrentMeasurementFF,
            CurrentMeasurementPA,
        }

        /// <summary>
        /// Defaults to None (0). This is not the same enum as the namespace-level IOMethods used by
        /// Specs.
        /// </summary>
        public IOMethods IOMethod { get; set; }

        public Value Low { get; set; }

        public Value High { get; set; }

        /// <summary>
        /// High minus Low, with the finer resolution of the two.
        /// </summary>
        [XmlIgnore]
        public Value Span
        {
            get
            {
                // With either bound missing there is no span, and callers get null.
                if (Low == null || High == null)
                {
                    return null;
                }
                // Builds a new Value on each call, so changing it leaves Low and High alone; Low 4
                // and High 20 give a reading of 16.
                return new Value(High.Reading - Low.Reading, System.Math.Max(Low.Resolution, High.Resolution));
            }
        }

        public Unit Unit { get; set; }
    }

    /// <summary>
    /// Adds no members; it is the common parent of the range-based blocks, while IOBlockState
    /// derives from IOBlockBase directly.
    /// </summary>
    public class IOBlockSpanBase : IOBlockBase
    {
    }

    public class IOBlockQuantity : IOBlockSpanBase
    {
    }

    /// <summary>
    /// A span block with no quantity of its own.
    /// </summary>
    public class IOBlockGeneric : IOBlockSpanBase
    {
    }

    public class IOBlockElectrical : IOBlockQuantity
    {
        public int ChannelNumber { get; set; }

        public LoopSupplys LoopSupply { get; set; }
    }

    public class IOBlockFrequency : IOBlockQuantity
    {
        /// <summary>
        /// Undefined (0) and None are different values.
        /// </summary>
        public enum WaveForms
        {
            Undefined = 0,
            None,
            Sinus,
            Square,
            Triangle,
            Positive,
            Symmetric,
        }

        public WaveForms WaveForm { get; set; }

        public ContactTypes ContactType { get; set; }

        public double TriggerLevel { get; set; }

        public double Amplitude { get; set; }

        public int FreqPulseDutyCycle { get; set; }
    }

    public class IOBlockPressure : IOBlockQuantity
    {
        public PressureTypes PressureType { get; set; }

        /// <summary>
        /// The supply value; its unit is kept as a separate string, not as a Unit.
        /// </summary>
        public Value SensorSupply { get; set; }

        public string SensorSupplyUnit { get; set; }
    }

    public class IOBlockTemperatureBase : IOBlockQuantity
    {
        public Sensor Sensor { get; set; }

        public TemperatureScales TemperatureScale { get; set; }
    }

    public class IOBlockTemperatureTC : IOBlockTemperatureBase
    {
        /// <summary>
        /// Reference junction compensation of a thermocouple.
        /// </summary>
        public enum RJModes
        {
            /// <summary>
            /// Only RjInt, INTERNAL, EXTERNAL and MANUAL are aliases; None, No, Disabled and
            /// NotSpecified are distinct values, so a test for one does not catch the others.
            /// </summary>
            Undefined = 0,
            None,
            Internal,
            External,
            Manual,
            No,
            RJ0,
            RjBasedOnSensor,
            SingleRTD,
            NotSpecified,
            Disabled,
            ANALOG,
            RjInt = Internal,
            INTERNAL = Internal,
            EXTERNAL = External,
            MANUAL = Manual,
        }

        public RJModes RJMode { get; set; }

        public Sensor ExternalRJSensor { get; set; }

        public Value ManualRJTemperature { get; set; }

        public int ChannelNumber { get; set; }
    }

    public class IOBlockTemperatureRTD : IOBlockTemperatureBase
    {
        public int ChannelNumber { get; set; }
    }

    public class IOBlockAnalogReadout : IOBlockQuantity
    {
        public double RequiredReadability { get; set; }

        /// <summary>
        /// KeyedValueQuantity names only 14 and 15, so an unset block holds 0, which matches no
        /// name.
        /// </summary>
        public KeyedValueQuantity KeyedQuantity { get; set; }

        public bool UseEntryResolution { get; set; }
    }

    public class IOBlockDigitalReadout : IOBlockQuantity
    {
        public double RequiredResolution { get; set; }

        public KeyedValueQuantity KeyedQuantity { get; set; }

        public bool UseEntryResolution { get; set; }
    }

    public class IOBlockDigital : IOBlockSpanBase
    {
        public LoopSupplys LoopSupply { get; set; }

        public KeyedValueQuantity KeyedQuantity { get; set; }
    }

    /// <summary>
    /// The output of a switch: the set and reset points and the state it switches to.
    /// </summary>
    public class IOBlockState : IOBlockBase
    {
        /// <summary>
        /// Switch states, with the calibrators' codes.
        /// </summary>
        public enum States
        {
            /// <summary>
            /// These values are the codes the calibrators use, so they must keep their numbers;
            /// Unknown is the default.
            /// </summary>
            Unknown = 0,
            Closed = 1,
            Open = 2,
        }

        public Value SetPoint { get; set; }

        public Value ReSetPoint { get; set; }

        /// <summary>
        /// Defaults to Unknown when not set.
        /// </summary>
        public States SetState { get; set; }

        public ContactTypes ContactType { get; set; }

        public double TriggerLevel { get; set; }

        public bool InvertOpenClose { get; set; }
    }
}
