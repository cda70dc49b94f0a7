using System;
using System.Collections.Generic;

namespace BxCommonInterface
{
    /// <summary>
    /// Entry point of a calibrator driver: lists the calibrators it can reach and describes itself.
    /// </summary>
    public interface IDriver
    {
        /// <summary>
        /// Lists the calibrators that are connected now.
        /// </summary>
        CalibratorListItem[] ListDevicesOnLine();

        /// <summary>
        /// Gets the driver's description.
        /// </summary>
        DriverInfo GetDriverInfo();

        /// <summary>
        /// Gets the FCINTF property dialogs of the driver, or null when it has none.
        /// </summary>
        IFcIntF GetIFcIntF();
    }

    /// <summary>
    /// Connection to one calibrator.
    /// </summary>
    public interface ICalibrator
    {
        void Open(CalibratorListItem calibrator, ICallback callback);

        void Open(CalibratorListItem calibrator, ICallback callback, int comPort);

        void Close();

        bool IsConnected();

        void SetDateAndTime();

        void SetDateTime(DateTime dateTime);

        DateTime GetDatetime();

        Calibrator GetCalibratorInfo();

        void SetTemperatureScaling(TemperatureScales scale);
    }

    /// <summary>
    /// Sending instruments to a calibrator.
    /// </summary>
    public interface ICalibratorDownload
    {
        byte[] DownloadInstrument(Instrument instrument);

        byte[] DownloadInstrument(Instrument instrument, out ResultListItem resultListItem);

        Instrument IfInstrumentExistsInCalibrator(Instrument instrument);

        Instrument IfInstrumentExistsInCalibrator(Instrument instrument, out ResultListItem resultListItem);

        bool InstrumentHasResults(Instrument instrument);

        void RemoveInstrument(ResultListItem resultListItem);

        void RemoveInstrument(Instrument instrument);

        void UpdateInstrument(Instrument instrument, ResultListItem resultListItem);

        void UpdateInstrumentListInCalibrator();

        Instrument[] GetInstrumentList();

        bool CalibratorMemoryIsFull();
    }

    /// <summary>
    /// Reading calibration results from a calibrator.
    /// </summary>
    public interface ICalibratorUpload
    {
        ResultListItem[] GetResultsList();

        ResultListItem[] GetResultsList(char plantPathSeparator);

        Result UploadResult(ResultListItem resultListItem);

        Result UploadResult(ResultListItem resultListItem, char plantPathSeparator);

        void RemoveResult(ResultListItem resultListItem, bool removeAlsoInstrument);
    }

    /// <summary>
    /// Database settings of a calibrator.
    /// </summary>
    public interface IDatabase
    {
        void SetDatabaseInfo(Database database);
    }

    /// <summary>
    /// Users stored in a calibrator.
    /// </summary>
    public interface IUsers
    {
        IEnumerable<User> GetUserList();

        void AddUser(User user);

        void UpdateUser(User user);

        void RemoveUser(User user);

        void UpdateUserList(IEnumerable<User> users);
    }

    /// <summary>
    /// Files stored in a calibrator.
    /// </summary>
    public interface IFiles
    {
        string[] GetFileList();

        byte[] GetFileData(string fileName);

        void SetFileData(string fileName, byte[] data);

        void RemoveFile(string fileName);
    }

    /// <summary>
    /// Reference modules stored in a calibrator.
    /// </summary>
    public interface IReferences
    {
        IEnumerable<Module> GetReferenceList();

        void AddReference(Module reference);

        void UpdateReference(Module reference);

        void RemoveReference(Module reference);

        void UpdateReferenceList(IEnumerable<Module> references);
    }

    /// <summary>
    /// Property dialogs of the FCINTF driver.
    /// </summary>
    public interface IFcIntF
    {
        void Properties();

        void DriverProperties();
    }

    /// <summary>
    /// Host services handed to a driver on Open: a key/value store the driver may keep its own data in.
    /// </summary>
    public interface ICallback
    {
        string GetUserDefinedData(string key);

        void SetUserDefinedData(string key, string value);

        bool RemoveUserDefinedData(string key);

        string[] GetUserDefinedKeys();
    }
}
