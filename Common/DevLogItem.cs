using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// The definition of one log code of the devices (see DevLog): its level and texts. Texts
    /// may hold {0}..{4} for the values of the log record.
    /// </summary>
    public class DevLogItem
    {
        // Levels rise with severity: errors are >= ERR_PACK_LEAVER (BTSData.7, ViewLog, ExportCustomExcel.4).
        public enum LogLeaver
        {
            undefine2 = -1,
            RECORD_LEAVER = 0,
            TIP_LEAVER,
            WARNING_LEAVER,
            ERR_PACK_LEAVER,
            ERR_ACT_LEAVER,
            Record = RECORD_LEAVER,
            record = RECORD_LEAVER,
            Tip = TIP_LEAVER,
            tip = TIP_LEAVER,
            Warning = WARNING_LEAVER,
            warning = WARNING_LEAVER,
            Error = ERR_PACK_LEAVER
        }

        public uint Code { get; set; }

        public LogLeaver LogLeaverr { get; set; } = LogLeaver.ERR_ACT_LEAVER;

        /// <summary>What happened, e.g. "Over voltage {2}".</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>The values in detail, e.g. "Capacity {0}".</summary>
        public string Detail { get; set; } = string.Empty;

        /// <summary>What the log means and what to do.</summary>
        public string Content { get; set; } = string.Empty;

        /// <summary>True when the record carries a BMS value (LogData.HaveLogBMS).</summary>
        public bool IsBms { get; set; }

        public string LogLeaverStr()
        {
            switch (LogLeaverr)
            {
                case LogLeaver.RECORD_LEAVER:
                    return "Record";
                case LogLeaver.TIP_LEAVER:
                    return "Tip";
                case LogLeaver.WARNING_LEAVER:
                    return "Warning";
                default:
                    return "Error";
            }
        }

        public string Text(SysConfigParam.Language_Tpye lang)
        {
            return Name;
        }

        /// <summary>
        /// Text of a Plus-format log record with its five values.
        /// </summary>
        public string Text(uint nLogCode, SysConfigParam.Language_Tpye lang, double value1, double value2, double value3,
            double value4, double value5, SystemSet.StartMode startMode = SystemSet.StartMode.Normal)
        {
            return Format(Name, value1, value2, value3, value4, value5);
        }

        /// <summary>
        /// Text of a log record of the older formats: energies, voltage and current.
        /// </summary>
        public string Text(uint nLogCode, SysConfigParam.Language_Tpye lang, ulong cEng, ulong dEng, int volt, int curr,
            bool bShowValue = true, WorkType.type workType = WorkType.type.NDX_100, SystemSet.StartMode startMode = SystemSet.StartMode.Normal)
        {
            return bShowValue ? Format(Name, cEng, dEng, volt, curr) : Name;
        }

        public string DetailTextPlus(uint nLogCode, SysConfigParam.Language_Tpye lang, double value1, double value2, double value3,
            double value4, double value5, string signalName, string funName = null, List<string> listReuse = null)
        {
            return AddSignal(Format(Detail, value1, value2, value3, value4, value5), signalName);
        }

        public string DetailText(uint nLogCode, SysConfigParam.Language_Tpye lang, uint workType, ulong cCap, ulong dCap,
            ulong cEng, ulong dEng, string signalName, string funName = null, List<string> listReuse = null)
        {
            return AddSignal(Format(Detail, cCap, dCap, cEng, dEng, workType), signalName);
        }

        public string LogContentText(SysConfigParam.Language_Tpye lang)
        {
            return Content;
        }

        private static string AddSignal(string text, string signalName)
        {
            return string.IsNullOrWhiteSpace(signalName) ? text : signalName + ": " + text;
        }

        /// <summary>
        /// text with its placeholders filled; text as it is when its placeholders do not fit.
        /// </summary>
        private static string Format(string text, params object[] values)
        {
            try
            {
                return string.Format(text ?? string.Empty, values);
            }
            catch (FormatException)
            {
                return text;
            }
        }
    }
}
