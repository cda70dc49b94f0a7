// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

internal enum current_units
{
    C_UNIT_uA      = 0,
    C_UNIT_mA      = 1,
    /// <summary>
    /// C_UNIT_MAX counts the valid units, so add new IDs before it and increase it.
    /// </summary>
    C_UNIT_MAX     = 2                    // Always after most recently added ID
}
