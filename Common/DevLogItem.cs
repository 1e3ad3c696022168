namespace Common
{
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
    }
}
