/*
 * Byte codes for the rising (0) or falling (1) triggering edge; TE_MAX is 2.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum triggering_edges : byte {
        TE_RISING_EDGE = 0,
        TE_FALLING_EDGE = 1,
        TE_MAX = 2
    }
}
