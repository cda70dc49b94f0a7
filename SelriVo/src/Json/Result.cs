namespace SelriVo.Json
{
    /// <summary>
    /// One inspection of a checklist on the device. Status holds a StatusEnum value; Date is a Unix time.
    /// </summary>
    public class Result : Entity
    {
        public string ChecklistId { get; set; }
        public string TesterId { get; set; }
        public string Status { get; set; }
        public string Note { get; set; }
        public int? Date { get; set; }
    }
}
