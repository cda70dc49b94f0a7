/*
 * Reads one property of one device object and returns it as text. The PortableDevice passed in is
 * consulted only for its Connected flag. Any failure while reading is rethrown as
 * InvalidOperationException, which is what Ping in PortableDevice catches to report false.
 */
using static SelriVo.Internal.Helpers;
using PortableDeviceApiLib;
using System;

namespace SelriVo.Internal.Wpd
{
    internal class PropertyHandler
    {
        private readonly PortableDeviceClass _deviceClass;
        private readonly PortableDevice _device;

        public PropertyHandler(PortableDeviceClass deviceClass, PortableDevice device)
        {
            _deviceClass = deviceClass;
            _device = device;
        }

        /// <summary>
        /// Get property value from device
        /// </summary>
        /// <param name="objectId">Object of property</param>
        /// <param name="key">Key of property</param>
        /// <returns>Property value</returns>
        public string GetDeviceProperty(string objectId, _tagpropertykey key)
        {
            Check.NotNull(objectId, "objectId");
            Check.NotNull(key, "key");

            // Checked before any COM call, so a disconnected device fails fast with the same
            // exception type used below.
            if (!_device.Connected)
            {
                throw new InvalidOperationException("Device is not connected.");
            }

            string result;
            try
            {
                IPortableDeviceContent content;
                _deviceClass.Content(out content);

                IPortableDeviceProperties properties;
                content.Properties(out properties);

                // Asking for just this one key limits what GetValues returns.
                var keyCollection = (IPortableDeviceKeyCollection)new PortableDeviceTypesLib.PortableDeviceKeyCollectionClass();

                keyCollection.Add(ref key);

                IPortableDeviceValues values;
                properties.GetValues(objectId, keyCollection, out values);

                // Free space is a VT_UI8 property; its decimal text keeps the callers' parsing.
                ulong freeSpace;
                // The comparison covers both fmtid and pid. Free space is the only key read as an
                // unsigned 64-bit value; every other key is read as a string.
                if (key.Equals(PropertyKeys.WPD_STORAGE_FREE_SPACE_IN_BYTES))
                {
                    values.GetUnsignedLargeIntegerValue(ref key, out freeSpace);
                    // Invariant culture keeps the text free of digit grouping, so long.Parse in
                    // FreeSpaceInStorage can read it back; for example, 1073741824 stays
                    // "1073741824".
                    result = freeSpace.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                    values.GetStringValue(ref key, out result);
            }
            catch (Exception ex)
            {
                // Every exception, COM errors included, becomes "Device is not connected" plus the
                // original message, and the original stack trace is not kept.
                throw new InvalidOperationException("Device is not connected - " + ex.Message);
            }

            return result;
        }
    }
}
