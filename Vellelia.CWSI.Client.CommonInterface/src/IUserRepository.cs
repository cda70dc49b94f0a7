using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;

namespace Vellelia.CWSI.Client.CommonInterface
{
	#region Repository Interface: IUserRepository
	/// <summary>
    /// Communication Web Services Interface - Client Standalone API
    /// 
    /// Repositories are classes/types which handle the communication/synchronization
    /// between the domain entities and the underlying data store, configuration store
    /// or file system. A repository is the interface for reading/writing the underlying
    /// data store.
    /// </summary>
	public interface IUserRepository
	{
        /// <summary>
        /// Each call returns a response wrapper that callers inspect for the outcome instead of
        /// catching exceptions.
        /// </summary>
        ICWSIResponse<UserCollection> GetUsers();
        ICWSIResponse<User> GetUserById(string userId);        
        ICWSIResponse AddUser(User user);
        /// <summary>
        /// Updates take a whole collection at once, while adding and deleting handle a single user.
        /// </summary>
        ICWSIResponse UpdateUsers(UserCollection users);
        ICWSIResponse DeleteUserById(string userId);
    }
	#endregion
}
