/*
 * Wraps one calibrator driver, loaded from the list item's driver path, and exposes only the
 * feature repositories whose interfaces the driver object implements; the rest stay null, so
 * callers must null-check them. Each repository gets this instance as a back-reference. Opening
 * and closing go through UpdateCommunicationState, which OpenCommunication and CloseCommunication
 * both call. The plant path separator given to it is stored only once no state change has failed.
 * Reservation is a single client id kept under a lock, where Guid.Empty means free. The info and
 * settings calls turn driver exceptions into response statuses instead of throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

using BxCommonInterface;

using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Vellelia.CWSI.Domain.CommonApi.Interfaces;
using Vellelia.CWSI.Client.CommonInterface.Internal.Helpers;
using Vellelia.CWSI.Infrastructure.Adapter.CommonInterface;
using Vellelia.CWSI.Infrastructure.Logging;
using DateTime = System.DateTime;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    internal class Calibrator : ICalibrator
    {
        /// <summary>
        /// One logger is shared by all instances and is keyed on this class's type.
        /// </summary>
        private static readonly ICWSILogger Logger = LoggerFactory.GetLogger( MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IDriver _driver;
        private readonly ICallback _callbackInterface;
        /// <summary>
        /// Holds the id of the reserving client, or Guid.Empty when free; it is read and written
        /// only while holding _reserveLock.
        /// </summary>
        private Guid _reservedById;
        private readonly object _reserveLock = new object();

        /// <summary>
        /// The driver must load and must also implement the calibrator interface, or the
        /// constructor throws ArgumentException. Every optional repository is decided once here
        /// from the driver's implemented interfaces and never changes afterwards.
        /// </summary>
        public Calibrator(CalibratorListItem calibratorListItem, ICommonInterfaceDriverLoader driverLoader)
        {
            Check.NotNull(driverLoader, "driverLoader");

            CalibratorListItem = Check.NotNull(calibratorListItem, "calibratorListItem");

            PlantPathSeparator = string.Empty;
            _reservedById = Guid.Empty;

            // LoadFromPath returns null for a missing file, a blacklisted path or a failed load,
            // so all of those end in the ArgumentException below.
            _driver = driverLoader.LoadFromPath(CalibratorListItem.DriverPath);

            if (_driver == null)
            {
                throw new ArgumentException("Cannot create the Driver instance of selected calibrator", "calibratorListItem");
            }

            // CalibratorFamily stays null when the driver returns no info.
            var driverInfo = _driver.GetDriverInfo();
            if (driverInfo != null)
            {
                CalibratorFamily = driverInfo.SupportedCalibrator;
            }

            // The same driver object is cast here, and every communication, info and settings call
            // goes through this reference.
            CalibratorInterface = _driver as BxCommonInterface.ICalibrator;
            if (CalibratorInterface == null)
            {
                throw new ArgumentException("Cannot create the Calibrator instance of selected calibrator", "calibratorListItem");
            }

            // The repository is created for every driver and is always passed as the callback when
            // opening, but it is exposed as Data only when the driver has an FcIntf part.
            _callbackInterface = new DataRepository();
            // FcIntf, Serial and Data are set together; UpdateCommunicationState checks FcIntf and
            // Serial to pick the Open overload that takes a port number.
            if (_driver.GetIFcIntF() != null)
            {
                FcIntf = new FcIntfCalibrator(_driver, this);
                Serial = new SerialCalibrator();
                Data = _callbackInterface as IDataRepository;
            }

            if (_driver is IFiles)
            {
                Files = new FilesRepository(_driver as IFiles, this);
            }

            if (_driver is ICalibratorUpload)
            {
                // Both repositories share one dictionary, so a probe entry added by one is visible
                // to the other.
                var probesInCalibratorRepository = new ConcurrentDictionary<string, InstrumentInfo>();
                Results = new ResultsRepository(_driver as ICalibratorUpload, this, probesInCalibratorRepository);
                // Instruments needs both upload and download; a driver with download but no upload
                // gets neither Results nor Instruments.
                if( _driver is ICalibratorDownload)
                    Instruments = new InstrumentsRepository(_driver as ICalibratorDownload,_driver as ICalibratorUpload, this, probesInCalibratorRepository);
            }

            if (_driver is IUsers)
            {
                Users = new UserRepository(_driver as IUsers, this);
            }

            if (_driver is IDatabase)
            {
                DatabaseManager = new DatabaseManager(_driver as IDatabase, this);
            }

            if (_driver is IReferences)
            {
                References = new ReferenceRepository(_driver as IReferences, this);
            }
        }

        public CalibratorListItem CalibratorListItem { get; private set; }

        public string CalibratorFamily { get; private set; }

        public ISerialCalibrator Serial { get; private set; }

        public IFcIntfCalibrator FcIntf { get; private set; }

        public IInstrumentRepository Instruments { get; private set; }

        public IResultRepository Results { get; private set; }

        public IFilesRepository Files { get; private set; }

        public IDataRepository Data { get; private set; }

        public IUserRepository Users { get; private set; }

        public IDatabaseManager DatabaseManager { get; private set; }

        public IReferenceRepository References { get; private set; }

        /// <summary>
        /// Starts empty and is replaced by whatever UpdateCommunicationState receives, null
        /// included.
        /// </summary>
        public string PlantPathSeparator { get; private set; }

        /// <summary>
        /// Reading under the lock keeps this consistent with a concurrent ReserveCalibrator or
        /// ReleaseCalibrator.
        /// </summary>
        public Guid ReservedBy
        {
            get
            {
                lock (_reserveLock)
                {
                    return _reservedById;
                }
            }
        }

        public bool IsReserved
        {
            get
            {
                lock (_reserveLock)
                {
                    return _reservedById != Guid.Empty;
                }
            }
        }

        public BxCommonInterface.ICalibrator CalibratorInterface { get; private set; }

        /// <summary>
        /// Queried from the driver on every read and not cached, so it reflects a connection the
        /// driver has dropped.
        /// </summary>
        public bool IsCommunicationActive
        {
            get { return CalibratorInterface.IsConnected(); }
        }

        /// <summary>
        /// Gets the driver's info and converts it with the calibrator adapter. A
        /// CommunicationException keeps its own status in the response; any other exception becomes
        /// 500 with its message.
        /// </summary>
        public ICWSIResponse<CalibratorInfo> GetCalibratorInfo()
        {
            try
            {
                if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) started."); }
                var info = CalibratorInterface.GetCalibratorInfo();
                return  Response.New(CommonInterfaceAdapterFactory.GetCalibratorAdapter().Adapt(info));
            }
            catch (CommunicationException comException)
            {
                if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) failed with communication exception ({comException.Status} - {comException.Message}). {comException.StackTrace}"); }
                return Response.New<CalibratorInfo>(comException.Status, comException.Message);
            }
            catch (Exception e)
            {
                if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) failed with general exception. {e.StackTrace}"); }
                return Response.New<CalibratorInfo>(HttpStatusCode.InternalServerError, e.Message);
            }
        }

        public ICWSIResponse<Communication> GetCommunicationState()
        {
            if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) started."); }
            // There is no try here, so an exception from IsConnected reaches the caller.
            return Response.New( new Communication
                             {
                                 Active = IsCommunicationActive, 
                                 PlantPathSeparator = PlantPathSeparator
                             } );
        }

        /// <summary>
        /// A null Active means "keep the current state". For example: disconnected with Active true
        /// opens and then sets the clock; connected with Active false closes; Active null or an
        /// unchanged state does neither and only stores the separator. The communication argument
        /// must be non-null.
        /// </summary>
        public ICWSIResponse UpdateCommunicationState(Communication communication)
        {
            // IsConnected is asked again in each branch condition below, so a state change between
            // calls picks the branch from the newer value.
            var targetState = communication.Active ?? CalibratorInterface.IsConnected();

            if (!CalibratorInterface.IsConnected() && targetState)
            {
                try
                {
                    if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) started."); }
                    // The port-number overload is used when the driver exposed an FcIntf part,
                    // because only then is Serial set.
                    if (FcIntf != null && Serial != null && _callbackInterface != null)
                    {
                        CalibratorInterface.Open(CalibratorListItem, _callbackInterface, Serial.PortNumber);
                    }
                    else
                    {
                        CalibratorInterface.Open(CalibratorListItem, _callbackInterface);
                    }

                    try
                    {
                        // Uses the no-argument clock update, the same call UpdateSettings makes
                        // when no time is given.
                        CalibratorInterface.SetDateAndTime();
                    }
                    catch (Exception) // If the time cannot be set, the connection is ok anyway. 
                    {
                    }
                }
                catch (CommunicationException comException)
                {
                    if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) failed with communication exception ({comException.Status} - {comException.Message}). {comException.StackTrace}"); }
                    // An early return on failure leaves PlantPathSeparator unchanged.
                    return Response.New(comException.Status, comException.Message);
                }
                catch (Exception e)
                {
                    if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) failed with general exception. {e.StackTrace}"); }
                    return Response.New(HttpStatusCode.InternalServerError, e.Message);
                }
            }
            else if (CalibratorInterface.IsConnected() && !targetState)
            {
                try
                {
                    if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) started."); }
                    CalibratorInterface.Close();
                }
                catch (CommunicationException comException)
                {
                    if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) failed with communication exception ({comException.Status} - {comException.Message}). {comException.StackTrace}"); }
                    return Response.New(comException.Status, comException.Message);
                }
                catch (Exception e)
                {
                    if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) failed with general exception. {e.StackTrace}"); }
                    return Response.New(HttpStatusCode.InternalServerError, e.Message);
                }
            }

            // Reached after a successful open or close, or when no change was needed.
            PlantPathSeparator = communication.PlantPathSeparator;

            return Response.New();
        }

        /// <summary>
        /// Reports only the calibrator's date and time, converted to a TimeStamp; the exception
        /// mapping matches GetCalibratorInfo.
        /// </summary>
        public ICWSIResponse<Settings> GetSettings()
        {
            try
            {
                if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) started."); }
                var dateTime = CalibratorInterface.GetDatetime();
                var settings = new Settings
                               {
                                    DateAndTime = CommonInterfaceAdapterFactory.GetTypeAdapter().Adapt<TimeStamp>(dateTime),
                               };
                return Response.New(settings);
            }
            catch (CommunicationException comException)
            {
                if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) failed with communication exception ({comException.Status} - {comException.Message}). {comException.StackTrace}"); }
                return Response.New<Settings>(comException.Status, comException.Message);
            }
            catch (Exception e)
            {
                if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) failed with general exception. {e.StackTrace}"); }
                return Response.New<Settings>(HttpStatusCode.InternalServerError, e.Message);
            }
        }

        public ICWSIResponse UpdateSettings(Settings settings)
        {
            try
            {
                if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) started."); }
                // Null settings or a null DateAndTime falls back to the no-argument clock update;
                // otherwise the TimeStamp is adapted to DateTime and written.
                if (settings == null || settings.DateAndTime == null)
                {
                    CalibratorInterface.SetDateAndTime();
                }
                else
                {
                    var dateTime = CommonInterfaceAdapterFactory.GetTypeAdapter().Adapt<DateTime>(settings.DateAndTime);
                    CalibratorInterface.SetDateTime(dateTime);
                }
                return Response.New();
            }
            catch (CommunicationException comException)
            {
                if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) failed with communication exception ({comException.Status} - {comException.Message}). {comException.StackTrace}"); }
                return Response.New(comException.Status, comException.Message);
            }
            catch (Exception e)
            {
                if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) failed with general exception. {e.StackTrace}"); }
                return Response.New(HttpStatusCode.InternalServerError, e.Message);
            }
        }

        /// <summary>
        /// Succeeds when free or already held by the same client, so repeating a reserve is
        /// harmless; another client's request gets 400. Reserving with Guid.Empty leaves the
        /// calibrator unreserved.
        /// </summary>
        public ICWSIResponse ReserveCalibrator(Guid clientId)
        {
            if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) started."); }
            lock (_reserveLock)
            {
                if (_reservedById == Guid.Empty || _reservedById == clientId)
                {
                    _reservedById = clientId;
                    return Response.New();
                }

                return Response.New(HttpStatusCode.BadRequest, "Calibrator is already reserved");
            }
        }

        /// <summary>
        /// Clears the reservation whoever holds it, because no client id is checked.
        /// </summary>
        public ICWSIResponse ReleaseCalibrator()
        {
            if (Logger.IsDebugEnabled) { Logger.Debug($"Operation ({MethodBase.GetCurrentMethod().Name}) started."); }
            lock (_reserveLock)
            {
                _reservedById = Guid.Empty;
            }

            return Response.New();
        }

        /// <summary>
        /// Passes the current separator back in, so only the connection state changes.
        /// </summary>
        public ICWSIResponse CloseCommunication()
        {
            return UpdateCommunicationState(
                                            new Communication()
                                            {
                                                Active = false, 
                                                PlantPathSeparator = PlantPathSeparator
                                            }
                                           );
        }

        /// <summary>
        /// Like CloseCommunication, this reuses the stored separator; if already connected, nothing
        /// is reopened.
        /// </summary>
        public ICWSIResponse OpenCommunication()
        {
            return UpdateCommunicationState(
                                             new Communication() 
                                             { 
                                                 Active = true, 
                                                 PlantPathSeparator = PlantPathSeparator 
                                             }
                                            );
        }
    }
}
