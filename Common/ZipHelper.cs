using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace Common
{
    /// <summary>Writes files and texts into a zip (the .ndax archive) and unpacks one.</summary>
    public static class ZipHelper
    {
        /// <summary>Receives the progress of packing or unpacking one file.</summary>
        public interface LoadDataProgress
        {
            void UpdateProgress(double dPos, double dTotal);
        }

        /// <summary>Adds a text (UTF-8) as the entry entryName.</summary>
        public static void ZipFile(ZipOutputStream zipStream, string entryName, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            ZipEntry entry = new ZipEntry(entryName) { DateTime = DateTime.Now, Size = data.Length };
            zipStream.PutNextEntry(entry);
            zipStream.Write(data, 0, data.Length);
            zipStream.CloseEntry();
        }

        /// <summary>Copies the file srcPath into the zip as entryName in blocks of bufferSize
        /// bytes, reporting the bytes copied to progress (may be null).</summary>
        public static void ZipFile(string srcPath, ZipOutputStream zipStream, int bufferSize, string entryName, LoadDataProgress progress)
        {
            using (FileStream fs = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                ZipEntry entry = new ZipEntry(entryName) { DateTime = File.GetLastWriteTime(srcPath), Size = fs.Length };
                zipStream.PutNextEntry(entry);
                byte[] buffer = new byte[Math.Max(4096, bufferSize)];
                long done = 0;
                int n;
                while ((n = fs.Read(buffer, 0, buffer.Length)) > 0)
                {
                    zipStream.Write(buffer, 0, n);
                    done += n;
                    if (progress != null)
                    {
                        progress.UpdateProgress(done, fs.Length);
                    }
                }
                zipStream.CloseEntry();
            }
        }

        /// <summary>Unpacks every entry of zipPath into folder, reporting entries done to progress.</summary>
        public static void UnZip(string zipPath, string folder, string password, LoadDataProgress progress)
        {
            Directory.CreateDirectory(folder);
            using (ZipFile zip = new ZipFile(zipPath))
            {
                if (!string.IsNullOrEmpty(password))
                {
                    zip.Password = password;
                }
                long done = 0;
                foreach (ZipEntry entry in zip)
                {
                    if (!entry.IsFile)
                    {
                        continue;
                    }
                    string target = Path.GetFullPath(Path.Combine(folder, entry.Name));
                    if (!target.StartsWith(Path.GetFullPath(folder), StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (Stream input = zip.GetInputStream(entry))
                    using (FileStream output = File.Create(target))
                    {
                        input.CopyTo(output);
                    }
                    done++;
                    if (progress != null)
                    {
                        progress.UpdateProgress(done, zip.Count);
                    }
                }
            }
        }
    }
}
