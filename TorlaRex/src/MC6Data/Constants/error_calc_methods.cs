// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

public enum error_calc_methods : ushort
{
    /// <summary>
    /// Bit 0 means the error is computed from output, and bits 1 to 4 select the formula: 4 for
    /// absolute, 8 for percentage, 10 for reading percentage.
    /// </summary>
    EC_NO_ERROR_CALC                  = 0,          // 0x00

    EC_INPUT_ABSOLUTE                 = 4,          // 0x04
    EC_OUTPUT_ABSOLUTE                = 5,          // 0x05

    EC_INPUT_PERCENTAGE               = 8,          // 0x08
    EC_OUTPUT_PERCENTAGE              = 9,          // 0x09

    EC_INPUT_READING_PERCENTAGE       = 10,         // 0x0A
    EC_OUTPUT_READING_PERCENTAGE      = 11,         // 0x0B

    //These are only for database files, not for instrument's use (input projected from output)!!!
    EC_PROJECTEDINPUT_ABSOLUTE        = 132,        // 0x84
    EC_PROJECTEDINPUT_PERCENTAGE      = 136,        // 0x88
    EC_PROJECTEDINPUT_READING_PERCENTAGE = 138      // 0x8A
}
