/*
 * Byte codes that choose the temperature scale: IPTS-68 is 0 and ITS-90 is 1.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum temperature_scales : byte {
        TS_IPTS68 = 0,
        TS_ITS90 = 1
    }
}
