namespace Network
{
    public class NetEvent
    {
        /// <summary>
        /// The client that received the message.
        /// </summary>
        public ClientBase Client { get; set; }

        public string SvrIP { get; set; }

        public byte DevType { get; set; }

        public ushort DevID { get; set; }

        public type MsgType { get; set; }

        /// <summary>
        /// The index of the command this message answers; 0 for messages that answer none.
        /// </summary>
        public uint GlobalCmdIndex { get; set; }

        /// <summary>
        /// The message's contents, which its type decides.
        /// </summary>
        public object Msg1 { get; set; }

        public object Msg2 { get; set; }

        public object Msg3 { get; set; }

        public enum type
        {
            ATask_HisContinueFailed,
            ATask_NdcDiskFull,
            ATask_NdcErrCode,
            ATask_NdcWriteErr,
            ATask_StartTestFailed,
            ATask_StartTestSucceed,
            bls_getversioninfo,
            bls_getxwjsn,
            bls_getzwjsn_ex,
            bls_offline,
            blsOnLine,
            CONNECTCLOSE,
            CONNECTOK,
            DOWNLOADNDC_FAILED,
            DOWNLOADNDC_SUCCESS,
            DOWNLOADNDCINFO_FAILED,
            DOWNLOADNDCINFO_SUCCESS,
            Error,
            NoAckErr,
            PacketConnectLost,
            PacketConnectSucceed,
            PacketDecodeFailed,
            PacketGetDataFailed,
            PacketGetDataInfoResp,
            PacketGetDataResp,
            PacketGetVersionInfoResp,
            PacketGetXwjSnInfoResp,
            PacketGetZwjSnInfoResp
        }
    }
}
