// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

internal enum frequency_units
{
    FQ_UNIT_Hz          = 0,
    FQ_UNIT_kHz         = 1,
    FQ_UNIT_cph         = 2,
    FQ_UNIT_cpm         = 3,
    FQ_UNIT_1_per_Hz    = 4,
    FQ_UNIT_1_per_kHz   = 5,
    FQ_UNIT_1_per_MHz   = 6,
    /// <summary>
    /// FQ_UNIT_MAX counts the valid units and bounds valid values to 0 to 6. Add new units before
    /// it.
    /// </summary>
    FQ_UNIT_MAX         = 7            // Always after most recently added ID
}
