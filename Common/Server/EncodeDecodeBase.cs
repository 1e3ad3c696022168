/*
 * Converts numbers to and from raw bytes in a chosen byte order. Encoders append a value's bytes
 * to the end of the list, and decoders read at pos and move it forward. A packet must therefore be
 * decoded in the order it was encoded, with the same bBigEndian each time.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Writes values into and reads them from a byte list in a fixed byte order, as the test
    /// server's packets carry them: bBigEndian false is little-endian.
    /// </summary>
    public static class EncodeDecodeBase
    {
        /// <summary>
        /// The bytes are reversed only when the machine's order differs from the requested one. For
        /// example, uint 1 written big-endian on a little-endian machine goes from 01 00 00 00 to
        /// 00 00 00 01.
        /// </summary>
        private static void Add(List<byte> list, byte[] bytes, bool bBigEndian)
        {
            if (BitConverter.IsLittleEndian == bBigEndian)
            {
                Array.Reverse(bytes);
            }
            list.AddRange(bytes);
        }

        /// <summary>
        /// Copies size bytes starting at pos and advances pos past them. If fewer bytes remain, the
        /// indexer throws before pos moves. The reversal puts the bytes back into machine order so
        /// BitConverter can read them.
        /// </summary>
        private static byte[] Take(IList<byte> list, ref int pos, int size, bool bBigEndian)
        {
            byte[] bytes = new byte[size];
            for (int i = 0; i < size; i++)
            {
                bytes[i] = list[pos + i];
            }
            pos += size;
            if (BitConverter.IsLittleEndian == bBigEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        /// <summary>
        /// Appends the eight bytes of the IEEE 754 double.
        /// </summary>
        public static void EncodeValue(List<byte> list, double value, bool bBigEndian)
        {
            Add(list, BitConverter.GetBytes(value), bBigEndian);
        }

        public static void EncodeValue(List<byte> list, ulong value, bool bBigEndian)
        {
            Add(list, BitConverter.GetBytes(value), bBigEndian);
        }

        public static void EncodeValue(List<byte> list, uint value, bool bBigEndian)
        {
            Add(list, BitConverter.GetBytes(value), bBigEndian);
        }

        public static void EncodeValue(List<byte> list, int value, bool bBigEndian)
        {
            Add(list, BitConverter.GetBytes(value), bBigEndian);
        }

        /// <summary>
        /// Appends two bytes.
        /// </summary>
        public static void EncodeValue(List<byte> list, ushort value, bool bBigEndian)
        {
            Add(list, BitConverter.GetBytes(value), bBigEndian);
        }

        /// <summary>
        /// Each decoder consumes exactly its type's width (2, 4 or 8 bytes).
        /// </summary>
        public static ushort DecodeUInt16(IList<byte> list, ref int pos, bool bBigEndian)
        {
            return BitConverter.ToUInt16(Take(list, ref pos, 2, bBigEndian), 0);
        }

        public static int DecodeInt32(IList<byte> list, ref int pos, bool bBigEndian)
        {
            return BitConverter.ToInt32(Take(list, ref pos, 4, bBigEndian), 0);
        }

        public static uint DecodeUInt32(IList<byte> list, ref int pos, bool bBigEndian)
        {
            return BitConverter.ToUInt32(Take(list, ref pos, 4, bBigEndian), 0);
        }

        public static ulong DecodeUInt64(IList<byte> list, ref int pos, bool bBigEndian)
        {
            return BitConverter.ToUInt64(Take(list, ref pos, 8, bBigEndian), 0);
        }
    }
}
