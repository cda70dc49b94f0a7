using System;

namespace BxDriverFCINTF.FCINTF
{
    /**
    * contacts connections
    */
    public class Connections
    {
        /// <summary>
        /// Codes 250 to 253 are the shared sentinel values for not used, none, unknown and special,
        /// as in the other code tables.
        /// </summary>
        public const UInt16 CNCT_SINGLE = 1;
        /* single input */
        public const UInt16 CNCT_DIFFERENTIAL = 2;
        /* differential input */
        public const UInt16 CNCT_NOT_USED = 250;
        /* not used */
        public const UInt16 CNCT_NONE = 251;
        /* none present */
        public const UInt16 CNCT_UNKNOWN = 252;
        /* unknown */
        public const UInt16 CNCT_SPECIAL = 253; /* special */
    }
}
