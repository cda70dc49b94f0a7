// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

public enum calibration_methods
{
    CM_MANUAL       = 0,
    CM_AUTOMATIC    = 1,
    /// <summary>
    /// With no explicit value, CM_MAX becomes 2, which is the count of the methods above.
    /// </summary>
    CM_MAX
}
