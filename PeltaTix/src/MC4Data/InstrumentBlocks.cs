/*
 * Fixed-layout structs that mirror the binary blocks of an MC4 instrument record and are converted
 * to and from bytes by RecordBytes. Every struct is sequential with Pack = 1, so a block's byte
 * length is the plain sum of its fields, and field order and types fix the layout. MC4Instrument
 * reads and writes each struct as one whole block through GetStruct and SetStruct. Range is nested
 * inside the range, limit and scan structs.
 */
using System.Runtime.InteropServices;
using TorlaRex.MC6Data;

namespace PeltaTix.MC4Data
{
    // Fixed-layout blocks of an MC4 instrument record (little-endian, Pack = 1). Values are in the base units
    // of the function (see CommHandler.ConvertAnyUnitToBaseUnit).

    /// <summary>
    /// Setup of one side (input or output) of an instrument: function port mode, unit, sensor and signal settings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IOSetupBlock
    {
        /// <summary>
        /// The first 8 bytes are single-byte codes. MC4Instrument.IsSwitch reads FunctionPortMode
        /// of the output block as a Constants.function_port_modes value.
        /// </summary>
        public sbyte FunctionPortMode;
        public byte UnitCode;
        public byte MainSensor;
        public byte MainSensorScale;
        public byte ExtRJSensor;
        public byte ExtRJSensorScale;
        public sbyte RefJunction;
        public sbyte PressureType;
        public float ManualRJTemperature;
        public float GenAmplitude;
        public sbyte SwitchSound;
        public sbyte TriggerLevel;
        public sbyte GenWaveform;
        public sbyte SwitchStateInversion;
        public sbyte DefaultKeyedResolution;
        public byte FreqPulseDutyCycle;
        /// <summary>
        /// With this field the block totals 24 bytes: 8 one-byte codes, 2 floats, 6 more bytes and
        /// this ushort.
        /// </summary>
        public ushort fill;

        public static IOSetupBlock FromBytes(byte[] data) { return RecordBytes.FromBytes<IOSetupBlock>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// A range as its start value and its span.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Range
    {
        /// <summary>
        /// Worked example: range_0_value 4 and range_span_value 16 give Range100 = 20.
        /// </summary>
        public float range_0_value;
        public float range_span_value;

        /// <summary>
        /// The end of the range (100 %).
        /// </summary>
        public float Range100 { get { return range_0_value + range_span_value; } }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IORange
    {
        /// <summary>
        /// 32 bytes in all: two 8-byte ranges, then 2 + 1 + 1 + 4 + 4 + 4. The leading input_range
        /// has the same layout as in SwitchInstrumentRange, which uses the same block id.
        /// </summary>
        public Range input_range;
        public Range output_range;
        public ushort transfer_function_code;
        public byte advancement_method;
        public byte test_point_repeat_mode;
        public int test_point_set_code;
        public float setpoint_delay_time;
        public float test_point_deviation_limit;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SwitchInstrumentRange
    {
        /// <summary>
        /// 20 bytes in all; input_range sits at offset 0, as in IORange.
        /// </summary>
        public Range input_range;
        public float expected_set_point;
        public float expected_reset_point;
        public byte set_point_error_calculation;
        public byte reset_point_error_calculation;
        public ushort switch_test_cycles;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SwitchLimits
    {
        public Range set;
        public Range reset;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SwitchScanRanges
    {
        /// <summary>
        /// The set and reset limits take 8 bytes each, so the delays start at offset 16 and the
        /// struct totals 24 bytes.
        /// </summary>
        public SwitchLimits limits;
        public ushort prescan_step_delay;
        public ushort switch_ramp_delay;
        /// <summary>
        /// MarshalAs U1 keeps each bool at one byte. Without it the marshaller uses a 4-byte bool,
        /// which would shift every later field.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool separate_reset_point_limits;
        [MarshalAs(UnmanagedType.U1)]
        public bool switch_prescan_in_use;
        [MarshalAs(UnmanagedType.U1)]
        public bool update_instrument_ramp_data;
        public byte switch_default_state;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatabaseFlags
    {
        public byte mask;
        public byte settings;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ErrorLimits
    {
        /// <summary>
        /// Four floats, 16 bytes. MC4Instrument uses this layout for both the main limits and the
        /// switch reset-point limits.
        /// </summary>
        public float reject_limit;
        public float adjust_limit;
        public float adjust_to_limit;
        public float do_not_adjust_limit;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AcceptMethod
    {
        public byte accept_method_code;
        public byte error_calc_method;
        public sbyte error_percent_resolution;
        /// <summary>
        /// U1 keeps AcceptMethod at 4 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool require_stable_output_signal;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DesiredCalibrationRepeats
    {
        public ushort desired_as_found_repeats;
        public ushort desired_as_left_repeats;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PreviousCalibrationDate
    {
        public uint calibration_interval;
    }
}
