namespace Common
{
    public static class NdaDevType
    {
        // DEV_UNKNOWN is 0, the unknown device type of DevType.type.
        public enum type
        {
            DEV_UNKNOWN
        }

        /// <summary>The device type byte of an .nda device block.</summary>
        public static type DevTypeFromByte(byte b)
        {
            return (type)b;
        }
    }
}
