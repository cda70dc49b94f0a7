using System;
using System.Security.Cryptography;
using System.Text;
using BxCommonInterface;
using TorlaRex.MC6Data;

namespace TorlaRex
{
    /// <summary>
    /// Conversions between the host's database and users and the calibrator's database reference and user
    /// account records.
    /// </summary>
    internal static class UserDataHandler
    {
        /// <summary>
        /// The calibrator's record of a database. Its GUID is derived from the database name, so the same
        /// database is found again on the calibrator.
        /// </summary>
        internal static MC6Database ConvertCiDatabaseToMC6(Database database)
        {
            MC6Database mc6Database = new MC6Database();
            mc6Database.DatabaseGuid = CreateDatabaseGuid(database.Name);

            DatabaseManagementData managementData = new DatabaseManagementData();
            if (!database.AdminMode)
            {
                managementData.database_rights = (byte)(MC6Data.Constants.database_rights.DR_PREVENT_NEW_INSTR | MC6Data.Constants.database_rights.DR_PREVENT_NEW_USERS);
            }
            if (database.SaveAsBoth)
            {
                managementData.flags0 |= (byte)MC6Data.Constants.database_flag_definitions.FLAG0_ENABLE_SAVE_AS_BOTH;
            }
            if (database.RequireAbnormalPointNote)
            {
                managementData.flags1 |= (byte)MC6Data.Constants.database_flag_definitions1.FLAG1_ASK_COMMENT_SKIP_ABNORMAL;
            }
            if (database.DenyPointSkipping)
            {
                managementData.flags1 |= (byte)MC6Data.Constants.database_flag_definitions1.FLAG1_PREVENT_POINT_SKIP;
            }
            mc6Database.DatabaseManagementData = managementData;

            return mc6Database;
        }

        /// <summary>
        /// The calibrator's account of a user of the database with the given calibrator id.
        /// </summary>
        internal static MC6User ConvertCiUserToMC6(User user, Database database, byte databaseId)
        {
            MC6User mc6User = new MC6User();
            mc6User.UserId = user.Id;

            UserManagementData managementData = new UserManagementData();
            managementData.database_id = databaseId;
            managementData.user_rights = database.AdminMode ? (byte)0 : (byte)MC6Data.Constants.database_rights.DR_REQUIRE_ID_TYPING;
            mc6User.UserManagementData = managementData;

            UserPasswordData passwordData = new UserPasswordData();
            passwordData.password_state = (byte)MC6Data.Constants.password_states.NO_PASSOWRD;
            mc6User.UserPasswordData = passwordData;

            return mc6User;
        }

        internal static User ConvertMC6UserToCi(MC6User mc6User, string name)
        {
            User user = new User();
            user.Id = mc6User.UserId;
            user.Name = name == null ? null : name.TrimEnd('\0');
            return user;
        }

        private static byte[] CreateDatabaseGuid(string databaseName)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.UTF8.GetBytes(databaseName ?? ""));
            }
        }
    }
}
