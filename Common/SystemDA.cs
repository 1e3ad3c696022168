namespace Common
{
    public class SystemDA
    {
        // Indexes the DCIR sheet/row/column lists; DcirWnd exports StepID1..ChlInfo with t++.
        public enum DcirParamType
        {
            StepID1,
            StepID2,
            Volt1,
            Volt2,
            Curr1,
            Curr2,
            Dcir,
            P,
            Picture,
            ChlInfo
        }

        // Saved as an int; the default 2 read by ExportWnd must be none of txt/excel/pdf/csv.
        public enum ExportFileType
        {
            Excel,
            Csv,
            milatec,
            EXCEL,
            CSV,
            txt,
            excel,
            pdf,
            csv
        }

        public enum PulseDcirRangeMode
        {
            Custom,
            CustomPulse,
            Near,
            NearPulse,
            Noi,
            NoPulse,
            OddEven,
            One
        }

        public enum PulseDcirStepMode
        {
            AllPulseStep,
            First,
            FirstPulseStep,
            Head,
            Last,
            LastPulseStep,
            Normal,
            Tail
        }

        public enum ChgDchgMode
        {
            CC_CHG,
            ChgDchgMode_Bal,
            ChgDchgMode_Chg,
            ChgDchgMode_DChg
        }
    }
}
