using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Common
{
    /// <summary>
    /// A CSV file written in blocks: cells are set by 1-based row and column into a buffer, Save
    /// writes the buffer's rows to the file and Clear empties it for the next block.
    /// </summary>
    public class CsvStreamWriter
    {
        private readonly string _fileName;
        private readonly SortedDictionary<int, SortedDictionary<int, string>> _rows = new SortedDictionary<int, SortedDictionary<int, string>>();

        public CsvStreamWriter(string fileName)
        {
            _fileName = fileName;
        }

        public string this[int row, int col]
        {
            get
            {
                SortedDictionary<int, string> cells;
                string value;
                return _rows.TryGetValue(row, out cells) && cells.TryGetValue(col, out value) ? value : string.Empty;
            }
            set
            {
                SortedDictionary<int, string> cells;
                if (!_rows.TryGetValue(row, out cells))
                {
                    cells = new SortedDictionary<int, string>();
                    _rows[row] = cells;
                }
                cells[col] = value;
            }
        }

        /// <summary>
        /// Writes the buffered rows, from row 1 to the last one set; append false starts the file anew.
        /// </summary>
        public void Save(bool append = true)
        {
            using (var writer = new StreamWriter(_fileName, append, new UTF8Encoding(true)))
            {
                int nLastRow = _rows.Count == 0 ? 0 : _rows.Keys.Last();
                for (int row = 1; row <= nLastRow; row++)
                {
                    SortedDictionary<int, string> cells;
                    if (_rows.TryGetValue(row, out cells))
                    {
                        int nLastCol = cells.Keys.Last();
                        writer.WriteLine(string.Join(",", Enumerable.Range(1, nLastCol).Select(col => Quote(this[row, col]))));
                    }
                    else
                    {
                        writer.WriteLine();
                    }
                }
            }
        }

        public void Clear()
        {
            _rows.Clear();
        }

        private static string Quote(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }
    }
}
