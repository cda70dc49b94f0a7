using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;

namespace Vellelia.CWSI.Client.CommonInterface
{
	#region Repository Interface: IDatabaseManager
	/// <summary>
    /// Communication Web Services Interface - Client Standalone API
    /// 
    /// Database settings of a calibrator
    /// </summary>
	public interface IDatabaseManager
	{
        ICWSIResponse SetDatabaseInfo(DatabaseInfo database);
    }
	#endregion
}
