/*
 * Declares the calibrator's user account and database reference records as DataPackage subclasses,
 * each with its own signature, together with the 4-byte Pack = 1 management structs they carry.
 * Each property reads or writes one block by its BlockDescriptorIDs id. The struct blocks pass
 * through RecordBytes, which zero-fills a short or missing block when it is read.
 */
using System.Runtime.InteropServices;
using TorlaRex.Helpers;
using TorlaRex.MC6Data.Constants;

namespace TorlaRex.MC6Data
{
    /// <summary>
    /// USER_MANAGEMENT_DATA block: the database the user belongs to and the user's rights in it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct UserManagementData
    {
        public byte database_id;
        public byte user_rights;
        /// <summary>
        /// Pads the record to four bytes; UserDataHandler never sets it, so it stays zero there.
        /// </summary>
        public ushort fill;

        /// <summary>
        /// A null or short array yields zero for the missing fields.
        /// </summary>
        public static UserManagementData FromBytes(byte[] data) { return RecordBytes.FromBytes<UserManagementData>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// User account record of the calibrator (SET/GET_USER_ACCOUNT_SAVE_DATA).
    /// </summary>
    internal class MC6User : DataPack.DataPackage
    {
        /// <summary>
        /// Differs from MC6Result's signature by one and is passed to the base by both
        /// constructors.
        /// </summary>
        public const uint SIGNATURE = 0xBEA9DA7Cu;

        public MC6User() : base((byte)1, SIGNATURE, (byte)0)
        {
        }

        public MC6User(byte[] data) : base(data, SIGNATURE, (byte)0)
        {
        }

        public string UserId
        {
            get { return Conv.ToString(GetBlockData((byte)BlockDescriptorIDs.USER_ID)); }
            set { SetBlockData((byte)BlockDescriptorIDs.USER_ID, Conv.GetUTF8BytesFromString(value)); }
        }

        public UserPasswordData UserPasswordData
        {
            // The block is requested at UserPasswordData's marshalled size and parsed by that
            // type's own FromBytes.
            get { return UserPasswordData.FromBytes(GetBlockData((byte)BlockDescriptorIDs.USER_PASSWORD_DATA, Marshal.SizeOf(typeof(UserPasswordData)))); }
            set { SetBlockData((byte)BlockDescriptorIDs.USER_PASSWORD_DATA, value.ToBytes()); }
        }

        public UserManagementData UserManagementData
        {
            get { return UserManagementData.FromBytes(GetBlockData((byte)BlockDescriptorIDs.USER_MANAGEMENT_DATA, Marshal.SizeOf(typeof(UserManagementData)))); }
            set { SetBlockData((byte)BlockDescriptorIDs.USER_MANAGEMENT_DATA, value.ToBytes()); }
        }
    }

    /// <summary>
    /// DBID_MANAGEMENT_DATA block: the database's rights and its two flag bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DatabaseManagementData
    {
        public byte database_rights;
        public byte flags0;
        public byte flags1;
        /// <summary>
        /// Pads to four bytes, the same size as UserManagementData.
        /// </summary>
        public byte fill;

        public static DatabaseManagementData FromBytes(byte[] data) { return RecordBytes.FromBytes<DatabaseManagementData>(data); }
        public byte[] ToBytes() { return RecordBytes.ToBytes(this); }
    }

    /// <summary>
    /// Database reference record of the calibrator (SET/GET_DB_REFERENCE_SAVE_DATA).
    /// </summary>
    internal class MC6Database : DataPack.DataPackage
    {
        public const uint SIGNATURE = 0xBEA9DA7Du;

        public MC6Database() : base((byte)1, SIGNATURE, (byte)0)
        {
        }

        public MC6Database(byte[] data) : base(data, SIGNATURE, (byte)0)
        {
        }

        /// <summary>
        /// Raw bytes; UserDataHandler fills them with the 16-byte MD5 hash of the UTF-8 database
        /// name, so equal names give equal GUIDs.
        /// </summary>
        public byte[] DatabaseGuid
        {
            get { return GetBlockData((byte)BlockDescriptorIDs.DBID_GUID); }
            set { SetBlockData((byte)BlockDescriptorIDs.DBID_GUID, value); }
        }

        public DatabaseManagementData DatabaseManagementData
        {
            // Read like the user's management block: four bytes, zero-filled when short.
            get { return DatabaseManagementData.FromBytes(GetBlockData((byte)BlockDescriptorIDs.DBID_MANAGEMENT_DATA, Marshal.SizeOf(typeof(DatabaseManagementData)))); }
            set { SetBlockData((byte)BlockDescriptorIDs.DBID_MANAGEMENT_DATA, value.ToBytes()); }
        }
    }
}
