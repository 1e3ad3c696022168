// Stand-in for the test server's .ndc download service: it sends the .ndc files of a test's
// folder (see ClientBase) in pieces, as the real service sends them from the server's disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;

namespace Network
{
    public class DownloadClientNdc : ClientBase
    {
        /// <summary>Names per page of a file list.</summary>
        public const int PageSize = 16;

        /// <summary>Bytes per piece of a file.</summary>
        public const int PieceSize = 64 * 1024;

        private string _dir;

        public DownloadClientNdc(string strSvrIP, object parent, int nPort)
            : base(strSvrIP, parent)
        {
        }

        protected override NetEvent.type ConnectMsg
        {
            get { return NetEvent.type.CONNECTOK; }
        }

        protected override NetEvent.type CloseMsg
        {
            get { return NetEvent.type.CONNECTCLOSE; }
        }

        /// <summary>
        /// Asks for the test's file list from nFileIndex on: DOWNLOADNDCINFO_SUCCESS with a
        /// MISC.ProtocGetNdcInfoResp in Msg2 (Result 1 when the folder has no such test).
        /// </summary>
        public void SendGetNdcInfo(byte devType, ushort devID, byte unitID, int chlID, uint testID, uint nFileIndex)
        {
            _dir = TestDir(devType, devID, unitID, chlID, testID);
            var resp = new MISC.ProtocGetNdcInfoResp { DevType = devType, DevID = devID, UnitID = unitID, ChlID = chlID, TestID = testID, FileIndex = nFileIndex };
            if (_dir == null)
            {
                resp.Result = 1;
            }
            else
            {
                List<FileInfo> files = new DirectoryInfo(_dir).GetFiles("*.ndc").OrderBy(f => f.Name.Length).ThenBy(f => f.Name, StringComparer.Ordinal).ToList();
                resp.FileCount = (uint)files.Count;
                resp.MainNdcFileName = files.Count > 0 ? files[0].Name : string.Empty;
                foreach (FileInfo file in files.Skip((int)nFileIndex).Take(PageSize))
                {
                    resp.NdcFilesList.Add(file.Name);
                    resp.NdcFileSizeList.Add((ulong)file.Length);
                }
            }
            Post(NetEvent.type.DOWNLOADNDCINFO_SUCCESS, 0, null, resp, null, devType, devID);
        }

        /// <summary>
        /// Asks for a file of the test last listed, from nStartPos to its end: one
        /// DOWNLOADNDC_SUCCESS per piece (MISC.ProtocGetNdcDataResp in Msg2), then an empty one
        /// with EndFlag 1 at the file's end, or DOWNLOADNDC_FAILED when the file is not there.
        /// </summary>
        public void SendGetNdcData(byte devType, ushort devID, string strFileName, ulong nStartPos)
        {
            string path = _dir == null ? null : Path.Combine(_dir, Path.GetFileName(strFileName));
            if (path == null || !File.Exists(path))
            {
                Post(NetEvent.type.DOWNLOADNDC_FAILED, 0, null, null, null, devType, devID);
                return;
            }
            byte[] data = File.ReadAllBytes(path);
            ulong pos = Math.Min(nStartPos, (ulong)data.Length);
            while (true)
            {
                int size = (int)Math.Min((ulong)PieceSize, (ulong)data.Length - pos);
                var resp = new MISC.ProtocGetNdcDataResp { NdcFileName = Path.GetFileName(path), LocalPos = pos };
                resp.DataBuf.AddRange(data.Skip((int)pos).Take(size));
                pos += (ulong)size;
                resp.EndFlag = (byte)(size == 0 ? 1 : 0);
                Post(NetEvent.type.DOWNLOADNDC_SUCCESS, 0, null, resp, null, devType, devID);
                if (size == 0)
                {
                    break;
                }
            }
        }
    }
}
