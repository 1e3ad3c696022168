using System.Globalization;
using System.IO;

namespace Common
{
    /// <summary>
    /// Switches for testing and upkeep, read from section [TestSimu] of TestSimu.ini in the
    /// shared settings folder; a missing file or key gives the defaults.
    /// </summary>
    public static class TestSimuIni
    {
        private const string Section = "TestSimu";

        private static string FilePath
        {
            get { return Path.Combine(BTS.ConfigDir(), "TestSimu.ini"); }
        }

        /// <summary>
        /// Debug mode: errors that are otherwise only logged are also shown or thrown.
        /// </summary>
        public static bool IsBTSClientDebug()
        {
            return Read("BTSClientDebug", "0") == "1";
        }

        /// <summary>
        /// Seconds to wait for the test server to answer a connection; 10 by default.
        /// </summary>
        public static int GetConnectNetTimeout()
        {
            int nValue;
            return int.TryParse(Read("ConnectNetTimeout", "10"), out nValue) && nValue > 0 ? nValue : 10;
        }

        /// <summary>
        /// Temporary data files not used for this many days are deleted; 7 by default.
        /// </summary>
        public static double GetTempFileDays()
        {
            double dValue;
            return double.TryParse(Read("TempFileDays", "7"), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue) && dValue > 0 ? dValue : 7;
        }

        private static string Read(string strKey, string strDefault)
        {
            return IniFile.Read(FilePath, Section, strKey, strDefault, 1024).Trim();
        }
    }
}
