/*
 * Prepares data for formation report charts. Run computes cycle statistics for the test's step and
 * channel and defines two curves in _listCurve: total time against voltage and current, and
 * capacity against voltage. It then gathers the distinct series those curves need and loads their
 * detail data into _listCurveData, from the first cycle's start record to the last cycle's end
 * record. Derived reports create chart controls with InitCurve and draw each Y line with
 * UpdateSingleLine. UpdateSingleLine splits the loaded data per step and applies a unit scale from
 * GetUnitMag, plus a channel range for current or voltage.
 */
using Common;
using static Common.Nda.Curve;
using Common.Ndc;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BTSDALib.Export
{
    public class ExportFormationBase : ReportBase
    {
        protected List<CurveDatas> _listCurveData = new List<CurveDatas>();
        protected List<CurveParam> _listCurve = new List<CurveParam>();        
        /// <summary>
        /// The first and last cycles' sequence ids bound the range of detail data that Run loads.
        /// </summary>
        protected List<CycleParam> _listCycle;

        public override void Run(SysConfigParam sysConfig, Common.Nda.IBTSFile file, string strProductVersion, ITestInfo testInfo, IProgress progress)
        {
            base.Run(sysConfig, file, strProductVersion, testInfo, progress);
            SysCycleMode m = _sysDA.GetCycleMode(_testInfo.GetChl(), _testInfo.GetNdaxConfig());
            NdcFile.CycleStatisticsCnd cnd = new NdcFile.CycleStatisticsCnd();
            cnd.Aux = false;
            cnd.CycleMode = m;
            cnd.SysDa = _sysDA;
            cnd.Step = _testInfo.GetStep();
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                cnd.VoltRange = chl.VoltRange;
                cnd.CurrRange = chl.ChgParalRange;
            }
            _listCycle = _file.CycleStatisticsEx(cnd);
            // Has to run before GetAllLineDataType, which builds its series list from _listCurve.
            InitCurveParam();
            List<Common.Nda.Curve.CurveDatas> lineDataType = GetAllLineDataType();
            CurveDatas lineData = new CurveDatas(new CurveLineParam() { AxisType = AxisType.RecordIndex });
            lineDataType.Insert(0, lineData);
            // With no cycles, no detail data is loaded and the series in _listCurveData stay
            // empty.
            if (_listCycle.Count > 0)
            {
                using (FuncTime f = new FuncTime("获取曲线数据", 100, true))
                {
                    // Both file kinds get the same series list and sequence range. NdaFile is also
                    // given LastStepTotalTime from the first cycle's first step, where NdcFile
                    // gets 0.
                    if (_file is Common.Ndc.NdcFile)
                    {
                        ((Common.Ndc.NdcFile)_file).GetCurveDetailDataEx(lineDataType, _listCycle[0].StartSeqID, _listCycle[_listCycle.Count - 1].EndSeqID, 0);
                    }
                    else if (_file is Common.Nda.NdaFile)
                    {
                        ((Common.Nda.NdaFile)_file).GetCurveDetailDataEx(lineDataType, _listCycle[0].StartSeqID, _listCycle[_listCycle.Count - 1].EndSeqID, _listCycle[0].ListStep[0].LastStepTotalTime);
                    }
                }
            }
            _listCurveData = lineDataType;
        }
        /// <summary>
        /// Curve one plots voltage on Y1 and current on Y2 against total time. Curve two plots
        /// voltage on Y1 against capacity. Each call appends both curves to _listCurve.
        /// </summary>
        protected void InitCurveParam()
        {
            CurveParam item = new CurveParam();
            item.XType = AxisType.TotalTime;
            CurveLineParam lineParam = new CurveLineParam();
            lineParam.AxisType = AxisType.Voltage;
            lineParam.Color = System.Drawing.Color.Red;
            lineParam.YAxisType = YAxisType.Y1;
            item.ListYLine.Add(lineParam);
            lineParam = new CurveLineParam();
            lineParam.AxisType = AxisType.Current;
            lineParam.Color = System.Drawing.Color.Blue;
            lineParam.YAxisType = YAxisType.Y2;

            item.ListYLine.Add(lineParam);
            _listCurve.Add(item);
            item = new CurveParam();
            item.XType = AxisType.Capacity;
            lineParam = new CurveLineParam();
            lineParam.AxisType = AxisType.Voltage;
            lineParam.Color = System.Drawing.Color.Red;
            lineParam.YAxisType = YAxisType.Y1;
            item.ListYLine.Add(lineParam);
            _listCurve.Add(item);
        }
        /// <summary>
        /// Builds the list of series that all curves need: RecordIndex first, then each curve's X
        /// type and Y lines. Any entry that LookForLineData already finds by type and aux keys is
        /// skipped. Curves whose X axis is CycleNO contribute nothing, not even their Y lines.
        /// </summary>
        protected List<Common.Nda.Curve.CurveDatas> GetAllLineDataType()
        {
            List<Common.Nda.Curve.CurveDatas> lineDataType = new List<Common.Nda.Curve.CurveDatas>();
            CurveDatas lineData = new CurveDatas(new CurveLineParam() { AxisType = AxisType.RecordIndex });
            lineDataType.Add(lineData);
            foreach (CurveParam item in _listCurve)
            {
                if (item.XType != AxisType.CycleNO)
                {
                    if (CurveDatas.LookForLineData(lineDataType, item.XType, 0, Common.AuxDataType.type.UNKNOWN, false, string.Empty) == null)
                    {
                        CurveLineParam v = new CurveLineParam();
                        v.AxisType = item.XType;
                        lineDataType.Add(new CurveDatas(v.Clone()));
                    }
                    foreach (CurveLineParam lineData1 in item.ListYLine)
                    {
                        if (CurveDatas.LookForLineData(lineDataType, lineData1.AxisType, lineData1.AuxKey, lineData1.AuxDataType, false, lineData1.NdfAuxKey) == null)
                        {
                            lineDataType.Add(new CurveDatas(lineData1.Clone()));
                        }
                    }
                }
            }
            return lineDataType;
        }
        protected void UpdateSingleLine(CurveDisplay curve, int yIndex)
        {
            // Re-splits the loaded data per step into _listStepDataSplit before each line is
            // drawn.
            CurveSplit.SplitStepData(_listCycle, _listCurveData, _listStepDataSplit);
            double unitMag = GetUnitMag(curve.CurverItem.YName[yIndex].UnitIndex);
            // double.MinValue stays as the radix for Y types other than current and voltage, and
            // for those two when the test has no channel.
            double radix = double.MinValue;
            Common.Unit.type type = Common.Unit.GetUnitType(curve.CurverItem.YName[yIndex].UnitIndex);
            if (curve.CurverItem.YName[yIndex].ParamType == AxisType.Dcir)
            {
                // DCIR lines use 1 / Q0 from the curve parameters in place of the unit scale.
                unitMag = 1 / curve.CurveParam.Q0;
            }
            else if (type == Common.Unit.type.CURRENT)
            {
                Common.Channel chl = _testInfo.GetChl();
                if (chl != null)
                {
                    // The charge parallel range is read as mA and converted to base units. Voltage
                    // below does the same with VoltRange read as V.
                    radix = SystemUnit.ToBaseValue(chl.ChgParalRange, Common.Unit.UnitIndex.mA);
                }
            }
            else if (type == Unit.type.VOLTAGE)
            {
                Common.Channel chl = _testInfo.GetChl();
                if (chl != null)
                {
                    radix = SystemUnit.ToBaseValue((float)chl.VoltRange, Common.Unit.UnitIndex.V);
                }
            }
            curve.DrawSingleLine(_listCurveData,_listStepDataSplit, yIndex, radix, unitMag, _sysDA.EnableCapAccumulation);
        }
        /// <summary>
        /// Creates the chart item and its control, sized nWidth by nHeight and docked to fill its
        /// parent. The control has no border, no user resizing, no label title and no tips, a white
        /// background, and clicks that bubble.
        /// </summary>
        protected void InitCurve(CurveParam item, int nWidth, int nHeight, out global::Curve.CurverItem curverItem, out global::Curve.MultiYDemo curve)
        {
            curverItem = new global::Curve.CurverItem(item, _sysUnit, _rateType);
            curve = new global::Curve.MultiYDemo(curverItem, "", false);
            curve.BTSGraphControl.Dock = System.Windows.Forms.DockStyle.Fill;
            curve.BTSGraphControl.Width = nWidth;
            curve.BTSGraphControl.Height = nHeight;
            curve.BTSGraphControl.IsDrawBorder = false;
            curve.BTSGraphControl.AllowUserResize = false;
            curve.IsShowLabelTitle = false;
            curve.IsCheckModule = false;
            curve.IsShowLabelTitle = false;
            curve.ClickMode = global::Curve.MultiYDemo.enumClickMode.BUBBLING;
            curve.TipMode = global::Curve.MultiYDemo.enumTipMode.NONE;
            curve.BTSGraphControl.BackColor = System.Drawing.Color.White;
        }
        /// <summary>
        /// Scale for a Y unit: 1 for unitless types, otherwise Unit.GetScale. Specific capacity and
        /// specific energy are also multiplied by the battery mass in grams. The mass string is
        /// parsed as a base-unit value. When it is blank, the base value of 1 mg is used, which is
        /// 0.001 g, so mag = scale × 0.001.
        /// </summary>
        protected double GetUnitMag(Common.Unit.UnitIndex u)
        {
            Common.Unit.type type = Common.Unit.GetUnitType(u);
            if (type == Common.Unit.type.NULL)
            {
                return 1;
            }
            double mag = Common.Unit.GetScale(u);
            if (type == Common.Unit.type.SPECIFIC_CAPACITY || type == Common.Unit.type.SPECIFIC_ENERGY)
            {
                double mass = SystemUnit.ToBaseValue(1f, Common.Unit.UnitIndex.mg);
                Common.Step step = _testInfo.GetStep();
                string strMass = _testInfo.GetBatteryMass(step);
                if (!string.IsNullOrWhiteSpace(strMass))
                {
                    // double.Parse throws on a mass string that is not numeric. That exception is
                    // not caught here.
                    mass = double.Parse(strMass);
                }
                mag *= SystemUnit.ToDisplayValue(mass, Common.Unit.UnitIndex.g);
            }
            return mag;
        }
    }
}
