/*
 * String counterparts of check states. Because nameof makes each value equal its name, renaming a
 * constant also changes its value.
 */
namespace SelriVo.Json
{
    public static class StatusEnum
    {
        public const string CHECK_NOTSET = nameof(CHECK_NOTSET);
        public const string CHECK_PASSED = nameof(CHECK_PASSED);
        public const string CHECK_FAILED = nameof(CHECK_FAILED);
        public const string CHECK_SKIPPED = nameof(CHECK_SKIPPED);
        public const string CHECK_INPROGRESS = nameof(CHECK_INPROGRESS);

    }
}
