namespace Common
{
    public static class NdaDevType
    {
        // DEV_UNKNOWN is 0, the unknown device type of DevType.type.
        public enum type
        {
            DEV_UNKNOWN
        }
    }
}
