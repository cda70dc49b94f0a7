/*
 * Finds calibrators through drivers loaded at runtime, gives each one a generated ID, and reports
 * them, together with client and serial-port details, as CWSI responses. GetCalibrators is the
 * central path. It asks every driver for its online devices under a static lock, then reconciles
 * that list with the shared `_calibrators` registry: entries that are gone are dropped, entries
 * that are gone but still communicating are kept, and new devices get a new ID. The lookup,
 * reserve-check and release methods all work on that same registry, so a calibrator can only be
 * looked up or released after GetCalibrators has registered it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Reflection;
using Vellelia.CWSI.Client.CommonInterface.Internal.Helpers;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Domain.CommonApi.Assembly;
using Vellelia.CWSI.Domain.CommonApi.Interfaces;
using Vellelia.CWSI.Infrastructure.Adapter.CommonInterface;
using Vellelia.CWSI.Infrastructure.Configuration.Utilities;
using Vellelia.CWSI.Infrastructure.Logging;
using BxCommonInterface;
using HttpStatusCode = Vellelia.CWSI.Domain.CommonApi.Entities.HttpStatusCode;
using System.IO;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    internal class CommonInterfaceHandler : ICommonInterfaceHandler
    {
        #region Fields

        /// <summary>
        /// Registry of known calibrators, keyed by the ID from IdentityGenerator. The key stays
        /// stable for a device across calls because each online device is matched to an entry by
        /// Equals on its CalibratorListItem.
        /// </summary>
        private readonly ConcurrentDictionary<string, ICalibrator> _calibrators;
        /// <summary>
        /// Makes the find-or-add step in GetCalibrators atomic, so two concurrent calls cannot
        /// register the same online device under two IDs.
        /// </summary>
        private readonly object _calibratorsLock = new object();
        /// <summary>
        /// Turns a driver's CalibratorListItem into the API's collection item. It may return null,
        /// and callers then skip that item.
        /// </summary>
        private readonly ICalibratorAdapter _adapter;
        private readonly ICommonInterfaceDriverLoader _driverLoader;
        private static readonly ICWSILogger Logger = LoggerFactory.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static, so driver loading and device listing are serialized across every handler
        /// instance in the process, not only within one.
        /// </summary>
        private static readonly object GetDevicesOnlineLock = new object();

        #endregion Fields

        #region Constructors

        public CommonInterfaceHandler(ICommonInterfaceDriverLoader driverLoader)
        {
            _driverLoader = Check.NotNull(driverLoader, "driverLoader");
            _calibrators = new ConcurrentDictionary<string, ICalibrator>();
            _adapter = CommonInterfaceAdapterFactory.GetCalibratorAdapter();
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Builds the list in two passes. Example: the registry holds A (online), B (unplugged but
        /// communicating) and C (unplugged and idle), and the drivers report A and D. The first
        /// pass adds B and removes C. The second pass adds A under its existing ID and D under a
        /// new ID. The result is B, A, D.
        /// </summary>
        public ICWSIResponse<CalibratorInfoCollection> GetCalibrators()
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.Debug(String.Format("Operation ({0}) started.", MethodBase.GetCurrentMethod().Name));
            }

            // Built once and used for both passes, so both compare against the same snapshot of
            // online devices.
            var response = GetDevicesOnline();
            var result = new CalibratorInfoCollection();

            // Update connections status
            if (_calibrators.Any())
            {
                foreach (var key in _calibrators.Keys)
                {
                    ICalibrator calibrator;
                    if (_calibrators.TryGetValue(key, out calibrator))
                    {
                        // Unplugged?
                        var found = response.Contains(calibrator.CalibratorListItem);
                        if (!found)
                        {
                            // Connection active?
                            if (IsCalibratorActive(calibrator))
                            {
                                var item = _adapter.Adapt(calibrator.CalibratorListItem);
                                if (item != null)
                                {
                                    item.CalibratorId = key;
                                    item.Reserved = calibrator.IsReserved;
                                    item.CalibratorFamily = calibrator.CalibratorFamily;
                                    item.Interfaces = GetCalibratorInterfaces(calibrator);
                                    result.Items.Add(item);
                                }
                            }
                            else
                            {
                                // Remove from Internal list if necessary
                                _calibrators.TryRemove(key, out calibrator);
                            }
                        }
                    }
                }
            }

            // No calibrators connected
            if (!result.Items.Any() && !response.Any())
            {
                return Response.New<CalibratorInfoCollection>(HttpStatusCode.NOT_FOUND, "No calibrators connected", null);
            }

            foreach (var deviceOnline in response)
            {
                string calibratorId;
                var isEnabled = true;

                ICalibrator calibrator;
                lock (_calibratorsLock)
                {
                    // A missing match yields a default KeyValuePair whose Value is null, and that
                    // null is what triggers registration below.
                    var persisted = _calibrators.FirstOrDefault(i => deviceOnline.Equals(i.Value.CalibratorListItem));
                    if (persisted.Value == null)
                    {
                        calibrator = new Calibrator(deviceOnline, _driverLoader);
                        calibratorId = IdentityGenerator.GenerateNewIdentity();
                        _calibrators.TryAdd(calibratorId, calibrator);
                    }
                    else
                    {
                        calibrator = persisted.Value;
                        calibratorId = persisted.Key;
                    }
                }

                // Set enabled flag for serial devices.
                if (calibrator.Serial != null)
                {
                    isEnabled = calibrator.Serial.Enabled;
                }

                // Add calibrator to response
                var item = _adapter.Adapt(deviceOnline);
                if (item != null && isEnabled)
                {
                    item.CalibratorId = calibratorId;
                    item.Reserved = calibrator.IsReserved;
                    item.CalibratorFamily = calibrator.CalibratorFamily;
                    item.Interfaces = GetCalibratorInterfaces(calibrator);
                    result.Items.Add(item);
                }
            }

            return Response.New(result);
        }

        /// <summary>
        /// Gets the client information.
        /// </summary>
        public ICWSIResponse<ClientInfo> GetClientInfo()
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.Debug(String.Format("Operation ({0}) started.", MethodBase.GetCurrentMethod().Name));
            }

            var clientInfo = new ClientInfo();

            // Reports three version strings: the server API version from an assembly attribute,
            // the driver interface assembly's version, and the client API DTO version.
            clientInfo.Api.Add(AssemblyAttributeResolver<ServerApiVersionAttribute>.GetAttributeFromAssembly(typeof(ServerApiVersionAttribute).Assembly).Version.ToString());
            clientInfo.CommonInterface.Add(Assembly.GetAssembly(typeof(BxCommonInterface.IDriver)).GetName().Version.ToString());
            clientInfo.Dto.Add(AssemblyAttributeResolver<Domain.ClientApi.Assembly.ClientApiVersionAttribute>.GetAttributeFromAssembly(typeof(Domain.ClientApi.Assembly.ClientApiVersionAttribute).Assembly).Version);
            // Enumerates GetSerialDevices right away. That in turn runs GetCalibrators, so
            // building the client info also refreshes the calibrator registry.
            clientInfo.SerialDevices.AddRange(GetSerialDevices());
            clientInfo.Ports.AddRange(GetSerialPorts());

            var entryAssembly = Assembly.GetEntryAssembly();
            // GetEntryAssembly can be null, for example when the process is started from unmanaged
            // code. In that case Name and Version stay unset.
            if (entryAssembly != null)
            {
                clientInfo.Name = entryAssembly.GetName().Name;
                clientInfo.Version = FileVersionInfo.GetVersionInfo(entryAssembly.Location).ProductVersion;
            }

            return Response.New(clientInfo);
        }

        /// <summary>
        /// Gets the calibrator by ID.
        /// </summary>
        /// <param name="calibratorId">The calibrator id.</param>
        /// <param name="clientId">The client id.</param>
        public ICWSIResponse<ICalibrator> GetCalibratorById(string calibratorId, Guid clientId)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.Debug(String.Format("Operation ({0}) started.", MethodBase.GetCurrentMethod().Name));
            }
            ICalibrator calibrator;
            if (!_calibrators.TryGetValue(calibratorId, out calibrator))
            {
                return Response.New<ICalibrator>(HttpStatusCode.NOT_FOUND, "Calibrator not found.", null);
            }
            if (calibrator.IsReserved && calibrator.ReservedBy != clientId)
            {
                return Response.New<ICalibrator>(HttpStatusCode.BAD_REQUEST, "Calibrator is already reserved", null);
            }
            return Response.New(calibrator);
        }

        /// <summary>
        /// Release all calibrators.
        /// </summary>
        public ICWSIResponse ReleaseAllCalibrators()
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.Debug(String.Format("Operation ({0}) started.", MethodBase.GetCurrentMethod().Name));
            }

            foreach (var calibrator in _calibrators.Values)
            {
                calibrator.CloseCommunication();
                calibrator.ReleaseCalibrator();
            }

            return Response.New();
        }

        /// <summary>
        /// Releases the calibrator.
        /// </summary>
        /// <param name="calibratorId">The calibrator id.</param>
        public ICWSIResponse<ICalibrator> ReleaseCalibratorById(string calibratorId)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.Debug(String.Format("Operation ({0}) started.", MethodBase.GetCurrentMethod().Name));
            }

            ICalibrator calibrator;
            if (!_calibrators.TryGetValue(calibratorId, out calibrator))
            {
                return Response.New<ICalibrator>(HttpStatusCode.NOT_FOUND, "Calibrator not found.", null);
            }

            calibrator.CloseCommunication();
            calibrator.ReleaseCalibrator();

            return Response.New(calibrator);
        }

        public IEnumerable<Port> GetSerialPorts()
        {
            var serialPortNames = new List<string>();
            try
            {
                serialPortNames.AddRange(SerialPort.GetPortNames());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            return serialPortNames.Select(serialPortName => new Port { Serial = serialPortName });
        }

        /// <summary>
        /// Loads drivers from the folder that holds the executing assembly, then joins the online
        /// devices every driver reports into one list. The unescaped CodeBase path is used, so
        /// folders with spaces or escaped characters resolve correctly.
        /// </summary>
        private List<CalibratorListItem> GetDevicesOnline()
        {
            var list = new List<CalibratorListItem>();
            var drivers = new List<IDriver>();

            lock (GetDevicesOnlineLock)
            {
                var currentLocation = Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path));
                var drivers2 = _driverLoader.LoadFromDirectory(currentLocation);
                // A null result from the loader counts as no drivers and leaves the list empty.
                if (drivers2 != null)
                {
                    drivers.AddRange(drivers2);
                }

                if (Logger.IsDebugEnabled)
                {
                    Logger.Debug(String.Format("Loaded {0} drivers.", drivers.Count));
                }

                foreach (var driver in drivers)
                {
                    // Each driver gets its own try block, so one failing driver costs only its own
                    // devices. The failure is logged only when debug logging is on, and then just
                    // the stack trace.
                    try
                    {
                        if (Logger.IsDebugEnabled)
                        {
                            Logger.Debug(String.Format("Getting devices online from driver {0}", driver.GetType()));
                        }
                        list.AddRange(driver.ListDevicesOnLine());
                    }
                    catch (Exception ex)
                    {
                        if (Logger.IsDebugEnabled)
                        {
                            Logger.Debug(String.Format("Operation ({0}) failed with general exception. {1}", MethodBase.GetCurrentMethod().Name, ex.StackTrace));
                        }
                    }
                }
            }

            return list;
        }
        private static bool IsCalibratorActive(ICalibrator calibrator)
        {
            return calibrator != null && calibrator.IsCommunicationActive;
        }

        /// <summary>
        /// Yields the registered calibrators that expose a Serial interface, each with its registry
        /// ID. Unlike GetCalibrators, it ignores the Enabled flag and the reserved state. Because
        /// this is an iterator, the GetCalibrators refresh runs only when the sequence is first
        /// enumerated, not when the method is called.
        /// </summary>
        private IEnumerable<CalibratorInfoCollectionItem> GetSerialDevices()
        {
            GetCalibrators();
            if (_calibrators != null)
            {
                if (!_calibrators.Any())
                {
                    yield break;
                }

                foreach (var key in _calibrators.Keys)
                {
                    ICalibrator calibrator;
                    if (_calibrators.TryGetValue(key, out calibrator))
                    {
                        if (calibrator.Serial == null)
                        {
                            continue;
                        }

                        var item = _adapter.Adapt(calibrator.CalibratorListItem);
                        if (item == null)
                        {
                            continue;
                        }
                        item.CalibratorId = key;
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Each flag is true exactly when the calibrator exposes the matching sub-interface, that
        /// is, when the property is non-null.
        /// </summary>
        private static CalibratorInterfaces GetCalibratorInterfaces(ICalibrator calibrator)
        {
            var result = new CalibratorInterfaces
            {
                Instruments = calibrator.Instruments != null,
                Data = calibrator.Data != null,
                Fcintf = calibrator.FcIntf != null,
                Files = calibrator.Files != null,
                Results = calibrator.Results != null,
                Serial = calibrator.Serial != null,
                Users = calibrator.Users != null,
                Database = calibrator.DatabaseManager != null,
                References = calibrator.References != null
            };

            return result;
        }

        #endregion Methods
    }
}
