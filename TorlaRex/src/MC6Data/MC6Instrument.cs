/*
 * Stores and fetches data blocks through the base data package, keyed by BlockDescriptorIDs values
 * that are cast to byte ids before each base call.
 */
using TorlaRex.Helpers;
using TorlaRex.MC6Data.Constants;

namespace TorlaRex.MC6Data
{
    partial class MC6Instrument : DataPack.DataPackage
    {
        protected void SetBlockData(BlockDescriptorIDs blockId, byte[] data)
        {
            base.SetBlockData((byte)blockId, data);
        }

        /// <summary>
        /// Declared new to hide the base byte-keyed method, so callers here pass an enum value.
        /// </summary>
        protected new byte[] GetBlockData(BlockDescriptorIDs blockID)
        {
            return base.GetBlockData((byte)blockID);
        }
        protected new byte[] GetBlockData(BlockDescriptorIDs blockID, int expectedSize)
        {
            return base.GetBlockData((byte)blockID, expectedSize);
        }

        public MC6Instrument() : base((byte)1, 0xBEA9DA7Au, (byte)0)
        {

        }

        /// <summary>
        /// Uses the same 0xBEA9DA7A constant as the parameterless constructor when building from
        /// bytes.
        /// </summary>
        public MC6Instrument(byte[] data) : base(data, 0xBEA9DA7Au, (byte)0)
        {

        }
    }
}
