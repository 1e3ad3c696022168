/*
 * Writes a battery-test data file out as a tab-separated text report encoded as UTF-16. The report
 * has three levels: cycle rows start at column zero, step rows are indented by three tabs, and
 * detail rows by six tabs. Run deletes any old report, writes a three-line column header, then
 * fills the body in one of two ways. One way follows the display rows supplied by the test info;
 * the other walks every cycle, its steps and each step's record range. All text builds up in a
 * string that is written out once it passes 100 × 1024 characters. Every cell moves the shared
 * `_file` cursor with Seek, and clones of the current and previous record travel with each detail
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

using Common;
using Common.Nda;
using Ndc = Common.Ndc;
using static Common.Nda.Curve;
using Common.Resource;
using BTSGraph;

namespace BTSDALib.Export
{
    /// <summary>
    /// 生成常规TXT报表
    /// </summary>
    public class ExportGeneralTxt : ExportGeneralBase
    {
        /// <summary>
        /// Opened by Run with CreateNew and FileShare.Read, and closed in Run's finally block; the
        /// null check there decides whether the writer and the stream get flushed and closed.
        /// </summary>
        private FileStream _fileStream = null;
        /// <summary>
        /// Wraps `_fileStream` with UTF-16 encoding; CreateHead and the two body writers send all
        /// their text through it, and nothing is written before the header.
        /// </summary>
        StreamWriter _fileWrite = null;
        /// <summary>
        /// 执行导出
        /// </summary>
        /// <param name="sysConfig">系统配置参数</param>
        /// <param name="file">源数据文件</param>
        /// <param name="strProductVersion">生产者版本</param>
        /// <param name="testInfo">测量信息</param>
        /// <param name="progress">进度控制</param>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo, ReportBase.IProgress progress)
        {
            // Exceptions are not rethrown: they are logged, and the first message is kept in
            // `_errCode`, so callers must check that field to learn whether the export failed.
            try
            {
                LogFile.LogDebug("启动导出");
                // Runs the shared base preparation with the same arguments before anything below
                // reads ReportPath, IsVisualReport, ExportAux or the column lists.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);
                // The existing file has to go first, because FileMode.CreateNew throws an
                // IOException when the path already exists.
                if (File.Exists(ReportPath))
                {
                    LogFile.LogHit(string.Format("ExportGeneralTxt 删除原有文件{0}", ReportPath));
                    File.Delete(ReportPath);
                }
                // FileShare.Read lets other processes open the report for reading while it is
                // being written, but not for writing.
                _fileStream = new FileStream(ReportPath, FileMode.CreateNew, FileAccess.Write, FileShare.Read);
                // Encoding.Unicode is UTF-16 little-endian; StreamWriter puts its byte-order mark
                // at the start of the file on the first write.
                _fileWrite = new StreamWriter(_fileStream, Encoding.Unicode);
                // The header must come before the body because the stream is only ever appended
                // to.
                CreateHead();
                // Both branches write rows in the same cell format through WriteCycle, WriteStep
                // and WriteDetail; they differ only in which rows are chosen and in what order.
                if (IsVisualReport)
                {
                    WriteVisualReport();
                }
                else
                {
                    WriteGeneralReport();
                }
            }
            catch (Exception e)
            {
                // e.ToString() includes the exception type and stack trace, so the log holds more
                // detail than the message stored in `_errCode`.
                LogFile.LogErr(string.Format("ExportGeneralTxt {0}", e.ToString()));
                // A value already in `_errCode` is kept, so the earliest recorded error wins over
                // this exception's message.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = e.Message;
                }
            }
            finally
            {
                try
                {
                    // The flush pushes the characters still buffered in the writer into the stream
                    // before both are closed, so the last part of the report reaches the file.
                    if (_fileStream != null)
                    {
                        _fileWrite.Flush();
                        _fileWrite.Close();
                        _fileStream.Close();                        
                    }
                }
                catch (Exception e)
                {
                    // Errors while closing are only logged, so a failure here does not replace the
                    // error code from the main block.
                    LogFile.LogErr(string.Format("ExportGeneralTxt {0}", e.ToString()));
                }
            }
        }
        /// <summary>
        /// 填写报表标题
        /// </summary>
        private void CreateHead()
        {
            // Builds three header lines whose indents match the rows: cycle titles at column zero,
            // step titles after three tabs, and detail titles after six tabs. Each title gets the
            // same AppendGap padding as a value, so titles and values line up in the same columns.
            // The header lines end in "\n", while data rows end in "\r\n".
            string strTitle = "";
            foreach (AxisType t in _listCycleAxis)
            {
                string strValue = GetTitle(t);
                strTitle += strValue;
                // The padding depends on the title's length as measured by GetUnicodeLength, not
                // on string.Length.
                AppendGap(ref strTitle, ValueValidate.GetUnicodeLength(strValue));
            }
            strTitle += "\n";
            strTitle += "\t\t\t";
            foreach (AxisType t in _listStepAxis)
            {
                string strValue = GetTitle(t);
                strTitle += strValue;
                AppendGap(ref strTitle, ValueValidate.GetUnicodeLength(strValue));
            }            
            // Step-level aux titles are written only when ExportAux is set, in the same order as
            // WriteStep's aux loop, so each title sits above its value.
            if (ExportAux)
            {
                foreach (AuxDataTypeItem item in _listStepAuxDataType)
                {
                    string strValue = GetTitle(item);
                    strTitle += strValue;
                    AppendGap(ref strTitle, ValueValidate.GetUnicodeLength(strValue));
                }
            }
            strTitle += "\n";
            strTitle += "\t\t\t\t\t\t";
            foreach (AxisType t in _listDetailAxis)
            {
                string strValue = GetTitle(t);
                strTitle += strValue;
                AppendGap(ref strTitle, ValueValidate.GetUnicodeLength(strValue));
            }           
            // The detail aux groups follow the order WriteDetail uses: aux items, DBC, SMBus,
            // custom variables, then DF parameters. Reordering one without the other shifts every
            // column after the change.
            if (ExportAux)
            {
                foreach (AuxDataTypeItem item in _listAuxDataType)
                {
                    string strValue = GetTitle(item);
                    strTitle += strValue;
                    AppendGap(ref strTitle, ValueValidate.GetUnicodeLength(strValue));
                }
                foreach (var item in _listDbcDataType)
                {
                    // For these tuple groups the title comes from the axis in Item1 and the
                    // descriptor in Item3, with no aux data type and a key of zero.
                    string strValue = GetTitle(item.Item1, AuxDataType.type.Unsed, 0, item.Item3);
                    strTitle += strValue;
                    AppendGap(ref strTitle, ValueValidate.GetUnicodeLength(strValue));
                }
                foreach (var item in _listSmbusDataType)
                {
                    string strValue = GetTitle(item.Item1, AuxDataType.type.Unsed, 0, item.Item3);
                    strTitle += strValue;
                    AppendGap(ref strTitle, ValueValidate.GetUnicodeLength(strValue));
                }
                foreach (var item in _listCustomVarDataType)
                {
                    string strValue = GetTitle(item.Item1, AuxDataType.type.Unsed, 0, item.Item3);
                    strTitle += strValue;
                    AppendGap(ref strTitle, ValueValidate.GetUnicodeLength(strValue));
                }
                foreach (var item in _listDfParamDataType)
                {
                    string strValue = GetTitle(item.Item1, AuxDataType.type.Unsed, 0, item.Item3);
                    strTitle += strValue;
                    AppendGap(ref strTitle, ValueValidate.GetUnicodeLength(strValue));
                }
            }
            strTitle += "\n";
            // The header is flushed on its own so it reaches the stream before the body, which can
            // take a long time to build.
            _fileWrite.Write(strTitle);
            _fileWrite.Flush();
        }
        /// <summary>
        /// 补充空格
        /// </summary>
        /// <param name="strValue">文件中要增加空格的内容</param>
        /// <param name="nLen">要增加文字长度</param>
        private void AppendGap(ref string strValue, int nLen)
        {
            // Chooses the padding from the value length so that short values get more tabs. For
            // example, length 5 gets three tabs, length 10 gets two, and length 20 gets one. A
            // length of zero still gets three tabs, so an empty cell keeps its column.
            if (nLen < 8)
            {
                strValue += "\t\t\t";
            }
            else if (nLen < 16)
            {
                strValue += "\t\t";
            }
            else
            {
                strValue += "\t";
            }
        }
        /// <summary>
        /// 生成可视化报表
        /// </summary>
        private void WriteVisualReport()
        {
            // Writes the rows in exactly the order and selection of `_testInfo.GetDisplayRows()`.
            // Each row's Index points into `_listCycle`, `_listStep`, or the record sequence of
            // `_file`, depending on its type. `pLast` holds a copy of the current detail record
            // and `ndcLast` a copy of the previous one. `ndcLast` is cleared on every cycle or
            // step row, so derived values such as dQ/dV never pair records across a boundary.
            IBTSFile pLast = null;
            IBTSFile ndcLast = null;
            string strValue = "";
            List<TreeGridRow> rows = _testInfo.GetDisplayRows();
            int nCount = rows.Count;
            // `lastStep` is passed to WriteStep for the DCIR column; `step` is the most recent
            // step row, and the detail rows below it use it as their step.
            StepParam lastStep = null;
            StepParam step = null;
            for(int i = 0; i < nCount; ++i)
            {
                TreeGridRow row = rows[i];
                if (row.Type == DataType.Cycle)
                {
                    // An out-of-range index ends the whole report (break), not just the current
                    // row, so later rows are not written even if they are valid.
                    if (row.Index >= _listCycle.Count)
                    {
                        LogFile.LogErr(string.Format("WriteVisualReport 循环序号过大:{0}，循环总数:{1}", row.Index, _listCycle.Count));
                        break;
                    }
                    WriteCycle(ref strValue, _listCycle[row.Index]);
                    // Clearing the previous record means the first detail row after a cycle row
                    // has no predecessor.
                    ndcLast = null;
                }
                else if (row.Type == DataType.Step)
                {
                    if (row.Index >= _listStep.Count)
                    {
                        LogFile.LogErr(string.Format("WriteVisualReport 工步序号过大:{0}，工步总数:{1}", row.Index, _listStep.Count));
                        break;
                    }
                    // WriteStep gets the step that came before, so the DCIR for this step is
                    // worked out against the previous step row in display order.
                    WriteStep(ref strValue, _listStep[row.Index], lastStep);
                    step = _listStep[row.Index];
                    ndcLast = null;
                    lastStep = step;
                }
                else if (row.Type == DataType.Detail)
                {
                    // Detail row indexes are record sequence ids and are checked against the count
                    // that DataCount returns for arguments (0, 0).
                    if (row.Index > _file.DataCount(0, 0))
                    {
                        LogFile.LogErr(string.Format("WriteVisualReport 数据序号过大:{0}，数据总数:{1}", row.Index, _file.DataCount(0, 0)));
                        break;
                    }
                    // Moves the shared cursor to the main record (aux key 0) at this sequence id;
                    // later cells read `_file.SeqID()` from this position.
                    _file.Seek(0, (uint)row.Index);
                    // A record that does not read as OK is skipped silently, and `continue` also
                    // skips the progress update and the buffer check for this row.
                    if (_file.IsOK() == false)
                    {
                        continue;
                    }
                    // A detail row that appears before any step row has no step to format against
                    // and is dropped.
                    if (step == null)
                    {
                        LogFile.LogErr(string.Format("WriteVisualReport 工步信息为空"));
                        continue;
                    }
                    // `pLast` is created once by Clone(); later rows reuse it through the Clone
                    // overload that takes an existing object, instead of creating a new one for
                    // every row.
                    if (pLast == null)
                    {
                        pLast = _file.Clone();
                    }
                    else
                    {
                        _file.Clone(pLast);
                    }
                    // `pLast` is the current record and `ndcLast` the previous one (null for the
                    // first detail row after a cycle or step row).
                    WriteDetail(ref strValue, step, pLast, ndcLast);
                    // After the row is written, the current record is copied into `ndcLast` so the
                    // next detail row sees it as its predecessor.
                    if (ndcLast == null)
                    {
                        ndcLast = pLast.Clone();
                    }
                    else
                    {
                        pLast.Clone(ndcLast);
                    }

                }
                else
                {
                    LogFile.LogErr(string.Format("WriteVisualReport 未定义数据类型:{0}", row.Type));
                }
                // Progress is reported as a display-row position out of the total row count.
                _currProgress.UpdateProgress(i, nCount);
                // Once the buffer reaches 102,400 characters (100 × 1024) it is written out and
                // cleared; this caps memory use and keeps string concatenation from growing
                // without limit.
                if (strValue.Length >= 100 * 1024)
                {
                    _fileWrite.Write(strValue);
                    strValue = "";
                }
            }            
            // Writes whatever is left. A remainder made only of tabs and line breaks counts as
            // whitespace and is not written.
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                _fileWrite.Write(strValue);
            }
        }
        /// <summary>
        /// 生成常规报表
        /// </summary>
        private void WriteGeneralReport()
        {
            // Writes every cycle in `_listCycle`, each of its steps, and every record from the
            // step's StartSeqID to its EndSeqID inclusive. `ndcLast` is reset at each step, so the
            // first record of a step has no predecessor. `lastStep` is carried across cycle
            // boundaries, so a step's DCIR uses the step just before it even when that step is in
            // the previous cycle.
            IBTSFile pLast = null;
            IBTSFile ndcLast = null;
            string strValue = "";
            StepParam lastStep = null;
            foreach (CycleParam cycle in _listCycle)
            {
                WriteCycle(ref strValue, cycle);
                foreach (StepParam step in cycle.ListStep)
                {
                    WriteStep(ref strValue, step, lastStep);
                    ndcLast = null;
                    // The range is inclusive: StartSeqID 10 and EndSeqID 12 visit records 10, 11
                    // and 12.
                    for (uint i = step.StartSeqID; i <= step.EndSeqID; ++i)
                    {
                        // Seeks the main record (aux key 0) for each sequence id, which resets any
                        // aux key that cells in the previous row left on the cursor.
                        _file.Seek(0, i);
                        if (_file.IsOK() == false)
                        {
                            // Unreadable records are skipped without a row, and also without a
                            // progress update or buffer check.
                            continue;
                        }                        
                        if (pLast == null)
                        {
                            pLast = _file.Clone();
                        }
                        else
                        {
                            _file.Clone(pLast);
                        }
                        WriteDetail(ref strValue, step, pLast, ndcLast);
                        if (ndcLast == null)
                        {
                            ndcLast = pLast.Clone();
                        }
                        else
                        {
                            pLast.Clone(ndcLast);
                        }
                        // Progress here is the record's sequence id out of the file's total record
                        // count.
                        _currProgress.UpdateProgress(pLast.SeqID(), _file.DataCount());
                        if (strValue.Length >= 100 * 1024)
                        {
                            _fileWrite.Write(strValue);
                            strValue = "";
                        }
                    }
                    // Updated only after all of this step's records are written, so the next
                    // WriteStep call compares against this step.
                    lastStep = step;
                }
            }
            if(!string.IsNullOrWhiteSpace(strValue))
            {
                _fileWrite.Write(strValue);
            }            
        }
        /// <summary>
        /// 写入循环信息
        /// </summary>
        /// <param name="cycle">循环信息</param>
        void WriteCycle(ref string strValue, CycleParam cycle)
        {
            // `cc` is the range value handed to the unit formatter; it is 1000 when no channel is
            // available, otherwise the channel's ChgParalRange.
            float cc = 1000;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                cc = chl.ChgParalRange;
            }
            string strTmp;
            foreach (AxisType t in _listCycleAxis)
            {
                switch (t)
                {
                case AxisType.ChgDChgEff:
                    {
                        // The cycle's efficiency is computed from a setting that `_sysDA` picks
                        // for the current channel and configuration, then printed with two
                        // decimals.
                        double dEff = cycle.GetChgDchgEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
                        strTmp = string.Format("{0:F2}", dEff);
                    }
                    break;
                case AxisType.EngEff:
                    {
                        double dEff = cycle.GetEngEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
                        strTmp = string.Format("{0:F2}", dEff);
                    }
                    break;
                case AxisType.CycleCCCap:
                    {
                        // This capacity needs the channel's VoltRange, so the column shows zero
                        // when there is no channel.
                        double dValue = 0;
                        if (chl != null)
                        {
                            dValue = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
                        }
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.Ah, cc);
                    }
                    break;
                case AxisType.CycleAvgVolt:
                    {
                        // Despite its axis name, the value is the cycle's constant-current
                        // capacity as a percentage of its charge capacity CCap. For example, 1.8
                        // out of 2.0 gives "90.00". A zero charge capacity, or no channel, gives
                        // 0.
                        double dValue = 0;
                        if (chl != null)
                        {
                            double capCc = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
                            double dChgCap = cycle.CCap;
                            if (!BTS.IsZero(dChgCap))
                            {
                                dValue = capCc * 100 / dChgCap;
                            }
                            else
                            {
                                dValue = 0;
                            }
                        }
                        strTmp = string.Format("{0:F2}", dValue);
                    }
                    break;
                case AxisType.CyclePlatCap:
                    {
                        double dValue = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.Ah, cc);
                    }
                    break;
                case AxisType.CyclePlatTime:
                    {
                        double dValue = cycle.GetPlatPlatTime(_file, _sysDA, _testInfo.GetNdaxConfig());
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.second, cc);
                    }
                    break;
                case AxisType.CyclePlatRate:
                    {
                        // The plateau capacity is converted to display units with the A unit index
                        // before GetRateStr turns it into a rate string against the configured
                        // step.
                        strTmp = Curve.GetRateStr(
                            SystemUnit.ToDisplayValue(
                            cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig()),
                            Unit.UnitIndex.A),
                            _testInfo.GetNdaxConfig(),
                            _testInfo.GetStep(), _sysUnit);
                    }
                    break;
                case AxisType.CyclePlatRatePercent:
                    {
                        // The plateau capacity as a percentage of the cycle's total plateau
                        // capacity. For example, 0.5 over 2.0 gives "25.00"; a total of zero
                        // leaves 0.
                        double dValue = 0;
                        double dCap = cycle.GetPlatTotalCap(_sysDA);
                        if (!BTS.IsZero(dCap))
                        {
                            dValue = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig()) * 100 / dCap;
                        }
                        strTmp = string.Format("{0:F2}", dValue);
                    }
                    break;                    
                case AxisType.ChgSupperCap:
                    {
                        double dValue = cycle.GetChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.V, cc);
                    }
                    break;
                case AxisType.DChgSupperCap:
                    {
                        double dValue = cycle.GetDChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.V, cc);
                    }
                    break;
                case AxisType.MidVolt:
                    {
                        double dValue = cycle.GetMidVolt(_file);
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.mV, cc);
                    }
                    break; 
                case AxisType.DChgFadingRate:
                    {
                        // Needs the whole cycle list, because the rate is measured against another
                        // cycle whose id `_sysDA` takes from the configuration.
                        double dValue = cycle.GetDChgFadingRate(_listCycle, _sysDA.GetAttCycleID(_testInfo.GetNdaxConfig()));
                        strTmp = string.Format("{0:F2}", dValue);
                    }
                    break; 
                case AxisType.ChgIR:
                    {
                        // The value stays in base units here and is converted once when it is
                        // formatted.
                        double dValue = cycle.GetChgIR(_listCycle, _file);
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.mOhm, cc);
                    }
                    break; 
                case AxisType.DChgIR:
                    {
                        // Uses the whole cycle list and the data file; like the charge column, the
                        // value is formatted in mOhm with the same range value.
                        double dValue = cycle.GetDChgIR(_listCycle, _file);
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.mOhm, cc);
                    }
                    break;
                default:
                    {
                        // Any other cycle axis is formatted by the cycle itself with the
                        // configuration and steps from the test info.
                        strTmp = cycle.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                    }
                    break;
                }
                strValue += strTmp;
                // Every cell is followed by its padding, including the last one on the row, before
                // the line break.
                AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmp));
            }
            // Data rows end with "\r\n", while the header lines end with "\n" only.
            strValue += "\r\n";
        }
        /// <summary>
        /// 写入工步数据
        /// </summary>
        /// <param name="step">工步信息</param>
        void WriteStep(ref string strValue, StepParam step, StepParam lastStep)
        {
            // Uses the same range rule as WriteCycle: 1000 without a channel, otherwise the
            // channel's ChgParalRange.
            float cc = 1000;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                cc = chl.ChgParalRange;
            }
            // The three-tab indent puts step values under the step titles on the header's second
            // line.
            strValue += "\t\t\t";
            string strTmp;
            foreach (AxisType t in _listStepAxis)
            {
                switch (t)
                {
                case AxisType.StepType:
                    {
                        // The step type is written as text, not as its numeric code.
                        strTmp = StepType.Text(step.StepTypee);
                    }
                    break;
                case AxisType.StepSupperCap:
                    {
                        double dValue = step.GetSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.V, cc);
                    }
                    break;
                case AxisType.StepChgMidVolt:
                    {
                        double dValue = step.GetChgMidVolt(_file);
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.mV, cc);
                    }
                    break;
                case AxisType.StepDChgMidVolt:
                    {
                        double dValue = step.GetDChgMidVolt(_file);
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.mV, cc);
                    }
                    break;
                case AxisType.StepTotalTime:
                    {
                        // Unless `_sysDA` asks for single-step time, the time of the earlier steps
                        // is added. For example, TestTime 60 and LastStepTotalTime 300 give 360 s.
                        double dTime = step.TestTime;
                        if (_sysDA.IsDisplaySignelStepTime == false)
                        {
                            dTime += step.LastStepTotalTime;
                        }
                        // This time is always formatted with a fixed range value of 1000 instead
                        // of `cc`.
                        strTmp = _sysUnit.ToDisplayValueStr(dTime, Unit.type.second, 1000);
                    }
                    break;
                case AxisType.StepDCIR:
                    {
                        // DCIR needs the previous step, so the first step written gets 0;
                        // otherwise it is computed from both steps with the two configured DCIR
                        // settings.
                        double dValue = 0;
                        if (lastStep != null)
                        {
                            DcirParam info = DcirCalculation.MackSingleDcir(_file, lastStep, step, GetDcirConfig().Dcr1, GetDcirConfig().Dcr2, _testInfo.GetStep());
                            dValue = info.DCIR;
                        }
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.mOhm, 1000);
                    }
                    break;
                default:
                    {
                        strTmp = step.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                    }
                    break;
                }
                strValue += strTmp;
                AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmp));
            }
            if (ExportAux)
            {                
                foreach (AuxDataTypeItem item in _listStepAuxDataType)
                {
                    AuxDataType.type type = item.AuxDataTypee;
                    // Aux type codes carry an offset. 20000–29999 means "value at step start": the
                    // cursor goes to StartSeqID under the item's aux key, and 20000 is subtracted
                    // to get the base type. 30000–39999 does the same at EndSeqID. For example,
                    // 20005 is read at the start as base type 5. Any other code is read with no
                    // seek, from wherever the cursor already is.
                    if ((int)item.AuxDataTypee >= 20000 && (int)item.AuxDataTypee <= 29999)
                    {
                        _file.Seek(item.AuxKey, step.StartSeqID);
                        type = item.AuxDataTypee - 20000;
                    }
                    else if ((int)item.AuxDataTypee >= 30000 && (int)item.AuxDataTypee <= 39999)
                    {
                        _file.Seek(item.AuxKey, step.EndSeqID);
                        type = item.AuxDataTypee - 30000;
                    }
                    // When the base type has no unit (Unsed), the raw double is printed with its
                    // default ToString instead of being converted.
                    Unit.type uType = AuxDataType.UnitType(type);
                    double dValue = MathCurve.GetAuxValue(_file, type, item.NdcDataType);
                    if (uType == Unit.type.Unsed)
                    {
                        strTmp = dValue.ToString();
                    }
                    else
                    {
                        strTmp = _sysUnit.ToDisplayValueStr(dValue, uType, cc);
                    }
                    strValue += strTmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmp));
                }
            }
            strValue += "\r\n";
        }
        /// <summary>
        /// 填写详文件
        /// </summary>
        /// <param name="step">工步信息</param>
        /// <param name="ndcCurr">当前数据</param>
        /// <param name="ndcLast">上一行数据</param>
        void WriteDetail(ref string strValue, StepParam step, IBTSFile ndcCurr, IBTSFile ndcLast)
        {
            // The six-tab indent puts detail values under the header's third line. The columns
            // must keep the same order as CreateHead: main axes first, then, when ExportAux is
            // set, aux, DBC, SMBus, custom variable and DF parameter groups.
            strValue += "\t\t\t\t\t\t";
            foreach (AxisType t in _listDetailAxis)
            {
                WriteDetailCell(step, ref strValue,  t, AuxDataType.type.Unsed, 0, ndcCurr, ndcLast);
            }
            if (ExportAux)
            {
                foreach (AuxDataTypeItem item in _listAuxDataType)
                {
                    // Aux items all go through the AuxValue axis; the item's own aux type picks
                    // the statistic or channel, and its AuxKey picks the record to seek.
                    WriteDetailCell(step, ref strValue, AxisType.AuxValue, item.AuxDataTypee, item.AuxKey, ndcCurr, ndcLast);
                }
                foreach (var item in _listDbcDataType)
                {
                    // DBC, SMBus and custom-variable cells all build their seek key with GetDBCKey
                    // from the descriptor's AuxID; DF parameters use key 0 (the main record).
                    WriteDetailCell(step, ref strValue, item.Item1, AuxDataType.type.Unsed, Ndc.AuxKey.GetDBCKey((int)item.Item3.AuxID), ndcCurr, ndcLast);
                }
                foreach (var item in _listSmbusDataType)
                {
                    WriteDetailCell(step, ref strValue, item.Item1, AuxDataType.type.Unsed, Ndc.AuxKey.GetDBCKey((int)item.Item3.AuxID), ndcCurr, ndcLast);
                }
                foreach (var item in _listCustomVarDataType)
                {
                    WriteDetailCell(step, ref strValue, item.Item1, AuxDataType.type.Unsed, Ndc.AuxKey.GetDBCKey((int)item.Item3.AuxID), ndcCurr, ndcLast);
                }
                foreach (var item in _listDfParamDataType)
                {
                    WriteDetailCell(step, ref strValue, item.Item1, AuxDataType.type.Unsed, 0, ndcCurr, ndcLast);
                }
            }
            strValue += "\r\n";
        }
        /// <summary>
        /// Picks a writer by axis range. The bounds are exclusive, so the Start and End markers
        /// themselves fall through to the main-cell writer. The DBC, SMBus and custom-variable
        /// branches write only for NdcFile data, and the DF-parameter branch only when Is9s() is
        /// true. In any other case the cell and its padding are left out entirely.
        /// </summary>
        private void WriteDetailCell(StepParam step, ref string strValue, AxisType t, AuxDataType.type at, long nAuxKey, IBTSFile ndcCurr, IBTSFile ndcLast)
        {
            if (t == AxisType.AuxValue)
            {
                WriteDetailAuxCell(ref strValue, at, nAuxKey);
            }
            else if (t > AxisType.CustomDefineValueStart && t < AxisType.CustomDefineValueEnd)
            {
                //自定义的辅助量仅在ndc流程中存在
                if (_file is Ndc.NdcFile)
                {
                    // Keeps the current sequence id but switches the cursor to this item's aux
                    // key, so later cells that read `_file` see this record until something seeks
                    // again.
                    _file.Seek(nAuxKey, _file.SeqID());
                    // The `as` cast cannot yield null here, because the `is` check just above
                    // guarantees the type.
                    string strValue2 = ((Ndc.NdcFile)_file as Ndc.NdcFile).DbcValue(t).ToString();
                    strValue += strValue2;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strValue2));
                }
            }
            else if (t > AxisType.SmbusValueStart && t < AxisType.SmbusValueEnd)
            {
                //自定义的辅助量仅在ndc流程中存在
                if (_file is Ndc.NdcFile)
                {
                    _file.Seek(nAuxKey, _file.SeqID());
                    string strValue2 = ((Ndc.NdcFile)_file as Ndc.NdcFile).SmbusValue(t).ToString();
                    strValue += strValue2;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strValue2));
                }
            }
            else if (t > AxisType.CustomVarValueStart && t < AxisType.CustomVarValueEnd)
            {
                //自定义的辅助量仅在ndc流程中存在
                if (_file is Ndc.NdcFile)
                {
                    _file.Seek(nAuxKey, _file.SeqID());
                    string strValue2 = ((Ndc.NdcFile)_file as Ndc.NdcFile).CustomVarValue(t).ToString();
                    strValue += strValue2;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strValue2));
                }
            }
            else if (t > AxisType.DfParamValueStart && t < AxisType.DefineValueEnd)
            {
                if (_file.Is9s())
                {
                    // Moves the cursor back to the main record at the same sequence id, since an
                    // earlier aux cell may have left it on an aux key.
                    _file.Seek(0 /*non-aux*/, _file.SeqID());
                    string strValue2 = _file.GetDfParamValueStr(t);
                    strValue += strValue2;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strValue2));
                }
            }
            else
            {
                // Anything that is not aux, custom, SMBus, custom-variable or DF-parameter data is
                // a main-record column.
                WriteDetailMainCell(ref strValue, step, t, ndcCurr, ndcLast);
            }
        }
        /// <summary>
        /// 填写辅助量数据
        /// </summary>
        private void WriteDetailAuxCell(ref string strValue, AuxDataType.type t, long nAuxKey)
        {
            // Statistic types read the named value for the current sequence id straight from
            // `_file`. The per-group units are mV for voltage, A for current, C for temperature,
            // kPa and kPaa for the two pressure groups, and ParRH for humidity.
            float cc = 1000;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                cc = chl.ChgParalRange;
            }
            string strTmmp;
            switch (t)
            {
            case AuxDataType.type.MaxAuxVolt:
                {
                    // The value comes from `_file` at its current sequence id, not from the
                    // `ndcCurr` copy.
                    double dValue = _file.MaxAuxVolt(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.mV, cc);                    
                }
                break;
            case AuxDataType.type.MinAuxVolt:
                {
                    double dValue = _file.MinAuxVolt(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.mV, cc);     
                }
                break;
            case AuxDataType.type.AvgAuxVolt:
                {
                    double dValue = _file.AvgAuxVolt(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.mV, cc);     
                }
                break;
            case AuxDataType.type.DiffAuxVolt:
                {
                    double dValue = _file.DiffAuxVolt(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.mV, cc);     
                }
                break;

            case AuxDataType.type.MaxAuxCurr:
                {
                    double dValue = _file.MaxAuxCurr(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.A, cc);     
                }
                break;
            case AuxDataType.type.MinAuxCurr:
                {
                    double dValue = _file.MinAuxCurr(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.A, cc);     
                }
                break;
            case AuxDataType.type.AvgAuxCurr:
                {
                    double dValue = _file.AvgAuxCurr(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.A, cc);     
                }
                break;
            case AuxDataType.type.DiffAuxCurr:
                {
                    double dValue = _file.DiffAuxCurr(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.A, cc);     
                }
                break;

            case AuxDataType.type.MaxAuxTemp:
                {
                    double dValue = _file.MaxAuxTemp(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.C, cc);     
                }
                break;
            case AuxDataType.type.MinAuxTemp:
                {
                    double dValue = _file.MinAuxTemp(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.C, cc);     
                }
                break;
            case AuxDataType.type.AvgAuxTemp:
                {
                    double dValue = _file.AvgAuxTemp(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.C, cc);     
                }
                break;
            case AuxDataType.type.DiffAuxTemp:
                {
                    double dValue = _file.DiffAuxTemp(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.C, cc);     
                }
                break;

            case AuxDataType.type.MaxAuxPress:
                {
                    double dValue = _file.MaxAuxPress(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.kPa, cc);     
                }
                break;
            case AuxDataType.type.MinAuxPress:
                {
                    double dValue = _file.MinAuxPress(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.kPa, cc);     
                }
                break;
            case AuxDataType.type.AvgAuxPress:
                {
                    double dValue = _file.AvgAuxPress(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.kPa, cc);     
                }
                break;
            case AuxDataType.type.DiffAuxPress:
                {
                    double dValue = _file.DiffAuxPress(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.kPa, cc);     
                }
                break;
            case AuxDataType.type.MaxAuxAirPress:
                {
                    double dValue = _file.MaxAuxAirPress(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.kPaa, cc);
                }
                break;
            case AuxDataType.type.MinAuxAirPress:
                {
                    double dValue = _file.MinAuxAirPress(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.kPaa, cc);
                }
                break;
            case AuxDataType.type.AvgAuxAirPress:
                {
                    double dValue = _file.AvgAuxAirPress(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.kPaa, cc);
                }
                break;
            case AuxDataType.type.DiffAuxAirPress:
                {
                    double dValue = _file.DiffAuxAirPress(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.kPaa, cc);
                }
                break;

            case AuxDataType.type.MaxAuxHumidity:
                {
                    double dValue = _file.MaxAuxHumidity(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.ParRH, cc);     
                }
                break;
            case AuxDataType.type.MinAuxHumidity:
                {
                    double dValue = _file.MinAuxHumidity(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.ParRH, cc);     
                }
                break;
            case AuxDataType.type.AvgAuxHumidity:
                {
                    double dValue = _file.AvgAuxHumidity(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.ParRH, cc);     
                }
                break;
            case AuxDataType.type.DiffAuxHumidity:
                {
                    double dValue = _file.DiffAuxHumidity(_file.SeqID());
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.ParRH, cc);     
                }
                break;
            case AuxDataType.type.AuxValue:
                {
                    double dValue = 0;
                    // Seeks the item's aux key at the current sequence id; if that record does not
                    // read as OK, the cell shows 0.
                    _file.Seek(nAuxKey, _file.SeqID());
                    if (_file.IsOK())
                    {
                        dValue = MathCurve.GetAuxValue(_file, t, Ndc.AuxKey.GetNdcDataType(nAuxKey));
                    }
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.ParRH, cc);
                }
                break;
            default:
                {
                    double dValue = 0;
                    // Types strictly between DoubleValueStart and Double9SEnd are read from the
                    // main record through GetAuxData9s. The aux key is cast to int to select the
                    // channel for the type mapping, and formatting uses a fixed 1000 range with
                    // the extra flag set.
                    if (t > AuxDataType.type.DoubleValueStart && t < AuxDataType.type.Double9SEnd)
                    {
                        _file.Seek(0, _file.SeqID());
                        if (_file.IsOK())
                        {
                            dValue = _file.GetAuxData9s(AuxDataType.TypeToAxisType9(t, (int)nAuxKey));
                        }
                        strTmmp = _sysUnit.ToDisplayValueStr(dValue, AuxDataType.UnitType(AuxDataType.TypeToDataType(t)), 1000, true);
                    }
                    else
                    {
                        // Other types are read under their own aux key. A type with no unit index
                        // gets the raw number; otherwise the range comes from the step range of
                        // the record the cursor points at.
                        Unit.UnitIndex unit = _sysUnit.GetUnitIndex(AuxDataType.UnitType(t));
                        _file.Seek(nAuxKey, _file.SeqID());
                        if (_file.IsOK())
                        {
                            // The NDC data type is taken from the aux key itself, so the key both
                            // selects the record and says how to decode it.
                            dValue = MathCurve.GetAuxValue(_file, t, Ndc.AuxKey.GetNdcDataType(nAuxKey));
                        }
                        if (unit != Unit.UnitIndex.Null)
                        {
                            strTmmp = SystemUnit.ToDisplayValueStr(dValue, unit, _file.CurStepRangeF());
                        }
                        else
                        {
                            strTmmp = dValue.ToString();
                        }
                    }
                }
                break;
            }
            strValue += strTmmp;
            AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
        }
        private void WriteDetailMainCell(ref string strValue, StepParam step, AxisType t, IBTSFile ndcCurr, IBTSFile ndcLast)
        {
            // `ndcCurr` is the copy of the current record and `ndcLast` the previous one in the
            // same step (null for the step's first record). Every case appends its text and then
            // AppendGap padding.
            string strTmmp;
            switch (t)
            {
            case AxisType.StepType:
                {
                    strTmmp = StepType.Text(step.StepTypee);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.Rate:
                {
                    // For charge and discharge steps, when capacity accumulation is enabled, the
                    // capacity of earlier steps (converted with the A unit index) is added before
                    // it becomes a rate. Other step types use only the record's own capacity.
                    double value = ndcCurr.Cap(Unit.UnitIndex.A);
                    if (_sysDA.EnableCapAccumulation)
                    {
                        if (StepType.IsCharge(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                        {
                            value += SystemUnit.ToDisplayValue(step.LastStepCap, Unit.UnitIndex.A);
                        }
                    }
                    strTmmp = Curve.GetRateStr(value, _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.ChgRate:
                {
                    strTmmp = Curve.GetRateStr(ndcCurr.CCap(Unit.UnitIndex.A), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.DChgRate:
                {
                    strTmmp = Curve.GetRateStr(ndcCurr.DCap(Unit.UnitIndex.A), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.EngRate:
                {
                    // The energy rate passes false as the last GetRateStr argument, unlike the
                    // capacity rates above.
                    strTmmp = Curve.GetRateStr(ndcCurr.Eng(Unit.UnitIndex.Power), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.ChgEngRate:
                {
                    strTmmp = Curve.GetRateStr(ndcCurr.CEng(Unit.UnitIndex.Power), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.DChgEngRate:
                {
                    strTmmp = Curve.GetRateStr(ndcCurr.DEng(Unit.UnitIndex.Power), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.DQDV:
                {
                    // DQDV passes null where NDCDQDV below passes the test's steps; both use the
                    // current and previous records, and the previous one is null on the first
                    // record of each step.
                    double dValue = Curve.GetDQDV(ndcCurr, ndcLast, _testInfo.GetNdaxConfig(), null);
                    strTmmp = string.Format("{0:F4}", dValue);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.NDCDQDV:
                {
                    double dValue = Curve.GetDQDV(ndcCurr, ndcLast, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                    strTmmp = string.Format("{0:F4}", dValue);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.ContactIR:
                {
                    // Contact resistance is read from `_file`, while its range comes from the
                    // `ndcCurr` copy.
                    double dValue = Curve.GetContactIR(_file);
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.mOhm, ndcCurr.CurStepRangeF());
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.CycleID:
                {
                    strTmmp = step.CycleID.ToString();
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.TotalTime:
                {
                    // Data for which Is9s() is true stores total time directly; otherwise the
                    // record's test time is added to the time of earlier steps. For example, 12.5
                    // + 300 gives 312.5 s.
                    double dTime = 0;
                    if(ndcCurr.Is9s())
                    {
                        dTime = ndcCurr.TotalTime();
                    }
                    else
                    {
                        dTime = ndcCurr.TestTime() + step.LastStepTotalTime;
                    }
                    strTmmp = _sysUnit.ToDisplayValueStr(dTime, Unit.type.second, 0);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.StepAccTime:
                {
                    // Shows the record's own step time, plus earlier steps' time unless `_sysDA`
                    // asks for single-step time.
                    double dTime = ndcCurr.TestTime();
                    if (_sysDA.IsDisplaySignelStepTime == false)
                    {
                        dTime += step.LastStepTotalTime;
                    }
                    strTmmp = _sysUnit.ToDisplayValueStr(dTime, Unit.type.second, 0);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.StepSwitch:
                {
                    // Only the lowest bit of IR() is tested: an even value shows the close text
                    // and an odd value the open text. For example, 6 shows close and 7 shows open.
                    if ((ndcCurr.IR() & 1) == 0)
                    {
                        strTmmp = Resource.close;
                    }
                    else
                    {
                        strTmmp = Resource.Open;
                    }
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.Cap:
                {
                    // The display-unit capacity is converted back to the base Ah unit first, so
                    // LastStepCap (already in base units) can be added before it is formatted
                    // again.
                    double dValue = _sysUnit.ToBaseValue(ndcCurr.Cap(_sysUnit), Unit.type.Ah);
                    if (_sysDA.EnableCapAccumulation)
                    {
                        if (StepType.IsCharge(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                        {
                            dValue += step.LastStepCap;
                        }
                    }
                    strTmmp = _sysUnit.ToDisplayValueStr(dValue, Unit.type.Ah, ndcCurr.CurStepRangeF());
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.Time:
                {
                    // Absolute timestamp of the record, formatted by the system unit settings.
                    strTmmp = _sysUnit.ToAbsTimeStr(ndcCurr.ATime(), Unit.type.Univ);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.DataID:
                {
                    // The DataID column shows the record's step-id string.
                    strTmmp = ndcCurr.StepIDStr();
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.StepCap:
                {
                    // Percentage of step capacity, with two decimals. With accumulation on, the
                    // record's charge or discharge capacity plus earlier steps' capacity is
                    // divided by the step's accumulated capacity in the cycle. For example, 1.0 +
                    // 0.5 over 3.0 gives 50.00, and non-charge records count only the earlier
                    // capacity. With accumulation off, the charge or discharge capacity is divided
                    // by the step's CCap or DCap. Zero totals, a null step, or other step types
                    // leave 0.
                    double dValue = 0;
                    if (_sysDA.EnableCapAccumulation)
                    {
                        if (step != null && !BTS.IsZero(step.AccumulationCapInCycle))
                        {
                            double dCapInCurrentStep;
                            // Charge or discharge is decided from the record's own step type, not
                            // from the StepParam's type.
                            if (StepType.IsCharge((StepType.type)(int)ndcCurr.StepType()))
                            {
                                dCapInCurrentStep = ndcCurr.CCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
                            }
                            else if (StepType.IsDisCharge((StepType.type)((int)ndcCurr.StepType())))
                            {
                                dCapInCurrentStep = ndcCurr.DCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
                            }
                            else
                            {
                                dCapInCurrentStep = _sysUnit.ToDisplayCap(step.LastStepCap);
                            }
                            dValue = dCapInCurrentStep * 100 / _sysUnit.ToDisplayCap(step.AccumulationCapInCycle);
                        }
                    }
                    else
                    {
                        if (step != null && !BTS.IsZero(step.Cap))
                        {
                            if (StepType.IsCharge((StepType.type)(int)ndcCurr.StepType()))
                            {
                                // Without accumulation the numerator is read from `_file` rather
                                // than from the `ndcCurr` copy.
                                dValue = _file.CCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(step.CCap);
                            }
                            else if (StepType.IsDisCharge((StepType.type)((int)ndcCurr.StepType())))
                            {
                                dValue = _file.DCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(step.DCap);
                            }
                        }
                    }
                    strTmmp = string.Format("{0:F2}", dValue);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            case AxisType.Gitt:
                {
                    float gitt = 0;
                    // GetGittValue fills `gitt` for this record's sequence id; when it returns
                    // false the cell is empty but still gets three tabs of padding, so the columns
                    // stay aligned.
                    if (GetGittValue(_listStep, step, ndcCurr.SeqID(), ref gitt))
                    {
                        strTmmp = gitt.ToString("f5");
                    }
                    else
                    {
                        strTmmp = string.Empty;
                    }
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                    break;
                }
            default:
                {
                    // Any remaining axis is formatted by MathCurve from the current record, with
                    // no aux type and no NDC data type.
                    AuxDataType.type type = AuxDataType.type.Unsed;
                    Ndc.NdcDefine.NDC_DATA_TYPE dataType = Ndc.NdcDefine.NDC_DATA_TYPE.ND_NULL;
                    strTmmp = MathCurve.ToDisplayValueStr(ndcCurr, t, _sysUnit, false, type, dataType);
                    strValue += strTmmp;
                    AppendGap(ref strValue, ValueValidate.GetUnicodeLength(strTmmp));
                }
                break;
            }
        }
    }
}
