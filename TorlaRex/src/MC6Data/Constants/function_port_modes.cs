using System.Linq;

namespace TorlaRex.MC6Data.Constants {
    /// <summary>
    /// Values must stay within 0..255, so new modes have to fit a byte even though the enum is
    /// int-backed. Numbering has gaps (3-4, 59-63, 75-79, 86-111, 187-202, 206-207), so never
    /// assume contiguous ranges.
    /// </summary>
    internal enum function_port_modes {         // maximum is 255

        FPM_NONE_SPECIFIED = 0,

        FPM_ENTERED_VALUE_KEY = 1,
        FPM_ENTERED_QUANTITY_VALUE_KEY = 2,
        FPM_ENTERED_VALUE = FPM_ENTERED_VALUE_KEY,
        FPM_ENTERED_QUANTITY_VALUE = FPM_ENTERED_QUANTITY_VALUE_KEY,

        // Modes the driver reads a module's data in (module queries and the pressure type of a module).
        INT_ABSOLUTE_PRESSURE = FPM_MEASURE_ABSOLUTE_PRESSURE_INT1_P,
        INT_GAUGE_PRESSURE = FPM_MEASURE_GAUGE_PRESSURE_INT1_P,
        INT_DIFFERENTIAL_PRESSURE = FPM_MEASURE_DIFF_PRESSURE_INT1_P,
        EXT_ABSOLUTE_PRESSURE = FPM_MEASURE_ABSOLUTE_PRESSURE_EXT1_P,
        EXT_BAROMETRIC_ABSOLUTE_PRESSURE = FPM_MEASURE_ABSOLUTE_PRESSURE_EXT1_P,
        EXT_GAUGE_PRESSURE = FPM_MEASURE_GAUGE_PRESSURE_EXT1_P,
        EXT_DIFFERENTIAL_PRESSURE = FPM_MEASURE_DIFF_PRESSURE_EXT1_P,
        ACTIVE_MEASUREMENT_INTERNAL_MODE = FPM_MEASURE_CURRENT_24V_ON_E,
        ACTIVE_MEASUREMENT_EXTERNAL_MODE = FPM_MEASURE_CURRENT_24V_OFF_E,
        ACTIVE_MEASUREMENT_MULTI_MODE_INPM = FPM_MEASURE_CURRENT_24V_ON_E,
        ACTIVE_SINK_INTERNAL_MODE = FPM_GENERATE_CURRENT_SOURCE_ET,
        ACTIVE_SINK_MULTI_MODE_INPM = FPM_GENERATE_CURRENT_SOURCE_ET,
        SIMULATE_EXTERNAL_MODE = FPM_GENERATE_CURRENT_SINK_ET,
        SIMULATE_MULTI_MODE_INPM = FPM_GENERATE_CURRENT_SINK_ET,
        MEASURE_RTD_2_WIRE = FPM_MEASURE_RTD_CH1_ET,
        MEASURE_RTD_4_WIRE = FPM_MEASURE_RTD_CH2_ET,
        MEASURE_TC = FPM_MEASURE_TC1_INT_RJ_ET,
        SIMULATE_TC = FPM_SIMULATE_TC1_INT_RJ_ET,
        MEASURE_TC_REF = FPM_MEASURE_TC1_EXT_RTD1_RJ_ET,

        // following 4 cannot be used to specify measure port key only,
        // they always refer to the one specific pressure module variable

        FPM_MEASURE_ABSOLUTE_PRESSURE_INT1_P = 5,      // pressure module in (usualy) higher port
        /// <summary>
        /// Each pressure source takes three consecutive values in the order absolute, gauge, diff,
        /// so the pressure type is (value - 5) % 3 and the source block is (value - 5) / 3; for
        /// example, 13 gives type 2 (diff) in block 2 (INT3).
        /// </summary>
        FPM_MEASURE_GAUGE_PRESSURE_INT1_P = 6,
        FPM_MEASURE_DIFF_PRESSURE_INT1_P = 7,

        FPM_MEASURE_ABSOLUTE_PRESSURE_INT2_P = 8,      // pressure module in (usualy) lower port
        FPM_MEASURE_GAUGE_PRESSURE_INT2_P = 9,
        FPM_MEASURE_DIFF_PRESSURE_INT2_P = 10,

        FPM_MEASURE_ABSOLUTE_PRESSURE_INT3_P = 11,      // pressure module is in (usualy higher) port with two pressure modules (diff-gauge model type only)
        FPM_MEASURE_GAUGE_PRESSURE_INT3_P = 12,
        FPM_MEASURE_DIFF_PRESSURE_INT3_P = 13,

        FPM_MEASURE_ABSOLUTE_PRESSURE_INT4_P = 14,      // pressure module is in (usualy lower) port with two pressure modules (diff-gauge model type only)
        FPM_MEASURE_GAUGE_PRESSURE_INT4_P = 15,
        FPM_MEASURE_DIFF_PRESSURE_INT4_P = 16,

        FPM_MEASURE_ABSOLUTE_PRESSURE_INT5_P = 17,      // pressure module is in (usualy higher) port with two pressure modules (abs-abs model type only)
        FPM_MEASURE_GAUGE_PRESSURE_INT5_P = 18,
        FPM_MEASURE_DIFF_PRESSURE_INT5_P = 19,

        FPM_MEASURE_ABSOLUTE_PRESSURE_INT6_P = 20,      // pressure module is in (usualy lower) port with two pressure modules (abs-abs model type only)
        FPM_MEASURE_GAUGE_PRESSURE_INT6_P = 21,
        FPM_MEASURE_DIFF_PRESSURE_INT6_P = 22,

        /// <summary>
        /// EXT blocks continue the same three-value stride from 23, so EXT1 starts at 23 and EXT12
        /// ends at 58.
        /// </summary>
        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT1_P = 23,      // eternal EXT module in (usualy higher) CONN1 external port (CONN1)
        FPM_MEASURE_GAUGE_PRESSURE_EXT1_P = 24,
        FPM_MEASURE_DIFF_PRESSURE_EXT1_P = 25,

        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT2_P = 26,      // eternal EXT module in (usualy lower) CONN2 external port (CONN2)
        FPM_MEASURE_GAUGE_PRESSURE_EXT2_P = 27,
        FPM_MEASURE_DIFF_PRESSURE_EXT2_P = 28,

        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT3_P = 29,      // eternal EXT module is in (usualy higher) CONN1 external port (CONN1) with two pressure modules (diff-gauge model type only)
        FPM_MEASURE_GAUGE_PRESSURE_EXT3_P = 30,
        FPM_MEASURE_DIFF_PRESSURE_EXT3_P = 31,

        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT4_P = 32,      // eternal EXT module is in (usualy lower) CONN2 external port (CONN2) with two pressure modules (diff-gauge model type only)
        FPM_MEASURE_GAUGE_PRESSURE_EXT4_P = 33,
        FPM_MEASURE_DIFF_PRESSURE_EXT4_P = 34,

        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT5_P = 35,      // eternal EXT module is in (usualy higher) CONN1 external port (CONN1) with two pressure modules (abs-abs model type only)
        FPM_MEASURE_GAUGE_PRESSURE_EXT5_P = 36,
        FPM_MEASURE_DIFF_PRESSURE_EXT5_P = 37,

        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT6_P = 38,      // eternal EXT module is in (usualy lower) CONN2 external port (CONN2) with two pressure modules (abs-abs model type only)
        FPM_MEASURE_GAUGE_PRESSURE_EXT6_P = 39,
        FPM_MEASURE_DIFF_PRESSURE_EXT6_P = 40,

        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT7_P = 41,      // eternal EXT module is in (usualy higher) CONN3 external port (CONN3 only available absolute type), some models only have this port, not ports MC4_DIANK_DP_UA_E, MC5_MEBA_VA_P, MC5_MENA_VA_P, MC6_MEBA_VA_P, MC6_MENA_VA_P
        FPM_MEASURE_GAUGE_PRESSURE_EXT7_P = 42,
        FPM_MEASURE_DIFF_PRESSURE_EXT7_P = 43,

        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT8_P = 44,      // eternal EXT module is in (usualy lower) CONN5 external port (CONN5 only available absolute type), some models only have this port, not ports MC4_DIANK_DP_UA_E, MC5_MEBA_VA_P, MC5_MENA_VA_P, MC6_MEBA_VA_P, MC6_MENA_VA_P
        FPM_MEASURE_GAUGE_PRESSURE_EXT8_P = 45,
        FPM_MEASURE_DIFF_PRESSURE_EXT8_P = 46,

        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT9_P = 47,      // eternal EXT module is in (usualy higher) CONN1 external port (CONN1) with two pressure modules (diff-gauge model type only), BaxS extension test - such combination of modules in external devices won't be available in production
        FPM_MEASURE_GAUGE_PRESSURE_EXT9_P = 48,
        FPM_MEASURE_DIFF_PRESSURE_EXT9_P = 49,

        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT10_P = 50,     // eternal EXT module is in (usualy lower) CONN2 external port (CONN2) with two pressure modules (diff-gauge model type only), BaxS extension test - such combination of modules in external devices won't be available in production
        FPM_MEASURE_GAUGE_PRESSURE_EXT10_P = 51,
        FPM_MEASURE_DIFF_PRESSURE_EXT10_P = 52,

        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT11_P = 53,     // eternal EXT module is in (usualy higher) CONN1 external port (CONN1) with two pressure modules (abs-abs model type only), BaxS extension test - such combination of modules in external devices won't be available in production
        FPM_MEASURE_GAUGE_PRESSURE_EXT11_P = 54,
        FPM_MEASURE_DIFF_PRESSURE_EXT11_P = 55,

        FPM_MEASURE_ABSOLUTE_PRESSURE_EXT12_P = 56,     // eternal EXT module is in (usualy lower) CONN2 external port (CONN2) with two pressure modules (abs-abs model type only), BaxS extension test - such combination of modules in external devices won't be available in production
        FPM_MEASURE_GAUGE_PRESSURE_EXT12_P = 57,
        FPM_MEASURE_DIFF_PRESSURE_EXT12_P = 58,

        /// <summary>
        /// Electrical modes begin at 64, separate from the pressure blocks, which end at 58.
        /// </summary>
        FPM_MEASURE_VOLTAGE_E = 64,
        FPM_SENSE_SWITCH_NORMAL_STATE_E = 65,
        FPM_SENSE_SWITCH_INVERTED_STATE_E = 66,

        FPM_MEASURE_FREQUENCY_E = 67,
        FPM_MEASURE_CYCLE_PERIOD_E = 68,

        FPM_COUNT_RISING_PULSES_E = 69,
        FPM_COUNT_FALLING_PULSES_E = 70,

        /// <summary>
        /// The four current modes differ only in the supply setting, so they share one quantity.
        /// </summary>
        FPM_MEASURE_CURRENT_24V_OFF_E = 71,
        FPM_MEASURE_CURRENT_24V_ON_E = 72,
        FPM_MEASURE_CURRENT_24V_HART_E = 73,
        FPM_MEASURE_CURRENT_24V_FIELDBUS_E = 74,

        FPM_DIGITAL_FIELDBUS_H1_24V_OFF_E = 80,         // digital FIELDBUS H1 not under 24V or not under 15V
        FPM_DIGITAL_FIELDBUS_H1_24V_ON_TERM_E = 81,     // digital FIELDBUS H1 under 24V or 15V, terminator supplied by the MC6 terminal

        FPM_DIGITAL_PROFIBUS_PA_24V_OFF_E = 82,         // digital PROFIBUS PA not under 24V or not under 9V
        FPM_DIGITAL_PROFIBUS_PA_24V_ON_TERM_E = 83,     // digital PROFIBUS PA under 24V or 9V, terminator supplied by the MC6 terminal

        FPM_DIGITAL_HART_24V_OFF_E = 84,                // digital HART not under 24V
        FPM_DIGITAL_HART_24V_ON_TERM_E = 85,            // digital HART under 24V

        /// <summary>
        /// Generate/simulate modes start at 112. Symmetric and positive variants alternate in
        /// pairs, matching the waveform polarity values 0 and 1.
        /// </summary>
        FPM_GENERATE_SYMMETRIC_FREQUENCY_ET = 112,
        FPM_GENERATE_POSITIVE_FREQUENCY_ET = 113,
        FPM_GENERATE_SYMMETRIC_CYCLE_PERIOD_ET = 114,
        FPM_GENERATE_POSITIVE_CYCLE_PERIOD_ET = 115,
        FPM_GENERATE_SYMMETRIC_PULSES_ET = 116,
        FPM_GENERATE_POSITIVE_PULSES_ET = 117,

        FPM_SIMULATE_RTD_CH1_ET = 118,
        FPM_SIMULATE_RESISTANCE_CH1_ET = 119,

        FPM_GENERATE_VOLTAGE_ET = 120,
        FPM_GENERATE_CURRENT_SOURCE_ET = 121,
        FPM_GENERATE_CURRENT_SINK_ET = 122,

        FPM_SIMULATE_OTHER_SENSOR_RJ_TC1_ET = 123,      // junction 1 only
        FPM_SIMULATE_OTHER_SENSOR_OHMS_CH1_ET = 124,
        /// <summary>
        /// The five thermocouple modes per group follow reference junction order 0C, INT, MAN,
        /// EXT_RTD1, EXT_RTD2. This is the same order as rj_compensation_modes 0..4 with RJ_NONE
        /// read as 0C.
        /// </summary>
        FPM_GENERATE_LOW_VOLTAGE_TC1_0C_RJ_ET = 125,
        FPM_GENERATE_LOW_VOLTAGE_TC1_INT_RJ_ET = 126,
        FPM_GENERATE_LOW_VOLTAGE_TC1_MAN_RJ_ET = 127,
        FPM_GENERATE_LOW_VOLTAGE_TC1_EXT_RTD1_RJ_ET = 128,
        FPM_GENERATE_LOW_VOLTAGE_TC1_EXT_RTD2_RJ_ET = 129,
        FPM_SIMULATE_TC1_0C_RJ_ET = 130,
        FPM_SIMULATE_TC1_INT_RJ_ET = 131,
        FPM_SIMULATE_TC1_MAN_RJ_ET = 132,
        FPM_SIMULATE_TC1_EXT_RTD1_RJ_ET = 133,
        FPM_SIMULATE_TC1_EXT_RTD2_RJ_ET = 134,

        /// <summary>
        /// The TC1 measure block is 135..144 and TC2 is 145..154, exactly 10 apart, so the channel
        /// can be derived from the offset.
        /// </summary>
        FPM_MEASURE_LOW_VOLTAGE_TC1_0C_RJ_ET = 135,
        FPM_MEASURE_LOW_VOLTAGE_TC1_INT_RJ_ET = 136,
        FPM_MEASURE_LOW_VOLTAGE_TC1_MAN_RJ_ET = 137,
        FPM_MEASURE_LOW_VOLTAGE_TC1_EXT_RTD1_RJ_ET = 138,
        FPM_MEASURE_LOW_VOLTAGE_TC1_EXT_RTD2_RJ_ET = 139,
        FPM_MEASURE_TC1_0C_RJ_ET = 140,
        FPM_MEASURE_TC1_INT_RJ_ET = 141,
        FPM_MEASURE_TC1_MAN_RJ_ET = 142,
        FPM_MEASURE_TC1_EXT_RTD1_RJ_ET = 143,
        FPM_MEASURE_TC1_EXT_RTD2_RJ_ET = 144,

        FPM_MEASURE_LOW_VOLTAGE_TC2_0C_RJ_ET = 145,
        FPM_MEASURE_LOW_VOLTAGE_TC2_INT_RJ_ET = 146,
        FPM_MEASURE_LOW_VOLTAGE_TC2_MAN_RJ_ET = 147,
        FPM_MEASURE_LOW_VOLTAGE_TC2_EXT_RTD1_RJ_ET = 148,
        FPM_MEASURE_LOW_VOLTAGE_TC2_EXT_RTD2_RJ_ET = 149,
        FPM_MEASURE_TC2_0C_RJ_ET = 150,
        FPM_MEASURE_TC2_INT_RJ_ET = 151,
        FPM_MEASURE_TC2_MAN_RJ_ET = 152,
        FPM_MEASURE_TC2_EXT_RTD1_RJ_ET = 153,
        FPM_MEASURE_TC2_EXT_RTD2_RJ_ET = 154,

        /// <summary>
        /// CH2 mux ports 1..8 follow CH2 directly, so the port number is value - CH2 value; for
        /// example, 164 - 156 gives port 8.
        /// </summary>
        FPM_MEASURE_RTD_CH1_ET = 155,
        FPM_MEASURE_RTD_CH2_ET = 156,
        FPM_MEASURE_RTD_CH2_MUXPORT1_ET = 157,
        FPM_MEASURE_RTD_CH2_MUXPORT2_ET = 158,
        FPM_MEASURE_RTD_CH2_MUXPORT3_ET = 159,
        FPM_MEASURE_RTD_CH2_MUXPORT4_ET = 160,
        FPM_MEASURE_RTD_CH2_MUXPORT5_ET = 161,
        FPM_MEASURE_RTD_CH2_MUXPORT6_ET = 162,
        FPM_MEASURE_RTD_CH2_MUXPORT7_ET = 163,
        FPM_MEASURE_RTD_CH2_MUXPORT8_ET = 164,

        FPM_MEASURE_RESISTANCE_CH1_ET = 165,
        FPM_MEASURE_RESISTANCE_CH2_ET = 166,
        FPM_MEASURE_RESISTANCE_CH2_MUXPORT1_ET = 167,
        FPM_MEASURE_RESISTANCE_CH2_MUXPORT2_ET = 168,
        FPM_MEASURE_RESISTANCE_CH2_MUXPORT3_ET = 169,
        FPM_MEASURE_RESISTANCE_CH2_MUXPORT4_ET = 170,
        FPM_MEASURE_RESISTANCE_CH2_MUXPORT5_ET = 171,
        FPM_MEASURE_RESISTANCE_CH2_MUXPORT6_ET = 172,
        FPM_MEASURE_RESISTANCE_CH2_MUXPORT7_ET = 173,
        FPM_MEASURE_RESISTANCE_CH2_MUXPORT8_ET = 174,

        FPM_MEASURE_OTHER_SENSOR_RJ_TC1_ET = 175,  // junction 1 only
        FPM_MEASURE_OTHER_SENSOR_RJ_TC2_ET = 176,  // junction 2 only
        FPM_MEASURE_OTHER_SENSOR_OHMS_CH1_ET = 177,
        FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_ET = 178,
        FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT1_ET = 179,
        FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT2_ET = 180,
        FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT3_ET = 181,
        FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT4_ET = 182,
        FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT5_ET = 183,
        FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT6_ET = 184,
        FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT7_ET = 185,
        FPM_MEASURE_OTHER_SENSOR_OHMS_CH2_MUXPORT8_ET = 186,

        /// <summary>
        /// Environment readings use 203..205 and sit apart from the controller blocks.
        /// </summary>
        FPM_MEASURE_ENVIRONMENT_TEMP_ENV = 203,
        FPM_MEASURE_ENVIRONMENT_HUMIDITY_ENV = 204,
        FPM_MEASURE_ENVIRONMENT_BAROMETER_ENV = 205,

        /// <summary>
        /// Each controller takes eight consecutive values starting at 208, so the controller number
        /// is (value - 208) / 8 + 1; for example, 239 gives controller 4.
        /// </summary>
        FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL1 = 208,   // pressure readout from a controller, constant is always returned, even if not available
        FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL1 = 209,
        FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL1 = 210,
        FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL1 = 211,   // controlled pressure - takes the control of the softkeys until restored
        FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL1 = 212,
        FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL1 = 213,
        FPM_ONLY_MEASURE_TEMPERATURE_CTRL1 = 214,
        FPM_CONTROL_MEASURE_TEMPERATURE_CTRL1 = 215,

        FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL2 = 216,   // pressure readout from a controller, constant is always returned, even if not available
        FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL2 = 217,
        FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL2 = 218,
        FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL2 = 219,   // controlled pressure - takes the control of the softkeys until restored
        FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL2 = 220,
        FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL2 = 221,
        FPM_ONLY_MEASURE_TEMPERATURE_CTRL2 = 222,
        FPM_CONTROL_MEASURE_TEMPERATURE_CTRL2 = 223,

        FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL3 = 224,   // pressure readout from a controller, constant is always returned, even if not available
        FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL3 = 225,
        FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL3 = 226,
        FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL3 = 227,   // controlled pressure - takes the control of the softkeys until restored
        FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL3 = 228,
        FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL3 = 229,
        FPM_ONLY_MEASURE_TEMPERATURE_CTRL3 = 230,
        FPM_CONTROL_MEASURE_TEMPERATURE_CTRL3 = 231,

        FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL4 = 232,   // pressure readout from a controller, constant is always returned, even if not available
        FPM_ONLY_MEASURE_GAUGE_PRESSURE_CTRL4 = 233,
        FPM_ONLY_MEASURE_DIFF_PRESSURE_CTRL4 = 234,
        FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL4 = 235,  // controlled pressure - takes the control of the softkeys until restored
        FPM_CONTROL_MEASURE_GAUGE_PRESSURE_CTRL4 = 236,
        FPM_CONTROL_MEASURE_DIFF_PRESSURE_CTRL4 = 237,
        FPM_ONLY_MEASURE_TEMPERATURE_CTRL4 = 238,
        FPM_CONTROL_MEASURE_TEMPERATURE_CTRL4 = 239
    };

}
