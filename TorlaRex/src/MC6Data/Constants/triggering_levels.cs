/*
 * Byte trigger level codes. Code 0 is open collector, and each voltage is encoded as 50 plus ten
 * per volt.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum triggering_levels : byte {
        TL_OPEN_COLECTOR = 0,
        TL_BASE = 50, TL_MULT = 10,
        TL_MAX = 255,
        /// <summary>
        /// For example, TL_5_V is 50 + 5*10 = 100 and TL_MINUS_1_V is 40; the highest level,
        /// TL_14_V, is 190, below TL_MAX at 255.
        /// </summary>
        TL_MINUS_1_V = TL_BASE - 1 * TL_MULT,
        TL_0_V = TL_BASE - 0 * TL_MULT,
        TL_1_V = TL_BASE + 1 * TL_MULT,
        TL_2_V = TL_BASE + 2 * TL_MULT,
        TL_3_V = TL_BASE + 3 * TL_MULT,
        TL_4_V = TL_BASE + 4 * TL_MULT,
        TL_5_V = TL_BASE + 5 * TL_MULT,
        TL_6_V = TL_BASE + 6 * TL_MULT,
        TL_7_V = TL_BASE + 7 * TL_MULT,
        TL_8_V = TL_BASE + 8 * TL_MULT,
        TL_9_V = TL_BASE + 9 * TL_MULT,
        TL_10_V = TL_BASE + 10 * TL_MULT,
        TL_11_V = TL_BASE + 11 * TL_MULT,
        TL_12_V = TL_BASE + 12 * TL_MULT,
        TL_13_V = TL_BASE + 13 * TL_MULT,
        TL_14_V = TL_BASE + 14 * TL_MULT
    }
}
