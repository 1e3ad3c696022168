using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Common
{
    /// <summary>
    /// Conversions between the byte buffers of the data files and the server, and strings.
    /// </summary>
    public static class StrChg
    {
        private static Encoding Gbk
        {
            get { return Encoding.GetEncoding(936); }
        }

        /// <summary>
        /// Text of a zero-terminated buffer: UTF-8 when isUtf8, else GBK.
        /// </summary>
        public static string ByteToStr(byte[] buf, bool isUtf8 = false)
        {
            if (buf == null)
            {
                return string.Empty;
            }
            int nLen = Array.IndexOf(buf, (byte)0);
            if (nLen < 0)
            {
                nLen = buf.Length;
            }
            return (isUtf8 ? Encoding.UTF8 : Gbk).GetString(buf, 0, nLen);
        }

        public static byte[] StrToByte(string str)
        {
            return Gbk.GetBytes(str ?? string.Empty);
        }

        public static byte[] UnicodeToUtf8(string str)
        {
            return Encoding.UTF8.GetBytes(str ?? string.Empty);
        }

        /// <summary>
        /// Re-reads a string whose characters each carry one byte of GBK text.
        /// </summary>
        public static string GbkToUnicode(string str)
        {
            return Gbk.GetString(Encoding.GetEncoding(28591).GetBytes(str ?? string.Empty));
        }

        /// <summary>
        /// Bytes as upper-case hexadecimal, two digits a byte.
        /// </summary>
        public static string BufToStr16(byte[] buf)
        {
            return BitConverter.ToString(buf ?? new byte[0]).Replace("-", string.Empty);
        }

        /// <summary>
        /// The reverse of BufToStr16; a trailing odd digit is dropped.
        /// </summary>
        public static List<byte> Str16ToBuf(string str)
        {
            var list = new List<byte>();
            str = str ?? string.Empty;
            for (int i = 0; i + 1 < str.Length; i += 2)
            {
                list.Add(Convert.ToByte(str.Substring(i, 2), 16));
            }
            return list;
        }

        /// <summary>
        /// The first length bytes, padded with zeros when there are fewer (a fixed-size field).
        /// </summary>
        public static byte[] ToArray(this IEnumerable<byte> bytes, int length)
        {
            byte[] buf = new byte[length];
            int i = 0;
            foreach (byte b in bytes)
            {
                if (i >= length)
                {
                    break;
                }
                buf[i++] = b;
            }
            return buf;
        }

        /// <summary>
        /// A path without surrounding blanks and without a trailing separator.
        /// </summary>
        public static string TrimPath(string strPath)
        {
            if (string.IsNullOrEmpty(strPath))
            {
                return strPath;
            }
            string str = strPath.Trim();
            while (str.Length > 1 && (str.EndsWith("\\") || str.EndsWith("/")))
            {
                str = str.Substring(0, str.Length - 1);
            }
            return str;
        }
    }

    public static class ValueValidate
    {
        /// <summary>
        /// True when the file exists and another process holds it open.
        /// </summary>
        public static bool IsFileUsed(string strPath)
        {
            if (!File.Exists(strPath))
            {
                return false;
            }
            try
            {
                using (new FileStream(strPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
        }

        /// <summary>
        /// This machine's offset from UTC in minutes (480 for UTC+8).
        /// </summary>
        public static int GetCurrTimeZoneMin()
        {
            return (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes;
        }

        /// <summary>
        /// A device's key in the server database: the type in the top byte, the id below it.
        /// </summary>
        public static uint MakeDevUid(byte devType, int devID)
        {
            return ((uint)devType << 24) | ((uint)devID & 0xFFFFFF);
        }

        public static byte GetDevTypeFromDevUid(uint devUid)
        {
            return (byte)(devUid >> 24);
        }

        public static ushort GetDevIDFromDevUid(uint devUid)
        {
            return (ushort)(devUid & 0xFFFFFF);
        }

        /// <summary>
        /// Width of a text in character cells: a wide (non-ASCII) character takes two.
        /// </summary>
        public static int GetUnicodeLength(this string str)
        {
            int nLen = 0;
            foreach (char c in str ?? string.Empty)
            {
                nLen += c < 128 ? 1 : 2;
            }
            return nLen;
        }

        /// <summary>
        /// Approximate width in pixels of a text drawn in a font of the given height.
        /// </summary>
        public static int GetLengthF(string str, int fontHeight)
        {
            return (GetUnicodeLength(str) * fontHeight + 1) / 2;
        }
    }

    public static class MyFile
    {
        public static bool IsFileInUse(string strPath)
        {
            return ValueValidate.IsFileUsed(strPath);
        }

        public static long GetFileLength(string strPath)
        {
            return File.Exists(strPath) ? new FileInfo(strPath).Length : 0;
        }
    }

    /// <summary>
    /// A BinaryWriter that seeks to 64-bit offsets.
    /// </summary>
    public class MyBinaryWriter : BinaryWriter
    {
        public MyBinaryWriter(Stream output)
            : base(output)
        {
        }

        public long Seek(long offset, SeekOrigin origin)
        {
            Flush();
            return OutStream.Seek(offset, origin);
        }
    }
}
