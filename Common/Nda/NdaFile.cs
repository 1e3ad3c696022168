namespace Common.Nda
{
    public class NdaFile
    {
        // Stored as an int in the file head (HeadInfo._Version); values only need to be distinct.
        public enum FileVer
        {
            ID_NDA_VERSION = 1, ID_NDA_VERSION_2, ID_NDA_VERSION_7, ID_NDA_VERSION_8, ID_NDA_VERSION_9,
            ID_NDA_VERSION_10, ID_XNDA_VERSION_0, ID_NDC_VERSION, ID_NDC_VERSION_2, ID_NDC_VERSION_4,
            ID_NDC_VERSION_5, ID_NDC_VERSION_6, ID_NDC_VERSION_7, ID_NDC_VERSION_8, ID_NDC_VERSION_11,
            ID_NDC_VERSION_12, ID_NDC_VERSION_17, ID_NDC_VERSION_19, ID_HDR_VERSION, ID_MRF_VERSION,
            ID_MRF_VERSION_2, ID_MRF_VERSION_3, ID_MRF_VERSION_4, ID_MRF_VERSION_5, ID_MRF_VERSION_6,
            ID_MRF_VERSION_7, ID_MRF_VERSION_8, ID_MRF_VERSION_9, ID_MRF_VERSION_10, ID_MRF_VERSION_11,
            ID_MRF_VERSION_12, ID_MRF_VERSION_13, ID_MRF_VERSION_14, ID_MRF_VERSION_15,
            ID_MRF_VERSION_16, ID_MRF_VERSION_17, ID_MRF_VERSION_18, ID_MRF_VERSION_19,
            ID_MRF_VERSION_20, ID_MRF_VERSION_21, ID_MRF_VERSION_22, ID_MRF_VERSION_23,
            ID_MRF_VERSION_24, ID_MRF_VERSION_25, ID_MRF_VERSION_26, ID_MRF_VERSION_27,
            ID_MRF_VERSION_28, ID_MRF_VERSION_29, ComputerSaveData, ver_29, ver_29_scriptndc
        }

        public class GuidFile
        {
            public enum Type
            {
                cmpt,
                sim,
                temp
            }
        }
    }
}
