/*
 * Works out which columns and data an export will write, and builds the header text for each
 * column. Run first calls the base Run and then fills the protected lists: cycle, step and detail
 * axes from the system display settings, and auxiliary channels with hidden ones removed. For
 * NdcFile inputs it also fills DBC, SMBus and custom-variable lists, and for 9s files the recipe
 * parameters. Last, it computes cycle statistics and flattens every cycle's steps into _listStep.
 * The GetTitle overloads turn an axis, aux item or signal object into a header of the form "name"
 * or "name(unit)".
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Nda;
using static Common.Nda.Curve;
using Common.Ndc;

namespace BTSDALib.Export
{
    /// <summary>
    /// Holds the export column setup that Run fills; the protected lists and GetTitle are what
    /// export code built on this class works from.
    /// </summary>
    public class ExportGeneralBase : ReportBase
    {
        /// <summary>
        /// Plain flag kept in _isVisualReport; Run neither reads nor changes it.
        /// </summary>
        public bool IsVisualReport 
        {
            get { return _isVisualReport; }
            set { _isVisualReport = value; }
        }    

        /// <summary>
        /// base.Run must come first, because this class never assigns the fields it reads below,
        /// such as _sysDA, _file, _testInfo, _sysUnit and _rateType.
        /// </summary>
        public override void Run(Common.SysConfigParam sysConfig,  Common.Nda.IBTSFile file, string strProductVersion, ITestInfo testInfo, IProgress progress)
        {
            base.Run(sysConfig, file, strProductVersion, testInfo, progress);

            // Progress for this export is reported on a 0 to 100 scale.
            _currProgress = new ExportProgress(this, 0, 100);

            // 初始化所有待输出的列.
            // 曲线坐标
            _listCycleAxis.Clear();
            // Order comes from the full display list merged with AllCycleAxis, and an axis is kept
            // only if the user's ListCycleDisplay also holds it; Clear first keeps a repeated Run
            // from adding duplicates.
            foreach (AxisType axisType in SystemDA.GetAllAxis(_sysDA.ListAllCycleDisplay, AllCycleAxis))
            {
                if (_sysDA.ListCycleDisplay.Contains(axisType))
                {
                    _listCycleAxis.Add(axisType);
                }
            }

            _listStepAxis.Clear();
            // Same rule as the cycle axes, using the step display lists.
            foreach (AxisType axisType in SystemDA.GetAllAxis(_sysDA.ListAllStepDisplay, AllStepAxis))
            {
                if (_sysDA.ListStepDisplay.Contains(axisType))
                {
                    _listStepAxis.Add(axisType);
                }
            }

            _listDetailAxis.Clear();
            foreach (AxisType axisType in SystemDA.GetAllAxis(_sysDA.ListAllDetailDisplay, AllDetailAxis))
            {
                // With no file every axis passes the existence check; with a file only axes whose
                // detail data the file reports as present are kept.
                if (_file == null || _file.DetailExistsType(axisType) == true)
                {
                    if (_sysDA.ListDetailDisplay.Contains(axisType))
                    {
                        _listDetailAxis.Add(axisType);
                    }
                }
            }


            // 辅助通道
            _listAuxDataType.Clear();
            // Aux types come from the file, are arranged by the configured ListAllAuxData, and
            // then any listed in ListHideAuxData are dropped.
            List<AuxDataTypeItem> allAuxDataTypes = AuxDataType.GetAllAuxDataType(_file);
            allAuxDataTypes = SystemDA.GetAuxDataType(_sysDA.ListAllAuxData, allAuxDataTypes);
            foreach (AuxDataTypeItem item in allAuxDataTypes)
            {
                if (!SystemDA.Contains(_sysDA.ListHideAuxData, item))      
                {
                    _listAuxDataType.Add(item);
                }
            }

            _listStepAuxDataType.Clear();
            // Step-level aux types follow the same steps, using the step-specific all and hide
            // lists.
            allAuxDataTypes = AuxDataType.GetAllStepAuxDataType(_file);
            allAuxDataTypes = SystemDA.GetAuxDataType(_sysDA.ListAllStepAuxData, allAuxDataTypes);
            foreach (AuxDataTypeItem item in allAuxDataTypes)
            {
                if (!SystemDA.Contains(_sysDA.ListHideStepAuxData, item))           
                {
                    _listStepAuxDataType.Add(item);
                }
            }

            //DBC信号
            if (_file is NdcFile)
            {
                NdcFile ndc = (NdcFile)_file;
                // The DBC, SMBus and custom-variable blocks are all nested in this check, so an
                // NdcFile whose GetAuxDBCCount is zero fills none of the three.
                if (ndc.GetAuxDBCCount() > 0)            
                {
                    // DBC signals are taken only when at least one DBC group has a read count
                    // above zero.
                    if (Grouping.GetAllDbcReadCount(ndc.ListDbc) > 0)                   
                    {
                        _listDbcDataType = ndc.GetAllDbc();
                        if (_listDbcDataType.Count > 0)
                        {
                            // The configured arrangement is applied only to a non-empty list.
                            _listDbcDataType =
                             SystemDA.GetDbcDataType(_sysDA.ListAllDbcSignal, _listDbcDataType);
                        }
                    }

                    //Smbus
                    if (ndc.Smbus != null && ndc.Smbus.GetReadCount() > 0)         
                    {
                        _listSmbusDataType = ndc.GetAllSmbus();
                        if (_listSmbusDataType.Count > 0)
                        {
                            _listSmbusDataType =
                             SystemDA.GetSmbusDataType(_sysDA.ListAllSmbusData, _listSmbusDataType);
                        }
                    }

                    //自定义变量
                    if (ndc.CusVarGroup != null && ndc.CusVarGroup.ListCusGroup.Count > 0)                 
                    {
                        _listCustomVarDataType = ndc.GetAllCustomVar();
                        if (_listCustomVarDataType.Count > 0)
                        {
                            _listCustomVarDataType =
                                  SystemDA.GetCustomVarDataType(_sysDA.ListAllCustomVarData, _listCustomVarDataType);
                        }
                    }
                }
            }

            //配方参数
            if (_file != null && _file.Is9s())    
            {           
                // Recipe parameters exist only for 9s files; the configured ListAllDfParam9
                // arrangement is applied when any are found.
                _listDfParamDataType = _file.GetDfParam9s();
                if (_listDfParamDataType.Count > 0)
                {
                    _listDfParamDataType =SystemDA.GetDfParamDataType(_sysDA.ListAllDfParam9, _listDfParamDataType);
                }
            }

            // Cycle mode depends on both the test's channel and its NDAX configuration.
            SysCycleMode cycleMode = _sysDA.GetCycleMode(_testInfo.GetChl(), _testInfo.GetNdaxConfig());

            // Statistics settings: no aux data, IsCumnlate set to 1, and the current step and
            // system settings passed in.
            NdcFile.CycleStatisticsCnd t = new NdcFile.CycleStatisticsCnd()
            {
                Aux = false,
                IsCumnlate = 1,
                CycleMode = cycleMode,
                SysDa = _sysDA,
                Step = _testInfo.GetStep(),
            };

            Channel chn = _testInfo.GetChl();
            // Voltage and current ranges are set only when the test has a channel; otherwise the
            // condition keeps its own defaults.
            if (chn != null)
            {
                t.VoltRange = chn.VoltRange;
                t.CurrRange = chn.ChgParalRange;
            }

            _listCycle = _file.CycleStatisticsEx(t);

            // Steps are appended cycle by cycle, so _listStep keeps cycle order and each cycle's
            // step order.
            _listStep = new List<StepParam>();
            foreach (CycleParam cycle in _listCycle)
            {
                _listStep.AddRange(cycle.ListStep);
            }
        }

        #region 重载
        /// <summary>
        /// For example, an aux item whose unit type is Null gives just its text, while one with a
        /// unit gives "text(unit)" using the user's unit string.
        /// </summary>
        protected string GetTitle(AuxDataTypeItem item)
        {
            if (AuxDataType.UnitType(item.AuxDataTypee) == Unit.Null)
            {
                // 辅通道名称
                return AuxDataType.Text(item, true);
            }
            else
            {
                // 辅通道名称 + 单位
                return string.Format("{0}({1})", AuxDataType.Text(item, true),
                    _sysUnit.GetUnitStr(AuxDataType.UnitType(item.AuxDataTypee)));
            }
        }

        /// <summary>
        /// Passes a null object. For the numeric code ranges below, which read that object, the
        /// result is then an empty string.
        /// </summary>
        protected string GetTitle(AxisType t, AuxDataType.type auxType, long nAuxKey)
        {
            return GetTitle(t, auxType, nAuxKey, null);
        }

        /// <summary>
        /// Picks the title by axis: the aux data axis, then open numeric ranges of the enum value
        /// with bounds excluded, then named special cases, then a unit lookup through
        /// Curve.UnitType with _rateType.
        /// </summary>
        protected string GetTitle(AxisType t, AuxDataType.type auxType, long nAuxKey, object obj)
        {
            // Aux data titles are built from auxType and nAuxKey rather than from obj.
            if (t == AxisType.AuxData)
            {
                if (AuxDataType.UnitType(auxType) == Unit.Null)
                {
                    // 辅通道名称
                    return AuxDataType.Text(auxType, nAuxKey);
                }
                else
                {
                    // 辅通道名称 + 单位
                    return string.Format("{0}({1})", AuxDataType.Text(auxType, nAuxKey),
                        _sysUnit.GetUnitStr(AuxDataType.UnitType(auxType)));
                }
            }

            else if ((int)t > 100000 && (int)t < 199999)
            {
                // In this range a DBCSignal gives name plus unit. If obj is not a DBCSignal, a
                // CustomVar gives its name only, with no unit; any other object gives "".
                DBCSignal signal = obj as DBCSignal;
                string strTitle = string.Empty;

                if (signal != null)
                {
                    strTitle = signal.strName;
                    if (!string.IsNullOrWhiteSpace(signal.Unit))
                    {
                        strTitle += "(" + signal.Unit + ")";
                    }
                }
                else
                {
                    CustomVar cusVar = obj as CustomVar;
                    if (cusVar != null)
                    {
                        strTitle = cusVar.Name;
                    }
                }

                return strTitle;
            }
            else if ((int)t > 200000 && (int)t < 299999)
            {
                // smbus
                BitRegister smbus = obj as BitRegister;
                string strTitle = string.Empty;

                if (smbus != null)
                {
                    strTitle = smbus.Name;
                    if (!string.IsNullOrWhiteSpace(smbus.Unit))
                    {
                        strTitle += "(" + smbus.Unit + ")";
                    }
                }

                return strTitle;
            }
            else if ((int)t > 300000 && (int)t < 399999)
            {
                // custom var
                CustomVar cusVar = obj as CustomVar;
                string strTitle = string.Empty;

                if (cusVar != null)
                {
                    strTitle = cusVar.Name;
                    if (!string.IsNullOrWhiteSpace(cusVar.Unit))
                    {
                        strTitle += "(" + cusVar.Unit + ")";
                    }
                }

                return strTitle;
            }
            else if ((int)t > 400000 && (int)t < 499998)
            {
                //配方参数
                DfParam par = obj as DfParam;
                string strTitle = string.Empty;

                if (par != null)
                {
                    strTitle = par.TypeName;
                    if (!string.IsNullOrWhiteSpace(par.UnitText))
                    {
                        strTitle += "(" + par.UnitText + ")";
                    }
                }

                return strTitle;
            }
            else if (t == AxisType.MaxChargingCurrentEfficiency)
            {
                // These two efficiency axes use fixed unit text instead of the user's unit
                // settings.
                return string.Format("{0}(mAh/V)", Curve.Text(t));
            }
            else if (t == AxisType.MaxChargingPowerEfficiency)
            {
                return string.Format("{0}(mAh/V.g)", Curve.Text(t));
            }
            else if (t == AxisType.CECapRaio
                || t == AxisType.CECapRaio_Chg
                || t == AxisType.CECapRaio_Dhg
                || t == AxisType.IentropyRatio_Chg
                || t == AxisType.IentropyRatio_Dhg
                || t == AxisType.LowCellCnt)
            {
                // These ratio and count axes are always labelled with a percent sign.
                return string.Format("{0}(%)", Curve.Text(t));
            }
            else if (t == AxisType.Side || t == AxisType.BatteryNo)
            {
                // Side and BatteryNo get no unit, whatever Curve.UnitType returns for them.
                return Curve.Text(t);
            }
            else if (Curve.UnitType(t, _rateType) == Common.Unit.Null)
            {
                return Curve.Text(t);
            }
            else
            {
                Unit.type item = Curve.UnitType(t, _rateType);
                Common.Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(item);
                // With the CurrentPC or CurrentPC2 unit index the title carries no parentheses at
                // all.
                if (unitIndex == Common.Unit.UnitIndex.CurrentPC || unitIndex == Common.Unit.UnitIndex.CurrentPC2)
                {
                    return string.Format("{0}", Curve.Text(t));
                }
                //如果是电流倍率自动 / 功率倍率自动
                else if (item == Common.Unit.type.Rate)
                {
                    // Rate units come from the current step's rate type, with true for Rate here
                    // and false for RateRevers below; a Null result drops the unit part.
                    unitIndex = Common.Step.GetRateUnit(_sysUnit,  _testInfo.GetRateType(_testInfo.GetStep()), true);

                    if (unitIndex == Common.Unit.UnitIndex.Null)
                    {
                        return Curve.Text(t);
                    }

                    return string.Format("{0}({1})", Curve.Text(t), Unit.GetUnit(unitIndex));
                }
                else if (item == Common.Unit.type.RateRevers)
                {
                    unitIndex = Common.Step.GetRateUnit(_sysUnit, _testInfo.GetRateType(_testInfo.GetStep()), false);

                    if (unitIndex == Common.Unit.UnitIndex.Null)
                    {
                        return Curve.Text(t);
                    }

                    return string.Format("{0}({1})", Curve.Text(t), Unit.GetUnit(unitIndex));
                }
                else
                {
                    // All other axes take the user's unit string for the axis unit type.
                    return string.Format("{0}({1})", Curve.Text(t), _sysUnit.GetUnitStr(Curve.UnitType(t, _rateType)));
                }

            }
        }
        #endregion

        /// <summary>
        /// These lists are filled by Run and stay empty, or keep earlier contents, until it is
        /// called.
        /// </summary>
        protected List<AxisType> _listCycleAxis = new List<AxisType>();
        protected List<AxisType> _listStepAxis = new List<AxisType>();
        protected List<AxisType> _listDetailAxis = new List<AxisType>();
        protected List<AuxDataTypeItem> _listAuxDataType = new List<AuxDataTypeItem>();
        /// <summary>
        /// Each tuple pairs the column's axis code with a string array and the source object that
        /// GetTitle reads for name and unit.
        /// </summary>
        protected List<Tuple<AxisType,string[], DBCSignal>> _listDbcDataType = new List<Tuple<AxisType, string[], DBCSignal>>();
        protected List<Tuple<AxisType, string[], CustomVar>> _listCustomVarDataType = new List<Tuple<AxisType, string[], CustomVar>>();
        protected List<AuxDataTypeItem> _listStepAuxDataType = new List<AuxDataTypeItem>();
        protected List<Tuple<AxisType, string[], BitRegister>> _listSmbusDataType = new List<Tuple<AxisType, string[], BitRegister>>();
        protected List<Tuple<AxisType, string[], DfParam>> _listDfParamDataType = new List<Tuple<AxisType, string[], DfParam>>();
        /// <summary>
        /// Null until Run assigns the cycle statistics.
        /// </summary>
        protected List<Common.Nda.Curve.CycleParam> _listCycle;
        protected List<Common.Nda.Curve.StepParam> _listStep; 

        /// <summary>
        /// False unless set through IsVisualReport.
        /// </summary>
        private bool _isVisualReport = false;
    }
}
