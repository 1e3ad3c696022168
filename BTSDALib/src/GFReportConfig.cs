/*
 * Holds report-export settings and persists them in an ini file: sheet names, selected cycle, step
 * and detail columns, file-name suffix flags, DCIR conditions, curve and line-chart definitions,
 * ranges, custom headers and units. Load starts from a default instance and fills it from the
 * "GFReportConfig" section through IniAttribute, passing LoadSpecial as the callback. It falls
 * back to a fresh default on a missing file, a null result or an exception. Save clears the shared
 * ComSaveIni buffer, writes through IniAttribute with SaveSpecial as the callback, then calls
 * ComSaveIni.SaveIni. The two special methods dispatch by property name, with one branch per
 * IniSpecialAttributes property, and Init runs separately to fill empty or null members with
 * defaults.
 */
using Common;
using static Common.Nda.Curve;
using Common.SysSet;
using Curve;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;

namespace BTSDALib
{
    /// <summary>
    /// Fields get their defaults at construction, from initializers or the type's default value, so
    /// the instance Load returns for a missing or unreadable file is already usable; Init then
    /// fills the parts that start empty, such as the column selections.
    /// </summary>
    [Serializable]
    public class GFReportConfig
    {
        /// <summary>
        /// Comparison direction for AttCycleAutoSymbol; _attCycleAutoSymbol has no initializer, so
        /// a new configuration starts with Less, the first member.
        /// </summary>
        public enum Symbol { Less, Large }

        /// <summary>
        /// Chosen through ExportStylee; its backing field has no initializer, so the default is
        /// Horizontal (0).
        /// </summary>
        public enum ExportStyle {
            Horizontal = 0,
            Vertical = 1,
            Vertical2 = 2,
        }

        /// <summary>
        /// 设置图形样式
        /// </summary>
        public enum GraphType
        {
            /// <summary>
            /// 原样
            /// </summary>
            BTSDA = 0,

            /// <summary>
            /// 折线图
            /// </summary>
            LineChart = 1,
        }


        /// <summary>
        /// 设置图形显示方式
        /// </summary>
        public enum GraphMode
        {
            /// <summary>
            /// 单独显示
            /// </summary>
            SingleLine = 0,

            /// <summary>
            /// 对比
            /// </summary>
            CompareLine = 1,
        }

        #region 参数
        /// <summary>
        /// Properties tagged IniConventionalAttributes have no branch in LoadSpecial or
        /// SaveSpecial, while each one tagged IniSpecialAttributes has one there. This one defaults
        /// to ExportFileType.milatec from its backing field.
        /// </summary>
        [IniConventionalAttributes]
        public Common.SystemDA.ExportFileType ExportFileType { get => _exportFileType; set => _exportFileType = value; }
        /// <summary>
        /// Defaults to true.
        /// </summary>
        [IniConventionalAttributes]
        public bool IsUnit { get { return _IsUnit; } set { _IsUnit = value; } }
        /// <summary>
        /// The setter accepts null or whitespace; Init puts "Record" back in that case.
        /// </summary>
        [IniConventionalAttributes]
        public string RecordSheetName
        {
            get
            {
                return _RecordSheetName;
            }

            set
            {
                _RecordSheetName = value;
            }
        }

        /// <summary>
        /// Init restores "Step" when this is null or whitespace.
        /// </summary>
        [IniConventionalAttributes]
        public string StepSheetName
        {
            get
            {
                return _StepSheetName;
            }

            set
            {
                _StepSheetName = value;
            }
        }

        /// <summary>
        /// Init restores "Cycle" when this is null or whitespace.
        /// </summary>
        [IniConventionalAttributes]
        public string CycleSheetName
        {
            get
            {
                return _CycleSheetName;
            }

            set
            {
                _CycleSheetName = value;
            }
        }

        /// <summary>
        /// Init restores "Graph" when this is null or whitespace.
        /// </summary>
        [IniConventionalAttributes]
        public string GraphSheetName
        {
            get
            {
                return _GraphSheetName;
            }

            set
            {
                _GraphSheetName = value;
            }
        }

        /// <summary>
        /// Backed by _isCCDC, which defaults to true.
        /// </summary>
        [IniConventionalAttributes]
        public bool IsChgDchgEff//是否显示充放电和效率
        {
            get
            {
                return _isCCDC;
            }

            set
            {
                _isCCDC = value;
            }
        }

        /// <summary>
        /// Defaults to 1.
        /// </summary>
        [IniConventionalAttributes]
        public int AttCycleID
        {
            get
            {
                return _AttCycleID;
            }

            set
            {
                _AttCycleID = value;
            }
        }

        /// <summary>
        /// 自动设置衰减循环
        /// </summary>
        [IniConventionalAttributes]
        public bool AttCycleAuto
        {
            get
            {
                return _attCycleAuto;
            }

            set
            {
                _attCycleAuto = value;
            }
        }

        /// <summary>
        /// 连续出现N次
        /// </summary>
        [IniConventionalAttributes]
        public int AttCycleAutoCount
        {
            get
            {
                return _attCycleAutoCount;
            }

            set
            {
                _attCycleAutoCount = value;
            }
        }
        /// <summary>
        /// 满足衰减
        /// </summary>
        [IniConventionalAttributes]
        public double AttCycleAutoValue
        {
            get
            {
                return _attCycleAutoValue;
            }

            set
            {
                _attCycleAutoValue = value;
            }
        }

        /// <summary>
        /// 比较符
        /// </summary>
        [IniConventionalAttributes]
        public Symbol AttCycleAutoSymbol
        {
            get
            {
                return _attCycleAutoSymbol;
            }

            set
            {
                _attCycleAutoSymbol = value;
            }
        }
        /// <summary>
        /// Defaults to 1, with PlatVolt at 36000 and PlatRange at 500 from their backing fields.
        /// </summary>
        [IniConventionalAttributes]
        public int PlatStepID
        {
            get
            {
                return _platStepID;
            }

            set
            {
                _platStepID = value;
            }
        }
        [IniConventionalAttributes]
        public double PlatVolt
        {
            get
            {
                return _platVolt;
            }
            set
            {
                _platVolt = value;
            }
        }
        [IniConventionalAttributes]
        public double PlatRange
        {
            get
            {
                return _platRange;
            }
            set
            {
                _platRange = value;
            }
        }

        /// <summary>
        /// 启用容量衰减数据累加功能
        /// </summary>
        [IniConventionalAttributes]
        public bool EnableCapAccumulation { get => _EnableCapAccumulation; set => _EnableCapAccumulation = value; }

        /// <summary>
        /// Init rewrites every curve whose XType is AxisType.Time to PassTimeDH and seeds one
        /// default curve with four Y lines when the list is empty. The setter accepts null;
        /// LoadSpecial and SaveSpecial replace a null list with an empty one before use.
        /// </summary>
        [IniSpecialAttributes]
        public List<CurveParam> ListCurve
        {
            get
            {
                return _listCurve;
            }

            set
            {
                _listCurve = value;
            }
        }

        /// <summary>
        /// 折线图
        /// </summary>
        [IniSpecialAttributes]
        public List<CurveParam> ListLineChart
        {
            get
            {
                return _listLineChart;
            }

            set
            {
                _listLineChart = value;
            }
        }

        /// <summary>
        /// Defaults to true; ExportStep, ExportDetail and ExportCurve default to false.
        /// </summary>
        [IniConventionalAttributes]
        public bool ExportCycle
        {
            get
            {
                return _exportCycle;
            }

            set
            {
                _exportCycle = value;
            }
        }

        [IniConventionalAttributes]
        public bool ExportStep
        {
            get
            {
                return _exportStep;
            }

            set
            {
                _exportStep = value;
            }
        }


        [IniConventionalAttributes]
        public bool ExportDetail
        {
            get
            {
                return _exportDetail;
            }

            set
            {
                _exportDetail = value;
            }
        }

        [IniConventionalAttributes]
        public bool ExportCurve
        {
            get
            {
                return _exportCurve;
            }

            set
            {
                _exportCurve = value;
            }
        }

        /// <summary>
        /// 导出哪些CycleData数据
        /// </summary>
        [IniConventionalAttributes]
        public List<AxisType> ListCycleDataType
        {
            // Init refills this selection with the whole static AllCycleDataType set whenever it
            // is empty, so an empty selection does not survive Init; a null list makes Init throw
            // on its Count check.
            get
            {
                return _listCycleDataType;
            }

            set
            {
                _listCycleDataType = value;
            }
        }

        /// <summary>
        /// 所有的CycleData数据
        /// </summary>
        [IniConventionalAttributes]
        public List<AxisType> ListAllCycleDataType
        {
            // Not touched by Init and separate from the static AllCycleDataType list; it starts
            // empty.
            get
            {
                return _listAllCycleDataType;
            }

            set
            {
                _listAllCycleDataType = value;
            }
        }

        /// <summary>
        /// 自定义条件备注
        /// </summary>
        [IniConventionalAttributes]
        public Dictionary<AxisType, string> DicCycleCustom
        {
            // Maps a cycle column to its remark text and starts empty.
            get
            {
                return _dicCycleRemark;
            }

            set
            {
                _dicCycleRemark = value;
            }
        }

        /// <summary>
        /// 导出哪些StepData数据
        /// </summary>
        [IniConventionalAttributes]
        public List<AxisType> ListStepDataType
        {
            // Init refills this from AllStepDataType when it is empty, as with the cycle
            // selection.
            get
            {
                return _listStepDataType;
            }

            set
            {
                _listStepDataType = value;
            }
        }

        /// <summary>
        /// 所有的StepData数据
        /// </summary>
        [IniConventionalAttributes]
        public List<AxisType> ListAllStepDataType
        {
            get
            {
                return _listAllStepDataType;
            }

            set
            {
                _listAllStepDataType = value;
            }
        }

        /// <summary>
        /// 自定义条件备注
        /// </summary>
        [IniConventionalAttributes]
        public Dictionary<AxisType, string> DicStepCustom
        {
            get
            {
                return _dicStepRemark;
            }

            set
            {
                _dicStepRemark = value;
            }
        }

        /// <summary>
        /// 导出哪些Detail数据
        /// </summary>
        [IniConventionalAttributes]
        public List<AxisType> ListDetailDataType
        {
            // Init refills this from AllDetailDataType when it is empty, not from
            // AllDetailDataTypePrivibex.
            get
            {
                return _listDetailDataType;
            }

            set
            {
                _listDetailDataType = value;
            }
        }

        /// <summary>
        /// 所有的Detail数据
        /// </summary>
        [IniConventionalAttributes]
        public List<AxisType> ListAllDetailDataType
        {
            get
            {
                return _listAllDetailDataType;
            }

            set
            {
                _listAllDetailDataType = value;
            }
        }

        /// <summary>
        /// 自定义条件备注
        /// </summary>
        [IniConventionalAttributes]
        public Dictionary<AxisType, string> DicDetailCustom
        {
            get
            {
                return _dicDetailRemark;
            }

            set
            {
                _dicDetailRemark = value;
            }
        }

        /// <summary>
        /// Computed when the instance is built: a "Report" folder under the path BTS.ExePath
        /// returns.
        /// </summary>
        private string _dir = Path.Combine(BTS.ExePath(), "Report");
        /// <summary>
        /// The setter does no checking, so any string, including null, is kept as the directory.
        /// </summary>
        [IniConventionalAttributes]
        public string Dir
        {
            get
            {
                return _dir;
            }

            set
            {
                _dir = value;
            }
        }

        /// <summary>
        /// 按通道导出
        /// </summary>
        [IniConventionalAttributes]
        public bool ExportByChl
        {
            // Defaults to false; of the suffix flags below, only SuffixUnitID and SuffixChlID
            // default to true.
            get
            {
                return _exportByChl;
            }

            set
            {
                _exportByChl = value;
            }
        }

        /// <summary>
        /// 添加设备编号后缀
        /// </summary>
        [IniConventionalAttributes]
        public bool SuffixDevID
        {
            get
            {
                return _suffixDevID;
            }

            set
            {
                _suffixDevID = value;
            }
        }

        /// <summary>
        /// 添加设备编号后缀
        /// </summary>
        [IniConventionalAttributes]
        public bool SuffixUnitID { get => _suffixUnitID; set => _suffixUnitID = value; }

        /// <summary>
        /// 添加通道编号后缀
        /// </summary>
        [IniConventionalAttributes]
        public bool SuffixChlID { get => _suffixChlID; set => _suffixChlID = value; }

        /// <summary>
        /// 添加条码后缀
        /// </summary>
        [IniConventionalAttributes]
        public bool SuffixBarcode
        {
            get
            {
                return _suffixBarcode;
            }

            set
            {
                _suffixBarcode = value;
            }
        }

        /// <summary>
        /// 添加操作员后缀
        /// </summary>
        [IniConventionalAttributes]
        public bool SuffixUser
        {
            get
            {
                return _suffixUser;
            }

            set
            {
                _suffixUser = value;
            }
        }

        /// <summary>
        /// 创建者后缀
        /// </summary>
        [IniConventionalAttributes]
        public bool SuffixCreator
        {
            get
            {
                return _suffixCreator;
            }

            set
            {
                _suffixCreator = value;
            }
        }

        /// <summary>
        /// 添加测试ID后缀
        /// </summary>
        [IniConventionalAttributes]
        public bool SuffixTestID
        {
            get
            {
                return _suffixTestID;
            }

            set
            {
                _suffixTestID = value;
            }
        }

        /// <summary>
        /// 添加序号后缀
        /// </summary>
        [IniConventionalAttributes]
        public bool SuffixSn
        {
            get
            {
                return _suffixSn;
            }

            set
            {
                _suffixSn = value;
            }
        }

        /// <summary>
        /// 循环模式
        /// </summary>
        [IniConventionalAttributes]
        public Common.Nda.Curve.CycleMode CycleModee
        {
            // The backing field has no initializer, so it starts at the enum's default value (0).
            get
            {
                return _cycleMode;
            }

            set
            {
                _cycleMode = value;
            }
        }

        /// <summary>
        /// 恒流充电
        /// </summary>
        [IniConventionalAttributes]
        public bool Chg
        {
            // Chg, DChg and Rest all default to true.
            get
            {
                return _chg;
            }

            set
            {
                _chg = value;
            }
        }

        [IniConventionalAttributes]
        public bool DChg
        {
            get
            {
                return _dchg;
            }

            set
            {
                _dchg = value;
            }
        }

        [IniConventionalAttributes]
        public bool Rest
        {
            get
            {
                return _rest;
            }

            set
            {
                _rest = value;
            }
        }

        /// <summary>
        /// 缺失的数据处理为0,否则空着
        /// </summary>
        [IniConventionalAttributes]
        public bool IsDefaultZero
        {
            // Defaults to false.
            get
            {
                return _isDefaultZero;
            }

            set
            {
                _isDefaultZero = value;
            }
        }

        [IniConventionalAttributes]
        public ExportStyle ExportStylee
        {
            get
            {
                return _exportStyle;
            }

            set
            {
                _exportStyle = value;
            }
        }


        /// <summary>
        /// 完成打开目录
        /// </summary>
        [IniConventionalAttributes]
        public bool OpenWhenFinish
        {
            // Defaults to false.
            get
            {
                return _openWhenFinish;
            }

            set
            {
                _openWhenFinish = value;
            }
        }

        /// <summary>
        /// 导出Cycle范围
        /// </summary>
        [IniSpecialAttributes]
        public GfReportCycleRange CycleRange
        {
            // Saved and loaded under the unprefixed section name "CycleRange", with
            // GfReportCycleRange's own LoadSpecial and SaveSpecial as callbacks; Init replaces a
            // null value with a new instance.
            get
            {
                return _cycleRange;
            }

            set
            {
                _cycleRange = value;
            }
        }

        /// <summary>
        /// 导出 step 范围
        /// </summary>
        [IniSpecialAttributes]
        public GfReportStepRange StepRange
        {
            // Handled like CycleRange, under the section name "StepRange".
            get
            {
                return _stepRange;
            }

            set
            {
                _stepRange = value;
            }
        }

        /// <summary>
        /// 测试条件T1
        /// </summary>
        [IniSpecialAttributes]
        public DcrCndParam Dcr1
        {
            // Starts with T = rest0_5s; Init recreates it with the same T only when the property
            // is null. Persisted in section "GFReport-Dcr1".
            get
            {
                return _dcr1;
            }

            set
            {
                _dcr1 = value;
            }
        }

        /// <summary>
        /// 测试条件T2
        /// </summary>
        [IniSpecialAttributes]
        public DcrCndParam Dcr2
        {
            // Starts as a DcrCndParam with T left at that type's own default; only when the
            // property is null does Init create a new one with T = point5_5s. Persisted in section
            // "GFReport-Dcr2".
            get
            {
                return _dcr2;
            }

            set
            {
                _dcr2 = value;
            }
        }

        /// <summary>
        /// DCIR 取最近一对数据
        /// </summary>
        [IniConventionalAttributes]
        public bool IsNearStepDcir
        {
            // Defaults to true.
            get
            {
                return _isNearStepDcir;
            }

            set
            {
                _isNearStepDcir = value;
            }
        }

        /// <summary>
        /// 自定义 dcir step 前后组合
        /// </summary>
        [IniSpecialAttributes]
        public List<Tuple<StepType.type, StepType.type>> ListCustomDcrStepTeam
        {
            // Each pair is stored as JSON under keys "0", "1", ... of section
            // "GFReport-ListCustomDcrStepTeam". When the list is null or empty, Init seeds four
            // pairs: chg-chg, dchg-dchg, rest-rest and blank-rest.
            get
            {
                return _listCustomDcrStepTeam;
            }

            set
            {
                _listCustomDcrStepTeam = value;
            }
        }

        /// <summary>
        /// 测试条件T1
        /// </summary>
        [IniSpecialAttributes]
        public DcrCndParam Dcr1Cycle
        {
            // Same defaults and Init handling as Dcr1, stored in section "GFReport-Dcr1Cycle".
            get
            {
                return _dcr1Cycle;
            }

            set
            {
                _dcr1Cycle = value;
            }
        }

        /// <summary>
        /// 测试条件T2
        /// </summary>
        [IniSpecialAttributes]
        public DcrCndParam Dcr2Cycle
        {
            // Same defaults and Init handling as Dcr2, stored in section "GFReport-Dcr2Cycle".
            get
            {
                return _dcr2Cycle;
            }

            set
            {
                _dcr2Cycle = value;
            }
        }

        /// <summary>
        /// Cycle 层面指定 dcir 的 step
        /// </summary>
        [IniConventionalAttributes]
        public int CycleDcirStep1 { get => _cycleDcirStep1; set => _cycleDcirStep1 = value; }

        /// <summary>
        /// Defaults to 2, while CycleDcirStep1 defaults to 1.
        /// </summary>
        [IniConventionalAttributes]
        public int CycleDcirStep2 { get => _cycleDcirStep2; set => _cycleDcirStep2 = value; }

        /// <summary>
        /// 图形样式
        /// </summary>
        [IniConventionalAttributes]
        public GraphType GraphTypee { get => _graphType; set => _graphType = value; }

        /// <summary>
        /// 图形显示方式
        /// </summary>
        [IniConventionalAttributes]
        public GraphMode GraphModee { get => _graphMode; set => _graphMode = value; }

        /// <summary>
        /// 自定义表头参数
        /// </summary>
        [IniSpecialAttributes]
        public List<List<string>> ListHead { get => _listHead; set => _listHead = value; }

        /// <summary>
        /// 自定义表头归属行数
        /// </summary>
        [IniConventionalAttributes]
        public int CustomHeadRow { get => _customHeadRow; set => _customHeadRow = value; }

        /// <summary>
        /// 自定义表头归属列数
        /// </summary>
        [IniConventionalAttributes]
        public int CustomHeadCol { get => _customHeadCol; set => _customHeadCol = value; }

        /// <summary>
        /// 自定义单位
        /// </summary>
        [IniSpecialAttributes]
        public SystemUnit SysUnit { get => _sysUnit; set => _sysUnit = value; }


        /// <summary>
        /// 是否和仪器单位共用同一套自定义单位参数
        /// </summary>
        [IniConventionalAttributes]
        public bool UnitAsSysset { get => _unitAsSysset; set => _unitAsSysset = value; }
        #endregion

        #region 私有变量

        /// <summary>
        /// Default export type, exposed through ExportFileType.
        /// </summary>
        Common.SystemDA.ExportFileType _exportFileType = SystemDA.ExportFileType.milatec;

        private bool _IsUnit = true;

        private string _RecordSheetName = "Record";

        private string _StepSheetName = "Step";

        private string _CycleSheetName = "Cycle";

        private string _GraphSheetName = "Graph";

        /// <summary>
        /// 是否显示充放电和效率
        /// </summary>
        private bool _isCCDC = true;

        private int _AttCycleID = 1;

        /// <summary>
        /// 自动设置衰减循环
        /// </summary>
        private bool _attCycleAuto;

        /// <summary>
        /// 连续出现N次
        /// </summary>
        private int _attCycleAutoCount = 3;

        /// <summary>
        /// 满足衰减
        /// </summary>
        private double _attCycleAutoValue = 105;

        /// <summary>
        /// 比较符
        /// </summary>
        private Symbol _attCycleAutoSymbol;

        private int _platStepID = 1;
        private double _platVolt = 36000;
        private double _platRange = 500;

        /// <summary>
        /// 启用容量衰减数据累加功能
        /// </summary>
        private bool _EnableCapAccumulation;

        /// <summary>
        /// Starts empty; Init adds the default curve while it is still empty.
        /// </summary>
        private List<CurveParam> _listCurve = new List<CurveParam>();

        /// <summary>
        /// 折线图参数
        /// </summary>
        private List<CurveParam> _listLineChart = new List<CurveParam>();

        /// <summary>
        /// 导出循环数据
        /// </summary>
        private bool _exportCycle = true;

        private bool _exportStep;

        private bool _exportDetail;

        private bool _exportCurve;

        /// <summary>
        /// Starts empty rather than holding the full set; the full set comes from Init.
        /// </summary>
        private List<AxisType> _listCycleDataType = new List<AxisType>();

        private List<AxisType> _listAllCycleDataType = new List<AxisType>();

        /// <summary>
        /// 自定义条件备注
        /// </summary>
        private Dictionary<AxisType, string> _dicCycleRemark = new Dictionary<AxisType, string>();

        private List<AxisType> _listStepDataType = new List<AxisType>();

        private List<AxisType> _listAllStepDataType = new List<AxisType>();

        /// <summary>
        /// 自定义条件备注
        /// </summary>
        private Dictionary<AxisType, string> _dicStepRemark = new Dictionary<AxisType, string>();

        private List<AxisType> _listDetailDataType = new List<AxisType>();

        private List<AxisType> _listAllDetailDataType = new List<AxisType>();

        /// <summary>
        /// 自定义条件备注
        /// </summary>
        private Dictionary<AxisType, string> _dicDetailRemark = new Dictionary<AxisType, string>();

        /// <summary>
        /// 按通道导出
        /// </summary>
        private bool _exportByChl;

        /// <summary>
        /// 添加设备编号后缀
        /// </summary>
        private bool _suffixDevID;

        /// <summary>
        /// 添加设备编号后缀
        /// </summary>
        private bool _suffixUnitID = true;

        /// <summary>
        /// 添加通道编号后缀
        /// </summary>
        private bool _suffixChlID = true;

        /// <summary>
        /// 添加条码后缀
        /// </summary>
        private bool _suffixBarcode;

        /// <summary>
        /// 添加操作员后缀
        /// </summary>
        private bool _suffixUser;

        /// <summary>
        /// 创建保存表格者
        /// </summary>
        private bool _suffixCreator;

        /// <summary>
        /// 添加测试ID后缀
        /// </summary>
        private bool _suffixTestID;

        /// <summary>
        /// 添加序号后缀
        /// </summary>
        private bool _suffixSn;

        /// <summary>
        /// 循环模式
        /// </summary>
        private Common.Nda.Curve.CycleMode _cycleMode;

        /// <summary>
        /// 恒流充电
        /// </summary>
        private bool _chg = true;

        private bool _dchg = true;

        private bool _rest = true;


        private bool _isDefaultZero;

        private ExportStyle _exportStyle;

        private bool _openWhenFinish;

        /// <summary>
        /// 导出Cycle范围
        /// </summary>
        private GfReportCycleRange _cycleRange = new GfReportCycleRange();

        /// <summary>
        /// 导出 step 范围
        /// </summary>
        private GfReportStepRange _stepRange = new GfReportStepRange();

        /// <summary>
        /// 测试条件T1
        /// </summary>
        private DcrCndParam _dcr1 = new DcrCndParam() { T = DcrCndParam.type.rest0_5s };

        /// <summary>
        /// 测试条件T2
        /// </summary>
        private DcrCndParam _dcr2 = new DcrCndParam();

        /// <summary>
        /// DCIR 取最近一对数据
        /// </summary>
        private bool _isNearStepDcir = true;

        /// <summary>
        /// Starts empty; the four default pairs come from Init, not from this initializer.
        /// </summary>
        private List<Tuple<StepType.type, StepType.type>> _listCustomDcrStepTeam = new List<Tuple<StepType.type, StepType.type>>();

        /// <summary>
        /// 测试条件T1
        /// </summary>
        private DcrCndParam _dcr1Cycle = new DcrCndParam() { T = DcrCndParam.type.rest0_5s };

        /// <summary>
        /// 测试条件T2
        /// </summary>
        private DcrCndParam _dcr2Cycle = new DcrCndParam();

        /// <summary>
        /// Cycle 层面指定 dcir 的 step1
        /// </summary>
        private int _cycleDcirStep1 = 1;

        /// <summary>
        /// Cycle 层面指定 dcir 的 step2
        /// </summary>
        private int _cycleDcirStep2 = 2;

        /// <summary>
        /// 图形样式
        /// </summary>
        private GraphType _graphType;

        /// <summary>
        /// 图形显示方式
        /// </summary>
        private GraphMode _graphMode;


        /// <summary>
        /// 自定义表头
        /// </summary>
        private List<List<string>> _listHead = new List<List<string>>();

        /// <summary>
        /// 自定义表头归属行数
        /// </summary>
        private int _customHeadRow;

        /// <summary>
        /// 自定义表头归属列数
        /// </summary>
        private int _customHeadCol;

        /// <summary>
        /// 自定义单位
        /// </summary>
        private SystemUnit _sysUnit = new SystemUnit();

        /// <summary>
        /// 是否和仪器单位共用同一套自定义单位参数
        /// </summary>
        private bool _unitAsSysset = true;

        #endregion

        #region 函数
        /// <summary>
        /// 属性初始化
        /// </summary>
        public void Init()
        {
            //初始化数据
            if (_listCycleDataType.Count == 0)
            {
                // AddRange copies the enum values into this instance's list, so later edits to the
                // selection leave the shared static AllCycleDataType list unchanged.
                _listCycleDataType.AddRange(AllCycleDataType);
            }

            if (_listStepDataType.Count == 0)
            {
                // Same rule for step columns: an empty selection becomes all of AllStepDataType.
                _listStepDataType.AddRange(AllStepDataType);
            }

            if (_listDetailDataType.Count == 0)
            {
                // Detail columns fall back to AllDetailDataType, the set without Temper1 to
                // Temper8.
                _listDetailDataType.AddRange(AllDetailDataType);
            }

            // Null, empty or whitespace-only names such as "  " are replaced by the same defaults
            // the field initializers use.
            if (string.IsNullOrWhiteSpace(_RecordSheetName)) { _RecordSheetName = "Record"; }
            if (string.IsNullOrWhiteSpace(_StepSheetName)) { _StepSheetName = "Step"; }

            if (string.IsNullOrWhiteSpace(_CycleSheetName)) { _CycleSheetName = "Cycle"; }
            if (string.IsNullOrWhiteSpace(_GraphSheetName)) { _GraphSheetName = "Graph"; }

            //图形数据固定绘制时间
            foreach (CurveParam item in _listCurve)
            {
                // Runs over the existing curves before any default is seeded; an X axis of Time
                // becomes PassTimeDH, and other X types are left as they are.
                if (item.XType == AxisType.Time)
                {
                    item.XType = AxisType.PassTimeDH;
                }
            }
            // Only when no curve exists at all is one curve built, with Y lines for step voltage
            // (red), current (blue), capacity (dodger blue) and energy (green), each with a
            // matching AxisType and YAxisType.
            if (_listCurve.Count == 0)
            {
                //默认放入 电压 – 时间
                CurveParam curve = new CurveParam();

                // A new CurveLineParam is created for each line; reusing one object would add the
                // same reference four times, and the last settings would then apply to every
                // entry.
                CurveLineParam lin = new CurveLineParam();
                lin.AxisType = AxisType.StepVoltage;
                lin.Color = System.Drawing.Color.Red;
                lin.YAxisType = YAxisType.StepVoltage;
                curve.ListYLine.Add(lin);
                lin = new CurveLineParam();
                lin.AxisType = AxisType.StepCurrent;
                lin.Color = System.Drawing.Color.Blue;
                lin.YAxisType = YAxisType.StepCurrent;
                curve.ListYLine.Add(lin);
                lin = new CurveLineParam();
                lin.AxisType = AxisType.StepCapacity;
                lin.Color = System.Drawing.Color.DodgerBlue;
                lin.YAxisType = YAxisType.StepCapacity;
                curve.ListYLine.Add(lin);
                lin = new CurveLineParam();
                lin.AxisType = AxisType.StepEnergy;
                lin.Color = System.Drawing.Color.Green;
                lin.YAxisType = YAxisType.StepEnergy;
                curve.ListYLine.Add(lin);
                _listCurve.Add(curve);
            }

            // Each DCIR condition is recreated only if it is null: the T1 pair with rest0_5s and
            // the T2 pair with point5_5s. Existing instances are not changed.
            if (_dcr1 == null) { _dcr1 = new DcrCndParam() { T = DcrCndParam.type.rest0_5s }; }

            if (_dcr2 == null) { _dcr2 = new DcrCndParam() { T = DcrCndParam.type.point5_5s }; }

            if (_dcr1Cycle == null) { _dcr1Cycle = new DcrCndParam() { T = DcrCndParam.type.rest0_5s }; }

            if (_dcr2Cycle == null) { _dcr2Cycle = new DcrCndParam() { T = DcrCndParam.type.point5_5s }; }

            // The null check comes first so the Count test below cannot throw.
            if (_listCustomDcrStepTeam == null) { _listCustomDcrStepTeam = new List<Tuple<StepType.type, StepType.type>>(); }

            // Seeding happens only for an empty list; a list with even one pair is kept as is.
            if (_listCustomDcrStepTeam.Count <= 0)
            {
                _listCustomDcrStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.chg, StepType.type.chg));
                _listCustomDcrStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.dchg, StepType.type.dchg));
                _listCustomDcrStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.rest, StepType.type.rest));
                // The fourth pair is the only one whose types differ: Item1 blank, Item2 rest.
                _listCustomDcrStepTeam.Add(new Tuple<StepType.type, StepType.type>(StepType.type.blank, StepType.type.rest));
            }
            // The ranges get fresh instances when null, so code that reaches members of CycleRange
            // or StepRange, as LoadSpecial and SaveSpecial do, does not hit null.
            if (_cycleRange == null)
            {
                _cycleRange = new GfReportCycleRange();
            }
            if (_stepRange == null)
            {
                _stepRange = new GfReportStepRange();
            }
        }


        /// <summary>
        /// Called back with the property being loaded. It writes into sysConfig rather than into
        /// this instance and reads from the ini at AppPath. Each branch compares pinfo.Name with
        /// the name IniAttribute.GetPropName takes from a property-selector lambda, not with a
        /// string literal.
        /// </summary>
        internal void LoadSpecial(GFReportConfig sysConfig, PropertyInfo pinfo, string str, string AppPath)
        {
            if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.ListCurve))
            {
                // Curves read from the file are appended, so the list has to be empty beforehand
                // or they add to the curves already there.
                if (sysConfig.ListCurve == null)
                {
                    sysConfig.ListCurve = new List<CurveParam>();
                }

                // Position of the curve being read. It has to count the same way as i in
                // SaveSpecial, because both build the per-curve line section name from it.
                int i = 0;
                // Reads the list of curve sections that SaveSpecial writes under "ListDic" with
                // key "GFReport-ListCurve"; each entry is a section such as
                // "GFReport-ListCurve_0".
                foreach (string key in IniAttribute.GetListDicSection(AppPath, strSysApp + pinfo.Name))
                {
                    // The lambda captures the variable i itself, not a copy, so it sees the right
                    // curve index only if LoadIniConfig calls it before the i++ below. It ignores
                    // prinfo and uses the outer AppPath, and every call appends the saved lines to
                    // cp.ListYLine.
                    Action<CurveParam, PropertyInfo, string, string> OnLoad = (cp, prinfo, str2, AppPath2) =>
                    {
                        // For i = 0 this gives "GFReport-listCurveParam0-ListCurve", the ListDic
                        // entry SaveSpecial writes, in the same format, for the first curve's
                        // lines.
                        string sys = string.Format("{0}listCurveParam{1}-{2}", strSysApp, i, pinfo.Name);
                        foreach (string key2 in IniAttribute.GetListDicSection(AppPath, sys))
                        {
                            CurveLineParam cp2 = new CurveLineParam();
                            cp2 = IniAttribute.LoadIniConfig<CurveLineParam>(cp2, AppPath, key2, null);
                            cp.ListYLine.Add(cp2);
                        }
                    };
                    CurveParam curveParam = new CurveParam();
                    curveParam = IniAttribute.LoadIniConfig<CurveParam>(curveParam, AppPath, key, OnLoad);
                    sysConfig.ListCurve.Add(curveParam);
                    i++;
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.ListLineChart))
            {
                if (sysConfig.ListLineChart == null)
                {
                    sysConfig.ListLineChart = new List<CurveParam>();
                }
                // Same scheme as ListCurve, with "listLineChartParam" in the section names.
                int i = 0;
                foreach (string key in IniAttribute.GetListDicSection(AppPath, strSysApp + pinfo.Name))
                {

                    Action<CurveParam, PropertyInfo, string, string> OnLoad = (cp, prinfo, str2, AppPath2) =>
                    {
                        // For i = 2 this is "GFReport-listLineChartParam2-ListLineChart".
                        string sys = string.Format("{0}listLineChartParam{1}-{2}", strSysApp, i, pinfo.Name);
                        foreach (string key2 in IniAttribute.GetListDicSection(AppPath, sys))
                        {
                            CurveLineParam cp2 = new CurveLineParam();
                            cp2 = IniAttribute.LoadIniConfig<CurveLineParam>(cp2, AppPath, key2, null);
                            cp.ListYLine.Add(cp2);
                        }
                    };
                    CurveParam curveParam = new CurveParam();
                    curveParam = IniAttribute.LoadIniConfig<CurveParam>(curveParam, AppPath, key, OnLoad);
                    sysConfig.ListLineChart.Add(curveParam);
                    i++;
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.Dcr1))
            {
                // Read from section "GFReport-Dcr1"; the current value is passed in and the
                // returned object replaces it. The three branches below do the same with their own
                // section names.
                sysConfig.Dcr1 = IniAttribute.LoadIniConfig<DcrCndParam>(sysConfig.Dcr1, AppPath, strSysApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.Dcr2))
            {
                sysConfig.Dcr2 = IniAttribute.LoadIniConfig<DcrCndParam>(sysConfig.Dcr2, AppPath, strSysApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.Dcr1Cycle))
            {
                sysConfig.Dcr1Cycle = IniAttribute.LoadIniConfig<DcrCndParam>(sysConfig.Dcr1Cycle, AppPath, strSysApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.Dcr2Cycle))
            {
                sysConfig.Dcr2Cycle = IniAttribute.LoadIniConfig<DcrCndParam>(sysConfig.Dcr2Cycle, AppPath, strSysApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.ListCustomDcrStepTeam))
            {
                if (sysConfig.ListCustomDcrStepTeam == null)
                {
                    sysConfig.ListCustomDcrStepTeam = new List<Tuple<StepType.type, StepType.type>>();
                }
                // Unlike the branches above, ReadAllKeys and Read take no path; Load runs
                // IniAttribute.LoadAllConfigParams on the file before loading starts.
                foreach (string str_key in IniAttribute.ReadAllKeys(strSysApp + pinfo.Name))
                {
                    string str_value = IniAttribute.Read(strSysApp + pinfo.Name, str_key, "");
                    // Empty or whitespace values are skipped. Every other value is parsed as JSON
                    // for a two-item tuple, in the form SaveSpecial writes, and a malformed value
                    // makes JsonConvert throw.
                    if (!string.IsNullOrWhiteSpace(str_value))
                    {
                        sysConfig.ListCustomDcrStepTeam.Add(JsonConvert.DeserializeObject<Tuple<StepType.type, StepType.type>>(str_value));
                    }
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.CycleRange))
            {
                // Section "CycleRange" carries no "GFReport-" prefix, which matches SaveSpecial.
                // Taking the method group sysConfig.CycleRange.LoadSpecial throws if CycleRange is
                // null, so the range must exist before this runs.
                sysConfig.CycleRange = IniAttribute.LoadIniConfig<GfReportCycleRange>(sysConfig.CycleRange, AppPath, pinfo.Name, sysConfig.CycleRange.LoadSpecial);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.StepRange))
            {
                // Same rule for StepRange, under section "StepRange".
                sysConfig.StepRange = IniAttribute.LoadIniConfig<GfReportStepRange>(sysConfig.StepRange, AppPath, pinfo.Name, sysConfig.StepRange.LoadSpecial);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.ListHead))
            {
                if (sysConfig.ListHead == null)
                {
                    sysConfig.ListHead = new List<List<string>>();
                }
                // Each key holds one inner list as a JSON string array, e.g. ["Name","Value"]. The
                // lists are appended in the order ReadAllKeys returns the keys.
                foreach (string str_key in IniAttribute.ReadAllKeys(strSysApp + pinfo.Name))
                {
                    string str_value = IniAttribute.Read(strSysApp + pinfo.Name, str_key, "");
                    if (!string.IsNullOrWhiteSpace(str_value))
                    {
                        sysConfig.ListHead.Add(JsonConvert.DeserializeObject<List<string>>(str_value));
                    }
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.SysUnit))
            {
                // Uses the unprefixed section "SysUnit", and no callback is passed for nested
                // members.
                sysConfig.SysUnit = IniAttribute.LoadIniConfig<SystemUnit>(sysConfig.SysUnit, AppPath, pinfo.Name);
            }
            else
            {
                // Any other property name is logged as not handled. Only when
                // TestSimuIni.IsBTSClientDebug() is true does it also throw; otherwise this method
                // leaves that property unchanged.
                string str2 = string.Format("系统配置加载ini GFReport特殊处理,名称:{0}未处理异常", pinfo.Name);
                LogFile.LogErr(str2);

                if (TestSimuIni.IsBTSClientDebug())
                {
                    throw new Exception(str2);
                }
            }
        }

        /// <summary>
        /// Mirror of LoadSpecial, using the same property names and section names. Save calls
        /// ComSaveIni.SaveIni after SaveIniConfig, which is given this method as its callback, has
        /// returned.
        /// </summary>
        internal void SaveSpecial(GFReportConfig sysConfig, PropertyInfo pinfo, object obj, string AppPath)
        {
            if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.ListCurve))
            {
                // A null list is replaced on sysConfig itself, so saving also turns a null list
                // into an empty one.
                if (sysConfig.ListCurve == null)
                {
                    sysConfig.ListCurve = new List<CurveParam>();
                }

                // Gathers the names of all curve sections for the "ListDic" entry written after
                // the loop.
                List<string> ListDic = new List<string>();
                for (int i = 0; i < sysConfig.ListCurve.Count; i++)
                {
                    // Acts only when called for the ListYLine property and does nothing for
                    // others. The loop variable i is shared across iterations, so the index is
                    // right only while SaveIniConfig calls this before the loop advances.
                    Action<CurveParam, PropertyInfo, object, string> OnSave = (cp, prinfo, objf, AppPath2) =>
                    {
                        if (prinfo.Name == IniAttribute.GetPropName<CurveParam>(a => a.ListYLine))
                        {
                            //不影响原来的
                            if (cp == null)
                            {
                                // The replacement exists only inside this callback; the null entry
                                // in sysConfig.ListCurve stays null.
                                cp = new CurveParam();
                            }

                            List<string> ListDic2 = new List<string>();
                            for (int j = 0; j < cp.ListYLine.Count; j++)
                            {
                                string str_key = string.Format("{0}listCurveParam-{1}{2}_{3}", strSysApp, pinfo.Name, i, j);
                                IniAttribute.SaveIniConfig(cp.ListYLine[j], AppPath, str_key);
                                ListDic2.Add(str_key);
                            }
                            // The line section names are joined with "<<#<", e.g. "A<<#<B", and
                            // stored under "ListDic" as "GFReport-listCurveParam1-ListCurve" for
                            // curve 1; an empty line list stores an empty string.
                            ComSaveIni.WriteIniToDic(AppPath, "ListDic", string.Format("{0}listCurveParam{1}-{2}", strSysApp, i, pinfo.Name), string.Join("<<#<", ListDic2));
                        }
                    };
                    // Curve section names run "GFReport-ListCurve_0", "GFReport-ListCurve_1", and
                    // so on.
                    string str_key2 = string.Format("{0}_{1}", strSysApp + pinfo.Name, i);
                    IniAttribute.SaveIniConfig(sysConfig.ListCurve[i], AppPath, str_key2, OnSave);
                    ListDic.Add(str_key2);
                }

                // Written after the loop, so it lists every curve section in list order, which is
                // the order LoadSpecial reads them back.
                ComSaveIni.WriteIniToDic(AppPath, "ListDic", strSysApp + pinfo.Name, string.Join("<<#<", ListDic));
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.ListLineChart))
            {
                if (sysConfig.ListLineChart == null)
                {
                    sysConfig.ListLineChart = new List<CurveParam>();
                }
                // Same scheme as ListCurve, with "listLineChartParam" in the names that
                // LoadSpecial expects.
                List<string> ListDic2 = new List<string>();
                for (int i = 0; i < sysConfig.ListLineChart.Count; i++)
                {
                    Action<CurveParam, PropertyInfo, object, string> OnSave2 = (cp, prinfo, objf, AppPath2) =>
                    {
                        if (prinfo.Name == IniAttribute.GetPropName<CurveParam>(a => a.ListYLine))
                        {
                            if (cp == null)
                            {
                                cp = new CurveParam();
                            }
                            List<string> ListDic3 = new List<string>();
                            for (int j = 0; j < cp.ListYLine.Count; j++)
                            {
                                string str_key = string.Format("{0}listLineChartParam-{1}{2}_{3}", strSysApp, pinfo.Name, i, j);
                                IniAttribute.SaveIniConfig(cp.ListYLine[j], AppPath, str_key);
                                ListDic3.Add(str_key);
                            }
                            ComSaveIni.WriteIniToDic(AppPath, "ListDic", string.Format("{0}listLineChartParam{1}-{2}", strSysApp, i, pinfo.Name), string.Join("<<#<", ListDic3));
                        }
                    };
                    string str_key2 = string.Format("{0}_{1}", strSysApp + pinfo.Name, i);
                    IniAttribute.SaveIniConfig(sysConfig.ListLineChart[i], AppPath, str_key2, OnSave2);
                    ListDic2.Add(str_key2);
                }

                ComSaveIni.WriteIniToDic(AppPath, "ListDic", strSysApp + pinfo.Name, string.Join("<<#<", ListDic2));
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.Dcr1))
            {
                // Written to section "GFReport-Dcr1"; Dcr2, Dcr1Cycle and Dcr2Cycle follow with
                // their own names.
                IniAttribute.SaveIniConfig<DcrCndParam>(sysConfig.Dcr1, AppPath, strSysApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.Dcr2))
            {
                IniAttribute.SaveIniConfig<DcrCndParam>(sysConfig.Dcr2, AppPath, strSysApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.Dcr1Cycle))
            {
                IniAttribute.SaveIniConfig<DcrCndParam>(sysConfig.Dcr1Cycle, AppPath, strSysApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.Dcr2Cycle))
            {
                IniAttribute.SaveIniConfig<DcrCndParam>(sysConfig.Dcr2Cycle, AppPath, strSysApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.ListCustomDcrStepTeam))
            {
                if (sysConfig.ListCustomDcrStepTeam == null)
                {
                    sysConfig.ListCustomDcrStepTeam = new List<Tuple<StepType.type, StepType.type>>();
                }

                // Keys are indexes 0 to Count-1. Without clearing the section first, entries from
                // a longer earlier list, such as keys 3 and 4 after the list shrinks to three
                // pairs, would be read back by LoadSpecial.
                ComSaveIni.Clear(AppPath, strSysApp + pinfo.Name);

                for (int j = 0; j < sysConfig.ListCustomDcrStepTeam.Count; j++)
                {
                    // Each pair becomes JSON through Newtonsoft, which by default writes a Tuple
                    // as an object with Item1 and Item2.
                    ComSaveIni.WriteIniToDic(AppPath, strSysApp + pinfo.Name, j.ToString(), JsonConvert.SerializeObject(sysConfig.ListCustomDcrStepTeam[j]));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.CycleRange))
            {
                // Uses the unprefixed section "CycleRange" with GfReportCycleRange's SaveSpecial,
                // matching the load branch.
                IniAttribute.SaveIniConfig<GfReportCycleRange>(sysConfig.CycleRange, AppPath, pinfo.Name, sysConfig.CycleRange.SaveSpecial);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.StepRange))
            {
                IniAttribute.SaveIniConfig<GfReportStepRange>(sysConfig.StepRange, AppPath, pinfo.Name, sysConfig.StepRange.SaveSpecial);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.ListHead))
            {
                if (sysConfig.ListHead == null)
                {
                    sysConfig.ListHead = new List<List<string>>();
                }

                // Cleared for the same reason as the DCIR step pairs: rows are keyed by index.
                ComSaveIni.Clear(AppPath, strSysApp + pinfo.Name);

                for (int j = 0; j < sysConfig.ListHead.Count; j++)
                {
                    // Each header row is stored as one JSON string array under its index key.
                    ComSaveIni.WriteIniToDic(AppPath, strSysApp + pinfo.Name, j.ToString(), JsonConvert.SerializeObject(sysConfig.ListHead[j]));
                }
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GFReportConfig>(a => a.SysUnit))
            {
                // Uses the unprefixed "SysUnit" section with no callback, as in LoadSpecial.
                IniAttribute.SaveIniConfig<SystemUnit>(sysConfig.SysUnit, AppPath, pinfo.Name);
            }
            else
            {
                // Mirrors LoadSpecial's fallback: an unmatched name is logged, and throws only in
                // debug mode.
                string str = string.Format("系统配置保存ini GFReport特殊处理,名称:{0}未处理异常", pinfo.Name);
                LogFile.LogErr(str);

                if (TestSimuIni.IsBTSClientDebug())
                {
                    throw new Exception(str);
                }
            }
        }
        #endregion

        #region 全局函数
        #region 全局函数

        /// <summary>
        /// GFReport增益标识
        /// </summary>
        private const string strSysApp = "GFReport-";

        /// <summary>
        /// GFReport配置节名
        /// </summary>
        private const string ConfigApp = "GFReportConfig";


        /// <summary>
        /// GFReport加载数据
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static GFReportConfig Load(string strPath)
        {
            // Default instance, kept as the result when the file does not exist.
            GFReportConfig ret = new GFReportConfig();
            try
            {
                if (File.Exists(strPath))
                {
                    // Runs before LoadIniConfig. The ListCustomDcrStepTeam and ListHead branches
                    // of LoadSpecial read through IniAttribute calls that take no path.
                    IniAttribute.LoadAllConfigParams(strPath);

                    // Reads the "GFReportConfig" section into ret, passing ret.LoadSpecial as the
                    // callback. Load does not call Init, so lists the file leaves empty stay empty
                    // until Init runs.
                    ret = IniAttribute.LoadIniConfig<GFReportConfig>(ret, strPath, ConfigApp, ret.LoadSpecial);
                }

                // Guards against LoadIniConfig returning null, so a null result is not handed
                // back.
                if (ret == null)
                {
                    ret = new GFReportConfig();
                }
            }
            catch (Exception e)
            {
                // Any exception raised during the load is logged with its full text; a message box
                // appears only in debug mode.
                LogFile.LogErr("LoadConfigByIni GFReportConfig File Exception:" + e.ToString());

                if (TestSimuIni.IsBTSClientDebug())
                {
                    MessageBox.Show(e.ToString());
                }
                // The caller gets a fresh default configuration instead of an exception, so a
                // damaged file yields default settings, with only the log entry to show it.
                ret = new GFReportConfig();
            }
            return ret;
        }
        /// <summary>
        /// /GFReport保存数据
        /// </summary>
        /// <param name="config"></param>
        /// <param name="strPath"></param>
        public static void Save(GFReportConfig config, string strPath)
        {
            try
            {
                // A null config is ignored without logging.
                if (config == null)
                {
                    return;
                }
                // ComSaveIni.dicPathAndContent is shared static state. It is cleared, when not
                // null, before this configuration's entries are produced, and SaveIni runs only
                // after SaveIniConfig returns.
                ComSaveIni.dicPathAndContent?.Clear();
                // Uses the "GFReportConfig" section, with config.SaveSpecial handling the special
                // properties.
                IniAttribute.SaveIniConfig<GFReportConfig>(config, strPath, ConfigApp, config.SaveSpecial);
                ComSaveIni.SaveIni(strPath);
            }
            catch (Exception e)
            {
                // Failures are logged and, in debug mode, shown. Save still returns normally, so
                // callers cannot tell a failed save from a good one.
                LogFile.LogErr("SaveConfigByini GFReportConfig Exception:" + e.ToString());

                if (TestSimuIni.IsBTSClientDebug())
                {
                    MessageBox.Show(e.ToString());
                }
            }
        }
        #endregion
        #endregion

        #region 固定配置
        /// <summary>
        /// Cycle数据全集
        /// </summary>
        public static List<AxisType> AllCycleDataType = new List<AxisType> { AxisType.LoopTimes, AxisType.OutID, AxisType.TestID, AxisType.Barcode, AxisType.TestTime, AxisType.CreateTime, AxisType.CCAH, AxisType.DCAH, AxisType.CapacityChg, AxisType.DCC, AxisType.CCWH, AxisType.DCWH, AxisType.EnergyChg, AxisType.DCE, AxisType.CapEff, AxisType.EnergyEff, AxisType.DCEE, AxisType.ChargeCapEff, AxisType.DChargeCapEff, AxisType.ChargeEnergyEff, AxisType.EnergyEffAcc, AxisType.VMax, AxisType.VMin, AxisType.ChargeCapacity, AxisType.ChargeEnergy, AxisType.Temper4Max, AxisType.Temper4Min, AxisType.PowerAvg, AxisType.TemperAvg, AxisType.UserName, AxisType.PolicyNo, AxisType.TemperEnvironmentMax, AxisType.TemperEnvironmentMin, AxisType.TemperEnvironmentAvg, AxisType.Temper4Avg, AxisType.AAvg, AxisType.LogName, AxisType.Other, AxisType.Valid };
        /// <summary>
        /// Detail数据全集
        /// </summary>
        public static List<AxisType> AllDetailDataType = new List<AxisType> { AxisType.SN, AxisType.LoopTimes, AxisType.StepId, AxisType.StepLoop, AxisType.StepAction, AxisType.Time, AxisType.PassTimeDH, AxisType.StepCurrent, AxisType.StepVoltage, AxisType.StepCapacity, AxisType.Capacity, AxisType.CCAH, AxisType.CapacityChg, AxisType.DCAH, AxisType.DCC, AxisType.CCDC, AxisType.StepEnergy, AxisType.Energy, AxisType.CCWH, AxisType.EnergyChg, AxisType.DCWH, AxisType.DCCC, AxisType.DCE, AxisType.PCTime, AxisType.Power, AxisType.ControlValue, AxisType.Temper, AxisType.BtsStep, AxisType.BoardID, AxisType.Imp, AxisType.TMax, AxisType.TestID };
        /// <summary>
        /// Detail数据全集
        /// </summary>
        public static List<AxisType> AllDetailDataTypePrivibex = new List<AxisType> { AxisType.SN, AxisType.LoopTimes, AxisType.StepId, AxisType.StepLoop, AxisType.StepAction, AxisType.Time, AxisType.PassTimeDH, AxisType.StepCurrent, AxisType.StepVoltage, AxisType.StepCapacity, AxisType.Capacity, AxisType.CCAH, AxisType.CapacityChg, AxisType.DCAH, AxisType.DCC, AxisType.CCDC, AxisType.StepEnergy, AxisType.Energy, AxisType.CCWH, AxisType.EnergyChg, AxisType.DCWH, AxisType.DCCC, AxisType.DCE, AxisType.PCTime, AxisType.Power, AxisType.ControlValue, AxisType.Temper, AxisType.BtsStep, AxisType.BoardID, AxisType.Imp, AxisType.TMax, AxisType.TestID,
            AxisType.Temper1, AxisType.Temper2, AxisType.Temper3, AxisType.Temper4, AxisType.Temper5, AxisType.Temper6, AxisType.Temper7, AxisType.Temper8};
        /// <summary>
        /// Step数据全集
        /// </summary>
        public static List<AxisType> AllStepDataType = new List<AxisType> { AxisType.LoopTimes, AxisType.StepId, AxisType.StepLoop, AxisType.StepAction, AxisType.WorkTime, AxisType.StepCapacity, AxisType.Capacity, AxisType.CCAH, AxisType.CapacityChg, AxisType.DCAH, AxisType.DCC, AxisType.CCDC, AxisType.StepEnergy, AxisType.Energy, AxisType.CCWH, AxisType.EnergyChg, AxisType.DCWH, AxisType.DCE, AxisType.DCCC, AxisType.Volt, AxisType.Current, AxisType.VAvg, AxisType.AAvg, AxisType.AMax, AxisType.AMin, AxisType.VMax, AxisType.VMin, AxisType.TestTime, AxisType.CreateTime, AxisType.PowerAvg, AxisType.TemperAvg,
            AxisType.Temper1Max, AxisType.Temper1Min, AxisType.Temper2Max, AxisType.Temper2Min, AxisType.Temper3Max, AxisType.Temper3Min, AxisType.Operator, AxisType.Barcode, AxisType.TestID, AxisType.GroupID, AxisType.Other, AxisType.Temper1TimedRising};
        #endregion
    }
}
