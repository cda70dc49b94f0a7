namespace SelriVo.Json
{
    /// <summary>
    /// Which result statuses need a note from the tester.
    /// </summary>
    public class ReqResultNote
    {
        public bool OnFailed { get; set; }
        public bool OnSkipped { get; set; }
    }
}
