/*
 * Builds one tab of a curve viewer: a DotNetBar tab item and panel that host a MultiYDemo graph,
 * named from the CurveParam's text. DrawSingleLine looks up X and Y series in a list of
 * CurveDatas, cuts them into per-step ranges through CurveSplit FirstPos and DataCount, can turn
 * them into dQ/dV or dV/dQ, adds accumulated capacity, and hands the result to Curve.AddLineItem.
 * CurveDrawing should follow the drawing calls so the graph rescales and repaints. SetRateType,
 * UpdateUnit and UpdateSignalCurveUnit rewrite axis titles, unit indexes and scale factors. The
 * copy methods write tab-separated text to the clipboard. Throughout, index i of
 * CurveParam.ListYLine is paired with CurverItem.YName[i].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using DevComponents.DotNetBar;

using Curve;
using BTSGraph;

using Common;
using static Common.Step;
using static Common.Nda.Curve;
using Common.Resource;

using BTSDALib;

namespace BTSDALib
{
    /// <summary>
    /// 定义曲线调阅界面
    /// </summary>
    public class CurveDisplay
    {
        /// <summary>
        /// Settings the view was built from: ToString gives the tab's name, text and tooltip, XType
        /// picks the drawing and copy paths, and ListYLine lists the Y lines by index.
        /// </summary>
        public CurveParam CurveParam { get; private set; }
        /// <summary>
        /// Graph wrapper; the second constructor puts its BTSGraphControl into Panel, and every
        /// drawing, unit and copy method reads or writes its GraphPane.
        /// </summary>
        public MultiYDemo Curve { get; private set; }
        /// <summary>
        /// Per-axis display data; YName[i] holds the unit index and labels for ListYLine[i], so
        /// both lists are read with the same index.
        /// </summary>
        public CurverItem CurverItem { get; private set; }
        /// <summary>
        /// Panel and TabItem are set only by the second constructor; with the first one they stay
        /// null, which is why the refresh methods test them.
        /// </summary>
        public SuperTabControlPanel Panel { get; private set; }
        public SuperTabItem TabItem { get; private set; }

        /// <summary>
        /// Optional record filter read only by FilterByStep; when it is null, data passes through
        /// with no step filtering.
        /// </summary>
        public CustomReportParam CustomReport { get; set; }

        /// <summary>
        /// Wraps objects that already exist and creates no tab or panel, leaving Panel and TabItem
        /// null.
        /// </summary>
        public CurveDisplay(CurveParam curveParam, MultiYDemo curve, CurverItem curverItem)
        {
            CurveParam = curveParam;
            Curve = curve;
            CurverItem = curverItem;
        }

        /// <summary>
        /// 使用CurveParam初始化一个曲线展示区域
        /// </summary>
        /// <param name="curveParam"></param>
        public CurveDisplay(CurveParam curveParam, SystemUnit sysUnit, Common.Step.RateType rateType)
        {
            //曲线表格
            CurverItem curverItem = new CurverItem(curveParam, sysUnit, rateType);
            // The graph is built for display only; the settings below turn off module checking,
            // the label title and click handling, and use the system-default tip mode.
            MultiYDemo curve = new MultiYDemo(curverItem, "", false);
            curve.IsCheckModule = false;
            curve.TipMode = MultiYDemo.enumTipMode.SystemDefault;
            curve.IsShowLabelTitle = false;
            curve.ClickMode = MultiYDemo.enumClickMode.NullClick;
            curve.BTSGraphControl.IsDrawBorder = false;
            // Fill docking lets the graph take the whole panel it is added to below.
            curve.BTSGraphControl.Dock = DockStyle.Fill;

            //单个window
            SuperTabItem superTabItem1 = new SuperTabItem();
            SuperTabControlPanel superTabControlPanel1 = new SuperTabControlPanel();

            // The tab and the panel point at each other, through AttachedControl here and TabItem
            // further down.
            superTabItem1.AttachedControl = superTabControlPanel1;
            superTabItem1.GlobalItem = false;
            // Name uses ToString() while the visible text uses ToString(true); RefreshSuperTabItem
            // rebuilds all three strings the same way when CurveParam changes.
            superTabItem1.Name = "TabItem" + curveParam.ToString();
            // Each "&" is doubled so a literal ampersand is shown rather than being read as a
            // mnemonic marker; "A&B" becomes "A&&B".
            superTabItem1.Text = curveParam.ToString(true).Replace("&", "&&");
            superTabItem1.Tooltip = curveParam.ToString().Replace("&", "&&");

            superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            // Location and Size are only starting values; the Fill docking set above decides the
            // real layout once the panel is hosted.
            superTabControlPanel1.Location = new System.Drawing.Point(0, 26);
            superTabControlPanel1.Name = "panel" + curveParam.ToString();
            superTabControlPanel1.Size = new System.Drawing.Size(512, 507);
            superTabControlPanel1.TabIndex = 0;
            superTabControlPanel1.TabItem = superTabItem1;

            // The graph control is the only child this constructor adds to the panel.
            superTabControlPanel1.Controls.Add(curve.BTSGraphControl);

            CurveParam = curveParam;
            Curve = curve;
            CurverItem = curverItem;
            Panel = superTabControlPanel1;
            TabItem = superTabItem1;
        }

        /// <summary>
        /// For each Y line, recomputes the unit index from the system unit settings, then copies
        /// the title text and unit index onto the axis named by the line's YAxisType. Ndf aux data
        /// takes its unit type from NdfAuxUnitIndex, other aux data from its AuxDataType, and every
        /// other parameter from its axis type combined with rateType.
        /// </summary>
        public void SetRateType(SystemUnit sysUnit, Common.Step.RateType rateType)
        {
            foreach (CurverLineItem item in CurverItem.YName)
            {
                if (item.ParamType == AxisType.AuxData)
                {
                    if (item.AuxDataType == AuxDataType.type.Ndf)
                    {
                        item.UnitIndex = sysUnit.GetUnitIndex(Unit.GetUnitType(item.NdfAuxUnitIndex));
                    }
                    else
                    {
                        item.UnitIndex = sysUnit.GetUnitIndex(AuxDataType.UnitType(item.AuxDataType));
                    }
                }
                else
                {
                    item.UnitIndex = sysUnit.GetUnitIndex(Common.Nda.Curve.UnitType(item.ParamType, rateType));
                }

                // Y1 and Y2 are the primary left and right axes. Y3 and Y4 use the second entry of
                // YAxisList or Y2AxisList and are skipped when that list has fewer than two axes.
                // Any other YAxisType string still gets its unit index updated, but no axis title
                // changes.
                if (item.YAxisType == "Y1")
                {
                    Curve.GraphPane.YAxis.Title.Text = item.YTextWithUnit();
                    Curve.GraphPane.YAxis.Title.UnitIndex = (int)item.UnitIndex;
                }
                else if (item.YAxisType == "Y2")
                {
                    Curve.GraphPane.Y2Axis.Title.Text = item.YTextWithUnit();
                    Curve.GraphPane.Y2Axis.Title.UnitIndex = (int)item.UnitIndex;
                }
                else if (item.YAxisType == "Y3")
                {
                    if (Curve.GraphPane.YAxisList.Count >= 2)
                    {
                        Curve.GraphPane.YAxisList[1].Title.Text = item.YTextWithUnit();
                        Curve.GraphPane.YAxisList[1].Title.UnitIndex = (int)item.UnitIndex;
                    }
                }
                else if (item.YAxisType == "Y4")
                {
                    if (Curve.GraphPane.Y2AxisList.Count >= 2)
                    {
                        Curve.GraphPane.Y2AxisList[1].Title.Text = item.YTextWithUnit();
                        Curve.GraphPane.Y2AxisList[1].Title.UnitIndex = (int)item.UnitIndex;
                    }
                }
            }
        }

        /// <summary>
        /// 更新Tab名
        /// </summary>
        public void RefreshSuperTabItem()
        {
            // TabItem is null when the object came from the first constructor, and then nothing is
            // renamed.
            if (TabItem != null)
            {
                TabItem.Name = "TabItem" + CurveParam.ToString();
                TabItem.Text = CurveParam.ToString(true).Replace("&", "&&");
                TabItem.Tooltip = CurveParam.ToString().Replace("&", "&&");
            }
        }

        /// <summary>
        /// 更新tab的界面显示
        /// </summary>
        public void RefreshSuperTabControlPanel()
        {
            if (Panel != null)
            {
                Panel.Name = "panel" + CurveParam.ToString();
            }
        }

        /// <summary>
        /// 绘制一根曲线
        /// </summary>
        public void DrawSingleLine(List<CurveDatas> listCurveData, List<CurveSplit> listStepDataSplit,
            int yIndex, double dYRange, double dUnitMag, bool bEnableCapAccumulation)
        {
            //第一层循环，确认X轴数据为周期及是否有分步
            bool bCycleLayer = (CurveParam.XType == AxisType.CycleID);
            // The X series is looked up with aux key 0, the standard aux type and an empty Ndf
            // key; bCycleLayer asks for cycle-level data when X is the cycle number. If no series
            // is found, nothing is drawn.
            CurveDatas xData = CurveDatas.LookForLineData(listCurveData, CurveParam.XType, 0, AuxDataType.type.Standard, bCycleLayer, string.Empty);
            if (xData == null) return;

            // yIndex must be a valid index into both ListYLine and CurverItem.YName, because the
            // same index picks the legend entry when the line is added.
            CurveLineParam curveLine = CurveParam.ListYLine[yIndex];
            CurveDatas yData = CurveDatas.LookForLineData(listCurveData, curveLine.AxisType, curveLine.AuxKey, curveLine.AuxDataType, bCycleLayer, curveLine.NdfAuxKey);
            if (yData == null) return;

            // For the three dQ/dV-type lines, a Voltage series with the same aux keys is also
            // fetched and handed to the filters as their second list. For other lines it stays
            // null, and if the lookup fails the filters return empty results.
            CurveDatas yData2 = null;
            if (curveLine.AxisType == AxisType.IntreDqdvRate || curveLine.AxisType == AxisType.ChgDqdvRate || curveLine.AxisType == AxisType.DChgDqdvRate)
            {
                yData2 = CurveDatas.LookForLineData(listCurveData, AxisType.Voltage, curveLine.AuxKey, curveLine.AuxDataType, bCycleLayer, curveLine.NdfAuxKey);
            }

            // There are three outcomes. A non-empty ListData is drawn either step by step or as
            // one whole series; otherwise a non-empty DicData is drawn one entry at a time; if
            // both are empty, nothing is drawn.
            if (yData.ListData.Count > 0)
            {
                // The per-step path is used only when X is none of cycle number, Time or RealTime.
                // Each step that passes the filters adds its own pair of X and Y lists, and all of
                // them are passed to AddLineItem in a single call.
                if (!bCycleLayer && CurverItem.XType != AxisType.Time && CurverItem.XType != AxisType.RealTime)                             //当不是画周期，且画的不是步数的曲线，或不是定时记录设置的曲线时,该段执行
                {
                    //按工步遍历,存储绘图数据
                    if (xData.ListData.Count > 0 && yData.ListData.Count > 0)
                    {
                        //存储在图上绘制的线段
                        List<List<double>> listXPoint = new List<List<double>>();
                        List<List<double>> listYPoint = new List<List<double>>();

                        for (int k = 0; k < listStepDataSplit.Count; k++)
                        {
                            try
                            {
                                CurveSplit splitDataStep = listStepDataSplit[k];
                                // Reserved, RecordData and Lazy steps never contribute points.
                                if (splitDataStep.StepType == StepType.type.Reserved
                                    || splitDataStep.StepType == StepType.type.RecordData
                                    || splitDataStep.StepType == StepType.type.Lazy)
                                {
                                    continue;
                                }

                                // These tests form an else-if chain on X type and line type. A
                                // charge-capacity X keeps only charge steps, and a
                                // discharge-capacity X keeps only discharge steps. The MultiCC
                                // exclusion for DChgDqdvRate applies only when X is neither
                                // capacity, and the Voltage-X rules apply only when the line is
                                // not DChgDqdvRate.
                                if (CurverItem.XType == AxisType.ChargeCap)
                                {
                                    if (!StepType.IsCharge(splitDataStep.StepType))
                                    {
                                        continue;
                                    }
                                }
                                else if (CurverItem.XType == AxisType.DisChargeCap)
                                {
                                    if (!StepType.IsDisCharge(splitDataStep.StepType))
                                    {
                                        continue;
                                    }
                                }
                                else if (curveLine.AxisType == AxisType.DChgDqdvRate)
                                {
                                    if (splitDataStep.StepType == StepType.type.MultiCC
                                        || splitDataStep.StepType == StepType.type.MultiCC_DChg)
                                    {
                                        continue;
                                    }
                                }
                                else if (CurverItem.XType == AxisType.Voltage)        //电压为X轴时，充电容量曲线排除放电工步，放电容量曲线排除充电工步
                                {
                                    // With voltage on X, a charge-capacity line drops discharge
                                    // steps and a discharge-capacity line drops charge steps, so
                                    // each capacity is plotted only against its own direction.
                                    if (curveLine.AxisType == AxisType.ChargeCap)
                                    {
                                        if (StepType.IsDisCharge(splitDataStep.StepType))
                                        {
                                            continue;
                                        }
                                    }
                                    else if (curveLine.AxisType == AxisType.DisChargeCap)
                                    {
                                        if (StepType.IsCharge(splitDataStep.StepType))
                                        {
                                            continue;
                                        }
                                    }
                                }


                                //取得处理后的X及Y轴数据
                                List<double> listXTmp;
                                List<double> listYTmp;

                                // Each range is clipped to the data present: count =
                                // min(DataCount, list length − FirstPos). With FirstPos 90,
                                // DataCount 20 and 100 values, count is 10. A FirstPos past the
                                // end gives a negative count, GetRange throws, and the catch below
                                // logs it and moves to the next step.
                                if (curveLine.AxisType == AxisType.DChgDqdvRate)
                                {
                                    int count = Math.Min(splitDataStep.DataCount, xData.ListData.Count - splitDataStep.FirstPos);
                                    List<double> listTime = xData.ListData.GetRange(splitDataStep.FirstPos, count);

                                    count = Math.Min(splitDataStep.DataCount, yData.ListData.Count - splitDataStep.FirstPos);
                                    List<double> listVolt = yData.ListData.GetRange(splitDataStep.FirstPos, count);
                                    List<double> listCur = yData2 != null ? yData2.ListData.GetRange(splitDataStep.FirstPos, count) : null;

                                    // The X segment goes in as the X list, the extra Voltage
                                    // segment as V and the Y segment as Q, so the result's Y
                                    // values are dV/dQ.
                                    FilterDVDQ(listTime, listCur, listVolt, out listXTmp, out listYTmp);
                                }
                                else if (curveLine.AxisType == AxisType.IntreDqdvRate ||
                                    curveLine.AxisType == AxisType.ChgDqdvRate)
                                {
                                    int count = Math.Min(splitDataStep.DataCount, xData.ListData.Count - splitDataStep.FirstPos);
                                    List<double> listVolt = xData.ListData.GetRange(splitDataStep.FirstPos, count);

                                    count = Math.Min(splitDataStep.DataCount, yData.ListData.Count - splitDataStep.FirstPos);
                                    List<double> listCap = yData.ListData.GetRange(splitDataStep.FirstPos, count);
                                    List<double> listWorkCond = yData2 != null ? yData2.ListData.GetRange(splitDataStep.FirstPos, count) : null;
                                    // The step type decides which branch of FilterDQDV runs. A
                                    // step that is neither charge nor discharge returns no X
                                    // points and is then skipped by the empty-result check.
                                    FilterDQDV(listVolt, listWorkCond, listCap, out listXTmp, out listYTmp, splitDataStep.StepType);
                                }
                                else
                                {
                                    int count = Math.Min(splitDataStep.DataCount, xData.ListData.Count - splitDataStep.FirstPos);
                                    listXTmp = xData.ListData.GetRange(splitDataStep.FirstPos, count);

                                    count = Math.Min(splitDataStep.DataCount, yData.ListData.Count - splitDataStep.FirstPos);
                                    listYTmp = yData.ListData.GetRange(splitDataStep.FirstPos, count);
                                }

                                // Steps that produce no points are left out, for example a
                                // one-point step after dQ/dV filtering.
                                if (listXTmp.Count <= 0 || listYTmp.Count <= 0)
                                {
                                    continue;
                                }

                                // GetRange returns new lists, so this in-place overload changes
                                // only these segment copies. X is tested against CurverItem.XType
                                // and Y against the series' own axis type; only Cap and
                                // AuxDataCalCap are shifted, by the step's LastStepCap.
                                AddAccumulationCap(listXTmp, splitDataStep.LastStepCap, CurverItem.XType, bEnableCapAccumulation);
                                AddAccumulationCap(listYTmp, splitDataStep.LastStepCap, yData.Line.AxisType, bEnableCapAccumulation);

                                listXPoint.Add(listXTmp);
                                listYPoint.Add(listYTmp);
                            }
                            catch (Exception ex)
                            {
                                // An exception while handling one step is logged, and the
                                // remaining steps are still processed and drawn.
                                LogFile.LogErr(string.Format("UpdateSingleLine {0}", ex.ToString()));
                            }
                        }

                        // One AddLineItem call per Y line carries all the step segments collected
                        // above.
                        Curve.AddLineItem(CurverItem.YName[yIndex], listXPoint, listYPoint,
                            CurverItem.BackColor, dUnitMag, "", -1, dYRange);
                    }
                }
                else   //当画的是周期或是定时记录设置的曲线
                {
                    // Whole-series path for cycle or time X. On the cycle layer AddAccumulationCap
                    // returns its input list unchanged; for Time or RealTime it rebuilds capacity
                    // series from the splits. FilterByStep then applies the CustomReport step
                    // selection.
                    List<double> listXTmp = AddAccumulationCap(xData.ListData, CurverItem.XType, bCycleLayer,
                        bEnableCapAccumulation, listStepDataSplit);
                    List<double> listYTmp = AddAccumulationCap(yData.ListData, yData.Line.AxisType, bCycleLayer,
                        bEnableCapAccumulation, listStepDataSplit);

                    List<double> listX;
                    List<double> listY;
                    FilterByStep(listXTmp, listYTmp, listStepDataSplit, CurverItem.XType, out listX, out listY);
                    Curve.AddLineItem(CurverItem.YName[yIndex], listX, listY,
                        CurverItem.BackColor, dUnitMag, "", -1, dYRange);
                }
            }
            else if (yData.DicData.Count > 0)//画分布测试数据、电池分档测试限流段数据
            {
                // Each dictionary entry is drawn as its own line under the same YName[yIndex].
                // Entries are drawn only for cycle, Time or RealTime X; with any other X type,
                // dictionary data adds nothing.
                foreach (KeyValuePair<string, List<double>> item in yData.DicData)
                {
                    if (item.Value.Count > 0)
                    {
                        if (bCycleLayer || CurverItem.XType == AxisType.Time || CurverItem.XType == AxisType.RealTime)
                        {
                            List<double> listXTmp = AddAccumulationCap(xData.ListData, CurverItem.XType, bCycleLayer,
                                bEnableCapAccumulation, listStepDataSplit);
                            List<double> listYTmp = AddAccumulationCap(item.Value, yData.Line.AxisType, bCycleLayer,
                                bEnableCapAccumulation, listStepDataSplit);

                            List<double> listX;
                            List<double> listY;
                            FilterByStep(listXTmp, listYTmp, listStepDataSplit, CurverItem.XType, out listX, out listY);
                            Curve.AddLineItem(CurverItem.YName[yIndex], listX, listY,
                                CurverItem.BackColor, dUnitMag, "", -1, dYRange);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 取得循环数据
        /// </summary>
        public List<double> GetCycleDCapData(List<CurveDatas> listCurveData, List<CurveSplit> listStepDataSplit,
            int yIndex, bool bEnableCapAccumulation, out int cycleStart, out int cycleEnd)
        {
            // Both out values stay 0 whenever the method returns null.
            cycleStart = 0;
            cycleEnd = 0;

            // Always works on the cycle layer. X is looked up by CurveParam.XType, but Y is always
            // the DisChargeCap series, whatever the line's own AxisType; only the aux keys are
            // taken from the line.
            bool bCycleLayer = true;
            CurveDatas xData = CurveDatas.LookForLineData(listCurveData, CurveParam.XType, 0, AuxDataType.type.Standard, bCycleLayer, string.Empty);
            if (xData == null) return null;

            CurveLineParam curveLine = CurveParam.ListYLine[yIndex];
            CurveDatas yData = CurveDatas.LookForLineData(listCurveData, AxisType.DisChargeCap, curveLine.AuxKey, curveLine.AuxDataType, bCycleLayer, curveLine.NdfAuxKey);

            if (yData == null) return null;

            // Because bCycleLayer is true, both AddAccumulationCap calls return their input list
            // object unchanged, so the caller receives yData.ListData itself.
            List<double> listXTmp = AddAccumulationCap(xData.ListData, CurverItem.XType, bCycleLayer,
                bEnableCapAccumulation, listStepDataSplit);
            List<double> listYTmp = AddAccumulationCap(yData.ListData, yData.Line.AxisType, bCycleLayer,
                bEnableCapAccumulation, listStepDataSplit);

            // The first and last X values become the cycle range. For X values 3 through 10 the
            // range is 3 and 10, and an empty list gives 0 for both through FirstOrDefault and
            // LastOrDefault.
            cycleStart = Convert.ToInt32(listXTmp.FirstOrDefault());
            cycleEnd = Convert.ToInt32(listXTmp.LastOrDefault());

            return listYTmp;
        }

        /// <summary>
        /// 画单根曲线（循环放电容量）
        /// </summary>
        public void DrawCycleDCapDataSingleLine(List<double> yList, int yIndex, double dYRange, double dUnitMag, int cycleStart)
        {
            // X is rebuilt as consecutive integers from cycleStart, ignoring any gaps in the real
            // cycle numbers. Four Y values with cycleStart 3 are plotted at 3, 4, 5 and 6.
            List<double> listX = new List<double>();

            for (int i = 0; i < yList.Count; i++)
            {
                listX.Add(cycleStart + i);
            }

            Curve.AddLineItem(CurverItem.YName[yIndex], listX, yList,
                        CurverItem.BackColor, dUnitMag, "", -1, dYRange);
        }

        /// <summary>
        /// 对数据进行得步数之类的筛选
        /// </summary>
        private void FilterByStep(List<double> listX, List<double> listY,
            List<CurveSplit> listStepDataSplit, AxisType xType, out List<double> listResultX, out List<double> listResultY)
        {
            // Input lists are returned unchanged when X is CycleID or CapacityCycle, when there is
            // no CustomReport, or when both "all" flags are set. Otherwise new lists are built
            // from the selected splits.
            if (xType == AxisType.CycleID
                || xType == AxisType.CapacityCycle
                || CustomReport == null
                || (CustomReport.AllStepTypeInRecord
                    && CustomReport.AllStepInRecord))
            {
                listResultX = listX;
                listResultY = listY;
                return;
            }

            listResultX = new List<double>();
            listResultY = new List<double>();
            // A split with data is kept if either rule selects it. With AllStepTypeInRecord false,
            // ChgStepTypeInRecord true, AllStepInRecord false and the range 5 to 8, charge step 2
            // is kept by type and rest step 6 by range. When one "all" flag is true, only the
            // other rule can select a split.
            foreach (CurveSplit item in listStepDataSplit)
            {
                if (item.DataCount > 0)
                {
                    bool bIncl = false;
                    if (!CustomReport.AllStepTypeInRecord)
                    {
                        if (StepType.IsCharge(item.StepType) && CustomReport.ChgStepTypeInRecord)
                        {
                            bIncl = true;
                        }
                        else if (StepType.IsDisCharge(item.StepType) && CustomReport.DChgStepTypeInRecord)
                        {
                            bIncl = true;
                        }
                    }
                    if (!CustomReport.AllStepInRecord)
                    {
                        if (item.StepIndex >= CustomReport.StepFromInRecord && item.StepIndex <= CustomReport.StepToInRecord)
                        {
                            bIncl = true;
                        }
                    }

                    // The ranges are clipped to the data present, as in the per-step drawing, so a
                    // split that runs past the end does not make GetRange throw.
                    int count = Math.Min(item.DataCount, Math.Min(listX.Count, listY.Count) - item.FirstPos);
                    if (bIncl && count > 0)
                    {
                        listResultX.AddRange(listX.GetRange(item.FirstPos, count));
                        listResultY.AddRange(listY.GetRange(item.FirstPos, count));
                    }
                }
            }
        }

        /// <summary>
        /// Computes dQ/dV for one step. Anchor j stays put until voltage has moved at least the
        /// interval from it; then X at the anchor and dQ/dV are recorded and the anchor jumps to i.
        /// Near the ends of the voltage span the interval is tripled. Only Y is smoothed at the
        /// end.
        /// </summary>
        public void FilterDQDV(List<double> listX, List<double> listV, List<double> listQ, out List<double> listXResult, out List<double> listYResult, StepType.type stepType)
        {
            listXResult = new List<double>();
            listYResult = new List<double>();

            // A missing voltage list, or fewer than two usable points, gives empty results.
            if (listV == null)
            {
                return;
            }

            int iCount = Math.Min(Math.Min(listV.Count, listQ.Count), listX.Count);
            if (iCount <= 1)
            {
                return;
            }
            List<double> result2X = new List<double>();
            List<double> result2Y = new List<double>();

            // Steps that are neither charge nor discharge fall through both branches and produce
            // no X points.
            if (StepType.IsCharge(stepType))
            {
                // The edge bands are the first and last twentieth of the span between the full
                // list's first and last voltage. For a charge from 3.0 V to 4.0 V, diff is 0.05
                // and the inner window is 3.05 to 3.95 V; with an interval of 0.01, points outside
                // that window need a 0.03 V change.
                double maxV = listV[0];
                double max2V = listV[listV.Count - 1];
                double diffV = (max2V - maxV) / 20.0;

                max2V = max2V - diffV;
                maxV = maxV + diffV;

                int j = 0;
                for (int i = 1; i < iCount; i++)
                {
                    double minDqdvVInterval = CurveParam.DqdvVoltInterval;
                    if (listV[i] < maxV || listV[i] > max2V)
                    {
                        minDqdvVInterval = minDqdvVInterval * 3;
                    }

                    if (listV[i] - listV[j] >= minDqdvVInterval)
                    {
                        // Differences are converted to mAh and volts with
                        // SystemUnit.ToDisplayValue. When dV is zero, nothing is recorded and the
                        // anchor does not move.
                        double dQ = SystemUnit.ToDisplayValue(listQ[i] - listQ[j], Unit.UnitIndex.MilliAH);
                        double dV = SystemUnit.ToDisplayValue(listV[i] - listV[j], Unit.UnitIndex.Volt);
                        if (!dV.IsZero())
                        {
                            result2X.Add(listX[j]);
                            result2Y.Add(dQ / dV);
                            j = i;
                        }
                    }
                }
            }
            else if (StepType.IsDisCharge(stepType))
            {
                // On discharge the voltage falls, so the band edges and the step test are
                // mirrored. Here maxV becomes the upper inner bound and max2V the lower one, and
                // the step test is listV[j] − listV[i].
                double max2V = listV[listV.Count - 1];
                double maxV = listV[0];
                double difV = (maxV - max2V) / 20;

                maxV = maxV - difV;
                max2V = max2V + difV;

                int j = 0;
                for (int i = 1; i < iCount; i++)
                {
                    double maxDqdvVInterval = CurveParam.DqdvVoltInterval;
                    if (listV[i] < max2V || listV[i] > maxV)
                    {
                        maxDqdvVInterval = maxDqdvVInterval * 3;
                    }

                    if (listV[j] - listV[i] >= maxDqdvVInterval)
                    {
                        double dQ = SystemUnit.ToDisplayValue(listQ[i] - listQ[j], Unit.UnitIndex.MilliAH);
                        double dV = SystemUnit.ToDisplayValue(listV[i] - listV[j], Unit.UnitIndex.Volt);

                        if (!dV.IsZero())
                        {
                            result2X.Add(listX[j]);
                            result2Y.Add(dQ / dV);
                            j = i;
                        }
                    }
                }
            }

            listXResult = result2X;
            // Only Y passes through CurveSmooth.QuadraticSmooth7; X keeps the anchor positions.
            listYResult = CurveSmooth.QuadraticSmooth7(result2Y);
        }

        /// <summary>
        /// Computes dV/dQ with no voltage threshold: a point is recorded whenever capacity,
        /// converted with the CAP unit, differs from the anchor. With converted Q 0, 0, 2, 5 and V
        /// 3.0, 3.0, 3.1, 3.2, it records 0.05 at X[0] and about 0.033 at X[2]. No smoothing is
        /// applied.
        /// </summary>
        public void FilterDVDQ(List<double> listX, List<double> listV, List<double> listQ, out List<double> listXResult, out List<double> listYResult)
        {
            listXResult = new List<double>();
            listYResult = new List<double>();

            List<double> result2Y = new List<double>();

            if (listV == null)
            {
                return;
            }

            int j = 0;
            // With fewer than two points the loop does not run and both results are empty.
            int iCount = Math.Min(listX.Count, Math.Min(listV.Count, listQ.Count));
            for (int i = 1; i < iCount; i++)
            {
                double dCAP = SystemUnit.ToDisplayValue(listQ[i] - listQ[j], Unit.UnitIndex.CAP);
                double dVolt = SystemUnit.ToDisplayValue(listV[i] - listV[j], Unit.UnitIndex.Volt);

                if (!dCAP.IsZero())
                {
                    listXResult.Add(listX[j]);
                    result2Y.Add(dVolt / dCAP);
                    j = i;
                }
            }

            listYResult = result2Y;
        }

        /// <summary>
        /// Series-level accumulation applies only to Cap and AuxDataCalCap off the cycle layer,
        /// with accumulation on and at least one split. It builds a new list from each split's
        /// range plus that split's LastStepCap, so points outside every split are dropped. Splits
        /// (0,3,cap 0) and (3,2,cap 10) turn [1,2,3,1,2] into [1,2,3,11,12]. Every other case
        /// returns the input list itself.
        /// </summary>
        public static List<double> AddAccumulationCap(List<double> listValue, AxisType t, bool bCycleLayer,
            bool bEnableCapAccumulation, List<CurveSplit> listStepDataSplit)
        {
            if ((t == AxisType.Cap || t == AxisType.AuxDataCalCap) && !bCycleLayer)
            {
                if (!bEnableCapAccumulation)
                {
                    return listValue;
                }

                if (listStepDataSplit.Count <= 0)
                {
                    return listValue;
                }

                List<double> listResult = new List<double>();

                foreach (CurveSplit item in listStepDataSplit)
                {
                    for (int j = item.FirstPos; j < item.FirstPos + item.DataCount; j++)
                    {
                        // A split that runs past the end of the list stops at the last value
                        // instead of throwing.
                        if (j >= listValue.Count)
                        {
                            break;
                        }
                        listResult.Add(listValue[j] + item.LastStepCap);
                    }
                }

                return listResult;
            }

            return listValue;
        }

        /// <summary>
        /// In-place overload that changes the caller's list. DrawSingleLine passes it the GetRange
        /// copies, so the stored series are not touched.
        /// </summary>
        public static void AddAccumulationCap(List<double> listValue, double dAccumulationCap, AxisType t, bool bEnableCapAccumulation)
        {
            switch (t)
            {
                case AxisType.Cap:
                case AxisType.AuxDataCalCap:
                    {
                        if (!bEnableCapAccumulation)
                        {
                            return;
                        }

                        for (int i = 0; i < listValue.Count; ++i)
                        {
                            listValue[i] += dAccumulationCap;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Single-value form used while copying, one value at a time; it adds the step's
        /// LastStepCap only for Cap and AuxDataCalCap with accumulation on.
        /// </summary>
        public static double AddAccumulationCap(double dValue, AxisType t, CurveSplit step, bool bEnableCapAccumulation)
        {
            switch (t)
            {
                case AxisType.Cap:
                case AxisType.AuxDataCalCap:
                    {
                        if (!bEnableCapAccumulation)
                        {
                            return dValue;
                        }
                        return dValue + step.LastStepCap;
                    }
            }

            return dValue;
        }

        /// <summary>
        /// 复制数据到剪贴板
        /// </summary>
        public void CopyDataToClipboard(BTSData btsData, SysConfigParam sysConfig)
        {
            // Time, RealTime and cycle-number views copy the drawn graph points; every other X
            // type copies raw data rearranged by cycle.
            if (CurveParam.XType == AxisType.Time || CurveParam.XType == AxisType.RealTime || CurveParam.XType == AxisType.CycleID)
            {
                CopyCurveData(btsData);
            }
            else//仅限电化学曲线
            {
                CopyCurveDataByCycle(btsData, sysConfig);
            }
        }

        /// <summary>
        /// 复制曲线数据到剪贴板
        /// </summary>
        private void CopyCurveData(BTSData btsData)
        {
            // Reads the points already in GraphPane.CurveList, so the copy matches what was drawn.
            // The header is the X title with its unit, except for None and the HH:MM:SS units,
            // followed by each line's label and unit.
            StringBuilder sbText = new StringBuilder();

            //确定X轴坐标
            sbText.Append(Common.Nda.Curve.Text(this.CurveParam.XType));
            if (this.Curve.XUnitIndex != Unit.UnitIndex.None
                && this.Curve.XUnitIndex != Unit.UnitIndex.HHMMSS
                && this.Curve.XUnitIndex != Unit.UnitIndex.HHMMSS_2
                )
            {
                sbText.Append("(" + Unit.GetUnit(this.Curve.XUnitIndex) + ")");
            }
            sbText.Append("\t");

            //确定标题 不同轴小数位不同
            foreach (BTSGraph.CurveItem item1 in this.Curve.GraphPane.CurveList)
            {
                LineItem item = item1 as LineItem;
                if (item != null)
                {
                    sbText.Append(item.Label.Text.ToString());
                    if (item.UnitIndex != 0)
                    {
                        sbText.Append("(" + Unit.GetUnit((Unit.UnitIndex)item.UnitIndex) + ")");
                    }
                    sbText.Append("\t");
                }
            }
            sbText.Append("\n");

            //数据部分
            int iIndex = 0;

            // Each pass writes row iIndex. The X cell comes from the first line that still has a
            // point at that index, lines that have run out add an empty cell, and the loop ends
            // once no line has a point at iIndex.
            while (true)
            {
                bool bX = true;	//x轴数据
                bool bFinish = true;	//所有line几已经没有数据了
                foreach (BTSGraph.CurveItem item1 in this.Curve.GraphPane.CurveList)
                {
                    LineItem item = item1 as LineItem;
                    if (item == null)
                    {
                        sbText.Append("\t");
                        continue;
                    }
                    // Lines with IsDrawAllPoints set are read through Points and the indexer;
                    // other lines are read through AllPointX and AllPointY, and only that branch
                    // formats time as HH:MM:SS.
                    if (item.IsDrawAllPoints == true)//整体画法
                    {
                        if (item.Points.Count > iIndex)
                        {
                            bFinish = false;
                            if (bX == true)
                            {
                                // X gets its own cell, as in the AllPoint branch below.
                                sbText.Append(SystemUnit.ToDisplayValueStr(item.Points[iIndex].X, this.Curve.XUnitIndex, 1000, true, 0));
                                sbText.Append("\t");
                                bX = false;
                            }

                            PointPair point = item[iIndex];
                            sbText.Append(FormatCurveData(point.Y, item.YAxisType, (Unit.UnitIndex)item.UnitIndex, btsData));
                        }
                        else
                        {
                            sbText.Append("\t");
                        }
                    }
                    else
                    {
                        if (item.AllPointX.Count > iIndex && item.AllPointY.Count > iIndex)
                        {
                            //Line中点的数量大于Index时
                            bFinish = false;
                            if (bX == true)
                            {
                                //确定x轴	
                                if (this.Curve.XUnitIndex == Unit.UnitIndex.HHMMSS || this.Curve.XUnitIndex == Unit.UnitIndex.HHMMSS_2)
                                {
                                    // X is read as milliseconds: 3,723,000 gives 1 h, 2 min and 3
                                    // s, written "01:02:03". Hours are not wrapped at 24.
                                    int iH = (int)(item.AllPointX[iIndex] / 1000.0 / 60 / 60);
                                    int iM = (int)(item.AllPointX[iIndex] / 1000.0 / 60 % 60);
                                    int iS = (int)(item.AllPointX[iIndex] / 1000.0 % 60);
                                    string str = string.Format("{0:D2}:{1:D2}:{2:D2}", iH, iM, iS);
                                    sbText.Append(str);
                                    sbText.Append("\t");
                                }
                                else
                                {
                                    sbText.Append(SystemUnit.ToDisplayValueStr(item.AllPointX[iIndex], this.Curve.XUnitIndex, 1000, true, 0));
                                    sbText.Append("\t");
                                }
                                bX = false;
                            }

                            //确定y轴
                            sbText.Append(FormatCurveData(item.AllPointY[iIndex], item.YAxisType, (Unit.UnitIndex)item.UnitIndex, btsData));
                        }
                        else
                        {
                            sbText.Append("\t");
                        }
                    }
                }
                if (bFinish == true)
                {
                    break;
                }
                iIndex++;
                sbText.Append("\n");
            }

            Clipboard.SetText(sbText.ToString());
        }

        /// <summary>
        /// 依照数据ID单位换算
        /// </summary>
        private string FormatCurveData(double dValue, string strAxisType, Unit.UnitIndex u, BTSData btsData)
        {
            // Divides the value by the X scale's UnitMag, or by the UnitMag of the Y scale named
            // by strAxisType, falling back to 1 when that scale is missing. It then picks decimals
            // with Unit.GetRadio from the channel's ChgParalRange, or 1000 with no channel, using
            // at least 4. Every result ends in a tab.
            double dbUnitMag = 1.0; //换算倍数

            //取得显示倍数
            if (strAxisType.ToUpper() == "X")
            {
                dbUnitMag = this.Curve.UnitMag;
            }
            else
            {
                Scale scaleCurrent = this.Curve.GetYScale(strAxisType);
                if (scaleCurrent != null)
                {
                    dbUnitMag = scaleCurrent.UnitMag;
                }
            }

            //4个字段用来满足根据电压电流范围不一致保留的小数位数不一样
            double dbFormatValue = dValue / dbUnitMag;

            float fVRange = 1000;
            Common.Channel chl = btsData.GetChl();
            if (chl != null)
            {
                fVRange = chl.ChgParalRange;
            }

            // For example, 1234.5678 with UnitMag 1000 and a ratio of 2 is raised to 4 decimals
            // and written as "1.2346" plus a tab.
            int iRadio = Unit.GetRadio(u, fVRange);
            if (iRadio < 4)
            {
                iRadio = 4;
            }
            return string.Format("{0}\t", dbFormatValue.ToString("f" + iRadio.ToString()));
        }

        /// <summary>
        /// 依循环复制曲线数据，用在复制电化学的曲线数据到剪贴板中
        /// </summary>
        private void CopyCurveDataByCycle(BTSData btsData, SysConfigParam sysConfig)
        {
            // One X column plus one column per Y line, and one more for each dQ/dV-type line other
            // than the first, because those lines carry their own X column. For lines [Voltage,
            // ChgDqdvRate] that gives 2 + 1 + 1 = 4 columns per cycle.
            int iColCount = this.CurveParam.ListYLine.Count + 1;

            for (int i = 0; i < this.CurveParam.ListYLine.Count; ++i)
            {
                if (this.CurveParam.ListYLine[i].AxisType == AxisType.IntreDqdvRate
                    || this.CurveParam.ListYLine[i].AxisType == AxisType.ChgDqdvRate
                    || this.CurveParam.ListYLine[i].AxisType == AxisType.DChgDqdvRate)
                {
                    if (i != 0)
                    {
                        iColCount++;
                    }
                }
            }

            StringBuilder sbText = new StringBuilder();

            //标题行，每列标题是循环号
            foreach (CycleParam cycle in btsData.CycleList)
            {
                // Each cycle takes a block of iColCount columns; its header cell is the cycle
                // number formatted with Resource1.cycleNo.
                sbText.AppendFormat(Resource1.cycleNo, cycle.CycleID);
                for (int i = 0; i < iColCount; ++i)
                {
                    sbText.Append("\t");
                }
            }
            sbText.Append("\n");

            // Splits are keyed by StepIndex; if two splits share an index, the later one wins.
            Dictionary<int, CurveSplit> dicSplitStep = new Dictionary<int, CurveSplit>();
            foreach (CurveSplit item in btsData.ListStepDataSplit)
            {
                dicSplitStep[item.StepIndex] = item;
            }

            //分两步，第一步，循环数组，每个成员数组代表一个循环的数据，数组的每个成员为字符串，代表一行的数据，用特殊字符隔开
            //第二步，从工步获取开始和结束索引计数取得曲线数据，并链接成字符串保存到中间数组，当第一步完成后，再合并行
            List<List<string>> listDataEveryCycle = new List<List<string>>();

            //取得曲线X和Y轴数据，如果下一工步不属于同一形式，在数据中间插一行特殊标志
            foreach (CycleParam cycle in btsData.CycleList)
            {
                // This second header line repeats, for each cycle, the X title and every line
                // label. Index j is used on both CurveList and ListYLine, so CurveList must hold
                // one entry per Y line in the same order.
                sbText.Append(Common.Nda.Curve.Text(this.CurveParam.XType));
                if (this.Curve.XUnitIndex != Unit.UnitIndex.None && this.Curve.XUnitIndex != Unit.UnitIndex.HHMMSS
                    && this.Curve.XUnitIndex != Unit.UnitIndex.HHMMSS_2)
                {
                    sbText.Append("(" + Unit.GetUnit(this.Curve.XUnitIndex) + ")");
                }
                sbText.Append("\t");

                //插入标题
                for (int j = 0; j < this.Curve.GraphPane.CurveList.Count; ++j)
                {
                    BTSGraph.CurveItem item = this.Curve.GraphPane.CurveList[j];
                    LineItem item2 = item as LineItem;
                    if (item2 != null)
                    {
                        if (this.CurveParam.ListYLine[j].AxisType == AxisType.IntreDqdvRate
                            || this.CurveParam.ListYLine[j].AxisType == AxisType.ChgDqdvRate
                            || this.CurveParam.ListYLine[j].AxisType == AxisType.DChgDqdvRate)
                        {
                            if (j != 0)
                            {
                                sbText.Append(Common.Nda.Curve.Text(this.CurveParam.XType));
                                if (this.Curve.XUnitIndex != Unit.UnitIndex.None && this.Curve.XUnitIndex != Unit.UnitIndex.HHMMSS
                                    && this.Curve.XUnitIndex != Unit.UnitIndex.HHMMSS_2)
                                {
                                    sbText.Append("(" + Unit.GetUnit(this.Curve.XUnitIndex) + ")");
                                }
                                sbText.Append("\t");
                            }
                        }

                        sbText.Append(item.Label.Text.ToString());
                        if (item2.UnitIndex != 0)
                        {
                            sbText.Append("(" + Unit.GetUnit((Unit.UnitIndex)item2.UnitIndex) + ")");
                        }
                        sbText.Append("\t");
                    }
                }

                List<string> listCurveData = new List<string>();

                StepParam lastStep = null;

                // Only steps other than RecordData and Lazy that have a split are written.
                foreach (StepParam step in cycle.ListStep)
                {
                    if (step.StepTypee != StepType.type.RecordData
                        && step.StepTypee != StepType.type.Lazy
                        && dicSplitStep.ContainsKey(step.StepIndex))
                    {
                        // A row of iColCount tabs separates two written steps when the charge
                        // direction changes between them or either step is a special step.
                        if (lastStep != null)
                        {
                            if (StepType.IsChargeChange(step.StepTypee, lastStep.StepTypee)
                                || StepType.IsSpecialStep(step.StepTypee) || StepType.IsSpecialStep(lastStep.StepTypee))
                            {
                                string sz = string.Empty;
                                for (int i = 0; i < iColCount; ++i)
                                {
                                    sz += "\t";
                                }
                                listCurveData.Add(sz);
                            }
                        }

                        // The X series is taken from the step level, not the cycle level, and the
                        // same lookup repeats for every step.
                        CurveDatas xData = CurveDatas.LookForLineData(btsData.ListCurveData, this.CurveParam.XType, 0, AuxDataType.type.Standard, false, string.Empty);
                        // A series that is not loaded, or holds no points, is left out, as the
                        // drawing leaves it out.
                        if (xData == null || xData.ListData.Count <= 0)
                        {
                            continue;
                        }
                        CurveSplit stepSplit = dicSplitStep[step.StepIndex];

                        int count = Math.Min(stepSplit.DataCount, xData.ListData.Count - stepSplit.FirstPos);
                        List<double> listXTmp = xData.ListData.GetRange(stepSplit.FirstPos, count);

                        List<System.Tuple<CurveDatas, Unit.UnitIndex, string, List<double>>> listYTmp = new List<Tuple<CurveDatas, Unit.UnitIndex, string, List<double>>>();

                        // A Y line whose series is missing or empty adds no cells for this step.
                        for (int i = 0; i < this.CurveParam.ListYLine.Count; i++)
                        {
                            AxisType axisType = this.CurveParam.ListYLine[i].AxisType;
                            long parameterAux = this.CurveParam.ListYLine[i].AuxKey;
                            AuxDataType.type typeAux = this.CurveParam.ListYLine[i].AuxDataType;
                            string ndfAuxKey = this.CurveParam.ListYLine[i].NdfAuxKey;

                            Unit.UnitIndex u = this.CurverItem.YName[i].UnitIndex;
                            CurveDatas yData = CurveDatas.LookForLineData(btsData.ListCurveData, axisType, parameterAux, typeAux, false, ndfAuxKey);
                            if (yData == null || yData.ListData.Count <= 0)
                            {
                                continue;
                            }
                            CurveDatas yData2 = null;

                            if (this.CurveParam.ListYLine[i].AxisType == AxisType.IntreDqdvRate
                                || this.CurveParam.ListYLine[i].AxisType == AxisType.ChgDqdvRate
                                || this.CurveParam.ListYLine[i].AxisType == AxisType.DChgDqdvRate)
                            {
                                yData2 = CurveDatas.LookForLineData(btsData.ListCurveData, AxisType.Voltage, parameterAux, typeAux, false, ndfAuxKey);
                            }

                            count = Math.Min(stepSplit.DataCount, yData.ListData.Count - stepSplit.FirstPos);
                            List<double> listYTmpSingle = yData.ListData.GetRange(stepSplit.FirstPos, count);

                            if (this.CurveParam.ListYLine[i].AxisType == AxisType.IntreDqdvRate
                                || this.CurveParam.ListYLine[i].AxisType == AxisType.ChgDqdvRate)
                            {
                                List<double> listWorkCond = null;
                                if (yData2 != null)
                                {
                                    listWorkCond = yData2.ListData.GetRange(stepSplit.FirstPos, count);
                                }
                                List<double> listXTmp1, listYTmp1;
                                FilterDQDV(listXTmp, listWorkCond, listYTmpSingle, out listXTmp1, out listYTmp1, step.StepTypee);

                                listYTmp.Add(new Tuple<CurveDatas, Unit.UnitIndex, string, List<double>>(xData, this.CurverItem.UnitIndex, "X", listXTmp1));
                                listYTmp.Add(new Tuple<CurveDatas, Unit.UnitIndex, string, List<double>>(yData, u, this.CurveParam.ListYLine[i].YAxisType.ToString(), listYTmp1));
                            }
                            else if (this.CurveParam.ListYLine[i].AxisType == AxisType.DChgDqdvRate)
                            {
                                List<double> listWorkCond = null;
                                if (yData2 != null)
                                {
                                    listWorkCond = yData2.ListData.GetRange(stepSplit.FirstPos, count);
                                }
                                List<double> listXTmp1, listYTmp1;
                                FilterDVDQ(listXTmp, listWorkCond, listYTmpSingle, out listXTmp1, out listYTmp1);

                                listYTmp.Add(new Tuple<CurveDatas, Unit.UnitIndex, string, List<double>>(xData, this.CurverItem.UnitIndex, "X", listXTmp1));
                                listYTmp.Add(new Tuple<CurveDatas, Unit.UnitIndex, string, List<double>>(yData, u, this.CurveParam.ListYLine[i].YAxisType.ToString(), listYTmp1));
                            }
                            else
                            {
                                if (i == 0)
                                {
                                    listYTmp.Add(new Tuple<CurveDatas, Unit.UnitIndex, string, List<double>>(xData, this.CurverItem.UnitIndex, "X", listXTmp));
                                }
                                listYTmp.Add(new Tuple<CurveDatas, Unit.UnitIndex, string, List<double>>(yData, u, this.CurveParam.ListYLine[i].YAxisType.ToString(), listYTmpSingle));
                            }
                        }

                        // The step writes as many rows as its longest column; shorter columns fill
                        // the remaining rows with a lone tab.
                        int iMaxCount = 0;
                        for (int i = 0; i < listYTmp.Count; ++i)
                        {
                            if (listYTmp[i].Item4.Count() > iMaxCount)
                            {
                                iMaxCount = listYTmp[i].Item4.Count();
                            }
                        }

                        for (int i = 0; i < iMaxCount; ++i)
                        {
                            string sz = string.Empty;
                            foreach (var item in listYTmp)
                            {
                                if (item.Item4.Count() > i)
                                {
                                    // Accumulation follows each column's series axis type, so X
                                    // columns use the X series' type. Item3 ("X" or the Y axis
                                    // name) selects the scale used to format the value.
                                    double dValue = AddAccumulationCap(item.Item4[i], item.Item1.Line.AxisType, stepSplit, sysConfig.SysDA.EnableCapAccumulation);
                                    sz += FormatCurveData(dValue, item.Item3, item.Item2, btsData);
                                }
                                else
                                {
                                    sz += "\t";
                                }
                            }
                            listCurveData.Add(sz);
                        }

                        // lastStep advances only over written steps, so the separator test
                        // compares neighbours in the output.
                        lastStep = step;
                    }
                }

                listDataEveryCycle.Add(listCurveData);
            }
            sbText.Append("\n");

            string szEmptyLine = string.Empty;
            for (int i = 0; i < iColCount; ++i)
            {
                szEmptyLine += "\t";
            }

            // Cycles are merged side by side, with the row count set by the longest cycle. If
            // cycle 1 has 5 rows and cycle 2 has 3, rows 4 and 5 get szEmptyLine in cycle 2's
            // block.
            int iRowCount = 0;
            foreach (List<string> cycle in listDataEveryCycle)
            {
                if (cycle.Count > iRowCount)
                {
                    iRowCount = cycle.Count;
                }
            }

            for (int i = 0; i < iRowCount; ++i)
            {
                for (int j = 0; j < listDataEveryCycle.Count; ++j)
                {
                    List<string> cycle = listDataEveryCycle[j];
                    if (cycle.Count > i)
                    {
                        sbText.Append(cycle[i]);
                    }
                    else
                    {
                        sbText.Append(szEmptyLine);
                    }
                }
                sbText.Append("\n");
            }

            Clipboard.SetText(sbText.ToString());
        }

        /// <summary>
        /// Meant to be called after lines are added; in order, it updates the axes, resizes the
        /// master pane and requests a repaint.
        /// </summary>
        public void CurveDrawing()
        {
            this.Curve.BTSGraphControl.AxisChange();
            this.Curve.BTSGraphControl.ResizeMasterPane();
            Curve.BTSGraphControl.Invalidate();
        }

        /// <summary>
        /// 更新table对应的轴的换算格式
        /// </summary>
        public void UpdateUnit(BTSData btsData, SysConfigParam sysConfig)
        {
            //检查X轴单位
            this.Curve.XUnitIndex = sysConfig.SysUnit.GetUnitIndex(Common.Nda.Curve.UnitType(this.CurveParam.XType,
                btsData.GetRateType(btsData.GetStep())));
            // The X unit comes from the system units and the rate type of the current step. Its
            // scale factor, from GetUnitMag, is written both to Curve.UnitMag and to the X axis
            // scale.
            this.Curve.UnitMag = GetUnitMag(this.Curve.XUnitIndex, btsData, AuxDataType.type.Standard);

            string s2 = Unit.GetUnit(this.Curve.XUnitIndex);
            // The unit suffix is left off when the unit text is blank, when it is an HH:MM:SS
            // form, or when it is None.
            if (!string.IsNullOrWhiteSpace(s2)
                && this.Curve.XUnitIndex != Unit.UnitIndex.HHMMSS
                && this.Curve.XUnitIndex != Unit.UnitIndex.HHMMSS_2
                && this.Curve.XUnitIndex != Unit.UnitIndex.None)
            {
                this.Curve.GraphPane.XAxis.Title.Text = this.CurverItem.XName + "(" + s2 + ")";
            }
            else
            {
                this.Curve.GraphPane.XAxis.Title.Text = this.CurverItem.XName;
            }
            this.Curve.GraphPane.XAxis.Scale.UnitMag = GetUnitMag(this.Curve.XUnitIndex, btsData, AuxDataType.type.Standard);

            //更新Y轴单位,需要按顺序找到指定的Y轴，修改它的单位
            for (int i = 0; i < Math.Min(this.CurveParam.ListYLine.Count, this.CurverItem.YName.Count); i++)
            {
                if (this.CurveParam.ListYLine[i].AxisType == AxisType.AuxData)
                {
                    if (this.CurveParam.ListYLine[i].AuxDataType == AuxDataType.type.Ndf)
                    {
                        this.CurverItem.YName[i].UnitIndex = sysConfig.SysUnit.GetUnitIndex(Unit.GetUnitType(this.CurverItem.YName[i].NdfAuxUnitIndex));
                    }
                    else
                    {
                        this.CurverItem.YName[i].UnitIndex = sysConfig.SysUnit.GetUnitIndex(AuxDataType.UnitType(this.CurveParam.ListYLine[i].AuxDataType));
                    }
                }
                else
                {
                    this.CurverItem.YName[i].UnitIndex = sysConfig.SysUnit.GetUnitIndex(Common.Nda.Curve.UnitType(this.CurveParam.ListYLine[i].AxisType,
                        btsData.GetRateType(btsData.GetStep())));
                }
                List<BTSGraph.CurveItem> yAr = this.Curve.LookForCurver(this.CurverItem.YName[i].YAxisType, this.CurverItem.YName[i].YLabel);

                double dbUnitMag = GetUnitMag(this.CurverItem.YName[i].UnitIndex, btsData, this.CurverItem.YName[i].AuxDataType);
                foreach (BTSGraph.CurveItem item in yAr)
                {
                    BTSGraph.Axis ya = item.GetYAxis(this.Curve.GraphPane);
                    if (ya != null)
                    {
                        ya.Title.Text = this.CurverItem.YName[i].YTextWithUnit();
                        ya.Scale.UnitMag = dbUnitMag;
                    }
                }
            }
        }

        /// <summary>
        /// 取得曲线单位换率的倍数
        /// </summary>
        private double GetUnitMag(Unit.UnitIndex u, BTSData btsData, AuxDataType.type t)
        {
            // The factor depends on the battery mass of the current step, the unit and the aux
            // data type.
            return Common.Nda.Curve.GetRateScale(btsData.GetBatteryMass(btsData.GetStep()), u, t);
        }

        /// <summary>
        /// 每次更改曲线时调用，它能更换单位和倍数
        /// 取得曲线单位换率的倍数
        /// </summary>
        public void UpdateSignalCurveUnit(BTSData btsData)
        {
            // Refreshes signal names and units for Y lines whose parameter number falls in a
            // signal range. Numbers 100001 to 399998 are read from btsData.Ndc, numbers 400001 to
            // 499997 from the file's DfParam when Is9s is true, and all others are skipped. A
            // change rewrites the primary YAxis title, whichever axis the line uses.
            bool bUpdate = false;

            for (int i = 0; i < Math.Min(this.CurveParam.ListYLine.Count, this.CurverItem.YName.Count); i++)
            {
                CurverLineItem curveLine = this.CurverItem.YName[i];
                string sUnit = string.Empty;
                string sName = string.Empty;
                if ((int)curveLine.ParamType > 100000 && (int)curveLine.ParamType < 399999)
                {
                    if (btsData.Ndc == null)
                    {
                        continue;
                    }

                    sUnit = btsData.Ndc.GetSignalUnit(curveLine.ParamType);
                    sName = btsData.Ndc.GetSignalName(curveLine.ParamType);
                }
                else if ((int)curveLine.ParamType > 400000 && (int)curveLine.ParamType < 499998
                    && btsData.File.Is9s())
                {
                    DfParam param = btsData.File.GetDfParam(curveLine.ParamType);
                    if (param == null)
                    {
                        continue;
                    }
                    sUnit = param.UnitText;
                    sName = param.TypeName;
                }
                else
                {
                    continue;
                }

                if (!curveLine.SignalUnit.Equals(sUnit) || !curveLine.SignalName.Equals(sName))
                {
                    curveLine.SignalUnit = sUnit;
                    curveLine.SignalName = sName;
                    if (Curve.GraphPane != null && Curve.GraphPane.YAxis != null)
                    {
                        Curve.GraphPane.YAxis.Title.Text = curveLine.YTextWithUnit();
                    }
                    bUpdate = true;
                }
            }

            // The tab and panel names are rebuilt once, and only if some line changed.
            if (bUpdate)
            {
                RefreshSuperTabItem();
                RefreshSuperTabControlPanel();
            }
        }

        /// <summary>
        /// Same range rules as UpdateSignalCurveUnit, applied to the stored CurveParam lines by
        /// AxisType with no graph changes. bUpdate is only ever set to true, so the caller must
        /// start it at false. An exception is logged and swallowed, keeping any updates already
        /// made.
        /// </summary>
        public static void UpdateListCurveSignalUnit(List<CurveParam> ListCurve, ref bool bUpdate, BTSData btsData)
        {
            try
            {
                if (ListCurve == null)
                {
                    return;
                }

                foreach (CurveParam curveParam in ListCurve)
                {
                    foreach (CurveLineParam curveLine in curveParam.ListYLine)
                    {
                        string sUnit = string.Empty;
                        string sName = string.Empty;
                        if ((int)curveLine.AxisType > 100000 && (int)curveLine.AxisType < 399999)
                        {
                            if (btsData.Ndc == null)
                            {
                                continue;
                            }

                            sUnit = btsData.Ndc.GetSignalUnit(curveLine.AxisType);
                            sName = btsData.Ndc.GetSignalName(curveLine.AxisType);
                        }
                        else if ((int)curveLine.AxisType > 400000 && (int)curveLine.AxisType < 499998
                            && btsData.File.Is9s())
                        {
                            DfParam param = btsData.File.GetDfParam(curveLine.AxisType);
                            if (param == null)
                            {
                                continue;
                            }
                            sUnit = param.UnitText;
                            sName = param.TypeName;
                        }
                        else
                        {
                            continue;
                        }

                        if (!curveLine.SignalUnit.Equals(sUnit) || !curveLine.SignalName.Equals(sName))
                        {
                            curveLine.SignalUnit = sUnit;
                            curveLine.SignalName = sName;
                            bUpdate = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }
    }
}
