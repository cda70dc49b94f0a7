/*
 * Assigns a UInt16 code to each probe kind. The codes run from resistance and RTD elements,
 * through voltage inputs and thermocouples, to non-electrical sensors. They end with the 250–253
 * not-used, none, unknown and special markers, which Connections, PressureTypes, TcCjcs, Units and
 * Waveforms give the same values. The class holds only constants and does no checking, so callers
 * compare raw codes against these fields.
 */
using System;

namespace BxDriverFCINTF.FCINTF
{
    /**
    * probe definitions
    */
    public class Probes
    {
        /// <summary>
        /// The resistance-based codes 1–3 sit below the RTD blocks, which start at 11.
        /// </summary>
        public const UInt16 PROBE_OHMS = 1;
        /* ohms */
        public const UInt16 PROBE_KOHMS = 2;
        /* kohms */
        public const UInt16 PROBE_RTD_CALIBRATED = 3;
        /* RTD calibrated */
        public const UInt16 PROBE_RTD_PT50_385 = 11;
        /// <summary>
        /// RTD codes are grouped in blocks by name suffix: 11–15, 21–22, 31–35, 40–42, 51, 61–64,
        /// 71–74 and 80–81. The gaps between blocks hold no code, and no value in this class is
        /// used twice.
        /// </summary>
        public const UInt16 PROBE_RTD_PT100_385 = 12;
        public const UInt16 PROBE_RTD_PT200_385 = 13;
        public const UInt16 PROBE_RTD_PT500_385 = 14;
        public const UInt16 PROBE_RTD_PT1000_385 = 15;
        public const UInt16 PROBE_RTD_PT50_3916 = 21;
        public const UInt16 PROBE_RTD_PT100_3916 = 22;
        public const UInt16 PROBE_RTD_PT50_392 = 31;
        public const UInt16 PROBE_RTD_PT100_392 = 32;
        public const UInt16 PROBE_RTD_PT200_392 = 33;
        public const UInt16 PROBE_RTD_PT500_392 = 34;
        public const UInt16 PROBE_RTD_PT1000_392 = 35;
        public const UInt16 PROBE_RTD_PT10_3923 = 40;
        public const UInt16 PROBE_RTD_PT100_3923 = 41;
        public const UInt16 PROBE_RTD_PT200_3923 = 42;
        public const UInt16 PROBE_RTD_PT100_3926 = 51;
        public const UInt16 PROBE_RTD_NI50_672 = 61;
        public const UInt16 PROBE_RTD_NI100_672 = 62;
        public const UInt16 PROBE_RTD_NI120_672 = 63;
        public const UInt16 PROBE_RTD_NI1000_672 = 64;
        public const UInt16 PROBE_RTD_NI50_618 = 71;
        public const UInt16 PROBE_RTD_NI100_618 = 72;
        public const UInt16 PROBE_RTD_NI120_618 = 73;
        public const UInt16 PROBE_RTD_NI1000_618 = 74;
        public const UInt16 PROBE_RTD_CU10_427 = 80;
        public const UInt16 PROBE_RTD_CU100_427 = 81;
        /// <summary>
        /// Voltage input codes start a separate block at 128, well above the highest RTD code, 81.
        /// </summary>
        public const UInt16 PROBE_MICROVOLT = 128;
        /* microvolts */
        public const UInt16 PROBE_MILLIVOLT = 129;
        public const UInt16 PROBE_VOLT = 130;
        /// <summary>
        /// Thermocouple codes run consecutively from 131 to 147, directly after the volt code.
        /// </summary>
        public const UInt16 PROBE_TC_B = 131;
        public const UInt16 PROBE_TC_C_W5 = 132;
        public const UInt16 PROBE_TC_D_W3 = 133;
        public const UInt16 PROBE_TC_E = 134;
        public const UInt16 PROBE_TC_G_W = 135;
        public const UInt16 PROBE_TC_J = 136;
        public const UInt16 PROBE_TC_K = 137;
        public const UInt16 PROBE_TC_N = 138;
        public const UInt16 PROBE_TC_R = 139;
        public const UInt16 PROBE_TC_S = 140;
        public const UInt16 PROBE_TC_T = 141;
        public const UInt16 PROBE_TC_L = 142;
        public const UInt16 PROBE_TC_U = 143;
        public const UInt16 PROBE_TC_PT20RH = 144;
        public const UInt16 PROBE_TC_IR40 = 145;
        public const UInt16 PROBE_TC_PLATINEL = 146;
        public const UInt16 PROBE_TC_NI_NIMO = 147;
        /// <summary>
        /// Codes 220–223 cover the non-electrical sensor kinds. They are followed by the shared
        /// 250–253 markers.
        /// </summary>
        public const UInt16 PROBE_BIMETALLIC = 220;
        /* bimetallic */
        public const UInt16 PROBE_VP_BULB = 221;
        /* vapor pressure */
        public const UInt16 PROBE_LIQUID_EXP = 222;
        /* liquid filled expansion */
        public const UInt16 PROBE_MERCURY_BULB = 223;
        /* mercury bulb */
        public const UInt16 PROBE_NOT_USED = 250;
        /* not used */
        public const UInt16 PROBE_NONE = 251;
        /* none present */
        public const UInt16 PROBE_UNKNOWN = 252;
        /* unknown */
        public const UInt16 PROBE_SPECIAL = 253; /* special */
    }
}
