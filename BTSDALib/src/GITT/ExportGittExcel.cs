/*
 * Produces the GITT Excel report for one test. Run stores the export options and the list of GITT
 * rows, passes the shared inputs to the base report class, then creates a workbook with an
 * optional channel and step "Test" sheet at index 0 and a "D" sheet at index 1. Neither sheet gets
 * rows directly. Both subscribe SheetData_OnWriteSheet to their sheet-data write event, and that
 * handler streams rows through the writer it receives, choosing OnWriteTest or OnWriteD by sheet
 * index. OnWriteD writes the header, the data rows and, when enabled, a LgD-versus-time chart
 * whose axis bounds come from min/max values gathered while writing the rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common;
using Common.Resource;
using Common.Nda;
using BTSDALib.Export;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.OpenXmlFormats.Spreadsheet;
using static NPOIStream.CT_SheetData;
using NPOI.OpenXmlFormats.Dml;

namespace BTSDALib.GITT
{
    /// <summary>
    /// GITT report exporter built on ReportBase. The fields below are set on each Run call and read
    /// later by the write-event handlers, so an instance holds the state of its most recent export.
    /// </summary>
    public class ExportGittExcel : BTSDALib.Export.ReportBase
    {
        /// <summary>
        /// Helper that creates the workbook and sheets and writes row and cell markup to a stream.
        /// Every row written in this class goes through its AddRowHead, AddCell and AddRowTail
        /// calls in that order.
        /// </summary>
        private BtsExcel _btsExcel = new BtsExcel();
        /// <summary>
        /// Column, sheet and chart switches for the export. Assigned in Run before any sheet is
        /// created, and read by the handlers to decide what to emit.
        /// </summary>
        private GittExportConfig _gittConfig;
        /// <summary>
        /// One entry per data row of the D sheet, in the caller's order. Its Count is also the
        /// chart's data count.
        /// </summary>
        private List<GittParam> _listGittParam = new List<GittParam>();

        /// <summary>
        /// Any exception in the body is logged. If no error code is recorded yet, its message
        /// becomes the error code, and the method does not rethrow to the caller.
        /// </summary>
        public void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo,
            BTSDALib.Export.ReportBase.IProgress progress, GittExportConfig gittConfig,
            List<GittParam> listGittParam)
        {
            try
            {
                // Stored first so that the write-sheet handlers, which read these fields, see this
                // export's options and rows.
                _gittConfig = gittConfig;
                _listGittParam = listGittParam;

                // The base report class gets the shared inputs before the workbook is built. The
                // inherited members used below and in the handlers (_productVersion, ReportPath,
                // _testInfo, _sysUnit, _errCode) belong to it.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);
                // The helper gets the product version, the caption text and a right horizontal
                // alignment for the new workbook.
                XSSFWorkbook workBook = _btsExcel.CreateWorkBook(_productVersion, "GITT Report", NPOI.SS.UserModel.HorizontalAlignment.Right);

                // The Test sheet exists only when channel info is requested. When it is off, the D
                // sheet is the only sheet.
                if (_gittConfig.ChlInfo)
                {
                    // Index 0 here matches the index that SheetData_OnWriteSheet routes to
                    // OnWriteTest.
                    XSSFSheet sheetInfo = _btsExcel.CreateSheet(workBook, "Test", 0, true);
                    sheetInfo.GetCTWorksheet().sheetData.OnWriteSheet += SheetData_OnWriteSheet;
                    // Fixed widths of 14, 10 and 20 for the first three columns, which hold the
                    // labels and values written by OnWriteTest.
                    _btsExcel.SetColWidth(sheetInfo, 0, 14);
                    _btsExcel.SetColWidth(sheetInfo, 1, 10);
                    _btsExcel.SetColWidth(sheetInfo, 2, 20);
                }

                // The D sheet is always created, with index 1, the value the handler routes to
                // OnWriteD. It subscribes the same handler as the Test sheet.
                XSSFSheet sheetData = _btsExcel.CreateSheet(workBook, "D", 1, true);
                sheetData.GetCTWorksheet().sheetData.OnWriteSheet += SheetData_OnWriteSheet;

                // Each of the configured ParamCount columns gets width 12. For example, ParamCount
                // 8 sets columns 0 to 7.
                for (int i = 0; i < _gittConfig.ParamCount; i++)
                {
                    _btsExcel.SetColWidth(sheetData, i, 12);
                }

                // Splits below row 0 and at no column, so the header row written by WriteDHead
                // stays in view while the data scrolls.
                sheetData.CreateFreezePane(0, 1);
                // Indexes workbookView[0] directly, so the workbook built by the helper must
                // already contain a workbook view.
                workBook.GetCTWorkbook().bookViews.workbookView[0].activeTab = 1; // Select Second Sheet.

                // The file is saved to the ReportPath held by the base class. The sheet rows come
                // from the subscribed handlers, not from earlier code in this method.
                _btsExcel.SaveExcel(workBook, ReportPath);
            }
            catch (System.Exception ex)
            {
                // The full exception text goes to the log, while only the message is kept as the
                // error code.
                LogFile.LogErr(ex.ToString());
                // An error code that is already set is left as is, so the first recorded error
                // wins over this one.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = ex.Message;
                }
            }
        }

        /// <summary>
        /// One write handler serves both sheets. It dispatches on the event's sheet index and
        /// ignores any other index. Exceptions are logged and swallowed here, so a failure partway
        /// through (for instance a non-numeric range in float.Parse) leaves that sheet's remaining
        /// rows unwritten. This handler does not set _errCode for it.
        /// </summary>
        private void SheetData_OnWriteSheet(object sender, NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            try
            {
                if (e.SheetIndex == 0)
                {
                    // The Test sheet needs only the stream writer. OnWriteD gets the whole event
                    // because the chart needs the sheet it carries.
                    OnWriteTest(e.stream);
                }
                else if (e.SheetIndex == 1)
                {
                    OnWriteD(e);
                }
            }
            catch (System.Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes the channel information block as label/value rows 0 to 6, then hands the next row
        /// index to OnWriteStepInfo. Labels go in column 0 and values in column 1, and each row
        /// follows the head, cells, tail sequence.
        /// </summary>
        private void OnWriteTest(StreamWriter sw)
        {
            int nRowIndex = 0;
            // Row 0 holds only the block title and no value cell.
            _btsExcel.AddRowHead(sw, nRowIndex, 0);

            //chlInfo
            CT_Cell cell = _btsExcel.GetCellValue(Resource.ChlInfo);
            _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
            // The step list and channel are read once here and reused by the rows below. Either
            // may be null, and each use below is guarded.
            Step step = _testInfo.GetStep();
            Channel chl = _testInfo.GetChl();
            _btsExcel.AddRowTail(sw);
            nRowIndex++;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);

            //fileName
            cell = _btsExcel.GetCellValue(Resource.fileName);
            _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
            cell = _btsExcel.GetCellValue(_testInfo.FileName());
            _btsExcel.AddCell(sw, nRowIndex, 1, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            nRowIndex++;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);

            //devUnitChl
            cell = _btsExcel.GetCellValue(Resource.devUnitChl);
            _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
            // The channel is shown as device-unit-channel, so DevID 1, UnitID 2 and ChlID 3 give
            // "1-2-3". Without a channel the cell is empty but still written, so the row keeps its
            // layout.
            if (chl != null)
            {
                cell = _btsExcel.GetCellValue(string.Format("{0}-{1}-{2}", chl.DevID, chl.UnitID, chl.ChlID));
            }
            else
            {
                cell = _btsExcel.GetCellValue("");
            }
            _btsExcel.AddCell(sw, nRowIndex, 1, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            nRowIndex++;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);

            //startTime
            cell = _btsExcel.GetCellValue(Resource.StartTime);
            _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
            cell = _btsExcel.GetCellValue(_testInfo.GetStartTime());
            _btsExcel.AddCell(sw, nRowIndex, 1, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            nRowIndex++;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);


            //record param
            cell = _btsExcel.GetCellValue(Resource.record);
            _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
            // Current range used to format the record current. It starts at 0, is replaced by the
            // channel's ChgParalRange, and is replaced again by the first step's CurrRange when
            // that is non-blank, so the step setting wins. float.Parse uses the current culture
            // and throws on text it cannot read as a number.
            float chgCurrRange = 0;
            if (chl != null)
            {
                chgCurrRange = chl.ChgParalRange;
            }
            if (step != null && step.ListStep.Count > 0 && !string.IsNullOrWhiteSpace(step.ListStep[0].Prt.CurrRange))
            {
                chgCurrRange = float.Parse(step.ListStep[0].Prt.CurrRange);
            }
            // The record row summarises only the first step, as time, volt and current each
            // followed by its unit and joined by "/". Any part whose display text is blank becomes
            // "0", and with no steps the cell is empty.
            string strRecord = string.Empty;
            if (step != null && step.ListStep.Count > 0)
            {
                // The blank test here is on the converted display text, while the step table below
                // tests the raw stored field.
                string strTemp = _sysUnit.ToDisplayTimeStr(step.ListStep[0].Prt.recordTime);
                if (string.IsNullOrWhiteSpace(strTemp))
                {
                    strRecord += "0";
                }
                else
                {
                    strRecord += strTemp;
                }
                strRecord += _sysUnit.GetUnitStr(Unit.type.time);

                strRecord += "/";

                strTemp = _sysUnit.ToDisplayVoltStr(step.ListStep[0].Prt.recordVolt);
                if (string.IsNullOrWhiteSpace(strTemp))
                {
                    strRecord += "0";
                }
                else
                {
                    strRecord += strTemp;
                }
                strRecord += _sysUnit.GetUnitStr(Unit.type.volt);

                strRecord += "/";

                strTemp = _sysUnit.ToDisplayCurrStr(step.ListStep[0].Prt.recordCurr, chgCurrRange);
                if (string.IsNullOrWhiteSpace(strTemp))
                {
                    strRecord += "0";
                }
                else
                {
                    strRecord += strTemp;
                }
                strRecord += _sysUnit.GetUnitStr(Unit.type.curr);
            }
            cell = _btsExcel.GetCellValue(strRecord);
            _btsExcel.AddCell(sw, nRowIndex, 1, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            nRowIndex++;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);

            //voltageRange
            cell = _btsExcel.GetCellValue(Resource.VoltageRange);
            _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
            // Cleared before reuse, so a missing channel yields an empty value cell instead of the
            // previous row's record text.
            strRecord = string.Empty;
            if (chl != null)
            {
                // The channel's voltage range is taken as a value in volts and converted to the
                // base unit. It is then converted to the user's display unit and suffixed with
                // that unit's label.
                strRecord = string.Format("{0}{1}"
                    , _sysUnit.ToDisplayVolt(SystemUnit.ToBaseValue((float)chl.VoltRange, Unit.UnitIndex.volt))
                    , _sysUnit.GetUnitStr(Unit.type.volt));
            }
            cell = _btsExcel.GetCellValue(strRecord);
            _btsExcel.AddCell(sw, nRowIndex, 1, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            nRowIndex++;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);

            //currRange
            cell = _btsExcel.GetCellValue(Resource.currRange);
            _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
            strRecord = string.Empty;
            if (chl != null)
            {
                // Formatting of the current range is left to the channel, which receives the unit
                // settings to do it.
                strRecord = chl.GetCurrRangeStr(_sysUnit);
            }
            cell = _btsExcel.GetCellValue(strRecord);
            _btsExcel.AddCell(sw, nRowIndex, 1, cell.v, cell.t, cell.s);

            _btsExcel.AddRowTail(sw);

            //step info
            nRowIndex++;
            // nRowIndex is 7 here, one past the currRange row 6. OnWriteStepInfo increments before
            // writing, so row 7 stays blank as a gap and the step header lands on row 8.
            OnWriteStepInfo(nRowIndex, sw);
        }

        /// <summary>
        /// Writes the step table: one header row, then one row per step. Both are built by walking
        /// SysStepLimit.ReportTypeGitt in the same order, so each value sits under its header.
        /// After that, a block is added for each slope step that has slope data. nRowIndex is the
        /// last row index the caller used, and every row here pre-increments it.
        /// </summary>
        private void OnWriteStepInfo(int nRowIndex, StreamWriter sw)
        {
            Unit.type unit = Unit.type.none;
            int nIndex = 0;
            CT_Cell cell;
            string strText;

            //Add head.
            nRowIndex++;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            nIndex = 0;
            // Header text is the column name plus its display unit in parentheses. The two rate
            // columns have no unit type and get "(C)" instead.
            foreach (SysStepLimit.type type in SysStepLimit.ReportTypeGitt)
            {
                strText = SysStepLimit.Text(type);
                if (SysStepLimit.UnitType(type) != Unit.type.none)
                {
                    strText = strText + "(" + _sysUnit.GetUnitStr(SysStepLimit.UnitType(type)) + ")";
                }
                else if (type == SysStepLimit.type.rate || type == SysStepLimit.type.cutoffRate)
                {
                    strText += "(C)";
                }

                cell = _btsExcel.GetCellValue(strText);
                _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);
            }
            _btsExcel.AddRowTail(sw);

            // Without a step list, only the header row is written.
            Step step = _testInfo.GetStep();
            if (step == null)
            {
                return;
            }
            Channel chl = _testInfo.GetChl();
            foreach (StepItem stepItem in step.ListStep)
            {
                // Per-step current range: 1000 when there is no channel, otherwise the channel's
                // ChgParalRange, overridden by this step's CurrRange when set. It feeds every
                // ToDisplayValue call and the record current in this row.
                float chgCurrRange = 1000;
                if (chl != null)
                {
                    chgCurrRange = chl.ChgParalRange;
                }
                if (!string.IsNullOrWhiteSpace(stepItem.Prt.CurrRange))
                {
                    chgCurrRange = float.Parse(stepItem.Prt.CurrRange);
                }

                //Add data.
                ++nRowIndex;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                nIndex = 0;
                // One cell is added per report type, including types that fall to the default case
                // or leave strText empty, so the row stays aligned with the header.
                foreach (SysStepLimit.type type in SysStepLimit.ReportTypeGitt)
                {
                    unit = SysStepLimit.UnitType(type);
                    strText = string.Empty;
                    switch (type)
                    {
                        case SysStepLimit.type.stepID:
                            strText += stepItem.StepID.ToString();
                            break;
                        case SysStepLimit.type.stepType:
                            strText += StepType.Text(stepItem.StepTypee);
                            break;
                        case SysStepLimit.type.time:
                            // The time column has three meanings. A step-type item shows the start
                            // step ID after a label, a control item shows the ToString of its
                            // control value, and any other item shows its time limit converted for
                            // display.
                            if (stepItem.StepTypee == StepType.type.step)
                            {
                                strText = Resource.startStep + ":" + stepItem.Limit.startStepID.ToString();
                                break;
                            }
                            else if (stepItem.StepTypee == StepType.type.ctrl)
                            {
                                strText = stepItem.Limit.ctrlValue.ToString();
                                break;
                            }
                            strText = ToDisplayValue(stepItem.Limit.limitTime, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.cycle:
                            // The cycle column likewise carries the cycle count for step-type
                            // items and a control-specific setting for control items. For other
                            // steps it shows the voltage limit when one is set. A control type not
                            // listed below leaves the cell empty.
                            if (stepItem.StepTypee == StepType.type.step)
                            {
                                strText = Resource.cycleCount + ":" + stepItem.Limit.cycleCount.ToString();
                                break;
                            }
                            else if (stepItem.StepTypee == StepType.type.ctrl)
                            {
                                ControlStep ctrlStep = stepItem.Limit.ctrlValue;

                                // Wait shows its wait time with the time unit. The vacuum,
                                // pressure, temperature, flow and VOC kinds show their value
                                // converted with the matching unit, while switch-like kinds show a
                                // text label from ControlStep.Text.
                                if (ctrlStep.ControlType == ControlStep.CtrlType.Wait)
                                {
                                    strText = _sysUnit.ToDisplayTime(ctrlStep.WaitTime) + _sysUnit.GetUnitStr(Unit.type.time);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.Standard_Vacuum)
                                {
                                    strText = _sysUnit.ToDisplayValue(ctrlStep.VacuumValueF, Unit.type.vacuum) + _sysUnit.GetUnitStr(Unit.type.vacuum);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.OnOffVacuum)    //OnOffVacuum
                                {
                                    strText = _sysUnit.ToDisplayValue(ctrlStep.VacuumValueF, Unit.type.vacuum) + _sysUnit.GetUnitStr(Unit.type.vacuum);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.Standard_Pressure || ctrlStep.ControlType == ControlStep.CtrlType.N2Inject)
                                {
                                    strText = _sysUnit.ToDisplayValue(ctrlStep.PressChangeF, Unit.type.Press) + _sysUnit.GetUnitStr(Unit.type.Press);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.PreTemp)
                                {
                                    strText = _sysUnit.ToDisplayValue(ctrlStep.TempCtrlF, Unit.type.temp) + _sysUnit.GetUnitStr(Unit.type.temp);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.N2Clean)
                                {
                                    strText = _sysUnit.ToDisplayValue(ctrlStep.PressChangeF, Unit.type.Press) + _sysUnit.GetUnitStr(Unit.type.Press);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.N2Switch || ctrlStep.ControlType == ControlStep.CtrlType.Cooler)
                                {
                                    strText = ControlStep.Text(ctrlStep.ModeOpenClose);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.EM) //EM
                                {
                                    strText = ControlStep.Text(ctrlStep.PolarStatusTypee);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.Himidity) //Himidity
                                {
                                    // Humidity is suffixed with a literal "%" rather than a unit
                                    // label from the settings.
                                    strText = _sysUnit.ToDisplayValue(ctrlStep.HumidityValueF, Unit.type.humidity) + "%";
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.Thickness)
                                {
                                    strText = ControlStep.Text(ctrlStep.ThickAction);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.Jump)
                                {
                                    strText = ControlStep.Text(ctrlStep.CtrlJump);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.Flow)
                                {
                                    strText = _sysUnit.ToDisplayValue(ctrlStep.Flow, Unit.type.flow) + _sysUnit.GetUnitStr(Unit.type.flow);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.Voc)
                                {
                                    strText = _sysUnit.ToDisplayValue(ctrlStep.Voc, Unit.type.voc) + _sysUnit.GetUnitStr(Unit.type.voc);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.OCV)
                                {
                                    strText = "";
                                    // OcvTestMode is a bit set, and each flag present adds its
                                    // name and a space. Both set gives "OCV1 OCV2 ", and neither
                                    // set gives an empty cell.
                                    if ((ctrlStep.OcvTestMode & (uint)ControlStep.OcvTestModel.OCV1) != 0)
                                    {
                                        strText += "OCV1 ";
                                    }
                                    if ((ctrlStep.OcvTestMode & (uint)ControlStep.OcvTestModel.OCV2) != 0)
                                    {
                                        strText += "OCV2 ";
                                    }
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.VacuumN2Valve)
                                {
                                    strText = ctrlStep.VacuumN2TriggerValue.ToString();
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.EnvironmentParam)
                                {
                                    // Each non-blank environment field adds a "label:value unit"
                                    // line ending in \r\n, so several settings share one cell on
                                    // separate lines. Each line's unit comes from
                                    // EnvironmentParam.GetUnit for that field.
                                    strText = string.Empty;
                                    if (!string.IsNullOrWhiteSpace(ctrlStep.Environment.Temp))
                                    {
                                        Unit.type tempType = EnvironmentParam.GetUnit(EnvironmentParam.Type.Temp);
                                        strText += Resource.temp + ":" + _sysUnit.ToDisplayValueStr(ctrlStep.Environment.Temp, tempType) + _sysUnit.GetUnitStr(tempType) + "\r\n";
                                    }
                                    if (!string.IsNullOrWhiteSpace(ctrlStep.Environment.Flow))
                                    {
                                        Unit.type type1 = EnvironmentParam.GetUnit(EnvironmentParam.Type.Flow);
                                        strText += Resource.flow + ":" + _sysUnit.ToDisplayValueStr(ctrlStep.Environment.Flow, type1) + _sysUnit.GetUnitStr(type1) + "\r\n";
                                    }
                                    if (!string.IsNullOrWhiteSpace(ctrlStep.Environment.Press))
                                    {
                                        Unit.type type1 = EnvironmentParam.GetUnit(EnvironmentParam.Type.Press);
                                        strText += Resource.press + ":" + _sysUnit.ToDisplayValueStr(ctrlStep.Environment.Press, type1) + _sysUnit.GetUnitStr(type1) + "\r\n";
                                    }
                                    if (!string.IsNullOrWhiteSpace(ctrlStep.Environment.AirPress))
                                    {
                                        Unit.type type1 = EnvironmentParam.GetUnit(EnvironmentParam.Type.AirPress);
                                        strText += Resource.airPressure + ":" + _sysUnit.ToDisplayValueStr(ctrlStep.Environment.AirPress, type1) + _sysUnit.GetUnitStr(type1) + "\r\n";
                                    }
                                    if (!string.IsNullOrWhiteSpace(ctrlStep.Environment.Bar))
                                    {
                                        Unit.type type1 = EnvironmentParam.GetUnit(EnvironmentParam.Type.Bar);
                                        strText += Resource.PressureBar + ":" + _sysUnit.ToDisplayValueStr(ctrlStep.Environment.Bar, type1) + _sysUnit.GetUnitStr(type1) + "\r\n";
                                    }
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitVolt))
                            {
                                strText = ToDisplayValue(stepItem.Limit.limitVolt, Unit.type.volt, chgCurrRange);
                            }
                            break;
                        case SysStepLimit.type.rate:
                            // Rate column. Control items show a control-specific value, other
                            // items show the typed rate text if present. Otherwise the step list
                            // derives a rate from the current limit through GetRate.
                            if (stepItem.StepTypee == StepType.type.ctrl)
                            {
                                ControlStep ctrlStep = stepItem.Limit.ctrlValue;

                                if (ctrlStep.ControlType == ControlStep.CtrlType.Standard_Vacuum)
                                {
                                    // Only a timed vacuum that opens and closes a valve has times
                                    // to show, written as open time and close time with units
                                    // joined by "/". Other vacuum modes leave the cell empty.
                                    if (ctrlStep.VacuumTypee == ControlStep.VacuumType.Timed && ctrlStep.VacuumStylee == ControlStep.VacuumStyle.OpenCloseValve)
                                    {
                                        strText = _sysUnit.ToDisplayTime(ctrlStep.OpenTime) + _sysUnit.GetUnitStr(Unit.type.time) + "/" + _sysUnit.ToDisplayTime(ctrlStep.CloseTime) + _sysUnit.GetUnitStr(Unit.type.time);
                                    }
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.N2Clean)
                                {
                                    strText = _sysUnit.ToDisplayValue(ctrlStep.TempCtrlF, Unit.type.temp) + _sysUnit.GetUnitStr(Unit.type.temp);
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.Jump)
                                {
                                    strText = ctrlStep.GetBmsCtrlStepText();
                                }
                                else if (ctrlStep.ControlType == ControlStep.CtrlType.OCV)
                                {
                                    strText = Resource.maxTestCount + ":" + ctrlStep.OcvMaxTestCount;
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitRate))
                            {
                                strText = stepItem.Limit.limitRate;
                            }
                            else
                            {
                                strText = step.GetRate(stepItem.Limit.limitCurr);
                            }
                            break;
                        case SysStepLimit.type.curr:
                            strText = ToDisplayValue(stepItem.Limit.limitCurr, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.cutoffVolt:
                            strText = ToDisplayValue(stepItem.Limit.cutoffVolt, Unit.type.volt, chgCurrRange);
                            break;
                        case SysStepLimit.type.cutoffRate:
                            if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffRate))
                            {
                                strText = stepItem.Limit.cutoffRate;
                            }
                            else
                            {
                                strText = step.GetRate(stepItem.Limit.cutoffCurr);
                            }
                            break;
                        case SysStepLimit.type.cutoffCurr:
                            strText = ToDisplayValue(stepItem.Limit.cutoffCurr, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.energy:
                            strText = ToDisplayValue(stepItem.Limit.limitEng, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.dv:
                            strText = ToDisplayValue(stepItem.Limit.cutoffDV, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.power:
                            strText = ToDisplayValue(stepItem.Limit.limitPow, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.impedance:
                            strText = ToDisplayValue(stepItem.Limit.limitIr, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.capacity:
                            strText = ToDisplayValue(stepItem.Limit.limitCap, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.stepRecord:
                            // Record settings are shown as time/volt/current with units. The cell
                            // is blank only when all three fields are blank; otherwise each blank
                            // part is written as "0" before its unit.
                            if (string.IsNullOrWhiteSpace(stepItem.Prt.recordTime)
                                && string.IsNullOrWhiteSpace(stepItem.Prt.recordVolt)
                                && string.IsNullOrWhiteSpace(stepItem.Prt.recordCurr))
                            {
                                strText = string.Empty;
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(stepItem.Prt.recordTime))
                                {
                                    strText += _sysUnit.ToDisplayTimeStr(stepItem.Prt.recordTime);
                                }
                                else
                                {
                                    strText += "0";
                                }
                                strText += _sysUnit.GetUnitStr(Unit.type.time);

                                strText += "/";

                                if (!string.IsNullOrWhiteSpace(stepItem.Prt.recordVolt))
                                {
                                    strText += _sysUnit.ToDisplayVoltStr(stepItem.Prt.recordVolt);
                                }
                                else
                                {
                                    strText += "0";
                                }
                                strText += _sysUnit.GetUnitStr(Unit.type.volt);

                                strText += "/";
                                if (!string.IsNullOrWhiteSpace(stepItem.Prt.recordCurr))
                                {
                                    strText += _sysUnit.ToDisplayCurrStr(stepItem.Prt.recordCurr, chgCurrRange);
                                }
                                else
                                {
                                    strText += "0";
                                }
                                strText += _sysUnit.GetUnitStr(Unit.type.curr);
                            }
                            break;
                        case SysStepLimit.type.stepAuxRecord:
                            // The aux record cell is blank when the aux time, volt and current
                            // fields are all blank. Otherwise it shows time/volt/temperature,
                            // where the third part comes from auxRecordTemp with the temperature
                            // unit.
                            if (string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordTime)
                                && string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordVolt)
                                && string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordCurr))
                            {
                                strText = string.Empty;
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordTime))
                                {
                                    strText += _sysUnit.ToDisplayTimeStr(stepItem.Prt.auxRecordTime);
                                }
                                else
                                {
                                    strText += "0";
                                }
                                strText += _sysUnit.GetUnitStr(Unit.type.time);

                                strText += "/";

                                if (!string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordVolt))
                                {
                                    strText += _sysUnit.ToDisplayVoltStr(stepItem.Prt.auxRecordVolt);
                                }
                                else
                                {
                                    strText += "0";
                                }
                                strText += _sysUnit.GetUnitStr(Unit.type.volt);

                                strText += "/";
                                if (!string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordTemp))
                                {
                                    strText += _sysUnit.ToDisplayTempStr(stepItem.Prt.auxRecordTemp);
                                }
                                else
                                {
                                    strText += "0";
                                }
                                strText += _sysUnit.GetUnitStr(Unit.type.temp);
                            }
                            break;
                        case SysStepLimit.type.auxVoltHighLmt:
                            strText = ToDisplayValue(stepItem.Limit.auxLimitVoltH, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.auxVoltLowLmt:
                            strText = ToDisplayValue(stepItem.Limit.auxLimitVoltL, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.temperHighLmt:
                            strText = ToDisplayValue(stepItem.Limit.auxLimitTempH, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.temperLowLmt:
                            strText = ToDisplayValue(stepItem.Limit.auxLimitTempL, unit, chgCurrRange);
                            break;
                        case SysStepLimit.type.record1:
                            // record1 and record2 may be null, and the cell is then left empty.
                            if (stepItem.Limit.record1 != null)
                            {
                                strText = stepItem.Limit.record1.ToString();
                            }
                            break;
                        case SysStepLimit.type.record2:
                            if (stepItem.Limit.record2 != null)
                            {
                                strText = stepItem.Limit.record2.ToString();
                            }
                            break;
                        case SysStepLimit.type.rangeCurr:
                            // The stored range is parsed, mapped through Unit.GetCurrRange, and
                            // shown as a current with -1 passed as the range argument.
                            if (!string.IsNullOrWhiteSpace(stepItem.Prt.CurrRange))
                            {
                                double dCurrRange = double.Parse(stepItem.Prt.CurrRange);
                                dCurrRange = Unit.GetCurrRange((float)dCurrRange);
                                strText = _sysUnit.ToDisplayCurrStr(dCurrRange.ToString(), -1);
                            }
                            break;
                        default:
                            break;
                    }
                    cell = _btsExcel.GetCellValue(strText);
                    _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);
                }
                _btsExcel.AddRowTail(sw);
            }

            //Add SlopeValue
            foreach (StepItem stepItem in step.ListStep)
            {
                if (stepItem.StepTypee == StepType.type.slope)
                {
                    SlopeStep slopeStep = stepItem.Limit.SlopeValue;
                    if (slopeStep != null)
                    {
                        // Skipping two rows leaves one empty row before each slope block.
                        nRowIndex += 2;
                        _btsExcel.AddRowHead(sw, nRowIndex, 0);
                        nIndex = 0;

                        // The first block row holds the slope type label and name, then the count
                        // label and the slope's Cycle value, across columns 0 to 3.
                        cell = _btsExcel.GetCellValue(Resource.slopeType);
                        _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);
                        cell = _btsExcel.GetCellValue(SlopeStep.Text(slopeStep.SlopeType));
                        _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);

                        cell = _btsExcel.GetCellValue(Resource.slopeCount);
                        _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);
                        cell = _btsExcel.GetCellValue(slopeStep.Cycle);
                        _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);

                        _btsExcel.AddRowTail(sw);

                        nRowIndex++;
                        _btsExcel.AddRowHead(sw, nRowIndex, 0);
                        nIndex = 0;

                        cell = _btsExcel.GetCellValue(Resource.index);
                        _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);

                        var nUnitType = Common.Unit.type.none;
                        var nUnitIndex = Common.Unit.UnitIndex.none;
                        // Current-type slopes use the current unit, and all other slope types use
                        // the voltage unit. The unit index comes from the user's unit setting and
                        // labels the start and end columns.
                        if (slopeStep.SlopeType == SlopeStep.type.I)
                        {
                            nUnitType = Common.Unit.type.curr;
                            nUnitIndex = _sysUnit.GetUnitIndex(nUnitType);
                        }
                        else
                        {
                            nUnitType = Common.Unit.type.volt;
                            nUnitIndex = _sysUnit.GetUnitIndex(nUnitType);
                        }

                        strText = string.Format("{0}({1})", Resource.startValue, Common.Unit.GetUnit(nUnitIndex));
                        cell = _btsExcel.GetCellValue(strText);
                        _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);

                        // The slope column's unit text is fixed at mA/s or mV/s and does not
                        // follow the display unit chosen above.
                        if (slopeStep.SlopeType == SlopeStep.type.I)
                        {
                            strText = string.Format("{0}(mA/s)", Resource.slopeCurr);
                        }
                        else if (slopeStep.SlopeType == SlopeStep.type.V)
                        {
                            strText = string.Format("{0}(mV/s)", Resource.slopeVolt);
                        }
                        else
                        {
                            strText = string.Format("{0}(mV/s)", Resource.Ramp);
                        }
                        cell = _btsExcel.GetCellValue(strText);
                        _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);

                        strText = string.Format("{0}({1})", Resource.endValue, Common.Unit.GetUnit(nUnitIndex));
                        cell = _btsExcel.GetCellValue(strText);
                        _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);

                        _btsExcel.AddRowTail(sw);

                        // One row per slope item, numbered from 1. Start and end values are
                        // converted to the chosen unit, while the slope value is written as
                        // stored.
                        for (int i = 0; i < slopeStep.ListSlopeItem.Count; i++)
                        {
                            nRowIndex++;
                            _btsExcel.AddRowHead(sw, nRowIndex, 0);
                            nIndex = 0;

                            cell = _btsExcel.GetCellValue(i + 1);
                            _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);

                            double temp = SystemUnit.ToDisplayValue(slopeStep.ListSlopeItem[i].StartValue, nUnitIndex);
                            cell = _btsExcel.GetCellValue(temp);
                            _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);

                            cell = _btsExcel.GetCellValue(slopeStep.ListSlopeItem[i].SlopeValue);
                            _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);

                            temp = SystemUnit.ToDisplayValue(slopeStep.ListSlopeItem[i].EndValue, nUnitIndex);
                            cell = _btsExcel.GetCellValue(temp);
                            _btsExcel.AddCell(sw, nRowIndex, nIndex++, cell.v, cell.t, cell.s);

                            _btsExcel.AddRowTail(sw);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the D sheet with the header, the data rows, then an optional chart. Column
        /// positions start at -1 and min/max at double.MinValue/MaxValue; WriteDData updates them
        /// through ref parameters.
        /// </summary>
        private void OnWriteD(NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            int nTotalTimeCol = -1;
            int nLgDCol = -1;
            double dMaxLgD = double.MinValue;
            double dMinLgD = double.MaxValue;
            double dMaxTime = double.MinValue;
            double dMinTime = double.MaxValue;

            WriteDHead(e.stream);
            // A column index stays -1 if its column is disabled or the list is empty, which later
            // makes WriteChart return without a chart.
            WriteDData(e.stream, ref nTotalTimeCol, ref nLgDCol, ref dMaxLgD, ref dMinLgD, ref dMaxTime, ref dMinTime);

            //Add chart to excel.
            if (_gittConfig.Curve)
            {
                //Y axis values.
                double dYAxisValue = dMinLgD - (dMaxLgD - dMinLgD) / 2;

                //XAxis Scale.
                double dMaxX = dMaxLgD + (dMaxLgD - dMinLgD) / 2;
                // The X scale is the time span divided by 1.5, so times from 0 to 3 h give 2. The
                // line above puts the lower bound half the LgD spread below the minimum and the
                // upper bound half above the maximum, so LgD from -12 to -10 gives -13 and -9.
                double dMinX = (dMaxTime - dMinTime) / 1.5d;
                
                // dYAxisValue is passed both as the axis value and as WriteChart's dMinLgD, dMaxX
                // as its dMaxLgD, and dMinX as its dXAxisScale, so the chart's Y range runs from
                // dYAxisValue to dMaxX. With the time or LgD column off, the min/max start values
                // make these bounds non-finite, but WriteChart then returns before using them.
                WriteChart(e, nTotalTimeCol, nLgDCol, dYAxisValue, dYAxisValue, dMaxX, dMinX);
            }
        }

        /// <summary>
        /// write D head.
        /// </summary>
        /// <param name="sw"></param>
        private void WriteDHead(StreamWriter sw)
        {
            // Row 0 is the header. Each enabled option adds one cell in a fixed order that
            // WriteDData must follow exactly, so adding or reordering a column means changing both
            // methods together.
            int nRowIndex = 0;
            int nCollIndex = 0;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);

            //Add Head.
            CT_Cell cell;
            if (_gittConfig.Index)
            {
                cell = _btsExcel.GetCellValue(Resource.index);
                _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
            }
            if (_gittConfig.SeqID)
            {
                cell = _btsExcel.GetCellValue(Resource.seqID);
                _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
            }
            if (_gittConfig.StepType)
            {
                cell = _btsExcel.GetCellValue(Resource.stepType);
                _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
            }
            if (_gittConfig.TotalTime)
            {
                // The time and voltage headers name hours and volts, the units WriteDData converts
                // those columns to.
                cell = _btsExcel.GetCellValue(Resource.totalTime + "(h)");
                _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
            }
            if (_gittConfig.Volt)
            {
                cell = _btsExcel.GetCellValue(Resource.volt + "(V)");
                _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
            }
            if (_gittConfig.CapRate)
            {
                cell = _btsExcel.GetCellValue(Resource.capRate + "(mAh/g)");
                _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
            }
            if (_gittConfig.D)
            {
                cell = _btsExcel.GetCellValue("D(cm^2/s)");
                _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
            }
            if (_gittConfig.LgD)
            {
                cell = _btsExcel.GetCellValue("LgD(cm^2/s)");
                _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
            }
            _btsExcel.AddRowTail(sw);
        }

        /// <summary>
        /// Writes one row per GittParam starting at row 1, below the header, using only the enabled
        /// columns. While writing, it records the column indexes of total time and LgD and the
        /// running min/max of both, which OnWriteD uses for the chart.
        /// </summary>
        private void WriteDData(StreamWriter sw, ref int nTotalTimeCol, ref int nLgDCol, ref double dMaxLgD, ref double dMinLgD, ref double dMaxTime, ref double dMinTime)
        {
            //Add Data
            int nRowIndex = 1;
            int nCollIndex = 0;
            CT_Cell cell;
            uint nStyle;
            for (int i = 0; i < _listGittParam.Count; i++)
            {
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                nCollIndex = 0;
                GittParam gp = _listGittParam[i];
                if (_gittConfig.Index)
                {
                    // The index column is 1-based and independent of the parameter's own sequence
                    // ID.
                    cell = _btsExcel.GetCellValue(i + 1);
                    _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
                }
                if (_gittConfig.SeqID)
                {
                    cell = _btsExcel.GetCellValue(gp.SeqID0);
                    _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
                }
                if (_gittConfig.StepType)
                {
                    // The step ID and step type name are joined with no separator.
                    cell = _btsExcel.GetCellValue(gp.StepID0.ToString() + StepType.Text(gp.StepType0));
                    _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
                }
                if (_gittConfig.TotalTime)
                {
                    // The column index is recorded on every row. It is the same each time, because
                    // the enabled columns don't change within one export.
                    nTotalTimeCol = nCollIndex;
                    double dTotalTime = SystemUnit.ToDisplayValue(gp.Time0, Unit.UnitIndex.hour);
                    cell = _btsExcel.GetCellValue(dTotalTime);
                    // Styles are looked up by number from the helper: 4 for time and voltage, 2
                    // for capacity rate and 7 for LgD. D keeps the style returned by GetCellValue.
                    nStyle = _btsExcel.GetStyle(4);

                    _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, nStyle);
                    if (dTotalTime > dMaxTime)
                    {
                        dMaxTime = dTotalTime;
                    }
                    if (dTotalTime < dMinTime)
                    {
                        dMinTime = dTotalTime;
                    }
                }
                if (_gittConfig.Volt)
                {
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(gp.Volt0, Unit.UnitIndex.volt));
                    nStyle = _btsExcel.GetStyle(4);
                    _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, nStyle);
                }
                if (_gittConfig.CapRate)
                {
                    double dTemp = SystemUnit.ToDisplayValue(gp.Cap0, Unit.UnitIndex.cap);
                    // Capacity is converted to the cap display unit, then turned into a rate by
                    // Curve.GetRate using the step list and unit settings.
                    cell = _btsExcel.GetCellValue(Common.Nda.Curve.GetRate(dTemp, null, _testInfo.GetStep(), _sysUnit, true));
                    nStyle = _btsExcel.GetStyle(2);
                    _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, nStyle);
                }
                if (_gittConfig.D)
                {
                    cell = _btsExcel.GetCellValue((double)gp.D);
                    _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, cell.s);
                }
                if (_gittConfig.LgD)
                {
                    nLgDCol = nCollIndex;
                    cell = _btsExcel.GetCellValue((double)gp.LgD);
                    nStyle = _btsExcel.GetStyle(7);
                    _btsExcel.AddCell(sw, nRowIndex, nCollIndex++, cell.v, cell.t, nStyle);

                    // LgD min/max are updated only when the LgD column is on. With it off, they
                    // keep their start values.
                    if (gp.LgD > dMaxLgD)
                    {
                        dMaxLgD = gp.LgD;
                    }
                    if (gp.LgD < dMinLgD)
                    {
                        dMinLgD = gp.LgD;
                    }
                }
                _btsExcel.AddRowTail(sw);
                nRowIndex++;
            }
        }

        /// <summary>
        /// Adds a LgD-versus-total-time chart when both columns were written, and returns without a
        /// chart otherwise. dMinLgD and dMaxLgD become the Y range, and dXAxisScale becomes the X
        /// axis scale.
        /// </summary>
        private void WriteChart(NPOIStream.CT_SheetData.EventWriteSheet e, int nTotalTimeCol, int nLgDCol,
                    double dYAxisValue, double dMinLgD, double dMaxLgD, double dXAxisScale)
        {
            //Add Chart
            if (nTotalTimeCol < 0 || nLgDCol < 0)
            {
                return;
            }

            List<Tuple<string, Point, Point>> listLines = new List<Tuple<string, Point, Point>>();
            // The single series is named "LgD". Each Point pairs a column index with row 1, the
            // first data row below the header: X comes from the time column and Y from the LgD
            // column.
            Tuple<string, Point, Point> line = new Tuple<string, Point, Point>("LgD"
                , new Point(nTotalTimeCol, 1)
                , new Point(nLgDCol, 1));

            listLines.Add(line);

            BtsExcel.ChartParam _chartParam = new BtsExcel.ChartParam();
            _chartParam.sheet = e.Sheet;
            // The chart is anchored from column 9, row 1 to column 16, row 16 of the D sheet.
            _chartParam.col1 = 9;
            _chartParam.row1 = 1;
            _chartParam.col2 = 16;
            _chartParam.row2 = 16;

            // With an empty title and line titles hidden, only the axis names label the chart.
            _chartParam.ChartTitleSize = 1000;
            _chartParam.AxisTitleSize = 1000;

            _chartParam.Title = "";               //Chart name
            _chartParam.ShowLineTitle = false;  //Show Line title
            _chartParam.Horizontal = false;       //Charts Horizontal

            _chartParam.dYAxisValue = dYAxisValue;
            _chartParam.dYMinValue = dMinLgD;
            _chartParam.dYMaxValue = dMaxLgD;

            _chartParam.XAxisName = Resource.totalTime + "(h)";      //X axis title
            _chartParam.YAxisName = "LgD";      //Y axis title
            _chartParam.listLines = listLines;
            // Number of data rows plotted. It equals the rows WriteDData writes, one per list
            // entry.
            _chartParam.DataCount = _listGittParam.Count;
            _chartParam.YAxisFormat = "0.0000";    //Y axis format
            _chartParam.XAxisFormat = "0.0000";    //X axis format

            // This scale is the value computed in OnWriteD as the time span divided by 1.5.
            _chartParam.XAxisScale = dXAxisScale;
            _chartParam.HasYMajorGridlines = true;
            _chartParam.HasXMajorGridlines = true;
            _btsExcel.CreateChart(_chartParam);
        }
    }
}
