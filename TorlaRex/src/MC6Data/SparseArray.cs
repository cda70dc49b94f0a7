/*
 * Expands a run-length encoded byte buffer into integers. InterpretData splits it into records of
 * a size byte, that many value bytes and a repeat byte; ToIntArray turns each record into an int
 * and emits it repeatedly.
 */
using System;
using System.Collections.Generic;

namespace TorlaRex.MC6Data
{
    internal sealed class SparseArray
    {
        private byte[] _data;

        public SparseArray(byte[] data)
        {
            _data = data;
        }

        public int[] ToIntArray()
        {
            List<int> result = new List<int>();

            Item[] temp = this.InterpretData();

            foreach (Item i in temp)
            {
                int value = 0;

                byte[] tempData = new byte[4];

                i.Data.CopyTo(tempData, 0);
                // Value bytes fill the low end of a zeroed four-byte buffer, read in
                // BitConverter's platform byte order.
                value = BitConverter.ToInt32(tempData, 0);

                result.Add(value);
                // Emits the value Count extra times, Count+1 in all: record bytes 1,5,2 give 5,5,5
                // on little-endian.
                for (int c = 0; c < i.Count; c++) result.Add(value);
            }

            return result.ToArray();
        }

        private Item[] InterpretData()
        {
            List<Item> temp = new List<Item>();

            // A null buffer yields no records, so ToIntArray returns an empty array.
            if (_data != null)
            {
                int p = 0;

                // temp data byte array
                byte[] td;

                while (p < _data.Length)
                {
                    // data size in bytes
                    byte s = _data[p];

                    td = new byte[s];

                    for (int i = 0; i < s; i++)
                        td[i] = _data[p + i + 1];

                    temp.Add(new Item(s, td, _data[p + s + 1]));

                    // Skips the size byte, s value bytes and count byte.
                    p = p + 1 + s + 1;
                }
            }

            return temp.ToArray();
        }

        private sealed class Item
        {
            public byte Size;
            public byte[] Data;
            public byte Count;

            public Item(byte size, byte[] data, byte count)
            {
                Size = size;
                Data = data;
                Count = count;
            }
        }
    }
}
