/*
 * Plain data classes that describe a driver, a calibrator with its modules and their accuracy
 * specifications, and the database settings and users sent to a calibrator. None of them holds
 * logic: every member is a get/set property, so driver and host code fill and read these objects,
 * and XmlSerializer can write them. The XmlInclude on Module lets a ReferenceSensor stand wherever
 * a Module is declared, as in Calibrator.Modules, and still be read back as a ReferenceSensor.
 */
using System;
using System.Collections.Generic;

namespace BxCommonInterface
{
    /// <summary>
    /// Description of a driver.
    /// </summary>
    public class DriverInfo
    {
        public Version AssemblyVersion { get; set; }

        public string SupportedCalibrator { get; set; }
    }

    /// <summary>
    /// Identity of a calibrator and its modules.
    /// </summary>
    public class Calibrator
    {
        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string SerialNumber { get; set; }

        public string SoftwareVersion { get; set; }

        /// <summary>
        /// Starts as an empty list, so modules can be added to a new Calibrator at once; the setter
        /// still accepts null.
        /// </summary>
        public List<Module> Modules { get; set; } = new List<Module>();

        public bool MobileSecuritySupported { get; set; }

        public bool MobileSecurityEnabled { get; set; }
    }

    /// <summary>
    /// A measuring or generating module of a calibrator, or a reference.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(ReferenceSensor))]
    public class Module
    {
        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string SerialNumber { get; set; }

        public string CalibrationLaboratoryName { get; set; }

        /// <summary>
        /// Left unset, this is DateTime.MinValue rather than a missing value.
        /// </summary>
        public DateTime CalibrationDate { get; set; }

        public int CalibrationInterval { get; set; }

        public bool External { get; set; }

        /// <summary>
        /// Empty, not null, on a new Module.
        /// </summary>
        public List<Specs> Specs { get; set; } = new List<Specs>();

        public string ReferenceNotes { get; set; }
    }

    /// <summary>
    /// An external reference sensor.
    /// </summary>
    public class ReferenceSensor : Module
    {
    }

    /// <summary>
    /// Accuracy specification of one range of a module.
    /// </summary>
    public class Specs
    {
        public Value Low { get; set; }

        public Value High { get; set; }

        public Value BasicError { get; set; }

        public Value RelativeError { get; set; }

        public string Unit { get; set; }

        public string SensorType { get; set; }

        public string TemperatureRangeUnit { get; set; }

        /// <summary>
        /// This is the namespace-level IOMethods (Input, Output, Measure...), not
        /// IOBlockBase.IOMethods, which is a different enum with other codes.
        /// </summary>
        public IOMethods IOMethod { get; set; }

        public SensorFamilies SensorFamily { get; set; }

        public TemperatureScales TemperatureScale { get; set; }

        /// <summary>
        /// Uses the thermocouple block's own enum, so its aliases such as RjInt and INTERNAL equal
        /// Internal.
        /// </summary>
        public IOBlockTemperatureTC.RJModes RJMode { get; set; }

        public PressureTypes PressureType { get; set; }

        public SpecsCalcAlgorithms SpecsCalcAlgorithm { get; set; }

        public int MinOperatingTemperature { get; set; }

        public int MaxOperatingTemperature { get; set; }

        public int MinSpecsTemperature { get; set; }

        public int MaxSpecsTemperature { get; set; }

        public int WireCount { get; set; }

        public double TemperatureCoefficient { get; set; }
    }

    /// <summary>
    /// Database settings sent to a calibrator.
    /// </summary>
    public class Database
    {
        public string Name { get; set; }

        /// <summary>
        /// May hold a scale combined with the Ascending bit; for example, E1Percent | Ascending is
        /// 0x104.
        /// </summary>
        public ErrorGraphScalings ErrorGraphScaling { get; set; }

        public bool SaveAsBoth { get; set; }

        public bool AdminMode { get; set; }

        public bool DatabaseNameFirstInPlantPath { get; set; }

        public bool DenyPointSkipping { get; set; }

        public bool RequireAbnormalPointNote { get; set; }
    }

    /// <summary>
    /// A user of a calibrator.
    /// </summary>
    public class User
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
