namespace SelriVo.Internal.Wpd
{
    /// <summary>
    /// A WPD object: its object id and the name used for path lookups.
    /// </summary>
    internal class PortableDeviceObject
    {
        public PortableDeviceObject(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }
    }
}
