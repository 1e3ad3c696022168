namespace Common
{
    public static class MISC
    {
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
