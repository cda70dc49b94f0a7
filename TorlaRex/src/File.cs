/*
 * Decodes the first byte of a calibrator file key. Bits 7 and 5 give the link type, and the low
 * four bits carry flags whose meaning depends on that type. The enum also holds constants used for
 * file names. Every method is static and reads only fileKey[0]. The flag tests ignore the type
 * bits, so callers check the type with LinkTypeIsInstrument or LinkTypeIsResult before trusting a
 * flag.
 */
using System;

namespace TorlaRex
{
	internal class File
	{
		/// <summary>
		/// File-name constants and key-byte bits share one enum, and several members share a value
		/// (1 is both a part length and bit 0), so members serve only as byte constants.
		/// </summary>
		[Flags]
		public enum Types : byte
		{
			QCAL_BRANCH_NAME_IDENTIFIER_CHAR = (byte)'!',	// 21h
            QCAL_FILE_NAME_CHAR_BASE = (byte)'@',			// @40h
            QCAL_FILE_NAME_RADIX     = 127, // 0x7F - MC6 firmware dependant! V.1.63.1 old=255, new=127
            QCAL_FILE_NAME_TYPE_FLAGS_PART_LENGTH = 1,
			QCAL_FILE_NAME_RANDOM_PART_LENGTH = 3,

            QCAL_FILE_TYPE_RESULT = 1 << 7,
            QCAL_FILE_TYPE_INSTRUMENT = 0,
            QCAL_FILE_TYPE_FUTURE_EXPANSION_BIT = 1 << 5,
			/// <summary>
			/// The mask is 0xA0. A first byte of 0x83 masks to 0x80, a result. 0x21 masks to 0x20,
			/// which is neither instrument nor result.
			/// </summary>
			QCAL_FILE_TYPE_MASK = QCAL_FILE_TYPE_RESULT | QCAL_FILE_TYPE_FUTURE_EXPANSION_BIT,

            /// <summary>
            /// Bit 0 means historic on an instrument key but failed on a result key. The
            /// zero-valued members only name the cleared state: ANDing with 0 is always 0, so they
            /// cannot be tested that way.
            /// </summary>
            QCAL_FILE_FLAG_MASK = 0x0F,

            QCAL_FILE_FLAG_INSTRUMENT_HISTORIC = 1 << 0,
            QCAL_FILE_FLAG_INSTRUMENT_CURRENT = 0 << 0,

            QCAL_FILE_FLAG_RESULT_FAILED = 1 << 0,
            QCAL_FILE_FLAG_RESULT_PASSED = 0 << 0,
            QCAL_FILE_FLAG_RESULT_AS_LEFT = 1 << 1,
            QCAL_FILE_FLAG_RESULT_AS_FOUND = 0 << 1,
            QCAL_FILE_FLAG_RESULT_COMBINE = 1 << 2,
            QCAL_FILE_FLAG_RESULT_SEPARATE = 0 << 2,
            QCAL_FILE_FLAG_RESULT_AS_BOTH = 1 << 3,
            QCAL_FILE_FLAG_RESULT_AS_SINGLE = 0 << 3
        }

        public static bool IsValid(byte[] fileKey)
        {
            // A zero first byte means not valid. There is no guard here, so null or empty input
            // raises the runtime's own exceptions, not ArgumentException.
            return fileKey[0] != (byte)0;
        }

        public static bool LinkTypeIsInstrument(byte[] fileKey)
        {
            if (fileKey == null)
                throw new ArgumentNullException("fileKey");
            if (fileKey.Length < 1)
                throw new ArgumentException("Length cannot be smaller than 1.", "fileKey");

            // Instrument is the value 0, so any byte with bits 7 and 5 both clear counts as
            // instrument, whatever its flags.
            return (fileKey[0] & (Byte)Types.QCAL_FILE_TYPE_MASK) == (Byte)Types.QCAL_FILE_TYPE_INSTRUMENT;
        }

        public static bool LinkTypeIsResult(byte[] fileKey)
        {
            if (fileKey == null)
                throw new ArgumentNullException("fileKey");
            if (fileKey.Length < 1)
                throw new ArgumentException("Length cannot be smaller than 1.", "fileKey");

            return (fileKey[0] & (Byte)Types.QCAL_FILE_TYPE_MASK) == (Byte)Types.QCAL_FILE_TYPE_RESULT;
        }

        public static bool IsInstrumentHistoric(byte[] fileKey)
        {
            if (fileKey == null)
                throw new ArgumentNullException("fileKey");
            if (fileKey.Length < 1)
                throw new ArgumentException("Length cannot be smaller than 1.", "fileKey");

            // The type bits are not checked. On a result key this reports the failed bit.
            return (fileKey[0] & (Byte)Types.QCAL_FILE_FLAG_INSTRUMENT_HISTORIC) != 0;
        }

        public static bool IsResultAsLeft(byte[] fileKey)
        {
            if (fileKey == null)
                throw new ArgumentNullException("fileKey");
            if (fileKey.Length < 1)
                throw new ArgumentException("Length cannot be smaller than 1.", "fileKey");

            // Tests bit 1 (0x02). When clear, the result is as found.
            return (fileKey[0] & (Byte)Types.QCAL_FILE_FLAG_RESULT_AS_LEFT) != 0;
        }

        public static bool IsResultFailed(byte[] fileKey)
        {
            if (fileKey == null)
                throw new ArgumentNullException("fileKey");
            if (fileKey.Length < 1)
                throw new ArgumentException("Length cannot be smaller than 1.", "fileKey");

            // Tests bit 0, which has the same value as QCAL_FILE_FLAG_RESULT_FAILED.
            return (fileKey[0] & (Byte)Types.QCAL_FILE_FLAG_INSTRUMENT_HISTORIC) != 0;
        }

        public static bool IsResultAsBoth(byte[] fileKey)
        {
            if (fileKey == null)
                throw new ArgumentNullException("fileKey");
            if (fileKey.Length < 1)
                throw new ArgumentException("Length cannot be smaller than 1.", "fileKey");

            // Tests bit 3 (0x08). When clear, the result is as single.
            return (fileKey[0] & (Byte)Types.QCAL_FILE_FLAG_RESULT_AS_BOTH) != 0;
        }

        public static bool IsResultCombined(byte[] fileKey)
        {
            if (fileKey == null)
                throw new ArgumentNullException("fileKey");
            if (fileKey.Length < 1)
                throw new ArgumentException("Length cannot be smaller than 1.", "fileKey");

            // Tests bit 2 (0x04). When clear, the results are separate.
            return (fileKey[0] & (Byte)Types.QCAL_FILE_FLAG_RESULT_COMBINE) != 0;
        }
    }
}
