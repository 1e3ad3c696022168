// Stand-in for the client of the test server process (device tree, versions, serial numbers,
// starting tests). It answers from the server folder as ClientBase describes; it cannot start
// tests: a history-continue request is answered with ATask_StartTestFailed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Common.Nda;

namespace Network
{
    public class Client : ClientBase, IClient
    {
        /// <summary>
        /// The port of the server's .ndc download service (DownloadClientNdc).
        /// </summary>
        public const int DownloadNdcPort = 10086;

        private readonly Common.Version.ClientVersion _clientVersion;

        /// <summary>
        /// A client as the analysis program (cv_BTSDA: Packet* messages) or as a device's view
        /// (Device: bls* messages).
        /// </summary>
        public Client(string strSvrIP, object parent, Common.Version.ClientVersion clientVersion, bool bAutoConnect, SysConfigParam.Language_Tpye language)
            : base(strSvrIP, parent)
        {
            _clientVersion = clientVersion;
        }

        /// <summary>
        /// Whether the server can send a test's .ndc files (DownloadClientNdc).
        /// </summary>
        public bool AllowDownloadNdc
        {
            get { return true; }
        }

        /// <summary>
        /// The server's version (server_info of the database).
        /// </summary>
        public Common.Version.ServerVersion SvrVersion
        {
            get { return MySql.GetSvrVersion(SvrIP, false); }
        }

        private bool IsDevice
        {
            get { return _clientVersion == Common.Version.ClientVersion.Device; }
        }

        protected override NetEvent.type ConnectMsg
        {
            get { return IsDevice ? NetEvent.type.blsOnLine : NetEvent.type.PacketConnectSucceed; }
        }

        protected override NetEvent.type CloseMsg
        {
            get { return IsDevice ? NetEvent.type.bls_offline : NetEvent.type.PacketConnectLost; }
        }

        public static bool ResultSuccess(int result)
        {
            return result == 0;
        }

        /// <summary>
        /// The channel with its latest test in the folder; null when the folder has none.
        /// </summary>
        public Channel LookForChl(DevType.type devType, int devID, int unitID, int chlID)
        {
            List<uint> tests = TestIDs(string.Format("{0}-{1}-{2}-{3}", (byte)devType, devID, unitID, chlID));
            if (tests.Count == 0)
            {
                return null;
            }
            return new Channel
            {
                SvrIP = SvrIP, DevType = devType, DevID = (ushort)devID, UnitID = (byte)unitID, ChlID = chlID,
                TestID = tests[0], IsOnline = true, IsAuxOnline = true
            };
        }

        /// <summary>
        /// The device when the folder has a test of it; null otherwise.
        /// </summary>
        public Device LookForDev(DevType.type devType, ushort devID)
        {
            string prefix = string.Format("{0}-{1}-", (byte)devType, devID);
            bool found = Directory.Exists(ServerDir()) && Directory.GetDirectories(ServerDir(), prefix + "*").Length > 0;
            return found ? new Device() : null;
        }

        private static string Dir(DevType.type devType, int devID, int unitID, int chlID, uint testID)
        {
            return TestDir((byte)devType, devID, unitID, chlID, testID);
        }

        /// <summary>
        /// Replies with the versions of version.txt (NdaDefine.NdaVersionInfo in Msg1, parent in Msg2).
        /// </summary>
        public void SendGetVersionInfo(DevType.type devType, ushort devID, byte unitID, int chlID, uint testID, object parent)
        {
            string[] lines = Lines(Dir(devType, devID, unitID, chlID, testID), "version.txt");
            Func<int, byte[]> ver = i => XmlVersionInfo.StrToByte(i < lines.Length ? lines[i].Trim() : string.Empty, NdaDefine.VerLen);
            NdaDefine.NdaVersionInfo info = NdaDefine.NdaVersionInfo.Create();
            info.btServerVer = ver(0);
            info.btCurServerVer = ver(0);
            info.btZwjVer = ver(1);
            info.btMainXwjVer = ver(2);
            info.auxXwjVer[0].btXwjVer = ver(3);
            Post(IsDevice ? NetEvent.type.bls_getversioninfo : NetEvent.type.PacketGetVersionInfoResp, 0, info, parent, null, (byte)devType, devID);
        }

        /// <summary>
        /// Replies with the middle unit's serial number, line 1 of sn.txt (NdaDefine.NdaZwjSn).
        /// </summary>
        public void SendGetZwjSnEx(DevType.type devType, int devID, int unitID, int chlID, uint testID, object parent)
        {
            string[] lines = Lines(Dir(devType, devID, unitID, chlID, testID), "sn.txt");
            var sn = new NdaDefine.NdaZwjSn
            {
                btGuid = new byte[NdaDefine.GuidLen],
                btSN = XmlVersionInfo.StrToByte(lines.Length > 0 ? lines[0].Trim() : string.Empty, NdaDefine.SnLen)
            };
            Post(IsDevice ? NetEvent.type.bls_getzwjsn_ex : NetEvent.type.PacketGetZwjSnInfoResp, 0, sn, parent, null, (byte)devType, (ushort)devID);
        }

        /// <summary>
        /// Replies with the lower units' serial numbers, the lines of sn.txt after the first
        /// (List of NdaDefine.NdaXwjSn).
        /// </summary>
        public void SendGetXwjSn(DevType.type devType, int devID, int unitID, int chlID, uint testID, object parent)
        {
            string[] lines = Lines(Dir(devType, devID, unitID, chlID, testID), "sn.txt");
            List<NdaDefine.NdaXwjSn> list = lines.Skip(1).Where(l => !string.IsNullOrWhiteSpace(l)).Select(l => new NdaDefine.NdaXwjSn
            {
                btGuid = new byte[NdaDefine.GuidLen],
                btSN = XmlVersionInfo.StrToByte(l.Trim(), NdaDefine.SnLen)
            }).ToList();
            Post(IsDevice ? NetEvent.type.bls_getxwjsn : NetEvent.type.PacketGetXwjSnInfoResp, 0, list, parent, null, (byte)devType, (ushort)devID);
        }

        /// <summary>
        /// Asks the server to start a test that continues a history test; returns the command's
        /// index, which the reply carries. The stand-in cannot start tests and replies
        /// ATask_StartTestFailed.
        /// </summary>
        public uint SendHisContinue(Channel chl, uint newTestID, Channel hisChl, uint hisTestID, byte[] esBuf, Common.Ndc.NdcFile ndcLast, Step step, uint maxSeqID, bool isWorking)
        {
            uint index = NextCmdIndex();
            Post(NetEvent.type.ATask_StartTestFailed, index, null, null, null, (byte)chl.DevType, chl.DevID);
            return index;
        }
    }
}
