namespace Common
{
    public static class Version
    {
        public enum ClientVersion
        {
            cv_BTSDA,
            Device
        }

        /// <summary>
        /// The server's database version; later versions compare greater.
        /// </summary>
        public enum ServerVersion
        {
            Unknown = 0,
            sv_1888 = 1888,
            sv_2048 = 2048
        }
    }
}
