using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Common
{
    /// <summary>
    /// The log codes of the devices, read once from DevLog.xml in the program's folder (no file:
    /// no definitions, so every code shows as undefined). Layout:
    /// <code>
    /// &lt;DevLog&gt;
    ///   &lt;Log Set="Normal|Nine|Plus" Code="0x1A" Leaver="ERR_PACK_LEAVER" Bms="false"
    ///        Name="..." Detail="..." Content="..."/&gt; ...
    /// &lt;/DevLog&gt;
    /// </code>
    /// Set picks the dictionary: DicLogs (older formats), DicLogs9 (9-series), DicLogsPlus (Plus
    /// format). Code is decimal or 0x hexadecimal; Leaver a DevLogItem.LogLeaver name.
    /// </summary>
    public class DevLog
    {
        private static DevLog _instance;
        private static readonly object _lock = new object();

        public Dictionary<uint, DevLogItem> DicLogs { get; } = new Dictionary<uint, DevLogItem>();

        public Dictionary<uint, DevLogItem> DicLogs9 { get; } = new Dictionary<uint, DevLogItem>();

        public Dictionary<uint, DevLogItem> DicLogsPlus { get; } = new Dictionary<uint, DevLogItem>();

        public static DevLog GetInstance()
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = new DevLog();
                    _instance.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DevLog.xml"));
                }
                return _instance;
            }
        }

        private void Load(string strPath)
        {
            if (!File.Exists(strPath))
            {
                return;
            }
            try
            {
                foreach (XElement e in XElement.Load(strPath).Elements("Log"))
                {
                    string strCode = (string)e.Attribute("Code") ?? "0";
                    var item = new DevLogItem
                    {
                        Code = strCode.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                            ? uint.Parse(strCode.Substring(2), NumberStyles.HexNumber)
                            : uint.Parse(strCode),
                        LogLeaverr = (DevLogItem.LogLeaver)Enum.Parse(typeof(DevLogItem.LogLeaver), (string)e.Attribute("Leaver") ?? "ERR_ACT_LEAVER"),
                        IsBms = (bool?)e.Attribute("Bms") ?? false,
                        Name = (string)e.Attribute("Name") ?? string.Empty,
                        Detail = (string)e.Attribute("Detail") ?? string.Empty,
                        Content = (string)e.Attribute("Content") ?? string.Empty
                    };
                    switch ((string)e.Attribute("Set"))
                    {
                        case "Nine":
                            DicLogs9[item.Code] = item;
                            break;
                        case "Plus":
                            DicLogsPlus[item.Code] = item;
                            break;
                        default:
                            DicLogs[item.Code] = item;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("{0}: {1}", strPath, ex));
            }
        }
    }
}
