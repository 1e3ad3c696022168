using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using AxisType = Common.Nda.Curve.AxisType;
using CycleModeType = Common.Nda.Curve.CycleMode;

namespace Common
{
    /// <summary>
    /// The data-analysis settings: display, columns of the cycle / step / record grids, hidden
    /// aux and bus columns, curves, cycle grouping, plateau and efficiency rules. Kept by
    /// SysConfigParam in section [SysDA] of its settings file and sections named [SysDA...].
    /// </summary>
    public class SystemDA
    {
        /// <summary>
        /// Section of the settings file that SysConfigParam keeps this object in.
        /// </summary>
        internal const string Section = "SysDA";

        /// <summary>
        /// Separates the names of a bus signal in the settings file; '%' and '|' inside names are
        /// written as %25 and %7C.
        /// </summary>
        private const char NameSeparator = '|';

        #region Enums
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
            txt = 5,
            excel,
            pdf,
            csv,
            // The GF report's exporter names its file by these: the same types as Excel and Csv.
            EXCEL = Excel,
            CSV = Csv
        }

        // ExportWnd keeps its choice as an int (default 1: custom); BTSData starts at Default (0),
        // which means the report type of the system settings (SystemSet.ReportType).
        public enum ExportType
        {
            Default,
            custom,
            general,
            layered,
            visual,
            formation,
            sim,
            Custom,
            Normal,
            CustomFromat,
            Simple,
            Jm,
            Cycle
        }

        // The pulse dialogs write one set of names and DcirWnd reads another: the names of one
        // choice share one value. OddEven pairs neighbouring pulses 1-2, 3-4...; One the two
        // numbered pulses; Custom the pairs of the chosen charge/discharge teams.
        public enum PulseDcirRangeMode
        {
            OddEven,
            Near = OddEven,
            NearPulse = OddEven,
            One,
            Noi = One,
            NoPulse = One,
            Custom,
            CustomPulse = Custom
        }

        // Which pulse steps are evaluated: all, the first (Head) or the last (Tail).
        public enum PulseDcirStepMode
        {
            AllPulseStep,
            Normal = AllPulseStep,
            Head,
            First = Head,
            FirstPulseStep = Head,
            Tail,
            Last = Tail,
            LastPulseStep = Tail
        }

        // The pulse DCIR dialogs cast their combo index (charge, discharge, rest) to this enum.
        public enum ChgDchgMode
        {
            ChgDchgMode_Chg,
            ChgDchgMode_DChg,
            ChgDchgMode_Bal,
            CC_CHG = ChgDchgMode_Chg
        }
        #endregion

        #region Defaults
        // Subsets of Curve.AllCycleAxis / AllStepAxis / AllDetailAxis, the columns offered.
        internal static readonly AxisType[] DefaultCycleDisplay =
        {
            AxisType.CycleID, AxisType.CCap, AxisType.DCap, AxisType.ChgDChgEff, AxisType.CEng, AxisType.DEng,
            AxisType.EngEff
        };

        internal static readonly AxisType[] DefaultStepDisplay =
        {
            AxisType.StepID, AxisType.StepType, AxisType.StepTime, AxisType.Cap, AxisType.CCap, AxisType.DCap,
            AxisType.StartVolt, AxisType.EndVolt
        };

        internal static readonly AxisType[] DefaultDetailDisplay =
        {
            AxisType.SeqID, AxisType.Time, AxisType.Volt, AxisType.Curr, AxisType.Cap, AxisType.Eng, AxisType.Temp
        };
        #endregion

        #region Display
        /// <summary>
        /// Font of the data grid; the settings page resets it to this default.
        /// </summary>
        [IniConventionalAttributes]
        public Font DisplayFont { get; set; } = new Font("宋体", 9f);

        [IniConventionalAttributes]
        public Color CycleLayerColor { get; set; } = Color.FromArgb(255, 242, 204);

        [IniConventionalAttributes]
        public Color StepLayerColor { get; set; } = Color.FromArgb(221, 235, 247);

        [IniConventionalAttributes]
        public Color DetailLayerColor { get; set; } = Color.White;

        /// <summary>
        /// The layer colours also colour the column heads.
        /// </summary>
        [IniConventionalAttributes]
        public bool BackupColorApplyToHead { get; set; }

        /// <summary>
        /// Step times are shown per step rather than summed over the test.
        /// </summary>
        [IniConventionalAttributes]
        public bool IsDisplaySignelStepTime { get; set; } = true;

        [IniConventionalAttributes]
        public bool IsDisplayRecordLog { get; set; } = true;

        [IniConventionalAttributes]
        public bool IsDisplayTipLog { get; set; } = true;

        [IniConventionalAttributes]
        public bool IsDisplayWarningLog { get; set; } = true;

        [IniConventionalAttributes]
        public bool IsDisplayErrLog { get; set; } = true;

        /// <summary>
        /// The Light flags mark the rows that have log entries of that kind.
        /// </summary>
        [IniConventionalAttributes]
        public bool IsDisplayRecordLogLight { get; set; }

        [IniConventionalAttributes]
        public bool IsDisplayTipLogLight { get; set; }

        [IniConventionalAttributes]
        public bool IsDisplayWarningLogLight { get; set; } = true;

        [IniConventionalAttributes]
        public bool IsDisplayErrLogLight { get; set; } = true;

        /// <summary>
        /// Capacities and energies are summed over the test instead of starting at 0 each step.
        /// </summary>
        [IniConventionalAttributes]
        public bool EnableCapAccumulation { get; set; }

        /// <summary>
        /// Copying step rows adds an empty row after each step (after each charge/discharge pair).
        /// </summary>
        [IniConventionalAttributes]
        public bool EmptyRowCopyStep { get; set; }

        [IniConventionalAttributes]
        public bool EmptyRowCopeStepChgDchg { get; set; }

        /// <summary>
        /// Copied columns follow the grid's column order.
        /// </summary>
        [IniConventionalAttributes]
        public bool ColOrderAuto { get; set; }

        /// <summary>
        /// Cycles shown when a file is opened: the last N, 0 for all.
        /// </summary>
        [IniConventionalAttributes]
        public int DisplayCycleCount { get; set; }
        #endregion

        #region Columns
        // Fixed columns are listed when shown; aux, bus, custom-variable and device-parameter
        // columns are listed when hidden, so new ones show. The ListAll* lists keep the column
        // order the user dragged.
        [IniConventionalAttributes]
        public List<AxisType> ListCycleDisplay { get; set; } = new List<AxisType>(DefaultCycleDisplay);

        [IniConventionalAttributes]
        public List<AxisType> ListStepDisplay { get; set; } = new List<AxisType>(DefaultStepDisplay);

        [IniConventionalAttributes]
        public List<AxisType> ListDetailDisplay { get; set; } = new List<AxisType>(DefaultDetailDisplay);

        [IniConventionalAttributes]
        public List<AxisType> ListAllCycleDisplay { get; set; } = new List<AxisType>();

        [IniConventionalAttributes]
        public List<AxisType> ListAllStepDisplay { get; set; } = new List<AxisType>();

        [IniConventionalAttributes]
        public List<AxisType> ListAllDetailDisplay { get; set; } = new List<AxisType>();

        [IniSpecialAttributes]
        public List<AuxDataTypeItem> ListHideAuxData { get; set; } = new List<AuxDataTypeItem>();

        [IniSpecialAttributes]
        public List<AuxDataTypeItem> ListHideStepAuxData { get; set; } = new List<AuxDataTypeItem>();

        [IniSpecialAttributes]
        public List<AuxDataTypeItem> ListAllAuxData { get; set; } = new List<AuxDataTypeItem>();

        [IniSpecialAttributes]
        public List<AuxDataTypeItem> ListAllStepAuxData { get; set; } = new List<AuxDataTypeItem>();

        // A bus, custom-variable or device-parameter column is named by its name path.
        [IniSpecialAttributes]
        public List<string[]> ListHideDbcSignal { get; set; } = new List<string[]>();

        [IniSpecialAttributes]
        public List<string[]> ListHideSmbusData { get; set; } = new List<string[]>();

        [IniSpecialAttributes]
        public List<string[]> ListHideCustomVarData { get; set; } = new List<string[]>();

        [IniSpecialAttributes]
        public List<string[]> ListHideDfParam9 { get; set; } = new List<string[]>();

        [IniSpecialAttributes]
        public List<string[]> ListAllDbcSignal { get; set; } = new List<string[]>();

        [IniSpecialAttributes]
        public List<string[]> ListAllSmbusData { get; set; } = new List<string[]>();

        [IniSpecialAttributes]
        public List<string[]> ListAllCustomVarData { get; set; } = new List<string[]>();

        [IniSpecialAttributes]
        public List<string[]> ListAllDfParam9 { get; set; } = new List<string[]>();

        [IniSpecialAttributes]
        public List<CurveParam> ListCurve { get; set; } = DefaultCurves();
        #endregion

        #region Export
        /// <summary>
        /// Records per Excel file or sheet; more are split over further ones.
        /// </summary>
        [IniConventionalAttributes]
        public int ExcelMaxRow { get; set; } = 1000000;

        [IniConventionalAttributes]
        public bool ExportAux { get; set; } = true;

        [IniConventionalAttributes]
        public bool ExportMainAuxMerge { get; set; }

        [IniConventionalAttributes]
        public bool StartTimeInLayerReport { get; set; }

        [IniSpecialAttributes]
        public CustomReportParam CustomReport { get; set; } = new CustomReportParam();
        #endregion

        #region Cycles
        /// <summary>
        /// Cycle grouping for every channel without one of its own in DicCycleMode.
        /// </summary>
        [IniSpecialAttributes]
        public SysCycleMode CycleMode { get; set; } = new SysCycleMode();

        /// <summary>
        /// Cycle grouping of single channels, by "ip_devtype_devid_unitid_chlid".
        /// </summary>
        [IniSpecialAttributes]
        public Dictionary<string, SysCycleMode> DicCycleMode { get; set; } = new Dictionary<string, SysCycleMode>();

        /// <summary>
        /// Efficiency is charge / discharge (else discharge / charge), for every channel without
        /// one of its own in DicChgDchgErr.
        /// </summary>
        [IniConventionalAttributes]
        public bool IsChgDchgEff { get; set; }

        [IniConventionalAttributes]
        public Dictionary<string, bool> DicChgDchgErr { get; set; } = new Dictionary<string, bool>();

        /// <summary>
        /// Simulation steps count as discharge when grouping cycles.
        /// </summary>
        [IniConventionalAttributes]
        public bool IsSimAsDC { get; set; } = true;

        /// <summary>
        /// The cycle that capacity fading is measured against.
        /// </summary>
        [IniConventionalAttributes]
        public int AttCycleID { get; set; } = 1;

        // Plateau voltages and the range around them, in base voltage units; the plateau is
        // looked for in the first (1) or second (2) discharge step of a cycle.
        [IniConventionalAttributes]
        public double PlatVolt { get; set; } = SystemUnit.ToBaseValue(3.6, Unit.UnitIndex.V);

        [IniConventionalAttributes]
        public double PlatVolt2 { get; set; }

        [IniConventionalAttributes]
        public double PlatVolt3 { get; set; }

        [IniConventionalAttributes]
        public double PlatVoltRange { get; set; } = SystemUnit.ToBaseValue(0.05, Unit.UnitIndex.V);

        [IniConventionalAttributes]
        public int PlatVoltStepID { get; set; } = 1;

        /// <summary>
        /// Voltage window of super-capacitor capacities, in base voltage units.
        /// </summary>
        [IniConventionalAttributes]
        public double SupperCapL { get; set; } = SystemUnit.ToBaseValue(1.35, Unit.UnitIndex.V);

        [IniConventionalAttributes]
        public double SupperCapH { get; set; } = SystemUnit.ToBaseValue(2.7, Unit.UnitIndex.V);
        #endregion

        #region Rules
        /// <summary>
        /// The cycle grouping of a test: the test's own (ndaxConfig), else the channel's, else the
        /// common one.
        /// </summary>
        public SysCycleMode GetCycleMode(Channel chl, XmlNdaxConfig ndaxConfig = null)
        {
            if (ndaxConfig != null)
            {
                return new SysCycleMode { CycleMode = ToSysCycleMode(ndaxConfig.CycleMode) };
            }
            SysCycleMode cycleMode;
            if (chl != null && DicCycleMode.TryGetValue(ChlKey(chl), out cycleMode))
            {
                return cycleMode;
            }
            return CycleMode;
        }

        /// <summary>
        /// Whether efficiency is charge / discharge: a test that groups discharge first says yes
        /// and charge first says no, as the settings page does; otherwise the channel's choice,
        /// else the common one.
        /// </summary>
        public bool GetChgDchgEff(Channel chl, XmlNdaxConfig ndaxConfig = null)
        {
            if (ndaxConfig != null)
            {
                CycleModeType mode = ToSysCycleMode(ndaxConfig.CycleMode);
                if (mode == CycleModeType.DISCHARGE_CHARGE)
                {
                    return true;
                }
                if (mode == CycleModeType.CHARGE_DISCHARGE)
                {
                    return false;
                }
            }
            bool bValue;
            if (chl != null && DicChgDchgErr.TryGetValue(ChlKey(chl), out bValue))
            {
                return bValue;
            }
            return IsChgDchgEff;
        }

        /// <summary>
        /// The reference cycle of capacity fading: the test's own, else the common one.
        /// </summary>
        public int GetAttCycleID(XmlNdaxConfig ndaxConfig)
        {
            return ndaxConfig != null ? ndaxConfig.AttCycleID : AttCycleID;
        }

        /// <summary>
        /// Puts back the defaults of whatever a settings file left unusable.
        /// </summary>
        public void Init()
        {
            var defaults = new SystemDA();
            foreach (PropertyInfo pinfo in typeof(SystemDA).GetProperties())
            {
                if (pinfo.CanWrite && pinfo.GetValue(this, null) == null)
                {
                    pinfo.SetValue(this, pinfo.GetValue(defaults, null), null);
                }
            }
            if (ExcelMaxRow <= 0)
            {
                ExcelMaxRow = defaults.ExcelMaxRow;
            }
            if (ListCurve.Count == 0)
            {
                ListCurve = defaults.ListCurve;
            }
        }

        /// <summary>
        /// The columns in the user's order (listOrder) first, then the others of listAll in theirs;
        /// only columns of listAll are returned.
        /// </summary>
        public static List<AxisType> GetAllAxis(List<AxisType> listOrder, List<AxisType> listAll)
        {
            return Order(listAll, t => listOrder.IndexOf(t));
        }

        /// <summary>
        /// The aux columns of a file (listAll) in the user's order (listOrder), new ones last.
        /// </summary>
        public static List<AuxDataTypeItem> GetAuxDataType(List<AuxDataTypeItem> listOrder, List<AuxDataTypeItem> listAll)
        {
            return Order(listAll, item => listOrder.FindIndex(o => IsEqual(o, item)));
        }

        public static List<Tuple<AxisType, string[], DBCSignal>> GetDbcDataType(List<string[]> listOrder, List<Tuple<AxisType, string[], DBCSignal>> listAll)
        {
            return Order(listAll, item => listOrder.FindIndex(o => IsEqual(o, item.Item2)));
        }

        public static List<Tuple<AxisType, string[], BitRegister>> GetSmbusDataType(List<string[]> listOrder, List<Tuple<AxisType, string[], BitRegister>> listAll)
        {
            return Order(listAll, item => listOrder.FindIndex(o => IsEqual(o, item.Item2)));
        }

        public static List<Tuple<AxisType, string[], CustomVar>> GetCustomVarDataType(List<string[]> listOrder, List<Tuple<AxisType, string[], CustomVar>> listAll)
        {
            return Order(listAll, item => listOrder.FindIndex(o => IsEqual(o, item.Item2)));
        }

        public static List<Tuple<AxisType, string[], DfParam>> GetDfParamDataType(List<string[]> listOrder, List<Tuple<AxisType, string[], DfParam>> listAll)
        {
            return Order(listAll, item => listOrder.FindIndex(o => IsEqual(o, item.Item2)));
        }

        /// <summary>
        /// Whether the list holds the aux column: device-parameter columns are matched by their
        /// NDF key, the others by aux data type and aux key (not by the mapped ID).
        /// </summary>
        public static bool Contains(List<AuxDataTypeItem> list, AuxDataTypeItem item)
        {
            return list.Exists(o => IsEqual(o, item));
        }

        public static bool Contains(List<string[]> list, string[] names)
        {
            return list.Exists(o => IsEqual(o, names));
        }

        /// <summary>
        /// Whether two name paths are the same, name by name.
        /// </summary>
        public static bool IsEqual(string[] names1, string[] names2)
        {
            if (names1 == null || names2 == null)
            {
                return names1 == names2;
            }
            return names1.SequenceEqual(names2);
        }

        public static string Text(ChgDchgMode mode)
        {
            switch (mode)
            {
                case ChgDchgMode.ChgDchgMode_Chg:
                    return Resource.Resource.chg;
                case ChgDchgMode.ChgDchgMode_DChg:
                    return Resource.Resource.dchg;
                default:
                    return Resource.Resource.Rest;
            }
        }

        /// <summary>
        /// The build date of the program, "yyyy.MM.dd" (the date its library was written).
        /// </summary>
        public static string GetVersionDate()
        {
            return File.GetLastWriteTime(typeof(SystemDA).Assembly.Location).ToString("yyyy.MM.dd");
        }

        private static bool IsEqual(AuxDataTypeItem item1, AuxDataTypeItem item2)
        {
            if (!string.IsNullOrEmpty(item1.NdfAuxKey) || !string.IsNullOrEmpty(item2.NdfAuxKey))
            {
                return item1.NdfAuxKey == item2.NdfAuxKey;
            }
            return item1.AuxDataTypee == item2.AuxDataTypee && item1.AuxKey == item2.AuxKey;
        }

        /// <summary>
        /// listAll sorted by the position indexOf gives (-1: not placed, after the placed ones);
        /// items of equal position keep their order.
        /// </summary>
        private static List<T> Order<T>(List<T> listAll, Func<T, int> indexOf)
        {
            return listAll.Select((item, i) => new { item, i, pos = indexOf(item) })
                .OrderBy(x => x.pos < 0 ? int.MaxValue : x.pos).ThenBy(x => x.i)
                .Select(x => x.item).ToList();
        }

        /// <summary>
        /// The test files name the grouping modes their own way (ChargeFirst...).
        /// </summary>
        private static CycleModeType ToSysCycleMode(CycleModeType mode)
        {
            switch (mode)
            {
                case CycleModeType.ChargeFirst:
                    return CycleModeType.CHARGE_DISCHARGE;
                case CycleModeType.DischargeFirst:
                    return CycleModeType.DISCHARGE_CHARGE;
                case CycleModeType.GeneralMode:
                    return CycleModeType.GENERAL;
                default:
                    return mode;
            }
        }

        private static string ChlKey(Channel chl)
        {
            return string.Format("{0}_{1}_{2}_{3}_{4}", chl.SvrIP, chl.DevType, chl.DevID, chl.UnitID, chl.ChlID);
        }

        /// <summary>
        /// One curve of voltage and current against the test time (the X that the grid follows).
        /// </summary>
        private static List<CurveParam> DefaultCurves()
        {
            var curve = new CurveParam { XType = AxisType.TestTime };
            curve.ListYLine.Add(new CurveLineParam { AxisType = AxisType.Volt, Color = Color.Red, YAxisType = YAxisType.Y1 });
            curve.ListYLine.Add(new CurveLineParam { AxisType = AxisType.Curr, Color = Color.Blue, YAxisType = YAxisType.Y2 });
            return new List<CurveParam> { curve };
        }
        #endregion

        #region Settings file
        internal void SaveSpecial(SystemDA sysDa, PropertyInfo pinfo, object obj, string strPath)
        {
            string strSection = Section + pinfo.Name;
            if (obj is SysCycleMode cycleMode)
            {
                IniAttribute.SaveIniConfig(cycleMode, strPath, strSection);
            }
            else if (obj is Dictionary<string, SysCycleMode> dicCycleMode)
            {
                ComSaveIni.Clear(strPath, strSection);
                foreach (var pair in dicCycleMode)
                {
                    ComSaveIni.WriteIniToDic(strPath, strSection, pair.Key,
                        string.Format("{0},{1},{2}", pair.Value.CycleMode, pair.Value.CycleModeStartStep, pair.Value.CycleModeStepRange));
                }
            }
            else if (obj is List<CurveParam> listCurve)
            {
                CurveParam.SaveList(listCurve, strPath, strSection);
            }
            else if (obj is CustomReportParam customReport)
            {
                customReport.Save(strPath, strSection);
            }
            else if (obj is List<AuxDataTypeItem> listAux)
            {
                SaveItems(listAux, strPath, strSection, item => string.Join(NameSeparator.ToString(),
                    item.AuxDataTypee, item.AuxKey, item.MapAuxID, Escape(item.NdfAuxKey ?? string.Empty), item.NdfAuxUnitIndex));
            }
            else if (obj is List<string[]> listNames)
            {
                SaveItems(listNames, strPath, strSection, names => string.Join(NameSeparator.ToString(), names.Select(Escape)));
            }
        }

        internal void LoadSpecial(SystemDA sysDa, PropertyInfo pinfo, string str, string strPath)
        {
            string strSection = Section + pinfo.Name;
            if (pinfo.PropertyType == typeof(SysCycleMode))
            {
                sysDa.CycleMode = IniAttribute.LoadIniConfig(new SysCycleMode(), strPath, strSection);
            }
            else if (pinfo.PropertyType == typeof(Dictionary<string, SysCycleMode>))
            {
                LoadItems(strSection, (key, value) =>
                {
                    string[] parts = value.Split(',');
                    sysDa.DicCycleMode[key] = new SysCycleMode
                    {
                        CycleMode = (CycleModeType)Enum.Parse(typeof(CycleModeType), parts[0]),
                        CycleModeStartStep = int.Parse(parts[1]),
                        CycleModeStepRange = int.Parse(parts[2])
                    };
                });
            }
            else if (pinfo.PropertyType == typeof(List<CurveParam>))
            {
                sysDa.ListCurve = CurveParam.LoadList(strPath, strSection) ?? sysDa.ListCurve;
            }
            else if (pinfo.PropertyType == typeof(CustomReportParam))
            {
                sysDa.CustomReport.Load(strPath, strSection);
            }
            else if (pinfo.PropertyType == typeof(List<AuxDataTypeItem>))
            {
                var list = (List<AuxDataTypeItem>)pinfo.GetValue(sysDa, null);
                LoadItems(strSection, (key, value) =>
                {
                    string[] parts = value.Split(NameSeparator);
                    string strNdfKey = Unescape(parts[3]);
                    list.Add(strNdfKey.Length > 0
                        ? new AuxDataTypeItem(strNdfKey, (Unit.UnitIndex)Enum.Parse(typeof(Unit.UnitIndex), parts[4]))
                        : new AuxDataTypeItem((AuxDataType.type)Enum.Parse(typeof(AuxDataType.type), parts[0]), long.Parse(parts[1]), int.Parse(parts[2])));
                });
            }
            else if (pinfo.PropertyType == typeof(List<string[]>))
            {
                var list = (List<string[]>)pinfo.GetValue(sysDa, null);
                LoadItems(strSection, (key, value) => list.Add(value.Split(NameSeparator).Select(Unescape).ToArray()));
            }
        }

        /// <summary>
        /// Stages a list as keys "0", "1"... of its own section, emptied first.
        /// </summary>
        private static void SaveItems<T>(List<T> list, string strPath, string strSection, Func<T, string> toText)
        {
            ComSaveIni.Clear(strPath, strSection);
            for (int i = 0; i < list.Count; i++)
            {
                ComSaveIni.WriteIniToDic(strPath, strSection, i.ToString(), toText(list[i]));
            }
        }

        /// <summary>
        /// Hands each key of the section to add; a value that does not parse is skipped, like a
        /// broken line.
        /// </summary>
        private static void LoadItems(string strSection, Action<string, string> add)
        {
            foreach (string strKey in IniAttribute.ReadAllKeys(strSection))
            {
                try
                {
                    add(strKey, IniAttribute.Read(strSection, strKey));
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is IndexOutOfRangeException || ex is OverflowException)
                {
                    LogFile.LogErr(string.Format("SystemDA: [{0}] {1} skipped: {2}", strSection, strKey, ex.Message));
                }
            }
        }

        private static string Escape(string str)
        {
            return str.Replace("%", "%25").Replace("|", "%7C");
        }

        private static string Unescape(string str)
        {
            return str.Replace("%7C", "|").Replace("%25", "%");
        }
        #endregion
    }
}
