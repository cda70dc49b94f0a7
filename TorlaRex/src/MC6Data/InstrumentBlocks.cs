/*
 * Fixed-size blocks of an instrument record are defined here as sequential structs with Pack = 1,
 * so each block's bytes are its fields in declaration order with no padding. Every block
 * round-trips through RecordBytes with FromBytes and ToBytes. Date fields are the packed 4-byte
 * Date from DeviceRecords. Fill fields keep the following fields and the total size at their wire
 * offsets. The block sizes differ, so each byte array must be parsed with the struct of its own
 * block.
 */
using System.Runtime.InteropServices;

namespace TorlaRex.MC6Data
{
    // Blocks of the instrument record (MC6Instrument), little-endian with Pack = 1.

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RangeValues
    {
        /// <summary>
        /// Eight bytes: the zero value and the span. The top of the range is range_0_value +
        /// range_span_value.
        /// </summary>
        public float range_0_value;
        public float range_span_value;
    }

    /// <summary>
    /// RANGES block of a transmitter (shares the block with SwitchInstrumentRange).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IORange
    {
        /// <summary>
        /// 32 bytes: two 8-byte ranges, a 2-byte code, two flag bytes and three 4-byte values.
        /// </summary>
        public RangeValues input_range;
        public RangeValues output_range;
        public ushort transfer_function_code;
        public byte test_points_are_output_values;
        public byte test_point_repeat_mode;
        public int test_point_set_code;
        public float test_point_deviation_limit;
        public float setpoint_delay_time;

        public static IORange FromBytes(byte[] data) { return RecordBytes.FromBytes<IORange>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// RANGES block of a switch.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct SwitchInstrumentRange
    {
        /// <summary>
        /// 24 bytes, not the 32 of IORange, so the bytes of a shared RANGES block must be parsed
        /// with the struct for the instrument kind.
        /// </summary>
        public RangeValues input_range;
        public float expected_set_point;
        public float expected_reset_point;
        public byte set_point_error_calculation;
        public byte reset_point_error_calculation;
        public byte switch_default_state;
        public byte use_reset_point_error_multiplier;
        public ushort desired_extra_repeats;
        /// <summary>
        /// Pads the block to 24 bytes.
        /// </summary>
        public ushort fill;

        public static SwitchInstrumentRange FromBytes(byte[] data) { return RecordBytes.FromBytes<SwitchInstrumentRange>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// ACCEPT_METHOD block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AcceptMethod
    {
        /// <summary>
        /// Three bytes. fill is the last byte.
        /// </summary>
        public byte accept_method_code;
        public byte require_stable_output_signal;
        public byte fill;

        public static AcceptMethod FromBytes(byte[] data) { return RecordBytes.FromBytes<AcceptMethod>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// DESIRED_REPEATS block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DesiredCalibrationRepeats
    {
        /// <summary>
        /// Four bytes: two 16-bit repeat counts.
        /// </summary>
        public ushort desired_as_found_repeats;
        public ushort desired_as_left_repeats;

        public static DesiredCalibrationRepeats FromBytes(byte[] data) { return RecordBytes.FromBytes<DesiredCalibrationRepeats>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// CALIBRATION_DUE_INTERVAL block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct CalibrationDueInterval
    {
        /// <summary>
        /// Eight bytes: the 4-byte packed Date, a 16-bit interval and two single-byte codes.
        /// </summary>
        public Date calibration_due_date;
        public ushort calibration_interval_value;
        public byte calibration_interval_unit;
        public byte due_date_calculation_formula;

        public static CalibrationDueInterval FromBytes(byte[] data) { return RecordBytes.FromBytes<CalibrationDueInterval>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// ERROR_CALCULATION block: method and the error resolution of each error limit range.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ErrorCalculation
    {
        /// <summary>
        /// The ten resolutions are sbyte, so they can hold negative values in the manner of
        /// display_resolutions, for example -2 as in DR_MINUS_2.
        /// </summary>
        public Constants.error_calc_methods error_calc_method;
        public sbyte error_resolution_max_0;
        public sbyte error_resolution_max_1;
        public sbyte error_resolution_max_2;
        public sbyte error_resolution_max_3;
        public sbyte error_resolution_max_4;
        public sbyte error_resolution_max_5;
        public sbyte error_resolution_max_6;
        public sbyte error_resolution_max_7;
        public sbyte error_resolution_max_8;
        public sbyte error_resolution_max_9;

        public static ErrorCalculation FromBytes(byte[] data) { return RecordBytes.FromBytes<ErrorCalculation>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// ERROR_LIMITS_VALUES block: basic and reading limits of each error limit range and the change points between ranges.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ErrorLimits
    {
        /// <summary>
        /// 29 floats, 116 bytes. There are ten basic limits and ten reading limits, one for each
        /// error limit range 0 to 9.
        /// </summary>
        public float reject_limit_basic_0;
        public float reject_limit_basic_1;
        public float reject_limit_basic_2;
        public float reject_limit_basic_3;
        public float reject_limit_basic_4;
        public float reject_limit_basic_5;
        public float reject_limit_basic_6;
        public float reject_limit_basic_7;
        public float reject_limit_basic_8;
        public float reject_limit_basic_9;
        public float reject_limit_reading_0;
        public float reject_limit_reading_1;
        public float reject_limit_reading_2;
        public float reject_limit_reading_3;
        public float reject_limit_reading_4;
        public float reject_limit_reading_5;
        public float reject_limit_reading_6;
        public float reject_limit_reading_7;
        public float reject_limit_reading_8;
        public float reject_limit_reading_9;
        /// <summary>
        /// Only nine change points exist, for ranges 1 to 9, because ten ranges have nine
        /// boundaries between them.
        /// </summary>
        public float change_point_to_1;
        public float change_point_to_2;
        public float change_point_to_3;
        public float change_point_to_4;
        public float change_point_to_5;
        public float change_point_to_6;
        public float change_point_to_7;
        public float change_point_to_8;
        public float change_point_to_9;

        public static ErrorLimits FromBytes(byte[] data) { return RecordBytes.FromBytes<ErrorLimits>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// OTHER_ERROR_LIMITS block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct OtherErrorLimits
    {
        /// <summary>
        /// Four floats, 16 bytes.
        /// </summary>
        public float adjust_limit_multiplier;
        public float adjust_to_limit_multiplier;
        public float do_not_adjust_limit_multiplier;
        public float reject_limit_asymmetry_correction;

        public static OtherErrorLimits FromBytes(byte[] data) { return RecordBytes.FromBytes<OtherErrorLimits>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// SWITCH_PRESCAN block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct SwitchScanRanges
    {
        /// <summary>
        /// 16 bytes. fill keeps prescan_step_delay at offset 2 so that the floats start at offset
        /// 4.
        /// </summary>
        public byte switch_prescan_in_use;
        public byte fill;
        public ushort prescan_step_delay;
        public float switch_ramp_start;
        public float switch_ramp_end;
        public ushort switch_ramp_delay;
        /// <summary>
        /// Pads the block to 16 bytes.
        /// </summary>
        public ushort fill2;

        public static SwitchScanRanges FromBytes(byte[] data) { return RecordBytes.FromBytes<SwitchScanRanges>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// INPUT_EXTRA_SETTINGS block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct InputExtraSettings
    {
        /// <summary>
        /// 12 bytes. fill puts the float at offset 4.
        /// </summary>
        public byte sensor_supply_function;
        public byte sensor_supply_unit;
        public byte controller_ctrl_function;
        public byte fill;
        public float sensor_supply_output_value;
        public uint fuzzy_controller_search_key;

        public static InputExtraSettings FromBytes(byte[] data) { return RecordBytes.FromBytes<InputExtraSettings>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// One entry of the DATABASE_FLAGS block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DatabaseFlags
    {
        /// <summary>
        /// A two-byte entry. The block holds a series of these, and each entry is parsed
        /// separately.
        /// </summary>
        public byte mask;
        public byte settings;

        public static DatabaseFlags FromBytes(byte[] data) { return RecordBytes.FromBytes<DatabaseFlags>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// WORK_ORDER_PARAMETERS block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct WorkOrderParameters
    {
        /// <summary>
        /// Eight bytes: two packed Dates.
        /// </summary>
        public Date work_order_start_date;
        public Date work_order_end_date;

        public static WorkOrderParameters FromBytes(byte[] data) { return RecordBytes.FromBytes<WorkOrderParameters>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }
}
