namespace Common
{
    public class Step
    {
        // Bands compared with <= in this order (BTSData.7, ExportGfRreport, ExportGfRreportCsv, ChildFrame.5,
        // ExportCustomExcel.3); types after Quit are not valid rate types (DownloadTaskItem).
        public enum RateType
        {
            ByWeight,
            gram,
            Mass,
            SpecificCapMass,
            High,
            Low,
            LightHigh,
            LightLow,
            SpecificCurrBasedMax,
            CAP_PER,
            Ratio5,
            Power5,
            Res5,
            Current5,
            C_RATE_PER_WITHOUT_V,
            ELEC_DENSE_PER_WITHOUT_V,
            CUR_PER_WITHOUT_V,
            VOLT_PER_WITHOUT_V,
            KRT_DurEnd,
            I_Both,
            Step,
            RATE_TYPE_B,
            Quit,
            Unknow,
            ignore
        }
    }
}
