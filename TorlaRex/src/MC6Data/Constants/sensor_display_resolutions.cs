/*
 * Byte display resolutions rise with the number of decimals: 0 is tens, 1 is units, 7 is 0.000001.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum sensor_display_resolutions : byte {
        SDR_10 = 0,
        SDR_1 = 1,
        SDR_0p1 = 2,
        SDR_0p01 = 3,
        SDR_0p001 = 4,
        SDR_0p0001 = 5,
        SDR_0p00001 = 6,
        SDR_0p000001 = 7
    }
}
