/*
 * Builds a paged Excel report of a battery test: a title block, two rows per programmed step
 * showing its limits, and a result table whose columns follow the configured parameter list. Run
 * loads the report config, runs the base export, creates a workbook with one sheet, and saves it.
 * The rows are not built as sheet objects; the OnWriteSheet handler hooked in CreateSheet streams
 * them. CreateSheet estimates the page count and merges the title and footer cells on fixed 54-row
 * pages. The handler then calls the writers in a fixed order, passing a shared row index and page
 * number by reference. Errors from Run or the handler are logged, and only the first message is
 * kept in _errCode.
 */
using Common;
using static Common.Nda.Curve;
using NPOI.OpenXmlFormats.Spreadsheet;
using CT_SheetData = NPOIStream.CT_SheetData;
using static NPOIStream.CT_SheetData;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using static BTSDALib.Export.ReportBase;
using System;
using System.IO;

namespace BTSDALib.Export
{
    /// <summary>
    /// The fields below are set by Run, CreateSheet and InitStyle and then read by the write
    /// handler, so their values depend on those steps having run first.
    /// </summary>
    public class ExportJM : ExportCustomBase
    {
        /// <summary>
        /// Physical page height in rows. Footers sit at rows 52 and 53 of each 54-row block, and
        /// the merge positions and the final footer row are all derived from multiples of this
        /// value.
        /// </summary>
        const int MAX_ROW_COUNT_EACH_PAGE = 54;
        BtsExcel _btsExcel = new BtsExcel();
        /// <summary>
        /// Denominator for progress updates. CreateSheet replaces the initial 1 with its estimated
        /// content row count.
        /// </summary>
        int _rowCount = 1;
        NPOI.SS.UserModel.IFont _fontText;
        /// <summary>
        /// Applied only to the blank parts of footer text: the spaces after each label and around
        /// the page numbers.
        /// </summary>
        NPOI.SS.UserModel.IFont _fontUnderline;
        /// <summary>
        /// Printed in every footer as the total page count. It comes from CreateSheet's estimate,
        /// not from the rows actually written.
        /// </summary>
        int _pageCount = 0;
        /// <summary>
        /// Style indices returned by AddColorStyle in InitStyle. They stay 0 until InitStyle runs.
        /// </summary>
        uint _styleTitle = 0;
        uint _styleText = 0;
        /// <summary>
        /// Loaded at the start of Run. It supplies the display units and the ordered list of result
        /// columns.
        /// </summary>
        JMReportConfig _config = new JMReportConfig();

        public override void Run(SysConfigParam sysConfig, Common.Nda.IBTSFile file, string strProductVersion, ITestInfo testInfo, IProgress progress)
        {
            try
            {
                LogFile.LogDebug("启动导出");
                // Loaded first because the title, the step rows and the data columns all read its
                // units and column list.
                _config.Load();
                // The file's temporary buffer stays off for the whole export and is switched back
                // on in finally, even when an exception is thrown.
                file.EnableTmpBuf = false;
                // Runs before the sheet is built. CreateSheet's row estimate and the write handler
                // read _testInfo and _listCycle afterwards.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);

                // Progress spans 0 to 100. The write methods report each row against _rowCount.
                _currProgress = new ExportProgress(this, 0, 100);
                LogFile.LogDebug("创建表");
                var workbook = _btsExcel.CreateWorkBook(_productVersion, "Custom Report", HorizontalAlignment.Right);
                // Besides building the sheet, CreateSheet subscribes the handler that produces
                // every row.
                var sheet = CreateSheet(workbook);
                // InitStyle runs after CreateSheet. The fonts and style indices it sets are used
                // only inside the write handler, never in CreateSheet.
                InitStyle(workbook);
                var path = ReportPath;

                _btsExcel.SaveExcel(workbook, path);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("ExportCustomExcel {0}", ex.ToString()));
                // Only the first error message is kept, so a message already recorded by the write
                // handler is not overwritten.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = ex.Message;
                }
            }
            finally
            {
                // Runs whether or not the export succeeded: the curve data is cleared and the
                // buffer setting restored.
                _listCurveData.Clear();
                file.EnableTmpBuf = true;
            }
        }

        /// <summary>
        /// Creates the 9-point font and the styles that every written cell uses. These are a
        /// centred title style, a left-aligned text style and number-format styles, plus an
        /// underlined copy of the font for the footer blanks.
        /// </summary>
        private void InitStyle(XSSFWorkbook workbook)
        {
            _fontText = workbook.CreateFont();
            _fontText.FontHeightInPoints = (short)9;
            _fontText.FontName = "宋体";
            _styleTitle = _btsExcel.AddColorStyle(System.Drawing.Color.Empty, false, workbook, HorizontalAlignment.Center, _fontText);
            _styleText = _btsExcel.AddColorStyle(System.Drawing.Color.Empty, false, workbook, HorizontalAlignment.Left, _fontText);
            // Registers one number-format style for each index 0 through 9. Data cells later
            // request styles through GetStyle with 0 or a Unit.GetRadio result.
            for (uint i = 0; i < 10; i++)
            {
                _btsExcel.AddNumberFormatStyle(i, System.Drawing.Color.Empty, workbook, HorizontalAlignment.Left, _fontText);
            }

            // Same size and face as _fontText, but underlined. WriteTail applies it to character
            // ranges of its rich-text cells.
            _fontUnderline = workbook.CreateFont();
            _fontUnderline.FontHeightInPoints = (short)9;
            _fontUnderline.FontName = "宋体";
            _fontUnderline.Underline = FontUnderlineType.Single;
        }

        /// <summary>
        /// Sets twelve column widths, estimates the row total and page count, merges the title and
        /// footer cells on every estimated page, and subscribes the row-writing handler.
        /// </summary>
        private XSSFSheet CreateSheet(XSSFWorkbook workbook)
        {
            var name = "sheet1";
            var sheet1 = _btsExcel.CreateSheet(workbook, name, 0, true);

            // Columns 0 to 11 get equal widths. This covers every column referenced by the merges
            // below.
            for (int i = 0; i < 12; i++)
                _btsExcel.SetColWidth(sheet1, i, 6.5);

            int nPageRow = 0;
            // The estimate assumes 44 content rows on each page, although the physical page is
            // MAX_ROW_COUNT_EACH_PAGE (54) rows.
            int nDefRowCount = 44;

            nPageRow = 0;
            var stepInfo = _testInfo.GetStep();
            if (stepInfo != null)
            {
                // Two rows per programmed step plus one. When there is no step definition, nothing
                // is added.
                nPageRow += stepInfo.ListStep.Count * 2 + 1;
            }
            // One row for each step result in every cycle. Repeated titles and table headers are
            // not counted.
            for (int i = 0; i < _listCycle.Count; i++)
            {
                for (int j = 0; j < _listCycle[i].ListStep.Count; j++)
                {
                    nPageRow += 1;
                }
            }
            // Ceiling division. For example, 10 steps give 21 rows; adding 60 result rows makes
            // 81; 81 / 44 is 1 with remainder 37, so there are 2 pages. With no rows the count is
            // 0 and no cells are merged.
            _pageCount = nPageRow / nDefRowCount;
            if ((nPageRow % nDefRowCount) != 0)
                _pageCount += 1;
            // The same estimate serves as the progress total.
            _rowCount = nPageRow;

            for (int i = 0; i < _pageCount; i++)
            {
                // Merge coordinates are the writers' zero-based cells shifted by one. Rows 1–2 and
                // columns 5–8 cover the two heading lines that WriteTitle places at rows 0–1, cell
                // 4, of each page.
                var row = i * MAX_ROW_COUNT_EACH_PAGE;
                _btsExcel.MergeCells(sheet1, row + 1, row + 1, 5, 8);
                _btsExcel.MergeCells(sheet1, row + 2, row + 2, 5, 8);

                // Rows i*54+53 and i*54+54 match the footer rows 52 and 53 that WriteTail writes
                // on page i. Columns 2–4 and 9–11 match its cells 1 and 8, each shifted by one.
                row = i * MAX_ROW_COUNT_EACH_PAGE + 52 + 1;
                _btsExcel.MergeCells(sheet1, row, row, 2, 4);
                _btsExcel.MergeCells(sheet1, row, row, 9, 11);

                _btsExcel.MergeCells(sheet1, row + 1, row + 1, 2, 4);
                _btsExcel.MergeCells(sheet1, row + 1, row + 1, 9, 11);
            }

            // When the sheet data is written, this handler streams every row into the writer it
            // receives.
            sheet1.GetCTWorksheet().sheetData.OnWriteSheet += SheetData_OnWriteSheet;
            return sheet1;
        }

        /// <summary>
        /// Writes the whole sheet in order: the title block from row 0, the step definitions from
        /// row 9, one blank row, the result table, and finally a footer on the last page.
        /// </summary>
        private void SheetData_OnWriteSheet(object sender, CT_SheetData.EventWriteSheet e)
        {
            try
            {
                var chl = _testInfo.GetChl();
                var sw = e.stream;
                // The row index and page number are passed by reference through every writer, so a
                // page break taken in one writer carries into the next.
                int nRowIndex = 0;
                int nPageID = 1;
                WriteTitle(sw, ref nRowIndex, chl);

                // WriteTitle leaves the index on its last row (7). Adding 2 therefore starts the
                // step list at row 9 and leaves row 8 blank.
                nRowIndex += 2;
                WriteStepInfo(sw, ref nRowIndex, ref nPageID);

                // Leaves one blank row between the step list and the result table.
                nRowIndex += 1;
                WriteStepData(sw, ref nRowIndex, ref nPageID);

                // Puts the last footer at rows 52–53 of the page that holds the next free row.
                // With nRowIndex 30: (31/54 + 1) × 54 − 2 = 52. With 60: (61/54 + 1) × 54 − 2 =
                // 106. At either index WriteTail's condition holds, so the footer is written.
                var tailRow = (nRowIndex + 1) / MAX_ROW_COUNT_EACH_PAGE + 1;
                tailRow *= MAX_ROW_COUNT_EACH_PAGE;
                tailRow -= 2;
                WriteTail(sw, ref tailRow, ref nPageID);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. Its message goes into _errCode only if
                // no message is stored yet.
                Common.LogFile.LogHit(string.Format("ExportJM.SheetData_OnWriteSheet {0}", ex.ToString()));
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = ex.Message;
                }
            }
        }

        /// <summary>
        /// Writes the title block starting at nRowIndex. It writes two heading rows, leaves one row
        /// blank, then writes five rows: step file name, units, device-unit-channel, start and end
        /// time, and nominal capacity with mass. It leaves nRowIndex on the last row written, not
        /// past it.
        /// </summary>
        private void WriteTitle(StreamWriter sw, ref int nRowIndex, Common.Channel chl)
        {
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            // Both heading rows use cell 4, the first cell of the columns merged for them in
            // CreateSheet.
            int cellIndex = 4;
            var cell = _btsExcel.GetCellValue("示例测试实验室");
            _btsExcel.AddCell(sw, nRowIndex, cellIndex, cell.v, cell.t, _styleTitle);
            _btsExcel.AddRowTail(sw);
            nRowIndex++;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            cell = _btsExcel.GetCellValue("电池检测数据报告");
            _btsExcel.AddCell(sw, nRowIndex, cellIndex, cell.v, cell.t, _styleTitle);
            _btsExcel.AddRowTail(sw);

            nRowIndex += 2;
            cellIndex = 0;
            var desc = String.Format("工步文件名称：{0}", _testInfo.GetStepFileName());
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            cell = _btsExcel.GetCellValue(desc);
            _btsExcel.AddCell(sw, nRowIndex, cellIndex, cell.v, cell.t, _styleText);
            _btsExcel.AddRowTail(sw);
            nRowIndex++;
            // Unit names come from the same config entries the value conversions use, so the
            // labels agree with the numbers below them.
            desc = String.Format("单位——电压：{0}；电流：{1}；容量：{2}；内阻：{3}；时间：{4}",
                Unit.GetUnit(_config.JmUnitVolt), Unit.GetUnit(_config.JmUnitCurr),
                Unit.GetUnit(_config.JmUnitCap), Unit.GetUnit(_config.JmUnitIr),
                Unit.GetUnit(_config.JmUnitTime));
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            cell = _btsExcel.GetCellValue(desc);
            _btsExcel.AddCell(sw, nRowIndex, cellIndex, cell.v, cell.t, _styleText);
            _btsExcel.AddRowTail(sw);

            nRowIndex++;
            desc = String.Format("设备号-单元号-通道号:");
            // Without a channel, only the label is written.
            if (chl != null)
                desc += String.Format("{0}-{1}-{2}", chl.DevID, chl.UnitIDDisplay, chl.ChlIDDisplay);
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            cell = _btsExcel.GetCellValue(desc);
            _btsExcel.AddCell(sw, nRowIndex, cellIndex, cell.v, cell.t, _styleText);
            _btsExcel.AddRowTail(sw);

            nRowIndex++;
            desc = "起始检测时间：" + _testInfo.GetStartTime();
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            cell = _btsExcel.GetCellValue(desc);
            _btsExcel.AddCell(sw, nRowIndex, cellIndex, cell.v, cell.t, _styleText);
            // The end time shares the start-time row, at cell 5.
            cellIndex = 5;
            desc = "终止检测时间：" + _testInfo.GetEndTime();
            cell = _btsExcel.GetCellValue(desc);
            _btsExcel.AddCell(sw, nRowIndex, cellIndex, cell.v, cell.t, _styleText);
            _btsExcel.AddRowTail(sw);

            nRowIndex++;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);

            cellIndex = 0;
            // The channel's ChgParalRange, or 0 when there is no channel, is passed to
            // ToDisplayValueStr for both the capacity and the mass.
            var radio = 0f;
            if (chl != null)
                radio = chl.ChgParalRange;
            desc = String.Format("标称容量({0})：", Unit.GetUnit(_config.JmUnitCap));
            var step = _testInfo.GetStep();
            // The value is appended only when a step definition exists and the field is not blank.
            // Otherwise the cell holds just the label.
            if (step != null && !String.IsNullOrWhiteSpace(step.MultCap))
            {
                desc += SystemUnit.ToDisplayValueStr(step.MultCap, _config.JmUnitCap, radio, true);
            }
            cell = _btsExcel.GetCellValue(desc);
            _btsExcel.AddCell(sw, nRowIndex, cellIndex, cell.v, cell.t, _styleText);

            cellIndex = 3;
            desc = "活性物质质量(g)：";
            if (step != null && !String.IsNullOrWhiteSpace(step.BatteryMass))
            {
                // Mass is formatted with the U_UNKNOW unit index instead of a configured unit.
                desc += SystemUnit.ToDisplayValueStr(step.BatteryMass, Unit.UnitIndex.U_UNKNOW, radio, true);
            }
            cell = _btsExcel.GetCellValue(desc);
            _btsExcel.AddCell(sw, nRowIndex, cellIndex, cell.v, cell.t, _styleText);
            _btsExcel.AddRowTail(sw);
        }
        /// <summary>
        /// Writes two rows per programmed step. The first row holds the step ID and type. The
        /// second holds a label in cell 2, then label/value pairs from cell 4 chosen by step type,
        /// followed by the limit time when it is set. Nothing is written when there is no step
        /// definition.
        /// </summary>
        private void WriteStepInfo(StreamWriter sw, ref int nRowIndex, ref int nPageID)
        {
            var step = _testInfo.GetStep();
            if (step == null)
                return;
            var chl = _testInfo.GetChl();
            foreach (var item in step.ListStep)
            {
                // Before each step, WriteTail checks whether the current row is the footer
                // position. If it writes a footer, the index is already on the new page, where the
                // title block is repeated and two more rows move the index past it.
                if (WriteTail(sw, ref nRowIndex, ref nPageID))
                {
                    WriteTitle(sw, ref nRowIndex, chl);
                    nRowIndex++;
                    nRowIndex++;
                }

                int cellIndex = 0;
                CT_Cell cell;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                var txt = "工步号：" + item.StepID.ToString();
                cell = _btsExcel.GetCellValue(txt);
                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);

                txt = "工作状态：";
                cell = _btsExcel.GetCellValue(txt);
                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);

                txt = Common.StepType.Text(item.StepTypee);
                cell = _btsExcel.GetCellValue(txt);
                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                _btsExcel.AddRowTail(sw);
                nRowIndex++;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);

                // The label goes in cell 2. The extra increment after it leaves cell 3 empty, so
                // the pairs start at cell 4.
                cellIndex = 2;

                txt = "限制条件";
                cell = _btsExcel.GetCellValue(txt);
                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                cellIndex++;
                // Each pair is a text label followed by the limit, converted to the configured
                // unit and styled with the number format Unit.GetRadio picks for that unit. A
                // blank limit is skipped without leaving an empty cell.
                if (item.StepTypee == Common.StepType.type.STEP_CCCharge || item.StepTypee == Common.StepType.type.STEP_CCDisCharge)
                {
                    if (!String.IsNullOrWhiteSpace(item.Limit.limitCurr))
                    {
                        txt = "设定电流:";
                        cell = _btsExcel.GetCellValue(txt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        var lvd = SystemUnit.ToDisplayValue(item.Limit.limitCurr, _config.JmUnitCurr);
                        cell = _btsExcel.GetCellValue(lvd);
                        var rd = Unit.GetRadio(_config.JmUnitCurr, 0f);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rd, System.Drawing.Color.Empty));
                    }
                    if (!String.IsNullOrWhiteSpace(item.Limit.cutoffVolt))
                    {
                        txt = "限制电压:";
                        cell = _btsExcel.GetCellValue(txt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        var lvd = SystemUnit.ToDisplayValue(item.Limit.cutoffVolt, _config.JmUnitVolt);
                        cell = _btsExcel.GetCellValue(lvd);
                        var rd = Unit.GetRadio(_config.JmUnitVolt, 0f);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rd, System.Drawing.Color.Empty));
                    }
                }
                else if (item.StepTypee == Common.StepType.type.STEP_CVCharge || item.StepTypee == Common.StepType.type.STEP_CVDisCharge)
                {
                    if (!String.IsNullOrWhiteSpace(item.Limit.limitVolt))
                    {
                        txt = "设定电压:";
                        cell = _btsExcel.GetCellValue(txt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        var lvd = SystemUnit.ToDisplayValue(item.Limit.limitVolt, _config.JmUnitVolt);
                        cell = _btsExcel.GetCellValue(lvd);
                        var rd = Unit.GetRadio(_config.JmUnitVolt, 0f);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rd, System.Drawing.Color.Empty));
                    }
                    if (!String.IsNullOrWhiteSpace(item.Limit.limitCurr))
                    {
                        txt = "限制电流:";
                        cell = _btsExcel.GetCellValue(txt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        var lvd = SystemUnit.ToDisplayValue(item.Limit.limitCurr, _config.JmUnitCurr);
                        cell = _btsExcel.GetCellValue(lvd);
                        var rd = Unit.GetRadio(_config.JmUnitCurr, 0f);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rd, System.Drawing.Color.Empty));
                    }
                    if (!String.IsNullOrWhiteSpace(item.Limit.cutoffCurr))
                    {
                        txt = "截止电流:";
                        cell = _btsExcel.GetCellValue(txt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        var lvd = SystemUnit.ToDisplayValue(item.Limit.cutoffCurr, _config.JmUnitCurr);
                        cell = _btsExcel.GetCellValue(lvd);
                        var rd = Unit.GetRadio(_config.JmUnitCurr, 0f);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rd, System.Drawing.Color.Empty));
                    }
                }
                else if (item.StepTypee == Common.StepType.type.STEP_CRCharge || item.StepTypee == Common.StepType.type.STEP_CRDisCharge)
                {
                    if (!String.IsNullOrWhiteSpace(item.Limit.limitVolt))
                    {
                        txt = "设定电压:";
                        cell = _btsExcel.GetCellValue(txt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        var lvd = SystemUnit.ToDisplayValue(item.Limit.limitVolt, _config.JmUnitVolt);
                        cell = _btsExcel.GetCellValue(lvd);
                        var rd = Unit.GetRadio(_config.JmUnitVolt, 0f);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rd, System.Drawing.Color.Empty));
                    }
                    if (!String.IsNullOrWhiteSpace(item.Limit.limitCurr))
                    {
                        txt = "设定电流:";
                        cell = _btsExcel.GetCellValue(txt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        var lvd = SystemUnit.ToDisplayValue(item.Limit.limitCurr, _config.JmUnitCurr);
                        cell = _btsExcel.GetCellValue(lvd);
                        var rd = Unit.GetRadio(_config.JmUnitCurr, 0f);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rd, System.Drawing.Color.Empty));
                    }
                    if (!String.IsNullOrWhiteSpace(item.Limit.cutoffCurr))
                    {
                        txt = "截止电流:";
                        cell = _btsExcel.GetCellValue(txt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        var lvd = SystemUnit.ToDisplayValue(item.Limit.cutoffCurr, _config.JmUnitCurr);
                        cell = _btsExcel.GetCellValue(lvd);
                        var rd = Unit.GetRadio(_config.JmUnitCurr, 0f);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rd, System.Drawing.Color.Empty));
                    }
                }
                else if (item.StepTypee == Common.StepType.type.STEP_LOOP)
                {
                    if (!String.IsNullOrWhiteSpace(item.Limit.startStepID))
                    {
                        txt = "起始工步:";
                        cell = _btsExcel.GetCellValue(txt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        cell = _btsExcel.GetCellValue((double)item.Limit.StartStepIDInt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(0, System.Drawing.Color.Empty));
                    }
                    if (!String.IsNullOrWhiteSpace(item.Limit.cycleCount))
                    {
                        txt = "循环次数:";
                        cell = _btsExcel.GetCellValue(txt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        cell = _btsExcel.GetCellValue((double)item.Limit.cycleCountInt);
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(0, System.Drawing.Color.Empty));
                    }
                }

                // Limit time applies to every step type and always follows the type-specific
                // pairs.
                if (!String.IsNullOrWhiteSpace(item.Limit.limitTime))
                {
                    txt = "限制时间:";
                    cell = _btsExcel.GetCellValue(txt);
                    _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                    var lvd = SystemUnit.ToDisplayValue(item.Limit.limitTime, _config.JmUnitTime);
                    cell = _btsExcel.GetCellValue(lvd);
                    var rd = Unit.GetRadio(_config.JmUnitTime, 0f);
                    _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rd, System.Drawing.Color.Empty));
                }
                _btsExcel.AddRowTail(sw);
                nRowIndex++;
                // Progress is reported against the estimated total, so it can pass 100 percent of
                // the estimate if more rows are written.
                _currProgress.UpdateProgress(nRowIndex, _rowCount);
            }
        }

        /// <summary>
        /// Writes the result table: a header row, then one row for each step of each cycle. Cells
        /// follow the order of ListJmReportParam.
        /// </summary>
        private void WriteStepData(StreamWriter sw, ref int nRowIndex, ref int nPageID)
        {
            // The footer check comes before the header, so the header never lands on a footer row.
            WriteTail(sw, ref nRowIndex, ref nPageID);
            this.WriteStepDataTitle(sw, ref nRowIndex);
            CT_Cell cell = new CT_Cell();
            var chl = _testInfo.GetChl();
            var step = _testInfo.GetStep();
            // preStep is set once before both loops. The first step of a cycle is therefore
            // compared with the last step of the previous cycle, and only the very first row has
            // no predecessor.
            StepParam preStep = null;
            foreach (var item in _listCycle)
            {
                foreach (var item2 in item.ListStep)
                {
                    // On a page break, the footer, the title block and two skipped rows are
                    // followed by a repeated header, so every page starts its table with column
                    // names.
                    if (WriteTail(sw, ref nRowIndex, ref nPageID))
                    {
                        WriteTitle(sw, ref nRowIndex, chl);
                        nRowIndex++;
                        nRowIndex++;
                        WriteStepDataTitle(sw, ref nRowIndex);
                    }
                    int cellIndex = 0;
                    _btsExcel.AddRowHead(sw, nRowIndex, 0);
                    // A parameter with no case here adds no cell and does not advance cellIndex.
                    // Header and data stay aligned because WriteStepDataTitle handles the same
                    // cases in the same order.
                    for (int i = 0; i < _config.ListJmReportParam.Count; ++i)
                    {
                        var p = _config.ListJmReportParam[i];
                        switch (p)
                        {
                            case Common.JMReportConfig.JmReportParam.CVN_CHL_ID:
                                var txt = string.Empty;
                                // Without a channel, an empty CT_Cell keeps the column in place.
                                if (chl != null)
                                    cell = _btsExcel.GetCellValue(chl.ChlID);
                                else
                                    cell = new CT_Cell();
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(0, System.Drawing.Color.Empty));
                                break;
                            case Common.JMReportConfig.JmReportParam.CYCLE_ID:
                                cell = _btsExcel.GetCellValue(item.CycleID);
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(0, System.Drawing.Color.Empty));
                                break;
                            case Common.JMReportConfig.JmReportParam.STEP_ID:
                                cell = _btsExcel.GetCellValue(item2.StepID);
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(0, System.Drawing.Color.Empty));
                                break;
                            case Common.JMReportConfig.JmReportParam.STEP_TYPE:
                                txt = Common.StepType.Text(item2.StepTypee);
                                cell = _btsExcel.GetCellValue(txt);
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(0, System.Drawing.Color.Empty));
                                break;
                            case Common.JMReportConfig.JmReportParam.CURR_LIMIT_VALUE:
                                double dobuSet = 0;
                                var bSet = false;
                                // Step definitions are looked up by StepID − 1, guarded by Count >
                                // StepID. With 5 definitions, StepID 4 reads index 3, while StepID
                                // 5 fails the guard and leaves the cell empty.
                                if (step != null && step.ListStep.Count > item2.StepID && !String.IsNullOrWhiteSpace(step.ListStep[(int)item2.StepID - 1].Limit.limitCurr))
                                {
                                    bSet = true;
                                    dobuSet = SystemUnit.ToDisplayValue(step.ListStep[(int)item2.StepID - 1].Limit.limitCurr, _config.JmUnitCurr);
                                }
                                if (bSet)
                                    cell = _btsExcel.GetCellValue(dobuSet);
                                else
                                    cell = new CT_Cell();
                                // The style is chosen from the unit even when the cell is empty.
                                int rd = Unit.GetRadio(_config.JmUnitCurr, 0f);
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rd, System.Drawing.Color.Empty));
                                break;
                            case Common.JMReportConfig.JmReportParam.VOLT_LIMIT_VALUE:
                                double volBuSet = 0;
                                var bSetVol = false;
                                // Same lookup and guard as the current limit, reading the voltage
                                // limit instead.
                                if (step != null && step.ListStep.Count > item2.StepID && !String.IsNullOrWhiteSpace(step.ListStep[(int)item2.StepID - 1].Limit.limitVolt))
                                {
                                    bSetVol = true;
                                    volBuSet = SystemUnit.ToDisplayValue(step.ListStep[(int)item2.StepID - 1].Limit.limitVolt, _config.JmUnitVolt);
                                }
                                if (bSetVol)
                                    cell = _btsExcel.GetCellValue(volBuSet);
                                else
                                    cell = new CT_Cell();
                                int rdVol = Unit.GetRadio(_config.JmUnitVolt, 0f);
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rdVol, System.Drawing.Color.Empty));

                                break;
                            case Common.JMReportConfig.JmReportParam.START_VOLT:
                                // The recorded start and end voltages are converted to the
                                // configured voltage unit. Every result has them, so no presence
                                // check is made.
                                var volStart = SystemUnit.ToDisplayValue(item2.StartVolt, _config.JmUnitVolt);
                                cell = _btsExcel.GetCellValue(volStart);

                                int rdStart = Unit.GetRadio(_config.JmUnitVolt, 0f);
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rdStart, System.Drawing.Color.Empty));

                                break;
                            case Common.JMReportConfig.JmReportParam.END_VOLT:
                                var volEnd = SystemUnit.ToDisplayValue(item2.EndVolt, _config.JmUnitVolt);
                                cell = _btsExcel.GetCellValue(volEnd);
                                int rdEnd = Unit.GetRadio(_config.JmUnitVolt, 0f);
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rdEnd, System.Drawing.Color.Empty));

                                break;
                            case Common.JMReportConfig.JmReportParam.CAP:
                                var cap = SystemUnit.ToDisplayValue(item2.Cap, _config.JmUnitCap);
                                cell = _btsExcel.GetCellValue(cap);
                                var capRd = Unit.GetRadio(_config.JmUnitCap, 0f);
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(capRd, System.Drawing.Color.Empty));
                                break;
                            case Common.JMReportConfig.JmReportParam.STEP_TIME:
                                var testTime = SystemUnit.ToDisplayValue(item2.TestTime, _config.JmUnitTime);
                                cell = _btsExcel.GetCellValue(testTime);
                                var timeRd = Unit.GetRadio(_config.JmUnitTime, 0f);
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(timeRd, System.Drawing.Color.Empty));
                                break;
                            case Common.JMReportConfig.JmReportParam.END_CURR:
                                var curr = SystemUnit.ToDisplayValue(item2.EndCurr, _config.JmUnitCurr);
                                cell = _btsExcel.GetCellValue(curr);
                                var currRd = Unit.GetRadio(_config.JmUnitCurr, 0f);
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(currRd, System.Drawing.Color.Empty));
                                break;
                            case Common.JMReportConfig.JmReportParam.AVERAGE_IR:
                                double volume = 0;
                                double current = 0;

                                // For the first row there is no previous step, so the previous end
                                // voltage and current count as 0 and each interval becomes the
                                // magnitude of the start value.
                                if (preStep != null)
                                {
                                    volume = preStep.EndVolt;
                                    current = preStep.EndCurr;
                                }
                                // Magnitudes are subtracted, so the sign of the current does not
                                // change the interval.
                                double curentInterval = Math.Abs(Math.Abs(current) - Math.Abs(item2.StartCurr));
                                double volumeInterval = Math.Abs(Math.Abs(volume) - Math.Abs(item2.StartVolt));

                                double averageIr = 0;
                                // A zero current change, as judged by BTS.IsZero, gives NaN
                                // instead of a division.
                                if (BTS.IsZero(curentInterval))
                                    averageIr = double.NaN;
                                else
                                {
                                    // The voltage change in mV is divided by the current change in
                                    // µA. The quotient is taken as an M_Ω value, converted to base
                                    // units, then converted to the configured unit. For example,
                                    // 50 mV over 1000 µA gives 0.05 before the conversions.
                                    averageIr = SystemUnit.ToDisplayValue(volumeInterval, Unit.UnitIndex.U_MV) / SystemUnit.ToDisplayValue(curentInterval, Unit.UnitIndex.U_UA);
                                    averageIr = SystemUnit.ToBaseValue(averageIr, Unit.UnitIndex.M_Ω);
                                    averageIr = SystemUnit.ToDisplayValue(averageIr, _config.JmUnitIr);
                                }
                                cell = _btsExcel.GetCellValue(averageIr);
                                int rdIr = Unit.GetRadio(_config.JmUnitIr, 0f);
                                _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _btsExcel.GetStyle(rdIr, System.Drawing.Color.Empty));
                                break;
                        }
                    }
                    _btsExcel.AddRowTail(sw);
                    nRowIndex++;
                    // Updated after every row, including rows where the resistance column is not
                    // configured.
                    preStep = item2;
                    _currProgress.UpdateProgress(nRowIndex, _rowCount);
                }
            }
        }

        /// <summary>
        /// Writes one header row whose labels follow ListJmReportParam with the same cases as the
        /// data switch. It then moves nRowIndex one row down.
        /// </summary>
        private void WriteStepDataTitle(StreamWriter sw, ref int nRowIndex)
        {
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            CT_Cell cell;
            int cellIndex = 0;
            foreach (var p in _config.ListJmReportParam)
            {
                switch (p)
                {
                    case Common.JMReportConfig.JmReportParam.CVN_CHL_ID:
                        cell = _btsExcel.GetCellValue("第n工位");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                    case Common.JMReportConfig.JmReportParam.CYCLE_ID:
                        cell = _btsExcel.GetCellValue("循环号");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                    case Common.JMReportConfig.JmReportParam.STEP_ID:
                        cell = _btsExcel.GetCellValue("工步号");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                    case Common.JMReportConfig.JmReportParam.STEP_TYPE:
                        cell = _btsExcel.GetCellValue("工作状态");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                    case Common.JMReportConfig.JmReportParam.CURR_LIMIT_VALUE:
                        cell = _btsExcel.GetCellValue("设定电流");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                    case Common.JMReportConfig.JmReportParam.VOLT_LIMIT_VALUE:
                        cell = _btsExcel.GetCellValue("设定电压");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                    case Common.JMReportConfig.JmReportParam.START_VOLT:
                        cell = _btsExcel.GetCellValue("起始电压");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                    case Common.JMReportConfig.JmReportParam.END_VOLT:
                        cell = _btsExcel.GetCellValue("终止电压");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                    case Common.JMReportConfig.JmReportParam.CAP:
                        cell = _btsExcel.GetCellValue("终止容量");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                    case Common.JMReportConfig.JmReportParam.STEP_TIME:
                        cell = _btsExcel.GetCellValue("终止时间");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                    case Common.JMReportConfig.JmReportParam.END_CURR:
                        cell = _btsExcel.GetCellValue("终止电流");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                    case Common.JMReportConfig.JmReportParam.AVERAGE_IR:
                        cell = _btsExcel.GetCellValue("平均内阻");
                        _btsExcel.AddCell(sw, nRowIndex, cellIndex++, cell.v, cell.t, _styleText);
                        break;
                }
            }
            _btsExcel.AddRowTail(sw);
            nRowIndex++;
        }

        /// <summary>
        /// Writes the two footer rows only when nRowIndex is at a page's footer position, then
        /// returns true with nRowIndex at the first row of the next page. Otherwise it writes
        /// nothing and returns false.
        /// </summary>
        private bool WriteTail(StreamWriter sw, ref int nRowIndex, ref int nPageID)
        {
            // Column indexes for the two footer cells. The first one is also used below as a
            // character offset in the page text.
            const int TAIL_FIRST_CELL_INDEX = 1;
            const int TAIL_SECOND_CELL_INDEX = 8;
            // For non-negative indices this equals nRowIndex % 54 == 52, so it is true for rows
            // 52, 106, 160 and so on.
            if ((nRowIndex + 1) % MAX_ROW_COUNT_EACH_PAGE == MAX_ROW_COUNT_EACH_PAGE - 1)
            {
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                // The first five characters (the label) get the plain font; the trailing spaces
                // get the underline, so they print as an underlined blank.
                var richText = new XSSFRichTextString("试验人员：        ");
                richText.ApplyFont(0, 5, _fontText);

                richText.ApplyFont(5, richText.Length, _fontUnderline);
                var txt1 = richText;
                var cell = _btsExcel.GetCellValue(txt1);
                _btsExcel.AddCell(sw, nRowIndex, TAIL_FIRST_CELL_INDEX, cell.v, cell.t, _styleText);
                richText = new XSSFRichTextString("测试环境温度：        ");
                // Only the spaces after the seven-character label get a font applied here.
                richText.ApplyFont(7, richText.Length, _fontUnderline);

                txt1 = richText;
                cell = _btsExcel.GetCellValue(txt1);

                _btsExcel.AddCell(sw, nRowIndex, TAIL_SECOND_CELL_INDEX, cell.v, cell.t, _styleText);
                _btsExcel.AddRowTail(sw);
                nRowIndex++;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);

                richText = new XSSFRichTextString("使用仪器：        ");
                // The five-character label is left as is; the spaces after it are underlined.
                richText.ApplyFont(5, richText.Length, _fontUnderline);

                txt1 = richText;
                cell = _btsExcel.GetCellValue(txt1);

                _btsExcel.AddCell(sw, nRowIndex, TAIL_FIRST_CELL_INDEX, cell.v, cell.t, _styleText);

                var pageStr = nPageID.ToString();
                var pageCountStr = _pageCount.ToString();

                // The total comes from CreateSheet's estimate, not from the pages actually
                // written.
                richText = new XSSFRichTextString(String.Format("第 {0} 页    共 {1} 页", pageStr, pageCountStr));
                var startIndex = TAIL_FIRST_CELL_INDEX;

                // For page 3 of 12 the text is "第 3 页    共 12 页". The range 1 to 4 underlines the
                // space, the 3 and the space after it.
                richText.ApplyFont(startIndex, startIndex + pageStr.Length + 2, _fontUnderline);
                startIndex += pageStr.Length + 2;
                // Moves past the 页, four spaces and 共 (six characters). For page 3 this gives 4 +
                // 6 = 10, and 10 to 14 underlines " 12 ".
                startIndex += 6;
                richText.ApplyFont(startIndex, startIndex + pageCountStr.Length + 2, _fontUnderline);

                startIndex += pageCountStr.Length + 2;
                txt1 = richText;
                cell = _btsExcel.GetCellValue(txt1);
                _btsExcel.AddCell(sw, nRowIndex, TAIL_SECOND_CELL_INDEX, cell.v, cell.t, _styleText);

                _btsExcel.AddRowTail(sw);

                // Two footer rows have been written, so nRowIndex now sits on row 0 of the next
                // page, and the page number advances with it.
                nRowIndex++;
                nPageID++;
                return true;
            }
            return false;
        }
    }
}
