// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

/// <summary>
/// Names the one-byte codes for data blocks in stored records, grouped by record kind: instrument,
/// calibration result, logging instrument, calibrator settings, pressure module, database header
/// and user header. Each kind reuses the same 0–255 range, so many members share a value, and a
/// code only has meaning alongside the kind of record being read. Because values are aliased,
/// Enum.ToString may return any of the names that share a value, and two aliases cannot both be
/// case labels in one switch. Casting a raw byte to this type succeeds even for a code with no
/// member, such as 0xA5.
/// </summary>
internal enum BlockDescriptorIDs : byte
{
    //IDs for instrument record
    BLOCK_LIST_TERMINATOR_CODE    = 0,
    /// <summary>
    /// Zero, the list terminator, is the only member with value 0. The link codes 0x10–0x12 are
    /// named twice in this section, as LINK_NEWEST_OTHER/NEWER_SAME/OLDER_SAME and as
    /// LINK_NEWEST_RESULT/NEWER_INSTRUMENT/OLDER_INSTRUMENT, and the names are equal pairwise.
    /// </summary>
    LINK_NEWEST_OTHER             = 0x10,  // 16
    LINK_NEWER_SAME               = 0x11,  // 17
    LINK_OLDER_SAME               = 0x12,  // 18
    /// <summary>
    /// These three compare equal to the three above, so a test against either spelling matches the
    /// same byte.
    /// </summary>
    LINK_NEWEST_RESULT            = 0x10,  // 16
    LINK_NEWER_INSTRUMENT         = 0x11,  // 17
    LINK_OLDER_INSTRUMENT         = 0x12,  // 18

    /// <summary>
    /// In the instrument section the high nibble groups the codes: 0x2_ record bookkeeping, 0x3_
    /// position, 0x4_ device, 0x5_ function, 0x9_ notes, 0xA_ acceptance and error limits, 0xB_
    /// input, 0xC_ output, 0xD_ database, 0xE_ user fields and 0xF_ driver-private data.
    /// </summary>
    SORT_ORDER_KEY                = 0x20,  // 32
    CALIBRATION_DUE_INTERVAL      = 0x21,  // 33
    PREVIOUS_EDIT_DATE            = 0x22,  // 34
    WORK_ORDER_NUMBER             = 0x23,  // 35
    WORK_ORDER_PARAMETERS         = 0x24,  // 36
    DATABASE_REFERENCE_ID         = 0x25,  // 37

    POSITION_IDENTIFIER           = 0x30,  // 48
    POSITION_NAME                 = 0x31,  // 49
    POSITION_LOCATION             = 0x32,  // 50

    DEVICE_IDENTIFIER             = 0x40,  // 64
    DEVICE_SERIAL_NUMBER          = 0x41,  // 65
    DEVICE_MANUFACTURER           = 0x42,  // 66
    DEVICE_MODEL_NAME             = 0x43,  // 67
    SENSOR_SERIAL_NUMBER          = 0x44,  // 68

    FUNCTION_NAME                 = 0x50,  // 80
    RANGES                        = 0x51,  // 81
    SWITCH_PRESCAN                = 0x52,  // 82
    /// <summary>
    /// Alias of SWITCH_PRESCAN, so both names select the single block stored under 0x52.
    /// </summary>
    SWITCH_SCAN_RANGES            = SWITCH_PRESCAN,
    CHANNEL_INDEX                 = 0x53,  // 83

    BEFORE_CALIBRATION_NOTE       = 0x90,  // 144
    AFTER_CALIBRATION_NOTE        = 0x91,  // 145
    ADJUSTMENT_NOTE               = 0x92,  // 146

    ACCEPT_METHOD                 = 0xA0,  // 160
    DESIRED_REPEATS               = 0xA1,  // 161
    /// <summary>
    /// Alias of DESIRED_REPEATS (0xA1), just as SWITCH_RESET_POINT_ERROR_MULTIPLIER below is an
    /// alias of 0xA2.
    /// </summary>
    DESIRED_CALIBRATION_REPEATS   = DESIRED_REPEATS,
    SWITCH_RESET_ERROR_LIMITS     = 0xA2,  // 162
    SWITCH_RESET_POINT_ERROR_MULTIPLIER = SWITCH_RESET_ERROR_LIMITS,
    ERROR_CALCULATION             = 0xA3,  // 163
    ERROR_LIMITS_VALUES           = 0xA4,  // 164
    OTHER_ERROR_LIMITS            = 0xA6,  // 166

    /// <summary>
    /// Input codes 0xB0–0xB7 and output codes 0xC0–0xC6 line up by low nibble for filter (1), keyed
    /// unit name (2), special resolution (3), free scaling (4) and scaled unit name (5), so for
    /// those five the output code is the input code plus 0x10. The fieldbus parameter name is off
    /// the pattern, at 0xB7 against 0xC6, because only input has INPUT_EXTRA_SETTINGS at 0xB6.
    /// </summary>
    INSTRUMENT_INPUT              = 0xB0,  // 176
    INPUT_MEASUREMENT_FILTER      = 0xB1,  // 177
    INPUT_FIELDBUS_KEYED_UNIT_NAME = 0xB2, // 178
    INPUT_SPECIAL_RESOLUTION      = 0xB3,  // 179
    INPUT_FREE_SCALING            = 0xB4,  // 180
    INPUT_SCALED_UNIT_NAME        = 0xB5,  // 181
    INPUT_EXTRA_SETTINGS          = 0xB6,  // 182
    INPUT_FIELDBUS_PARAMETER_NAME = 0xB7,  // 183

    INSTRUMENT_OUTPUT             = 0xC0,  // 192
    OUTPUT_MEASUREMENT_FILTER     = 0xC1,  // 193
    OUTPUT_FIELDBUS_KEYED_UNIT_NAME = 0xC2, // 194
    OUTPUT_SPECIAL_RESOLUTION     = 0xC3,  // 195
    OUTPUT_FREE_SCALING           = 0xC4,  // 196
    OUTPUT_SCALED_UNIT_NAME       = 0xC5,  // 197
    OUTPUT_FIELDBUS_PARAMETER_NAME = 0xC6, // 198

    DATABASE_NAME                 = 0xD0,  // 208
    DATABASE_KEY_ID               = 0xD1,  // 209
    DATABASE_FLAGS                = 0xD2,  // 210

    USER_FIELD_INSTRUMENT         = 0xE0,  // 224
    USER_FIELD_RESULT             = 0xE1,  // 225
    USER_FIELD_EACH_POINT         = 0xE2,  // 226

    /// <summary>
    /// 0xF0 is also LOGGING_RESULT_INFO, and 0xF1 sits below the logger private range, which starts
    /// at 0xF8.
    /// </summary>
    DRIVER_PRIVATE_DATA_FOREVER   = 0xF0,  // 240
    DRIVER_PRIVATE_DATA_NO_EDIT   = 0xF1,  // 241

    //IDs for result record
    LINK_NEWEST_INSTRUMENT        = 0x10,  // 16
    /// <summary>
    /// The result-record codes reuse the instrument values, so the same byte means different
    /// things. For example, 0x21 is CALIBRATION_REMARK in a result record but
    /// CALIBRATION_DUE_INTERVAL in an instrument record.
    /// </summary>
    LINK_NEWER_RESULT             = 0x11,  // 17
    LINK_OLDER_RESULT             = 0x12,  // 18

    GENERAL_INFORMATION           = 0x20,  // 32
    CALIBRATION_REMARK            = 0x21,  // 33
    SENSOR_SUPPLY                 = 0x22,  // 34
    INPUT_RJ_TEMP_SAMPLE          = 0x23,  // 35
    OUTPUT_RJ_TEMP_SAMPLE         = 0x24,  // 36

    /// <summary>
    /// The per-point blocks at 0x50–0x55 overlap the instrument function codes at 0x50–0x53.
    /// </summary>
    INPUT_VALUES                  = 0x50,  // 80
    OUTPUT_VALUES                 = 0x51,  // 81
    USER_PER_POINT_INFO_TEXT      = 0x52,  // 82
    USER_PER_POINT_INFO_FLOAT     = 0x53,  // 83
    USER_PER_POINT_INFO_BOOL      = 0x54,  // 84
    USER_PER_POINT_INFO_LONG      = 0x55,  // 85

    /// <summary>
    /// The input and output members of each module or reference-sensor pair sit on adjacent codes,
    /// for example 0x62 and 0x64 for the sensors and 0x63 and 0x65 for their RJ counterparts.
    /// </summary>
    INPUT_MODULES                 = 0x60,  // 96
    OUTPUT_MODULES                = 0x61,  // 97
    INPUT_REFERENCE_SENSOR        = 0x62,  // 98
    INPUT_RJ_REFERENCE_SENSOR     = 0x63,  // 99
    OUTPUT_REFERENCE_SENSOR       = 0x64,  // 100
    OUTPUT_RJ_REFERENCE_SENSOR    = 0x65,  // 101
    INPUT_CONTROLLER_MODULE       = 0x66,  // 102

    USER_DATA_RESULT              = 0x70,  // 112

    RESULT_POINT_NOTES_TEXT       = 0x80,  // 128

    USER_DATA_RESULT_EACH_POINT   = 0x81,  // 129

    //IDs for logging instrument
    GENERAL_LOGGING_SETUP         = 0x01,  // 1
    /// <summary>
    /// The general logging codes 0x01 and 0x02 sit below 0x10, so they stay clear of the channel
    /// blocks.
    /// </summary>
    CONFIGURATION_NAME            = 0x02,  // 2

    /// <summary>
    /// Each channel N uses codes 0xN0–0xN7: the high nibble is the channel number and the low
    /// nibble is the setting kind, in the same order for every channel. For example,
    /// MEASUREMENT_ALARMS_CH3 is 0x30 + 4 = 0x34 and LOGGING_SETUP_CH9 is 0x90 + 6 = 0x96. Nine
    /// channels fill 0x10–0x97, which leaves 0xF0 and above free for the blocks that follow.
    /// </summary>
    CHANNEL_MEAS_SETUP_CH1        = 0x10,  // 16
    MEASUREMENT_FILTER_CH1        = 0x11,  // 17
    SCALED_KEYED_UNIT_NAME_CH1    = 0x12,  // 18
    FREE_SCALING_CH1              = 0x13,  // 19
    MEASUREMENT_ALARMS_CH1        = 0x14,  // 20
    CHANNEL_NAME_STRING_CH1       = 0x15,  // 21
    LOGGING_SETUP_CH1             = 0x16,  // 22
    SPECIAL_RESOLUTION_CH1        = 0x17,  // 23

    CHANNEL_MEAS_SETUP_CH2        = 0x20,  // 32
    MEASUREMENT_FILTER_CH2        = 0x21,  // 33
    SCALED_KEYED_UNIT_NAME_CH2    = 0x22,  // 34
    FREE_SCALING_CH2              = 0x23,  // 35
    MEASUREMENT_ALARMS_CH2        = 0x24,  // 36
    CHANNEL_NAME_STRING_CH2       = 0x25,  // 37
    LOGGING_SETUP_CH2             = 0x26,  // 38
    SPECIAL_RESOLUTION_CH2        = 0x27,  // 39

    CHANNEL_MEAS_SETUP_CH3        = 0x30,  // 48
    MEASUREMENT_FILTER_CH3        = 0x31,  // 49
    SCALED_KEYED_UNIT_NAME_CH3    = 0x32,  // 50
    FREE_SCALING_CH3              = 0x33,  // 51
    MEASUREMENT_ALARMS_CH3        = 0x34,  // 52
    CHANNEL_NAME_STRING_CH3       = 0x35,  // 53
    LOGGING_SETUP_CH3             = 0x36,  // 54
    SPECIAL_RESOLUTION_CH3        = 0x37,  // 55

    CHANNEL_MEAS_SETUP_CH4        = 0x40,  // 64
    MEASUREMENT_FILTER_CH4        = 0x41,  // 65
    SCALED_KEYED_UNIT_NAME_CH4    = 0x42,  // 66
    FREE_SCALING_CH4              = 0x43,  // 67
    MEASUREMENT_ALARMS_CH4        = 0x44,  // 68
    CHANNEL_NAME_STRING_CH4       = 0x45,  // 69
    LOGGING_SETUP_CH4             = 0x46,  // 70
    SPECIAL_RESOLUTION_CH4        = 0x47,  // 71

    CHANNEL_MEAS_SETUP_CH5        = 0x50,  // 80
    MEASUREMENT_FILTER_CH5        = 0x51,  // 81
    SCALED_KEYED_UNIT_NAME_CH5    = 0x52,  // 82
    FREE_SCALING_CH5              = 0x53,  // 83
    MEASUREMENT_ALARMS_CH5        = 0x54,  // 84
    CHANNEL_NAME_STRING_CH5       = 0x55,  // 85
    LOGGING_SETUP_CH5             = 0x56,  // 86
    SPECIAL_RESOLUTION_CH5        = 0x57,  // 87

    CHANNEL_MEAS_SETUP_CH6        = 0x60,  // 96
    MEASUREMENT_FILTER_CH6        = 0x61,  // 97
    SCALED_KEYED_UNIT_NAME_CH6    = 0x62,  // 98
    FREE_SCALING_CH6              = 0x63,  // 99
    MEASUREMENT_ALARMS_CH6        = 0x64,  // 100
    CHANNEL_NAME_STRING_CH6       = 0x65,  // 101
    LOGGING_SETUP_CH6             = 0x66,  // 102
    SPECIAL_RESOLUTION_CH6        = 0x67,  // 103

    CHANNEL_MEAS_SETUP_CH7        = 0x70,  // 112
    MEASUREMENT_FILTER_CH7        = 0x71,  // 113
    SCALED_KEYED_UNIT_NAME_CH7    = 0x72,  // 114
    FREE_SCALING_CH7              = 0x73,  // 115
    MEASUREMENT_ALARMS_CH7        = 0x74,  // 116
    CHANNEL_NAME_STRING_CH7       = 0x75,  // 117
    LOGGING_SETUP_CH7             = 0x76,  // 118
    SPECIAL_RESOLUTION_CH7        = 0x77,  // 119

    CHANNEL_MEAS_SETUP_CH8        = 0x80,  // 128
    MEASUREMENT_FILTER_CH8        = 0x81,  // 129
    SCALED_KEYED_UNIT_NAME_CH8    = 0x82,  // 130
    FREE_SCALING_CH8              = 0x83,  // 131
    MEASUREMENT_ALARMS_CH8        = 0x84,  // 132
    CHANNEL_NAME_STRING_CH8       = 0x85,  // 133
    LOGGING_SETUP_CH8             = 0x86,  // 134
    SPECIAL_RESOLUTION_CH8        = 0x87,  // 135

    CHANNEL_MEAS_SETUP_CH9        = 0x90,  // 144
    MEASUREMENT_FILTER_CH9        = 0x91,  // 145
    SCALED_KEYED_UNIT_NAME_CH9    = 0x92,  // 146
    FREE_SCALING_CH9              = 0x93,  // 147
    MEASUREMENT_ALARMS_CH9        = 0x94,  // 148
    CHANNEL_NAME_STRING_CH9       = 0x95,  // 149
    LOGGING_SETUP_CH9             = 0x96,  // 150
    SPECIAL_RESOLUTION_CH9        = 0x97,  // 151

    /// <summary>
    /// This has the same value as DRIVER_PRIVATE_DATA_FOREVER in the instrument section.
    /// </summary>
    LOGGING_RESULT_INFO           = 0xF0,  // 240
    /// <summary>
    /// The logger private blocks take one code each from 0xF8 to 0xFF, so NO_EDITn is 0xF8 + n; for
    /// example, NO_EDIT3 is 0xFB and NO_EDIT7 reaches the byte maximum 0xFF.
    /// </summary>
    DRIVER_PRIVATE_DATA_LOGGER_FOREVER  = 0xF8,  // 248
    DRIVER_PRIVATE_DATA_LOGGER_NO_EDIT1 = 0xF9,  // 249
    DRIVER_PRIVATE_DATA_LOGGER_NO_EDIT2 = 0xFA,  // 250
    DRIVER_PRIVATE_DATA_LOGGER_NO_EDIT3 = 0xFB,  // 251
    DRIVER_PRIVATE_DATA_LOGGER_NO_EDIT4 = 0xFC,  // 252
    DRIVER_PRIVATE_DATA_LOGGER_NO_EDIT5 = 0xFD,  // 253
    DRIVER_PRIVATE_DATA_LOGGER_NO_EDIT6 = 0xFE,  // 254
    DRIVER_PRIVATE_DATA_LOGGER_NO_EDIT7 = 0xFF,  // 255

    //IDs for calibrator model
    LANGUAGE_SETTINGS             = 0x10,  // 16
    /// <summary>
    /// The calibrator-settings section starts again at 0x10, which is the same value as the link
    /// codes of the instrument and result sections.
    /// </summary>
    POWER_SAVING_SETTINGS         = 0x11,  // 17
    SOUND_SETTINGS                = 0x12,  // 18
    TIME_SETTINGS                 = 0x13,  // 19
    REGIONAL_SETTINGS             = 0x14,  // 20
    USER_OWNER_TEXT               = 0x15,  // 21
    CALIBRATOR_SETTINGS           = 0x16,  // 22
    CALIBRATED_BY_USER            = 0x17,  // 23
    USER_NOTES_TEXT               = 0x18,  // 24

    ETHERNET_IPv4_SETTINGS        = 0x33,  // 51
    FIELDBUS_SETTINGS             = 0x34,  // 52

    LATEST_METER_FUNCTION         = 0x40,  // 64
    /// <summary>
    /// The lower and upper halves sit on consecutive codes: 0x50/0x51 for the calibrator function
    /// and 0x52/0x53 for the pressure key.
    /// </summary>
    LATEST_CALIBRATOR_FUNCTION_LOWER  = 0x50,  // 80
    LATEST_CALIBRATOR_FUNCTION_UPPER  = 0x51,  // 81
    LATEST_PRESSURE_KEY_LOWER     = 0x52,  // 82
    LATEST_PRESSURE_KEY_UPPER     = 0x53,  // 83

    /// <summary>
    /// The status blocks take one code each, without gaps, from 0x60 to 0x6E.
    /// </summary>
    FREQUENCY_STATUS              = 0x60,  // 96
    PULSE_COUNT_STATUS            = 0x61,  // 97
    SWITCH_SENSE_STATUS           = 0x62,  // 98
    CURRENT_STATUS                = 0x63,  // 99
    VOLTAGE_STATUS                = 0x64,  // 100
    FREQUENCY_GENERATION_STATUS   = 0x65,  // 101
    PULSE_GENERATION_STATUS       = 0x66,  // 102
    RESISTANCE_STATUS             = 0x67,  // 103
    RTD_R1_STATUS                 = 0x68,  // 104
    RTD_R2_STATUS                 = 0x69,  // 105
    TC1_STATUS                    = 0x6A,  // 106
    TC2_STATUS                    = 0x6B,  // 107
    RTD_PORT                      = 0x6C,  // 108
    TC_PORT                       = 0x6D,  // 109
    KEYED_STATUS                  = 0x6E,  // 110

    TRIGGER_LEVEL                 = 0x80,  // 128
    TEMPERATURE_UNIT              = 0x81,  // 129

    PRESSURE_MODULES              = 0x90,  // 144
    OLD_ZERO_CORRECTOR            = 0xA0,  // 160
    BATT_DATA                     = 0xB0,  // 176
    EXTRA_INFO_METHOD             = 0xC1,  // 193
    EXTRA_INFO_MEASUREMENTS       = 0xC2,  // 194
    EXTRA_INFO_GENERATIONS        = 0xC3,  // 195
    QUICK_ACCESS_VALUES           = 0xC4,  // 196
    QUICK_ACCESS_USE              = 0xC5,  // 197

    CHARSET                       = 0xCA,  // 202

    LEAK_TEST_TIME                = 0xD0,  // 208
    STEP_DATA                     = 0xD1,  // 209
    RAMP_DATA                     = 0xD2,  // 210
    ALARM_DATA                    = 0xD3,  // 211
    SCALING_DATA                  = 0xD4,  // 212
    SCALING_USER_UNIT             = 0xD7,  // 215

    PREV_SELECTED_LIST_NAME       = 0xE0,  // 224
    INSTR_LIST_SORT_TYPE          = 0xE1,  // 225
    BRANCH_LIST_FILTER_TYPE       = 0xE2,  // 226

    /// <summary>
    /// 0xFF is shared with DRIVER_PRIVATE_DATA_LOGGER_NO_EDIT7, MODREF_NOTES, DBID_NOTES and
    /// USER_NOTES, so this name only fits a calibrator record.
    /// </summary>
    DEFAULT_DATA_MAX_VALUE        = 0xFF,  // 255

    //IDs for pressure module record
    BASIC_MODULE_DATA             = 0x10,  // 16
    /// <summary>
    /// The pressure-module codes mostly step by 0x10 from BASIC_MODULE_DATA, with sub-codes such as
    /// 0x61/0x62 after MODULE_SPECS_DATA and 0x81 after MODULE_NAME.
    /// </summary>
    MODULE_USE                    = 0x20,  // 32
    READJUSTMENT_COUNTER          = 0x30,  // 48
    PRESSURE_MODULE_DATA_KEY      = 0x40,  // 64
    SPAN_LIMITS                   = 0x50,  // 80
    MODULE_SPECS_DATA             = 0x60,  // 96
    MODULE_SPECS_CHANGE_POINTS    = 0x61,  // 97
    MODULE_SPECS_DEFINITIONS      = 0x62,  // 98
    MODULE_SERIAL_NUMBER_STR      = 0x70,  // 112
    MODULE_NAME                   = 0x80,  // 128
    MODULE_SUB_RANGE_SN           = 0x81,  // 129
    MANUFACTURER                  = 0x85,  // 133
    CAL_LABORATORY_NAME           = 0xB0,  // 176
    DRIVER_PRIVATE_MODULE_DATA    = 0xE0,  // 224
    /// <summary>
    /// The module, database-header and user-header sections end the same way: driver-private data
    /// at 0xE0 and notes at 0xFF. The two headers also put management data at 0xE1.
    /// </summary>
    MODREF_NOTES                  = 0xFF,  // 255

    //IDs for database header
    DBID_GUID                     = 0x10,  // 16
    DBID_DRIVER_PRIVATE_DATA      = 0xE0,  // 224
    DBID_MANAGEMENT_DATA          = 0xE1,  // 225
    DBID_NOTES                    = 0xFF,  // 255

    //IDs for user header
    USER_ID                       = 0x10,  // 16
    /// <summary>
    /// USER_ID reuses 0x10, the value that DBID_GUID has in the database header.
    /// </summary>
    USER_PASSWORD_DATA            = 0x20,  // 32
    USER_DRIVER_PRIVATE_DATA      = 0xE0,  // 224
    USER_MANAGEMENT_DATA          = 0xE1,  // 225
    USER_NOTES                    = 0xFF,  // 255
}
