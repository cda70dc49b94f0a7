using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;

namespace Vellelia.CWSI.Client.CommonInterface
{
	#region Repository Interface: ISerialCalibrator
	/// <summary>
    /// Communication Web Services Interface - Client Standalone API
    /// 
    /// Serial Calibrator
    /// </summary>
	public interface ISerialCalibrator
	{
        /// <summary>
        /// Reading and setting the port go through response wrappers, while Enabled and PortNumber
        /// are plain properties with no wrapped outcome.
        /// </summary>
        ICWSIResponse<Port> GetPort();
        ICWSIResponse SetPort(Port port);
        bool Enabled { get; set; }
        int PortNumber { get; }
    }
	#endregion
}
