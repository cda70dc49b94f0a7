/*
 * Copies calibrator identity data one way, from the BxCommonInterface driver types into the CWSI
 * entities. A list item becomes a CalibratorInfoCollectionItem, and a full Calibrator becomes a
 * CalibratorInfo. Both overloads return null for null input rather than throwing.
 */
using BxCommonInterface;
using Vellelia.CWSI.Domain.ClientApi.Entities;

namespace Vellelia.CWSI.Infrastructure.Adapter.CommonInterface
{
    public interface ICalibratorAdapter
    {
        /// <summary>
        /// Identity part only; id, reservation, family and interfaces are set by the caller.
        /// </summary>
        CalibratorInfoCollectionItem Adapt(CalibratorListItem calibratorListItem);

        CalibratorInfo Adapt(Calibrator calibrator);
    }

    internal class CalibratorAdapter : ICalibratorAdapter
    {
        public CalibratorInfoCollectionItem Adapt(CalibratorListItem calibratorListItem)
        {
            if (calibratorListItem == null)
            {
                return null;
            }

            return new CalibratorInfoCollectionItem
            {
                Manufacturer = calibratorListItem.CalManufacturer,
                Model = calibratorListItem.CalModel,
                SerialNumber = calibratorListItem.CalSerialNumber
            };
        }

        /// <summary>
        /// Unlike the list-item overload, this one also copies SoftwareVersion. Any other
        /// CalibratorInfo member keeps its default.
        /// </summary>
        public CalibratorInfo Adapt(Calibrator calibrator)
        {
            if (calibrator == null)
            {
                return null;
            }

            return new CalibratorInfo
            {
                Manufacturer = calibrator.Manufacturer,
                Model = calibrator.Model,
                SerialNumber = calibrator.SerialNumber,
                SoftwareVersion = calibrator.SoftwareVersion
            };
        }
    }
}
