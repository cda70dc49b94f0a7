/*
 * Byte codes for RJ compensation: none, internal, manual, RTD1 or RTD2; RJ_MAX is 5.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum rj_compensation_modes : byte {
        RJ_NONE = 0,
        RJ_INTERNAL = 1,
        RJ_MANUAL = 2,
        RJ_EXTERNAL_RTD1 = 3,
        RJ_EXTERNAL_RTD2 = 4,
        RJ_MAX = 5
    }
}
