/*
 * Byte codes that class a sensor as oth, unk, tc or rtd, numbered 0 to 3.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum sensor_type_classes : byte {
        STC_oth = 0,
        STC_unk = 1,
        STC_tc = 2,
        STC_rtd = 3
    }
}
