/*
 * Builds a PDF formation report. Run prepares the inherited export state, deletes any existing
 * file at ReportPath, opens a BtsPdf document and fills it with a summary block followed by one
 * chart image per configured curve. WriteTestInfo lays out rows of label:value cells: barcode,
 * serial, start and end time, step list, device location, first charge and discharge capacity, and
 * efficiency. WriteCurve renders each curve off-screen to a bitmap and appends it to the document.
 * Both writers use the _btsDbf document created in Run, so they are only called after Init and
 * WriteHead and before Close.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Common;
using Common.Nda;
using static Common.Nda.Curve;
using Common.Resource;
using Curve;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BTSDALib.Export
{
    /// <summary>
    /// Formation report writer that produces a PDF through BtsPdf, with the same content as the
    /// Excel formation export.
    /// </summary>
    public class ExportFormationPdf : ExportFormationBase
    {
        /// <summary>
        /// Exceptions are not rethrown. Each one is logged, and its message is kept in _errCode
        /// only when no earlier code is set, so callers must read _errCode to learn whether the
        /// export failed.
        /// </summary>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo,
            ReportBase.IProgress progress)
        {
            try
            {
                LogFile.LogDebug("启动导出");
                // Temporary buffering on the source file is off for the whole export and is
                // switched back on in finally, whether the export succeeds or throws.
                file.EnableTmpBuf = false;
                // Runs before anything below reads ReportPath, _testInfo, _file or the inherited
                // cycle and curve lists.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);
                // An older report at the same path is removed so the new document is written from
                // scratch.
                if (File.Exists(ReportPath))
                {
                    LogFile.LogHit(string.Format("ExportGeneralTxt 删除原有文件{0}", ReportPath));
                    File.Delete(ReportPath);
                }
                _btsDbf = new BtsPdf();
                // Data and plain title text use 10-point fonts and bold titles use 15-point; these
                // are set before Init builds the document.
                _btsDbf.FontDataSize = 10;
                _btsDbf.FontTitleSize = 10;
                _btsDbf.FontTitleBoldSize = 15;
                _btsDbf.Init(ReportPath, _productVersion);
                _btsDbf.WriteHead(_testInfo, 60, false);
                WriteTestInfo();
                WriteCurve();
            }
            catch (Exception e1)
            {
                LogFile.LogErr(string.Format("ExportFromatinExcel {0}", e1.ToString()));
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = e1.Message;
                }
            }
            finally
            {
                file.EnableTmpBuf = true;
                try
                {
                    // Close has its own try, so a failure while closing is only logged and cannot
                    // replace the outcome recorded above.
                    _btsDbf.Close();
                }
                catch (Exception e1)
                {
                    LogFile.LogErr(string.Format("ExportGeneralPdf {0}", e1.ToString()));
                }
            }
        }

        /// <summary>
        /// Each block is a full-width table: NewFullPdfPTable(n) creates it, n cells fill it and
        /// AddRow commits it. The capacity and efficiency figures are derived here from the first
        /// charge and discharge steps.
        /// </summary>
        private void WriteTestInfo()
        {
            PdfPTable table = _btsDbf.NewFullPdfPTable(1);
            _btsDbf.AddPdfSingleCell(Resource.exportForm, table, _btsDbf.FontTitleBold, 1, 1); //检测报告
            _btsDbf.AddRow(table);
            table = _btsDbf.NewFullPdfPTable(2);
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1}", Resource.batteryBarcode, _testInfo.GetBarcode()), table,
                _btsDbf.FontData, 0, 1);
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1}", Resource.batterySn, _testInfo.GetSn()), table,
                _btsDbf.FontData, 0, 1);
            _btsDbf.AddRow(table);
            table = _btsDbf.NewFullPdfPTable(2);
            // Seeking to position 0 makes ATime return the first record's time, shown as the start
            // time; the seek to DataCount below supplies the end time.
            _file.Seek(0);
            _btsDbf.AddPdfSingleCell(
                string.Format("{0}:{1}", Resource.FormStartTime, _file.ATime().ToString("yyyy-MM-dd HH:mm:ss")),
                table, _btsDbf.FontData, 0, 1);
            _file.Seek(0, _file.DataCount());
            _btsDbf.AddPdfSingleCell(
                string.Format("{0}:{1}", Resource.FormEndTime, _file.ATime().ToString("yyyy-MM-dd HH:mm:ss")), table,
                _btsDbf.FontData, 0, 1);
            _btsDbf.AddRow(table);
            table = _btsDbf.NewFullPdfPTable(1);
            var strTmp = string.Empty;
            var step = _testInfo.GetStep();
            if (step != null)
            {
                // Steps are numbered from 1 and each entry ends with a space, so two steps give
                // "1.<text> 2.<text> ".
                for (int i = 0; i < step.ListStep.Count; i++)
                {
                    strTmp += string.Format("{0}.{1} ", i + 1, StepType.Text(step.ListStep[i].StepTypee));
                }
            }
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1}", Resource.formStep, strTmp), table, _btsDbf.FontData, 0,
                1);
            _btsDbf.AddRow(table);

            Channel chl = _testInfo.GetChl();
            var strDevID = string.Empty;
            if (chl != null)
            {
                strDevID = chl.DevID.ToString();
            }
            table = _btsDbf.NewFullPdfPTable(2);
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1}", Resource.formDevID, strDevID), table, _btsDbf.FontData, 0,
                1);
            var strTile = string.Format("{0}_{1}_{2}", Resource.device, Resource.unit_lg, Resource.chl);
            strDevID = "";
            if (chl != null)
            {
                // DevID is zero-padded to three digits, so DevID 5, unit 2 and channel 7 give
                // "#005_2_7"; without a channel the value stays empty.
                strDevID = string.Format("#{0:D3}_{1}_{2}", chl.DevID, chl.UnitIDDisplay, chl.ChlIDDisplay);
            }
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1}", strTile, strDevID), table, _btsDbf.FontData, 0, 1);
            _btsDbf.AddRow(table);

            bool bGetCCap = false;
            bool bGetDCap = false;
            double firstCCap = 0;
            double firstDCap = 0;
            // Walks the cycles and their steps in order, keeping CCap of the first charge step and
            // DCap of the first discharge step, which may lie in different cycles. The scan stops
            // once both are found, and a kind that never occurs stays 0.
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

            table = _btsDbf.NewFullPdfPTable(2);
            firstCCap = SystemUnit.ToDisplayValue(firstCCap, Common.Unit.UnitIndex.Cap);
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1}", Resource.firstCCap, string.Format("{0:F2}mAh", firstCCap)),
                table, _btsDbf.FontData, 0, 1);
            firstDCap = SystemUnit.ToDisplayValue(firstDCap, Common.Unit.UnitIndex.Cap);
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1}", Resource.firstDCap, string.Format("{0:F2}mAh", firstDCap)),
                table, _btsDbf.FontData, 0, 1);
            _btsDbf.AddRow(table);
            table = _btsDbf.NewFullPdfPTable(2);
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1}", Resource.ACIR, "0.000Ω"), table, _btsDbf.FontData, 0, 1);
            var dRate = 0.0;
            // Efficiency is discharge over charge in percent, computed from the display-unit
            // values: 1000 and 950 give 95.0%. A zero charge capacity leaves it at 0 instead of
            // dividing by zero.
            if (!BTS.IsZero(firstCCap))
            {
                dRate = firstDCap / firstCCap * 100.0;
            }
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1:F1}%", Resource.chgDchgEff, dRate), table, _btsDbf.FontData,
                0, 1);
            _btsDbf.AddRow(table);
            table = _btsDbf.NewFullPdfPTable(2);
            _btsDbf.AddPdfSingleCell(Resource.timeVoltCurrCurve, table, _btsDbf.FontData, 0, 1);
            _btsDbf.AddPdfSingleCell(Resource.capVoltCurve, table, _btsDbf.FontData, 0, 1);
        }

        /// <summary>
        /// Every curve goes through the shared chart setup (InitCurve, then one UpdateSingleLine
        /// per Y line) and is drawn into a bitmap of the chart's size.
        /// </summary>
        private void WriteCurve()
        {
            PdfPTable table = _btsDbf.NewFullPdfPTable(1);
            _btsDbf.AddPdfSingleCell(" ", table, _btsDbf.FontTitleBold, 1, 1);
            _btsDbf.AddRow(table);
            // Image width is the page width less 60 points, for example 535 for a 595-point page;
            // the height is fixed at 400.
            int nWidth = (int)_btsDbf.Doc.PageSize.Width - 60;
            int nHeight = 400;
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
                // Unit magnitude, scale and axes are recomputed only after all lines are loaded,
                // so the drawn bitmap shows axes fitted to that data.
                demo.UnitMag = GetUnitMag(curveItem.UnitIndex);
                demo.ResetScale();
                demo.BTSGraphControl.AxisChange();
                demo.BTSGraphControl.ResizeMasterPane();
                demo.BTSGraphControl.Invalidate();
                Bitmap btm = new Bitmap(nWidth, nHeight);
                demo.BTSGraphControl.DrawToBitmap(btm, new System.Drawing.Rectangle(0, 0, nWidth, nHeight));
                // The bitmap is converted to bytes for iTextSharp and added straight to the
                // document, one image per entry of _listCurve in list order.
                iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(BitmapToXXX.BitmapToBytes(btm));
                _btsDbf.Doc.Add(img);
            }
        }

        /// <summary>
        /// PDF writer used by Run, WriteTestInfo and WriteCurve; a new one is created on each Run.
        /// </summary>
        private BtsPdf _btsDbf;
    }
}
