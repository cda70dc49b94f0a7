/*
 * Reads and writes the fields of MC4 instrument records, which DataPackage holds as byte blocks
 * tagged with an id. MC4Record maps each MC4BlockIds value to its byte id and converts blocks to
 * texts, int arrays and fixed structs. MC4Instrument and MC4Result expose one property per block
 * on top of it. Each getter reads the block on every call and each setter replaces the whole
 * block. To change one field of a struct, read the struct, modify the copy and assign it back.
 * Texts use one byte per char and a single trailing zero; DriverPrivateData is the exception and
 * uses UTF-8.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PeltaTix.DataPack;
using TorlaRex.MC6Data;

namespace PeltaTix.MC4Data
{
    /// <summary>
    /// The block ids of the MC4's instrument and result records.
    /// </summary>
    internal enum MC4BlockIds : byte
    {
        /// <summary>
        /// Both record kinds use ids 1 to 3. SAME links to a record of the same kind and OTHER to
        /// the other kind, as the Link properties of MC4Instrument and MC4Result show.
        /// </summary>
        LINK_NEWER_SAME = 1,
        LINK_NEWEST_OTHER = 2,
        LINK_OLDER_SAME = 3,

        /// <summary>
        /// Ids 10 to 29 hold texts, with three exceptions: CHANNEL_INDEX is a uint,
        /// TEST_POINT_NOTES is a list of notes and DRIVER_PRIVATE_DATA is UTF-8.
        /// </summary>
        POSITION_ID = 10,
        POSITION_NAME = 11,
        POSITION_LOCATION = 12,
        WORK_ORDER_NAME = 13,
        DEVICE_ID = 14,
        DEVICE_MODEL_NAME = 15,
        DEVICE_MANUFACTURER = 16,
        DEVICE_SERIAL_NUMBER = 17,
        FUNCTION_NAME = 18,
        CHANNEL_INDEX = 19,
        CHANNEL_NAME_ABBREVIATION = 20,
        DATABASE_KEY_ID = 21,
        SENSOR_SERIAL_NUMBER = 22,
        INPUT_SCALED_OR_KEYED_UNIT = 23,
        OUTPUT_SCALED_OR_KEYED_UNIT = 24,
        BEFORE_CALIBRATION_NOTE = 25,
        AFTER_CALIBRATION_NOTE = 26,
        ADJUSTMENT_NOTE = 27,
        TEST_POINT_NOTES = 28,
        DRIVER_PRIVATE_DATA = 29,

        /// <summary>
        /// Ids 40 to 50 hold the fixed structs of InstrumentBlocks.
        /// </summary>
        INPUT_SETUP_BLOCK = 40,
        OUTPUT_SETUP_BLOCK = 41,
        /// <summary>
        /// The range block: IORange for a transmitter, SwitchInstrumentRange for a switch. Both begin with the
        /// input range.
        /// </summary>
        IO_RANGE = 42,
        /// <summary>
        /// Equals IO_RANGE, so both names read and write the very same bytes. Only the struct used
        /// to decode them differs.
        /// </summary>
        SWITCH_INSTRUMENT_RANGE = IO_RANGE,
        SWITCH_SCAN_RANGES = 44,
        DATABASE_FLAGS = 45,
        ERROR_LIMITS = 46,
        SWITCH_RESET_POINT_ERROR_LIMITS = 47,
        ACCEPT_METHOD = 48,
        DESIRED_CALIBRATION_REPEATS = 49,
        PREVIOUS_CALIBRATION_DATE = 50,

        /// <summary>
        /// Only MC4Result uses ids 60 to 69.
        /// </summary>
        RESULT_GENERAL_INFO = 60,
        CALIBRATION_REMARK = 61,
        INPUT_VALUES = 62,
        OUTPUT_VALUES = 63,
        INPUT_MODULES = 64,
        OUTPUT_MODULES = 65,
        INPUT_REFERENCE_SENSORS = 66,
        OUTPUT_REFERENCE_SENSORS = 67,
        INPUT_RJ_REFERENCE_SENSORS = 68,
        OUTPUT_RJ_REFERENCE_SENSORS = 69
    }

    /// <summary>
    /// Block access shared by the instrument and result records. Texts are kept as the driver hands them
    /// (one char per byte, see Conv.UnicodeToUTF8) and stored zero-terminated.
    /// </summary>
    public abstract class MC4Record : DataPackage
    {
        protected MC4Record(uint signature) : base(1, signature, 0) { }
        protected MC4Record(byte[] data, uint signature) : base(data, signature, 0) { }

        /// <summary>
        /// The enum's underlying type is byte, so the cast keeps the value: ERROR_LIMITS becomes
        /// block 46.
        /// </summary>
        internal byte[] GetBlock(MC4BlockIds id) { return GetBlockData((byte)id); }
        internal void SetBlock(MC4BlockIds id, byte[] data) { SetBlockData((byte)id, data); }

        internal string GetText(MC4BlockIds id)
        {
            byte[] data = GetBlock(id);
            if (data == null)
                return null;
            // The text ends at the first zero byte; if there is no zero, the whole block is text.
            // Bytes 'A','B',0,'C' give "AB", and an empty block gives "".
            int end = Array.IndexOf(data, (byte)0);
            return BytesToText(data, 0, end < 0 ? data.Length : end);
        }

        internal void SetText(MC4BlockIds id, string text)
        {
            // Trailing zero chars are stripped before one is appended, so the stored block ends in
            // exactly one zero. For example, "AB\0\0" is stored as 3 bytes. A null text passes
            // null on to SetBlock.
            SetBlock(id, text == null ? null : TextToBytes(text.TrimEnd('\0') + "\0"));
        }

        /// <summary>
        /// Both directions go through RecordBytes. The returned struct is a copy, so changes to it
        /// reach the record only through SetStruct.
        /// </summary>
        internal T GetStruct<T>(MC4BlockIds id) where T : struct { return RecordBytes.FromBytes<T>(GetBlock(id)); }
        internal void SetStruct<T>(MC4BlockIds id, T value) where T : struct { SetBlock(id, RecordBytes.ToBytes(value)); }

        internal int[] GetInts(MC4BlockIds id) { return Conv.ToArrayOfInt(GetBlock(id)); }

        internal void SetInts(MC4BlockIds id, int[] values)
        {
            // Each value takes four bytes, at offsets 0, 4, 8 and so on: {5, 0} gives an 8-byte
            // block. values must not be null, because its Length is read first.
            byte[] data = new byte[values.Length * sizeof(int)];
            for (int i = 0; i < values.Length; i++)
                Conv.SetInt(data, i * sizeof(int), values[i]);
            SetBlock(id, data);
        }

        internal static string BytesToText(byte[] data, int offset, int count)
        {
            // Each byte is widened to the char with the same code, so bytes 0 to 255 map to U+0000
            // to U+00FF without any code page.
            char[] chars = new char[count];
            for (int i = 0; i < count; i++)
                chars[i] = (char)data[offset + i];
            return new string(chars);
        }

        internal static byte[] TextToBytes(string text)
        {
            // In the default unchecked context the cast keeps only the low 8 bits of each char.
            // Only chars up to U+00FF therefore come back unchanged through BytesToText.
            byte[] data = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
                data[i] = (byte)text[i];
            return data;
        }
    }

    /// <summary>
    /// An instrument file of the MC4. A missing link reads as null.
    /// </summary>
    public class MC4Instrument : MC4Record
    {
        private const uint SIGNATURE = 0x4D433449; // "I4CM"

        public MC4Instrument() : base(SIGNATURE) { }
        public MC4Instrument(byte[] data) : base(data, SIGNATURE) { }

        /// <summary>
        /// A switch has the state of a contact as its output.
        /// </summary>
        public bool IsSwitch()
        {
            // The output side decides. FunctionPortMode is cast from its signed byte to the
            // port-mode enum and compared with the two switch-sensing modes.
            Constants.function_port_modes mode = (Constants.function_port_modes)OutputSetupBlock.FunctionPortMode;
            return mode == Constants.function_port_modes.FPM_MEASURE_STATE_DI || mode == Constants.function_port_modes.FPM_SENSE_SWITCH_STATE_EL_MEASURE;
        }

        /// <summary>
        /// Link blocks are kept as raw bytes and are not converted in either direction.
        /// </summary>
        public byte[] LinkNewerInstrument { get { return GetBlock(MC4BlockIds.LINK_NEWER_SAME); } set { SetBlock(MC4BlockIds.LINK_NEWER_SAME, value); } }
        public byte[] LinkNewestResult { get { return GetBlock(MC4BlockIds.LINK_NEWEST_OTHER); } set { SetBlock(MC4BlockIds.LINK_NEWEST_OTHER, value); } }
        public byte[] LinkOlderInstrument { get { return GetBlock(MC4BlockIds.LINK_OLDER_SAME); } set { SetBlock(MC4BlockIds.LINK_OLDER_SAME, value); } }

        public string PositionID { get { return GetText(MC4BlockIds.POSITION_ID); } set { SetText(MC4BlockIds.POSITION_ID, value); } }
        public string PositionName { get { return GetText(MC4BlockIds.POSITION_NAME); } set { SetText(MC4BlockIds.POSITION_NAME, value); } }
        public string PositionLocation { get { return GetText(MC4BlockIds.POSITION_LOCATION); } set { SetText(MC4BlockIds.POSITION_LOCATION, value); } }
        public string WorkOrderName { get { return GetText(MC4BlockIds.WORK_ORDER_NAME); } set { SetText(MC4BlockIds.WORK_ORDER_NAME, value); } }
        public string DeviceID { get { return GetText(MC4BlockIds.DEVICE_ID); } set { SetText(MC4BlockIds.DEVICE_ID, value); } }
        public string DeviceModelName { get { return GetText(MC4BlockIds.DEVICE_MODEL_NAME); } set { SetText(MC4BlockIds.DEVICE_MODEL_NAME, value); } }
        public string DeviceManufacturer { get { return GetText(MC4BlockIds.DEVICE_MANUFACTURER); } set { SetText(MC4BlockIds.DEVICE_MANUFACTURER, value); } }
        public string DeviceSerialNumber { get { return GetText(MC4BlockIds.DEVICE_SERIAL_NUMBER); } set { SetText(MC4BlockIds.DEVICE_SERIAL_NUMBER, value); } }
        public string FunctionName { get { return GetText(MC4BlockIds.FUNCTION_NAME); } set { SetText(MC4BlockIds.FUNCTION_NAME, value); } }
        /// <summary>
        /// Asks for a 4-byte block and reads it with BitConverter, so byte order follows the host.
        /// The setter writes the same four bytes: 3 becomes 03 00 00 00 on a little-endian host.
        /// </summary>
        public uint ChannelIndex { get { return BitConverter.ToUInt32(GetBlockData((byte)MC4BlockIds.CHANNEL_INDEX, sizeof(uint)), 0); } set { SetBlock(MC4BlockIds.CHANNEL_INDEX, BitConverter.GetBytes(value)); } }
        public string ChannelNameAbbreviation { get { return GetText(MC4BlockIds.CHANNEL_NAME_ABBREVIATION); } set { SetText(MC4BlockIds.CHANNEL_NAME_ABBREVIATION, value); } }
        public string DatabaseKeyID { get { return GetText(MC4BlockIds.DATABASE_KEY_ID); } set { SetText(MC4BlockIds.DATABASE_KEY_ID, value); } }
        public string SensorSerialNumber { get { return GetText(MC4BlockIds.SENSOR_SERIAL_NUMBER); } set { SetText(MC4BlockIds.SENSOR_SERIAL_NUMBER, value); } }
        public string InputScaledOrKeyedUnit { get { return GetText(MC4BlockIds.INPUT_SCALED_OR_KEYED_UNIT); } set { SetText(MC4BlockIds.INPUT_SCALED_OR_KEYED_UNIT, value); } }
        public string OutputScaledOrKeyedUnit { get { return GetText(MC4BlockIds.OUTPUT_SCALED_OR_KEYED_UNIT); } set { SetText(MC4BlockIds.OUTPUT_SCALED_OR_KEYED_UNIT, value); } }
        public string BeforeCalibrationNote { get { return GetText(MC4BlockIds.BEFORE_CALIBRATION_NOTE); } set { SetText(MC4BlockIds.BEFORE_CALIBRATION_NOTE, value); } }
        public string AfterCalibrationNote { get { return GetText(MC4BlockIds.AFTER_CALIBRATION_NOTE); } set { SetText(MC4BlockIds.AFTER_CALIBRATION_NOTE, value); } }
        public string AdjustmentNote { get { return GetText(MC4BlockIds.ADJUSTMENT_NOTE); } set { SetText(MC4BlockIds.ADJUSTMENT_NOTE, value); } }

        /// <summary>
        /// The settings the device fields cannot hold (DataBasket XML), stored as UTF-8.
        /// </summary>
        public string DriverPrivateData
        {
            // Unlike SetText, this adds or strips no zero terminator. Chars beyond one byte are
            // kept as multi-byte UTF-8.
            get { byte[] data = GetBlock(MC4BlockIds.DRIVER_PRIVATE_DATA); return data == null ? null : Encoding.UTF8.GetString(data); }
            set { SetBlock(MC4BlockIds.DRIVER_PRIVATE_DATA, value == null ? null : Encoding.UTF8.GetBytes(value)); }
        }

        /// <summary>
        /// One note per test point, each zero-terminated; a point without a note (null) is an empty one and reads
        /// back as null.
        /// </summary>
        public string[] TestPointNotes
        {
            get
            {
                byte[] data = GetBlock(MC4BlockIds.TEST_POINT_NOTES);
                if (data == null)
                    return null;
                List<string> notes = new List<string>();
                int start = 0;
                // Each zero byte ends one note, and bytes after the last zero form no note.
                // Example: 'A',0,0,'B','C',0 gives ["A", null, "BC"].
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] != 0)
                        continue;
                    // An empty segment becomes null, so both a null note and an empty note come
                    // back as null.
                    notes.Add(i == start ? null : BytesToText(data, start, i - start));
                    start = i + 1;
                }
                return notes.ToArray();
            }
            set
            {
                if (value == null)
                {
                    SetBlock(MC4BlockIds.TEST_POINT_NOTES, null);
                    return;
                }
                StringBuilder text = new StringBuilder();
                foreach (string note in value)
                    text.Append(note == null ? "" : note.TrimEnd('\0')).Append('\0');
                SetBlock(MC4BlockIds.TEST_POINT_NOTES, TextToBytes(text.ToString()));
            }
        }

        /// <summary>
        /// Input and output use the same 24-byte IOSetupBlock layout, under ids 40 and 41.
        /// </summary>
        public IOSetupBlock InputSetupBlock { get { return GetStruct<IOSetupBlock>(MC4BlockIds.INPUT_SETUP_BLOCK); } set { SetStruct(MC4BlockIds.INPUT_SETUP_BLOCK, value); } }
        public IOSetupBlock OutputSetupBlock { get { return GetStruct<IOSetupBlock>(MC4BlockIds.OUTPUT_SETUP_BLOCK); } set { SetStruct(MC4BlockIds.OUTPUT_SETUP_BLOCK, value); } }
        public IORange IORange { get { return GetStruct<IORange>(MC4BlockIds.IO_RANGE); } set { SetStruct(MC4BlockIds.IO_RANGE, value); } }
        /// <summary>
        /// Shares block 42 with IORange, so setting either one replaces the other's bytes. The enum
        /// comment ties IORange to a transmitter and this struct to a switch, which IsSwitch tells
        /// apart.
        /// </summary>
        public SwitchInstrumentRange SwitchInstrumentRange { get { return GetStruct<SwitchInstrumentRange>(MC4BlockIds.SWITCH_INSTRUMENT_RANGE); } set { SetStruct(MC4BlockIds.SWITCH_INSTRUMENT_RANGE, value); } }
        public SwitchScanRanges SwitchScanRanges { get { return GetStruct<SwitchScanRanges>(MC4BlockIds.SWITCH_SCAN_RANGES); } set { SetStruct(MC4BlockIds.SWITCH_SCAN_RANGES, value); } }
        public DatabaseFlags DatabaseFlags { get { return GetStruct<DatabaseFlags>(MC4BlockIds.DATABASE_FLAGS); } set { SetStruct(MC4BlockIds.DATABASE_FLAGS, value); } }
        public ErrorLimits ErrorLimits { get { return GetStruct<ErrorLimits>(MC4BlockIds.ERROR_LIMITS); } set { SetStruct(MC4BlockIds.ERROR_LIMITS, value); } }
        /// <summary>
        /// Same layout as ErrorLimits, but stored under its own id 47.
        /// </summary>
        public ErrorLimits SwitchResetPointErrorLimits { get { return GetStruct<ErrorLimits>(MC4BlockIds.SWITCH_RESET_POINT_ERROR_LIMITS); } set { SetStruct(MC4BlockIds.SWITCH_RESET_POINT_ERROR_LIMITS, value); } }
        public AcceptMethod AcceptMethod { get { return GetStruct<AcceptMethod>(MC4BlockIds.ACCEPT_METHOD); } set { SetStruct(MC4BlockIds.ACCEPT_METHOD, value); } }
        public DesiredCalibrationRepeats DesiredCalibrationRepeats { get { return GetStruct<DesiredCalibrationRepeats>(MC4BlockIds.DESIRED_CALIBRATION_REPEATS); } set { SetStruct(MC4BlockIds.DESIRED_CALIBRATION_REPEATS, value); } }
        public PreviousCalibrationDate PreviousCalibrationDate { get { return GetStruct<PreviousCalibrationDate>(MC4BlockIds.PREVIOUS_CALIBRATION_DATE); } set { SetStruct(MC4BlockIds.PREVIOUS_CALIBRATION_DATE, value); } }
    }
}
