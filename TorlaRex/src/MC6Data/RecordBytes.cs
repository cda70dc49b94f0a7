using System;
using System.Runtime.InteropServices;

namespace TorlaRex.MC6Data
{
    /// <summary>
    /// Copies fixed-layout records (little-endian, Pack = 1) between byte arrays and structs. A shorter
    /// array is read as if padded with zeros; bytes past the record are ignored.
    /// </summary>
    internal static class RecordBytes
    {
        public static T FromBytes<T>(byte[] data) where T : struct
        {
            byte[] image = new byte[Marshal.SizeOf(typeof(T))];
            if (data != null)
                Buffer.BlockCopy(data, 0, image, 0, Math.Min(data.Length, image.Length));

            GCHandle handle = GCHandle.Alloc(image, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        public static byte[] ToBytes<T>(T record) where T : struct
        {
            byte[] image = new byte[Marshal.SizeOf(typeof(T))];
            GCHandle handle = GCHandle.Alloc(image, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(record, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return image;
        }

        /// <summary>
        /// The text bytes followed by one zero byte.
        /// </summary>
        public static byte[] WithClosingZero(byte[] text)
        {
            byte[] data = new byte[(text == null ? 0 : text.Length) + 1];
            if (text != null)
                Buffer.BlockCopy(text, 0, data, 0, text.Length);
            return data;
        }
    }
}
