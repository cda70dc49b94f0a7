namespace BxCommonInterface
{
    // Types the mobile-device converter names; their members follow from the converter.

    public class RequireResultsNotes
    {
        public bool OnFailed { get; set; }

        public bool OnSkipped { get; set; }
    }

    public class CheckListRepeat : Repeat
    {
        public CheckStatuses Status { get; set; }
    }

    public enum CheckStatuses
    {
        NotSet = 0,
        Passed = 1,
        Failed = 2,
        Skipped = 3,
        InProgress = 4
    }
}
