namespace Common
{
    /// <summary>
    /// A value column chosen for a report: a built-in axis type, or for aux columns
    /// (AxisType.CusAuxData, ...) also the aux value type, aux key and shown channel number.
    /// AuxID, AuxType, TypeID and NdcDataType are parts of the key, kept as set until
    /// Common.Ndc.AuxKey is written.
    /// </summary>
    public class DataTypeItem
    {
        public Nda.Curve.AxisType AxisType { get; set; } = Nda.Curve.AxisType.NONE;
        public AuxDataType.type AuxDataTypee { get; set; } = AuxDataType.type.None;
        public long AuxKey { get; set; }
        public int MapAuxID { get; set; }
        public int AuxID { get; set; }
        public int AuxType { get; set; }
        public int TypeID { get; set; }
        public Ndc.NdcDefine.NDC_DATA_TYPE NdcDataType { get; set; } = Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_DEFAULT;

        public DataTypeItem()
        {
        }

        public DataTypeItem(Nda.Curve.AxisType axisType)
        {
            AxisType = axisType;
        }

        public DataTypeItem(Nda.Curve.AxisType axisType, AuxDataType.type auxDataType, long auxKey, int mapAuxID)
        {
            AxisType = axisType;
            AuxDataTypee = auxDataType;
            AuxKey = auxKey;
            MapAuxID = mapAuxID;
        }
    }
}
