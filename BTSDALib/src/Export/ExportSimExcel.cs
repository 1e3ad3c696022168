/*
 * Exports one channel's test data to one or more XLSX workbooks: an Info sheet, a Statistics sheet
 * of per-cycle totals, a Channel sheet of per-record values, and a chart sheet that plots current
 * and voltage from the Channel sheet. Run computes the cycle statistics once into _listCycle.
 * Then, for each workbook, it creates the sheets, registers the styles and saves. Saving raises
 * OnWriteSheet for each sheet, and SheetData_OnWriteSheet streams that sheet's rows through the
 * matching OnWrite method. When the file holds more records than ExcelMaxRow, further workbooks
 * with a _1, _2 suffix carry only the chart and Channel sheets, and _workBookIndex tells the write
 * methods which block of sequence IDs belongs to the workbook being saved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Common;
using Common.Nda;
using static Common.Nda.Curve;
using static Common.Ndc.NdcFile;
using DBC.Net;
using NPOI.HSSF.Util;
using NPOI.OpenXmlFormats.Dml.Chart;
using NPOI.OpenXmlFormats.Spreadsheet;
using CT_SheetData = NPOIStream.CT_SheetData;
using static NPOIStream.CT_SheetData;
using NPOI.SS.UserModel;
using NPOI.SS.UserModel.Charts;
using NPOI.XSSF.UserModel;

namespace BTSDALib.Export
{
    /// <summary>
    /// Fields used here without being declared, such as _file, _sysDA, _sysUnit, _testInfo,
    /// ReportPath and _errCode, are inherited from ReportBase and are read only after Run has
    /// called base.Run.
    /// </summary>
    public class ExportSimExcel: ReportBase
    {
        /// <summary>
        /// Writes cells and hands out the style ids stored below. Run replaces it with a fresh
        /// instance for each split workbook, so the style ids must be refilled for every new
        /// instance.
        /// </summary>
        private BtsExcel _btsExcel = new BtsExcel();
        /// <summary>
        /// The Channel sheet of the workbook being built. CreateSheet sets it and
        /// OnWriteChannelChart reads it as the chart's data source, so it must belong to the same
        /// workbook as the chart sheet.
        /// </summary>
        private ISheet _sheetChannel  = null;
        /// <summary>
        /// The number of workbooks the export needs: DataCount divided by ExcelMaxRow, rounded up,
        /// as computed in Run.
        /// </summary>
        private int _WorkBookCount = 1;
        /// <summary>
        /// Per-cycle statistics computed once in Run before any save. OnWriteStatistics and
        /// OnWriteChannel read them during each SaveExcel.
        /// </summary>
        private List<CycleParam> _listCycle = null;
        /// <summary>
        /// Zero-based index of the workbook being saved. A value of 0 selects the first workbook,
        /// which has the Info and Statistics sheets. A value n makes OnWriteChannel skip sequence
        /// IDs up to n * ExcelMaxRow.
        /// </summary>
        private int _workBookIndex = 0;
        /// <summary>
        /// Style ids returned by _btsExcel for the heading, colour-band and date-time styles. They
        /// are valid for the current _btsExcel only, and InitStyle refills them after each new
        /// instance.
        /// </summary>
        private uint _styleHead = 0;
        private uint _styleGreen = 0;
        private uint _styleBlue = 0;
        private uint _sytleLightBlue = 0;
        private uint _styleOrange = 0;
        private uint _styleGray = 0;
        private uint _stylePurple = 0;
        private uint _styleYellowMiddle = 0;
        private uint _styleYellowRight = 0;
        private uint _styleDateTime = 0;
        /// <summary>
        /// InitStyle registers number styles in these two colours, and the write methods look
        /// styles up with GetStyle(nRadio, colour). Both sides must therefore use these same colour
        /// values.
        /// </summary>
        private Color _crYellow = Color.FromArgb(255, 255, 204);
        private Color _crLightBlue = Color.FromArgb(204, 255, 255);
        /// <summary>
        /// Drives the whole export. Errors are logged and the first message is kept in _errCode
        /// instead of being thrown, so a caller learns of a failure through _errCode.
        /// </summary>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo, ReportBase.IProgress progress)
        {
            try
            {
                // The temp buffer is turned off for the export and turned back on in the finally
                // block, so the flag is restored even when an exception leaves the try block.
                file.EnableTmpBuf = false;
                LogFile.LogDebug("启动导出");
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);
                _currProgress = new ExportProgress(this, 0, 100);

                // 计算统计
                SysCycleMode cycleMode = _sysDA.GetCycleMode(_testInfo.GetChl(), _testInfo.GetNdaxConfig());
                // Requests cumulative cycle statistics over the main channel only (Aux false),
                // using the test's step and cycle mode. The voltage and current ranges are added
                // only when the test has a channel.
                CycleStatisticsCnd cond = new CycleStatisticsCnd();
                cond.Aux = false;
                cond.IsCumnlate = (byte)1;
                cond.CycleMode = cycleMode;
                cond.SysDa = _sysDA;
                cond.Step = _testInfo.GetStep();
                Channel chl = _testInfo.GetChl();
                if (chl != null)
                {
                    cond.VoltRange = chl.VoltRange;
                    cond.CurrRange = chl.ChgParalRange;
                }
                // This must be computed before any SaveExcel call, because the Statistics and
                // Channel callbacks iterate _listCycle while the workbook is being saved.
                _listCycle = _file.CycleStatisticsEx(cond);

                // 创建工作簿
                XSSFWorkbook workbook = _btsExcel.CreateWorkBook(_productVersion, 
                    "SIM Report", HorizontalAlignment.Right);
                // CreateSheet hooks the write callbacks and reads _workBookIndex to choose the
                // sheets, so it must run before SaveExcel. InitStyle must also run before the
                // save, because cell writing uses the style ids it sets.
                CreateSheet(workbook);
                InitStyle(workbook);

                // 超出excel最大行数,分开保存
                _workBookIndex = 0;
                _WorkBookCount = 1;
                // The export splits only when there are more records than ExcelMaxRow.
                // _workBookIndex starts at 0, so the first workbook gets Info and Statistics, and
                // OnWriteChannel skips no sequence IDs.
                if ((int)_file.DataCount() > _sysDA.ExcelMaxRow)
                {
                    // Rounds up by division plus remainder. For example, DataCount 2,500,000 with
                    // ExcelMaxRow 1,000,000 gives 2, and the remainder of 500,000 raises it to 3.
                    _WorkBookCount = (int)(_file.DataCount() / _sysDA.ExcelMaxRow);
                    if (_file.DataCount() % _sysDA.ExcelMaxRow != 0)
                        _WorkBookCount++;
                }
                string strExcelPath = ReportPath;
                // This save raises the sheet callbacks with _workBookIndex 0, so the Channel sheet
                // of the first file holds at most ExcelMaxRow data rows.
                _btsExcel.SaveExcel(workbook, strExcelPath);
                if ((int)_file.DataCount() > _sysDA.ExcelMaxRow)
                {
                    // Writes one extra workbook per further block. With the numbers above, indexes
                    // 1 and 2 are saved; then the check (2 + 1) * 1,000,000 < 2,500,000 fails, so
                    // there are three files in all.
                    do
                    {
                        _workBookIndex++;
                        // Builds the split name in the same folder as the report by adding the
                        // index before the extension. For example, report.xlsx becomes
                        // report_1.xlsx for index 1.
                        string strNewPath = string.Format("{0}\\{1}_{2}{3}",
                            Path.GetDirectoryName(strExcelPath),
                            Path.GetFileNameWithoutExtension(strExcelPath),
                            _workBookIndex,
                            Path.GetExtension(strExcelPath));

                        // A new builder is used for each workbook. CreateSheet and InitStyle
                        // therefore run again to rebind _sheetChannel and the style ids to it.
                        // Because _workBookIndex is above 0, only the chart and Channel sheets are
                        // created.
                        _btsExcel = new BtsExcel();
                        workbook = _btsExcel.CreateWorkBook(_productVersion, 
                            "SIM Report", HorizontalAlignment.Right);
                        CreateSheet(workbook);
                        InitStyle(workbook);
                        _btsExcel.SaveExcel(workbook, strNewPath);
                    } while ((_workBookIndex + 1) * _sysDA.ExcelMaxRow < _file.DataCount());
                }
            }
            catch (Exception exp)
            {
                LogFile.LogErr(string.Format("ExportSimExcel {0}", exp.ToString()));
                // Only the first error message is kept in _errCode. Later errors, including those
                // caught in SheetData_OnWriteSheet during a save, are logged only.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = exp.Message;
                }
            }
            finally
            {
                file.EnableTmpBuf = true;
            }
            
        }

        /// <summary>
        /// Adds the current workbook's sheets and hooks SheetData_OnWriteSheet to each sheet's
        /// data. The int passed to CreateSheet is a SheetType value that comes back as
        /// e.SheetIndex, and that is how the shared callback tells the sheets apart.
        /// </summary>
        private void CreateSheet(XSSFWorkbook workbook)
        {
            XSSFSheet sheet = null;
            string strTitle = string.Empty;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                // Builds the channel label used in sheet names. For example, DevID 5, unit 1 and
                // channel 3 give 005-01-03. With no channel the label stays empty, giving the
                // names Statistics_ and Channel_.
                strTitle = string.Format("{0:D3}-{1:D2}-{2:D2}",
                            chl.DevID, chl.UnitIDDisplay, chl.ChlIDDisplay);
            }

            // info
            if(_workBookIndex == 0)
            {
                // The Info sheet is created only in the first workbook. Its 23 column widths match
                // the 23 headings that OnWriteInfo writes on the fourth row.
                sheet = _btsExcel.CreateSheet(workbook, "Info", (int)SheetType.Info, true);
                List<double> listWidth = new List<double> { 10.0, 20.0, 18.0, 18.0, 18.0, 18.0, 18.0,
                    6.0, 6.0, 6.0, 6.0, 6.0, 12.0, 12.0, 12.0, 12.0, 12.0, 12.0, 
                    12.0, 14.0, 12.0,12.0,12.0 };
                for (int col = 0; col < listWidth.Count; col++)
                    _btsExcel.SetColWidth(sheet, col, listWidth[col]);

                sheet.GetCTWorksheet().sheetData.OnWriteSheet += SheetData_OnWriteSheet;

                // The four merged spans on the third row cover 5, 4, 3 and 2 columns. These are
                // the widths of the Mapped_Aux_Number, Log_Data_Flag, Cell Grading and Digital I/O
                // groups, which OnWriteInfo pads with blank styled cells.
                _btsExcel.MergeCells(sheet, 3, 3, 8, 12);
                _btsExcel.MergeCells(sheet, 3, 3, 13, 16);
                _btsExcel.MergeCells(sheet, 3, 3, 17, 19);
                _btsExcel.MergeCells(sheet, 3, 3, 21, 22);
            }
            
            // channel chart
            sheet = _btsExcel.CreateSheet(workbook, "Channel_Chart", (int)SheetType.Chart, true);
            // The chart sheet is created in every workbook, because OnWriteChannelChart draws over
            // that workbook's own Channel sheet. Gridlines are hidden since the sheet holds only
            // the chart.
            sheet.DisplayGridlines = false;
            sheet.GetCTWorksheet().sheetData.OnWriteSheet += SheetData_OnWriteSheet;

            if (_workBookIndex == 0)
            {
                // statistics
                sheet = _btsExcel.CreateSheet(workbook, string.Format("Statistics_{0}", 
                    strTitle), (int)SheetType.Statistics, true);
                // Seventeen widths, one for each heading that OnWriteStatistics writes. The freeze
                // pane keeps the heading row in view while the data scrolls.
                List<double> listWidth = new List<double> { 18.9, 20.9, 20.9, 18.9, 18.9, 18.9, 18.9, 18.9,
                            18.9, 18.9, 18.9, 18.9, 18.9, 18.9, 20.9, 20.9, 18.9 };
                for (int col = 0; col < listWidth.Count; col++)
                    _btsExcel.SetColWidth(sheet, col, listWidth[col]);
                sheet.CreateFreezePane(0, 1);
                sheet.GetCTWorksheet().sheetData.OnWriteSheet += SheetData_OnWriteSheet;
            }

            // channel
            sheet = _btsExcel.CreateSheet(workbook, string.Format("Channel_{0}", 
                strTitle), (int)SheetType.Channel, true);
            // Kept so that OnWriteChannelChart, which is raised later during the save, can point
            // the chart at this sheet's rows.
            _sheetChannel = sheet;
            // Sizes 28 columns, with column 2 (Date_Time) wider. How many temperature columns are
            // written depends on the aux channels, so columns past 27 keep the default width.
            for (int col = 0; col < 28; col++)
            {
                if(col == 2)
                {
                    _btsExcel.SetColWidth(sheet, col, 20.0);
                }
                else
                {
                    _btsExcel.SetColWidth(sheet, col, 18.0);
                }
            }
            sheet.CreateFreezePane(0, 1);
            sheet.GetCTWorksheet().sheetData.OnWriteSheet += SheetData_OnWriteSheet;
        }

        /// <summary>
        /// Registers this workbook's styles with the current _btsExcel and keeps the returned ids.
        /// It must run after each new BtsExcel, because the ids come from that instance.
        /// </summary>
        private void InitStyle(XSSFWorkbook workbook)
        {
            // 标题
            IFont font = workbook.CreateFont();
            font.FontHeightInPoints = 14;
            font.FontName = "宋体";
            font.Underline = FontUnderlineType.Single;
            // The heading style has no fill, is centred and uses the 14-point underlined font. It
            // is used for the TEST REPORT title.
            _styleHead = _btsExcel.AddColorStyle(Color.Empty, false, workbook, HorizontalAlignment.Center,font);

            _styleGreen = _btsExcel.AddColorStyle(Color.FromArgb(204, 255, 204), true, workbook);
            _styleBlue = _btsExcel.AddColorStyle(Color.FromArgb(0, 204, 255), true, workbook);
            _sytleLightBlue = _btsExcel.AddColorStyle(_crLightBlue, true, workbook);
            _styleOrange =_btsExcel.AddColorStyle(Color.FromArgb(255, 204, 153), true, workbook);
            _styleGray = _btsExcel.AddColorStyle(Color.FromArgb(150, 150, 150), true, workbook);
            _stylePurple = _btsExcel.AddColorStyle(Color.FromArgb(255, 153, 204), true, workbook);
            _styleYellowMiddle = _btsExcel.AddColorStyle(_crYellow, true, workbook, HorizontalAlignment.Center);
            _styleYellowRight = _btsExcel.AddColorStyle(_crYellow, true, workbook, HorizontalAlignment.Right);
            // Date-time style applied to the Date_Time cells in the Statistics and Channel sheets.
            _styleDateTime = _btsExcel.AddTimeStyle("yyyy-mm-dd hh:mm:ss", Color.Empty, workbook, HorizontalAlignment.Right);

            // 数据格式
            for (uint col = 0; col <= 10; col++)
            {
                // Registers eleven number-format styles per colour, indexes 0 through 10, first in
                // yellow and then in light blue. The GetStyle(nRadio, _crYellow) and
                // GetStyle(nRadio, _crLightBlue) lookups in the write methods rely on the styles
                // registered here.
                _btsExcel.AddNumberFormatStyle(col, _crYellow, workbook, HorizontalAlignment.Right);
            }
            for (uint col = 0; col <= 10; col++)
            {
                _btsExcel.AddNumberFormatStyle(col, _crLightBlue, workbook, HorizontalAlignment.Right);
            }
        }

        /// <summary>
        /// These values are passed as the int sheet index to CreateSheet and cast back in
        /// SheetData_OnWriteSheet: Info is 0, Statistics 1, Channel 2 and Chart 3. An index outside
        /// these values matches no case in the switch, so that sheet gets no data.
        /// </summary>
        enum SheetType
        {
            Info,
            Statistics,
            Channel,
            Chart
        }

        /// <summary>
        /// This callback is raised once per sheet while the workbook is saved. Exceptions are
        /// logged and kept in _errCode here but not passed on, so one failing sheet does not stop
        /// the others from being written.
        /// </summary>
        private void SheetData_OnWriteSheet(object sender, CT_SheetData.EventWriteSheet e)
        {
            try
            {
                switch ((SheetType)e.SheetIndex)
                {
                    case SheetType.Info:
                        OnWriteInfo(e.stream);
                        break;
                    case SheetType.Statistics:
                        OnWriteStatistics(e.stream);
                        break;
                    case SheetType.Channel:
                        OnWriteChannel(e.stream);
                        break;
                    case SheetType.Chart:
                        // The chart writer also receives e.Sheet, because it anchors a chart on
                        // the sheet itself rather than writing rows to the stream.
                        OnWriteChannelChart(e.stream, e.Sheet);
                        break;
                }
            }
            catch (Exception exp)
            {
                LogFile.LogErr(string.Format("ExportSimExcel SheetData_OnWriteSheet  {0}", exp.ToString()));
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = exp.Message;
                }
            }

        }

        /// <summary>
        /// Streams five fixed rows to the Info sheet. Each row is opened with AddRowHead, filled
        /// with cells in rising column order and closed with AddRowTail, and the rows are written
        /// in rising index order because the stream is sequential.
        /// </summary>
        private void OnWriteInfo(StreamWriter sw)
        {
            CT_Cell cell = new CT_Cell();
            int nRowIndex = 0;
            int nCol = 3;

            // 第1行---TEST REPORT
            _btsExcel.AddRowHead(sw, nRowIndex, 19);
            // Places the title in column 3 with the underlined heading style.
            cell = _btsExcel.GetCellValue("TEST REPORT");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleHead);
            _btsExcel.AddRowTail(sw);

            // 第2行---文件名和路径
            ++nRowIndex;
            nCol = 3;
            _btsExcel.AddRowHead(sw, nRowIndex);
            // Writes the report name without its extension in column 3 and the full report path in
            // column 11 of the second row.
            cell = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(ReportPath));
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);

            nCol = 11;
            cell = _btsExcel.GetCellValue(ReportPath);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            _btsExcel.AddRowTail(sw);

            // 第3行---日期和标题
            ++nRowIndex;
            nCol = 3;
            _btsExcel.AddRowHead(sw, nRowIndex);
            // This is the export date, not the test date, written as yyyy/MM/dd text.
            cell = _btsExcel.GetCellValue(DateTime.Now.ToString("yyyy/MM/dd"));
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);

            nCol = 7;
            cell = _btsExcel.GetCellValue("Mapped_Aux_Number");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);
            // A fresh CT_Cell carries no value, so these calls write blank cells that only carry
            // the band colour. They fill the group out to its merged width of five; the groups
            // that follow use the same pattern.
            cell = new CT_Cell();
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Log_Data_Flag");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleBlue);
            cell = new CT_Cell();
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleBlue);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleBlue);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleBlue);

            cell = _btsExcel.GetCellValue("Cell Grading");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleOrange);
            cell = new CT_Cell();
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleOrange);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleOrange);

            cell = _btsExcel.GetCellValue("Concentration");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleGray);

            cell = _btsExcel.GetCellValue("Digital I/O");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _stylePurple);
            cell = new CT_Cell();
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _stylePurple);
            _btsExcel.AddRowTail(sw);

            // 第4行
            List<string> configHead = new List<string>();
            // Twenty-three headings, written in green on the fourth row in this order.
            configHead.Add("Channel");
            configHead.Add("Start_DateTime");
            configHead.Add("Schedule_File_Name");
            configHead.Add("Creator");
            configHead.Add("Comments");
            configHead.Add("Chan_Num");

            configHead.Add("Item_ID");
            configHead.Add("Volt");
            configHead.Add("Temp");
            configHead.Add("Pres");
            configHead.Add("PH");
            configHead.Add("FR");

            configHead.Add("ChanStat");
            configHead.Add("Aux");
            configHead.Add("SmartBty");

            configHead.Add("Event");
            configHead.Add("Grade");
            configHead.Add("Internal_Resistance(Ω)");
            configHead.Add("Discharge_Capacity(Ah)");

            configHead.Add("Concentration");
            configHead.Add("Digital Input");
            configHead.Add("Digital Output");
            configHead.Add("Related Humidity");

            ++nRowIndex;
            nCol = 0;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            foreach (string strHead in configHead)
            {
                cell = _btsExcel.GetCellValue(strHead);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _styleGreen);
            }
            _btsExcel.AddRowTail(sw);

            // 第5行
            ++nRowIndex;
            nCol = 0;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            string strValue = string.Empty;
            // Formats the channel label as #DDD_UU_CC, for example #005_01_03. It is empty when
            // the test has no channel.
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                strValue = string.Format("#{0:D3}_{1:D2}_{2:D2}", 
                    chl.DevID, chl.UnitIDDisplay, chl.ChlIDDisplay);
            }
            cell = _btsExcel.GetCellValue(strValue);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            cell = _btsExcel.GetCellValue(_testInfo.GetStartTime());
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            // Blank cell in the third column, under Schedule_File_Name.
            cell = new CT_Cell();
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            // Creator and remark come from the test step when there is one and are blank
            // otherwise.
            Step step = _testInfo.GetStep();
            strValue = string.Empty;
            if (step != null)
            {
                strValue = step.Creator;
            }
            cell = _btsExcel.GetCellValue(strValue);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            strValue = string.Empty;
            if (step != null)
            {
                strValue = step.Remark;
            }
            cell = _btsExcel.GetCellValue(strValue);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            // The aux channel count is reused for several count cells below. It is 0 when there is
            // no channel.
            int nAuxCount = 0;
            if (chl != null)
            {
                nAuxCount = chl.ListAuxChl.Count;
            }
            cell = _btsExcel.GetCellValue((double)nAuxCount);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            cell = _btsExcel.GetCellValue(0.0);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            cell = _btsExcel.GetCellValue((double)nAuxCount);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            cell = _btsExcel.GetCellValue((double)nAuxCount);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            cell = _btsExcel.GetCellValue(0.0);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);

            cell = _btsExcel.GetCellValue(0.0);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            cell = _btsExcel.GetCellValue(0.0);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            cell = _btsExcel.GetCellValue(0.0);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);

            cell = _btsExcel.GetCellValue("TRUE");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            // The flags around this one are fixed values. This one is TRUE only when the channel
            // has at least one aux channel.
            strValue = "FALSE";
            if (chl != null && chl.ListAuxChl.Count > 0)
                strValue = "TRUE";
            cell = _btsExcel.GetCellValue(strValue);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            cell = _btsExcel.GetCellValue("FALSE");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            cell = _btsExcel.GetCellValue("FALSE");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            cell = new CT_Cell();
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            cell = _btsExcel.GetCellValue(0.0);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);
            _btsExcel.AddRowTail(sw);

        }

        /// <summary>
        /// Writes a 17-column heading row, then one row per entry of _listCycle in the same column
        /// order. From Current onward, the data cells mostly alternate between yellow and plain
        /// styles.
        /// </summary>
        private void OnWriteStatistics(StreamWriter sw)
        {
            CT_Cell cell = new CT_Cell();
            int nRowIndex = 0;
            int nCol = 0;

            // 标题
            _btsExcel.AddRowHead(sw, nRowIndex, 30);

            cell = _btsExcel.GetCellValue("Cycle_Index");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Test_Time");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Date_Time");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, 
                cell.t, _sytleLightBlue);

            // The unit suffixes come from _sysUnit, so the headings match the units that
            // ToDisplayValue converts the values into below.
            cell = _btsExcel.GetCellValue("Current(" 
                + _sysUnit.GetUnitStr(Unit.type.Curr) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, 
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Voltage(" 
                + _sysUnit.GetUnitStr(Unit.type.Volt) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Charge_Capacity(" 
                + _sysUnit.GetUnitStr(Unit.type.Cap) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Discharge_Capacity(" 
                + _sysUnit.GetUnitStr(Unit.type.Cap) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Net Discharge_Capacity(" 
                + _sysUnit.GetUnitStr(Unit.type.Cap) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Charge_Energy(" 
                + _sysUnit.GetUnitStr(Unit.type.Eng) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Discharge_Energy(" 
                + _sysUnit.GetUnitStr(Unit.type.Eng) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Net Discharge_Energy(" 
                + _sysUnit.GetUnitStr(Unit.type.Eng) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Internal_Resistance(" 
                + _sysUnit.GetUnitStr(Unit.type.IR) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("AC_Impedance(" 
                + _sysUnit.GetUnitStr(Unit.type.IR) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("ACI_Phase_Angle(Deg) ");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Charge_Time");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("DisCharge_Time");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _sytleLightBlue);

            cell = _btsExcel.GetCellValue("Vmax_On_Cycle("
                    + _sysUnit.GetUnitStr(Unit.type.Volt) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _sytleLightBlue);

            _btsExcel.AddRowTail(sw);

            // 默认1000mA
            float volt = 1000.0f;
            // GetRadio pairs each unit type with this range to choose a number-format index for
            // the column. The range is the channel's ChgParalRange, or 1000 when no channel is
            // known.
            Channel chl = _testInfo.GetChl();
            if (chl != null)
                volt = chl.ChgParalRange;
            foreach (CycleParam cycle in _listCycle)
            {
                ++nRowIndex;
                nCol = 0;
                _btsExcel.AddRowHead(sw, nRowIndex);
                cell = _btsExcel.GetCellValue((double)cycle.CycleID);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _btsExcel.GetStyle(0));
                // SetTimeDispaly turns the cycle's total time into text. The Date_Time cell is
                // text too, formatted as yyyy-MM-dd HH-mm-ss.
                cell = _btsExcel.GetCellValue(SystemUnit.SetTimeDispaly(cycle.TotalTime, true, true));
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, cell.t, cell.s);
                cell = _btsExcel.GetCellValue(cycle.EndATime.ToString("yyyy-MM-dd HH-mm-ss"));
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, cell.t, _styleDateTime);

                cell = _btsExcel.GetCellValue(_sysUnit.ToDisplayValue(cycle.EndCurr, Unit.type.Curr));
                // The format index depends on the unit type and the range. The yellow variant is
                // passed on alternate columns to band the row.
                int nRadio = _sysUnit.GetRadio(Unit.type.Curr, volt);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _btsExcel.GetStyle(nRadio, _crYellow));

                cell = _btsExcel.GetCellValue(_sysUnit.ToDisplayValue(cycle.EndVolt, Unit.type.Volt));
                nRadio = _sysUnit.GetRadio(Unit.type.Volt, volt);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _btsExcel.GetStyle(nRadio));

                cell = _btsExcel.GetCellValue(_sysUnit.ToDisplayValue(cycle.CCap, Unit.type.Cap));
                nRadio = _sysUnit.GetRadio(Unit.type.Cap, volt);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _btsExcel.GetStyle(nRadio, _crYellow));

                cell = _btsExcel.GetCellValue(_sysUnit.ToDisplayValue(cycle.DCap, Unit.type.Cap));
                nRadio = _sysUnit.GetRadio(Unit.type.Cap, volt);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _btsExcel.GetStyle(nRadio));

                // Net capacity is discharge minus charge. For example, DCap 2.0 and CCap 1.5 give
                // 0.5 before unit conversion, and a cycle with more charge than discharge yields a
                // negative value. Net energy below is built the same way.
                cell = _btsExcel.GetCellValue(_sysUnit.ToDisplayValue(cycle.DCap-cycle.CCap, Unit.type.Cap));
                nRadio = _sysUnit.GetRadio(Unit.type.Cap, volt);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _btsExcel.GetStyle(nRadio, _crYellow));

                cell = _btsExcel.GetCellValue(_sysUnit.ToDisplayValue(cycle.CEng, Unit.type.Eng));
                nRadio = _sysUnit.GetRadio(Unit.type.Eng, volt);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _btsExcel.GetStyle(nRadio));

                cell = _btsExcel.GetCellValue(_sysUnit.ToDisplayValue(cycle.DEng, Unit.type.Eng));
                nRadio = _sysUnit.GetRadio(Unit.type.Eng, volt);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _btsExcel.GetStyle(nRadio, _crYellow));

                cell = _btsExcel.GetCellValue(_sysUnit.ToDisplayValue(cycle.DEng-cycle.CEng, Unit.type.Eng));
                nRadio = _sysUnit.GetRadio(Unit.type.Eng, volt);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _btsExcel.GetStyle(nRadio));

                // Internal_Resistance, AC_Impedance and the phase angle are written as 0.0 for
                // each cycle row.
                cell = _btsExcel.GetCellValue(0.0);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _styleYellowRight);
                cell = _btsExcel.GetCellValue(0.0);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, cell.s);
                cell = _btsExcel.GetCellValue(0.0);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _styleYellowRight);

                cell = _btsExcel.GetCellValue(SystemUnit.SetTimeDispaly(cycle.ChgTime, true, true));
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, cell.t, cell.s);
                cell = _btsExcel.GetCellValue(SystemUnit.SetTimeDispaly(cycle.DChgTime, true, true));
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, cell.t, cell.s);

                // The last column is the cycle's maximum voltage, matching the Vmax_On_Cycle
                // heading.
                cell = _btsExcel.GetCellValue(_sysUnit.ToDisplayValue(cycle.MaxVolt, Unit.type.Volt));
                nRadio = _sysUnit.GetRadio(Unit.type.Volt, volt);
                _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                    cell.t, _btsExcel.GetStyle(nRadio));

                _btsExcel.AddRowTail(sw);
            }
        }

        /// <summary>
        /// Builds the current and voltage chart over the rows of _sheetChannel. DataCount is the
        /// number of records that fall in this workbook's block, capped at ExcelMaxRow.
        /// </summary>
        private void OnWriteChannelChart(StreamWriter sw, ISheet sheet)
        {
            string strTitle = string.Empty;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                strTitle = string.Format("{0:D3}_{1:D2}_{2:D2}",
                            chl.DevID, chl.UnitIDDisplay, chl.ChlIDDisplay);
            }
            // The chart title lists the current and voltage units in use.
            string strName = string.Format("Current({0}),Voltage({1}) vs. Test_Time(h:min:s.ms)", 
                _sysUnit.GetUnitStr(Unit.type.Curr), _sysUnit.GetUnitStr(Unit.type.Volt));
            BtsExcel.ChartParam chartParam = new BtsExcel.ChartParam();
            chartParam.sheet = sheet;
            chartParam.SheetData = _sheetChannel;
            // Anchors the chart from column 1, row 1 to column 15, row 36 of the chart sheet.
            chartParam.col1 = 1;
            chartParam.row1 = 1;
            chartParam.col2 = 15;
            chartParam.row2 = 36;
            chartParam.Title = strName;
            chartParam.XAxisName = "Test_Time(h:min:s.ms)";
            chartParam.YAxisName = string.Format("Current({0})", _sysUnit.GetUnitStr(Unit.type.Curr));
            chartParam.Y2AxisName = string.Format("Voltage({0})", _sysUnit.GetUnitStr(Unit.type.Volt));
            strName = string.Format("{0} Current{1}", strTitle, _sysUnit.GetUnitStr(Unit.type.Curr));
            // Each series tuple holds a line name and two points on the Channel sheet. The shared
            // first point is column 1 (Test_Time), and the second is column 6 (Current) or column
            // 7 (Voltage), in the order OnWriteChannel writes its headings.
            chartParam.listLines.Add(new Tuple<string, Point, Point>(strName, new Point(1, 1), new Point(6, 1)));
            strName = string.Format("{0} Voltage{1}", strTitle, _sysUnit.GetUnitStr(Unit.type.Volt));
            chartParam.listLines.Add(new Tuple<string, Point, Point>(strName, new Point(1, 1), new Point(7, 1)));
            // Computed in long so that the product cannot overflow int. For example, DataCount
            // 2,500,000 with ExcelMaxRow 1,000,000 gives 1,000,000 for indexes 0 and 1 and 500,000
            // for index 2. Math.Max keeps the result at 0 if the index runs past the data.
            long nRemain = (long)_file.DataCount() - (long)_workBookIndex * (long)_sysDA.ExcelMaxRow;
            chartParam.DataCount = (int)Math.Max(0L, Math.Min(nRemain, (long)_sysDA.ExcelMaxRow));
            chartParam.CrossBetween = false;
            chartParam.Horizontal = false;
            chartParam.LineNamePosition = LegendPosition.Bottom;
            chartParam.ChartTitleSize = 1400;
            chartParam.AxisTitleSize = 1000;
            chartParam.HasYMajorGridlines = false;
            _btsExcel.CreateChart(chartParam);
        }

        /// <summary>
        /// Writes the Channel sheet for the current block: a heading row, then one row per readable
        /// record whose sequence ID lies beyond _workBookIndex * ExcelMaxRow, stopping after
        /// ExcelMaxRow data rows. It walks cycles, then steps, then sequence IDs, and seeks _file
        /// to each record before OnWriteSingleRecord reads it.
        /// </summary>
        private void OnWriteChannel(StreamWriter sw)
        {
            CT_Cell cell = new CT_Cell();
            int nRowIndex = 0;
            int nCol = 0;

            // 标题
            _btsExcel.AddRowHead(sw, nRowIndex, 30);

            cell = _btsExcel.GetCellValue("Data_Point");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Test_Time");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Date_Time");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Step_Time");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Step_Index");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Cycle_Index");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Current(" 
                + _sysUnit.GetUnitStr(Unit.type.Curr) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Voltage(" 
                + _sysUnit.GetUnitStr(Unit.type.Volt) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Charge_Capacity(" 
                + _sysUnit.GetUnitStr(Unit.type.Cap) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Discharge_Capacity(" 
                + _sysUnit.GetUnitStr(Unit.type.Cap) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Charge_Energy(" 
                + _sysUnit.GetUnitStr(Unit.type.Eng) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Discharge_Energy(" 
                + _sysUnit.GetUnitStr(Unit.type.Eng) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("dV/dt(V/s)");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Internal_Resistance(" 
                + _sysUnit.GetUnitStr(Unit.type.IR) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("Is_FC_Data");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);

            cell = _btsExcel.GetCellValue("AC_Impedance(" 
                + _sysUnit.GetUnitStr(Unit.type.IR) + ")");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);
            cell = _btsExcel.GetCellValue("ACI_Phase_Angle(Deg)");
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _styleYellowMiddle);

            // Temperature headings follow the 17 fixed columns, one per temperature aux type.
            // OnWriteSingleRecord uses the same list and the same Temp filter, which keeps
            // headings and values aligned.
            List<AuxDataTypeWithFlag> listAuxDataType = GetAllAuxDataType();
            foreach (AuxDataTypeWithFlag data in listAuxDataType)
            {
                if (data.AuxDataTypee == AuxDataType.type.Temp)
                {
                    cell = _btsExcel.GetCellValue("Temperature("
                        + _sysUnit.GetUnitStr(Unit.type.Temp) + ")_" + data.AuxID.ToString());
                    _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                        cell.t, _styleYellowMiddle);
                }
            }

            _btsExcel.AddRowTail(sw);

            foreach (CycleParam cycle in _listCycle)
            {
                // The carried values start at 0 in each cycle. A discharge step that comes before
                // any charge step in the cycle therefore shows 0 charge capacity and energy.
                double dLastStepCCap = 0.0;
                double dLastStepDCap = 0.0;
                double dLastStepCEng = 0.0;
                double dLastStepDEng = 0.0;
                foreach (StepParam step in cycle.ListStep)
                {
                    // Skips whole steps that end inside earlier blocks. For example, with
                    // ExcelMaxRow 1,000,000 and index 1, a step with EndSeqID 999,000 is passed
                    // over.
                    if (step.EndSeqID <= _workBookIndex * _sysDA.ExcelMaxRow)
                        continue;

                    for (uint nSeqID = step.StartSeqID; nSeqID <= step.EndSeqID; nSeqID++)
                    {
                        // In a step that straddles the block boundary, only IDs above the boundary
                        // are written, so block 1 starts at 1,000,001.
                        if (nSeqID <= _workBookIndex * _sysDA.ExcelMaxRow)
                            continue;
                        // OnWriteSingleRecord reads whatever record _file is positioned on. A
                        // record that fails to load is skipped without using up a row index.
                        _file.Seek(0, nSeqID);
                        if (!_file.IsOK())
                            continue;
                        _btsExcel.AddRowHead(sw, ++nRowIndex);
                        OnWriteSingleRecord(sw, nRowIndex, step, listAuxDataType,
                            dLastStepCCap, dLastStepDCap, dLastStepCEng, dLastStepDEng);
                        _btsExcel.AddRowTail(sw);

                        // Reports progress as the sequence ID against the total record count.
                        _currProgress.UpdateProgress(nSeqID, _file.DataCount());

                        // nRowIndex counts data rows after the heading at row 0, so a block holds
                        // at most ExcelMaxRow data rows. This break leaves only the inner loop,
                        // which is why the same check follows the step loop and the cycle loop.
                        if (nRowIndex >= _sysDA.ExcelMaxRow)
                            break;
                    }

                    // After each step, its totals, converted to display units, become the carried
                    // values for later steps in the cycle. Charge steps update the charge pair and
                    // discharge steps the discharge pair. DCR, ACR and DCIR steps update all four,
                    // and other step types leave them as they were.
                    if (StepType.IsCharge(step.StepTypee))
                    {
                        dLastStepCCap = _sysUnit.ToDisplayCap(step.CCap);
                        dLastStepCEng = _sysUnit.ToDisplayEng(step.CEng);
                    }
                    else if (StepType.IsDisCharge(step.StepTypee))
                    {
                        dLastStepDCap = _sysUnit.ToDisplayCap(step.DCap);
                        dLastStepDEng = _sysUnit.ToDisplayEng(step.DEng);
                    }
                    else if (step.StepTypee == StepType.type.Dcr
                        || step.StepTypee == StepType.type.Acr
                        || step.StepTypee == StepType.type.Dcir)
                    {
                        dLastStepCCap = _sysUnit.ToDisplayCap(step.CCap);
                        dLastStepCEng = _sysUnit.ToDisplayEng(step.CEng);
                        dLastStepDCap = _sysUnit.ToDisplayCap(step.DCap);
                        dLastStepDEng = _sysUnit.ToDisplayEng(step.DEng);
                    }
                    if (nRowIndex >= _sysDA.ExcelMaxRow)
                        break;
                }

                if (nRowIndex >= _sysDA.ExcelMaxRow)
                    break;
            }
        }


        /// <summary>
        /// 写入记录
        /// </summary>
        private void OnWriteSingleRecord(StreamWriter sw, int nRowIndex, StepParam step,
            List<AuxDataTypeWithFlag> listAuxDataType,
            double dLastStepCCap, double dLastStepDCap, double dLastStepCEng, double dLastStepDEng)
        {
            // Writes one Channel-sheet row from the record _file is positioned on. Its columns
            // must follow the headings written by OnWriteChannel in the same order.
            CT_Cell cell = new CT_Cell();
            int nCol = 0;

            cell = _btsExcel.GetCellValue((double)_file.SeqID(true));
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _btsExcel.GetStyle(0));

            // Test_Time adds the record's time within the step to the time accumulated before the
            // step. For example, LastStepTotalTime 3600 s and TestTime 120 s give 3720 s, while
            // Step_Time below shows only the 120 s.
            double dTotalTime = _file.TestTime() + step.LastStepTotalTime;
            cell = _btsExcel.GetCellValue(SystemUnit.SetTimeDispaly(dTotalTime, true, true));
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, cell.t, cell.s);

            // Date_Time is written as yyyy-MM-dd HH:mm:ss text with the date-time style.
            cell = _btsExcel.GetCellValue(_file.ATime().ToString("yyyy-MM-dd HH:mm:ss"));
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, cell.t, _styleDateTime);

            cell = _btsExcel.GetCellValue(SystemUnit.SetTimeDispaly(_file.TestTime(), true, true));
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, cell.t, cell.s);

            cell = _btsExcel.GetCellValue((double)step.StepIndex);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _btsExcel.GetStyle(0));
            cell = _btsExcel.GetCellValue((double)step.CycleID);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _btsExcel.GetStyle(0, _crLightBlue));

            cell = _btsExcel.GetCellValue(_file.Curr(_sysUnit));
            // The number format follows the range of the current step, so the format index can
            // change from step to step.
            int nRadio = _sysUnit.GetRadio(Unit.type.Curr, _file.CurStepRangeF());
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _btsExcel.GetStyle(nRadio));

            cell = _btsExcel.GetCellValue(_file.Volt(_sysUnit));
            nRadio = _sysUnit.GetRadio(Unit.type.Volt, _file.CurStepRangeF());
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _btsExcel.GetStyle(nRadio, _crLightBlue));

            // Each capacity and energy column takes the file's running reading for the quantity
            // the step type produces, and the carried value of the last matching step for the
            // other. For example, in a discharge step after a charge step that ended at 1.2 Ah,
            // Charge_Capacity shows 1.2 while Discharge_Capacity shows this record's DCap. Steps
            // of other types repeat all four carried values.
            double dCurStepCCap = 0.0;
            double dCurStepDCap = 0.0;
            double dCurStepCEng = 0.0;
            double dCurStepDEng = 0.0;
            if (StepType.IsCharge(step.StepTypee))
            {
                dCurStepCCap = _file.CCap(_sysUnit);
                dCurStepDCap = dLastStepDCap;
                dCurStepCEng = _file.CEng(_sysUnit);
                dCurStepDEng = dLastStepDEng;
            }
            else if (StepType.IsDisCharge(step.StepTypee))
            {
                dCurStepCCap = dLastStepCCap;
                dCurStepDCap = _file.DCap(_sysUnit);
                dCurStepCEng = dLastStepCEng;
                dCurStepDEng = _file.DEng(_sysUnit);
            }
            else if (step.StepTypee == StepType.type.Dcr
                || step.StepTypee == StepType.type.Acr
                || step.StepTypee == StepType.type.Dcir)
            {
                dCurStepCCap = _file.CCap(_sysUnit);
                dCurStepDCap = _file.DCap(_sysUnit);
                dCurStepCEng = _file.CEng(_sysUnit);
                dCurStepDEng = _file.DEng(_sysUnit);
            }
            else
            {
                dCurStepCCap = dLastStepCCap;
                dCurStepDCap = dLastStepDCap;
                dCurStepCEng = dLastStepCEng;
                dCurStepDEng = dLastStepDEng;
            }
            cell = _btsExcel.GetCellValue(dCurStepCCap);
            nRadio = _sysUnit.GetRadio(Unit.type.Cap, _file.CurStepRangeF());
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _btsExcel.GetStyle(nRadio));
            cell = _btsExcel.GetCellValue(dCurStepDCap);
            nRadio = _sysUnit.GetRadio(Unit.type.Cap, _file.CurStepRangeF());
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _btsExcel.GetStyle(nRadio, _crLightBlue));
            cell = _btsExcel.GetCellValue(dCurStepCEng);
            nRadio = _sysUnit.GetRadio(Unit.type.Eng, _file.CurStepRangeF());
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _btsExcel.GetStyle(nRadio));
            cell = _btsExcel.GetCellValue(dCurStepDEng);
            nRadio = _sysUnit.GetRadio(Unit.type.Eng, _file.CurStepRangeF());
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _btsExcel.GetStyle(nRadio, _crLightBlue));

            // Blank cell under dV/dt(V/s).
            cell = new CT_Cell();
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);

            cell = _btsExcel.GetCellValue(_file.IR(_sysUnit));
            nRadio = _sysUnit.GetRadio(Unit.type.IR, _file.CurStepRangeF());
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _btsExcel.GetStyle(nRadio, _crLightBlue));

            // 0.0 under Is_FC_Data.
            cell = _btsExcel.GetCellValue(0.0);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);

            // AC_Impedance reuses the record's IR value, and the phase angle after it is written
            // as 0.0.
            cell = _btsExcel.GetCellValue(_file.IR(_sysUnit));
            nRadio = _sysUnit.GetRadio(Unit.type.IR, _file.CurStepRangeF());
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, _btsExcel.GetStyle(nRadio, _crLightBlue));

            cell = _btsExcel.GetCellValue(0.0);
            _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                cell.t, cell.s);

            // Each temperature needs a Seek to its aux key at the same sequence ID, which moves
            // _file away from the main record. OnWriteChannel seeks again before the next row.
            foreach (AuxDataTypeWithFlag data in listAuxDataType)
            {
                if (data.AuxDataTypee == AuxDataType.type.Temp)
                {
                    _file.Seek(data.AuxKey, _file.SeqID(true));
                    cell = _btsExcel.GetCellValue(_file.Temp(_sysUnit));
                    nRadio = _sysUnit.GetRadio(Unit.type.Temp, _file.CurStepRangeF());
                    // The colour alternates by column parity. The fixed columns end at index 16,
                    // so the first temperature, at 17, gets light blue and the next one plain,
                    // continuing the banding of the fixed columns.
                    if (nCol % 2 == 0)
                        _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                            cell.t, _btsExcel.GetStyle(nRadio));
                    else
                        _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v,
                            cell.t, _btsExcel.GetStyle(nRadio, _crLightBlue));
                }
            }
        }
    }
}
