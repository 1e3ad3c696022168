// Stand-in for the test server's record download service, which sends a test's records as
// compressed packets. The stand-in serves no records: it connects, and answers a request for
// the record count with cannnotFindFile and a request for records with PacketGetDataFailed, so
// a download through it fails cleanly (tests are fetched as .ndc files: DownloadClientNdc).
namespace Common
{
    public class DownloadClient80 : Network.ClientBase
    {
        public DownloadClient80(string strSvrIP, object parent, int nPort)
            : base(strSvrIP, parent)
        {
        }

        protected override Network.NetEvent.type ConnectMsg
        {
            get { return Network.NetEvent.type.PacketConnectSucceed; }
        }

        protected override Network.NetEvent.type CloseMsg
        {
            get { return Network.NetEvent.type.PacketConnectLost; }
        }

        /// <summary>
        /// Asks for the number of records of the test from nSeqID on: PacketGetDataInfoResp
        /// (Msg1 the result as a byte, Msg2 the count as uint, Msg3 the packet count as ushort).
        /// </summary>
        public void SendGetDataInfo(byte devType, ushort devID, byte unitID, int chlID, uint testID, uint nSeqID)
        {
            Post(Network.NetEvent.type.PacketGetDataInfoResp, 0, (byte)MISC.PacketGetDfDataInfoResp.ResultType.cannnotFindFile, 0u, (ushort)0, devType, devID);
        }

        /// <summary>
        /// Asks for the records of a channel (aux channel btAuxID, 0 for the main one) from nSeqID on.
        /// </summary>
        public void SendGetData(byte devType, ushort devID, byte unitID, int chlID, byte btAuxID, uint testID, uint nSeqID)
        {
            Post(Network.NetEvent.type.PacketGetDataFailed, 0, null, null, null, devType, devID);
        }
    }
}
