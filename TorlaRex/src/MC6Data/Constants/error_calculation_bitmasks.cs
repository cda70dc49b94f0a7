// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;
/// <summary>
/// Masks a 16-bit error-calculation word: 0x001E selects the formula in bits 1–4, and 0xFFE1 is its
/// complement, which keeps the source, inversion and range-unit bits.
/// </summary>
public enum error_calculation_bitmasks
{
    EC_ERROR_CALC_IS_FROM_OUTPUT_BIT   = 1 << 0,
    EC_ERROR_CALC_SIGN_INVERSION_BIT   = 1 << 7,
    EC_ERROR_CALC_RNG_UNITS_LIMITS_BIT = ConstValues.EC_ERROR_CALC_RNG_UNITS_LIMITS_BIT,
    EC_ERROR_FORMULA_MASK              = 0x001E, // 0n 30
    EC_ERROR_CONVERSION_MASK           = 0xFFE1, // 0n 65.505
    EC_ALL_VALUES_MASK                 = ushort.MaxValue,
}
