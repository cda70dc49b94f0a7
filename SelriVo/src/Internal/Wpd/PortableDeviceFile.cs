namespace SelriVo.Internal.Wpd
{
    /// <summary>
    /// A file on the device; it adds nothing to PortableDeviceObject beyond its type.
    /// </summary>
    internal class PortableDeviceFile : PortableDeviceObject
    {
        public PortableDeviceFile(string id, string name) : base(id, name)
        {
        }
    }
}
