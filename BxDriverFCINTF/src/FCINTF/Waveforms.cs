/*
 * Assigns UInt16 codes to contact waveform shapes, 0–3, followed by the 250–253 not-used, none,
 * unknown and special codes shared with the other code tables.
 */
using System;

namespace BxDriverFCINTF.FCINTF
{
    /**
    * contact waveforms
    */
    public class Waveforms
    {
        /// <summary>
        /// Codes start at 0, so a zero-initialized UInt16 reads as square, not as none.
        /// </summary>
        public const UInt16 WAVEFORM_SQUARE = 0;
        /* square */
        public const UInt16 WAVEFORM_SINE = 1;
        /* sine */
        public const UInt16 WAVEFORM_TRIANGLE = 2;
        /* triangle */
        public const UInt16 WAVEFORM_SAWTOOTH = 3;
        /* sawtooth */
        public const UInt16 WAVEFORM_NOT_USED = 250;
        /* not used */
        public const UInt16 WAVEFORM_NONE = 251;
        /* none present */
        public const UInt16 WAVEFORM_UNKNOWN = 252;
        /* unknown */
        public const UInt16 WAVEFORM_SPECIAL = 253; /* special */ 

    }
}
