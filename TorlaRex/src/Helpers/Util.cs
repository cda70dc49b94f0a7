/*
 * Static helpers, with no shared state, for splitting slash-separated paths into segments,
 * handling zero-terminated byte and string data, combining, splitting, mirroring and padding
 * arrays, reading and writing bit fields in an int, and reading or writing public fields by name
 * through reflection. Some helpers build on others: the byte overload of CutAtFirstZeroChar uses
 * GetIndexOfFirstZeroChar, IfNoNullAtEndAddOne uses AddByteArrays, both Expand methods use
 * ReverseArray, and SetBits uses GetBits. Every array helper that changes content returns a new
 * array, except where noted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TorlaRex.Helpers
{
    internal static class Util
    {
        /// <summary>
        /// Splits a path into segments, keeping "data" and "cal" as plain segments when the path
        /// starts with "/data/cal", and prefixing every later segment with "!". Example:
        /// "/data/cal/!a/!b" loses its prefix to become "/!a/!b", then "!a/!b" after trimming, then
        /// "a/!b", and splits into "a" and "b", giving ["data", "cal", "!a", "!b"].
        /// </summary>
        public static string[] SplitPlantPath(string sPath)
        {
            var list = new List<string>();

            if (sPath.StartsWith("/data/cal"))
            {
                // Splitting the literal gives "", "data" and "cal"; the empty first element, from
                // the leading slash, is filtered out below.
                var plantList = "/data/cal".Split('/');
                if (plantList != null)
                {
                    foreach(string element in plantList)
                    {
                        if (element != null && element != "")
                        {
                            list.Add(element);
                        }
                    }
                }
                sPath = sPath.Remove(0, "/data/cal".Length);
            }

            // A path equal to the prefix alone returns just ["data", "cal"]; an empty input
            // returns an empty array.
            if( sPath.Length == 0)
            {
                return list.ToArray();
            }

            sPath = sPath.TrimStart('/');
            // TrimStart removes every leading '!', so "!!a" still yields the single segment "!a".
            sPath = sPath.TrimStart('!');
            string[] arr = sPath.Split(new string[] { "/!" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string element in arr)
            {
                if (element != null && element != "")
                {
                    list.Add("!" + element);
                }
            }


            return list.ToArray();
        }

        public static string CutAtFirstZeroChar(string scrString)
        {
            if (scrString == null)
                throw new ArgumentNullException("scrString");

            // Returns the text before the first '\0', or the whole string when there is none; an
            // empty string returns "".
            return scrString.Split(new char[] { '\0' })[0];
        }

        /// <summary>
        /// Unlike the string overload, this keeps the zero byte itself: [1, 2, 0, 3] becomes [1, 2,
        /// 0]. When no zero exists, the same array instance is returned, not a copy.
        /// </summary>
        public static byte[] CutAtFirstZeroChar(byte[] data)
        {
            int index = GetIndexOfFirstZeroChar(data);

            if (index == -1)
                return data;

            byte[] result = new byte[index + 1];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = data[i];
            }

            return result;
        }

        public static int GetIndexOfFirstZeroChar(byte[] data)
        {
            // Stays -1 when no zero byte is found, including for an empty array.
            int index = -1;
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == 0)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Ensures a trailing zero terminator by appending one byte when needed; an array that
        /// already ends in 0 is returned as the same instance.
        /// </summary>
        public static byte[] IfNoNullAtEndAddOne(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            if (data.Length < 1)
                throw new ArgumentException("Length cannot be less than 1.", "data");
            if (data[data.GetUpperBound(0)] != 0)
            {
                byte[] array = new byte[1];
                array[0] = 0;
                data = AddByteArrays(data, array);
            }

            return data;
        }

        public static string IfNoZeroCharAtEndAddOne(this string scrString)
        {
            if (scrString == null)
                throw new ArgumentNullException("scrString");

            // An empty string has no last character to test, so it becomes "\0".
            if (scrString == "" || scrString[scrString.Length - 1] != 0)
            {
                scrString = scrString + '\0';
            }

            return scrString;
        }

        public static byte[] AddByteArrays(byte[] data1, byte[] data2)
        {
            if (data1 == null || data2 == null)
                throw new ArgumentNullException();

            // The result is data1 followed by data2 in a new buffer of the combined length.
            byte[] buffer = new byte[data1.Length + data2.Length];
            data1.CopyTo(buffer, 0);
            data2.CopyTo(buffer, data1.Length);

            return buffer;
        }

        public static T[] ReverseArray<T>(T[] array)
        {
            T[] rev = new T[array.Length];

            for (int i = 0; i < array.Length; i++)
            {
                rev[i] = array[array.Length - i - 1];
            }


            return rev;
        }

        /// <summary>
        /// Mirrors the array around its last element without repeating it: [1, 2, 3] becomes [1, 2,
        /// 3, 2, 1], length 2n - 1.
        /// </summary>
        public static T[] ExpandUpDown<T>(T[] array)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            if (array.Length == 0)
                return new T[0];
            T[] expanded = new T[(array.Length * 2) - 1];
            T[] reversed = ReverseArray(array);
            array.CopyTo(expanded, 0);

            // Starting at index n - 1 overwrites the last copied element with reversed[0], which
            // is the same value, so the centre appears once.
            for (int i = array.Length - 1; i < expanded.Length; i++)
            {
                expanded[i] = reversed[i - (array.Length - 1)];
            }

            return expanded;
        }

        /// <summary>
        /// The opposite mirror of ExpandUpDown: [1, 2, 3] becomes [3, 2, 1, 2, 3], with the
        /// reversed copy first and the original array second, sharing the centre element.
        /// </summary>
        public static T[] ExpandDownUp<T>(T[] array)
        {
            if (array.Length == 0)
                return new T[0];


            T[] expanded = new T[(array.Length * 2) - 1];

            T[] reversed = ReverseArray(array);
            
            reversed.CopyTo(expanded, 0);

            for (int i = array.Length - 1; i < expanded.Length; i++)
            {
                expanded[i] = array[i - (array.Length - 1)];
            }

            return expanded;

        }

        /// <summary>
        /// Builds a key from the UTF-8 bytes of the path, forced to end in '/', followed by the raw
        /// fileKey bytes; "a/b" and "a/b/" produce the same key prefix "a/b/".
        /// </summary>
        public static byte[] CreateInstrumentKey(string sPath, byte[] fileKey)
        {
            var arrList = new List<byte>();

            if (!sPath.EndsWith("/"))
            {
                sPath = sPath + "/";
            }

            arrList.AddRange(Encoding.UTF8.GetBytes(sPath));

            arrList.AddRange(fileKey);

            return arrList.ToArray();
        }

        /// <summary>
        /// Cuts data into consecutive chunks of exactly size bytes; 6 bytes with size 2 give 3
        /// chunks, and an empty array gives no chunks.
        /// </summary>
        public static byte[][] SplitIntoArrays(byte[] data, int size)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            
            if (size < 1)
                throw new ArgumentException("Cannot be less than 1.", "size");

            if (data.Length % size != 0)
                throw new ArgumentException("Function cannot handle uneven arrays.", "data");
            
            List<byte[]> buffer = new List<byte[]>();

            for (int i = 0; i < data.Length; i += size)
            {
                byte[] tempData = new byte[size];
                for (int j = 0; j < size; j++)
                {
                    tempData[j] = data[i + j];
                }
                buffer.Add(tempData);
            }
            
            return buffer.ToArray();
        }

        /// <summary>
        /// lengthOfFirst must lie between 0 and source.Length; first receives that many leading
        /// values and second receives the rest.
        /// </summary>
        public static void SplitFloatArray(float[] source,
                                           out float[] first,
                                           out float[] second,
                                           int lengthOfFirst)
        {
            
            first  = new float[lengthOfFirst];
            second = new float[source.Length - lengthOfFirst];

            Array.Copy(source, 0, first, 0, lengthOfFirst);
            Array.Copy(source, lengthOfFirst, second, 0, source.Length - lengthOfFirst);
            
        }

        public static Array GetRange(Array array, int start, int count)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            var arrayType = array.GetType().GetElementType();
            // The range keeps the source's element type, so an int[] in gives an int[] out;
            // Array.Copy throws when start + count exceeds the source length.
            var range = Array.CreateInstance(arrayType, count);
            Array.Copy(array, start, range, 0, count);
            return range;
        }

        /// <summary>
        /// Zero-pads the array up to expectedSize and replaces the caller's reference; an array
        /// already at least that long is left as it is and never shrunk.
        /// </summary>
        public static void ExtendArray(ref byte[] arr, int expectedSize)
        {
            if (arr.Length < expectedSize)
            {
                var newArray = new byte[expectedSize];
                Array.Clear(newArray, 0, newArray.Length);
                Buffer.BlockCopy(arr, 0, newArray, 0, arr.Length);
                arr = newArray;
            }
        }

        /// <summary>
        /// True when both arrays are null, or have the same length and equal elements.
        /// </summary>
        public static bool DoArraysEquals<T>(T[] array1, T[] array2)
        {
            // Both null gives true; exactly one null gives false.
            if (array1 == null || array2 == null)
                return array1 == array2;
            if (array1.Length != array2.Length)
                return false;
            for (int i = 0; i < array1.Length; i++)
            {
                // object.Equals compares elements by value through their Equals override, not by
                // reference for value types.
                if (!Equals(array1[i], array2[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Drops only the zeros after the last nonzero byte, keeping inner zeros: [0, 1, 0, 2, 0,
        /// 0] becomes [0, 1, 0, 2]. An all-zero or empty array gives an empty array.
        /// </summary>
        public static byte[] RemoveTrailingZeros(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            var newArr = new List<byte>();

            // Scanning from the end, this flag becomes true at the first nonzero byte and stays
            // true, so every earlier byte is kept.
            bool IsEmpty = false;

            for (int i = data.Length - 1; i >= 0; i--)
            {
                if (data[i] != 0)
                {
                    IsEmpty = true;
                }

                if (IsEmpty)
                {
                    newArr.Insert(0, data[i]);
                }

            }

            return newArr.ToArray();
        }

        /// <summary>
        /// True when every byte is zero, which also holds for a zero-length array.
        /// </summary>
        public static bool IsEmpty(byte[] arr)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Extracts count bits starting at bit index: GetBits(0b10110100, 2, 3) shifts to 0b101101
        /// and masks with 0b111, giving 5. C# masks shift counts to five bits, so count 32 makes
        /// the mask 0.
        /// </summary>
        public static int GetBits(int src, int index, int count)
        {
            return ((src >> index) & ((1 << count) - 1));
        }

        /// <summary>
        /// Replaces count bits of dst at dstIndex with count bits of src taken from srcIndex.
        /// Example: dst 0xFF, src 2, dstIndex 4, srcIndex 0, count 2 gives mask ...FFCF, dst 0xCF,
        /// src bits 0x20, result 0xEF.
        /// </summary>
        public static int SetBits(int dst, int src, int dstIndex, int srcIndex, int count)
        {
            // Shifting Int32.MaxValue left by count and inverting leaves the low count bits set;
            // shifting by dstIndex and inverting again clears just the target window.
            int bitmask = Int32.MaxValue;
            bitmask <<= count;
            bitmask = ~bitmask;
            bitmask <<= dstIndex;
            bitmask = ~bitmask;

            dst = dst & bitmask;

            src = GetBits(src, srcIndex, count);
            src = src << dstIndex;

            return dst | src;

        }

        /// <summary>
        /// Returns the length including the terminating zero byte, or the full array length when
        /// there is none: [65, 66, 0, 67] gives 3, matching the length CutAtFirstZeroChar(byte[])
        /// keeps.
        /// </summary>
        internal static int GetStringLength(byte[] arr)
        {
            int i = 0;
            i = 0;
            while (i < arr.Length)
            {
                if (arr[i] == 0) return i + 1;
                i++;
            }
            return i;
        }

        /// <summary>
        /// Get the The object's field and sets it's Value.
        /// </summary>
        /// <param name="data">
        /// Object which contains the fields
        /// </param>
        /// <param name="fieldName">
        /// Name of the field.
        /// </param>
        /// <param name="value">
        /// Value to set.
        /// </param>
        /// <returns>
        /// Returns the passed object.
        /// </returns>
        public static object GetFieldAndSetValue(object data, string fieldName, float value)
        {
            // GetFields without flags matches only public fields; only the first field with that
            // exact name is set. For a boxed struct, the box is changed and returned, so callers
            // must use the return value.
            foreach (var field in data.GetType().GetFields().Where(f => f.Name == fieldName))
            {
                field.SetValue(data, value);
                return data;
            }
            throw new Exception("Field '" + fieldName + "' not found. Please correct the problem.");
        }

        /// <summary>
        /// Get the The object's field and sets it's Value.
        /// </summary>
        /// <param name="data">
        /// Object which contains the fields
        /// </param>
        /// <param name="fieldName">
        /// Name of the field.
        /// </param>
        /// <param name="value">
        /// Value to set.
        /// </param>
        /// <returns>
        /// Returns the passed object.
        /// </returns>
        public static object GetFieldAndSetValue(object data, string fieldName, sbyte value)
        {
            // Same lookup as the float overload; the boxed sbyte must suit the field's type or
            // SetValue throws.
            foreach (var field in data.GetType().GetFields().Where(f => f.Name == fieldName))
            {
                field.SetValue(data, value);
                return data;
            }
            throw new Exception("Field '" + fieldName + "' not found. Please correct the problem.");
        }

        /// <summary>
        /// Get the field of the object.
        /// </summary>
        /// <param name="data">
        /// Object containing the field.
        /// </param>
        /// <param name="fieldName">
        /// Name of the field.
        /// </param>
        /// <param name="skipFirst">
        /// Skip the first found field.
        /// </param>
        /// <returns>
        /// Array containing the field(s).
        /// </returns>
        public static object[] GetValuesByField(object data, string fieldName, bool skipFirst)
        {
            var fieldBuffer = new List<object>();
            // StartsWith matches by prefix, so "val" also picks up "value1" and "valX"; values are
            // collected in the order GetFields returns the fields.
            foreach (var field in data.GetType().GetFields().Where(f => f.Name.StartsWith(fieldName)))
            {
                // Only the first matching field is dropped, after which skipFirst stays false for
                // the rest of the loop.
                if (skipFirst)
                {
                    skipFirst = false;
                }
                else
                {
                    fieldBuffer.Add(field.GetValue(data));
                }
            }
            return fieldBuffer.ToArray();
        }
    }
}
