namespace Common.Nda
{
    /// <summary>Buffers for the blocks of records passed to and from NdcReader.dll.</summary>
    public static class NdaMemory
    {
        public static NdaFile.NdaData29[] NewNdaData29(int count)
        {
            return new NdaFile.NdaData29[count];
        }

        /// <summary>Clears a record buffer so the records it held are not kept around (the
        /// buffer itself is collected by the runtime).</summary>
        public static void FreeNdaData29(NdaFile.NdaData29[] buffer)
        {
            if (buffer != null)
            {
                System.Array.Clear(buffer, 0, buffer.Length);
            }
        }

        public static byte[] NewByte(int count)
        {
            return new byte[count];
        }

        public static void FreeByte(byte[] buffer)
        {
            if (buffer != null)
            {
                System.Array.Clear(buffer, 0, buffer.Length);
            }
        }
    }
}
