namespace Common.SysSet
{
    /// <summary>
    /// Which record of a step a DCIR voltage is read from: T says how N is meant (a record
    /// number, a time, a current...).
    /// </summary>
    public class DcrCndParam
    {
        /// <summary>
        /// Each settings dialog writes its own names and DcirCalculation / DcirWnd read others, so
        /// the names of one choice share one value: the step's first record, its last record, the
        /// N-th record, the record nearest N ms into the step (or range), and the first record
        /// whose current is within N / 1e6 % of the step's set current.
        /// </summary>
        public enum type
        {
            firstRec, First = firstRec, FirstRecord = firstRec, FIRST_RECORD = firstRec, 最后 = firstRec, t_No = firstRec,
            lastRec, Last = lastRec, LastRecord = lastRec, D_RECORD_LAST = lastRec, 结束 = lastRec, t_PulseWidth = lastRec,
            seq, Seq = seq, SEQ_RECORD = seq, V1 = seq, EveryRec = seq, 数据序号 = seq, t_Vaule = seq,
            time, Time = time, TIMER_RECORD = time, I1 = time, MsRec = time, 步次时间 = time, t_Time = time,
            curr, SET_CURR_X_PRECENT = curr, OCV = curr, 通道电流 = curr,
            CURRENT, DELTCURRENT, point5_5s, rest0_5s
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
