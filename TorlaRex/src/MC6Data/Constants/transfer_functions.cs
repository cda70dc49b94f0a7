/*
 * Unsigned 16-bit transfer function codes in which bit 0x8000 marks the inverse of the function
 * held in the low bits.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum transfer_functions : ushort {
        TF_INVERTED_TRANSFER_FUNCTION_BIT = 0x8000,
        TF_NONE = 0,
        /// <summary>
        /// For example, 0x8002 is TF_SQRT plus the inversion bit and is named TF_SQUARE; user codes
        /// 16 to 0x7FFF leave that bit clear.
        /// </summary>
        TF_LINEAR = 1, TF_LINEAR_INVERTED = 0x8001 /* = (0x8000 + TF_LINEAR) */,
        TF_SQRT = 2, TF_SQUARE = 0x8002 /* = (0x8000 + TF_SQRT) */,
        TF_SQRT_3RD_PWR = 3, TF_SQRT_3RD_PWR_INVERTED = 0x8003 /* = (0x8000 + TF_SQRT_3RD_PWR) */,
        TF_SQRT_5TH_PWR = 4, TF_SQRT_5TH_PWR_INVERTED = 0x8004 /* = (0x8000 + TF_SQRT_5TH_PWR) */,
        TF_UNKNOWN = 5, TF_UNKNOWN_INVERTED = 0x8005 /* = (0x8000 + TF_UNKNOWN) */,
        TF_USER_FIRST = 16, TF_USER_LAST = 0x7FFF
    }
}
