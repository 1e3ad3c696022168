/*
 * Writes the cells of a custom Excel export through a StreamWriter: for each step-report axis it
 * writes a title row, a unit row and one data row per step, and it also writes the device-log
 * sheet. WriteSingleStepHead, WriteSingleStepUnit and WriteSingleStepData take the same axis and
 * aux-channel list and advance the shared nColIndex by ref, so they must emit the same number of
 * cells per axis or the title, unit and data columns fall out of line. WriteSingleStepData carries
 * temperature values through class fields from aux TEMP_MAX/TEMP_MIN columns to later
 * step-temperature columns. GetDCIR_GARDELIX reads a step list from MySQL, seeks two configured
 * process points in the data file and turns their voltages and currents into one resistance value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.OpenXmlFormats.Spreadsheet;
using CT_SheetData = NPOIStream.CT_SheetData;
using static NPOIStream.CT_SheetData;
using static BTSDALib.Export.ReportBase;

namespace BTSDALib.Export
{
    public partial class ExportCustomExcel: ExportCustomBase
    {
        /// <summary>
        /// Writes the column titles for axis t into row nRowIndex, adding one to nColIndex per
        /// cell. A non-aux axis gets exactly one title. An aux axis gets one title per entry of
        /// listAuxData whose unit type equals the axis unit type, so three aux channels with two
        /// matching give two columns. WriteSingleStepUnit and WriteSingleStepData follow the same
        /// branches, and any change here must be made there too.
        /// </summary>
        private void WriteSingleStepHead(Common.Nda.Curve.AxisType t, StreamWriter sw, int nRowIndex, ref int nColIndex,
            List<Common.AuxDataTypeWithFlag> listAuxData, Dictionary<Common.Nda.Curve.AxisType, string> dicDisplay)
        {
            CT_Cell cell;
            if (Common.Nda.Curve.IsAuxData(t))
            {
                // The axis unit type also depends on _rateType. Each aux channel's own unit type
                // is compared against it to decide whether that channel gets a column.
                var unitType = Common.Nda.Curve.UnitType(t, _rateType);
                foreach (var auxData in listAuxData)
                {
                    var unit = Common.AuxDataType.UnitType(auxData.AuxDataTypee);
                    // Only in SCRCRT start mode are the charge/discharge capacity and DUT axes
                    // paired with their cycle counterparts. In other modes every axis takes the
                    // plain one-column-per-matching-channel path below.
                    if (_startMode == Common.SystemSet.StartMode.SCRCRT)
                    {
                        // For a base axis, the channel's base title is written first and its cycle
                        // title straight after it in the same pass. This keeps each channel's pair
                        // of columns next to each other.
                        if(t == Common.Nda.Curve.AxisType.AuxChargeCapacity || 
                           t == Common.Nda.Curve.AxisType.AuxDischargeCapacity || 
                           t == Common.Nda.Curve.AxisType.AuxDut)
                        {
                                if (unitType == unit)
                                {
                                    var colTitle = GetTitle(t, auxData, dicDisplay);
                                    cell = _btsExcel.GetCellValue(colTitle);
                                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
                                }

                                // Maps each base axis to its cycle axis. EMPTY stays only if t
                                // matched none of the three, which the enclosing condition rules
                                // out.
                                var cycleAxis = Common.Nda.Curve.AxisType.EMPTY;
                                if (t == Common.Nda.Curve.AxisType.AuxChargeCapacity)
                                    cycleAxis = Common.Nda.Curve.AxisType.AuxCycleChgCapacity;
                                else if (t == Common.Nda.Curve.AxisType.AuxDischargeCapacity)
                                    cycleAxis = Common.Nda.Curve.AxisType.AuxCycleDisChgCapacity;
                                else if (t == Common.Nda.Curve.AxisType.AuxDut)
                                    cycleAxis = Common.Nda.Curve.AxisType.AuxCycleDut;
                                // The paired cycle column appears only when ListCycleDisplay
                                // contains the cycle axis and the channel's unit matches. For
                                // example, with t = AuxDut and AuxCycleDut in the list, each
                                // matching channel gets a DUT title followed by a cycle-DUT title.
                                if (cycleAxis != Common.Nda.Curve.AxisType.EMPTY && CustomReport.ListCycleDisplay.Contains(cycleAxis) && unitType == unit)
                                {
                                    var display = GetTitle(cycleAxis, auxData, dicDisplay);
                                    cell = _btsExcel.GetCellValue(display);
                                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
                                }
                        }else if (t == Common.Nda.Curve.AxisType.AuxCycleChgCapacity || 
                                  t == Common.Nda.Curve.AxisType.AuxCycleDisChgCapacity || 
                                  t == Common.Nda.Curve.AxisType.AuxCycleDut)
                        {
                                // A standalone cycle axis is written only when ListCycleDisplay
                                // does not contain its base axis. For example, with t =
                                // AuxCycleDut and AuxDut in the list, the inner conjunction is
                                // true, the negation is false, and no column is written for any
                                // channel.
                                if (!((t != Common.Nda.Curve.AxisType.AuxCycleChgCapacity ||
                                     CustomReport.ListCycleDisplay.Contains(Common.Nda.Curve.AxisType.AuxChargeCapacity)) &&
                                    (t != Common.Nda.Curve.AxisType.AuxCycleDisChgCapacity ||
                                     CustomReport.ListCycleDisplay.Contains(Common.Nda.Curve.AxisType.AuxDischargeCapacity)) &&
                                    (t != Common.Nda.Curve.AxisType.AuxCycleDut ||
                                     CustomReport.ListCycleDisplay.Contains(Common.Nda.Curve.AxisType.AuxDut)))
                                    && unitType == unit)
                                {
                                    var display = GetTitle(t, auxData, dicDisplay);
                                    cell = _btsExcel.GetCellValue(display);
                                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
                                }
                        }
                        else if (unitType == unit)
                        {
                            var display = GetTitle(t, auxData, dicDisplay);
                            cell = _btsExcel.GetCellValue(display);
                            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
                        }
                    }
                    else if (unitType == unit)
                    {
                        var display = GetTitle(t, auxData, dicDisplay);
                        cell = _btsExcel.GetCellValue(display);
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
                    }
                }
            }
            else
            {
                // Non-aux axes use the GetTitle overload without an aux channel and always produce
                // one column, even when listAuxData is empty.
                var display = GetTitle(t, dicDisplay);
                cell = _btsExcel.GetCellValue(display);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            }
        }

        /// <summary>
        /// Writes the unit row beneath the titles from WriteSingleStepHead, using right-aligned
        /// style and GetUnit(t, true). Every branch and condition mirrors the title writer, so each
        /// title gets exactly one unit cell. A condition changed in only one of the two shifts
        /// every following unit cell by one column.
        /// </summary>
        private void WriteSingleStepUnit(Common.Nda.Curve.AxisType t, StreamWriter sw, int nRowIndex, ref int nColIndex,
            List<Common.AuxDataTypeWithFlag> listAuxData)
        {
            CT_Cell cell;
            if (Common.Nda.Curve.IsAuxData(t))
            {
                var unitType = Common.Nda.Curve.UnitType(t, _rateType);
                foreach (var auxDataTypeWithFlag in listAuxData)
                {
                    var unit = Common.AuxDataType.UnitType(auxDataTypeWithFlag.AuxDataTypee);
                    if (_startMode == Common.SystemSet.StartMode.SCRCRT)
                    {
                        if (t == Common.Nda.Curve.AxisType.AuxChargeCapacity || 
                            t == Common.Nda.Curve.AxisType.AuxDischargeCapacity ||
                            t == Common.Nda.Curve.AxisType.AuxDut)
                        {
                                if (unitType == unit)
                                {
                                    var unitName = GetUnit(t, true);
                                    cell = _btsExcel.GetCellValue(unitName);
                                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrRight);
                                }

                                // The paired cycle column shows the unit of the cycle axis, not
                                // the unit of the base axis t.
                                var cycleAxis = Common.Nda.Curve.AxisType.EMPTY;
                                if (t == Common.Nda.Curve.AxisType.AuxChargeCapacity)
                                    cycleAxis = Common.Nda.Curve.AxisType.AuxCycleChgCapacity;
                                else if (t == Common.Nda.Curve.AxisType.AuxDischargeCapacity)
                                    cycleAxis = Common.Nda.Curve.AxisType.AuxCycleDisChgCapacity;
                                else if (t == Common.Nda.Curve.AxisType.AuxDut)
                                    cycleAxis = Common.Nda.Curve.AxisType.AuxCycleDut;
                                if (cycleAxis != Common.Nda.Curve.AxisType.EMPTY && CustomReport.ListCycleDisplay.Contains(cycleAxis) && unitType == unit)
                                {
                                    var unitName = GetUnit(cycleAxis, true);
                                    cell = _btsExcel.GetCellValue(unitName);
                                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrRight);
                                }
                        }else if (t == Common.Nda.Curve.AxisType.AuxCycleChgCapacity || 
                                  t == Common.Nda.Curve.AxisType.AuxCycleDisChgCapacity || 
                                  t == Common.Nda.Curve.AxisType.AuxCycleDut)
                        {
                                // Same rule as the title row: the standalone cycle unit is written
                                // only if ListCycleDisplay lacks the matching base axis.
                                if (!((t != Common.Nda.Curve.AxisType.AuxCycleChgCapacity || 
                                     CustomReport.ListCycleDisplay.Contains(Common.Nda.Curve.AxisType.AuxChargeCapacity)) &&
                                    (t != Common.Nda.Curve.AxisType.AuxCycleDisChgCapacity || 
                                     CustomReport.ListCycleDisplay.Contains(Common.Nda.Curve.AxisType.AuxDischargeCapacity)) &&
                                    (t != Common.Nda.Curve.AxisType.AuxCycleDut || 
                                     CustomReport.ListCycleDisplay.Contains(Common.Nda.Curve.AxisType.AuxDut)))
                                    && unitType == unit)
                                {
                                    var unitName = GetUnit(t, true);
                                    cell = _btsExcel.GetCellValue(unitName);
                                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrRight);
                                }
                        }
                        else if (unitType == unit)
                        {
                            var unitName = GetUnit(t, true);
                            cell = _btsExcel.GetCellValue(unitName);
                            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrRight);
                        }
                    }
                    else if (unitType == unit)
                    {
                        // The this-qualified calls behave the same as the unqualified calls in the
                        // other branches.
                        string unitName = this.GetUnit(t, true);
                        cell = this._btsExcel.GetCellValue(unitName);
                        this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrRight);
                    }
                }
            }
            else
            {
                // A non-aux axis writes exactly one unit cell, matching its single title.
                var unitName = GetUnit(t, true);
                cell = _btsExcel.GetCellValue(unitName);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrRight);
            }
        }

        /// <summary>
        /// Writes the data cell or cells for one step and axis t. Aux axes produce one cell per
        /// matching channel, plus a copy for a paired cycle column, and non-aux axes produce one
        /// cell. lastStep is used only for DCIR. dicStyle caches the number style per axis across
        /// calls.
        /// </summary>
        private void WriteSingleStepData(Common.Nda.Curve.StepParam stepData, Common.Nda.Curve.StepParam lastStep,
            Common.Nda.Curve.AxisType t, float fRange, StreamWriter sw, int nRowIndex, ref int nColIndex,
            List<Common.AuxDataTypeWithFlag> listAuxData, Dictionary<long, AuxStepParam> dicAuxStepData, Dictionary<Common.Nda.Curve.AxisType, uint> dicStyle)
        {
            CT_Cell cell;
            // The same unit type drives the unit index, the style and the display conversion of
            // aux values.
            var type = Common.Nda.Curve.UnitType(t, _rateType);
            var rateIndex = _sysUnit.GetUnitIndex(type);
            uint style = 0;
            // The cache is keyed by axis only. After the first call for an axis, the stored style
            // is reused even if a later call passes a different fRange.
            if (dicStyle.ContainsKey(t))
                style = dicStyle[t];
            else
            {
                style = _btsExcel.GetStyle(_sysUnit, rateIndex, fRange);
                dicStyle[t] = style;
            }
            // radio is the string given to SetPointCount for rounding. If it is blank and the unit
            // index is positive, it is rebuilt from the numeric value of Common.Unit.GetRadio.
            var radio = _sysUnit.GetRadioStr(rateIndex, fRange);
            if (string.IsNullOrWhiteSpace(radio) && (int)rateIndex > 0)
            {
                int _nRadio = Common.Unit.GetRadio(rateIndex, fRange);
                radio = _nRadio.ToString();
            }

            // Computes cycleAxis and skipAxis once before the channel loop. These give the same
            // decisions that the title and unit writers make per channel, so the data row has a
            // cell under every title.
            if (Common.Nda.Curve.IsAuxData(t))
            {
                // Like the title and unit writers, this loop applies the SCRCRT
                // cycle-axis pairing, so its columns match theirs.
                Common.Nda.Curve.AxisType cycleAxis = Common.Nda.Curve.AxisType.EMPTY;
                // skipAxis is true for a standalone cycle axis whose base axis is in
                // ListCycleDisplay. It suppresses the cells of all channels, just as the title
                // writer writes no titles in that case.
                bool skipAxis = false;
                if (_startMode == Common.SystemSet.StartMode.SCRCRT)
                {
                    if (t == Common.Nda.Curve.AxisType.AuxChargeCapacity)
                        cycleAxis = Common.Nda.Curve.AxisType.AuxCycleChgCapacity;
                    else if (t == Common.Nda.Curve.AxisType.AuxDischargeCapacity)
                        cycleAxis = Common.Nda.Curve.AxisType.AuxCycleDisChgCapacity;
                    else if (t == Common.Nda.Curve.AxisType.AuxDut)
                        cycleAxis = Common.Nda.Curve.AxisType.AuxCycleDut;
                    else if (t == Common.Nda.Curve.AxisType.AuxCycleChgCapacity)
                        skipAxis = CustomReport.ListCycleDisplay.Contains(Common.Nda.Curve.AxisType.AuxChargeCapacity);
                    else if (t == Common.Nda.Curve.AxisType.AuxCycleDisChgCapacity)
                        skipAxis = CustomReport.ListCycleDisplay.Contains(Common.Nda.Curve.AxisType.AuxDischargeCapacity);
                    else if (t == Common.Nda.Curve.AxisType.AuxCycleDut)
                        skipAxis = CustomReport.ListCycleDisplay.Contains(Common.Nda.Curve.AxisType.AuxDut);
                }
                foreach (var var in listAuxData)
                {
                    var unit = Common.AuxDataType.UnitType(var.AuxDataTypee);
                    // The unit-type test must match the title writer's test, or data cells would
                    // appear under the wrong titles.
                    if (type == unit && !skipAxis)
                    {
                        AuxStepParam aux = null;
                        // The new custom aux types keep their values in DicCustomValue, keyed by
                        // NdcDataType, under the channel's AuxID. A missing AuxID or NdcDataType
                        // leaves aux null.
                        if (var.AuxDataTypee == Common.AuxDataType.type.NDC_NEW_CUSTOM ||        //新版本自定义辅助通道
                            var.AuxDataTypee == Common.AuxDataType.type.NDC_NEW_CUSTOM_LOUTER || //新版本自定义辅助通道对外部显示
                            var.AuxDataTypee == Common.AuxDataType.type.NDC_NEW_CUSTOM_GAS ||    //新版本自定义辅助通道气体
                            var.AuxDataTypee == Common.AuxDataType.type.NDC_NEW_CUSTOM_GAS_LOUTER)
                        {
                            if (dicAuxStepData.ContainsKey(var.AuxID) && dicAuxStepData[var.AuxID].DicCustomValue.ContainsKey(var.NdcDataType))
                                aux = dicAuxStepData[var.AuxID].DicCustomValue[var.NdcDataType];
                        }
                        else if ((int)var.AuxDataTypee > 1000)
                        {
                            if (dicAuxStepData.ContainsKey(var.AuxKey))
                                aux = dicAuxStepData[var.AuxKey];
                        }
                        else if (dicAuxStepData.ContainsKey(var.AuxID))
                            aux = dicAuxStepData[var.AuxID];
                        // value stays 0 when no aux entry is found or when t is not one of the
                        // axes handled below, so the column still gets a cell.
                        var value = 0.0;
                        if (aux != null)
                        {
                            if (t == Common.Nda.Curve.AxisType.VOLT_MAX)
                                value = aux.MaxVolt;
                            else if (t == Common.Nda.Curve.AxisType.VOLT_MIN)
                                value = aux.MinVolt;
                            else if (t == Common.Nda.Curve.AxisType.START_VOLT)
                                value = aux.StartVolt;
                            else if (t == Common.Nda.Curve.AxisType.END_VOLT)
                                value = aux.EndVolt;
                            else if (t == Common.Nda.Curve.AxisType.TEMP_MAX)
                            {
                                // TEMP_MAX also updates the class fields that the T_MAX_L, T_MAX_R
                                // and TEMP_MAX_STEP columns read later. Those columns only show
                                // this row's temperatures if they come after this one in the axis
                                // order.
                                value = aux.MaxTemp;
                                // max_temp_step only rises, and only channels whose NdcDataType is
                                // TEMP_MAXIN or TEMP_MAXOUT can raise it. Nothing in this method
                                // resets it.
                                if (value > max_temp_step)
                                {
                                    if (var.NdcDataType == Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_TYPE_TEMP_MAXIN ||
                                        var.NdcDataType == Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_TYPE_TEMP_MAXOUT)
                                    {
                                        max_temp_step = value;
                                    }
                                }
                                // left_temp_step takes the TEMP_MAXIN channel's value and
                                // right_temp_step the TEMP_MAXOUT channel's value. If several
                                // channels share a type, the last one in listAuxData wins.
                                if ( var.NdcDataType == Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_TYPE_TEMP_MAXIN)
                                {
                                    left_temp_step = value;
                                }
                                if( var.NdcDataType == Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_TYPE_TEMP_MAXOUT)
                                {
                                    right_temp_step = value;
                                }
                            }
                            else if (t == Common.Nda.Curve.AxisType.TEMP_MIN)
                            {
                                value = aux.MinTemp;
                                // min_temp_step only falls, and only channels of the same two
                                // NdcDataTypes can lower it. It is read later by the TEMP_MIN_STEP
                                // column.
                                if (value < min_temp_step)
                                {
                                    if(var.NdcDataType == Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_TYPE_TEMP_MAXIN ||
                                       var.NdcDataType == Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_TYPE_TEMP_MAXOUT)
                                    {
                                        min_temp_step = value;
                                    }
                                }
                            }
                            else if (t == Common.Nda.Curve.AxisType.TEMP_START)
                                value = aux.StartTemp;
                            else if (t == Common.Nda.Curve.AxisType.TEMP_END)
                                value = aux.EndTemp;
                            else if (t == Common.Nda.Curve.AxisType.IR_END)
                                value = aux.EndIR;
                        }
                        // A value equal to double.MaxValue or double.MinValue is written as 0
                        // instead of being converted.
                        if (value == double.MaxValue || value == double.MinValue)
                            value = 0;
                        // The raw value is converted to the display unit first and then rounded
                        // according to radio.
                        value = _sysUnit.ToDisplayValue(value, type);
                        value = _btsExcel.SetPointCount(value, radio);
                        cell = _btsExcel.GetCellValue(value);
                        // When the unit index is zero or negative, the cell's own style replaces
                        // the cached one. The replacement stays in style for the later channels in
                        // this loop.
                        if ((int)rateIndex <= 0)
                            style = cell.s;
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, style);
                        // The paired cycle column gets a copy of the base cell with the same value
                        // and style. This matches the extra title and unit written for it.
                        if (cycleAxis != Common.Nda.Curve.AxisType.EMPTY && CustomReport.ListCycleDisplay.Contains(cycleAxis))
                            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, style);
                    }
                }
            }
            else
            {
                // Every branch below only sets cell and possibly style. The single AddCell at the
                // end always writes exactly one cell for a non-aux axis.
                if (t == Common.Nda.Curve.AxisType.STEP_TYPE || t == Common.Nda.Curve.AxisType.StepType)
                {
                    string stepType = StepTypeText(stepData.StepTypee);
                    cell = _btsExcel.GetCellValue(stepType);
                }
                else if (t == Common.Nda.Curve.AxisType.T_MAX_L)
                {
                    // T_MAX_L, T_MAX_R, TEMP_MAX_STEP and TEMP_MIN_STEP read the class fields
                    // filled by the aux TEMP_MAX/TEMP_MIN columns. They are converted as Celsius
                    // and always rounded to 1 place.
                    var value = left_temp_step;
                    value = _sysUnit.ToDisplayValue(value, Common.Unit.type.CELSIUS);
                    value = _btsExcel.SetPointCount(value, 1);
                    cell = _btsExcel.GetCellValue(value);
                }
                else if (t == Common.Nda.Curve.AxisType.T_MAX_R)
                {
                    var value = right_temp_step;
                    value = _sysUnit.ToDisplayValue(value, Common.Unit.type.CELSIUS);
                    value = _btsExcel.SetPointCount(value, 1);
                    cell = _btsExcel.GetCellValue(value);
                }
                else if(t == Common.Nda.Curve.AxisType.TEMP_MAX_STEP)
                {
                    var value = max_temp_step;
                    value = _sysUnit.ToDisplayValue(value, Common.Unit.type.CELSIUS);
                    value = _btsExcel.SetPointCount(value, 1);
                    cell = _btsExcel.GetCellValue(value);
                }
                else if(t == Common.Nda.Curve.AxisType.TEMP_MIN_STEP)
                {
                    var value = min_temp_step;
                    value = _sysUnit.ToDisplayValue(value, Common.Unit.type.CELSIUS);
                    value = _btsExcel.SetPointCount(value, 1);
                    cell = _btsExcel.GetCellValue(value);
                }
                else if (t == Common.Nda.Curve.AxisType.SUPER_CAP)
                {
                    // The supercapacitor value is computed from the step, the file and the ndax
                    // config, then converted with the SUPER_CAP unit type.
                    var value = stepData.GetSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    value = _sysUnit.ToDisplayValue(value, Common.Unit.type.SUPER_CAP);
                    value = _btsExcel.SetPointCount(value, radio);
                    cell = _btsExcel.GetCellValue(value);
                }
                else if (t == Common.Nda.Curve.AxisType.CHG_MID_VOLT)
                {
                    // The charge and discharge middle voltages are read from the file for this
                    // step and converted with ToDisplayVolt.
                    var value = stepData.GetChgMidVolt(_file);
                    value = _sysUnit.ToDisplayVolt(value);
                    value = _btsExcel.SetPointCount(value, radio);
                    cell = _btsExcel.GetCellValue(value);
                }
                else if (t == Common.Nda.Curve.AxisType.DCHG_MID_VOLT)
                {
                    var value = stepData.GetDChgMidVolt(_file);
                    value = _sysUnit.ToDisplayVolt(value);
                    value = _btsExcel.SetPointCount(value, radio);
                    cell = _btsExcel.GetCellValue(value);
                }
                else if (t == Common.Nda.Curve.AxisType.TEST_TIME)
                {
                    // Unless single-step time display is on, the time before this step is added.
                    // For example, TestTime 30 and LastStepTotalTime 120 give 150 before
                    // conversion.
                    var value = stepData.TestTime;
                    if (!_sysDA.IsDisplaySignelStepTime)
                    {
                        value += stepData.LastStepTotalTime;
                    }

                    // Date-style unit indexes write the time as text formatted as a timestamp. All
                    // other units write a rounded number converted as step time.
                    if (rateIndex == Common.Unit.UnitIndex.DATE_8SEC || rateIndex == Common.Unit.UnitIndex.DATE_8SEC_ms)
                    {
                        string TestTime = _sysUnit.ToDisplayValueStr(value, Common.Unit.type.TIME_STAMP);
                        cell = _btsExcel.GetCellValue(TestTime);
                    }
                    else
                    {
                        value = _sysUnit.ToDisplayValue(value, Common.Unit.type.STEP_TIME);
                        value = _btsExcel.SetPointCount(value, radio);
                        cell = _btsExcel.GetCellValue(value);
                    }
                }
                else if (t == Common.Nda.Curve.AxisType.STEP_CAN_JUMP)
                {
                    // STEP_CAN_JUMP uses style 0. The unit-index check at the end can still
                    // replace that style.
                    var value = stepData.ToDisplayValue(t, _sysUnit, _testInfo.GetNdaxConfig());
                    cell = _btsExcel.GetCellValue(value);
                    style = _btsExcel.GetStyle(0);
                }
                else if (t == Common.Nda.Curve.AxisType.STEP_ID_EMBED)
                {
                    // When sub-step 1 is 0, the plain numeric StepID is written. Otherwise the
                    // step's text form, which the display routine builds, is written.
                    if (stepData.GetSubStepID(1) == 0)
                    {
                        cell = _btsExcel.GetCellValue(stepData.StepID);
                    }
                    else
                    {
                        var t1 = stepData.ToDisplayValueStr(t, _sysUnit, false,_testInfo.GetNdaxConfig());
                        cell = _btsExcel.GetCellValue(t1);
                    }
                }
                else if (t == Common.Nda.Curve.AxisType.START_DATE_TIME)
                {
                    // Start and end times are written as absolute date text to millisecond
                    // precision with the detail date-time style. That style is kept only when the
                    // unit index is positive.
                    var startDetaTime = _sysUnit.ToAbsTimeStr(stepData.StartATime,Common.Unit.type.DATE_millisecond);
                    cell = _btsExcel.GetCellValue(startDetaTime);
                    style = _styleDetailDateTime;
                }
                else if (t == Common.Nda.Curve.AxisType.END_DATE_TIME)
                {
                    var endDetaTime = _sysUnit.ToAbsTimeStr(stepData.EndATime, Common.Unit.type.DATE_millisecond);
                    cell = _btsExcel.GetCellValue(endDetaTime);
                    style = _styleDetailDateTime;
                }
                else if (t == Common.Nda.Curve.AxisType.DCIR)
                {
                    // DCIR needs the previous step, so a step passed with a null lastStep writes
                    // 0. The two Dcr settings and the step list are passed to the calculation.
                    var value = 0.0;
                    if (lastStep != null)
                        value = DcirCalculation.MackSingleDcir(_file, lastStep, stepData,
                            GetDcirConfig().Dcr1, GetDcirConfig().Dcr2, _testInfo.GetStep()).DCIR;
                    value = _sysUnit.ToDisplayValue(value, Common.Unit.type.OHM);
                    value = _btsExcel.SetPointCount(value, radio);
                    cell = _btsExcel.GetCellValue(value);
                }
                else if (t == Common.Nda.Curve.AxisType.DCIR_Recognized_END_DS)
                {
                    // GetDCIR_GARDELIX does not receive stepData, so its result depends on the
                    // file and configuration rather than on this row. It is rounded but not
                    // unit-converted.
                    var value =  GetDCIR_GARDELIX();
                    value = _btsExcel.SetPointCount(value, radio);
                    cell = _btsExcel.GetCellValue(value);
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(radio) && (int)rateIndex > 0)
                    {
                        int _nRadio = Common.Unit.GetRadio(rateIndex, fRange);
                        radio = _nRadio.ToString();
                    }
                    // All other axes take their display value from the step itself, using the ndax
                    // config and the test's step list.
                    var value = stepData.ToDisplayValue(t, _sysUnit, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                    value = _btsExcel.SetPointCount(value, radio);
                    cell = _btsExcel.GetCellValue(value);
                }
                // This runs after every branch. For a unit index of zero or below, any style
                // chosen in a branch is replaced by the cell's own style.
                if ((int) rateIndex <= 0)
                    style = cell.s;
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, style);
            }
        }

        /// <summary>
        /// Computes |V1 − V2| / ||I1| − |I2|| × 1000 from two process points chosen by
        /// configuration keyed on the step table name. For example, V1 = 3600, V2 = 3500, I1 = 1000
        /// and I2 = −2000 give 100 / 1000 × 1000 = 100. It returns 0 when a seek fails, when the
        /// current difference is zero, or when any exception occurs, such as a missing dictionary
        /// key or _file not being an NdcFile.
        /// </summary>
        public double GetDCIR_GARDELIX()
        {
            try
            {
                var chl = _testInfo.GetChl();
                var ListStepInfo = new List<Tuple<int, Common.StepType.type, int>>();
                // Fills ListStepInfo from the database. If the query returns no rows, the list
                // stays empty and is passed to the seek as it is.
                GetStepInfo_GARDELIX(ListStepInfo, chl);
                // TableName is the key into every sysSet process dictionary used below. A channel
                // without an entry throws KeyNotFoundException, which the catch turns into 0.
                var TableName = Common.MySql.GetStepFileName(chl, chl.TestID);
                var dbcLsit = ((Common.Ndc.NdcFile)_file).GetAllDbc();
                double DcirV = 0.0;
                double V1 = 0.0;
                double V2 = 0.0;
                double I1 = 0.0;
                double I2 = 0.0;
                // Moves the file to the first configured process point. Every V1 and I1 read below
                // comes from that position, so the seek must come first.
                if (!((Common.Ndc.NdcFile)_file).SeekDCIR_noCtrl(_sysConfig.sysSet.DicProcessV1_DCIR[TableName], ListStepInfo, (Common.Ndc.NdcFile)_file, 0, null))
                    return DcirV;
                if (!_sysConfig.sysSet.DicIsMainVolt_Process[TableName])
                {
                    // When main voltage is not used, V1 comes from the DBC signal whose name
                    // matches the configured BMS voltage name. The file is first sought to that
                    // signal's key at the current SeqID. If several signals match, the last one
                    // wins, and if none match, V1 stays 0.
                    foreach (var item in dbcLsit)
                    {
                        if (item.Item3.strName == _sysConfig.sysSet.DicBMSVolt_Process[TableName])
                        {
                            _file.Seek(Common.Ndc.AuxKey.GetDBCKey((int)item.Item3.AuxID), _file.SeqID());
                            V1 = ((Common.Ndc.NdcFile)_file).DbcValue(item.Item3);
                        }
                    }
                }
                else
                {
                    // Main-channel voltage is read in the MVOLT unit index, and main current below
                    // in UCURR.
                    V1 = _file.Volt(Common.Unit.UnitIndex.MVOLT);
                }
                if (!_sysConfig.sysSet.DicIsMainCurr_Process[TableName])
                {
                    foreach (var item in dbcLsit)
                    {
                        if (item.Item3.strName == _sysConfig.sysSet.DicBMSCurr_Process[TableName])
                        {
                            _file.Seek(Common.Ndc.AuxKey.GetDBCKey((int)item.Item3.AuxID), _file.SeqID());
                            I1 = ((Common.Ndc.NdcFile)_file).DbcValue(item.Item3);
                        }
                    }
                }
                else
                {
                    I1 = _file.Curr(Common.Unit.UnitIndex.UCURR);
                }

                // Moves to the second process point. V2 and I2 are read with the same source
                // choices as V1 and I1.
                if (!((Common.Ndc.NdcFile)_file).SeekDCIR_noCtrl(_sysConfig.sysSet.DicProcessV2_DCIR[TableName], ListStepInfo, (Common.Ndc.NdcFile)_file, 0, null))
                    return DcirV;
                if (!_sysConfig.sysSet.DicIsMainVolt_Process[TableName])
                {
                    foreach (var item in dbcLsit)
                    {
                        if (item.Item3.strName == _sysConfig.sysSet.DicBMSVolt_Process[TableName])
                        {
                            _file.Seek(Common.Ndc.AuxKey.GetDBCKey((int)item.Item3.AuxID), _file.SeqID());
                            V2 = ((Common.Ndc.NdcFile)_file).DbcValue(item.Item3);
                        }

                    }
                }
                else
                {
                    V2 = _file.Volt(Common.Unit.UnitIndex.MVOLT);
                }
                if (!_sysConfig.sysSet.DicIsMainCurr_Process[TableName])
                {
                    foreach (var item in dbcLsit)
                    {
                        if (item.Item3.strName == _sysConfig.sysSet.DicBMSCurr_Process[TableName])
                        {
                            _file.Seek(Common.Ndc.AuxKey.GetDBCKey((int)item.Item3.AuxID), _file.SeqID());
                            I2 = ((Common.Ndc.NdcFile)_file).DbcValue(item.Item3);
                        }

                    }
                }
                else
                {
                    I2 = _file.Curr(Common.Unit.UnitIndex.UCURR);
                }
                // Only the magnitudes of the currents are compared, so current direction does not
                // affect the result.
                var dIt = Math.Abs(Math.Abs(I1) - Math.Abs(I2));
                // A zero magnitude difference returns 0 instead of dividing by zero.
                if (Common.BTS.IsZero(dIt))
                    return 0;
                DcirV = Math.Abs(V1 - V2) / dIt * 1000;
                return DcirV;
            }
            catch (Exception err)
            {
                Common.LogFile.LogErr("GetDCIR_GARDELIX" + err.ToString());
                return 0;
            }

        }

        /// <summary>
        /// Loads the steps of the channel's test from MySQL in ascending step_id order. Each step
        /// becomes a tuple of step_id, step type and a running counter. The counter rises only for
        /// steps that are not CANJUMP, so types CC, CANJUMP, REST get counters 1, 1, 2.
        /// </summary>
        private void GetStepInfo_GARDELIX(List<Tuple<int, Common.StepType.type, int>> ListStepInfo, Common.Channel chl)
        {
            string sql = "select step_type, step_id from h_bts613_step where dev_uid = " + Common.ValueValidate.MakeDevUid(24, chl.DevID).ToString()
              + " and unit_id = " + chl.UnitIDDisplay.ToString() + " and chl_id = " + chl.ChlID.ToString() + " and test_id = " + chl.TestID.ToString() + " order by step_id asc";
            var _data = Common.MySqlHelper.Execute(chl.SvrIP, sql, false);
            // With no rows, the method returns before clearing, so the caller's list keeps
            // whatever it held.
            if (_data == null || _data.Count <= 0)
                return;
            // The list is cleared only once rows are known to exist, so the result holds exactly
            // the returned steps.
            ListStepInfo.Clear();
            Common.StepType.type nType = 0;
            int nRecordType = 0;
            for (int i = 0; i < _data.Count; i++)
            {
                nType = (Common.StepType.type)Common.Sql.ParseInt32(_data, i, "step_type");
                if (nType != Common.StepType.type.CANJUMP)
                    nRecordType++;
                ListStepInfo.Add(new Tuple<int, Common.StepType.type, int>(Common.Sql.ParseInt32(_data, i, "step_id"), nType, nRecordType));
            }
            if (ListStepInfo.Count == 0)
            {
                Common.LogFile.LogErr(string.Format("通道{0}获取工步失败,数据未上传完成!",chl.ToString()));
            }
        }

        /// <summary>
        /// Writes the device-log sheet when the sheet-writing event fires. Row 0 holds five titles:
        /// index, SeqID, time, level and event. Each log that passes the level filters gets its own
        /// row after that.
        /// </summary>
        private void OnWriteLog(CT_SheetData.EventWriteSheet e)
        {
            var sw = e.stream;
            var cell = new CT_Cell();
            var nRowIndex = 0; 
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            var nColIndex = 0;
            //序号
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.index);
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            //SeqID
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.seqID);
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            //时间
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.time);
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            //级别
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.grade);
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            //事件
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.Event);
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            _btsExcel.AddRowTail(sw);

            // index counts only the rows actually written, so numbering stays continuous after
            // filtered logs are skipped.
            var index = 1;
            foreach (var log in GetAllLogData())
            {
                var level = Common.Resource.Resource.undefine;
                var logStr = string.Empty;

                var nLeaver = Common.DevLogItem.LogLeaver.undefine2;
                var nCode = log.LogCode;
                // The log-definition table is chosen by file kind: the plus table for plus NDC
                // versions, the 9 table for 9s files, and the default table otherwise. Each
                // table's Text call takes different log fields.
                if (Common.Ndc.NdcDefine.IsPlus(log.NdcVersion))
                {
                    if (Common.DevLog.GetInstance().DicLogsPlus.ContainsKey(log.LogCode))
                    {
                        nLeaver = Common.DevLog.GetInstance().DicLogsPlus[log.LogCode].LogLeaverr;
                        level = Common.DevLog.GetInstance().DicLogsPlus[log.LogCode].LogLeaverStr();
                        logStr = Common.DevLog.GetInstance().DicLogsPlus[log.LogCode]
                            .Text(log.LogCode, _language, log.Value1, log.Value2, log.Value3, log.Value4, log.Value5);
                    }
                    else
                        logStr = string.Format("{0}：{1}", Common.Resource.Resource.undefineLog, nCode);
                }
                else if (_file.Is9s())
                {
                    if (Common.DevLog.GetInstance().DicLogs9.ContainsKey(log.LogCode))
                    {
                        nLeaver = Common.DevLog.GetInstance().DicLogs9[log.LogCode].LogLeaverr;
                        level = Common.DevLog.GetInstance().DicLogs9[log.LogCode].LogLeaverStr();
                        logStr = Common.DevLog.GetInstance().DicLogs9[log.LogCode].Text(_language);
                    }
                    else
                        logStr = string.Format("{0}：0x{1:X}", Common.Resource.Resource.undefineLog, nCode);
                }
                else
                {
                    if (Common.DevLog.GetInstance().DicLogs.ContainsKey(log.LogCode))
                    {
                        nLeaver = Common.DevLog.GetInstance().DicLogs[log.LogCode].LogLeaverr;
                        level = Common.DevLog.GetInstance().DicLogs[log.LogCode].LogLeaverStr();
                        logStr = Common.DevLog.GetInstance().DicLogs[log.LogCode]
                            .Text(log.LogCode, _language, log.CEng, log.DEng, log.Volt, log.Curr);
                    }
                    else if (_file != null && _file as Common.Ndc.NdcFile != null && ((Common.Ndc.NdcFile) _file).Smbus.Exists(log.LogCode))
                    {
                        nLeaver = Common.DevLogItem.LogLeaver.tip;
                        level = "SMBUS";
                        logStr = ((Common.Ndc.NdcFile) _file).SmbusStingValue(log.LogCode, log.RealID);
                    }
                    else
                        logStr = string.Format("{0}：0x{1:X}", Common.Resource.Resource.undefineLog, nCode);
                }

                // Each level is shown only if its display setting is on. Every level above warning
                // is controlled by the error-log setting.
                if ((nLeaver == Common.DevLogItem.LogLeaver.record && !_sysDA.IsDisplayRecordLog)
                    || (nLeaver == Common.DevLogItem.LogLeaver.tip && !_sysDA.IsDisplayTipLog)
                    || (nLeaver == Common.DevLogItem.LogLeaver.warning && !_sysDA.IsDisplayWarningLog)
                    || (nLeaver > Common.DevLogItem.LogLeaver.warning && !_sysDA.IsDisplayErrLog))
                    continue;

                // The row index advances only for logs that pass the filter, so no empty rows are
                // written.
                nRowIndex++;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                nColIndex = 0;
                //序号
                cell = _btsExcel.GetCellValue(index++);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.Style0);
                //SEQID
                cell = _btsExcel.GetCellValue(log.SeqID);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.Style0);
                //时间
                cell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(log.Time, Common.Unit.type.DATE_millisecond));
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _styleDetailDateTime);
                //级别
                cell = _btsExcel.GetCellValue(level);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
                //事件
                cell = _btsExcel.GetCellValue(logStr);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _btsExcel.StyleStrLeft);
                _btsExcel.AddRowTail(sw);
                // After each row, once the underlying stream is longer than 10 × 1024 × 1024 =
                // 10,485,760 bytes, FlushMemory is called on the sheet.
                if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                {
                    e.Sheet.FlushMemory(e.stream);
                }
            }
        }
    }
}
