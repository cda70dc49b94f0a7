using System;

namespace BxDriverFCINTF.FCINTF
{
    /**
    * miscellaneous constants
    */
    public class Constants
    {
        /// <summary>
        /// Upper limit on test points for one record.
        /// </summary>
        public const UInt16 FCI_MAX_TEST_POINTS = 21;
        /* max number of test points for PRT-F,MTH-F */

        public const UInt16 STD_IPTS68 = 1;
        /// <summary>
        /// Temperature-scale selector values.
        /// </summary>
        public const UInt16 STD_ITS90 = 2;

        /* contact switch type */
        public const UInt16 CONTACT_TYPE_WET = 0;
        /// <summary>
        /// Contact switch type values: wet is 0 and dry is 1.
        /// </summary>
        public const UInt16 CONTACT_TYPE_DRY = 1;

        /* contact switch action */
        public const UInt16 CONTACT_FORM_NO = 0; /* normally open */
        /// <summary>
        /// Contact form values.
        /// </summary>
        public const UInt16 CONTACT_FORM_NC = 1; /* normally closed */
        public const UInt16 CONTACT_FORM_C = 2; /* changeover */

        /* contact switch trip */
        public const UInt16 CONTACT_TRIP_INC = 0; /* increasing */
        /// <summary>
        /// Trip direction values.
        /// </summary>
        public const UInt16 CONTACT_TRIP_DEC = 1; /* decreasing */

        /* Setpoint Types/perform Manual TrB */
        public const UInt16 BY_USER = 1;
        /// <summary>
        /// Source of a setpoint.
        /// </summary>
        public const UInt16 BY_CALIBRATOR = 2;

        /* Power Source / Reset device memory */
        public const UInt16 PWR_EXTERNAL = 1;
        /// <summary>
        /// Power source values.
        /// </summary>
        public const UInt16 PWR_CALIBRATOR = 2;
        public const UInt16 PWR_CALIBRATOR_HIV = 3;

        /* invalid value for FUNCS float setpoints */
        public const float INVALID_FLOAT = 3.4028235e+38f;

        /* capability flags */
        public const int FCI_CAP_ID = 0x0001; /* identifies DLL */
        /// <summary>
        /// Capability flags are single bits, so they can be combined with OR and tested with AND.
        /// Example: 0x0001 | 0x0200 = 0x0201.
        /// </summary>
        public const int FCI_CAP_CALINFO = 0x0002; /* supports FCI_setupComplete and FCI_cleanupComplete */
        public const int FCI_CAP_DATESET = 0x0004; /* supports FCI_setDateTime */
        public const int FCI_CAP_TEMPSTD = 0x0008; /* supports changing temp standard */
        public const int FCI_CAP_MEMCLEAR = 0x0010; /* supports clearing device memory */
        public const int FCI_CAP_DOWNLOAD = 0x0020; /* supports downloading to device */
        public const int FCI_CAP_DLSETUP = 0x0040; /* supports setup before download */
        public const int FCI_CAP_DLCLEANUP = 0x0080; /* supports cleanup after download */
        public const int FCI_CAP_TECHNAME = 0x0100; /* supports technician name */
        public const int FCI_CAP_UPLOAD = 0x0200; /* supports upload of device */
    }
}
