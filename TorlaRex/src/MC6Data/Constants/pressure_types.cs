/*
 * Byte pressure type codes; PT_MAX and PT_NONE share 3, one past the last real type.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum pressure_types : byte {
        PT_ABSOLUTE = 0,
        PT_GAUGE = 1,
        PT_DIFFERENTIAL = 2,
        PT_MAX = 3,
        PT_NONE = 3
    }
}
