// ReSharper disable InconsistentNaming
namespace PeltaTix.MC4Data.Constants
{
    // The enums down to error_calc_methods have the members and numbers of the MC6 driver's enums
    // (TorlaRex/src/MC6Data/Constants). The MC4 driver's files name them as PeltaTix.MC4Data.Constants.x,
    // which a type of another namespace cannot be, so they stand here again.

    public enum advancement_methods
    {
        AM_FREE       = 0,  // no supervision, can cancel at any point
        AM_SUPERVICED = 1,  // same but supervised
        /// <summary>
        /// AM_MAX is a count of valid methods rather than a method, and it must stay after the last
        /// one.
        /// </summary>
        AM_MAX        = 2,
    }

    public enum calibration_methods
    {
        CM_MANUAL       = 0,
        CM_AUTOMATIC    = 1,
        /// <summary>
        /// With no explicit value, CM_MAX becomes 2, which is the count of the methods above.
        /// </summary>
        CM_MAX
    }

    public enum current_units
    {
        C_UNIT_uA      = 0,
        C_UNIT_mA      = 1,
        /// <summary>
        /// C_UNIT_MAX counts the valid units, so add new IDs before it and increase it.
        /// </summary>
        C_UNIT_MAX     = 2                    // Always after most recently added ID
    }

    public enum error_graph_scalings
    {
        /// <summary>
        /// These values fill the 3-bit FLAG0_ERROR_GRAPH_SCALING_MASK field in
        /// database_flag_definitions. They are not ordered by scale size.
        /// </summary>
        FLAG0_ERROR_GRAPH_SCALING_2      = 0,
        FLAG0_ERROR_GRAPH_SCALING_4      = 1,
        FLAG0_ERROR_GRAPH_SCALING_5      = 2,
        FLAG0_ERROR_GRAPH_SCALING_10     = 3,
        FLAG0_ERROR_GRAPH_SCALING_QUATER = 4,
        FLAG0_ERROR_GRAPH_SCALING_HALF   = 5,
        FLAG0_ERROR_GRAPH_SCALING_1      = 6,
        FLAG0_ERROR_GRAPH_SCALING_1p5    = 7
    }

    public enum frequency_units
    {
        FQ_UNIT_Hz          = 0,
        FQ_UNIT_kHz         = 1,
        FQ_UNIT_cph         = 2,
        FQ_UNIT_cpm         = 3,
        FQ_UNIT_1_per_Hz    = 4,
        FQ_UNIT_1_per_kHz   = 5,
        FQ_UNIT_1_per_MHz   = 6,
        /// <summary>
        /// FQ_UNIT_MAX counts the valid units and bounds valid values to 0 to 6. Add new units before
        /// it.
        /// </summary>
        FQ_UNIT_MAX         = 7            // Always after most recently added ID
    }

    public enum pressure_module_type_eeprom
    {
        /// <summary>
        /// Stored numbering differs from pressure_types: here absolute is 1, while PT_ABSOLUTE is
        /// 0.
        /// </summary>
        BAROM_TYPE_EEPROM = 0,
        ABS_TYPE_EEPROM = 1,
        GAUGE_TYPE_EEPROM = 2,
        DIFF_TYPE_EEPROM = 3

    }

    public enum pressure_types : byte
    {
        /// <summary>
        /// PT_MAX and PT_NONE share the value 3, so a lookup of 3 by name is ambiguous.
        /// </summary>
        PT_ABSOLUTE = 0,
        PT_GAUGE = 1,
        PT_DIFFERENTIAL = 2,
        PT_MAX = 3,
        PT_NONE = 3

    }

    public enum pressure_units
    {
        /// <summary>
        /// Built-in units run from 0 through 39. Additions are not in physical order; for example,
        /// cmH2O at 4 deg C is 34 while mmH2O at 4 deg C is 24, so never infer a unit family from a
        /// numeric range.
        /// </summary>
        P_UNIT_Pa = 0,
        P_UNIT_hPa = 1,
        P_UNIT_mbar = 2,
        P_UNIT_kPa = 3,
        P_UNIT_bar = 4,
        P_UNIT_MPa = 5,
        P_UNIT_lbf_per_ft2 = 6,
        P_UNIT_psi = 7,
        P_UNIT_gf_per_cm2 = 8,
        P_UNIT_kgf_per_m2 = 9,
        P_UNIT_kgf_per_cm2 = 10,
        P_UNIT_kp_per_cm2 = 11,
        P_UNIT_at = 12,
        P_UNIT_mmH2O = 13,
        P_UNIT_cmH2O = 14,
        P_UNIT_mH2O = 15,
        P_UNIT_iwc = 16,
        P_UNIT_ftH2O = 17,
        P_UNIT_mmHg = 18,
        P_UNIT_cmHg = 19,
        P_UNIT_mHg = 20,
        P_UNIT_inHg = 21,
        P_UNIT_mmHg_at_0_deg_C = 22,
        P_UNIT_inHg_at_0_deg_C = 23,
        P_UNIT_mmH2O_at_4_deg_C = 24,
        P_UNIT_inH2O_at_4_deg_C = 25,
        P_UNIT_ftH2O_at_4_deg_C = 26,
        P_UNIT_inH2O_at_60_deg_F = 27,
        P_UNIT_mmH2O_at_68_deg_F = 28,
        P_UNIT_inH2O_at_68_deg_F = 29,
        P_UNIT_ftH2O_at_68_deg_F = 30,
        P_UNIT_torr = 31,
        P_UNIT_atm = 32,
        P_UNIT_osi = 33,
        P_UNIT_cmH2O_at_4_deg_C = 34,
        P_UNIT_mmH2O_at_60_deg_F = 35,
        P_UNIT_cmH2O_at_60_deg_F = 36,
        P_UNIT_ftH2O_at_60_deg_F = 37,
        P_UNIT_cmH2O_at_68_deg_F = 38,
        P_UNIT_inH2O = 39,
        /// <summary>
        /// Codes 40..63 are unassigned. User-defined units start at 64, and P_UNIT_USER_DEF_MAX and
        /// P_UNIT_MAX both equal 255, the byte limit.
        /// </summary>
        P_UNIT_USER_DEF_FIRST = 64,
        P_UNIT_USER_DEF_MAX = 255,
        P_UNIT_MAX = 255

    }

    public enum resistance_units
    {
        /// <summary>
        /// R_UNIT_MAX is the count of units, not a valid unit.
        /// </summary>
        R_UNIT_Ohm = 0,
        R_UNIT_kOhm = 1,
        R_UNIT_MAX = 2

    }

    public enum sensor_display_resolutions : byte
    {
        /// <summary>
        /// The index increases as resolution gets finer, the reverse of keyed_value_resolutions.
        /// </summary>
        SDR_10 = 0,
        SDR_1 = 1,
        SDR_0p1 = 2,
        SDR_0p01 = 3,
        SDR_0p001 = 4,
        SDR_0p0001 = 5,
        SDR_0p00001 = 6,
        SDR_0p000001 = 7

    }

    public enum stepping_modes
    {
        /// <summary>
        /// Bits 5..7 are flags and bits 0..2 hold the type index; for example, STEP_DOWN_UP is
        /// 32|64|128|2 = 226 and has index 2.
        /// </summary>
        STEP_VALID_DIRECTION_BIT = 32,
        STEP_DIRECTION_DOWN_BIT = 64,
        STEP_BOTH_DIRECTIONS_BIT = 128,
        STEP_TYPE_INDEX_BIT_MASK = 7,
        STEP_UP = STEP_VALID_DIRECTION_BIT,
        STEP_UP_DOWN = STEP_VALID_DIRECTION_BIT | STEP_BOTH_DIRECTIONS_BIT | 1,
        STEP_DOWN_UP = STEP_DIRECTION_DOWN_BIT | STEP_BOTH_DIRECTIONS_BIT | STEP_VALID_DIRECTION_BIT | 2,
        STEP_DOWN = STEP_VALID_DIRECTION_BIT | STEP_DIRECTION_DOWN_BIT | 3

    }

    public enum switch_error_calc_directions
    {
        /// <summary>
        /// A set bit disables a direction, so 0 enables both directions and 3 disables both.
        /// </summary>
        SECD_INTERNAL_DOWN_DISABLED_BIT = 1,                                               // ...xxx1
        SECD_INTERNAL_UP_DISABLED_BIT = 2,                                                    // ..xxx1.
        SECD_UP_AND_DOWN_ENABLED = 0,
        SECD_UP_ENABLED_DOWN_DISABLED = SECD_INTERNAL_DOWN_DISABLED_BIT,
        SECD_UP_DISABLED_DOWN_ENABLED = SECD_INTERNAL_UP_DISABLED_BIT,
        SECD_NONE_ENABLED = ( SECD_INTERNAL_DOWN_DISABLED_BIT | SECD_INTERNAL_UP_DISABLED_BIT )

    }

    public enum temperature_scales : byte
    {
        /// <summary>
        /// Stored as a byte; the values are protocol codes.
        /// </summary>
        TS_IPTS68 = 0,
        TS_ITS90 = 1

    }

    public enum temperature_units
    {
        /// <summary>
        /// T_UNIT_MAX is a count.
        /// </summary>
        T_UNIT_DEG_C = 0,
        T_UNIT_DEG_F = 1,
        T_UNIT_K = 2,
        T_UNIT_DEG_REAMUR = 3,
        T_UNIT_RANKINE = 4,
        T_UNIT_MAX = 5

    }

    public enum test_point_set_codes
    {
        // test point sets, organized by what the displayed number of points should be

            /// <summary>
            /// A negative code means equal steps and its magnitude is the point count; for example, -11
            /// gives 11 points.
            /// </summary>
            TPC_EQUAL_STEPS_3 = -3,       // get number of points from item at [13]
            TPC_EQUAL_STEPS_5 = -5,       //           - " -
            TPC_EQUAL_STEPS_6 = -6,       //           - " -
            TPC_EQUAL_STEPS_11 = -11,     //           - " -

            /// <summary>
            /// A positive code below 50 is a fixed table type. Codes from 50 through 268435455
            /// (0x0FFFFFFF) are user codes.
            /// </summary>
            TPC_FREE_7_NORMAL = 1,        // points are entered as [13] to [19] and the number of points is 7, normal >= 0, useable for transfer_function 2^x, sqrt(x), sqrt3(x), sqrt5(x)
            TPC_FREE_7_VALVE = 2,         //              - " -                                                                                                              , user must ensure that points are >= 0, useable for transfer_function valve
            TPC_FREE_4_VALVE = 3,         // points are entered as [13] to [16] and the number of points is 4, normal >= 0
            TPC_FREE_9_VALVE = 4,         // 9 point table for 2^ fluid valve, must be from -1 to +1 range, -1
            TPC_FIRST_USER_CODE = 50,
            TPC_LAST_USER_CODE = 268435455,
            TPC_FREE_11 = TPC_EQUAL_STEPS_11,    // lowest fixed code
            TPC_ALLOWED_ZERO = 0,                // codes below are equal-step sets
            TPC_FIRST_FREE_CODE = TPC_FIRST_USER_CODE,
            TPC_USERMIN = TPC_FIRST_USER_CODE

    }

    public enum voltage_units
    {
        /// <summary>
        /// V_UNIT_MAX is a count.
        /// </summary>
        V_UNIT_uV = 0,
        V_UNIT_mV = 1,
        V_UNIT_V = 2,
        V_UNIT_MAX = 3

    }

    public enum error_calc_methods : ushort
    {
        /// <summary>
        /// Bit 0 means the error is computed from output, and bits 1 to 4 select the formula: 4 for
        /// absolute, 8 for percentage, 10 for reading percentage.
        /// </summary>
        EC_NO_ERROR_CALC                  = 0,          // 0x00

        EC_INPUT_ABSOLUTE                 = 4,          // 0x04
        EC_OUTPUT_ABSOLUTE                = 5,          // 0x05

        EC_INPUT_PERCENTAGE               = 8,          // 0x08
        EC_OUTPUT_PERCENTAGE              = 9,          // 0x09

        EC_INPUT_READING_PERCENTAGE       = 10,         // 0x0A
        EC_OUTPUT_READING_PERCENTAGE      = 11,         // 0x0B

        //These are only for database files, not for instrument's use (input projected from output)!!!
        EC_PROJECTEDINPUT_ABSOLUTE        = 132,        // 0x84
        EC_PROJECTEDINPUT_PERCENTAGE      = 136,        // 0x88
        EC_PROJECTEDINPUT_READING_PERCENTAGE = 138,     // 0x8A

        EC_OUTPUT_READING_PERC            = EC_OUTPUT_READING_PERCENTAGE,
        /// <summary>
        /// End of the instrument methods: above every method an instrument may hold.
        /// </summary>
        EC_MAX                            = 12
    }

    /// <summary>
    /// Function (port) modes of the MC4. The values are numbers of this driver, shared with the simulated MC4;
    /// all lie in 0...127 because a mode is stored as an sbyte.
    /// </summary>
    public enum function_port_modes
    {
        FPM_NONE_SPESIFIED = 0,
        FPM_ENTERED_VALUE_KEY = 1,
        FPM_ET_DEFAULT_MODE = 2,
        FPM_MEASURE_STATE_DI = 3,

        FPM_MEASURE_ABSOLUTE_PRESSURE_INT1_P = 4,
        FPM_MEASURE_GAUGE_PRESSURE_INT1_P = 5,
        FPM_MEASURE_DIFF_PRESSURE_INT1_P = 6,
        FPM_MEASURE_ANY_PRESSURE_INT1_P = 7,
        FPM_MEASURE_BAROMETRIC_PRESSURE_INT1_P = 8,
        FPM_MEASURE_ABSOLUTE_PRESSURE_INT2_P = 9,
        FPM_MEASURE_GAUGE_PRESSURE_INT2_P = 10,
        FPM_MEASURE_DIFF_PRESSURE_INT2_P = 11,
        FPM_MEASURE_ANY_PRESSURE_INT2_P = 12,
        FPM_MEASURE_BAROMETRIC_PRESSURE_INT2_P = 13,
        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT_P = 14,
        FPM_MEASURE_GAUGE_PRESSURE_EXT_P = 15,
        FPM_MEASURE_DIFF_PRESSURE_EXT_P = 16,
        FPM_MEASURE_ANY_PRESSURE_EXT_P = 17,
        FPM_MEASURE_BAROMETRIC_PRESSURE_EXT_P = 18,

        FPM_MEASURE_CURRENT_24V_OFF_EL_MEASURE = 20,
        FPM_MEASURE_CURRENT_24V_ON_EL_MEASURE = 21,
        FPM_MEASURE_CURRENT_24V_HART_EL_MEASURE = 22,
        FPM_MEASURE_VOLTAGE_EL_MEASURE = 23,
        FPM_MEASURE_FREQUENCY_EL_MEASURE = 24,
        FPM_COUNT_RISING_PULSES_EL_MEASURE = 25,
        FPM_COUNT_FALLING_PULSES_EL_MEASURE = 26,
        FPM_SENSE_SWITCH_STATE_EL_MEASURE = 27,
        FPM_NONE_I_IMPEDANCE_EL_MEASURE = 28,
        FPM_NONE_U_IMPEDANCE_EL_MEASURE = 29,

        FPM_GENERATE_VOLTAGE_ET = 30,
        FPM_GENERATE_CURRENT_SOURCE_ET = 31,
        FPM_GENERATE_CURRENT_SINK_ET = 32,
        FPM_GENERATE_SYMMETRIC_FREQUENCY_ET = 33,
        FPM_GENERATE_POSITIVE_FREQUENCY_ET = 34,
        FPM_GENERATE_SYMMETRIC_PULSES_ET = 35,
        FPM_GENERATE_POSITIVE_PULSES_ET = 36,

        FPM_MEASURE_LOW_VOLTAGE_0C_RJ_ET = 40,
        FPM_MEASURE_LOW_VOLTAGE_EXT_RJ_ET = 41,
        FPM_MEASURE_LOW_VOLTAGE_INT_RJ_ET = 42,
        FPM_MEASURE_LOW_VOLTAGE_MAN_RJ_ET = 43,
        FPM_GENERATE_LOW_VOLTAGE_0C_RJ_ET = 44,
        FPM_GENERATE_LOW_VOLTAGE_EXT_RJ_ET = 45,
        FPM_GENERATE_LOW_VOLTAGE_INT_RJ_ET = 46,
        FPM_GENERATE_LOW_VOLTAGE_MAN_RJ_ET = 47,
        FPM_MEASURE_TC_0C_RJ_ET = 48,
        FPM_MEASURE_TC_EXT_RJ_ET = 49,
        FPM_MEASURE_TC_INT_RJ_ET = 50,
        FPM_MEASURE_TC_MAN_RJ_ET = 51,
        FPM_SIMULATE_TC_0C_RJ_ET = 52,
        FPM_SIMULATE_TC_EXT_RJ_ET = 53,
        FPM_SIMULATE_TC_INT_RJ_ET = 54,
        FPM_SIMULATE_TC_MAN_RJ_ET = 55,

        FPM_MEASURE_RTD_ET = 60,
        FPM_SIMULATE_RTD_ET = 61,
        FPM_MEASURE_RESISTANCE_ET = 62,
        FPM_SIMULATE_RESISTANCE_ET = 63,
        FPM_MEASURE_OTHER_SENSOR_OHMS_ET = 64,
        FPM_SIMULATE_OTHER_SENSOR_OHMS_ET = 65,
        FPM_MEASURE_OTHER_SENSOR_RJ_ET = 66,
        FPM_SIMULATE_OTHER_SENSOR_RJ_ET = 67,
        FPM_MEASURE_RJ_INTERNAL_ET = 68,
        FPM_MEASURE_RJ_RTD_ET = 69,

        /// <summary>
        /// Modes asked of the internal pressure module (GET_MODULE only).
        /// </summary>
        NEW_PRES_GPOFF = 100,
        NEW_PRES_ON = 101,
        NEW_PRES_COMPENSATED = 102,
        /// <summary>
        /// Modes asked of the external pressure module (GET_MODULE only).
        /// </summary>
        EXT_M_MANOMETER = 103,
        EXT_M_BAROMETER = 104,
        EXT_M_ABSOLUTE = 105,
        EXT_M_DIFFERENTIAL = 106,
        EXT_M_MANOMETER_FAST = 107,
        EXT_M_BAROMETER_FAST = 108,
        EXT_M_ABSOLUTE_FAST = 109,

        /// <summary>
        /// The pressure measuring modes by the module's pressure type: internal module (INT1) and external module.
        /// </summary>
        PRES_RAW = FPM_MEASURE_GAUGE_PRESSURE_INT1_P,
        PRES_ONLYCOMP = FPM_MEASURE_ABSOLUTE_PRESSURE_INT1_P,
        PRES_ONLYRAW = FPM_MEASURE_BAROMETRIC_PRESSURE_INT1_P,
        PRES_DIFF = FPM_MEASURE_DIFF_PRESSURE_INT1_P,
        EXT_RAW = FPM_MEASURE_GAUGE_PRESSURE_EXT_P,
        EXT_ONLYCOMP = FPM_MEASURE_ABSOLUTE_PRESSURE_EXT_P,
        EXT_ONLYRAW = FPM_MEASURE_BAROMETRIC_PRESSURE_EXT_P,
        EXT_DIFF = FPM_MEASURE_DIFF_PRESSURE_EXT_P
    }

    /// <summary>
    /// Switch trigger levels other than a voltage; a voltage level v (-1...14 V) is stored as v + 1 (0...15).
    /// </summary>
    public enum triggering_levels : byte
    {
        TL_OPEN_COLECTOR = 16,
        TL_HIGH_CURRENT = 17
    }

    /// <summary>
    /// Transfer functions: the fixed ones, and the range of the user's transfer tables.
    /// </summary>
    public enum transfer_functions : ushort
    {
        TRF_Linear = 1,
        TRF_sqrt = 2,
        TRF_pow2 = 3,
        TRF_2nd_order = 4,
        TRF_3rd_order = 5,
        TRF_5th_order = 6,
        TRF_SWITCH = 7,
        TRF_CUSTOM_FIRST_00010 = 10,
        TRF_CUSTOM_LAST_32767 = 32767
    }

    /// <summary>
    /// Index of a module's specification range.
    /// </summary>
    public enum module_specs_index
    {
        SPAN = 0
    }

    public enum output_waveforms : sbyte
    {
        OW_SYMMETRIC = 0,
        OW_POSITIVE = 1
    }
}
