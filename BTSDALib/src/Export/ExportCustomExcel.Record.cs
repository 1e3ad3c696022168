/*
 * Streams the detail-record sheet of a custom Excel export: a title row, an optional unit row, and
 * one data row for each accepted record in this workbook's slice of the file. OnWriteDetailData
 * runs as the sheet-writing callback. It writes through _btsExcel into the event's stream and
 * moves a cursor over _file with Seek, where key 0 addresses the main record and other keys
 * address auxiliary channels. The column layout comes from CustomReport.ListDetailDisplay and the
 * start mode. When ExportMainAuxMerge is set, it also depends on the auxiliary channel list and on
 * the DBC, SMBus, custom-variable and DF parameter flags. Title, unit and data rows repeat the
 * same filters in the same order so their columns line up, and the sheet is flushed once the
 * stream grows past 10 MiB.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using Common;
using Common.Nda;
using static Common.Nda.Curve;
using NPOI.OpenXmlFormats.Spreadsheet;
using CT_SheetData = NPOIStream.CT_SheetData;
using static NPOIStream.CT_SheetData;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Common.Ndc;

namespace BTSDALib.Export
{
    public partial class ExportCustomExcel : ExportCustomBase
    {
        /// <summary>
        /// Writes the whole detail sheet in one pass. startRow and startCol are running cursors
        /// shared by every block below, so a column added or skipped in one row kind must be
        /// matched in the others. DetailDataStartRow is treated as one-based: subtracting 1 gives
        /// the zero-based title row, so a setting of 3 puts the titles on row 2.
        /// </summary>
        private void OnWriteDetailData(CT_SheetData.EventWriteSheet e)
        {
            var swOutput = e.stream;

            // Scratch cell reused for every write. It is also handed to the OnWriteData* helpers,
            // so its contents after a helper call are not meaningful to the code here.
            CT_Cell cellValue = new CT_Cell();
            var startRow = CustomReport.DetailDataStartRow - 1;
            // Each row is opened with AddRowHead and closed with AddRowTail, and every AddCell in
            // between targets that row.
            _btsExcel.AddRowHead(swOutput, startRow);

            var startCol = 0;
            foreach (var axisType in this.CustomReport.ListDetailDisplay)
            {
                // In LiBMS mode a Volt or TimeAbsolute entry does not get a single title. It
                // expands into one column per auxiliary channel whose data type is Electric (for
                // Volt) or StepTime (for TimeAbsolute). In other modes these entries fall through
                // to the single-title path below.
                if (axisType == AxisType.Volt || axisType == AxisType.TimeAbsolute)
                {
                    if (_startMode == Common.SystemSet.StartMode.LiBMS)
                    {
                        for (int i = 0; i < _listAuxDataType.Count; i++)
                        {
                            var nda = this._listAuxDataType[i];
                            var auxDataType = (Common.AuxDataType.DataType) Common.AuxDataType.TypeToDataType(nda.AuxDataTypee);
                            if (axisType == AxisType.Volt)
                            {
                                if (auxDataType != Common.AuxDataType.DataType.Electric)
                                {
                                    continue;
                                }
                            }
                            else if (axisType == AxisType.TimeAbsolute)
                            {
                                if (auxDataType != Common.AuxDataType.DataType.StepTime)
                                {
                                    continue;
                                }
                            }
                            // The title comes from the channel's own text. The unit is appended in
                            // brackets only when units are shown in the table and configured to
                            // sit in the title; otherwise the separate unit row carries it. For
                            // example, text T with unit V gives "T(V)".
                            var auxStr = Common.AuxDataType.Text(nda, true);
                            var auxUnit = Common.AuxDataType.UnitType(nda.AuxDataTypee);
                            if (auxUnit != Common.Unit.type.NOT &&  CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                            {
                                auxStr += "(" + _sysUnit.GetUnitStr(auxUnit) + ")";
                            }
                            cellValue = _btsExcel.GetCellValue(auxStr);
                            _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, _btsExcel.StyleStrMiddle);
                        }

                        // Skips the single-title path. This entry has already produced its
                        // columns, which may be none if no channel matched.
                        continue;
                    }
                }


                // Every other entry gets exactly one column, titled through GetTitle from
                // DicDetailDisplayTitle.
                var titleStr = GetTitle(axisType, CustomReport.DicDetailDisplayTitle);
                cellValue = _btsExcel.GetCellValue(titleStr);
                _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, _btsExcel.StyleStrMiddle);
            }

            // Hold the last values written for the VPTRendV1 and VPTRendV2 columns. They are
            // declared outside the row loop, so VPTRendMax and VPTRendMin see this row's values
            // only if they come after V1 and V2 in ListDetailDisplay; otherwise they see the
            // previous row's values, or 0 on the first row.
            var volMain = 0.0;
            var volAux = 0.0;
            // Distinct difference types, in order of first sight among the written aux channels.
            // The same list drives the diff title, unit and data columns.
            var listAuxDiffType = new List<Common.AuxDataType.type>();
            //参数表辅助通道最大最小差值缓存
            var listAuxDiffInfo = new Dictionary<Common.AuxDataType.type, List<double>>();
            // These flags are set while the title row is built and read again for the unit and
            // data rows. They stay false unless ExportMainAuxMerge is on, so the DBC, SMBus,
            // custom-variable and DF parameter groups only exist in merged exports.
            var enableDbcWriteExcel = false;
            var enableSmbusWriteExcel = false;
            var enableSmbusCusWriteExcel = false;
            var enableDfParamWriteExcel9s = false;

            // Fixed header labels, used only in UniversalTester mode. A label is picked by the
            // channel's position in _listAuxDataType, not by its type.
            var listMainAux = new List<string>() { "V1(mV)", "T1(℃)", "FT1(℃)", "FT2(℃)", "FP1(kg)", "P1(kPa)" };
            // Merged export: aux channel columns follow the main columns in the same row instead
            // of going elsewhere.
            if (this.ExportMainAuxMerge)
            {
                for (var i = 0; i < this._listAuxDataType.Count; i++)
                {
                    var nda = this._listAuxDataType[i];
                    var auxDataType = (Common.AuxDataType.DataType)Common.AuxDataType.TypeToDataType(nda.AuxDataTypee);
                    // A channel is skipped when its data type maps to Null or when the report did
                    // not select that data type. The unit and data rows repeat exactly these two
                    // checks, which keeps the columns aligned.
                    if (auxDataType == Common.AuxDataType.DataType.Null)
                    {
                        continue;
                    }
                    if (!this.CustomReport.ListAuxDataType.Contains(auxDataType))
                    {
                        continue;
                    }

                    string auxStr;
                    if (this._startMode == Common.SystemSet.StartMode.UniversalTester)
                    {
                        // Position i counts every channel, including skipped ones, so a skipped
                        // channel still uses up its label. From the seventh channel on, the header
                        // is empty. For example, if channel 0 is skipped, channel 1 gets the
                        // second label.
                        if (i < listMainAux.Count)
                        {
                            auxStr = listMainAux[i];
                        }
                        else
                        {
                            auxStr = "";
                        }
                    }
                    else
                    {
                        // Outside UniversalTester mode the header follows the same text-plus-unit
                        // rule as the LiBMS titles.
                        auxStr = Common.AuxDataType.Text(nda, true);
                        var auxUnit = Common.AuxDataType.UnitType(nda.AuxDataTypee);
                        if (auxUnit != Common.Unit.type.NOT && CustomReport.UnitInTable &&
                            CustomReport.UnitAppendTitle)
                        {
                            auxStr += "(" + _sysUnit.GetUnitStr(auxUnit) + ")";
                        }
                    }
                    cellValue = _btsExcel.GetCellValue(auxStr);
                    _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, _btsExcel.StyleStrMiddle);
                    //参数表配置辅助通道最大最小差值
                    var auxDiffType = Common.AuxDataType.DataTypeToAuxDiffType(auxDataType);
                    if (auxDiffType == Common.AuxDataType.type.Null)
                    {
                        continue;
                    }
                    if (!listAuxDiffType.Contains(auxDiffType))
                    {
                        listAuxDiffType.Add(auxDiffType);
                    }
                }

                // The collected list is passed to GetAllAuxMaxMinDiffType9 before any diff column
                // is titled. The unit and data rows walk this same list later, so its order after
                // this call fixes the diff column order.
                GetAllAuxMaxMinDiffType9(listAuxDiffType);
                foreach (var diffType in listAuxDiffType)
                {
                    // Diff types are filtered again by their own data type, with the same Null and
                    // report-selection checks used for channels.
                    if (Common.AuxDataType.TypeToDataType(diffType) == Common.AuxDataType.DataType.Null)
                    {
                        continue;
                    }

                    if (!this.CustomReport.ListAuxDataType.Contains(Common.AuxDataType.TypeToDataType(diffType)))
                    {
                        continue;
                    }

                    // Diff titles use the diff type's own text, and the unit goes into the title
                    // under the same condition as above.
                    var title = Common.AuxDataType.Text(diffType);
                    var auxUnit = Common.AuxDataType.UnitType(diffType);
                    if (auxUnit != Common.Unit.type.NOT && CustomReport.UnitInTable &&
                        CustomReport.UnitAppendTitle)
                    {
                        title += "(" + _sysUnit.GetUnitStr(auxUnit) + ")";
                    }
                    cellValue = _btsExcel.GetCellValue(title);
                    _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, _btsExcel.StyleStrMiddle);
                    // Only diff types that get a title column get a value bucket. The data rows
                    // empty and refill these buckets for each record.
                    listAuxDiffInfo[diffType] = new List<double>();
                }

                // The NDC column groups are enabled only when the file actually has DBC reads,
                // SMBus reads or custom variable groups. Each group is written only if the report
                // also selected the matching data type.
                if (this._file is NdcFile)
                {
                    var ndcFile = this._file as NdcFile;
                    if (Grouping.GetAllDbcReadCount(ndcFile.ListDbc) > 0)
                    {
                        enableDbcWriteExcel = true;
                    }
                    if (ndcFile.Smbus != null && ndcFile.Smbus.GetReadCount() > 0)
                    {
                        enableSmbusWriteExcel = true;
                    }
                    if (ndcFile.CusVarGroup != null && ndcFile.CusVarGroup.ListCusGroup.Count > 0)
                    {
                        enableSmbusCusWriteExcel = true;
                    }

                    if (enableDbcWriteExcel && CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.DbcValue))
                    {
                        // The helpers take startCol by ref and advance it past the columns they
                        // write, so later groups continue from the right position.
                        OnWriteDataDbcName(swOutput, cellValue, startRow, ref startCol);
                    }

                    if (enableSmbusWriteExcel && CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.SMBus))
                    {
                        OnWriteDataSmbusName(swOutput, cellValue, startRow, ref startCol);
                    }

                    if (enableSmbusCusWriteExcel && CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.CustomVar))
                    {
                        OnWriteDataCustomVarName(swOutput, cellValue, startRow, ref startCol);
                    }
                }

                // For 9s files the DF parameter group is enabled when GetDfParam9s returns a
                // non-null, non-empty set. Its title is written only if the report also selected
                // DF_Param.
                if (this._file != null && this._file.Is9s())
                {
                    //9500通道表
                    var param = this._file.GetDfParam9s();
                    if (param != null && param.Count > 0)
                    {
                        enableDfParamWriteExcel9s = true;
                    }
                    if (enableDfParamWriteExcel9s && CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.DF_Param))
                    {
                        OnWriteDataDfParamName(swOutput, cellValue, startRow, ref startCol);
                    }
                }
            }
            // Closes the title row. Data rows start at the next row index, or one later when a
            // unit row is written.
            _btsExcel.AddRowTail(swOutput);

            //单位写在记录行
            if (this.CustomReport.UnitInTable && !this.CustomReport.UnitAppendTitle)
            {
                // The separate unit row exists only when units are shown in the table but not
                // appended to titles. It shifts every data row down by one.
                startRow += 1;
                _btsExcel.AddRowHead(swOutput, startRow);
                startCol = 0;
                // Replays the title loop column for column, writing unit text right-aligned
                // instead of titles. Any change to the title layout must be mirrored here, or the
                // units drift under the wrong headers.
                foreach (var axisType in this.CustomReport.ListDetailDisplay)
                {
                    if (axisType == AxisType.Volt || axisType == AxisType.TimeAbsolute)
                    {
                        if (_startMode == Common.SystemSet.StartMode.LiBMS)
                        {
                            foreach (var nda in this._listAuxDataType)
                            {
                                var auxDataType = (Common.AuxDataType.DataType) Common.AuxDataType.TypeToDataType(nda.AuxDataTypee);
                                if (axisType == AxisType.Volt)
                                {
                                    if (auxDataType != Common.AuxDataType.DataType.Electric)
                                    {
                                        continue;
                                    }
                                }
                                else if (axisType == AxisType.TimeAbsolute)
                                {
                                    if (auxDataType != Common.AuxDataType.DataType.StepTime)
                                    {
                                        continue;
                                    }
                                }

                                // A channel whose unit type is NOT still takes a column, holding
                                // an empty string, so later units stay aligned.
                                var auxStr = "";
                                var auxUnit = Common.AuxDataType.UnitType(nda.AuxDataTypee);
                                if (auxUnit != Common.Unit.type.NOT)
                                {
                                    auxStr += _sysUnit.GetUnitStr(auxUnit);
                                }

                                cellValue = _btsExcel.GetCellValue(auxStr);
                                _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, _btsExcel.StyleStrRight);
                            }

                            continue;
                        }
                    }

                    // Ordinary columns take their unit text from GetUnit for the axis type.
                    var unitStr = GetUnit(axisType, true);
                    cellValue = _btsExcel.GetCellValue(unitStr);
                    _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, _btsExcel.StyleStrRight);
                }
                // Merged aux units repeat the title block's filters in the same order: channels
                // first, then diff types, then the NDC groups and the 9s DF parameter group.
                if (this.ExportMainAuxMerge)
                {
                    foreach (var nda in this._listAuxDataType)
                    {
                        var auxDataType = (Common.AuxDataType.DataType) Common.AuxDataType.TypeToDataType(nda.AuxDataTypee);
                        if (auxDataType == Common.AuxDataType.DataType.Null)
                        {
                            continue;
                        }

                        if (!this.CustomReport.ListAuxDataType.Contains(auxDataType))
                        {
                            //只在不导出辅助数据时
                            continue;
                        }
                        var auxStr = "";
                        var auxUnit = Common.AuxDataType.UnitType(nda.AuxDataTypee);
                        if (auxUnit != Common.Unit.type.NOT)
                        {
                            auxStr += _sysUnit.GetUnitStr(auxUnit);
                        }
                        cellValue = _btsExcel.GetCellValue(auxStr);
                        _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, _btsExcel.StyleStrRight);
                    }

                    // Diff units follow the diff titles in the same list order and apply the same
                    // filters.
                    foreach (var diffType in listAuxDiffType)
                    {
                        var type = Common.AuxDataType.TypeToDataType(diffType);
                        if (type == Common.AuxDataType.DataType.Null)
                        {
                            continue;
                        }

                        if (!this.CustomReport.ListAuxDataType.Contains(type))
                        {
                            //只在不导出辅助数据时
                            continue;
                        }
                        var auxStr = "";
                        var auxUnit = Common.AuxDataType.UnitType(diffType);
                        if (auxUnit != Common.Unit.type.NOT)
                        {
                            auxStr += _sysUnit.GetUnitStr(auxUnit);
                        }
                        cellValue = _btsExcel.GetCellValue(auxStr);
                        _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, _btsExcel.StyleStrRight);
                    }

                    // The extra-group units reuse the flags fixed while the titles were written.
                    if (this._file is NdcFile)
                    {
                        if (enableDbcWriteExcel && CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.DbcValue))
                        {
                            OnWriteDataDbcUnit(swOutput, cellValue, startRow, ref startCol);
                        }

                        if (enableSmbusWriteExcel && CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.SMBus))
                        {
                            OnWriteDataSmbusUnit(swOutput, cellValue, startRow, ref startCol);
                        }

                        if (enableSmbusCusWriteExcel && CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.CustomVar))
                        {
                            OnWriteDataCustomVarUnit(swOutput, cellValue, startRow, ref startCol);
                        }
                    }

                    if (this._file != null && this._file.Is9s())
                    {
                        if (enableDfParamWriteExcel9s && CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.DF_Param))
                        {
                            OnWriteDataDfParamUnit(swOutput, cellValue, startRow, ref startCol);
                        }
                    }
                }
                _btsExcel.AddRowTail(swOutput);
            }

            // Each workbook holds at most ExcelMaxRow records, and workbook n covers records from
            // n*ExcelMaxRow up to the start of the next slice. For example, with ExcelMaxRow
            // 1,000,000 and _workBookIndex 2, i0 is 2,000,000 and i2 is 3,000,000.
            var index = (uint)(_workBookIndex * this._sysDA.ExcelMaxRow);
            var i0 = index;
            var i2 = i0 + (uint)this._sysDA.ExcelMaxRow;
            // When the slice would run past the data, the end is trimmed to the remainder. For
            // example, DataCount 2,400,000 gives i2 = 2,000,000 + 400,000 = 2,400,000.
            if (i2 > this._file.DataCount())
            {
                i2 = i0 + this._file.DataCount() % (uint)this._sysDA.ExcelMaxRow;
            } //最后一个

            // Out-values for EnableRecord, which decides for each record whether it becomes a row.
            var newSeqID = 0;
            var newAuxKey = 0;
            // Snapshot of the file that is passed to GetDQDV as the second record, next to the
            // current one, for the Ws and WsStep columns.
            IBTSFile oldFile = null;
            // Positions the main cursor (key 0) at i0 - 1 before the loop. Slices starting at 0 or
            // 1 position at 1 instead. The loop itself seeks i0 + 1 to read record i0.
            if (i0 > 1)
            {
                this._file.Seek(0, i0 - 1);
            }
            else
            {
                this._file.Seek(0, 1);
            }
            //每次创建太多，需要记录下保持
            var styleCache = new Dictionary<AxisType, uint>();
            // First channel of the test. It supplies a fallback step range for records that report
            // zero.
            var firstChl = this._testInfo.GetChl();

            // One pass per record of the slice. i0 is the zero-based record index, and the file is
            // read at position i0 + 1.
            for (; i0 < i2; i0++)
            {
                // The first pass creates the snapshot. After that it is refreshed here only when
                // the main record's sequence ID has changed, and once more at the end of every
                // written row.
                if (oldFile == null)
                {
                    oldFile = this._file.Clone();
                }
                else
                {
                    if (oldFile.SeqID() != this._file.SeqID()
                        && this._file.CurrAuxKey() == 0)
                        //辅助通道不能做这个判断，这个判断目的是当步序变化时，重新读取，让找到前一步的数据，避免退出前一步
                    {
                        this._file.Clone(oldFile);
                    }
                }

                // Moves to the current record on the main channel. Every aux read below seeks away
                // from it and must seek back to key 0 before main values are read again.
                this._file.Seek(0, i0 + 1);
                // Records the file cannot read, or that EnableRecord rejects, produce no row.
                // startRow only advances for written rows.
                if (this._file.IsOK() && EnableRecord(ref newSeqID, ref newAuxKey))
                {
                    _btsExcel.AddRowHead(swOutput, ++startRow);
                    startCol = 0;
                    // The step range feeds style and decimal selection for the row. Aux columns
                    // below may replace it with their own non-zero range, and that replacement
                    // carries into the later columns of the same row.
                    var stepRange = this._file.CurStepRangeF();
                    // A zero step range on the record falls back to the first channel's
                    // ChgParalRange when the test has a channel.
                    if (BTS.IsZero(stepRange) && firstChl != null)
                    {
                        stepRange = firstChl.ChgParalRange;
                    }

                    foreach (var axisType in this.CustomReport.ListDetailDisplay)
                    {
                        // Unit index for this axis under the current rate type. A value of 0 or
                        // below means there is no unit.
                        var unitIndex = this._sysUnit.GetUnitIndex(Curve.UnitType(axisType, this._rateType)); //当前数值单位index
                        var auStyle = 0U;
                        // Styles are built once per axis type, using the step range of the first
                        // written row, and reused for all later rows even if the step range
                        // changes.
                        if (styleCache.ContainsKey(axisType))
                        {
                            auStyle = styleCache[axisType];
                        }
                        else
                        {
                            auStyle = _btsExcel.GetStyle(_sysUnit, unitIndex, stepRange);
                            styleCache[axisType] = auStyle;
                        }
                        // With no unit, the cached style is dropped. The shared check near the end
                        // then uses the cell's own style.
                        if (unitIndex <= 0)
                        {
                            auStyle = 0;
                        }

                        // Decimal count as text. When the unit yields none, the numeric precision
                        // from Common.Unit.GetRadio is used; with unitIndex 0 or below pointStr
                        // can stay empty.
                        var pointStr = _sysUnit.GetRadioStr(unitIndex, stepRange);
                        if (string.IsNullOrWhiteSpace(pointStr) && unitIndex > 0)
                        {
                            pointStr = "" + Common.Unit.GetRadio(unitIndex, stepRange);
                        }

                        if (axisType == AxisType.Step)
                        {
                            // The Step column shows the step type's text, not a number.
                            var strTp = StepTypeText((Common.StepType.type)this._file.StepType());
                            cellValue = _btsExcel.GetCellValue(strTp);
                        }
                        else if (axisType == AxisType.StepJumpTag)
                        {
                            // Jump tag: 0 for the first record and for a step's start sequence, 1
                            // for the step's end sequence, and empty for records in between. A
                            // step whose start and end sequence are the same gets 0, because that
                            // check comes first.
                            if (i0 == 0)
                            {
                                cellValue = _btsExcel.GetCellValue(0);
                            }
                            else
                            {
                                var stepParam = LookForStep(this._file.SeqID());
                                if (stepParam != null && stepParam.StartSeqID == this._file.SeqID())
                                {
                                    cellValue = _btsExcel.GetCellValue(0);
                                }
                                else if (stepParam != null && stepParam.EndSeqID == this._file.SeqID())
                                {
                                    cellValue = _btsExcel.GetCellValue(1);
                                }
                                else
                                {
                                    cellValue = _btsExcel.GetCellValue("");
                                }
                            }
                        }
                        else if (axisType == AxisType.SysTime)
                        {
                            // System time is written as absolute time text and always uses the
                            // detail date-time style, overriding the cached style.
                            var sTimeStr = _sysUnit.ToAbsTimeStr(this._file.ATime());
                            cellValue = _btsExcel.GetCellValue(sTimeStr);
                            auStyle = this._styleDetailDateTime;
                        }
                        else if (axisType == AxisType.CapAccu)
                        {
                            // Accumulated capacity in mAh. With accumulation enabled, charge and
                            // discharge steps add the capacity carried from earlier steps
                            // (LastStepCap), while other step types show the file's own value. For
                            // example, 120 mAh in this step plus 300 mAh carried gives 420 before
                            // rate conversion.
                            double value9sCapAccu = 0;
                            if (this._sysDA.EnableCapAccumulation)
                            {
                                value9sCapAccu = Curve.ToDisplayValue(_file, AxisType.TestCap, Common.Unit.UnitIndex.MAH);
                                //accumulation
                                if (StepType.IsCharge((StepType.type) this._file.StepType()) ||
                                    StepType.IsDisCharge((StepType.type) this._file.StepType()))
                                {
                                    StepParam stepParam = LookForStep(this._file.SeqID());
                                    if (stepParam != null)
                                    {
                                        value9sCapAccu += SystemUnit.ToDisplayValue(stepParam.LastStepCap, Common.Unit.UnitIndex.MAH);
                                    }
                                }
                            }
                            else
                            {
                                value9sCapAccu = Curve.ToDisplayValue(_file, AxisType.TestCap, Common.Unit.UnitIndex.MAH);
                            }

                            // 9s files always write 0 here. Other files pass through Curve.GetRate
                            // with the test's NDAX config and step list.
                            if (this._file != null && this._file.Is9s())
                            {
                                value9sCapAccu = 0;
                            }
                            else
                            {
                                value9sCapAccu = Curve.GetRate(value9sCapAccu, _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true);
                            }
                            value9sCapAccu = _btsExcel.SetPointCount(value9sCapAccu, pointStr);

                            cellValue = _btsExcel.GetCellValue(value9sCapAccu);
                        }
                        else if (axisType == AxisType.CCap)
                        {
                            // The charge/discharge capacity and energy columns share one pattern:
                            // 0 for 9s files, otherwise the file value through Curve.GetRate, then
                            // rounding to pointStr decimals. The last GetRate argument is true for
                            // capacities and false for energies.
                            double value9s = 0;
                            if (this._file != null && this._file.Is9s())
                            {
                                value9s = 0;
                            }
                            else
                            {
                                value9s = Curve.GetRate(this._file.CCap(_sysUnit), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true);
                            }
                            value9s = _btsExcel.SetPointCount(value9s, pointStr);
                            cellValue = _btsExcel.GetCellValue(value9s);
                        }
                        else if (axisType == AxisType.DCap)
                        {
                            double value9s = 0;
                            if (this._file != null && this._file.Is9s())
                            {
                                value9s = 0;
                            }
                            else
                            {
                                value9s = Curve.GetRate(this._file.DCap(_sysUnit), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true);
                            }
                            value9s = _btsExcel.SetPointCount(value9s, pointStr);
                            cellValue = _btsExcel.GetCellValue(value9s);
                        }
                        else if (axisType == AxisType.Eng)
                        {
                            double value9s = 0;
                            if (this._file != null && this._file.Is9s())
                            {
                                value9s = 0;
                            }
                            else
                            {
                                value9s = Curve.GetRate(this._file.Eng(_sysUnit), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false);
                            }
                            value9s = _btsExcel.SetPointCount(value9s, pointStr);
                            cellValue = _btsExcel.GetCellValue(value9s);
                        }
                        else if (axisType == AxisType.CEng)
                        {
                            double value9s = 0;
                            if (this._file != null && this._file.Is9s())
                            {
                                value9s = 0;
                            }
                            else
                            {
                                value9s = Curve.GetRate(this._file.CEng(_sysUnit), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false);
                            }
                            value9s = _btsExcel.SetPointCount(value9s, pointStr);
                            cellValue = _btsExcel.GetCellValue(value9s);
                        }
                        else if (axisType == AxisType.DEng)
                        {
                            double value9s = 0;
                            if (this._file != null && this._file.Is9s())
                            {
                                value9s = 0;
                            }
                            else
                            {
                                value9s = Curve.GetRate(this._file.DEng(_sysUnit), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false);
                            }
                            value9s = _btsExcel.SetPointCount(value9s, pointStr);
                            cellValue = _btsExcel.GetCellValue(value9s);
                        }
                        else if (axisType == AxisType.Ws)
                        {
                            // Ws uses GetDQDV between the current record and the oldFile snapshot,
                            // with no step list. It is always rounded to 4 decimals, whatever the
                            // unit says.
                            var value = Curve.GetDQDV(this._file, oldFile, this._testInfo.GetNdaxConfig(), null);
                            pointStr = "4";
                            value = _btsExcel.SetPointCount(value, pointStr);
                            cellValue = _btsExcel.GetCellValue(value);
                        }
                        else if (axisType == AxisType.WsStep)
                        {
                            // WsStep passes the test's step list to GetDQDV, writes 0 for 9s
                            // files, and is also fixed at 4 decimals.
                            double value9s = 0;
                            if (this._file != null && this._file.Is9s())
                            {
                                value9s = 0;
                            }
                            else
                            {
                                value9s = Curve.GetDQDV(this._file, oldFile, this._testInfo.GetNdaxConfig(), this._testInfo.GetStep());
                            }
                            pointStr = "4";
                            value9s = _btsExcel.SetPointCount(value9s, pointStr);
                            cellValue = _btsExcel.GetCellValue(value9s);
                        }
                        else if (axisType == AxisType.R)
                        {
                            // Contact resistance is converted with the R unit type directly rather
                            // than through unitIndex, and is 0 for 9s files.
                            double value9s = 0;
                            if (this._file != null && this._file.Is9s())
                            {
                                value9s = 0;
                            }
                            else
                            {
                                value9s = Curve.GetContactIR(this._file);
                            }
                            value9s = _sysUnit.ToDisplayValue(value9s, Common.Unit.type.R);
                            value9s = _btsExcel.SetPointCount(value9s, pointStr);
                            cellValue = _btsExcel.GetCellValue(value9s);

                        }
                        else if (axisType == AxisType.CycleIndex)
                        {
                            // Cycle number of the cycle that contains this sequence ID.
                            var cycleParam = LookForCycle(this._file.SeqID());
                            if (cycleParam != null)
                            {
                                cellValue = _btsExcel.GetCellValue(cycleParam.CycleID);
                            }
                        }
                        else if (axisType == AxisType.DIODE_JUDGE)
                        {
                            // Bit 0 of IR() gives the judge state: clear reads close, set reads
                            // Open. For example, IR() 17 has bit 0 set, so the cell reads Open.
                            String strValue;
                            if (((this._file.IR()) & 1) == 0)
                            {
                                strValue = Common.Resource.Resource.close;
                            }
                            else
                            {
                                strValue = Common.Resource.Resource.Open;
                            }
                            cellValue = _btsExcel.GetCellValue(strValue);
                        }
                        else if (axisType == AxisType.DIODE_POLARITY)
                        {
                            String strValue;
                            // Bit 4 (value 16) of IR() gives the polarity: clear is positive, set
                            // is negative. For example, IR() 17 has bit 4 set, so the cell reads
                            // negative.
                            if (((this._file.IR()) & (1 << 4)) == 0)
                            {
                                strValue = Common.Resource.Resource.positive;
                            }
                            else
                            {
                                strValue = Common.Resource.Resource.negative;
                            }

                            cellValue = _btsExcel.GetCellValue(strValue);
                        }
                        else if (axisType == AxisType.TestCap)
                        {
                            // With accumulation, test capacity adds LastStepCap only on charge and
                            // discharge steps, so other step kinds show the file's own value. For
                            // example, 50 in this step plus 200 carried shows 250.
                            double testCap = 0;
                            if (_sysDA.EnableCapAccumulation)
                            {
                                testCap = Curve.ToDisplayValue(_file, axisType, _sysUnit);
                                //只有充放电 累加 后面步次初始 0
                                if (StepType.IsCharge((StepType.type) this._file.StepType()) ||
                                    StepType.IsDisCharge((StepType.type) this._file.StepType()))
                                {
                                    StepParam stepParam = LookForStep(this._file.SeqID());
                                    if (stepParam != null)
                                    {
                                        testCap += _sysUnit.ToDisplayCap(stepParam.LastStepCap);
                                    }
                                }

                                testCap = _btsExcel.SetPointCount(testCap, pointStr);
                                cellValue = _btsExcel.GetCellValue(testCap);
                            }
                            else
                                testCap = Curve.ToDisplayValue(_file, axisType, _sysUnit);

                            // Both branches end by rounding to pointStr decimals and storing the
                            // value in the cell.
                            testCap = _btsExcel.SetPointCount(testCap, pointStr);
                            cellValue = _btsExcel.GetCellValue(testCap);

                        }
                        //测试时间，工步时间
                        else if (axisType == AxisType.TestTime || axisType == AxisType.StepTime || axisType == AxisType.Time)
                        {
                            //时间类型
                            ulong timeVal;

                            // Test time. 9s files read TotalTime unless IsDisplaySignelStepTime is
                            // set. Other files read TestTime and, unless that option is set, add
                            // LastStepTotalTime from earlier steps. For example, TestTime 5000
                            // plus 12000 carried gives 17000 raw.
                            if (axisType == AxisType.TestTime || axisType == AxisType.Time)
                            {

                                if (this._file.Is9s())
                                {
                                    if (!this._sysDA.IsDisplaySignelStepTime)
                                    {
                                        //配置向下兼容
                                        timeVal = this._file.TotalTime();
                                    }
                                    else
                                    {
                                        timeVal = this._file.TestTime();
                                    }
                                }
                                else
                                {
                                    timeVal = this._file.TestTime();
                                    if (!this._sysDA.IsDisplaySignelStepTime)
                                    {
                                        var stepParam = LookForStep(this._file.SeqID());
                                        if (stepParam != null)
                                        {
                                            timeVal += (ulong) stepParam.LastStepTotalTime;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Step time column: 9s files use TotalTime, and other files always
                                // add the carried LastStepTotalTime to TestTime.
                                if (this._file.Is9s())
                                    timeVal = this._file.TotalTime();
                                else
                                {
                                    timeVal = this._file.TestTime();
                                    var stepParam = LookForStep(this._file.SeqID());
                                    if (stepParam != null)
                                    {
                                        timeVal += (ulong) stepParam.LastStepTotalTime;
                                    }
                                }
                            }

                            // In seconds or h:min:s, milliseconds or h:min:s.ms the time is written
                            // as text with a time style. Any other unit writes a plain number
                            // converted from the raw time.
                            if (unitIndex == Common.Unit.UnitIndex.S || unitIndex == Common.Unit.UnitIndex.HHMMSS)
                            {
                                auStyle = this._styleDetailTime;
                                var timeText = SystemUnit.ToDisplayValueStr(timeVal, unitIndex, stepRange);
                                cellValue = _btsExcel.GetCellValue(timeText);
                            }
                            else if (unitIndex == Common.Unit.UnitIndex.MS || unitIndex == Common.Unit.UnitIndex.HHMMSS_2)
                            {
                                auStyle = this._styleDetailTimeMs;
                                var timeText = SystemUnit.ToDisplayValueStr(timeVal, unitIndex, stepRange, true, 0);
                                cellValue = _btsExcel.GetCellValue(timeText);
                            }
                            else
                            {
                                // Any other unit writes the converted number and keeps the style
                                // chosen earlier for the column.
                                var val = SystemUnit.ToDisplayValue(timeVal, unitIndex);
                                cellValue = _btsExcel.GetCellValue(val);
                            }

                            //测试时间h只有导HMS格式时，才使用样式，不然单项步次时间里按时保留一位小数
                            if (axisType == AxisType.StepTime &&
                                this._startMode == Common.SystemSet.StartMode.LiBMS)
                            {
                                // In LiBMS mode the step time column is always written in hours
                                // with the hour style. This replaces whatever the unit branches
                                // above chose.
                                auStyle = _btsExcel.GetStyle(_sysUnit, Common.Unit.UnitIndex.Hour, stepRange);
                                var val= SystemUnit.ToDisplayValue(timeVal,  Common.Unit.UnitIndex.Hour);
                                cellValue = _btsExcel.GetCellValue(val);
                            }
                        }
                        else if (axisType == AxisType.StepMissSoc)
                        {
                            // Step SOC as a percentage. With accumulation: (charge or discharge
                            // capacity plus LastStepCap, or LastStepCap alone for other steps) *
                            // 100 / AccumulationCapInCycle, e.g. (50 + 30) * 100 / 160 = 50.
                            // Without accumulation: charge or discharge capacity over the step's
                            // CCap or DCap, e.g. 25 * 100 / 100 = 25. No step data, or a zero
                            // AccumulationCapInCycle or Cap, leaves 0.
                            double missSoc = 0;
                            var stepParam = LookForStep(this._file.SeqID());
                            //可积累
                            if (this._sysDA.EnableCapAccumulation)
                            {
                                //除静置步次为0外，后面步次添加之前的
                                if (stepParam != null && !BTS.IsZero(stepParam.AccumulationCapInCycle))
                                {
                                    double currCap;
                                    if (StepType.IsCharge((StepType.type) this._file.StepType()))
                                    {
                                        currCap =
                                            _file.CCap(_sysUnit) + _sysUnit.ToDisplayCap(stepParam.LastStepCap);
                                    }
                                    else if (StepType.IsDisCharge((StepType.type) this._file.StepType()))
                                    {
                                        currCap =
                                            _file.DCap(_sysUnit) + _sysUnit.ToDisplayCap(stepParam.LastStepCap);
                                    }
                                    else
                                    {
                                        currCap = _sysUnit.ToDisplayCap(stepParam.LastStepCap);
                                    }

                                    missSoc = currCap * 100 / _sysUnit.ToDisplayCap(stepParam.AccumulationCapInCycle);
                                }
                            }
                            else
                            {
                                if (stepParam != null && !BTS.IsZero(stepParam.Cap))
                                {
                                    if (StepType.IsCharge((StepType.type) this._file.StepType()))
                                    {
                                        missSoc = this._file.CCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(stepParam.CCap);
                                    }
                                    else if (StepType.IsDisCharge((StepType.type) this._file.StepType()))
                                    {
                                        missSoc = this._file.DCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(stepParam.DCap);
                                    }
                                }
                            }
                            cellValue = _btsExcel.GetCellValue(missSoc);
                            auStyle = _btsExcel.GetStyle(2, this._sysDA.DetailLayerColor);  //2=%单位整数style
                        }
                        else if (axisType == AxisType.StepMissTime)
                        {
                            // GetGittValue fills time from the step list. When it returns false
                            // the cell is empty and keeps the style chosen earlier.
                            var time = 0.0F;
                            var stepParam = LookForStep(this._file.SeqID());
                            if (GetGittValue(this._listStep, stepParam, this._file.SeqID(), ref time))
                            {
                                cellValue = _btsExcel.GetCellValue(time);
                                auStyle = _btsExcel.GetStyle(5, this._sysDA.DetailLayerColor);  //5=Time样式
                            }
                            else
                            {
                                cellValue = _btsExcel.GetCellValue("");
                            }
                        }
                        else if (axisType == AxisType.VPTRendV1)
                        {
                            // The V1 column reads the Exten37 channel stored as NDC double and
                            // keeps its display value in volMain for the Max and Min columns. If
                            // several channels match, the last one read decides the cell.
                            foreach (var nda in this._listAuxDataType)
                            {
                                if (nda.AuxDataTypee == AuxDataType.type.Exten37 && nda.NdcDataType == Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_TYPE_DOUBLE)
                                {
                                    var auxDataType = (Common.AuxDataType.DataType)Common.AuxDataType.TypeToDataType(nda.AuxDataTypee);
                                    if (auxDataType == Common.AuxDataType.DataType.Null)
                                    {
                                        continue;
                                    }

                                    if (!this.CustomReport.ListAuxDataType.Contains(auxDataType))
                                    {
                                        //只在不导出辅助数据时
                                        continue;
                                    }
                                    this._file.Seek(nda.AuxKey, i0 + 1);
                                    if (!this._file.IsOK())
                                    {
                                        // A channel with no record at this position leaves an
                                        // empty cell, because the shared AddCell below writes one
                                        // cell for the whole entry.
                                        cellValue = _btsExcel.GetCellValue("");
                                    }
                                    else
                                    {
                                        var auxValue = Curve.GetAuxValue(this._file, nda.AuxDataTypee, nda.NdcDataType);
                                        var auxUnit = Common.AuxDataType.UnitType(nda.AuxDataTypee);
                                        // unitIndex is replaced by the channel's own unit, so the
                                        // style and decimals follow the aux value rather than the
                                        // axis.
                                        unitIndex = _sysUnit.GetUnitIndex(auxUnit);
                                        var step = this._file.CurStepRangeF();
                                        if (!BTS.IsZero(step))
                                        {
                                            stepRange = step;
                                        }
                                        auStyle = _btsExcel.GetStyle(_sysUnit, unitIndex, stepRange);
                                        if (unitIndex != Common.Unit.UnitIndex.NOT)
                                        {
                                            auxValue = SystemUnit.ToDisplayValue(auxValue, unitIndex);
                                        }

                                        pointStr = _sysUnit.GetRadioStr(unitIndex, stepRange);
                                        if (string.IsNullOrWhiteSpace(pointStr) && unitIndex > 0)
                                        {
                                            pointStr = "" + Common.Unit.GetRadio(unitIndex, stepRange);
                                        }

                                        auxValue = _btsExcel.SetPointCount(auxValue, pointStr);
                                        volMain = auxValue;
                                        cellValue = _btsExcel.GetCellValue(auxValue);
                                        //单位NOT,不使用样式
                                        if (unitIndex <= 0)
                                        {
                                            auStyle = cellValue.s;
                                        }
                                    }
                                }
                            }

                            //重新复位数据，因为通道没有这个属性
                            this._file.Seek(0, i0 + 1);
                        }
                        else if (axisType == AxisType.VPTRendV2)
                        {
                            // V2 works like V1 but for the Exten37 channel stored as the second
                            // double type, and it keeps its value in volAux.
                            foreach (var nda in this._listAuxDataType)
                            {
                                if (nda.AuxDataTypee == AuxDataType.type.Exten37 && nda.NdcDataType == Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_TYPE_DOUBLE_2)
                                {
                                    var auxDataType = (Common.AuxDataType.DataType)Common.AuxDataType.TypeToDataType(nda.AuxDataTypee);
                                    if (auxDataType == Common.AuxDataType.DataType.Null)
                                    {
                                        continue;
                                    }

                                    if (!this.CustomReport.ListAuxDataType.Contains(auxDataType))
                                    {
                                        //只在不导出辅助数据时
                                        continue;
                                    }
                                    this._file.Seek(nda.AuxKey, i0 + 1);
                                    if (!this._file.IsOK())
                                    {
                                        cellValue = _btsExcel.GetCellValue("");
                                    }
                                    else
                                    {
                                        var auxValue = Curve.GetAuxValue(this._file, nda.AuxDataTypee, nda.NdcDataType);
                                        var auxUnit = Common.AuxDataType.UnitType(nda.AuxDataTypee);
                                        // As for V1, the channel's own unit and step range decide
                                        // the style and decimals.
                                        unitIndex = _sysUnit.GetUnitIndex(auxUnit);
                                        var step = this._file.CurStepRangeF();
                                        if (!BTS.IsZero(step))
                                        {
                                            stepRange = step;
                                        }
                                        auStyle = _btsExcel.GetStyle(_sysUnit, unitIndex, stepRange);
                                        if (unitIndex != Common.Unit.UnitIndex.NOT)
                                        {
                                            auxValue = SystemUnit.ToDisplayValue(auxValue, unitIndex);
                                        }

                                        pointStr = _sysUnit.GetRadioStr(unitIndex, stepRange);
                                        if (string.IsNullOrWhiteSpace(pointStr) && unitIndex > 0)
                                        {
                                            pointStr = "" + Common.Unit.GetRadio(unitIndex, stepRange);
                                        }

                                        auxValue = _btsExcel.SetPointCount(auxValue, pointStr);
                                        volAux = auxValue;
                                        cellValue = _btsExcel.GetCellValue(auxValue);
                                        //单位NOT,不使用样式
                                        if (unitIndex <= 0)
                                        {
                                            auStyle = cellValue.s;
                                        }
                                    }
                                }
                            }

                            //重新复位数据，因为通道没有这个属性
                            this._file.Seek(0, i0 + 1);
                        }
                        else if (axisType == AxisType.VPTRendMax)
                        {
                            // Larger of the V1 and V2 values, e.g. 3.2 and 3.5 give 3.5. It is
                            // written without further rounding and takes the column's cached
                            // style.
                            var maxValue = volMain;
                            if (volAux > volMain)
                            {
                                maxValue = volAux;
                            }
                            cellValue = _btsExcel.GetCellValue(maxValue);
                        }
                        else if (axisType == AxisType.VPTRendMin)
                        {
                            // Smaller of the V1 and V2 values; with 3.2 and 3.5 it writes 3.2.
                            var minValue = volMain;
                            if (volAux < volMain)
                            {
                                minValue = volAux;
                            }
                            cellValue = _btsExcel.GetCellValue(minValue);
                        }
                        else if (axisType == AxisType.VPTRendCurrLimit)
                        {
                            // The limit columns find the step definition with the record's StepID
                            // in the test's step list and show its current, voltage or power
                            // limit. This happens only for charge or discharge steps; otherwise
                            // the value is 0. Conversion uses the axis's unitIndex.
                            var stepParam = LookForStep(this._file.SeqID());
                            var step = this._testInfo.GetStep();
                            var valDisplay = 0.0;
                            if (stepParam != null && step != null && StepType.IsChargeOrDisCharge(stepParam.StepTypee))
                            {
                                var item = step.ListStep.Where(nda => nda.StepID == stepParam.StepID).FirstOrDefault();
                                if (item != null)
                                {
                                    valDisplay = SystemUnit.ToDisplayValue(item.Limit.limitCurr, unitIndex);
                                }
                            }
                            valDisplay = _btsExcel.SetPointCount(valDisplay, pointStr);
                            cellValue = _btsExcel.GetCellValue(valDisplay);
                        }
                        else if (axisType == AxisType.VPTRendVoltLimit)
                        {
                            var stepParam = LookForStep(this._file.SeqID());
                            var step = this._testInfo.GetStep();
                            var valDisplay = 0.0;
                            if (stepParam != null && step != null && StepType.IsChargeOrDisCharge(stepParam.StepTypee))
                            {
                                var item = step.ListStep.Where(nda => nda.StepID == stepParam.StepID).FirstOrDefault();
                                if (item != null)
                                {
                                    valDisplay = SystemUnit.ToDisplayValue(item.Limit.limitVolt, unitIndex);
                                }
                            }
                            valDisplay = _btsExcel.SetPointCount(valDisplay, pointStr);
                            cellValue = _btsExcel.GetCellValue(valDisplay);
                        }
                        else if (axisType == AxisType.VPTRendPowerLimit)
                        {
                            var stepParam = LookForStep(this._file.SeqID());
                            var step = this._testInfo.GetStep();
                            var valDisplay = 0.0;
                            if (stepParam != null && step != null && StepType.IsChargeOrDisCharge(stepParam.StepTypee))
                            {
                                var item = step.ListStep.Where(nda => nda.StepID == stepParam.StepID).FirstOrDefault();
                                if (item != null)
                                {
                                    valDisplay = SystemUnit.ToDisplayValue(item.Limit.limitPow, unitIndex);
                                }
                            }
                            valDisplay = _btsExcel.SetPointCount(valDisplay, pointStr);
                            cellValue = _btsExcel.GetCellValue(valDisplay);
                        }
                        else
                        {
                            // LiBMS Volt and TimeAbsolute columns write one value per matching aux
                            // channel, in the same order as the title loop.
                            if (axisType == AxisType.Volt || axisType == AxisType.TimeAbsolute)
                            {
                                if (_startMode == Common.SystemSet.StartMode.LiBMS)
                                {
                                    foreach (var nda in this._listAuxDataType)
                                    {
                                        var auxDataType = (Common.AuxDataType.DataType) Common.AuxDataType.TypeToDataType(nda.AuxDataTypee);
                                        if (axisType == AxisType.Volt)
                                        {
                                            if (auxDataType != Common.AuxDataType.DataType.Electric)
                                            {
                                                continue;
                                            }
                                        }
                                        else if (axisType == AxisType.TimeAbsolute)
                                        {
                                            if (auxDataType != Common.AuxDataType.DataType.StepTime)
                                            {
                                                continue;
                                            }
                                        }
                                        this._file.Seek(nda.AuxKey, i0 + 1);
                                        if (!this._file.IsOK())
                                        {
                                            // The channel has no record here, so its column is
                                            // skipped, leaving a blank cell and keeping later
                                            // columns under their titles.
                                            startCol++;
                                        }
                                        else
                                        {
                                            var auxValue = Curve.GetAuxValue(this._file, nda.AuxDataTypee, nda.NdcDataType);
                                            var auxUnit = Common.AuxDataType.UnitType(nda.AuxDataTypee);
                                            unitIndex = _sysUnit.GetUnitIndex(auxUnit);
                                            var step = this._file.CurStepRangeF();
                                            if (!BTS.IsZero(step))
                                            {
                                                stepRange = step;
                                            }
                                            auStyle = _btsExcel.GetStyle(_sysUnit, unitIndex, stepRange);
                                            if (unitIndex != Common.Unit.UnitIndex.NOT)
                                            {
                                                auxValue = SystemUnit.ToDisplayValue(auxValue, unitIndex);
                                            }

                                            pointStr = _sysUnit.GetRadioStr(unitIndex, stepRange);
                                            if (string.IsNullOrWhiteSpace(pointStr) && unitIndex > 0)
                                            {
                                                pointStr = "" + Common.Unit.GetRadio(unitIndex, stepRange);
                                            }

                                            auxValue = _btsExcel.SetPointCount(auxValue, pointStr);
                                            cellValue = _btsExcel.GetCellValue(auxValue);
                                            //单位NOT,不使用样式
                                            if (unitIndex <= 0)
                                            {
                                                auStyle = cellValue.s;
                                            }

                                            // These cells are written here, not by the shared
                                            // AddCell at the end of the loop body.
                                            _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, auStyle);
                                        }
                                    }

                                    // Returns the cursor to the main record before the next
                                    // column, then skips the shared AddCell.
                                    this._file.Seek(0, i0 + 1);
                                    continue;
                                }
                            }

                            {
                                // Every remaining axis uses the generic Curve.ToDisplayValue
                                // conversion with the unit system.
                                double otherValue = Curve.ToDisplayValue(_file, axisType, _sysUnit);

                                otherValue = _btsExcel.SetPointCount(otherValue, pointStr);
                                cellValue = _btsExcel.GetCellValue(otherValue);
                            }
                        }
                        //当auStyle==0时，使用cell.s样式
                        if (auStyle == 0)
                        {
                            auStyle = cellValue.s;
                        }

                        // One cell per display entry, so startCol advances in step with the title
                        // row.
                        _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, auStyle);
                    }

                    // The snapshot clone runs while the cursor still sits on this row's main
                    // record, before the aux seeks below move it.
                    this._file.Clone(oldFile);
                    //使用排出主数据的辅助数据，辅助通道数据与主数据关联对应
                    if (this.ExportMainAuxMerge)
                    {
                        // The diff buckets are emptied for each row, so a diff value reflects only
                        // this record's channels.
                        foreach (var kp in listAuxDiffInfo)
                        {
                            kp.Value.Clear();
                        }
                        foreach (var nda in this._listAuxDataType)
                        {
                            var auxDataType = (Common.AuxDataType.DataType) Common.AuxDataType.TypeToDataType(nda.AuxDataTypee);
                            if (auxDataType == Common.AuxDataType.DataType.Null)
                            {
                                continue;
                            }

                            if (!this.CustomReport.ListAuxDataType.Contains(auxDataType))
                            {
                                //只在不导出辅助数据时
                                continue;
                            }
                            var auxValue = 0.0;


                            // Aux types strictly between 60000 and 69999 are read from the main
                            // record through GetAuxData9s, keyed by the channel's AuxKey. All
                            // other types seek to the channel and read its own record.
                            if (nda.AuxDataTypee > (AuxDataType.type) 60000 && nda.AuxDataTypee < (AuxDataType.type) 69999)
                            {
                                this._file.Seek(0, i0 + 1);
                                if (!this._file.IsOK())
                                {
                                    // When the main record is missing, the column is left blank
                                    // and no diff value is collected for this channel.
                                    startCol++;
                                    continue ;//启用123后，竖直列单位兼容
                                }

                                auxValue = this._file.GetAuxData9s(AuxDataType.TypeToAxisType9(nda.AuxDataTypee, (int)nda.AuxKey));
                            }
                            else
                            {
                                this._file.Seek(nda.AuxKey, i0 + 1);
                                auxValue = Curve.GetAuxValue(this._file, nda.AuxDataTypee, nda.NdcDataType);
                            }

                            var auxUnit = Common.AuxDataType.UnitType(nda.AuxDataTypee);
                            var unitIndex2 = _sysUnit.GetUnitIndex(auxUnit);
                            // The step range comes from whichever record the cursor is on. A
                            // non-zero value replaces the row's stepRange for this column and all
                            // later ones.
                            var step = this._file.CurStepRangeF();
                            if (!BTS.IsZero(step))
                            {
                                stepRange = step;
                            }
                            // Style and decimals are derived for each channel from its own unit,
                            // without the cache.
                            var auStyle = _btsExcel.GetStyle(_sysUnit, unitIndex2, stepRange);
                            if (unitIndex2 != Common.Unit.UnitIndex.NOT)
                            {
                                auxValue = SystemUnit.ToDisplayValue(auxValue, unitIndex2);
                            }

                            var pointStr = _sysUnit.GetRadioStr(unitIndex2, stepRange);
                            if (string.IsNullOrWhiteSpace(pointStr) && unitIndex2 > 0)
                            {
                                pointStr = "" + Common.Unit.GetRadio(unitIndex2, stepRange);
                            }

                            auxValue = _btsExcel.SetPointCount(auxValue, pointStr);
                            cellValue = _btsExcel.GetCellValue(auxValue);
                            //单位NOT,不使用样式
                            if (unitIndex2 <= 0)
                            {
                                auStyle = cellValue.s;
                            }

                            _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, auStyle);
                            // Stores the converted, rounded value in the bucket so the diff column
                            // can be derived from this row's channels.
                            AddAuxDiffValue(listAuxDiffInfo, auxDataType, auxValue);
                        }

                        {
                            // A value from GetAuxDiffValue9 for this record takes precedence.
                            // Otherwise GetAuxDiffValue derives one from the collected bucket, and
                            // a type found in neither writes 0.
                            var dicAuxDiff = GetAuxDiffValue9(listAuxDiffType, i0 + 1);
                            foreach (var diffType in listAuxDiffType)
                            {
                                var type = Common.AuxDataType.TypeToDataType(diffType);
                                if (type == Common.AuxDataType.DataType.Null)
                                {
                                    continue;
                                }

                                if (!this.CustomReport.ListAuxDataType.Contains(type))
                                {
                                    //只在不导出辅助数据时
                                    continue;
                                }
                                var auxUnit = Common.AuxDataType.UnitType(diffType);
                                var unitIndex = _sysUnit.GetUnitIndex(auxUnit);
                                var auxValue = 0.0;
                                if (dicAuxDiff.ContainsKey(diffType))
                                {
                                    auxValue = dicAuxDiff[diffType];
                                }
                                else if (listAuxDiffInfo.ContainsKey(diffType))
                                {
                                    auxValue = GetAuxDiffValue(listAuxDiffInfo[diffType]);
                                }

                                cellValue = _btsExcel.GetCellValue(auxValue);
                                // Diff cells use the row's current stepRange, which may have been
                                // replaced by the last aux channel read.
                                var auStyle = _btsExcel.GetStyle(_sysUnit, unitIndex, stepRange);
                                //单位NOT,不使用样式
                                if (unitIndex <= 0)
                                {
                                    auStyle = cellValue.s;
                                }

                                _btsExcel.AddCell(swOutput, startRow, startCol++, cellValue.v, cellValue.t, auStyle);
                            }
                            // The extra groups are written in the same order and under the same
                            // conditions as their titles and units, with the record position i0 +
                            // 1.
                            if (this._file is NdcFile)
                            {
                                if (enableDbcWriteExcel && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.DbcValue))
                                {
                                    OnWriteDataDbcValue(swOutput, cellValue, i0 + 1, startRow, ref startCol);
                                }

                                if (enableSmbusWriteExcel && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.SMBus))
                                {
                                    OnWriteDataSmbusValue(swOutput, cellValue, i0 + 1, startRow, ref startCol);
                                }

                                if (enableSmbusCusWriteExcel && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.CustomVar))
                                {
                                    OnWriteDataCustomVarValue(swOutput, cellValue, i0 + 1, startRow, ref startCol);
                                }
                            }

                            if (this._file != null && this._file.Is9s())
                            {
                                if (enableDfParamWriteExcel9s && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.DF_Param))
                                {
                                    OnWriteDataDfParamValue(swOutput, cellValue, i0 + 1, startRow, ref startCol);
                                }
                            }
                        }
                    }

                    // Closes the data row.
                    _btsExcel.AddRowTail(swOutput);
                    // Progress is counted from the slice start, with both figures one higher, and
                    // only for written rows. For example, with index 0 and i2 500, the first
                    // record reports 1 of 501.
                    if (this._currProgress != null)
                    {
                        this._currProgress.UpdateProgress(i0 - index + 1, i2 - index + 1);
                    }

                    // Checked after every written row, so a single row can take the buffer past 10
                    // * 1024 * 1024 bytes before FlushMemory runs on the XSSF sheet.
                    if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                    {
                        //超10M刷到硬盘
                        ((XSSFSheet) e.Sheet).FlushMemory(e.stream);
                    }
                }
            }
        }
    }
}
