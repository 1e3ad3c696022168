/*
 * Writes the opening sections of a custom spreadsheet report into a StreamWriter through the
 * _btsExcel helper. Every row is opened with AddRowHead and closed with AddRowTail, and cells are
 * added between them at explicit row and column indices. Each cell value first goes through
 * GetCellValue, whose v, t and s parts are then passed to AddCell. OnWriteUnit writes a fixed
 * block of rows: the report file name, the device and channel IDs, the start and end times, the
 * data file path, and an optional unit table. OnWriteTest writes the items chosen in
 * CustomReport.ListChlInfo as label/value pairs, three pairs per row, with NextPos wrapping the
 * rows. Its values come from Step or Step9, depending on the file's Is9s, and from the channel
 * returned by GetChl; it ends by writing a title row and passing that row's index to
 * OnWriteStepInfo.
 */
using ChlInfo = Common.CustomReportParam.ChlInfo;
using System;
using Common;
using System.IO;
using Common.Resource;
using System.Linq;


namespace BTSDALib.Export
{
    public partial class ExportCustomExcel : ExportCustomBase
    {
        #region BtsTest

        /// <summary>
        /// 绘制设备信息
        /// </summary>
        /// <param name="sw"></param>
        private void OnWriteUnit(StreamWriter sw)
        {
            // Rows are numbered from 0 here, and every AddRowHead below is matched by an
            // AddRowTail before the next row opens, so no two rows are ever open at once.
            int nRow = 0;

            _btsExcel.AddRowHead(sw, nRow, 0);

            int col = 0;
            // Only the file-name part of ReportPath goes into the title cell, so the directory is
            // not shown.
            var value = _btsExcel.GetCellValue(Path.GetFileName(ReportPath));
            // col is not advanced because this row holds a single cell.
            _btsExcel.AddCell(sw, nRow, col, value.v, value.t, value.s);

            _btsExcel.AddRowTail(sw);
            nRow++;

            col = 0;
            _btsExcel.AddRowHead(sw, nRow, 0);

            // Row 1 starts with the device label at column 0. When GetChl returns null, the row is
            // closed after the label and columns 1 to 3 stay empty.
            value = _btsExcel.GetCellValue(Resource.device);
            _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);

            var chl = _testInfo.GetChl();
            if (chl != null)
            {
                // 设备号
                value = _btsExcel.GetCellValue(chl.DevID);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                // 通道通讯序号
                value = _btsExcel.GetCellValue(chl.UnitIDDisplay);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                // 显示通道号
                value = _btsExcel.GetCellValue(chl.ChlIDDisplay);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
            }
            _btsExcel.AddRowTail(sw);
            nRow++;

            col = 0;
            _btsExcel.AddRowHead(sw, nRow, 0);

            // Each col++ after a cell plus the extra col++ leaves one blank column. The labels
            // land at columns 0 and 4 and the values at columns 2 and 6: label 0, skip 1, value 2,
            // skip 3, label 4, skip 5, value 6.
            value = _btsExcel.GetCellValue(Resource.StartTime);
            _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
            col++;
            value = _btsExcel.GetCellValue(_testInfo.GetStartTime());
            _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
            col++;
            value = _btsExcel.GetCellValue(Resource.endTime);
            _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
            col++;
            value = _btsExcel.GetCellValue(_testInfo.GetEndTime());
            _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
            _btsExcel.AddRowTail(sw);
            nRow++;

            col = 0;
            _btsExcel.AddRowHead(sw, nRow, 0);

            // The path row follows the same label-at-0, value-at-2 layout as the time row above.
            value = _btsExcel.GetCellValue(Resource.ndaFilePath);
            _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
            col++;
            value = _btsExcel.GetCellValue(_testInfo.NdaFilePath());
            _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
            // nRow is not advanced after this tail. The optional block advances it at its start,
            // so row numbers stay consecutive whether or not that block runs.
            _btsExcel.AddRowTail(sw);

            // When DisplayUnitList is set, three more rows follow: a title row (row 4), a row of
            // quantity names (row 5) and a row of unit strings (row 6).
            if (CustomReport.DisplayUnitList)
            {
                nRow++;
                col = 0;
                _btsExcel.AddRowHead(sw, nRow, 0);

                value = _btsExcel.GetCellValue(Resource.unitList);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                _btsExcel.AddRowTail(sw);
                nRow++;
                col = 0;
                _btsExcel.AddRowHead(sw, nRow, 0);

                // These header cells use StyleStrMiddle instead of the style returned by
                // GetCellValue. The nine names fill columns 0 to 8.
                value = _btsExcel.GetCellValue(Resource.time);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(Resource.curr);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(Resource.volt);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(Resource.cap);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(Resource.eng);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(Resource.pow);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(Resource.ir);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(Resource.temp);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(Resource.airPressure);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                _btsExcel.AddRowTail(sw);
                nRow++;
                col = 0;
                _btsExcel.AddRowHead(sw, nRow, 0);

                // The unit row must follow the same Unit.type order as the names above, so each
                // unit sits under its own name. Time uses time_Auto here, while the record text in
                // OnWriteTest uses Unit.type.time.
                value = _btsExcel.GetCellValue(_sysUnit.GetUnitStr(Unit.type.time_Auto));
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(_sysUnit.GetUnitStr(Unit.type.curr));
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(_sysUnit.GetUnitStr(Unit.type.volt));
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(_sysUnit.GetUnitStr(Unit.type.cap));
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(_sysUnit.GetUnitStr(Unit.type.eng));
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(_sysUnit.GetUnitStr(Unit.type.pow));
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(_sysUnit.GetUnitStr(Unit.type.ir));
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(_sysUnit.GetUnitStr(Unit.type.temp));
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                value = _btsExcel.GetCellValue(_sysUnit.GetUnitStr(Unit.type.airPressure));
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, _btsExcel.StyleStrMiddle);
                _btsExcel.AddRowTail(sw);
            }
        }
        /// <summary>
        /// 移到下一个单元格位置,满行后换行
        /// </summary>
        /// <param name="sw"></param>
        private void NextPos(StreamWriter sw, ref int nRow, ref int nCol)
        {
            // Callers leave nCol on the value column of the pair they just wrote. A value at
            // column 8 fills the row, so the current row is closed and row nRow+1 is opened with
            // the column reset to 0.
            if (nCol >= 8)
            {
                _btsExcel.AddRowTail(sw);
                nRow++;
                _btsExcel.AddRowHead(sw, nRow, 0);
                nCol = 0;
            }
            else
            {
                // Otherwise the position moves one column on, to where the next label goes. For
                // example, after a value at column 2 the next label starts at column 3.
                nCol++;
            }
        }
        /// <summary>
        /// 绘制测试信息
        /// </summary>
        /// <param name="sw"></param>
        private void OnWriteTest(StreamWriter sw)
        {
            // Row 0 holds only the section title. It stays open until the first NextPos call
            // closes it, or until the final AddRowTail if no item is selected.
            int nRow = 0;
            _btsExcel.AddRowHead(sw, nRow, 0);

            int col = 0;
            var value = _btsExcel.GetCellValue(Resource.testInfo);
            _btsExcel.AddCell(sw, nRow, col, value.v, value.t, value.s);

            // Setting col to 9 makes the first NextPos take its wrap branch (9 >= 8). Row 0 is
            // therefore closed and the first item starts at row 1, column 0.
            col = 9;
            // sValue is reused by every block. The start-step block relies on this initial empty
            // value, while later blocks reset it themselves.
            string sValue = string.Empty;

            Step step = _testInfo.GetStep();

            bool isS9 = false;
            Step9 step9 = null;
            // For a 9s file, step is cleared so that every non-9s branch below, and the
            // current-range override, sees null. Step9 supplies the values instead.
            if (_file != null && _file.Is9s())
            {
                step = null;

                step9 = _testInfo.GetStep9();
                isS9 = true;
            }

            var chl = _testInfo.GetChl();

            // Each item block follows the same pattern: NextPos, label at col, col++, then the
            // value at ++col, two columns after the label. Three pairs fit in one row, with labels
            // at columns 0, 3 and 6 and values at 2, 5 and 8.
            if (CustomReport.ListChlInfo.Contains(ChlInfo.Protect))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.startStep);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                if (isS9)
                {
                    if (step9 != null)
                    {
                        sValue = step9.StartStepID.ToString();
                    }
                }
                else
                {
                    if (step != null)
                    {
                        sValue = step.StartStepID.ToString();
                    }
                }
                // A missing start step, whether from a null step or from the 9s branch finding no
                // Step9, shows as "-".
                if (string.IsNullOrWhiteSpace(sValue))
                {
                    sValue = "-";
                }
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }
            // The Voltage flag controls four separate blocks: upper voltage, lower voltage, upper
            // current and lower current. They are placed in this order so that, with every item
            // enabled, all four fall in column 3 of rows 1 to 4.
            if (CustomReport.ListChlInfo.Contains(ChlInfo.Voltage))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.VoltH);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);

                sValue = string.Empty;
                if (isS9)
                {
                    if (step9 != null)
                    {
                        // Only the protection values of the first entry in ListStep are read. An
                        // empty list leaves sValue empty, and the cell then shows "-".
                        if (step9.ListStep.Count > 0)
                        {
                            sValue = _sysUnit.ToDisplayVoltStr(step9.ListStep[0].Prt.PrtVoltH, true);
                        }
                    }

                    // The volt unit is appended only to a real value, so the placeholder "-" never
                    // carries a unit.
                    if (string.IsNullOrWhiteSpace(sValue))
                    {
                        sValue = "-";
                    }
                    else
                    {
                        sValue += _sysUnit.GetUnitStr(Unit.type.volt);
                    }
                }
                else
                {
                    if (step != null)
                    {
                        if (step.ListStep.Count > 0)
                        {
                            sValue = _sysUnit.ToDisplayVoltStr(step.ListStep[0].Prt.prtVoltH, true);
                        }
                    }

                    if (string.IsNullOrWhiteSpace(sValue))
                    {
                        sValue = "-";
                    }
                    else
                    {
                        sValue += _sysUnit.GetUnitStr(Unit.type.volt);
                    }
                }
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }
            if (CustomReport.ListChlInfo.Contains(ChlInfo.BatterSN))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.batterySn);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                // The battery serial number comes straight from _testInfo and is the same for 9s
                // and other files.
                sValue = _testInfo.GetSn();
                if (string.IsNullOrWhiteSpace(sValue))
                {
                    sValue = "-";
                }
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }
            if (CustomReport.ListChlInfo.Contains(ChlInfo.Cycle))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.cycleCount);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                // The cycle count is the number of entries in _listCycle, not a value taken from
                // the step data.
                value = _btsExcel.GetCellValue(_listCycle.Count.ToString());
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }
            if (CustomReport.ListChlInfo.Contains(ChlInfo.Voltage))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.VoltL);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                sValue = string.Empty;
                if (isS9)
                {
                    if (step9 != null)
                    {
                        if (step9.ListStep.Count > 0)
                        {
                            sValue = _sysUnit.ToDisplayVoltStr(step9.ListStep[0].Prt.PrtVoltL, true);
                        }
                    }
                    if (string.IsNullOrWhiteSpace(sValue))
                    {
                        sValue = "-";
                    }
                    else
                    {
                        sValue += _sysUnit.GetUnitStr(Unit.type.volt);
                    }
                }
                else
                {
                    if (step != null)
                    {
                        if (step.ListStep.Count > 0)
                        {
                            sValue = _sysUnit.ToDisplayVoltStr(step.ListStep[0].Prt.prtVoltL, true);
                        }
                    }

                    if (string.IsNullOrWhiteSpace(sValue))
                    {
                        sValue = "-";
                    }
                    else
                    {
                        sValue += _sysUnit.GetUnitStr(Unit.type.volt);
                    }
                }

                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }
            if (CustomReport.ListChlInfo.Contains(ChlInfo.Creator))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.creator);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);

                sValue = string.Empty;
                if (isS9)
                {
                    if (step9 != null)
                    {
                        // The creator text is read from whichever step object matches the file
                        // type. A null object or blank text gives "-".
                        sValue = step9.Creator;
                    }
                }
                else
                {
                    if (step != null)
                    {
                        sValue = step.Creator;
                    }
                }
                if (string.IsNullOrWhiteSpace(sValue))
                {
                    sValue = "-";
                }
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }

            // chgParalRange is passed to every current conversion below (the record, upper current
            // and lower current). It stays 0 when there is no channel.
            float chgParalRange = 0;
            if (chl != null)
            {
                // !!! mark CCCV 6000K统一处理,不再区分老通道的量程
                chgParalRange = chl.ChgParalRange;
            }

            if (step != null)
            {
                if (step.ListStep.Count > 0)
                {
                    // The channel's range is replaced by the first step's CurrRange text when that
                    // text is present. This happens only for non-9s files, because step is null
                    // for 9s. float.Parse throws if the text is not a number in the current
                    // culture.
                    if (!string.IsNullOrWhiteSpace(step.ListStep[0].Prt.CurrRange))
                    {
                        // !!! mark CCCV 6000K统一处理,不再区分老通道的量程
                        chgParalRange = float.Parse(step.ListStep[0].Prt.CurrRange);
                    }
                }
            }

            // The record cell combines time, voltage and current into one text, separated by "/"
            // and each followed by its unit.
            if (CustomReport.ListChlInfo.Contains(ChlInfo.Record))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.record);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                sValue = string.Empty;
                if (isS9)
                {
                    if (step9 != null)
                    {
                        if (step9.ListStep.Count > 0)
                        {
                            // Any part that converts to blank text is written as "0", so the
                            // three-part shape is kept. For example, time "10", blank voltage and
                            // current "2" give 10, time unit, "/", 0, volt unit, "/", 2, current
                            // unit.
                            string sTemp = _sysUnit.ToDisplayTimeStr(step9.ListStep[0].Prt.RecordTime, true);
                            if (string.IsNullOrWhiteSpace(sTemp))
                            {
                                sValue += "0";
                            }
                            else
                            {
                                sValue += sTemp;
                            }
                            sValue += _sysUnit.GetUnitStr(Unit.type.time) + "/";

                            sTemp = _sysUnit.ToDisplayVoltStr(step9.ListStep[0].Prt.RecordVolt, true);
                            if (string.IsNullOrWhiteSpace(sTemp))
                            {
                                sValue += "0";
                            }
                            else
                            {
                                sValue += sTemp;
                            }
                            sValue += _sysUnit.GetUnitStr(Unit.type.volt) + "/";

                            sTemp = _sysUnit.ToDisplayCurrStr(step9.ListStep[0].Prt.RecordCurr, chgParalRange, true);
                            if (string.IsNullOrWhiteSpace(sTemp))
                            {
                                sValue += "0";
                            }
                            else
                            {
                                sValue += sTemp;
                            }
                            sValue += _sysUnit.GetUnitStr(Unit.type.curr);
                        }
                    }
                }
                else
                {
                    if (step != null)
                    {
                        if (step.ListStep.Count > 0)
                        {
                            string sTemp = _sysUnit.ToDisplayTimeStr(step.ListStep[0].Prt.recordTime, true);
                            if (string.IsNullOrWhiteSpace(sTemp))
                            {
                                sValue += "0";
                            }
                            else
                            {
                                sValue += sTemp;
                            }
                            sValue += _sysUnit.GetUnitStr(Unit.type.time) + "/";

                            sTemp = _sysUnit.ToDisplayVoltStr(step.ListStep[0].Prt.recordVolt, true);
                            if (string.IsNullOrWhiteSpace(sTemp))
                            {
                                sValue += "0";
                            }
                            else
                            {
                                sValue += sTemp;
                            }
                            sValue += _sysUnit.GetUnitStr(Unit.type.volt) + "/";

                            sTemp = _sysUnit.ToDisplayCurrStr(step.ListStep[0].Prt.recordCurr, chgParalRange, true);
                            if (string.IsNullOrWhiteSpace(sTemp))
                            {
                                sValue += "0";
                            }
                            else
                            {
                                sValue += sTemp;
                            }
                            sValue += _sysUnit.GetUnitStr(Unit.type.curr);
                        }
                    }
                }

                // sValue stays empty only when there is no step object or its ListStep is empty.
                // In that case the whole record shows "-" instead of zeros.
                if (string.IsNullOrWhiteSpace(sValue))
                {
                    sValue = "-";
                }
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }

            if (CustomReport.ListChlInfo.Contains(ChlInfo.Voltage))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.currH);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                sValue = string.Empty;
                if (isS9)
                {
                    if (step9 != null)
                    {
                        if (step9.ListStep.Count > 0)
                        {
                            // The upper current limit is converted using chgParalRange, which was
                            // settled above.
                            sValue = _sysUnit.ToDisplayCurrStr(step9.ListStep[0].Prt.PrtCurrH, chgParalRange, true);
                        }
                    }

                    if (string.IsNullOrWhiteSpace(sValue))
                    {
                        sValue = "-";
                    }
                    else
                    {
                        sValue += _sysUnit.GetUnitStr(Unit.type.curr);
                    }
                }
                else
                {
                    if (step != null)
                    {
                        if (step.ListStep.Count > 0)
                        {
                            sValue = _sysUnit.ToDisplayCurrStr(step.ListStep[0].Prt.prtCurrH, chgParalRange, true);
                        }
                    }

                    if (string.IsNullOrWhiteSpace(sValue))
                    {
                        sValue = "-";
                    }
                    else
                    {
                        sValue += _sysUnit.GetUnitStr(Unit.type.curr);
                    }
                }

                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }
            if (CustomReport.ListChlInfo.Contains(ChlInfo.Remark))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.remark);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                sValue = string.Empty;
                // A remark is read only for non-9s files, so a 9s file always shows "-" here.
                if (!isS9)
                {
                    if (step != null)
                    {
                        sValue = step.Remark;
                    }
                }
                if (string.IsNullOrWhiteSpace(sValue))
                {
                    sValue = "-";
                }
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }

            if (CustomReport.ListChlInfo.Contains(ChlInfo.ChlRange))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.VoltageRange);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                sValue = string.Empty;
                if (chl != null)
                {
                    // The channel's VoltRange is first converted to a base value using the
                    // channel-setting voltage-range unit index, then shown in the display voltage
                    // unit with that unit appended. Unlike most items, this value is not checked
                    // for blank text.
                    sValue = string.Format("{0}{1}", _sysUnit.ToDisplayVolt(SystemUnit.ToBaseValue(chl.VoltRange, Unit.UnitIndex.UnitIndex_DispVRangeChlSet)), _sysUnit.GetUnitStr(Unit.type.volt));
                }
                else
                {
                    sValue = "-";
                }
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }

            if (CustomReport.ListChlInfo.Contains(ChlInfo.Voltage))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.currL);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                sValue = string.Empty;
                if (isS9)
                {
                    if (step9 != null)
                    {
                        if (step9.ListStep.Count > 0)
                        {
                            // The lower current limit is converted with the same chgParalRange as
                            // the upper limit, so both are shown on the same range.
                            sValue = _sysUnit.ToDisplayCurrStr(step9.ListStep[0].Prt.PrtCurrL, chgParalRange, true);
                        }
                    }

                    if (string.IsNullOrWhiteSpace(sValue))
                    {
                        sValue = "-";
                    }
                    else
                    {
                        sValue += _sysUnit.GetUnitStr(Unit.type.curr);
                    }
                }
                else
                {
                    if (step != null)
                    {
                        if (step.ListStep.Count > 0)
                        {
                            sValue = _sysUnit.ToDisplayCurrStr(step.ListStep[0].Prt.prtCurrL, chgParalRange, true);
                        }
                    }

                    if (string.IsNullOrWhiteSpace(sValue))
                    {
                        sValue = "-";
                    }
                    else
                    {
                        sValue += _sysUnit.GetUnitStr(Unit.type.curr);
                    }
                }
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }

            // 补空位
            if (CustomReport.ListChlInfo.Count == Common.CustomReportParam.AllChlInfo.Count())
            {
                // This runs only when ListChlInfo has as many entries as AllChlInfo. With all
                // items present, eleven pairs fill rows 1 to 3 and reach column 3 of row 4. The
                // "-" pair takes columns 6 to 8, so the current range starts row 5 at column 0,
                // directly under the voltage range.
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue("-");
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                value = _btsExcel.GetCellValue("-");
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }

            if (CustomReport.ListChlInfo.Contains(ChlInfo.ChlRange))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.currRange);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                sValue = string.Empty;
                if (chl != null)
                {
                    // GetCurrRangeStr is given _sysUnit so that it can format the range in the
                    // current display units. Blank text falls back to "-".
                    sValue = chl.GetCurrRangeStr(_sysUnit);
                }

                if (string.IsNullOrWhiteSpace(sValue))
                {
                    sValue = "-";
                }
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }
            if (CustomReport.ListChlInfo.Contains(ChlInfo.StartTime))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.StartTime);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                // The start time and barcode values are written as returned, with no "-" fallback
                // for blank text.
                value = _btsExcel.GetCellValue(_testInfo.GetStartTime());
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }
            if (CustomReport.ListChlInfo.Contains(ChlInfo.Barcode))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.barcode);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                value = _btsExcel.GetCellValue(_testInfo.GetBarcode());
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }
            if (CustomReport.ListChlInfo.Contains(ChlInfo.BatteryMass))
            {
                NextPos(sw, ref nRow, ref col);
                value = _btsExcel.GetCellValue(Resource.batteryMas);
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                sValue = string.Empty;

                if (!isS9)
                {
                    if (step != null)
                    {
                        // The battery mass is read only for non-9s files with a step object. Every
                        // other case shows "-".
                        sValue = _testInfo.GetBatteryMass(step);
                    }
                }

                if (string.IsNullOrWhiteSpace(sValue))
                {
                    sValue = "-";
                }
                else
                {
                    // The mass unit depends on the step's rate type. The same rate-type lookup
                    // chooses both the conversion and the appended unit text, so the number and
                    // its unit agree.
                    sValue = SystemUnit.ToDisplayValueStr(sValue, Step.GetBatteryMassUnit(_testInfo.GetRateType(step)), 1000.0F, true) + Unit.GetUnit(Step.GetBatteryMassUnit(_testInfo.GetRateType(step)));
                }
                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }
            if (CustomReport.ListChlInfo.Contains(ChlInfo.SpecialCap))
            {
                // 比容量设置为额定比容量
                bool isSpecificCap = Step.IsSpecificCap(_testInfo.GetRateType(step));
                // The label is chosen from the rate type, while the value branch below is chosen
                // by whether GetSpecificCap returns text. The two choices are made independently
                // of each other.
                NextPos(sw, ref nRow, ref col);
                if (isSpecificCap)
                {
                    value = _btsExcel.GetCellValue(Resource.NominalSpecificCap);
                }
                else
                {
                    value = _btsExcel.GetCellValue(Resource.capMult);
                }
                _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
                sValue = string.Empty;

                if (isS9)
                {
                    // A 9s file always shows "-" for this item, whichever label was chosen.
                    sValue = "-";
                }
                else
                {
                    sValue = _testInfo.GetSpecificCap(step);
                    if (!string.IsNullOrWhiteSpace(sValue))
                    {
                        Step.RateType nRateType = _testInfo.GetRateType(step);
                        // sMass is the battery mass as display text, in the unit that belongs to
                        // the rate type. It becomes the divisor for the ratio below.
                        string sMass = SystemUnit.ToDisplayValueStr(_testInfo.GetBatteryMass(step), Step.GetBatteryMassUnit(nRateType), 1000.0F, true);

                        double dbMass = 0;
                        // dbCap holds the parsed mass and dbMass holds the ratio. For example, a
                        // rate display value of 300 with a mass of "2" gives 150. A blank or zero
                        // mass leaves the ratio at 0, which avoids dividing by zero. double.Parse
                        // throws if sMass is not a number.
                        double dbCap = string.IsNullOrEmpty(sMass) ? 0 : double.Parse(sMass);
                        if (!string.IsNullOrEmpty(sMass) && dbCap != 0)
                        {
                            dbMass = SystemUnit.ToDisplayValue(sValue, Unit.UnitIndex.UnitIndex_Rate) / dbCap;
                        }

                        // Rate types up to KRT_DurEnd are converted back to a base value using the
                        // per-rate index and then formatted as a per-minute rate. Later rate types
                        // print the raw ratio.
                        if (nRateType <= Step.RateType.KRT_DurEnd)
                        {
                            sValue = _sysConfig.SysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(dbMass, Unit.UnitIndex.UnitIndex_RatePer), Unit.type.raterivative_Rate_PerMin, 1000.0F, true);
                        }
                        else
                        {
                            sValue = dbMass.ToString();
                        }
                        // The unit text is taken from the rate unit for nRateType in both
                        // branches, so it is appended whichever branch formatted the number.
                        sValue += Unit.GetUnit(Step.GetRateUnit(_sysConfig.SysUnit, nRateType, true));
                    }
                    else
                    {
                        // When no specific-capacity value exists, the cell falls back to the
                        // capacity multiplier, shown in capacity units. "-" is used only when that
                        // value is blank too.
                        sValue = _testInfo.GetMultCap(step);
                        if (!string.IsNullOrWhiteSpace(sValue))
                        {
                            sValue = _sysUnit.ToDisplayValueStr(sValue, Unit.type.cap, 1000.0F, true) + _sysUnit.GetUnitStr(Unit.type.cap);
                        }
                        else
                        {
                            sValue = "-";
                        }
                    }
                }

                value = _btsExcel.GetCellValue(sValue);
                _btsExcel.AddCell(sw, nRow, ++col, value.v, value.t, value.s);
            }

            // This closes whichever row is still open: row 0 when no items are selected, or the
            // last item row, even if it is only partly filled.
            _btsExcel.AddRowTail(sw);
            // Adding 3 leaves two row numbers unused, so the step-process title is separated from
            // the test info above.
            nRow = nRow + 3;
            _btsExcel.AddRowHead(sw, nRow, 0);
            col = 0;
            value = _btsExcel.GetCellValue(Resource.stepPro);
            _btsExcel.AddCell(sw, nRow, col++, value.v, value.t, value.s);
            _btsExcel.AddRowTail(sw);

            // OnWriteStepInfo receives the title row's index, which is already closed. Whatever it
            // writes continues from that index.
            OnWriteStepInfo(nRow, sw);
        }

        #endregion
    }
}
