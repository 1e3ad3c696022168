using System;
using System.Collections.Generic;
using System.Reflection;
using DcrCndParam = Common.SysSet.DcrCndParam;

namespace Common
{
    /// <summary>
    /// Program-wide options: start mode, how backups and saved files are named, report choices.
    /// Kept by SysConfigParam in section [SysSet] of its settings file.
    /// </summary>
    public class SystemSet
    {
        /// <summary>
        /// Section of the settings file that SysConfigParam keeps this object in.
        /// </summary>
        internal const string Section = "SysSet";

        public enum CustomFileNameType
        {
            Barcode,
            CID,
            Creator,
            DevID,
            DevType,
            iStepName,
            Remark,
            SN,
            StartTime,
            Svr,
            TestID,
            TestTime,
            UID
        }

        public enum StartMode
        {
            Normal,
            firstCLass,
            insert_ndax,
            LiBMS,
            Manual,
            MIX,
            SCRCRT,
            UniversalTester,
            V0131,
            TESLA
        }

        /// <summary>
        /// How the folder and name of a test saved as .nda/.ndax are made (SaveAsPath).
        /// </summary>
        public enum SaveAsNdaType
        {
            platform,
            iplatformchlidremark,
            iplatformchlidstepname,
            Custom
        }

        [IniConventionalAttributes]
        public StartMode StartModee { get; set; } = StartMode.Normal;

        [IniConventionalAttributes]
        public SaveAsNdaType SaveAsNdaTypee { get; set; } = SaveAsNdaType.platform;

        /// <summary>
        /// The parts of a custom file name, in order (SaveAsNdaType.Custom).
        /// </summary>
        [IniConventionalAttributes]
        public List<CustomFileNameType> SelectCustomFileNameType { get; set; } = new List<CustomFileNameType> { CustomFileNameType.Barcode };

        /// <summary>
        /// Joins the parts of a custom file name with '-' instead of '_'.
        /// </summary>
        [IniConventionalAttributes]
        public bool SaveFileNameMiddleLine { get; set; }

        [IniConventionalAttributes]
        public BackupParam.FileNameType BackupDefaultFileNameType { get; set; } = BackupParam.FileNameType.barcode;

        /// <summary>
        /// Folder of the step byte-code files that step files may refer to; empty for none.
        /// </summary>
        [IniConventionalAttributes]
        public string ByteCodePath { get; set; } = string.Empty;

        /// <summary>
        /// Leaves the control steps out of the step lists.
        /// </summary>
        [IniConventionalAttributes]
        public bool HideCtrlStepID { get; set; }

        /// <summary>
        /// Exports currents as absolute values.
        /// </summary>
        [IniConventionalAttributes]
        public bool ExportCurrAbs { get; set; }

        [IniConventionalAttributes]
        public bool IsExportAux { get; set; } = true;

        /// <summary>
        /// The report made when an export asks for the default type.
        /// </summary>
        [IniConventionalAttributes]
        public SystemDA.ExportType ReportType { get; set; } = SystemDA.ExportType.Normal;

        /// <summary>
        /// Also writes the JM step report beside each saved report.
        /// </summary>
        [IniConventionalAttributes]
        public bool SaveAsJmReport { get; set; }

        /// <summary>
        /// History-continue keeps the channel working rather than paused.
        /// </summary>
        [IniConventionalAttributes]
        public bool IsHisContinueWorking { get; set; }

        /// <summary>
        /// User names of the step types, shown instead of the built-in ones when not blank.
        /// </summary>
        [IniConventionalAttributes]
        public Dictionary<StepType.type, string> DicStepStepTypeCustom { get; set; } = new Dictionary<StepType.type, string>();

        /// <summary>
        /// Per step file (table) name: whether the DCIR voltage and current come from the main
        /// channel, else from the named bus signals.
        /// </summary>
        [IniConventionalAttributes]
        public Dictionary<string, bool> DicIsMainVolt_Process { get; set; } = new Dictionary<string, bool>();

        [IniConventionalAttributes]
        public Dictionary<string, bool> DicIsMainCurr_Process { get; set; } = new Dictionary<string, bool>();

        [IniConventionalAttributes]
        public Dictionary<string, string> DicBMSVolt_Process { get; set; } = new Dictionary<string, string>();

        [IniConventionalAttributes]
        public Dictionary<string, string> DicBMSCurr_Process { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Per step file (table) name: where the first and second DCIR points are read.
        /// </summary>
        [IniSpecialAttributes]
        public Dictionary<string, DcrCndParam> DicProcessV1_DCIR { get; set; } = new Dictionary<string, DcrCndParam>();

        [IniSpecialAttributes]
        public Dictionary<string, DcrCndParam> DicProcessV2_DCIR { get; set; } = new Dictionary<string, DcrCndParam>();

        /// <summary>
        /// Each DCIR point is one key of section Section + property name: table = "T,N".
        /// </summary>
        internal void SaveSpecial(SystemSet sysSet, PropertyInfo pinfo, object obj, string strPath)
        {
            string strSection = Section + pinfo.Name;
            ComSaveIni.Clear(strPath, strSection);
            foreach (var pair in (Dictionary<string, DcrCndParam>)obj)
            {
                ComSaveIni.WriteIniToDic(strPath, strSection, pair.Key, string.Format("{0},{1}", pair.Value.T, pair.Value.N));
            }
        }

        internal void LoadSpecial(SystemSet sysSet, PropertyInfo pinfo, string str, string strPath)
        {
            string strSection = Section + pinfo.Name;
            var dic = (Dictionary<string, DcrCndParam>)pinfo.GetValue(sysSet, null);
            foreach (string strKey in IniAttribute.ReadAllKeys(strSection))
            {
                string[] parts = IniAttribute.Read(strSection, strKey).Split(',');
                DcrCndParam.type t;
                uint n;
                // A broken entry is skipped like a broken key.
                if (parts.Length == 2 && Enum.TryParse(parts[0], out t) && uint.TryParse(parts[1], out n))
                {
                    dic[strKey] = new DcrCndParam { T = t, N = n };
                }
            }
        }
    }
}
