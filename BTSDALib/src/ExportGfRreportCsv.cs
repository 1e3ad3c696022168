/*
 * Exports the battery-test data of one ExportTask to a CSV file as cycle rows, step rows or raw
 * detail records. Each kind can use a Vertical layout, a Vertical2 layout or a side-by-side
 * horizontal layout. ExportSingleTask creates the CsvStreamWriter and hands off to ExportCycle,
 * ExportStep or ExportDetail, and each of these picks a layout writer. Every layout writer calls
 * ExportTitleRow before its data rows; that call writes the headings, saves them and empties the
 * buffer, and the data rows are then filled through ExportCycleCell, ExportStepCell or
 * ExportDetailCell. Cells are addressed by buffer row and column counted from 1, most writers
 * flush and clear the buffer after 999 rows and restart at row 1, and channel data is looked up by
 * ExportItem.Key in _dicCycles and _dicNdc while progress goes through _rowCount, _rowIndex and
 * UpdataProgress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BTSDALib.Export;
using Common;
using Common.Nda;
using Common.Ndc;
using static Common.Nda.Curve;
using static Common.Step;

namespace BTSDALib
{
    /// <summary>
    /// 报告导出CSV
    /// </summary>
    public class ExportGfRreportCsv : ExportGfRreportBase
    {
        /// <summary>
        /// This holds the state of the task being exported. It is reset by each ExportSingleTask
        /// call, so tasks cannot run in parallel on one instance.
        /// </summary>
        private ExportTask _currTask = null;
        /// <summary>
        /// The buffered writer for the current task's file. Cells are set by [row, column] relative
        /// to the last Clear, so after each Save and Clear the writers restart their row counter at
        /// 1. ExportSingleTask replaces it for each task.
        /// </summary>
        private CsvStreamWriter _csv = null;
        /// <summary>
        /// This holds the next sequence number to read for each channel in horizontal detail
        /// export.
        /// </summary>
        private Dictionary<string, UInt32> _dicSeqID = new Dictionary<string, UInt32>();

        /// <summary>
        /// Only one data kind is exported per file, chosen in the order cycle, step, detail. The
        /// final Save writes whatever remains in the buffer.
        /// </summary>
        internal override void ExportSingleTask(ExportTask task)
        {
            // Every layout writer reads channel order, file paths, custom names and channel IDs
            // from _currTask.ListTaskInfo, so it must be assigned before any of them runs.
            _currTask = task;
            // A fresh writer for each task keeps the rows of an earlier task out of this file. Its
            // path is the task's FullFileName.
            _csv = new CsvStreamWriter(task.FullFileName);
            if (_config.ExportCycle)
            {
                ExportCycle();
            }
            else if (_config.ExportStep)
            {
                ExportStep();
            }
            else if (_config.ExportDetail)
            {
                ExportDetail();
            }
            else
            {
                // With no data kind selected, nothing goes into the buffer and only the error is
                // logged. The Save below still runs.
                LogFile.LogErr("无导出类型");
            }

            _csv.Save();
        }
        
        /// <summary>
        /// 添加各列的标题
        /// </summary>
        /// <param name="nRowIndex">the buffer row of the first heading row</param>
        /// <param name="bAppend">whether the saved rows are added to the file or start it</param>
        private void ExportTitleRow(List<AxisType> listDataType, List<AuxDataTypeWithFlag> listAuxData, int nColTeamCount, Curve.DataType dt, int nRowIndex = 1, bool bAppend = false)
        {
            // The title row follows any custom heading rows. With CustomHeadRow 2 and nRowIndex 1,
            // the titles go in row 3.

            if (_config.CustomHeadRow > 0 && _config.CustomHeadCol > 0)
            {
                // Custom heading rows come from ListHead as a list of rows, each a list of cells.
                // Missing rows or cells are left blank but still take their place, so the block is
                // always CustomHeadRow by CustomHeadCol. For example, CustomHeadRow 2,
                // CustomHeadCol 3 and a ListHead holding one row of two entries fill cells (1,1)
                // and (1,2) and leave row 2 empty.
                for (int i = 0; i < _config.CustomHeadRow; i++)
                {
                    int nColIndex = 1;
                    for (int j = 0; j < _config.CustomHeadCol; j++)
                    {
                        if (_config.ListHead.Count > i && _config.ListHead[i].Count > j)
                        {
                            _csv[nRowIndex, nColIndex] = _config.ListHead[i][j];
                        }
                        nColIndex++;
                    }
                    nRowIndex++;
                }
            }

            // Vertical writes a single group of field titles, because every channel's rows sit
            // under the same columns. The channel name goes in column 1 of the data rows, not
            // here.
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                // Column 1 is kept for the file or channel name, which the vertical exporters
                // write at the start of each block.
                int nColIndex = 2;
                foreach (AxisType t in listDataType)
                {
                    // An auxiliary axis expands into one column for each auxiliary channel whose
                    // unit matches the axis unit. The data writers must use the same matching to
                    // stay aligned.
                    if (Curve.IsAuxData(t))
                    {
                        // The axis unit is compared with the unit of each auxiliary channel's data
                        // type. An auxiliary axis with no matching channel adds no column at all,
                        // and one that matches three channels adds three.
                        Unit.type uAux = Curve.UnitType(t, RateType.Step);
                        foreach (AuxDataTypeWithFlag vAux in listAuxData)
                        {
                            Unit.type uAuxVar = AuxDataType.UnitType(vAux.AuxDataTypee);
                            if (uAux == uAuxVar)
                            {
                                // One heading is written for each matched auxiliary channel.
                                // GetTitle receives the channel entry along with the data kind and
                                // the axis.
                                _csv[nRowIndex, nColIndex] = GetTitle(dt, t, vAux);
                                nColIndex++;
                            }
                        }
                    }
                    else
                    {
                        // Non-auxiliary headings take the test info of the first entry of
                        // _dicCycles. First throws InvalidOperationException on an empty
                        // dictionary, so at least one channel must have cycle data when such an
                        // axis is listed.
                        _csv[nRowIndex, nColIndex] = GetTitile(dt, t, _dicCycles.First().Value.TestInfo);
                        nColIndex++;
                    }
                }
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical2)
            {
                int nColIndex = 2;
                // Detail data in Vertical2 puts its name on a row of its own above the titles, so
                // titles start in column 1.
                if (dt == Curve.DataType.Data)
                {
                    nColIndex = 1;
                }
                // The field titles are repeated once per group. The group count is the number of
                // valid cycles, steps, or listed steps, depending on the caller.
                for (int i = 0; i < nColTeamCount; i++)
                {
                    // The same field titles are repeated nColTeamCount times. With 0 groups no
                    // field title is written. With 3 groups and two plain axes, six titles fill
                    // columns 2 to 7, or columns 1 to 6 for detail data.
                    foreach (AxisType t in listDataType)
                    {
                        if (Curve.IsAuxData(t))
                        {
                            Unit.type uAux = Curve.UnitType(t, RateType.Step);
                            foreach (AuxDataTypeWithFlag vAux in listAuxData)
                            {
                                Unit.type uAuxVar = AuxDataType.UnitType(vAux.AuxDataTypee);
                                if (uAux == uAuxVar)
                                {
                                    _csv[nRowIndex, nColIndex] = GetTitle(dt, t, vAux);
                                    nColIndex++;
                                }
                            }
                        }
                        else
                        {
                            _csv[nRowIndex, nColIndex] = GetTitile(dt, t, _dicCycles.First().Value.TestInfo);
                            nColIndex++;
                        }
                    }
                }
            }
            else
            {
                // The horizontal layout places channels side by side. Its title area has an
                // optional channel-name row and a field-title row. Each channel owns a block of
                // columns as wide as GetAuxDataCount reports for the axis list and the auxiliary
                // list passed in.
                int nColIndex = 1;
                // With ExportByChl set, the name row is left out and the field titles take the
                // first row after the custom headings.
                if (!_config.ExportByChl)
                {
                    // Names are written in ListTaskInfo order. The horizontal data writers fill
                    // their blocks in the same order, so each name heads its channel's columns.
                    for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
                    {
                        // The channel label is the file name without extension, else the custom
                        // name, else a CH unit-channel text. Every writer that labels a channel
                        // uses this same three-step choice.
                        if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                        {
                            _csv[nRowIndex, nColIndex] = Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath);
                        }
                        else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                        {
                            _csv[nRowIndex, nColIndex] = _currTask.ListTaskInfo[i].CustomName;
                        }
                        else
                        {
                            // For example, unit 2 and channel 5 give CH2-5.
                            _csv[nRowIndex, nColIndex] = string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID);
                        }
                        // A channel name heads each channel block, and the column moves on by that
                        // channel's full block width.
                        nColIndex += GetAuxDataCount(listDataType, listAuxData);
                    }
                    // The row moves on only when the name row was written. With ExportByChl set,
                    // the field titles therefore stay on the row right after the custom headings.
                    nRowIndex++;
                }

                // The field title row follows the per-channel name row when names are written.
                nColIndex = 1;
                // Field titles for each channel use that channel's own test info. The Vertical and
                // Vertical2 branches use the first entry of _dicCycles instead.
                foreach (ExportItem task in _currTask.ListTaskInfo)
                {
                    // Channels with no cycle data get no titles, so their block collapses in the
                    // title row.
                    if (_dicCycles.ContainsKey(task.Key))
                    {
                        foreach (AxisType t in listDataType)
                        {
                            if (Curve.IsAuxData(t))
                            {
                                Unit.type uAux = Curve.UnitType(t, RateType.Step);
                                foreach (AuxDataTypeWithFlag vAux in listAuxData)
                                {
                                    Unit.type uAuxVar = AuxDataType.UnitType(vAux.AuxDataTypee);
                                    if (uAux == uAuxVar)
                                    {
                                        _csv[nRowIndex, nColIndex] = GetTitle(dt, t, vAux);
                                        nColIndex++;
                                    }
                                }
                            }
                            else
                            {
                                _csv[nRowIndex, nColIndex] = GetTitile(dt, t, _dicCycles[task.Key].TestInfo);
                                nColIndex++;
                            }
                        }
                    }
                }
            }
            // The title rows are flushed and the buffer is emptied. Data rows can then restart at
            // row 1 of the buffer while the titles stay in the file above them.
            _csv.Save(bAppend);
            // The buffer is empty once this returns, so every caller begins its data rows at row
            // 1.
            _csv.Clear();
        }

        /// <summary>
        /// 获取时间的单元格内容
        /// </summary>
        /// <param name="dValue">ndc单位的值</param>
        /// <param name="u">时间单位</param>
        /// <returns>字符串</returns>
        private string GetTimeCell(double dValue, Unit.UnitIndex u, float fRange)
        {
            // Absolute-time units are formatted as a date or as a number. Other time units go
            // through normal unit conversion.
            if (u == Unit.UnitIndex.AbsTimeDateTime || u == Unit.UnitIndex.AbsTimeNumber)
            {
                bool bNumber = u == Unit.UnitIndex.AbsTimeNumber;
                return SystemUnit.SetTimeDispaly(dValue, bNumber);
            }
            else
            {
                Unit.type ut = Unit.GetUnitType(u);
                // Callers pass raw times such as cycle.ChgTime or ndc.TestTime() without
                // converting them. The conversion to the chosen time unit happens inside
                // ToDisplayValueStr.
                return _sysUnit.ToDisplayValueStr(dValue, ut, fRange);
            }
        }
        /// <summary>
        /// 获取容量倍率
        /// </summary>
        /// <param name="testInfo">测试信息</param>
        /// <param name="ndc">ndc文件</param>
        /// <param name="dBaseCap">已经累计的容量, ndc单位</param>
        /// <param name="t">轴类型</param>
        /// <returns>字符串</returns>
        private string GetCapRateCell(ExportDataTestInfo testInfo, IBTSFile ndc, double dBaseCap, AxisType t)
        {
            // The carried-in total is in NDC base units and is converted to display units before
            // the current record's display value is added.
            double dCap = SystemUnit.ToDisplayValue(dBaseCap, Unit.UnitIndex.Cap) + Curve.ToDisplayValue(ndc, t, Unit.UnitIndex.Cap);
            // CurStepRangeF reads the range of the record under the file cursor. The detail writer
            // has already moved the cursor to the main record before calling here, and that range
            // sets the display precision of the rate.
            return GetRate(testInfo, dCap, true, ndc.CurStepRangeF());
        }
        /// <summary>
        /// 获取能量倍率
        /// </summary>
        /// <param name="testInfo">测试信息</param>
        /// <param name="ndc">ndc文件</param>
        /// <param name="dBaseEng">已经累计的能量</param>
        /// <param name="t">轴类型</param>
        /// <returns>字符串</returns>
        private string GetEngRateCell(ExportDataTestInfo testInfo, IBTSFile ndc, double dBaseEng, AxisType t)
        {
            // The energy rate is built the same way as the capacity rate. The carried energy in
            // base units is converted to display units, the record's energy is added, and GetRate
            // is called with bCap false so it chooses the energy rate unit.
            double dCur = SystemUnit.ToDisplayValue(dBaseEng, Unit.UnitIndex.Eng) + Curve.ToDisplayValue(ndc, t, Unit.UnitIndex.Eng);
            return GetRate(testInfo, dCur, false, ndc.CurStepRangeF());
        }
        /// <summary>
        /// 获取倍率
        /// </summary>
        /// <param name="testInfo">测试信息</param>
        /// <param name="dValue">真实值</param>
        /// <param name="bCap">true容量,false能量</param>
        /// <param name="fCurrRange">当前档位</param>
        /// <returns>倍率字符串</returns>
        private string GetRate(ExportDataTestInfo testInfo, double dValue, bool bCap, float fCurrRange)
        {
            // The rate is the value divided by the battery "mass" field, converted to the unit
            // implied by the rate type. If the mass text does not parse, the default value is
            // shown.
            double dMass = 0;
            // The rate unit depends on the test's rate type and on whether capacity or energy is
            // rated. The unit type and precision are fixed before the mass is parsed, so the
            // default value below uses the same unit as a real rate.
            Unit.UnitIndex inde = Step.GetRateUnit(_sysUnit, testInfo.GetRateType(), bCap);
            Unit.type t = Unit.GetUnitType(inde);
            // strRadio is appended to "f" to build a fixed-point format. If it were "3", a rate of
            // 0.5 would print as 0.500.
            string strRadio = _sysUnit.GetRadioStr(inde, fCurrRange);
            // double.TryParse uses the current culture. A blank mass, text, or a number written
            // with a different decimal separator therefore falls to the default value.
            if (double.TryParse(testInfo.GetBatteryMass(), out dMass))
            {
                // The rate types are checked in enum order, so each band covers the values above
                // the previous band. The band order of RateType must not change.
                if (testInfo.GetRateType() <= RateType.Ratio5)
                {
                    // The parsed mass is taken as a base value in the RCap unit and converted to
                    // display units. This matches dValue, which every caller passes in display
                    // units.
                    dMass = SystemUnit.ToDisplayValue(dMass, Unit.UnitIndex.RCap);
                    // For example, a capacity of 2.0 with a mass of 1.0 gives a rate of 2.0.
                    // Division by a zero mass is not guarded, so the display gets whatever double
                    // division yields.
                    double dRate = dValue / dMass;
                    // This band is formatted through the unit system. The other bands use the
                    // precision string from GetRadioStr directly.
                    return _sysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(dRate, Unit.UnitIndex._04X), t, fCurrRange);
                }
                // A rate type that reaches this test is above Ratio5, and the mass is read as a
                // power in Watt units. For example, a display energy of 10 with a mass that
                // converts to 5 gives 2, printed with the strRadio precision.
                if (testInfo.GetRateType() <= RateType.Power5)
                {
                    dMass = SystemUnit.ToDisplayValue(dMass, Unit.UnitIndex.Watt);
                    double dRate = dValue / dMass;
                    return dRate.ToString("f" + strRadio);
                }
                // Above Power5, the mass is read as a resistance in Ohm units. The division and
                // the formatting follow the power band.
                if (testInfo.GetRateType() <= RateType.Res5)
                {
                    dMass = SystemUnit.ToDisplayValue(dMass, Unit.UnitIndex.Ohm);
                    double dRate = dValue / dMass;
                    return dRate.ToString("f" + strRadio);
                }
                // Above Res5, the mass is read in AmpRate units, and the same division gives the
                // rate.
                if (testInfo.GetRateType() <= RateType.Current5)
                {
                    dMass = SystemUnit.ToDisplayValue(dMass, Unit.UnitIndex.AmpRate);
                    double dRate = dValue / dMass;
                    return dRate.ToString("f" + strRadio);
                }
                // Rate types past Current5 have no formula and show the default value.
                return MakeDefaultValue(t, fCurrRange);
            }
            else
            {
                return MakeDefaultValue(t, fCurrRange);
            }
        }
        /// <summary>
        /// 生成默认值
        /// </summary>
        /// <param name="u">单位类型</param>
        /// <param name="fCurrRange">当前档位</param>
        /// <returns></returns>
        private string MakeDefaultValue(Unit.type u, float fCurrRange)
        {
            // Empty cells show either a formatted zero or "-", depending on configuration.
            if (_config.IsDefaultZero)
            {
                // The zero goes through the same formatter as real values, so it gets the unit's
                // decimal places. For example, a three-place unit shows 0.000.
                return _sysUnit.ToDisplayValueStr(0, u, fCurrRange);
            }
            else
            {
                // The dash does not depend on the unit or the range.
                return "-";
            }
        }
        #region 循环数据
        /// <summary>
        /// 导出循环数据
        /// </summary>
        private void ExportCycle()
        {
            // Any style other than Vertical and Vertical2, Horizontal included, goes to the
            // horizontal writer.
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                ExportCycleVertical();
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical2)
            {
                ExportCycleVertical2();
            }
            else
            {
                ExportCycleHorizontal();
            }
        }
        /// <summary>
        /// 导出横排样式的循环数据
        /// </summary>
        private void ExportCycleHorizontal()
        {
            // Each output row is one cycle position across all channels. Columns start at 1
            // because this layout has no name column.
            int nRowIndex = 1;
            int nColIndex = 1;
            //总行数
            _rowCount = 0;
            _rowIndex = 0;

            // With no tasks, nothing is written, not even titles.
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            //获取附加值类型
            string strChlKey = _currTask.ListTaskInfo[0].Key;
            // The auxiliary list is taken from the first task's NDC test info and drives both the
            // titles and the cells of every channel. If that channel has no NDC entry, the list
            // stays empty and auxiliary axes add no columns.
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strChlKey))
            {
                listAuxData = _dicNdc[strChlKey].TestInfo.ListAuxData;
            }


            //添加标题行
            ExportTitleRow(_config.ListCycleDataType, listAuxData, 0, Curve.DataType.Cycle);


            // The row count is the maximum over every entry of _dicCycles, not just over the
            // channels in this task's list.
            int nMaxRowCount = 0;
            //先获取所有通道的循环数
            foreach (KeyValuePair<string, ExportDataItem> v in _dicCycles)
            {
                // The row count is the longest cycle list of any channel. Shorter channels leave
                // blank blocks.
                if (v.Value.ListCycle.Count > nMaxRowCount)
                {
                    nMaxRowCount = v.Value.ListCycle.Count;
                }
            }
            _rowCount = nMaxRowCount;
            _rowIndex = 0;
            // The total is set before the first row, so the first progress report shows 0 rows
            // done.
            UpdataProgress();

            //是否导出附加量
            bool bExportAux = HasAuxAxis(_config.ListCycleDataType);


            //导出循环数据
            for (int i = 0; i < nMaxRowCount; i++)
            {
                // Cycle numbers are taken as list position plus 1. The filter is applied to that
                // number, not to the stored CycleID.
                if (!_config.CycleRange.IsValidCycle((uint)i + 1))
                {
                    // A filtered position writes nothing and leaves nRowIndex unchanged. The next
                    // valid cycle takes this row, so no blank rows appear.
                    continue;
                }

                nColIndex = 1;
                // Channels are walked in ListTaskInfo order. A channel missing from _dicCycles
                // gets neither cells nor padding, which matches the field-title row, where it also
                // gets no titles.
                foreach (ExportItem task in _currTask.ListTaskInfo)
                {
                    // Cells are written only when the channel has NDC data, cycle data and a cycle
                    // at this position. ExportCycleCell then moves nColIndex past the whole block.
                    if (_dicNdc.ContainsKey(task.Key) && _dicCycles.ContainsKey(task.Key) && _dicCycles[task.Key].ListCycle.Count > i)
                    {
                        // Position i selects the i-th stored cycle, so channels line up by
                        // position rather than by CycleID.
                        CycleParam cycle = _dicCycles[task.Key].ListCycle[i];
                        ExportCycleCell(nRowIndex, ref nColIndex, cycle, task.Key, listAuxData, bExportAux, task.Chl);
                    }
                    else if (_dicCycles.ContainsKey(task.Key))
                    {
                        // Channels without this cycle keep their column block empty.
                        nColIndex += GetAuxDataCount(_config.ListCycleDataType, _dicCycles[task.Key].TestInfo.ListAuxData);
                    }
                }
                // This writer has no 1000-row flush, so all cycle rows stay in the buffer until
                // ExportSingleTask saves.
                nRowIndex++;
                // _rowIndex is set from the position rather than incremented, so positions skipped
                // by the filter still count as done.
                _rowIndex = i + 1;
                UpdataProgress();
            }
        }
        
        /// <summary>
        /// 导出竖排样式的循环数据
        /// </summary>
        private void ExportCycleVertical()
        {
            // Channels are written one below another. A channel's first data row carries its name
            // in column 1, and every cycle row puts its cells from column 2.
            int nRowIndex = 1;
            int nColIndex = 1;
            //总行数
            _rowCount = 0;
            _rowIndex = 0;

            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            //获取附加值类型
            string strChlKey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strChlKey))
            {
                listAuxData = _dicNdc[strChlKey].TestInfo.ListAuxData;
            }

            //统计总行数
            foreach (ExportItem task in _currTask.ListTaskInfo)
            {
                if (_dicCycles.ContainsKey(task.Key))
                {
                    // The progress total counts every cycle, including those later skipped by the
                    // cycle filter.
                    _rowCount += _dicCycles[task.Key].ListCycle.Count;
                }
            }

            //是否导出附加量
            bool bExportAux = HasAuxAxis(_config.ListCycleDataType);

            //添加标题行
            ExportTitleRow(_config.ListCycleDataType, listAuxData, 0, Curve.DataType.Cycle);

            //导出循环数据
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                // strChlKey now names the current channel. The first channel's key was needed only
                // to pick listAuxData.
                strChlKey = _currTask.ListTaskInfo[i].Key;
                // Channels lacking NDC data or cycle data take no rows at all.
                if (_dicNdc.ContainsKey(strChlKey) && _dicCycles.ContainsKey(strChlKey))
                {
                    //添加行首
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                    {
                        _csv[nRowIndex, 1] = Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath);
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                    {
                        _csv[nRowIndex, 1] = _currTask.ListTaskInfo[i].CustomName;
                    }
                    else
                    {
                        _csv[nRowIndex, 1] = string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID);
                    }

                    // A channel with no cycles still takes one row for its name.
                    if (_dicCycles[strChlKey].ListCycle.Count <= 0)
                    {
                        nRowIndex++;
                    }
                    else
                    {
                        foreach (CycleParam cycle in _dicCycles[strChlKey].ListCycle)
                        {
                            // The filter here tests the stored CycleID. The horizontal and
                            // Vertical2 writers test the list position plus 1 instead.
                            if (_config.CycleRange.IsValidCycle(cycle.CycleID))
                            {
                                // Column 1 holds the name only on the channel's first row. Each
                                // data row restarts at column 2.
                                nColIndex = 2;
                                ExportCycleCell(nRowIndex, ref nColIndex, cycle, strChlKey, listAuxData, bExportAux, _currTask.ListTaskInfo[i].Chl);
                                nRowIndex++;
                                _rowIndex++;
                                UpdataProgress();
                                // Every 1000 buffered rows are written out and the buffer is
                                // cleared. This bounds memory on large exports. Row numbering
                                // restarts at 1 because the buffer is relative to the last flush.
                                if (nRowIndex >= 1000)
                                {
                                    _csv.Save();
                                    _csv.Clear();
                                    nRowIndex = 1;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 导出竖排样式的循环数据
        /// </summary>
        private void ExportCycleVertical2()
        {
            // Writes one row per channel, with the name in column 1 and, to its right, one group
            // of columns for each valid cycle position.
            int nRowIndex = 1;
            int nColIndex = 1;
            //总行数
            _rowCount = _currTask.ListTaskInfo.Count;
            _rowIndex = 0;

            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            //获取附加值类型
            string strChlKey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strChlKey))
            {
                listAuxData = _dicNdc[strChlKey].TestInfo.ListAuxData;
            }

            //获取最大循环数
            int nMaxRowCount = 0;
            //先获取所有通道的循环数
            foreach (KeyValuePair<string, ExportDataItem> v in _dicCycles)
            {
                // The widest channel's cycle count sets how many positions are checked, both for
                // the titles and for every row.
                if (v.Value.ListCycle.Count > nMaxRowCount)
                {
                    nMaxRowCount = v.Value.ListCycle.Count;
                }
            }
            int nIndexCount = 0;
            // Title groups are counted with the same position-based cycle filter that the data
            // loop uses below, so the groups and data columns line up.
            for (int i = 0; i < nMaxRowCount; i++)
            {
                // For example, with 5 positions and a range that admits cycles 2 and 3, two title
                // groups are written.
                if (_config.CycleRange.IsValidCycle((uint)i + 1))
                {
                    nIndexCount++;
                }
            }
            //添加标题行
            ExportTitleRow(_config.ListCycleDataType, listAuxData, nIndexCount, Curve.DataType.Cycle);
            //是否导出附加量
            bool bExportAux = HasAuxAxis(_config.ListCycleDataType);

            //导出循环数据
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                strChlKey = _currTask.ListTaskInfo[i].Key;
                if (_dicNdc.ContainsKey(strChlKey) && _dicCycles.ContainsKey(strChlKey))
                {
                    //添加行首
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                    {
                        _csv[nRowIndex, 1] = Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath);
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                    {
                        _csv[nRowIndex, 1] = _currTask.ListTaskInfo[i].CustomName;
                    }
                    else
                    {
                        _csv[nRowIndex, 1] = string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID);
                    }
                    // Every channel's groups start at column 2, right after its name.
                    nColIndex = 2;
                    for (int j = 0; j < nMaxRowCount; j++)
                    {
                        if (_config.CycleRange.IsValidCycle((uint)j + 1))
                        {
                            // Cycles are stored in order, so once this channel runs out, no later
                            // position can exist.
                            if (j >= _dicCycles[strChlKey].ListCycle.Count)
                            {
                                break;
                            }

                            CycleParam cycle = _dicCycles[strChlKey].ListCycle[j];
                            // ExportCycleCell moves nColIndex past one full group, so the next
                            // valid position writes straight after it. Filtered positions leave no
                            // gap.
                            ExportCycleCell(nRowIndex, ref nColIndex, cycle, strChlKey, listAuxData, bExportAux, _currTask.ListTaskInfo[i].Chl);
                        }
                    }
                    // A channel with fewer cycles leaves its trailing groups empty, because the
                    // loop stops at its last cycle.
                    nRowIndex++;
                    _rowIndex++;
                    UpdataProgress();
                    // This check runs once per channel row, so the buffer is flushed only after
                    // 999 channel rows.
                    if (nRowIndex >= 1000)
                    {
                        _csv.Save();
                        _csv.Clear();
                        nRowIndex = 1;
                    }


                }
            }
        }
        /// <summary>
        /// 写一个单元格的内容
        /// </summary>
        /// <param name="nRowIndex">行号0开始</param>
        /// <param name="nColIndex">列号0开始</param>
        /// <param name="cycle">循环信息</param>
        /// <param name="strChlKey">通道键</param>
        /// <param name="listAuxData">附加类型</param>
        /// <param name="bAux">是否导出</param>
        /// <param name="chl">通道信息，用来判断是否是辅助通道</param>
        private void ExportCycleCell(int nRowIndex, ref int nColIndex, CycleParam cycle, string strChlKey, List<AuxDataTypeWithFlag> listAuxData, bool bAux, Channel chl)
        {
            //获取所有循环
            List<CycleParam> listCycle = _dicCycles[strChlKey].ListCycle;
            //获取试验信息
            ExportDataTestInfo testInfo = _dicCycles[strChlKey].TestInfo;
            // The file is handed to the calculations below that read records: midpoint voltages,
            // platform time and capacity, CC capacity and DCIR.
            IBTSFile ndcCurr = _dicNdc[strChlKey].BtsFile;

            //获取必要的附加通道类型
            Dictionary<long, ReportBase.AuxStepParam> dicAuxValue = new Dictionary<long, ReportBase.AuxStepParam>();
            // Auxiliary statistics are gathered only when an auxiliary axis is listed. They cover
            // only the cycle's records from StartSeqID to EndSeqID.
            if (bAux)
            {
                // The returned dictionary is keyed by long. The lookups below use the plain AuxID
                // for most types, and an AuxKey built from ID, type and type ID for types numbered
                // above 1000.
                dicAuxValue = ReportBase.GetAuxData(ndcCurr, _dicCycles[strChlKey].TestInfo.ListCustomItem, _dicCycles[strChlKey].TestInfo.ListCustomDItem, _dicCycles[strChlKey].TestInfo.AuxParam9, cycle.StartSeqID, cycle.EndSeqID);
            }

            foreach (AxisType t in _config.ListCycleDataType)
            {
                // The unit type of each axis depends on the channel's rate type. ut is used to
                // format values, and ni is the unit index that time cells and precision lookups
                // need.
                Unit.type ut = Curve.UnitType(t, testInfo.GetRateType());
                Unit.UnitIndex ni = _sysUnit.GetUnitIndex(ut);
                // The range comes from the channel's NDC test info and sets the precision of every
                // formatted cell in the row.
                float fCurrRange = _dicNdc[strChlKey].TestInfo.CurrRange;
                string strPoint = _sysUnit.GetRadioStr(ni, _dicNdc[strChlKey].TestInfo.CurrRange);
                //附加字段
                if (Curve.IsAuxData(t))
                {
                    // Auxiliary cells are written in listAuxData order, one for each channel whose
                    // unit matches. This is the same order and matching the title row used, so
                    // cells stay under their headings.
                    foreach (AuxDataTypeWithFlag vAux in listAuxData)
                    {
                        Unit.type uAuxVar = AuxDataType.UnitType(vAux.AuxDataTypee);
                        if (ut == uAuxVar)
                        {
                            ReportBase.AuxStepParam asp = null;
                            // Temperature and N types are looked up first by AuxID and then by the
                            // NDC data type stored on the auxiliary entry.
                            if (vAux.AuxDataTypee == AuxDataType.type.TempSample ||
                                vAux.AuxDataTypee == AuxDataType.type.TempEnv ||
                                vAux.AuxDataTypee == AuxDataType.type.TempCell ||
                                vAux.AuxDataTypee == AuxDataType.type.N)
                            {
                                // Temperature and N auxiliary entries hold a second-level table
                                // keyed by NDC data type. The value is taken only when both levels
                                // are present.
                                if (dicAuxValue.ContainsKey(vAux.AuxID) && dicAuxValue[vAux.AuxID].DicCustomValue.ContainsKey((Common.Ndc.NdcDefine.NDC_DATA_TYPE)vAux.NdcDataType))
                                {
                                    asp = dicAuxValue[vAux.AuxID].DicCustomValue[(Common.Ndc.NdcDefine.NDC_DATA_TYPE)vAux.NdcDataType];
                                }
                            }
                            else if (((int)vAux.AuxDataTypee) > 1000)
                            {
                                // The fourth key part is 0 here and in the step writer. The key
                                // has to match how GetAuxData keyed its result, or the lookup
                                // finds nothing.
                                long lKey = AuxKey.GetKey(vAux.AuxID, vAux.AuxType, vAux.TypeID, 0);
                                if (dicAuxValue.ContainsKey(lKey))
                                {
                                    asp = dicAuxValue[lKey];
                                }
                            }
                            else
                            {
                                // All other types are keyed by AuxID alone.
                                if (dicAuxValue.ContainsKey(vAux.AuxID))
                                {
                                    asp = dicAuxValue[vAux.AuxID];
                                }
                            }

                            // A channel without statistics still gets a cell, showing 0 in the
                            // axis unit, so the column count stays fixed.
                            double dValue = 0;
                            if (asp != null)
                            {
                                // Each auxiliary axis maps to one statistic of the entry. An
                                // auxiliary axis not listed here writes 0.
                                if (t == AxisType.AuxMaxVolt)
                                {
                                    dValue = asp.MaxVolt;
                                }
                                else if (t == AxisType.AuxMinVolt)
                                {
                                    dValue = asp.MinVolt;
                                }
                                else if (t == AxisType.AuxStartVolt)
                                {
                                    dValue = asp.StartVolt;
                                }
                                else if (t == AxisType.AuxEndVolt)
                                {
                                    dValue = asp.EndVolt;
                                }
                                else if (t == AxisType.AuxMaxTemp)
                                {
                                    dValue = asp.MaxTemp;
                                }
                                else if (t == AxisType.AuxMinTemp)
                                {
                                    dValue = asp.MinTemp;
                                }
                                else if (t == AxisType.AuxStartTemp)
                                {
                                    dValue = asp.StartTemp;
                                }
                                else if (t == AxisType.AuxEndTemp)
                                {
                                    dValue = asp.EndTemp;
                                }
                                else if (t == AxisType.AuxChgMaxTemp)
                                {
                                    dValue = asp.ChgMaxTemp;
                                }
                                else if (t == AxisType.AuxChgMinTemp)
                                {
                                    dValue = asp.ChgMinTemp;
                                }
                                else if (t == AxisType.AuxDChgMaxTemp)
                                {
                                    dValue = asp.DChgMaxTemp;
                                }
                                else if (t == AxisType.AuxDChgMinTemp)
                                {
                                    dValue = asp.DChgMinTemp;
                                }
                                else if (t == AxisType.AuxEndIR)
                                {
                                    dValue = asp.EndIR;
                                }
                            }
                            // MaxValue and MinValue serve as "no sample" markers in the auxiliary
                            // statistics, and they are written as 0.
                            if (dValue == double.MaxValue || dValue == double.MinValue)
                            {
                                dValue = 0;
                            }
                            // The post-increment writes this cell and moves to the column of the
                            // next matched channel.
                            _csv[nRowIndex, nColIndex++] = _sysUnit.ToDisplayValueStr(dValue, ut, fCurrRange);
                        }
                    }
                    // Auxiliary columns already advanced nColIndex per matched channel, so the
                    // shared increment at the end is skipped.
                    continue;
                }

                //循环号
                if (t == AxisType.Cycle)
                {
                    // The stored CycleID is written, which can differ from the list position used
                    // by the horizontal and Vertical2 filters.
                    _csv[nRowIndex, nColIndex] = cycle.CycleID.ToString();
                }
                //充电容量
                else if (t == AxisType.CCap)
                {
                    // Capacity, energy, voltage and current values are passed in NDC base units.
                    // ToDisplayValueStr converts them to the unit chosen for ut.
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.CCap, ut, fCurrRange);
                }
                //放电容量
                else if (t == AxisType.DCap)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.DCap, ut, fCurrRange);
                }
                //充电能量
                else if (t == AxisType.CEng)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.CEng, ut, fCurrRange);
                }
                //放电能量
                else if (t == AxisType.DEng)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.DEng, ut, fCurrRange);
                }
                //充电起始电压
                else if (t == AxisType.ChgStartVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.ChgStartVolt, ut, fCurrRange);
                }
                //放电起始电压
                else if (t == AxisType.DChgStartVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.DChgStartVolt, ut, fCurrRange);
                }
                //充电截至电压
                else if (t == AxisType.ChgEndVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.ChgEndVolt, ut, fCurrRange);
                }
                //放电截至电压
                else if (t == AxisType.DChgEndVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.DChgEndVolt, ut, fCurrRange);
                }
                //充电时间
                else if (t == AxisType.ChgTime)
                {
                    // Durations use GetTimeCell with the unit index ni, because the absolute-time
                    // formats are chosen by unit index, not by unit type.
                    _csv[nRowIndex, nColIndex] = GetTimeCell(cycle.ChgTime, ni, fCurrRange);
                }
                //放电时间
                else if (t == AxisType.DChgTime)
                {
                    _csv[nRowIndex, nColIndex] = GetTimeCell(cycle.DChgTime, ni, fCurrRange);
                }
                //放电平均电压
                else if (t == AxisType.DisAvgVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.DisAvgVolt, ut, fCurrRange);
                }
                //充电平均电压
                else if (t == AxisType.ChgAvgVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.ChgAvgVolt, ut, fCurrRange);
                }
                //充电截至电流
                else if (t == AxisType.ChgEndCurr)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.ChgEndCurr, ut, fCurrRange);
                }
                //放电截至电流
                else if (t == AxisType.DChgEndCurr)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.DChgEndCurr, ut, fCurrRange);
                }
                //循环总时间
                else if (t == AxisType.TotalTime)
                {
                    _csv[nRowIndex, nColIndex] = GetTimeCell(cycle.TotalTime, ni, fCurrRange);
                }
                //截至温度
                else if (t == AxisType.EndTemp)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.EndTemp, ut, fCurrRange);
                }
                //效率
                else if (t == AxisType.Eff)
                {
                    // The efficiency comes from the cycle using the IsChgDchgEff setting. It is
                    // printed with two decimals, outside the unit system.
                    _csv[nRowIndex, nColIndex] = cycle.GetChgDchgEff(_config.IsChgDchgEff).ToString("f2");
                }
                //充电容量倍率
                else if (t == AxisType.RateCCap)
                {
                    // Rate columns convert the base capacity to display units first, because
                    // GetRate divides a display value by the mass.
                    _csv[nRowIndex, nColIndex] = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.CCap, Unit.UnitIndex.Cap), true, _dicNdc[strChlKey].TestInfo.CurrRange);
                }
                //放电容量倍率
                else if (t == AxisType.RateDCap)
                {
                    _csv[nRowIndex, nColIndex] = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.DCap, Unit.UnitIndex.Cap), true, _dicNdc[strChlKey].TestInfo.CurrRange);
                }
                //充电能量倍率
                else if (t == AxisType.RateCEng)
                {
                    _csv[nRowIndex, nColIndex] = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.CEng, Unit.UnitIndex.Eng), false, _dicNdc[strChlKey].TestInfo.CurrRange);
                }
                //放电能量倍率
                else if (t == AxisType.RateDEng)
                {
                    _csv[nRowIndex, nColIndex] = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.DEng, Unit.UnitIndex.Eng), false, _dicNdc[strChlKey].TestInfo.CurrRange);
                }
                //条码
                else if (t == AxisType.Barocde)
                {
                    // Barcode, SN and remark are copied as they are from the test info, so every
                    // cycle row of a channel repeats them.
                    _csv[nRowIndex, nColIndex] = testInfo.Barcode;
                }
                //SN
                else if (t == AxisType.SN)
                {
                    _csv[nRowIndex, nColIndex] = testInfo.SN;
                }
                //备注
                else if (t == AxisType.Remark)
                {
                    _csv[nRowIndex, nColIndex] = testInfo.Remark;
                }
                //衰减百分比
                else if (t == AxisType.DCapDiscount)
                {
                    // The fading rate is measured against the base cycle configured for this
                    // channel. _dicAttBaseCycle must hold an entry for every exported channel key.
                    double dDischargeFadingRate = cycle.GetDChgFadingRate(listCycle, _dicAttBaseCycle[strChlKey]);
                    _csv[nRowIndex, nColIndex] = dDischargeFadingRate.ToString("f2");
                }
                //开始绝对时间	
                else if (t == AxisType.StartATime)
                {
                    // Absolute start and end times use ToAbsTimeStr rather than the unit
                    // formatter.
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToAbsTimeStr(cycle.StartATime);
                }
                //截至绝对时间
                else if (t == AxisType.EndATime)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToAbsTimeStr(cycle.EndATime);
                }
                //循环容量差
                else if (t == AxisType.DiffCap)
                {
                    // The difference is discharge minus charge. For example, DCap 9.8 and CCap
                    // 10.0 gives -0.2.
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.DCap - cycle.CCap, ut, fCurrRange);
                }
                //循环能量差
                else if (t == AxisType.DiffEng)
                {
                    // For example, DEng 36.0 and CEng 37.0 give -1.0.
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.DEng - cycle.CEng, ut, fCurrRange);
                }
                //中点平均电压
                else if (t == AxisType.MidAvgVolt)
                {
                    // The midpoint voltage is computed by the cycle from the records of ndcCurr.
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.GetMidVolt(ndcCurr), ut, fCurrRange);
                }
                //光效
                else if (t == AxisType.Elight)
                {
                    _csv[nRowIndex, nColIndex] = cycle.GetEngEff(_config.IsChgDchgEff).ToString("f2");
                }
                //平台时间
                else if (t == AxisType.Platform)
                {
                    // Platform time and platform capacity both take the step ID, voltage and range
                    // from configuration. The time goes through GetTimeCell and the capacity
                    // through the unit formatter.
                    _csv[nRowIndex, nColIndex] = GetTimeCell(cycle.GetPlatPlatTime(ndcCurr, _config.PlatStepID, _config.PlatVolt, _config.PlatRange), ni, fCurrRange);
                }
                //平台容量
                else if (t == AxisType.PlatformCap)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.GetPlatCap(ndcCurr, _config.PlatStepID, _config.PlatVolt, _config.PlatRange), ut, fCurrRange);
                }
                //充电中点平均电压
                else if (t == AxisType.AcrVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.GetMidVoltChg(ndcCurr), ut, fCurrRange);
                }
                //放电中点平均电压
                else if (t == AxisType.DcrVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.GetMidVoltDChg(ndcCurr), ut, fCurrRange);
                }
                //DCIR
                else if (t == AxisType.DCIR)
                {
                    StepParam step1 = null;
                    StepParam step2 = null;
                    // The last steps in the cycle matching the two configured step IDs are used.
                    // If either is missing, the default value is shown.
                    foreach (StepParam sp in cycle.ListStep)
                    {
                        // Both IDs are tested on every step, so one step can fill both slots when
                        // the two configured IDs are equal.
                        if (sp.StepID == _config.CycleDcirStep1)
                        {
                            step1 = sp;
                        }
                        if (sp.StepID == _config.CycleDcirStep2)
                        {
                            step2 = sp;
                        }
                    }

                    if (step1 != null && step2 != null)
                    {
                        // Cycle DCIR uses Dcr1Cycle and Dcr2Cycle together with the channel's step
                        // setup. These are separate from the Dcr1 and Dcr2 that the step writer
                        // uses.
                        DcirParam dp = DcirCalculation.MackSingleDcir(ndcCurr, step1, step2, _config.Dcr1Cycle, _config.Dcr2Cycle, testInfo.Step);
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(dp.DCIR, ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                }
                //放电搁置结束电压
                else if (t == AxisType.RestEndVoltDchg)
                {
                    // HaveRestEndVoltDchg tells a real reading from an absent one, so a missing
                    // rest voltage shows the default rather than 0.
                    if (cycle.HaveRestEndVoltDchg)
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(cycle.RestEndVoltDchg, ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                }
                //充电比例
                else if (t == AxisType.CCValue)
                {
                    double dPercen = 0;
                    // The CC capacity is computed by the cycle from the step setup, the file and
                    // the voltage range. The CcCap branch below makes the same call.
                    double dCCCap = cycle.GetCCCap(testInfo.Step, ndcCurr, testInfo.VoltRange);
                    double dAllCap = cycle.CCap;
                    // The percentage is the constant-current share of the charge capacity. For
                    // example, 80 out of 100 gives 80. A zero charge capacity gives 0.
                    if (!BTS.IsZero(dAllCap))
                    {
                        dPercen = dCCCap * 100 / dAllCap;
                    }
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(dPercen, ut, fCurrRange);
                }
                //恒流充电量
                else if (t == AxisType.CcCap)
                {
                    double dCcCap = cycle.GetCCCap(testInfo.Step, ndcCurr, testInfo.VoltRange);
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(dCcCap, ut, fCurrRange);
                }
                else
                {
                    // An unsupported axis still uses one column, which keeps the following columns
                    // under their titles.
                    LogFile.LogErr(string.Format("暂不支持的类型:{0}", t));
                    nColIndex++;
                    continue;
                }
                // Every handled non-auxiliary axis takes exactly one column.
                nColIndex++;
            }
        }
        #endregion

        #region 工步数据
        /// <summary>
        /// 导出工步数据
        /// </summary>
        private void ExportStep()
        {
            // Unlike ExportCycle and ExportDetail, the fallback here is Vertical2. Only an exact
            // Horizontal match picks the horizontal writer.
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                ExportStepVertical();
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Horizontal)
            {
                ExportStepHorizontal();
            }
            else
            {
                ExportStepVertical2();
            }
        }
        /// <summary>
        /// 以横行的方式导出工步数据
        /// </summary>
        private void ExportStepHorizontal()
        {
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            //获取附加值类型
            string strChlKey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strChlKey))
            {
                listAuxData = _dicNdc[strChlKey].TestInfo.ListAuxData;
            }
            int nRowIndex = 1;
            int nColIndex = 1;

            Dictionary<UInt32, int> dicCycle = new Dictionary<uint, int>();
            //循环个数
            int nMaxCycleCount = 0;
            //最多数据行数
            int nMaxStepRowCount = 0;
            //所有工步
            Dictionary<string, List<StepParam>> dicAllStep = new Dictionary<string, List<StepParam>>();
            // Every entry of _dicCycles gets a list in dicAllStep. The list is empty when the
            // filters drop all of that channel's steps.
            foreach (KeyValuePair<string, ExportDataItem> v in _dicCycles)
            {
                if (!dicAllStep.ContainsKey(v.Key))
                {
                    dicAllStep[v.Key] = new List<StepParam>();
                }
                int nRowMaxCount = 0;
                foreach (CycleParam cycle in v.Value.ListCycle)
                {
                    if (_config.CycleRange.IsValidCycle(cycle.CycleID))
                    {
                        int nCycleMax = 0;
                        foreach (StepParam step in cycle.ListStep)
                        {
                            if (_config.StepRange.IsValidCycle(step.StepID))
                            {
                                nCycleMax++;
                            }
                        }
                        // nRowMaxCount sums one channel's filtered steps over its valid cycles.
                        // For example, valid cycles with 3 and 4 passing steps give 7 rows.
                        nRowMaxCount += nCycleMax;
                        // For every cycle number, the largest count of filtered steps in any
                        // channel is kept. Vertical2 uses it to give each cycle a fixed number of
                        // step column groups in all rows.
                        if (dicCycle.ContainsKey(cycle.CycleID))
                        {
                            if (nCycleMax > dicCycle[cycle.CycleID])
                            {
                                dicCycle[cycle.CycleID] = nCycleMax;
                            }
                        }
                        else
                        {
                            dicCycle[cycle.CycleID] = nCycleMax;
                        }

                        // Only the steps of a valid cycle that pass the step filter are collected,
                        // matching the row count.
                        dicAllStep[v.Key].AddRange(cycle.ListStep.Where(s => _config.StepRange.IsValidCycle(s.StepID)));
                    }
                }
                // The longest channel sets the number of horizontal rows, and shorter channels are
                // padded.
                if (nRowMaxCount > nMaxStepRowCount)
                {
                    nMaxStepRowCount = nRowMaxCount;
                }
                if (v.Value.ListCycle.Count > nMaxCycleCount)
                {
                    nMaxCycleCount = v.Value.ListCycle.Count;
                }
            }
            // Progress counts the rows of the longest channel.
            _rowCount = nMaxStepRowCount;
            _rowIndex = 0;
            UpdataProgress();

            //添加标题行
            ExportTitleRow(_config.ListStepDataType, listAuxData, 0, Curve.DataType.Step);

            //是否导出附加量
            bool bExportAux = HasAuxAxis(_config.ListStepDataType);

            // Row nRow takes the nRow-th collected step of each channel, so channels line up by
            // step order, not by cycle or step ID.
            for (int nRow = 0; nRow < nMaxStepRowCount; nRow++)
            {

                nColIndex = 1;
                foreach (ExportItem task in _currTask.ListTaskInfo)
                {
                    strChlKey = task.Key;
                    // A channel with fewer steps than this row gets a blank block instead of
                    // cells, as long as it has cycle data.
                    if (dicAllStep.ContainsKey(strChlKey) && dicAllStep[strChlKey].Count > nRow)
                    {
                        StepParam step = dicAllStep[strChlKey][nRow];
                        StepParam ppLast = null;
                        // The previous step is the preceding entry in the combined list, so it can
                        // belong to an earlier cycle.
                        if (nRow > 0)
                        {
                            ppLast = dicAllStep[strChlKey][nRow - 1];
                        }
                        // The step setup passed here is the channel's test step info, which the
                        // DCIR and CC-share cells use.
                        ExportStepCell(nRowIndex, ref nColIndex, step, ppLast, _dicCycles[strChlKey].TestInfo.Step, strChlKey, listAuxData, bExportAux, task.Chl);
                    }
                    else if (_dicCycles.ContainsKey(strChlKey))
                    {
                        nColIndex += GetAuxDataCount(_config.ListStepDataType, _dicCycles[strChlKey].TestInfo.ListAuxData);
                    }
                }

                nRowIndex++;
                _rowIndex = nRow + 1;
                UpdataProgress();

                if (nRowIndex >= 1000)
                {
                    _csv.Save();
                    _csv.Clear();
                    nRowIndex = 1;
                }
            }


        }
        /// <summary>
        /// 以竖排的方式导出工步数据
        /// </summary>
        private void ExportStepVertical()
        {
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            //获取附加值类型
            string strChlKey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strChlKey))
            {
                listAuxData = _dicNdc[strChlKey].TestInfo.ListAuxData;
            }
            int nRowIndex = 1;
            int nColIndex = 1;

            _rowCount = 0;
            _rowIndex = 0;
            foreach (ExportItem task in _currTask.ListTaskInfo)
            {
                if (_dicCycles.ContainsKey(task.Key))
                {
                    foreach (CycleParam cycle in _dicCycles[task.Key].ListCycle)
                    {
                        // The progress total counts all steps, before the filters.
                        _rowCount += cycle.ListStep.Count;
                    }
                }
            }
            UpdataProgress();

            //添加标题行
            ExportTitleRow(_config.ListStepDataType, listAuxData, 0, Curve.DataType.Step);

            //是否导出附加量
            bool bExportAux = HasAuxAxis(_config.ListStepDataType);

            //导出循环数据
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                strChlKey = _currTask.ListTaskInfo[i].Key;
                // Only channels with cycle data get a name and rows. ExportStepCell also reads
                // this channel's NDC entry.
                if (_dicCycles.ContainsKey(strChlKey))
                {
                    //添加行首
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                    {
                        _csv[nRowIndex, 1] = Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath);
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                    {
                        _csv[nRowIndex, 1] = _currTask.ListTaskInfo[i].CustomName;
                    }
                    else
                    {
                        _csv[nRowIndex, 1] = string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID);
                    }

                    if (_dicCycles[strChlKey].ListCycle.Count <= 0)
                    {
                        nRowIndex++;
                    }
                    else
                    {
                        // ppLast starts as null for each channel. A channel's first exported step
                        // therefore has no DCIR partner and shows the default.
                        StepParam ppLast = null;
                        foreach (CycleParam cycle in _dicCycles[strChlKey].ListCycle)
                        {
                            if (_config.CycleRange.IsValidCycle(cycle.CycleID))
                            {
                                foreach (StepParam step in cycle.ListStep)
                                {
                                    if (_config.StepRange.IsValidCycle(step.StepID))
                                    {
                                        // Each step row restarts at column 2, beside the name
                                        // column.
                                        nColIndex = 2;
                                        ExportStepCell(nRowIndex, ref nColIndex, step, ppLast, _dicCycles[strChlKey].TestInfo.Step, strChlKey, listAuxData, bExportAux, _currTask.ListTaskInfo[i].Chl);
                                        nRowIndex++;
                                        _rowIndex++;
                                        UpdataProgress();
                                        // The previous step crosses cycle boundaries within a
                                        // channel and resets for each channel. DCIR uses it.
                                        ppLast = step;


                                        if (nRowIndex >= 1000)
                                        {
                                            _csv.Save();
                                            _csv.Clear();
                                            nRowIndex = 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes one row per channel in which each valid cycle position holds as many step groups
        /// as the widest channel has for that cycle. A given cycle and step slot therefore falls in
        /// the same columns on every row. A first scan fills dicCycle, and the write loop pads
        /// missing steps with blank blocks.
        /// </summary>
        private void ExportStepVertical2()
        {
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            //获取附加值类型
            string strChlKey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strChlKey))
            {
                listAuxData = _dicNdc[strChlKey].TestInfo.ListAuxData;
            }
            int nRowIndex = 1;
            int nColIndex = 1;

            // Progress counts channels, because each channel becomes one row.
            _rowCount = _currTask.ListTaskInfo.Count;
            _rowIndex = 0;
            UpdataProgress();
            Dictionary<UInt32, int> dicCycle = new Dictionary<uint, int>();
            //循环个数
            int nMaxCycleCount = 0;
            //最多数据行数
            int nMaxStepRowCount = 0;

            // This scan counts filtered steps like the horizontal writer but does not collect
            // them. dicCycle is what the write loop needs from it.
            foreach (KeyValuePair<string, ExportDataItem> v in _dicCycles)
            {
                int nRowMaxCount = 0;
                foreach (CycleParam cycle in v.Value.ListCycle)
                {
                    if (_config.CycleRange.IsValidCycle(cycle.CycleID))
                    {
                        int nCycleMax = 0;
                        foreach (StepParam step in cycle.ListStep)
                        {
                            if (_config.StepRange.IsValidCycle(step.StepID))
                            {
                                nCycleMax++;
                            }
                        }
                        /// 用于标题行
                        nRowMaxCount += nCycleMax;
                        // For example, 3 passing steps in cycle 2 of one channel and 5 in another
                        // give dicCycle[2] = 5.
                        if (dicCycle.ContainsKey(cycle.CycleID))
                        {
                            if (nCycleMax > dicCycle[cycle.CycleID])
                            {
                                dicCycle[cycle.CycleID] = nCycleMax;
                            }
                        }
                        else
                        {
                            dicCycle[cycle.CycleID] = nCycleMax;
                        }
                    }
                }
                if (nRowMaxCount > nMaxStepRowCount)
                {
                    nMaxStepRowCount = nRowMaxCount;
                }
                if (v.Value.ListCycle.Count > nMaxCycleCount)
                {
                    nMaxCycleCount = v.Value.ListCycle.Count;
                }
            }
            // The column width per step comes from the first channel's auxiliary list and is used
            // to pad every channel.
            int nColCount = GetAuxDataCount(_config.ListStepDataType, _dicCycles[strChlKey].TestInfo.ListAuxData);


            //添加标题行
            ExportTitleRow(_config.ListStepDataType, listAuxData, nMaxStepRowCount, Curve.DataType.Step);

            //是否导出附加量
            bool bExportAux = HasAuxAxis(_config.ListStepDataType);

            // dicPPLast keeps the last written step for each channel key, so DCIR pairs carry
            // across cycles. It starts empty, so a channel's first step has no partner.
            Dictionary<string, StepParam> dicPPLast = new Dictionary<string, StepParam>();
            for (int n = 0; n < _currTask.ListTaskInfo.Count; n++)
            {
                nColIndex = 2;
                strChlKey = _currTask.ListTaskInfo[n].Key;
                // A channel without cycle data still takes a row below, and that row stays empty.
                if (_dicCycles.ContainsKey(strChlKey))
                {
                    //添加行首
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[n].FilePath))
                    {
                        _csv[nRowIndex, 1] = Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[n].FilePath);
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[n].CustomName))
                    {
                        _csv[nRowIndex, 1] = _currTask.ListTaskInfo[n].CustomName;
                    }
                    else
                    {
                        _csv[nRowIndex, 1] = string.Format("CH{0}-{1}", _currTask.ListTaskInfo[n].Chl.UnitID, _currTask.ListTaskInfo[n].Chl.ChlID);
                    }

                    for (int i = 0; i < nMaxCycleCount; i++)
                    {
                        // Positions are filtered by position plus 1, as in the cycle Vertical2
                        // writer. dicCycle, however, is looked up by the stored CycleID of that
                        // position.
                        if (_config.CycleRange.IsValidCycle((uint)i + 1))
                        {
                            if (i >= _dicCycles[strChlKey].ListCycle.Count)
                            {
                                break;
                            }

                            CycleParam cycle = _dicCycles[strChlKey].ListCycle[i];
                            // listValidStep keeps the stored step order, so group j holds this
                            // channel's j-th passing step of the cycle.
                            List<StepParam> listValidStep = cycle.ListStep.Where(s => _config.StepRange.IsValidCycle(s.StepID)).ToList();
                            int nStepGroupCount = 0;
                            // TryGetValue leaves 0 when the CycleID is absent, so such a position
                            // writes no groups.
                            dicCycle.TryGetValue(cycle.CycleID, out nStepGroupCount);
                            // For every cycle position, as many step groups are written as the
                            // widest channel has for that cycle. Groups past this channel's
                            // filtered steps are padded with blank column blocks.
                            for (int j = 0; j < nStepGroupCount; j++)
                            {
                                if (j >= listValidStep.Count)
                                {
                                    nColIndex += nColCount;
                                    continue;
                                }


                                StepParam ppLast = null;
                                if (dicPPLast.ContainsKey(strChlKey))
                                {
                                    ppLast = dicPPLast[strChlKey];
                                }
                                ExportStepCell(nRowIndex, ref nColIndex, listValidStep[j], ppLast, _dicCycles[strChlKey].TestInfo.Step, strChlKey, listAuxData, bExportAux, _currTask.ListTaskInfo[n].Chl);
                                // The previous step is tracked per channel across cycles, matching
                                // the vertical layout.
                                dicPPLast[strChlKey] = listValidStep[j];
                            }
                        }
                    }
                }
                // The row advances after every listed channel, with or without data, so rows
                // follow ListTaskInfo one to one.
                nRowIndex++;
                _rowIndex++;
                UpdataProgress();
                if (nRowIndex >= 1000)
                {
                    _csv.Save();
                    _csv.Clear();
                    nRowIndex = 1;
                }
            }


        }
        /// <summary>
        /// 写一个单元格的内容
        /// </summary>
        /// <param name="nRowIndex">行号0开始</param>
        /// <param name="nColIndex">列号0开始</param>
        /// <param name="step">工步信息</param>
        /// <param name="stepLast">上一个步</param>
        /// <param name="stepInfo">工步信息</param>
        /// <param name="strChlKey">通道键</param>
        /// <param name="listAuxData">附加类型</param>
        /// <param name="bAux">是否导出</param>
        /// <param name="chl">通道信息，用来判断是否是辅助通道</param>
        private void ExportStepCell(int nRowIndex, ref int nColIndex, StepParam step, StepParam stepLast, Step stepInfo, string strChlKey, List<AuxDataTypeWithFlag> listAuxData, bool bAux, Channel chl)
        {
            // Both _dicCycles and _dicNdc are indexed directly, so strChlKey must be present in
            // each.
            ExportDataTestInfo testInfo = _dicCycles[strChlKey].TestInfo;
            IBTSFile ndcCurr = _dicNdc[strChlKey].BtsFile;
            Dictionary<long, ReportBase.AuxStepParam> dicAuxValue = new Dictionary<long, ReportBase.AuxStepParam>();
            // Auxiliary statistics cover only this step's records, from StartSeqID to EndSeqID.
            if (bAux)
            {
                dicAuxValue = ReportBase.GetAuxData(ndcCurr, _dicCycles[strChlKey].TestInfo.ListCustomItem, _dicCycles[strChlKey].TestInfo.ListCustomDItem, _dicCycles[strChlKey].TestInfo.AuxParam9, step.StartSeqID, step.EndSeqID);
            }

            foreach (AxisType t in _config.ListStepDataType)
            {
                Unit.type ut = Curve.UnitType(t, testInfo.GetRateType());
                Unit.UnitIndex ni = _sysUnit.GetUnitIndex(ut);
                float fCurrRange = _dicNdc[strChlKey].TestInfo.CurrRange;
                string strPoint = _sysUnit.GetRadioStr(ni, _dicNdc[strChlKey].TestInfo.CurrRange);
                //附加字段
                if (Curve.IsAuxData(t))
                {
                    foreach (AuxDataTypeWithFlag vAux in listAuxData)
                    {
                        Unit.type uAuxVar = AuxDataType.UnitType(vAux.AuxDataTypee);
                        if (ut == uAuxVar)
                        {
                            ReportBase.AuxStepParam asp = null;
                            if (vAux.AuxDataTypee == AuxDataType.type.TempSample ||
                                vAux.AuxDataTypee == AuxDataType.type.TempEnv ||
                                vAux.AuxDataTypee == AuxDataType.type.TempCell ||
                                vAux.AuxDataTypee == AuxDataType.type.N)
                            {
                                if (dicAuxValue.ContainsKey(vAux.AuxID) && dicAuxValue[vAux.AuxID].DicCustomValue.ContainsKey((Common.Ndc.NdcDefine.NDC_DATA_TYPE)vAux.NdcDataType))
                                {
                                    asp = dicAuxValue[vAux.AuxID].DicCustomValue[(Common.Ndc.NdcDefine.NDC_DATA_TYPE)vAux.NdcDataType];
                                }
                            }
                            else if (((int)vAux.AuxDataTypee) > 1000)
                            {
                                long lKey = AuxKey.GetKey(vAux.AuxID, vAux.AuxType, vAux.TypeID, 0);
                                if (dicAuxValue.ContainsKey(lKey))
                                {
                                    asp = dicAuxValue[lKey];
                                }
                            }
                            else
                            {
                                if (dicAuxValue.ContainsKey(vAux.AuxID))
                                {
                                    asp = dicAuxValue[vAux.AuxID];
                                }
                            }

                            double dValue = 0;
                            // The step writer maps fewer auxiliary axes than the cycle writer. The
                            // charge and discharge temperature extremes fall through here and
                            // write 0.
                            if (asp != null)
                            {
                                if (t == AxisType.AuxMaxVolt)
                                {
                                    dValue = asp.MaxVolt;
                                }
                                else if (t == AxisType.AuxMinVolt)
                                {
                                    dValue = asp.MinVolt;
                                }
                                else if (t == AxisType.AuxStartVolt)
                                {
                                    dValue = asp.StartVolt;
                                }
                                else if (t == AxisType.AuxEndVolt)
                                {
                                    dValue = asp.EndVolt;
                                }
                                else if (t == AxisType.AuxMaxTemp)
                                {
                                    dValue = asp.MaxTemp;
                                }
                                else if (t == AxisType.AuxMinTemp)
                                {
                                    dValue = asp.MinTemp;
                                }
                                else if (t == AxisType.AuxStartTemp)
                                {
                                    dValue = asp.StartTemp;
                                }
                                else if (t == AxisType.AuxEndTemp)
                                {
                                    dValue = asp.EndTemp;
                                }
                                else if (t == AxisType.AuxEndIR)
                                {
                                    dValue = asp.EndIR;
                                }
                            }

                            _csv[nRowIndex, nColIndex++] = _sysUnit.ToDisplayValueStr(dValue, ut, fCurrRange);
                        }
                    }
                    continue;
                }

                //循环号
                if (t == AxisType.Cycle)
                {
                    // The cycle number comes from the step record itself.
                    _csv[nRowIndex, nColIndex] = step.CycleID.ToString();
                }
                //工内步
                else if (t == AxisType.StepID)
                {
                    _csv[nRowIndex, nColIndex] = step.StepID.ToString();
                }
                //工步顺序
                else if (t == AxisType.StepIndex)
                {
                    _csv[nRowIndex, nColIndex] = step.StepIndex.ToString();
                }
                //工步类型
                else if (t == AxisType.StepType)
                {
                    // StepTypeText turns the step type into its display text.
                    _csv[nRowIndex, nColIndex] = StepTypeText(step.StepTypee);
                }
                //步时间
                else if (t == AxisType.TestTime)
                {
                    _csv[nRowIndex, nColIndex] = GetTimeCell(step.TestTime, ni, fCurrRange);
                }
                //充放电容量
                else if (t == AxisType.Cap)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.Cap, ut, fCurrRange);
                } //充放电容量倍率
                else if (t == AxisType.RateCap)
                {
                    // The combined capacity and its rate are not gated by step type, unlike the
                    // charge and discharge columns below.
                    _csv[nRowIndex, nColIndex] = GetRate(testInfo, SystemUnit.ToDisplayValue(step.Cap, Unit.UnitIndex.Cap), true, _dicNdc[strChlKey].TestInfo.CurrRange);
                }
                //充电容量
                else if (t == AxisType.CCap)
                {
                    // The charge columns are left at the default for steps without capacity and
                    // for discharge steps. The discharge columns below mirror this.
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.CCap, ut, fCurrRange);
                    }
                }//充电容量倍率
                else if (t == AxisType.RateCCap)
                {
                    // Each rate column repeats the gate of its value column, so a value and its
                    // rate are either both real or both default.
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = GetRate(testInfo, SystemUnit.ToDisplayValue(step.CCap, Unit.UnitIndex.Cap), true, _dicNdc[strChlKey].TestInfo.CurrRange);
                    }
                }// 放电容量
                else if (t == AxisType.DCap)
                {
                    // Discharge capacity falls to the default for steps without capacity and for
                    // charge steps.
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.DCap, ut, fCurrRange);
                    }
                }//放电容量倍率
                else if (t == AxisType.RateDCap)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = GetRate(testInfo, SystemUnit.ToDisplayValue(step.DCap, Unit.UnitIndex.Cap), true, _dicNdc[strChlKey].TestInfo.CurrRange);
                    }
                }// 充放电能量
                else if (t == AxisType.Eng)
                {
                    // Eng is not gated by step type, unlike the directional energy columns.
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.Eng, ut, fCurrRange);
                }//充放电能量倍率
                else if (t == AxisType.RateEng)
                {
                    _csv[nRowIndex, nColIndex] = GetRate(testInfo, SystemUnit.ToDisplayValue(step.Eng, Unit.UnitIndex.Eng), false, _dicNdc[strChlKey].TestInfo.CurrRange);
                }//充电能量
                else if (t == AxisType.CEng)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.CEng, ut, fCurrRange);
                    }
                }//充电能量倍率
                else if (t == AxisType.RateCEng)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = GetRate(testInfo, SystemUnit.ToDisplayValue(step.CEng, Unit.UnitIndex.Eng), false, _dicNdc[strChlKey].TestInfo.CurrRange);
                    }
                }//放电能量
                else if (t == AxisType.DEng)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.DEng, ut, fCurrRange);
                    }
                }//放电能量倍率
                else if (t == AxisType.RateDEng)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = GetRate(testInfo, SystemUnit.ToDisplayValue(step.DEng, Unit.UnitIndex.Eng), false, _dicNdc[strChlKey].TestInfo.CurrRange);
                    }
                }//工步累计充电容量
                else if (t == AxisType.TotalCCap)
                {
                    // Running totals are written for every step type, without a gate.
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.TotalCCap, ut, fCurrRange);
                } // 工步累计放电容量
                else if (t == AxisType.TotalDCap)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.TotalDCap, ut, fCurrRange);
                } //工步累计容量
                else if (t == AxisType.CcOrDCap)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.TotalCapacity, ut, fCurrRange);
                }//工步累计能量
                else if (t == AxisType.CcOrDEng)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.TotalEnergy, ut, fCurrRange);
                } //工步累计充电能量
                else if (t == AxisType.TotalCEng)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.TotalCEng, ut, fCurrRange);
                }//工步累计放电能量
                else if (t == AxisType.TotalDEng)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.TotalDEng, ut, fCurrRange);
                }//充电起始电压
                else if (t == AxisType.ChgStartVolt)
                {
                    // The voltage, time, average and end-current columns for one direction check
                    // only IsCharge or IsDisCharge, not HaveCap.
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.ChgStartVolt, ut, fCurrRange);
                    }
                }//放电起始电压
                else if (t == AxisType.DChgStartVolt)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.DChgStartVolt, ut, fCurrRange);
                    }
                }//充电截至电压
                else if (t == AxisType.ChgEndVolt)
                {
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.ChgEndVolt, ut, fCurrRange);
                    }
                }//放电截至电压
                else if (t == AxisType.DChgEndVolt)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.DChgEndVolt, ut, fCurrRange);
                    }
                }//充电时间
                else if (t == AxisType.ChgTime)
                {
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = GetTimeCell(step.ChgTime, ni, fCurrRange);
                    }
                }//放电时间
                else if (t == AxisType.DChgTime)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = GetTimeCell(step.DChgTime, ni, fCurrRange);
                    }
                }//放电平均电压
                else if (t == AxisType.DisAvgVolt)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.DisAvgVolt, ut, fCurrRange);
                    }
                }//充电平均电压
                else if (t == AxisType.ChgAvgVolt)
                {
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.ChgAvgVolt, ut, fCurrRange);
                    }
                }//充电截至电流
                else if (t == AxisType.ChgEndCurr)
                {
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        double dCurr = step.ChgEndCurr;
                        // The global setting can export currents as magnitudes.
                        if (SysConfig.sysSet.ExportCurrAbs)
                        {
                            dCurr = Math.Abs(dCurr);
                        }

                        // For example, with ExportCurrAbs on, -2.5 becomes 2.5 before formatting.
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(dCurr, ut, fCurrRange);
                    }
                }//放电截至电流
                else if (t == AxisType.DChgEndCurr)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }
                    else
                    {
                        double dCurr =  step.DChgEndCurr;
                        if (SysConfig.sysSet.ExportCurrAbs)
                        {
                            dCurr = Math.Abs(dCurr);
                        }
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(dCurr, ut, fCurrRange);
                    }
                }// 截至温度
                else if (t == AxisType.EndTemp)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.EndTemp, ut, fCurrRange);
                }//起始电压
                else if (t == AxisType.StartVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.StartVolt, ut, fCurrRange);
                }//截至电压
                else if (t == AxisType.EndVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.EndVolt, ut, fCurrRange);
                }//平均电压
                else if (t == AxisType.MidVolt)
                {
                    // The step's mid voltage is computed from the records of ndcCurr.
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.GetMidVolt(ndcCurr), ut, fCurrRange);
                }// 起始电流
                else if (t == AxisType.StartCurr)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.StartCurr, ut, fCurrRange);
                } //截至电流
                else if (t == AxisType.EndCurr)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.EndCurr, ut, fCurrRange);
                } //开始绝对时间	
                else if (t == AxisType.StartATime)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToAbsTimeStr(step.StartATime);
                } //截至绝对时间
                else if (t == AxisType.EndATime)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToAbsTimeStr(step.EndATime);
                }//DCIR
                else if (t == AxisType.DCIR)
                {
                    bool bCal = false;
                    // DCIR needs a previous step. It is computed either for every adjacent pair or
                    // only for configured pairs of step types.
                    if (stepLast != null)
                    {
                        if (_config.IsNearStepDcir)
                        {
                            bCal = true;
                        }
                        else
                        {
                            // Each configured pair is (previous step type, current step type), and
                            // the first match enables the calculation. A pair (A, B) gives DCIR to
                            // a step of type B that directly follows one of type A in export
                            // order.
                            foreach (Tuple<Common.StepType.type, Common.StepType.type> vStep in _config.ListCustomDcrStepTeam)
                            {
                                if (stepLast.StepTypee == vStep.Item1 &&
                                    step.StepTypee == vStep.Item2)
                                {
                                    bCal = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (bCal)
                    {
                        // Step DCIR uses Dcr1 and Dcr2 and the stepInfo passed by the caller.
                        DcirParam dp = DcirCalculation.MackSingleDcir(ndcCurr, stepLast, step, _config.Dcr1, _config.Dcr2, stepInfo);
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(dp.DCIR, ut, fCurrRange);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, fCurrRange);
                    }

                }//工步最大电压
                else if (t == AxisType.StepMaxVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.MaxVolt, ut, fCurrRange);
                }//工步最小电压
                else if (t == AxisType.StepMinVolt)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.MinVolt, ut, fCurrRange); ;
                }//通道
                else if (t == AxisType.ChlID)
                {
                    // The channel text joins the device, unit and channel IDs with underscores,
                    // for example 1_2_3.
                    _csv[nRowIndex, nColIndex] = string.Format("{0}_{1}_{2}", testInfo.Chl.DevID,
                                                                              testInfo.Chl.UnitID,
                                                                              testInfo.Chl.ChlID); ;
                }//SN
                else if (t == AxisType.SN)
                {
                    _csv[nRowIndex, nColIndex] = testInfo.SN;
                } //条码
                else if (t == AxisType.Barocde)
                {
                    _csv[nRowIndex, nColIndex] = testInfo.Barcode;
                } //恒流充电百分比
                else if (t == AxisType.CcOrDCapPercen || t == AxisType.CCValue)
                {
                    double dResult = 0;
                    // Constant-current steps report their CC share of the step capacity. For
                    // example, 45 out of 50 gives 90. CV steps always report 100, and other steps
                    // report 0.
                    if (step.StepTypee == StepType.type.CC ||
                        step.StepTypee == StepType.type.CC_DCR ||
                        step.StepTypee == StepType.type.CCCV)
                    {
                        double dValue = step.GetCCCap(stepInfo, ndcCurr, testInfo.VoltRange);
                        double dCurrCap = step.Cap;
                        if (dCurrCap != 0)
                        {
                            dResult = dValue * 100 / dCurrCap;
                        }
                    }
                    else if (step.StepTypee == StepType.type.CV ||
                             step.StepTypee == StepType.type.CV_DCR)
                    {
                        dResult = 100;
                    }
                    // The share is printed with two decimals outside the unit system, whatever ut
                    // is.
                    _csv[nRowIndex, nColIndex] = dResult.ToString("f2");
                } //测试文件名称
                else if (t == AxisType.TestFileName)
                {
                    // The step file name comes from the test info and repeats on every row.
                    _csv[nRowIndex, nColIndex] = testInfo.StepFileName;
                }  //恒流充电量
                else if (t == AxisType.CcCap)
                {
                    // testInfo.Step is the same object that callers pass as stepInfo, since both
                    // come from this channel's _dicCycles entry.
                    double dValue = step.GetCCCap(testInfo.Step, ndcCurr, testInfo.VoltRange);
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(dValue, ut, fCurrRange);
                }// 能量
                else if (t == AxisType.EndPow)
                {
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(step.EndPow, ut, fCurrRange);
                }
                else
                {
                    LogFile.LogErr(string.Format("暂不支持的类型:{0}", t));
                    nColIndex++;
                    continue;
                }
                nColIndex++;
            }
        }
        #endregion

        #region 详细数据
        /// <summary>
        /// 导出详细数据
        /// </summary>
        private void ExportDetail()
        {
            //由于需要循环附加量类型列表,防止列表中的类型重复读取三次ndc，造成性能下降
            //这里循环判断，如果没有附件量类型，就把ndc的tmp数据读取关闭
            //如果有，就用默认的提高性能
            bool bHasAux = false;
            // Auxiliary axes and the DR range read extra sub-channels. The temporary buffer of the
            // NDC files is enabled only when one of them is requested, because the extra reads are
            // slow without it.
            foreach (AxisType t in _config.ListDetailDataType)
            {
                if (Curve.IsAuxData(t))
                {
                    bHasAux = true;
                    break;
                }

                // This range check relies on the DR axes lying consecutively in AxisType between
                // ACRCurrDR and DCRGcDR.
                if (((int)t) >= (int)AxisType.ACRCurrDR
                    && ((int)t) <= (int)AxisType.DCRGcDR)
                {
                    bHasAux = true;
                    break;
                }
            }

            // EnableTmpBuf is set on every file in _dicNdc, not only on this task's channels. It
            // is set in both cases, so a value left by an earlier task does not carry over.
            if (bHasAux)
            {
                foreach (KeyValuePair<string, FileInfo> v in _dicNdc)
                {
                    v.Value.BtsFile.EnableTmpBuf = true;
                }
            }
            else
            {
                foreach (KeyValuePair<string, FileInfo> v in _dicNdc)
                {
                    v.Value.BtsFile.EnableTmpBuf = false;
                }
            }

            // As for cycle data, any style other than Vertical and Vertical2 goes to the
            // horizontal writer.
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                ExportDetailVertical();
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical2)
            {
                ExportDetailVertical2();
            }
            else
            {
                ExportDetailHorizontal();
            }
        }
        /// <summary>
        /// 按横行方式导出详细数据
        /// </summary>
        private void ExportDetailHorizontal()
        {
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            //获取附加值类型
            string strChlKey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strChlKey))
            {
                listAuxData = _dicNdc[strChlKey].TestInfo.ListAuxData;
            }
            int nRowIndex = 1;
            int nColIndex = 1;

            //添加标题行
            ExportTitleRow(_config.ListDetailDataType, listAuxData, 0, Curve.DataType.Data);

            //获取最大的循环数
            UInt32 nMaxCount = 0;
            // Only listed channels with cycle data are counted.
            foreach (ExportItem task in _currTask.ListTaskInfo.Where(x => _dicCycles.ContainsKey(x.Key)))
            {
                UInt32 nCount = 0;
                foreach (CycleParam cycle in _dicCycles[task.Key].ListCycle)
                {
                    if (_config.CycleRange.IsValidCycle(cycle.CycleID))
                    {
                        foreach (StepParam step in cycle.ListStep)
                        {
                            if (_config.StepRange.IsValidCycle(step.StepID))
                            {
                                // The record count of a step is inclusive. For example, StartSeqID
                                // 101 and EndSeqID 200 gives 100 rows. The largest total over all
                                // channels sets the number of horizontal rows.
                                nCount += step.EndSeqID - step.StartSeqID + 1;
                            }
                        }
                    }
                }
                if (nCount > nMaxCount)
                {
                    nMaxCount = nCount;
                }
            }
            _rowCount = (int)nMaxCount;
            _rowIndex = 0;

            // Every listed channel starts reading at sequence number 1 and _rowIndex starts at 0,
            // so each call rebuilds the rows from the start of the files.
            _dicSeqID.Clear();
            foreach (ExportItem task in _currTask.ListTaskInfo)
            {
                _dicSeqID[task.Key] = 1;
            }
            UpdataProgress();


            // This is the tracking state kept for each channel: the carried totals, the identity
            // of the last written record (cycle, step ID, step index, charge count) and the owning
            // cycle. A change in that identity calls GetLastStepTotalCapEng for new totals.
            Dictionary<string, LastStepInfo> dicLastStep = new Dictionary<string, LastStepInfo>();
            Dictionary<string, UInt32> dicCurrCycleID = new Dictionary<string, UInt32>();
            Dictionary<string, CycleParam> dicCycle = new Dictionary<string, CycleParam>();
            Dictionary<string, UInt32> dicCurrStepID = new Dictionary<string, UInt32>();
            Dictionary<string, UInt32> dicCurrStepIndex = new Dictionary<string, UInt32>();
            Dictionary<string, byte> dicStepChgCount = new Dictionary<string, byte>();
            foreach (ExportItem task in _currTask.ListTaskInfo)
            {
                string strCurrKey = task.Key;
                // Identities start at 0 and dicCycle starts at an empty CycleParam, so the first
                // record whose IDs differ from 0 triggers the lookup.
                dicLastStep[strCurrKey] = new LastStepInfo();
                dicCurrCycleID[strCurrKey] = 0;
                dicCurrStepID[strCurrKey] = 0;
                dicCurrStepIndex[strCurrKey] = 0;
                dicStepChgCount[strCurrKey] = 0;
                dicCycle[strCurrKey] = new CycleParam();
            }

            // A single pass writes at most ExcelMaxRow rows beyond the rows already exported. For
            // example, _rowIndex 0, ExcelMaxRow 1000000 and _rowCount 1500000 gives 1000000 rows.
            int nRowCount = Math.Min(_rowCount, _rowIndex + SysConfig.SysDA.ExcelMaxRow);
            // i only counts output rows. The records that are read come from _dicSeqID.
            for (uint i = (uint)_rowIndex + 1; i <= nRowCount; i++)
            {
                nColIndex = 1;
                foreach (ExportItem task in _currTask.ListTaskInfo)
                {
                    string strCurrKey = task.Key;
                    if (_dicCycles.ContainsKey(strCurrKey) && _dicNdc.ContainsKey(strCurrKey))
                    {
                        IBTSFile ndcCurr = _dicNdc[strCurrKey].BtsFile;
                        // After a written record, the row ends with Seek(0, nSeqID). On the next
                        // row the file still sits on that record, so copying it makes LastData the
                        // previous point for dQ/dV.
                        if (_dicNdc[strCurrKey].LastData == null)
                        {
                            _dicNdc[strCurrKey].LastData = ndcCurr.Clone();
                        }
                        else
                        {
                            // A snapshot of the previous record is kept in LastData so that the
                            // dQ/dV cell can compare the current point with the one before it. The
                            // snapshot is refreshed only when the main-channel sequence number has
                            // moved on and the cursor sits on the main record (aux key 0). Copying
                            // while the cursor is on an auxiliary record would overwrite the
                            // main-record snapshot with auxiliary data.
                            if (_dicNdc[strCurrKey].LastData.SeqID(true) != ndcCurr.SeqID(true) && ndcCurr.CurrAuxKey() == 0)
                            {
                                ndcCurr.Clone(_dicNdc[strCurrKey].LastData);
                            }
                        }
                    	UInt32 nSeqID = _dicSeqID[strCurrKey];
                        // Each channel keeps its own read position in _dicSeqID. This loop skips
                        // forward past unreadable records and records outside the cycle or step
                        // filters until it finds one to export. If none is found, the loop ends
                        // with nSeqID past DataCount() and IsOK() false, and the row is padded
                        // below.
                        for (; nSeqID <= ndcCurr.DataCount(); nSeqID++)
                        {
                            ndcCurr.Seek(0, nSeqID);
                            if (!ndcCurr.IsOK())
                            {
                                continue;
                            }
                            StepType.type t = (StepType.type)ndcCurr.StepType();
                            if (t == StepType.type.Leave || t == StepType.type.LastEnd || t == StepType.type.GEnd)
                            {
                                // For rest and end records, the step-change test ignores
                                // StepChgCount. For all other step types, a change in charge count
                                // also counts as a new step and reloads the cumulative totals.
                                if (dicCurrCycleID[strCurrKey] != ndcCurr.CycleID() || 
                                    dicCurrStepID[strCurrKey] != ndcCurr.StepID() ||
                                    dicCurrStepIndex[strCurrKey] != ndcCurr.StepIndex())
                                {
                                    CycleParam cycleNew = null;
                                    // GetLastStepTotalCapEng fills dicLastStep with the totals
                                    // carried in from earlier steps and returns the owning cycle.
                                    // Both are needed before the cycle filter on the next line can
                                    // be checked.
                                    GetLastStepTotalCapEng(_dicCycles[strCurrKey].ListCycle, ndcCurr.SeqID(true), t, dicLastStep[strCurrKey], ref cycleNew);
                                    // dicCycle changes only at a step change, so the cycle filter
                                    // below tests the cycle of the most recent step change.
                                    dicCycle[strCurrKey] = cycleNew;
                                }
                            }
                            else
                            {
                                if (dicCurrCycleID[strCurrKey] != ndcCurr.CycleID() ||
                                    dicCurrStepID[strCurrKey] != ndcCurr.StepID() ||
                                    dicCurrStepIndex[strCurrKey] != ndcCurr.StepIndex() ||
                                    dicStepChgCount[strCurrKey] != ndcCurr.StepChgCount())
                                {
                                    CycleParam cycleNew = null;
                                    GetLastStepTotalCapEng(_dicCycles[strCurrKey].ListCycle, ndcCurr.SeqID(true), t, dicLastStep[strCurrKey], ref cycleNew);
                                    dicCycle[strCurrKey] = cycleNew;
                                }
                            }
                            // CycleRange tests the owning cycle's ID and StepRange tests the
                            // record's step ID. Both must pass for the record to be written.
                            if (_config.CycleRange.IsValidCycle(dicCycle[strCurrKey].CycleID) && _config.StepRange.IsValidCycle(ndcCurr.StepID()))
                            {
                                break;
                            }
                        }
                        // The next call resumes at the record after the one just exported. Each
                        // output row therefore takes one record per channel, and channels advance
                        // independently.
                        _dicSeqID[strCurrKey] = nSeqID + 1;
                        if (!ndcCurr.IsOK())
                        {
                            // An exhausted or unreadable channel still reserves its full block of
                            // columns. This keeps the channels to its right aligned under their
                            // titles.
                            nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[strCurrKey].TestInfo.ListAuxData);
                            continue;
                        }
                        // ExportDetailCell advances nColIndex by each axis's width, so one call
                        // per listed axis fills the channel's block.
                        foreach (AxisType t1 in _config.ListDetailDataType)
                        {
                            ExportDetailCell(t1, dicLastStep[strCurrKey], _dicNdc[strCurrKey], nSeqID, nRowIndex, ref nColIndex, _dicNdc[strCurrKey].TestInfo, strCurrKey);
                        }

                        // ExportDetailCell may seek to auxiliary or extra sub-channels. The cursor
                        // is moved back to the main record before the step identifiers are read,
                        // so they describe the exported record.
                        ndcCurr.Seek(0, nSeqID);
                        dicCurrCycleID[strCurrKey] = ndcCurr.CycleID();
                        dicCurrStepID[strCurrKey] = ndcCurr.StepID();
                        dicCurrStepIndex[strCurrKey] = ndcCurr.StepIndex();
                        dicStepChgCount[strCurrKey] = ndcCurr.StepChgCount();
                    }
                    else if (_dicCycles.ContainsKey(strCurrKey))
                    {
                        // Listed channels without an NDC entry also keep their block, padded to
                        // the width of their own auxiliary list.
                        nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[strCurrKey].TestInfo.ListAuxData);
                    }
                }
                nRowIndex++;
                _rowIndex++;
                UpdataProgress();
                if (nRowIndex >= 1000)
                {
                    _csv.Save();
                    _csv.Clear();
                    nRowIndex = 1;
                }
            }
        }

        /// <summary>
        /// 按竖行方式导出详细数据
        /// </summary>
        private void ExportDetailVertical()
        {
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            //获取附加值类型
            string strChlKey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strChlKey))
            {
                listAuxData = _dicNdc[strChlKey].TestInfo.ListAuxData;
            }
            int nRowIndex = 1;
            int nColIndex = 1;


            //统计总行数
            _rowCount = 0;
            _rowIndex = 0;
            // _rowCount sums DataCount(0, 0) over listed channels that have cycle and NDC data.
            // Every raw record counts toward progress, whether it is written or not.
            foreach (ExportItem task in _currTask.ListTaskInfo)
            {
                if (_dicCycles.ContainsKey(task.Key) && _dicNdc.ContainsKey(task.Key))
                {
                    _rowCount += (int)_dicNdc[task.Key].BtsFile.DataCount(0, 0);
                }
            }
            UpdataProgress();

            //添加标题行
            ExportTitleRow(_config.ListDetailDataType, listAuxData, 0, Curve.DataType.Data);


            // nTotalCount is the number of raw records in the channels already passed. Together
            // with _rowIndex it finds where to resume.
            UInt32 nTotalCount = 0;
            //导出循环数据
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                // Output stops once ExcelMaxRow rows have been written in this pass.
                if (nRowIndex > SysConfig.SysDA.ExcelMaxRow)
                {
                    break;
                }
                strChlKey = _currTask.ListTaskInfo[i].Key;
                if (_dicCycles.ContainsKey(strChlKey) && _dicNdc.ContainsKey(strChlKey))
                {
                    IBTSFile ndc = _dicNdc[strChlKey].BtsFile;
                    // Channels whose records all lie before _rowIndex were already exported in an
                    // earlier pass. They are skipped and only added to the running total.
                    if (nTotalCount + ndc.DataCount(0, 0) < _rowIndex)
                    {
                        nTotalCount += ndc.DataCount(0, 0);
                        continue;
                    }

                    //添加行首
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                    {
                        _csv[nRowIndex, 1] = Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath);
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                    {
                        _csv[nRowIndex, 1] = _currTask.ListTaskInfo[i].CustomName;
                    }
                    else
                    {
                        _csv[nRowIndex, 1] = string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID);
                    }


                    // A channel with no cycles gets only its name row, and all its records are
                    // counted as done.
                    if (_dicCycles[strChlKey].ListCycle.Count <= 0)
                    {
                        nRowIndex++;
                        nTotalCount += ndc.DataCount(0, 0);
                        _rowIndex += (int)ndc.DataCount(0, 0);
                        continue;
                    }
                    // Step tracking starts fresh for each channel with identities at 0, so totals
                    // never carry across channels.
                    LastStepInfo lastStep = new LastStepInfo();
                    UInt32 nLastCycleID = 0;
                    UInt32 nStepID = 0;
                    UInt32 nStepIndex = 0;
                    byte nChargeCount = 0;
                    CycleParam cycleNew = null;
                    // Export resumes inside the channel at the record after those already counted.
                    // For example, _rowIndex 1500 with nTotalCount 1200 starts at record 301.
                    for (uint j = (uint)_rowIndex - nTotalCount + 1; j <= ndc.DataCount(0, 0); j++)
                    {
                        // The row limit is checked for each record. When it is reached, _rowIndex
                        // marks the record to resume from.
                        if (nRowIndex > SysConfig.SysDA.ExcelMaxRow)
                        {
                            break;
                        }

                        // After a readable record, the previous iteration ended with Seek(0, j).
                        // The cursor still sits on that record here, so LastData takes it as the
                        // previous point.
                        if (_dicNdc[strChlKey].LastData == null)
                        {
                            _dicNdc[strChlKey].LastData = ndc.Clone();
                        }
                        else
                        {
                            if (_dicNdc[strChlKey].LastData.SeqID(true) != ndc.SeqID(true) && ndc.CurrAuxKey() == 0)
                            {
                                ndc.Clone(_dicNdc[strChlKey].LastData);
                            }
                        }
                        ndc.Seek(0, j);
                        if (!ndc.IsOK())
                        {
                            // Unreadable records still advance _rowIndex, so the resume arithmetic
                            // stays in step with raw record numbers rather than written rows.
                            _rowIndex++;
                            continue;
                        }
                        StepType.type t = (StepType.type)ndc.StepType();
                        if (t == StepType.type.Leave || t == StepType.type.LastEnd || t == StepType.type.GEnd)
                        {
                            // Rest and end records ignore the charge count, as in the horizontal
                            // writer.
                            if (nLastCycleID != ndc.CycleID() ||
                                nStepID != ndc.StepID() ||
                                nStepIndex != ndc.StepIndex())
                            {
                                GetLastStepTotalCapEng(_dicCycles[strChlKey].ListCycle, ndc.SeqID(true), t, lastStep, ref cycleNew);
                            }
                        }
                        else
                        {
                            if (nLastCycleID != ndc.CycleID() ||
                                nStepID != ndc.StepID() ||
                                nStepIndex != ndc.StepIndex() ||
                                nChargeCount != ndc.StepChgCount())
                            {
                                GetLastStepTotalCapEng(_dicCycles[strChlKey].ListCycle, ndc.SeqID(true), t, lastStep, ref cycleNew);
                            }
                        }
                        // cycleNew stays null until the first step boundary has been seen. No row
                        // is written before that point.
                        if (cycleNew != null && _config.CycleRange.IsValidCycle(cycleNew.CycleID) && _config.StepRange.IsValidCycle(ndc.StepID()))
                        {
                            // Data starts at column 2. Column 1 holds the channel name on the
                            // channel's first row.
                            nColIndex = 2;
                            foreach (AxisType t1 in _config.ListDetailDataType)
                            {
                                ExportDetailCell(t1, lastStep, _dicNdc[strChlKey], j, nRowIndex, ref nColIndex, _dicNdc[strChlKey].TestInfo, strChlKey);
                            }
                            nRowIndex++;
                        }
                        // _rowIndex advances for each raw record whether or not a row was written.
                        // This keeps it aligned with the record numbers used to resume.
                        _rowIndex++;
                        UpdataProgress();

                        // Re-seek to the main record, because the cell writers may have left the
                        // cursor on another sub-channel.
                        ndc.Seek(0, j);
                        nLastCycleID = ndc.CycleID();
                        nStepID = ndc.StepID();
                        nStepIndex = ndc.StepIndex();
                        nChargeCount = ndc.StepChgCount();


                        if (nRowIndex >= 1000)
                        {
                            _csv.Save();
                            _csv.Clear();
                            nRowIndex = 1;
                        }
                    }

                    // Once a channel is finished, its records join the count of earlier channels.
                    nTotalCount += ndc.DataCount(0, 0);

                }
            }
        }
        /// <summary>
        /// 按竖行方式导出详细数据
        /// </summary>
        private void ExportDetailVertical2()
        {
            // nRowIndex is passed by reference to each channel, so a channel's name row lands
            // after the previous channel's last data row in the buffer.
            int nRowIndex = 1;

            //统计总行数
            _rowCount = 0;
            _rowIndex = 0;
            foreach (ExportItem task in _currTask.ListTaskInfo)
            {
                string strChlKey = task.Key;
                if (_dicCycles.ContainsKey(strChlKey) && _dicNdc.ContainsKey(strChlKey))
                {
                    UInt32 nMaxSeqID = 0;
                    foreach (CycleParam cycle in _dicCycles[strChlKey].ListCycle)
                    {
                        foreach (StepParam step in cycle.ListStep)
                        {
                            // The progress total for each channel is its longest step in records.
                            if (step.DataCount > nMaxSeqID)
                            {
                                nMaxSeqID = step.DataCount;
                            }
                        }
                    }
                    _rowCount += (int)nMaxSeqID;
                }
            }
            UpdataProgress();

            // Channels are written one block after another in ListTaskInfo order.
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                ExportDetailVertical2SingleChl(ref nRowIndex,_currTask.ListTaskInfo[i]);
            }

        }

        /// <summary>
        /// Writes one channel as a block: a name row, then field titles with one group per filtered
        /// step, then one row per record offset. In each data row, group i shows the record at that
        /// offset within step i. The carried totals for each step come from the previous filtered
        /// step in its cycle, not from GetLastStepTotalCapEng.
        /// </summary>
        private void ExportDetailVertical2SingleChl(ref int nRowIndex, ExportItem exportItem)
        {
            
            // The auxiliary types come from the first task, whichever channel is being exported.
            string strChlKey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strChlKey))
            {
                listAuxData = _dicNdc[strChlKey].TestInfo.ListAuxData;
            }
            // nMaxSeqID is the largest DataCount among the filtered steps and sets the number of
            // data rows.
            UInt32 nMaxSeqID = 0;
            // listStep and listLastInfo are parallel lists: entry i of one belongs to entry i of
            // the other.
            List<StepParam> listStep = new List<StepParam>();
            List<LastStepInfo> listLastInfo = new List<LastStepInfo>();
            
            if (_dicCycles.ContainsKey(exportItem.Key) && _dicNdc.ContainsKey(exportItem.Key))
            {
                foreach (CycleParam cycle in _dicCycles[exportItem.Key].ListCycle)
                {
                    if (_config.CycleRange.IsValidCycle(cycle.CycleID))
                    {
                        StepParam ppLast = null;
                        foreach (StepParam step in cycle.ListStep)
                        {
                            if (_config.StepRange.IsValidCycle(step.StepID))
                            {
                                listStep.Add(step);
                                if (step.DataCount > nMaxSeqID)
                                {
                                    nMaxSeqID = step.DataCount;
                                }
                                LastStepInfo lastStep = new LastStepInfo();
                                // The cumulative base for each step is taken from the previous
                                // filtered step in the same cycle. The first step of each cycle
                                // has zero totals.
                                lastStep.dTotalTime = step.LastStepTotalTime;
                                lastStep.nStepIndex = step.StepIndex;
                                lastStep.nCycleID = cycle.CycleID;
                                lastStep.CurrStep = step;
                                // With a previous step, its totals are carried forward. For
                                // example, after a charge step ending with TotalCCap 2.0, the next
                                // step's dTotalCap is 2.0.
                                if (ppLast != null)
                                {
                                    // Steps that do not charge, rest steps included, carry the
                                    // discharge totals.
                                    if (StepType.IsCharge(ppLast.StepTypee))
                                    {
                                        lastStep.dTotalCap = ppLast.TotalCCap;
                                        lastStep.dTotalEng = ppLast.TotalCEng;
                                    }
                                    else
                                    {
                                        lastStep.dTotalCap = ppLast.TotalDCap;
                                        lastStep.dTotalEng = ppLast.TotalDEng;
                                    }

                                    // The four directional totals are copied for every step, so
                                    // the directional capacity and energy cells can add their own
                                    // carried value.
                                    lastStep.dTotalCCap = ppLast.TotalCCap;
                                    lastStep.dTotalDCap = ppLast.TotalDCap;
                                    lastStep.dTotalCEng = ppLast.TotalCEng;
                                    lastStep.dTotalDEng = ppLast.TotalDEng;
                                }
                                listLastInfo.Add(lastStep);
                                ppLast = step;
                            }
                        }
                    }
                }
            }
            
            // A channel with no filtered records writes nothing, not even its name.
            if (nMaxSeqID <= 0)
            {
                return;
            }

            //添加行首
            if (!string.IsNullOrWhiteSpace(exportItem.FilePath))
            {
                _csv[nRowIndex, 1] = Path.GetFileNameWithoutExtension(exportItem.FilePath);
            }
            else if (!string.IsNullOrWhiteSpace(exportItem.CustomName))
            {
                _csv[nRowIndex, 1] = exportItem.CustomName;
            }
            else
            {
                _csv[nRowIndex, 1] = string.Format("CH{0}-{1}", exportItem.Chl.UnitID, exportItem.Chl.ChlID);
            }
            // The name takes a row of its own, followed by one title group per listed step. The
            // titles start the file for the first channel written and are added to it for the
            // others; the data rows then restart at row 1 of the buffer.
            nRowIndex++;
            //添加标题行
            ExportTitleRow(_config.ListDetailDataType, listAuxData, listStep.Count, Curve.DataType.Data, nRowIndex, _rowIndex > 0);
            nRowIndex = 1;

            //导出循环数据
            for (int j = 0; j < nMaxSeqID; j++)
            {
                // Row j holds record StartSeqID + j of each step. For example, a step from 101 to
                // 150 fills the rows for j from 0 to 49 and is padded after that.
                int nColIndex = 1;
                for (int i = 0; i < listStep.Count; i++)
                {
                    StepParam step = listStep[i];
                    LastStepInfo lastStep = listLastInfo[i];
                    // Steps shorter than the longest one are padded with blank blocks once their
                    // records run out.
                    if (step.StartSeqID + j > step.EndSeqID)
                    {
                        nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[exportItem.Key].TestInfo.ListAuxData);
                        continue;
                    }

                    IBTSFile ndc = _dicNdc[exportItem.Key].BtsFile;
                    if (_dicNdc[exportItem.Key].LastData == null)
                    {
                        _dicNdc[exportItem.Key].LastData = ndc.Clone();
                    }
                    else
                    {
                        if (_dicNdc[exportItem.Key].LastData.SeqID(true) != ndc.SeqID(true) && ndc.CurrAuxKey() == 0)
                        {
                            ndc.Clone(_dicNdc[exportItem.Key].LastData);
                        }
                    }
                    // The record number is the step start plus the offset, and the main channel is
                    // sought first.
                    ndc.Seek(0, (uint)(step.StartSeqID + j));
                    if (!ndc.IsOK())
                    {
                        nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[exportItem.Key].TestInfo.ListAuxData);
                        continue;
                    }

                    foreach (AxisType t1 in _config.ListDetailDataType)
                    {
                        ExportDetailCell(t1, lastStep, _dicNdc[exportItem.Key], (uint)(step.StartSeqID + j), nRowIndex, ref nColIndex, _dicNdc[exportItem.Key].TestInfo, exportItem.Key);
                    }
                }


                // One buffer row is written per offset, and _rowIndex counts these rows toward the
                // progress total.
                nRowIndex++;
                _rowIndex++;
                UpdataProgress();
                if (nRowIndex >= 1000)
                {
                    _csv.Save();
                    _csv.Clear();
                    nRowIndex = 1;
                }
            }
        }

        /// <summary>
        /// 写详细数据的一个单元格
        /// </summary>
        /// <param name="axisType"></param>
        /// <param name="lastStepInfo"></param>
        /// <param name="fileInfo"></param>
        /// <param name="nSeqID"></param>
        /// <param name="nRowIndex"></param>
        /// <param name="nColIndex"></param>
        private void ExportDetailCell(AxisType axisType, LastStepInfo lastStepInfo, FileInfo fileInfo, UInt32 nSeqID, int nRowIndex, ref int nColIndex, ExportDataTestInfo testInfo, string strChlKey)
        {
            // Padding and auxiliary columns use this channel's own auxiliary list. The title row
            // uses the first channel's list.
            List<AuxDataTypeWithFlag> listAuxData = _dicCycles[strChlKey].TestInfo.ListAuxData;
            IBTSFile ndc = fileInfo.BtsFile;
            // The unit index comes from GetLgUnitIndex and ut is derived from that index, so the
            // numeric cells of an axis share one unit.
            Unit.UnitIndex ni = GetLgUnitIndex(axisType, testInfo.GetRateType());
            Unit.type ut = Unit.GetUnitType(ni);


            //附加字段
            if (Curve.IsAuxData(axisType))
            {
                Unit.type u = Curve.UnitType(axisType, testInfo.GetRateType());
                foreach (AuxDataTypeWithFlag vAux in listAuxData)
                {
                    Unit.type u1 = AuxDataType.UnitType(vAux.AuxDataTypee);
                    if (u == u1)
                    {
                        // Each matching auxiliary channel is read at the same sequence number.
                        // Only IT and IC axes get values; other matching axes leave their column
                        // blank but still take it.
                        ndc.Seek(vAux.AuxKey, nSeqID);
                        // A missing auxiliary record leaves its cell blank but still takes the
                        // column.
                        if (!ndc.IsOK())
                        {
                            nColIndex++;
                            continue;
                        }
                        if (axisType == AxisType.AuxIT ||
                            axisType == AxisType.AuxIC)
                        {
                            // The value is formatted from the auxiliary record the cursor now sits
                            // on.
                            _csv[nRowIndex, nColIndex] = Curve.ToDisplayValueStr(ndc, axisType, _sysUnit, false);
                            nColIndex++;
                        }
                        else
                        {
                            nColIndex++;
                        }
                    }
                }
            }
            //测试电压差
            else if (axisType == AxisType.COREDiffVolt)
            {
                // The main record gives the test voltage, which is converted with ni.
                ndc.Seek(0, nSeqID);
                if (!ndc.IsOK())
                {
                    _csv[nRowIndex, nColIndex] = "";
                    nColIndex++;
                }
                else
                {
                    // Both voltages use the same unit index ni, so the difference is in one
                    // display unit.
                    double dCurr = Curve.ToDisplayValue(ndc, AxisType.Volt, ni);
                    // Sub-channel 1 supplies the reference for the voltage difference. For
                    // example, 3.650 and 3.640 gives 0.010, formatted with the precision of the
                    // unit.
                    ndc.Seek(1, nSeqID);
                    if (!ndc.IsOK())
                    {
                        _csv[nRowIndex, nColIndex] = "";
                        nColIndex++;
                    }
                    else
                    {
                        double dCE = Curve.ToDisplayValue(ndc, AxisType.AuxIC, ni);
                        double dValue = Math.Abs(dCurr - dCE);
                        string strPoint = _sysUnit.GetRadioStr(ni, ndc.CurStepRangeF());
                        _csv[nRowIndex, nColIndex] = dValue.ToString("f" + strPoint);
                        nColIndex++;
                    }
                }
            }
            else if (axisType == AxisType.ACRCurrDR ||
                     axisType == AxisType.ACRCapDR ||
                     axisType == AxisType.ACRVoltDR ||
                     axisType == AxisType.DCRCurrDR ||
                     axisType == AxisType.DCRCapDR ||
                     axisType == AxisType.DCRVoltDR ||
                     axisType == AxisType.DCRGvDR ||
                     axisType == AxisType.DCRGcDR)
            {
                // Each DR axis reads a fixed sub-channel from 1 to 8 and is formatted as an IT
                // value.
                if (axisType == AxisType.ACRCurrDR)
                {
                    ndc.Seek(1, nSeqID);
                }else if (axisType == AxisType.ACRCapDR)
                {
                    ndc.Seek(2, nSeqID);
                }
                else if (axisType == AxisType.ACRVoltDR)
                {
                    ndc.Seek(3, nSeqID);
                }
                else if (axisType == AxisType.DCRCurrDR)
                {
                    ndc.Seek(4, nSeqID);
                }
                else if (axisType == AxisType.DCRCapDR)
                {
                    ndc.Seek(5, nSeqID);
                }
                else if (axisType == AxisType.DCRVoltDR)
                {
                    ndc.Seek(6, nSeqID);
                }
                else if (axisType == AxisType.DCRGvDR)
                {
                    ndc.Seek(7, nSeqID);
                }
                else if (axisType == AxisType.DCRGcDR)
                {
                    ndc.Seek(8, nSeqID);
                }
                if (!ndc.IsOK())
                {
                    nColIndex++;
                    // The early return still advances the column, so the cell is left blank.
                    return;
                }
                // Every DR axis is formatted as an IT value from the sub-channel record just
                // sought.
                _csv[nRowIndex, nColIndex] = Curve.ToDisplayValueStr(ndc, AxisType.AuxIT, _sysUnit, false);
                nColIndex++;
            }
            else if (axisType == AxisType.ContactIR)
            {
                // Contact resistance is computed by Curve from the file and formatted with the
                // record's step range.
                double dValue = Curve.GetContactIR(ndc);
                _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(dValue, ut, ndc.CurStepRangeF());
                nColIndex++;
            }
            else if (axisType == AxisType.DQDV)
            {
                // dQ/dV compares the current record with the LastData snapshot.
                double dValue = Curve.GetDQDV(ndc, fileInfo.LastData, null, null);
                _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(dValue, ut, ndc.CurStepRangeF());
                nColIndex++;
            }
            else if (axisType == AxisType.Barocde)
            {
                // The barcode comes from the test info, not from the record, so it repeats on
                // every row.
                _csv[nRowIndex, nColIndex] = testInfo.Barcode;
                nColIndex++;
            }
            else
            {
                // The remaining axes read the main record, so the cursor is moved back to it
                // first. An unreadable record gives a blank cell.
                ndc.Seek(0, nSeqID);
                if (!ndc.IsOK())
                {
                    _csv[nRowIndex, nColIndex] = "";
                    nColIndex++;
                    return;
                }

                string strPoint = _sysUnit.GetRadioStr(GetLgUnitIndex(axisType, testInfo.GetRateType()), ndc.CurStepRangeF());
                //绝对时间
                if (axisType == AxisType.AbsTime)
                {
                    // A failed time conversion is logged and leaves the cell empty, so one bad
                    // record does not stop the export.
                    try
                    {
                        _csv[nRowIndex, nColIndex] = _sysUnit.ToAbsTimeStr(ndc.ATime());
                        nColIndex++;
                    }
                    catch (Exception ex)
                    {
                        LogFile.LogErr(string.Format("AddDetailCell {0} {1}, seqID:{2}", ex.Message, ndc.ATime(), ndc.SeqID(true)));
                        _csv[nRowIndex, nColIndex] = "";
                        nColIndex++;
                    }
                }
                //循环时间
                else if (axisType == AxisType.Time)
                {
                    // Files of the 9s kind store total time directly. For other files it is the
                    // carried step total plus the time within the step.
                    if (ndc.Is9s())
                    {
                        _csv[nRowIndex, nColIndex] = GetTimeCell(ndc.TotalTime(), ni, ndc.CurStepRangeF());
                    }
                    else
                    {
                        // For example, a carried dTotalTime of 3600 and a TestTime of 120 give
                        // 3720 before conversion.
                        _csv[nRowIndex, nColIndex] = GetTimeCell(lastStepInfo.dTotalTime + ndc.TestTime(), ni, ndc.CurStepRangeF());
                    }
                    nColIndex++;
                }
                //步时间
                else if (axisType == AxisType.BTime)
                {
                    // Step time is the record's own time within its step.
                    _csv[nRowIndex, nColIndex] = GetTimeCell(ndc.TestTime(), ni, ndc.CurStepRangeF());
                    nColIndex++;
                }
                //容量
                else if (axisType == AxisType.Cap)
                {
                    double dCapNDC = 0;
                    // With accumulation on, the carried total from earlier steps is added. For
                    // example, 1.2 carried plus 0.3 in this step shows 1.5.
                    if (_config.EnableCapAccumulation)
                    {
                        dCapNDC = SystemUnit.ToDisplayValue(lastStepInfo.dTotalCap, Unit.UnitIndex.Cap) +
                                                            Curve.ToDisplayValue(ndc, AxisType.Cap, Unit.UnitIndex.Cap);
                    }
                    else
                    {
                        dCapNDC = Curve.ToDisplayValue(ndc, AxisType.Cap, Unit.UnitIndex.Cap);
                    }
                    // The display-unit sum is turned back into a base value, because
                    // ToDisplayValueStr takes base values here as in every other numeric cell.
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(dCapNDC, Unit.UnitIndex.Cap), ut, ndc.CurStepRangeF());
                    nColIndex++;
                }
                //容量倍率
                else if (axisType == AxisType.RCap)
                {
                    if (_config.EnableCapAccumulation)
                    {
                        // The capacity rate adds the same carried total when accumulation is on,
                        // and 0 otherwise.
                        _csv[nRowIndex, nColIndex] = GetCapRateCell(testInfo, ndc, lastStepInfo.dTotalCap, AxisType.Cap);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = GetCapRateCell(testInfo, ndc, 0, AxisType.Cap);
                    }
                    nColIndex++;
                }//恒流充电容量
                else if (axisType == AxisType.CCCap)
                {
                    // CC capacity and its rate fall to the default for records without capacity
                    // and for discharge records. Their carried base is dTotalCCap.
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsDisCharge((StepType.type)ndc.StepType()))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                    else
                    {
                        double dCapNDC = 0;
                        if (_config.EnableCapAccumulation)
                        {
                            dCapNDC = SystemUnit.ToDisplayValue(lastStepInfo.dTotalCCap, Unit.UnitIndex.Cap) +
                                                                Curve.ToDisplayValue(ndc, AxisType.CCCap, Unit.UnitIndex.Cap);
                        }
                        else
                        {
                            dCapNDC = Curve.ToDisplayValue(ndc, AxisType.CCCap, Unit.UnitIndex.Cap);
                        }

                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(dCapNDC, Unit.UnitIndex.Cap), ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                }//恒流充电容量倍率
                else if (axisType == AxisType.RiCap)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsDisCharge((StepType.type)ndc.StepType()))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                    else
                    {
                        if (_config.EnableCapAccumulation)
                        {
                            _csv[nRowIndex, nColIndex] = GetCapRateCell(testInfo, ndc, lastStepInfo.dTotalCCap, AxisType.CCCap);
                        }
                        else
                        {
                            _csv[nRowIndex, nColIndex] = GetCapRateCell(testInfo, ndc, 0, AxisType.CCCap);
                        }
                        nColIndex++;
                    }
                }//放电容量
                else if (axisType == AxisType.DCap)
                {
                    // Discharge capacity and its rate fall to the default for records without
                    // capacity and for charge records. Their carried base is dTotalDCap.
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsCharge((StepType.type)ndc.StepType()))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                    else
                    {
                        double dCapNDC = 0;
                        if (_config.EnableCapAccumulation)
                        {
                            dCapNDC = SystemUnit.ToDisplayValue(lastStepInfo.dTotalDCap, Unit.UnitIndex.Cap) +
                                                                Curve.ToDisplayValue(ndc, AxisType.DCap, Unit.UnitIndex.Cap);
                        }
                        else
                        {
                            dCapNDC = Curve.ToDisplayValue(ndc, AxisType.DCap, Unit.UnitIndex.Cap);
                        }

                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(dCapNDC, Unit.UnitIndex.Cap), ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                }//放电容量倍率
                else if (axisType == AxisType.RdCap)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsCharge((StepType.type)ndc.StepType()))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                    else
                    {
                        if (_config.EnableCapAccumulation)
                        {
                            _csv[nRowIndex, nColIndex] = GetCapRateCell(testInfo, ndc, lastStepInfo.dTotalDCap, AxisType.DCap);
                        }
                        else
                        {
                            _csv[nRowIndex, nColIndex] = GetCapRateCell(testInfo, ndc, 0, AxisType.DCap);
                        }
                        nColIndex++;
                    }
                }//工步累计容量
                else if (axisType == AxisType.CcDcap || axisType == AxisType.CcDEng)
                {
                    // Step-total capacity and energy are formatted straight from the record,
                    // without the carried totals.
                    _csv[nRowIndex, nColIndex] = Curve.ToDisplayValueStr(ndc, axisType, _sysUnit, false);
                    nColIndex++;
                }//能量
                else if (axisType == AxisType.Eng)
                {
                    double dEngNDC = 0;
                    if (_config.EnableCapAccumulation)
                    {
                        dEngNDC = SystemUnit.ToDisplayValue(lastStepInfo.dTotalEng, Unit.UnitIndex.Eng) +
                                                            Curve.ToDisplayValue(ndc, AxisType.Eng, Unit.UnitIndex.Eng);
                    }
                    else
                    {
                        dEngNDC = Curve.ToDisplayValue(ndc, AxisType.Eng, Unit.UnitIndex.Eng);
                    }
                    
                    // Energy follows the capacity pattern with the Eng unit.
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(dEngNDC, Unit.UnitIndex.Eng), ut, ndc.CurStepRangeF());
                    nColIndex++;
                }//能量倍率
                else if (axisType == AxisType.REng)
                {
                    if (_config.EnableCapAccumulation)
                    {
                        _csv[nRowIndex, nColIndex] = GetEngRateCell(testInfo, ndc, lastStepInfo.dTotalEng, AxisType.Eng);
                    }
                    else
                    {
                        _csv[nRowIndex, nColIndex] = GetEngRateCell(testInfo, ndc, 0, AxisType.Eng);
                    }
                    nColIndex++;
                }//恒流充电能量
                else if (axisType == AxisType.CCEng)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsDisCharge((StepType.type)ndc.StepType()))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                    else
                    {
                        double dEngNDC = 0;
                        if (_config.EnableCapAccumulation)
                        {
                            dEngNDC = SystemUnit.ToDisplayValue(lastStepInfo.dTotalCEng, Unit.UnitIndex.Eng) +
                                                                Curve.ToDisplayValue(ndc, AxisType.CCEng, Unit.UnitIndex.Eng);
                        }
                        else
                        {
                            dEngNDC = Curve.ToDisplayValue(ndc, AxisType.CCEng, Unit.UnitIndex.Eng);
                        }

                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(dEngNDC, Unit.UnitIndex.Eng), ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                }//恒流充电能量倍率
                else if (axisType == AxisType.RiEng)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsDisCharge((StepType.type)ndc.StepType()))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                    else
                    {
                        if (_config.EnableCapAccumulation)
                        {
                            _csv[nRowIndex, nColIndex] = GetEngRateCell(testInfo, ndc, lastStepInfo.dTotalCEng, AxisType.CCEng);
                        }
                        else
                        {
                            _csv[nRowIndex, nColIndex] = GetEngRateCell(testInfo, ndc, 0, AxisType.CCEng);
                        }
                        nColIndex++;
                    }
                }//放电能量
                else if (axisType == AxisType.DEng)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsCharge((StepType.type)ndc.StepType()))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                    else
                    {
                        double dEngNDC = 0;
                        if (_config.EnableCapAccumulation)
                        {
                            dEngNDC = SystemUnit.ToDisplayValue(lastStepInfo.dTotalDEng, Unit.UnitIndex.Eng) +
                                                                Curve.ToDisplayValue(ndc, AxisType.DEng, Unit.UnitIndex.Eng);
                        }
                        else
                        {
                            dEngNDC = Curve.ToDisplayValue(ndc, AxisType.DEng, Unit.UnitIndex.Eng);
                        }

                        _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(dEngNDC, Unit.UnitIndex.Eng), ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                }//放电能量倍率
                else if (axisType == AxisType.RdEng)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsCharge((StepType.type)ndc.StepType()))
                    {
                        _csv[nRowIndex, nColIndex] = MakeDefaultValue(ut, ndc.CurStepRangeF());
                        nColIndex++;
                    }
                    else
                    {
                        if (_config.EnableCapAccumulation)
                        {
                            _csv[nRowIndex, nColIndex] = GetEngRateCell(testInfo, ndc, lastStepInfo.dTotalDEng, AxisType.DEng);
                        }
                        else
                        {
                            _csv[nRowIndex, nColIndex] = GetEngRateCell(testInfo, ndc, 0, AxisType.DEng);
                        }
                        nColIndex++;
                    }
                }//工步序号
                else if (axisType == AxisType.StepIndex)
                {
                    // The step index and cycle number come from the step info, not from the
                    // record.
                    _csv[nRowIndex, nColIndex] = lastStepInfo.nStepIndex.ToString();
                    nColIndex++;
                }// 工步编号
                else if (axisType == AxisType.StepID)
                {
                    // The step ID is read from the record.
                    _csv[nRowIndex, nColIndex] = ndc.StepID().ToString();
                    nColIndex++;
                }//顺序号
                else if (axisType == AxisType.SeqID)
                {
                    _csv[nRowIndex, nColIndex] = ndc.SeqID(true).ToString();
                    nColIndex++;
                }//循环号
                else if (axisType == AxisType.Cycle)
                {
                    _csv[nRowIndex, nColIndex] = lastStepInfo.nCycleID.ToString();
                    nColIndex++;
                }//工步类型
                else if (axisType == AxisType.StepType)
                {
                    _csv[nRowIndex, nColIndex] = StepTypeText((StepType.type)ndc.StepType());
                    nColIndex++;
                }//电流
                else if (axisType == AxisType.Curr)
                {
                    // Current is converted to Amp display units so its sign can be removed, then
                    // converted back to base for formatting.
                    double dValue = Curve.ToDisplayValue(ndc, axisType, Unit.UnitIndex.Amp);
                    if (SysConfig.sysSet.ExportCurrAbs)
                    {
                        dValue = Math.Abs(dValue);
                    }
                    _csv[nRowIndex, nColIndex] = _sysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(dValue, Unit.UnitIndex.Amp), ut, ndc.CurStepRangeF());
                    nColIndex++;
                }// 电压
                else if (axisType == AxisType.Volt || axisType == AxisType.AuxVolt)
                {
                    // Test voltage and auxiliary voltage are formatted by Curve from the record.
                    _csv[nRowIndex, nColIndex] = Curve.ToDisplayValueStr(ndc, axisType, _sysUnit, false);
                    nColIndex++;
                }// 容量比例
                else if (axisType == AxisType.CapRatio)
                {
                    double dPercen = 0;
                    // When CurrStep is null, the ratio stays 0 and prints as 0.00.
                    StepParam step = lastStepInfo.CurrStep;
                    if (_config.EnableCapAccumulation)
                    {
                        // With accumulation on, the ratio is the capacity so far divided by the
                        // capacity accumulated over the cycle. A rest step shows only the carried
                        // capacity.
                        if (step != null && !BTS.IsZero(step.AccumulationCapInCycle))
                        {
                            double dValue = 0;
                            if (StepType.IsCharge((StepType.type)ndc.StepType()))
                            {
                                // The record's capacity is added to the carried capacity of
                                // earlier steps in the cycle. For example, 0.4 in this step after
                                // 1.6 carried, against 4.0 accumulated in the cycle, gives 50.00.
                                dValue = ndc.CCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
                            }
                            else if (StepType.IsDisCharge((StepType.type)ndc.StepType()))
                            {
                                dValue = ndc.DCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
                            }
                            else
                            {
                                dValue = _sysUnit.ToDisplayCap(step.LastStepCap);

                            }
                            dPercen = dValue * 100 / _sysUnit.ToDisplayCap(step.AccumulationCapInCycle);
                        }
                    }
                    else
                    {
                        // Without accumulation, the ratio is against the capacity of the step
                        // itself. For example, 0.5 out of 2.0 gives 25.00.
                        if (step != null && !BTS.IsZero(step.Cap))
                        {
                            if (StepType.IsCharge((StepType.type)ndc.StepType()))
                            {
                                dPercen = ndc.CCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(step.CCap);
                            }
                            else if (StepType.IsDisCharge((StepType.type)ndc.StepType()))
                            {
                                // A record that is neither charge nor discharge leaves the ratio
                                // at 0.
                                dPercen = ndc.DCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(step.DCap);
                            }
                        }
                    }
                    _csv[nRowIndex, nColIndex] = dPercen.ToString("f2");
                    nColIndex++;
                }
                else
                {
                    // An unknown axis still takes one empty column, keeping later cells under
                    // their titles.
                    _csv[nRowIndex, nColIndex] = "";
                    nColIndex++;
                }
            }

        }
        #endregion
    }
}
