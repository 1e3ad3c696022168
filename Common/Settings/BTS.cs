using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Program-wide helpers: where the program and its settings live, number rounding, file names.
    /// </summary>
    public static partial class BTS
    {
        /// <summary>
        /// Values closer to zero than this count as zero.
        /// </summary>
        private const double ZeroLimit = 1e-6;

        /// <summary>
        /// The program's folder, without a trailing separator.
        /// </summary>
        public static string ExePath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// The settings shared by all users: Config under the program's folder.
        /// </summary>
        public static string ConfigDir()
        {
            return Path.Combine(ExePath(), "Config");
        }

        /// <summary>
        /// The current user's settings: BTSDA under the user's application-data folder
        /// (~/.config/BTSDA on Linux).
        /// </summary>
        public static string CurrUserConfigDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BTSDA");
        }

        /// <summary>
        /// Where a Windows service is installed. Linux has no service registry: the server's
        /// files are taken to sit in the program's own folder.
        /// </summary>
        public static string GetWindowsServiceInstallPath(string strServiceName)
        {
            return ExePath();
        }

        public static bool IsZero(this double value)
        {
            return Math.Abs(value) < ZeroLimit;
        }

        /// <summary>
        /// Rounded to the nearest integer, halves away from zero.
        /// </summary>
        public static int ToInt32(double value)
        {
            return (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rounded to the nearest integer, halves away from zero.
        /// </summary>
        public static uint ToUInt32(double value)
        {
            return (uint)Math.Round(value, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The name with every character that Windows forbids in file names (and control
        /// characters) replaced by '_', so the same name works on both systems.
        /// </summary>
        public static string ResetPath(string strName)
        {
            var sb = new StringBuilder(strName ?? string.Empty);
            for (int i = 0; i < sb.Length; i++)
            {
                if (sb[i] < ' ' || "\\/:*?\"<>|".IndexOf(sb[i]) >= 0)
                {
                    sb[i] = '_';
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Sets the current thread's UI culture from a language setting (an enum value whose
        /// name names the language), so resource strings follow it. Number formats do not change.
        /// </summary>
        public static void RefreshLanguage(Enum language)
        {
            string strName = language.ToString();
            string strCulture = "en-US";
            if (strName.Contains("ChineseSimplified"))
            {
                strCulture = "zh-CN";
            }
            else if (strName.Contains("ChineseTraditional"))
            {
                strCulture = "zh-TW";
            }
            else if (strName.Contains("Japan"))
            {
                strCulture = "ja-JP";
            }
            else if (strName.Contains("Korea"))
            {
                strCulture = "ko-KR";
            }
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(strCulture);
        }

        /// <summary>
        /// Puts strFile into the zip archive strArchive at its top level, replacing an entry of
        /// the same name, through the "zip" command (Info-ZIP). Failures are logged.
        /// </summary>
        public static void UseCmdCompress(string strFile, string strArchive)
        {
            try
            {
                var info = new ProcessStartInfo("zip", string.Format("-j -q \"{0}\" \"{1}\"", strArchive, strFile))
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (Process process = Process.Start(info))
                {
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        LogFile.LogErr(string.Format("UseCmdCompress: zip exited with {0} for {1}", process.ExitCode, strArchive));
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("UseCmdCompress {0}", ex));
            }
        }
    }
}
