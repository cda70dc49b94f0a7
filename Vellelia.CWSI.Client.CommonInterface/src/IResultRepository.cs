using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;

namespace Vellelia.CWSI.Client.CommonInterface
{
	#region Repository Interface: IResultRepository
	/// <summary>
    /// Communication Web Services Interface - Client Standalone API
    /// 
    /// Repositories are classes/types which handle the communication/synchronization
    /// between the domain entities and the underlying data store, configuration store
    /// or file system. A repository is the interface for reading/writing the underlying
    /// data store.
    /// </summary>
	public interface IResultRepository
	{
		/// <summary>
		/// All operations return a response wrapper rather than throwing, so callers check the
		/// response for the outcome before using any result.
		/// </summary>
		ICWSIResponse<ResultCollection> GetResults();
        ICWSIResponse<Result> GetResultById(string resultId);
        /// <summary>
        /// Removal reports only success or failure through the plain response and carries no
        /// removed result back.
        /// </summary>
        ICWSIResponse RemoveResultById(string resultId);
    }
	#endregion
}
