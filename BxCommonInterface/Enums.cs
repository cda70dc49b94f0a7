namespace BxCommonInterface
{
    // In every enum 0 means "not set". Members with the same value are the spellings the drivers
    // use for one thing.

    /// <summary>
    /// Where a module specification applies.
    /// </summary>
    [System.Xml.Serialization.XmlType("SpecsIOMethods")]
    public enum IOMethods
    {
        Undefined = 0,
        None,
        Input,
        Output,
        PressureController,
        All,
        TC,
        R2Only,
        MIL60751,
        Measure,
        Generate,
        IOMethodFnIntern,
        IOMethodFnExtern,
    }

    public enum TemperatureScales
    {
        Undefined = 0,
        Celsius,
        Fahrenheit,
        Kelvin,
        Reaumur,
        ITS90,
        IPTS68,
        Missing = Undefined,
        Celcius = Celsius,
    }

    public enum PressureTypes
    {
        Undefined = 0,
        None,
        Gauge,
        Absolute,
        Differential,
        Sealed,
        Not_in_Use,
        BAROM,
        NONE = None,
        GAUGE = Gauge,
        GaugePressure = Gauge,
        ABS = Absolute,
        AbsolutePressure = Absolute,
        DIFF = Differential,
        DifferentialPressure = Differential,
    }

    public enum SensorFamilies
    {
        Undefined = 0,
        None,
        ITS90,
        Specific,
        RTD,
        Thermocouple,
    }

    public enum SpecsCalcAlgorithms
    {
        Undefined = 0,
        None,
        Default,
        SensTC,
        Standard,
        TypeB,
    }

    /// <summary>
    /// A resolution given as a step; the value is the number of decimals (100 is -2).
    /// </summary>
    public enum ValueResolution
    {
        Percent_100 = -2,
        Percent_10 = -1,
        Percent_1 = 0,
        Percent_0p1 = 1,
        Percent_0p01 = 2,
        Percent_0p001 = 3,
        Percent_0p0001 = 4,
        Percent_0p00001 = 5,
        Percent_0p000001 = 6,
        R100 = Percent_100,
        R10 = Percent_10,
        R1 = Percent_1,
        R0p1 = Percent_0p1,
        R0p01 = Percent_0p01,
        R0p001 = Percent_0p001,
        R0p0001 = Percent_0p0001,
        R0p00001 = Percent_0p00001,
        R0p000001 = Percent_0p000001,
    }

    /// <summary>
    /// Scale of a calibrator's error graph. Ascending (Old) is a bit of its own, added to a scale.
    /// </summary>
    public enum ErrorGraphScalings
    {
        Undefined = 0,
        Default = 1,
        E0p25Percent = 2,
        E0p5Percent = 3,
        E1Percent = 4,
        E1p5Percent = 5,
        E2Percent = 6,
        E4Percent = 7,
        E5Percent = 8,
        E10Percent = 9,
        Ascending = 0x100,
        E0p25PercentAscending = E0p25Percent | Ascending,
        E0p5PercentAscending = E0p5Percent | Ascending,
        E1PercentAscending = E1Percent | Ascending,
        E1p5PercentAscending = E1p5Percent | Ascending,
        E2PercentAscending = E2Percent | Ascending,
        E4PercenrAscending = E4Percent | Ascending,
        E5PercentAscending = E5Percent | Ascending,
        E10PercentAscending = E10Percent | Ascending,
        None = Default,
        QuarterSpans = E0p25Percent,
        HalfSpans = E0p5Percent,
        FullSpans = E1Percent,
        OnePointFiveSpans = E1p5Percent,
        DoubleSpans = E2Percent,
        QuadrupleSpans = E4Percent,
        QuintupleSpans = E5Percent,
        TenSpans = E10Percent,
        Old = Ascending,
    }

    /// <summary>
    /// Fixed transfer functions. ThirdOrder and FifthOrder are 4 and 16: the power 3/2 or 5/2 is
    /// computed from the value (log 4 / log(2 * value)).
    /// </summary>
    public enum TransferFunctions
    {
        Linear = 1,
        SquareRoot = 2,
        Square = 3,
        ThirdOrder = 4,
        Quadratic = 5,
        CubicRoot = 6,
        CustomerProvided = 7,
        Power = 8,
        SquarePlus = 9,
        FifthOrder = 16,
        LINEAR = Linear,
        SQUARE_ROOT = SquareRoot,
    }

    /// <summary>
    /// Interpolation between the points of a free transfer function, with the calibrator's codes.
    /// </summary>
    public enum InterpolationModes
    {
        Linear = 0,
    }

    /// <summary>
    /// Quantity of a keyed (entered) value, with the calibrator's codes.
    /// </summary>
    public enum KeyedValueQuantity : ushort
    {
        DtmInfo = 14,
        FixedValue = 15,
    }

    public enum LoopSupplys
    {
        Off = 0,
        Active,
        TwoW,
        TwoWHART,
        Hart,
        FFPA,
    }

    public enum ContactTypes
    {
        OpenCollector = 0,
        HighCurrent,
        TriggerLevel,
        Opto,
        WetRelay,
    }

    public enum PassedFailedStatuses
    {
        NotAvailable = 0,
        Passed,
        Failed,
        Null = NotAvailable,
    }

    public enum TransitionPointUnits
    {
        PercentOfSpan = 0,
        PresentationUnit,
    }
}
