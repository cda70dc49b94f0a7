/*
 * Maps the calibrator's result record onto typed properties, each reading or writing one block of
 * the DataPackage base by its BlockDescriptorIDs id. Fixed-layout blocks go through RecordBytes,
 * which turns the Pack = 1 structs declared here into byte images and back. Readings and 32-bit
 * codes are stored as back-to-back fixed-size items, point notes as zero-terminated texts, and
 * user data as variable-length field records decoded with the calibrator's field table. The
 * decoding getters build new arrays and struct copies on every call, so changing what they return
 * does not alter the record until the matching setter writes it back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BxCommonInterface;
using TorlaRex.DataTransfer;
using TorlaRex.Helpers;
using TorlaRex.MC6Data.Constants;

namespace TorlaRex.MC6Data
{
    /// <summary>
    /// Temperature of the result's general information, in hundredths of a degree.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ResultTemperature
    {
        /// <summary>
        /// Hundredths of a degree in a signed 16-bit field, so the stored range is -327.68 to
        /// 327.67 degrees.
        /// </summary>
        public short centi_degrees;

        public ResultTemperature(float value)
        {
            // Scales by 100 and rounds with Math.Round's default to-even rule: 23.456 becomes
            // 2346, and 0.125 gives 12.5, which rounds to 12.
            centi_degrees = (short)Math.Round(value * 100);
        }

        public float ToFloat()
        {
            // Float division, so 2346 reads back as 23.46; any precision finer than 0.01 given to
            // the constructor is lost.
            return centi_degrees / 100f;
        }
    }

    /// <summary>
    /// GENERAL_INFORMATION block of a result.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ResultGeneralInfo
    {
        public uint calibration_date_time;
        public uint working_time_seconds;
        public byte current_save_type;
        public byte dayligh_saving_time_active;
        public sbyte time_zone_difference_to_utc;
        public byte environment_humidity;
        public ushort person_id;
        public ResultTemperature device_temperature;
        public ResultTemperature environment_temperature;
        public ResultTemperature input_module_temperature;
        public ResultTemperature output_module_temperature;
        public float environment_pressure;

        /// <summary>
        /// RecordBytes copies a 26-byte image: two uints, four single bytes, a ushort, four 2-byte
        /// temperatures and a float; a null or shorter array reads the missing fields as zero.
        /// </summary>
        public static ResultGeneralInfo FromBytes(byte[] data) { return RecordBytes.FromBytes<ResultGeneralInfo>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ReadingInfo
    {
        public sbyte resolution;
        /// <summary>
        /// Without this attribute a bool marshals as four bytes; U1 keeps ReadingInfo at two bytes
        /// and Reading at seven.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool unstability;
    }

    /// <summary>
    /// One reading of INPUT_VALUES / OUTPUT_VALUES: value in base units, resolution, stability and status.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Reading
    {
        public float value;
        public ReadingInfo info;
        public byte status;

        /// <summary>
        /// Integer view of status; in an unchecked context the setter keeps only the low byte, so
        /// 300 is stored as 44.
        /// </summary>
        public int ReadingStatus
        {
            get { return status; }
            set { status = (byte)value; }
        }
    }

    /// <summary>
    /// Calibration result record of the calibrator (files whose key has bit 0x80 set).
    /// </summary>
    internal class MC6Result : DataPack.DataPackage
    {
        /// <summary>
        /// Passed to the base by both constructors; the user and database records use the next two
        /// values.
        /// </summary>
        public const uint SIGNATURE = 0xBEA9DA7Bu;

        public MC6Result() : base((byte)1, SIGNATURE, (byte)0)
        {
        }

        public MC6Result(byte[] data) : base(data, SIGNATURE, (byte)0)
        {
        }

        /// <summary>
        /// Link blocks are kept as raw bytes; nothing here decodes them.
        /// </summary>
        public byte[] LinkNewestInstrument
        {
            get { return GetBlockData((byte)BlockDescriptorIDs.LINK_NEWEST_INSTRUMENT); }
            set { SetBlockData((byte)BlockDescriptorIDs.LINK_NEWEST_INSTRUMENT, value); }
        }

        public byte[] LinkNewerResult
        {
            get { return GetBlockData((byte)BlockDescriptorIDs.LINK_NEWER_RESULT); }
            set { SetBlockData((byte)BlockDescriptorIDs.LINK_NEWER_RESULT, value); }
        }

        public byte[] LinkOlderResult
        {
            get { return GetBlockData((byte)BlockDescriptorIDs.LINK_OLDER_RESULT); }
            set { SetBlockData((byte)BlockDescriptorIDs.LINK_OLDER_RESULT, value); }
        }

        public ResultGeneralInfo ResultGeneralInfo
        {
            // Asks for the block at the struct's size; RecordBytes fills any missing bytes with
            // zero and ignores bytes past the 26th.
            get { return ResultGeneralInfo.FromBytes(GetBlockData((byte)BlockDescriptorIDs.GENERAL_INFORMATION, Marshal.SizeOf(typeof(ResultGeneralInfo)))); }
            set { SetBlockData((byte)BlockDescriptorIDs.GENERAL_INFORMATION, value.ToBytes()); }
        }

        public string CalibrationRemark
        {
            get { return Conv.ToString(GetBlockData((byte)BlockDescriptorIDs.CALIBRATION_REMARK)); }
            set { SetBlockData((byte)BlockDescriptorIDs.CALIBRATION_REMARK, Conv.GetUTF8BytesFromString(value)); }
        }

        public float InputRJTemperature
        {
            // Reads four bytes in the machine's byte order, the same order the setter writes them
            // in.
            get { return BitConverter.ToSingle(GetBlockData((byte)BlockDescriptorIDs.INPUT_RJ_TEMP_SAMPLE, sizeof(float)), 0); }
            set { SetBlockData((byte)BlockDescriptorIDs.INPUT_RJ_TEMP_SAMPLE, BitConverter.GetBytes(value)); }
        }

        public float OutputRJTemperature
        {
            get { return BitConverter.ToSingle(GetBlockData((byte)BlockDescriptorIDs.OUTPUT_RJ_TEMP_SAMPLE, sizeof(float)), 0); }
            set { SetBlockData((byte)BlockDescriptorIDs.OUTPUT_RJ_TEMP_SAMPLE, BitConverter.GetBytes(value)); }
        }

        public Reading[] InputValues
        {
            // Each 7-byte Reading in the block becomes one element, in block order.
            get { return GetReadings(BlockDescriptorIDs.INPUT_VALUES); }
            set { SetReadings(BlockDescriptorIDs.INPUT_VALUES, value); }
        }

        public Reading[] OutputValues
        {
            get { return GetReadings(BlockDescriptorIDs.OUTPUT_VALUES); }
            set { SetReadings(BlockDescriptorIDs.OUTPUT_VALUES, value); }
        }

        /// <summary>
        /// The seven uint[] properties share GetCodes and SetCodes and differ only in the block id.
        /// </summary>
        public uint[] InputModules
        {
            get { return GetCodes(BlockDescriptorIDs.INPUT_MODULES); }
            set { SetCodes(BlockDescriptorIDs.INPUT_MODULES, value); }
        }

        public uint[] OutputModules
        {
            get { return GetCodes(BlockDescriptorIDs.OUTPUT_MODULES); }
            set { SetCodes(BlockDescriptorIDs.OUTPUT_MODULES, value); }
        }

        public uint[] InputReferenceSensors
        {
            get { return GetCodes(BlockDescriptorIDs.INPUT_REFERENCE_SENSOR); }
            set { SetCodes(BlockDescriptorIDs.INPUT_REFERENCE_SENSOR, value); }
        }

        public uint[] OutputReferenceSensors
        {
            get { return GetCodes(BlockDescriptorIDs.OUTPUT_REFERENCE_SENSOR); }
            set { SetCodes(BlockDescriptorIDs.OUTPUT_REFERENCE_SENSOR, value); }
        }

        public uint[] InputRJReferenceSensors
        {
            get { return GetCodes(BlockDescriptorIDs.INPUT_RJ_REFERENCE_SENSOR); }
            set { SetCodes(BlockDescriptorIDs.INPUT_RJ_REFERENCE_SENSOR, value); }
        }

        public uint[] OutputRJReferenceSensors
        {
            get { return GetCodes(BlockDescriptorIDs.OUTPUT_RJ_REFERENCE_SENSOR); }
            set { SetCodes(BlockDescriptorIDs.OUTPUT_RJ_REFERENCE_SENSOR, value); }
        }

        public uint[] InputControllerModule
        {
            get { return GetCodes(BlockDescriptorIDs.INPUT_CONTROLLER_MODULE); }
            set { SetCodes(BlockDescriptorIDs.INPUT_CONTROLLER_MODULE, value); }
        }

        /// <summary>
        /// Notes of the points, each text closed by a zero byte; null when the result has none.
        /// </summary>
        public string[] ResultPointNotes
        {
            get
            {
                byte[] data = GetBlockData((byte)BlockDescriptorIDs.RESULT_POINT_NOTES_TEXT);
                // A missing block gives null, while an empty block gives an empty array.
                if (data == null)
                    return null;

                List<string> notes = new List<string>();
                int start = 0;
                // Each zero byte ends one note, so two zero bytes in a row yield an empty note,
                // and bytes after the last zero are not returned: bytes A 0 B C 0 D give two
                // notes, A and BC.
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] == 0)
                    {
                        notes.Add(System.Text.Encoding.UTF8.GetString(data, start, i - start).UTF8ToUnicode());
                        start = i + 1;
                    }
                }
                return notes.ToArray();
            }
            set
            {
                List<byte> data = new List<byte>();
                // A null array is treated as empty for the loop, so the block can then be written
                // as null.
                foreach (string note in value ?? new string[0])
                {
                    // A null note becomes an empty text and still gets its zero byte, so the notes
                    // after it keep their positions.
                    data.AddRange(Conv.GetUTF8BytesFromString((note ?? "").UnicodeToUTF8()));
                    data.Add(0);
                }
                SetBlockData((byte)BlockDescriptorIDs.RESULT_POINT_NOTES_TEXT, value == null ? null : data.ToArray());
            }
        }

        /// <summary>
        /// Values of the user fields saved with the result (USER_DATA_RESULT: text and boolean field records as
        /// written by MC6Instrument.SetUserFieldResult); the calibrator's field table gives each field's kind,
        /// label and external number.
        /// </summary>
        public List<UserDefinedFieldBase> GetUserDataResult(UsbPort usbPort)
        {
            List<UserDefinedFieldBase> fields = new List<UserDefinedFieldBase>();
            byte[] data = GetBlockData((byte)BlockDescriptorIDs.USER_DATA_RESULT);
            // No block gives an empty list, not null.
            if (data == null)
                return fields;

            int offset = 0;
            // Each record starts with a 4-byte header: a 2-byte internal field id, then two bytes
            // whose use depends on the field's kind; the loop stops once a full header no longer
            // fits.
            while (offset + 4 <= data.Length)
            {
                int internalId = BitConverter.ToUInt16(data, offset);
                // A new FreeFieldInfo is built on the port for every record to look up the field
                // by its internal id.
                FreeFieldInfo fieldInfo = new FreeFieldInfo(usbPort).FindOnInternal(internalId);
                if (fieldInfo.FieldType == FreeFieldType.Text)
                {
                    // A text record carries a 2-byte length followed by that many bytes; the copy
                    // is cut at the end of the data, but the offset still advances by the full
                    // length.
                    int length = BitConverter.ToUInt16(data, offset + 2);
                    byte[] text = new byte[Math.Min(length, data.Length - offset - 4)];
                    Buffer.BlockCopy(data, offset + 4, text, 0, text.Length);
                    fields.Add(new UserDefinedFieldText { Number = fieldInfo.PrivateData.Id, Label = fieldInfo.Label, Value = Conv.ToString(text) });
                    // For an 11-byte block holding a text record of length 3 and then a boolean
                    // record, the offset goes 0, 7, 11 and the loop ends.
                    offset += 4 + length;
                }
                else
                {
                    // Any kind other than Text is read as a boolean from the header's third byte,
                    // nonzero meaning true, and its record is exactly four bytes.
                    fields.Add(new UserDefinedFieldBoolean { Number = fieldInfo.PrivateData.Id, Label = fieldInfo.Label, Value = data[offset + 2] != 0 });
                    offset += 4;
                }
            }
            return fields;
        }

        private Reading[] GetReadings(BlockDescriptorIDs blockId)
        {
            int size = Marshal.SizeOf(typeof(Reading));
            // A missing block reads as no readings; each part goes through RecordBytes.FromBytes,
            // which zero-fills a part shorter than seven bytes.
            byte[][] parts = Util.SplitIntoArrays(GetBlockData((byte)blockId) ?? new byte[0], size);
            Reading[] readings = new Reading[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                readings[i] = RecordBytes.FromBytes<Reading>(parts[i]);
            return readings;
        }

        private void SetReadings(BlockDescriptorIDs blockId, Reading[] readings)
        {
            List<byte> data = new List<byte>();
            // A null array writes an empty block, unlike the point-notes setter, which writes
            // null; three readings give 21 bytes.
            foreach (Reading reading in readings ?? new Reading[0])
                data.AddRange(RecordBytes.ToBytes(reading));
            SetBlockData((byte)blockId, data.ToArray());
        }

        private uint[] GetCodes(BlockDescriptorIDs blockId)
        {
            byte[] data = GetBlockData((byte)blockId) ?? new byte[0];
            // Integer division drops a trailing partial code, so a 10-byte block gives two codes.
            uint[] codes = new uint[data.Length / sizeof(uint)];
            for (int i = 0; i < codes.Length; i++)
                codes[i] = BitConverter.ToUInt32(data, i * sizeof(uint));
            return codes;
        }

        private void SetCodes(BlockDescriptorIDs blockId, uint[] codes)
        {
            List<byte> data = new List<byte>();
            // A null array writes an empty block; each code adds four bytes in the machine's byte
            // order.
            foreach (uint code in codes ?? new uint[0])
                data.AddRange(BitConverter.GetBytes(code));
            SetBlockData((byte)blockId, data.ToArray());
        }
    }
}
