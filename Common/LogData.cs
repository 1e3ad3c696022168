using System;
using System.Collections.Generic;
using Common.Ndc;

namespace Common
{
    /// <summary>
    /// One log record of a test as the log window and the exports show it. Plus-format records
    /// carry Value1..Value5; older ones energies, capacities, voltage and current.
    /// </summary>
    public class LogData
    {
        public byte DevType { get; set; }

        /// <summary>Format of the file the record came from.</summary>
        public NdcDefine.NdcVer NdcVersion { get; set; }

        public uint LogCode { get; set; }

        public uint SeqID { get; set; }

        public uint LogIndex { get; set; }

        /// <summary>Number of the record among all records read, before filtering.</summary>
        public uint RealID { get; set; }

        public DateTime Time { get; set; }

        public float Value1 { get; set; }

        public float Value2 { get; set; }

        public float Value3 { get; set; }

        public float Value4 { get; set; }

        public float Value5 { get; set; }

        public ulong CCap { get; set; }

        public ulong DCap { get; set; }

        public ulong CEng { get; set; }

        public ulong DEng { get; set; }

        public int Volt { get; set; }

        public int Curr { get; set; }

        public uint WorkType { get; set; }

        /// <summary>Name of the BMS value a BMS record is about.</summary>
        public string SignalName { get; set; } = string.Empty;

        public string FunName { get; set; } = string.Empty;

        public List<string> ListReuse { get; set; } = new List<string>();

        /// <summary>
        /// True for Plus-format records whose code DevLog marks as a BMS record.
        /// </summary>
        public bool HaveLogBMS()
        {
            DevLogItem item;
            return NdcDefine.IsPlus(NdcVersion) && DevLog.GetInstance().DicLogsPlus.TryGetValue(LogCode, out item) && item.IsBms;
        }

        /// <summary>
        /// The BMS value's number (index into Grouping.GetDecodeAllIfStr), kept in Value1.
        /// </summary>
        public int GetGlobalVariable()
        {
            return (int)Value1;
        }
    }
}
