// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

/// <summary>
/// Value n means a step of 10^-n: one (0) is 1, zerozeroOne (2) is 0.01 and hundred (-2) is 100.
/// </summary>
public enum ValueResolution
{
    hundred = -2,
    ten = -1,
    one = 0,
    zeroOne = 1,
    zerozeroOne = 2,
    zerozerozeroOne = 3,
    zerozerozerozeroOne = 4,
    zerozerozerozerozeroOne = 5,
    zerozerozerozerozerozeroOne = 6,
}
