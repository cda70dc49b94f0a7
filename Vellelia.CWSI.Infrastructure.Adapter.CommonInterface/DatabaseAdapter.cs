/*
 * Maps the driver's DatabaseInfo onto the CWSI Database entity field by field, and gives null for
 * null input.
 */
using BxCommonInterface;
using Vellelia.CWSI.Domain.ClientApi.Entities;

namespace Vellelia.CWSI.Infrastructure.Adapter.CommonInterface
{
    public interface IDatabaseAdapter
    {
        Database Adapt(DatabaseInfo databaseInfo);
    }

    internal class DatabaseAdapter : IDatabaseAdapter
    {
        public Database Adapt(DatabaseInfo databaseInfo)
        {
            if (databaseInfo == null)
            {
                return null;
            }

            // ErrorGraphScaling is cast to ErrorGraphScalings by its numeric value, so the
            // numbering on both sides must agree. A number with no matching member still converts
            // without error.
            return new Database
            {
                Name = databaseInfo.Name,
                ErrorGraphScaling = (ErrorGraphScalings)databaseInfo.ErrorGraphScaling,
                SaveAsBoth = databaseInfo.SaveAsBoth,
                AdminMode = databaseInfo.AdminMode,
                DatabaseNameFirstInPlantPath = databaseInfo.DatabaseNameFirstInPlantPath,
                DenyPointSkipping = databaseInfo.DenyPointSkipping,
                RequireAbnormalPointNote = databaseInfo.RequireAbnormalPointNote
            };
        }
    }
}
