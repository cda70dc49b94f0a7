/*
 * Resolutions are stored as signed bytes: positive values count decimals (3 is 0.001), and -1, -2,
 * -3 stand for 1, 10, 100.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum keyed_value_resolutions : sbyte {
        KR_0p000001 = 6,
        KR_0p00001 = 5,
        KR_0p0001 = 4,
        KR_0p001 = 3,
        KR_0p01 = 2,
        KR_0p1 = 1,
        KR_1 = -1,
        KR_10 = -2,
        KR_100 = -3
    }
}
