// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

public enum calibrator_model : byte
{
    /* Calibrator families */
    CALIBRATOR_FAMILY_NUMBER_MC6                 = 0x80,

    /* Calibrator electronics */
    CALIBRATOR_ELECTRONICS_NUMBER_PE             = 0x01,
    CALIBRATOR_ELECTRONICS_NUMBER_MF             = 0x02,
    CALIBRATOR_ELECTRONICS_NUMBER_PANEL          = 0x03,

    /* Calibrator's intrinsically safe flag */
    CALIBRATOR_MODEL_IS                          = 0x08,

    /* Calibrator model numbers codes for each device=family + electronics */
    CALIBRATOR_MODEL_NUMBER_CODE_MC6_MF          = CALIBRATOR_FAMILY_NUMBER_MC6 + CALIBRATOR_ELECTRONICS_NUMBER_MF,     // 130 -> 0x82
    CALIBRATOR_MODEL_NUMBER_CODE_MC6_PANEL       = CALIBRATOR_FAMILY_NUMBER_MC6 + CALIBRATOR_ELECTRONICS_NUMBER_PANEL,  // 131 -> 0x83
    /// <summary>
    /// The intrinsically safe bit 0x08 does not overlap the electronics bits: 0x82 + 0x08 = 0x8A.
    /// </summary>
    CALIBRATOR_MODEL_NUMBER_CODE_MC6_EX          = CALIBRATOR_MODEL_NUMBER_CODE_MC6_MF + CALIBRATOR_MODEL_IS            // 138 -> 0x8A
}
