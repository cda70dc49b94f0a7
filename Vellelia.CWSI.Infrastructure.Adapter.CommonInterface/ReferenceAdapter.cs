/*
 * Converts calibrator reference modules both ways between Bx.Module and the CWSI Reference, one at
 * a time or as whole sequences. The same eight fields cross in each direction. Only the
 * calibration date is converted, through the factory's shared TypeAdapter: DateTime to TimeStamp
 * inward, TimeStamp back to DateTime outward. Null input gives null from every overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Bx = global::BxCommonInterface;
using Cwsi = Vellelia.CWSI.Domain.ClientApi.Entities;

namespace Vellelia.CWSI.Infrastructure.Adapter.CommonInterface
{
    /// <summary>
    /// References are the calibrator's reference modules.
    /// </summary>
    public interface IReferenceAdapter
    {
        Cwsi.Reference Adapt(Bx.Module module);

        Bx.Module Adapt(Cwsi.Reference reference);

        IEnumerable<Cwsi.Reference> Adapt(IEnumerable<Bx.Module> modules);

        IEnumerable<Bx.Module> Adapt(IEnumerable<Cwsi.Reference> references);
    }

    internal class ReferenceAdapter : IReferenceAdapter
    {
        public Cwsi.Reference Adapt(Bx.Module module)
        {
            if (module == null)
            {
                return null;
            }

            // The date is converted for every module, so a default DateTime arrives as a TimeStamp
            // of Year 1, Month 1, Day 1, not as null. A value TypeAdapter cannot handle throws
            // NotSupportedException.
            return new Cwsi.Reference
            {
                Manufacturer = module.Manufacturer, Model = module.Model, SerialNumber = module.SerialNumber,
                CalibrationLaboratoryName = module.CalibrationLaboratoryName,
                CalibrationDate = CommonInterfaceAdapterFactory.GetTypeAdapter().Adapt<TimeStamp>(module.CalibrationDate),
                CalibrationInterval = module.CalibrationInterval, External = module.External, ReferenceNotes = module.ReferenceNotes
            };
        }

        public Bx.Module Adapt(Cwsi.Reference reference)
        {
            if (reference == null)
            {
                return null;
            }

            // A missing TimeStamp becomes default(DateTime), the reverse of the mapping above. A
            // TimeStamp with out-of-range parts, such as Month 0, makes the DateTime constructor
            // throw ArgumentOutOfRangeException.
            return new Bx.Module
            {
                Manufacturer = reference.Manufacturer, Model = reference.Model, SerialNumber = reference.SerialNumber,
                CalibrationLaboratoryName = reference.CalibrationLaboratoryName,
                CalibrationDate = reference.CalibrationDate == null ? default(DateTime) : CommonInterfaceAdapterFactory.GetTypeAdapter().Adapt<DateTime>(reference.CalibrationDate),
                CalibrationInterval = reference.CalibrationInterval, External = reference.External, ReferenceNotes = reference.ReferenceNotes
            };
        }

        public IEnumerable<Cwsi.Reference> Adapt(IEnumerable<Bx.Module> modules)
        {
            // ToList converts every element at once, so the result no longer follows the source.
            // Null elements become null entries instead of being dropped. Select(Adapt) picks the
            // single-item overload from the element type.
            return modules == null ? null : modules.Select(Adapt).ToList();
        }

        public IEnumerable<Bx.Module> Adapt(IEnumerable<Cwsi.Reference> references)
        {
            return references == null ? null : references.Select(Adapt).ToList();
        }
    }
}
