using System;

namespace BxDriverFCINTF.FCINTF
{
    /// <summary>
    /// pressure type
    /// </summary>
    public class PressureTypes
    {
        /// <summary>
        /// Pressure type codes start at 0. Codes 250 to 253 are the shared sentinels.
        /// </summary>
        public const UInt16 PRESSURE_TYPE_DIFFERENTIAL = 0;
        /* differential */
        public const UInt16 PRESSURE_TYPE_GAUGE = 1; /* gauge */
        public const UInt16 PRESSURE_TYPE_ABSOLUTE = 2; /* absolute */
        public const UInt16 PRESSURE_TYPE_HIGH_LINE = 3; /* high line */
        public const UInt16 PRESSURE_TYPE_LIQUID_LEVEL = 4; /* liquid level */
        public const UInt16 PRESSURE_TYPE_DRAFT_RANGE = 5; /* draft range */
        public const UInt16 PRESSURE_TYPE_HTG = 6; /* heating */
        public const UInt16 PRESSURE_TYPE_NOT_USED = 250; /* not used */
        public const UInt16 PRESSURE_TYPE_NONE = 251; /* none */
        public const UInt16 PRESSURE_TYPE_UNKNOWN = 252; /* unknown */
        public const UInt16 PRESSURE_TYPE_SPECIAL = 253; /* special */
    }
}
