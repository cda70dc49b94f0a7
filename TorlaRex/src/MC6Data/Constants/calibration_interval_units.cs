// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

internal enum calibration_interval_units
{
    CIU_DAYS        = 0,
    CIU_WEEKS       = 1,
    CIU_MONTHS      = 2,
    CIU_YEARS       = 3,
    /// <summary>
    /// COI_MAX holds the number of interval units and bounds valid values to 0 to 3.
    /// </summary>
    COI_MAX         = 4                  // Always after most recently added ID
}
