/*
 * Writes the cycle sheet, the step sheet and the step-program rows of a custom Excel report as
 * streamed sheet rows. OnWriteCycleData and OnWriteStepData receive the sheet's StreamWriter
 * through an EventWriteSheet. Each writes a title row, an optional unit row, then one data row per
 * cycle or step, wrapping every row in AddRowHead/AddRowTail and placing cells left to right with
 * a running column index. GetCycleColumns expands each cycle type into its columns so that title,
 * unit and value cells line up, and WriteSingleCycleData fills each value. OnWriteStepInfo builds
 * the step-program text cells with StepInfoText.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Common.Nda;
using Common.Resource;
using static Common.Nda.Curve;
using NPOI.OpenXmlFormats.Spreadsheet;
using NPOI.XSSF.UserModel;
using CT_SheetData = NPOIStream.CT_SheetData;
using static NPOIStream.CT_SheetData;
using static BTSDALib.Export.ReportBase;

namespace BTSDALib.Export
{
    public partial class ExportCustomExcel : ExportCustomBase
    {
        #region 循环层

        /// <summary>
        /// Writes the cycle sheet: the title row at CycleDataStartRow, an optional unit row under
        /// it, then one row per cycle in the report's cycle range. The columns follow
        /// GetCycleColumns, the same order CreateSheet sizes them in.
        /// </summary>
        private void OnWriteCycleData(CT_SheetData.EventWriteSheet e)
        {
            var sw = e.stream;
            CT_Cell cell;
            // The configured start row is one higher than the index AddRowHead takes, so a
            // CycleDataStartRow of 3 puts the title at index 2. Every later row pre-increments
            // from here, so rows stay contiguous.
            var nRowIndex = CustomReport.CycleDataStartRow - 1;
            var nColIndex = 0;
            // This is set while the title row is built and read in the data loop. A cycle's aux
            // summary is fetched only when at least one displayed type is an aux type.
            bool bHasAuxData = false;

            _btsExcel.AddRowHead(sw, nRowIndex);
            foreach (var t in CustomReport.ListCycleDisplay)
            {
                if (Curve.IsAuxData(t))
                {
                    bHasAuxData = true;
                }
                foreach (var col in GetCycleColumns(t))
                {
                    // A plain column is titled by its type alone. An aux column also passes its
                    // channel, so each channel of the same type gets its own title.
                    var title = col.Item2 == null ? GetTitle(col.Item1, CustomReport.DicCycleDisplayTitle)
                        : GetTitle(col.Item1, col.Item2, CustomReport.DicCycleDisplayTitle);
                    cell = _btsExcel.GetCellValue(title);
                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
                }
            }
            _btsExcel.AddRowTail(sw);

            //单位写在标题下一行
            if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
            {
                // The pre-increment puts units directly under the titles. When this row is
                // skipped, the first data row follows the title instead.
                _btsExcel.AddRowHead(sw, ++nRowIndex);
                nColIndex = 0;
                foreach (var t in CustomReport.ListCycleDisplay)
                {
                    // The unit row walks the same types through GetCycleColumns in the same order
                    // as the title row, so each unit lands under its own title.
                    foreach (var col in GetCycleColumns(t))
                    {
                        cell = _btsExcel.GetCellValue(GetUnit(col.Item1, true));
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrRight);
                    }
                }
                _btsExcel.AddRowTail(sw);
            }

            // When the test has no channel, fRange stays 1000. Otherwise it is the channel's
            // ChgParalRange, and WriteSingleCycleData uses it to pick styles and the radio string.
            float fRange = 1000;
            var chl = _testInfo.GetChl();
            if (chl != null)
            {
                fRange = chl.ChgParalRange;
            }

            // Holds one style per column type for the whole sheet, filled the first time
            // WriteSingleCycleData meets that type.
            var dicStyle = new Dictionary<AxisType, uint>();
            foreach (var cycle in _listCycle)
            {
                // The range is inclusive at both ends: with CycleFrom 3 and CycleTo 5, only cycles
                // 3, 4 and 5 are written. AllCycle bypasses the range.
                if (!CustomReport.AllCycle && (cycle.CycleID < CustomReport.CycleFrom || cycle.CycleID > CustomReport.CycleTo))
                {
                    continue;
                }

                // The aux summary of the cycle is read only when an aux column is shown.
                var dicAuxCycleData = new Dictionary<long, AuxStepParam>();
                if (bHasAuxData)
                {
                    // The cycle's start and end sequence ids bound the records summarized.
                    // WriteSingleCycleData then picks the entry by AuxID or AuxKey, depending on
                    // the aux data type.
                    dicAuxCycleData = GetAuxData(cycle.StartSeqID, cycle.EndSeqID);
                }

                _btsExcel.AddRowHead(sw, ++nRowIndex);
                nColIndex = 0;
                foreach (var t in CustomReport.ListCycleDisplay)
                {
                    foreach (var col in GetCycleColumns(t))
                    {
                        // nColIndex is passed by ref because each call writes one cell and
                        // advances it, so the next column starts in the right place.
                        WriteSingleCycleData(cycle, col.Item1, col.Item2, chl, fRange, sw, nRowIndex, ref nColIndex, dicAuxCycleData, dicStyle);
                    }
                }
                _btsExcel.AddRowTail(sw);

                // The length is checked after every row. Once the written stream exceeds 10 * 1024
                // * 1024 = 10,485,760 bytes, the sheet's FlushMemory is called with the stream.
                if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                {
                    ((XSSFSheet)e.Sheet).FlushMemory(e.stream);
                }
            }
        }

        /// <summary>
        /// The columns one cycle display type takes, as (column type, aux channel) pairs. A plain
        /// type takes one column with no aux channel. An aux type takes one column per aux channel
        /// of its unit; in V0131 mode a before/after-cycle voltage brings its over-discharge type
        /// right after it when that one is displayed too, and the over-discharge type is then not
        /// written again on its own.
        /// </summary>
        private List<Tuple<AxisType, AuxDataTypeWithFlag>> GetCycleColumns(AxisType t)
        {
            var listCol = new List<Tuple<AxisType, AuxDataTypeWithFlag>>();
            // A non-aux type always takes exactly one column, in any start mode.
            if (!Curve.IsAuxData(t))
            {
                listCol.Add(new Tuple<AxisType, AuxDataTypeWithFlag>(t, null));
                return listCol;
            }

            // Only aux channels whose unit type matches the display type's unit under _rateType
            // produce columns. An aux type with no matching channel gets an empty list, and so has
            // no title, unit or value cell at all.
            var unitType = Curve.UnitType(t, _rateType);
            foreach (var auxDataTypeWithFlag in _listAuxDataType)
            {
                if (AuxDataType.UnitType(auxDataTypeWithFlag.AuxDataTypee) != unitType)
                {
                    continue;
                }
                if (_startMode == Common.SystemSet.StartMode.V0131)
                {
                    // Example with display [VoltageBeforeCycle,
                    // VoltageBeforeCycleOverDischargeAdd] and matching channels A and B.
                    // VoltageBeforeCycle yields (base, A), (add, A), (base, B), (add, B),
                    // interleaving each channel's pair. The add type's own turn then yields
                    // nothing.
                    var baseType = GetOverDischargeBaseType(t);
                    if (baseType != AxisType.NONE && CustomReport.ListCycleDisplay.Contains(baseType))
                    {
                        // This over-discharge type is skipped here because its base type, also
                        // displayed, already wrote it next to the base column for this channel.
                        continue;
                    }
                    listCol.Add(new Tuple<AxisType, AuxDataTypeWithFlag>(t, auxDataTypeWithFlag));
                    var addType = GetOverDischargeAddType(t);
                    // The add column is attached only when the add type is also in the display
                    // list. Without that, only the base column is written.
                    if (addType != AxisType.NONE && CustomReport.ListCycleDisplay.Contains(addType))
                    {
                        listCol.Add(new Tuple<AxisType, AuxDataTypeWithFlag>(addType, auxDataTypeWithFlag));
                    }
                }
                else
                {
                    listCol.Add(new Tuple<AxisType, AuxDataTypeWithFlag>(t, auxDataTypeWithFlag));
                }
            }
            return listCol;
        }

        /// <summary>
        /// The over-discharge type that follows a before/after-cycle voltage in V0131 mode, or NONE.
        /// </summary>
        private static AxisType GetOverDischargeAddType(AxisType t)
        {
            if (t == AxisType.VoltageBeforeCycle)
            {
                return AxisType.VoltageBeforeCycleOverDischargeAdd;
            }
            else if (t == AxisType.VoltageBeforeCycleGap)
            {
                return AxisType.VoltageBeforeCycleGapOverDischargeAdd;
            }
            else if (t == AxisType.VoltageAfterCycleCCEnd)
            {
                return AxisType.VoltageAfterCycleCCEndOverDischargeAdd;
            }
            return AxisType.NONE;
        }

        /// <summary>
        /// The before/after-cycle voltage an over-discharge type belongs to, or NONE.
        /// </summary>
        private static AxisType GetOverDischargeBaseType(AxisType t)
        {
            // This is the inverse of GetOverDischargeAddType over the same three pairs. Any other
            // type, including the base voltages themselves, gives NONE.
            if (t == AxisType.VoltageBeforeCycleOverDischargeAdd)
            {
                return AxisType.VoltageBeforeCycle;
            }
            else if (t == AxisType.VoltageBeforeCycleGapOverDischargeAdd)
            {
                return AxisType.VoltageBeforeCycleGap;
            }
            else if (t == AxisType.VoltageAfterCycleCCEndOverDischargeAdd)
            {
                return AxisType.VoltageAfterCycleCCEnd;
            }
            return AxisType.NONE;
        }

        /// <summary>
        /// Writes the value cell of one cycle column. An aux column (auxData not null) takes its
        /// value from the cycle's aux summary, 0 when the channel has none. The cell style is
        /// cached per column type in dicStyle, as the step sheet does.
        /// </summary>
        private void WriteSingleCycleData(CycleParam cycle, AxisType t, AuxDataTypeWithFlag auxData, Channel chl, float fRange,
            StreamWriter sw, int nRowIndex, ref int nColIndex, Dictionary<long, AuxStepParam> dicAuxCycleData, Dictionary<AxisType, uint> dicStyle)
        {
            CT_Cell cell;
            var type = Curve.UnitType(t, _rateType);
            var rateIndex = _sysUnit.GetUnitIndex(type);
            uint style;
            // The cache key is the column type only. Every aux channel of one type shares the
            // style computed on its first call from that call's rateIndex and fRange.
            if (dicStyle.ContainsKey(t))
            {
                style = dicStyle[t];
            }
            else
            {
                style = _btsExcel.GetStyle(_sysUnit, rateIndex, fRange);
                dicStyle[t] = style;
            }
            var radio = _sysUnit.GetRadioStr(rateIndex, fRange);
            // A blank radio from the system unit is replaced by Unit.GetRadio only when a real
            // unit index exists. With an index of 0 or below it stays blank.
            if (string.IsNullOrWhiteSpace(radio) && (int)rateIndex > 0)
            {
                radio = Unit.GetRadio(rateIndex, fRange).ToString();
            }

            var ndaxConfig = _testInfo.GetNdaxConfig();
            var step = _testInfo.GetStep();
            var bDateTime = false;
            if (auxData != null)
            {
                AuxStepParam aux = null;
                // Custom NDC channels keep one summary per AuxID, with a value per NdcDataType
                // inside it. Both keys must exist, or aux stays null.
                if (auxData.AuxDataTypee == AuxDataType.type.NDC_NEW_CUSTOM ||
                    auxData.AuxDataTypee == AuxDataType.type.NDC_NEW_CUSTOM_LOUTER ||
                    auxData.AuxDataTypee == AuxDataType.type.NDC_NEW_CUSTOM_GAS ||
                    auxData.AuxDataTypee == AuxDataType.type.NDC_NEW_CUSTOM_GAS_LOUTER)
                {
                    if (dicAuxCycleData.ContainsKey(auxData.AuxID) && dicAuxCycleData[auxData.AuxID].DicCustomValue.ContainsKey(auxData.NdcDataType))
                    {
                        aux = dicAuxCycleData[auxData.AuxID].DicCustomValue[auxData.NdcDataType];
                    }
                }
                else if ((int)auxData.AuxDataTypee > 1000)
                {
                    if (dicAuxCycleData.ContainsKey(auxData.AuxKey))
                    {
                        aux = dicAuxCycleData[auxData.AuxKey];
                    }
                }
                else if (dicAuxCycleData.ContainsKey(auxData.AuxID))
                {
                    aux = dicAuxCycleData[auxData.AuxID];
                }

                var value = 0.0;
                if (aux != null)
                {
                    // Only these fifteen types read a field of the summary. Any other aux type, or
                    // a channel missing from the summary, leaves the value at 0.
                    if (t == AxisType.MaxVolt) value = aux.MaxVolt;
                    else if (t == AxisType.MinVolt) value = aux.MinVolt;
                    else if (t == AxisType.StartVolt) value = aux.StartVolt;
                    else if (t == AxisType.EndVolt) value = aux.EndVolt;
                    else if (t == AxisType.MaxTemp) value = aux.MaxTemp;
                    else if (t == AxisType.MinTemp) value = aux.MinTemp;
                    else if (t == AxisType.StartTemp) value = aux.StartTemp;
                    else if (t == AxisType.EndTemp) value = aux.EndTemp;
                    else if (t == AxisType.ChgMaxTemp) value = aux.ChgMaxTemp;
                    else if (t == AxisType.ChgMinTemp) value = aux.ChgMinTemp;
                    else if (t == AxisType.DChgMaxTemp) value = aux.DChgMaxTemp;
                    else if (t == AxisType.DChgMinTemp) value = aux.DChgMinTemp;
                    else if (t == AxisType.EndIR) value = aux.EndIR;
                    else if (t == AxisType.MaxPressure) value = aux.MaxPressure;
                    else if (t == AxisType.MinPressure) value = aux.MinPressure;
                }
                // MaxValue/MinValue mark a channel without samples in this cycle.
                if (value == double.MaxValue || value == double.MinValue)
                {
                    value = 0;
                }
                // The raw value is converted into the display unit of the column's unit type, then
                // rounded with radio.
                value = _sysUnit.ToDisplayValue(value, type);
                value = _btsExcel.SetPointCount(value, radio);
                cell = _btsExcel.GetCellValue(value);
            }
            else if (t == AxisType.Eff)
            {
                // Eff and EngEff both use the efficiency setting from _sysDA.GetChgDchgEff for
                // this channel and config. They are always passed 2 to SetPointCount instead of
                // radio.
                var value = cycle.GetChgDchgEff(_sysDA.GetChgDchgEff(chl, ndaxConfig));
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, 2));
            }
            else if (t == AxisType.EngEff)
            {
                var value = cycle.GetEngEff(_sysDA.GetChgDchgEff(chl, ndaxConfig));
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, 2));
            }
            else if (t == AxisType.CCCap)
            {
                // The constant-current capacity needs the channel's VoltRange, so without a
                // channel the cell shows 0.
                var value = chl == null ? 0 : cycle.GetCCCap(step, _file, chl.VoltRange);
                value = _sysUnit.ToDisplayValue(value, Unit.type.AH);
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }
            else if (t == AxisType.CCap_Percent)
            {
                // Constant-current charge capacity over the cycle's charge capacity, in percent.
                var value = 0.0;
                if (chl != null && !BTS.IsZero(cycle.CCap))
                {
                    // For example, a CC capacity of 0.8 over a cycle CCap of 1.0 gives 80. A zero
                    // CCap leaves 0 instead of dividing.
                    value = cycle.GetCCCap(step, _file, chl.VoltRange) * 100 / cycle.CCap;
                }
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, 2));
            }
            else if (t == AxisType.PlatCap)
            {
                var value = _sysUnit.ToDisplayValue(cycle.GetPlatCap(_file, _sysDA, ndaxConfig), Unit.type.AH);
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }
            else if (t == AxisType.PlatTime)
            {
                var value = _sysUnit.ToDisplayValue(cycle.GetPlatPlatTime(_file, _sysDA, ndaxConfig), Unit.type.S);
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }
            else if (t == AxisType.PlatRate)
            {
                var platCap = cycle.GetPlatCap(_file, _sysDA, ndaxConfig);
                // The platform capacity is first converted with the static
                // SystemUnit.ToDisplayValue at Unit.UnitIndex.ma. GetRate then derives the rate
                // from that, the config and the step program.
                var value = GetRate(SystemUnit.ToDisplayValue(platCap, Unit.UnitIndex.ma), ndaxConfig, step, _sysUnit, true);
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }
            else if (t == AxisType.PlatPercent)
            {
                var value = 0.0;
                var platTotalCap = cycle.GetPlatTotalCap(_sysDA);
                if (!BTS.IsZero(platTotalCap))
                {
                    // For example, a platform capacity of 0.5 over a platform total of 2.0 gives
                    // 25. A zero total leaves 0.
                    value = cycle.GetPlatCap(_file, _sysDA, ndaxConfig) * 100 / platTotalCap;
                }
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, 2));
            }
            else if (t == AxisType.SupPlatCap)
            {
                // Both super-platform capacities convert with Unit.type.mAH, while PlatCap
                // converts with Unit.type.AH.
                var value = _sysUnit.ToDisplayValue(cycle.GetChgSupperCap(_file, _sysDA, ndaxConfig), Unit.type.mAH);
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }
            else if (t == AxisType.SupPlatCap_DChg)
            {
                var value = _sysUnit.ToDisplayValue(cycle.GetDChgSupperCap(_file, _sysDA, ndaxConfig), Unit.type.mAH);
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }
            else if (t == AxisType.MidPointV)
            {
                var value = _sysUnit.ToDisplayVolt(cycle.GetMidVolt(_file));
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }
            else if (t == AxisType.FadingRate)
            {
                // The fading rate needs the whole cycle list plus the cycle id returned by
                // _sysDA.GetAttCycleID for this config.
                var value = cycle.GetDChgFadingRate(_listCycle, _sysDA.GetAttCycleID(ndaxConfig));
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, 2));
            }
            else if (t == AxisType.StartTime)
            {
                // Date columns override the cached style with _styleDetailDateTime. bDateTime
                // stops the check after the chain from replacing it.
                cell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(cycle.StartATime, Unit.type.DATE_TIME));
                style = _styleDetailDateTime;
                bDateTime = true;
            }
            else if (t == AxisType.EndTime)
            {
                cell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(cycle.EndATime, Unit.type.DATE_TIME));
                style = _styleDetailDateTime;
                bDateTime = true;
            }
            else if (t == AxisType.CV_Time)
            {
                // CV time and CV capacity need the channel's VoltRange like the CC capacity, so
                // without a channel the cell shows 0.
                var value = chl == null ? 0 : cycle.GetCVTime(step, _file, chl.VoltRange);
                value = _sysUnit.ToDisplayValue(value, Unit.type.S);
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }
            else if (t == AxisType.CV_Cap)
            {
                var value = chl == null ? 0 : cycle.GetCVCap(step, _file, chl.VoltRange);
                value = _sysUnit.ToDisplayValue(value, Unit.type.AH);
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }
            else if (t == AxisType.ChgIR)
            {
                // Both internal resistance types receive the whole cycle list, not only this
                // cycle.
                var value = _sysUnit.ToDisplayValue(cycle.GetChgIR(_listCycle, _file), Unit.type.Res);
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }
            else if (t == AxisType.DChgIR)
            {
                var value = _sysUnit.ToDisplayValue(cycle.GetDChgIR(_listCycle, _file), Unit.type.Res);
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }
            else
            {
                // Every remaining non-aux type is converted by the cycle itself from the system
                // units, config and step program.
                var value = cycle.ToDisplayValue(t, _sysUnit, ndaxConfig, step);
                cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(value, radio));
            }

            // Without a unit index the cell keeps the style its value carries, except for the
            // date columns above.
            if ((int)rateIndex <= 0 && !bDateTime)
            {
                style = cell.s;
            }
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, style);
        }

        #endregion

        #region 工步层

        /// <summary>
        /// Writes the step sheet: the title row at StepDataStartRow, an optional unit row under it,
        /// then one row per step that passes the report's step range and step-type filters. The
        /// columns come from WriteSingleStepHead, WriteSingleStepUnit and WriteSingleStepData.
        /// </summary>
        private void OnWriteStepData(CT_SheetData.EventWriteSheet e)
        {
            var sw = e.stream;
            // Uses the same start-row rule as the cycle sheet: a StepDataStartRow of 3 puts the
            // title at index 2.
            var nRowIndex = CustomReport.StepDataStartRow - 1;
            var nColIndex = 0;
            bool bHasAuxData = false;

            _btsExcel.AddRowHead(sw, nRowIndex);
            foreach (var t in CustomReport.ListStepDisplay)
            {
                if (Curve.IsAuxData(t))
                {
                    bHasAuxData = true;
                }
                // WriteSingleStepHead receives the aux channel list and writes as many title cells
                // as the type needs, advancing nColIndex by ref. WriteSingleStepUnit and
                // WriteSingleStepData are called in the same type order so the columns stay
                // aligned.
                WriteSingleStepHead(t, sw, nRowIndex, ref nColIndex, _listAuxDataType, CustomReport.DicStepDisplayTitle);
            }
            _btsExcel.AddRowTail(sw);

            //单位写在标题下一行
            if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
            {
                _btsExcel.AddRowHead(sw, ++nRowIndex);
                nColIndex = 0;
                foreach (var t in CustomReport.ListStepDisplay)
                {
                    WriteSingleStepUnit(t, sw, nRowIndex, ref nColIndex, _listAuxDataType);
                }
                _btsExcel.AddRowTail(sw);
            }

            float fRange = 1000;
            var chl = _testInfo.GetChl();
            if (chl != null)
            {
                fRange = chl.ChgParalRange;
            }

            // Holds one cached style per step column type, shared by all rows, as in the cycle
            // sheet.
            var dicStyle = new Dictionary<AxisType, uint>();
            // Declared outside both loops, so the first written step of a cycle is paired with the
            // last written step of the previous cycle.
            StepParam lastStep = null;
            foreach (var cycle in _listCycle)
            {
                foreach (var stepData in cycle.ListStep)
                {
                    // StepIndex must lie inside StepFrom..StepTo inclusive: with 2 and 4, steps 2,
                    // 3 and 4 pass. AllStep bypasses the range.
                    if (!CustomReport.AllStep && (stepData.StepIndex < CustomReport.StepFrom || stepData.StepIndex > CustomReport.StepTo))
                    {
                        continue;
                    }
                    // With the step-type filter on, only charge and discharge steps can pass.
                    if (!CustomReport.AllStepType)
                    {
                        if (StepType.IsCharge(stepData.StepTypee))
                        {
                            if (!CustomReport.ChgStepType)
                            {
                                continue;
                            }
                        }
                        else if (StepType.IsDisCharge(stepData.StepTypee))
                        {
                            if (!CustomReport.DChgStepType)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }

                    var dicAuxStepData = new Dictionary<long, AuxStepParam>();
                    if (bHasAuxData)
                    {
                        // As on the cycle sheet, the aux summary covers the step's start to end
                        // sequence ids and is fetched only when an aux type is displayed.
                        dicAuxStepData = GetAuxData(stepData.StartSeqID, stepData.EndSeqID);
                    }

                    // The step temperature columns (T_MAX_L, TEMP_MAX_STEP, ...) show the values
                    // gathered from this row's aux temperature columns only.
                    max_temp_step = 0;
                    min_temp_step = 999;
                    left_temp_step = 0;
                    right_temp_step = 0;

                    _btsExcel.AddRowHead(sw, ++nRowIndex);
                    nColIndex = 0;
                    foreach (var t in CustomReport.ListStepDisplay)
                    {
                        // Each call gets the previously written step and the aux summary of this
                        // row, and advances nColIndex once per cell it writes.
                        WriteSingleStepData(stepData, lastStep, t, fRange, sw, nRowIndex, ref nColIndex, _listAuxDataType, dicAuxStepData, dicStyle);
                    }
                    _btsExcel.AddRowTail(sw);

                    // DCIR pairs each written step with the previous written one.
                    lastStep = stepData;

                    // The same 10,485,760-byte threshold as the cycle sheet is checked after every
                    // step row.
                    if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                    {
                        ((XSSFSheet)e.Sheet).FlushMemory(e.stream);
                    }
                }
            }
        }

        #endregion

        #region 工步程序

        /// <summary>
        /// Writes the step program under the test information, starting on the row after nRow: a
        /// title row, then one row per step with its type, set values, jump conditions and
        /// protection limits ("name=value unit;" each). Nothing but the title row is written when
        /// the test has no step program.
        /// </summary>
        private void OnWriteStepInfo(int nRow, StreamWriter sw)
        {
            var col = 0;
            // The title row goes one row below nRow, and each program step after it pre-increments
            // again.
            _btsExcel.AddRowHead(sw, ++nRow, 0);
            // There are five title cells; the first two come from Resource and the last three are
            // literal text. Each step row fills the same five columns in the same order.
            foreach (var title in new string[] { Resource.index, Resource.stepType, "设置值", "跳转条件", "告警条件" })
            {
                var value = _btsExcel.GetCellValue(title);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
            }
            _btsExcel.AddRowTail(sw);

            var step = _testInfo.GetStep();
            if (step == null)
            {
                return;
            }

            var chl = _testInfo.GetChl();
            foreach (StepItem item in step.ListStep)
            {
                // The range is recomputed for every step, so one step's protection current range
                // never carries over to the next.
                float fRange = chl == null ? 1000.0f : chl.ChgParalRange;
                float fPrtRange;
                // A current range set on the step's protection overrides the channel range.
                if (!string.IsNullOrWhiteSpace(item.Prt.CurrRange) && float.TryParse(item.Prt.CurrRange, out fPrtRange))
                {
                    fRange = fPrtRange;
                }

                col = 0;
                _btsExcel.AddRowHead(sw, ++nRow, 0);

                var value = _btsExcel.GetCellValue(item.StepID.ToString());
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                value = _btsExcel.GetCellValue(StepTypeText(item.StepTypee));
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);

                //设置值
                var sValue = string.Empty;
                // Cycle steps prefix their start step and count, and SIM steps prefix the
                // simulation file path. The limit values below are appended for every step type,
                // and unset ones add nothing.
                if (item.StepTypee == StepType.type.Cycle)
                {
                    sValue += Resource.startStep + "=" + item.Limit.startStepID + ";";
                    sValue += Resource.cycleCount + "=" + item.Limit.cycleCount + ";";
                }
                else if (item.StepTypee == StepType.type.SIM && item.Limit?.simStep != null)
                {
                    sValue += Resource.simFilePath + "=" + item.Limit.simStep.SimPath + ";";
                }
                sValue += StepInfoText(Resource.volt, "=", item.Limit.limitVolt, Unit.type.Volt, fRange);
                sValue += StepInfoText(Resource.curr, "=", item.Limit.limitCurr, Unit.type.Curr, fRange);
                sValue += StepInfoText(Resource.pow, "=", item.Limit.limitPow, Unit.type.Pow, fRange);
                sValue += StepInfoText(Resource.cap, "=", item.Limit.limitCap, Unit.type.Cap, fRange);
                sValue += StepInfoText(Resource.eng, "=", item.Limit.limitEng, Unit.type.Eng, fRange);
                sValue += StepInfoText(Resource.ir, "=", item.Limit.limitIr, Unit.type.Ohm, fRange);
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);

                //跳转条件, the cut-off voltage reads "<=" on discharge steps and ">=" otherwise
                sValue = StepInfoText(Resource.time, ">=", item.Limit.limitTime, Unit.type.Time, fRange);
                sValue += StepInfoText(Resource.cutoffVolt, StepType.IsDisCharge(item.StepTypee) ? "<=" : ">=", item.Limit.cutoffVolt, Unit.type.Volt, fRange);
                sValue += StepInfoText(Resource.cutoffCurr, ">", item.Limit.cutoffCurr, Unit.type.Curr, fRange);
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);

                //告警条件
                sValue = StepInfoText(Resource.VoltH, "=", item.Prt.prtVoltH, Unit.type.Volt, fRange);
                sValue += StepInfoText(Resource.VoltL, "=", item.Prt.prtVoltL, Unit.type.Volt, fRange);
                sValue += StepInfoText(Resource.currH, "=", item.Prt.prtCurrH, Unit.type.Curr, fRange);
                sValue += StepInfoText(Resource.currL, "=", item.Prt.prtCurrL, Unit.type.Curr, fRange);
                sValue += StepInfoText(Resource.capH, "=", item.Prt.prtCapH, Unit.type.Cap, fRange);
                sValue += StepInfoText(Resource.capL, "=", item.Prt.prtCapL, Unit.type.Cap, fRange);
                sValue += StepInfoText(Resource.PrtPowH, "=", item.Prt.prtPowerH, Unit.type.Pow, fRange);
                sValue += StepInfoText(Resource.PrtPowL, "=", item.Prt.prtPowerL, Unit.type.Pow, fRange);
                sValue += StepInfoText(Resource.tempH, "=", item.Prt.prtTempH, Unit.type.Temp, fRange);
                sValue += StepInfoText(Resource.tempL, "=", item.Prt.prtTempL, Unit.type.Temp, fRange);
                sValue += StepInfoText(Resource.prtAuxVoltH, "=", item.Prt.auxPrtVoltH, Unit.type.Volt, fRange);
                sValue += StepInfoText(Resource.prtAuxVoltL, "=", item.Prt.auxPrtVoltL, Unit.type.Volt, fRange);
                sValue += StepInfoText(Resource.prtAuxTempH, "=", item.Prt.auxPrtTempH, Unit.type.Temp, fRange);
                sValue += StepInfoText(Resource.prtAuxTempL, "=", item.Prt.auxPrtTempL, Unit.type.Temp, fRange);
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);

                _btsExcel.AddRowTail(sw);
            }
        }

        /// <summary>
        /// "name oper value unit;" for a set step value, empty when the value is not set.
        /// </summary>
        private string StepInfoText(string name, string oper, string strValue, Unit.type t, float fRange)
        {
            // A null, empty or whitespace-only value counts as unset. It adds no text, so unset
            // limits leave no empty "name=;" entries.
            if (string.IsNullOrWhiteSpace(strValue))
            {
                return string.Empty;
            }
            // The value is converted by ToDisplayValue with the step's current range, then the
            // system unit text is appended after a space.
            return name + oper + ToDisplayValue(strValue, t, fRange) + " " + _sysUnit.GetUnitStr(t) + ";";
        }

        #endregion
    }
}
