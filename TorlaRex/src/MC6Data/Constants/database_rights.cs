// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

internal enum database_rights : byte
{
    /// <summary>
    /// The restriction level is a 2-bit field from 0 to 3, read with &amp; 0x03. Bits 2 to 4 are
    /// not named.
    /// </summary>
    DR_RESTRICTIONS_MASK               = 0x03,  // bits 0-1
    DR_PREVENT_NEW_INSTR               = 0x20,
    DR_PREVENT_NEW_USERS               = 0x40,
    DR_REQUIRE_ID_TYPING               = 0x80
}
