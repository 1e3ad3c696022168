/*
 * Supplies the shared state and helpers that export reports build on. Run copies system settings,
 * the data file, test info, custom item lists and a progress sink into fields, and helpers such as
 * GetTitle, the instance GetAuxData and GetAuxDiffValue9 read those fields, so Run has to come
 * first. Auxiliary channels are listed per file kind (9s, plus, older NDC, older NDA) by
 * GetAuxDataType and GetAllAuxDataTypeBynda. GetAuxData seeks through a record range and folds
 * each reading into per-channel AuxStepParam accumulators. ExportProgress rescales loader progress
 * into the report's IProgress through UpgradeProgress.
 */
using BTSDALib.DCIR;
using BTSDALib.GITT;
using Common;
using Common.Nda;
using Common.Ndc;
using static Common.Nda.Curve;
using static Common.Step;
using System;
using System.Collections.Generic;
using System.Linq;
using static Common.DataFlag;

namespace BTSDALib.Export
{
    /// <summary>
    /// Holds the context of one export run. Derived reports can override Run, GetTitle and the
    /// data-category overload of GetDataWidth. No other helper in this class is virtual, and each
    /// one works from the fields that Run sets.
    /// </summary>
    public abstract class ReportBase
    {
        /// <summary>
        /// Forwards NDC load progress to the owning report, scaled into a sub-range of the overall
        /// percentage.
        /// </summary>
        internal class ExportProgress : NdcFile.LoadDataProgress
        {
            private ReportBase _parent;
            /// <summary>
            /// The last percentage forwarded to the parent. It starts at 0, so a computed 0 is
            /// stopped by the equality check and the first value forwarded is never 0.
            /// </summary>
            private int _progress;
            private int _progressStart;
            /// <summary>
            /// The initializer of 100 is always replaced, because both constructors end in the
            /// three-argument one, which assigns this field.
            /// </summary>
            private int _progressRange = 100;
            
            /// <summary>
            /// nProgressStart is where this loader's slice begins on the overall 0–100 scale, and
            /// nProgressRange is its width. For example, start 0 and range 50 keep the loader in
            /// the first half, so a finished load reports 50.
            /// </summary>
            public ExportProgress(ReportBase parent, int nProgressStart, int nProgressRange)
                : base()
            {
                this._parent = parent;
                this._progressStart = nProgressStart;
                this._progressRange = nProgressRange;
            }

            /// <summary>
            /// A loader that reports over the whole 0-100 scale.
            /// </summary>
            public ExportProgress(ReportBase parent)
                : this(parent, 0, 100)
            {
            }
            
            /// <summary>
            /// Maps progress inside this loader's slice onto the whole 0–100 scale. For example,
            /// with start 40 and range 50, dPos 30 of 60 gives 50%, which becomes 40 + 50*50/100 =
            /// 65. The parent is notified only when the integer percentage changes, which limits
            /// callbacks. dTotal of 0 gives infinity or NaN, and the int cast of that value is
            /// unspecified.
            /// </summary>
            public void UpdateProgress(double dPos, double dTotal)
            {
                double p = (dPos * 100.0 / dTotal);
                // Scales the local percentage into the slice. With start 20 and range 30, a local
                // 100% becomes 20 + 100*30/100 = 50.
                p = this._progressStart + p * _progressRange / 100;
                // The cast truncates toward zero, so 64.9 becomes 64. The parent hears of a new
                // percentage only once it has been fully reached.
                int pint = (int)p;
                if (pint == _progress)
                {
                    return;
                }
                _progress = pint;
                // The total passed on is always 100, so the receiving IProgress gets a plain
                // percentage rather than the loader's raw position and total.
                this._parent.UpgradeProgress(_progress, 100);
            }
        }        

        /// <summary>
        /// Running per-channel accumulator for one step. The max fields start at double.MinValue
        /// and the min fields at double.MaxValue, so the first value always replaces both. Start
        /// and end fields start as NaN, which means no value has been seen yet. An accumulator that
        /// never received a value keeps these sentinel values, and readers must treat them as
        /// empty.
        /// </summary>
        public class AuxStepParam
        {
            /// <summary>
            /// Unlike the other end fields, _endIR has no initializer. It starts at 0 rather than
            /// NaN, so an accumulator that never received SetIR reports an end IR of 0.
            /// </summary>
            private double _endIR;

            /// <summary>
            /// 最大电压值
            /// </summary>
            public double MaxVolt
            {
                get { return _maxVolt; }
                set { _maxVolt = value; }
            }
            /// <summary>
            /// 最小电压值
            /// </summary>
            public double MinVolt
            {
                get { return _minVolt; }
                set { _minVolt = value; }
            }
            /// <summary>
            /// 起始电压值
            /// </summary>
            public double StartVolt
            {
                get { return _startVolt; }
                set { _startVolt = value; }
            }
            /// <summary>
            /// 结束电压值
            /// </summary>
            public double EndVolt
            {
                get { return _endVolt; }
                set { _endVolt = value; }
            }
            /// <summary>
            /// 最大温度值
            /// </summary>
            public double MaxTemp
            {
                get { return _maxTemp; }
                set { _maxTemp = value; }
            }
            /// <summary>
            /// 最小温度值
            /// </summary>
            public double MinTemp
            {
                get { return _minTemp; }
                set { _minTemp = value; }
            }
            /// <summary>
            /// 起始温度值
            /// </summary>
            public double StartTemp
            {
                get { return _startTemp; }
                set { _startTemp = value; }
            }
            /// <summary>
            /// 结束温度值
            /// </summary>
            public double EndTemp
            {
                get { return _endTemp; }
                set { _endTemp = value; }
            }
            /// <summary>
            /// 最大温度值
            /// </summary>
            public double ChgMaxTemp
            {
                // The Chg fields change only through SetTemp calls with bChg true, so they cover
                // the charge records of the range. They keep their sentinel values when no charge
                // record was seen.
                get { return _chgMaxTemp; }
                set { _chgMaxTemp = value; }
            }
            /// <summary>
            /// 最小温度值
            /// </summary>
            public double ChgMinTemp
            {
                get { return _chgMinTemp; }
                set { _chgMinTemp = value; }
            }
            /// <summary>
            /// 起始温度值
            /// </summary>
            public double ChgStartTemp
            {
                get { return _chgStartTemp; }
                set { _chgStartTemp = value; }
            }

            /// <summary>
            /// 最大温度值
            /// </summary>
            public double DChgMaxTemp
            {
                // The DChg fields mirror the Chg fields for records the caller flags as discharge
                // through bDChg.
                get { return _dchgMaxTemp; }
                set { _dchgMaxTemp = value; }
            }
            /// <summary>
            /// 最小温度值
            /// </summary>
            public double DChgMinTemp
            {
                get { return _dchgMinTemp; }
                set { _dchgMinTemp = value; }
            }
            /// <summary>
            /// 起始温度值
            /// </summary>
            public double DChgStartTemp
            {
                get { return _dchgStartTemp; }
                set { _dchgStartTemp = value; }
            }
            /// <summary>
            /// 结束内阻值
            /// </summary>
            public double EndIR
            {
                get { return _endIR; }
                set { _endIR = value; }
            }

            /// <summary>
            /// 最大压力值
            /// </summary>
            public double MaxPressure
            {
                // Pressure has only extremes. SetPressure fills no start or end value, so these
                // two properties make up the whole pressure summary.
                get { return _maxPressure; }
                set { _maxPressure = value; }
            }
            /// <summary>
            /// 最小压力值
            /// </summary>
            public double MinPressure
            {
                get { return _minPressure; }
                set { _minPressure = value; }
            }

            /// <summary>
            /// 自定义辅助数据模拟量
            /// </summary>
            public Dictionary<NdcDefine.NDC_DATA_TYPE, AuxStepParam> DicCustomValue
            {
                // Holds child accumulators for the custom items on this channel, keyed by each
                // item's CustomType. GetAuxData creates one on demand for each type, and the
                // setter replaces the whole map.
                get { return _dicCustomValue; }
                set { _dicCustomValue = value; }
            }
            /// <summary>
            /// 设置温度值
            /// </summary>
            public void SetTemp(double dValue, bool bFirst, bool bChg, bool bDChg)
            {
                // The overall extremes are updated on every call, whatever the charge flags are.
                // For example, readings of 25.1, 26.3 and 24.8 leave MaxTemp at 26.3 and MinTemp
                // at 24.8.
                if (dValue > this.MaxTemp)
                {
                    this.MaxTemp = dValue;
                }
                if (dValue < this.MinTemp)
                {
                    this.MinTemp = dValue;
                }
                // Every call with bFirst true overwrites StartTemp. When one record feeds several
                // readings into the same accumulator, the last of them becomes the start value.
                if (bFirst)
                {
                    this.StartTemp = dValue;
                }
                this.EndTemp = dValue;
                if (bChg)
                {
                    // The charge start uses a NaN test instead of bFirst, so it records the first
                    // charge reading even when the range began with rest or discharge records.
                    // Example: a rest reading of 24.0 followed by a charge reading of 24.5 gives
                    // StartTemp 24.0 and ChgStartTemp 24.5.
                    if (double.IsNaN(this.ChgStartTemp))
                    {
                        this.ChgStartTemp = dValue;
                    }
                    if (dValue > this.ChgMaxTemp)
                    {
                        this.ChgMaxTemp = dValue;
                    }
                    if (dValue < this.ChgMinTemp)
                    {
                        this.ChgMinTemp = dValue;
                    }
                }
                if (bDChg)
                {
                    // Discharge follows the same rule: the first reading flagged as discharge
                    // becomes DChgStartTemp, independent of the overall start.
                    if (double.IsNaN(this.DChgStartTemp))
                    {
                        this.DChgStartTemp = dValue;
                    }
                    if (dValue > this.DChgMaxTemp)
                    {
                        this.DChgMaxTemp = dValue;
                    }
                    if (dValue < this.DChgMinTemp)
                    {
                        this.DChgMinTemp = dValue;
                    }
                }
            }
            /// <summary>
            /// 设置电压值
            /// </summary>
            public void SetVolt(double dValue, bool bFirst)
            {
                // Follows the same max, min, start and end pattern as SetTemp, without the charge
                // split. Readings of 3.30, 3.42 and 3.38, with bFirst true only on the first, give
                // Max 3.42, Min 3.30, Start 3.30 and End 3.38.
                if (dValue > this.MaxVolt)
                {
                    this.MaxVolt = dValue;
                }
                if (dValue < this.MinVolt)
                {
                    this.MinVolt = dValue;
                }
                if (bFirst)
                {
                    this.StartVolt = dValue;
                }
                this.EndVolt = dValue;
            }
            /// <summary>
            /// 设置内阻
            /// </summary>
            /// <param name="dValue"></param>
            /// <param name="bRirst"></param>
            public void SetIR(double dValue, bool bRirst)
            {
                this.EndIR = dValue;
            }
            /// <summary>
            /// 设置压力值
            /// </summary>
            public void SetPressure(double dValue, bool bFirst)
            {
                // Only the extremes change, since there is no start or end pressure field.
                if (dValue > this.MaxPressure)
                {
                    this.MaxPressure = dValue;
                }
                if (dValue < this.MinPressure)
                {
                    this.MinPressure = dValue;
                }                
            }

            /// <summary>
            /// double.MinValue is the most negative finite double, not the smallest positive one,
            /// so negative readings such as sub-zero temperatures still replace it on the first
            /// comparison.
            /// </summary>
            private double _maxVolt = double.MinValue;
            private double _minVolt = double.MaxValue;
            private double _startVolt = double.NaN;
            private double _endVolt = double.NaN;
            private double _maxTemp = double.MinValue;
            private double _minTemp = double.MaxValue;
            private double _startTemp = double.NaN;
            private double _endTemp = double.NaN;
            private double _chgMaxTemp = double.MinValue;
            private double _chgMinTemp = double.MaxValue;
            /// <summary>
            /// NaN start values are tested with double.IsNaN, because any ordered comparison with
            /// NaN is false.
            /// </summary>
            private double _chgStartTemp = double.NaN;
            private double _dchgMaxTemp = double.MinValue;
            private double _dchgMinTemp = double.MaxValue;
            private double _dchgStartTemp = double.NaN;
            private double _maxPressure = double.MinValue;
            private double _minPressure = double.MaxValue;

            /// <summary>
            /// Each accumulator gets its own map, so the child entries of different channels never
            /// share state.
            /// </summary>
            private Dictionary<NdcDefine.NDC_DATA_TYPE, AuxStepParam> _dicCustomValue = new Dictionary<NdcDefine.NDC_DATA_TYPE, AuxStepParam>();
        }

        /// <summary>
        /// This is the progress sink handed to Run. It receives a position and a total.
        /// ExportProgress always forwards a percentage with total 100, while direct callers of
        /// UpgradeProgress may pass any pair.
        /// </summary>
        public interface IProgress
        {
            void UpdateProgress(int nPos, int nTotal);
        }

        protected SystemSet.StartMode _startMode;
        /// <summary>
        /// A default instance lets CustomReport, ExportAux and ExportMainAuxMerge be read before
        /// Run replaces it with the configured one.
        /// </summary>
        protected SystemDA _sysDA = new SystemDA();
        protected SysConfigParam.Language_Tpye _language;
        private CustomReportParam _customReport;
        protected IBTSFile _file;    
        protected ITestInfo _testInfo;
        /// <summary>
        /// Rate type B holds until Run derives the rate type of the test's current step.
        /// </summary>
        protected RateType _rateType = RateType.RATE_TYPE_B;
        private IProgress _progress;
        private bool _exportAux = true;
        private bool _exportMainAuxMerge = true;
        /// <summary>
        /// A default unit set keeps GetDataWidth usable before Run installs the configured units.
        /// </summary>
        protected SystemUnit _sysUnit = new SystemUnit();
        protected string _errCode = string.Empty;
        protected string _productVersion = string.Empty;
        private string _reportPath = string.Empty;
        internal ReportBase.ExportProgress _currProgress = null;
        protected List<CurveSplit> _listStepDataSplit = new List<CurveSplit>();
        /// <summary>
        /// _listCustomItem, _listCustomDItem and _auxParam9 are read from the file in Run. The
        /// instance GetAuxData passes all three on, and GetAllAuxMaxMinDiffType9 uses _auxParam9.
        /// </summary>
        protected List<CustomItem> _listCustomItem;
        protected List<CustomDItem> _listCustomDItem;
        protected AuxDataParam9 _auxParam9;
        /// <summary>
        /// Holds custom step-type names from the system settings and is replaced in Run.
        /// </summary>
        protected Dictionary<StepType.type, string> _dicStepTypeCustom = new Dictionary<StepType.type, string>();

        /// <summary>
        /// Both configs start null. GetDcirConfig and LoadGittConfig create and load them on first
        /// use.
        /// </summary>
        private DcirConfig _dcirConfig;
        private GittConfig _gittConfig;
        /// <summary>
        /// 自定义报告内容
        /// </summary>
        public Common.CustomReportParam CustomReport
        {
            // An explicitly assigned report replaces the system setting. While none is set, the
            // system data object in _sysDA supplies the value.
            get
            {
                if (_customReport != null)
                {
                    return _customReport;
                }
                return _sysDA.CustomReport;
            }
            set { _customReport = value; }
        }
        /// <summary>
        /// 导出辅助数据
        /// </summary>
        public bool ExportAux
        {
            // The local flag is used only once a custom report has been assigned. Until then,
            // setting ExportAux has no visible effect and the system setting is returned.
            get
            {
                if (_customReport != null)
                {
                    return _exportAux;
                }
                return _sysDA.ExportAux;
            }
            set { _exportAux = value; }
        }
        /// <summary>
        /// 导出主副数据合并
        /// </summary>
        public bool ExportMainAuxMerge
        {
            // Follows the same rule as ExportAux: the local flag counts only while CustomReport
            // has been assigned.
            get
            {
                if (_customReport != null)
                {
                    return _exportMainAuxMerge;
                }
                return _sysDA.ExportMainAuxMerge;
            }
            set { _exportMainAuxMerge = value; }
        }
        /// <summary>
        /// 错误码
        /// </summary>
        public string ErrCode
        {
            // Read-only to callers. Run resets it to empty, and derived reports set it through the
            // protected field.
            get { return _errCode; }
        }

        /// <summary>
        /// 生成的报告存放的路径
        /// </summary>
        public string ReportPath
        {
            // The path is stored as given, and nothing in this class checks it.
            get { return _reportPath; }
            set { _reportPath = value; }
        }

        /// <summary>
        /// 执行数据导出
        /// </summary>
        /// <param name="sysConfig">系统参数配置</param>
        /// <param name="file">箱柜文件</param>
        /// <param name="strProductVersion">当前软件版本</param>
        /// <param name="testInfo">试验条件参数</param>
        /// <param name="progress">进度通知接口</param>
        public virtual void Run(
            SysConfigParam sysConfig,
            IBTSFile file,
            string strProductVersion,
            ITestInfo testInfo,
            IProgress progress)
        {
            // Each call overwrites the settings, file, test info, progress sink and error code, so
            // these do not carry over when a report object is run again. The cached DCIR and GITT
            // configs and any assigned CustomReport or aux flags do carry over.
            _sysDA = sysConfig.SysDA;
            _language = sysConfig.Language;
            _sysUnit = sysConfig.SysUnit;
            _dicStepTypeCustom = sysConfig.sysSet.DicStepStepTypeCustom;

            _file = file;
            _progress = progress;
            _errCode = string.Empty;
            _testInfo = testInfo;
            _productVersion = strProductVersion;
            // _testInfo is assigned just above and dereferenced here, so a null testInfo throws at
            // this point. The rate type is the one for the step that GetStep returns at the moment
            // Run is called.
            _rateType = _testInfo.GetRateType(_testInfo.GetStep());
            _startMode = sysConfig.sysSet.StartModee;
            
            BTS.RefreshLanguage(sysConfig.Language);
            // The custom lists and 9s aux parameters are fetched once here. The instance
            // GetAuxData reuses them for every range, so they follow the file given to this Run.
            _listCustomItem = _file.GetAllCustom();
            _listCustomDItem = _file.GetAllCustomD();
            _auxParam9 = _file.GetAuxDataParam9();
        }

        /// <summary>
        /// Progress goes to the IProgress passed to Run. If none was given, the update is silently
        /// dropped.
        /// </summary>
        internal void UpgradeProgress(int nPos, int nCount)
        {
            if (_progress != null)
            {
                _progress.UpdateProgress(nPos, nCount);
            }
        }

        /// <summary>
        /// Loaded on first request and cached for the lifetime of this report object.
        /// </summary>
        protected DcirConfig GetDcirConfig()
        {
            if (_dcirConfig == null)
            {
                _dcirConfig = new DcirConfig();
                // The field is assigned before Load runs. If Load throws, later calls return the
                // same unloaded object without trying again.
                _dcirConfig.Load();
            }
            return _dcirConfig;
        }

        /// <summary>
        /// Lists the auxiliary channels whose data category equals t. The key or ID stored in each
        /// entry depends on the file kind: AuxID for 9s, the full aux key for NDC, and the
        /// DicDataPos key for older NDA files. Unlike GetAllAuxDataTypeBynda, this method adds no
        /// custom items and does not sort the result.
        /// </summary>
        protected List<AuxDataTypeWithFlag> GetAuxDataType(AuxDataType.DataType t)
        {
            // The file kind is decided by runtime type. A file that is neither NdcFile nor NdaFile
            // adds nothing, and the plus numbering at the end then runs over an empty list.
            List<AuxDataTypeWithFlag> list = new List<AuxDataTypeWithFlag>();
            //辅助通道有效数据类型
            if (this._file is NdcFile)
            {
                NdcFile ndc = (NdcFile)this._file;
                // 9s files describe their channels in AuxDataParam9 rather than through per-key
                // flags. The list is therefore built from that description and stores AuxID with
                // flag _9s.
                if (NdcDefine.Is9s(ndc.RealNdcVersion))
                {
                    foreach (AuxTypeItem9 item in ndc.GetAuxDataParam9().ListAuxParam)
                    {
                        foreach (KeyValuePair<AuxDataType.type, List<AxisType>> param in item.DicAuxType)
                        {
                            // Each aux type of the item is mapped to its data category and kept
                            // only when it matches t. One item can therefore add several entries
                            // with the same AuxID.
                            AuxDataType.DataType ttt = AuxDataType.TypeToDataType(param.Key);
                            if (t == ttt)
                            {
                                list.Add(new AuxDataTypeWithFlag(param.Key, item.AuxID, DataFlag.type._9s));
                            }
                        }
                    }
                }
                else
                {
                    for (int n = 0; n < ndc.GetAuxCount(); ++n)
                    {
                        // Keys are read by index for the plus and older NDC formats, and both
                        // branches below store the full key.
                        long auxKey = ndc.GetAuxKey(n);
                        //处理plus 
                        if (NdcDefine.IsPlus(ndc.RealNdcVersion))
                        {
                            AuxDataType.type at = (AuxDataType.type)(Common.Ndc.AuxKey.GetAuxType(auxKey) + 1000);
                            if (AuxDataType.TypeToDataType(at) == t)
                            {
                                // Plus entries are stored with flag value 0. The continue that
                                // follows skips the flag lookup that older NDC keys need.
                                list.Add(new AuxDataTypeWithFlag(at, auxKey, (DataFlag.type)0));
                            }
                            continue;
                        }
                        // For older NDC files, the per-key flag selects through DicAuxDatas which
                        // aux types the channel carries. A flag missing from that table adds
                        // nothing.
                        DataFlag.type tt = ndc.AuxDataFlag(auxKey);

                        if (AuxDataType.DicAuxDatas.ContainsKey(tt))
                        {
                            foreach (AuxDataType.type ty in AuxDataType.DicAuxDatas[tt])
                            {
                                if (AuxDataType.TypeToDataType(ty) == t)
                                {
                                    list.Add(new AuxDataTypeWithFlag(ty, auxKey, tt));
                                }
                            }
                        }
                    }
                }
            }
            else if (this._file is NdaFile)
            {
                NdaFile nda = (NdaFile)this._file;
                if (nda.Is9sNda())
                {
                    // 9s NDA files are listed the same way as 9s NDC files, from the AuxDataParam9
                    // description.
                    foreach (AuxTypeItem9 item in ((NdaFile)_file).GetAuxDataParam9().ListAuxParam)
                    {
                        foreach (KeyValuePair<AuxDataType.type, List<AxisType>> param in item.DicAuxType)
                        {
                            AuxDataType.DataType ttt = AuxDataType.TypeToDataType(param.Key);
                            if (t == ttt)
                            {
                                list.Add(new AuxDataTypeWithFlag(param.Key, item.AuxID, DataFlag.type._9s));
                            }
                        }
                    }
                }
                else
                {
                    // DicDataPos holds data keys of every kind, and the keys that are not aux data
                    // are skipped.
                    foreach (KeyValuePair<long, uint[]> item in nda.DicDataPos)
                    {
                        if (!Common.Ndc.AuxKey.IsAuxData((item.Key)))
                        {
                            continue;
                        }
                        // The flag is looked up here with the full key, whereas
                        // GetAllAuxDataTypeBynda looks it up with the aux ID on this same kind of
                        // file.
                        DataFlag.type tt = nda.AuxDataFlag((item.Key));

                        if (AuxDataType.DicAuxDatas.ContainsKey(tt))
                        {
                            foreach (AuxDataType.type ty in AuxDataType.DicAuxDatas[tt])
                            {
                                if (AuxDataType.TypeToDataType(ty) == t)
                                {
                                    list.Add(new AuxDataTypeWithFlag(ty, item.Key, tt));
                                }
                            }
                        }
                    }
                }
            }
            // For plus files each channel is numbered 1..n within its type group, in list order,
            // through MapAuxID. The grouping only gathers existing entries, so the numbering
            // changes the objects held in the list. For example, three entries of one type become
            // 1, 2 and 3.
            if (_file.IsPlus())
            {
                var query = from table in list
                            group table by table.AuxDataTypee into newTable
                            select newTable;
                foreach (var table in query)
                {
                    List<AuxDataTypeWithFlag> l = table.ToList();
                    for (int j = 0; j < l.Count; j++)
                    {
                        l[j].MapAuxID = j + 1;
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// 获取所有辅助通道
        /// </summary>
        /// <returns></returns>
        protected List<AuxDataTypeWithFlag> GetAllAuxDataType()
        {
            return ReportBase.GetAllAuxDataTypeBynda(_file);
        }

        /// <summary>
        /// Lists every auxiliary channel in the file, including custom items that belong to a known
        /// aux flag. A null file gives an empty list. The result is sorted by data category, type,
        /// ID and NDC data type, so column order stays stable across exports.
        /// </summary>
        public static List<AuxDataTypeWithFlag> GetAllAuxDataTypeBynda(IBTSFile file)
        {
            List<AuxDataTypeWithFlag> list = new List<AuxDataTypeWithFlag>();
            if (file == null)
            {
                return list;
            }
            // The custom lists and 9s parameters are fetched once, up front, and reused for every
            // channel below.
            List<CustomItem> lst_custom = file.GetAllCustom();
            List<CustomDItem> lst_customd = file.GetAllCustomD();
            AuxDataParam9 auxDataParam9 = file.GetAuxDataParam9();
            if (file is NdcFile)
            {
                NdcFile ndc = (NdcFile)file;
                if (NdcDefine.Is9s(ndc.RealNdcVersion))
                {
                    // For 9s files, every aux type of every item is listed, with no category
                    // filter and no custom items.
                    foreach (AuxTypeItem9 item in auxDataParam9.ListAuxParam)
                    {
                        foreach (KeyValuePair<AuxDataType.type, List<AxisType>> param in item.DicAuxType)
                        {
                            list.Add(new AuxDataTypeWithFlag(param.Key, item.AuxID, DataFlag.type._9s));
                        }
                    }
                }
                else
                {
                    for (int n = 0; n < ndc.GetAuxCount(); ++n)
                    {
                        long auxKey = ndc.GetAuxKey(n);
                        //处理plus 
                        if (NdcDefine.IsPlus(ndc.RealNdcVersion))
                        {
                            AuxDataType.type at = (AuxDataType.type)(Common.Ndc.AuxKey.GetAuxType(auxKey) + 1000);
                            // Plus channels get no custom items. Only older NDC and NDA channels
                            // with a known flag receive them.
                            list.Add(new AuxDataTypeWithFlag(at, auxKey, (DataFlag.type)0));
                            continue;
                        }
                        DataFlag.type tt = ndc.AuxDataFlag(auxKey);

                        if (AuxDataType.DicAuxDatas.ContainsKey(tt))
                        {
                            foreach (AuxDataType.type p in AuxDataType.DicAuxDatas[tt])
                            {
                                list.Add(new AuxDataTypeWithFlag(p, auxKey, tt));
                            }

                            //添加自定义辅助通道
                            int auxID = Common.Ndc.AuxKey.GetAuxID(auxKey);
                            // Custom items are attached to the channel whose aux ID they name, and
                            // only when that channel's flag is in DicAuxDatas. An item whose aux
                            // ID matches no channel is never added, and one whose aux ID matches
                            // several keys is added once for each key.
                            foreach (CustomItem item in lst_custom)
                            {
                                if (item.AuxID != auxID)
                                {
                                    continue;
                                }
                                // The entry's type comes from the item's own T, but its flag is
                                // the channel's tt.
                                AuxDataType.type ty = DataFlag.ToAuxDataType(item.T);
                                // Custom entries use a synthetic key built from the aux ID and
                                // custom type, with the middle parts set to zero.
                                list.Add(new AuxDataTypeWithFlag(ty, Common.Ndc.AuxKey.GetKey(auxID, 0, 0, item.CustomType), tt));
                            }
                            // CustomDItem entries follow the same rule and use the same form of
                            // synthetic key.
                            foreach (CustomDItem item in lst_customd)
                            {
                                if (item.AuxID != auxID)
                                {
                                    continue;
                                }
                                AuxDataType.type ty = DataFlag.ToAuxDataType(item.T);
                                list.Add(new AuxDataTypeWithFlag(ty, Common.Ndc.AuxKey.GetKey(auxID, 0, 0, item.CustomType), tt));
                            }
                        }
                    }
                }
            }
            else if (file is NdaFile)
            {
                NdaFile nda = (NdaFile)file;
                if (nda.Is9sNda())
                {
                    foreach (AuxTypeItem9 item in auxDataParam9.ListAuxParam)
                    {
                        foreach (KeyValuePair<AuxDataType.type, List<AxisType>> param in item.DicAuxType)
                        {
                            list.Add(new AuxDataTypeWithFlag(param.Key, item.AuxID, DataFlag.type._9s));
                        }
                    }
                }
                else
                {
                    foreach (KeyValuePair<long, uint[]> item in nda.DicDataPos)
                    {
                        if (Common.Ndc.AuxKey.IsAuxData(item.Key))
                        {
                            int auxID = Common.Ndc.AuxKey.GetAuxID(item.Key);
                            // Older NDA files look up the flag by aux ID and store that ID instead
                            // of the full key. One aux ID with several DicDataPos keys therefore
                            // adds duplicate entries.
                            DataFlag.type tt = nda.AuxDataFlag(auxID);
                            // An unknown flag skips both the standard types and the custom items
                            // for this aux ID.
                            if (AuxDataType.DicAuxDatas.ContainsKey(tt))
                            {
                                foreach (AuxDataType.type p in AuxDataType.DicAuxDatas[tt])
                                {
                                    list.Add(new AuxDataTypeWithFlag(p, auxID, tt));
                                }

                                //根据自定义的优化辅助通道补充
                                foreach (CustomItem item2 in lst_custom)
                                {
                                    if (item2.AuxID != auxID)
                                    {
                                        continue;
                                    }
                                    AuxDataType.type ty = DataFlag.ToAuxDataType(item2.T);
                                    list.Add(new AuxDataTypeWithFlag(ty, Common.Ndc.AuxKey.GetKey(auxID, 0, 0, item2.CustomType), tt));
                                }
                                foreach (CustomDItem item2 in lst_customd)
                                {
                                    if (item2.AuxID != auxID)
                                    {
                                        continue;
                                    }
                                    AuxDataType.type ty = DataFlag.ToAuxDataType(item2.T);
                                    list.Add(new AuxDataTypeWithFlag(ty, Common.Ndc.AuxKey.GetKey(auxID, 0, 0, item2.CustomType), tt));
                                }
                            }
                        }
                    }
                }
            }

            if (file.IsPlus())
            {
                var query = from table in list
                            group table by table.AuxDataTypee into newTable
                            select newTable;
                foreach (var table in query)
                {
                    List<AuxDataTypeWithFlag> l = table.ToList();
                    for (int j = 0; j < l.Count; j++)
                    {
                        l[j].MapAuxID = j + 1;
                    }
                }
            }

            // Sorting happens after MapAuxID is assigned, so the map numbers follow the order in
            // which entries were built, not the sorted order.
            list = list.OrderBy(table => table.AuxDataTypee).ThenBy(table => table.AuxType).ThenBy(table => table.AuxID).ThenBy(table => table.NdcDataType).ToList();
            return list;
        }

        /// <summary>
        /// 获取所有存在的辅助数据差值类型
        /// </summary>
        /// <param name="listDiff"></param>
        protected void GetAllAuxMaxMinDiffType9(List<AuxDataType.type> listDiff)
        {
            // Appends the temperature statistic types that the 9s description reports. Types
            // already in listDiff keep their place and nothing is removed, so the caller can fill
            // the list in advance.
            try
            {
                // Without 9s parameters, or with an empty description, listDiff is left as it was
                // passed in.
                if (_auxParam9 == null || !_auxParam9.HasValue())
                {
                    return;
                }
                foreach (AuxDataType.type t in _auxParam9.GetStatisticsAuxDataType(AuxDataType.DataType.TEMPERATURE))
                {
                    // The Contains check keeps each type only once, even when the description
                    // reports it more than once or the caller already added it.
                    if (!listDiff.Contains(t))
                    {
                        listDiff.Add(t);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged, and any types appended before the failure stay in listDiff.
                LogFile.LogErr(e.ToString());
            }
        }

        /// <summary>
        /// Column width in characters for each main data axis, with 10 as the default. Time columns
        /// widen from 20 to 23 when the absolute time unit setting is 9.
        /// </summary>
        protected int GetDataWidth(AxisType t)
        {
            // Any axis not listed below keeps this width of 10.
            int nLen = 10;
            switch (t)
            {
                // Widths differ even within one family. Charge capacity is 13, while
                // CapacityDisChargeAh is 19 and CapacityWattDisCharge is 17.
                case AxisType.CapacityCharge:
                    nLen = 13;
                    break;
                case AxisType.CapacityChargeAh:
                    nLen = 13;
                    break;
                case AxisType.CapacityWattCharge:
                    nLen = 10;
                    break;
                case AxisType.EnergyCharge:
                    nLen = 10;
                    break;
                case AxisType.CapacityDisCharge:
                    nLen = 13;
                    break;
                case AxisType.CapacityDisChargeAh:
                    nLen = 19;
                    break;
                case AxisType.EnergyDisCharge:
                    nLen = 11;
                    break;
                case AxisType.CapacityWattDisCharge:
                    nLen = 17;
                    break;
                case AxisType.Volt:
                    nLen = 10;
                    break;
                case AxisType.Time:
                    nLen = (_sysUnit.AbsTime == 9 ? 23 : 20);
                    break;
                case AxisType.Time_step:
                    nLen = (_sysUnit.AbsTime == 9 ? 23 : 20);
                    break;
                case AxisType.RelativeTime:
                    nLen = (_sysUnit.AbsTime == 9 ? 23 : 20);
                    break;
                case AxisType.ChargeTime:
                    nLen = 15;
                    break;
                case AxisType.DataCount:
                    nLen = 15;
                    break;
                case AxisType.CurrentChg_step:
                    nLen = 14;
                    break;
                case AxisType.CurrentChg:
                    nLen = 14;
                    break;
                case AxisType.CurrentDChg_step:
                    nLen = 14;
                    break;
                case AxisType.CurrentDChg:
                    nLen = 14;
                    break;
                case AxisType.Power:
                    nLen = 10;
                    break;
                case AxisType.Resistance:
                    nLen = 10;
                    break;
                case AxisType.UserIR:
                    nLen = 10;
                    break;
                case AxisType.UserIR_step:
                    nLen = 10;
                    break;
                case AxisType.Cycle:
                    nLen = 13;
                    break;
                case AxisType.Cycle_bak:
                    nLen = 13;
                    break;
                case AxisType.Step:
                    nLen = 15;
                    break;
                case AxisType.Step_bak:
                    nLen = 15;
                    break;
                case AxisType.JGSubStepCount:
                    nLen = 14;
                    break;
                case AxisType.JGStepTime:
                    nLen = 14;
                    break;
                case AxisType.JGCvHoldTime:
                    nLen = 14;
                    break;
                case AxisType.JGDisChgDvDt:
                    nLen = 14;
                    break;
                case AxisType.JGSimStepTime:
                    nLen = 15;
                    break;
                case AxisType.JGSimChgTime:
                    nLen = 15;
                    break;
                case AxisType.JGSimDChgTime:
                    nLen = 15;
                    break;
                case AxisType.JGStepStartVtg:
                    nLen = 15;
                    break;
                case AxisType.JGChargeCap:
                    nLen = 13;
                    break;
                case AxisType.JGDisChargeCap:
                    nLen = 13;
                    break;
                case AxisType.JGChargeStartCap:
                    nLen = 15;
                    break;
                case AxisType.JGDisChargeStartCap:
                    nLen = 15;
                    break;
                case AxisType.JGStepTime_hour:
                    nLen = 13;
                    break;
                case AxisType.Power_step:
                    nLen = 10;
                    break;
                case AxisType.GITT_DvDq:
                    nLen = 15;
                    break;
                case AxisType.JGStepEndVtg:
                    nLen = 15;
                    break;
                case AxisType.JGChgMinDvDt:
                    nLen = 14;
                    break;
                case AxisType.JGChgTime:
                    nLen = 13;
                    break;
                case AxisType.JGDChgTime:
                    nLen = 13;
                    break;
                case AxisType.DqDv:
                    nLen = 13;
                    break;
                case AxisType.DqDv_g:
                    nLen = 13;
                    break;
                case AxisType.JGSubCycleIndex:
                    nLen = 15;
                    break;
                case AxisType.JGSubCycleID:
                    nLen = 15;
                    break;
                case AxisType.DCIR_Relax:
                    nLen = 16;
                    break;
                case AxisType.Qr1:
                    nLen = 15;
                    break;
                case AxisType.Qr5:
                    nLen = 15;
                    break;
                case AxisType.DCIR_RateRelax:
                    nLen = 15;
                    break;
                case AxisType.Qr30:
                    nLen = 15;
                    break;
                case AxisType.DCIR_1Rate:
                    nLen = 13;
                    break;
                case AxisType.JGChgMaxDvDt:
                    nLen = 14;
                    break;
                case AxisType.DCIR_RelaxFromCharge:
                    nLen = 15;
                    break;
                case AxisType.GITT_LgV:
                    nLen = 13;
                    break;
                case AxisType.GITT_LgD:
                    nLen = 13;
                    break;
                case AxisType.GITT_LgT:
                    nLen = 13;
                    break;
                case AxisType.JGChgTime_hour:
                    nLen = 13;
                    break;
                case AxisType.Err_CODE:
                    nLen = 13;
                    break;
                case AxisType.DCIR_1Rate_C:
                    nLen = 13;
                    break;
                case AxisType.DCIR_RateRelax_C:
                    nLen = 13;
                    break;
                case AxisType.JGSubCycleCount:
                    nLen = 13;
                    break;
                case AxisType.HJCapacityCharge:
                    nLen = 13;
                    break;
                case AxisType.HJCapacityDisCharge:
                    nLen = 13;
                    break;
                case AxisType.HJCapacityWattCharge:
                    nLen = 13;
                    break;
                case AxisType.HJCapacityWattDisCharge:
                    nLen = 13;
                    break;
                case AxisType.HJEnergyCharge:
                    nLen = 13;
                    break;
                case AxisType.HJEnergyDisCharge:
                    nLen = 13;
                    break;
                case AxisType.Qr1_C:
                    nLen = 13;
                    break;
                case AxisType.Qr5_C:
                    nLen = 13;
                    break;
                case AxisType.Volt_step:
                    nLen = 10;
                    break;
                case AxisType.Resistance_step:
                    nLen = 10;
                    break;
                case AxisType.Qr30_C:
                    nLen = 10;
                    break;
                case AxisType.DCIR_Relax_C:
                    nLen = 13;
                    break;
                case AxisType.NDC_Start:
                    nLen = 13;
                    break;
                case AxisType.NDC_End:
                    nLen = 13;
                    break;
                case AxisType.JGDisChgMinDvDt:
                    nLen = 14;
                    break;
                case AxisType.JGDisChgMaxDvDt:
                    nLen = 14;
                    break;
                // The control-time columns follow the same absolute-time rule as Time.
                case AxisType.Control_Time:
                    nLen = (_sysUnit.AbsTime == 9 ? 23 : 20);
                    break;
                case AxisType.Control_Time_SpanChg:
                    nLen = (_sysUnit.AbsTime == 9 ? 23 : 20);
                    break;
                case AxisType.Control_Time_step:
                    nLen = (_sysUnit.AbsTime == 9 ? 23 : 20);
                    break;
                case AxisType.Control_Time_SpanChg_step:
                    nLen = (_sysUnit.AbsTime == 9 ? 23 : 20);
                    break;
                default:
                    break;
            }
            return nLen;
        }

        /// <summary>
        /// Every category currently uses width 10. The method is virtual so reports can widen
        /// particular categories.
        /// </summary>
        protected virtual int GetDataWidth(AuxDataType.DataType t)
        {
            int nLen = 10;
            switch (t)
            {
                case AuxDataType.DataType.TEMPERATURE:
                    nLen = 10;
                    break;
                case AuxDataType.DataType.VOLTAGE:
                    nLen = 10;
                    break;
                case AuxDataType.DataType.PRESSURE:
                    nLen = 10;
                    break;
                case AuxDataType.DataType.DOOR:
                    nLen = 10;
                    break;
                case AuxDataType.DataType.H2:
                    nLen = 10;
                    break;
                case AuxDataType.DataType.SMOKE:
                    nLen = 10;
                    break;
                case AuxDataType.DataType.TEXT:
                    nLen = 10;
                    break;
                case AuxDataType.DataType.IR:
                    nLen = 10;
                    break;
                case AuxDataType.DataType.CO2:
                    nLen = 10;
                    break;
                default:
                    break;
            }
            return nLen;
        }

        /// <summary>
        /// Width for auxiliary statistic columns. Unlisted types fall back to 10.
        /// </summary>
        protected int GetDataWidth(AuxDataType.type t)
        {
            int nLen = 10;
            switch (t)
            {
                // Voltage, temperature, pressure and time extremes get 20, and the given and diff
                // columns for voltage, temperature and pressure get 18. Humidity is mixed:
                // MAX_HUMI gets 20, while MIN_HUMI and REAL_HUMI get 18.
                case AuxDataType.type.MAX_VOLT:
                    nLen = 20;
                    break;
                case AuxDataType.type.MIN_VOLT:
                    nLen = 20;
                    break;
                case AuxDataType.type.GIVEN_VOLT:
                    nLen = 18;
                    break;
                case AuxDataType.type.VOLT_DIFF:
                    nLen = 18;
                    break;
                case AuxDataType.type.MAX_TIME:
                    nLen = 20;
                    break;
                case AuxDataType.type.MIN_TIME:
                    nLen = 20;
                    break;
                case AuxDataType.type.MAX_VALUE:
                    nLen = 18;
                    break;
                case AuxDataType.type.MIN_VALUE:
                    nLen = 18;
                    break;
                case AuxDataType.type.MAX_TEMP:
                    nLen = 20;
                    break;
                case AuxDataType.type.MIN_TEMP:
                    nLen = 20;
                    break;
                case AuxDataType.type.GIVEN_TEMP:
                    nLen = 18;
                    break;
                case AuxDataType.type.TEMP_DIFF:
                    nLen = 18;
                    break;
                case AuxDataType.type.GIVEN_VALUE:
                    nLen = 20;
                    break;
                case AuxDataType.type.REAL_VALUE:
                    nLen = 20;
                    break;
                case AuxDataType.type.MAX_COMMUN:
                    nLen = 18;
                    break;
                case AuxDataType.type.MIN_COMMUN:
                    nLen = 18;
                    break;
                case AuxDataType.type.CH4:
                    nLen = 20;
                    break;
                case AuxDataType.type.MAX_HUMI:
                    nLen = 20;
                    break;
                case AuxDataType.type.MIN_HUMI:
                    nLen = 18;
                    break;
                case AuxDataType.type.REAL_HUMI:
                    nLen = 18;
                    break;
                case AuxDataType.type.MAX_PRESSURE:
                    nLen = 20;
                    break;
                case AuxDataType.type.MIN_PRESSURE:
                    nLen = 20;
                    break;
                case AuxDataType.type.GIVEN_PRESSURE:
                    nLen = 18;
                    break;
                case AuxDataType.type.PRESSURE_DIFF:
                    nLen = 18;
                    break;
                default:
                    break;
            }
            return nLen;
        }

        /// <summary>
        /// Builds a column header from the axis text. dQ/dV, GITT and DCIR relaxation columns have
        /// fixed unit suffixes. Other columns take the unit of the current step's rate type, except
        /// time shown as h:m:s or d:h:m:s, which carries its format in the value and gets no
        /// suffix.
        /// </summary>
        protected virtual string GetTitle(AxisType t)
        {
            // The rate type is looked up again from _testInfo on every call instead of taken from
            // _rateType, so the title follows whichever step the test info reports at that moment.
            // _testInfo is set only by Run, so calling this method before Run throws.
            RateType curr_rateType = _testInfo.GetRateType(_testInfo.GetStep());//当前请求导出的那个工步的倍率类型
            if (t == AxisType.DqDv)
            {
                // These derivative and GITT columns carry fixed units. An axis text X becomes
                // X(mAh/V) here, X(mAh/V.g) for DqDv_g and X(%) for GITT_DvDq.
                return string.Format("{0}(mAh/V)", Common.Nda.Curve.Text(t));
            }

            if (t == AxisType.DqDv_g)
            {
                return string.Format("{0}(mAh/V.g)", Common.Nda.Curve.Text(t));
            }

            if (t == AxisType.GITT_DvDq)
            {
                return string.Format("{0}(%)", Common.Nda.Curve.Text(t));
            }

            // The four DCIR relaxation axes share the percent suffix.
            if (t == AxisType.DCIR_RateRelax || t == AxisType.DCIR_RelaxFromCharge || t == AxisType.DCIR_Relax || t == AxisType.DCIR_RateRelax_C)
            {
                return string.Format("{0}(%)", Common.Nda.Curve.Text(t));            
            }

            // The unit type depends on the rate type, so the same axis can get a different unit in
            // a step with a different rate type. Axes with no unit get the bare text.
            Unit.type unitType = Common.Nda.Curve.UnitType(t, curr_rateType);
            if (unitType == Unit.type.UNIT_NONE)
            {
                return Common.Nda.Curve.Text(t);
            }
            Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(unitType);
            if (unitIndex == Unit.UnitIndex._h_m_s || unitIndex == Unit.UnitIndex._d_h_m_s)
            {
                return string.Format("{0}", Common.Nda.Curve.Text(t));
            }
            // In every other case the configured unit string is appended in parentheses. An axis
            // text X with unit string V gives X(V).
            return string.Format("{0}({1})", Common.Nda.Curve.Text(t), _sysUnit.GetUnitStr(unitType));
        }

        /// <summary>
        /// 将int格式的值转为导出前的显示值
        /// </summary>
        /// <returns>转换后的数值</returns>
        protected string ToDisplayValue(string strValue, Unit.type t, float fCurrRange)
        {
            // An empty or whitespace value is returned as an empty string rather than being
            // converted.
            if (string.IsNullOrWhiteSpace(strValue))
            {
                return string.Empty;
            }
            return _sysUnit.ToDisplayValueStr(strValue, t, fCurrRange);
        }
        /// <summary>
        /// 增加一组差值数据
        /// </summary>
        /// <param name="dicDiffValue"></param>
        /// <param name="dt"></param>
        /// <param name="dValue"></param>
        protected void AddAuxDiffValue(Dictionary<AuxDataType.type, List<double>> dicDiffValue, AuxDataType.DataType dt, double dValue)
        {
            // Values are recorded only when the category has a diff type and the caller has
            // already added a list for it. Callers choose which diffs are collected by creating
            // the keys in advance.
            AuxDataType.type type = AuxDataType.DataTypeToAuxDiffType(dt);
            // A category with no diff type is ignored.
            if (type == AuxDataType.type.NONE)
            {
                return;
            }
            if (!dicDiffValue.ContainsKey(type))
            {
                return;
            }
            // The value is appended rather than replaced, so repeated calls for one category build
            // the list that GetAuxDiffValue later reduces.
            dicDiffValue[type].Add(dValue);
        }
        /// <summary>
        /// 获取一组数据的和差值
        /// </summary>
        /// <param name="listValue"></param>
        /// <returns></returns>
        protected double GetAuxDiffValue(List<double> listValue)
        {
            // An empty list gives 0, the same result as a list whose values are all equal.
            if (listValue.Count == 0)
            {
                return 0;
            }
            // Both extremes are seeded with the first element, so a single value gives 0.
            double maxValue = listValue[0];
            double minValue = listValue[0];
            for (int n = 1; n < listValue.Count; ++n)
            {
                if (listValue[n] > maxValue)
                {
                    maxValue = listValue[n];
                }
                if (listValue[n] < minValue)
                {
                    minValue = listValue[n];
                }
            }
            // For the values 25.0, 27.5 and 24.0, the max is 27.5, the min is 24.0 and the result
            // is 3.5.
            return Math.Abs(maxValue - minValue);
        }
        /// <summary>
        /// 计算模拟量差值
        /// </summary>
        /// <returns></returns>
        protected Dictionary<AuxDataType.type, double> GetAuxDiffValue9(List<AuxDataType.type> listDiff, uint nSeqID)
        {
            // The dictionary comes back empty for a null or non-9s file or a failed Seek. It comes
            // back partly filled when an exception occurs after some entries were added.
            Dictionary<AuxDataType.type, double> dicDiffValue = new Dictionary<AuxDataType.type, double>();
            try
            {
                if (_file == null || !_file.Is9s())
                {
                    return dicDiffValue;
                }
                // Positions the file on the main record (key 0) at nSeqID, and the GetAuxData9s
                // reads below are taken after this Seek.
                _file.Seek(0, nSeqID);
                // A failed Seek returns the empty dictionary before any type is read.
                if (!_file.IsOK())
                {
                    return dicDiffValue;
                }
                // Only the four max and min types for voltage and temperature are handled. Any
                // other type in listDiff is passed over without an entry.
                foreach (AuxDataType.type attype in listDiff)
                {
                    // The unit index is the user's choice for the statistic type's unit, so values
                    // are converted to display units. The diffs below are then computed in those
                    // same units.
                    Unit.type unit = AuxDataType.UnitType(attype);
                    Unit.UnitIndex ui = _sysUnit.GetUnitIndex(unit);
                    if (attype == AuxDataType.type.MAX_TEMP)
                    {
                        if (_file.DetailExistsType(AxisType.Temperature_Max))
                        {
                            // Only types present in the record detail are added, so a missing side
                            // never produces a bogus difference.
                            dicDiffValue[AuxDataType.type.MAX_TEMP] = SystemUnit.ToDisplayValue(_file.GetAuxData9s(AxisType.Temperature_Max), ui);
                        }
                        continue;
                    }
                    if (attype == AuxDataType.type.MIN_TEMP)
                    {
                        if (_file.DetailExistsType(AxisType.Temperature_Min))
                        {
                            dicDiffValue[AuxDataType.type.MIN_TEMP] = SystemUnit.ToDisplayValue(_file.GetAuxData9s(AxisType.Temperature_Min), ui);
                        }
                        continue;
                    }
                    if (attype == AuxDataType.type.MAX_VOLT)
                    {
                        if (_file.DetailExistsType(AxisType.Volt_Max))
                        {
                            dicDiffValue[AuxDataType.type.MAX_VOLT] = SystemUnit.ToDisplayValue(_file.GetAuxData9s(AxisType.Volt_Max), ui);
                        }
                        continue;
                    }
                    if (attype == AuxDataType.type.MIN_VOLT)
                    {
                        if (_file.DetailExistsType(AxisType.Volt_Min))
                        {
                            dicDiffValue[AuxDataType.type.MIN_VOLT] = SystemUnit.ToDisplayValue(_file.GetAuxData9s(AxisType.Volt_Min), ui);
                        }
                        continue;
                    }
                }
                if (dicDiffValue.ContainsKey(AuxDataType.type.MAX_VOLT) && dicDiffValue.ContainsKey(AuxDataType.type.MIN_VOLT))
                {
                    // For example, a max of 3.45 and a min of 3.40 give a VOLT_DIFF of 0.05, in
                    // display units.
                    dicDiffValue[AuxDataType.type.VOLT_DIFF] = dicDiffValue[AuxDataType.type.MAX_VOLT] - dicDiffValue[AuxDataType.type.MIN_VOLT];
                }
                // Temperature follows the same rule: 31.2 and 29.7 give a TEMP_DIFF of 1.5.
                if (dicDiffValue.ContainsKey(AuxDataType.type.MAX_TEMP) && dicDiffValue.ContainsKey(AuxDataType.type.MIN_TEMP))
                {
                    dicDiffValue[AuxDataType.type.TEMP_DIFF] = dicDiffValue[AuxDataType.type.MAX_TEMP] - dicDiffValue[AuxDataType.type.MIN_TEMP];
                }
                return dicDiffValue;
            }
            catch (Exception e)
            {
                LogFile.LogErr(e.ToString());
                return dicDiffValue;
            }
        }

        /// <summary>
        /// 按动态辅助数据分割段落
        /// </summary>
        /// <param name="nStartSeqID"></param>
        /// <param name="nEndSeqID"></param>
        /// <returns></returns>
        protected Dictionary<long, AuxStepParam> GetAuxData(uint nStartSeqID, uint nEndSeqID)
        {
            // Passes on the custom lists and 9s parameters cached by Run, so Run must have been
            // called for this file first.
            return GetAuxData(_file, _listCustomItem, _listCustomDItem, _auxParam9, nStartSeqID, nEndSeqID);           
        }

        /// <summary>
        /// Walks every record from nStartSeqID to nEndSeqID inclusive and folds each auxiliary
        /// reading into one AuxStepParam per channel key, so the result holds per-step extremes,
        /// start and end values. If nStartSeqID is greater than nEndSeqID the loop never runs and
        /// an empty dictionary is returned. An nEndSeqID of uint.MaxValue would never end the loop,
        /// because ++n wraps to 0 and n &lt;= nEndSeqID stays true.
        /// </summary>
        public static Dictionary<long, AuxStepParam> GetAuxData(IBTSFile file, List<CustomItem> listCustomItem, List<CustomDItem> listCustomDItem, AuxDataParam9 auxDataParam9, uint nStartSeqID, uint nEndSeqID)
        {
            // One dictionary serves the whole range, so each entry accumulates over every record
            // from start to end.
            Dictionary<long, AuxStepParam> dicAuxStep = new Dictionary<long, AuxStepParam>();

            for (uint n = nStartSeqID; n <= nEndSeqID; ++n)
            {
                bool bChg = false;
                bool bDChg = false;
                // The charge/discharge flags come from the main record (key 0) at this sequence.
                // They are read before any auxiliary Seek moves the file cursor. If the main
                // record is not OK, both flags stay false, so temperatures from that record reach
                // only the overall max/min and not the charge or discharge extremes.
                file.Seek(0, n);
                if (file.IsOK())
                {
                    // The step type is read from the main record at n. A range that spans charge
                    // and discharge steps therefore splits its temperatures between the Chg and
                    // DChg fields record by record.
                    bChg = Common.StepType.IsCharge((StepType.type)file.StepType());
                    bDChg = Common.StepType.IsDisCharge((StepType.type)file.StepType());
                }
                // A file that is neither NdcFile nor NdaFile still gets the main-record Seek for
                // each n but adds nothing, so the result is empty.
                if (file is NdcFile)
                {
                    NdcFile ndc = (NdcFile)file;
                    if (NdcDefine.Is9s(ndc.RealNdcVersion))
                    {
                        // The 9s path does no per-channel Seek and no IsOK check. GetAuxData9s is
                        // read after the Seek(0, n) above, even when that record was not OK.
                        foreach (AuxTypeItem9 item in auxDataParam9.ListAuxParam)
                        {
                            // bFirst is true only on the first record where a channel key appears.
                            // That record fixes StartVolt and StartTemp, while EndVolt and EndTemp
                            // keep being overwritten, so the last record read wins.
                            bool bFirst = false;
                            // For 9s files the key is item.AuxID. In the plus and older NDC paths
                            // below the key is the full aux key, and in the older NDA path it is
                            // the aux ID again. Callers must look entries up with the matching
                            // kind of key.
                            if (!dicAuxStep.ContainsKey(item.AuxID))
                            {
                                bFirst = true;
                                dicAuxStep[item.AuxID] = new AuxStepParam();
                            }

                            AuxStepParam param2 = dicAuxStep[item.AuxID];
                            foreach (KeyValuePair<AuxDataType.type, List<AxisType>> p in item.DicAuxType)
                            {
                                foreach (AxisType ttt in p.Value)
                                {
                                    // All axes listed under one aux type fold into the same
                                    // accumulator. An item with voltage axes reading 3.30 and 3.35
                                    // ends that record with MaxVolt 3.35 and MinVolt 3.30. Values
                                    // of types other than nVarTypeVOLT and nVarTypeTEMP are read
                                    // but not stored.
                                    double v = file.GetAuxData9s(ttt);
                                    if (p.Key == AuxDataType.type.nVarTypeVOLT)
                                    {
                                        param2.SetVolt(v, bFirst);
                                    }
                                    else if (p.Key == AuxDataType.type.nVarTypeTEMP)
                                    {
                                        param2.SetTemp(v, bFirst, bChg, bDChg);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int m = 0; m < ndc.GetAuxCount(); ++m)
                        {
                            // On this path the key of the m-th aux channel is both the Seek target
                            // and the dictionary key.
                            long key = ndc.GetAuxKey(m);
                            // Repositions the file on this auxiliary key at record n. Every later
                            // read (AuxValue, Volt, Temp, GetCustomValue, GetCustomD) refers to
                            // that position, so no other Seek may be placed between this line and
                            // those reads.
                            file.Seek(key, n);
                            // A failed Seek skips the key for this record without creating an
                            // entry. A channel that never reads OK in the range is therefore
                            // absent from the result.
                            if (file.IsOK())
                            {
                                if (NdcDefine.IsPlus(ndc.RealNdcVersion))
                                {
                                    bool bFirst = false;
                                    if (!dicAuxStep.ContainsKey(key))
                                    {
                                        bFirst = true;
                                        dicAuxStep[key] = new AuxStepParam();
                                    }
                                    AuxStepParam param2 = dicAuxStep[key];
                                    // Plus files keep the aux type inside the key. Adding 1000
                                    // maps it into the AuxDataType.type range used for plus
                                    // channels; GetAuxDataType and GetAllAuxDataTypeBynda use the
                                    // same offset. For example, a key whose aux type is 3 maps to
                                    // AuxDataType.type value 1003.
                                    AuxDataType.type at = (AuxDataType.type)(Common.Ndc.AuxKey.GetAuxType(key) + 1000);
                                    // The plus path recognises five voltage types, four
                                    // temperature types and two pressure types. Each key carries
                                    // one aux type, so its accumulator holds one kind of reading.
                                    if (at == AuxDataType.type.AUX_MAX_VOLT || at == AuxDataType.type.AUX_SINGLE_MAX_VOLT ||
                                        at == AuxDataType.type.AUX_REFERENCE_MAX_VOLT || at == AuxDataType.type.AUX_CYCLE_SINGLE_MAX_VOLT||
                                        at == AuxDataType.type.AUX_CYCLE_REFERENCE_MAX_VOLT)
                                    {
                                        // Plus voltage channels are read as mV and converted to
                                        // the base unit before SetVolt, so they share one scale
                                        // with the other voltage paths.
                                        double v = SystemUnit.ToBaseValue(file.AuxValue(), Unit.UnitIndex._mV);
                                        param2.SetVolt(v, bFirst);
                                    }
                                    else if (at == AuxDataType.type.AUX_SINGLE_MAX_TEMP ||
                                        at == AuxDataType.type.AUX_REFERENCE_MAX_TEMP || at == AuxDataType.type.AUX_CYCLE_SINGLE_MAX_TEMP ||
                                        at == AuxDataType.type.AUX_CYCLE_REFERENCE_MAX_TEMP)
                                    {
                                        // Plus temperature channels are stored in 0.01 °C steps.
                                        double v = SystemUnit.ToBaseValue(file.AuxValue(), Unit.UnitIndex._0_01_C);
                                        param2.SetTemp(v, bFirst, bChg, bDChg);
                                    }
                                    else if (at == AuxDataType.type.AUX_STEP_MAX_PRESSURE || at == AuxDataType.type.AUX_CYCLE_MAX_PRESSURE)
                                    {
                                        // Plus pressure channels are stored in 0.01 kPa steps. Any
                                        // plus aux type not listed in these three branches is
                                        // dropped, but the entry for its key has already been
                                        // created above.
                                        double v = SystemUnit.ToBaseValue(file.AuxValue(), Unit.UnitIndex._0_01_Ka);
                                        param2.SetPressure(v, bFirst);
                                    }
                                }
                                else
                                {
                                    DataFlag.type tt = ndc.AuxDataFlag(key);
                                    // An aux flag missing from DicAuxDatas gets no entry at all.
                                    // Because of this check, dicAuxStep never holds an empty
                                    // AuxStepParam for unknown flags on this path.
                                    if (AuxDataType.DicAuxDatas.ContainsKey(tt))
                                    {
                                        bool bFirst = false;
                                        if (!dicAuxStep.ContainsKey(key))
                                        {
                                            bFirst = true;
                                            dicAuxStep[key] = new AuxStepParam();
                                        }
                                        AuxStepParam param2 = dicAuxStep[key];

                                        // One flag can map to several aux types. Each VOLTAGE,
                                        // TEMPRA or pressure type found is folded in, and other
                                        // types are passed over.
                                        foreach (AuxDataType.type type in AuxDataType.DicAuxDatas[tt])
                                        {
                                            if (type == AuxDataType.type.VOLTAGE)
                                            {
                                                // The value is read in 0.1 mV and then converted
                                                // back from that same unit, so the scale stays
                                                // consistent with the other voltage sources.
                                                double v = SystemUnit.ToBaseValue(file.Volt(Unit.UnitIndex._0_1_mV), Unit.UnitIndex._0_1_mV);
                                                param2.SetVolt(v, bFirst);
                                            }
                                            else if (type == AuxDataType.type.TEMPRA)
                                            {//标记辅助通道的值由工步是否是充放电而来
                                                // Temperature is read in 0.01 °C and converted back
                                                // from that unit, the same round trip as for
                                                // voltage.
                                                double v = SystemUnit.ToBaseValue(file.Temp(Unit.UnitIndex._0_01_C), Unit.UnitIndex._0_01_C);
                                                param2.SetTemp(v, bFirst, bChg, bDChg);
                                            }
                                            else if (
                                                type == AuxDataType.type.STEP_RL_PRESSURE ||
                                                type == AuxDataType.type.TOTAL_RL_PRESSURE)
                                            {
                                                // Pressure is read through Curve.GetAuxValue with
                                                // the aux type, and the result goes to SetPressure
                                                // with no unit conversion here.
                                                double v = Common.Nda.Curve.GetAuxValue(file, type, NdcDefine.NDC_DATA_TYPE.NDC_VOLTAGE);
                                                param2.SetPressure(v, bFirst);
                                            }
                                        }

                                        //根据自定义的优化辅助通道补充
                                        int auxID = Common.Ndc.AuxKey.GetAuxID(key);
                                        // Custom items are matched to this channel by aux ID, as
                                        // in GetAllAuxDataTypeBynda, and are read from the current
                                        // Seek position.
                                        foreach (CustomItem item in listCustomItem)
                                        {
                                            if (item.AuxID != auxID)
                                            {
                                                continue;
                                            }
                                            AuxDataType.type ty = DataFlag.ToAuxDataType(item.T);
                                            // Custom temperature and stress items feed SetTemp and
                                            // SetPressure on a child AuxStepParam keyed by
                                            // CustomType. They reuse the parent's bFirst, so a
                                            // custom type first seen on a later record never gets
                                            // a start value.
                                            if (ty == AuxDataType.type.AUXTEMPREATUREVALUE)
                                            {
                                                if (!param2.DicCustomValue.ContainsKey(item.CustomType))
                                                {
                                                    param2.DicCustomValue[item.CustomType] = new AuxStepParam();
                                                }
                                                AuxStepParam param3 = param2.DicCustomValue[item.CustomType];
                                                // GetCustomValue takes the item's CustomType and the
                                                // data type derived from item.T. The value is stored
                                                // with no unit conversion.
                                                double v = file.GetCustomValue(item.CustomType, Common.DataFlag.ToDataType(item.T));
                                                param3.SetTemp(v, bFirst, bChg, bDChg);
                                            }
                                            else if (ty == AuxDataType.type.AUXSTRESSVALUE)
                                            {
                                                if (!param2.DicCustomValue.ContainsKey(item.CustomType))
                                                {
                                                    param2.DicCustomValue[item.CustomType] = new AuxStepParam();
                                                }
                                                AuxStepParam param3 = param2.DicCustomValue[item.CustomType];
                                                double v = file.GetCustomValue(item.CustomType, Common.DataFlag.ToDataType(item.T));
                                                param3.SetPressure(v, bFirst);
                                            }
                                        }
                                        // CustomD items are read through GetCustomD by CustomType.
                                        // Of the four kinds handled, only voltage is converted,
                                        // from mV.
                                        foreach (CustomDItem item in listCustomDItem)
                                        {
                                            if (item.AuxID != auxID)
                                            {
                                                continue;
                                            }
                                            AuxDataType.type ty = DataFlag.ToAuxDataType(item.T);
                                            if (ty == AuxDataType.type.AUXVOLTAGE)
                                            {
                                                if (!param2.DicCustomValue.ContainsKey(item.CustomType))
                                                {
                                                    param2.DicCustomValue[item.CustomType] = new AuxStepParam();
                                                }
                                                AuxStepParam param3 = param2.DicCustomValue[item.CustomType];
                                                // Custom voltage is read in mV.
                                                double v = SystemUnit.ToBaseValue(file.GetCustomD(item.CustomType), Unit.UnitIndex._mV);
                                                param3.SetVolt(v, bFirst);
                                            }
                                            else if (ty == AuxDataType.type.AUXIRVALUE)
                                            {
                                                if (!param2.DicCustomValue.ContainsKey(item.CustomType))
                                                {
                                                    param2.DicCustomValue[item.CustomType] = new AuxStepParam();
                                                }
                                                AuxStepParam param3 = param2.DicCustomValue[item.CustomType];
                                                double v = file.GetCustomD(item.CustomType);
                                                // SetIR keeps only the latest value; it tracks no
                                                // extremes and no start value.
                                                param3.SetIR(v, bFirst);
                                            }
                                            else if (ty == AuxDataType.type.AUXPRESSUREVALUE)
                                            {
                                                if (!param2.DicCustomValue.ContainsKey(item.CustomType))
                                                {
                                                    param2.DicCustomValue[item.CustomType] = new AuxStepParam();
                                                }
                                                AuxStepParam param3 = param2.DicCustomValue[item.CustomType];
                                                double v = file.GetCustomD(item.CustomType);
                                                param3.SetPressure(v, bFirst);
                                            }
                                            else if (ty == AuxDataType.type.AUXHUMIDITYVALUE)
                                            {
                                                if (!param2.DicCustomValue.ContainsKey(item.CustomType))
                                                {
                                                    param2.DicCustomValue[item.CustomType] = new AuxStepParam();
                                                }
                                                AuxStepParam param3 = param2.DicCustomValue[item.CustomType];
                                                double v = file.GetCustomD(item.CustomType);
                                                // Humidity goes through SetTemp, so it fills the
                                                // temperature fields of its child entry, including
                                                // the charge/discharge split.
                                                param3.SetTemp(v, bFirst, bChg, bDChg);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (file is NdaFile)
                {
                    NdaFile nda = (NdaFile)file;
                    if (nda.Is9sNda())
                    {
                        // 9s NDA files are handled the same way as 9s NDC files: no per-channel
                        // Seek, and values are read against the main-record position.
                        foreach (AuxTypeItem9 item in auxDataParam9.ListAuxParam)
                        {
                            bool bFirst = false;
                            if (!dicAuxStep.ContainsKey(item.AuxID))
                            {
                                bFirst = true;
                                dicAuxStep[item.AuxID] = new AuxStepParam();
                            }

                            AuxStepParam param2 = dicAuxStep[item.AuxID];

                            foreach (KeyValuePair<AuxDataType.type, List<AxisType>> p in item.DicAuxType)
                            {
                                foreach (AxisType ttt in p.Value)
                                {
                                    double v = file.GetAuxData9s(ttt);
                                    if (p.Key == AuxDataType.type.nVarTypeVOLT)
                                    {
                                        param2.SetVolt(v, bFirst);
                                    }
                                    else if (p.Key == AuxDataType.type.nVarTypeTEMP)
                                    {
                                        param2.SetTemp(v, bFirst, bChg, bDChg);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Older NDA channels are keyed by aux ID. When several DicDataPos keys
                        // share one aux ID, each key seeks the same ID again and feeds the same
                        // accumulator again within one record.
                        foreach (KeyValuePair<long, uint[]> item in nda.DicDataPos)
                        {
                            if (!Common.Ndc.AuxKey.IsAuxData((item.Key)))
                            {
                                continue;
                            }
                            int auxID = Common.Ndc.AuxKey.GetAuxID(item.Key);
                            // Older NDA files seek by aux ID rather than by the full DicDataPos
                            // key, and they skip any record that is not OK. Unlike the NDC path,
                            // the auxFlag check comes before the entry is created.
                            file.Seek(auxID, n);
                            if (!file.IsOK())
                            {
                                continue;
                            }
                            // The flag is also looked up by aux ID, matching
                            // GetAllAuxDataTypeBynda for this file kind.
                            DataFlag.type tt = nda.AuxDataFlag(auxID);
                            if (!AuxDataType.DicAuxDatas.ContainsKey(tt))
                            {
                                continue;
                            }

                            bool bFirst = false;
                            if (!dicAuxStep.ContainsKey(auxID))
                            {
                                bFirst = true;
                                dicAuxStep[auxID] = new AuxStepParam();
                            }
                            AuxStepParam param2 = dicAuxStep[auxID];


                            // Standard types are folded with the same unit handling as on the
                            // older NDC path.
                            foreach (AuxDataType.type type in AuxDataType.DicAuxDatas[tt])
                            {
                                if (type == AuxDataType.type.VOLTAGE)
                                {
                                    double v = SystemUnit.ToBaseValue(file.Volt(Unit.UnitIndex._0_1_mV), Unit.UnitIndex._0_1_mV);
                                    param2.SetVolt(v, bFirst);
                                }
                                else if (type == AuxDataType.type.TEMPRA)
                                {
                                    double v = SystemUnit.ToBaseValue(file.Temp(Unit.UnitIndex._0_01_C), Unit.UnitIndex._0_01_C);
                                    param2.SetTemp(v, bFirst, bChg, bDChg);
                                }
                                else if (
                                    type == AuxDataType.type.STEP_RL_PRESSURE ||
                                    type == AuxDataType.type.TOTAL_RL_PRESSURE)
                                {
                                    double v = Common.Nda.Curve.GetAuxValue(file, type, NdcDefine.NDC_DATA_TYPE.NDC_VOLTAGE);
                                    param2.SetPressure(v, bFirst);
                                }
                            }

                            //根据自定义的优化辅助通道补充
                            foreach (CustomItem item2 in listCustomItem)
                            {
                                if (item2.AuxID != auxID)
                                {
                                    continue;
                                }
                                AuxDataType.type ty = DataFlag.ToAuxDataType(item2.T);
                                if (ty == AuxDataType.type.AUXTEMPREATUREVALUE)
                                {
                                    if (!param2.DicCustomValue.ContainsKey(item2.CustomType))
                                    {
                                        param2.DicCustomValue[item2.CustomType] = new AuxStepParam();
                                    }
                                    AuxStepParam param3 = param2.DicCustomValue[item2.CustomType];
                                    double v = file.GetCustomValue(item2.CustomType, Common.DataFlag.ToDataType(item2.T));
                                    param3.SetTemp(v, bFirst, bChg, bDChg);
                                }
                                else if (ty == AuxDataType.type.AUXSTRESSVALUE)
                                {
                                    if (!param2.DicCustomValue.ContainsKey(item2.CustomType))
                                    {
                                        param2.DicCustomValue[item2.CustomType] = new AuxStepParam();
                                    }
                                    AuxStepParam param3 = param2.DicCustomValue[item2.CustomType];
                                    double v = file.GetCustomValue(item2.CustomType, Common.DataFlag.ToDataType(item2.T));
                                    param3.SetPressure(v, bFirst);
                                }
                            }
                            // CustomD items follow the NDC rules. Voltage is converted from mV, IR
                            // overwrites only EndIR, pressure goes into the extremes and humidity
                            // goes into the temperature fields.
                            foreach (CustomDItem item2 in listCustomDItem)
                            {
                                if (item2.AuxID != auxID)
                                {
                                    continue;
                                }
                                AuxDataType.type ty = DataFlag.ToAuxDataType(item2.T);
                                if (ty == AuxDataType.type.AUXVOLTAGE)
                                {
                                    if (!param2.DicCustomValue.ContainsKey(item2.CustomType))
                                    {
                                        param2.DicCustomValue[item2.CustomType] = new AuxStepParam();
                                    }
                                    AuxStepParam param3 = param2.DicCustomValue[item2.CustomType];
                                    double v = SystemUnit.ToBaseValue(file.GetCustomD(item2.CustomType), Unit.UnitIndex._mV);
                                    param3.SetVolt(v, bFirst);
                                }
                                else if (ty == AuxDataType.type.AUXIRVALUE)
                                {
                                    if (!param2.DicCustomValue.ContainsKey(item2.CustomType))
                                    {
                                        param2.DicCustomValue[item2.CustomType] = new AuxStepParam();
                                    }
                                    AuxStepParam param3 = param2.DicCustomValue[item2.CustomType];
                                    double v = file.GetCustomD(item2.CustomType);
                                    param3.SetIR(v, bFirst);
                                }
                                else if (ty == AuxDataType.type.AUXPRESSUREVALUE)
                                {
                                    if (!param2.DicCustomValue.ContainsKey(item2.CustomType))
                                    {
                                        param2.DicCustomValue[item2.CustomType] = new AuxStepParam();
                                    }
                                    AuxStepParam param3 = param2.DicCustomValue[item2.CustomType];
                                    double v = file.GetCustomD(item2.CustomType);
                                    param3.SetPressure(v, bFirst);
                                }
                                else if (ty == AuxDataType.type.AUXHUMIDITYVALUE)
                                {
                                    if (!param2.DicCustomValue.ContainsKey(item2.CustomType))
                                    {
                                        param2.DicCustomValue[item2.CustomType] = new AuxStepParam();
                                    }
                                    AuxStepParam param3 = param2.DicCustomValue[item2.CustomType];
                                    double v = file.GetCustomD(item2.CustomType);
                                    param3.SetTemp(v, bFirst, bChg, bDChg);
                                }
                            }
                        }
                    }
                }
            }
            // Keys with no OK reading in the range are absent. A key that read OK but matched no
            // handled type keeps an AuxStepParam that still holds its sentinel values.
            return dicAuxStep;
        }

        /// <summary>
        /// 取Gitt参数
        /// </summary>
        /// <param name="listStep">工步参数列表</param>
        /// <param name="step">当前工步参数</param>
        /// <param name="nSeqID">当前工步记录id</param>
        /// <param name="fValue">返回的结果</param>
        protected bool GetGittValue(List<StepParam> listStep, StepParam step, uint nSeqID, ref float fValue)
        {
            // A null step gives false without touching fValue.
            if (step == null)
            {
                return false;
            }
            // A value is produced only on the last record of the step. Earlier records return
            // false so the value appears once per step.
            if (nSeqID != step.EndSeqID)
            {
                return false;
            }
            // Needs a preceding step and at least three later steps. With 10 steps, StepIndex must
            // be 6 or less. StepIndex 0 is rejected because it has no preceding step.
            if (step.StepIndex < 1 || step.StepIndex >= listStep.Count - 3)
            {
                return false;
            }
            // All three steps must be in the same cycle. The group of steps StepIndex-1, StepIndex
            // and StepIndex+1 is what gets checked and passed to GittParam.
            if (listStep[step.StepIndex - 1].CycleID != listStep[step.StepIndex].CycleID ||
                listStep[step.StepIndex].CycleID != listStep[step.StepIndex + 1].CycleID)
            {
                return false;
            }
            // step.StepIndex is used directly as an index into listStep, so the list must be in
            // step-index order for these entries to be the step's real neighbours. IsValidStepTeam
            // then decides whether the three step types form a GITT group; if they do not, the
            // method returns false.
            if (GittParam.IsValidStepTeam(listStep[step.StepIndex - 1].StepTypee, listStep[step.StepIndex].StepTypee, listStep[step.StepIndex + 1].StepTypee))
            {
                // The group starts one step before the current one, so SetStepValue receives
                // exactly the three steps checked above.
                int nGittStart = step.StepIndex - 1;
                GittParam gitt = new GittParam();
                gitt.SetStepValue(listStep[nGittStart], listStep[nGittStart + 1], listStep[nGittStart + 2]);
                // The GITT configuration is loaded once and cached for later calls.
                LoadGittConfig();
                // The calculation uses the condition from the cached GITT configuration.
                gitt.MakeGitt(_gittConfig.Condition);
                // The returned value is gitt.LgD. fValue is left unchanged whenever the method
                // returns false.
                fValue = gitt.LgD;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates and loads the GITT configuration on the first call only, and later calls keep
        /// the existing object. As in GetDcirConfig, the field is set before Load runs, so a failed
        /// Load is not tried again.
        /// </summary>
        private void LoadGittConfig()
        {
            if (_gittConfig == null)
            {
                _gittConfig = new GittConfig();
                _gittConfig.Load();
            }
        }
    }
}
