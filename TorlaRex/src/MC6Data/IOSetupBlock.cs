/*
 * Lays one 12-byte I/O setup record over raw memory and copies it to and from byte arrays in
 * machine byte order. Most byte ranges have several aliased fields, so one stored value reads
 * differently through each alias. The property setters write a field only while its bytes are
 * still zero and otherwise throw ValueAlreadySetException. Writing one alias therefore blocks
 * later writes to every other alias that shares those bytes, and a block filled by FromBytes
 * starts with every non-zero alias already locked.
 */
using System;
using System.Runtime.InteropServices;

namespace TorlaRex.MC6Data
{
    /// <summary>
    /// Explicit offsets with Pack = 1 make the block exactly 12 bytes, three 4-byte words, with no
    /// padding, so sizeof(IOSetupBlock) matches the raw record length.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    struct IOSetupBlock
    {
        // 1st 32 bit word
        [FieldOffset(0)] public byte function_port_mode;
        [FieldOffset(1)] public byte unit_code;
        /// <summary>
        /// Six aliases share byte 2; the sbyte views read a stored 0xFF as -1, while
        /// fieldbus_comm_type reads it as 255.
        /// </summary>
        [FieldOffset(2)] sbyte measure_pressure_type;
        [FieldOffset(2)] sbyte gen_waveform;
        [FieldOffset(2)] sbyte trigger_edge;
        [FieldOffset(2)] sbyte switch_sound;
        [FieldOffset(2)] sbyte default_keyed_resolution;
        [FieldOffset(2)] byte fieldbus_comm_type;
        /// <summary>
        /// Five aliases share byte 3, mixing signed and unsigned views of the same bits.
        /// </summary>
        [FieldOffset(3)] sbyte trigger_level;
        [FieldOffset(3)] sbyte ref_junction;
        [FieldOffset(3)] byte freq_pulse_duty_cycle;
        [FieldOffset(3)] byte keyed_value_category;
        [FieldOffset(3)] byte fieldbus_variable_index;

        // 2nd 32 bit word
        [FieldOffset(4)] uint fuzzy_pressure_module_key;
        [FieldOffset(4)] uint fuzzy_controller_search_key;
        [FieldOffset(4)] float pulse_gen_frequency;
        [FieldOffset(4)] ushort main_sensor;
        /// <summary>
        /// ext_rj_sensor covers only bytes 6 and 7, so it can hold a value alongside main_sensor or
        /// keyed_value_quantity in bytes 4 and 5.
        /// </summary>
        [FieldOffset(6)] ushort ext_rj_sensor;
        [FieldOffset(4)] sbyte switch_state_inversion;
        [FieldOffset(4)] byte pres_module_key;
        [FieldOffset(4)] ushort keyed_value_quantity;
        [FieldOffset(6)] byte use_entry_resolution;
        [FieldOffset(4)] uint fb_ident_data_part1;

        // 3rd 32 bit word
        [FieldOffset(8)] float gen_amplitude;
        [FieldOffset(8)] float manual_rj_temperature;
        [FieldOffset(8)] uint fb_ident_data_part2;

        /// <summary>
        /// Every property follows this pattern: the getter returns the raw field, and the setter
        /// throws if the field is already non-zero. Writing 0 never locks a field, and a field
        /// holding 0 can be written again.
        /// </summary>
        public sbyte MeasurePressureType { get { return measure_pressure_type; } set { if (measure_pressure_type != default(sbyte)) throw new Exceptions.ValueAlreadySetException(nameof(measure_pressure_type)); measure_pressure_type = value; } }
        /// <summary>
        /// After MeasurePressureType = 5, this getter returns 5 and this setter throws, because the
        /// two share byte 2.
        /// </summary>
        public sbyte GenWaveform { get { return gen_waveform; } set { if (gen_waveform != default(sbyte)) throw new Exceptions.ValueAlreadySetException(nameof(gen_waveform)); gen_waveform = value; } }
        public sbyte TriggerEdge { get { return trigger_edge; } set { if (trigger_edge != default(sbyte)) throw new Exceptions.ValueAlreadySetException(nameof(trigger_edge)); trigger_edge = value; } }
        public sbyte SwitchSound { get { return switch_sound; } set { if (switch_sound != default(sbyte)) throw new Exceptions.ValueAlreadySetException(nameof(switch_sound)); switch_sound = value; } }
        public sbyte DefaultKeyedResolution { get { return default_keyed_resolution; } set { if (default_keyed_resolution != default(sbyte)) throw new Exceptions.ValueAlreadySetException(nameof(default_keyed_resolution)); default_keyed_resolution = value; } }
        public byte FieldbusCommType { get { return fieldbus_comm_type; } set { if (fieldbus_comm_type != default(byte)) throw new Exceptions.ValueAlreadySetException(nameof(fieldbus_comm_type)); fieldbus_comm_type = value; } }
        public sbyte TriggerLevel { get { return trigger_level; } set { if (trigger_level != default(sbyte)) throw new Exceptions.ValueAlreadySetException(nameof(trigger_level)); trigger_level = value; } }
        public sbyte RefJunction { get { return ref_junction; } set { if (ref_junction != default(sbyte)) throw new Exceptions.ValueAlreadySetException(nameof(ref_junction)); ref_junction = value; } }
        public byte FreqPulseDutyCycle { get { return freq_pulse_duty_cycle; } set { if (freq_pulse_duty_cycle != default(byte)) throw new Exceptions.ValueAlreadySetException(nameof(freq_pulse_duty_cycle)); freq_pulse_duty_cycle = value; } }
        /// <summary>
        /// The property is ushort but stores into a single byte, so only the low 8 bits are kept;
        /// setting 300 stores 44.
        /// </summary>
        public ushort KeyedValueCategory { get { return keyed_value_category; } set { if (keyed_value_category != default(byte)) throw new Exceptions.ValueAlreadySetException(nameof(keyed_value_category)); keyed_value_category = (byte)value; } }
        public byte FieldbusVariableIndex { get { return fieldbus_variable_index; } set { if (fieldbus_variable_index != default(byte)) throw new Exceptions.ValueAlreadySetException(nameof(fieldbus_variable_index)); fieldbus_variable_index = value; } }
        public uint FuzzyPressureModuleKey { get { return fuzzy_pressure_module_key; } set { if (fuzzy_pressure_module_key != default(uint)) throw new Exceptions.ValueAlreadySetException(nameof(fuzzy_pressure_module_key)); fuzzy_pressure_module_key = value; } }
        public uint FuzzyControllerSearchKey { get { return fuzzy_controller_search_key; } set { if (fuzzy_controller_search_key != default(uint)) throw new Exceptions.ValueAlreadySetException(nameof(fuzzy_controller_search_key)); fuzzy_controller_search_key = value; } }
        /// <summary>
        /// The check compares by float value, so any non-zero bit pattern in bytes 4 to 7, such as
        /// one written through a uint alias, usually makes this setter throw.
        /// </summary>
        public float PulseGenFrequency { get { return pulse_gen_frequency; } set { if (pulse_gen_frequency != default(float)) throw new Exceptions.ValueAlreadySetException(nameof(pulse_gen_frequency)); pulse_gen_frequency = value; } }
        public ushort MainSensor { get { return main_sensor; } set { if (main_sensor != default(ushort)) throw new Exceptions.ValueAlreadySetException(nameof(main_sensor)); main_sensor = value; } }
        public ushort ExtRjSensor { get { return ext_rj_sensor; } set { if (ext_rj_sensor != default(ushort)) throw new Exceptions.ValueAlreadySetException(nameof(ext_rj_sensor)); ext_rj_sensor = value; } }
        public sbyte SwitchStateInversion { get { return switch_state_inversion; } set { if (switch_state_inversion != default(sbyte)) throw new Exceptions.ValueAlreadySetException(nameof(switch_state_inversion)); switch_state_inversion = value; } }
        public byte PresModuleKey { get { return pres_module_key; } set { if (pres_module_key != default(byte)) throw new Exceptions.ValueAlreadySetException(nameof(pres_module_key)); pres_module_key = value; } }
        public ushort KeyedValueQuantity { get { return keyed_value_quantity; } set { if (keyed_value_quantity != default(ushort)) throw new Exceptions.ValueAlreadySetException(nameof(keyed_value_quantity)); keyed_value_quantity = value; } }
        public byte UseEntryResolution { get { return use_entry_resolution; } set { if (use_entry_resolution != default(byte)) throw new Exceptions.ValueAlreadySetException(nameof(use_entry_resolution)); use_entry_resolution = value; } }
        public uint FbIdentDataPart1 { get { return fb_ident_data_part1; } set { if (fb_ident_data_part1 != default(uint)) throw new Exceptions.ValueAlreadySetException(nameof(fb_ident_data_part1)); fb_ident_data_part1 = value; } }
        public float GenAmplitude { get { return gen_amplitude; } set { if (gen_amplitude != default(float)) throw new Exceptions.ValueAlreadySetException(nameof(gen_amplitude)); gen_amplitude = value; } }
        public float ManualRjTemperature { get { return manual_rj_temperature; } set { if (manual_rj_temperature != default(float)) throw new Exceptions.ValueAlreadySetException(nameof(manual_rj_temperature)); manual_rj_temperature = value; } }
        public uint FbIdentDataPart2 { get { return fb_ident_data_part2; } set { if (fb_ident_data_part2 != default(uint)) throw new Exceptions.ValueAlreadySetException(nameof(fb_ident_data_part2)); fb_ident_data_part2 = value; } }

        /// <summary>
        /// Reads the first sizeof(IOSetupBlock) bytes of arr as a block and ignores any extra
        /// bytes; the guards on the setters are not applied.
        /// </summary>
        public unsafe static IOSetupBlock FromBytes(byte[] arr)
        {
            // An array shorter than 12 bytes throws an ArgumentException with no message; a null
            // array fails when Length is read.
            if (arr.Length < sizeof(IOSetupBlock)) throw new ArgumentException();
            IOSetupBlock str;
            // Pinning keeps the array from moving while the pointer reinterprets its start as the
            // struct, which is then copied into str by value.
            fixed (byte* ptr = arr)
                str = *(IOSetupBlock*)ptr;
            return str;
        }

        /// <summary>
        /// The 12 bytes of the record, the reverse of FromBytes.
        /// </summary>
        public unsafe byte[] ToBytes()
        {
            byte[] arr = new byte[sizeof(IOSetupBlock)];
            // The whole struct is written at once, so bytes set only through an alias are kept
            // too, and FromBytes(ToBytes()) returns an equal block.
            fixed (byte* ptr = arr)
                *(IOSetupBlock*)ptr = this;
            return arr;
        }
    }
}
