/*
 * Bounds the range of manually entered unit codes, from 1 through 255.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum manually_entered_units {
        ME_UNIT_FIRST = 1,
        ME_UNIT_MAX = 255
    }
}
