/*
 * Passes database connection details from the client API to the calibrator's database interface.
 * The DTO is converted by the database adapter, and the call goes through
 * CalibratorConnection.TryExecute.
 */
using BxCommonInterface;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Vellelia.CWSI.Infrastructure.Adapter.CommonInterface;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Client.CommonInterface.Internal.Helpers;
using Vellelia.CWSI.Domain.ClientApi;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    internal class DatabaseManager : CalibratorConnection, IDatabaseManager
    {
        private readonly IDatabase _database;
        private readonly IDatabaseAdapter _adapter;

        public DatabaseManager(IDatabase database, ICalibrator calibrator)
            : base(calibrator)
        {
            _database = Check.NotNull(database, "database");
            _adapter = CommonInterfaceAdapterFactory.GetDatabaseAdapter();
        }

        public ICWSIResponse SetDatabaseInfo(DatabaseInfo database)
        {
            // A null argument is answered with BAD_REQUEST without calling the adapter or the
            // driver.
            if (database == null)
            {
                return new CWSIResponse(new Status() { Code = HttpStatusCode.BAD_REQUEST, Message = "databaseInfo cannot be null." });
            }

            ICWSIResponse response;
            // The adapted value goes straight to the driver. The response comes back through
            // TryExecute's out parameter, not a return value.
            TryExecute(() => _database.SetDatabaseInfo(_adapter.Adapt(database)), out response);
            return response;
        }
    }
}
