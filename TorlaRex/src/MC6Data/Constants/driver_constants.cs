// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

/// <summary>
/// Error display resolution: the number of decimals, negative for tens and hundreds; 0 = as the channel shows.
/// </summary>
internal enum display_resolutions : sbyte
{
    DR_MINUS_3 = -3,
    DR_MINUS_2 = -2,
    DR_MINUS_1 = -1,
    DR_AS_CHANNEL_INFORMATION = 0,
    DR_1 = 1,
    DR_2 = 2,
    DR_3 = 3,
    DR_4 = 4,
    DR_5 = 5,
    DR_6 = 6
}

/// <summary>
/// Indexes of the limits in CvDSensor.sensor_signal_range and electrical_range.
/// </summary>
internal enum sensor_signal_range_values
{
    SSRV_SENSOR_LOW_LIMIT = 0,
    SSRV_0_OR_SENSOR_MIDDLE = 1,
    SSRV_0_OR_SENSOR_MIDDLE_DOUBLE = 2
}

internal enum sensor_subranges : byte
{
    ST_SINGLE_RANGE_SENSOR = 1,
    ST_DOUBLE_RANGE_SENSOR = 2
}

internal enum polynomial_formulas : byte
{
    PF_D_Y_EQ_D_Y_DX_X = 1
}

internal enum calculation_solve_methods
{
    CSM_INVERSE_POLY_BISECTION_LOOP = 1
}

internal enum extra_fetaure_controller_function : byte
{
    ctrl_none = 0,
    ctrl_gauge = 1,
    ctrl_absp = 2,
    ctrl_diff = 3,
    ctrl_temper_c = 4
}

internal enum user_defined_pressure_unit_codes : uint
{
    PRES_UNIT_MIN = (uint)pressure_units.P_UNIT_USER_DEF_FIRST,
    PRES_UNIT_MIX = (uint)pressure_units.P_UNIT_USER_DEF_MAX
}

internal enum transfer_function_codes : ushort
{
    TFC_USER_MIN = (ushort)transfer_functions.TF_USER_FIRST,
    TFC_USER_MAX = (ushort)transfer_functions.TF_USER_LAST
}

internal enum user_password_state : byte
{
    /// <summary>
    /// Password state that makes the calibrator remove the user account.
    /// </summary>
    USER_REMOVE = 0xFF
}

/// <summary>
/// Model of the connected calibrator, set when its identity is read.
/// </summary>
internal static class measurement_module_index
{
    public static bool IsPanel;
    public static bool IsMC6Ex;
}
