/*
 * Reads one cell of a query result as a string, bytes, date or number. Value checks the view, row,
 * column and NULL. Number wraps a conversion delegate, so a cell that cannot be converted also
 * yields the default instead of throwing. Callers can therefore pass the null view of a failed
 * query straight in, but cannot tell a real 0 from a failure.
 */
using System;
using System.Data;
using System.Globalization;

namespace Common
{
    /// <summary>
    /// Reads one column of one row of a query result. A missing result, row, column or a NULL
    /// gives the type's default (empty string, 0, null bytes, DateTime.MinValue).
    /// </summary>
    public static class Sql
    {
        private static object Value(DataView dataView, int row, string column)
        {
            // The row is checked against Count, so row 0 of an empty result gives null rather than
            // throwing; a column the query did not select is treated the same way.
            if (dataView == null || row < 0 || row >= dataView.Count || !dataView.Table.Columns.Contains(column))
            {
                return null;
            }
            object value = dataView[row][column];
            // A database NULL arrives as DBNull.Value; turning it into null leaves callers a
            // single case to test.
            return value == DBNull.Value ? null : value;
        }

        private static T Number<T>(DataView dataView, int row, string column, Func<object, T> convert)
        {
            object value = Value(dataView, row, column);
            if (value == null)
            {
                return default(T);
            }
            // Any conversion exception becomes default(T). For example, a bigint 5000000000 read
            // by ParseUInt32 overflows and gives 0, as does text that is not a number.
            try
            {
                return convert(value);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        public static string ParseStr(DataView dataView, int row, string column)
        {
            object value = Value(dataView, row, column);
            if (value == null)
            {
                return string.Empty;
            }
            if (value is DateTime)
            {
                // A fixed pattern keeps the text the same whatever the current culture is.
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            }
            if (value is byte[])
            {
                return StrChg.ByteToStr((byte[])value, true);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The bytes of a BLOB column; a text column gives its UTF-8 bytes.
        /// </summary>
        public static byte[] ParseBytes(DataView dataView, int row, string column)
        {
            object value = Value(dataView, row, column);
            if (value is byte[])
            {
                return (byte[])value;
            }
            return value == null ? null : StrChg.UnicodeToUtf8(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public static DateTime ParseDateTime(DataView dataView, int row, string column)
        {
            // Driver DateTime values pass through unchanged; anything else is parsed as
            // invariant-culture text, and a failed parse gives default(DateTime), which equals
            // DateTime.MinValue.
            return Number(dataView, row, column, v => v is DateTime ? (DateTime)v : DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
        }

        public static byte ParseByte(DataView dataView, int row, string column)
        {
            return Number(dataView, row, column, v => Convert.ToByte(v, CultureInfo.InvariantCulture));
        }

        public static double ParseDouble(DataView dataView, int row, string column)
        {
            return Number(dataView, row, column, v => Convert.ToDouble(v, CultureInfo.InvariantCulture));
        }

        public static int ParseInt32(DataView dataView, int row, string column)
        {
            // Convert.ToInt32 rounds a fractional decimal or double to the nearest even integer,
            // so 2.5 gives 2 and 3.5 gives 4.
            return Number(dataView, row, column, v => Convert.ToInt32(v, CultureInfo.InvariantCulture));
        }

        public static ushort ParseUInt16(DataView dataView, int row, string column)
        {
            return Number(dataView, row, column, v => Convert.ToUInt16(v, CultureInfo.InvariantCulture));
        }

        public static uint ParseUInt32(DataView dataView, int row, string column)
        {
            return Number(dataView, row, column, v => Convert.ToUInt32(v, CultureInfo.InvariantCulture));
        }

        public static ulong ParseUInt64(DataView dataView, int row, string column)
        {
            return Number(dataView, row, column, v => Convert.ToUInt64(v, CultureInfo.InvariantCulture));
        }
    }
}
