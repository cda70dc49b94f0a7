using System;

namespace PeltaTix
{
    /// <summary>
    /// File class for handling rights on calibrator
    /// </summary>
    class File
    {
        /// <summary>
        /// The first byte of a file key holds the type bits (mask 0xa0) and flag bits (mask 0x0f);
        /// several members share the value zero, so Flags formatting cannot tell them apart.
        /// </summary>
        [Flags]
        public enum Types : byte
        {
            // File name definition types
            QCAL_BRANCH_NAME_IDENTIFIER_CHAR            = (byte)'!',   // Only labeled branches have this character!
            QCAL_FILE_NAME_CHAR_BASE                    = (byte)'@',   // offset to unused chars in range 32..255 in random names for instruments
            QCAL_FILE_NAME_RADIX                        = (byte)127,     // allow special chars [TAB][RETURN][CTRL/X][ESC][DEL]
            QCAL_FILE_NAME_TYPE_FLAGS_PART_LENGTH       = 1,
            QCAL_FILE_NAME_RANDOM_PART_LENGTH           = 3,

            // Bits in file name
            QCAL_FILE_TYPE_RESULT                       = 0x80,
            QCAL_FILE_TYPE_INSTRUMENT                   = 0x00,
            QCAL_FILE_TYPE_FUTURE_EXPANSION_BIT         = 0x20,   // some day, instruments might turn into configurations
            /// <summary>
            /// Includes the future expansion bit, so a key with 0x20 set is neither an instrument
            /// nor a result.
            /// </summary>
            QCAL_FILE_TYPE_MASK                         = 0xa0,
            QCAL_FILE_FLAG_MASK                         = 0x0f,

            // Flag bits
            QCAL_FILE_FLAG_INSTRUMENT_HISTORIC          = 0x01,
            /// <summary>
            /// Flag meanings depend on the type: 0x01 means historic for instruments and failed for
            /// results.
            /// </summary>
            QCAL_FILE_FLAG_INSTRUMENT_CURRENT           = 0x00,
            QCAL_FILE_FLAG_RESULT_FAILED                = 0x01,
            QCAL_FILE_FLAG_RESULT_PASSED                = 0x00,
            QCAL_FILE_FLAG_RESULT_AS_LEFT               = 0x02,       // if set -> for left calibration and no as found calibration
            QCAL_FILE_FLAG_RESULT_AS_FOUND              = 0x00,
            QCAL_FILE_FLAG_RESULT_COMBINE               = 0x04,      // combine with existing result (if unset -> overwrite)
            QCAL_FILE_FLAG_RESULT_SEPARATE              = 0x00,
            QCAL_FILE_FLAG_RESULT_AS_BOTH               = 0x08,       // only effective if AS_LEFT flag is set
            QCAL_FILE_FLAG_RESULT_AS_SINGLE             = 0x00
        }

        /// <summary>
        /// A zero first byte marks an empty key; an empty array throws IndexOutOfRangeException.
        /// </summary>
        public static Boolean IsValid(byte[] fileKey)
        {
            return fileKey[0] != 0;
        }

        /// <summary>
        /// Returns true if fileKey describes an instrument configuration
        /// </summary>
        /// <returns></returns>
        public static Boolean LinkTypeIsInstrument(byte[] fileKey)
        {
            // Only bits 0x80 and 0x20 are tested, so key byte 0x0F counts as an instrument and
            // 0x81 as a result.
            return (fileKey[0] & (byte)(Types.QCAL_FILE_TYPE_MASK)) == (byte)Types.QCAL_FILE_TYPE_INSTRUMENT;
        }

        /// <summary>
        /// Returns true if fileKey defines a result file
        /// </summary>
        /// <returns></returns>
        public static Boolean LinkTypeIsResult(byte[] fileKey)
        {
            return (fileKey[0] & (byte)Types.QCAL_FILE_TYPE_MASK) == (byte)Types.QCAL_FILE_TYPE_RESULT;
        }

        /// <summary>
        /// Returns true if fileKey describes an instrument configuration that is moved to history
        /// </summary>
        /// <returns></returns>
        public static Boolean IsInstrumentHistoric(byte[] fileKey)
        {
            // Tests only bit 0x01; callers must check the type first, as a failed result key gives
            // true too.
            return (fileKey[0] & (byte)(Types.QCAL_FILE_FLAG_INSTRUMENT_HISTORIC)) != 0x00;
        }

        /// <summary>
        /// Returns true if the calibration result was saved as this calibate file
        /// </summary>
        /// <returns></returns>
        public static Boolean IsResultAsLeft(byte[] fileKey)
        {
            // Meaningful only for result keys; an instrument key with bit 0x02 also gives true.
            return (fileKey[0] & (byte)(Types.QCAL_FILE_FLAG_RESULT_AS_LEFT)) != 0x00;
        }

        /// <summary>
        /// Returns true if the actual result is failed
        /// </summary>
        /// <returns></returns>
        public static Boolean IsResultFailed(byte[] fileKey)
        {
            return (fileKey[0] & (byte)(Types.QCAL_FILE_FLAG_RESULT_FAILED)) != 0x00;
        }

        /// <summary>
        /// Returns true if the calibration result where both. As found and As left!
        /// </summary>
        /// <returns></returns>
        public static Boolean IsResultAsBoth(byte[] fileKey)
        {
            // Per the flag definitions this bit only takes effect when AS_LEFT is set too.
            return (fileKey[0] & (byte)(Types.QCAL_FILE_FLAG_RESULT_AS_BOTH)) != 0x00;
        }

        /// <summary>
        /// Returns true if instead the result got combined 
        /// </summary>
        /// <returns></returns>
        public static Boolean IsResultCombined(byte[] fileKey)
        {
            return (fileKey[0] & (byte)(Types.QCAL_FILE_FLAG_RESULT_COMBINE)) != 0x00;
        }
    }
}
