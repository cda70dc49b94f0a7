/*
 * Byte waveform codes: symmetric square wave is 0, positive square wave is 1, and WF_MAX is 2.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum waveform_polarity_types : byte {
        WF_SYMMETRIC_SQUARE_WAVE = 0,
        WF_POSITIVE_SQUARE_WAVE = 1,
        WF_MAX = 2
    }
}
