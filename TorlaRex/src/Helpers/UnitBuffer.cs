/*
 * Converts float values in place between a caller's chosen unit and a base unit for a fixed set of
 * temperature and frequency port modes, with Celsius as the base for temperature. IsStorableUnit
 * returns false for exactly the port modes that ConstConvert rewrites, so a caller can tell
 * whether a value can be kept as it is or must first pass through ConstConvert. ConstConvert
 * changes the value through its ref parameter and returns whether it recognised the pair of port
 * mode and unit code. Temperature conversions follow ConvDirection, while frequency conversions
 * are reciprocals that ignore it. Neither method keeps any state.
 */
using System.Linq;
using TorlaRex.MC6Data;

///
/// Has methods for handling the clash between different units used to represent the same thing.
/// We wish to control the MC6 device which carries only its proper units.
/// This class handles the translations and rounding done on the driver level so that the user always
/// inputs/receives units from his Unit Universe.

namespace TorlaRex.Helpers
{
    internal static class UnitBuffer
    {
        //Base conversion factors from a random unit to Celcius. Kelvin to Celcius base number is 273.15, yet in BxComU we use -273.15
        private const float coKelvin_to_Celcius_base = 273.15f;
        private const float coFahrenheit_to_Celcius_base = 32f;
        /// <summary>
        /// Fahrenheit and Rankine share this 5/9 factor because their degrees are the same size. It
        /// is a double, so any expression using it is computed in double and then cast back to
        /// float.
        /// </summary>
        private const double coFahrenheit_and_Rankine_to_Celcius_factor = 5d / 9d;
        private const float coRankine_to_Celcius_base = 491.67f;
        private const float coReaumur_to_Celcius_factor = 0.8f;

        /// <summary>
        /// BASE_TO_ANY turns Celsius into the unit named by unit_code, and ANY_TO_BASE goes the
        /// other way. Only the temperature branch of ConstConvert reads this value.
        /// </summary>
        public enum ConvDirection
        {
            BASE_TO_ANY,
            ANY_TO_BASE
        }

        /// <summary>
        /// The case list here matches the one in ConstConvert, and both lists must be edited
        /// together. False means the value needs translation, and true covers every other mode,
        /// including modes that ConstConvert leaves unchanged.
        /// </summary>
        public static bool IsStorableUnit(Constants.function_port_modes port_mode)
        {
            switch (port_mode)
            {
                //Maintain Temperature data in buffer units
                case Constants.function_port_modes.FPM_MEASURE_ENVIRONMENT_TEMP_ENV:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL1:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL1:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL2:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL2:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL3:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL3:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL4:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL4:

                //Simulation and RTD on channel 1
                case Constants.function_port_modes.FPM_SIMULATE_RTD_CH1_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_0C_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_INT_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_EXT_RTD2_RJ_ET:

                //Measuremnts without return-junction corrections
                case Constants.function_port_modes.FPM_MEASURE_TC1_0C_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_INT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_EXT_RTD2_RJ_ET:

                case Constants.function_port_modes.FPM_MEASURE_TC2_0C_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_INT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_EXT_RTD2_RJ_ET:

                //RTD Always in C no matter what the setting is.
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH1_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT1_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT2_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT3_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT4_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT5_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT6_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT7_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT8_ET:

                //Frequency
                case Constants.function_port_modes.FPM_MEASURE_FREQUENCY_E:
                case Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_FREQUENCY_ET:
                case Constants.function_port_modes.FPM_GENERATE_POSITIVE_FREQUENCY_ET:
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns true when the value was converted, or when it is already in the base unit.
        /// Returns false when the unit code is unknown for a handled mode, or when the mode is
        /// outside both lists; in those cases unit_value is left unchanged. The same unit_code
        /// number is read as a temperature unit or a frequency unit depending on port_mode.
        /// </summary>
        public static bool ConstConvert(ref float unit_value, uint unit_code,
            Constants.function_port_modes port_mode, ConvDirection direction)
        {
            switch (port_mode)
            {
                //Maintain Temperature data in buffer units
                case Constants.function_port_modes.FPM_MEASURE_ENVIRONMENT_TEMP_ENV:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL1:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL1:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL2:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL2:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL3:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL3:
                case Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL4:
                case Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL4:

                //Simulation and RTD on channel 1
                case Constants.function_port_modes.FPM_SIMULATE_RTD_CH1_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_0C_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_INT_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_EXT_RTD2_RJ_ET:

                //Measuremnts without return-junction corrections
                case Constants.function_port_modes.FPM_MEASURE_TC1_0C_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_INT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_EXT_RTD2_RJ_ET:

                case Constants.function_port_modes.FPM_MEASURE_TC2_0C_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_INT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_EXT_RTD2_RJ_ET:

                //RTD Always in C no matter what the setting is.
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH1_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT1_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT2_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT3_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT4_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT5_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT6_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT7_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_CH2_MUXPORT8_ET:
                    // unit_code is cast straight to the enum, so an undefined number matches no
                    // case and falls to the default below.
                    switch ((Constants.temperature_units)unit_code)
                    {
                        case Constants.temperature_units.T_UNIT_K:
                            // Example: 300 K in the ANY_TO_BASE direction gives 300 - 273.15 =
                            // 26.85 °C, and BASE_TO_ANY adds the 273.15 back.
                            if (direction == ConvDirection.ANY_TO_BASE)
                            {
                                unit_value = unit_value - coKelvin_to_Celcius_base;
                            }
                            else
                            {
                                unit_value = unit_value + coKelvin_to_Celcius_base;
                            }
                            return true;
                        case Constants.temperature_units.T_UNIT_DEG_F:
                            if (direction == ConvDirection.ANY_TO_BASE)
                            {
                                // Subtracting 32 before scaling matters. For example, 212 °F gives
                                // (212 - 32) * 5/9 = 100 °C.
                                unit_value = (float)((unit_value - coFahrenheit_to_Celcius_base)
                                                     *
                                                     coFahrenheit_and_Rankine_to_Celcius_factor);
                            }
                            else
                            {
                                // The quotient is cast to float before the float offset is added,
                                // so the final addition happens in float. For example, 100 °C
                                // gives 100 / (5/9) = 180, plus 32, which is 212 °F.
                                unit_value = (float)(unit_value / coFahrenheit_and_Rankine_to_Celcius_factor) +
                                             coFahrenheit_to_Celcius_base;
                            }

                            return true;
                        case Constants.temperature_units.T_UNIT_RANKINE:
                            if (direction == ConvDirection.ANY_TO_BASE)
                            {
                                // Rankine uses the same 5/9 scaling as Fahrenheit but a larger
                                // offset. For example, 671.67 °R gives (671.67 - 491.67) * 5/9 =
                                // 100 °C.
                                unit_value = (float)((unit_value - coRankine_to_Celcius_base) *
                                                     coFahrenheit_and_Rankine_to_Celcius_factor);
                            }
                            else
                            {
                                // This inverts the line above: 100 °C divided by 5/9 gives 180,
                                // plus 491.67, which is 671.67 °R.
                                unit_value = (float)(unit_value / coFahrenheit_and_Rankine_to_Celcius_factor) +
                                             coRankine_to_Celcius_base;
                            }

                            return true;
                        // A Réaumur degree is 0.8 of a Celsius degree and both scales share the
                        // same zero, so only scaling is needed. For example, 80 °Ré / 0.8 = 100
                        // °C, and 100 °C * 0.8 = 80 °Ré.
                        case Constants.temperature_units.T_UNIT_DEG_REAMUR:
                            if (direction == ConvDirection.ANY_TO_BASE)
                            {
                                unit_value = unit_value / coReaumur_to_Celcius_factor;
                            }
                            else
                            {
                                unit_value = unit_value * coReaumur_to_Celcius_factor;
                            }
                            return true;
                        // Celsius is the base, so the value stays unchanged and the call still
                        // reports success.
                        case Constants.temperature_units.T_UNIT_DEG_C:
                            return true;
                        // An unrecognised temperature unit leaves the value unchanged and returns
                        // false.
                        default:
                            return false;
                    }

                case Constants.function_port_modes.FPM_MEASURE_FREQUENCY_E:
                case Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_FREQUENCY_ET:
                case Constants.function_port_modes.FPM_GENERATE_POSITIVE_FREQUENCY_ET:
                    // Direction is not read here, because each of these reciprocal conversions is
                    // its own inverse. For example, with the kHz-based unit, 2 becomes 1000 *
                    // (1/2) = 500, and 500 becomes 1000 * (1/500) = 2.
                    switch ((Constants.frequency_units)unit_code)
                    {
                        case Constants.frequency_units.FQ_UNIT_1_per_Hz:
                            // An input of zero gives infinity under float division.
                            unit_value = (float)(1 / unit_value);
                            return true;
                        case Constants.frequency_units.FQ_UNIT_1_per_kHz:
                            // The factor 1000 scales the reciprocal by the kilo prefix; the MHz
                            // case below does the same with 1000000.
                            unit_value = (float)(1000 * (1 / unit_value));
                            return true;
                        case Constants.frequency_units.FQ_UNIT_1_per_MHz:
                            unit_value = (float)(1000000 * (1 / unit_value));
                            return true;
                        // Any other frequency unit code leaves the value unchanged and returns
                        // false.
                        default:
                            return false;
                    }

                //No conversion needed, same as in buffer
                default:
                    // These are the modes for which IsStorableUnit returns true. For them the
                    // value is never touched, and the call reports false.
                    return false;
            }
        }
    }
}
