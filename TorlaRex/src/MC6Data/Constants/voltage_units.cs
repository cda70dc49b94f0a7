/*
 * Voltage unit codes for microvolt, millivolt and volt; V_UNIT_MAX counts them as three.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum voltage_units {
        V_UNIT_uV = 0,
        V_UNIT_mV = 1,
        V_UNIT_V = 2,
        V_UNIT_MAX = 3
    }
}
