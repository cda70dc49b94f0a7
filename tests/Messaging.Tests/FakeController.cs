/*
 * Answers the producer's requests for the messaging tests. Only GetClientInfo and
 * ReserveCalibrator answer, and each records the source guid, plus the calibrator id for a
 * reservation, so a test can check what reached it. GetClientInfo returns OK with fixed info.
 * ReserveCalibrator returns BadRequest with a message for any id. Every other member throws
 * NotImplementedException, so routing any other method here produces an exception instead of a
 * response.
 */
namespace Messaging.Tests
{
    using System;

    using Vellelia.CWSI.Clients.Producer.Interfaces;
    using Vellelia.CWSI.Domain.ClientApi;
    using Vellelia.CWSI.Domain.ClientApi.Entities;
    using Vellelia.CWSI.Domain.ClientApi.Interfaces;
    using Vellelia.CWSI.Domain.CommonApi.Entities;

    using File = Vellelia.CWSI.Domain.ClientApi.Entities.File;

    /// <summary>
    /// Application side of the producer under test: answers client info and reservations, and
    /// fails every other request with an exception.
    /// </summary>
    internal class FakeController : IProducerClientController
    {
        /// <summary>
        /// Guid.Empty until either answering method runs, then overwritten by each call.
        /// </summary>
        public Guid LastSource { get; private set; }

        /// <summary>
        /// Null until ReserveCalibrator runs. GetClientInfo leaves it unchanged.
        /// </summary>
        public string LastCalibratorId { get; private set; }

        public ICWSIResponse<ClientInfo> GetClientInfo(Guid sourceGuid)
        {
            LastSource = sourceGuid;
            // The fixed name and version let a test compare the decoded reply field by field.
            var info = new ClientInfo { Name = "test client", Version = "1.2" };
            // The info carries exactly one port, serial COM3.
            info.Ports.Add(new Port { Serial = "COM3" });
            return new CWSIResponse<ClientInfo>(new Status { Code = HttpStatusCode.OK }, info);
        }

        public ICWSIResponse ReserveCalibrator(string calibratorId, Guid sourceGuid)
        {
            LastSource = sourceGuid;
            LastCalibratorId = calibratorId;
            // The caller and id are recorded before answering. The refusal carries both an error
            // code and a message text, so a test can check that both travel back.
            return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Reserved by another client." });
        }

        /// <summary>
        /// From here on no member answers: each throws NotImplementedException as soon as it is
        /// called.
        /// </summary>
        public ICWSIResponse<CalibratorInfo> GetCalibratorInfo(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<InstrumentCollectionItem> AddCalibratorInstrument(Instrument instrument, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse AddCalibratorData(Data data, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<FileCollectionItem> AddCalibratorFile(File file, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse DeleteAllCalibratorInstruments(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse DeleteCalibratorData(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse DeleteCalibratorFile(string calibratorId, string fileId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<Instrument> DoesCalibratorInstrumentExist(Instrument instrument, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse RefreshCalibratorInstrumentList(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<UserCollection> GetCalibratorUserList(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<User> GetCalibratorUser(string calibratorId, string userId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse AddCalibratorUser(User user, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse UpdateCalibratorUserList(UserCollection userCollection, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse DeleteCalibratorUser(string calibratorId, string userId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse DoesCalibratorInstrumentWithResultExist(Instrument instrument, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse SetCalibratorDatabaseInfo(DatabaseInfo databaseInfo, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<ReferenceCollection> GetCalibratorReferenceList(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<Reference> GetCalibratorReference(string calibratorId, string referenceId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse AddCalibratorReference(Reference reference, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse UpdateCalibratorReference(Reference reference, string calibratorId, string referenceId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse UpdateCalibratorReferenceList(ReferenceCollection referenceCollection, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse DeleteCalibratorReference(string calibratorId, string referenceId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse DeleteCalibratorReferenceList(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse DeleteCalibratorInstrument(string calibratorId, string instrumentId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse DeleteCalibratorResult(string calibratorId, string resultId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<Data> GetCalibratorData(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<File> GetCalibratorFile(string calibratorId, string fileId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<FileCollection> GetCalibratorFileList(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        /// <summary>
        /// Takes only the source guid, with no calibrator id, and throws like the rest.
        /// </summary>
        public ICWSIResponse<CalibratorInfoCollection> GetCalibratorInfoList(Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<Instrument> GetCalibratorInstrument(string calibratorId, string instrumentId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<InstrumentCollection> GetCalibratorInstrumentList(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<Result> GetCalibratorResult(string calibratorId, string resultId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<ResultCollection> GetCalibratorResultList(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<Settings> GetCalibratorSettings(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        /// <summary>
        /// ReleaseCalibrator throws too, so a reservation made here cannot be released through this
        /// controller.
        /// </summary>
        public ICWSIResponse ReleaseCalibrator(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        /// <summary>
        /// SetApiVersion throws as well, so no test can set the API version through this
        /// controller.
        /// </summary>
        public ICWSIResponse SetApiVersion(ApiVersionInfo apiVersionInfo, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse UpdateCalibratorInstrument(Instrument instrument, string calibratorId, string instrumentId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse UpdateCalibratorSettings(Settings settings, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        public ICWSIResponse<Communication> GetCalibratorCommunication(string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
        /// <summary>
        /// The last unanswered member. Reading and writing calibrator communication both throw.
        /// </summary>
        public ICWSIResponse SetCalibratorCommunication(Communication communication, string calibratorId, Guid sourceGuid) => throw new NotImplementedException();
    }
}
