namespace Common
{
    // Sheet numbers of the custom export; Aux + an AuxDataType.DataType value (below Smbus) is that aux type's
    // sheet (ExportCustomExcel.2); the IDX_ names are the same sheets.
    public enum CustomSheet
    {
        Unit,
        ChlInfo,
        Cycle,
        Step,
        Record,
        Curve,
        Log,
        Msg,
        Aux = 100,
        Smbus = 200,
        Dbc,
        CustomVar,
        DfSource,
        IDX_ABNORMAL = Unit,
        IDX_CHL = ChlInfo,
        IDX_CYCLE = Cycle,
        IDX_STEP = Step,
        IDX_RECORD = Record,
        IDX_CURVE = Curve,
        IDX_LOG = Log,
        IDX_FREE = Msg,
        IDX_AUX_TITLE = Aux,
        IDX_AUX_DBC_TITLE = Dbc,
        IDX_AUX_SMBUS_TITLE_DEFAULT = Smbus,
        IDX_AUX_SNV_ABS = Aux + AuxDataType.DataType.SNV,
        IDX_AUX_RSPRO_DEFAULT = Aux + AuxDataType.DataType.Rspro
    }
}
