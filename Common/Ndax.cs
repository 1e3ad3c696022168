using System;
using System.IO;
using Common.Ndc;

namespace Common
{
    /// <summary>
    /// An .ndax file: a zip holding the .ndc files of a test (data.ndc, data_*.ndc, ...; moved
    /// parts as data1.ndc, data2.ndc ...) and TestInfo.xml, Step.xml, VersionInfo.xml,
    /// NdaxConfig.xml. OpenFile unpacks it into a temporary folder and returns an NdcFile on
    /// data.ndc there (not yet read: the caller calls OpenFile on it); CloseFile closes it and
    /// removes the folder.
    /// </summary>
    public static class Ndax
    {
        private static string Root
        {
            get { return Path.Combine(Path.GetTempPath(), "BTSDA", "ndax"); }
        }

        /// <summary>Unpacks path; null with errCode set when it is missing or not a valid archive.
        /// errCode holds the password on entry (empty: none).</summary>
        public static NdcFile OpenFile(string path, ZipHelper.LoadDataProgress progress, ref string errCode)
        {
            string folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            try
            {
                if (!File.Exists(path))
                {
                    errCode = Resource.Resource.dataNotExist;
                    return null;
                }
                ZipHelper.UnZip(path, folder, errCode, progress);
                string main = Path.Combine(folder, "data.ndc");
                if (!File.Exists(main))
                {
                    Directory.Delete(folder, true);
                    errCode = Resource.Resource.dataNotExist;
                    return null;
                }
                errCode = string.Empty;
                return new NdcFile { FilePathMain = main };
            }
            catch (Exception ex)
            {
                errCode = ex.Message;
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
                return null;
            }
        }

        /// <summary>Closes ndc (may be null) and, when it was unpacked by OpenFile, removes its
        /// temporary folder (path is the .ndax file it came from).</summary>
        public static void CloseFile(string path, NdcFile ndc)
        {
            if (ndc == null)
            {
                return;
            }
            ndc.CloseFile();
            string main = ndc.FullFilePathMain;
            if (main.Length == 0)
            {
                return;
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(main));
            if (!string.Equals(Path.GetDirectoryName(folder), Path.GetFullPath(Root), StringComparison.OrdinalIgnoreCase)
                || !Directory.Exists(folder))
            {
                return;
            }
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException ex)
            {
                LogFile.LogErr(string.Format("Ndax.CloseFile {0}", ex.Message));
            }
        }
    }
}
