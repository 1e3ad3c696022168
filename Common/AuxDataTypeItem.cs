namespace Common
{
    /// <summary>
    /// One aux column as the settings lists and the tree grid keep it: its aux value type, the aux
    /// key of the channel it reads, and the channel number shown for it (MapAuxID); an ndf aux
    /// column instead has a text key and its own unit.
    /// AuxID (= AuxType * 100000 + TypeID), AuxType (1 voltage, 2 temperature, 3 pressure,
    /// 4 strain), TypeID (the aux number, 0-15) and NdcDataType are parts of the aux key; they are
    /// kept as set here until the aux-key helper (Common.Ndc.AuxKey) is written.
    /// </summary>
    public class AuxDataTypeItem
    {
        public AuxDataType.type AuxDataTypee { get; set; } = AuxDataType.type.None;
        public long AuxKey { get; set; }
        public int MapAuxID { get; set; }
        public int AuxID { get; set; }
        public int AuxType { get; set; }
        public int TypeID { get; set; }
        public Ndc.NdcDefine.NDC_DATA_TYPE NdcDataType { get; set; } = Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_DEFAULT;
        public string NdfAuxKey { get; set; } = string.Empty;
        public Unit.UnitIndex NdfAuxUnitIndex { get; set; } = Unit.UnitIndex.IndexNone;

        public AuxDataTypeItem()
        {
        }

        public AuxDataTypeItem(AuxDataType.type auxDataType, long auxKey, int mapAuxID = 0)
        {
            AuxDataTypee = auxDataType;
            AuxKey = auxKey;
            MapAuxID = mapAuxID;
        }

        /// <summary>An ndf aux column, named by its key text and shown in its own unit.</summary>
        public AuxDataTypeItem(string ndfAuxKey, Unit.UnitIndex ndfAuxUnitIndex)
        {
            AuxDataTypee = AuxDataType.TypeNdfParam;
            NdfAuxKey = ndfAuxKey;
            NdfAuxUnitIndex = ndfAuxUnitIndex;
        }
    }
}
