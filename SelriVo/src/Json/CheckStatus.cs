/*
 * Check states with explicit numeric values, with NotSet as the zero default.
 */
namespace SelriVo.Json
{
    public enum CheckStatus
    {
        NotSet = 0,
        Passed = 1,
        Failed = 2,
        Skipped = 3,
        InProgress = 4
    }
}
