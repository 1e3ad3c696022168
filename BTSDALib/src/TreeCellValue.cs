/*
 * Holds the state of one cell in a tree grid whose rows are cycles, steps or data records, and
 * fills in the cell's text. Instances carry the grid position, the tree level, the display text,
 * the expand flags and the horizontal layout, from which ExpandLeft and ExpandRect place the
 * expand icon. CellValueNeed picks one of three static fillers by the row's type; each one sets
 * Level and writes Value from btsData and the unit settings in sysConfig. The data-row filler
 * moves the file's read position to the row's sequence ID before reading, and it can change or
 * remove rows in btsData.TreeGridRows when that record cannot be read.
 */
using System;
using Common;
using BTSDALib.DCIR;
using Common.Ndc;
using Common.Nda;
using Common.Ndf;

namespace BTSDALib
{
    /// <summary>
    /// Tree表格行列对应的值类
    /// </summary>
    public class TreeCellValue
    {
        /// <summary>
        /// 行
        /// </summary>
        private int _row = -1;
        /// <summary>
        /// 行
        /// </summary>
        public int Row
        {
            get
            {
                return _row;
            }
            set
            {
                _row = value;
            }
        }

        /// <summary>
        /// Starts at -1, which is outside every valid column index, until the grid assigns a
        /// column.
        /// </summary>
        private int _col = -1;
        /// <summary>
        /// 列
        /// </summary>
        public int Col
        {
            get
            {
                return _col;
            }
            set
            {
                _col = value;
            }
        }

        /// <summary>
        /// Defaults to 0. The fillers set 1 for cycle rows, 2 for step rows and 3 for data rows.
        /// ExpandLeft treats any value below 1 as 1.
        /// </summary>
        private int _level;
        /// <summary>
        /// 层级 1：循环 2：工步 3：数据
        /// </summary>
        public int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }

        /// <summary>
        /// Starts empty, and ToString returns it unchanged. A cell shows nothing until one of the
        /// fillers writes text here, and a filler that exits early leaves the earlier text in
        /// place.
        /// </summary>
        private string _value = string.Empty;
        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        private bool _isEnableExpand;
        /// <summary>
        /// 是否使能扩展按钮绘制
        /// </summary>
        public bool IsEnableExpand
        {
            get
            {
                return _isEnableExpand;
            }
            set
            {
                _isEnableExpand = value;
            }
        }

        private bool _isExpanded;
        /// <summary>
        /// 是否已经展开子节点
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
            }
        }


        private bool _isColumnSelected;
        public bool IsColumnSelected
        {
            get
            {
                return _isColumnSelected;
            }
            set
            {
                _isColumnSelected = value;
            }
        }

        /// <summary>
        /// Horizontal origin of the cell, in the same coordinates as the rectangle from ExpandRect.
        /// ExpandLeft measures the icon's offset from this value.
        /// </summary>
        private int _left;
        public int Left
        {
            get
            {
                return _left;
            }
            set
            {
                _left = value;
            }
        }

        /// <summary>
        /// Stored for the caller's layout. The expand-icon geometry here depends only on Left and
        /// Level, not on Width.
        /// </summary>
        private int _width;
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        /// <summary>
        /// Returns the raw display text, so a cell used where a string is expected shows exactly
        /// what the last filler wrote.
        /// </summary>
        public override string ToString()
        {
            return _value;
        }

        /// <summary>
        /// 需要绘制扩展图标时的左边缘
        /// </summary>
        public int ExpandLeft
        {
            get
            {
                // A copy of the level is clamped so that a cell whose level was never set (0) or
                // is negative is indented like a level-1 row, never to the left of Left + 10.
                int Lvl = _level;
                if (Lvl < 1)
                {
                    Lvl = 1;
                }
                // The icon starts 10 units in from Left and moves 20 units further right for each
                // level below the top. With Left = 100: level 1 gives 110, level 2 gives 130,
                // level 3 gives 150.
                return Left + 10 + 20 * (Lvl - 1);
            }
        }
        /// <summary>
        /// 需要绘制扩展图标时的宽度
        /// </summary>
        public int ExpandWidth
        {
            get
            {
                // Constant width, matching the constant height of 10 that ExpandRect uses, so the
                // icon box is square.
                return 10;
            }
        }

        /// <summary>
        /// 扩展图标的区域
        /// </summary>
        /// <param name="top">行表格的top坐标值</param>
        /// <param name="height">行表格的高度</param>
        /// <returns></returns>
        public System.Drawing.Rectangle ExpandRect(int top, int height)
        {
            // The box is centred vertically on the row using integer division. With top = 40 and
            // height = 24: y = 40 + 12 - 4 = 48, so the box spans 48 to 58. Because the box is 10
            // high, its centre (53) sits one unit below the row's centre (52).
            return new System.Drawing.Rectangle(ExpandLeft, top + height / 2 - 4, ExpandWidth, 10);
        }

        /// <summary>
        /// 刷新单元格中的显示值
        /// </summary>
        /// <param name="cellValue">TreeCell值对象</param>
        /// <param name="rowIndex">行号</param>
        /// <param name="btsData">数据</param>
        /// <param name="sysConfig">系统参数</param>
        /// <param name="col">TreeCell值列对象</param>
        public static bool CellValueNeed(TreeCellValue cellValue, int rowIndex, BTSData btsData,
                    SysConfigParam sysConfig, TreeGridColumnParam col)
        {
            // Without a column definition there is nothing to compute; false tells the caller the
            // cell was not filled.
            if (col == null)
            {
                return false;
            }
            // An index outside TreeGridRows skips every filler and still returns true, leaving
            // cellValue untouched.
            if (rowIndex >= 0 && rowIndex < btsData.TreeGridRows.Count)
            {
                // Cycle and step fillers return nothing, so those rows always report true here,
                // even when a filler exits early because the file is missing or the row's index is
                // out of range.
                if (btsData.TreeGridRows[rowIndex].Type == Common.Nda.Curve.DataType.Cycle)
                {
                    CycleCellValueNeeded(cellValue, rowIndex, btsData, sysConfig, col);
                }
                else if (btsData.TreeGridRows[rowIndex].Type == Common.Nda.Curve.DataType.Step)
                {
                    StepCellValueNeeded(cellValue, rowIndex, btsData, sysConfig, col);
                }
                else if (btsData.TreeGridRows[rowIndex].Type == Common.Nda.Curve.DataType.Data)
                {
                    // Only data rows can report false. That covers a missing file, an unreadable
                    // record, or a missing Ndc or Nda source for some column kinds. The data
                    // filler may also have changed or removed this row in TreeGridRows before
                    // returning.
                    if (!DataCellValueNeeded(cellValue, rowIndex, btsData, sysConfig, col))
                    {
                        //如果返回true，则当前点有数据，返回false，则当前点没有数据
                        return false;
                    }
                }
            }
            // Rows of any other type, and the rows handled above, end here as filled.
            return true;
        }

        /// <summary>
        /// 循环的单元格值
        /// </summary>
        /// <param name="cellValue">TreeCell值对象</param>
        /// <param name="rowIndex">行号</param>
        /// <param name="btsData">数据</param>
        /// <param name="sysConfig">系统参数</param>
        /// <param name="col">TreeCell值列对象</param>
        public static void CycleCellValueNeeded(TreeCellValue cellValue, int rowIndex, BTSData btsData,
                SysConfigParam sysConfig, TreeGridColumnParam col)
        {
            // With no loaded file the cell keeps its previous Level and Value, because the return
            // comes before Level is set.
            IBTSFile file = btsData.File;
            if (file == null)
            {
                return;
            }
            // Level is set before the bounds check below, so even a row whose cycle index is out
            // of range is drawn at level 1.
            cellValue.Level = 1;

            // The row's Index is a position in CycleList. Only the upper bound is checked here; an
            // index at or past Count leaves Value as it was.
            if (btsData.TreeGridRows[rowIndex].Index >= btsData.CycleList.Count)
            {
                return;
            }
            Common.Nda.Curve.CycleParam param = btsData.CycleList[btsData.TreeGridRows[rowIndex].Index];
            double displayValue;
            //充电能效
            if (col.Value == Common.Nda.Curve.AxisType.ChgDchgEff)
            {
                // The efficiency setting comes from sysConfig.SysDA for the current channel and
                // NDAX configuration. The cycle computes the figure, which is shown with two
                // decimals.
                displayValue = param.GetChgDchgEff(sysConfig.SysDA.GetChgDchgEff(btsData.GetChl(), btsData.GetNdaxConfig()));
                cellValue.Value = displayValue.ToString("f2");
            }
            //总能效
            else if (col.Value == Common.Nda.Curve.AxisType.TotalEngEff)
            {
                // Same efficiency setting as the branch above, but passed to GetEngEff for the
                // total energy efficiency. The result is shown with two decimals.
                displayValue = param.GetEngEff(sysConfig.SysDA.GetChgDchgEff(btsData.GetChl(), btsData.GetNdaxConfig()));
                cellValue.Value = displayValue.ToString("f2");
            }
            else if (col.Value == Common.Nda.Curve.AxisType.CycleCCapChannel)
            {
                // GetChl can return null. In that case the capacity cannot be computed against the
                // channel's voltage range, so "0" is shown.
                Channel chl= btsData.GetChl();
                if (chl != null)
                {
                    double result = param.GetCCCap(btsData.GetStep(), file, chl.VoltRange);
                    // The capacity is passed as text together with the channel's ChgParalRange,
                    // and ToDisplayCapStr turns it into the displayed string.
                    cellValue.Value = sysConfig.SysUnit.ToDisplayCapStr(result.ToString(), chl.ChgParalRange, false);
                }
                else
                {
                    cellValue.Value ="0";
                }
            }
            else if (col.Value == Common.Nda.Curve.AxisType.PercentCycleCCapChannel)
            {
                Channel chl = btsData.GetChl();
                if (chl != null)
                {
                    double result = param.GetCCCap(btsData.GetStep(), file, chl.VoltRange);
                    // The denominator is the cycle's CCap. Example: GetCCCap gives 900 and CCap is
                    // 1000, so 900 × 100 / 1000 = 90.00.
                    double preCap = param.CCap;
                    // BTS.IsZero guards the division. A zero CCap shows "0" rather than an
                    // infinite or NaN percentage.
                    if (!BTS.IsZero(preCap))
                    {
                        displayValue = result * 100 / preCap;
                        cellValue.Value = displayValue.ToString("f2");
                    }
                    else
                    {
                        cellValue.Value = "0";
                    }
                }
                else
                {
                    cellValue.Value = "0";
                }
            }
            //本循环平台容量
            else if (col.Value == Common.Nda.Curve.AxisType.CyclePlatCap)
            {
                // Platform capacity 1 receives the NDAX configuration. Platforms 2 and 3 below
                // pass null in its place, and the last argument selects the platform number.
                cellValue.Value = param.GetPlatCapStr(btsData.GetChl(), file, sysConfig, btsData.GetNdaxConfig(), 1);
            }
            //平台容量2
            else if (col.Value == Common.Nda.Curve.AxisType.CyclePlatCap2)
            {
                cellValue.Value = param.GetPlatCapStr(btsData.GetChl(), file, sysConfig, null, 2);
            }
            //平台容量3
            else if (col.Value == Common.Nda.Curve.AxisType.CyclePlatCap3)
            {
                cellValue.Value = param.GetPlatCapStr(btsData.GetChl(), file, sysConfig, null, 3);
            }
            //平台时间
            else if (col.Value == Common.Nda.Curve.AxisType.CyclePlatTime)
            {
                // Platform times follow the same pattern as platform capacities: the configuration
                // is passed only for platform 1, and the trailing number selects the platform.
                cellValue.Value = param.GetPlatPlatTimeStr(btsData.GetChl(), file, sysConfig,
                        btsData.GetNdaxConfig(), 1);
            }
            //平台时间2
            else if (col.Value == Common.Nda.Curve.AxisType.CyclePlatTime2)
            {
                cellValue.Value = param.GetPlatPlatTimeStr(btsData.GetChl(), file, sysConfig,
                        null, 2);
            }
            //平台时间3
            else if (col.Value == Common.Nda.Curve.AxisType.CyclePlatTime3)
            {
                cellValue.Value = param.GetPlatPlatTimeStr(btsData.GetChl(), file, sysConfig,
                    null, 3);
            }
            //平台容量比例
            else if (col.Value == Common.Nda.Curve.AxisType.PercentPlatCap)
            {
                // GetPlatCap gives the capacity in base units. ToDisplayValue converts it with the
                // RATED_CAP unit index, and GetRateStr formats it using the configuration and the
                // current step.
                double d = param.GetPlatCap(file, sysConfig.SysDA, btsData.GetNdaxConfig());
                cellValue.Value = Common.Nda.Curve.GetRateStr(SystemUnit.ToDisplayValue(d,
                     Common.Unit.UnitIndex.RATED_CAP), btsData.GetNdaxConfig(), btsData.GetStep(), sysConfig.SysUnit, true, false);
            }
            //平台容量比例2
            else if (col.Value == Common.Nda.Curve.AxisType.PercentPlatCap2)
            {
                // Unlike platform 1 above, the second platform's capacity is computed with a null
                // configuration. The formatting call is the same.
                double d1 = param.GetPlatCap2(file, sysConfig.SysDA, null);
                cellValue.Value = Common.Nda.Curve.GetRateStr(SystemUnit.ToDisplayValue(d1,
                    Common.Unit.UnitIndex.RATED_CAP), btsData.GetNdaxConfig(),
                    btsData.GetStep(), sysConfig.SysUnit, true, false);
            }
            //平台容量比例3
            else if (col.Value == Common.Nda.Curve.AxisType.PercentPlatCap3)
            {
                // The third platform matches the second: null configuration for the capacity, same
                // GetRateStr formatting.
                double d2 = param.GetPlatCap3(file, sysConfig.SysDA, null);
                cellValue.Value = Common.Nda.Curve.GetRateStr(SystemUnit.ToDisplayValue(d2,
                Common.Unit.UnitIndex.RATED_CAP), btsData.GetNdaxConfig(),
                    btsData.GetStep(), sysConfig.SysUnit, true, false);
            }
            //平台容量百分比
            else if (col.Value == Common.Nda.Curve.AxisType.PercentPlatCapCyc)
            {
                // The cycle's total platform capacity is the denominator for all three percentage
                // columns below. A zero total shows "0" instead of dividing.
                double totalCap = param.GetPlatTotalCap(sysConfig.SysDA);
                if (!BTS.IsZero(totalCap))
                {
                    // Example: platform capacity 300 over a total of 1200 gives 300 × 100 / 1200 =
                    // 25.00. Here the NDAX configuration is passed to GetPlatCap, as it is for
                    // platforms 2 and 3 in the next two branches.
                    double plateCap = param.GetPlatCap(file, sysConfig.SysDA, btsData.GetNdaxConfig()) * 100 / totalCap;
                    cellValue.Value = plateCap.ToString("f2");
                }
                else
                {
                    cellValue.Value = "0";
                }
            }
            //平台容量百分比2
            else if (col.Value == Common.Nda.Curve.AxisType.PercentPlatCapCyc2)
            {
                double totalCap = param.GetPlatTotalCap(sysConfig.SysDA);
                if (!BTS.IsZero(totalCap))
                {
                    // Same percentage as the branch above, using the second platform's capacity
                    // over the same total.
                    double plateCap = param.GetPlatCap2(file, sysConfig.SysDA, btsData.GetNdaxConfig()) * 100 / totalCap;
                    cellValue.Value = plateCap.ToString("f2");
                }
                else
                {
                    cellValue.Value = "0";
                }
            }
            //平台容量百分比3
            else if (col.Value == Common.Nda.Curve.AxisType.PercentPlatCapCyc3)
            {
                double totalCap = param.GetPlatTotalCap(sysConfig.SysDA);
                if (!BTS.IsZero(totalCap))
                {
                    // Same percentage, using the third platform's capacity over the same total.
                    double plateCap = param.GetPlatCap3(file, sysConfig.SysDA, btsData.GetNdaxConfig()) * 100 / totalCap;
                    cellValue.Value = plateCap.ToString("f2");
                }
                else
                {
                    cellValue.Value = "0";
                }
            }
            //本循环充电上限容量
            else if (col.Value == Common.Nda.Curve.AxisType.CycleChgSupCap)
            {
                // The upper-limit charge value is shown in energy units. The 1000 passed to
                // ToDisplayValueStr is the same value the other base-unit conversions in this
                // class use.
                double result = param.GetChgSupperCap(file, sysConfig.SysDA, btsData.GetNdaxConfig());
                cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(result, Unit.type.UNIT_ENERGY, 1000, false);
            }
            //本循环放电下限容量
            else if (col.Value == Common.Nda.Curve.AxisType.CycleDchgSupCap)
            {
                // The discharge lower-limit counterpart of the branch above, also shown in energy
                // units.
                double result = param.GetDChgSupperCap(file, sysConfig.SysDA, btsData.GetNdaxConfig());
                cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(result, Unit.type.UNIT_ENERGY, 1000, false);
            }
            //本循环中间电压
            else if (col.Value == Common.Nda.Curve.AxisType.CycleTVolt)
            {
                // The cycle's mid voltage is computed from the file and passed as text to the
                // voltage formatter.
                double result = param.GetMidVolt(file);
                cellValue.Value = sysConfig.SysUnit.ToDisplayVoltStr(result.ToString(), false);
            }
            //本循环放电容量衰减率
            else if (col.Value == Common.Nda.Curve.AxisType.CycleDCapLostPercent)
            {
                // The fading rate is computed against the whole AllCycleList, using the reference
                // cycle ID that SysDA returns for this configuration. It is shown with two
                // decimals.
                double result = param.GetDChgFadingRate(btsData.AllCycleList, sysConfig.SysDA.GetAttCycleID(btsData.GetNdaxConfig()));
                cellValue.Value = result.ToString("f2");
            }
            //本循环充电能量上限与本循环本步实际充电能量之差
            else if (col.Value == Common.Nda.Curve.AxisType.CycleChgSupCapDiff)
            {
                // GetChgIR works over AllCycleList with the file, and its result is shown in
                // resistance units, not energy units, even though the comment names an energy
                // difference.
                double result = param.GetChgIR(btsData.AllCycleList, file);
                cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(result, Unit.type.UNIT_IR, 1000, false);
            }
            //本循环放电能量下限容量与本循环循环本步实际放电能量之差
            else if (col.Value == Common.Nda.Curve.AxisType.CycleDchgSupCapDiff)
            {
                // The discharge counterpart of the branch above: computed over AllCycleList and
                // shown in resistance units.
                double result = param.GetDChgIR(btsData.AllCycleList, file);
                cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(result, Unit.type.UNIT_IR, 1000, false);                                         
            }
            else
            {
                // The default capacity divisor of 1000 applies only when no channel is available.
                // Otherwise the channel's ChgParalRange replaces it before generic formatting.
                float capDivide = 1000;
                Channel chl = btsData.GetChl();
                if (chl != null)
                {
                    capDivide = chl.ChgParalRange;
                }

                // Every cycle column not handled above goes to CycleParam.ToDisplayValueStr, which
                // formats the field selected by col.Value.
                cellValue.Value = param.ToDisplayValueStr(col.Value, sysConfig.SysUnit, false,
                        btsData.GetNdaxConfig(), btsData.GetStep(), capDivide);
            }
        }

        /// <summary>
        /// 工步行的单元格值
        /// </summary>
        /// <param name="cellValue">TreeCell值对象</param>
        /// <param name="rowIndex">行号</param>
        /// <param name="btsData">数据</param>
        /// <param name="sysConfig">系统参数</param>
        /// <param name="col">TreeCell值列对象</param>
        public static void StepCellValueNeeded(TreeCellValue cellValue, int rowIndex, BTSData btsData, SysConfigParam sysConfig,
                                               TreeGridColumnParam col)
        {
            // As with cycle rows, a missing file returns before Level is set and leaves the cell
            // untouched.
            IBTSFile file = btsData.File;
            if (file == null)
            {
                return;
            }

            cellValue.Level = 2;

            // The row's Index points into StepList, the filtered list shown in the grid. The DCIR
            // branch below indexes AllStepList by StepIndex instead.
            if (btsData.TreeGridRows[rowIndex].Index >= btsData.StepList.Count)
            {
                return;
            }
            Common.Nda.Curve.StepParam param = btsData.StepList[btsData.TreeGridRows[rowIndex].Index];
            // A null slot in StepList blanks the cell, unlike the out-of-range case above, which
            // keeps the old text.
            if (param == null)
            {
                cellValue.Value = string.Empty;
                return;
            }
            //本步上限容量
            if (col.Value == Common.Nda.Curve.AxisType.StepSuperCap)
            {
                // The step's upper-limit value is built entirely by StepParam, using the analysis
                // settings, the unit settings and the configuration.
                cellValue.Value = param.GetSupperCapStr(file, sysConfig.SysDA, sysConfig.SysUnit, btsData.GetNdaxConfig());
            }
            //本步充电中间电压
            else if (col.Value == Common.Nda.Curve.AxisType.StepChgMidVolt)
            {
                // The mid voltage from the file is passed as text. The second argument to
                // ToDisplayVoltStr is true here but false for the cycle mid voltage.
                cellValue.Value = sysConfig.SysUnit.ToDisplayVoltStr(param.GetChgMidVolt(file).ToString(), true);
            }
            //本步放电中间电压
            else if (col.Value == Common.Nda.Curve.AxisType.StepDchgMidVolt)
            {
                cellValue.Value = sysConfig.SysUnit.ToDisplayVoltStr(param.GetDChgMidVolt(file).ToString(), true);
            }
            //步时间
            else if (col.Value == Common.Nda.Curve.AxisType.StepTime)
            {
                // With single-step time on, the step's own TestTime is shown. Otherwise
                // LastStepTotalTime is added to give a running time. Example: 600 s within the
                // step plus 3000 s earlier gives 3600 s, shown in the extended H:M:S format.
                if (sysConfig.SysDA.IsDisplaySignelStepTime)
                {
                    cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(param.TestTime, Common.Unit.type.UNIT_TIME_HMS_EXT, 1000, false);
                }
                else
                {
                    cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(param.TestTime + param.LastStepTotalTime, Common.Unit.type.UNIT_TIME_HMS_EXT, 1000, false);
                }
            }
            //静置Dcir
            else if (col.Value == Common.Nda.Curve.AxisType.StepDcir)
            {
                double dcir = 0;
                // StepIndex is treated as 1-based, so the step before it sits at
                // AllStepList[StepIndex - 2]. Example: StepIndex 5 reads element 3, the fourth
                // step. The first step (StepIndex 1) has no predecessor, so the value stays 0.
                if (param.StepIndex > 1 && param.StepIndex <= btsData.AllStepList.Count)
                {
                    Common.Nda.Curve.StepParam preStep = btsData.AllStepList[param.StepIndex - 2];
                    // DCIR is computed from the previous and current step using the two configured
                    // DcirConfig settings. Only the DCIR field of the result is kept.
                    dcir = DcirCalculation.MackSingleDcir(btsData.File, preStep, param,
                        DcirConfig.GetInstance().Dcr1, DcirConfig.GetInstance().Dcr2, btsData.GetStep()).DCIR;
                }
                cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(dcir, Common.Unit.type.UNIT_IR, 1000, false);
            }
            else if (col.Value == Common.Nda.Curve.AxisType.AuxColumn)
            {
                // The aux lookup key is built from the column's aux ID, aux type and type ID, with
                // no NDC data type.
                long key = AuxKey.GetKey(col.AuxID, col.AuxType, col.TypeID, NdcDefine.NDC_DATA_TYPE.DT_NONE);
                //步起始数据
                if ((int)col.AuxDataType >= 20000 &&
                    (int)col.AuxDataType <= 29999)
                {
                    // Seek moves the file's shared read position. ToDisplayValueStr then reads
                    // from that position, so the two calls must stay in this order.
                    file.Seek(key, param.StartSeqID);
                    cellValue.Value = Common.Nda.Curve.ToDisplayValueStr(file, col.Value, sysConfig.SysUnit, false,
                        (Common.AuxDataType.type)((int)col.AuxDataType - 20000),
                        col.NdcDataType);
                }
                //步结束数据
                else if ((int)col.AuxDataType >= 30000 &&
                    (int)col.AuxDataType <= 39999)
                {
                    file.Seek(key, param.EndSeqID);
                    cellValue.Value = Common.Nda.Curve.ToDisplayValueStr(file, col.Value, sysConfig.SysUnit, false,
                        (Common.AuxDataType.type)((int)col.AuxDataType - 30000),
                        col.NdcDataType);
                }
            }
            else
            {
                // Any other step column is formatted by StepParam itself.
                cellValue.Value = param.ToDisplayValueStr(col.Value, sysConfig.SysUnit, false, btsData.GetNdaxConfig(), btsData.GetStep());
            }


        }

        /// <summary>
        /// 数据行的单元格值
        /// </summary>
        /// <param name="cellValue">TreeCell值对象</param>
        /// <param name="rowIndex">行号</param>
        /// <param name="btsData">数据</param>
        /// <param name="sysConfig">系统参数</param>
        /// <param name="col">TreeCell值列对象</param>
        public static bool DataCellValueNeeded(TreeCellValue cellValue, int rowIndex, BTSData btsData,
            SysConfigParam sysConfig, TreeGridColumnParam col)
        {
            // With no file, the row cannot be read; false tells CellValueNeed the cell has no
            // data.
            IBTSFile file = btsData.File;
            if (file == null)
            {
                return false;
            }
            cellValue.Level = 3;

            // For data rows the row's Index is the record's sequence ID in the file, not a list
            // position. It is cast to uint for every seek and aux call below.
            uint dataSeqID = (uint)btsData.TreeGridRows[rowIndex].Index;
            // Key 0 is used to seek the main record. Every file read in the branches below depends
            // on this seek having happened first.
            file.Seek(0, (uint)dataSeqID);
            //获取该数据信息
            if (!file.IsOK())
            {
                ///在数据抽稀的情形下,并且当前数据节点可能与上一数据节点的数据相同,则当前右击数据导出或者复制时
                ///可能会将当前节点的数据重新指定到前一节点中的seqID
                ///如果不存在，则判断该节点是否与前一节点相同,如果相同则将当前节点对应索引质保为前一节点的索引
                if (btsData.TreeGridRows[rowIndex - 1].Type == Common.Nda.Curve.DataType.Data &&
                    (int)btsData.TreeGridRows[rowIndex - 1].Index != (int)btsData.TreeGridRows[rowIndex].Index - 1)
                {
                    btsData.TreeGridRows[rowIndex].Index -= 1;
                }
                else
                {
                    // Removing the row shifts every later row up by one in TreeGridRows. A caller
                    // looping over row indices has to account for that after a false return.
                    btsData.TreeGridRows.RemoveAt(rowIndex);
                }
                return false;

            }
            //辅助通道列
            if (col.Value == Common.Nda.Curve.AxisType.AuxColumn)
            {
                //辅助电压最大值
                if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MAX_VOLT)
                {
                    // Each aux statistic branch passes the same sequence ID and the unit settings.
                    // The file returns text already formatted for display.
                    cellValue.Value = file.MaxAuxVolt(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助电压最小值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MIN_VOLT)
                {
                    cellValue.Value = file.MinAuxVolt(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助电压平均值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_AVG_VOLT)
                {
                    cellValue.Value = file.AvgAuxVolt(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助电压差值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_DIFF_VOLT)
                {
                    cellValue.Value = file.DiffAuxVolt(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助电流最大值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MAX_CURR)
                {
                    cellValue.Value = file.MaxAuxCurr(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助电流最小值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MIN_CURR)
                {
                    cellValue.Value = file.MinAuxCurr(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助电流平均值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_AVG_CURR)
                {
                    cellValue.Value = file.AvgAuxCurr(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助电流差值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_DIFF_CURR)
                {
                    cellValue.Value = file.DiffAuxCurr(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助温度最大值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MAX_TEMP)
                {
                    cellValue.Value = file.MaxAuxTemp(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助温度最小值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MIN_TEMP)
                {
                    cellValue.Value = file.MinAuxTemp(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助温度平均值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_AVG_TEMP)
                {
                    cellValue.Value = file.AvgAuxTemp(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助温度差值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_DIFF_TEMP)
                {
                    cellValue.Value = file.DiffAuxTemp(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助压力最大值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MAX_PRESS)
                {
                    cellValue.Value = file.MaxAuxPress(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助压力最小值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MIN_PRESS)
                {
                    cellValue.Value = file.MinAuxPress(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助压力平均值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_AVG_PRESS)
                {
                    cellValue.Value = file.AvgAuxPress(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助压力差值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_DIFF_PRESS)
                {
                    cellValue.Value = file.DiffAuxPress(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助空气压力最大值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MAX_AIR_PRESS)
                {
                    cellValue.Value = file.MaxAuxAirPress(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助空气压力最小值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MIN_AIR_PRESS)
                {
                    cellValue.Value = file.MinAuxAirPress(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助空气压力平均值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_AVG_AIR_PRESS)
                {
                    cellValue.Value = file.AvgAuxAirPress(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助空气压力差值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_DIFF_AIR_PRESS)
                {
                    cellValue.Value = file.DiffAuxAirPress(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助湿度最大值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MAX_HUMIDITY)
                {
                    cellValue.Value = file.MaxAuxHumidity(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助湿度最小值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_MIN_HUMIDITY)
                {
                    cellValue.Value = file.MinAuxHumidity(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助湿度平均值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_AVG_HUMIDITY)
                {
                    cellValue.Value = file.AvgAuxHumidity(sysConfig.SysUnit, (uint)dataSeqID);
                }
                //辅助湿度差值
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_DIFF_HUMIDITY)
                {
                    cellValue.Value = file.DiffAuxHumidity(sysConfig.SysUnit, (uint)dataSeqID);
                }
                else if (col.AuxDataType == Common.AuxDataType.AUX_VALUE_NDFAUX)
                {
                    // This branch casts the file to NdfFile, so it can only be used with files of
                    // that type. It reads the aux value stored under the column's NdfAuxKey.
                    float value = ((NdfFile)file).AuxValue(col.DataTypeItem.NdfAuxKey);
                    Unit.type unitType = Unit.GetUnitType(col.DataTypeItem.NdfAuxUnitIndex);
                    // When GetUnitType returns 65535 for the column's unit index, no unit
                    // conversion is done and the raw float is printed. Otherwise the value is
                    // first converted to base units and then formatted for display.
                    if ((int)unitType != 65535)
                    {
                        cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(value, col.DataTypeItem.NdfAuxUnitIndex), unitType, 1000, false);
                    }
                    else
                    {
                        cellValue.Value = value.ToString();
                    }
                }
                else if ((int)col.AuxDataType >= 60000
                    && (int)col.AuxDataType <= 69999)
                {
                    // The record is sought again with key 0 and checked, even though the same seek
                    // succeeded above. If it now fails, the cell is reported as having no data.
                    file.Seek(0, (uint)dataSeqID);
                    if (!file.IsOK())
                    {
                        return false;
                    }
                    double value1 = file.GetAuxData9s(Common.AuxDataType.TypeToAxisType9(col.AuxDataType, (int)col.AuxKey));

                    cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(value1,
                        Common.AuxDataType.UnitType(col.AuxDataType), 1000, false);
                }
                else
                {
                    // All other aux types seek by their own aux key. A record missing for that key
                    // gives false, so the cell shows no data rather than a value from another
                    // channel.
                    long auxKey = AuxKey.GetKey(col.AuxID, col.AuxType, col.TypeID,
                        NdcDefine.NDC_DATA_TYPE.DT_NONE);
                    file.Seek(auxKey, (uint)dataSeqID);
                    if (!file.IsOK())
                    {
                        return false;
                    }
                    cellValue.Value = Common.Nda.Curve.ToDisplayValueStr(file, col.Value, sysConfig.SysUnit, false,
                                 (Common.AuxDataType.type)col.AuxDataType, col.NdcDataType);
                }
            }
            //DBC模式
            else if ((int)col.Value > 100000 &&
                    (int)col.Value < 199999)
            {
                if (btsData.Ndc == null)
                {
                    return false;
                }
                btsData.Ndc.Seek(col.AuxKey, (uint)dataSeqID);
                if (!btsData.Ndc.IsDbcOK())
                {
                    return false;
                }
                cellValue.Value = btsData.Ndc.DbcValue(col.DbcInfo).ToString();
            }
            //smbus模式
            else if ((int)col.Value > 200000 &&
                     (int)col.Value < 299999)
            {
                if (btsData.Ndc == null)
                {
                    return false;
                }
                btsData.Ndc.Seek(col.AuxKey, (uint)dataSeqID);
                if (!btsData.Ndc.IsDbcOK())
                {
                    return false;
                }
                cellValue.Value = btsData.Ndc.SmbusValue(col.SmbusColumn).ToString();
            }
            //自定义变量模式
            else if ((int)col.Value > 300000 &&
                     (int)col.Value < 399999)
            {
                if (btsData.Ndc == null)
                {
                    return false;
                }
                btsData.Ndc.Seek(col.AuxKey, (uint)dataSeqID);
                if (!btsData.Ndc.IsDbcOK())
                {
                    return false;
                }
                cellValue.Value = btsData.Ndc.CustomVarValue(col.ColCustomVar).ToString();
            }
            //DBC虚拟翻译设备参数
            else if ((int)col.Value > 400000 &&
                    (int)col.Value < 499998)
            {
                if (!btsData.File.Is9s())
                {
                    return false;
                }
                if (btsData.Ndc != null)
                {
                    // The Ndc seek comes before the read, but the parameter text comes from
                    // btsData.File through GetDfParamValueStr.
                    btsData.Ndc.Seek(col.AuxKey, (uint)dataSeqID);
                    cellValue.Value = btsData.File.GetDfParamValueStr(col.Value);
                }
                else if (btsData.Nda != null)
                {
                    btsData.Nda.Seek(col.AuxKey, (uint)dataSeqID);
                    //仅V6版本nda文件有设备参数
                    if ((int)btsData.Nda.NdaVer != 130)
                    {
                        return false;
                    }
                    cellValue.Value = btsData.File.GetDfParamValueStr(col.Value);
                }
            }
            //累计容量
            else if (col.Value == Common.Nda.Curve.AxisType.AccumulationCap)
            {
                // With accumulation enabled, charge and discharge records add the capacity of the
                // step that LookForUpStep returns, so the value continues from earlier steps.
                // Other step types, or accumulation turned off, show the record's plain Cap.
                if (sysConfig.SysDA.EnableCapAccumulation)
                {
                    if (StepType.IsCharge((StepType.type)file.StepType()))
                    {
                        double value = file.CCap(Common.Unit.UnitIndex.RATED_CAP);
                        Common.Nda.Curve.StepParam preStepParam = btsData.LookForUpStep(rowIndex);
                        if (preStepParam != null)
                        {
                            // LastStepCap is converted with the RATED_CAP index so it is in the
                            // same units as the file's CCap before the two are added. Example: 1.2
                            // now plus 3.0 before shows 4.2.
                            value += SystemUnit.ToDisplayValue(preStepParam.LastStepCap,
                               Common.Unit.UnitIndex.RATED_CAP);
                        }
                        cellValue.Value = Common.Nda.Curve.GetRateStr(value, btsData.GetNdaxConfig(), btsData.GetStep(), sysConfig.SysUnit, true, false);
                    }
                    else if (StepType.IsDisCharge((StepType.type)file.StepType()))
                    {
                        // The discharge side mirrors the charge side, starting from DCap.
                        double value = file.DCap(Common.Unit.UnitIndex.RATED_CAP);
                        Common.Nda.Curve.StepParam preStepParam = btsData.LookForUpStep(rowIndex);
                        if (preStepParam != null)
                        {
                            value += SystemUnit.ToDisplayValue(preStepParam.LastStepCap,
                                Common.Unit.UnitIndex.RATED_CAP);
                        }
                        cellValue.Value = Common.Nda.Curve.GetRateStr(value, btsData.GetNdaxConfig(), btsData.GetStep(), sysConfig.SysUnit, true, false);
                    }
                    else
                    {
                        cellValue.Value = Common.Nda.Curve.GetRateStr(file.Cap(Common.Unit.UnitIndex.RATED_CAP), btsData.GetNdaxConfig(), btsData.GetStep(), sysConfig.SysUnit, true, false);
                    }
                }
                else
                {
                    cellValue.Value = Common.Nda.Curve.GetRateStr(file.Cap(Common.Unit.UnitIndex.RATED_CAP), btsData.GetNdaxConfig(), btsData.GetStep(), sysConfig.SysUnit, true, false);
                }
            }
            //充电容量
            else if (col.Value == Common.Nda.Curve.AxisType.CCap)
            {
                // Capacity columns pass true as the first flag to GetRateStr; the energy columns
                // below pass false.
                cellValue.Value = Common.Nda.Curve.GetRateStr(file.CCap(Common.Unit.UnitIndex.RATED_CAP), btsData.GetNdaxConfig(), btsData.GetStep(), sysConfig.SysUnit, true, false);
            }
            //放电容量
            else if (col.Value == Common.Nda.Curve.AxisType.DCap)
            {
                cellValue.Value =
                    Common.Nda.Curve.GetRateStr(file.DCap(Common.Unit.UnitIndex.RATED_CAP), btsData.GetNdaxConfig(), btsData.GetStep(), sysConfig.SysUnit, true, false);
            }
            //能量
            else if (col.Value == Common.Nda.Curve.AxisType.AccumulationEng)
            {
                // Energies are read with the RATED_ENG index and formatted through the same
                // GetRateStr call, with the flag set to false.
                cellValue.Value = Common.Nda.Curve.GetRateStr(file.Eng(Common.Unit.UnitIndex.RATED_ENG), btsData.GetNdaxConfig(), btsData.GetStep(), sysConfig.SysUnit, false, false);
            }
            //充电能量
            else if (col.Value == Common.Nda.Curve.AxisType.CEng)
            {
                cellValue.Value = Common.Nda.Curve.GetRateStr(file.CEng(Common.Unit.UnitIndex.RATED_ENG), btsData.GetNdaxConfig(), btsData.GetStep(), sysConfig.SysUnit, false, false);
            }
            //放电能量
            else if (col.Value == Common.Nda.Curve.AxisType.DEng)
            {
                cellValue.Value = Common.Nda.Curve.GetRateStr(file.DEng(Common.Unit.UnitIndex.RATED_ENG), btsData.GetNdaxConfig(), btsData.GetStep(), sysConfig.SysUnit, false, false);
            }
            //dQdV_Accmu
            else if (col.Value == Common.Nda.Curve.AxisType.DqDV_Accumulation)
            {
                // The accumulated dQ/dV passes no configuration or step, while plain dQ/dV below
                // passes both.
                cellValue.Value = Common.Nda.Curve.GetDQDVStr(file, null, null, null);
            }
            //dQdV
            else if (col.Value == Common.Nda.Curve.AxisType.DqDV)
            {
                cellValue.Value = Common.Nda.Curve.GetDQDVStr(file, null, btsData.GetNdaxConfig(), btsData.GetStep());
            }

            //ContactIR
            else if (col.Value == Common.Nda.Curve.AxisType.ContactIR)
            {
                double result = Common.Nda.Curve.GetContactIR(file);
                cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(result, Unit.type.UNIT_IR, 1000, false);
            }

            //Cycle Index
            else if (col.Value == Common.Nda.Curve.AxisType.CycleID)
            {
                // The cycle is looked up by the file's current sequence ID. If no cycle is found,
                // Value keeps its earlier text.
                Common.Nda.Curve.CycleParam cycleParam = btsData.LookForCycle(file.SeqID(true));
                if (cycleParam != null)
                {
                    cellValue.Value = cycleParam.CycleID.ToString();
                }
            }
            else if (col.Value == Common.Nda.Curve.AxisType.AccumulationTime)
            {
                double time = 0;
                // Files where Is9s is true already hold a running total time. Other files add
                // LastStepTotalTime from the step that LookForUpStep returns to the record's
                // TestTime. Here the formatter gets 0 where step rows pass 1000.
                if (file.Is9s())
                {
                    time = file.TotalTime();
                }
                else
                {
                    time = file.TestTime();
                    Common.Nda.Curve.StepParam preStepParam = btsData.LookForUpStep(rowIndex);
                    if (preStepParam != null)
                    {
                        time += preStepParam.LastStepTotalTime;
                    }
                }
                cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(time, Common.Unit.type.UNIT_TIME_HMS_EXT, 0, false);
            }
            //测试时间
            else if (col.Value == Common.Nda.Curve.AxisType.TestTime)
            {
                // Shows either the record's own step time or the same running total that
                // AccumulationTime computes above, depending on the single-step setting.
                if (sysConfig.SysDA.IsDisplaySignelStepTime)
                {
                    cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(file.TestTime(),
                        Common.Unit.type.UNIT_TIME_HMS_EXT, 0, false);
                }
                else
                {
                    double time = 0;
                    if (btsData.File.Is9s())
                    {
                        time = file.TotalTime();
                    }
                    else
                    {
                        time = file.TestTime();
                        Common.Nda.Curve.StepParam preStepParam = btsData.LookForUpStep(rowIndex);
                        if (preStepParam != null)
                        {
                            time += preStepParam.LastStepTotalTime;
                        }
                    }
                    cellValue.Value = sysConfig.SysUnit.ToDisplayValueStr(time, Common.Unit.type.UNIT_TIME_HMS_EXT, 0, false);
                }
            }
            else if (col.Value == Common.Nda.Curve.AxisType.StepCtrl)
            {
                string value;
                // Bit 0 of IR() selects the open or closed text. Example: IR() = 17 has bit 0 set,
                // so the cell shows Open.
                if ((file.IR() & 1) == 0)
                {
                    value = Common.Resource.Resource.close;
                }
                else
                {
                    value = Common.Resource.Resource.Open;
                }
                cellValue.Value = value;
            }
            else if (col.Value == Common.Nda.Curve.AxisType.ContactDirection)
            {
                string value;
                // Bit 4 (value 16) selects negative or positive. Example: IR() = 17 also has this
                // bit set, so the cell shows negative; IR() = 1 shows positive.
                if ((file.IR() & 16) == 0)
                {
                    value = Common.Resource.Resource.positive;
                }
                else
                {
                    value = Common.Resource.Resource.negative;
                }
                cellValue.Value = value;
            }
            else if (col.Value == Common.Nda.Curve.AxisType.AccumulationCycle)
            {
                // Works like AccumulationCap but in the user's display units. The current capacity
                // and the converted LastStepCap are added, converted back to base units with
                // ToBaseCap, and then formatted with the current step's range from CurStepRangeF.
                if (sysConfig.SysDA.EnableCapAccumulation)
                {
                    if (StepType.IsCharge((StepType.type)file.StepType()))
                    {
                        double value = file.CCap(sysConfig.SysUnit);
                        Common.Nda.Curve.StepParam preStepParam = btsData.LookForUpStep(rowIndex);
                        if (preStepParam != null)
                        {
                            value += sysConfig.SysUnit.ToDisplayCap(preStepParam.LastStepCap);
                        }
                        cellValue.Value = sysConfig.SysUnit.ToDisplayCapStr(
                            sysConfig.SysUnit.ToBaseCap(value).ToString(), file.CurStepRangeF(), false);
                    }
                    else if (StepType.IsDisCharge((StepType.type)file.StepType()))
                    {
                        double value = file.DCap(sysConfig.SysUnit);
                        Common.Nda.Curve.StepParam preStepParam = btsData.LookForUpStep(rowIndex);
                        if (preStepParam != null)
                        {
                            value += sysConfig.SysUnit.ToDisplayCap(preStepParam.LastStepCap);
                        }
                        cellValue.Value = sysConfig.SysUnit.ToDisplayCapStr(
                            sysConfig.SysUnit.ToBaseCap(value).ToString(), file.CurStepRangeF(), false);
                    }
                    else
                    {
                        // Non-charge and non-discharge records, and accumulation turned off, fall
                        // back to the generic file formatter for this column.
                        cellValue.Value = Common.Nda.Curve.ToDisplayValueStr(file, col.Value,
                            sysConfig.SysUnit, false, 0, NdcDefine.NDC_DATA_TYPE.DT_NONE);
                    }
                }
                else
                {
                    cellValue.Value = Common.Nda.Curve.ToDisplayValueStr(file, col.Value,
                            sysConfig.SysUnit, false, 0, NdcDefine.NDC_DATA_TYPE.DT_NONE);
                }
            }
            //行号
            else if (col.Value == Common.Nda.Curve.AxisType.RowIndex)
            {
                // Shows the row's Index, which is the record's sequence ID. After the index
                // adjustment above it can differ from the grid position.
                cellValue.Value = btsData.TreeGridRows[rowIndex].Index.ToString();
            }
            //CCR
            else if (col.Value == Common.Nda.Curve.AxisType.CCR)
            {
                // CCR is a percentage based on the step that LookForUpStep returns. A missing
                // step, or a zero denominator check, shows "0.00".
                Common.Nda.Curve.StepParam preStepParam = btsData.LookForUpStep(rowIndex);
                if (sysConfig.SysDA.EnableCapAccumulation)
                {
                    if (preStepParam == null || BTS.IsZero(preStepParam.AccumulationCapInCycle))
                    {
                        cellValue.Value = "0.00";
                    }
                    else
                    {
                        double value;
                        if (StepType.IsCharge((StepType.type)file.StepType()))
                        {
                            value = file.CCap(sysConfig.SysUnit) + sysConfig.SysUnit.ToDisplayCap(preStepParam.LastStepCap);
                        }
                        else if (StepType.IsDisCharge((StepType.type)file.StepType()))
                        {
                            value = file.DCap(sysConfig.SysUnit) + sysConfig.SysUnit.ToDisplayCap(preStepParam.LastStepCap);
                        }
                        else
                        {
                            value = sysConfig.SysUnit.ToDisplayCap(preStepParam.LastStepCap);
                        }
                        // Example with accumulation: current CCap 20, LastStepCap 30,
                        // AccumulationCapInCycle 100 gives (20 + 30) × 100 / 100 = 50.00. Rest
                        // records use LastStepCap alone as the numerator.
                        cellValue.Value = String.Format("{0:F2}",
                            value * 100 / sysConfig.SysUnit.ToDisplayCap(preStepParam.AccumulationCapInCycle));
                    }
                }
                else if (preStepParam == null || BTS.IsZero(preStepParam.Cap))
                {
                    cellValue.Value = "0.00";
                }
                else if (StepType.IsCharge((StepType.type)file.StepType()))
                {
                    cellValue.Value
                        = String.Format("{0:F2}", btsData.File.CCap(sysConfig.SysUnit) * 100 / sysConfig.SysUnit.ToDisplayCap(preStepParam.CCap));
                }
                else if (StepType.IsDisCharge((StepType.type)file.StepType()))
                {
                    cellValue.Value
                        = String.Format("{0:F2}", btsData.File.DCap(sysConfig.SysUnit) * 100 / sysConfig.SysUnit.ToDisplayCap(preStepParam.DCap));
                }
                else
                {
                    cellValue.Value = "0.00";
                }
            }
            else if (col.Value == Common.Nda.Curve.AxisType.CCRGITT)
            {
                // The GITT column's text comes entirely from BTSData for this row index.
                cellValue.Value = btsData.GetGittValue(rowIndex);
            }
            else
            {
                // All remaining columns use the generic file formatter with no aux type and no NDC
                // data type.
                cellValue.Value = Common.Nda.Curve.ToDisplayValueStr(file, col.Value, sysConfig.SysUnit, false,
                    0, NdcDefine.NDC_DATA_TYPE.DT_NONE);
            }
            // Every branch that got this far counts as filled, including branches that left Value
            // unchanged, such as a cycle that was not found.
            return true;
        }
    }
}
