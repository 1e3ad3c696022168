namespace Common
{
    public static class DevType
    {
        // A byte in the device info (0 = unknown); types from BTS610 on can be downloaded (DownloadTaskItem).
        public enum type
        {
            bts_9_system = 1,
            BTS610,
            BTS612,
            BTS622,
            BTS63X,
            BTS650
        }
    }
}
