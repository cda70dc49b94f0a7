// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

/// <summary>
/// Three-bit codes 0–7 are stored under database_flag_definitions.FLAG0_ERROR_GRAPH_SCALING_MASK
/// (7), and each code names one scale; for example, 3 stands for 10.
/// </summary>
public enum error_graph_scalings
{
    FLAG0_ERROR_GRAPH_SCALING_2      = 0,
    FLAG0_ERROR_GRAPH_SCALING_4      = 1,
    FLAG0_ERROR_GRAPH_SCALING_5      = 2,
    FLAG0_ERROR_GRAPH_SCALING_10     = 3,
    FLAG0_ERROR_GRAPH_SCALING_QUATER = 4,
    FLAG0_ERROR_GRAPH_SCALING_HALF   = 5,
    FLAG0_ERROR_GRAPH_SCALING_1      = 6,
    FLAG0_ERROR_GRAPH_SCALING_1p5    = 7
}
