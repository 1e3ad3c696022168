namespace Common.Ndc
{
    /// <summary>
    /// The 64-bit key that names a data channel of a test in the record files (0 = main data).
    /// Bits 0-15 aux channel id, 16-31 aux type (ChlType - 100), 32-47 type id, 48-55 the
    /// NDC_DATA_TYPE of custom channels, 56-59 the kind: 0 aux channel, 1 DBC/SMBus signal,
    /// 2 free data, 3 data parameter (9-series). A plain aux id is therefore its own key.
    /// </summary>
    public static class AuxKey
    {
        /// <summary>Aux types used for the aux statistics (aux type field of the key).</summary>
        public const int AuxVolt = 1;
        public const int AuxTemp = 2;
        public const int AuxBase = (int)ChlType.type.ChlAuxBase - 100;
        public const int AuxCurr = 4;
        public const int AuxPress = 5;
        public const int AuxAirPress = 6;
        public const int AuxHumidity = 7;

        private const int KindAux = 0;
        private const int KindDbc = 1;
        private const int KindFree = 2;
        private const int KindDf = 3;

        public static long GetKey(long auxID, int auxType, int typeID, NdcDefine.NDC_DATA_TYPE dataType)
        {
            return Make(KindAux, (int)auxID, auxType, typeID, (int)dataType);
        }

        public static long GetDBCKey(int auxID)
        {
            return Make(KindDbc, auxID, 0, 0, 0);
        }

        public static long GetFreeKey(int auxID, int auxType, int typeID)
        {
            return Make(KindFree, auxID, auxType, typeID, 0);
        }

        /// <summary>Key of the values of a 9-series data parameter (DfParam.AuxID).</summary>
        public static long GetDfKey(int auxID)
        {
            return Make(KindDf, auxID, 0, 0, 0);
        }

        private static long Make(int kind, int auxID, int auxType, int typeID, int dataType)
        {
            return ((long)(kind & 0xF) << 56) | ((long)(dataType & 0xFF) << 48) | ((long)(typeID & 0xFFFF) << 32)
                | ((long)(auxType & 0xFFFF) << 16) | (long)(auxID & 0xFFFF);
        }

        private static int Kind(long key)
        {
            return (int)((key >> 56) & 0xF);
        }

        public static int GetAuxID(long key)
        {
            return (int)(key & 0xFFFF);
        }

        public static int GetAuxType(long key)
        {
            return (int)((key >> 16) & 0xFFFF);
        }

        public static int GetAuxTypeID(long key)
        {
            return (int)((key >> 32) & 0xFFFF);
        }

        public static NdcDefine.NDC_DATA_TYPE GetNdcDataType(long key)
        {
            return (NdcDefine.NDC_DATA_TYPE)((key >> 48) & 0xFF);
        }

        /// <summary>True for the key of an aux channel (not main data, DBC, free data or data parameter).</summary>
        public static bool IsAuxData(long key)
        {
            return key != 0 && Kind(key) == KindAux;
        }

        public static bool IsDbc(long key)
        {
            return Kind(key) == KindDbc;
        }

        public static bool IsFree(long key)
        {
            return Kind(key) == KindFree;
        }
    }
}
