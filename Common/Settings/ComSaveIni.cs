using System;
using System.Collections.Generic;
using System.Text;

namespace Common
{
    /// <summary>
    /// Stages writes to settings files in memory so that a whole settings object is saved in one
    /// file write. The first write or clear for a file copies its current content from disk;
    /// later writes change only that copy, and SaveIni puts it on disk. Keys and sections that
    /// are not written keep what the file had.
    /// </summary>
    public static class ComSaveIni
    {
        /// <summary>
        /// Staged content: file path -> section -> key -> value.
        /// </summary>
        public static Dictionary<string, Dictionary<string, Dictionary<string, string>>> dicPathAndContent =
            new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

        public static void WriteIniToDic(string strPath, string strSection, string strKey, string strValue)
        {
            IniFile.SetValue(GetContent(strPath), strSection, strKey, strValue);
        }

        /// <summary>
        /// Empties a section, so keys from an earlier, longer list do not stay in the file.
        /// </summary>
        public static void Clear(string strPath, string strSection)
        {
            GetContent(strPath)[strSection] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes the staged content of strPath to disk and drops it from the stage. Nothing is
        /// written when nothing was staged. encoding null means UTF-8.
        /// </summary>
        public static void SaveIni(string strPath, Encoding encoding = null)
        {
            Dictionary<string, Dictionary<string, string>> content;
            if (dicPathAndContent.TryGetValue(strPath, out content))
            {
                IniFile.Save(strPath, content, encoding);
                dicPathAndContent.Remove(strPath);
            }
        }

        private static Dictionary<string, Dictionary<string, string>> GetContent(string strPath)
        {
            Dictionary<string, Dictionary<string, string>> content;
            if (!dicPathAndContent.TryGetValue(strPath, out content))
            {
                content = IniFile.Load(strPath);
                dicPathAndContent.Add(strPath, content);
            }
            return content;
        }
    }
}
