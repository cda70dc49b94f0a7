// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

public enum calibration_due_calculations : byte
{
    CDC_FIXED_DAY       = 0,
    CDC_LAST_CALIBRATION  = 1,
    /// <summary>
    /// CDC_MAX counts the valid methods, so add new IDs before it and increase it.
    /// </summary>
    CDC_WITH_INTERVAL_VALUE = CDC_LAST_CALIBRATION,
    CDC_WHOLE_CALENDAR_MONTHS = CDC_FIXED_DAY,
    CDC_MAX               = 2         // Always after most recently added ID
}
