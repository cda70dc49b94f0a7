/*
 * The only pulse count unit is code 0, and PC_UNIT_MAX = 1 is the count of units.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum pulse_count_units {
        PC_UNIT_COUNT = 0,
        PC_UNIT_MAX = 1
    }
}
