/*
 * Builds the formation report as an XLSX workbook. Run prepares the inherited export state,
 * creates a workbook with one sheet, fills it and saves it to ReportPath. CreateSheet fixes four
 * column widths and the merged regions. OnWriteExcel then writes ten rows of coloured label:value
 * cells from top to bottom and calls WriteCurve to place chart pictures on its tall ninth row.
 * Cell styles come from two caching factories, CetTitleStyle and CetStyle, so each distinct look
 * is created once per instance rather than once per cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Common;
using Common.Nda;
using static Common.Nda.Curve;
using Common.Resource;
using Curve;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace BTSDALib.Export
{
    /// <summary>
    /// Formation report writer that produces an Excel workbook through BtsExcel, with the same
    /// content as the PDF formation export.
    /// </summary>
    public class ExportFromatinExcel : ExportFormationBase
    {
        private BtsExcel _btsExcel = new BtsExcel();
        /// <summary>
        /// Bold, centred title style; CetTitleStyle creates it on first use and returns it from
        /// then on.
        /// </summary>
        private ICellStyle _styleHead;

        /// <summary>
        /// Body cell styles keyed by bold flag and fill colour, filled lazily by CetStyle.
        /// </summary>
        private Dictionary<string, ICellStyle> _dicStyle = new Dictionary<string, ICellStyle>();

        /// <summary>
        /// Exceptions are logged, and only the first message is kept in _errCode. Nothing is
        /// rethrown, so callers must check _errCode to learn whether the export failed.
        /// </summary>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo,
            ReportBase.IProgress progress)
        {
            try
            {
                LogFile.LogDebug("启动导出");
                // Temporary buffering is off during the export and restored in finally on every
                // path.
                file.EnableTmpBuf = false;
                // Runs before the inherited fields read below (_testInfo, _file, _listCycle,
                // _listCurve, ReportPath).
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);
                var workbook = _btsExcel.CreateWorkBook(_productVersion, "Formation Report",
                    HorizontalAlignment.Right);
                var sheet = CreateSheet(workbook);
                // The whole sheet, pictures included, is built in memory; SaveExcel writes the
                // file only after every row is in place.
                OnWriteExcel(workbook, sheet);
                string filepath = ReportPath;
                _btsExcel.SaveExcel(workbook, filepath);
            }
            catch (Exception e)
            {
                LogFile.LogErr(string.Format("ExportFromatinExcel {0}", e.ToString()));
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = e.Message;
                }
            }
            finally
            {
                file.EnableTmpBuf = true;
            }
        }

        /// <summary>
        /// Column widths and merged ranges are set before any row exists. The index arguments
        /// follow the convention of BtsExcel.MergeCells.
        /// </summary>
        private XSSFSheet CreateSheet(XSSFWorkbook workbook)
        {
            var sheet = _btsExcel.CreateSheet(workbook, Resource.exportForm, 0);
            _btsExcel.SetColWidth(sheet, 0, 30);
            _btsExcel.SetColWidth(sheet, 1, 34);
            _btsExcel.SetColWidth(sheet, 2, 30);
            _btsExcel.SetColWidth(sheet, 3, 34);
            _btsExcel.MergeCells(sheet, 1, 1, 1, 4);//试验报告
            _btsExcel.MergeCells(sheet, 4, 4, 2, 4);
            _btsExcel.MergeCells(sheet, 8, 8, 1, 2);
            _btsExcel.MergeCells(sheet, 8, 8, 3, 4);
            _btsExcel.MergeCells(sheet, 9, 9, 1, 2);
            _btsExcel.MergeCells(sheet, 9, 9, 3, 4);
            _btsExcel.MergeCells(sheet, 10, 10, 2, 4);
            return sheet;
        }

        /// <summary>
        /// The first call builds the title style from the given workbook; later calls return that
        /// cached style and ignore their workbook argument.
        /// </summary>
        private ICellStyle CetTitleStyle(IWorkbook workbook)
        {
            if (_styleHead != null)
            {
                return _styleHead;
            }
            var style = workbook.CreateCellStyle();
            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;
            var font = workbook.CreateFont();
            font.FontHeightInPoints = 12;
            font.Boldweight = (short)FontBoldWeight.Bold;
            font.FontName = "宋体";
            style.SetFont(font);
            _styleHead = style;
            return style;
        }

        /// <summary>
        /// The key joins the bold flag with Color.ToString, so bold with (0xCC,0xFF,0xCC) gives
        /// "True-Color [A=255, R=204, G=255, B=204]". Each distinct key creates one style that is
        /// reused afterwards, keeping the workbook's style count small.
        /// </summary>
        private ICellStyle CetStyle(IWorkbook workbook, bool bBold, System.Drawing.Color color)
        {
            var strKey = string.Format("{0}-{1}", bBold, color);
            if (_dicStyle.ContainsKey(strKey))
            {
                return _dicStyle[strKey];
            }
            // The workbook is cast to XSSFWorkbook, so this works only with XSSF workbooks. The
            // XSSF style type is needed for the RGB fill below.
            var cellStyle = (XSSFCellStyle)((XSSFWorkbook)workbook).GetStylesSource().CreateCellStyle();
            cellStyle.WrapText = true;
            cellStyle.Alignment = HorizontalAlignment.Left;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.FillPattern = FillPattern.SolidForeground;
            // Color.Empty skips the fill colour, producing the bordered but uncoloured cells used
            // around the chart row.
            if (!color.IsEmpty)
            {
                // Only R, G and B go into the XSSFColor; alpha is dropped.
                cellStyle.SetFillForegroundColor(new XSSFColor(new byte[] { color.R, color.G, color.B }));
            }
            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;
            cellStyle.BottomBorderColor = 8;
            cellStyle.LeftBorderColor = 8;
            cellStyle.RightBorderColor = 8;
            cellStyle.TopBorderColor = 8;
            var font = workbook.CreateFont();
            font.FontHeightInPoints = 10;
            if (bBold)
            {
                font.Boldweight = (short)FontBoldWeight.Bold;
            }
            font.FontName = "宋体";
            cellStyle.SetFont(font);
            _dicStyle[strKey] = cellStyle;
            return cellStyle;
        }


        /// <summary>
        /// Rows advance through nRowIndex and cells through noffset from left to right. The label,
        /// value, label, value pattern across four columns therefore depends on the order of the
        /// CreateCell calls.
        /// </summary>
        private void OnWriteExcel(XSSFWorkbook workbook, XSSFSheet sheet)
        {
            int nRowIndex = 0;
            var row = sheet.CreateRow(nRowIndex++);
            // Row height is in twentieths of a point, so 40 * 16 = 640 gives a 32-point row.
            row.Height = 40 * 16;
            int noffset = 0;
            var cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.exportForm);//检测报告
            cell.CellStyle = CetTitleStyle(workbook);

            // colorHead and colorData swap places from row to row, so neighbouring label/value
            // pairs get different fills.
            System.Drawing.Color colorHead = System.Drawing.Color.FromArgb(0xCC, 0xFF, 0xCC);
            row = sheet.CreateRow(nRowIndex++);
            noffset = 0;
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.batteryBarcode + ":");//电池条码
            cell.CellStyle = CetStyle(workbook, true, colorHead);

            cell = row.CreateCell(noffset++);
            cell.SetCellValue(_testInfo.GetBarcode());
            cell.CellStyle = CetStyle(workbook, false, colorHead);

            System.Drawing.Color colorData = System.Drawing.Color.FromArgb(0xCC, 0xFF, 0xFF);
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.batterySn + ":");//电池编码
            cell.CellStyle = CetStyle(workbook, true, colorData);

            cell = row.CreateCell(noffset++);
            cell.SetCellValue(_testInfo.GetSn());
            cell.CellStyle = CetStyle(workbook, false, colorData);

            row = sheet.CreateRow(nRowIndex++);
            noffset = 0;
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.FormStartTime + ":");//试验开始时间
            cell.CellStyle = CetStyle(workbook, true, colorData);

            cell = row.CreateCell(noffset++);
            // Position 0 supplies the start time, and the later seek to DataCount supplies the end
            // time, in the same way as the PDF export.
            _file.Seek(0);
            cell.SetCellValue(_file.ATime().ToString("yyyy-MM-dd HH:mm:ss"));
            cell.CellStyle = CetStyle(workbook, false, colorData);

            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.FormEndTime + ":");//试验结束时间
            cell.CellStyle = CetStyle(workbook, true, colorHead);

            cell = row.CreateCell(noffset++);
            _file.Seek(0, _file.DataCount());
            cell.SetCellValue(_file.ATime().ToString("yyyy-MM-dd HH:mm:ss"));
            cell.CellStyle = CetStyle(workbook, false, colorHead);

            row = sheet.CreateRow(nRowIndex++);
            row.Height = 40 * 16;
            noffset = 0;
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.formStep + ":");//试验步骤
            System.Drawing.Color colorSetp = System.Drawing.Color.FromArgb(0xFF, 0xFF, 0x99);
            cell.CellStyle = CetStyle(workbook, true, colorSetp);

            cell = row.CreateCell(noffset++);
            var strTmp = string.Empty;
            var step = _testInfo.GetStep();
            if (step != null)
            {
                // Steps are numbered from 1 with a space after each entry, for example "1.<text>
                // 2.<text> ".
                for (int i = 0; i < step.ListStep.Count; i++)
                {
                    strTmp += string.Format("{0}.{1} ", i + 1, StepType.Text(step.ListStep[i].StepTypee));
                }
            }
            cell.SetCellValue(strTmp);
            cell.CellStyle = CetStyle(workbook, false, colorSetp);
            // The remaining cells of the step row get the same style and no value, so borders and
            // fill cover the whole row.
            cell = row.CreateCell(noffset++);
            cell.CellStyle = CetStyle(workbook, false, colorSetp);
            cell = row.CreateCell(noffset++);
            cell.CellStyle = CetStyle(workbook, false, colorSetp);


            row = sheet.CreateRow(nRowIndex++);
            noffset = 0;
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.formDevID + ":");//序列号
            cell.CellStyle = CetStyle(workbook, true, colorHead);
            var chl = _testInfo.GetChl();
            cell = row.CreateCell(noffset++);
            // Without a channel the value cells stay empty but still receive their style.
            if (chl != null)
            {
                cell.SetCellValue(chl.DevID);
            }
            cell.CellStyle = CetStyle(workbook, false, colorHead);
            cell = row.CreateCell(noffset++);
            var strTile = string.Format("{0}_{1}_{2}", Resource.device, Resource.unit_lg, Resource.chl);
            cell.SetCellValue(strTile + ":");//设备-单元-通道
            cell.CellStyle = CetStyle(workbook, true, colorData);
            cell = row.CreateCell(noffset++);
            if (chl != null)
            {
                // DevID 5, unit 2 and channel 7 format as "#005_2_7".
                strTile = string.Format("#{0:D3}_{1}_{2}", chl.DevID, chl.UnitIDDisplay, chl.ChlIDDisplay);
                cell.SetCellValue(strTile);
            }
            cell.CellStyle = CetStyle(workbook, false, colorData);


            row = sheet.CreateRow(nRowIndex++);
            noffset = 0;

            bool bGetCCap = false;
            bool bGetDCap = false;
            double firstCCap = 0;
            double firstDCap = 0;
            // Takes CCap of the earliest charge step and DCap of the earliest discharge step
            // across cycles, possibly from different cycles. The scan stops once both are found,
            // and a kind that never occurs leaves 0.
            foreach (var cycleParam in _listCycle)
            {
                foreach (var stepParam in cycleParam.ListStep)
                {
                    if (StepType.IsCharge(stepParam.StepTypee) && !bGetCCap)
                    {
                        bGetCCap = true;
                        firstCCap = stepParam.CCap;
                    }
                    if (StepType.IsDisCharge(stepParam.StepTypee) && !bGetDCap)
                    {
                        bGetDCap = true;
                        firstDCap = stepParam.DCap;
                    }
                    if (bGetCCap & bGetDCap)
                    {
                        break;
                    }
                }
                if (bGetCCap & bGetDCap)
                {
                    break;
                }
            }

            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.firstCCap + ":");//首次充电容量
            cell.CellStyle = CetStyle(workbook, true, colorData);

            // Capacities are converted to display units before being formatted with two decimals
            // and a fixed mAh suffix.
            firstCCap = SystemUnit.ToDisplayValue(firstCCap, Common.Unit.UnitIndex.Cap);
            var strFirstCCap = string.Format("{0:F2}mAh", firstCCap);
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(strFirstCCap);
            cell.CellStyle = CetStyle(workbook, false, colorData);

            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.firstDCap + ":");//首次放电容量
            cell.CellStyle = CetStyle(workbook, true, colorHead);

            firstDCap = SystemUnit.ToDisplayValue(firstDCap, Common.Unit.UnitIndex.Cap);
            var strFirstDCap = string.Format("{0:F2}mAh", firstDCap);
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(strFirstDCap);
            cell.CellStyle = CetStyle(workbook, false, colorHead);

            row = sheet.CreateRow(nRowIndex++);
            noffset = 0;
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.ACIR + ":");//ACIR
            cell.CellStyle = CetStyle(workbook, true, colorHead);
            cell = row.CreateCell(noffset++);
            cell.SetCellValue("0.000Ω");
            cell.CellStyle = CetStyle(workbook, false, colorHead);
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.chgDchgEff + ":");//充放率
            cell.CellStyle = CetStyle(workbook, true, colorData);
            var dRate = 0.0;
            // Efficiency uses the converted values: charge 1000 and discharge 950 give "95.0%". A
            // zero charge capacity leaves 0.0% instead of dividing by zero.
            if (!BTS.IsZero(firstCCap))
            {
                dRate = firstDCap / firstCCap * 100.0;
            }
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(string.Format("{0:F1}%", dRate));
            cell.CellStyle = CetStyle(workbook, false, colorData);

            row = sheet.CreateRow(nRowIndex++);
            noffset = 0;
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.timeVoltCurrCurve);//时间电压电流曲线
            cell.CellStyle = CetStyle(workbook, true, colorData);
            cell = row.CreateCell(noffset++);
            cell.CellStyle = CetStyle(workbook, false, colorData);
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.capVoltCurve);//容量电压曲线
            cell.CellStyle = CetStyle(workbook, true, colorHead);
            cell = row.CreateCell(noffset++);
            cell.CellStyle = CetStyle(workbook, false, colorHead);

            row = sheet.CreateRow(nRowIndex++);
            // 142 * 40 = 5680 twentieths of a point, a 284-point row that holds the chart pictures
            // anchored in it.
            row.Height = 142 * 40;
            noffset = 0;
            cell = row.CreateCell(noffset++);
            // Four empty cells with the uncoloured bordered style frame the chart area.
            cell.CellStyle = CetStyle(workbook, false, System.Drawing.Color.Empty);
            cell = row.CreateCell(noffset++);
            cell.CellStyle = CetStyle(workbook, false, System.Drawing.Color.Empty);
            cell = row.CreateCell(noffset++);
            cell.CellStyle = CetStyle(workbook, false, System.Drawing.Color.Empty);
            cell = row.CreateCell(noffset++);
            cell.CellStyle = CetStyle(workbook, false, System.Drawing.Color.Empty);
            // nRowIndex has already moved past the tall row, so nRowIndex - 1 addresses that row.
            WriteCurve(workbook, sheet, nRowIndex - 1);

            row = sheet.CreateRow(nRowIndex++);
            noffset = 0;
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(Resource.creator);//创建者
            cell.CellStyle = CetStyle(workbook, true, colorSetp);
            var strCreator = string.Empty;
            if (step != null)
            {
                strCreator = step.Creator;
            }
            // A missing step list, or a null or blank creator, is shown as "***".
            if (string.IsNullOrWhiteSpace(strCreator))
            {
                strCreator = "***";
            }
            cell = row.CreateCell(noffset++);
            cell.SetCellValue(strCreator);
            cell.CellStyle = CetStyle(workbook, false, colorSetp);
            cell = row.CreateCell(noffset++);
            cell.CellStyle = CetStyle(workbook, false, colorSetp);
            cell = row.CreateCell(noffset++);
            cell.CellStyle = CetStyle(workbook, false, colorSetp);

        }

        /// <summary>
        /// Each curve is rendered to a bitmap and anchored at the top of the given row. The first
        /// picture starts at column 0 and each later one moves two columns right, so the first two
        /// sit under the two curve titles.
        /// </summary>
        private void WriteCurve(XSSFWorkbook workbook, XSSFSheet sheet, int nRowIndex)
        {
            int nColIndex = 0;
            int nWidth = 445;
            int nHeight = 376;
            foreach (var curveParam in _listCurve)
            {
                CurverItem curveItem;
                MultiYDemo demo;
                InitCurve(curveParam, nWidth, nHeight, out curveItem, out demo);
                var curveDisplay = new CurveDisplay(curveParam, demo, curveItem);
                for (int j = 0; j < curveParam.ListYLine.Count; j++)
                {
                    UpdateSingleLine(curveDisplay, j);
                }
                // Scale and axes are recomputed after all lines are loaded, so the drawn image
                // fits the data.
                demo.UnitMag = GetUnitMag(curveItem.UnitIndex);
                demo.ResetScale();
                demo.BTSGraphControl.AxisChange();
                demo.BTSGraphControl.ResizeMasterPane();
                demo.BTSGraphControl.Invalidate();
                // The bitmap is one pixel larger in each direction and the chart is drawn at
                // (1,1), leaving a one-pixel margin along the top and left edges.
                Bitmap btm = new Bitmap(nWidth + 1, nHeight + 1);
                demo.BTSGraphControl.DrawToBitmap(btm, new Rectangle(1, 1, nWidth, nHeight));
                var patriarch = sheet.CreateDrawingPatriarch();
                // Only the top-left column and row are set; Resize then sizes the picture from
                // that corner to the image's own dimensions.
                var anchor = patriarch.CreateAnchor(0, 0, 0, 0, nColIndex, nRowIndex, 0, 0);
                var pic = patriarch.CreatePicture(anchor, _btsExcel.LoadImage(workbook, btm));
                pic.Resize();

                nColIndex += 2;
            }
        }
    }
}
