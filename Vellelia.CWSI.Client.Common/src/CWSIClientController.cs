using System;
using Vellelia.CWSI.Clients.Producer.Interfaces;
using Vellelia.CWSI.Domain.ClientApi;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Client.CommonInterface;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using File = Vellelia.CWSI.Domain.ClientApi.Entities.File;

namespace Vellelia.CWSI.Client.Common
{
    /// <summary>
    /// Every device call follows one order: reject missing input with BadRequest, resolve the
    /// device through the handler, then check that the device offers the needed sub-area before
    /// delegating. A failed step returns a status object rather than throwing, and the response
    /// comes from the first step that fails.
    /// </summary>
    public class CWSIClientController : IProducerClientController
    {
        private readonly ICommonInterfaceHandler _handler;

        /// <summary>
        /// The handler is the only source of devices and the only state this controller keeps, so a
        /// null handler is refused at construction rather than left to fail on the first request.
        /// </summary>
        public CWSIClientController(ICommonInterfaceHandler handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            _handler = handler;
        }

        /// <summary>
        /// The source GUID is not passed on here; client info does not depend on which source asks.
        /// </summary>
        public ICWSIResponse<ClientInfo> GetClientInfo(Guid sourceGuid)
        {
            // This call needs no device, so it never goes through the per-device lookup or its
            // error paths.
            return _handler.GetClientInfo();
        }

        public ICWSIResponse<CalibratorInfo> GetCalibratorInfo(string calibratorId, Guid sourceGuid)
        {
            // The handler answers with both a status and a possibly null device; when the device
            // is null, its status is passed through unchanged so the caller sees the handler's
            // reason, not one made up here.
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<CalibratorInfo>(controllerResult.Status, null);
            }
            // Calibrator info comes from the device object itself, so once the lookup succeeds no
            // feature check is needed.
            return controllerResult.DtoResult.GetCalibratorInfo();
        }

        public ICWSIResponse<InstrumentCollectionItem> AddCalibratorInstrument(Instrument instrument, string calibratorId,
                                                                               Guid sourceGuid)
        {
            if (instrument == null)
            {
                return new CWSIResponse<InstrumentCollectionItem>(new Status { Code = HttpStatusCode.BadRequest, Message = "Instrument cannot be null." }, null);
            }
            // Input is checked before the device lookup, so a bad request never costs a device
            // lookup and always reports BadRequest even when the device id is also wrong.
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<InstrumentCollectionItem>(controllerResult.Status, null);
            }
            // A null sub-area means this device does not offer that feature. The answer is
            // MethodNotAllowed rather than NotFound, so callers can tell an unsupported feature
            // from an unknown device.
            var instruments = controllerResult.DtoResult.Instruments;
            if (instruments == null)
            {
                return new CWSIResponse<InstrumentCollectionItem>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Instrument access not supported." }, null);
            }

            // The store builds the collection item that is returned for the new instrument.
            return instruments.AddInstrument(instrument);
        }

        public ICWSIResponse AddCalibratorData(Data data, string calibratorId, Guid sourceGuid)
        {
            if (data == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Data cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var dataRepository = controllerResult.DtoResult.Data;
            if (dataRepository == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Calibrator data access not supported." });
            }

            // Data is written as a whole through SetData rather than added as an item, so this
            // call can replace what the device held.
            return dataRepository.SetData(data);
        }

        public ICWSIResponse<FileCollectionItem> AddCalibratorFile(File file, string calibratorId, Guid sourceGuid)
        {
            if (file == null)
            {
                return new CWSIResponse<FileCollectionItem>(new Status { Code = HttpStatusCode.BadRequest, Message = "File cannot be null." }, null);
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<FileCollectionItem>(controllerResult.Status, null);
            }
            var filesRepository = controllerResult.DtoResult.Files;
            if (filesRepository == null)
            {
                return new CWSIResponse<FileCollectionItem>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Calibrator file access not supported." }, null);
            }

            // The store builds the collection item that is returned for the new file.
            return filesRepository.AddFile(file);
        }

        public ICWSIResponse DeleteAllCalibratorInstruments(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var instruments = controllerResult.DtoResult.Instruments;
            if (instruments == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Instrument access not supported." });
            }

            // This removes every instrument on the device in one call; no instrument id is needed,
            // so only the device lookup and the feature check can fail here.
            return instruments.RemoveInstruments();
        }

        public ICWSIResponse DeleteCalibratorData(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var dataRepository = controllerResult.DtoResult.Data;
            if (dataRepository == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Calibrator data access not supported." });
            }

            // This clears all device data; like the other bulk removals it takes no id.
            return dataRepository.RemoveData();
        }

        public ICWSIResponse DeleteCalibratorFile(string calibratorId, string fileId, Guid sourceGuid)
        {
            // IsNullOrEmpty treats an empty file id the same as a missing one, so neither one
            // reaches the file store.
            if (string.IsNullOrEmpty(fileId))
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "File cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var filesRepository = controllerResult.DtoResult.Files;
            if (filesRepository == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Calibrator file access not supported." });
            }

            // The file is removed by id only; the null-and-empty check above guarantees the store
            // always gets a non-empty id.
            return filesRepository.RemoveFileById(fileId); 
        }

        public ICWSIResponse<Instrument> DoesCalibratorInstrumentExist(Instrument instrument, string calibratorId, Guid sourceGuid)
        {
            if (instrument == null)
            {
                return new CWSIResponse<Instrument>(new Status { Code = HttpStatusCode.BadRequest, Message = "Instrument cannot be null." }, null);
            }
            var controllerResult= _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<Instrument>(controllerResult.Status, null);
            }
            var instruments = controllerResult.DtoResult.Instruments;
            if (instruments == null)
            {
                return new CWSIResponse<Instrument>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Instrument access not supported." }, null);
            }

            // The typed response can carry the matching instrument as found by the store, not just
            // a yes or no.
            return instruments.DoesInstrumentExist(instrument);
        }

        public ICWSIResponse RefreshCalibratorInstrumentList(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var instruments = controllerResult.DtoResult.Instruments;
            if (instruments == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Instrument access not supported." });
            }

            // The refresh runs on the device's own instrument list and needs nothing from the
            // caller but the device id.
            return instruments.RefreshInstrumentListInCalibrator();
        }

        public ICWSIResponse<UserCollection> GetCalibratorUserList(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<UserCollection>(controllerResult.Status, null);
            }
            var userRepository = controllerResult.DtoResult.Users;
            if (userRepository == null)
            {
                return new CWSIResponse<UserCollection>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "User access not supported." }, null);
            }

            // The full user list is returned as one collection from the device's user store.
            return userRepository.GetUsers();
        }

        public ICWSIResponse<User> GetCalibratorUser(string calibratorId, string userId, Guid sourceGuid)
        {
            if (string.IsNullOrEmpty(userId))
            {
                return new CWSIResponse<User>(new Status { Code = HttpStatusCode.BadRequest, Message = "User ID cannot be null." }, null);
            }
            var controllerResult= _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<User>(controllerResult.Status, null);
            }
            var userRepository = controllerResult.DtoResult.Users;
            if (userRepository == null)
            {
                return new CWSIResponse<User>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "User access not supported." }, null);
            }

            // The id is known to be non-empty here, so the store only has to deal with ids it does
            // not know.
            return userRepository.GetUserById(userId);
        }

        public ICWSIResponse AddCalibratorUser(User user, string calibratorId, Guid sourceGuid)
        {
            if (user == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "User cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var userRepository = controllerResult.DtoResult.Users;
            if (userRepository == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "User access not supported." });
            }

            // The user goes to the device's user store only after the device and its user feature
            // are both confirmed.
            return userRepository.AddUser(user);
        }

        public ICWSIResponse UpdateCalibratorUserList(UserCollection userCollection, string calibratorId, Guid sourceGuid)
        {
            if (userCollection == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Users group cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var userRepository = controllerResult.DtoResult.Users;
            if (userRepository == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "User access not supported." });
            }

            // The whole user list is handed over in one call; the null check above keeps a missing
            // collection from reaching the store.
            return userRepository.UpdateUsers(userCollection);
        }

        public ICWSIResponse DeleteCalibratorUser(string calibratorId, string userId, Guid sourceGuid)
        {
            if (string.IsNullOrEmpty(userId))
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "User ID cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var userRepository = controllerResult.DtoResult.Users;
            if (userRepository == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "User access not supported." });
            }

            // The id is known to be non-empty here because of the check at the top of the method.
            return userRepository.DeleteUserById(userId);
        }

        public ICWSIResponse DoesCalibratorInstrumentWithResultExist(Instrument instrument, string calibratorId, Guid sourceGuid)
        {
            if (instrument == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Instrument cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var instruments = controllerResult.DtoResult.Instruments;
            if (instruments == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Instrument access not supported." });
            }

            // This checks for an instrument that also has a result; the answer comes only as a
            // status, with no payload.
            return instruments.DoesInstrumentWithResultExist(instrument);
        }

        public ICWSIResponse SetCalibratorDatabaseInfo(DatabaseInfo databaseInfo, string calibratorId, Guid sourceGuid)
        {
            if (databaseInfo == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "databaseInfo cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var databaseManager = controllerResult.DtoResult.DatabaseManager;
            if (databaseManager == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Database access not supported." });
            }

            // Database settings go through the device's database manager; a device without one
            // answers MethodNotAllowed instead.
            return databaseManager.SetDatabaseInfo(databaseInfo);
        }

        public ICWSIResponse<ReferenceCollection> GetCalibratorReferenceList(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<ReferenceCollection>(controllerResult.Status, null);
            }
            var referenceRepository = controllerResult.DtoResult.References;
            if (referenceRepository == null)
            {
                return new CWSIResponse<ReferenceCollection>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Reference access not supported." }, null);
            }

            // The full reference list is returned as one collection from the device's reference
            // store.
            return referenceRepository.GetReferences();
        }

        public ICWSIResponse<Reference> GetCalibratorReference(string calibratorId, string referenceId, Guid sourceGuid)
        {
            if (string.IsNullOrEmpty(referenceId))
            {
                return new CWSIResponse<Reference>(new Status { Code = HttpStatusCode.BadRequest, Message = "Reference ID cannot be null." }, null);
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<Reference>(controllerResult.Status, null);
            }
            var referenceRepository = controllerResult.DtoResult.References;
            if (referenceRepository == null)
            {
                return new CWSIResponse<Reference>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Reference access not supported." }, null);
            }

            // The id is known to be non-empty here because of the check at the top of the method.
            return referenceRepository.GetReferenceById(referenceId);
        }

        public ICWSIResponse AddCalibratorReference(Reference reference, string calibratorId, Guid sourceGuid)
        {
            if (reference == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Reference cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var referenceRepository = controllerResult.DtoResult.References;
            if (referenceRepository == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Reference access not supported." });
            }

            return referenceRepository.AddReference(reference);
        }

        public ICWSIResponse UpdateCalibratorReference(Reference reference, string calibratorId, string referenceId, Guid sourceGuid)
        {
            // The id is checked before the body, so a request missing both reports the id as the
            // problem.
            if (string.IsNullOrEmpty(referenceId))
            {
                // This early return carries a typed Reference response with no payload, which the
                // untyped return type of this method still accepts.
                return new CWSIResponse<Reference>(new Status { Code = HttpStatusCode.BadRequest, Message = "Reference ID cannot be null." }, null);
            }
            if (reference == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Reference cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var referenceRepository = controllerResult.DtoResult.References;
            if (referenceRepository == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Reference access not supported." });
            }

            // As with instruments, the route id and the body are handed over as given, and
            // matching them is left to the reference store.
            return referenceRepository.UpdateReference(referenceId, reference);
        }

        public ICWSIResponse UpdateCalibratorReferenceList(ReferenceCollection referenceCollection, string calibratorId, Guid sourceGuid)
        {
            if (referenceCollection == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Reference collection cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var referenceRepository = controllerResult.DtoResult.References;
            if (referenceRepository == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Reference access not supported." });
            }

            // The whole reference collection is handed over in one call, after the null check
            // above.
            return referenceRepository.UpdateReferences(referenceCollection);
        }

        public ICWSIResponse DeleteCalibratorReference(string calibratorId, string referenceId, Guid sourceGuid)
        {
            if (string.IsNullOrEmpty(referenceId))
            {
                // The typed responses with a null payload here still satisfy the untyped return
                // type; callers only see the status.
                return new CWSIResponse<Reference>(new Status { Code = HttpStatusCode.BadRequest, Message = "Reference ID cannot be null." }, null);
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<Reference>(controllerResult.Status, null);
            }
            var referenceRepository = controllerResult.DtoResult.References;
            if (referenceRepository == null)
            {
                return new CWSIResponse<Reference>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Reference access not supported." }, null);
            }

            return referenceRepository.DeleteReference(referenceId);
        }

        public ICWSIResponse DeleteCalibratorReferenceList(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            // On a lookup failure the handler's status is passed through unchanged, the same as in
            // the other delete calls.
            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<Reference>(controllerResult.Status, null);
            }
            var referenceRepository = controllerResult.DtoResult.References;
            if (referenceRepository == null)
            {
                return new CWSIResponse<Reference>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Reference access not supported." }, null);
            }

            // All references on the device are removed in one call, so no id check comes first.
            return referenceRepository.DeleteReferences();
        }

        public ICWSIResponse DeleteCalibratorInstrument(string calibratorId, string instrumentId, Guid sourceGuid)
        {
            if (string.IsNullOrEmpty(instrumentId))
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Instrument ID cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var instruments = controllerResult.DtoResult.Instruments;
            if (instruments == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Instrument access not supported." });
            }

            // The id is known to be non-empty here because of the check at the top of the method.
            return instruments.RemoveInstrumentById(instrumentId);
        }

        public ICWSIResponse DeleteCalibratorResult(string calibratorId, string resultId, Guid sourceGuid)
        {
            if (string.IsNullOrEmpty(resultId))
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Result ID cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var resultRepository = controllerResult.DtoResult.Results;
            if (resultRepository == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Result access not supported." });
            }

            // Results are reached through their own store; a device without one answers
            // MethodNotAllowed even if the id is valid.
            return resultRepository.RemoveResultById(resultId);
        }

        public ICWSIResponse<Data> GetCalibratorData(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<Data>(controllerResult.Status, null);
            }
            var dataRepository = controllerResult.DtoResult.Data;
            if (dataRepository == null)
            {
                return new CWSIResponse<Data>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Calibrator data access not supported." }, null);
            }

            // Data is read as a whole from the device's data store.
            return dataRepository.GetData();
        }

        public ICWSIResponse<File> GetCalibratorFile(string calibratorId, string fileId, Guid sourceGuid)
        {
            if (string.IsNullOrEmpty(fileId))
            {
                return new CWSIResponse<File>(new Status { Code = HttpStatusCode.BadRequest, Message = "File ID cannot be null." }, null);
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<File>(controllerResult.Status, null);
            }
            var filesRepository = controllerResult.DtoResult.Files;
            if (filesRepository == null)
            {
                return new CWSIResponse<File>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Calibrator file access not supported." }, null);
            }

            // The id is known to be non-empty here; the store alone decides whether the file
            // exists.
            return filesRepository.GetFileById(fileId);
        }

        public ICWSIResponse<FileCollection> GetCalibratorFileList(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<FileCollection>(controllerResult.Status, null);
            }
            var filesRepository = controllerResult.DtoResult.Files;
            if (filesRepository == null)
            {
                return new CWSIResponse<FileCollection>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Calibrator file access not supported." }, null);
            }

            // The full file list is returned as one collection from the device's file store.
            return filesRepository.GetFiles();
        }

        /// <summary>
        /// The list covers all devices known to the handler and uses no device id, so there is no
        /// lookup failure path.
        /// </summary>
        public ICWSIResponse<CalibratorInfoCollection> GetCalibratorInfoList(Guid sourceGuid)
        {
            // The source GUID is not passed to the handler here, so every source gets the same
            // list.
            return _handler.GetCalibrators();
        }

        public ICWSIResponse<Instrument> GetCalibratorInstrument(string calibratorId, string instrumentId, Guid sourceGuid)
        {
            if (string.IsNullOrEmpty(instrumentId))
            {
                return new CWSIResponse<Instrument>(new Status { Code = HttpStatusCode.BadRequest, Message = "Instrument ID cannot be null." }, null);
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<Instrument>(controllerResult.Status, null);
            }
            var instruments = controllerResult.DtoResult.Instruments;
            if (instruments == null)
            {
                return new CWSIResponse<Instrument>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Instrument access not supported." }, null);
            }

            // The id is known to be non-empty here; the store alone decides whether the instrument
            // exists.
            return instruments.GetInstrumentById(instrumentId);
        }

        public ICWSIResponse<InstrumentCollection> GetCalibratorInstrumentList(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<InstrumentCollection>(controllerResult.Status, null);
            }
            var instruments = controllerResult.DtoResult.Instruments;
            if (instruments == null)
            {
                return new CWSIResponse<InstrumentCollection>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Instrument access not supported." }, null);
            }

            // The full instrument list is returned as one collection from the device's instrument
            // store.
            return instruments.GetInstruments();
        }

        public ICWSIResponse<Result> GetCalibratorResult(string calibratorId, string resultId, Guid sourceGuid)
        {
            if (string.IsNullOrEmpty(resultId))
            {
                return new CWSIResponse<Result>(new Status { Code = HttpStatusCode.BadRequest, Message = "Result ID cannot be null." }, null);
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<Result>(controllerResult.Status, null);
            }

            var resultRepository = controllerResult.DtoResult.Results;
            if (resultRepository == null)
            {
                return new CWSIResponse<Result>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Result access not supported." }, null);
            }

            // The id is known to be non-empty here; the store alone decides whether the result
            // exists.
            return resultRepository.GetResultById(resultId);
        }

        public ICWSIResponse<ResultCollection> GetCalibratorResultList(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<ResultCollection>(controllerResult.Status, null);
            }

            var resultRepository = controllerResult.DtoResult.Results;
            if (resultRepository == null)
            {
                return new CWSIResponse<ResultCollection>(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Result access not supported." }, null);
            }

            // The full result list is returned as one collection from the device's result store.
            return resultRepository.GetResults();
        }

        public ICWSIResponse<Settings> GetCalibratorSettings(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<Settings>(controllerResult.Status, null);
            }

            // Settings are read straight from the device rather than from a sub-area, so there is
            // no unsupported-feature branch here; a found device always answers.
            return controllerResult.DtoResult.GetSettings();
        }
        
        public ICWSIResponse ReleaseCalibrator(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }

            // Release passes no source GUID, so this controller does not check that the releasing
            // caller is the one that reserved the device; any such rule belongs to the device
            // object.
            return controllerResult.DtoResult.ReleaseCalibrator();
        }

        public ICWSIResponse ReserveCalibrator(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }

            // Reservation is the only call here that hands the caller's source GUID to the device
            // itself, so the device can record which source holds it; the other calls use the GUID
            // only for the lookup.
            return controllerResult.DtoResult.ReserveCalibrator(sourceGuid);
        }

        public ICWSIResponse SetApiVersion(ApiVersionInfo apiVersionInfo, Guid sourceGuid)
        {
			// This always answers NotImplemented whatever the input, so callers get a status
			// rather than an exception.
			return new CWSIResponse(new Status { Code = HttpStatusCode.NotImplemented, Message = "SetApiVersion not implemented." });
        }

        public ICWSIResponse UpdateCalibratorInstrument(Instrument instrument, string calibratorId, string instrumentId, Guid sourceGuid)
        {
            // The body is checked before the id here, so a request missing both reports the
            // instrument as the problem, which is the reverse of the order used for references.
            if (instrument == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Instrument cannot be null." });
            }
            if (string.IsNullOrEmpty(instrumentId))
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Instrument ID cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }
            var instruments = controllerResult.DtoResult.Instruments;
            if (instruments == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.MethodNotAllowed, Message = "Instrument access not supported." });
            }

            // The id from the route and the instrument body are passed separately; this controller
            // does not check that they agree.
            return instruments.UpdateInstrument(instrumentId, instrument);
        }

        public ICWSIResponse UpdateCalibratorSettings(Settings settings, string calibratorId, Guid sourceGuid)
        {
            // Settings go to the device without a null check here, so how a null value is handled
            // depends on the device.
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }

            return controllerResult.DtoResult.UpdateSettings(settings);
        }

        public ICWSIResponse<Communication> GetCalibratorCommunication(string calibratorId, Guid sourceGuid)
        {
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);
            
            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse<Communication>(controllerResult.Status, null);
            }
            
            // Communication state lives on the device itself, so only the lookup can fail in this
            // controller.
            return controllerResult.DtoResult.GetCommunicationState();
        }

        public ICWSIResponse SetCalibratorCommunication(Communication communication, string calibratorId, Guid sourceGuid)
        {
            if (communication == null)
            {
                return new CWSIResponse(new Status { Code = HttpStatusCode.BadRequest, Message = "Communication cannot be null." });
            }
            var controllerResult = _handler.GetCalibratorById(calibratorId, sourceGuid);

            if (controllerResult.DtoResult == null)
            {
                // This is possible. The request is malformed and the caller should deal with it.
                // Do not throw an exception as that causes SharePoint to stop working correctly.
                return new CWSIResponse(controllerResult.Status);
            }

            // The null check above ensures the device never receives a null communication state
            // from this path.
            return controllerResult.DtoResult.UpdateCommunicationState(communication);
        }
    }
}
