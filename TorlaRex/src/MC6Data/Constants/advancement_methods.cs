// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

public enum advancement_methods
{
    AM_FREE       = 0,  // no supervision, can cancel at any point
    AM_SUPERVICED = 1,  // same but supervised
    /// <summary>
    /// AM_MAX is a count of valid methods rather than a method, and it must stay after the last
    /// one.
    /// </summary>
    AM_MAX        = 2,
}
