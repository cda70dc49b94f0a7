// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

public static class ConstValues
{
    /// <summary>
    /// This is a non-ASCII char constant, so source files and any text comparing with it must keep
    /// its Unicode value intact.
    /// </summary>
    public const char DatabaseStartCharacter = '☰';
    /// <summary>
    /// The constant is declared as a ushort so that error_calculation_bitmasks can reuse it. 1
    /// &lt;&lt; 8 = 0x100 lies outside both EC_ERROR_FORMULA_MASK (0x1E) and the sign bit (0x80).
    /// </summary>
    public const ushort EC_ERROR_CALC_RNG_UNITS_LIMITS_BIT = 1 << 8;
}
