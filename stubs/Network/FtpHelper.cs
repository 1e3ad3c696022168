// Stand-in for the FTP upload of finished backups (an FTP server on the production line).
// Nothing is sent over the network: "ftp://host[:port]/a/b" is the folder a/b under the local
// folder named by the environment variable BTSDA_FTP_DIR (default: the folder "ftp" beside the
// program). User name and password are not checked.
using System;
using System.IO;

namespace Common
{
    public static class FtpHelper
    {
        public const string SettingName = "BTSDA_FTP_DIR";

        public static string RootDir()
        {
            string setting = Environment.GetEnvironmentVariable(SettingName);
            return string.IsNullOrWhiteSpace(setting) ? Path.Combine(BTS.ExePath(), "ftp") : setting;
        }

        /// <summary>
        /// The local folder of an FTP address (scheme and host dropped).
        /// </summary>
        public static string LocalPath(string strUri)
        {
            string path = strUri ?? string.Empty;
            int scheme = path.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
            {
                path = path.Substring(scheme + 3);
                int slash = path.IndexOf('/');
                path = slash >= 0 ? path.Substring(slash + 1) : string.Empty;
            }
            return Path.Combine(RootDir(), path.Replace('\\', '/').Trim('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public static bool RemoteFtpDirExists(string strUri, string strUser, string strPwd)
        {
            return Directory.Exists(LocalPath(strUri));
        }

        public static void MakeDir(string strUri, string strUser, string strPwd)
        {
            Directory.CreateDirectory(LocalPath(strUri));
        }

        /// <summary>
        /// Copies the local file into the folder strFolder of the server as strFileName; false
        /// when it cannot be read or written (logged).
        /// </summary>
        public static bool FileUpLoad(string strLocalFile, string strServer, string strFolder, string strFileName, string strUser, string strPwd)
        {
            try
            {
                string dir = LocalPath(strServer.TrimEnd('/') + "/" + strFolder);
                Directory.CreateDirectory(dir);
                File.Copy(strLocalFile, Path.Combine(dir, strFileName), true);
                return true;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("FileUpLoad {0}: {1}", strLocalFile, ex.Message));
                return false;
            }
        }
    }
}
