/*
 * Wire records of the calibrator protocol are mapped here to managed structs, and each struct
 * converts between its fields and a byte array for a request or reply. Fixed-size records use
 * sequential layout with Pack = 1, so their bytes are the fields in declaration order with no
 * padding, and ToBytes and FromBytes go through RecordBytes. Nested structs are laid out inline,
 * so ModuleData's size (218 bytes) sets where the notes start in ReferenceModule. CvDSensor has a
 * length that depends on subrange_count, so it is written and read field by field with
 * BinaryWriter and BinaryReader. The text and user-field records build their bytes by hand.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BxCommonInterface;
using TorlaRex.Helpers;

namespace TorlaRex.MC6Data
{
    /// <summary>
    /// Calibrator date: year in the high 16 bits, month in bits 8-15, day in bits 0-7; 0 = no date.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Date
    {
        /// <summary>
        /// Four bytes on the wire. For example, month 12 and day 5 give 0x0C05 in the low 16 bits,
        /// with the year above them.
        /// </summary>
        public uint full_value;

        public Date(DateTime dateTime)
        {
            // The casts to uint come before the shifts, and each part sits in its own byte range,
            // so OR joins them without overlap.
            full_value = ((uint)dateTime.Year << 16) | ((uint)dateTime.Month << 8) | (uint)dateTime.Day;
        }

        /// <summary>
        /// The year is the whole upper half and needs no mask. Month and day are masked to one byte
        /// each, so a value of 0 gives year, month and day all 0.
        /// </summary>
        public int LongYear() { return (int)(full_value >> 16); }
        public int Month() { return (int)((full_value >> 8) & 0xFF); }
        public int Day() { return (int)(full_value & 0xFF); }

        public DateTime ToDateTime()
        {
            // The parts go to Conv.CreateDateTime as they are. A zero or invalid full_value is not
            // checked here.
            return Conv.CreateDateTime(LongYear(), Month(), Day());
        }
    }

    /// <summary>
    /// Reply of GET_CALIBRATOR_INFO.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct CalibratorInfo
    {
        /// <summary>
        /// 44 bytes in all: eight single-byte and integer fields (12 bytes) followed by the 32-byte
        /// name.
        /// </summary>
        public byte program_version_major;
        public byte program_revision_minor;
        public ushort program_build_number;
        public byte program_language_revision;
        public byte model_number_code;
        public byte mm_max_nbr_of_pressure_modules;
        public byte mm_first_external_module_index;
        public uint communication_capabilities1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] manufacturer_name;

        /// <summary>
        /// The fixed 32-byte buffer is turned into text by Conv.ToString.
        /// </summary>
        public string GetManufacturerName() { return Conv.ToString(manufacturer_name); }

        public static CalibratorInfo FromBytes(byte[] data) { return RecordBytes.FromBytes<CalibratorInfo>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// Reply of GET_FREE_DISK_DATA_SPACE.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FreeDiskDataSpace
    {
        /// <summary>
        /// Four 32-bit values, 16 bytes. The free space in bytes can be derived as block_size times
        /// blocks_available.
        /// </summary>
        public uint type;
        public uint block_size;
        public uint blocks_total;
        public uint blocks_available;

        public static FreeDiskDataSpace FromBytes(byte[] data) { return RecordBytes.FromBytes<FreeDiskDataSpace>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// Six bytes: the packed 4-byte Date followed by a 16-bit interval.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ModuleCalibrationDate
    {
        public Date date;
        public ushort cal_interval;
    }

    /// <summary>
    /// Ten bytes. cal_date is laid out inline, right after the module code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct BasicModuleData
    {
        public byte function_port_mode;
        public byte unit_code;
        public ushort module_code;
        public ModuleCalibrationDate cal_date;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ModuleSpanLimits
    {
        public float span_low_limit;
        public float span_high_limit;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ModuleSpecsData
    {
        public float basic_error;
        public float relative_error;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ModuleSpecsInfo
    {
        public byte sub_ranges;
        public byte fill1;
        public ushort fill2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ModuleSpecs
    {
        /// <summary>
        /// Sets the length of both arrays below. Each array must be marshaled as exactly this many
        /// elements, so ModuleSpecs is 4 + 6*8 + 6*4 = 76 bytes.
        /// </summary>
        public const int MAX_SUB_RANGES = 6;

        public ModuleSpecsInfo specs_info;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SUB_RANGES)]
        public ModuleSpecsData[] module_specs_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SUB_RANGES)]
        public float[] specs_change_points;
    }

    /// <summary>
    /// fill pads the record to four bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ModuleUse
    {
        public byte pressure_module_basic_pressure_type;
        public byte mu2_flag_bits;
        public ushort fill;
    }

    /// <summary>
    /// Data of one module or function port (GET_FUNCTION_PORT_INFO_DATA, LIST_MODULES, saved reference modules).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ModuleData
    {
        /// <summary>
        /// Total size: 10 (basic) + 8 (span) + 76 (specs) + 4 (use) + 120 (the five text buffers) =
        /// 218 bytes. ReferenceModule relies on this size.
        /// </summary>
        public BasicModuleData basic_module_data;
        public ModuleSpanLimits module_span_limits;
        public ModuleSpecs module_specs;
        public ModuleUse module_use;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] module_name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] module_serial_number;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] calibrator_serial_number;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] manufacturer_name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] cal_lab_name;

        /// <summary>
        /// Each getter turns its fixed-size byte buffer into a string with Conv.ToString.
        /// </summary>
        public string GetModuleName() { return Conv.ToString(module_name); }
        public string GetModuleSerialNumber() { return Conv.ToString(module_serial_number); }
        public string GetCalibratorSerialNumber() { return Conv.ToString(calibrator_serial_number); }
        public string GetManufacturerName() { return Conv.ToString(manufacturer_name); }
        public string GetCalLabName() { return Conv.ToString(cal_lab_name); }

        public static ModuleData FromBytes(byte[] data) { return RecordBytes.FromBytes<ModuleData>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// One entry of the LIST_MODULES reply.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ModuleItem
    {
        /// <summary>
        /// A 4-byte number followed by the 218-byte module data, 222 bytes per entry.
        /// </summary>
        public uint Number;
        public ModuleData Data;

        public static ModuleItem FromBytes(byte[] data) { return RecordBytes.FromBytes<ModuleItem>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// Reply of GET_USER_REFERENCE_MODULE_DATA: the module data, then the notes as UTF-8 text.
    /// </summary>
    internal struct ReferenceModule
    {
        public ModuleData ModuleData;
        public string Notes;

        /// <summary>
        /// Not a marshaled struct, because the notes that follow the module data have a variable
        /// length.
        /// </summary>
        public static ReferenceModule FromBytes(byte[] data)
        {
            ReferenceModule module = new ReferenceModule();
            // The first Marshal.SizeOf(ModuleData) bytes are parsed as the module data.
            module.ModuleData = ModuleData.FromBytes(data);
            int size = Marshal.SizeOf(typeof(ModuleData));
            // Notes length is everything after the module data. For example, 223 bytes of data
            // give 223 - 218 = 5 note bytes. Shorter data or null data gives an empty array
            // because of Math.Max and the null check.
            byte[] notes = new byte[data == null ? 0 : Math.Max(0, data.Length - size)];
            if (notes.Length > 0)
                Buffer.BlockCopy(data, size, notes, 0, notes.Length);
            // An empty notes array still goes through Conv.ToString.
            module.Notes = Conv.ToString(notes);
            return module;
        }

        public byte[] ToBytes()
        {
            // A null Notes is written as an empty string. Either way the UTF-8 bytes go through
            // RecordBytes.WithClosingZero and are appended after the 218 module bytes.
            return Util.AddByteArrays(ModuleData.ToBytes(), RecordBytes.WithClosingZero(System.Text.Encoding.UTF8.GetBytes(Notes ?? "")));
        }
    }

    /// <summary>
    /// Polynomial of one sub-range of a user (Callendar-van Dusen) sensor.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal unsafe struct CalculationPolynomial
    {
        /// <summary>
        /// The fixed buffer makes the factors inline in the struct: 1 + 1 + 4 + 6*8 = 54 bytes per
        /// polynomial.
        /// </summary>
        public const int MAX_FACTORS = 6;

        public byte calculation_formula;
        public byte polynomial_degree;
        public int solve_accuracy_class;
        public fixed double calculation_poly_factor_array[MAX_FACTORS];
    }

    /// <summary>
    /// User sensor (SET/GET_USER_SENSOR_DATA). Layout: sensor_mode, display_resolution, subrange_count, a filler
    /// byte, the two offsets, then subrange_count calculation offsets, subrange_count + 1 sensor limits,
    /// subrange_count + 1 electrical limits and the two polynomials.
    /// </summary>
    internal unsafe struct CvDSensor
    {
        /// <summary>
        /// The struct has variable-length arrays, so it has no StructLayout and is written and read
        /// field by field. BinaryWriter and BinaryReader use little-endian order.
        /// </summary>
        public byte sensor_mode;
        public Constants.sensor_display_resolutions display_resolution;
        public byte subrange_count;
        public ushort p_sensor_signal_limits_subranges_array;
        public ushort p_electrical_limits_subranges_array;
        public ushort[] to_electrical_calc_data_pointer_array;
        public float[] sensor_signal_range;
        public float[] electrical_range;
        public CalculationPolynomial poly_below_zero;
        public CalculationPolynomial poly_above_zero;

        /// <summary>
        /// The output length depends only on subrange_count. For example, 2 subranges give 8 header
        /// bytes + 2*2 + 3*4 + 3*4 + 2*54 = 144 bytes.
        /// </summary>
        public byte[] ToBytes()
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
            writer.Write(sensor_mode);
            writer.Write((byte)display_resolution);
            writer.Write(subrange_count);
            // Filler byte that keeps the two 16-bit offsets at byte 4.
            writer.Write((byte)0);
            writer.Write(p_sensor_signal_limits_subranges_array);
            writer.Write(p_electrical_limits_subranges_array);
            // A null or short array is padded with zeros, so the layout always matches
            // subrange_count.
            for (int i = 0; i < subrange_count; i++)
                writer.Write(to_electrical_calc_data_pointer_array != null && i < to_electrical_calc_data_pointer_array.Length ? to_electrical_calc_data_pointer_array[i] : (ushort)0);
            // Limits use <= because n subranges have n + 1 boundaries.
            for (int i = 0; i <= subrange_count; i++)
                writer.Write(sensor_signal_range != null && i < sensor_signal_range.Length ? sensor_signal_range[i] : 0f);
            for (int i = 0; i <= subrange_count; i++)
                writer.Write(electrical_range != null && i < electrical_range.Length ? electrical_range[i] : 0f);
            // Each polynomial goes through RecordBytes and is written as its whole marshaled
            // block.
            writer.Write(RecordBytes.ToBytes(poly_below_zero));
            writer.Write(RecordBytes.ToBytes(poly_above_zero));
            writer.Flush();
            return stream.ToArray();
        }

        /// <summary>
        /// Must read in the same order ToBytes writes. Data that ends before a fixed field makes
        /// BinaryReader throw EndOfStreamException.
        /// </summary>
        public static CvDSensor FromBytes(byte[] data)
        {
            System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(data));
            CvDSensor sensor = new CvDSensor();
            sensor.sensor_mode = reader.ReadByte();
            sensor.display_resolution = (Constants.sensor_display_resolutions)reader.ReadByte();
            sensor.subrange_count = reader.ReadByte();
            // Discards the filler byte.
            reader.ReadByte();
            sensor.p_sensor_signal_limits_subranges_array = reader.ReadUInt16();
            sensor.p_electrical_limits_subranges_array = reader.ReadUInt16();
            // Arrays are sized from the subrange_count just read, and the limit arrays get one
            // extra element each.
            sensor.to_electrical_calc_data_pointer_array = new ushort[sensor.subrange_count];
            for (int i = 0; i < sensor.subrange_count; i++)
                sensor.to_electrical_calc_data_pointer_array[i] = reader.ReadUInt16();
            sensor.sensor_signal_range = new float[sensor.subrange_count + 1];
            for (int i = 0; i <= sensor.subrange_count; i++)
                sensor.sensor_signal_range[i] = reader.ReadSingle();
            sensor.electrical_range = new float[sensor.subrange_count + 1];
            for (int i = 0; i <= sensor.subrange_count; i++)
                sensor.electrical_range[i] = reader.ReadSingle();
            // ReadBytes returns fewer bytes if the stream ends early, and that shorter array is
            // passed on to RecordBytes.FromBytes.
            int polySize = Marshal.SizeOf(typeof(CalculationPolynomial));
            sensor.poly_below_zero = RecordBytes.FromBytes<CalculationPolynomial>(reader.ReadBytes(polySize));
            sensor.poly_above_zero = RecordBytes.FromBytes<CalculationPolynomial>(reader.ReadBytes(polySize));
            return sensor;
        }
    }

    /// <summary>
    /// User pressure unit (SET/GET_USER_PRESSURE_UNIT_DATA).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    internal struct UserDefinedPressureUnit
    {
        /// <summary>
        /// 44 bytes: an 8-byte double, a 4-byte unit and a 32-byte ANSI note.
        /// </summary>
        public double factor_in_base_units;
        public uint reference_unit;
        /// <summary>
        /// ByValTStr holds at most 31 characters plus a terminating null in the 32 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string note;

        public static UserDefinedPressureUnit FromBytes(byte[] data) { return RecordBytes.FromBytes<UserDefinedPressureUnit>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// Request of SET_DB_REFERENCE_SAVE_DATA: [id][name UTF-8][0].
    /// </summary>
    internal struct DatabaseInfo
    {
        public byte DatabaseId;
        public byte[] DatabaseName;

        public byte[] ToBytes()
        {
            // One id byte, then the name bytes as given, through WithClosingZero.
            return Util.AddByteArrays(new byte[] { DatabaseId }, RecordBytes.WithClosingZero(DatabaseName));
        }
    }

    /// <summary>
    /// Request of SET_USER_ACCOUNT_SAVE_DATA: [code u16][name UTF-8][0].
    /// </summary>
    internal struct UserInfo
    {
        public ushort UserCode;
        public byte[] UserName;

        public byte[] ToBytes()
        {
            // BitConverter writes the code in the machine's byte order, then the name follows
            // through WithClosingZero.
            return Util.AddByteArrays(BitConverter.GetBytes(UserCode), RecordBytes.WithClosingZero(UserName));
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct UserPasswordData
    {
        public byte password_state;
        public byte fill;
        public ushort fill2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] password_hash;

        public static UserPasswordData FromBytes(byte[] data) { return RecordBytes.FromBytes<UserPasswordData>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// Text value of a user field: [identifier u16][length u16][length bytes: UTF-8 text and a closing zero].
    /// </summary>
    internal struct UserTextField
    {
        public ushort user_defined_field_n_identifier;
        public ushort user_defined_field_n_length;
        public string user_defined_field_n_value;

        /// <summary>
        /// The array is sized from the declared length, not from the text. Text is copied only up
        /// to that length, and the rest stays zero from allocation. For example, "abc" with length
        /// 4 gives 8 bytes, with the last byte 0.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] data = new byte[4 + user_defined_field_n_length];
            Conv.SetData(data, 0, 2, BitConverter.GetBytes(user_defined_field_n_identifier));
            Conv.SetData(data, 2, 2, BitConverter.GetBytes(user_defined_field_n_length));
            // A null result from the UTF-8 conversion becomes an empty array, so the copy count is
            // 0.
            byte[] text = Conv.GetUTF8BytesFromString(user_defined_field_n_value) ?? new byte[0];
            Conv.SetData(data, 4, Math.Min(text.Length, user_defined_field_n_length), text);
            return data;
        }
    }

    /// <summary>
    /// Boolean value of a user field: [identifier u16][value][fill].
    /// </summary>
    internal struct UserBooleanField
    {
        public ushort user_defined_field_n_identifier;
        public byte user_defined_field_n_value;
        public byte fill;

        public byte[] GetBytes()
        {
            // Fixed at 4 bytes: 2 for the identifier, then value and fill, matching the text
            // field's 4-byte header width.
            byte[] data = new byte[4];
            Conv.SetData(data, 0, 2, BitConverter.GetBytes(user_defined_field_n_identifier));
            data[2] = user_defined_field_n_value;
            data[3] = fill;
            return data;
        }
    }

    /// <summary>
    /// A sensor of the calibrator's sensor lists.
    /// </summary>
    internal class Sensor
    {
        internal enum Types
        {
            RTD,
            RTD_CVD,
            TC,
            OTHER
        }

        public ushort Code;
        public string Name;
        public Types Type;

        public Sensor()
        {
        }
    }

    /// <summary>
    /// A user transfer function of the calibrator.
    /// </summary>
    internal class TransferFunctionData
    {
        public InterpolationModes InterpolationMode;
        public List<TransferPoint> TransferFunctionPoints;

        public TransferFunctionData()
        {
            // The parameterless constructor leaves the points list non-null and empty.
            TransferFunctionPoints = new List<TransferPoint>();
        }

        public TransferFunctionData(List<TransferPoint> transferFunctionPoints, InterpolationModes interpolationMode)
        {
            // Stores the caller's list reference itself, so later changes to that list are seen
            // here. A null argument is kept as null.
            TransferFunctionPoints = transferFunctionPoints;
            InterpolationMode = interpolationMode;
        }
    }
}
