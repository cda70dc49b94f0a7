/*
 * Temperature unit codes for Celsius, Fahrenheit, kelvin, Réaumur and Rankine; T_UNIT_MAX counts
 * them as five.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum temperature_units {
        T_UNIT_DEG_C = 0,
        T_UNIT_DEG_F = 1,
        T_UNIT_K = 2,
        T_UNIT_DEG_REAMUR = 3,
        T_UNIT_RANKINE = 4,
        T_UNIT_MAX = 5
    }
}
