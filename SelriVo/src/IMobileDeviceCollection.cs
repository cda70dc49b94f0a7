/*
 * Exposes a list of devices alongside a Refresh operation.
 */
using System.Collections.Generic;

namespace SelriVo
{
    public interface IMobileDeviceCollection
    {
        List<IMobileDevice> Devices { get; }
        void Refresh();
    }
}
