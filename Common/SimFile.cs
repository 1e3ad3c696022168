using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Common
{
    /// <summary>
    /// Simulation files: text files with one row per line (the step runs the rows in order).
    /// Empty lines are not rows. Rows are numbered from 1.
    /// </summary>
    public static class SimFile
    {
        /// <summary>The rows of a text.</summary>
        public static List<string> SplitRows(string text)
        {
            return (text ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)
                .Select(r => r.Trim())
                .Where(r => r.Length > 0)
                .ToList();
        }

        /// <summary>
        /// Rows startRow..endRow of the file at path (endRow &lt;= 0 or past the end: to the last
        /// row); empty, with the reason logged, when the file is missing or has no such rows.
        /// </summary>
        public static List<string> LoadAndCheckTxtSimFile(string path, int startRow, int endRow)
        {
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                LogFile.LogErr(string.Format("{0}: {1}", Resource.Resource.simFilePath, path));
                return new List<string>();
            }
            List<string> rows = SplitRows(File.ReadAllText(path));
            int first = Math.Max(1, startRow);
            int last = endRow <= 0 ? rows.Count : Math.Min(endRow, rows.Count);
            if (first > last)
            {
                LogFile.LogErr(string.Format("{0}: {1} ({2}-{3})", Resource.Resource.simFilePath, path, startRow, endRow));
                return new List<string>();
            }
            return rows.GetRange(first - 1, last - first + 1);
        }

        /// <summary>Loads the rows of a step's server file into its ListSimData (steps whose rows
        /// are kept in the plan already have them).</summary>
        public static void LoadSimFile(SimStepParam param)
        {
            if (param == null || param.ResourceTypee != SimStepParam.ResourceType.Server_File)
            {
                return;
            }
            param.ListSimData = LoadAndCheckTxtSimFile(param.SimPath, param.StartRow, param.EndRow);
        }
    }
}
