/*
 * A single object plays a serial FCINTF calibrator for the designer by implementing the
 * calibrator, serial and FcIntf interfaces at once, and Serial and FcIntf hand back the object
 * itself. Every operation answers OK, the get methods return new empty entities, and every
 * repository and the underlying calibrator interface are null. The list item passed in, Enabled
 * and Form are the only state it keeps.
 */
using System;
using Vellelia.CWSI.Client.CommonInterface;
using Vellelia.CWSI.Domain.ClientApi;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using BxCommonInterface;

namespace Vellelia.CWSI.Client.Design
{
    /// <summary>
    /// The CommonInterface prefix here and the BxCommonInterface prefix on CalibratorInterface keep
    /// the two ICalibrator types apart, since both namespaces are imported.
    /// </summary>
    class DesignSerialCalibrator : CommonInterface.ICalibrator, ISerialCalibrator, IFcIntfCalibrator
    {
        public DesignSerialCalibrator(CalibratorListItem listItem)
        {
            CalibratorListItem = listItem;
        }

        /// <summary>
        /// Never reserved, and ReservedBy stays the empty Guid, even after ReserveCalibrator
        /// reports success.
        /// </summary>
        public bool IsReserved => false;

        public Guid ReservedBy => Guid.Empty;

        public ISerialCalibrator Serial => this;

        public IFcIntfCalibrator FcIntf => this;

        /// <summary>
        /// All repositories are null, so code that reaches into them from the designer must check
        /// for null first.
        /// </summary>
        public IInstrumentRepository Instruments => null;

        public IResultRepository Results => null;

        public IFilesRepository Files => null;

        public IDataRepository Data => null;

        public IUserRepository Users => null;

        public IDatabaseManager DatabaseManager => null;

        public IReferenceRepository References => null;

        /// <summary>
        /// Each get call returns a new default entity, so nothing sent through the Update methods
        /// is reflected back.
        /// </summary>
        public ICWSIResponse<CalibratorInfo> GetCalibratorInfo()
        {
            return new CWSIResponse<CalibratorInfo>(new Status { Code = HttpStatusCode.OK }, new CalibratorInfo());
        }

        public ICWSIResponse<Communication> GetCommunicationState()
        {
            return new CWSIResponse<Communication>(new Status { Code = HttpStatusCode.OK }, new Communication());
        }

        public ICWSIResponse UpdateCommunicationState(Communication communication)
        {
            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }

        public ICWSIResponse<Settings> GetSettings()
        {
            return new CWSIResponse<Settings>(new Status { Code = HttpStatusCode.OK }, new Settings());
        }

        public ICWSIResponse UpdateSettings(Settings settings)
        {
            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }

        public ICWSIResponse ReserveCalibrator(Guid clientId)
        {
            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }

        public ICWSIResponse ReleaseCalibrator()
        {
            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }

        public ErrorGraphScalings ErrorGraphScaling => ErrorGraphScalings.Undefined;

        public string PlantPathSeparator => "/";

        /// <summary>
        /// Reports inactive even after OpenCommunication returns OK.
        /// </summary>
        public bool IsCommunicationActive => false;

        public ICWSIResponse CloseCommunication()
        {
            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }

        public ICWSIResponse OpenCommunication()
        {
            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }

        public BxCommonInterface.ICalibrator CalibratorInterface => null;

        /// <summary>
        /// Set once by the constructor and never replaced.
        /// </summary>
        public CalibratorListItem CalibratorListItem { get; private set; }
        public string CalibratorFamily => "FCINTF";

        public ICWSIResponse<Port> GetPort()
        {
            // Always COM1, in line with PortNumber 1, whatever SetPort was given.
            return new CWSIResponse<Port>(new Status { Code = HttpStatusCode.OK }, new Port { Serial = "COM1" });
        }

        public ICWSIResponse SetPort(Port port)
        {
            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }

        /// <summary>
        /// Enabled starts false and, like Form, is plain stored state.
        /// </summary>
        public bool Enabled { get; set; }

        public int PortNumber => 1;

        public object Form { get; set; }

        public ICWSIResponse OpenPropertiesDialog()
        {
            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }

        public ICWSIResponse OpenDriverPropertiesDialog()
        {
            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }
    }
}
