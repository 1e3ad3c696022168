/*
 * Writes a custom report as tab-separated UTF-16 text, with one row per cycle, per step or per raw
 * record, as set by CustomReport.CustomTxtType. Run deletes any old report and opens the output.
 * CreateHead then writes the blank lead lines, the title row and an optional unit row. One of
 * WriteCycleData, WriteStepData or WriteDetailData streams the rows, and the finally block flushes
 * and closes the output. Each header branch must emit its columns in the same order and under the
 * same filters as its row writer, or the values shift under the wrong titles. The detail writer
 * moves one shared reader, _file, between the primary record and the aux groups, and keeps the
 * previous primary record in lastFile.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Common.Resource;
using System.Text;
using Common.Ndc;
using static BTSDALib.Export.ReportBase;

using Common;
using Common.Nda;
using static Common.Nda.Curve;
using static Common.Unit;
using Nda = Common.Nda;
using Ndc = Common.Ndc;

namespace BTSDALib.Export
{
    /// <summary>
    /// 导出自定义txt时按照导出类型进行导出。
    /// </summary>
    public class ExportCustomTxt : ExportCustomBase
    {
        /// <summary>
        /// Output stream opened in Run with FileMode.CreateNew. A non-null value here is what tells
        /// the finally block that there is something to flush and close.
        /// </summary>
        FileStream _fileStream;    //写txt
        /// <summary>
        /// UTF-16 writer over _fileStream. CreateHead and all three row writers append to it, so it
        /// must exist before CreateHead is called.
        /// </summary>
        StreamWriter _fileWrite;   //写txt

        /// <summary>
        /// 运行导出
        /// </summary>
        /// <param name="sysConfig"></param>
        /// <param name="file"></param>
        /// <param name="strProductVersion">版本</param>
        /// <param name="testInfo"></param>
        /// <param name="progress"></param>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo, IProgress progress)
        {
            // An exception from the header or row writers is logged and turned into _errCode
            // instead of being thrown, so a caller of Run learns about a failure only through that
            // code.
            try
            {
                LogFile.LogDebug("启动导出");
                // The shared setup runs before the progress object and the output file are
                // created, and before anything below reads ReportPath, CustomReport or _file.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);
                // The progress object spans 0 to 100. The row writers call UpdateProgress with a
                // position and a total, and it is reported through that object.
                _currProgress = new ExportProgress(this, 0, 100);
                // The report is always rebuilt from scratch; CreateNew below would fail if the old
                // file were still there.
                if (File.Exists(ReportPath))
                {
                    LogFile.LogHit("ExportGeneralTxt 删除原有文件" + ReportPath);
                    File.Delete(ReportPath);
                }

                // FileShare.Read lets other programs read the report while it is being written.
                _fileStream = new FileStream(ReportPath, FileMode.CreateNew, FileAccess.Write, FileShare.Read);
                // Encoding.Unicode writes UTF-16 little-endian with a byte order mark.
                _fileWrite = new StreamWriter(_fileStream, Encoding.Unicode);


                // The header picks its start row and its columns from the same CustomTxtType that
                // selects the row writer below, so the title row always belongs to the kind of
                // rows that follow it.
                CreateHead();

                // Cycle and step rows come from summary lists and may use the file's temporary
                // buffer, while detail rows read every record and run with it turned off.
                if (CustomReport.CustomTxtType == DataType.Cycle)
                {
                    _file.EnableTmpBuf = true;
                    WriteCycleData();
                }
                else if (CustomReport.CustomTxtType == DataType.Step)
                {
                    _file.EnableTmpBuf = true;
                    WriteStepData();
                }
                else
                {
                    _file.EnableTmpBuf = false;
                    WriteDetailData();
                }
            }
            catch (Exception ex)
            {
                // The log keeps the full exception text, while _errCode keeps only its message.
                LogFile.LogErr("ExportGeneralTxt " + ex.ToString());
                // Only the first error is kept, so a code already set during the export is not
                // overwritten by a later exception.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = ex.Message;
                }
            }
            finally
            {
                // The inner try makes sure a failure while flushing or closing is only logged and
                // never escapes the finally block.
                try
                {
                    // The writer is created right after the stream, so a non-null stream is taken
                    // to mean both can be flushed and closed.
                    if (_fileStream != null)
                    {
                        // 刷新到文件
                        _fileWrite.Flush();
                        //关闭writer对象
                        _fileWrite.Close();
                        //关闭fileStream文件对象
                        _fileStream.Close();
                    }
                }
                catch (Exception ex)
                {
                    LogFile.LogErr("ExportGeneralTxt " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Builds the title row and the unit row as two strings and writes them once, at the end.
        /// Every column adds its text followed by a tab, so each header line ends with a trailing
        /// tab, just as the data rows do.
        /// </summary>
        private void CreateHead()
        {
            // headInfo collects the blank lead lines and then the titles. unitInfo gets text only
            // when units go on their own row, that is when UnitInTable is set and UnitAppendTitle
            // is not.
            string headInfo = "";
            string unitInfo = "";
            // The default of 1 is replaced in every branch below by the start row of the chosen
            // report type.
            int rowIdx = 1;
            if (CustomReport.CustomTxtType == DataType.Cycle)
            {
                rowIdx = CustomReport.CycleDataStartRow;
            }
            else if (CustomReport.CustomTxtType == DataType.Step)
            {
                rowIdx = CustomReport.StepDataStartRow;
            }
            else
            {
                rowIdx = CustomReport.DetailDataStartRow;
            }


            // With a start row of N, N-1 blank lines come first, so the titles land on row N; a
            // start row of 1 or less writes none.
            int lineIdx = 1;
            // Worked case: a start row of 3 tests 1<3 and then 2<3, adding two newlines, and stops
            // at 3<3, so the titles land on the third line.
            while (lineIdx++ < rowIdx)
            {
                headInfo += "\n";
            }

            // In cycle mode, each display axis gives exactly one column, unless it is an aux axis.
            if (CustomReport.CustomTxtType == DataType.Cycle)
            {
                //记录循环数据
                foreach (AxisType t in CustomReport.ListCycleDisplay)
                {
                    if (Nda.Curve.IsAuxData(t))
                    {
                        //辅助数据
                        Unit.type uType = Nda.Curve.UnitType(t, _rateType);
                        // _listAuxDataType is walked in its stored order both here and in
                        // WriteSingleCycleData. That shared order keeps the expanded aux columns
                        // in the same sequence in the header and in the rows.
                        foreach (AuxDataTypeWithFlag item in _listAuxDataType)
                        {
                            Unit.type curveutype = AuxDataType.UnitType(item.AuxDataTypee);
                            if (uType == curveutype)
                            {
                                // One aux axis expands to one column per aux channel whose unit
                                // type matches the axis, and the data writers follow the same rule
                                // so that header and rows line up.
                                headInfo += (GetTitle(t, item, CustomReport.DicCycleDisplayTitle) + "\t");

                                // Units go on a separate second row only when the unit is shown
                                // but not appended to the title; otherwise the unit row stays
                                // empty and is not written.
                                if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                                {
                                    unitInfo += GetUnit(t, true) + "\t";
                                }
                            }
                        }
                        // The aux axis gets no plain column of its own. An aux axis whose unit
                        // type matches no aux channel adds no column at all, and the row writer
                        // also writes nothing for it.
                        continue;
                    }

                    // A non-aux axis adds one title, matching the single value and tab that
                    // WriteSingleCycleData appends for that axis.
                    headInfo += (GetTitle(t, CustomReport.DicCycleDisplayTitle) + "\t");
                    if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                    {
                        unitInfo += GetUnit(t, true) + "\t";
                    }

                }
            }
            else if (CustomReport.CustomTxtType == DataType.Step)
            {
                // The step branch mirrors the cycle branch, using ListStepDisplay and
                // DicStepDisplayTitle. It must stay in step with WriteSingleStepData, which
                // expands aux axes by the same unit-type match.
                foreach (AxisType t in CustomReport.ListStepDisplay)
                {
                    if (Nda.Curve.IsAuxData(t))
                    {
                        //辅助数据
                        Unit.type uType = Nda.Curve.UnitType(t, _rateType);
                        foreach (AuxDataTypeWithFlag item in _listAuxDataType)
                        {
                            Unit.type curveutype = AuxDataType.UnitType(item.AuxDataTypee);
                            if (uType == curveutype)
                            {
                                // One title per aux channel whose unit type equals the axis unit
                                // type. Two matching channels therefore give two columns for this
                                // one axis.
                                headInfo += (GetTitle(t, item, CustomReport.DicStepDisplayTitle) + "\t");

                                if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                                {
                                    unitInfo += GetUnit(t, true) + "\t";
                                }
                            }
                        }
                        continue;
                    }


                    // One title for a non-aux step axis, matching the one value and tab that
                    // WriteSingleStepData appends for it.
                    headInfo += (GetTitle(t, CustomReport.DicStepDisplayTitle) + "\t");

                    if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                    {
                        unitInfo += GetUnit(t, true) + "\t";
                    }

                }
            }
            else
            {
                // In detail mode, display axes are not expanded into aux channels. Every axis
                // gives one column, and the aux, bus and DF columns follow in their own loops.
                foreach (AxisType axType in CustomReport.ListDetailDisplay)
                {
                    // One column per display axis, matching the one value and the tab that
                    // WriteDetailData appends per axis.
                    headInfo += (GetTitle(axType, CustomReport.DicDetailDisplayTitle) + "\t");

                    if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                    {
                        unitInfo += GetUnit(axType, true) + "\t";
                    }
                }

                // Detail aux columns depend on the selected aux data types, not on the display
                // axes; this order must match the order in which WriteDetailData appends the
                // values.
                foreach (AuxDataTypeWithFlag item in _listAuxDataType)
                {
                    // TypeToDataType maps the aux channel's type to its report category. A result
                    // of None means the channel never gets a column, here or in WriteDetailData.
                    AuxDataType.DataType curveutype = AuxDataType.TypeToDataType(item.AuxDataTypee);
                    if (curveutype != AuxDataType.DataType.None)
                    {
                        // Only categories chosen in ListAuxDataType get columns. WriteDetailData
                        // applies the same two checks in the same order, so the header and the
                        // rows agree.
                        if (CustomReport.ListAuxDataType.Contains(curveutype))
                        {
                            // The column title comes from AuxDataType.Text for this channel. A
                            // unit suffix may be added to it below.
                            string tmpStr = AuxDataType.Text(item, true);
                            Unit.type uType = AuxDataType.UnitType(item.AuxDataTypee);
                            // A BadType unit adds no suffix to the title. The separate unit row
                            // below is still filled for such a channel, because that check does
                            // not look at BadType.
                            if (uType != Unit.type.BadType)
                            {
                                if (CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                                {
                                    // The unit text goes in parentheses after the title, in the
                                    // form Title(unit).
                                    tmpStr += ("(" + _sysUnit.GetUnitStr(uType) + ")");
                                }
                            }
                            headInfo += (tmpStr + "\t");
                            if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                            {
                                unitInfo += _sysUnit.GetUnitStr(uType) + "\t";
                            }
                        }
                    }
                }
                // Bus signal, SMBus and custom variable columns exist only for NDC files, and each
                // group is written only when the file holds data for it and its type is selected.
                if (_file is NdcFile)
                {
                    NdcFile ndc = _file as NdcFile;
                    // Bus signal columns need at least one signal read from the DBC groups, and
                    // the MSG category chosen in the report.
                    if (Grouping.GetAllDbcReadCount(ndc.ListDbc) > 0 && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.MSG))
                    {
                        foreach (var item in ndc.GetAllDbc())
                        {
                            // The signal name becomes the title. A unit is added to the title or
                            // to the unit row only when it is not blank, so a unitless signal adds
                            // nothing to the unit row.
                            string tmpStr = item.Item3.strName;
                            if (!string.IsNullOrWhiteSpace(item.Item3.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                            {
                                tmpStr += ("(" + item.Item3.Unit + ")");
                            }
                            headInfo += (tmpStr + "\t");
                            if (!string.IsNullOrWhiteSpace(item.Item3.Unit) && CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                            {
                                unitInfo += item.Item3.Unit + "\t";
                            }
                        }
                    }

                    // SMBus columns need an SMBus object with at least one read entry, and the
                    // BitRegister category chosen in the report.
                    if (ndc.Smbus != null && ndc.Smbus.GetReadCount() > 0 && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.BitRegister))
                    {
                        // Numeric SMBus entries come first and string entries second.
                        // WriteDetailData writes their values in that same order.
                        foreach (var item in ndc.GetAllSmbus())
                        {
                            string tmpStr = item.Item3.Name;
                            if (!string.IsNullOrWhiteSpace(item.Item3.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                            {
                                tmpStr += ("(" + item.Item3.Unit + ")");
                            }
                            headInfo += (tmpStr + "\t");
                            if (!string.IsNullOrWhiteSpace(item.Item3.Unit) && CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                            {
                                unitInfo += item.Item3.Unit + "\t";
                            }
                        }
                        // String entries carry their name and unit directly, rather than in a
                        // tuple's third item as the numeric entries do.
                        foreach (var item in (_file as NdcFile).GetAllSmbusString())
                        {
                            string tmpStr = item.Name;
                            if (!string.IsNullOrWhiteSpace(item.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                            {
                                tmpStr += ("(" + item.Unit + ")");
                            }
                            headInfo += (tmpStr + "\t");
                            if (!string.IsNullOrWhiteSpace(item.Unit) && CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                            {
                                unitInfo += item.Unit + "\t";
                            }
                        }
                    }
                    // Custom variable columns need at least one custom group, and the CustomVar
                    // category chosen in the report.
                    if (ndc.CusVarGroup != null && ndc.CusVarGroup.ListCusGroup.Count > 0 && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.CustomVar))
                    {
                        foreach (var item in ndc.GetAllCustomVar())
                        {
                            string tmpStr = item.Item3.Name;
                            if (!string.IsNullOrWhiteSpace(item.Item3.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                            {
                                tmpStr += ("(" + item.Item3.Unit + ")");
                            }
                            headInfo += (tmpStr + "\t");
                            if (!string.IsNullOrWhiteSpace(item.Item3.Unit) && CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                            {
                                unitInfo += item.Item3.Unit + "\t";
                            }
                        }
                    }
                }
                // DF parameter columns are not limited to NDC files. They appear for any file
                // whose Is9s check is true, when the DF category is chosen.
                if (CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.DF) && _file != null && _file.Is9s())
                {
                    foreach (var item in _file.GetDfParam9s())
                    {
                        // The title is the parameter's TypeName. Whether to add a unit is decided
                        // by UnitText, but the text that is added comes from Unit.ToString().
                        string tmpStr = item.Item3.TypeName;
                        if (!string.IsNullOrWhiteSpace(item.Item3.UnitText) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            tmpStr += ("(" + item.Item3.Unit.ToString() + ")");
                        }
                        headInfo += (tmpStr + "\t");
                        if (!string.IsNullOrWhiteSpace(item.Item3.UnitText) && CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            unitInfo += item.Item3.Unit.ToString() + "\t";
                        }
                    }


                }


            }

            headInfo += "\n";
            // Writes the lead lines and the title row together. With no columns at all, this is
            // only the lead lines and one newline.
            _fileWrite.Write(headInfo);
            // A unit row made only of empty units is not written, so the data starts directly
            // after the titles.
            if (!string.IsNullOrWhiteSpace(unitInfo))
            {
                // The unit row ends with the tab of its last column and then a bare LF.
                _fileWrite.Write(unitInfo + "\n");
            }
            // The header is flushed before the data so it is in the file even when writing the
            // data throws later.
            _fileWrite.Flush();
        }

        /// <summary>
        /// 导出循环所有数据
        /// </summary>
        private void WriteCycleData()
        {
            // 1000 is the default range used when the test has no channel; otherwise the channel's
            // parallel charge range is used to scale values.
            float fRange = 1000;
            // The channel may be null. Then fRange stays 1000, and the CCap, CCapPercent,
            // CvTotalTime and CvTotalCap columns fall back to 0 or to an empty cell.
            Common.Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                // The channel's parallel charge range replaces 1000 as the scaling range for every
                // value in this export.
                fRange = chl.ChgParalRange;
            }
            // Aux statistics are computed per cycle only when at least one displayed axis is an
            // aux axis, which saves that pass otherwise.
            bool hasAux = false;
            foreach (AxisType t in CustomReport.ListCycleDisplay)
            {
                if (Nda.Curve.IsAuxData(t))
                {
                    hasAux = true;
                    break;
                }
            }
            // Rows collect here between chunk writes, so a single Write covers many cycles.
            string strBuffer = "";
            // seqIndex is the position in _listCycle, not the cycle ID. The cycle range filter
            // below compares CycleID.
            for (int seqIndex = 0; seqIndex < _listCycle.Count; seqIndex++)
            {
                CycleParam currCycle = _listCycle[seqIndex];
                // Cycle bounds are inclusive: with CycleFrom 3 and CycleTo 5, cycles 3, 4 and 5
                // are written.
                if ((CustomReport.AllCycle) || ((Int64)currCycle.CycleID >= CustomReport.CycleFrom && (Int64)currCycle.CycleID <= CustomReport.CycleTo))
                {
                    // When no displayed axis is an aux axis, an empty dictionary is passed on, and
                    // no aux statistics are gathered.
                    Dictionary<Int64, AuxStepParam> dicAuxData = new Dictionary<long, AuxStepParam>();
                    if (hasAux)
                    {
                        // Aux statistics are gathered over the cycle's own record range, from
                        // StartSeqID to EndSeqID, with both cast to uint.
                        dicAuxData = GetAuxData((uint)currCycle.StartSeqID, (uint)currCycle.EndSeqID);
                    }
                    // Axes are written in the same order as in CreateHead's cycle branch. Each
                    // call appends one or more values, each with its own tab.
                    foreach (AxisType t in CustomReport.ListCycleDisplay)
                    {
                        WriteSingleCycleData(t, currCycle, chl, fRange, ref strBuffer, dicAuxData);
                    }
                    //增加换行符                    
                    strBuffer += "\r\n";
                    // Progress moves only for cycles that pass the filter, so a narrow cycle range
                    // may leave the bar short of its end.
                    _currProgress.UpdateProgress(seqIndex, _listCycle.Count);
                    // Rows are collected and written in chunks of about 100 KB (102400 characters)
                    // to cut down on writes.
                    if (strBuffer.Length >= 1024 * 100)
                    {
                        _fileWrite.Write(strBuffer);
                        strBuffer = "";
                    }
                }
            }
            // A buffer that holds only tabs and line breaks counts as whitespace and is not
            // written. That happens when every row is empty.
            if (!string.IsNullOrWhiteSpace(strBuffer))
            {
                _fileWrite.Write(strBuffer);
            }


        }

        /// <summary>
        /// 记录单个循环数据
        /// </summary>
        /// <param name="t"></param>
        /// <param name="cycle"></param>
        /// <param name="chl"></param>
        /// <param name="fRange"></param>
        /// <param name="strValue"></param>
        /// <param name="dicAuxCycleData"></param>
        private void WriteSingleCycleData(AxisType t, CycleParam cycle, Common.Channel chl, float fRange, ref string strValue, Dictionary<Int64, AuxStepParam> dicAuxCycleData)
        {
            // The unit type is resolved with _rateType. uIndex is used only by the CvTotalTime
            // branch below.
            Unit.type uType = Nda.Curve.UnitType(t, _rateType);
            UnitIndex uIndex = _sysUnit.GetUnitIndex(uType);
            // For an aux axis, one value is written per aux channel whose unit type matches, each
            // with its own tab. The non-aux branch writes one value and one shared tab.
            if (Nda.Curve.IsAuxData(t))
            {
                foreach (AuxDataTypeWithFlag item in _listAuxDataType)
                {
                    // This is the same unit-type match that CreateHead uses, so each value lines
                    // up with its expanded title.
                    Unit.type curveutype = AuxDataType.UnitType(item.AuxDataTypee);
                    if (uType == curveutype)
                    {
                        AuxStepParam auxVal = null;
                        // These six types keep one entry per aux ID, with per-channel values
                        // nested in DicCustomValue. The lookup therefore needs both the aux ID and
                        // the NDC data type.
                        if (item.AuxDataTypee == AuxDataType.type.MultipleAuxVolt ||
                            item.AuxDataTypee == AuxDataType.type.MultipleAuxTemp ||
                            item.AuxDataTypee == AuxDataType.type.CombinationAuxTemp ||
                            item.AuxDataTypee == AuxDataType.type.AuxIR ||
                            item.AuxDataTypee == AuxDataType.type.BMSTemp ||
                            item.AuxDataTypee == AuxDataType.type.SMBusTemp)
                        {
                            // Multi-channel, combination, aux IR, BMS and SMBus temperatures are
                            // grouped under the aux ID, and each channel value is looked up again
                            // by its NDC data type inside DicCustomValue.
                            if (dicAuxCycleData.ContainsKey(item.AuxID) && dicAuxCycleData[item.AuxID].DicCustomValue.ContainsKey(item.NdcDataType))
                            {
                                auxVal = dicAuxCycleData[item.AuxID].DicCustomValue[item.NdcDataType];
                            }
                        }
                        else if (item.AuxDataTypee > AuxDataType.type.BeginAll)
                        {
                            // Types above BeginAll are stored under a composite key built from aux
                            // ID, aux type and type ID, with the last part fixed at 0.
                            Int64 key = Ndc.AuxKey.GetKey(item.AuxID, item.AuxType, item.TypeID, 0);
                            if (dicAuxCycleData.ContainsKey(key))
                            {
                                auxVal = dicAuxCycleData[key];
                            }
                        }
                        else
                        {
                            // All other aux types are stored directly under their aux ID.
                            if (dicAuxCycleData.ContainsKey(item.AuxID))
                            {

                                auxVal = dicAuxCycleData[item.AuxID];
                            }
                        }
                        // data stays 0 when no statistics were found for the channel, or when the
                        // axis is not one of those listed below.
                        double data = 0;
                        if (auxVal != null)
                        {
                            // The axis picks which statistic of the channel's AuxStepParam is
                            // written. For example, MaxTemp takes the highest temperature that the
                            // collected statistics hold for this cycle.
                            if (t == AxisType.MaxVolt)
                            {
                                data = auxVal.MaxVolt;
                            }
                            else if (t == AxisType.MinVolt)
                            {
                                data = auxVal.MinVolt;
                            }
                            else if (t == AxisType.StartVolt)
                            {
                                data = auxVal.StartVolt;
                            }
                            else if (t == AxisType.EndVolt)
                            {
                                data = auxVal.EndVolt;
                            }
                            else if (t == AxisType.MaxTemp)
                            {
                                data = auxVal.MaxTemp;
                            }
                            else if (t == AxisType.MinTemp)
                            {
                                data = auxVal.MinTemp;
                            }
                            else if (t == AxisType.StartTemp)
                            {
                                data = auxVal.StartTemp;
                            }
                            else if (t == AxisType.EndTemp)
                            {
                                data = auxVal.EndTemp;
                            }
                            else if (t == AxisType.ChgMaxTemp)
                            {
                                data = auxVal.ChgMaxTemp;
                            }
                            else if (t == AxisType.ChgMinTemp)
                            {
                                data = auxVal.ChgMinTemp;
                            }
                            else if (t == AxisType.DChgMaxTemp)
                            {
                                data = auxVal.DChgMaxTemp;
                            }
                            else if (t == AxisType.DChgMinTemp)
                            {
                                data = auxVal.DChgMinTemp;
                            }
                            else if (t == AxisType.EndIR)
                            {
                                data = auxVal.EndIR;
                            }
                            else if (t == AxisType.MaxPressureAux)
                            {
                                data = auxVal.MaxPressure;
                            }
                            else if (t == AxisType.MinPressureAux)
                            {
                                data = auxVal.MinPressure;
                            }
                        }
                        // An aux extreme that was never updated still holds double.MaxValue or
                        // MinValue, and it is written as 0 instead.
                        if (data == double.MaxValue || data == double.MinValue)
                        {
                            data = 0;
                        }
                        // Aux values are converted with the axis unit type and the cycle's fRange,
                        // so a channel's value follows the same display unit as its title.
                        strValue += _sysUnit.ToDisplayValueStr(data, uType, fRange, false, 0);
                        strValue += "\t";

                    }
                }
            }
            else
            {
                // Each branch below appends one text with no separator. The single tab after the
                // chain closes the column, even when a branch appends nothing.
                if (t == AxisType.ChgDchgEff)
                {
                    // Charge/discharge efficiency comes from the cycle, with a setting taken from
                    // _sysDA for this channel and config. It is printed with two decimals, so
                    // 98.7654 becomes "98.77".
                    double data = cycle.GetChgDchgEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
                    strValue += (string.Format("{0:F2}", data));
                }
                else if (t == AxisType.EnergyEfficiency)
                {
                    // Energy efficiency uses the same _sysDA setting and the same two-decimal
                    // format as the charge/discharge efficiency above.
                    double data = cycle.GetEngEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
                    strValue += (string.Format("{0:F2}", data));
                }
                else if (t == AxisType.CCap)
                {
                    // The constant-current capacity needs the channel's voltage range. Without a
                    // channel, 0 is converted and written.
                    double data = 0;
                    if (chl != null)
                    {
                        data = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
                    }
                    strValue += _sysUnit.ToDisplayValueStr(data, Unit.type.BAH, fRange, true, 0);
                }
                else if (t == AxisType.CCapPercent)
                {
                    double data = 0;
                    if (chl != null)
                    {
                        // ccap is the constant-current part and cycle.CCap is the cycle's whole
                        // charge capacity. Both are taken in the cycle's own stored units before
                        // the division.
                        double ccap = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
                        double cc = cycle.CCap;
                        if (!BTS.IsZero(cc))
                        {
                            // Constant-current capacity as a share of the cycle's total charge
                            // capacity, e.g. 0.8 Ah of 1.0 Ah gives 80.00; a zero total gives 0.
                            data = ccap / cc * 100;
                        }
                    }
                    strValue += (string.Format("{0:F2}", data));
                }
                else if (t == AxisType.PlatCap)
                {
                    // Plateau capacity is converted as a capacity (BAH) with the cycle's fRange.
                    double data = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    strValue += _sysUnit.ToDisplayValueStr(data, Unit.type.BAH, fRange, true, 0);
                }
                else if (t == AxisType.PlatTime)
                {
                    // Plateau time is converted as a display time (s_show).
                    double data = cycle.GetPlatPlatTime(_file, _sysDA, _testInfo.GetNdaxConfig());
                    strValue += _sysUnit.ToDisplayValueStr(data, Unit.type.s_show, fRange, true, 0);
                }
                else if (t == AxisType.PlatRate)
                {
                    // The plateau capacity is first turned into an Ah display value, and
                    // GetRateStr then turns it into rate text with the step list and config.
                    double data = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    strValue += Nda.Curve.GetRateStr(SystemUnit.ToDisplayValue(data, UnitIndex.AH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true, false);
                }
                else if (t == AxisType.PlatCapPercent)
                {
                    double data = 0;
                    // The total plateau capacity is read first, so that the division below is
                    // skipped when it is zero.
                    double totalCap = cycle.GetPlatTotalCap(_sysDA);
                    if (!BTS.IsZero(totalCap))
                    {
                        // Plateau capacity as a percentage of the total plateau capacity; it stays
                        // 0 when the total is zero.
                        data = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig()) * 100 / totalCap;
                    }
                    strValue += (string.Format("{0:F2}", data));
                }
                else if (t == AxisType.ChgSuperCap)
                {
                    // Charge and discharge super capacitance are both converted with the V2 unit
                    // type and fRange.
                    double data = cycle.GetChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    strValue += _sysUnit.ToDisplayValueStr(data, Unit.type.V2, fRange, true, 0);
                }
                else if (t == AxisType.DChgSuperCap)
                {
                    double data = cycle.GetDChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    strValue += _sysUnit.ToDisplayValueStr(data, Unit.type.V2, fRange, true, 0);
                }
                else if (t == AxisType.MidVolt)
                {
                    // The cycle's middle voltage is found from the file and converted as a
                    // voltage.
                    double data = cycle.GetMidVolt(_file);
                    strValue += _sysUnit.ToDisplayValueStr(data, Unit.type.V, fRange, true, 0);
                }
                else if (t == AxisType.DChgFadeRate)
                {
                    // The fade rate is taken against the attenuation base cycle ID from _sysDA.
                    // The whole cycle list is passed so that the base cycle can be found, and the
                    // result has two decimals.
                    double data = cycle.GetDChgFadingRate(_listCycle, _sysDA.GetAttCycleID(_testInfo.GetNdaxConfig()));
                    strValue += (string.Format("{0:F2}", data));
                }
                else if (t == AxisType.StratAbsTime)
                {
                    // Start and end absolute times use the CH_DataTime format, the same as the
                    // AbsTime column in detail rows.
                    string str = _sysUnit.ToAbsTimeStr(cycle.StartATime, Unit.type.CH_DataTime);
                    strValue += (str);
                }
                else if (t == AxisType.EndAbsTime)
                {
                    string str = _sysUnit.ToAbsTimeStr(cycle.EndATime, Unit.type.CH_DataTime);
                    strValue += (str);
                }
                else if (t == AxisType.DChgStartVolt)
                {
                    //放电工步起始电压
                    string voltStr = "";
                    // A value of 0 doubles as "no discharge start found", and leaves voltStr
                    // empty.
                    uint voltSeqId = 0;
                    // Only the first discharge step of the cycle is checked. The loop stops there,
                    // whether or not that step gave a record.
                    foreach (StepParam step in cycle.ListStep)
                    {
                        if (StepType.IsDisCharge(step.StepTypee))
                        {
                            // A discharge step with only one record has no record after its start,
                            // so voltSeqId stays 0 and the column is written empty.
                            if (step.StartSeqID != step.EndSeqID)
                            {
                                // The record just after the step's first record is used as the
                                // discharge start voltage.
                                voltSeqId = step.StartSeqID + 1;
                            }
                            break;
                        }
                    }
                    if (voltSeqId != 0)
                    {
                        // The cycle columns share one reader, so its current aux key and sequence
                        // ID are saved here and restored after the peek at the discharge start
                        // record.
                        long currAuxKey = _file.CurrAuxKey();
                        uint currSeqId = _file.SeqID(true);
                        // Aux key 0 selects the primary group, which holds the record's voltage.
                        _file.Seek(0, voltSeqId);
                        // If the seek lands on no readable record, the cell stays empty, but the
                        // reader is still restored below.
                        if (_file.IsOK())
                        {
                            voltStr = _file.VoltStr(_sysUnit, false);
                        }
                        // The reader is put back so that later columns of the same row, and the
                        // next cycle, see the position they had before.
                        _file.Seek(currAuxKey, currSeqId);
                    }
                    strValue += voltStr;
                }
                else if (t == AxisType.CvTotalTime)
                {
                    // Without a channel, nothing is written and only the shared tab follows.
                    if (chl != null)
                    {
                        double data = cycle.GetCVTime(_testInfo.GetStep(), _file, chl.VoltRange);
                        // For mA and mA/g units the time is formatted from the number; otherwise
                        // its text form is passed on.
                        if (uIndex == UnitIndex.mA || uIndex == UnitIndex.mA_g)
                        {
                            // Both branches use a fixed range of 1000 rather than fRange.
                            string str = _sysUnit.ToDisplayValueStr(data, Unit.type.s_show, 1000, true, 0);
                            strValue += (str);
                        }
                        else
                        {
                            strValue += _sysUnit.ToDisplayValueStr(data.ToString(), Unit.type.s_show, 1000, false, 0);
                        }
                    }
                }
                else if (t == AxisType.CvTotalCap)
                {
                    // The constant-voltage capacity is converted with the channel's charge current
                    // range. Without a channel, the cell is empty.
                    if (chl != null)
                    {
                        double data = cycle.GetCVCap(_testInfo.GetStep(), _file, chl.VoltRange);
                        strValue += _sysUnit.ToDisplayCapStr(data.ToString(), chl.ChgCurrRange, false);
                    }
                }
                else if (t == AxisType.ChgIR)
                {
                    // Charge and discharge IR are found from the cycle list and the file, and
                    // shown in mOHM.
                    double data = cycle.GetChgIR(_listCycle, _file);
                    strValue += _sysUnit.ToDisplayValueStr(data, Unit.type.mOHM, fRange, true, 0);
                }
                else if (t == AxisType.DChgIR)
                {
                    double data = cycle.GetDChgIR(_listCycle, _file);
                    strValue += _sysUnit.ToDisplayValueStr(data, Unit.type.mOHM, fRange, true, 0);
                }
                else
                {
                    // Every other axis goes to the cycle's own formatter, with the step list, the
                    // config and a fixed range of 1000.
                    strValue += cycle.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep(), 1000);
                }
                //添加分隔符
                strValue += "\t";
            }
        }

        /// <summary>
        /// Writes one row per step, over all cycles, keeping only steps inside the index range and
        /// of a selected type. lastStep follows the last written step across cycle borders, so the
        /// DCIR of the first written step of a cycle pairs it with the last written step of the
        /// cycle before.
        /// </summary>
        private void WriteStepData()
        {
            // fRange follows the same rule as in WriteCycleData: 1000 by default, or the channel's
            // parallel charge range when there is a channel.
            float fRange = 1000;
            Common.Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                fRange = chl.ChgParalRange;
            }
            // As in WriteCycleData, aux statistics are gathered only when at least one step axis
            // is an aux axis.
            bool hasAux = false;
            foreach (AxisType t in CustomReport.ListStepDisplay)
            {
                if (Nda.Curve.IsAuxData(t))
                {
                    hasAux = true;
                    break;
                }
            }
            StepParam lastStep = null;
            string strbuffer = string.Empty;

            // Cycles are walked in list order, and within each cycle its ListStep in stored order.
            // The output is therefore ordered by cycle first.
            for (int cIdx = 0; cIdx < _listCycle.Count; cIdx++)
            {
                CycleParam currCycle = _listCycle[cIdx];
                for (int sIdx = 0; sIdx < currCycle.ListStep.Count; sIdx++)
                {
                    StepParam currStep = currCycle.ListStep[sIdx];
                    // Step bounds are inclusive and compare the step index, not the position
                    // within the cycle.
                    if (CustomReport.AllStep || ((Int64)currStep.StepIndex >= CustomReport.StepFrom && (Int64)currStep.StepIndex <= CustomReport.StepTo))
                    {

                        // A step that counts as charge never goes to the discharge filter, so each
                        // step matches at most one of the two type options.
                        if (CustomReport.AllStepType || (StepType.IsCharge(currStep.StepTypee) && CustomReport.ChgStepType) || (!StepType.IsCharge(currStep.StepTypee) && StepType.IsDisCharge(currStep.StepTypee) && CustomReport.DChgStepType))
                        {
                            // Without aux axes, an empty dictionary is passed on, and no aux
                            // lookups are made for the step.
                            Dictionary<Int64, AuxStepParam> dicAuxData = new Dictionary<Int64, AuxStepParam>();
                            if (hasAux)
                            {
                                // Aux statistics cover only this step's records, from StartSeqID
                                // to EndSeqID.
                                dicAuxData = GetAuxData((uint)currStep.StartSeqID, (uint)currStep.EndSeqID);
                            }
                            // Axes are written in the same order as CreateHead's step branch.
                            foreach (AxisType t in CustomReport.ListStepDisplay)
                            {
                                // 记录数据
                                WriteSingleStepData(currStep, lastStep, t, fRange, ref strbuffer, dicAuxData);
                            }
                            //增加换行符                            
                            strbuffer += "\r\n";
                            // The same 102400-character chunk size as the cycle writer.
                            if (strbuffer.Length >= 1024 * 100)
                            {
                                _fileWrite.Write(strbuffer);
                                strbuffer = "";
                            }
                            _currProgress.UpdateProgress(cIdx + currCycle.ListStep.Count + sIdx, _listCycle.Count * currCycle.ListStep.Count);
                            // lastStep is only moved on for steps that were written, so the DCIR
                            // column pairs each written step with the last written one.
                            lastStep = currStep;
                        }
                    }
                }
                // After each cycle, progress is set again from the cycle position, which replaces
                // the finer per-step value reported above.
                _currProgress.UpdateProgress(cIdx, _listCycle.Count);
            }
            // As in the cycle writer, a buffer that holds only whitespace is not written.
            if (!string.IsNullOrWhiteSpace(strbuffer))
            {
                _fileWrite.Write(strbuffer);
            }
        }

        /// <summary>
        /// Appends the step's value or values for axis t in the same layout as
        /// WriteSingleCycleData. The step's aux statistics cover only the voltage, temperature and
        /// EndIR fields below, so other aux axes give 0 here.
        /// </summary>
        private void WriteSingleStepData(StepParam stepData, StepParam lastStep, AxisType t, float fRange, ref string strValue, Dictionary<Int64, AuxStepParam> dicAuxStepData)
        {
            // uIndex is resolved but no branch here reads it.
            Unit.type uType = Nda.Curve.UnitType(t, _rateType);
            UnitIndex uIndex = _sysUnit.GetUnitIndex(uType);
            if (Nda.Curve.IsAuxData(t))
            {
                foreach (AuxDataTypeWithFlag item in _listAuxDataType)
                {
                    Unit.type curveutype = AuxDataType.UnitType(item.AuxDataTypee);
                    if (uType == curveutype)
                    {
                        AuxStepParam auxVal = null;
                        if (item.AuxDataTypee == AuxDataType.type.MultipleAuxVolt ||
                            item.AuxDataTypee == AuxDataType.type.MultipleAuxTemp ||
                            item.AuxDataTypee == AuxDataType.type.CombinationAuxTemp ||
                            item.AuxDataTypee == AuxDataType.type.AuxIR ||
                            item.AuxDataTypee == AuxDataType.type.BMSTemp ||
                            item.AuxDataTypee == AuxDataType.type.SMBusTemp)
                        {
                            // Same types as the cycle version: each channel value is looked up
                            // by its NDC data type inside DicCustomValue.
                            if (dicAuxStepData.ContainsKey(item.AuxID) && dicAuxStepData[item.AuxID].DicCustomValue.ContainsKey(item.NdcDataType))
                            {
                                auxVal = dicAuxStepData[item.AuxID].DicCustomValue[item.NdcDataType];
                            }
                        }
                        else if (item.AuxDataTypee > AuxDataType.type.BeginAll)
                        {
                            // The composite aux key is built the same way as in the cycle writer,
                            // with the last part fixed at 0.
                            Int64 key = Ndc.AuxKey.GetKey(item.AuxID, item.AuxType, item.TypeID, 0);
                            if (dicAuxStepData.ContainsKey(key))
                            {
                                auxVal = dicAuxStepData[key];
                            }
                        }
                        else
                        {
                            if (dicAuxStepData.ContainsKey(item.AuxID))
                            {
                                auxVal = dicAuxStepData[item.AuxID];
                            }
                        }
                        // data stays 0 when no statistics were found or the axis is not listed
                        // below.
                        double data = 0;
                        if (auxVal != null)
                        {
                            if (t == AxisType.MaxVolt)
                            {
                                data = auxVal.MaxVolt;
                            }
                            else if (t == AxisType.MinVolt)
                            {
                                data = auxVal.MinVolt;
                            }
                            else if (t == AxisType.StartVolt)
                            {
                                data = auxVal.StartVolt;
                            }
                            else if (t == AxisType.EndVolt)
                            {
                                data = auxVal.EndVolt;
                            }
                            else if (t == AxisType.MaxTemp)
                            {
                                data = auxVal.MaxTemp;
                            }
                            else if (t == AxisType.MinTemp)
                            {
                                data = auxVal.MinTemp;
                            }
                            else if (t == AxisType.StartTemp)
                            {
                                data = auxVal.StartTemp;
                            }
                            else if (t == AxisType.EndTemp)
                            {
                                data = auxVal.EndTemp;
                            }
                            else if (t == AxisType.EndIR)
                            {
                                data = auxVal.EndIR;
                            }
                        }
                        // An extreme that was never set still holds double.MaxValue or
                        // double.MinValue, and it is written as 0, as in the cycle writer.
                        if (data == double.MaxValue || data == double.MinValue)
                        {
                            data = 0;
                        }
                        // Step aux values use the step writer's fRange and the axis unit type.
                        strValue += _sysUnit.ToDisplayValueStr(data, uType, fRange, false, 0);
                        strValue += "\t";
                    }
                }
            }
            else
            {
                // The step type is shown as text from StepTypeText, not as its number.
                if (t == AxisType.Type)
                {
                    strValue += StepTypeText(stepData.StepTypee);
                }
                else if (t == AxisType.StepSuperCap)
                {
                    // The step's super capacitance is converted with the V2 unit type.
                    double powerCap = stepData.GetSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    strValue += _sysUnit.ToDisplayValueStr(powerCap, Unit.type.V2, fRange, true, 0);
                }
                else if (t == AxisType.StepChgMidVolt)
                {
                    // Charge and discharge middle voltages are separate columns, each converted as
                    // a voltage.
                    double midVolt = stepData.GetChgMidVolt(_file);
                    strValue += _sysUnit.ToDisplayValueStr(midVolt, Unit.type.V, fRange, true, 0);
                }
                else if (t == AxisType.StepDchMidVolt)
                {
                    double midVolt = stepData.GetDChgMidVolt(_file);
                    strValue += _sysUnit.ToDisplayValueStr(midVolt, Unit.type.V, fRange, true, 0);
                }
                else if (t == AxisType.StepTime)
                {
                    // Worked case: a step time of 60 s with 600 s before it gives 660 when running
                    // time is shown, and 60 when single step time is chosen.
                    double time = stepData.TestTime;
                    // Unless single step time is chosen, the time of the steps before it is added
                    // to give a running time.
                    if (!_sysDA.IsDisplaySignelStepTime)
                    {
                        time += stepData.LastStepTotalTime;
                    }
                    // Step time uses a fixed range of 1000 rather than fRange.
                    strValue += _sysUnit.ToDisplayValueStr(time, Unit.type.s_show, 1000, false, 0);
                }
                else if (t == AxisType.Range)
                {
                    // The Range axis passes null instead of the step list to the step's formatter.
                    strValue += stepData.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig(), null);
                }
                else if (t == AxisType.StratAbsTime)
                {
                    string str = _sysUnit.ToAbsTimeStr(stepData.StartATime, Unit.type.CH_DataTime);
                    strValue += (str);
                }
                else if (t == AxisType.EndAbsTime)
                {
                    string str = _sysUnit.ToAbsTimeStr(stepData.EndATime, Unit.type.CH_DataTime);
                    strValue += (str);
                }
                else if (t == AxisType.StepDcir)
                {
                    // The Dcr1 and Dcr2 settings come from GetDcirConfig, which is called once for
                    // each of the two values.
                    double data = 0;
                    if (lastStep != null)
                    {
                        // The first written step has no step before it, so its DCIR stays 0.
                        data = DcirCalculation.MackSingleDcir(_file, lastStep, stepData, GetDcirConfig().Dcr1, GetDcirConfig().Dcr2, _testInfo.GetStep()).DCIR;
                    }
                    // DCIR is shown in mOHM with the step writer's fRange.
                    strValue += _sysUnit.ToDisplayValueStr(data, Unit.type.mOHM, fRange, true, 0);
                }
                else
                {
                    // Every other axis goes to the step's own formatter, with the step list and
                    // config.
                    strValue += stepData.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                }
                //添加分隔符
                strValue += "\t";

            }
        }

        /// <summary>
        /// 导出详细数据
        /// </summary>
        private void WriteDetailData()
        {
            // cycleId and initial go by ref into EnableRecord on every readable record, so any
            // state it keeps in them carries from one record to the next.
            int cycleId = 0;
            int initial = 0;
            // The row buffer is a StringBuilder that is cleared after each chunk write, instead of
            // a growing string.
            StringBuilder strbulider = new StringBuilder();
            // lastFile is null until the first pass of the loop copies the reader into it.
            IBTSFile lastFile = null;
            // The reader is positioned on record 1 of the default group (aux key 0) before the
            // loop, so the first Clone below copies a valid primary record into lastFile.
            _file.Seek(0, 1);   //跳转到第1组 使用默认组显示
            // The channel is used only as the range fallback. With no channel, a record whose step
            // range is zero keeps a range of 0.
            Common.Channel chl = _testInfo.GetChl();

            // Record indexes are 1-based, and the loop runs up to DataCount inclusive, which is
            // read again on each pass.
            for (UInt32 i = 1; i <= _file.DataCount(); i++)
            {

                // lastFile must hold a primary record before the dQ/dV columns compare against it.
                if (lastFile == null)
                {
                    lastFile = _file.Clone();
                }
                else
                {
                    // lastFile is refreshed only when the sequence ID has moved on and the reader
                    // is back on the primary group (aux key 0), so it holds the previous primary
                    // record as the reference point for the dQ/dV columns.
                    if (lastFile.SeqID() != _file.SeqID() && _file.CurrAuxKey() == 0)
                    {
                        _file.Clone(lastFile);
                    }
                }
                // Moves to record i of the primary group. Aux columns later move the reader
                // elsewhere, and the next pass moves it back here.
                _file.Seek(0, i);

                // A record that cannot be read produces no row at all, and no progress update.
                if (_file.IsOK())
                {
                    // EnableRecord decides whether this record is written. A skipped record adds
                    // nothing to the buffer.
                    if (EnableRecord(ref cycleId, ref initial))
                    {
                        // Each record is scaled with its own step range and falls back to the
                        // channel range when that range is zero.
                        float fRange = _file.CurStepRangeF();
                        if (BTS.IsZero(fRange) && chl != null)
                        {
                            fRange = chl.ChgParalRange;
                        }
                        foreach (AxisType axType in CustomReport.ListDetailDisplay)
                        {
                            //记录单条数据 UnitType
                            UnitIndex uIndex = _sysUnit.GetUnitIndex(Nda.Curve.UnitType(axType, _rateType));
                            if (axType == AxisType.Type)
                            {
                                // The record's raw step type is cast to StepType.type before it is
                                // turned into text.
                                strbulider.Append(StepTypeText((StepType.type)_file.StepType()));
                            }
                            else if (axType == AxisType.FlagStrStartStop)
                            {
                                if (i == 0)
                                {
                                    strbulider.Append("0");
                                }
                                else
                                {
                                    // Worked case: the first record of a step writes "0", the last
                                    // writes "1", and any other writes an empty cell. A one-record
                                    // step starts and ends on the same sequence ID and gets "0",
                                    // because the start check comes first.
                                    StepParam step = LookForStep((Int64)_file.SeqID());
                                    if (step != null && step.StartSeqID == _file.SeqID())
                                    {
                                        strbulider.Append("0");
                                    }
                                    else if (step != null && step.EndSeqID == _file.SeqID())
                                    {
                                        strbulider.Append("1");
                                    }
                                    else
                                    {
                                        strbulider.Append("");
                                    }

                                }
                            }
                            else if (axType == AxisType.AbsTime)
                            {
                                // The record's absolute time uses the CH_DataTime format.
                                strbulider.Append(_sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.CH_DataTime));
                            }
                            else if (axType == AxisType.Rate)
                            {
                                // The rate is built from capacity in Ah, with the earlier steps'
                                // capacity added under accumulation, and then turned into rate
                                // text.
                                double data = 0;
                                if (_sysDA.EnableCapAccumulation)
                                {
                                    // With capacity accumulation on, the capacity of the earlier
                                    // steps is added for charge and discharge steps only, so rest
                                    // steps show their own value.
                                    data = Nda.Curve.ToDisplayValue(_file, AxisType.Cap, Unit.UnitIndex.AH);
                                    if (StepType.IsCharge((StepType.type)(int)_file.StepType()) || StepType.IsDisCharge((StepType.type)(int)_file.StepType()))
                                    {
                                        StepParam lastStepData = LookForStep((Int64)_file.SeqID());
                                        if (lastStepData != null)
                                        {
                                            // LastStepCap is converted to an Ah display value, so
                                            // that both parts of the sum use the same unit.
                                            data += SystemUnit.ToDisplayValue(lastStepData.LastStepCap, UnitIndex.AH);
                                        }
                                    }
                                }
                                else
                                {
                                    data = Nda.Curve.ToDisplayValue(_file, AxisType.Cap, Unit.UnitIndex.AH);
                                }

                                strbulider.Append(Nda.Curve.GetRateStr(data, _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true, false));
                            }
                            else if (axType == AxisType.CRate)
                            {
                                // Charge and discharge rates are built from the record's charge or
                                // discharge capacity in Ah. The energy rates below use Wh and pass
                                // false as the fourth argument.
                                strbulider.Append(Nda.Curve.GetRateStr(_file.CCap(Unit.UnitIndex.AH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true, false));
                            }
                            else if (axType == AxisType.DRate)
                            {
                                strbulider.Append(Nda.Curve.GetRateStr(_file.DCap(Unit.UnitIndex.AH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true, false));
                            }
                            else if (axType == AxisType.EngRate)
                            {
                                strbulider.Append(Nda.Curve.GetRateStr(_file.Eng(Unit.UnitIndex.WH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false, false));
                            }
                            else if (axType == AxisType.ChgEngRate)
                            {
                                strbulider.Append(Nda.Curve.GetRateStr(_file.CEng(Unit.UnitIndex.WH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false, false));
                            }
                            else if (axType == AxisType.DChgEngRate)
                            {
                                string tmp = Nda.Curve.GetRateStr(_file.DEng(Unit.UnitIndex.WH), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false, false);
                                strbulider.Append(tmp);
                            }
                            else if (axType == AxisType.Dqdv)
                            {
                                // dQ/dV compares the current record with the previous primary
                                // record in lastFile. Dqdv passes no step list and DqdvRate passes
                                // one, and both print four decimals.
                                double data = Nda.Curve.GetDQDV(_file, lastFile, _testInfo.GetNdaxConfig(), null);
                                strbulider.Append(string.Format("{0:F4}", data));
                            }
                            else if (axType == AxisType.DqdvRate)
                            {
                                double data = Nda.Curve.GetDQDV(_file, lastFile, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                                strbulider.Append(string.Format("{0:F4}", data));
                            }
                            else if (axType == AxisType.ContactIR)
                            {
                                // Contact IR is read from the current record and shown in mOHM.
                                double data = Nda.Curve.GetContactIR(_file);
                                strbulider.Append(_sysUnit.ToDisplayValueStr(data, Unit.type.mOHM, fRange, true, 0));
                            }
                            else if (axType == AxisType.CycleID)
                            {
                                // The cycle is found from the record's sequence ID. With no
                                // matching cycle, the cell is empty but its tab is still written.
                                CycleParam cycle = LookForCycle((Int64)_file.SeqID());
                                if (cycle != null)
                                {
                                    strbulider.Append(cycle.CycleID.ToString());
                                }
                            }
                            else if (axType == AxisType.NDataWorkState)
                            {   //WorkState WorkMode		
                                // Bit 0x01 of this field gives the work state and bit 0x10 the
                                // work mode.
                                if ((_file.IR() & 0x01) == 0)
                                {
                                    strbulider.Append(Common.Resource.Resource.close);
                                }
                                else
                                {
                                    strbulider.Append(Common.Resource.Resource.Open);
                                }
                            }
                            else if (axType == AxisType.NDataWorkMode)
                            {//WorkState WorkMode	
                                // Worked case: a field value of 0x11 gives Open and negative, and
                                // 0x00 gives close and positive.
                                if ((_file.IR() & 0x10) == 0)
                                {
                                    strbulider.Append(Common.Resource.Resource.positive);
                                }
                                else
                                {
                                    strbulider.Append(Common.Resource.Resource.negative);
                                }
                            }
                            else if (axType == AxisType.Cap)
                            {
                                // Capacity is taken back to its base value before the earlier
                                // steps' capacity is added. That way LastStepCap, which is already
                                // a base value, can be added directly.
                                double data = 0;
                                if (_sysDA.EnableCapAccumulation)
                                {
                                    data = SystemUnit.ToBaseValue(_file.Cap(Unit.UnitIndex.AH), Unit.UnitIndex.AH);
                                    if (StepType.IsCharge((StepType.type)(int)_file.StepType()) || StepType.IsDisCharge((StepType.type)(int)_file.StepType()))
                                    {
                                        StepParam lastStepData = LookForStep((Int64)_file.SeqID());
                                        if (lastStepData != null)
                                        {
                                            data += lastStepData.LastStepCap;
                                        }
                                    }
                                }
                                else
                                {
                                    data = SystemUnit.ToBaseValue(_file.Cap(Unit.UnitIndex.AH), Unit.UnitIndex.AH);
                                }

                                strbulider.Append(_sysUnit.ToDisplayValueStr(data, Unit.type.BAH, fRange, true, 0));
                            }
                            else if (axType == AxisType.TestTime)
                            {
                                // Under running time, the earlier steps' total time is cast to
                                // ulong and added to the record's test time.
                                ulong time = _file.TestTime();
                                if (!_sysDA.IsDisplaySignelStepTime)
                                {
                                    StepParam lastStepData = LookForStep((Int64)_file.SeqID());
                                    if (lastStepData != null)
                                    {
                                        time += (ulong)lastStepData.LastStepTotalTime;
                                    }
                                }

                                // The time uses the static SystemUnit formatter with this axis'
                                // unit index, not the _sysUnit instance.
                                strbulider.Append(SystemUnit.ToDisplayValueStr(time, uIndex, fRange, true, 0));
                            }
                            else if (axType == AxisType.CapPercent)
                            {
                                // The step is looked up once and used by both the accumulated and
                                // the per-step branches.
                                double data = 0;
                                StepParam lastStepData = LookForStep((Int64)_file.SeqID());
                                if (_sysDA.EnableCapAccumulation)
                                {
                                    if (lastStepData != null && !BTS.IsZero(lastStepData.AccumulationCapInCycle))
                                    {
                                        double lastCap;
                                        if (StepType.IsCharge((StepType.type)(int)_file.StepType()))
                                        {
                                            // A charge record adds its own charge capacity to the
                                            // earlier steps' capacity, both in display units.
                                            lastCap = _file.CCap(_sysUnit) + _sysUnit.ToDisplayCap(lastStepData.LastStepCap);
                                        }
                                        else if (StepType.IsDisCharge((StepType.type)(int)_file.StepType()))
                                        {
                                            lastCap = _file.DCap(_sysUnit) + _sysUnit.ToDisplayCap(lastStepData.LastStepCap);
                                        }
                                        else
                                        {
                                            // For a rest step, only the earlier steps' capacity
                                            // counts.
                                            lastCap = _sysUnit.ToDisplayCap(lastStepData.LastStepCap);
                                        }
                                        // With accumulation, the running capacity is divided by
                                        // the cycle's accumulated capacity, e.g. 0.5 Ah of 2.0 Ah
                                        // gives 25.00.
                                        data = lastCap * 100 / _sysUnit.ToDisplayCap(lastStepData.AccumulationCapInCycle);
                                    }
                                }
                                else
                                {
                                    // Without accumulation, the percentage uses the step's own
                                    // charge or discharge capacity; rest steps stay 0.
                                    if (lastStepData != null && !BTS.IsZero(lastStepData.Cap))
                                    {
                                        if (StepType.IsCharge((StepType.type)(int)_file.StepType()))
                                        {
                                            // Worked case: 0.3 Ah charged so far in a step of 1.2
                                            // Ah charge capacity gives 25.00. A rest step leaves
                                            // data at 0.
                                            data = _file.CCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(lastStepData.CCap);
                                        }
                                        else if (StepType.IsDisCharge((StepType.type)(int)_file.StepType()))
                                        {
                                            data = _file.DCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(lastStepData.DCap);
                                        }
                                    }
                                }
                                strbulider.Append(string.Format("{0:F2}", data));
                            }
                            else if (axType == AxisType.StepGITT)
                            {
                                // The GITT value is written with five decimals only when
                                // GetGittValue succeeds. Otherwise the cell is empty but its tab
                                // stays.
                                float temp = 0;
                                StepParam stepdata = LookForStep((Int64)_file.SeqID());
                                if (GetGittValue(_listStep, stepdata, _file.SeqID(), ref temp))
                                {
                                    strbulider.Append(temp.ToString("f5"));
                                }
                            }
                            else
                            {
                                // Every other axis is formatted straight from the current record.
                                strbulider.Append(Nda.Curve.ToDisplayValueStr(_file, axType, _sysUnit, false));
                            }

                            // One tab per display axis, matching the one title per axis in
                            // CreateHead.
                            strbulider.Append("\t");
                        }

                        // The aux, bus and DF columns below seek the shared reader to other
                        // groups, so the current primary record is first copied into lastFile to
                        // keep it as the previous record for the next row.
                        _file.Clone(lastFile);
                        // Aux columns follow the same list order and the same two category checks
                        // as CreateHead's detail branch.
                        foreach (AuxDataTypeWithFlag item in _listAuxDataType)
                        {
                            AuxDataType.DataType curveutype = AuxDataType.TypeToDataType(item.AuxDataTypee);
                            if (curveutype != AuxDataType.DataType.None)
                            {
                                if (CustomReport.ListAuxDataType.Contains(curveutype))
                                {
                                    double auxValue = 0;
                                    // Types strictly between NewStart and End are read from the
                                    // primary record through GetAuxData9s; every other type is
                                    // read by seeking to the item's own aux key at the same record
                                    // index.
                                    if (item.AuxDataTypee > AuxDataType.type.NewStart && item.AuxDataTypee < AuxDataType.type.End)
                                    {
                                        _file.Seek(0, i);
                                        // When the record cannot be read, only a tab is written
                                        // and the step's own trailing tab is skipped, so the row
                                        // keeps the same number of columns as the header.
                                        if (!_file.IsOK())
                                        {
                                            strbulider.Append("\t");
                                            continue;
                                        }
                                        // The axis is picked from the aux type and the item's
                                        // AuxKey as an int, and read from the primary record at
                                        // index i.
                                        auxValue = _file.GetAuxData9s(AuxDataType.TypeToAxisType9(item.AuxDataTypee, (int)item.AuxKey));
                                        Unit.type uType = AuxDataType.UnitType(item.AuxDataTypee);
                                        // These values use a fixed range of 1000 rather than the
                                        // record's range.
                                        strbulider.Append(_sysUnit.ToDisplayValueStr(auxValue, uType, 1000, true, 0));
                                    }
                                    else
                                    {
                                        // The reader moves to the item's own aux group at the same
                                        // record index as the primary row.
                                        _file.Seek(item.AuxKey, i);
                                        if (!_file.IsOK())
                                        {
                                            strbulider.Append("\t");
                                            continue;
                                        }
                                        // An aux record with a zero range keeps the range already
                                        // taken from the primary record or the channel.
                                        if (!BTS.IsZero(_file.CurStepRangeF()))
                                        {
                                            // The new range stays in effect for later aux columns
                                            // in this row. The next row takes its range from its
                                            // own primary record again.
                                            fRange = _file.CurStepRangeF();
                                        }
                                        // The value is read from the aux record by aux type and
                                        // NDC data type, and converted with that type's unit.
                                        auxValue = Nda.Curve.GetAuxValue(_file, item.AuxDataTypee,  item.NdcDataType);

                                        Unit.type uType = AuxDataType.UnitType(item.AuxDataTypee);
                                        strbulider.Append(_sysUnit.ToDisplayValueStr(auxValue, uType, fRange, true, 0));
                                    }
                                    strbulider.Append("\t");
                                }
                            }
                        }
                        if (_file is NdcFile)
                        {
                            NdcFile ndc = _file as NdcFile;
                            if (Grouping.GetAllDbcReadCount(ndc.ListDbc) > 0 && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.MSG))
                            {
                                foreach (var item in ndc.GetAllDbc())
                                {
                                    // Each bus signal, SMBus value and custom variable lives under
                                    // its own aux key, so the reader is moved to that key at
                                    // record i before its value is read.
                                    _file.Seek(AuxKey.GetDBCKey((int)item.Item3.AuxID), i);
                                    // Each signal value is read after the seek and written with
                                    // ToString, with no unit conversion.
                                    strbulider.Append(ndc.DbcValue(item.Item3).ToString());
                                    strbulider.Append("\t");
                                }
                            }
                            if (ndc.Smbus != null && ndc.Smbus.GetReadCount() > 0 && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.BitRegister))
                            {
                                foreach (var item in ndc.GetAllSmbus())
                                {
                                    _file.Seek(Ndc.AuxKey.GetDBCKey((int)item.Item3.AuxID), i);
                                    // Numeric SMBus values are written the same way as bus
                                    // signals, one seek per entry.
                                    strbulider.Append(ndc.SmbusValue(item.Item3).ToString());
                                    strbulider.Append("\t");
                                }
                                foreach (var item in (_file as NdcFile).GetAllSmbusString())
                                {
                                    // String SMBus values are taken from the item itself, with no
                                    // seek before them.
                                    strbulider.Append(item.StringData);
                                    strbulider.Append("\t");
                                }
                            }
                            if (ndc.CusVarGroup != null && ndc.CusVarGroup.ListCusGroup.Count > 0 && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.CustomVar))
                            {
                                foreach (var item in ndc.GetAllCustomVar())
                                {
                                    _file.Seek(Ndc.AuxKey.GetDBCKey((int)item.Item3.AuxID), i);
                                    // Custom variables are written one per column after their own
                                    // seek, in the order returned by GetAllCustomVar.
                                    strbulider.Append(ndc.CustomVarValue(item.Item3).ToString());
                                    strbulider.Append("\t");
                                }
                            }

                        }
                        // This is the same DF condition as in the header, so the DF columns appear
                        // in both or in neither.
                        if (CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.DF) && _file != null && _file.Is9s())
                        {
                            foreach (var item in _file.GetDfParam9s())
                            {
                                // DF values belong to the primary record, so the reader is sent
                                // back to aux key 0 at record i before each value is read.
                                _file.Seek(0, i);
                                // Item1 selects which DF parameter's value text is read from the
                                // current primary record.
                                strbulider.Append(_file.GetDfParamValueStr(item.Item1));
                                strbulider.Append("\t");
                            }
                        }
                        // Rows end with CRLF while header lines end with a bare LF.
                        strbulider.Append("\r\n");
                        // Same 100 KB chunking as the cycle and step writers, with the builder
                        // reused after each write.
                        if (strbulider.Length >= 1024 * 100)
                        {
                            _fileWrite.Write(strbulider);
                            strbulider.Clear();
                        }
                        // Progress follows the record index against the full record count,
                        // including records that were skipped.
                        _currProgress.UpdateProgress((int)i, _file.DataCount());
                    }
                }
            }
            if (strbulider.Length > 0)
            {
                // Unlike the cycle and step writers, any leftover text is written here, even if it
                // holds only line breaks.
                _fileWrite.Write(strbulider);
            }
        }


    }
}
