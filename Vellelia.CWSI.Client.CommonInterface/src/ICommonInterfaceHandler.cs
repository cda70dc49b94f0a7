using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using System;
using System.Collections.Generic;

namespace Vellelia.CWSI.Client.CommonInterface
{
	#region Interface: ICommonInterfaceHandler
	/// <summary>
    /// Communication Web Services Interface - Client Standalone API
    /// 
    /// Tracks the calibrators that the drivers list and hands them out by id.
    /// </summary>
	public interface ICommonInterfaceHandler
	{
        ICWSIResponse<CalibratorInfoCollection> GetCalibrators();
        ICWSIResponse<ClientInfo> GetClientInfo();
        ICWSIResponse<ICalibrator> GetCalibratorById(string calibratorId, Guid clientId);
        ICWSIResponse ReleaseAllCalibrators();
        ICWSIResponse<ICalibrator> ReleaseCalibratorById(string calibratorId);
        IEnumerable<Port> GetSerialPorts();
    }
	#endregion
}
