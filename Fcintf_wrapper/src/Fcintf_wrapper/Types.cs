using System;

namespace Fcintf_wrapper
{
    #region Return values and statuses

    /// <summary>
    /// Return value of a call into the calibrator driver (the COM HRESULT).
    /// </summary>
    public enum RETVAL : uint
    {
        SUCCESS = 0,
        OK = SUCCESS,
        NOTIMPL = 0x80004001,
        NOINTERFACE = 0x80004002,
        POINTER = 0x80004003,
        ABORT = 0x80004004,
        FAIL = 0x80004005,
        UNEXPECTED = 0x8000FFFF,
        ACCESSDENIED = 0x80070005,
        HANDLE = 0x80070006,
        OUTOFMEMORY = 0x8007000E,
        INVALIDARG = 0x80070057
    }

    /// <summary>
    /// Status reported by the calibrator driver. "No error" and "end of upload" each stand under
    /// several names that share one value.
    /// </summary>
    public enum STATUS
    {
        FCI_OK = 0,
        NO_ERROR = FCI_OK,
        CFM_PROC_NEVER_RUN = FCI_OK,
        FCI_FAILED,
        FCI_COMM_ERROR,
        FCI_REVISION_ERROR,
        FCI_CANCELED,
        FCI_NOT_SUPPORTED,
        FCI_ALREADY_OPEN,
        FCI_WRONG_SESSION,
        FCI_WRONG_CALIBRATOR,
        FCI_ERR_IN_RANGE,
        FCI_ERR_IN_UNITS,
        FCI_ERR_IN_TYPE,
        FCI_ERR_IN_MANUAL,
        FCI_ERR_OUT_RANGE,
        FCI_ERR_OUT_UNITS,
        FCI_ERR_OUT_TYPE,
        FCI_ERR_OUT_MANUAL,
        FCI_ERR_INOUT,
        FCI_ERR_RELATION,
        FCI_ERR_PROBE,
        FCI_ERR_CJC,
        FCI_ERR_ENUM,
        FCI_ERR_RESOURCE,
        FCI_ERR_TESTPOINT,
        FCI_ERR_TESTTYPE,
        FCI_ERR_POWER,
        FCI_ERR_TAG,
        FCI_MEM_FULL,
        FCI_MEM_EMPTY,
        FCI_MEM_HAS_DATA,
        FCI_END_OF_UPLOAD,
        TAG_NOT_FOUND = FCI_END_OF_UPLOAD,
        FCI_ERR_DOWNLOAD,
        FCI_ERR_TAGLENGTH,
        FCI_ERR_SNLENGTH,
        FCI_ERR_MAXPOINTS
    }

    /// <summary>
    /// Temperature standard of the calibrator; the values are the temperature unit codes.
    /// </summary>
    public enum TEMPERATURESTD
    {
        celsius = 32,
        fahrenheit = 33,
        kelvin = 35
    }

    #endregion Return values and statuses

    #region Communication

    public enum COMMTYPE
    {
        COMM_INSTRUCTION = 1,
        COMM_HART = 2
    }

    /// <summary>
    /// How the calibrator talks to the instrument. HartData is set only for COMM_HART.
    /// </summary>
    public class COMMDEF
    {
        public COMMTYPE CommType;
        public COMMDEF_HART HartData;
    }

    public class COMMDEF_HART
    {
        public byte cBlockId;
        public byte cURev;
        public byte cPollAddr;
        public byte[] acUid = new byte[5];
        public byte[] acTag = new byte[6];
        public byte[] acDescriptor = new byte[12];
        public byte[] acDate = new byte[3];
        public byte[] acMessage = new byte[24];
    }

    #endregion Communication

    #region Device input and output

    /// <summary>
    /// Instrument input: range, unit and the sensor settings the calibrator needs to source or
    /// read it. Unit, pressure type, probe, CJC mode and waveform are the interface's codes.
    /// </summary>
    public class DEVIN
    {
        public ushort wUnits;
        public ushort wPressureType;
        public ushort wProbe;
        public ushort wCjcMode;
        public ushort wWaveform;
        public ushort wChannel;
        public ushort wPowerSource;
        public float rLowerRange;
        public float rUpperRange;
        public float rCjcTemperature;
        public float rAmplitudeVolt;
        public float rSetPointDelay;
    }

    /// <summary>
    /// Instrument output, with the same fields as the input.
    /// </summary>
    public class DEVOUT : DEVIN
    {
    }

    #endregion Device input and output

    #region Relation

    public enum RELATIONTYPE
    {
        restLinear = 0,
        restFlow = 1,
        restHydrostatic = 2
    }

    /// <summary>
    /// Input to output relation. SqrtData is set only for restFlow.
    /// </summary>
    public class DEVRELATION
    {
        public RELATIONTYPE RelType;
        public RELDEF_SQRT SqrtData;
    }

    public class RELDEF_SQRT
    {
        public float rBreakPoint;
    }

    #endregion Relation

    #region Test and result

    public enum TESTTTYPE
    {
        restProportional = 0,
        restSwitch = 1,
        FCIR_XMTR = restProportional,
        FCIR_SWITCH = restSwitch
    }

    /// <summary>
    /// Test procedure: Test for proportional instruments, SwitchTest for switches.
    /// </summary>
    public class TEST
    {
        public TESTTTYPE TestType;
        public TEST_PROPORTIONAL Test;
        public TEST_SWITCH SwitchTest;
    }

    /// <summary>
    /// Test points are in percent of the input span.
    /// </summary>
    public class TEST_PROPORTIONAL
    {
        public float rMaxErrorLimit;
        public float rAdjustmentLimit;
        public float rTestPointTolerance;
        public ushort wCalReadInput;
        public ushort wCalMeasureOutput;
        public ushort wCalSourceInput;
        public ushort wPowerSource;
        public ushort wNumTestPoints;
        public float[] arTestPoint = new float[21];
    }

    public class TEST_SWITCH
    {
        public byte bTestReset;
        public float rDeadbandTolerance;
        public float rResetDeadband;
        public float rTripSetPoint;
        public float rTripTolerance;
        public float rRampTime;
    }

    /// <summary>
    /// One recorded test: Results for proportional instruments, SwitchResults for switches. A
    /// phase that was not run has neither.
    /// </summary>
    public class RESULT
    {
        public TESTTTYPE ResultType;
        public RESULT_PROPORTIONAL Results;
        public RESULT_SWITCH SwitchResults;
    }

    /// <summary>
    /// Readings per test point; units are the interface's unit codes.
    /// </summary>
    public class RESULT_PROPORTIONAL
    {
        public int nNumberOfTestPoints;
        public double[] adInput = new double[21];
        public double[] adOutput = new double[21];
        public DateTime TestDate;
        public double dAmbientTemperature;
        public int nAmbientTemperatureUnits;
        public double dInputLowerRangeValue;
        public double dInputUpperRangeValue;
        public double dOutputLowerRangeValue;
        public double dOutputUpperRangeValue;
        public int nInputRangeUnits;
        public int nOutputRangeUnits;
    }

    public class RESULT_SWITCH
    {
        public float rTripPoint;
        public float rResetPoint;
        public byte bResetTested;
        public DateTime TestDate;
    }

    #endregion Test and result

    #region Driver object

    /// <summary>
    /// The calibrator driver object created from its class registration.
    /// </summary>
    public interface IFciCalibrator
    {
        RETVAL Open(int port, ref int caps, out STATUS status);
        RETVAL GetId(out string manufacturer, out string model, out string serial, out STATUS status);
        RETVAL Close(out STATUS status);
        RETVAL SetDateAndTime(out STATUS status);
        RETVAL SetTempStandard(TEMPERATURESTD temperatureStd, out STATUS status);
        RETVAL ClearMemory(out STATUS status);
        RETVAL ValidateTag(COMMDEF commDef, DEVIN inputDef, DEVOUT outputDef, DEVRELATION relationDef, TEST testDef, out STATUS status);
        RETVAL StartDownloading(string sessionName, out STATUS status);
        RETVAL DownloadTag(string tag, string serial, COMMDEF commDef, DEVIN inputDef, DEVOUT outputDef, DEVRELATION relationDef, TEST testDef,
                           string setupInstructions, string cleanupInstructions, out string location, out STATUS status);
        RETVAL FinishDownloading(out STATUS status);
        RETVAL StartUploading(out STATUS status);
        RETVAL UploadNextTag(out string location, out string tag, out string serial, out string technician, out string serviceNote,
                             out TEMPERATURESTD temperatureStd, out COMMDEF commDef, out RESULT asFound, out RESULT asLeft, out STATUS status);
        RETVAL FinishUploading(out STATUS status);
        RETVAL DriverProperties(out STATUS status);
        RETVAL Properties(out STATUS status);
    }

    /// <summary>
    /// Holds the interfaces of the created driver object.
    /// </summary>
    public class calib_interfaces
    {
        public IFciCalibrator Driver;
    }

    #endregion Driver object
}
