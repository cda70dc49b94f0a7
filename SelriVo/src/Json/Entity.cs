namespace SelriVo.Json
{
    /// <summary>
    /// An item of a device file; buffers find, replace and remove items by Id.
    /// </summary>
    public abstract class Entity
    {
        public string Id { get; set; }
    }
}
