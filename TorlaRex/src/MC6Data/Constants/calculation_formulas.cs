// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

/// <summary>
/// Packs a formula into one byte: the family is read through CF_CALC_FAMILY_BITS, and the remaining
/// bits are flags whose meaning depends on the family, which is why bit 7 has several names.
/// </summary>
public enum calculation_formulas : byte
{

    CF_POLYNOMIAL_FAMILY        = 0,  // 0 - 1 : 0000 - 0001
    CF_SQUARE_ROOT_FAMILY       = 2,  // 2 - 3 : 0010 - 0011
    CF_STEINHART_HART_T_FAMILY  = 4,  // 4 - 5 : 0100 - 0101
    CF_STEINHART_HART_R_FAMILY  = 6,  // 6 - 7 : 0110 - 0111

    /// <summary>
    /// 14 is 0b1110, which keeps bits 1–3 and drops bit 0, so both values of a family pair reduce
    /// to its base; for example, 5 &amp; 14 = 4.
    /// </summary>
    CF_CALC_FAMILY_BITS         = 14,

    CF_GENERAL_CALC_FLAG1       = 1 << 7,
    CF_GENERAL_CALC_FLAG2       = 1 << 6,
    CF_GENERAL_CALC_FLAG3       = 1 << 5,
    CF_GENERAL_CALC_FLAG4       = 1 << 4,
    CF_GENERAL_CALC_FLAG5       = 1 << 0,

    CF_POLY_FLAG_EXP_K          = 1 << 7,
    CF_POLY_FLAG_FACTOR_0_FIXED = 1 << 6,   // If this is 0, constant factor 0 need to be saved
    /// <summary>
    /// This shares bit 6 with CF_POLY_FLAG_FACTOR_0_FIXED, so cfPolyFact0Is0 is 64 and
    /// cfPolyFact0Is1 is 64 | 32 = 96.
    /// </summary>
    CF_POLY_FLAG_FACTOR_0_IS_0  = 1 << 6,
    CF_POLY_FLAG_FACTOR_0_IS_1  = 1 << 5,

    CF_SQUARE_ROOT_FLAG_CORRECTION = 1 << 7,

    // ScreenDefinitions.CalculationFormula
    cfPolyNorm      = CF_POLYNOMIAL_FAMILY,                                            //  0
    cfPolyExpK      = CF_POLYNOMIAL_FAMILY | CF_POLY_FLAG_EXP_K,                       // 128
    cfPolyFact0Is0  = CF_POLYNOMIAL_FAMILY | CF_POLY_FLAG_FACTOR_0_IS_0,               // 64
    cfPolyFact0Is1  = CF_POLYNOMIAL_FAMILY | CF_POLY_FLAG_FACTOR_0_FIXED | CF_POLY_FLAG_FACTOR_0_IS_1, // 96
    cfSquareRootNeg = CF_SQUARE_ROOT_FAMILY,                                           // 2
    cfSquareRootNegCorr = CF_SQUARE_ROOT_FAMILY | CF_SQUARE_ROOT_FLAG_CORRECTION,      // 130
}
