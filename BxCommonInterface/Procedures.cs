/*
 * Describes how an instrument is calibrated. ProcedureBase carries the test points, the reject and
 * adjust limits, the notes, the work order and the repeat counts. ProcedureXmtr adds transmitter
 * settings and optional multi-band ErrorLimits, and ProcedureSwitch adds scan settings.
 * TransferFunction and its three subclasses tell how the output follows the input, either as a
 * fixed function or as a list of TransferPoints. The XmlInclude lists let properties typed with
 * the abstract bases be written and read back by XmlSerializer with their real types.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BxCommonInterface
{
    /// <summary>
    /// How an instrument is calibrated: test points, limits, notes and work order.
    /// </summary>
    [XmlInclude(typeof(ProcedureXmtr))]
    [XmlInclude(typeof(ProcedureSwitch))]
    public abstract class ProcedureBase
    {
        /// <summary>
        /// How the error of a point is expressed; the names of all drivers are aliases of the
        /// calibrators' three error calculations.
        /// </summary>
        public enum ErrorTypes
        {
            /// <summary>
            /// Aliases are equal values, so a switch statement cannot have cases for both Relative
            /// and Percentage, and ToString on such a value may give either name.
            /// </summary>
            Relative = 0,
            Absolute = 1,
            RelativeToOutput = 2,
            Percentage = Relative,
            PercentSpan = Relative,
            PointConstant = Absolute,
            ReadingPercentage = RelativeToOutput,
        }

        public enum ErrorCalcSides
        {
            /// <summary>
            /// Input is 0, so an unset procedure reads as Input.
            /// </summary>
            Input = 0,
            Output,
            Projected,
        }

        public enum TestPointScalabilityModes
        {
            NoScaling = 0,
            Scaling,
            ScalableWithTag = Scaling,
            InputIsBelowUpperRange = Scaling,
        }

        /// <summary>
        /// A public field rather than a property, initialized to an empty list; XmlSerializer
        /// writes public fields as well.
        /// </summary>
        public List<TestPoint> TestPoints = new List<TestPoint>();

        /// <summary>
        /// These Value limits are each null until set.
        /// </summary>
        public Value RejectIf { get; set; }

        public Value AdjustIf { get; set; }

        public Value AdjustTo { get; set; }

        public Value DoNotAdjustIf { get; set; }

        public string AdjustmentNote { get; set; }

        public string BeforeCalibrationNote { get; set; }

        public string AfterCalibrationNote { get; set; }

        public ValueResolution ErrorResolution { get; set; }

        public ErrorTypes ErrorType { get; set; }

        public TestPointScalabilityModes TestPointScalabilityMode { get; set; }

        public bool TestPointsOnOutput { get; set; }

        public string WorkorderNumber { get; set; }

        /// <summary>
        /// Unset dates are DateTime.MinValue.
        /// </summary>
        public DateTime WorkorderStartDate { get; set; }

        public DateTime WorkorderEndDate { get; set; }

        public int AsFoundRepeatCount { get; set; }

        public int AsLeftRepeatCount { get; set; }

        public int TestRepeatCount { get; set; }

        public bool AutoTest { get; set; }

        public int CalibrationPeriod { get; set; }

        public int CalibrationPeriodDisplayValue { get; set; }

        public string CalibrationPeriodUnit { get; set; }

        public DateTime CalibrationDueDate { get; set; }

        public DateTime PreviousCalDate { get; set; }

        public double AsymmetricErrorLimitMultiplier { get; set; }
    }

    public class ProcedureXmtr : ProcedureBase
    {
        /// <summary>
        /// Manual or automatic calibration, free or supervised; the two drivers' names are aliases.
        /// </summary>
        public enum CalibrationMethods
        {
            /// <summary>
            /// Here 0 is ManualFree rather than an undefined value, so a new ProcedureXmtr reads as
            /// ManualFree.
            /// </summary>
            ManualFree = 0,
            ManualSupervised,
            AutomaticFree,
            AutomaticSupervised,
            AsFoundOnlyFree = ManualFree,
            AsFoundOnly = ManualSupervised,
            AutoFree = AutomaticFree,
            AutoSupervised = AutomaticSupervised,
        }

        public Value RejectIfConstant { get; set; }

        public Value RejectIfRelative { get; set; }

        public double SetPointDelayTime { get; set; }

        public CalibrationMethods CalibrationMethod { get; set; }

        public ErrorCalcSides ErrorCalcSide { get; set; }

        public bool RequireStableOutputSignal { get; set; }

        /// <summary>
        /// Unlike TestPoints, this list is not created and stays null until assigned.
        /// </summary>
        public List<ErrorLimit> ErrorLimits { get; set; }

        /// <summary>
        /// Defaults to PercentOfSpan (0).
        /// </summary>
        public TransitionPointUnits TransitionPointUnit { get; set; }
    }

    /// <summary>
    /// One band of a multi-band error limit.
    /// </summary>
    public class ErrorLimit
    {
        /// <summary>
        /// Each band has its own relative and constant limits and its own error resolution.
        /// </summary>
        public Value RejectIfRelative { get; set; }

        public Value RejectIfConstant { get; set; }

        public Value TransitionPoint { get; set; }

        public ValueResolution ErrorResolution { get; set; }
    }

    public class ProcedureSwitch : ProcedureBase
    {
        /// <summary>
        /// Scan directions the switch error is taken in; the two drivers' names are aliases.
        /// </summary>
        public enum ErrorDirections
        {
            /// <summary>
            /// None is an alias of NoErrorScan, not of Unknown; NotSet is the alias of the 0
            /// default.
            /// </summary>
            Unknown = 0,
            BiDirectional,
            UpScanDisabled,
            DownScanDisabled,
            NoErrorScan,
            NotSet = Unknown,
            Both = BiDirectional,
            UpOnly = UpScanDisabled,
            DownOnly = DownScanDisabled,
            None = NoErrorScan,
        }

        public double ResetErrMult { get; set; }

        public int TravelTime { get; set; }

        public ErrorDirections ErrDirecnSet { get; set; }

        public ErrorDirections ErrDirecnReset { get; set; }

        public double ScanLowLimit { get; set; }

        public double ScanHighLimit { get; set; }

        public bool Prescanning { get; set; }

        public int PrescanStepDelay { get; set; }

        public int FinalRampDelay { get; set; }
    }

    /// <summary>
    /// A nominal point of a calibration.
    /// </summary>
    public class TestPoint
    {
        /// <summary>
        /// XmlSerializer uses this parameterless constructor to create points when reading; Value
        /// stays null.
        /// </summary>
        public TestPoint()
        {
        }

        /// <summary>
        /// Keeps the given Value object itself; Remark stays null.
        /// </summary>
        public TestPoint(Value value)
        {
            Value = value;
        }

        public TestPoint(Value value, string remark)
        {
            Value = value;
            Remark = remark;
        }

        public Value Value { get; set; }

        public double MaxDeviation { get; set; }

        public string Remark { get; set; }
    }

    /// <summary>
    /// Has no members; the subclass type alone tells which kind of transfer function applies.
    /// </summary>
    [XmlInclude(typeof(TransferFunctionFixed))]
    [XmlInclude(typeof(TransferFunctionFree))]
    [XmlInclude(typeof(TransferFunctionSwitch))]
    public abstract class TransferFunction
    {
    }

    public class TransferFunctionFixed : TransferFunction
    {
        /// <summary>
        /// TransferFunctions has no member for 0, so a new TransferFunctionFixed holds a value that
        /// matches no name until Function is set.
        /// </summary>
        public TransferFunctions Function { get; set; }
    }

    /// <summary>
    /// A transfer function given by its points.
    /// </summary>
    public class TransferFunctionFree : TransferFunction
    {
        /// <summary>
        /// Defaults to Linear (0), the only named mode.
        /// </summary>
        public InterpolationModes InterpolationMode { get; set; }

        /// <summary>
        /// Empty, not null, on a new object.
        /// </summary>
        public List<TransferPoint> TransferPoints { get; set; } = new List<TransferPoint>();
    }

    public class TransferFunctionSwitch : TransferFunction
    {
    }

    public class TransferPoint
    {
        /// <summary>
        /// One point of the function: the output value that goes with this input value.
        /// </summary>
        public Value Input { get; set; }

        public Value Output { get; set; }
    }
}
