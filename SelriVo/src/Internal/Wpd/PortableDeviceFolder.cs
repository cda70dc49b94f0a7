/*
 * A device object that can hold children: Files starts empty and is filled during enumeration.
 */
using System.Collections.Generic;

namespace SelriVo.Internal.Wpd
{
    internal class PortableDeviceFolder : PortableDeviceObject
    {
        public PortableDeviceFolder(string id, string name) : base(id, name)
        {
            Files = new List<PortableDeviceObject>();
        }

        public List<PortableDeviceObject> Files { get; }
    }
}
