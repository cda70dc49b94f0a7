/*
 * Defines four byte-sized keyed value categories, 0..3, each with a second alias name that shares
 * its value.
 */
namespace TorlaRex.MC6Data.Constants {
    /// <summary>
    /// KVC_MAX is a count, not a valid category.
    /// </summary>
    internal enum keyed_value_categories : byte {
        KVC_ANALOG_READOUT = 0,
        KVC_DIGITAL_READOUT = 1,
        KVC_DIGITAL_VARIABLE = 2,
        KVC_ANALOG_VARIABLE = 3,
        /// <summary>
        /// Aliases reuse 0..3, so a switch cannot list both names of a pair as cases.
        /// </summary>
        KVC_INPUT_ELECTRICAL = KVC_ANALOG_READOUT,
        KVC_DIGITAL_INPUT_WITH_RESOLUTION = KVC_DIGITAL_READOUT,
        KVC_DIGITAL_OUTPUT = KVC_DIGITAL_VARIABLE,
        KVC_ANALOG_OUTPUT_WITH_RESOLUTION = KVC_ANALOG_VARIABLE,
        KVC_MAX = 4
    }
}
