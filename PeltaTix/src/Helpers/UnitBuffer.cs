/*
 * Converts a float in place between a unit given by code and the base unit of a function port
 * mode, and returns whether that mode and unit pair was handled. Temperature modes use Celsius as
 * the base and pick the formula by ConvDirection. Frequency modes with reciprocal units invert and
 * scale the value the same way in either direction. IsStorableUnit is a separate yes/no list of
 * port modes and does not call the converter.
 */
using System;
using System.Linq;
using PeltaTix.MC4Data;

namespace PeltaTix.Helpers
{
    /// <summary>
    /// Unit buffer holds base unit -> user unit conversions.
    /// </summary>
    class UnitBuffer
    {   
        // Input Units to DB Units
        private const float coKelvin_to_Celcius_base = 273.15f;
        /// <summary>
        /// The offsets are float, but the Fahrenheit and Rankine factor is double, so those
        /// formulas run in double and are cast back to float.
        /// </summary>
        private const float coFahrenheit_to_Celcius_base = 32.0f;
        private const double coFahrenheit_and_Rankine_to_Celcius_factor = (5.0/9.0);
        /// <summary>
        /// 491.67 °R is 0 °C, so Rankine uses the Fahrenheit factor with this offset: 671.67 °R
        /// gives (671.67 − 491.67) × 5/9 = 100 °C.
        /// </summary>
        private const float coRankine_to_Celcius_base = 491.67f;
        /// <summary>
        /// 80 °Ré divided by 0.8 gives 100 °C, and 100 °C times 0.8 gives 80 back.
        /// </summary>
        private const float coReaumur_to_Celcius_factor = 0.8f;

        /// <summary>
        /// Returns true only for the listed modes. Every other mode returns false, including the
        /// RTD and TC modes that the temperature branch of ConstConvert handles.
        /// </summary>
        public static bool IsStorableUnit(Constants.function_port_modes port_mode)
        {
            switch (port_mode) { 
                case Constants.function_port_modes.FPM_ENTERED_VALUE_KEY:
                case Constants.function_port_modes.FPM_MEASURE_ANY_PRESSURE_INT1_P:
                case Constants.function_port_modes.FPM_MEASURE_BAROMETRIC_PRESSURE_INT1_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT1_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT1_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT1_P:
                case Constants.function_port_modes.FPM_MEASURE_ANY_PRESSURE_INT2_P:
                case Constants.function_port_modes.FPM_MEASURE_BAROMETRIC_PRESSURE_INT2_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT2_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT2_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT2_P:
                case Constants.function_port_modes.FPM_MEASURE_ANY_PRESSURE_EXT_P:
                case Constants.function_port_modes.FPM_MEASURE_BAROMETRIC_PRESSURE_EXT_P:
                case Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT_P:
                case Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT_P:
                case Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT_P:
                case Constants.function_port_modes.FPM_SENSE_SWITCH_STATE_EL_MEASURE:
                case Constants.function_port_modes.FPM_MEASURE_VOLTAGE_EL_MEASURE:
                case Constants.function_port_modes.FPM_MEASURE_FREQUENCY_EL_MEASURE:
                case Constants.function_port_modes.FPM_COUNT_RISING_PULSES_EL_MEASURE:
                case Constants.function_port_modes.FPM_COUNT_FALLING_PULSES_EL_MEASURE:
                case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_OFF_EL_MEASURE:
                case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_ON_EL_MEASURE:
                case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_HART_EL_MEASURE:
                case Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_PULSES_ET:
                case Constants.function_port_modes.FPM_GENERATE_POSITIVE_PULSES_ET:
                case Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_FREQUENCY_ET:
                case Constants.function_port_modes.FPM_GENERATE_POSITIVE_FREQUENCY_ET:
                case Constants.function_port_modes.FPM_SIMULATE_RESISTANCE_ET:
                case Constants.function_port_modes.FPM_GENERATE_VOLTAGE_ET:
                case Constants.function_port_modes.FPM_GENERATE_CURRENT_SOURCE_ET:
                case Constants.function_port_modes.FPM_GENERATE_CURRENT_SINK_ET:
                case Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_0C_RJ_ET:
                case Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_EXT_RJ_ET:
                case Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_INT_RJ_ET:
                case Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_0C_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_EXT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_INT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_RESISTANCE_ET:
                    return true;
                
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only the temperature branch of ConstConvert reads the direction.
        /// </summary>
        public enum ConvDirection
        {
            BASE_TO_ANY,
            ANY_TO_BASE
        }

        /// <summary>
        /// unit_value changes only when the result is true; every false return leaves it as passed.
        /// The unit code is cast to the mode's unit enum, so a code with no member there falls to
        /// default and returns false.
        /// </summary>
        public static bool ConstConvert(ref float unit_value, uint unit_code, Constants.function_port_modes port_mode, ConvDirection direction)
        {
            switch (port_mode)
            {
                case Constants.function_port_modes.FPM_SIMULATE_RTD_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC_0C_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC_EXT_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC_INT_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC_0C_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC_EXT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC_INT_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC_MAN_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_RTD_ET:
                    {
                        switch ((Constants.temperature_units)unit_code)
                        {
                            case Constants.temperature_units.T_UNIT_K:
                                // Convert from K to C
                                if (direction == ConvDirection.ANY_TO_BASE) {
                                    // Only an offset is applied: 300 K gives 26.85 °C, and 26.85
                                    // °C gives back 300 K, within float rounding.
                                    unit_value -= coKelvin_to_Celcius_base;
                                }
                                else {
                                    unit_value += coKelvin_to_Celcius_base;
                                }
                                return true;

                            case Constants.temperature_units.T_UNIT_DEG_F:
                                // Convert from deg F to C
                                if (direction == ConvDirection.ANY_TO_BASE)
                                {
                                    // 212 °F gives (212 − 32) × 5/9 = 100 °C.
                                    unit_value = (float)((unit_value - coFahrenheit_to_Celcius_base) * coFahrenheit_and_Rankine_to_Celcius_factor);
                                }
                                else
                                {
                                    // Dividing by 5/9 multiplies by 9/5 before the offset is
                                    // added, so 100 °C gives 180 + 32 = 212 °F.
                                    unit_value = (float)(unit_value / coFahrenheit_and_Rankine_to_Celcius_factor) + coFahrenheit_to_Celcius_base;
                                }
                                return true;

                            case Constants.temperature_units.T_UNIT_RANKINE:
                                // Convert from deg Rankine to C
                                if (direction == ConvDirection.ANY_TO_BASE)
                                {
                                    unit_value = (float)((unit_value - coRankine_to_Celcius_base) * coFahrenheit_and_Rankine_to_Celcius_factor);
                                }
                                else
                                {
                                    // Same shape as Fahrenheit with the Rankine offset: 100 °C
                                    // gives 180 + 491.67 = 671.67 °R.
                                    unit_value = (float)(unit_value / coFahrenheit_and_Rankine_to_Celcius_factor) + coRankine_to_Celcius_base;
                                }
                                return true;

                            case Constants.temperature_units.T_UNIT_DEG_REAMUR:
                                // Convert from Reaumur to C
                                if (direction == ConvDirection.ANY_TO_BASE)
                                {
                                    unit_value = unit_value / coReaumur_to_Celcius_factor;
                                }
                                else
                                {
                                    unit_value = unit_value * coReaumur_to_Celcius_factor;
                                }
                                return true;

                            case Constants.temperature_units.T_UNIT_DEG_C:
                                // Celsius is the base, so the value stays as it is, but the result
                                // is true, which marks the pair as handled.
                                return true;

                            default:
                                return false;
                        }
                    }

                case Constants.function_port_modes.FPM_MEASURE_FREQUENCY_EL_MEASURE:
                case Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_FREQUENCY_ET:
                case Constants.function_port_modes.FPM_GENERATE_POSITIVE_FREQUENCY_ET:
                    {
                        // The direction is not read here, because a reciprocal scaled this way is
                        // its own inverse. A value of 2 in 1/kHz gives 1000 / 2 = 500 Hz, and 500
                        // Hz gives 1000 / 500 = 2 back.
                        switch ((Constants.frequency_units)unit_code)
                        {
                            case Constants.frequency_units.FQ_UNIT_1_per_Hz:
                                // Convert from 1/Hz to Hz
                                unit_value = (float)(1f / unit_value);
                                return true;

                            case Constants.frequency_units.FQ_UNIT_1_per_kHz:
                                // Convert from 1/kHz to Hz
                                unit_value = (float)(1000f * (1f / unit_value));
                                return true;

                            case Constants.frequency_units.FQ_UNIT_1_per_MHz:
                                // Convert from 1/MHz to Hz
                                unit_value = (float)(1.0E6f * (1f / unit_value));
                                return true;

                            default:
                                // Any other frequency code returns false with the value unchanged.
                                // This differs from the temperature branch, where the base unit
                                // returns true.
                                return false;
                        }
                    }

                default:
                    // Modes outside both lists return false without looking at the unit code.
                    return false;
            }
        }
    }
}
