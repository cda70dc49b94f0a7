using System.Collections.Generic;
using System.Xml.Serialization;

namespace BxCommonInterface
{
    /// <summary>
    /// A position and device to be calibrated. The whole graph can be stored with XmlSerializer.
    /// </summary>
    [XmlInclude(typeof(InstrumentXmtr))]
    [XmlInclude(typeof(InstrumentSwitch))]
    public class Instrument
    {
        public string DatabaseKeyID { get; set; }

        public string PositionID { get; set; }

        public string PositionName { get; set; }

        public string PositionLocation { get; set; }

        public string PositionPath { get; set; }

        public char PositionPathSeparator { get; set; }

        public string PositionWorkorder { get; set; }

        public string DeviceID { get; set; }

        public string DeviceSerialNumber { get; set; }

        public string DeviceModel { get; set; }

        public string DeviceModelManufacturer { get; set; }

        public string SensorSerialNumber { get; set; }

        public string FunctionName { get; set; }

        public int FunctionNumber { get; set; }

        public string ChannelName { get; set; }

        public UserDefinedFieldList UserDefinedResultFields { get; set; }

        public RequireResultsNotes RequireResultsNotes { get; set; }
    }

    /// <summary>
    /// A transmitter: an input range turned into an output range by a transfer function.
    /// </summary>
    public class InstrumentXmtr : Instrument
    {
        public InstrumentXmtr()
        {
            CalibrationProcedure = new ProcedureXmtr();
        }

        public ProcedureXmtr CalibrationProcedure { get; set; }

        public IOBlockBase Input { get; set; }

        public IOBlockBase Output { get; set; }

        public TransferFunction TransferFunction { get; set; }
    }

    /// <summary>
    /// A switch: an input range that sets or resets a state.
    /// </summary>
    public class InstrumentSwitch : Instrument
    {
        public InstrumentSwitch()
        {
            CalibrationProcedure = new ProcedureSwitch();
        }

        public ProcedureSwitch CalibrationProcedure { get; set; }

        public IOBlockBase Input { get; set; }

        public IOBlockState Output { get; set; }
    }

    /// <summary>
    /// User-defined result fields of an instrument or repeat.
    /// </summary>
    public class UserDefinedFieldList : List<UserDefinedFieldBase>
    {
    }

    [XmlInclude(typeof(UserDefinedFieldBoolean))]
    [XmlInclude(typeof(UserDefinedFieldText))]
    public abstract class UserDefinedFieldBase
    {
        public int Number { get; set; }

        public string Label { get; set; }
    }

    public class UserDefinedFieldBoolean : UserDefinedFieldBase
    {
        public bool Value { get; set; }
    }

    public class UserDefinedFieldText : UserDefinedFieldBase
    {
        public string Value { get; set; }
    }
}
