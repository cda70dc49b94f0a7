/*
 * Numbers each request a producer serves and its reply. The value travels in
 * MessageMetadata.ClientMethod under protobuf tag 5, so the numbers are part of the wire format.
 * Every request has an even value from 2 to 84, and its reply is the next odd value:
 * GetCalibratorFile is 54 and GetCalibratorFile_cb is 55. The 42 requests match the methods of
 * IProducerClientController by name.
 */
namespace Vellelia.CWSI.Domain.CommonApi
{
    /// <summary>
    /// Requests a producer serves. Each request's reply is the member of the same name with the
    /// suffix _cb.
    /// </summary>
    public enum ClientMethod
    {
        /// <summary>
        /// Zero is the enum's default, so a header built without setting ClientMethod, or read
        /// without tag 5, holds Empty.
        /// </summary>
        Empty = 0,

        /// <summary>Header-only reply to a request that could not be handled.</summary>
        ClientError = 1,

        /// <summary>
        /// From here to the last member the even-request, odd-reply rule holds. A new request
        /// should be appended as the next pair after 85; inserting it would shift later numbers and
        /// break peers on the old numbering.
        /// </summary>
        GetClientInfo = 2,
        GetClientInfo_cb = 3,

        SetApiVersion = 4,
        SetApiVersion_cb = 5,

        GetCalibratorInfoList = 6,
        GetCalibratorInfoList_cb = 7,

        GetCalibratorInfo = 8,
        GetCalibratorInfo_cb = 9,

        ReserveCalibrator = 10,
        ReserveCalibrator_cb = 11,

        ReleaseCalibrator = 12,
        ReleaseCalibrator_cb = 13,

        GetCalibratorSettings = 14,
        GetCalibratorSettings_cb = 15,

        UpdateCalibratorSettings = 16,
        UpdateCalibratorSettings_cb = 17,

        SetCalibratorCommunication = 18,
        SetCalibratorCommunication_cb = 19,

        GetCalibratorCommunication = 20,
        GetCalibratorCommunication_cb = 21,

        GetCalibratorInstrumentList = 22,
        GetCalibratorInstrumentList_cb = 23,

        AddCalibratorInstrument = 24,
        AddCalibratorInstrument_cb = 25,

        DeleteAllCalibratorInstruments = 26,
        DeleteAllCalibratorInstruments_cb = 27,

        GetCalibratorInstrument = 28,
        GetCalibratorInstrument_cb = 29,

        UpdateCalibratorInstrument = 30,
        UpdateCalibratorInstrument_cb = 31,

        DeleteCalibratorInstrument = 32,
        DeleteCalibratorInstrument_cb = 33,

        DoesCalibratorInstrumentExist = 34,
        DoesCalibratorInstrumentExist_cb = 35,

        DoesCalibratorInstrumentWithResultExist = 36,
        DoesCalibratorInstrumentWithResultExist_cb = 37,

        RefreshCalibratorInstrumentList = 38,
        RefreshCalibratorInstrumentList_cb = 39,

        GetCalibratorResultList = 40,
        GetCalibratorResultList_cb = 41,

        GetCalibratorResult = 42,
        GetCalibratorResult_cb = 43,

        DeleteCalibratorResult = 44,
        DeleteCalibratorResult_cb = 45,

        GetCalibratorData = 46,
        GetCalibratorData_cb = 47,

        AddCalibratorData = 48,
        AddCalibratorData_cb = 49,

        DeleteCalibratorData = 50,
        DeleteCalibratorData_cb = 51,

        GetCalibratorFileList = 52,
        GetCalibratorFileList_cb = 53,

        GetCalibratorFile = 54,
        GetCalibratorFile_cb = 55,

        AddCalibratorFile = 56,
        AddCalibratorFile_cb = 57,

        DeleteCalibratorFile = 58,
        DeleteCalibratorFile_cb = 59,

        GetCalibratorUserList = 60,
        GetCalibratorUserList_cb = 61,

        GetCalibratorUser = 62,
        GetCalibratorUser_cb = 63,

        AddCalibratorUser = 64,
        AddCalibratorUser_cb = 65,

        UpdateCalibratorUserList = 66,
        UpdateCalibratorUserList_cb = 67,

        DeleteCalibratorUser = 68,
        DeleteCalibratorUser_cb = 69,

        SetCalibratorDatabaseInfo = 70,
        SetCalibratorDatabaseInfo_cb = 71,

        GetCalibratorReferenceList = 72,
        GetCalibratorReferenceList_cb = 73,

        GetCalibratorReference = 74,
        GetCalibratorReference_cb = 75,

        AddCalibratorReference = 76,
        AddCalibratorReference_cb = 77,

        UpdateCalibratorReference = 78,
        UpdateCalibratorReference_cb = 79,

        UpdateCalibratorReferenceList = 80,
        UpdateCalibratorReferenceList_cb = 81,

        DeleteCalibratorReference = 82,
        DeleteCalibratorReference_cb = 83,

        DeleteCalibratorReferenceList = 84,
        /// <summary>
        /// The last reply; 85 is the highest value in use.
        /// </summary>
        DeleteCalibratorReferenceList_cb = 85
    }
}
