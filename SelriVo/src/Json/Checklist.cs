namespace SelriVo.Json
{
    /// <summary>
    /// A work order for one position's device. Status holds a WoEnum value, LocationType a
    /// WorkOrderLocation value; the path is separated by '/'; Created is a Unix time.
    /// </summary>
    public class Checklist : Entity
    {
        public string PositionId { get; set; }
        public string PositionName { get; set; }
        public string PositionPath { get; set; }
        public string PositionLocation { get; set; }
        public string LocationType { get; set; }
        public string DeviceId { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string FunctionName { get; set; }
        public string WorkOrder { get; set; }
        public string Status { get; set; }
        public int? Created { get; set; }
        public ReqResultNote ReqResultNote { get; set; }
    }
}
