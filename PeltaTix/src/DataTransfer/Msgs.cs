/*
 * Lists the byte values for message ids and reply status codes used on the calibrator link.
 * UsbPort casts an Id to byte for each write and casts the id and status of each read back into
 * these enums. Ids are grouped by feature into numeric ranges with unused gaps between them. A
 * block of alternative names near the end reuses existing values rather than adding new ones, so
 * one number can carry two names.
 */
namespace PeltaTix.DataTransfer
{
    /*=========================================================================*/
    /* Message id list */
    public class Msgs
    {
        /// <summary>
        /// The byte backing type limits every member to 0–255, so a larger value fails to compile,
        /// and it lets UsbPort cast an Id straight to the byte its base Write takes.
        /// </summary>
        public enum Id : byte
        {
            /// <summary>
            /// 0 is also default(Msgs.Id), so an Id field that is never assigned reads as
            /// MSG_LOOPBACK.
            /// </summary>
            MSG_LOOPBACK = 0,
            MSG_GET_DATE_TIME = 1,
            MSG_SET_DATE_TIME = 2,
            MSG_GET_FREE_DISK_DATA_SPACE = 3,
            MSG_GET_SYSTEM_PERSONALITY_SETTINGS = 4,
            MSG_GET_OPTIONS = 5,
            MSG_GET_CAPTURE_DISPLAY_HEADER = 6,
            MSG_CAPTURE_DISPLAY = 7,
            MSG_DISPLAY_STATUS_LINE_TEXT = 8,
            MSG_RESTART_CALIBRATOR = 9,
            MSG_GET_CALIBRATOR_INFO = 10,
            MSG_GET_CALIBRATOR_MODEL_NAME_STRING = 11,
            MSG_SPEAKER_SOUND = 12,
            MSG_SET_EVENT_NOTIFY_MASK_VALUE = 13,
            MSG_GET_EVENT_NOTIFY_MASK_VALUE = 14,
            MSG_POLL_ALL_EVENTS = 15,
            MSG_EMULATE_KEY_PRESS_OR_RELEASES = 16,
            MSG_SET_KEY_PRESS_NOTIFY_MODE = 17,
            MSG_REQUEST_HART_COMMUNICATION = 18,
            MSG_RELEASE_HART_COMMUNICATION = 19,
            MSG_SEND_HART_REQUEST_COMMAND = 20,
            MSG_GET_ACTIVE_UI_SETUP = 21,
            MSG_SET_TEMPORARY_UI_SETTINGS = 22,
            MSG_SET_ACTIVE_UI_SETUP = 23,

            /// <summary>
            /// 24 is left unassigned, so a received 24 becomes an Id value with no name, and
            /// ToString then yields the digits.
            /// </summary>
            MSG_REMOVE_DIRECTORY_TREE_RECURSE = 25,
            MSG_GET_DIRECTORY_LISTING = 26,
            MSG_GET_FILE_STATUS = 27,
            MSG_OPEN_FILE_HANDLE = 28,
            MSG_CLOSE_FILE_HANDLE = 29,
            MSG_READ_FILE_CONTENTS = 30,
            MSG_READ_PART_OF_FILE_CONTENTS = 31,
            MSG_WRITE_FILE_CONTENTS = 32,
            MSG_REMOVE_FILE = 33,
            MSG_REMOVE_DIRECTORY = 34,
            MSG_CREATE_DIRECTORY = 35,
            MSG_SET_FILENAME_BUFFER = 36,
            MSG_SET_FILE_ATTRIBUTES = 37,
            MSG_RENAME_FILE_TO_NAME = 38,
            MSG_OPEN_FILE_HANDLE_FLAGS_MODE = 39,

            /// <summary>
            /// 40 and 41 form their own small group; MSG_GET_MODULE_LIST below is a second name for
            /// 40.
            /// </summary>
            MSG_LIST_MODULES = 40,
            MSG_GET_MODULE_CONNECTION_STATUS = 41,

            /// <summary>
            /// Conversion requests take 42–49. The later MC4 names reuse 42, 43, 48 and 49, and 57
            /// is reused as MSG_CONVERT_PRESSURE_UNIT_TO_PRESSURE_UNIT_FACTOR.
            /// </summary>
            MSG_CONVERT_ANY_TO_BASE_UNIT = 42,
            MSG_CONVERT_BASE_TO_ANY_UNIT = 43,
            MSG_CONVERT_ANY_ABS_TEMP_TO_BASE_UNIT = 44,
            MSG_CONVERT_BASE_ABS_TEMP_TO_ANY_UNIT = 45,
            MSG_CONVERT_ANY_DIFF_TEMP_TO_BASE_UNIT = 46,
            MSG_CONVERT_BASE_DIFF_TEMP_TO_ANY_UNIT = 47,
            MSG_GET_USER_PRESSURE_UNIT_FACTORS = 48,
            MSG_SET_USER_PRESSURE_UNIT_FACTORS = 49,

            /// <summary>
            /// 50–57 continue this run; 58 and 59 have no name.
            /// </summary>
            MSG_IS_FUNCTION_AVAILABLE = 50,
            MSG_GET_MODULE_CAPABILITIES = 51,
            MSG_GET_FUNCTION_PORT_INFO_DATA = 52,
            MSG_SET_LINE_FREQUENCY_REJECTION = 53,
            MSG_RETURN_TO_BASIC_MODE = 54,
            MSG_GET_USER_UNIT_SETUP = 55,
            MSG_SET_ONE_USER_UNIT = 56,
            MSG_GET_PRESSURE_UNIT_CONVERSION_FACTOR = 57,

            /* Generic Measuring and Simulating API */
            MSG_STOP_ANALOG_FUNCTION = 60,
            /// <summary>
            /// The generic group runs 60–71 without gaps, and 72–79 are then unused.
            /// </summary>
            MSG_SET_UNIT = 61,
            MSG_READING = 62,
            MSG_GET_SETUP = 63,
            MSG_FORCE_VALUE_UPDATE = 64,
            MSG_RESET_MIN_MAX_RATE_OF_CHANGE = 65,
            MSG_SET_MEASUREMENT_ALARM_LIMITS = 66,
            MSG_SET_SPECIAL_FILTERING_FACTOR = 67,
            MSG_STOP_SPECIAL_MEASUREMENT = 68,
            MSG_GET_FUNCTION_VALUE_RESOLUTION = 69,
            MSG_SET_OUTPUT_VALUE = 70,
            MSG_GET_OUTPUT_VALUE_LIMITS = 71,

            /// <summary>
            /// 80–84 form one group; 85–89 are unused, and 90 stands alone until 95.
            /// </summary>
            MSG_SET_SPAN_TRUE_VALUE = 80,
            MSG_SET_ZERO_TRUE_VALUE = 81,
            MSG_SAVE_MODULE_ADJUSTMENT_DATA = 82,
            MSG_SET_MODULE_CALIBRATION_PERIOD = 83,
            MSG_UPDATE_MODULE_CALIBRATION_LAB_NAME = 84,

            /* Simple elctrical functions */
            MSG_SELECT_SIMPLE_ELECTRICAL_FUNCTION = 90,

            /* Keyed Temperature Simulation API */
            MSG_START_KEYED_VALUE = 95,
            /// <summary>
            /// Keyed requests run 95–98; 99 is unused.
            /// </summary>
            MSG_SET_KEYED_MODULE_TEMPERATURE = 96,
            MSG_SET_KEYED_MODULE_RESULT = 97,
            MSG_SET_KEYED_DISPLAY_UNIT_STRING = 98,

            /* Pressure modules are unique */
            MSG_SELECT_PRESSURE_MEASUREMENT = 100,
            /// <summary>
            /// Pressure requests use 100–103, leaving 104–109 free.
            /// </summary>
            MSG_SELECT_PRESSURE_TYPE = 101,
            MSG_SET_BAROMETRIC_PRESSURE_VALUE = 102,
            MSG_ZERO_PRESSURE_MODULE = 103,

            /* Frequency modules (EL+/-) are unique */
            MSG_SELECT_PULSE_COUNTING = 110,
            /// <summary>
            /// The frequency group fills 110–121 with no gaps; 122–129 are unused.
            /// </summary>
            MSG_CLEAR_PULSE_COUNTER = 111,
            MSG_SELECT_PULSE_TRIGGER_EDGE = 112,
            MSG_SELECT_FREQUENCY_MEASUREMENT = 113,
            MSG_SELECT_SWITCH_STATE_SENSING = 114, /* This was switch input on MC3 */
            MSG_SET_SWITCH_STATE_SENSING_SOUND = 115,
            MSG_SET_FREQUENCY_SWITCH_TRIGGER_LEVEL = 116,
            MSG_SELECT_FREQUENCY_GENERATION = 117,
            MSG_SELECT_PULSE_GENERATION = 118,
            MSG_SET_PULSE_GENERATION_FREQUENCY = 119,
            MSG_SET_FREQUENCY_PULSE_AMPLITUDE_AND_WAVEFORM = 120,
            MSG_SET_FREQUENCY_PULSE_DUTY_CYCLE = 121,

            /* Temperature modules are unique */
            MSG_SELECT_RTD_MEASUREMENT = 130,
            /// <summary>
            /// Temperature requests fill 130–139; 140–149 are unused.
            /// </summary>
            MSG_SELECT_RTD_SIMULATION = 131,
            MSG_SELECT_TC_MEASUREMENT = 132,
            MSG_SELECT_TC_SIMULATION = 133,
            MSG_SELECT_LOW_VOLTAGE_MEASUREMENT = 134,
            MSG_SELECT_LOW_VOLTAGE_GENERATION = 135,
            MSG_SET_MAIN_SENSOR_TYPE = 136,
            MSG_SET_EXT_RTD_SENSOR_TYPE = 137,
            MSG_SET_MANUAL_RJ_TEMPERATURE = 138,
            MSG_SET_RJ_MODE = 139,

            /* Pressure AccessPlus API */
            MSG_SET_USER_DATA_ITEM_NAME_BUFFER = 150,
            /// <summary>
            /// This group fills 150–161, and 162 and 163 are unused; 150 is reused below as
            /// MSG_CREATE_SENSOR_FILE.
            /// </summary>
            MSG_LIST_USER_TRANSFER_FUNCTIONS = 151,
            MSG_GET_USER_TRANSFER_FUNCTION_NAME = 152,
            MSG_REMOVE_USER_TRANSFER_FUNCTION = 153,
            MSG_SET_USER_TRANSFER_FUNCTION_DATA = 154,
            MSG_GET_USER_TRANSFER_FUNCTION_DATA = 155,
            MSG_CALCULATE_TRANSFER_FUNCTION = 156,
            MSG_LIST_TEST_POINT_SETS = 157,
            MSG_GET_TEST_POINT_SET_NAME = 158,
            MSG_REMOVE_USER_TEST_POINT_SET_DATA = 159,
            MSG_SET_USER_USER_TEST_POINT_SET_DATA = 160,
            MSG_GET_USER_USER_TEST_POINT_SET_DATA = 161,

            /* MC3 configurator API */
            MSG_LIST_USER_CONFIG_SETUPS = 164,
            /// <summary>
            /// The configurator range runs 164–205 in sub-blocks separated by the unused values
            /// 169, 179, 185–189 and 199.
            /// </summary>
            MSG_GET_USER_CONFIG_SETUP_NAME = 165,
            MSG_REMOVE_USER_CONFIG_SETUP_DATA = 166,
            MSG_SET_USER_CONFIG_SETUP_DATA = 167,
            MSG_GET_USER_CONFIG_SETUP_DATA = 168,
            MSG_LIST_RTD_SENSORS = 170,
            MSG_LIST_TC_SENSORS = 171,
            MSG_LIST_OTHER_SENSORS = 172,
            MSG_GET_SENSOR_NAME = 173,
            MSG_REMOVE_USER_SENSOR_DATA = 174,
            MSG_SET_USER_SENSOR_DATA = 175,
            MSG_GET_USER_SENSOR_DATA = 176,
            MSG_CALCULATE_SENSOR_FROM_ELECTRICAL = 177,
            MSG_CALCULATE_ELECTRICAL_FROM_SENSOR = 178,
            MSG_LIST_USER_DATA_SAVES = 180,
            MSG_GET_USER_DATA_SAVE_NAME = 181,
            MSG_REMOVE_USER_DATA_SAVE_DATA = 182,
            MSG_SET_USER_DATA_SAVE_DATA = 183,
            MSG_GET_USER_DATA_SAVE_DATA = 184,
            MSG_LIST_FIXED_MODULES = 190,
            MSG_LIST_KEYED_MODULES = 191,
            MSG_LIST_REFERENSE_SENSORS = 192,
            MSG_GET_REFERENCE_MODULE_NAME = 193,
            MSG_REMOVE_REFERENCE_MODULE_DATA = 194,
            MSG_SET_FIXED_MODULE_DATA = 195,
            MSG_SET_USER_KEYED_MODULE_DATA = 196,
            MSG_SET_USER_REFERENCE_SENSOR_DATA = 197,
            MSG_GET_USER_REFERENCE_MODULE_DATA = 198,
            MSG_SET_QCAL_FILE_OPERATION_FLAGS = 200,
            MSG_CREATE_NEW_QCAL_FILENAME = 201,
            MSG_REMOVE_INSTRUMENT_AND_RESULTS_KEEP = 202,
            MSG_REMOVE_INSTRUMENT_AND_RESULTS_ALL = 203,
            MSG_REMOVE_SINGLE_CALIBRATION_RESULT = 204,
            MSG_CREATE_NEW_INSTRUMENT_FILENAME = 205,
            /// <summary>
            /// Requests of the MC6 driver; their numbers are this table's own, shared with the simulated MC6.
            /// </summary>
            MSG_SET_DATE_TIME_UTC = 206,
            /// <summary>
            /// 206–229 follow on without gaps.
            /// </summary>
            MSG_SET_DST_SETTING = 207,
            MSG_READ_FILE_CONTENTS_BY_NAME = 208,
            MSG_UPDATE_INSTRUMENT_LIST = 209,
            MSG_SET_USER_DATA_ITEM_SLOT_NUMBER = 210,
            MSG_LIST_USER_PRESSURE_UNITS = 211,
            MSG_GET_USER_PRESSURE_UNIT_NAME = 212,
            MSG_GET_USER_PRESSURE_UNIT_DATA = 213,
            MSG_SET_USER_PRESSURE_UNIT_DATA = 214,
            MSG_LIST_USER_TEXT_FREE_FIELDS = 215,
            MSG_LIST_USER_BOOLEAN_FREE_FIELDS = 216,
            MSG_GET_USER_FREE_FIELD_NAME = 217,
            MSG_GET_USER_FREE_FIELD_DATA = 218,
            MSG_SET_USER_TEXT_FREE_FIELD_DATA = 219,
            MSG_SET_USER_BOOLEAN_FREE_FIELD_DATA = 220,
            MSG_LIST_DB_REFERENCE_SAVES = 221,
            MSG_GET_DB_REFERENCE_SAVE_DATA = 222,
            MSG_SET_DB_REFERENCE_SAVE_DATA = 223,
            MSG_REMOVE_DB_REFERENCE_SAVE_DATA = 224,
            MSG_LIST_USER_ACCOUNT_SAVES = 225,
            MSG_GET_USER_ACCOUNT_SAVE_NAME = 226,
            MSG_GET_USER_ACCOUNT_SAVE_DATA = 227,
            MSG_SET_USER_ACCOUNT_SAVE_DATA = 228,
            MSG_REMOVE_USER_ACCOUNT_SAVE_DATA = 229,
            /// <summary>
            /// Requests of the MC4 driver without a namesake above; their numbers are this table's own, shared
            /// with the simulated MC4.
            /// </summary>
            MSG_GET_MODULE_SERIAL = 230,
            /// <summary>
            /// 230–234 are the last plain request values.
            /// </summary>
            MSG_GET_MODULE = 231,
            MSG_GET_SAVED_MODULE = 232,
            MSG_GET_USER_NAME = 233,
            MSG_GET_USER_ID = 234,
            /// <summary>
            /// This marker is one above 234. Every alias below reuses a value under it, the three
            /// ids at 253–255 sit above it, and 236–252 are unused.
            /// </summary>
            MSG_LAST_VALID_RECEIVED_MESSAGE_ID_NUMBER = 235, /* Must be larger than last message */

            /// <summary>
            /// The names the MC4 driver gives to requests of the list above.
            /// </summary>
            MSG_GET_MODEL_NAME = MSG_GET_CALIBRATOR_MODEL_NAME_STRING,
            /// <summary>
            /// Aliases add no new numbers, because each equals an existing member. A switch on
            /// Msgs.Id therefore cannot have case labels for both names of one value, since the
            /// compiler rejects duplicate case values. ToString on a shared value may return either
            /// name.
            /// </summary>
            MSG_CONV_ANY_UNIT_TO_BASE_UNIT = MSG_CONVERT_ANY_TO_BASE_UNIT,
            MSG_CONV_BASE_UNIT_TO_ANY_UNIT = MSG_CONVERT_BASE_TO_ANY_UNIT,
            MSG_GET_MODULE_LIST = MSG_LIST_MODULES,
            MSG_GET_RTD_LIST = MSG_LIST_RTD_SENSORS,
            MSG_GET_TC_LIST = MSG_LIST_TC_SENSORS,
            MSG_GET_SENSOR_LIST = MSG_LIST_OTHER_SENSORS,
            MSG_GET_SENSOR_INFO = MSG_GET_SENSOR_NAME,
            MSG_GET_RTD_POLY = MSG_GET_USER_SENSOR_DATA,
            MSG_WRITE_SENSOR = MSG_SET_USER_SENSOR_DATA,
            /// <summary>
            /// Aliases need not match the original's wording: MSG_CREATE_SENSOR_FILE is 150 and
            /// MSG_GET_RTD_POLY is 176.
            /// </summary>
            MSG_CREATE_SENSOR_FILE = MSG_SET_USER_DATA_ITEM_NAME_BUFFER,
            MSG_GET_TRANSFER_FUNCTION_LIST = MSG_LIST_USER_TRANSFER_FUNCTIONS,
            MSG_TRANSFER_FUNCTION = MSG_GET_USER_TRANSFER_FUNCTION_DATA,
            MSG_WRITE_TRANSFER_FUNCTION = MSG_SET_USER_TRANSFER_FUNCTION_DATA,
            MSG_CONVERT_PRESSURE_UNIT_TO_PRESSURE_UNIT_FACTOR = MSG_GET_PRESSURE_UNIT_CONVERSION_FACTOR,
            MSG_GET_USER_PRESSURE_UNIT_LIST = MSG_GET_USER_PRESSURE_UNIT_FACTORS,
            MSG_ADD_USER_PRESSURE_UNIT = MSG_SET_USER_PRESSURE_UNIT_FACTORS,
            MSG_GET_USER_TEST_POINT_SET_LIST = MSG_LIST_TEST_POINT_SETS,
            MSG_GET_USER_TEST_POINT_SET = MSG_GET_USER_USER_TEST_POINT_SET_DATA,
            MSG_WRITE_USER_TEST_POINT_SET = MSG_SET_USER_USER_TEST_POINT_SET_DATA,
            /// <summary>
            /// The file aliases map to 26 here, then 36, 39 and 29 for MSG_OPEN_FILE_NAME,
            /// MSG_OPEN_FILE_ACCESSMODE and MSG_CLOSE_FILE.
            /// </summary>
            MSG_GET_DIR_STAT = MSG_GET_DIRECTORY_LISTING,
            MSG_OPEN_FILE_NAME = MSG_SET_FILENAME_BUFFER,
            MSG_OPEN_FILE_ACCESSMODE = MSG_OPEN_FILE_HANDLE_FLAGS_MODE,
            MSG_CLOSE_FILE = MSG_CLOSE_FILE_HANDLE,

            /// <summary>
            /// The top three byte values sit apart from all requests.
            /// </summary>
            MSG_KEY_PRESSED = 253,
            MSG_EVENT_NOTIFY = 254,
            /// <summary>
            /// UsbPort's receiver loop also stamps this id on a failed read, together with status
            /// 255, so a queued entry carrying it is not necessarily a reply of this kind.
            /// </summary>
            MSG_ACCESS_VERIFICATION = 255
        }
        /* Message status code list */
        /* enum message_status */
        public enum Status : byte
        {
            /// <summary>
            /// 0 is also default(Msgs.Status), so a status that is never set reads as ERR_OK.
            /// </summary>
            ERR_OK = 0x0,
            ERR_OK_OUT_OF_LINE_DATA = 0x1,
            ERR_NOT_IMPLEMENTED = 0x2,
            ERR_UNKNOWN_MESSAGE = 0x3,
            ERR_INVALID_DATABLOCK_SIZE = 0x4,
            ERR_BAD_PARAM = 0x5,
            ERR_NO_DATA_AVAILABLE = 0x6,
            ERR_INTERNAL_ERROR = 0x7,
            ERR_NO_ACCESS = 0x8,
            ERR_OPTION_NOT_INSTALLED = 0x9,
            /// <summary>
            /// 10–19 have no name; the trim codes start at 20.
            /// </summary>
            ERR_TRIM_ERROR_ZERO = 20,
            ERR_TRIM_ERROR_SPAN = 21,
            ERR_TRIM_ERROR_CAL_BAD_POINT = 22,
            /// <summary>
            /// UsbPort reports status 255 on a failed write or read. No member here has that value,
            /// so it prints as the number.
            /// </summary>
            ERR_TRIM_RESPONCE_UNKNOWN = 23
        }
    }
}
