using System;

namespace Common
{
    /// <summary>Events of unpacking an archive (the download reports them to keep its task alive).</summary>
    public class BTSZip
    {
        /// <summary>A file to unpack exists already; Cancel keeps the existing one.</summary>
        public class FileOverwriteEventArgs : EventArgs
        {
            public string FileName { get; set; }

            public bool Cancel { get; set; }
        }

        /// <summary>Unpacking of a file starts.</summary>
        public class FileInfoEventArgs : EventArgs
        {
            public string FileName { get; set; }

            public long Size { get; set; }
        }

        /// <summary>Unpacking progress, percent.</summary>
        public class ProgressEventArgs : EventArgs
        {
            public byte PercentDone { get; set; }
        }
    }
}
