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

        /// <summary>9-series files (NDC_V9, and Version_320 written by the 9-series download).</summary>
        public static bool Is9s(NdcVer ver)
        {
            return ver == NdcVer.NDC_V9 || ver == NdcVer.Version_320;
        }

        /// <summary>Plus files (VerHP2, VerM2): aux channels in &lt;base&gt;_AUX_*.ndc files, logs
        /// with the Plus values.</summary>
        public static bool IsPlus(NdcVer ver)
        {
            return ver == NdcVer.VerHP2 || ver == NdcVer.VerM2;
        }
    }
}
