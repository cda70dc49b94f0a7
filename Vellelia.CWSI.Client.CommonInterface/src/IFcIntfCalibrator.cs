using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;

namespace Vellelia.CWSI.Client.CommonInterface
{
	#region Interface: IFcIntfCalibrator
	/// <summary>
    /// Communication Web Services Interface - Client Standalone API
    /// 
    /// Calibrator behind an FCI driver: its property dialogs and their owner form.
    /// </summary>
	public interface IFcIntfCalibrator
	{
        ICWSIResponse OpenPropertiesDialog();
        ICWSIResponse OpenDriverPropertiesDialog();
        object Form { get; set; }
    }
	#endregion
}
