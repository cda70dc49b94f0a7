/*
 * Defines the calls a producer application answers: one method for each request member of
 * ClientMethod, with the same name, 42 in all. Each method takes the request's payload, the ids of
 * the objects it concerns and the consumer's Guid. The ids are calibrator, instrument, file, user,
 * reference or result, and match the id fields of MessageMetadata. Each returns an ICWSIResponse
 * whose Status reports the outcome. Methods that fetch or create an object use ICWSIResponse<T>
 * and put that object in DtoResult; the rest return the Status alone.
 */
namespace Vellelia.CWSI.Clients.Producer.Interfaces
{
    using System;

    using Vellelia.CWSI.Domain.ClientApi.Entities;
    using Vellelia.CWSI.Domain.ClientApi.Interfaces;

    using File = Vellelia.CWSI.Domain.ClientApi.Entities.File;

    /// <summary>
    /// The application side of a producer: one call per server request. The sourceGuid is the
    /// consumer that sent the request.
    /// </summary>
    public interface IProducerClientController
    {
        ICWSIResponse<ClientInfo> GetClientInfo(Guid sourceGuid);

        ICWSIResponse<CalibratorInfo> GetCalibratorInfo(string calibratorId, Guid sourceGuid);

        /// <summary>
        /// Returns an InstrumentCollectionItem, the same row shape that GetCalibratorInstrumentList
        /// returns, rather than the full Instrument that was sent.
        /// </summary>
        ICWSIResponse<InstrumentCollectionItem> AddCalibratorInstrument(Instrument instrument, string calibratorId, Guid sourceGuid);

        ICWSIResponse AddCalibratorData(Data data, string calibratorId, Guid sourceGuid);

        /// <summary>
        /// Replies with a FileCollectionItem, which carries only the FileId of the stored file.
        /// </summary>
        ICWSIResponse<FileCollectionItem> AddCalibratorFile(File file, string calibratorId, Guid sourceGuid);

        ICWSIResponse DeleteAllCalibratorInstruments(string calibratorId, Guid sourceGuid);

        ICWSIResponse DeleteCalibratorData(string calibratorId, Guid sourceGuid);

        ICWSIResponse DeleteCalibratorFile(string calibratorId, string fileId, Guid sourceGuid);

        /// <summary>
        /// Returns an Instrument with its answer. The sibling
        /// DoesCalibratorInstrumentWithResultExist returns no DTO, so that one can answer only
        /// through its Status.
        /// </summary>
        ICWSIResponse<Instrument> DoesCalibratorInstrumentExist(Instrument instrument, string calibratorId, Guid sourceGuid);

        ICWSIResponse RefreshCalibratorInstrumentList(string calibratorId, Guid sourceGuid);

        ICWSIResponse<UserCollection> GetCalibratorUserList(string calibratorId, Guid sourceGuid);

        ICWSIResponse<User> GetCalibratorUser(string calibratorId, string userId, Guid sourceGuid);

        ICWSIResponse AddCalibratorUser(User user, string calibratorId, Guid sourceGuid);

        ICWSIResponse UpdateCalibratorUserList(UserCollection userCollection, string calibratorId, Guid sourceGuid);

        ICWSIResponse DeleteCalibratorUser(string calibratorId, string userId, Guid sourceGuid);

        ICWSIResponse DoesCalibratorInstrumentWithResultExist(Instrument instrument, string calibratorId, Guid sourceGuid);

        ICWSIResponse SetCalibratorDatabaseInfo(DatabaseInfo databaseInfo, string calibratorId, Guid sourceGuid);

        ICWSIResponse<ReferenceCollection> GetCalibratorReferenceList(string calibratorId, Guid sourceGuid);

        ICWSIResponse<Reference> GetCalibratorReference(string calibratorId, string referenceId, Guid sourceGuid);

        ICWSIResponse AddCalibratorReference(Reference reference, string calibratorId, Guid sourceGuid);

        /// <summary>
        /// Takes both a Reference, which has its own ReferenceId, and a separate referenceId.
        /// UpdateCalibratorInstrument has the same shape with instrumentId.
        /// </summary>
        ICWSIResponse UpdateCalibratorReference(Reference reference, string calibratorId, string referenceId, Guid sourceGuid);

        /// <summary>
        /// Its payload is a ReferenceCollection of full Reference objects, the same shape
        /// GetCalibratorReferenceList returns.
        /// </summary>
        ICWSIResponse UpdateCalibratorReferenceList(ReferenceCollection referenceCollection, string calibratorId, Guid sourceGuid);

        ICWSIResponse DeleteCalibratorReference(string calibratorId, string referenceId, Guid sourceGuid);

        ICWSIResponse DeleteCalibratorReferenceList(string calibratorId, Guid sourceGuid);

        ICWSIResponse DeleteCalibratorInstrument(string calibratorId, string instrumentId, Guid sourceGuid);

        ICWSIResponse DeleteCalibratorResult(string calibratorId, string resultId, Guid sourceGuid);

        ICWSIResponse<Data> GetCalibratorData(string calibratorId, Guid sourceGuid);

        ICWSIResponse<File> GetCalibratorFile(string calibratorId, string fileId, Guid sourceGuid);

        ICWSIResponse<FileCollection> GetCalibratorFileList(string calibratorId, Guid sourceGuid);

        /// <summary>
        /// With GetClientInfo and SetApiVersion, one of only three calls without a calibratorId;
        /// its rows are CalibratorInfoCollectionItem objects.
        /// </summary>
        ICWSIResponse<CalibratorInfoCollection> GetCalibratorInfoList(Guid sourceGuid);

        ICWSIResponse<Instrument> GetCalibratorInstrument(string calibratorId, string instrumentId, Guid sourceGuid);

        ICWSIResponse<InstrumentCollection> GetCalibratorInstrumentList(string calibratorId, Guid sourceGuid);

        ICWSIResponse<Result> GetCalibratorResult(string calibratorId, string resultId, Guid sourceGuid);

        /// <summary>
        /// List rows carry only a ResultId; GetCalibratorResult returns the full Result with its
        /// XML.
        /// </summary>
        ICWSIResponse<ResultCollection> GetCalibratorResultList(string calibratorId, Guid sourceGuid);

        ICWSIResponse<Settings> GetCalibratorSettings(string calibratorId, Guid sourceGuid);

        ICWSIResponse ReleaseCalibrator(string calibratorId, Guid sourceGuid);

        ICWSIResponse ReserveCalibrator(string calibratorId, Guid sourceGuid);

        ICWSIResponse SetApiVersion(ApiVersionInfo apiVersionInfo, Guid sourceGuid);

        ICWSIResponse UpdateCalibratorInstrument(Instrument instrument, string calibratorId, string instrumentId, Guid sourceGuid);

        ICWSIResponse UpdateCalibratorSettings(Settings settings, string calibratorId, Guid sourceGuid);

        ICWSIResponse<Communication> GetCalibratorCommunication(string calibratorId, Guid sourceGuid);

        ICWSIResponse SetCalibratorCommunication(Communication communication, string calibratorId, Guid sourceGuid);
    }
}
