using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BxCommonInterface
{
    /// <summary>
    /// A calibration result: the instrument as calibrated and its repeats.
    /// </summary>
    public class Result
    {
        public Instrument Instrument { get; set; }

        public List<Repeat> Repeats { get; set; } = new List<Repeat>();

        public byte[] InstrumentKey { get; set; }
    }

    /// <summary>
    /// One as-found or as-left run of a calibration.
    /// </summary>
    [XmlInclude(typeof(CheckListRepeat))]
    public class Repeat
    {
        public enum Phases
        {
            AsFound = 0,
            AsLeft = 1,
        }

        public string CalibratedBy;

        public string CalibratedByID { get; set; }

        public DateTime CalibrationDate { get; set; }

        public string CalibrationTimeZone { get; set; }

        public bool CalibrationTimeIsDaylightSavingTime { get; set; }

        public TimeSpan CalibrationTimeUTCOffset { get; set; }

        public int TaskTime { get; set; }

        public string Note { get; set; }

        public Phases Phase { get; set; }

        public Value DeviceTemperature { get; set; }

        public Value EnvironmentHumidity { get; set; }

        public Value EnvironmentPressure { get; set; }

        public Value EnvironmentTemperature { get; set; }

        public Value EnvironmentTemperature2 { get; set; }

        public Value InputModuleTemperature { get; set; }

        public Value OutputModuleTemperature { get; set; }

        public Value InputRJTemperature { get; set; }

        public Value OutputRJTemperature { get; set; }

        public List<ResultPointBase> Points { get; set; } = new List<ResultPointBase>();

        public List<UserDefinedFieldBase> UserDefinedFields { get; set; } = new List<UserDefinedFieldBase>();
    }

    [XmlInclude(typeof(ResultPointXmtr))]
    [XmlInclude(typeof(ResultPointSwitch))]
    public abstract class ResultPointBase
    {
        public string Remark { get; set; }
    }

    /// <summary>
    /// A measured point of a transmitter, with the calibrators that read it.
    /// </summary>
    public class ResultPointXmtr : ResultPointBase
    {
        public Value InputValue { get; set; }

        public Value OutputValue { get; set; }

        public List<Calibrator> InputCalibrator { get; set; } = new List<Calibrator>();

        public List<Calibrator> OutputCalibrator { get; set; } = new List<Calibrator>();

        public bool InputValueIsUnstable { get; set; }

        public bool OutputValueIsUnstable { get; set; }

        public int InputValueStatus { get; set; }

        public int OutputValueStatus { get; set; }
    }

    /// <summary>
    /// A measured set and reset point of a switch.
    /// </summary>
    public class ResultPointSwitch : ResultPointBase
    {
        public Value SetValue { get; set; }

        public Value ResetValue { get; set; }

        public List<Calibrator> SetCalibrator { get; set; } = new List<Calibrator>();

        public List<Calibrator> ResetCalibrator { get; set; } = new List<Calibrator>();

        public bool SetValueIsUnstable { get; set; }

        public bool ResetValueIsUnstable { get; set; }

        public int SetValueStatus { get; set; }

        public int ResetValueStatus { get; set; }
    }

    /// <summary>
    /// One instrument version or result in a calibrator's list.
    /// </summary>
    public class ResultListItem
    {
        public ResultListItem(string positionID, string deviceID, int asFoundCount, int asLeftCount, DateTime time, string path, byte[] key, byte[] originalInstrumentKey)
            : this(positionID, deviceID, null, asFoundCount, asLeftCount, time, path, key, originalInstrumentKey)
        {
        }

        public ResultListItem(string positionID, string deviceID, string functionName, int asFoundCount, int asLeftCount, DateTime time, string path, byte[] key, byte[] originalInstrumentKey)
        {
            PositionID = positionID;
            DeviceID = deviceID;
            FunctionName = functionName;
            AsFoundCount = asFoundCount;
            AsLeftCount = asLeftCount;
            Time = time;
            Path = path;
            Key = key;
            OriginalInstrumentKey = originalInstrumentKey;
        }

        public ResultListItem(string positionID, string deviceID, string functionName, DateTime time, PassedFailedStatuses status, List<RepeatListItem> repeats, string path, byte[] key, byte[] originalInstrumentKey)
        {
            PositionID = positionID;
            DeviceID = deviceID;
            FunctionName = functionName;
            Time = time;
            Status = status;
            Repeats = repeats;
            Path = path;
            Key = key;
            OriginalInstrumentKey = originalInstrumentKey;
        }

        public string PositionID { get; private set; }

        public string DeviceID { get; private set; }

        public string FunctionName { get; private set; }

        public int AsFoundCount { get; private set; }

        public int AsLeftCount { get; private set; }

        public DateTime Time { get; private set; }

        public PassedFailedStatuses Status { get; private set; }

        public List<RepeatListItem> Repeats { get; private set; }

        /// <summary>
        /// Where the item is stored in the calibrator.
        /// </summary>
        public string Path { get; set; }

        public byte[] Key { get; set; }

        /// <summary>
        /// Key of the first version of the instrument; all its versions share it.
        /// </summary>
        public byte[] OriginalInstrumentKey { get; set; }

        public InstrumentVersion InstrumentVersion { get; set; }

        /// <summary>
        /// Plant path shown to the user, its levels joined by PositionPathSeparator.
        /// </summary>
        public string PositionPath { get; set; }

        public char PositionPathSeparator { get; set; }

        /// <summary>
        /// Text naming the instrument: position, device and function.
        /// </summary>
        public string GetFrendlyID()
        {
            return string.Join(" / ", PositionID, DeviceID, FunctionName);
        }
    }

    /// <summary>
    /// One repeat of a listed result.
    /// </summary>
    public class RepeatListItem
    {
        public RepeatListItem(PassedFailedStatuses status, Repeat.Phases phase, DateTime time)
        {
            Status = status;
            Phase = phase;
            Time = time;
        }

        public PassedFailedStatuses Status { get; private set; }

        public Repeat.Phases Phase { get; private set; }

        public DateTime Time { get; private set; }
    }

    /// <summary>
    /// Version number of an instrument in a calibrator, and whether it is the current one.
    /// </summary>
    public class InstrumentVersion
    {
        private readonly bool _isCurrent;

        public InstrumentVersion(int version, bool isCurrent)
        {
            Version = version;
            _isCurrent = isCurrent;
        }

        public int Version { get; private set; }

        public bool IsCurrent()
        {
            return _isCurrent;
        }
    }
}
