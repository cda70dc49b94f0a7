/*
 * Public codes 0 to 3 for a pressure module's type: barometric, absolute, gauge, differential.
 */
namespace TorlaRex.MC6Data.Constants {
    public enum pressure_module_type_eeprom {
        BAROM_TYPE_EEPROM = 0,
        ABS_TYPE_EEPROM = 1,
        GAUGE_TYPE_EEPROM = 2,
        DIFF_TYPE_EEPROM = 3
    }
}
