namespace Network
{
    public class NetEvent
    {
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
