/*
 * Defines fixed property keys for the Windows Portable Devices COM interop, each a pair of a
 * format GUID and a numeric property id held in the interop struct _tagpropertykey. The fields are
 * declared without initialisers, and the static constructor fills every one of them. Keys in one
 * group share the same GUID and differ only by pid, so a key is identified by the whole pair, not
 * by either part alone.
 */
using PortableDeviceApiLib;
using System;

namespace SelriVo.Internal.Wpd
{
    internal static class PropertyKeys
    {
        public static _tagpropertykey WPD_COMMAND_OBJECT_PROPERTIES_SET;
        public static _tagpropertykey WPD_DEVICE_SERIAL_NUMBER;
        public static _tagpropertykey WPD_DEVICE_FRIENDLY_NAME;
        public static _tagpropertykey WPD_DEVICE_MODEL_NAME;
        public static _tagpropertykey WPD_DEVICE_FIRMWARE_VERSION;
        public static _tagpropertykey WPD_OBJECT_ID;
        public static _tagpropertykey WPD_STORAGE_DESCRIPTION;
        public static _tagpropertykey WPD_STORAGE_FILE_SYSTEM_TYPE;
        public static _tagpropertykey WPD_STORAGE_FREE_SPACE_IN_BYTES;
        public static _tagpropertykey WPD_STORAGE_TYPE;
        public static _tagpropertykey WPD_PROPERTY_COMMON_COMMAND_CATEGORY;
        public static _tagpropertykey WPD_PROPERTY_OBJECT_PROPERTIES_PROPERTY_VALUES;
        public static _tagpropertykey WPD_OBJECT_ORIGINAL_FILE_NAME;
        public static _tagpropertykey WPD_PROPERTY_COMMON_COMMAND_ID;
        public static _tagpropertykey WPD_PROPERTY_OBJECT_PROPERTIES_OBJECT_ID;

        /// <summary>
        /// The runtime runs this once, before any field of the class is first read, so callers see
        /// the assigned keys without any explicit setup call.
        /// </summary>
        static PropertyKeys()
        {
            // These four device keys share one format GUID and differ only in pid: 9, 3, 12 and 8.
            WPD_DEVICE_SERIAL_NUMBER.fmtid = new Guid(0x26d4979a, 0xe643, 0x4626, 0x9e, 0x2b, 0x73, 0x6d, 0xc0, 0xc9, 0x2f, 0xdc);
            WPD_DEVICE_SERIAL_NUMBER.pid = 9;
            WPD_DEVICE_FIRMWARE_VERSION.fmtid = new Guid(0x26d4979a, 0xe643, 0x4626, 0x9e, 0x2b, 0x73, 0x6d, 0xc0, 0xc9, 0x2f, 0xdc);
            WPD_DEVICE_FIRMWARE_VERSION.pid = 3;
            WPD_DEVICE_FRIENDLY_NAME.fmtid = new Guid(0x26d4979a, 0xe643, 0x4626, 0x9e, 0x2b, 0x73, 0x6d, 0xc0, 0xc9, 0x2f, 0xdc);
            WPD_DEVICE_FRIENDLY_NAME.pid = 12;
            WPD_DEVICE_MODEL_NAME.fmtid = new Guid(0x26d4979a, 0xe643, 0x4626, 0x9e, 0x2b, 0x73, 0x6d, 0xc0, 0xc9, 0x2f, 0xdc);
            WPD_DEVICE_MODEL_NAME.pid = 8;
            // WPD_OBJECT_ORIGINAL_FILE_NAME, set further down, uses this same GUID with pid 12.
            WPD_OBJECT_ID.fmtid = new Guid(0xef6b490d, 0x5cd8, 0x437a, 0xaf, 0xfc, 0xda, 0x8b, 0x60, 0xee, 0x4a, 0x3c);
            WPD_OBJECT_ID.pid = 2;
            // Some Guid bytes are written in decimal here: 190 is 0xBE, 220 is 0xDC and 10 is
            // 0x0A. The four storage keys share this GUID with pids 7, 3, 5 and 2.
            WPD_STORAGE_DESCRIPTION.fmtid = new Guid(0x01a3057a, 0x74d6, 0x4e80, 190, 0xa7, 220, 0x4c, 0x21, 0x2c, 0xe5, 10);
            WPD_STORAGE_DESCRIPTION.pid = 7;
            WPD_STORAGE_FILE_SYSTEM_TYPE.fmtid = new Guid(0x01a3057a, 0x74d6, 0x4e80, 190, 0xa7, 220, 0x4c, 0x21, 0x2c, 0xe5, 10);
            WPD_STORAGE_FILE_SYSTEM_TYPE.pid = 3;
            WPD_STORAGE_FREE_SPACE_IN_BYTES.fmtid = new Guid(0x01a3057a, 0x74d6, 0x4e80, 190, 0xa7, 220, 0x4c, 0x21, 0x2c, 0xe5, 10);
            WPD_STORAGE_FREE_SPACE_IN_BYTES.pid = 5;
            WPD_STORAGE_TYPE.fmtid = new Guid(0x01a3057a, 0x74d6, 0x4e80, 190, 0xa7, 220, 0x4c, 0x21, 0x2c, 0xe5, 10);
            WPD_STORAGE_TYPE.pid = 2;
            // Shared by WPD_COMMAND_OBJECT_PROPERTIES_SET (pid 5) and the two parameter keys below
            // with pids 0x3ec (1004) and 0x3e9 (1001); the trailing 4 is 0x04.
            WPD_COMMAND_OBJECT_PROPERTIES_SET.fmtid = new Guid(0x9e5582e4, 0x0814, 0x44e6, 0x98, 0x1a, 0xb2, 0x99, 0x8d, 0x58, 0x38, 4);
            WPD_COMMAND_OBJECT_PROPERTIES_SET.pid = 5;
            WPD_OBJECT_ORIGINAL_FILE_NAME.fmtid = new Guid(0xef6b490d, 0x5cd8, 0x437a, 0xaf, 0xfc, 0xda, 0x8b, 0x60, 0xee, 0x4a, 0x3c);
            WPD_OBJECT_ORIGINAL_FILE_NAME.pid = 12;
            WPD_PROPERTY_OBJECT_PROPERTIES_PROPERTY_VALUES.fmtid = new Guid(0x9e5582e4, 0x0814, 0x44e6, 0x98, 0x1a, 0xb2, 0x99, 0x8d, 0x58, 0x38, 4);
            WPD_PROPERTY_OBJECT_PROPERTIES_PROPERTY_VALUES.pid = 0x3ec;
            WPD_PROPERTY_OBJECT_PROPERTIES_OBJECT_ID.fmtid = new Guid(0x9e5582e4, 0x0814, 0x44e6, 0x98, 0x1a, 0xb2, 0x99, 0x8d, 0x58, 0x38, 4);
            WPD_PROPERTY_OBJECT_PROPERTIES_OBJECT_ID.pid = 0x3e9;
            WPD_PROPERTY_COMMON_COMMAND_CATEGORY.fmtid = new Guid(0xf0422a9c, 0x5dc8, 0x4440, 0xb5, 0xbd, 0x5d, 0xf2, 0x88, 0x35, 0x65, 0x8a);
            // The pid 0x3e9 also appears above under a different GUID, so two keys match only when
            // both the GUID and the pid are equal.
            WPD_PROPERTY_COMMON_COMMAND_CATEGORY.pid = 0x3e9;
            WPD_PROPERTY_COMMON_COMMAND_ID.fmtid = new Guid(0xf0422a9c, 0x5dc8, 0x4440, 0xb5, 0xbd, 0x5d, 0xf2, 0x88, 0x35, 0x65, 0x8a);
            WPD_PROPERTY_COMMON_COMMAND_ID.pid = 0x3ea;
        }
    }
}
