/*
 * Keeps one shared set of internal-resistance settings (step-pair and pulse calculation
 * conditions, curve colours, line type, report template and export paths) and stores them in an
 * ini-style file. GetInstance creates the object once, and Load reads the per-user Dcir.iconf or
 * falls back to the shared SysConfigParam.iconf. Init then replaces null or empty values with
 * defaults. The twelve properties marked IniSpecialAttributes are handled by SaveSpecial and
 * LoadSpecial, which store nested objects in their own sections and list items as one JSON value
 * per index key. Save buffers everything in ComSaveIni before writing the per-user file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using Common;
using Common.SysSet;
using static Common.SystemDA;
using System.Drawing;
using Newtonsoft.Json;

namespace BTSDALib.DCIR
{
    /// <summary>
    /// Used as a lazily created single instance: callers get it through GetInstance and persist
    /// changes through SaveConfig, and both share the static _config field. The public properties
    /// are plain wrappers over the private fields. The attribute on each property marks whether its
    /// value is stored directly (IniConventionalAttributes) or through the special callbacks
    /// (IniSpecialAttributes).
    /// </summary>
    public class DcirConfig
    {
        /// <summary>
        /// Base section name passed to IniAttribute for this object's own properties. Each special
        /// property gets its own section, made by appending the property name: Dcr1 lands in
        /// "SysDADcr1" and DcirP1 in "SysDADcirP1".
        /// </summary>
        private const string AutoConfigApp = "SysDA";

        /// <summary>
        /// Holds the single instance. It stays null until the first GetInstance call, and
        /// SaveConfig does nothing while it is null.
        /// </summary>
        private static DcirConfig _config = null;

        #region DcirConfig

        /// <summary>
        /// 充电内阻设置1
        /// </summary>
        private DcrCndParam _dcr1 = new DcrCndParam() {T = DcrCndParam.type.CURRENT};

        /// <summary>
        /// 充电内阻设置2
        /// </summary>
        private DcrCndParam _dcr2 = new DcrCndParam();

        /// <summary>
        /// 是否只进行邻近工步内阻计算
        /// </summary>
        private bool _isNearStepDcir = true;

        /// <summary>
        /// 工步组合
        /// </summary>
        private List<Tuple<StepType.type, StepType.type>> _listCustomDcrStepTeam = new List<Tuple<StepType.type, StepType.type>>();

        /// <summary>
        /// 充电内阻设置1
        /// </summary>
        private List<DcrCndParam> _dcirP1 = new List<DcrCndParam>();

        /// <summary>
        /// 充电内阻设置2
        /// </summary>
        private List<DcrCndParam> _dcirP2 = new List<DcrCndParam>();

        /// <summary>
        /// 是否只进行邻近工步内阻计算
        /// </summary>
        private bool _isNearStepDcirP = true;

        /// <summary>
        /// 是否显示系统内阻计算
        /// </summary>
        private bool _isComputerDcir = true;

        /// <summary>
        /// 是否显示系统内阻曲线计算
        /// </summary>
        private bool _isComputerDcirP = true;

        /// <summary>
        /// 工步组合
        /// </summary>
        private List<Tuple<StepType.type, StepType.type>> _listCustomDcrPStepTeam = new List<Tuple<StepType.type, StepType.type>>();

        /// <summary>
        /// 脉冲放电内阻设置1
        /// </summary>
        private DcrCndParam _pulseDcr1 = new DcrCndParam() {T = DcrCndParam.type.CURRENT};

        /// <summary>
        /// 脉冲放电内阻设置2
        /// </summary>
        private DcrCndParam _pulseDcr2 = new DcrCndParam();

        /// <summary>
        /// 脉冲充放电内阻工步模式
        /// </summary>
        private PulseDcirStepMode _pulseDcirStepMode;

        /// <summary>
        /// 脉冲充放电内阻滤波开关
        /// </summary>
        private bool _pulseDcirEnableFilter = true;

        /// <summary>
        /// 脉冲充放电内阻滤波准确度
        /// </summary>
        private double _pulseDcirAccuracy = 0.002;

        /// <summary>
        /// 脉冲充放电内阻计算范围模式
        /// </summary>
        private PulseDcirRangeMode _pulseDcirRangeMode;

        /// <summary>
        /// 脉冲充放电内阻计算范围选择量程#1
        /// </summary>
        private int _pulseDcirRangeNo1 = 1;

        /// <summary>
        /// 脉冲充放电内阻计算范围选择量程#2
        /// </summary>
        private int _pulseDcirRangeNo2 = 2;

        /// <summary>
        /// 脉冲工步组合
        /// </summary>
        private List<Tuple<ChgDchgMode, ChgDchgMode>> _listCustomPulseDcirTeam = new List<Tuple<ChgDchgMode, ChgDchgMode>>();

        /// <summary>
        /// 脉冲充放电内阻设置1
        /// </summary>
        private List<DcrCndParam> _pulseDcirP1 = new List<DcrCndParam>();

        /// <summary>
        /// 脉冲充放电内阻设置2
        /// </summary>
        private List<DcrCndParam> _pulseDcirP2 = new List<DcrCndParam>();

        /// <summary>
        /// 脉冲充放电内阻曲线工步模式
        /// </summary>
        private PulseDcirStepMode _pulseDcirPStepMode;

        /// <summary>
        /// 脉冲充放电内阻滤波开关
        /// </summary>
        private bool _pulseDcirPEnableFilter = true;

        /// <summary>
        /// 脉冲充放电内阻滤波准确度
        /// </summary>
        private double _pulseDcirPAccuracy = 0.002;

        /// <summary>
        /// 脉冲充放电内阻曲线计算范围模式
        /// </summary>
        private PulseDcirRangeMode _PulseDcirPRangeMode;

        /// <summary>
        /// 脉冲充放电内阻计算范围选择量程#1
        /// </summary>
        private int _pulseDcirPRangeNo1 = 1;

        /// <summary>
        /// 脉冲充放电内阻计算范围选择量程#2
        /// </summary>
        private int _pulseDcirPRangeNo2 = 2;


        /// <summary>
        /// 是否显示系统内阻计算
        /// </summary>
        private bool _isComputerPulseDcir = true;

        /// <summary>
        /// 是否显示系统内阻曲线计算
        /// </summary>
        private bool _isComputerPulseDcirP = true;

        /// <summary>
        /// 工步组合
        /// </summary>
        private List<Tuple<ChgDchgMode, ChgDchgMode>> _listCustomPulseDcirPTeam = new List<Tuple<ChgDchgMode, ChgDchgMode>>();

        /// <summary>
        /// 充电内阻曲线颜色
        /// </summary>
        private Color _dcirCurveColor = Color.Black;

        /// <summary>
        /// 充电内阻曲线颜色
        /// </summary>
        private Color _dcirPCurveColor = Color.Black;

        /// <summary>
        /// 线条类型
        /// </summary>
        private LineType.type _lineType = LineType.type.BOLD;

        /// <summary>
        /// 充电内阻报表模板文件
        /// </summary>
        private string _dcirTemplatePath = string.Empty;

        /// <summary>
        /// 充电内阻报表导出路径
        /// </summary>
        private string _dcirExportDir = BTS.ExePath() + "\\DICR";

        /// <summary>
        /// 内阻参数SheetList
        /// </summary>
        private List<int> _dcirParamSheet = new List<int>();

        /// <summary>
        /// 内阻参数RowList
        /// </summary>
        private List<int> _dcirParamRow = new List<int>();

        /// <summary>
        /// 内阻参数ColList
        /// </summary>
        private List<int> _dcirParamCol = new List<int>();
        #endregion

        /// <summary>
        /// Stored as a nested DcrCndParam in its own section "SysDADcr1" through SaveSpecial and
        /// LoadSpecial. Init replaces a null value with a new DcrCndParam.
        /// </summary>
        [IniSpecialAttributes]
        public DcrCndParam Dcr1 { get => _dcr1; set => _dcr1 = value; }

        [IniSpecialAttributes]
        public DcrCndParam Dcr2 { get => _dcr2; set => _dcr2 = value; }

        [IniConventionalAttributes]
        public bool IsNearStepDcir { get => _isNearStepDcir; set => _isNearStepDcir = value; }

        /// <summary>
        /// Saved as one JSON-serialized Tuple per key "0", "1", ... in section
        /// "SysDAListCustomDcrStepTeam". If the list is empty after loading, Init fills in four
        /// default step-type pairs.
        /// </summary>
        [IniSpecialAttributes]
        public List<Tuple<StepType.type, StepType.type>> ListCustomDcrStepTeam { get => _listCustomDcrStepTeam; set => _listCustomDcrStepTeam = value; }

        /// <summary>
        /// Each DcrCndParam is saved as a JSON value under its index key. Init guarantees at least
        /// one entry, defaulting to a CURRENT-type condition.
        /// </summary>
        [IniSpecialAttributes]
        public List<DcrCndParam> DcirP1 { get => _dcirP1; set => _dcirP1 = value; }

        /// <summary>
        /// Stored the same way as DcirP1, but Init's default single entry uses the DELTCURRENT type
        /// instead.
        /// </summary>
        [IniSpecialAttributes]
        public List<DcrCndParam> DcirP2 { get => _dcirP2; set => _dcirP2 = value; }

        [IniConventionalAttributes]
        public bool IsNearStepDcirP { get => _isNearStepDcirP; set => _isNearStepDcirP = value; }

        [IniConventionalAttributes]
        public bool IsComputerDcir { get => _isComputerDcir; set => _isComputerDcir = value; }

        [IniConventionalAttributes]
        public bool IsComputerDcirP { get => _isComputerDcirP; set => _isComputerDcirP = value; }

        [IniSpecialAttributes]
        public List<Tuple<StepType.type, StepType.type>> ListCustomDcrPStepTeam { get => _listCustomDcrPStepTeam; set => _listCustomDcrPStepTeam = value; }

        /// <summary>
        /// Like Dcr1, this is stored as a nested object, here in section "SysDAPulseDcr1".
        /// </summary>
        [IniSpecialAttributes]
        public DcrCndParam PulseDcr1 { get => _pulseDcr1; set => _pulseDcr1 = value; }

        [IniSpecialAttributes]
        public DcrCndParam PulseDcr2 { get => _pulseDcr2; set => _pulseDcr2 = value; }

        [IniConventionalAttributes]
        public PulseDcirStepMode PulseDcirStepModee { get => _pulseDcirStepMode; set => _pulseDcirStepMode = value; }

        [IniConventionalAttributes]
        public bool PulseDcirEnableFilter { get => _pulseDcirEnableFilter; set => _pulseDcirEnableFilter = value; }

        [IniConventionalAttributes]
        public double PulseDcirAccuracy { get => _pulseDcirAccuracy; set => _pulseDcirAccuracy = value; }

        [IniConventionalAttributes]
        public PulseDcirRangeMode PulseDcirRangeModee { get => _pulseDcirRangeMode; set => _pulseDcirRangeMode = value; }

        [IniConventionalAttributes]
        public int PulseDcirRangeNo1 { get => _pulseDcirRangeNo1; set => _pulseDcirRangeNo1 = value; }

        [IniConventionalAttributes]
        public int PulseDcirRangeNo2 { get => _pulseDcirRangeNo2; set => _pulseDcirRangeNo2 = value; }

        /// <summary>
        /// Pulse pairs use ChgDchgMode rather than StepType. Init falls back to one (CC_CHG,
        /// CC_CHG) pair when the list is empty.
        /// </summary>
        [IniSpecialAttributes]
        public List<Tuple<ChgDchgMode, ChgDchgMode>> ListCustomPulseDcirTeam { get => _listCustomPulseDcirTeam; set => _listCustomPulseDcirTeam = value; }

        [IniSpecialAttributes]
        public List<DcrCndParam> PulseDcirP1 { get => _pulseDcirP1; set => _pulseDcirP1 = value; }

        [IniSpecialAttributes]
        public List<DcrCndParam> PulseDcirP2 { get => _pulseDcirP2; set => _pulseDcirP2 = value; }

        [IniConventionalAttributes]
        public PulseDcirStepMode PulseDcirPStepModee { get => _pulseDcirPStepMode; set => _pulseDcirPStepMode = value; }

        [IniConventionalAttributes]
        public bool PulseDcirPEnableFilter { get => _pulseDcirPEnableFilter; set => _pulseDcirPEnableFilter = value; }

        [IniConventionalAttributes]
        public double PulseDcirPAccuracy { get => _pulseDcirPAccuracy; set => _pulseDcirPAccuracy = value; }

        [IniConventionalAttributes]
        public PulseDcirRangeMode PulseDcirPRangeMode { get => _PulseDcirPRangeMode; set => _PulseDcirPRangeMode = value; }

        [IniConventionalAttributes]
        public int PulseDcirPRangeNo1 { get => _pulseDcirPRangeNo1; set => _pulseDcirPRangeNo1 = value; }

        [IniConventionalAttributes]
        public int PulseDcirPRangeNo2 { get => _pulseDcirPRangeNo2; set => _pulseDcirPRangeNo2 = value; }

        [IniConventionalAttributes]
        public bool IsComputerPulseDcir { get => _isComputerPulseDcir; set => _isComputerPulseDcir = value; }

        [IniConventionalAttributes]
        public bool IsComputerPulseDcirP { get => _isComputerPulseDcirP; set => _isComputerPulseDcirP = value; }

        /// <summary>
        /// Stored and defaulted the same way as ListCustomPulseDcirTeam, but in its own section, so
        /// the two lists are kept apart.
        /// </summary>
        [IniSpecialAttributes]
        public List<Tuple<ChgDchgMode, ChgDchgMode>> ListCustomPulseDcirPTeam { get => _listCustomPulseDcirPTeam; set => _listCustomPulseDcirPTeam = value; }

        [IniConventionalAttributes]
        public Color DcirCurveColor { get => _dcirCurveColor; set => _dcirCurveColor = value; }

        [IniConventionalAttributes]
        public Color DcirPCurveColor { get => _dcirPCurveColor; set => _dcirPCurveColor = value; }

        [IniConventionalAttributes]
        public LineType.type LineTypee { get => _lineType; set => _lineType = value; }

        /// <summary>
        /// Empty by default, so no template is set unless one is loaded from the file or assigned.
        /// </summary>
        [IniConventionalAttributes]
        public string DcirTemplatePath { get => _dcirTemplatePath; set => _dcirTemplatePath = value; }

        /// <summary>
        /// Defaults to a "DICR" folder under the path returned by BTS.ExePath(), joined with a
        /// backslash.
        /// </summary>
        [IniConventionalAttributes]
        public string DcirExportDir { get => _dcirExportDir; set => _dcirExportDir = value; }

        /// <summary>
        /// Init resets this list to its ten default values whenever it does not hold exactly ten
        /// entries. DcirParamRow and DcirParamCol follow the same rule.
        /// </summary>
        [IniConventionalAttributes]
        public List<int> DcirParamSheet { get => _dcirParamSheet; set => _dcirParamSheet = value; }

        [IniConventionalAttributes]
        public List<int> DcirParamRow { get => _dcirParamRow; set => _dcirParamRow = value; }

        [IniConventionalAttributes]
        public List<int> DcirParamCol { get => _dcirParamCol; set => _dcirParamCol = value; }

        /// <summary>
        /// Normalizes the loaded state so every object and list is non-null and each list has
        /// content. It runs at the end of Load, after the file values are in place, so defaults
        /// only fill gaps and a loaded non-empty list is kept as is. Single DcrCndParam objects are
        /// only checked for null, while the three report-position lists are also checked for
        /// length.
        /// </summary>
        private void Init()
        {

            if (null == _dcr1)
            {
                _dcr1 = new DcrCndParam();
            }

            if (null == _dcr2)
            {
                _dcr2 = new DcrCndParam();
            }

            if (null == _listCustomDcrStepTeam)
            {
                _listCustomDcrStepTeam = new List<Tuple<StepType.type, StepType.type>>();
            }

            // Count is never negative, so this is an empty check. An empty list gets four default
            // pairs, the last one pairing CP with CCCV.
            if (_listCustomDcrStepTeam.Count <= 0)
            {
                _listCustomDcrStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.CCC, StepType.type.CCC));
                _listCustomDcrStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.DCC, StepType.type.DCC));
                _listCustomDcrStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.CCCV, StepType.type.CCCV));
                _listCustomDcrStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.CP, StepType.type.CCCV));
            }

            if (null == _dcirP1)
            {
                _dcirP1 = new List<DcrCndParam>();
            }

            // Guarantees at least one condition entry. If the file supplied an entry, this default
            // is not added.
            if (_dcirP1.Count <= 0)
            {
                _dcirP1.Add(new DcrCndParam()
                {
                    T = DcrCndParam.type.CURRENT
                });
            }

            if (null == _dcirP2)
            {
                _dcirP2 = new List<DcrCndParam>();
            }

            // The second list defaults to a DELTCURRENT condition, where the first uses CURRENT.
            if (_dcirP2.Count <= 0)
            {
                _dcirP2.Add(new DcrCndParam()
                {
                    T = DcrCndParam.type.DELTCURRENT
                });
            }

            if (null == _listCustomDcrPStepTeam)
            {
                _listCustomDcrPStepTeam = new List<Tuple<StepType.type, StepType.type>>();
            }

            // Uses the same four default pairs as the non-curve list but fills them in separately,
            // so each list can be customized on its own.
            if (_listCustomDcrPStepTeam.Count <= 0)
            {
                _listCustomDcrPStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.CCC, StepType.type.CCC));
                _listCustomDcrPStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.DCC, StepType.type.DCC));
                _listCustomDcrPStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.CCCV, StepType.type.CCCV));
                _listCustomDcrPStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.CP, StepType.type.CCCV));
            }

            if (_pulseDcr1 == null)
            {
                _pulseDcr1 = new DcrCndParam();
            }

            if (_pulseDcr2 == null)
            {
                _pulseDcr2 = new DcrCndParam();
            }

            if (null == _listCustomPulseDcirTeam)
            {
                _listCustomPulseDcirTeam = new List<Tuple<ChgDchgMode, ChgDchgMode>>();
            }

            // Pulse lists default to a single (CC_CHG, CC_CHG) pair.
            if (_listCustomPulseDcirTeam.Count <= 0)
            {
                _listCustomPulseDcirTeam.Add(new Tuple<ChgDchgMode, ChgDchgMode>(ChgDchgMode.CC_CHG, ChgDchgMode.CC_CHG));
            }

            if (null == _pulseDcirP1)
            {
                _pulseDcirP1 = new List<DcrCndParam>();
            }

            if (_pulseDcirP1.Count <= 0)
            {
                _pulseDcirP1.Add(new DcrCndParam()
                {
                    T = DcrCndParam.type.CURRENT
                });
            }

            if (null == _pulseDcirP2)
            {
                _pulseDcirP2 = new List<DcrCndParam>();
            }

            if (_pulseDcirP2.Count <= 0)
            {
                _pulseDcirP2.Add(new DcrCndParam()
                {
                    T = DcrCndParam.type.DELTCURRENT
                });
            }

            if (null == _listCustomPulseDcirPTeam)
            {
                _listCustomPulseDcirPTeam = new List<Tuple<ChgDchgMode, ChgDchgMode>>();
            }

            if (_listCustomPulseDcirPTeam.Count <= 0)
            {
                _listCustomPulseDcirPTeam.Add(new Tuple<ChgDchgMode, ChgDchgMode>(ChgDchgMode.CC_CHG, ChgDchgMode.CC_CHG));
            }

            if (_dcirParamSheet == null)
            {
                _dcirParamSheet = new List<int>();
            }

            if (_dcirParamRow == null)
            {
                _dcirParamRow = new List<int>();
            }

            if (_dcirParamCol == null)
            {
                _dcirParamCol = new List<int>();
            }

            // Any length other than ten, such as a list loaded with nine or eleven entries,
            // discards the loaded values and restores all ten defaults. After Init, indexes 0 to 9
            // always exist.
            if (_dcirParamSheet.Count != 10)
            {
                _dcirParamSheet.Clear();
                _dcirParamSheet.AddRange(new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 0 });
            }

            // Same length rule, applied to the row positions.
            if (_dcirParamRow.Count != 10)
            {
                _dcirParamRow.Clear();
                _dcirParamRow.AddRange(new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
            }

            // Same length rule, applied to the column positions. The three lists are reset
            // separately, so one can return to defaults while the others keep their loaded values.
            if (_dcirParamCol.Count != 10)
            {
                _dcirParamCol.Clear();
                _dcirParamCol.AddRange(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 0 });
            }

        }

        /// <summary>
        /// Writes every property to the per-user Dcir.iconf, even when Load read the shared
        /// fallback file. Once that file exists, later Load calls find it first. Values are
        /// collected into ComSaveIni's buffer by SaveIniConfig and the SaveSpecial callback, and
        /// SaveIni then writes them out. Errors are logged and, on a debug client, shown in a
        /// message box; they are not rethrown.
        /// </summary>
        public void Save()
        {
            try
            {
                string AppPath = System.IO.Path.Combine(BTS.CurrUserConfigDir(), "Dcir.iconf");
                // Empties the shared buffer before filling it, so content queued by an earlier
                // save does not carry over into this write.
                ComSaveIni.dicPathAndContent?.Clear();
                IniAttribute.SaveIniConfig(this, AppPath, AutoConfigApp, SaveSpecial);
                // Runs only after both the conventional and the special properties have been put
                // into the buffer for AppPath.
                ComSaveIni.SaveIni(AppPath, null);
            }
            catch (Exception e)
            {
                LogFile.LogErr(e.ToString());
                if (TestSimuIni.IsBTSClientDebug())
                {
                    MessageBox.Show(e.ToString());
                }
            }
        }

        /// <summary>
        /// Prefers the per-user Dcir.iconf. When that is missing it reads the shared
        /// SysConfigParam.iconf from the config directory, and when that is missing too the object
        /// keeps its field defaults. An exception while reading is logged and skips Init, leaving
        /// whatever had been assigned so far.
        /// </summary>
        public void Load()
        {
            try
            {
                string AppPath = System.IO.Path.Combine(BTS.CurrUserConfigDir(), "Dcir.iconf");

                if (!File.Exists(AppPath))
                {
                    AppPath = System.IO.Path.Combine(BTS.ConfigDir(), "SysConfigParam.iconf");
                    if (File.Exists(AppPath))
                    {
                        // LoadAllConfigParams must run before LoadIniConfig, because the Read and
                        // ReadAllKeys calls in LoadSpecial take no file path and rely on the file
                        // loaded here.
                        IniAttribute.LoadAllConfigParams(AppPath);
                        IniAttribute.LoadIniConfig(this, AppPath, AutoConfigApp, LoadSpecial);
                    }
                }
                else
                {
                    IniAttribute.LoadAllConfigParams(AppPath);
                    IniAttribute.LoadIniConfig(this, AppPath, AutoConfigApp, LoadSpecial);
                }
                // Runs whichever file was used, or none, so missing settings still get defaults
                // whenever loading does not throw.
                Init();
            }
            catch (Exception e)
            {
                LogFile.LogErr(e.ToString());
                if (TestSimuIni.IsBTSClientDebug())
                {
                    MessageBox.Show(e.ToString());
                }
            }
        }

        #region 配置文件特殊处理

        /// <summary>
        /// 系统配置ini特殊处理
        /// </summary>
        /// <param name="sysConfig"></param>
        /// <param name="pinfo"></param>
        /// <param name="obj"></param>
        /// <param name="AppPath"></param>
        private void SaveSpecial(DcirConfig sysConfig, PropertyInfo pinfo, object obj, string AppPath)
        {
            // Dispatches on the property name. Each comparison takes the name from a lambda
            // through GetPropName instead of a string literal, so renaming a property keeps its
            // branch matched. Nested DcrCndParam objects are saved with the ordinary ini routine
            // into their own section, for example "SysDADcr1".
            if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.Dcr1))
            {
                IniAttribute.SaveIniConfig(sysConfig.Dcr1, AppPath, AutoConfigApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.Dcr2))
            {
                IniAttribute.SaveIniConfig(sysConfig.Dcr2, AppPath, AutoConfigApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.ListCustomDcrStepTeam))
            {
                // A null list is replaced on the config itself, so saving also normalizes it. An
                // empty list just leaves the section cleared with no keys.
                if (null == sysConfig.ListCustomDcrStepTeam)
                {
                    sysConfig.ListCustomDcrStepTeam = new List<Tuple<StepType.type, StepType.type>>();
                }

                // Clearing the section first drops keys left by a longer earlier list. Without it,
                // saving two entries over a file that held four would leave keys "2" and "3"
                // behind, and they would be read back on the next load.
                ComSaveIni.Clear(AppPath, AutoConfigApp + pinfo.Name);
                for (int i = 0; i < sysConfig.ListCustomDcrStepTeam.Count; i++)
                {
                    // Keys are the indexes as text: "0", "1" and "2" for three pairs. Each value
                    // is the JSON of one Tuple, which Newtonsoft writes as an object with Item1
                    // and Item2.
                    ComSaveIni.WriteIniToDic(AppPath, AutoConfigApp + pinfo.Name, i.ToString(),
                        JsonConvert.SerializeObject(sysConfig.ListCustomDcrStepTeam[i]));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.DcirP1))
            {
                if (null == sysConfig.DcirP1)
                {
                    sysConfig.DcirP1 = new List<DcrCndParam>();
                }

                ComSaveIni.Clear(AppPath, AutoConfigApp + pinfo.Name);
                for (int i = 0; i < sysConfig.DcirP1.Count; i++)
                {
                    // Each DcrCndParam becomes one JSON object under its index key, using
                    // Newtonsoft's default serialization of its public members.
                    ComSaveIni.WriteIniToDic(AppPath, AutoConfigApp + pinfo.Name, i.ToString(),
                        JsonConvert.SerializeObject(sysConfig.DcirP1[i]));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.DcirP2))
            {
                if (null == sysConfig.DcirP2)
                {
                    sysConfig.DcirP2 = new List<DcrCndParam>();
                }

                ComSaveIni.Clear(AppPath, AutoConfigApp + pinfo.Name);
                for (int i = 0; i < sysConfig.DcirP2.Count; i++)
                {
                    ComSaveIni.WriteIniToDic(AppPath, AutoConfigApp + pinfo.Name, i.ToString(),
                        JsonConvert.SerializeObject(sysConfig.DcirP2[i]));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.ListCustomDcrPStepTeam))
            {
                if (null == sysConfig.ListCustomDcrPStepTeam)
                {
                    sysConfig.ListCustomDcrPStepTeam = new List<Tuple<StepType.type, StepType.type>>();
                }

                ComSaveIni.Clear(AppPath, AutoConfigApp + pinfo.Name);
                for (int i = 0; i < sysConfig.ListCustomDcrPStepTeam.Count; i++)
                {
                    ComSaveIni.WriteIniToDic(AppPath, AutoConfigApp + pinfo.Name, i.ToString(),
                        JsonConvert.SerializeObject(sysConfig.ListCustomDcrPStepTeam[i]));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.PulseDcr1))
            {
                // Pulse objects use the same nested-section scheme as Dcr1, for example section
                // "SysDAPulseDcr1".
                IniAttribute.SaveIniConfig(sysConfig.PulseDcr1, AppPath, AutoConfigApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.PulseDcr2))
            {
                IniAttribute.SaveIniConfig(sysConfig.PulseDcr2, AppPath, AutoConfigApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.ListCustomPulseDcirTeam))
            {
                if (null == sysConfig.ListCustomPulseDcirTeam)
                {
                    sysConfig.ListCustomPulseDcirTeam = new List<Tuple<ChgDchgMode, ChgDchgMode>>();
                }

                ComSaveIni.Clear(AppPath, AutoConfigApp + pinfo.Name);
                // Pulse pairs use the same clear-then-write pattern, with ChgDchgMode values
                // inside each serialized Tuple.
                for (int i = 0; i < sysConfig.ListCustomPulseDcirTeam.Count; i++)
                {
                    ComSaveIni.WriteIniToDic(AppPath, AutoConfigApp + pinfo.Name, i.ToString(),
                        JsonConvert.SerializeObject(sysConfig.ListCustomPulseDcirTeam[i]));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.PulseDcirP1))
            {
                if (null == sysConfig.PulseDcirP1)
                {
                    sysConfig.PulseDcirP1 = new List<DcrCndParam>();
                }

                ComSaveIni.Clear(AppPath, AutoConfigApp + pinfo.Name);
                for (int i = 0; i < sysConfig.PulseDcirP1.Count; i++)
                {
                    ComSaveIni.WriteIniToDic(AppPath, AutoConfigApp + pinfo.Name, i.ToString(),
                        JsonConvert.SerializeObject(sysConfig.PulseDcirP1[i]));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.PulseDcirP2))
            {
                if (null == sysConfig.PulseDcirP2)
                {
                    sysConfig.PulseDcirP2 = new List<DcrCndParam>();
                }

                ComSaveIni.Clear(AppPath, AutoConfigApp + pinfo.Name);
                for (int i = 0; i < sysConfig.PulseDcirP2.Count; i++)
                {
                    ComSaveIni.WriteIniToDic(AppPath, AutoConfigApp + pinfo.Name, i.ToString(),
                        JsonConvert.SerializeObject(sysConfig.PulseDcirP2[i]));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.ListCustomPulseDcirPTeam))
            {
                if (null == sysConfig.ListCustomPulseDcirPTeam)
                {
                    sysConfig.ListCustomPulseDcirPTeam = new List<Tuple<ChgDchgMode, ChgDchgMode>>();
                }

                ComSaveIni.Clear(AppPath, AutoConfigApp + pinfo.Name);
                for (int i = 0; i < sysConfig.ListCustomPulseDcirPTeam.Count; i++)
                {
                    ComSaveIni.WriteIniToDic(AppPath, AutoConfigApp + pinfo.Name, i.ToString(),
                        JsonConvert.SerializeObject(sysConfig.ListCustomPulseDcirPTeam[i]));
                }
            }
            else
            {
                // Reached only for a property name with no branch here. The name is logged and, on
                // a debug client, also raised as an exception.
                string str = $"系统配置保存ini特殊处理,名称:{pinfo.Name}未处理异常";
                LogFile.LogErr(str);
                if (TestSimuIni.IsBTSClientDebug())
                {
                    throw new Exception(str);
                }
            }
        }

        /// <summary>
        /// 系统配置ini特殊处理
        /// </summary>
        /// <param name="sysConfig"></param>
        /// <param name="pinfo"></param>
        /// <param name="str"></param>
        /// <param name="AppPath"></param>
        private void LoadSpecial(DcirConfig sysConfig, PropertyInfo pinfo, string str, string AppPath)
        {
            // Mirrors SaveSpecial branch for branch, so a property handled in one must be handled
            // in the other with the same section name. Nested objects are read back through
            // LoadIniConfig<DcrCndParam>, which is given the current object; its result is
            // assigned back to the property.
            if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.Dcr1))
            {
                sysConfig.Dcr1 = IniAttribute.LoadIniConfig<DcrCndParam>(sysConfig.Dcr1, AppPath, AutoConfigApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.Dcr2))
            {
                sysConfig.Dcr2 = IniAttribute.LoadIniConfig<DcrCndParam>(sysConfig.Dcr2, AppPath, AutoConfigApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.ListCustomDcrStepTeam))
            {
                // A null list is replaced before reading so the Add calls below have a target.
                if (null == sysConfig.ListCustomDcrStepTeam)
                {
                    sysConfig.ListCustomDcrStepTeam = new List<Tuple<StepType.type, StepType.type>>();
                }
                // ReadAllKeys and Read get only the section name, not AppPath, so they read from
                // the file Load passed to LoadAllConfigParams.
                var values = IniAttribute.ReadAllKeys(AutoConfigApp + pinfo.Name)?.ToArray();
                for (int i = 0; i < values.Length; i++)
                {
                    string strTemp = IniAttribute.Read(AutoConfigApp + pinfo.Name, values[i]);
                    // Blank values are skipped, so an empty key adds nothing instead of passing
                    // blank text to JsonConvert.
                    if (string.IsNullOrWhiteSpace(strTemp)) continue;
                    // Entries are appended, not assigned, so items already in the list stay ahead
                    // of the loaded ones. Starting from the field initializer's empty list, the
                    // result holds just the file's entries in the order ReadAllKeys returns the
                    // keys.
                    sysConfig.ListCustomDcrStepTeam.Add(
                        JsonConvert.DeserializeObject<Tuple<StepType.type, StepType.type>>(strTemp));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.DcirP1))
            {
                if (null == sysConfig.DcirP1)
                {
                    sysConfig.DcirP1 = new List<DcrCndParam>();
                }
                var values = IniAttribute.ReadAllKeys(AutoConfigApp + pinfo.Name)?.ToArray();
                for (int i = 0; i < values.Length; i++)
                {
                    string strTemp = IniAttribute.Read(AutoConfigApp + pinfo.Name, values[i]);
                    if (string.IsNullOrWhiteSpace(strTemp)) continue;
                    // Each value is parsed back into a DcrCndParam. If a malformed value throws
                    // and the exception reaches Load, it is logged there and Init is skipped.
                    sysConfig.DcirP1.Add(JsonConvert.DeserializeObject<DcrCndParam>(strTemp));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.DcirP2))
            {
                if (null == sysConfig.DcirP2)
                {
                    sysConfig.DcirP2 = new List<DcrCndParam>();
                }
                var values = IniAttribute.ReadAllKeys(AutoConfigApp + pinfo.Name)?.ToArray();
                for (int i = 0; i < values.Length; i++)
                {
                    string strTemp = IniAttribute.Read(AutoConfigApp + pinfo.Name, values[i]);
                    if (string.IsNullOrWhiteSpace(strTemp)) continue;
                    sysConfig.DcirP2.Add(JsonConvert.DeserializeObject<DcrCndParam>(strTemp));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.ListCustomDcrPStepTeam))
            {
                if (null == sysConfig.ListCustomDcrPStepTeam)
                {
                    sysConfig.ListCustomDcrPStepTeam = new List<Tuple<StepType.type, StepType.type>>();
                }
                var values = IniAttribute.ReadAllKeys(AutoConfigApp + pinfo.Name)?.ToArray();
                for (int i = 0; i < values.Length; i++)
                {
                    string strTemp = IniAttribute.Read(AutoConfigApp + pinfo.Name, values[i]);
                    if (string.IsNullOrWhiteSpace(strTemp)) continue;
                    sysConfig.ListCustomDcrPStepTeam.Add(
                        JsonConvert.DeserializeObject<Tuple<StepType.type, StepType.type>>(strTemp));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.PulseDcr1))
            {
                sysConfig.PulseDcr1 = IniAttribute.LoadIniConfig<DcrCndParam>(sysConfig.PulseDcr1, AppPath, AutoConfigApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.PulseDcr2))
            {
                sysConfig.PulseDcr2 = IniAttribute.LoadIniConfig<DcrCndParam>(sysConfig.PulseDcr2, AppPath, AutoConfigApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.ListCustomPulseDcirTeam))
            {
                if (null == sysConfig.ListCustomPulseDcirTeam)
                {
                    sysConfig.ListCustomPulseDcirTeam = new List<Tuple<ChgDchgMode, ChgDchgMode>>();
                }
                var values = IniAttribute.ReadAllKeys(AutoConfigApp + pinfo.Name)?.ToArray();
                for (int i = 0; i < values.Length; i++)
                {
                    string strTemp = IniAttribute.Read(AutoConfigApp + pinfo.Name, values[i]);
                    if (string.IsNullOrWhiteSpace(strTemp)) continue;
                    // Pulse pairs are parsed as ChgDchgMode tuples, matching how SaveSpecial wrote
                    // them.
                    sysConfig.ListCustomPulseDcirTeam.Add(JsonConvert.DeserializeObject<Tuple<ChgDchgMode, ChgDchgMode>>(strTemp));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.PulseDcirP1))
            {
                if (null == sysConfig.PulseDcirP1)
                {
                    sysConfig.PulseDcirP1 = new List<DcrCndParam>();
                }
                var values = IniAttribute.ReadAllKeys(AutoConfigApp + pinfo.Name)?.ToArray();
                for (int i = 0; i < values.Length; i++)
                {
                    string strTemp = IniAttribute.Read(AutoConfigApp + pinfo.Name, values[i]);
                    if (string.IsNullOrWhiteSpace(strTemp)) continue;
                    sysConfig.PulseDcirP1.Add(JsonConvert.DeserializeObject<DcrCndParam>(strTemp));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.PulseDcirP2))
            {
                if (null == sysConfig.PulseDcirP2)
                {
                    sysConfig.PulseDcirP2 = new List<DcrCndParam>();
                }
                var values = IniAttribute.ReadAllKeys(AutoConfigApp + pinfo.Name)?.ToArray();
                for (int i = 0; i < values.Length; i++)
                {
                    string strTemp = IniAttribute.Read(AutoConfigApp + pinfo.Name, values[i]);
                    if (string.IsNullOrWhiteSpace(strTemp)) continue;
                    sysConfig.PulseDcirP2.Add(JsonConvert.DeserializeObject<DcrCndParam>(strTemp));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<DcirConfig>(a => a.ListCustomPulseDcirPTeam))
            {
                if (null == sysConfig.ListCustomPulseDcirPTeam)
                {
                    sysConfig.ListCustomPulseDcirPTeam = new List<Tuple<ChgDchgMode, ChgDchgMode>>();
                }
                var values = IniAttribute.ReadAllKeys(AutoConfigApp + pinfo.Name)?.ToArray();
                for (int i = 0; i < values.Length; i++)
                {
                    string strTemp = IniAttribute.Read(AutoConfigApp + pinfo.Name, values[i]);
                    if (string.IsNullOrWhiteSpace(strTemp)) continue;
                    sysConfig.ListCustomPulseDcirPTeam.Add(
                        JsonConvert.DeserializeObject<Tuple<ChgDchgMode, ChgDchgMode>>(strTemp));
                }
            }
            else
            {
                // Handled the same way as on the save side: an unknown name is logged, and thrown
                // only on a debug client.
                string strErr = $"系统配置加载ini特殊处理,名称:{pinfo.Name}未处理异常";
                LogFile.LogErr(strErr);
                if (TestSimuIni.IsBTSClientDebug())
                {
                    throw new Exception(strErr);
                }
            }
        }

        #endregion

        #region 对象初始化

        /// <summary>
        /// 获取单例
        /// </summary>
        /// <returns></returns>
        public static DcirConfig GetInstance()
        {
            // Creates and loads the instance on the first call only. Later calls return the same
            // object without rereading the file, and nothing here resets _config.
            if (null == _config)
            {
                _config = new DcirConfig();
                // Load runs before the instance is returned, so callers receive settings already
                // read and normalized by Init, unless loading threw.
                _config.Load();
            }
            return _config;
        }

        /// <summary>
        /// 保存配置信息
        /// </summary>
        public static void SaveConfig()
        {
            // Saves only an instance that GetInstance has created. Before that call it writes
            // nothing, so it never creates a default file on its own.
            if (null != _config)
            {
                _config.Save();
            }
        }


        #endregion
    }
}
