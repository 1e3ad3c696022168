namespace Common
{
    public static class Version
    {
        public enum ClientVersion
        {
            cv_BTSDA,
            Device
        }
    }
}
