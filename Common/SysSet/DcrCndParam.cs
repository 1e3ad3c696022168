namespace Common.SysSet
{
    /// <summary>
    /// Which record of a step a DCIR voltage is read from: T says how N is meant (a record
    /// number, a time, a current...).
    /// </summary>
    public class DcrCndParam
    {
        public enum type
        {
            curr, CURRENT, D_RECORD_LAST, DELTCURRENT, EveryRec, First, FIRST_RECORD, firstRec,
            FirstRecord, I1, Last, lastRec, LastRecord, MsRec, OCV, point5_5s, rest0_5s, Seq, seq,
            SEQ_RECORD, SET_CURR_X_PRECENT, t_No, t_PulseWidth, t_Time, t_Vaule, Time, time,
            TIMER_RECORD, V1, 数据序号, 最后, 步次时间, 结束, 通道电流
        }

        /// <summary>
        /// Defaults to the second DCIR point, 5 s into the pulse (GFReportConfig uses the same
        /// when its second point is missing).
        /// </summary>
        [IniConventionalAttributes]
        public type T { get; set; } = type.point5_5s;

        [IniConventionalAttributes]
        public uint N { get; set; }
    }
}
