namespace SelriVo.Json
{
    /// <summary>
    /// A unit the device offers; Quantity holds a Quantity value.
    /// </summary>
    public class Unit : Entity
    {
        public string Name { get; set; }
        public string Quantity { get; set; }
    }
}
