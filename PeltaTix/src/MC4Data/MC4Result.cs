/*
 * Holds MC4 calibration results: general run data, a remark, input and output readings per point,
 * and code arrays for modules and reference sensors. MC4Result builds on MC4Record's block access.
 * It decodes the Reading arrays itself by cutting a block into slices of Reading's marshalled size
 * and converting each with RecordBytes. Temperature and ReadingInfo are nested inside the larger
 * structs, so their sizes fix the offsets of later fields.
 */
using System;
using System.Runtime.InteropServices;
using TorlaRex.MC6Data;

namespace PeltaTix.MC4Data
{
    /// <summary>
    /// A temperature as the MC4 stores it: hundredths of a degree Celsius.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Temperature
    {
        /// <summary>
        /// The range is −327.68 to 327.67 °C; 2345 gives 23.45.
        /// </summary>
        public short centi_degrees;

        public float ToFloat() { return centi_degrees / 100f; }
    }

    /// <summary>
    /// General data of one calibration run. Times are seconds since 1970.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ResultGeneralInfo
    {
        /// <summary>
        /// 38 bytes in all: five uints, two bytes, four 2-byte temperatures and two floats.
        /// </summary>
        public uint calibration_date_time;
        public uint start_date_time;
        public uint finish_date_time;
        public uint work_minutes;
        public uint person_id;
        public byte current_save_type;
        public byte enviroment_humidity;
        public Temperature enviroment_temperature;
        public Temperature device_temperature;
        public Temperature input_module_temperature;
        public Temperature output_module_temperature;
        public float environment_pressure;
        public float rj_temperature;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ReadingInfo
    {
        public sbyte resolution;
        /// <summary>
        /// U1 keeps ReadingInfo at 2 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool unstability;
    }

    /// <summary>
    /// One reading of a calibration point, in the base unit of the function.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Reading
    {
        /// <summary>
        /// 8 bytes: value 4, info 2, status 2. GetReadings and SetReadings take the slice size from
        /// this layout.
        /// </summary>
        public float value;
        public ReadingInfo info;
        public short status;

        /// <summary>
        /// The status of the reading (BxCommonInterface.PassedFailedStatuses).
        /// </summary>
        public int ReadingStatus { get { return status; } }
    }

    /// <summary>
    /// A calibration result file of the MC4. Module and reference-sensor blocks hold one saved-module code per
    /// reading (0 = none) or are empty. A missing link reads as null.
    /// </summary>
    public class MC4Result : MC4Record
    {
        private const uint SIGNATURE = 0x4D433452; // "R4CM"

        public MC4Result() : base(SIGNATURE) { }
        public MC4Result(byte[] data) : base(data, SIGNATURE) { }

        public byte[] LinkNewerResult { get { return GetBlock(MC4BlockIds.LINK_NEWER_SAME); } set { SetBlock(MC4BlockIds.LINK_NEWER_SAME, value); } }
        public byte[] LinkNewestInstrument { get { return GetBlock(MC4BlockIds.LINK_NEWEST_OTHER); } set { SetBlock(MC4BlockIds.LINK_NEWEST_OTHER, value); } }
        public byte[] LinkOlderResult { get { return GetBlock(MC4BlockIds.LINK_OLDER_SAME); } set { SetBlock(MC4BlockIds.LINK_OLDER_SAME, value); } }

        public ResultGeneralInfo ResultGeneralInfo { get { return GetStruct<ResultGeneralInfo>(MC4BlockIds.RESULT_GENERAL_INFO); } set { SetStruct(MC4BlockIds.RESULT_GENERAL_INFO, value); } }
        /// <summary>
        /// Unlike the other text getters, a missing remark reads as "" rather than null. Setting
        /// null still passes null on through SetText.
        /// </summary>
        public string CalibrationRemark { get { return GetText(MC4BlockIds.CALIBRATION_REMARK) ?? ""; } set { SetText(MC4BlockIds.CALIBRATION_REMARK, value); } }

        public Reading[] InputValues { get { return GetReadings(MC4BlockIds.INPUT_VALUES); } set { SetReadings(MC4BlockIds.INPUT_VALUES, value); } }
        public Reading[] OutputValues { get { return GetReadings(MC4BlockIds.OUTPUT_VALUES); } set { SetReadings(MC4BlockIds.OUTPUT_VALUES, value); } }

        public int[] InputModules { get { return GetInts(MC4BlockIds.INPUT_MODULES); } set { SetInts(MC4BlockIds.INPUT_MODULES, value); } }
        public int[] OutputModules { get { return GetInts(MC4BlockIds.OUTPUT_MODULES); } set { SetInts(MC4BlockIds.OUTPUT_MODULES, value); } }
        public int[] InputReferenceSensors { get { return GetInts(MC4BlockIds.INPUT_REFERENCE_SENSORS); } set { SetInts(MC4BlockIds.INPUT_REFERENCE_SENSORS, value); } }
        public int[] OutputReferenceSensors { get { return GetInts(MC4BlockIds.OUTPUT_REFERENCE_SENSORS); } set { SetInts(MC4BlockIds.OUTPUT_REFERENCE_SENSORS, value); } }
        public int[] InputRjReferenceSensors { get { return GetInts(MC4BlockIds.INPUT_RJ_REFERENCE_SENSORS); } set { SetInts(MC4BlockIds.INPUT_RJ_REFERENCE_SENSORS, value); } }
        public int[] OutputRjReferenceSensors { get { return GetInts(MC4BlockIds.OUTPUT_RJ_REFERENCE_SENSORS); } set { SetInts(MC4BlockIds.OUTPUT_RJ_REFERENCE_SENSORS, value); } }

        private Reading[] GetReadings(MC4BlockIds id)
        {
            // A missing block counts as empty, so the getter returns an empty array and never
            // null.
            byte[] data = GetBlock(id) ?? new byte[0];
            int size = Marshal.SizeOf(typeof(Reading));
            // Integer division drops a trailing partial slice: a 20-byte block gives 2 readings
            // and ignores the last 4 bytes.
            Reading[] readings = new Reading[data.Length / size];
            for (int i = 0; i < readings.Length; i++)
            {
                // Each 8-byte slice is copied out into its own array and converted separately.
                byte[] item = new byte[size];
                Buffer.BlockCopy(data, i * size, item, 0, size);
                readings[i] = RecordBytes.FromBytes<Reading>(item);
            }
            return readings;
        }

        private void SetReadings(MC4BlockIds id, Reading[] readings)
        {
            int size = Marshal.SizeOf(typeof(Reading));
            // readings must not be null, because its Length is read first. An empty array gives a
            // zero-length block.
            byte[] data = new byte[readings.Length * size];
            for (int i = 0; i < readings.Length; i++)
                Buffer.BlockCopy(RecordBytes.ToBytes(readings[i]), 0, data, i * size, size);
            SetBlock(id, data);
        }
    }
}
