/*
 * Converts users both ways between Bx.User and the CWSI User, singly or as a collection, copying
 * only the id and the name.
 */
using System.Collections.Generic;
using System.Linq;
using Bx = global::BxCommonInterface;
using Cwsi = Vellelia.CWSI.Domain.ClientApi.Entities;

namespace Vellelia.CWSI.Infrastructure.Adapter.CommonInterface
{
    public interface IUserAdapter
    {
        Cwsi.User Adapt(Bx.User user);

        Bx.User Adapt(Cwsi.User user);

        Cwsi.UserCollection Adapt(IEnumerable<Bx.User> users);

        IEnumerable<Bx.User> Adapt(Cwsi.UserCollection users);
    }

    internal class UserAdapter : IUserAdapter
    {
        public Cwsi.User Adapt(Bx.User user)
        {
            return user == null ? null : new Cwsi.User { UserId = user.Id, Name = user.Name };
        }

        public Bx.User Adapt(Cwsi.User user)
        {
            return user == null ? null : new Bx.User { Id = user.UserId, Name = user.Name };
        }

        public Cwsi.UserCollection Adapt(IEnumerable<Bx.User> users)
        {
            // Unlike the other collection overloads here, null input gives an empty collection,
            // not null. Items must already exist on a new UserCollection, since AddRange is called
            // on it.
            var collection = new Cwsi.UserCollection();
            if (users != null)
            {
                collection.Items.AddRange(users.Select(Adapt));
            }
            return collection;
        }

        public IEnumerable<Bx.User> Adapt(Cwsi.UserCollection users)
        {
            // A collection whose Items is null makes Select throw ArgumentNullException.
            return users == null ? null : users.Items.Select(Adapt).ToList();
        }
    }
}
