using System;
using System.Collections.Generic;
using System.IO;

namespace PeltaTix.DataPack
{
    /// <summary>
    /// A record of the calibrator's file system (instrument, result, user, database): a header, then the
    /// blocks as [BlockDescriptor][data], ordered by block id and closed by a descriptor with block id 0.
    /// Header: signature (uint), version (byte), header flags (byte), 2 bytes filler; little-endian.
    /// </summary>
    public class DataPackage
    {
        public const byte BLOCK_LIST_TERMINATOR = 0;
        private const int HEADER_SIZE = 8;
        private const int DESCRIPTOR_SIZE = 4;

        private readonly uint _signature;
        private readonly byte _version;
        private readonly byte _headerFlags;
        private readonly List<DataBlock> _blocks = new List<DataBlock>();

        /// <summary>
        /// A new, empty record.
        /// </summary>
        public DataPackage(byte version, uint signature, byte headerFlags)
        {
            _version = version;
            _signature = signature;
            _headerFlags = headerFlags;
        }

        /// <summary>
        /// Parses a record; its signature must be the given one. Bytes after the terminator are ignored.
        /// </summary>
        public DataPackage(byte[] data, uint signature, byte headerFlags)
        {
            if (data == null || data.Length < HEADER_SIZE || BitConverter.ToUInt32(data, 0) != signature)
                throw new InvalidDataException("Not a record with signature 0x" + signature.ToString("X8") + ".");

            _signature = signature;
            _version = data[4];
            _headerFlags = data[5];

            int offset = HEADER_SIZE;
            while (offset + DESCRIPTOR_SIZE <= data.Length)
            {
                byte[] descriptorBytes = new byte[DESCRIPTOR_SIZE];
                Buffer.BlockCopy(data, offset, descriptorBytes, 0, DESCRIPTOR_SIZE);
                BlockDescriptor descriptor = BlockDescriptor.BytesToBlockDescriptor(descriptorBytes);
                offset += DESCRIPTOR_SIZE;

                if (descriptor.block_id == BLOCK_LIST_TERMINATOR)
                    break;
                if (offset + descriptor.block_size > data.Length)
                    throw new InvalidDataException("Block " + descriptor.block_id + " runs past the end of the record.");

                byte[] blockData = new byte[descriptor.block_size];
                Buffer.BlockCopy(data, offset, blockData, 0, blockData.Length);
                offset += blockData.Length;

                SetBlock(new DataBlock(descriptor, blockData));
            }
        }

        public uint Signature { get { return _signature; } }
        public byte Version { get { return _version; } }

        /// <summary>
        /// Stores a block, replacing one with the same id; null removes the block.
        /// </summary>
        protected void SetBlockData(byte blockId, byte[] data)
        {
            if (data == null)
            {
                _blocks.RemoveAll(b => b.BlockId == blockId);
                return;
            }
            if (data.Length > ushort.MaxValue)
                throw new ArgumentException("Block " + blockId + " is longer than " + ushort.MaxValue + " bytes.");

            BlockDescriptor descriptor = new BlockDescriptor();
            descriptor.block_id = blockId;
            descriptor.block_size = (ushort)data.Length;
            SetBlock(new DataBlock(descriptor, (byte[])data.Clone()));
        }

        /// <summary>
        /// The data of a block, or null when the record has no such block.
        /// </summary>
        protected byte[] GetBlockData(byte blockId)
        {
            DataBlock block = _blocks.Find(b => b.BlockId == blockId);
            return block == null ? null : (byte[])block.Data.Clone();
        }

        /// <summary>
        /// The data of a block, padded with zeros to at least expectedSize bytes; an absent block gives
        /// expectedSize zeros.
        /// </summary>
        protected byte[] GetBlockData(byte blockId, int expectedSize)
        {
            byte[] data = GetBlockData(blockId) ?? new byte[0];
            if (data.Length < expectedSize)
                Array.Resize(ref data, expectedSize);
            return data;
        }

        /// <summary>
        /// The record as bytes, blocks in the order of their ids.
        /// </summary>
        public byte[] ToBytes()
        {
            List<DataBlock> blocks = new List<DataBlock>(_blocks);
            blocks.Sort();

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_signature);
            writer.Write(_version);
            writer.Write(_headerFlags);
            writer.Write((ushort)0);
            foreach (DataBlock block in blocks)
            {
                writer.Write(block.BlockId);
                writer.Write((byte)0);
                writer.Write((ushort)block.Data.Length);
                writer.Write(block.Data);
            }
            writer.Write(BLOCK_LIST_TERMINATOR);
            writer.Write((byte)0);
            writer.Write((ushort)0);
            writer.Flush();
            return stream.ToArray();
        }

        private void SetBlock(DataBlock block)
        {
            _blocks.RemoveAll(b => b.BlockId == block.BlockId);
            _blocks.Add(block);
        }
    }
}
