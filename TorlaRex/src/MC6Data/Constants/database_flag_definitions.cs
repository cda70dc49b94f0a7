// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

public enum database_flag_definitions : byte
{
    //bits 0-2 error graph scalings here

    FLAG0_ERROR_GRAPH_SCALING_MASK   = 7,

    FLAG0_USE_TAG_LABLES             = 1 << 3,
    FLAG0_ENABLE_GRAPH_AUTOSCALE     = 1 << 4,
    FLAG0_SHOW_ALL_INSTRUMENT_PAGES  = 1 << 5,
    FLAG0_SHOW_ALL_CAL_RESULT_PAGES  = 1 << 6,
    FLAG0_ENABLE_SAVE_AS_BOTH        = 1 << 7
}
