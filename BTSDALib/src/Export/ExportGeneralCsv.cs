/*
 * Writes a test data file out as a CSV report laid out as an indented tree: cycle rows start in
 * column 1, step rows in column 2 and detail (record) rows in column 3, under a three-row header
 * from CreateHead that uses the same offsets. Run opens the writer and writes the header, then
 * takes one of two paths: WriteVisualReport follows the rows the test info currently displays, and
 * WriteGeneralReport walks every cycle, step and record in order. Both fill one buffered
 * CsvStreamWriter through its row/column indexer and flush it every 999 rows, restarting at row 1.
 * Cell values come from the shared _file cursor plus snapshots of the current and previous record,
 * with extra data columns appended when ExportAux is set.
 */
using Common;
using static Common.Nda.Curve;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Shell;
using static BTSDALib.Export.ReportBase;
using Common.Nda;
using Common.Ndc;
using System.Linq;
using static Common.Nda.Curve;
using static Common.Nda.Curve.StepParam;
using Common.Resource;

namespace BTSDALib.Export
{
    /// <summary>
    /// CSV flavour of the general export; the column lists, unit settings, data file and test info
    /// it reads are filled in by base.Run before any row is written.
    /// </summary>
    public class ExportGeneralCsv : ExportGeneralBase
    {
        /// <summary>
        /// Buffered sheet addressed as [row, column] starting at 1; Save writes the buffered rows
        /// to ReportPath and Clear empties the buffer so row numbering can restart at 1.
        /// </summary>
        private CsvStreamWriter _csv;

        /// <summary>
        /// Entry point; exceptions are logged and swallowed here rather than rethrown, so callers
        /// learn of a failure only through _errCode.
        /// </summary>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo, IProgress progress)
        {
            try
            {
                LogFile.LogDebug("启动导出");
                // Must run first: it prepares ReportPath, IsVisualReport, ExportAux and the axis
                // and data-type lists that every write below depends on.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);
                // An existing report is removed before the writer is opened on the same path, so
                // content from an earlier run is not mixed into this one.
                if (File.Exists(ReportPath))
                {
                    LogFile.LogHit(string.Format("ExportGeneralTxt 删除原有文件{0}", ReportPath));
                    File.Delete(ReportPath);
                }
                _csv = new CsvStreamWriter(ReportPath);
                // The header goes out and is saved before any data row, so data blocks saved later
                // follow it in the file.
                CreateHead();
                if (IsVisualReport)
                {
                    WriteVisualReport();
                }
                else
                {
                    WriteGeneralReport();
                }

            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("ExportGeneralTxt {0}", ex.ToString()));
                // Only the first error is kept: if _errCode was already set, for example during
                // base.Run, the exception message does not replace it.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = ex.Message;
                }
            }
        }

        /// <summary>
        /// Builds the three header rows with the same starting columns and the same column order
        /// that WriteCycle, WriteStep and WriteDetail use, so titles line up with values. For
        /// example, with two cycle axes row 1 fills columns 1 and 2, and row 2 begins at column 2
        /// whatever the cycle axis count. Any column added to one writer must be added here in the
        /// same place.
        /// </summary>
        private void CreateHead()
        {
            int nRow = 1;
            int nCol = 1;
            foreach (AxisType axis in _listCycleAxis)
            {
                _csv[nRow, nCol++] = GetTitle(axis);
            }
            nRow++;
            // Step titles start one column to the right of cycle titles, matching the indent
            // WriteStep uses.
            nCol = 2;
            foreach (AxisType axis in _listStepAxis)
            {
                _csv[nRow, nCol++] = GetTitle(axis);
            }
            // Step aux titles come right after the step axes, matching the order in which
            // WriteStep appends its aux cells.
            if (ExportAux)
            {
                foreach (AuxDataTypeItem item in _listStepAuxDataType)
                {
                    _csv[nRow, nCol++] = GetTitle(item);
                }
            }

            nRow++;
            // Detail titles start at column 3, the indent used by WriteDetail.
            nCol = 3;
            foreach (AxisType axis in _listDetailAxis)
            {
                _csv[nRow, nCol++] = GetTitle(axis);
            }
            // The order here (aux types, DBC signals, SMBus registers, custom variables, DfParams)
            // must stay identical to the loop order in WriteDetail, or values land under the wrong
            // title.
            if (ExportAux)
            {
                foreach (AuxDataTypeItem item in _listAuxDataType)
                {
                    _csv[nRow, nCol++] = GetTitle(item);
                }
                foreach (Tuple<AxisType, string[], Common.DBCSignal> tuple in _listDbcDataType)
                {
                    _csv[nRow, nCol++] = GetTitle(tuple.Item1, Common.AuxDataType.type.Non, 0, tuple.Item3);
                }
                foreach (Tuple<AxisType, string[], BitRegister> tuple in _listSmbusDataType)
                {
                    _csv[nRow, nCol++] = GetTitle(tuple.Item1, Common.AuxDataType.type.Non, 0, tuple.Item3);
                }
                foreach (Tuple<AxisType, string[], Common.CustomVar> tuple in _listCustomVarDataType)
                {
                    _csv[nRow, nCol++] = GetTitle(tuple.Item1, Common.AuxDataType.type.Non, 0, tuple.Item3);
                }
                foreach (Tuple<AxisType, string[], Common.DfParam> tuple in _listDfParamDataType)
                {
                    _csv[nRow, nCol++] = GetTitle(tuple.Item1, Common.AuxDataType.type.Non, 0, tuple.Item3);
                }
            }
            // The header is saved on its own and the buffer cleared, so the data writers start
            // again from row 1 of an empty buffer.
            _csv.Save(false);
            _csv.Clear();
        }

        #region 任选项报表

        /// <summary>
        /// Writes only the rows returned by GetDisplayRows, in display order, where each row's
        /// Index selects a cycle, a step or a record sequence number. ndcCurr and ndcLast are
        /// reused record snapshots, and currStep is the step owning the detail rows that follow it.
        /// An out-of-range cycle, step or record index ends the loop early, but rows already
        /// buffered are still saved.
        /// </summary>
        private void WriteVisualReport()
        {
            IBTSFile ndcCurr = null;
            IBTSFile ndcLast = null;
            List<TreeGridRow> listRow = _testInfo.GetDisplayRows();
            int nCountRow = listRow.Count;
            // stepLast is the step written before the current one; WriteStep uses it as the
            // preceding step for DCIR.
            StepParam stepLast = null;
            StepParam currStep = null;
            // Buffer row, not file row: it resets to 1 after every flush.
            int nRow = 1;
            for (int i = 0; i < nCountRow; i++)
            {
                TreeGridRow row = listRow[i];
                if (row.Type == DataType.Cycle)
                {
                    if (row.Index >= _listCycle.Count)
                    {
                        LogFile.LogErr(string.Format("WriteVisualReport 循环序号过大:{0}，循环总数:{1}", row.Index, _listCycle.Count));
                        // break rather than continue, so no further display rows are written once
                        // one index is out of range.
                        break;
                    }
                    WriteCycle(_listCycle[(int)row.Index], nRow++);
                    // Clearing ndcLast means the first detail after a cycle or step row has no
                    // previous record, so DQDV-type cells get no predecessor from another group.
                    ndcLast = null;
                }
                else if (row.Type == DataType.Step)
                {
                    if (row.Index >= _listStep.Count)
                    {
                        LogFile.LogErr(string.Format("WriteVisualReport 工步序号过大:{0}，工步总数:{1}", row.Index, _listStep.Count));
                        break;
                    }
                    // stepLast still holds the earlier step at this call, and is only moved on
                    // afterwards, so DCIR compares this step with the one before it.
                    WriteStep(_listStep[(int)row.Index], stepLast, nRow++);
                    currStep = _listStep[(int)row.Index];
                    ndcLast = null;
                    stepLast = currStep;
                }
                else if (row.Type == DataType.Detail)
                {
                    if (row.Index > _file.DataCount(0, 0))
                    {
                        LogFile.LogErr(string.Format("WriteVisualReport 数据序号过大:{0}，数据总数:{1}", row.Index, _file.DataCount(0, 0)));
                        break;
                    }
                    // Positions the shared file cursor on the main record (key 0) with this
                    // sequence number; records that fail IsOK are skipped without writing a row.
                    _file.Seek(0, (uint)row.Index);
                    if (!_file.IsOK())
                    {
                        continue;
                    }
                    // A detail row shown before any step row has no step to take step type,
                    // accumulated capacity or time offsets from, so it is skipped.
                    if (currStep == null)
                    {
                        LogFile.LogErr(string.Format("WriteVisualReport 工步信息为空"));
                        continue;
                    }
                    // The first detail allocates a snapshot with Clone(); later ones pass ndcCurr
                    // to Clone so the same object is refilled instead of allocating one per row.
                    if (ndcCurr == null)
                    {
                        ndcCurr = _file.Clone();
                    }
                    else
                    {
                        _file.Clone(ndcCurr);
                    }
                    WriteDetail(currStep, ndcCurr, ndcLast, nRow++);
                    // After the row is written, the current record is copied into ndcLast so the
                    // next detail in the same group can be compared with it.
                    if (ndcLast == null)
                    {
                        ndcLast = ndcCurr.Clone();
                    }
                    else
                    {
                        ndcCurr.Clone(ndcLast);
                    }
                }
                else
                {
                    LogFile.LogErr(string.Format("WriteVisualReport 未定义数据类型:{0}", row.Type));
                }
                // Progress is the display-row position out of the total rows, e.g. row 250 of 1000
                // is a quarter done.
                _currProgress.UpdateProgress(i, nCountRow);
                // nRow starts at 1 and is bumped after each write, so reaching 1000 means rows 1
                // to 999 are buffered; they are saved and the buffer restarts at row 1 to bound
                // memory use.
                if (nRow >= 1000)
                {
                    _csv.Save(true);
                    _csv.Clear();
                    nRow = 1;
                }
            }
            // Saves the last partial block; nRow of 1 means the buffer was just flushed or nothing
            // was written, so nothing is left to save.
            if (nRow > 1)
            {
                _csv.Save(true);
            }
        }

        #endregion

        #region 一般报表

        /// <summary>
        /// Writes every cycle, then each of its steps, then every record from the step's StartSeqID
        /// to EndSeqID inclusive, as tree rows. Records that fail IsOK are skipped. stepLast
        /// carries across cycle boundaries, so the first step of a cycle is compared with the last
        /// step of the previous cycle for DCIR.
        /// </summary>
        private void WriteGeneralReport()
        {
            IBTSFile ndcCurr = null;
            int nRow = 1;
            StepParam stepLast = null;
            foreach (CycleParam cycle in _listCycle)
            {
                WriteCycle(cycle, nRow++);
                foreach (StepParam step in cycle.ListStep)
                {
                    WriteStep(step, stepLast, nRow++);
                    // Declared per step, so the first record of each step has no previous record
                    // for DQDV/DVDQ.
                    IBTSFile ndcLast = null;
                    for (uint i = step.StartSeqID; i <= step.EndSeqID; i++)
                    {
                        // Moves the shared cursor to the main record with this sequence number;
                        // the snapshot below keeps it even after aux cells re-seek _file.
                        _file.Seek(0, i);
                        if (_file.IsOK())
                        {
                            if (ndcCurr == null)
                            {
                                ndcCurr = _file.Clone();
                            }
                            else
                            {
                                _file.Clone(ndcCurr);
                            }
                            //创建行
                            WriteDetail(step, ndcCurr, ndcLast, nRow++);
                            if (ndcLast == null)
                            {
                                ndcLast = ndcCurr.Clone();
                            }
                            else
                            {
                                ndcCurr.Clone(ndcLast);
                            }
                            // Progress is the current record's sequence ID against the total
                            // record count, so it grows steadily with data position rather than
                            // with rows written.
                            _currProgress.UpdateProgress(ndcCurr.SeqID(true), _file.DataCount(0, 0));
                            // Same 999-row flush as in the visual report; it is checked only after
                            // detail rows, so cycle and step rows briefly push the buffer past row
                            // 999 until the next record.
                            if (nRow >= 1000)
                            {
                                _csv.Save(true);
                                _csv.Clear();
                                nRow = 1;
                            }
                        }
                    }
                    // Updated after all the step's records, so the next WriteStep gets this step
                    // as its predecessor.
                    stepLast = step 
                        ;
                }
            }
            // Saves whatever remains after the last flush, if anything.
            if (nRow > 1)
            {
                _csv.Save(true);
            }
        }
        #endregion

        /// <summary>
        /// 创建行(循环)
        /// </summary>
        /// <param name="cycle"></param>
        /// <param name="nRow"></param>
        private void WriteCycle(CycleParam cycle, int nRow)
        {
            // Range passed to the unit formatter; it stays 1000 when the test info has no channel,
            // otherwise the channel's ChgParalRange is used for every cell in the row.
            float voltRange = 1000.0f;
            Channel chl = _testInfo.GetChl();
            if (null != chl)
            {
                voltRange = chl.ChgParalRange;
            }

            // Every case writes exactly one cell and advances nCol once, so cycle columns stay
            // aligned with the header's row 1.
            int nCol = 1;
            foreach (AxisType axis in _listCycleAxis)
            {
                switch (axis)
                {
                    case AxisType.ChgDchgEff:
                        {
                            // Efficiency setting comes from the system configuration for this
                            // channel and test config; the value is printed to two decimals.
                            double value = cycle.GetChgDchgEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
                            _csv[nRow, nCol++] = String.Format("{0:F2}", value);
                            break;
                        }
                    case AxisType.EngEff:
                        {
                            double value = cycle.GetEngEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
                            _csv[nRow, nCol++] = String.Format("{0:F2}", value);
                            break;
                        }
                    case AxisType.CCCap:
                        {
                            // Without a channel the constant-current capacity is not computed and
                            // 0 is written.
                            double value = 0;
                            if (null != chl)
                            {
                                value = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
                            }
                            _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(value, Unit.type.Ah, voltRange, false);
                            break;
                        }
                    case AxisType.CCCapPer:
                        {
                            double value = 0;
                            if (null != chl)
                            {
                                // Share of charge capacity taken at constant current, in percent;
                                // e.g. 0.8 over a CCap of 2.0 gives 40.00. A zero CCap, or no
                                // channel, gives 0.
                                double curr = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
                                double total = cycle.CCap;
                                if (!BTS.IsZero(total))
                                {
                                    value = curr * 100.0 / total;
                                }
                                else
                                {
                                    value = 0;
                                }
                            }
                            _csv[nRow, nCol++] = String.Format("{0:F2}", value);
                            break;
                        }
                    case AxisType.PlatCap:
                        {
                            double value = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                            _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(value, Unit.type.Ah, voltRange, false);
                            break;
                        }
                    case AxisType.PlatPlatTime:
                        {
                            double value = cycle.GetPlatPlatTime(_file, _sysDA, _testInfo.GetNdaxConfig());
                            _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(value, Unit.type.Time, voltRange, false);
                            break;
                        }
                    case AxisType.PlatRate:
                        {
                            double value = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                            // Reuses the plateau capacity from PlatCap, converted to Ah display
                            // units, and formats it through GetRateStr instead of as a plain
                            // capacity.
                            _csv[nRow, nCol++] = GetRateStr(SystemUnit.ToDisplayValue(value, Unit.UnitIndex.AH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true);
                            break;
                        }
                    case AxisType.PlatCapPer:
                        {
                            double value = 0;
                            // Plateau capacity as a percentage of the plateau total; e.g. 0.5
                            // against 2.5 writes 20.00, and a zero total leaves 0.
                            double lTotalCap = cycle.GetPlatTotalCap(_sysDA);
                            if (!BTS.IsZero(lTotalCap))
                            {
                                value = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig()) * 100.0f / lTotalCap;
                            }
                            _csv[nRow, nCol++] = String.Format("{0:F2}", value);
                            break;
                        }
                    case AxisType.ChgSupperCap:
                        {
                            double value = cycle.GetChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                            _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(value, Unit.type.Ws, voltRange, false);
                            break;
                        }
                    case AxisType.DChgSupperCap:
                        {
                            double value = cycle.GetDChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                            _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(value, Unit.type.Ws, voltRange, false);
                            break;
                        }
                    case AxisType.MidVolt:
                        {
                            double value = cycle.GetMidVolt(_file);
                            _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(value, Unit.type.mv, voltRange, false);
                            break;
                        }
                    case AxisType.DChgFadingRate:
                        {
                            // The fade rate is relative to a reference cycle whose ID comes from
                            // the system configuration, which is why the whole cycle list is
                            // passed.
                            double value = cycle.GetDChgFadingRate(_listCycle, _sysDA.GetAttCycleID(_testInfo.GetNdaxConfig()));
                            _csv[nRow, nCol++] = String.Format("{0:F2}", value);
                            break;
                        }
                    case AxisType.ChgIR:
                        {
                            double value = cycle.GetChgIR(_listCycle, _file);
                            _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(value, Unit.type.Om, voltRange, false);
                            break;
                        }
                    case AxisType.DChgIR:
                        {
                            double value = cycle.GetDChgIR(_listCycle, _file);
                            _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(value, Unit.type.Om, voltRange, false);
                            break;
                        }
                    default:
                        // Axes without a special case are formatted by the cycle itself, always
                        // with a range of 1000 rather than the channel range.
                        _csv[nRow, nCol++] = cycle.ToDisplayValueStr(axis, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep(), 1000.0f);
                        break;

                }
            }
        }

        /// <summary>
        /// Fills one step row from column 2: first the step axes in _listStepAxis order, then, with
        /// ExportAux, one cell per step aux type, matching the header's row 2.
        /// </summary>
        private void WriteStep(StepParam step, StepParam lastStep, int nRow)
        {
            // Same default as WriteCycle: 1000 unless a channel supplies ChgParalRange.
            float voltRange = 1000.0f;
            Channel chl = _testInfo.GetChl();
            if (null != chl)
            {
                voltRange = chl.ChgParalRange;
            }
            int nCol = 2;
            foreach (AxisType axis in _listStepAxis)
            {
                switch (axis)
                {
                    case AxisType.StepType:
                        _csv[nRow, nCol++] = StepType.Text(step.StepTypee);
                        break;
                    case AxisType.SupperCap:
                        double d = step.GetSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                        _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(d, Unit.type.Ws, voltRange, false);
                        break;
                    case AxisType.ChgMidVolt:
                        double d2 = step.GetChgMidVolt(_file);
                        _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(d2, Unit.type.mv, voltRange, false);
                        break;
                    case AxisType.DChgMidVolt:
                        double d3 = step.GetDChgMidVolt(_file);
                        _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(d3, Unit.type.mv, voltRange, false);
                        break;
                    case AxisType.TestTime:
                        // With single-step time display turned off, the time of all earlier steps
                        // is added; e.g. a 300 s step after 1200 s of earlier steps writes 1500 s.
                        double d4 = step.TestTime;
                        if (!_sysDA.IsDisplaySignelStepTime)
                        {
                            d4 += step.LastStepTotalTime;
                        }
                        _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(d4, Unit.type.Time, 1000.0f, false);
                        break;
                    case AxisType.DCIR:
                        // DCIR needs the preceding step's data; the first step written has no
                        // predecessor and gets 0.
                        double d5 = 0;
                        if (null != lastStep)
                        {
                            // Both DCIR settings come from GetDcirConfig; only the DCIR field of
                            // the calculation result is written.
                            d5 = DcirCalculation.MackSingleDcir(_file, lastStep, step, GetDcirConfig().Dcr1, GetDcirConfig().Dcr2, _testInfo.GetStep()).DCIR;
                        }
                        _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(d5, Unit.type.Om, 1000.0f, false);
                        break;
                    default:
                        _csv[nRow, nCol++] = step.ToDisplayValueStr(axis, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                        break;
                }
            }
            if (ExportAux)
            {
                foreach (AuxDataTypeItem item in _listStepAuxDataType)
                {
                    Common.AuxDataType.type auxType = item.AuxDataTypee;
                    // Types from 20000 to 29999 read the aux key at the step's first record and
                    // 30000 to 39999 at its last. The offset is removed to get the base type, e.g.
                    // 20012 becomes 12, and the base type then selects the unit.
                    if (item.AuxDataTypee >= (AuxDataType.type)20000 && item.AuxDataTypee <= (AuxDataType.type)29999)  //区间平均
                    {
                        _file.Seek(item.AuxKey, step.StartSeqID);
                        auxType -= 20000;
                    }
                    else if (item.AuxDataTypee >= (AuxDataType.type)30000 && item.AuxDataTypee <= (AuxDataType.type)39999)
                    {
                        _file.Seek(item.AuxKey, step.EndSeqID);
                        auxType -= 30000;
                    }
                    // Types outside both ranges do no seek here, so GetAuxValue reads from
                    // wherever _file is currently positioned.
                    Unit.type unitType = AuxDataType.UnitType(auxType);
                    double d = GetAuxValue(_file, auxType, item.NdcDataType);
                    // Types with no unit are written as the raw number with no range scaling.
                    if (unitType == Unit.type.Non)
                    {
                        _csv[nRow, nCol++] = d.ToString();
                    }
                    else
                    {
                        _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(d, unitType, voltRange, false);
                    }
                }
            }
        }

        /// <summary>
        /// 输出细目
        /// </summary>
        /// <param name="step"></param>
        /// <param name="ndcCurr"></param>
        /// <param name="ndcLast"></param>
        /// <param name="nRow"></param>
        private void WriteDetail(StepParam step, IBTSFile ndcCurr, IBTSFile ndcLast, int nRow)
        {
            int nCol = 3;
            foreach (AxisType axis in _listDetailAxis)
            {
                WriteDetailCell(step, axis, AuxDataType.type.Non, 0, ndcCurr, ndcLast, nRow, nCol++);
            }
            if (ExportAux)
            {
                foreach (AuxDataTypeItem item in _listAuxDataType)
                {
                    WriteDetailCell(step, AxisType.AuxData, item.AuxDataTypee, item.AuxKey, ndcCurr, ndcLast, nRow, nCol++);
                }
                foreach (Tuple<AxisType, string[], Common.DBCSignal> tuple in _listDbcDataType)
                {
                    // DBC, SMBus and custom-variable columns all take their aux key from GetDBCKey
                    // on the item's AuxID; DfParam columns use key 0.
                    WriteDetailCell(step, tuple.Item1, AuxDataType.type.Non, AuxKey.GetDBCKey((int)tuple.Item3.AuxID), ndcCurr, ndcLast, nRow, nCol++);
                }
                foreach (Tuple<AxisType, string[], BitRegister> tuple in _listSmbusDataType)
                {
                    WriteDetailCell(step, tuple.Item1, AuxDataType.type.Non, AuxKey.GetDBCKey((int)tuple.Item3.AuxID), ndcCurr, ndcLast, nRow, nCol++);
                }
                foreach (Tuple<AxisType, string[], Common.CustomVar> tuple in _listCustomVarDataType)
                {
                    WriteDetailCell(step, tuple.Item1, AuxDataType.type.Non, AuxKey.GetDBCKey((int)tuple.Item3.AuxID), ndcCurr, ndcLast, nRow, nCol++);
                }
                foreach (Tuple<AxisType, string[], Common.DfParam> tuple in _listDfParamDataType)
                {
                    WriteDetailCell(step, tuple.Item1, AuxDataType.type.Non, 0, ndcCurr, ndcLast, nRow, nCol++);
                }
            }
        }
        /// <summary>
        /// Routes a single cell by axis: AuxData goes to the aux writer, four enum ranges (each
        /// with exclusive bounds) read from the matching aux row, and anything else is a
        /// main-record value.
        /// </summary>
        private void WriteDetailCell(StepParam step, AxisType t, AuxDataType.type at, long nAuxKey, IBTSFile ndcCurr, IBTSFile ndcLast, int nRow, int nCol)
        {
            if (t == AxisType.AuxData)
            {
                WriteDetailAuxCell(at, nAuxKey, nRow, nCol);
            }
            else if (t > AxisType.DBCMin && t < AxisType.DBCMax)
            {
                // Only an NdcFile supports DBC values; for other file types the cell stays empty.
                if (_file is NdcFile)
                {
                    // Re-seeks to the aux row for the current record's sequence ID so the signal
                    // comes from the same record as the rest of the row.
                    _file.Seek(nAuxKey, _file.SeqID(true));
                    _csv[nRow, nCol] = ((NdcFile)_file).DbcValue(t).ToString();
                }
            }
            else if (t > AxisType.SmbusMin && t < AxisType.SmbusMax)
            {
                if (_file is NdcFile)
                {
                    _file.Seek(nAuxKey, _file.SeqID(true));
                    _csv[nRow, nCol] = ((NdcFile)_file).SmbusValue(t).ToString();
                }
            }
            else if (t > AxisType.CustomVarMin && t < AxisType.CustomVarMax)
            {
                if (_file is NdcFile)
                {
                    _file.Seek(nAuxKey, _file.SeqID(true));
                    _csv[nRow, nCol] = ((NdcFile)_file).CustomVarValue(t).ToString();
                }
            }
            else if (t > AxisType.DfParamMin && t < AxisType.DfParamMax)
            {
                // DfParam values are read only when Is9s is true, otherwise the cell is left
                // empty.
                if (_file.Is9s())
                {
                    _file.Seek(nAuxKey, _file.SeqID(true));  //先定位辅助数据行
                    _csv[nRow, nCol] = _file.GetDfParamValueStr(t);
                }
            }
            else
            {
                WriteDetailMainCell(step, t, ndcCurr, ndcLast, nRow, nCol);
            }
        }

        /// <summary>
        /// Writes one aux column for the current record. The max/min/avg/diff cases use per-record
        /// statistics keyed by the current sequence ID. The last two branches seek the item's aux
        /// key and leave 0 when that seek fails.
        /// </summary>
        private void WriteDetailAuxCell(AuxDataType.type t, long nAuxKey, int nRow, int nCol)
        {
            // Range handed to the formatter for the unit-typed cases; 1000 without a channel.
            float voltRange = 1000.0f;
            Channel chl = _testInfo.GetChl();
            if (null != chl)
            {
                voltRange = chl.ChgParalRange;
            }
            switch (t)
            {
                case AuxDataType.type.MaxVolt:
                    {
                        double d = _file.MaxAuxVolt(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.mv, voltRange, false);
                        return;
                    }
                case AuxDataType.type.MinVolt:
                    {
                        double d = _file.MinAuxVolt(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.mv, voltRange, false);
                        return;
                    }
                case AuxDataType.type.AvgVolt:
                    {
                        double d = _file.AvgAuxVolt(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.mv, voltRange, false);
                        return;
                    }
                case AuxDataType.type.DiffVolt:
                    {
                        double d = _file.DiffAuxVolt(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.mv, voltRange, false);
                        return;
                    }
                case AuxDataType.type.MaxCurr:
                    {
                        double d = _file.MaxAuxCurr(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.ma, voltRange, false);
                        return;
                    }
                case AuxDataType.type.MinCurr:
                    {
                        double d = _file.MinAuxCurr(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.ma, voltRange, false);
                        return;
                    }
                case AuxDataType.type.AvgCurr:
                    {
                        double d = _file.AvgAuxCurr(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.ma, voltRange, false);
                        return;
                    }
                case AuxDataType.type.DiffCurr:
                    {
                        double d = _file.DiffAuxCurr(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.ma, voltRange, false);
                        return;
                    }
                case AuxDataType.type.MaxTemp:
                    {
                        double d = _file.MaxAuxTemp(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.c, voltRange, false);
                        return;
                    }
                case AuxDataType.type.MinTemp:
                    {
                        double d = _file.MinAuxTemp(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.c, voltRange, false);
                        return;
                    }
                case AuxDataType.type.AvgTemp:
                    {
                        double d = _file.AvgAuxTemp(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.c, voltRange, false);
                        return;
                    }
                case AuxDataType.type.DiffTemp:
                    {
                        double d = _file.DiffAuxTemp(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.c, voltRange, false);
                        return;
                    }
                case AuxDataType.type.MaxPress:
                    {
                        double d = _file.MaxAuxPress(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Press, voltRange, false);
                        return;
                    }
                case AuxDataType.type.MinPress:
                    {
                        double d = _file.MinAuxPress(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Press, voltRange, false);
                        return;
                    }
                case AuxDataType.type.AvgPress:
                    {
                        double d = _file.AvgAuxPress(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Press, voltRange, false);
                        return;
                    }
                case AuxDataType.type.DiffPress:
                    {
                        double d = _file.DiffAuxPress(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Press, voltRange, false);
                        return;
                    }
                case AuxDataType.type.MaxAirPress:
                    {
                        double d = _file.MaxAuxAirPress(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Atm, voltRange, false);
                        return;
                    }
                case AuxDataType.type.MinAirPress:
                    {
                        double d = _file.MinAuxAirPress(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Atm, voltRange, false);
                        return;
                    }
                case AuxDataType.type.AvgAirPress:
                    {
                        double d = _file.AvgAuxAirPress(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Atm, voltRange, false);
                        return;
                    }
                case AuxDataType.type.DiffAirPress:
                    {
                        double d = _file.DiffAuxAirPress(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Atm, voltRange, false);
                        return;
                    }
                case AuxDataType.type.MaxHumidity:
                    {
                        double d = _file.MaxAuxHumidity(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Hum, voltRange, false);
                        return;
                    }
                case AuxDataType.type.MinHumidity:
                    {
                        double d = _file.MinAuxHumidity(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Hum, voltRange, false);
                        return;
                    }
                case AuxDataType.type.AvgHumidity:
                    {
                        double d = _file.AvgAuxHumidity(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Hum, voltRange, false);
                        return;
                    }
                case AuxDataType.type.DiffHumidity:
                    {
                        double d = _file.DiffAuxHumidity(_file.SeqID(true));
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Hum, voltRange, false);
                        return;
                    }
                case AuxDataType.type.Humidity:
                    {
                        double d = 0.0;
                        // Humidity is read from the specific aux key, so the cursor is moved to
                        // that key at the same sequence ID first.
                        _file.Seek(nAuxKey, _file.SeqID(true));
                        if (_file.IsOK())
                        {
                            d = GetAuxValue(_file, t, AuxKey.GetNdcDataType(nAuxKey));
                        }
                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(d, Unit.type.Hum, voltRange, false);
                        return;
                    }
                default:
                    double value = 0.0f;
                    // Types strictly between 60000 and 69999 are read from the main record through
                    // GetAuxData9s, using the aux key as the channel index, and are formatted with
                    // a range of 1000.
                    if (t > (AuxDataType.type)60000 && t < (AuxDataType.type)69999)
                    {
                        _file.Seek(0, _file.SeqID(true));
                        if (_file.IsOK())
                        {
                            value = _file.GetAuxData9s(AuxDataType.TypeToAxisType9(t, (int)nAuxKey));
                        }

                        _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(value, AuxDataType.UnitType(AuxDataType.TypeToDataType(t)), 1000.0f, true);
                        return;
                    }

                    // The unit index comes from the user's unit settings for this aux type; Non
                    // means no display unit, so the raw value is written.
                    Unit.UnitIndex unitIndex1 = _sysUnit.GetUnitIndex(AuxDataType.UnitType(t));
                    _file.Seek(nAuxKey, _file.SeqID(true));
                    if (_file.IsOK())
                    {
                        value = GetAuxValue(_file, t, AuxKey.GetNdcDataType(nAuxKey));
                    }
                    //根据单位类型获取
                    if (unitIndex1 != Unit.UnitIndex.Non)
                    {
                        // Scaled with the current step's range read from _file after the aux seek,
                        // not with the channel range used in the other cases.
                        _csv[nRow, nCol] = SystemUnit.ToDisplayValueStr(value, unitIndex1, _file.CurStepRangeF(), false);
                    }
                    else
                    {
                        _csv[nRow, nCol] = value.ToString();
                    }
                    break;
            }

        }
        /// <summary>
        /// Writes one cell of a main record. Values come from the ndcCurr snapshot, apart from
        /// ContactIR and the rate_Gitt share without accumulation, which read the live _file
        /// cursor; those main axes are written before any aux seek moves it.
        /// </summary>
        private void WriteDetailMainCell(StepParam step, AxisType t, IBTSFile ndcCurr, IBTSFile ndcLast, int nRow, int nCol)
        {
            switch (t)
            {
                case AxisType.StepType:
                    _csv[nRow, nCol] = StepType.Text(step.StepTypee);
                    break;
                case AxisType.Cap:
                    // With capacity accumulation enabled, charge and discharge records add the
                    // capacity of earlier steps; e.g. 0.5 Ah in this record after 1.2 Ah gives 1.7
                    // Ah. Rest and other step types show only the record's own capacity.
                    double structCurTestData1 = ndcCurr.Cap(Unit.UnitIndex.AH);
                    if (_sysDA.EnableCapAccumulation)
                    {
                        if (StepType.IsCharge(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                        {
                            structCurTestData1 += SystemUnit.ToDisplayValue(step.LastStepCap, Unit.UnitIndex.AH);
                        }
                    }
                    _csv[nRow, nCol] = GetRateStr(structCurTestData1, _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true);
                    return;
                case AxisType.CCap:
                    _csv[nRow, nCol] = GetRateStr(ndcCurr.CCap(Unit.UnitIndex.AH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true);
                    return;
                case AxisType.DCap:
                    _csv[nRow, nCol] = GetRateStr(ndcCurr.DCap(Unit.UnitIndex.AH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true);
                    return;
                case AxisType.Eng:
                    _csv[nRow, nCol] = GetRateStr(ndcCurr.Eng(Unit.UnitIndex.WH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit);
                    return;
                case AxisType.CEng:
                    _csv[nRow, nCol] = GetRateStr(ndcCurr.CEng(Unit.UnitIndex.WH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit);
                    return;
                case AxisType.DEng:
                    _csv[nRow, nCol] = GetRateStr(ndcCurr.DEng(Unit.UnitIndex.WH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit);
                    return;
                case AxisType.DQDV:
                    // Both derivative columns compare the current record with ndcLast, which is
                    // null on the first record of each step or group.
                    double dqdv = Common.Nda.Curve.GetDQDV(ndcCurr, ndcLast, _testInfo.GetNdaxConfig());
                    _csv[nRow, nCol] = String.Format("{0:F4}", dqdv);
                    return;
                case AxisType.DVDQ:
                    double dvdq = Common.Nda.Curve.GetDQDV(ndcCurr, ndcLast, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                    _csv[nRow, nCol] = String.Format("{0:F4}", dvdq);
                    return;
                case AxisType.ContactIR:
                    double value = GetContactIR(_file);
                    _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(value, Unit.type.Om, ndcCurr.CurStepRangeF(), false);
                    return;
                case AxisType.StepID:
                    _csv[nRow, nCol] = step.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                    return;
                case AxisType.AllTime:
                    {
                        // Total time comes from TotalTime() when Is9s is true. Otherwise it is the
                        // record time plus earlier steps' time, and the single-step time setting
                        // is not consulted.
                        if (ndcCurr.Is9s())
                        {
                            ulong testTime = ndcCurr.TotalTime();
                            string strVal = _sysUnit.ToDisplayValueStr(testTime, Unit.type.Time);
                            _csv[nRow, nCol] = strVal;
                        }
                        else
                        {
                            double testTime = ndcCurr.TestTime() + step.LastStepTotalTime;
                            string strVal = _sysUnit.ToDisplayValueStr(testTime, Unit.type.Time);
                            _csv[nRow, nCol] = strVal;
                        }
                    }

                    return;
                case AxisType.Time:
                    {
                        // Unlike AllTime, earlier steps' time is added only when single-step time
                        // display is turned off.
                        double testTime = ndcCurr.TestTime();
                        if (!_sysDA.IsDisplaySignelStepTime)
                        {
                            testTime += step.LastStepTotalTime;
                        }
                        string strVal = _sysUnit.ToDisplayValueStr(testTime, Unit.type.Time);
                        _csv[nRow, nCol] = strVal;
                    }
                    return;
                case AxisType.icRelayStatus:
                    // Only bit 0 of IR() counts: a clear bit writes the close text and a set bit
                    // the open text; e.g. 6 gives close and 7 gives open.
                    if ((ndcCurr.IR() & 0x01) == 0)
                    {
                        _csv[nRow, nCol] = Resource.close;
                    }
                    else
                    {
                        _csv[nRow, nCol] = Resource.Open;
                    }
                    return;
                case AxisType.Capacity:
                    // Capacity is moved to base units before the earlier steps' capacity, already
                    // held in base units, is added; the result is converted back for display with
                    // the step's current range.
                    double value2 = _sysUnit.ToBaseValue(ndcCurr.Cap(_sysUnit), Unit.type.Ah);
                    if (_sysDA.EnableCapAccumulation)
                    {
                        if (StepType.IsCharge(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                        {
                            value2 += step.LastStepCap;
                        }
                    }
                    _csv[nRow, nCol] = _sysUnit.ToDisplayValueStr(value2, Common.Unit.type.Ah, ndcCurr.CurStepRangeF(), false);
                    return;
                case AxisType.ZTime32:
                    _csv[nRow, nCol] = _sysUnit.ToAbsTimeStr(ndcCurr.ATime(), Common.Unit.type.Zt32);
                    return;
                case AxisType.StepIDStr:
                    _csv[nRow, nCol] = ndcCurr.StepIDStr();
                    return;
                // Percentage of capacity reached so far, printed to two decimals; it stays 0 when
                // the required total is zero or the step is null.
                case AxisType.rate_Gitt:
                    {
                        double per = 0;
                        if (_sysDA.EnableCapAccumulation)
                        {
                            if (step != null)
                            {
                                if (!BTS.IsZero(step.AccumulationCapInCycle))
                                {
                                    double cap;
                                    if (StepType.IsCharge((StepType.type)ndcCurr.StepType()))
                                    {
                                        // With accumulation, the current record's charge or
                                        // discharge capacity plus earlier steps' capacity is
                                        // divided by the cycle's accumulated capacity; e.g. 0.3
                                        // plus 0.5 over 2.0 gives 40.00. Other step types
                                        // contribute only the earlier steps' capacity.
                                        cap = ndcCurr.CCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
                                    }
                                    else if (StepType.IsDisCharge((StepType.type)ndcCurr.StepType()))
                                    {
                                        cap = ndcCurr.DCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
                                    }
                                    else
                                    {
                                        cap = _sysUnit.ToDisplayCap(step.LastStepCap);
                                    }
                                    per = cap * 100.0f / _sysUnit.ToDisplayCap(step.AccumulationCapInCycle);
                                }
                            }
                        }
                        else
                        {
                            if (step != null)
                            {
                                if (!BTS.IsZero(step.Cap))
                                {
                                    if (StepType.IsCharge((StepType.type)ndcCurr.StepType()))
                                    {
                                        // Without accumulation, the live file's charge (or
                                        // discharge) capacity is taken as a share of the step's
                                        // total charge (or discharge) capacity; rest steps keep 0.
                                        per = _file.CCap(_sysUnit) * 100.0f / _sysUnit.ToDisplayCap(step.CCap);
                                    }
                                    else if (StepType.IsDisCharge((StepType.type)ndcCurr.StepType()))
                                    {
                                        per = _file.DCap(_sysUnit) * 100.0f / _sysUnit.ToDisplayCap(step.DCap);
                                    }
                                }
                            }
                        }

                        _csv[nRow, nCol] = String.Format("{0:F2}", per);
                        return;
                    }
                case AxisType.Write_GITT_Speed:
                    {
                        float gActualVal = 0.0f;
                        // GetGittValue looks up the value for this record's sequence ID within the
                        // step list; when it returns false the cell is written empty rather than
                        // as 0.
                        if (GetGittValue(_listStep, step, ndcCurr.SeqID(true), ref gActualVal))
                        {
                            _csv[nRow, nCol] = gActualVal.ToString("f5");
                        }
                        else
                        {
                            _csv[nRow, nCol] = "";
                        }
                        return;
                    }
                default:
                    // Every other axis is formatted generically from the current record snapshot.
                    _csv[nRow, nCol] = ToDisplayValueStr(ndcCurr, t, _sysUnit, false);
                    break;
            }
        }
    }
}
