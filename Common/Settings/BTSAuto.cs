using System.Drawing;
using System.IO;

namespace Common
{
    /// <summary>
    /// Values the program keeps for itself between runs (window state and size, splitter
    /// positions, recent folders): section [BTSAuto] of BTSAuto.ini in the user's settings folder.
    /// </summary>
    public static class BTSAuto
    {
        private const string Section = "BTSAuto";

        private static string FilePath
        {
            get { return Path.Combine(BTS.CurrUserConfigDir(), "BTSAuto.ini"); }
        }

        public static string Read(string strKey, string strDefault, int nSize = 1024)
        {
            return IniFile.Read(FilePath, Section, strKey, strDefault, nSize);
        }

        /// <summary>
        /// The stored integer; when it is missing or not a number the default is parsed instead,
        /// and a default that is not a number gives 0.
        /// </summary>
        public static int ReadInt(string strKey, string strDefault)
        {
            int nValue;
            if (int.TryParse(Read(strKey, strDefault), out nValue) || int.TryParse(strDefault, out nValue))
            {
                return nValue;
            }
            return 0;
        }

        /// <summary>
        /// A size stored as "width,height"; Size.Empty when neither the value nor the default
        /// has that form.
        /// </summary>
        public static Size ReadSize(string strKey, string strDefault)
        {
            Size size;
            if (TryParseSize(Read(strKey, strDefault), out size) || TryParseSize(strDefault, out size))
            {
                return size;
            }
            return Size.Empty;
        }

        public static void Write(string strKey, string strValue)
        {
            IniFile.Write(FilePath, Section, strKey, strValue);
        }

        private static bool TryParseSize(string str, out Size size)
        {
            size = Size.Empty;
            string[] parts = (str ?? string.Empty).Split(',');
            int nWidth, nHeight;
            if (parts.Length == 2 && int.TryParse(parts[0], out nWidth) && int.TryParse(parts[1], out nHeight))
            {
                size = new Size(nWidth, nHeight);
                return true;
            }
            return false;
        }
    }
}
