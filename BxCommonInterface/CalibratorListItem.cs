/*
 * Gives value equality over all six strings and builds the hash from the same six, so a device
 * listed again compares and hashes the same as the tracked item in a HashSet or Dictionary. All
 * properties stay settable, so changing one after the item is used as a key changes its hash and
 * its equality.
 */
using System;

namespace BxCommonInterface
{
    /// <summary>
    /// One calibrator found by a driver's ListDevicesOnLine. Two items are equal when they name the
    /// same device through the same driver, so a device listed again matches the tracked one.
    /// </summary>
    public class CalibratorListItem : IEquatable<CalibratorListItem>
    {
        /// <summary>
        /// Stores the arguments as given; null is accepted for any of them.
        /// </summary>
        public CalibratorListItem(string communicationID, string driverPath, string calManufacturer, string calModel, string calSerialNumber, string driver_clsid)
        {
            CommunicationID = communicationID;
            DriverPath = driverPath;
            CalManufacturer = calManufacturer;
            CalModel = calModel;
            CalSerialNumber = calSerialNumber;
            this.driver_clsid = driver_clsid;
        }

        public string CommunicationID { get; set; }

        public string DriverPath { get; set; }

        public string CalManufacturer { get; set; }

        public string CalModel { get; set; }

        public string CalSerialNumber { get; set; }

        public string driver_clsid { get; set; }

        public bool Equals(CalibratorListItem other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            // Strings compare by ==, which is ordinal and case-sensitive; two null fields count as
            // equal.
            return ReferenceEquals(this, other)
                || (CommunicationID == other.CommunicationID
                    && DriverPath == other.DriverPath
                    && CalManufacturer == other.CalManufacturer
                    && CalModel == other.CalModel
                    && CalSerialNumber == other.CalSerialNumber
                    && driver_clsid == other.driver_clsid);
        }

        public override bool Equals(object obj)
        {
            // Any other type, or null, becomes null through "as" and so gives false.
            return Equals(obj as CalibratorListItem);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                foreach (string field in new[] { CommunicationID, DriverPath, CalManufacturer, CalModel, CalSerialNumber, driver_clsid })
                {
                    // A null field adds 0; inside unchecked the multiply wraps instead of throwing
                    // when it overflows.
                    hash = hash * 31 + (field == null ? 0 : field.GetHashCode());
                }
                return hash;
            }
        }
    }
}
