/*
 * Numbers the quantities a keyed value can carry as an unsigned 16-bit code; codes 32 through
 * 65530 are reserved for user-defined quantities.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum keyed_value_quantities : ushort {
        NONE = 0,
        PRESSURE = 1,
        VOLTAGE = 2,
        CURRENT = 3,
        TC_TEMPERATURE =4,
	    RTD_TEMPERATURE = 5,
	    RESISTANCE = 6,
	    FREQUENCY = 7,
	    PERIOD = 8,
	    PULSE = 9,
	    SWITCH = 10,
	    PROFIBUS_PA = 11,
	    FIELDBUS_H1 = 12,
	    HART = 13,
	    CUSTOM = 14,
	    KEYED = 15,
        TEMPERATURE = 16,
        MAX_SPECIAL = 17,
        /// <summary>
        /// The KVQ_ names are aliases with the same codes as the plain names, so either spelling
        /// compares equal.
        /// </summary>
        KVQ_PRESSURE = PRESSURE,
        KVQ_VOLTAGE = VOLTAGE,
        KVQ_CURRENT = CURRENT,
        KVQ_TC = TC_TEMPERATURE,
        KVQ_RTD = RTD_TEMPERATURE,
        KVQ_RESISTANCE = RESISTANCE,
        KVQ_FREQUENCY = FREQUENCY,
        KVQ_TEMPERATURE = TEMPERATURE,
        MAX = 15,
        USER_DEF_FIRST = 32,
        USER_DEF_LAST = 65530,
    }
}
