/*
 * Reads and changes the user list of a calibrator through the device's users interface, and
 * converts between device users and domain users with the user adapter. Each call runs inside
 * TryExecute, and every lookup by id goes through FindUser.
 */
using System.Linq;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Infrastructure.Adapter.CommonInterface;
using BxCi = global::BxCommonInterface;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    using CWSI = Vellelia.CWSI.Domain.ClientApi.Entities;

    /// <summary>
    /// Users stored in the calibrator; a user id is the device's own user id.
    /// </summary>
    internal class UserRepository : CalibratorConnection, IUserRepository
    {
        private readonly BxCi.IUsers _users;
        private readonly IUserAdapter _adapter;

        public UserRepository(BxCi.IUsers users, ICalibrator calibrator)
            : base(calibrator)
        {
            _users = Helpers.Check.NotNull(users, nameof(users));
            _adapter = CommonInterfaceAdapterFactory.GetUserAdapter();
        }

        public ICWSIResponse<CWSI.UserCollection> GetUsers()
        {
            TryExecute(() => _adapter.Adapt(_users.GetUserList()), out var response);
            return response;
        }

        public ICWSIResponse<CWSI.User> GetUserById(string userId)
        {
            TryExecute(() => _adapter.Adapt(FindUser(userId)), out var response);
            return response;
        }

        public ICWSIResponse AddUser(CWSI.User user)
        {
            // The domain user is converted to a device user before the device is asked to add it.
            TryExecute(() => _users.AddUser(_adapter.Adapt(user)), out var response);
            return response;
        }

        public ICWSIResponse UpdateUsers(CWSI.UserCollection users)
        {
            // The whole collection is converted and handed to the device in one UpdateUserList
            // call.
            TryExecute(() => _users.UpdateUserList(_adapter.Adapt(users)), out var response);
            return response;
        }

        /// <summary>
        /// An unknown id answers NotFound.
        /// </summary>
        public ICWSIResponse DeleteUserById(string userId)
        {
            TryExecute(() =>
            {
                var user = FindUser(userId);
                if (user != null)
                {
                    _users.RemoveUser(user);
                }

                // The found user, or null for an unknown id, is the value that TryExecute
                // receives; only the status of the response is returned.
                return user;
            },
            out var response);

            return Helpers.Response.New(response.Status);
        }

        private BxCi.User FindUser(string userId)
        {
            // A null list counts as empty; the id comparison is exact and case-sensitive, and the
            // first match wins.
            return (_users.GetUserList() ?? Enumerable.Empty<BxCi.User>()).FirstOrDefault(u => u.Id == userId);
        }
    }
}
