/*
 * Reads a packed 4-byte block header (id, filler, size) straight out of a byte array. DataBlock
 * wraps that header's id and size together with a payload, can rebuild the header, and sorts
 * blocks by id.
 */
using System;
using System.Runtime.InteropServices;

namespace PeltaTix.DataPack
{
    /// <summary>
    /// Sequential layout with Pack = 1 puts the fields at offsets 0, 1 and 2 with no padding, so
    /// sizeof(BlockDescriptor) is 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BlockDescriptor
    {
        /// <summary>
        /// Block Identifier.
        /// </summary>
        public byte block_id;
        public readonly byte unused_filler;
        /// <summary>
        /// Block Size in Bytes.
        /// </summary>
        public ushort block_size;

        public static unsafe BlockDescriptor BytesToBlockDescriptor(byte[] arr)
        {
            // Arrays longer than 4 bytes are accepted and only their first 4 bytes are read.
            if (arr.Length < sizeof(BlockDescriptor))
                throw new ArgumentException();

            BlockDescriptor str;
            fixed (byte* p = arr)
            {
                // The bytes are reinterpreted in machine byte order; on a little-endian host { 7,
                // 0, 16, 0 } yields block_id 7 and block_size 16.
                str = *(BlockDescriptor*)p;
            }
            return str;
        }
    }

    public class DataBlock : IComparable
    {
  
		private byte _blockId; // block identifier
		private ushort _blockSize;


        private byte[] _data; // actual data


        public DataBlock(BlockDescriptor blockDescriptor, byte[] data)
        {
            this._blockId = blockDescriptor.block_id;
            this._blockSize = blockDescriptor.block_size;
            this._data = data;
        }

        public byte BlockId { get { return _blockId; } }
        public ushort BlockSize { get { return _blockSize; } }
        public byte[] Data
        {
            get { return _data; }
            set { this._data = value; }
        }

        public BlockDescriptor GetBlockDescriptor()
        {
            BlockDescriptor blockDescriptor = new BlockDescriptor();
            blockDescriptor.block_id = this._blockId;
            blockDescriptor.block_size = this._blockSize;
            return blockDescriptor;
        }

        /// <summary>
        /// Only ids are compared, so blocks with equal ids rank equal whatever their size or data;
        /// a null argument also throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is DataBlock)
            {
                DataBlock dataBlock = (DataBlock)obj;
                return _blockId.CompareTo(dataBlock._blockId);
            }
            else
                throw new ArgumentException("object is not a DataBlock");
        }
    }

}
