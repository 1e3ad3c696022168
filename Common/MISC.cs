using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// The test server's reply packets the program reads.
    /// </summary>
    public static class MISC
    {
        /// <summary>
        /// The reply to a request for the list of a test's .ndc files (DownloadClientNdc): one
        /// page of names and sizes from FileIndex on, of FileCount in all.
        /// </summary>
        public class ProtocGetNdcInfoResp
        {
            public int Result { get; set; }

            public int DevType { get; set; }

            public int DevID { get; set; }

            public int UnitID { get; set; }

            public int ChlID { get; set; }

            public uint TestID { get; set; }

            public uint FileIndex { get; set; }

            public uint FileCount { get; set; }

            public string MainNdcFileName { get; set; } = string.Empty;

            public List<string> NdcFilesList { get; set; } = new List<string>();

            public List<ulong> NdcFileSizeList { get; set; } = new List<ulong>();
        }

        /// <summary>
        /// One piece of an .ndc file (DownloadClientNdc): the bytes from LocalPos on; EndFlag is
        /// not 0 on the file's last piece.
        /// </summary>
        public class ProtocGetNdcDataResp
        {
            public int Result { get; set; }

            public string NdcFileName { get; set; } = string.Empty;

            public ulong LocalPos { get; set; }

            public byte EndFlag { get; set; }

            public List<byte> DataBuf { get; set; } = new List<byte>();
        }

        public class PacketGetDfDataInfoResp
        {
            public enum ResultType
            {
                _ok,
                cannnotFindFile,
                dbErr,
                ndcVerErr,
                networkErr,
                noNewData,
                offsetErr
            }
        }

        public class PacketGetDfDataResp
        {
            public enum ResultType
            {
                _ok,
                _continue,
                _finishData,
                _pauload
            }
        }
    }
}
