/*
 * Builds A4 PDF reports with iTextSharp, laying each row out as a full-width borderless table and
 * keeping a running total of the height used on the current page. Init must run first: it builds
 * the fonts from the size fields and opens the first document. WriteHead, AddRow, IsNextPage and
 * AddLine all rely on the shared _document and _writer that Init sets up. AddRow keeps
 * _currPageHeight and _currPageIndex in step with the writer's page number. IsNextPage uses that
 * running height to decide when rows will not fit, and it starts a numbered new file once a file
 * reaches 2000 pages.
 */
using System;
using Common;
using iTextSharp.text;
using System.IO;
using iTextSharp.text.pdf;
using Resource = Common.Resource;

namespace BTSDALib.Export
{
    public class BtsPdf
    {
        public iTextSharp.text.Font FontTitle
        {
            get
            {
                return _fontTitle;
            }
        }

        public iTextSharp.text.Font FontTitleBold
        {
            get
            {
                return _fontTitleBold;
            }
        }

        public iTextSharp.text.Font FontData
        {
            get
            {
                return _fontData;
            }
        }

        public iTextSharp.text.Font FontDataRed
        {
            get
            {
                return _fontDataRed;
            }
        }

        /// <summary>
        /// The size setters only take effect if set before Init, because InitFont reads these
        /// fields once when it builds the fonts; changing them later leaves the existing fonts
        /// unchanged.
        /// </summary>
        public float FontTitleBoldSize { get { return _fontTitleBoldSize; } set { _fontTitleBoldSize = value; } }
        public float FontTitleSize { get { return _fontTitleSize; } set { _fontTitleSize = value; } }
        public float FontDataSize { get { return _fontDataSize; } set { _fontDataSize = value; } }
        /// <summary>
        /// Points taken off the page width when NewFullPdfPTable sizes a table; with the default 30
        /// on A4 (595 points wide), tables are 565 points wide. WriteHead can overwrite it, and the
        /// new value stays for later tables.
        /// </summary>
        public int RowFreeWidth { get { return _rowFreeWidth; } set { _rowFreeWidth = value; } }

        /// <summary>
        /// Vertical position on the current page as reported by the writer, or -1 before Init or
        /// after Close, when no writer exists; AddLine draws relative to it.
        /// </summary>
        public double curY
        {
            get
            {
                if (null == _writer)
                {
                    return -1;
                }
                return _writer.GetVerticalPosition(true);
            }
        }

        public iTextSharp.text.Document Doc
        {
            get
            {
                return _document;
            }
        }

        /// <summary>
        /// Must be called before any other output method. The report path is kept for later file
        /// names and for the head title. It is expected to end with a four-character extension such
        /// as .pdf, because numbered follow-up files cut off its last four characters.
        /// </summary>
        public void Init(string strReportPath, string strProductVersion)
        {
            _reprotPath = strReportPath;
            _productVersion = strProductVersion;
            InitFont();
            _currDocIndex = 0;
            CreateNewDocument();
        }

        /// <summary>
        /// Closes the document before the writer, and nulls both references so a second call finds
        /// nothing to close. Errors are logged, not thrown.
        /// </summary>
        public void Close()
        {
            try
            {
                if (null != _document)
                {
                    _document.Close();
                }
                _document = null;

                if (null != _writer)
                {
                    _writer.Close();
                }
                _writer = null;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("BtsPdf.Close {0}", ex.ToString()));
            }
        }


        /// <summary>
        /// Closes any open document and writer, then opens a fresh file. Index 0 writes to the
        /// report path itself; any later index is inserted before the extension, so report.pdf with
        /// index 2 becomes report_2.pdf. Failures are only logged, which can leave _document or
        /// _writer null.
        /// </summary>
        private void CreateNewDocument()
        {
            try
            {
                if (null != _document)
                {
                    _document.Close();
                }
                _document = null;
                if (null != _writer)
                {
                    _writer.Close();
                }
                _writer = null;

                string strPath = _reprotPath;
                if (_currDocIndex != 0)
                {
                    strPath = _reprotPath.Substring(0, _reprotPath.Length - 4) + "_" + _currDocIndex.ToString() + ".pdf";
                }

                // A4 with 30-point left and right margins and 12-point top and bottom margins; the
                // 24-point allowance in IsNextPage equals the top and bottom margins together.
                _document = new iTextSharp.text.Document(PageSize.A4, 30, 30, 12, 12);
                //output
                _writer = PdfWriter.GetInstance(_document, new FileStream(strPath, FileMode.Create));
                
                _document.Open();

                // The title metadata always uses the base report file name, even for numbered
                // follow-up files.
                _document.AddTitle(Path.GetFileName(_reprotPath));   //pdf的名字
                _document.AddSubject("General Report"); //pdf的说明
                _document.AddCreator("TORTARIA");
                _document.AddAuthor(_productVersion); //制作者

                // Page tracking restarts for each new file, so the 2000-page limit in IsNextPage
                // counts pages per file.
                _currPageHeight = 0;
                _currPageIndex = 1;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("CreateNewDocument {0}",ex.ToString()));
            }
        }

        /// <summary>
        /// Embeds the first face of the TrueType collection at a fixed Windows font path, using
        /// Identity-H encoding. If that fails, fonts are fetched from FontFactory by name with
        /// fixed sizes equal to the field defaults, so custom sizes are not applied on that path.
        /// </summary>
        private void InitFont()
        {
            try
            {
                string vera = @"C:\Windows\Fonts\simsun.ttc,0";
                _baseFont = BaseFont.CreateFont(vera, BaseFont.IDENTITY_H, true);
                _fontTitle = new iTextSharp.text.Font(_baseFont, _fontTitleSize);
                _fontTitleBold = new iTextSharp.text.Font(_baseFont, _fontTitleBoldSize, iTextSharp.text.Font.BOLD);
                _fontData = new iTextSharp.text.Font(_baseFont, _fontDataSize);
                _fontDataRed = new iTextSharp.text.Font(_baseFont, _fontDataSize, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Red);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("初始化字体失败：{0}",ex.ToString()));
                _fontTitle = iTextSharp.text.FontFactory.GetFont("宋体", 8f);
                _fontTitleBold = iTextSharp.text.FontFactory.GetFont("宋体", 10f, iTextSharp.text.Font.BOLD);
                _fontData = iTextSharp.text.FontFactory.GetFont("宋体", 5.5f);
                _fontDataRed = iTextSharp.text.FontFactory.GetFont("宋体", 5.5f, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Red);
            }
        }

        /// <summary>
        /// Every cell is borderless, vertically centered and set not to wrap, so text wider than
        /// its column stays on one line. A null table is ignored.
        /// </summary>
        public void AddPdfSingleCell(string strValue, PdfPTable table, iTextSharp.text.Font font, int nHAlignment, int Colspan = 1)
        {
            if (null == table)
            {
                return;
            }

            PdfPCell fillColumn = new PdfPCell(new Paragraph(strValue, font));
            fillColumn.HorizontalAlignment = nHAlignment;
            fillColumn.VerticalAlignment = iTextSharp.text.Element.ALIGN_CENTER;
            fillColumn.NoWrap = true;
            fillColumn.BorderWidth = 0;
            fillColumn.Colspan = Colspan;
            table.AddCell(fillColumn);
        }

        /// <summary>
        /// Adds one left-aligned borderless cell.
        /// </summary>
        public void AddPdfSingleCell(string strValue, PdfPTable table, iTextSharp.text.Font font)
        {
            AddPdfSingleCell(strValue, table, font, iTextSharp.text.Element.ALIGN_LEFT);
        }

        /// <summary>
        /// Adds a cell only while nCol is below nMaxCol, then advances nCol, so callers can fill a
        /// row in a loop without going past its column count. For nMaxCol 3, the fourth call, with
        /// nCol already 3, adds nothing.
        /// </summary>
        public void AddPdfSingleCell(ref int nCol, int nMaxCol, string strValue, PdfPTable table, iTextSharp.text.Font font,int nHAlignment)
        {
            if (nCol >= nMaxCol)
            {
                return;
            }

            AddPdfSingleCell(strValue, table, _fontData, nHAlignment);
            nCol++;
        }

        /// <summary>
        /// Locks the table width to the page width minus a margin: nFreeWidth when it is non-zero,
        /// otherwise _rowFreeWidth. Requires an open document, since the page size comes from
        /// _document.
        /// </summary>
        public PdfPTable NewFullPdfPTable(int nColCount, int nFreeWidth = 0)
        {
            PdfPTable table = new PdfPTable(nColCount);

            if (nFreeWidth != 0)
            {
                table.TotalWidth = _document.PageSize.Width - nFreeWidth;
            }
            else
            {
                table.TotalWidth = _document.PageSize.Width - _rowFreeWidth;
            }
            table.LockedWidth = true;
            return table;
        }

        /// <summary>
        /// Call before adding the given tables to learn whether they would overflow the page. The
        /// tracked height plus their heights is compared with the page height minus 24. On A4 (842
        /// points) the limit is 818, so 800 already used plus a 20-point table gives 820 and
        /// returns true. On true, a page count of 2000 first starts a new numbered file, then four
        /// blank one-cell rows are added through AddRow; on false nothing is written.
        /// </summary>
        public bool IsNextPage(iTextSharp.text.pdf.PdfPTable table1, iTextSharp.text.pdf.PdfPTable table2=null, iTextSharp.text.pdf.PdfPTable table3 = null)
        {
            float heightCur = _currPageHeight + table1.TotalHeight;
            if (null != table2)
            {
                heightCur += table2.TotalHeight;
            }
            if (null != table3)
            {
                heightCur += table3.TotalHeight;
            }

            if (heightCur >= (_writer.PageSize.Height) - 24)
            {
                //当前行，放不下，换页
                LogFile.LogDebug(string.Format("下一行换页，当前页:{0}", _currPageIndex));
                if (_currPageIndex >= 2000)
                {
                    _currDocIndex++;
                    LogFile.LogHit(string.Format("当前文档页数:{0},创建新文件", _currPageIndex));
                    CreateNewDocument();
                }

                for (int i = 0; i < 4; i++)
                {
                    PdfPTable tablen = NewFullPdfPTable(1);
                    AddPdfSingleCell(" ", tablen, _fontData, Element.ALIGN_LEFT);
                    AddRow(tablen);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// iText breaks pages by itself, so the writer's page number is compared with the last one
        /// seen. If it changed, the running height restarts from zero before this table's height is
        /// added.
        /// </summary>
        public void AddRow(PdfPTable table)
        {
            _document.Add(table);

            //这里改成dll自己统计页面高度
            if (_currPageIndex != _writer.PageNumber)
            {
                //遇到换页重新开始计算
                _currPageHeight = 0;
            }
            _currPageIndex = _writer.PageNumber;

            _currPageHeight += table.TotalHeight;
        }

        /// <summary>
        /// Strokes a horizontal line from xStart to xEnd, offset points from the writer's current
        /// vertical position; with the default -1 the line sits one point below it. It is drawn on
        /// direct content, so it adds nothing to the tracked page height.
        /// </summary>
        public void AddLine(double xStart, double xEnd,BaseColor Bvalue, double lineWidth = 0.4, double offset = -1)
        {
            double y = this.curY + offset;
            PdfContentByte cb = _writer.DirectContent;
            cb.SetLineWidth((float)lineWidth);
            cb.MoveTo(xStart, y);
            cb.LineTo(xEnd, y);
            cb.SetColorStroke(Bvalue);
            cb.Stroke();
        }

        /// <summary>
        /// Writes the report head as a fixed sequence of one- and two-column rows. The order is:
        /// export time, two blank rows, the report file name in bold, device and channel, the unit
        /// (only when bWriteUnit is set and a channel exists), start and end times, the test file
        /// reference, and three blank rows. A non-zero nRowFreeWidth replaces _rowFreeWidth from
        /// the file-name row onward and stays in effect afterwards.
        /// </summary>
        public void WriteHead(ITestInfo testInfo, int nRowFreeWidth = 0, bool bWriteUnit = false)
        {
            Channel chl = testInfo.GetChl();
            PdfPTable head1 = NewFullPdfPTable(1);
            AddPdfSingleCell(string.Format("{0}:{1}", Resource.Resource.exportTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), head1, _fontTitle, Element.ALIGN_LEFT);
            AddRow(head1);

            head1 = NewFullPdfPTable(1);
            AddPdfSingleCell(" ", head1, _fontData, Element.ALIGN_LEFT);
            AddRow(head1);

            head1 = NewFullPdfPTable(1);
            AddPdfSingleCell(" ", head1, _fontData, Element.ALIGN_LEFT);
            AddRow(head1);

            if (nRowFreeWidth != 0)
            {
                _rowFreeWidth = nRowFreeWidth;
            }
            head1 = NewFullPdfPTable(1);
            AddPdfSingleCell(Path.GetFileName(_reprotPath), head1, _fontTitleBold, Element.ALIGN_CENTER);
            AddRow(head1);

            head1 = NewFullPdfPTable(2);
            string strDev = string.Empty; 
            if(null!= chl)
            {
                 strDev = chl.DevID.ToString();
            }
            AddPdfSingleCell(string.Format("{0}:{1}", Resource.Resource.device, strDev), head1, _fontData, Element.ALIGN_LEFT);

            strDev = string.Empty;
            if (null != chl)
            {
                strDev = chl.ChlIDDisplay.ToString();
            }
            AddPdfSingleCell(string.Format("{0}:{1}", Resource.Resource.chl, strDev), head1, _fontData, Element.ALIGN_LEFT);
            AddRow(head1);


            if (true == bWriteUnit)
            {
                if (null != chl)
                {
                    head1 = NewFullPdfPTable(1);
                    AddPdfSingleCell(string.Format("{0}:{1}", Resource.Resource.unit_lg, chl.UnitIDDisplay), head1, _fontData, Element.ALIGN_LEFT);
                    AddRow(head1);
                }
            }

            head1 = NewFullPdfPTable(2);
            AddPdfSingleCell(string.Format("{0}:{1}", Resource.Resource.startTestTime, testInfo.GetStartTime()), head1, _fontData, Element.ALIGN_LEFT);
            AddPdfSingleCell(string.Format("{0}:{1}", Resource.Resource.endTestTime, testInfo.GetEndTime()), head1, _fontData, Element.ALIGN_LEFT);
            AddRow(head1);

            head1 = NewFullPdfPTable(1);
            // With a channel, the reference joins the device, unit, channel and test identifiers
            // with hyphens; without one, the file path from the test info is used instead.
            if (null!= chl)
            {
                AddPdfSingleCell(string.Format("{0}:{1}-{2}-{3}-{4}", Resource.Resource.testFilePath,chl.DevID,chl.UnitIDDisplay ,chl.ChlIDDisplay, chl.TestID), head1, _fontData, Element.ALIGN_LEFT);
            }
            else
            {
                AddPdfSingleCell(string.Format("{0}:{1}", Resource.Resource.testFilePath, testInfo.NdaFilePath()), head1, _fontData, Element.ALIGN_LEFT);
            }

            AddRow(head1);


            for (int i = 0; i < 3; i++)
            {
                head1 = NewFullPdfPTable(1);
                AddPdfSingleCell(" ", head1, _fontData, Element.ALIGN_LEFT);
                AddRow(head1);
            }
        }

        float _fontTitleBoldSize = 10f;
        float _fontTitleSize = 8f;
        float _fontDataSize = 5.5f;

        int _rowFreeWidth = 30;
        /// <summary>
        /// Starts at 1 to match the writer's first page number; AddRow resets _currPageHeight
        /// whenever the two differ.
        /// </summary>
        int _currPageIndex = 1;

        string _reprotPath = string.Empty;
        string _productVersion = string.Empty;

        BaseFont _baseFont;

        iTextSharp.text.Font _fontTitle;//宋体8
        iTextSharp.text.Font _fontTitleBold;//宋体10，加粗
        iTextSharp.text.Font _fontData;//宋体 5.5
        iTextSharp.text.Font _fontDataRed;//宋体 5.5,红色

        iTextSharp.text.Document _document;
        iTextSharp.text.pdf.PdfWriter _writer;

        /// <summary>
        /// Sum of the TotalHeight of the tables added to the current page, kept up to date by
        /// AddRow and read by IsNextPage.
        /// </summary>
        float _currPageHeight;

        /// <summary>
        /// Number of the current output file: 0 means the report path itself, and IsNextPage
        /// increments it before each new file is created.
        /// </summary>
        int _currDocIndex;
    }
}
