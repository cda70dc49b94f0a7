/*
 * Integer codes for special measurement modes. Codes 0 to 3 are the normal, difference, redundant
 * and deviation measurements, codes 4 to 17 are scaling modes, and SMM_ANY_MODE is 18.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum special_measurement_modes {
        SMM_NORMAL_MEASUREMENT = 0,
        SMM_DIFFERENCE_MEASUREMENT = 1,
        SMM_REDUNDANT_MEASUREMENT = 2,
        SMM_DEVIATION_MEASUREMENT = 3,
        SMM_SCALE_TO_IN_ERROR_VALUE = 4,
        SMM_SCALE_TO_OUT_ERROR_VALUE = 5,
        SMM_SCALE_TO_FREE_UNIT = 6,
        SMM_SCALE_TO_PERCENTAGE = 7,
        /// <summary>
        /// From 8 on, the scaling modes come in pairs, and each _IN variant sits one below its
        /// partner (8 and 9, through 16 and 17).
        /// </summary>
        SMM_SCALE_TO_ERROR_PERCENTAGE_IN = 8,
        SMM_SCALE_TO_ERROR_PERCENTAGE = 9,
        SMM_SCALE_TO_ERROR_READING_IN = 10,
        SMM_SCALE_TO_ERROR_READING = 11,
        SMM_SCALE_TO_ERROR_RATE_IN = 12,
        SMM_SCALE_TO_ERROR_RATE = 13,
        SMM_SCALE_TO_ERROR_LOAD_IN = 14,
        SMM_SCALE_TO_ERROR_LOAD = 15,
        SMM_SCALE_TO_ERROR_ACC_CLASS_IN = 16,
        SMM_SCALE_TO_ERROR_ACC_CLASS = 17,
        SMM_ANY_MODE = 18
    }
}
