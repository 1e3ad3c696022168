namespace Common
{
    /// <summary>
    /// An aux value of a record as the exports walk them: its aux value type, the aux key of the
    /// channel and the data flag of that channel (which values it carries). AuxID, AuxType,
    /// TypeID and NdcDataType are parts of the key, kept as set until Common.Ndc.AuxKey is written.
    /// </summary>
    public class AuxDataTypeWithFlag
    {
        public AuxDataType.type AuxDataTypee { get; set; } = AuxDataType.type.None;
        public long AuxKey { get; set; }
        public DataFlag.type DataFlagg { get; set; } = DataFlag.type.EN_NORMAL;
        public long AuxID { get; set; }
        public int AuxType { get; set; }
        public int TypeID { get; set; }
        public int MapAuxID { get; set; }
        public Ndc.NdcDefine.NDC_DATA_TYPE NdcDataType { get; set; } = Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_DEFAULT;

        public AuxDataTypeWithFlag()
        {
        }

        public AuxDataTypeWithFlag(AuxDataType.type auxDataType, long auxKey, DataFlag.type dataFlag)
        {
            AuxDataTypee = auxDataType;
            AuxKey = auxKey;
            DataFlagg = dataFlag;
        }
    }
}
