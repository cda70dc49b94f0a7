/*
 * Pressure unit codes in one integer enum. Codes 0 through 39 are fixed units, including water and
 * mercury columns at stated reference temperatures. Codes 64 through 255 are set aside for
 * user-defined units.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum pressure_units {
        P_UNIT_Pa = 0,
        P_UNIT_hPa = 1,
        P_UNIT_mbar = 2,
        P_UNIT_kPa = 3,
        P_UNIT_bar = 4,
        P_UNIT_MPa = 5,
        P_UNIT_lbf_per_ft2 = 6,
        P_UNIT_psi = 7,
        P_UNIT_gf_per_cm2 = 8,
        P_UNIT_kgf_per_m2 = 9,
        P_UNIT_kgf_per_cm2 = 10,
        P_UNIT_kp_per_cm2 = 11,
        P_UNIT_at = 12,
        P_UNIT_mmH2O = 13,
        P_UNIT_cmH2O = 14,
        P_UNIT_mH2O = 15,
        P_UNIT_iwc = 16,
        P_UNIT_ftH2O = 17,
        P_UNIT_mmHg = 18,
        P_UNIT_cmHg = 19,
        P_UNIT_mHg = 20,
        P_UNIT_inHg = 21,
        P_UNIT_mmHg_at_0_deg_C = 22,
        P_UNIT_inHg_at_0_deg_C = 23,
        P_UNIT_mmH2O_at_4_deg_C = 24,
        P_UNIT_inH2O_at_4_deg_C = 25,
        P_UNIT_ftH2O_at_4_deg_C = 26,
        P_UNIT_inH2O_at_60_deg_F = 27,
        P_UNIT_mmH2O_at_68_deg_F = 28,
        P_UNIT_inH2O_at_68_deg_F = 29,
        P_UNIT_ftH2O_at_68_deg_F = 30,
        P_UNIT_torr = 31,
        P_UNIT_atm = 32,
        P_UNIT_osi = 33,
        P_UNIT_cmH2O_at_4_deg_C = 34,
        P_UNIT_mmH2O_at_60_deg_F = 35,
        P_UNIT_cmH2O_at_60_deg_F = 36,
        P_UNIT_ftH2O_at_60_deg_F = 37,
        P_UNIT_cmH2O_at_68_deg_F = 38,
        P_UNIT_inH2O = 39,
        /// <summary>
        /// Codes 40 to 63 are unassigned; user-defined units start at 64 and end at 255, the same
        /// value as P_UNIT_MAX, so every code fits in a byte.
        /// </summary>
        P_UNIT_USER_DEF_FIRST = 64,
        P_UNIT_USER_DEF_MAX = 255,
        P_UNIT_MAX = 255
    }
}
