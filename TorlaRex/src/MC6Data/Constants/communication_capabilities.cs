// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

/// <summary>
/// Gives each protocol feature level one bit of a uint, so levels combine with bitwise OR; for
/// example, levels 1 and 3 give 0x5.
/// </summary>
internal enum communication_capabilities : uint
{
    CC1_PROTOCOL_FEATURE_LEVEL1         = 0x00000001,   // 1
    CC1_PROTOCOL_FEATURE_LEVEL2         = 0x00000002,   // 2
    CC1_PROTOCOL_FEATURE_LEVEL3         = 0x00000004,   // 4
    CC1_PROTOCOL_FEATURE_LEVEL4         = 0x00000008,   // 8
    CC1_PROTOCOL_FEATURE_LEVEL5         = 0x00000010,   // 16
}
