using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Common
{
    /// <summary>
    /// Settings files in the Windows INI format, read and written here in C#:
    /// "[section]" lines open a section and "key=value" lines hold its values (key and value
    /// trimmed, the first '=' splits). Sections and keys ignore case. Blank lines, ';' and '#'
    /// comments and lines that are neither a section nor a key (or a key before any section)
    /// are skipped. Files are UTF-8. A missing file reads as empty, so every read gives the
    /// caller's default.
    /// </summary>
    public static class IniFile
    {
        private static readonly object _sync = new object();

        /// <summary>
        /// The value of key in section, or strDefault when the file, section or key is missing.
        /// As with a buffer of nSize characters, at most nSize - 1 characters are returned.
        /// </summary>
        public static string Read(string strPath, string strSection, string strKey, string strDefault, int nSize)
        {
            string value = GetValue(Load(strPath), strSection, strKey) ?? strDefault;
            if (value != null && nSize > 0 && value.Length >= nSize)
            {
                value = value.Substring(0, nSize - 1);
            }
            return value;
        }

        /// <summary>
        /// Sets key in section and rewrites the file at once, creating file and folder as needed.
        /// </summary>
        public static void Write(string strPath, string strSection, string strKey, string strValue)
        {
            lock (_sync)
            {
                var content = Load(strPath);
                SetValue(content, strSection, strKey, strValue);
                Save(strPath, content, null);
            }
        }

        /// <summary>
        /// Reads strFile in the current user's settings folder, BTS.CurrUserConfigDir().
        /// </summary>
        public static string ReadDocuments(string strFile, string strSection, string strKey, string strDefault = "", int nSize = 1024)
        {
            return Read(Path.Combine(BTS.CurrUserConfigDir(), strFile), strSection, strKey, strDefault, nSize);
        }

        /// <summary>
        /// Writes strFile in the current user's settings folder, BTS.CurrUserConfigDir().
        /// </summary>
        public static void WriteDocuments(string strFile, string strSection, string strKey, string strValue)
        {
            Write(Path.Combine(BTS.CurrUserConfigDir(), strFile), strSection, strKey, strValue);
        }

        /// <summary>
        /// The whole file as section -> key -> value, in file order; empty when the file is missing.
        /// </summary>
        internal static Dictionary<string, Dictionary<string, string>> Load(string strPath)
        {
            var content = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            string path = LocalPath(strPath);
            string[] lines;
            lock (_sync)
            {
                if (!File.Exists(path))
                {
                    return content;
                }
                lines = File.ReadAllLines(path, Encoding.UTF8);
            }

            Dictionary<string, string> section = null;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    if (!content.TryGetValue(name, out section))
                    {
                        section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        content.Add(name, section);
                    }
                    continue;
                }
                int nPos = line.IndexOf('=');
                if (section == null || nPos <= 0)
                {
                    continue;
                }
                section[line.Substring(0, nPos).Trim()] = line.Substring(nPos + 1).Trim();
            }
            return content;
        }

        /// <summary>
        /// Writes the whole content over the file, creating its folder; encoding null means UTF-8.
        /// </summary>
        internal static void Save(string strPath, Dictionary<string, Dictionary<string, string>> content, Encoding encoding)
        {
            var sb = new StringBuilder();
            foreach (var section in content)
            {
                sb.Append('[').Append(section.Key).AppendLine("]");
                foreach (var pair in section.Value)
                {
                    sb.Append(pair.Key).Append('=').AppendLine(pair.Value);
                }
                sb.AppendLine();
            }

            string path = LocalPath(strPath);
            lock (_sync)
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(dir);
                File.WriteAllText(path, sb.ToString(), encoding ?? new UTF8Encoding(false));
            }
        }

        internal static string GetValue(Dictionary<string, Dictionary<string, string>> content, string strSection, string strKey)
        {
            Dictionary<string, string> section;
            string value;
            if (content != null && content.TryGetValue(strSection, out section) && section.TryGetValue(strKey, out value))
            {
                return value;
            }
            return null;
        }

        internal static void SetValue(Dictionary<string, Dictionary<string, string>> content, string strSection, string strKey, string strValue)
        {
            Dictionary<string, string> section;
            if (!content.TryGetValue(strSection, out section))
            {
                section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                content.Add(strSection, section);
            }
            section[strKey] = strValue ?? string.Empty;
        }

        /// <summary>
        /// Callers build paths with '\'; on Linux that is turned into the local separator.
        /// </summary>
        internal static string LocalPath(string strPath)
        {
            return Path.DirectorySeparatorChar == '\\' ? strPath : strPath.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
