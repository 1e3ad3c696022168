namespace Common.Ndc
{
    public static class NdcDefine
    {
        public enum NDC_DATA_TYPE
        {
            DT_NONE,
            ND_NULL,
            NDC_AUX_BASE,
            NDC_DATA_DEFAULT,
            NDC_DATA_T,
            NDC_DATA_TYPE_DOUBLE,
            NDC_DATA_TYPE_DOUBLE_2,
            NDC_DATA_TYPE_TEMP_MAXIN,
            NDC_DATA_TYPE_TEMP_MAXOUT,
            NDC_DATA_TYPE_UNSIGNED,
            NDC_VOLTAGE,
            none
        }

        // From VerHP on each aux channel has its own file (DataFilter compares with >=).
        public enum NdcVer
        {
            VerOld,
            Ver_1,
            NDC_V9,
            NDC_V11,
            VerHP,
            VerHP2,
            VerM2,
            Version_320
        }
    }
}
