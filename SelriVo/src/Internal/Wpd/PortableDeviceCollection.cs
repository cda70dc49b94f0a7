/*
 * Finds the portable devices that Windows reports and wraps each id in a new, unconnected
 * PortableDevice. Every Refresh rebuilds the list, and Devices returns that same list object.
 */
using PortableDeviceApiLib;
using System.Collections.Generic;

namespace SelriVo.Internal.Wpd
{
    internal class PortableDeviceCollection : IMobileDeviceCollection
    {
        private readonly List<IMobileDevice> _devices;

        public PortableDeviceCollection()
        {
            _devices = new List<IMobileDevice>();
        }

        /// <summary>
        /// Refreshes and discovers new devices
        /// </summary>
        public void Refresh()
        {
            // The value is replaced by the first GetDevices call, which is given no array and
            // reports how many device ids exist.
            uint pnpDeviceID = 0x0001;

            //Device manager
            var devManager = new PortableDeviceManager();
            devManager.RefreshDeviceList();
            devManager.GetDevices(null, ref pnpDeviceID);

            // Cleared before the count check, so when no device is found the list ends up empty,
            // not stale.
            _devices.Clear();
            if (pnpDeviceID > 0)
            {
                //Create array
                var deviceIDArray = new string[pnpDeviceID];

                //Get device ids
                devManager.GetDevices(deviceIDArray, ref pnpDeviceID);
                foreach (var deviceID in deviceIDArray)
                {
                    // New wrappers replace the old ones, so devices connected through earlier
                    // instances must be reconnected through the new objects.
                    _devices.Add(new PortableDevice(deviceID));
                }
            }
        }

        /// <summary>
        /// Returns the live list, so a later Refresh changes what earlier callers hold.
        /// </summary>
        public List<IMobileDevice> Devices
        {
            get
            {
                return _devices;
            }
        }
    }
}
