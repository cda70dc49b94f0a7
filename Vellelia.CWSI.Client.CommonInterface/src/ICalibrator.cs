/*
 * Declares what a client can do with one calibrator: read its identity, info and settings, reach
 * its repositories for instruments, results, files, data, users and references and its database
 * settings, reserve it for one client id and release it again, and open or close its
 * communication.
 */
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using System;
using BxCommonInterface;

namespace Vellelia.CWSI.Client.CommonInterface
{
	#region Interface: ICalibrator
	/// <summary>
    /// Communication Web Services Interface - Client Standalone API
    /// 
    /// Calibrator
    /// </summary>
	public interface ICalibrator
	{
        CalibratorListItem CalibratorListItem { get; }
        string CalibratorFamily { get; }
        /// <summary>
        /// A feature the driver does not offer is null.
        /// </summary>
        ISerialCalibrator Serial { get; }
        IFcIntfCalibrator FcIntf { get; }
        IInstrumentRepository Instruments { get; }
        IResultRepository Results { get; }
        IFilesRepository Files { get; }
        IDataRepository Data { get; }
        IUserRepository Users { get; }
        IDatabaseManager DatabaseManager { get; }
        IReferenceRepository References { get; }
        string PlantPathSeparator { get; }
        Guid ReservedBy { get; }
        bool IsReserved { get; }
        /// <summary>
        /// Fully qualified because BxCommonInterface, imported above, also declares an ICalibrator.
        /// </summary>
        BxCommonInterface.ICalibrator CalibratorInterface { get; }
        bool IsCommunicationActive { get; }
        ICWSIResponse<CalibratorInfo> GetCalibratorInfo();
        ICWSIResponse<Communication> GetCommunicationState();
        ICWSIResponse UpdateCommunicationState(Communication communication);
        ICWSIResponse<Settings> GetSettings();
        ICWSIResponse UpdateSettings(Settings settings);
        /// <summary>
        /// ReservedBy and IsReserved are read-only here, so through this interface a reservation
        /// changes only by this call and ReleaseCalibrator.
        /// </summary>
        ICWSIResponse ReserveCalibrator(Guid clientId);
        ICWSIResponse ReleaseCalibrator();
        ICWSIResponse CloseCommunication();
        ICWSIResponse OpenCommunication();
    }
	#endregion
}
