namespace Common
{
    public class SystemSet
    {
        public enum CustomFileNameType
        {
            Barcode,
            CID,
            Creator,
            DevID,
            DevType,
            iStepName,
            Remark,
            SN,
            StartTime,
            Svr,
            TestID,
            TestTime,
            UID
        }

        public enum StartMode
        {
            Normal,
            firstCLass,
            insert_ndax,
            LiBMS,
            Manual,
            MIX,
            SCRCRT,
            UniversalTester,
            V0131
        }
    }
}
