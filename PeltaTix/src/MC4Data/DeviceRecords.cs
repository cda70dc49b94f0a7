/*
 * Defines the byte layouts of the MC4 replies and converts them to and from bytes. The fixed
 * records are Pack = 1 sequential structs, so their field order and sizes are the wire offsets;
 * they pass whole to RecordBytes.FromBytes and RecordBytes.ToBytes. The variable-length CvDSensor
 * is read and written field by field with BinaryReader and BinaryWriter. A user pressure unit is
 * picked out of a column-ordered list by computed offsets. Fixed-size name arrays become strings
 * through Conv.ToString.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using TorlaRex.MC6Data;

namespace PeltaTix.MC4Data
{
    // Fixed-layout replies of the MC4 (little-endian, Pack = 1). The layouts are this driver's own and are
    // shared with the simulated MC4.

    /// <summary>
    /// Reply to GET_CALIBRATOR_INFO.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CalibratorInfo
    {
        /// <summary>
        /// Each field's offset is the sum of the sizes before it, so reordering or resizing one
        /// field shifts every later field; the eleven bytes plus one ushort before
        /// manufacturer_name total 12 bytes.
        /// </summary>
        public byte program_version_major;
        public byte program_revision_minor;
        public ushort program_build_number;
        public byte program_language_revision;
        public byte mm_max_nbr_of_pressure_modules;
        public byte mm_first_external_module_index;
        public byte first_short_list_rtd_sensor;
        public byte first_short_list_tc_sensor;
        public byte user_pressure_unit_factor_count;
        public byte communication_capabilities1;
        /// <summary>
        /// Brings the header to 12 bytes so that manufacturer_name starts at offset 12, giving a
        /// 44-byte record.
        /// </summary>
        public byte fill;
        /// <summary>
        /// SizeConst reserves exactly 32 bytes in the marshalled layout, whatever the string
        /// inside.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] manufacturer_name;

        public string GetManufacturerName() { return Conv.ToString(manufacturer_name); }
        public static CalibratorInfo FromBytes(byte[] data) { return RecordBytes.FromBytes<CalibratorInfo>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// Reply to GET_FREE_DISK_DATA_SPACE.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FreeDiskDataSpace
    {
        /// <summary>
        /// Four uints, 16 bytes in all.
        /// </summary>
        public uint type;
        public uint block_size;
        public uint blocks_total;
        public uint blocks_available;

        public static FreeDiskDataSpace FromBytes(byte[] data) { return RecordBytes.FromBytes<FreeDiskDataSpace>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// A date packed as year (high 16 bits), month and day (low bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CalDate
    {
        /// <summary>
        /// Year in bits 16..31, month in bits 8..15, day in bits 0..7; for example, 0x00140203
        /// gives year 20, month 2, day 3. None of the accessors checks that month or day is in
        /// range.
        /// </summary>
        public uint full_value;

        public int LongYear() { return (int)(full_value >> 16); }
        public int Month() { return (int)((full_value >> 8) & 0xFF); }
        public int Day() { return (int)(full_value & 0xFF); }
    }

    /// <summary>
    /// Accuracy of a module: per range a basic error (% of span) and a relative error (% of reading); the ranges
    /// are split at the change points.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ModuleSpecs
    {
        /// <summary>
        /// Fixes the length of the three float arrays, so a ModuleSpecs always takes 4 + 3 * 6 * 4
        /// = 76 bytes.
        /// </summary>
        public const int MAX_RANGES = 6;

        /// <summary>
        /// Number of ranges in use; it is not checked against MAX_RANGES here.
        /// </summary>
        public byte specs_ranges;
        /// <summary>
        /// fill1 and fill2 bring the header to 4 bytes so that the float arrays start at offset 4.
        /// </summary>
        public byte fill1;
        public ushort fill2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_RANGES)]
        public float[] basic_error;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_RANGES)]
        public float[] relative_error;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_RANGES)]
        public float[] change_points;

        /// <summary>
        /// A default-constructed struct has null arrays, and then the getters return 0; with an
        /// array present, an index outside 0..5 throws IndexOutOfRangeException.
        /// </summary>
        public float GetBasicError(int index) { return basic_error == null ? 0 : basic_error[index]; }
        public float GetRelativeError(int index) { return relative_error == null ? 0 : relative_error[index]; }
        public float GetChangePoint(int index) { return change_points == null ? 0 : change_points[index]; }
        /// <summary>
        /// module_specs_index.SPAN is 0, so these overloads read range 0.
        /// </summary>
        public float GetBasicError(Constants.module_specs_index index) { return GetBasicError((int)index); }
        public float GetRelativeError(Constants.module_specs_index index) { return GetRelativeError((int)index); }
    }

    /// <summary>
    /// Reply to GET_MODULE and GET_SAVED_MODULE: a measuring module (or a reference sensor) and its accuracy.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ModuleData
    {
        /// <summary>
        /// Stored as a 4-byte int that holds a function_port_modes value.
        /// </summary>
        public int function_port_mode;
        /// <summary>
        /// Together with fill1 and fill2, this pads to 8 bytes, so calibration_date sits at offset
        /// 8.
        /// </summary>
        public byte pressure_module_basic_pressure_type;
        public byte fill1;
        public ushort fill2;
        public CalDate calibration_date;
        public int calibration_interval;
        public float span_low_limit;
        public float span_high_limit;
        /// <summary>
        /// Embedded inline, so its 76 bytes are part of this record rather than a reference.
        /// </summary>
        public ModuleSpecs module_specs;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] module_name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] module_serial_number;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] cal_lab_name;

        public string GetModuleName() { return Conv.ToString(module_name); }
        public string GetModuleSerialNumber() { return Conv.ToString(module_serial_number); }
        public string GetCalLabName() { return Conv.ToString(cal_lab_name); }
        public static ModuleData FromBytes(byte[] data) { return RecordBytes.FromBytes<ModuleData>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// One entry of the GET_MODULE_LIST reply.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ModuleItem
    {
        /// <summary>
        /// Number comes first, so the ModuleData bytes begin at offset 4 of each item.
        /// </summary>
        public uint Number;
        public ModuleData Data;

        public static ModuleItem FromBytes(byte[] data) { return RecordBytes.FromBytes<ModuleItem>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// A temperature sensor the calibrator knows.
    /// </summary>
    public class Sensor
    {
        public enum Types { RTD, RTD_CVD, TC, OTHER }

        public byte Code;
        public Types Type;
        public string Name;
    }

    /// <summary>
    /// A calculation polynomial of a sensor (coefficients from the highest degree down).
    /// </summary>
    public struct Poly
    {
        /// <summary>
        /// ReadPoly and WritePoly always move exactly this many doubles, so every factor array must
        /// hold at least five.
        /// </summary>
        public const int MAX_FACTORS = 5;

        public byte calculation_formula;
        public byte polynomial_degree;
        public byte solve_accuracy_class;
        /// <summary>
        /// Null in a default Poly; CvDSensor allocates it through NewPoly before any read or write.
        /// </summary>
        public double[] calculation_poly_factor_array;
    }

    /// <summary>
    /// A user's Callendar-Van Dusen RTD (GET_RTD_POLY reply, WRITE_SENSOR data). Layout: subrange count, sensor
    /// mode, display resolution, pointer count (bytes); the two subrange pointers and the pointers (ushort);
    /// subrange count + 1 sensor-signal limits and as many electrical limits (float); the polynomials above and
    /// below zero (formula, degree, accuracy class, filler, five doubles each).
    /// </summary>
    public class CvDSensor
    {
        public byte subrange_count;
        public byte sensor_mode;
        public Constants.sensor_display_resolutions display_resolution;
        /// <summary>
        /// Empty arrays make ToBytes work on a new object, writing a pointer count of 0.
        /// </summary>
        public ushort[] to_electrical_calc_data_pointer_array = new ushort[0];
        public ushort p_sensor_signal_limits_subranges_array;
        public ushort p_electrical_limits_subranges_array;
        public float[] sensor_signal_range = new float[0];
        public float[] electrical_range = new float[0];
        /// <summary>
        /// NewPoly gives each polynomial its factor array, which ReadPoly fills in place.
        /// </summary>
        public Poly poly_above_zero = NewPoly();
        public Poly poly_below_zero = NewPoly();

        private static Poly NewPoly()
        {
            Poly poly = new Poly();
            poly.calculation_poly_factor_array = new double[Poly.MAX_FACTORS];
            return poly;
        }

        /// <summary>
        /// Fields are read in wire order. For example, with subrange_count 2 and a pointer count of
        /// 3, the record is 4 + 4 + 6 + 12 + 12 + 2 * 44 = 126 bytes. Data that ends early throws
        /// EndOfStreamException from BinaryReader.
        /// </summary>
        public static CvDSensor FromBytes(byte[] data)
        {
            CvDSensor sensor = new CvDSensor();
            BinaryReader reader = new BinaryReader(new MemoryStream(data));
            sensor.subrange_count = reader.ReadByte();
            sensor.sensor_mode = reader.ReadByte();
            sensor.display_resolution = (Constants.sensor_display_resolutions)reader.ReadByte();
            // This byte sizes the pointer array, but the pointers themselves come after the two
            // subrange pointers, so the loop below must stay after those reads.
            sensor.to_electrical_calc_data_pointer_array = new ushort[reader.ReadByte()];
            sensor.p_sensor_signal_limits_subranges_array = reader.ReadUInt16();
            sensor.p_electrical_limits_subranges_array = reader.ReadUInt16();
            for (int i = 0; i < sensor.to_electrical_calc_data_pointer_array.Length; i++)
                sensor.to_electrical_calc_data_pointer_array[i] = reader.ReadUInt16();
            // n subranges have n + 1 limits, so each array holds subrange_count + 1 values.
            sensor.sensor_signal_range = new float[sensor.subrange_count + 1];
            sensor.electrical_range = new float[sensor.subrange_count + 1];
            for (int i = 0; i <= sensor.subrange_count; i++)
                sensor.sensor_signal_range[i] = reader.ReadSingle();
            for (int i = 0; i <= sensor.subrange_count; i++)
                sensor.electrical_range[i] = reader.ReadSingle();
            // Poly is a struct, so ref is needed for the formula, degree and class to land in the
            // sensor's own fields.
            ReadPoly(reader, ref sensor.poly_above_zero);
            ReadPoly(reader, ref sensor.poly_below_zero);
            return sensor;
        }

        public byte[] ToBytes()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(subrange_count);
            writer.Write(sensor_mode);
            writer.Write((byte)display_resolution);
            writer.Write((byte)to_electrical_calc_data_pointer_array.Length);
            writer.Write(p_sensor_signal_limits_subranges_array);
            writer.Write(p_electrical_limits_subranges_array);
            foreach (ushort pointer in to_electrical_calc_data_pointer_array)
                writer.Write(pointer);
            // These loops follow subrange_count, not the array lengths. Missing entries are
            // written as 0f and extra ones are dropped, so the output keeps the shape FromBytes
            // expects.
            for (int i = 0; i <= subrange_count; i++)
                writer.Write(i < sensor_signal_range.Length ? sensor_signal_range[i] : 0f);
            for (int i = 0; i <= subrange_count; i++)
                writer.Write(i < electrical_range.Length ? electrical_range[i] : 0f);
            WritePoly(writer, poly_above_zero);
            WritePoly(writer, poly_below_zero);
            // Flushes the writer so every buffered byte is in the stream before ToArray copies it.
            writer.Flush();
            return stream.ToArray();
        }

        private static void ReadPoly(BinaryReader reader, ref Poly poly)
        {
            poly.calculation_formula = reader.ReadByte();
            poly.polynomial_degree = reader.ReadByte();
            poly.solve_accuracy_class = reader.ReadByte();
            // Skips the filler byte, which keeps the doubles at offset 4 of each 44-byte
            // polynomial block; WritePoly writes 0 there.
            reader.ReadByte();
            for (int i = 0; i < Poly.MAX_FACTORS; i++)
                poly.calculation_poly_factor_array[i] = reader.ReadDouble();
        }

        private static void WritePoly(BinaryWriter writer, Poly poly)
        {
            writer.Write(poly.calculation_formula);
            writer.Write(poly.polynomial_degree);
            writer.Write(poly.solve_accuracy_class);
            writer.Write((byte)0);
            for (int i = 0; i < Poly.MAX_FACTORS; i++)
                writer.Write(poly.calculation_poly_factor_array[i]);
        }
    }

    /// <summary>
    /// One slot of the user's pressure units. The GET_USER_PRESSURE_UNIT_LIST reply holds all slots column by
    /// column: the names (NAME_SIZE bytes each, empty = free slot), the factors (float, one reference unit in
    /// base units), the reference units (byte). ToBytes gives one slot as [name][factor][reference unit].
    /// </summary>
    public struct UserDefinedPressureUnit
    {
        /// <summary>
        /// Name bytes per slot, including room for a terminating zero.
        /// </summary>
        public const int NAME_SIZE = 21;

        public string name;
        public float factor_in_base_units;
        public byte reference_unit;

        /// <summary>
        /// index selects the slot and count is the number of slots in data. For example, with count
        /// 4 and index 1, the name is bytes 21..41, the factor starts at 4 * 21 + 1 * 4 = 88, and
        /// the reference unit is byte 4 * 25 + 1 = 101. BitConverter reads the factor in the
        /// machine's byte order.
        /// </summary>
        public static UserDefinedPressureUnit FromBytes(byte[] data, int index, int count)
        {
            UserDefinedPressureUnit unit = new UserDefinedPressureUnit();
            byte[] nameBytes = new byte[NAME_SIZE];
            Buffer.BlockCopy(data, index * NAME_SIZE, nameBytes, 0, NAME_SIZE);
            unit.name = Conv.ToString(nameBytes);
            unit.factor_in_base_units = BitConverter.ToSingle(data, count * NAME_SIZE + index * sizeof(float));
            unit.reference_unit = data[count * (NAME_SIZE + sizeof(float)) + index];
            return unit;
        }

        public byte[] ToBytes()
        {
            // One slot in row order takes 21 + 4 + 1 = 26 bytes, unlike the column order that
            // FromBytes reads.
            byte[] data = new byte[NAME_SIZE + sizeof(float) + 1];
            // A null name is written as empty. At most NAME_SIZE - 1 = 20 bytes are copied, so
            // byte 20 stays zero and longer names are cut.
            byte[] nameBytes = Encoding.UTF8.GetBytes(name ?? "");
            Buffer.BlockCopy(nameBytes, 0, data, 0, Math.Min(nameBytes.Length, NAME_SIZE - 1));
            // The factor goes at offset 21, right after the name field, and the reference unit
            // follows at offset 25.
            Conv.SetFloat(data, NAME_SIZE, factor_in_base_units);
            data[NAME_SIZE + sizeof(float)] = reference_unit;
            return data;
        }
    }
}
