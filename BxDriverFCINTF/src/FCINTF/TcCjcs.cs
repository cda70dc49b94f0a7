using System;

namespace BxDriverFCINTF.FCINTF
{
    /**
    * TC cold junctions
    */
    public class TcCjcs
    {
        /// <summary>
        /// Thermocouple cold-junction compensation modes. Codes 250 to 253 are the shared
        /// sentinels.
        /// </summary>
        public const UInt16 TC_CJC_INTERNAL = 1;
        /* internal */
        public const UInt16 TC_CJC_EXTERNAL = 2;
        /* external */
        public const UInt16 TC_CJC_MANUAL = 3;
        /* manual */
        public const UInt16 TC_CJC_NOT_USED = 250;
        /* not used */
        public const UInt16 TC_CJC_NONE = 251;
        /* none present */
        public const UInt16 TC_CJC_UNKNOWN = 252;
        /* unknown */
        public const UInt16 TC_CJC_SPECIAL = 253; /* special */
    }
}
