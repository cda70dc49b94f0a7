/*
 * Resistance unit codes for ohm and kilohm; R_UNIT_MAX counts them as 2.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum resistance_units {
        R_UNIT_Ohm = 0,
        R_UNIT_kOhm = 1,
        R_UNIT_MAX = 2
    }
}
