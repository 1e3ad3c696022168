/*
 * Base class for reports that export test data to a file or chart: it loads per-cycle statistics,
 * filters records by cycle, step and step type, and prepares line, title and unit details for
 * drawing or tabulating. Run must be called first, because it fills _listCycle, _listStep and
 * _listAuxDataType, which every lookup and filter here reads. EnableRecord and the cached
 * LookForCycle/LookForStep searches are built for a forward pass over records in ascending SeqID
 * order. GetAllLineDataType and GetAllCycleLineDataType divide the custom report's curves into
 * record-level and cycle-level data lists. The title and unit helpers turn axis types into header
 * text using the system unit settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Curve;
using BTSDALib;
using Common;
using Common.Nda;
using static Common.Ndc.NdcFile;
using static Common.SystemSet;
using static Common.Nda.Curve;

namespace BTSDALib.Export
{
    /// <summary>
    /// 导出数据到文件的报表基类
    /// </summary>
    public class ExportCustomBase : ReportBase
    {
        /// <summary>
        /// Cycle statistics from the file, in the order CycleStatisticsEx returns them; the binary
        /// search and the forward cursor in EnableRecord assume ascending, non-overlapping SeqID
        /// ranges.
        /// </summary>
        protected List<CycleParam> _listCycle;
        /// <summary>
        /// Every step of every cycle, flattened in cycle order so it keeps the SeqID order needed
        /// by the LookForStep binary search.
        /// </summary>
        protected List<StepParam> _listStep;
        /// <summary>
        /// The condition used to compute _listCycle; kept so subclasses can reuse the same cycle
        /// mode and ranges.
        /// </summary>
        protected CycleStatisticsCnd _cnd;

        protected List<CurveDatas> _listCurveData = new List<CurveDatas>();
        /// <summary>
        /// Aux data types included in the export; Run replaces or extends this list.
        /// </summary>
        protected List<AuxDataTypeWithFlag> _listAuxDataType = new List<AuxDataTypeWithFlag>();

        public override void Run(Common.SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo, ReportBase.IProgress progress)
        {
            // The base call runs first because the steps below read _sysDA, _testInfo, _file and
            // _startMode.
            base.Run(sysConfig, file, strProductVersion, testInfo, progress);

            var cycleMode = _sysDA.GetCycleMode(_testInfo.GetChl(), _testInfo.GetNdaxConfig());
            _cnd = new CycleStatisticsCnd();
            _cnd.Aux = false;
            _cnd.CycleMode = cycleMode;
            _cnd.SysDa = _sysDA;
            _cnd.Step = _testInfo.GetStep();
            // Convert.ToByte(true) is 1, so cumulation is switched on in the statistics.
            _cnd.IsCumnlate = Convert.ToByte(true);
            Channel chl = _testInfo.GetChl();
            // Without a channel, the volt and current ranges are left at their CycleStatisticsCnd
            // defaults.
            if (chl != null)
            {
                _cnd.VoltRange = chl.VoltRange;
                _cnd.CurrRange = chl.ChgParalRange;
            }

            _listCycle = _file.CycleStatisticsEx(_cnd);

            _listStep = new List<StepParam>();
            foreach (CycleParam item in _listCycle)
            {
                _listStep.AddRange(item.ListStep);
            }
            var listAuxDataType = GetAllAuxDataType();
            // In MIX start mode with more than 11 aux types, only the entries at positions 0, 1,
            // 2, 6, 10 and 11 are kept, in that order; the count check guarantees index 11 exists.
            if (_startMode == StartMode.MIX && listAuxDataType.Count > 11)
            {
                _listAuxDataType.Add(listAuxDataType[0]);
                _listAuxDataType.Add(listAuxDataType[1]);
                _listAuxDataType.Add(listAuxDataType[2]);
                _listAuxDataType.Add(listAuxDataType[6]);
                _listAuxDataType.Add(listAuxDataType[10]);
                _listAuxDataType.Add(listAuxDataType[11]);
            }
            else
            {
                // The else branch drops the empty list created at construction and uses the
                // returned list itself.
                _listAuxDataType = listAuxDataType;
            }
        }

        /// <summary>
        /// Gathers the distinct data series needed by record-level curves, meaning every curve
        /// whose X axis is not the cycle index. Each X axis type and each Y line is added once;
        /// LookForLineData with false as the cycle-layer argument finds an existing match. Entries
        /// hold clones, so later changes to a CurveDatas leave the report's curve settings
        /// untouched.
        /// </summary>
        protected List<CurveDatas> GetAllLineDataType()
        {
            //获取所有需要读取的y轴辅助数据类型
            List<CurveDatas> listCurveData = new List<CurveDatas>();

            foreach (CurveParam item in CustomReport.ListCurve)
            {
                if (item.XType == AxisType.CycleIndex)
                    continue;
                //x坐标的数值类型也要添加
                if (CurveDatas.LookForLineData(listCurveData, item.XType, 0, AuxDataType.type.BACI, false) == null)
                {
                    CurveLineParam curveLine = new CurveLineParam();
                    curveLine.AxisType = item.XType;
                    listCurveData.Add(new CurveDatas(curveLine.Clone()));
                }

                foreach (CurveLineParam itemLine in item.ListYLine)
                {
                    if (CurveDatas.LookForLineData(listCurveData, itemLine.AxisType, itemLine.AuxKey, itemLine.AuxDataType, false, itemLine.NdfAuxKey) == null)
                    {
                        listCurveData.Add(new CurveDatas(itemLine.Clone()));
                    }
                }
            }
            return listCurveData;
        }

        /// <summary>
        /// Mirrors GetAllLineDataType for cycle-level curves only, those whose X axis is the cycle
        /// index. Each entry is flagged IsCycleLayer and looked up with true, so a cycle series and
        /// a record series of the same axis type stay separate entries.
        /// </summary>
        protected List<CurveDatas> GetAllCycleLineDataType()
        {
            //获取所有需要读取的y轴辅助数据类型
            List<CurveDatas> listCurveData = new List<CurveDatas>();

            foreach (CurveParam item in CustomReport.ListCurve)
            {
                if (item.XType != AxisType.CycleIndex)
                    continue;

                if (CurveDatas.LookForLineData(listCurveData, item.XType, 0, AuxDataType.type.BACI, true) == null)
                {
                    CurveLineParam curveLine = new CurveLineParam();
                    curveLine.AxisType = item.XType;
                    CurveDatas cycleCurve = new CurveDatas(curveLine.Clone());
                    cycleCurve.IsCycleLayer = true;
                    listCurveData.Add(cycleCurve);
                }

                foreach (CurveLineParam itemLine in item.ListYLine)
                {
                    if (CurveDatas.LookForLineData(listCurveData, itemLine.AxisType, itemLine.AuxKey, itemLine.AuxDataType, true, itemLine.NdfAuxKey) == null)
                    {
                        CurveDatas cycleCurve = new CurveDatas(itemLine.Clone());
                        cycleCurve.IsCycleLayer = true;
                        listCurveData.Add(cycleCurve);
                    }
                }
            }
            return listCurveData;
        }

        /// <summary>
        /// Decides whether the record at the file's current position goes into the export.
        /// nCycleIndex and nStepIndexInCycle are cursors the caller keeps across calls; they only
        /// move forward. For example, if cycle 0 ends at SeqID 100 and the current record has SeqID
        /// 101, the cursor moves to cycle 1 and the step cursor resets to 0. Cursors advance only
        /// while the cycle or step filter is active; the step-type filter reads just the current
        /// record.
        /// </summary>
        protected bool EnableRecord(ref int nCycleIndex, ref int nStepIndexInCycle)
        {
            if (!CustomReport.AllCycleInRecord || !CustomReport.AllStepInRecord)
            {
                //找到对应的循环
                if (nCycleIndex < _listCycle.Count)
                {
                    // Skips every cycle that ends before the current SeqID; the break stops once
                    // the cursor passes the last cycle, which the checks below treat as out of
                    // range.
                    while (_file.SeqID(true) > _listCycle[nCycleIndex].EndSeqID)
                    {
                        nCycleIndex++;
                        nStepIndexInCycle = 0;
                        if (nCycleIndex >= _listCycle.Count)
                            break;
                    }
                }
            }

            if (!CustomReport.AllCycleInRecord)
            {
                if (nCycleIndex < _listCycle.Count)
                {
                    // The cycle range is inclusive at both ends: with From 2 and To 5, cycle IDs 2
                    // through 5 pass.
                    if (_listCycle[nCycleIndex].CycleID < CustomReport.CycleFromInRecord
                        || _listCycle[nCycleIndex].CycleID > CustomReport.CycleToInRecord)
                    {
                        return false;
                    }
                }
                else
                {
                    // A record beyond the last known cycle is always excluded while the cycle
                    // filter is on.
                    return false;
                }
            }

            if (!CustomReport.AllStepInRecord)
            {
                //找到对应的step
                if (nCycleIndex < _listCycle.Count && nStepIndexInCycle < _listCycle[nCycleIndex].ListStep.Count)
                {
                    // Advances within the current cycle only; the step cursor was reset to 0 when
                    // the cycle cursor moved.
                    while (_file.SeqID(true) > _listCycle[nCycleIndex].ListStep[nStepIndexInCycle].EndSeqID)
                    {
                        nStepIndexInCycle++;
                        if (nStepIndexInCycle >= _listCycle[nCycleIndex].ListStep.Count)
                            break;
                    }
                }
                if (nCycleIndex < _listCycle.Count && nStepIndexInCycle < _listCycle[nCycleIndex].ListStep.Count)
                {
                    // StepIndex is checked against an inclusive range, like the cycle IDs above.
                    if (_listCycle[nCycleIndex].ListStep[nStepIndexInCycle].StepIndex < CustomReport.StepFromInRecord
                        || _listCycle[nCycleIndex].ListStep[nStepIndexInCycle].StepIndex > CustomReport.StepToInRecord)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // With the step-type filter on, charge records need ChgStepTypeInRecord, discharge
            // records need DChgStepTypeInRecord, and records of any other step type are always
            // dropped.
            if (!CustomReport.AllStepTypeInRecord)
            {
                if (StepType.IsCharge((StepType.type)_file.StepType()))
                {
                    if (!CustomReport.ChgStepTypeInRecord)
                        return false;
                }
                else if (StepType.IsDisCharge((StepType.type)_file.StepType()))
                {
                    if (!CustomReport.DChgStepTypeInRecord)
                        return false;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Last cycle found, reused while consecutive lookups fall inside its SeqID range.
        /// </summary>
        private CycleParam _currCycle;
        /// <summary>
        /// Returns the cycle whose SeqID range contains nSeqID, checking the cached cycle before
        /// the binary search. A miss stores null in the cache. An empty _listCycle gives the search
        /// an end of -1, so it returns null.
        /// </summary>
        protected CycleParam LookForCycle(uint nSeqID)
        {
            if (_currCycle != null && _currCycle.StartSeqID <= nSeqID && _currCycle.EndSeqID >= nSeqID)
                return _currCycle;

            _currCycle = LookForCycle(0, _listCycle.Count - 1, nSeqID);
            return _currCycle;
        }

        /// <summary>
        /// LookForCycle for a SeqID held in a long.
        /// </summary>
        protected CycleParam LookForCycle(long nSeqID)
        {
            // The cast is unchecked, so only the low 32 bits of nSeqID are kept.
            return LookForCycle((uint)nSeqID);
        }
        /// <summary>
        /// Recursive search over _listCycle[nStart..nEnd]. Both ends are tested first, then the
        /// midpoint, and the half bounded by the midpoint is searched next. For indices 0 to 4, mid
        /// is 2; if cycle 2 starts after nSeqID, the search continues over 0 to 2. Once the range
        /// is two or fewer entries and neither end matched, a SeqID falling in a gap between cycles
        /// returns null.
        /// </summary>
        private CycleParam LookForCycle(int nStart, int nEnd, uint nSeqID)
        {
            if (nEnd < nStart)
                return null;
            if (nStart < 0 || nEnd >= _listCycle.Count)
            {
                return null;
            }
            if (_listCycle[nStart].StartSeqID <= nSeqID && _listCycle[nStart].EndSeqID >= nSeqID)
            {
                return _listCycle[nStart];
            }
            if (_listCycle[nEnd].StartSeqID <= nSeqID && _listCycle[nEnd].EndSeqID >= nSeqID)
            {
                return _listCycle[nEnd];
            }
            // Stops the recursion: with nEnd - nStart of 1, mid would equal nStart and the same
            // range would be searched again forever.
            if (nEnd - nStart <= 1)
                return null;
            int mid = (nStart + nEnd) / 2;
            if (_listCycle[mid].StartSeqID <= nSeqID && _listCycle[mid].EndSeqID >= nSeqID)
            {
                return _listCycle[mid];
            }
            if (_listCycle[mid].StartSeqID > nSeqID)
            {
                return LookForCycle(nStart, mid, nSeqID);
            }
            else
            {
                return LookForCycle(mid, nEnd, nSeqID);
            }
        }

        protected void UpdateSingleLine(CurveDisplay curve, int yIndex)
        {
            // Step data is split first so DrawSingleLine gets per-step pieces that match the
            // current _listCurveData.
            CurveSplit.SplitStepData(_listCycle, _listCurveData, _listStepDataSplit);

            // Default scale comes from the unit and the battery mass; a Rate axis replaces it with
            // 1/Q0 below.
            double yDataMag = GetUnitMag(curve.CurverItem.YName[yIndex].UnitIndex, curve.CurverItem.YName[yIndex].AuxDataType);
            // double.MinValue stays as the base value unless the axis is a current or voltage with
            // a known channel.
            double dBaseVal = double.MinValue;
            Unit.type yType = Unit.GetUnitType(curve.CurverItem.YName[yIndex].UnitIndex);
            if (curve.CurverItem.YName[yIndex].ParamType == AxisType.Rate)
            {
                yDataMag = 1d / curve.CurveParam.Q0;
            }
            else if (yType == Unit.type.ELECTRIC_CURRENT)
            {
                //电流最大值
                Channel chl = _testInfo.GetChl();
                if (chl != null)
                    dBaseVal = SystemUnit.ToBaseValue(chl.GetCurrRange(), Unit.UnitIndex.MULT_CURRENT_RANGE);
            }
            else if (yType == Unit.type.VOLTAGE)
            {
                //电压最大值
                Channel chl = _testInfo.GetChl();
                if (chl != null)
                    dBaseVal = SystemUnit.ToBaseValue((float)chl.VoltRange, Unit.UnitIndex.MULT_VOLTAGE_RANGE);
            }

            curve.DrawSingleLine(_listCurveData, _listStepDataSplit, yIndex, dBaseVal, yDataMag, _sysDA.EnableCapAccumulation);
        }

        /// <summary>
        /// Creates a chart that fills its parent at the given size, with no border, no user
        /// resizing and no label title; clicks hide lines and tips show every line.
        /// </summary>
        protected void InitCurve(Common.CurveParam item, int nWidth, int nHeight, out CurverItem curverItem, out MultiYDemo curve)
        {
            curverItem = new CurverItem(item, _sysUnit, _rateType);
            curve = new MultiYDemo(curverItem, "", false);

            curve.BTSGraphControl.Dock = System.Windows.Forms.DockStyle.Fill;

            curve.BTSGraphControl.Width = nWidth;
            curve.BTSGraphControl.Height = nHeight;

            curve.BTSGraphControl.IsDrawBorder = false;
            curve.BTSGraphControl.AllowUserResize = false;
            curve.IsShowLabelTitle = false;
            curve.IsCheckModule = false;
            curve.IsShowLabelTitle = false;
            curve.ClickMode = MultiYDemo.enumClickMode.HIDE;
            curve.TipMode = MultiYDemo.enumTipMode.ALL_TIP;
            curve.BTSGraphControl.BackColor = Color.White;
        }

        protected double GetUnitMag(Unit.UnitIndex u, AuxDataType.type t)
        {
            // The battery mass is read for the test's current step, so the scale follows that
            // step's settings.
            return Common.Nda.Curve.GetRateScale(_testInfo.GetBatteryMass(_testInfo.GetStep()), u, t);
        }

        /// <summary>
        /// The unit scale of an X axis, which has no aux type.
        /// </summary>
        protected double GetUnitMag(Unit.UnitIndex u)
        {
            return GetUnitMag(u, AuxDataType.type.NULL);
        }

        /// <summary>
        /// Uses the custom display name when one is set and not blank, otherwise the default axis
        /// text. When both UnitInTable and UnitAppendTitle are set, a non-blank unit is added in
        /// brackets: title "Voltage" with unit "V" becomes "Voltage(V)". An empty unit adds
        /// nothing.
        /// </summary>
        protected string GetTitle(AxisType t, Dictionary<AxisType, string> dicDisplay)
        {
            string strTitle;
            if (dicDisplay.ContainsKey(t) && !string.IsNullOrWhiteSpace(dicDisplay[t]))
            {
                strTitle = dicDisplay[t];
            }
            else
            {
                strTitle = Common.Nda.Curve.Text(t);
            }
            if (CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
            {
                string strUnit = GetUnit(t);
                if (!string.IsNullOrWhiteSpace(strUnit))
                    strUnit = "(" + strUnit + ")";
                strTitle += strUnit;
            }
            return strTitle;
        }

        /// <summary>
        /// Returns the unit text for an axis, or an empty string when none applies. A few axis
        /// types get fixed strings. Time axes whose unit is milliseconds or minutes give text only
        /// when bTimeUnit is true. Rate types take their unit from the step's rate type: SPEC_RATE
        /// passes true and CRATE passes false to GetRateUnit.
        /// </summary>
        protected string GetUnit(AxisType t, bool bTimeUnit = false)
        {
            string strUnit = string.Empty;
            //特殊处理
            if (t == AxisType.AH_V)
            {
                strUnit = "mAh/V";
            }
            else if (t == AxisType.AH_VG)
            {
                strUnit = "mAh/V.g";
            }
            else if (t == AxisType.WH_E || t == AxisType.EFF_Q
                || t == AxisType.EFF_E || t == AxisType.RECOVERY
                || t == AxisType.SOC || t == AxisType.DOD)
            {
                strUnit = "%";
            }
            else
            {
                Unit.type type = Common.Nda.Curve.UnitType(t, _rateType);
                Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(type);
                if (unitIndex == Unit.UnitIndex.MILLISECOND || unitIndex == Unit.UnitIndex.MIN)
                {
                    if (bTimeUnit)
                        strUnit = _sysUnit.GetUnitStr(type);
                }
                else if (type == Unit.type.SPEC_RATE)
                {
                    //倍率
                    unitIndex = Step.GetRateUnit(_sysUnit, _testInfo.GetRateType(_testInfo.GetStep()), true);
                    // An UNKNOW rate unit leaves the text empty, not a placeholder.
                    if (unitIndex != Unit.UnitIndex.UNKNOW)
                    {
                        strUnit = Unit.GetUnit(unitIndex);
                    }
                }
                else if (type == Unit.type.CRATE)
                {
                    //倍率
                    unitIndex = Step.GetRateUnit(_sysUnit, _testInfo.GetRateType(_testInfo.GetStep()), false);
                    if (unitIndex != Unit.UnitIndex.UNKNOW)
                    {
                        strUnit = Unit.GetUnit(unitIndex);
                    }
                }
                else if (unitIndex != Unit.UnitIndex.UNKNOW)
                {
                    strUnit = _sysUnit.GetUnitStr(type);
                }
            }

            return strUnit;
        }

        /// <summary>
        /// Title for an aux data column: the aux type text comes before the axis text unless a
        /// custom display name exists. The unit is added only when the aux type has a unit (not
        /// Unit.type.NO) and both title-unit options are on.
        /// </summary>
        protected string GetTitle(AxisType t, AuxDataTypeWithFlag item, Dictionary<AxisType, string> dicDisplay)
        {
            Unit.type unit = AuxDataType.UnitType(item.AuxDataTypee);
            string strTitle;
            if (dicDisplay.ContainsKey(t) && !string.IsNullOrWhiteSpace(dicDisplay[t]))
            {
                strTitle = dicDisplay[t];
            }
            else
            {
                strTitle = AuxDataType.Text(item, true) + " " + Common.Nda.Curve.Text(t);
            }

            if (unit != Unit.type.NO && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
            {
                strTitle += "(" + _sysUnit.GetUnitStr(unit) + ")";
            }
            return strTitle;
        }

        /// <summary>
        /// Last step found, cached like _currCycle.
        /// </summary>
        private StepParam _currStep;
        /// <summary>
        /// Same cached search as LookForCycle, over the flattened _listStep, so it finds a step
        /// without first finding its cycle.
        /// </summary>
        protected StepParam LookForStep(uint nSeqID)
        {
            if (_currStep != null && _currStep.StartSeqID <= nSeqID && _currStep.EndSeqID >= nSeqID)
                return _currStep;

            _currStep = LookForStep(0, _listStep.Count - 1, nSeqID);
            return _currStep;
        }

        /// <summary>
        /// LookForStep for a SeqID held in a long.
        /// </summary>
        protected StepParam LookForStep(long nSeqID)
        {
            // As with LookForCycle, only the low 32 bits of nSeqID are kept.
            return LookForStep((uint)nSeqID);
        }
        /// <summary>
        /// Same bounded binary search as the cycle version; it depends on _listStep keeping the
        /// cycle-then-step order built in Run.
        /// </summary>
        private StepParam LookForStep(int nStart, int nEnd, uint nSeqID)
        {
            if (nEnd < nStart)
                return null;
            if (nStart < 0 || nEnd >= _listStep.Count)
            {
                return null;
            }
            if (_listStep[nStart].StartSeqID <= nSeqID && _listStep[nStart].EndSeqID >= nSeqID)
            {
                return _listStep[nStart];
            }
            if (_listStep[nEnd].StartSeqID <= nSeqID && _listStep[nEnd].EndSeqID >= nSeqID)
            {
                return _listStep[nEnd];
            }
            if (nEnd - nStart <= 1)
                return null;
            int mid = (nStart + nEnd) / 2;
            if (_listStep[mid].StartSeqID <= nSeqID && _listStep[mid].EndSeqID >= nSeqID)
            {
                return _listStep[mid];
            }
            if (_listStep[mid].StartSeqID > nSeqID)
            {
                return LookForStep(nStart, mid, nSeqID);
            }
            else
            {
                return LookForStep(mid, nEnd, nSeqID);
            }
        }

        /// <summary>
        /// A custom step-type name wins when set and not blank, otherwise StepType.Text supplies
        /// the default.
        /// </summary>
        protected string StepTypeText(StepType.type t)
        {
            if (_dicStepTypeCustom.ContainsKey(t) && !string.IsNullOrWhiteSpace(_dicStepTypeCustom[t]))
            {
                return _dicStepTypeCustom[t];
            }
            else
            {
                return StepType.Text(t);
            }
        }
    }
}
