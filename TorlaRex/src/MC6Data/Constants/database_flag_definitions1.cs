// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

/// <summary>
/// Holds one database option per bit, 0–7, to be tested with AND; for example, 0x13 sets the
/// function-name title, asymmetric-limit and prevent-skip bits.
/// </summary>
public enum database_flag_definitions1 : byte
{
    FLAG1_SHOW_FUNCTION_NAME_AS_TITLE     = 1 << 0,
    FLAG1_COMP_ASYMMETRIC_ERR_LIMIT       = 1 << 1,
    FLAG1_COMP_TEN_ERROR_LIMTS            = 1 << 2,
    FLAG1_ASK_COMMENT_SKIP_ABNORMAL       = 1 << 3,
    FLAG1_PREVENT_POINT_SKIP              = 1 << 4,
    FLAG1_COMP_FUTURE_0x20                = 1 << 5,
    FLAG1_COMP_FUTURE_0x40                = 1 << 6,
    FLAG1_COMP_FUTURE_0x80                = 1 << 7
}
