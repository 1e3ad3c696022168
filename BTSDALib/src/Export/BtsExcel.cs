/*
 * Builds xlsx workbooks through NPOI's XSSF classes. CreateWorkBook makes the workbook and
 * registers a fixed set of decimal-place and text-alignment cell styles whose indices it keeps,
 * and the Add*Style, TitleStyle and DefaultStyle methods append further styles to the same styles
 * table, caching some by key. CreateSheet prepares a sheet and, on its first use after
 * CreateWorkBook, creates the scratch cell that every GetCellValue overload writes into, so it
 * must run before AddRow or any GetCellValue call. Rows are emitted as raw sheet XML on a
 * StreamWriter in the order AddRowHead, AddCell per column, AddRowTail, and AddRow does all three.
 * CreateChart builds a line chart from a ChartParam, and SaveExcel writes the workbook to a file.
 */
using Common;
using Common.Resource;
using static Common.Unit;
using NPOI.OpenXmlFormats.Dml.Chart;
using NPOI.OpenXmlFormats.Spreadsheet;
using static NPOIStream.CT_SheetData;
using NPOI.OpenXml4Net.Util;
using NPOI.SS.UserModel;
using NPOI.SS.UserModel.Charts;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

namespace BTSDALib.Export
{
    /// <summary>
    /// One instance holds state for one workbook at a time. Calling CreateWorkBook again overwrites
    /// the stored style indices with the new workbook's ones and resets the caches and the scratch
    /// cell.
    /// </summary>
    public class BtsExcel
    {
        /// <summary>
        /// Equals 1,048,556, which is 20 rows below the 1,048,576-row limit of an xlsx sheet.
        /// </summary>
        public const int MAX_ROW_COUNT = (1048576 - 20);
        /// <summary>
        /// Indices into the styles table of the workbook from the latest CreateWorkBook call.
        /// _styleN formats numbers with N decimal places, from the format 0 for _style0 up to nine
        /// decimals for _style9. All of them use the alignment passed to CreateWorkBook.
        /// </summary>
        private UInt32 _style0;
        private UInt32 _style1;
        private UInt32 _style2;
        private UInt32 _style3;
        private UInt32 _style4;
        private UInt32 _style5;
        private UInt32 _style6;
        private UInt32 _style7;
        private UInt32 _style8;
        private UInt32 _style9;

        /// <summary>
        /// The StyleN properties only expose those indices, and they stay 0 until CreateWorkBook
        /// has run.
        /// </summary>
        public UInt32 Style0
        {
            get { return _style0; }
        }
        public UInt32 Style1
        {
            get { return _style1; }
        }
        public UInt32 Style2
        {
            get { return _style2; }
        }
        public UInt32 Style3
        {
            get { return _style3; }
        }
        public UInt32 Style4
        {
            get { return _style4; }
        }
        public UInt32 Style5
        {
            get { return _style5; }
        }
        public UInt32 Style6
        {
            get { return _style6; }
        }
        public UInt32 Style7
        {
            get { return _style7; }
        }
        public UInt32 Style8
        {
            get { return _style8; }
        }
        public UInt32 Style9
        {
            get { return _style9; }
        }
        /// <summary>
        /// The three string styles carry no number format. Their alignment is fixed at right, left
        /// and centre, whatever alignment is passed to CreateWorkBook.
        /// </summary>
        private UInt32 _styleStrRight;

        public UInt32 StyleStrRight
        {
            get { return _styleStrRight; }
        }
        private UInt32 _styleStrLeft;

        public UInt32 StyleStrLeft
        {
            get { return _styleStrLeft; }
        }
        private UInt32 _styleStrMiddle;

        public UInt32 StyleStrMiddle
        {
            get { return _styleStrMiddle; }
        }
        /// <summary>
        /// Cache for AddColorStyle, keyed by the alignment, colour and font text described there;
        /// GetColorStyle reads the same keys.
        /// </summary>
        private Dictionary<string, UInt32> _dicColorStyle = new Dictionary<string, uint>();
        /// <summary>
        /// Cache for AddNumberFormatStyle, keyed by the decimal count in the high 32 bits plus the
        /// colour's ARGB value. GetStyle(int, Color) probes it with the same formula.
        /// </summary>
        private Dictionary<long, UInt32> _dicNumberColorStyle = new Dictionary<long, uint>();
        /// <summary>
        /// Lookup table for SetColWidth, where X is a requested width and Y the multiplier applied
        /// to it. X ascends, so the scan there can stop at the first larger entry.
        /// </summary>
        private List<PointF> _listColWidth = new List<PointF>
        {
            new PointF(0.1f,1.5833334f),
            new PointF(0.2f,1.625f),
            new PointF(0.3f,1.6111112f),
            new PointF(0.4f,1.625f),
            new PointF(0.5f,1.6166667f),
            new PointF(0.6f,1.625f),
            new PointF(0.7f,1.6190476f),
            new PointF(0.8f,1.625f),
            new PointF(0.9f,1.6203704f),
            new PointF(1.0f,1.625f),
            new PointF(1.1f,1.5681819f),
            new PointF(1.2f,1.5208334f),
            new PointF(1.3f,1.4807693f),
            new PointF(1.4f,1.4464285f),
            new PointF(1.5f,1.4166666f),
            new PointF(1.6f,1.390625f),
            new PointF(1.7f,1.367647f),
            new PointF(1.8f,1.3472222f),
            new PointF(1.9f,1.3289474f),
            new PointF(2.0f,1.3125f),
            new PointF(2.2f,1.2840909f),
            new PointF(2.4f,1.2604166f),
            new PointF(2.6f,1.2403846f),
            new PointF(2.8f,1.2232143f),
            new PointF(3.0f,1.2083334f),
            new PointF(3.2f,1.1953125f),
            new PointF(3.4f,1.1838236f),
            new PointF(3.6f,1.1736112f),
            new PointF(3.8f,1.1644737f),
            new PointF(4.0f,1.1562500f),
            new PointF(4.2f,1.1488096f),
            new PointF(4.4f,1.1420455f),
            new PointF(4.6f,1.1358696f),
            new PointF(4.8f,1.1302084f),
            new PointF(5.0f,1.1250000f),
            new PointF(5.2f,1.1201923f),
            new PointF(5.4f,1.1157408f),
            new PointF(5.6f,1.1116072f),
            new PointF(5.8f,1.1077586f),
            new PointF(6.0f,1.1041666f),
            new PointF(6.1f,1.1024591f),
            new PointF(6.2f,1.1008065f),
            new PointF(6.3f,1.0992063f),
            new PointF(6.4f,1.0976562f),
            new PointF(6.5f,1.0961539f),
            new PointF(6.6f,1.0946970f),
            new PointF(6.7f,1.0932835f),
            new PointF(6.8f,1.0919118f),
            new PointF(6.9f,1.0905797f),
            new PointF(7.0f,1.0892857f),
            new PointF(7.2f,1.0868056f),
            new PointF(7.4f,1.0844594f),
            new PointF(7.6f,1.0822369f),
            new PointF(7.8f,1.0801282f),
            new PointF(8.0f,1.0781250f),
            new PointF(8.2f,1.0762196f),
            new PointF(8.4f,1.0744047f),
            new PointF(8.6f,1.0726744f),
            new PointF(8.8f,1.0710227f),
            new PointF(9.0f,1.0694444f),
            new PointF(9.2f,1.0679348f),
            new PointF(9.4f,1.0664893f),
            new PointF(9.6f,1.0651041f),
            new PointF(9.8f,1.0637755f),
            new PointF(10.0f,1.0625000f),
            new PointF(10.2f,1.0612745f),
            new PointF(10.4f,1.0600961f),
            new PointF(10.6f,1.0589622f),
            new PointF(10.8f,1.0578704f),
            new PointF(11.0f,1.0568181f),
            new PointF(11.2f,1.0558035f),
            new PointF(11.4f,1.0548246f),
            new PointF(11.6f,1.0538793f),
            new PointF(11.8f,1.0529661f),
            new PointF(12.0f,1.0520834f),
            new PointF(12.2f,1.0512295f),
            new PointF(12.4f,1.0504032f),
            new PointF(12.6f,1.0496032f),
            new PointF(12.8f,1.0488281f),
            new PointF(13.0f,1.0480769f),
            new PointF(13.5f,1.0462962f),
            new PointF(14.0f,1.0446428f),
            new PointF(14.5f,1.0431035f),
            new PointF(15.0f,1.0416666f),
            new PointF(15.5f,1.0403225f),
            new PointF(16.0f,1.0390625f),
            new PointF(16.5f,1.0378788f),
            new PointF(17.0f,1.0367647f),
            new PointF(17.5f,1.0357143f),
            new PointF(18.0f,1.0347222f),
            new PointF(18.5f,1.0337838f),
            new PointF(19.5f,1.0320513f),
            new PointF(20.0f,1.0312500f),
            new PointF(21.0f,1.0297619f),
            new PointF(22.0f,1.0284091f),
            new PointF(23.0f,1.0271739f),
            new PointF(24.0f,1.0260416f),
            new PointF(25.0f,1.0250000f),
            new PointF(26.0f,1.0240384f),
            new PointF(27.0f,1.0231482f),
            new PointF(28.0f,1.0223215f),
            new PointF(29.0f,1.0215517f),
            new PointF(30.0f,1.0208334f),
        };

        /// <summary>
        /// Caches the result of the GetStyle overloads that take a SystemUnit, keyed only by the
        /// unit and range text. Both of those overloads share this cache, and CreateWorkBook clears
        /// it.
        /// </summary>
        private Dictionary<string, uint> _dicStyleTmp = new Dictionary<string, uint>();
        private CT_Row _ctRow = new CT_Row();
        /// <summary>
        /// Template whose cm, vm, ph, is and extLst members the seven-argument AddCell overload
        /// writes into every cell it emits.
        /// </summary>
        private CT_Cell _ctCell = new CT_Cell();

        /// <summary>
        /// Creates the workbook and writes the creator argument into the application, creator and
        /// last-modified-by properties. It then registers the base styles straight into the styles
        /// table through PutStyle, and stores each returned index for later use as a cell's s
        /// attribute.
        /// </summary>
        public XSSFWorkbook CreateWorkBook(string strCreatorProperty, string strDescriptionProperty, HorizontalAlignment style = HorizontalAlignment.Right)
        {
            XSSFWorkbook workbook = new XSSFWorkbook();
            var et = workbook.GetProperties().ExtendedProperties.GetUnderlyingProperties();
            et.Application = strCreatorProperty;
            et.Company = "ExampleCorp";
            workbook.Package.GetPackageProperties().SetCreatorProperty(strCreatorProperty);
            workbook.Package.GetPackageProperties().SetDescriptionProperty(strDescriptionProperty);
            workbook.Package.GetPackageProperties().SetLastModifiedByProperty(strCreatorProperty);

            // The ten number styles differ only in their number format, which gains one decimal
            // place per style. For example Style2 shows 3.14159 as 3.14 while the cell keeps the
            // full value.
            var stylesTable = workbook.GetStylesSource();
            XSSFCellStyle xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            xssfTextCellStyle.Alignment = style;
            xssfTextCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0");
            _style0 = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            xssfTextCellStyle.Alignment = style;
            xssfTextCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.0");
            _style1 = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            xssfTextCellStyle.Alignment = style;
            xssfTextCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.00");
            _style2 = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            xssfTextCellStyle.Alignment = style;
            xssfTextCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.000");
            _style3 = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            xssfTextCellStyle.Alignment = style;
            xssfTextCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.0000");
            _style4 = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            xssfTextCellStyle.Alignment = style;
            xssfTextCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.00000");
            _style5 = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            xssfTextCellStyle.Alignment = style;
            xssfTextCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.000000");
            _style6 = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            xssfTextCellStyle.Alignment = style;
            xssfTextCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.0000000");
            _style7 = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            xssfTextCellStyle.Alignment = style;
            xssfTextCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.00000000");
            _style8 = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            xssfTextCellStyle.Alignment = style;
            xssfTextCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.000000000");
            _style9 = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.Alignment = HorizontalAlignment.Right;
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            _styleStrRight = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.Alignment = HorizontalAlignment.Left;
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            _styleStrLeft = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            xssfTextCellStyle = stylesTable.CreateCellStyle();
            xssfTextCellStyle.Alignment = HorizontalAlignment.Center;
            xssfTextCellStyle.VerticalAlignment = VerticalAlignment.Center;
            _styleStrMiddle = (UInt32)stylesTable.PutStyle(xssfTextCellStyle);

            // The caches hold indices into the previous workbook's styles table, so they are
            // emptied here. Zeroing the title and default indices and dropping the scratch cell
            // makes TitleStyle, DefaultStyle and CreateSheet rebuild them for this workbook.
            _dicColorStyle.Clear();
            _dicNumberColorStyle.Clear();
            _dicStyleTmp.Clear();
            _titleStyle = 0;
            _defaultStyle = 0;
            _cell = null;
            return workbook;
        }

        /// <summary>
        /// 制作科学技术法风格
        /// </summary>
        /// <param name="color"></param>
        /// <param name="workbook"></param>
        /// <returns></returns>
        public UInt32 AddScientificCountingFormatStyle(Color color, XSSFWorkbook workbook, HorizontalAlignment alignment = HorizontalAlignment.Left, IFont font = null, bool bBorder = false)
        {
            // Adds a new style on every call with no cache, so repeated calls grow the styles
            // table. The format 0.00E+0 shows 12345 as 1.23E+4.
            var stylesTable = workbook.GetStylesSource();
            XSSFCellStyle xssfCellStyle = stylesTable.CreateCellStyle();
            xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.00E+0");
            xssfCellStyle.Alignment = alignment;
            xssfCellStyle.VerticalAlignment = VerticalAlignment.Center;
            // A colour switches on a solid fill and thin borders on all four sides. With bBorder
            // false the borders are painted 25% grey; with bBorder true their colour is left
            // unset. With no colour the style has neither fill nor border.
            if (color != Color.Empty)
            {
                xssfCellStyle.FillPattern = FillPattern.SolidForeground;
                xssfCellStyle.SetFillForegroundColor(new XSSFColor(new byte[] { color.R, color.G, color.B }));
                xssfCellStyle.BorderBottom = BorderStyle.Thin;
                xssfCellStyle.BorderLeft = BorderStyle.Thin;
                xssfCellStyle.BorderRight = BorderStyle.Thin;
                xssfCellStyle.BorderTop = BorderStyle.Thin;
                if (!bBorder)
                {
                    xssfCellStyle.BottomBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.LeftBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.RightBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.TopBorderColor = (short)IndexedColors.Grey25Percent.Index;
                }
            }
            if (font != null)
            {
                xssfCellStyle.SetFont(font);
            }
            return (UInt32)stylesTable.PutStyle(xssfCellStyle);
        }
        /// <summary>
        /// Builds an uncached percentage style whose decimal count is nFormat, and any value from
        /// 10 up gives ten decimals. The display multiplies by 100, so 0.1234 with nFormat 1 shows
        /// as 12.3%. Fill and borders follow the same colour and bBorder rules as the scientific
        /// style.
        /// </summary>
        public UInt32 AddNumberFormatPercentageStyle(uint nFormat, Color color, XSSFWorkbook workbook, HorizontalAlignment alignment = HorizontalAlignment.Left, IFont font = null, bool bBorder = false)
        {
            var stylesTable = workbook.GetStylesSource();
            XSSFCellStyle xssfCellStyle = stylesTable.CreateCellStyle();
            switch (nFormat)
            {
                case 0: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0%"); break;
                case 1: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.0%"); break;
                case 2: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.00%"); break;
                case 3: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.000%"); break;
                case 4: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.0000%"); break;
                case 5: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.00000%"); break;
                case 6: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.000000%"); break;
                case 7: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.0000000%"); break;
                case 8: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.00000000%"); break;
                case 9: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.000000000%"); break;
                default: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.0000000000%"); break;
            }
            xssfCellStyle.Alignment = alignment;
            xssfCellStyle.VerticalAlignment = VerticalAlignment.Center;
            if (color != Color.Empty)
            {
                xssfCellStyle.FillPattern = FillPattern.SolidForeground;
                xssfCellStyle.SetFillForegroundColor(new XSSFColor(new byte[] { color.R, color.G, color.B }));
                xssfCellStyle.BorderBottom = BorderStyle.Thin;
                xssfCellStyle.BorderLeft = BorderStyle.Thin;
                xssfCellStyle.BorderRight = BorderStyle.Thin;
                xssfCellStyle.BorderTop = BorderStyle.Thin;
                if (!bBorder)
                {
                    xssfCellStyle.BottomBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.LeftBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.RightBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.TopBorderColor = (short)IndexedColors.Grey25Percent.Index;
                }
            }
            if (font != null)
            {
                xssfCellStyle.SetFont(font);
            }
            return (UInt32)stylesTable.PutStyle(xssfCellStyle);
        }
        /// <summary>
        /// 添加Number风格
        /// </summary>
        /// <param name="nFormat"></param>
        /// <param name="color"></param>
        /// <param name="workbook"></param>
        /// <returns></returns>
        public UInt32 AddNumberFormatStyle(uint nFormat, Color color, XSSFWorkbook workbook, HorizontalAlignment alignment = HorizontalAlignment.Left, IFont font = null, bool bBorder = false)
        {
            // Packs the decimal count and colour into one key. For example, nFormat 2 with
            // Color.White, whose ToArgb is -1, gives 2 << 32 = 8589934592 plus -1, which is
            // 8589934591.
            Int64 lKey = ((Int64)nFormat << 32) + color.ToArgb();
            // A hit returns the first style made for this format and colour, even if alignment,
            // font or bBorder differ in this call, because they are not part of the key.
            if (_dicNumberColorStyle.ContainsKey(lKey)) { return _dicNumberColorStyle[lKey]; }
            var stylesTable = workbook.GetStylesSource();
            XSSFCellStyle xssfCellStyle = stylesTable.CreateCellStyle();
            // nFormat 0 to 9 picks that many decimals. Anything larger falls to ten decimals,
            // which the fixed styles from CreateWorkBook do not offer.
            switch (nFormat)
            {
                case 0: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0"); break;
                case 1: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.0"); break;
                case 2: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.00"); break;
                case 3: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.000"); break;
                case 4: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.0000"); break;
                case 5: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.00000"); break;
                case 6: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.000000"); break;
                case 7: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.0000000"); break;
                case 8: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.00000000"); break;
                case 9: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.000000000"); break;
                default: xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat("0.0000000000"); break;
            }
            xssfCellStyle.Alignment = alignment;
            xssfCellStyle.VerticalAlignment = VerticalAlignment.Center;
            if (color != Color.Empty)
            {
                xssfCellStyle.FillPattern = FillPattern.SolidForeground;
                xssfCellStyle.SetFillForegroundColor(new XSSFColor(new byte[] { color.R, color.G, color.B }));
                xssfCellStyle.BorderBottom = BorderStyle.Thin;
                xssfCellStyle.BorderLeft = BorderStyle.Thin;
                xssfCellStyle.BorderRight = BorderStyle.Thin;
                xssfCellStyle.BorderTop = BorderStyle.Thin;
                if (!bBorder)
                {
                    xssfCellStyle.BottomBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.LeftBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.RightBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.TopBorderColor = (short)IndexedColors.Grey25Percent.Index;
                }
            }
            if (font != null)
            {
                xssfCellStyle.SetFont(font);
            }
            // The index is stored before it is returned, so GetStyle(int, Color) can find it later
            // without a workbook.
            _dicNumberColorStyle[lKey] = (UInt32)stylesTable.PutStyle(xssfCellStyle);
            return _dicNumberColorStyle[lKey];
        }
        /// <summary>
        /// 添加日期风格
        /// </summary>
        /// <param name="strFormat"></param>
        /// <param name="color"></param>
        /// <param name="workbook"></param>
        /// <param name="alignment"></param>
        /// <param name="font"></param>
        /// <param name="bBorder"></param>
        /// <returns></returns>
        public UInt32 AddTimeStyle(string strFormat, Color color, XSSFWorkbook workbook, HorizontalAlignment alignment = HorizontalAlignment.Left, IFont font = null, bool bBorder = false)
        {
            // strFormat goes as given into the styles table as a custom number format, for example
            // yyyy-mm-dd hh:mm:ss. There is no cache, so each call adds a style.
            var stylesTable = workbook.GetStylesSource();
            XSSFCellStyle xssfCellStyle = stylesTable.CreateCellStyle();
            xssfCellStyle.DataFormat = (short)stylesTable.PutNumberFormat(strFormat);
            xssfCellStyle.Alignment = alignment;
            xssfCellStyle.VerticalAlignment = VerticalAlignment.Center;
            if (!color.IsEmpty)
            {
                xssfCellStyle.FillPattern = FillPattern.SolidForeground;
                xssfCellStyle.SetFillForegroundColor(new XSSFColor(new byte[] { color.R, color.G, color.B }));
                xssfCellStyle.BorderBottom = BorderStyle.Thin;
                xssfCellStyle.BorderLeft = BorderStyle.Thin;
                xssfCellStyle.BorderRight = BorderStyle.Thin;
                xssfCellStyle.BorderTop = BorderStyle.Thin;
                if (!bBorder)
                {
                    xssfCellStyle.BottomBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.LeftBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.RightBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.TopBorderColor = (short)IndexedColors.Grey25Percent.Index;
                }
            }
            if (font != null)
            {
                xssfCellStyle.SetFont(font);
            }
            return (UInt32)stylesTable.PutStyle(xssfCellStyle);
        }
        /// <summary>
        /// 添加颜色风格
        /// </summary>
        /// <param name="color"></param>
        /// <param name="workbook"></param>
        /// <returns></returns>
        public UInt32 AddColorStyle(Color color, bool bWrapText, XSSFWorkbook workbook, HorizontalAlignment alignment = HorizontalAlignment.Left, IFont font = null, bool bBorder = false)
        {
            // The key text depends on whether a font is given. With no font it is alignment,
            // colour, NULL. With a font it is colour, alignment, then the font's colour, height
            // and bold weight. Wrap and bBorder are in neither key, so a later call that differs
            // only in them returns the cached style.
            string strKey;
            if (font == null)
            {
                strKey = string.Format("{0}-{1}-NULL", alignment, color);
            }
            else
            {
                strKey = string.Format("{0}-{1}-{2}-{3}-{4}", color, alignment, font.Color, font.FontHeight, font.Boldweight);
            }
            if (_dicColorStyle.ContainsKey(strKey))
            {
                return _dicColorStyle[strKey];
            }
            var stylesTable = workbook.GetStylesSource();
            XSSFCellStyle xssfCellStyle = stylesTable.CreateCellStyle();
            xssfCellStyle.Alignment = alignment;
            xssfCellStyle.VerticalAlignment = VerticalAlignment.Center;
            // Wrapping text also turns on the fill and borders, and an empty colour then becomes a
            // white fill. Without a colour or wrap, the style keeps only alignment and font.
            if (!color.IsEmpty || bWrapText)
            {
                xssfCellStyle.FillPattern = FillPattern.SolidForeground;
                if (color.IsEmpty)
                    xssfCellStyle.SetFillForegroundColor(new XSSFColor(new byte[] { 255, 255, 255 }));
                else xssfCellStyle.SetFillForegroundColor(new XSSFColor(new byte[] { color.R, color.G, color.B }));
                xssfCellStyle.WrapText = bWrapText;
                xssfCellStyle.FillPattern = FillPattern.SolidForeground;
                xssfCellStyle.BorderBottom = BorderStyle.Thin;
                xssfCellStyle.BorderLeft = BorderStyle.Thin;
                xssfCellStyle.BorderRight = BorderStyle.Thin;
                xssfCellStyle.BorderTop = BorderStyle.Thin;
                if (!bBorder)
                {
                    xssfCellStyle.BottomBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.LeftBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.RightBorderColor = (short)IndexedColors.Grey25Percent.Index;
                    xssfCellStyle.TopBorderColor = (short)IndexedColors.Grey25Percent.Index;
                }
            }
            if (font != null)
            {
                xssfCellStyle.SetFont(font);
            }
            _dicColorStyle[strKey] = (UInt32)stylesTable.PutStyle(xssfCellStyle);
            return _dicColorStyle[strKey];
        }
        /// <summary>
        /// 添加风格(框线)
        /// </summary>
        /// <param name="workbook"></param>
        /// <returns></returns>
        public UInt32 AddStyle(bool bWrapText, XSSFWorkbook workbook, HorizontalAlignment alignment, IFont font, bool bBottom, bool bLeft, bool bRight, bool bTop)
        {
            // Always builds a new white-filled style. Each flagged side gets a medium border and
            // the rest thin ones; for example, bBottom alone gives a thicker bottom edge with thin
            // left, right and top.
            var stylesTable = workbook.GetStylesSource();
            XSSFCellStyle xssfCellStyle = stylesTable.CreateCellStyle();
            xssfCellStyle.Alignment = alignment;
            xssfCellStyle.VerticalAlignment = VerticalAlignment.Center;
            xssfCellStyle.FillPattern = FillPattern.SolidForeground;
            xssfCellStyle.SetFillForegroundColor(new XSSFColor(new byte[] { 255, 255, 255 }));
            xssfCellStyle.WrapText = bWrapText;
            xssfCellStyle.FillPattern = FillPattern.SolidForeground;
            if (bBottom) { xssfCellStyle.BorderBottom = BorderStyle.Medium; }
            else { xssfCellStyle.BorderBottom = BorderStyle.Thin; }
            if (bLeft) { xssfCellStyle.BorderLeft = BorderStyle.Medium; }
            else { xssfCellStyle.BorderLeft = BorderStyle.Thin; }
            if (bRight) { xssfCellStyle.BorderRight = BorderStyle.Medium; }
            else { xssfCellStyle.BorderRight = BorderStyle.Thin; }
            if (bTop) { xssfCellStyle.BorderTop = BorderStyle.Medium; }
            else { xssfCellStyle.BorderTop = BorderStyle.Thin; }

            xssfCellStyle.SetFont(font);
            return (UInt32)stylesTable.PutStyle(xssfCellStyle);
        }
        /// <summary>
        /// 添加风格(下框线)
        /// </summary>
        /// <param name="workbook"></param>
        /// <returns></returns>
        public UInt32 AddUnderLineStyle(XSSFWorkbook workbook, HorizontalAlignment alignment, IFont font)
        {
            // Sets only a thin black bottom border with no fill, so the cell looks like underlined
            // text. There is no cache.
            var stylesTable = workbook.GetStylesSource();
            XSSFCellStyle xssfCellStyle = stylesTable.CreateCellStyle();
            xssfCellStyle.Alignment = alignment;
            xssfCellStyle.VerticalAlignment = VerticalAlignment.Center;

            xssfCellStyle.BorderBottom = BorderStyle.Thin;
            xssfCellStyle.BottomBorderColor = (short)IndexedColors.Black.Index;
            xssfCellStyle.SetFont(font);
            return (UInt32)stylesTable.PutStyle(xssfCellStyle);
        }

        /// <summary>
        /// Looks up only the key that AddColorStyle builds for left alignment and no font, so a
        /// colour first registered with a font or another alignment is not found. On a miss, the
        /// style already on ctData is kept.
        /// </summary>
        public UInt32 GetColorStyle(CT_Cell ctData, Color color)
        {
            string strKey = string.Format("{0}-{1}-NULL", HorizontalAlignment.Left, color);
            if (_dicColorStyle.ContainsKey(strKey))
            {
                return _dicColorStyle[strKey];
            }
            return ctData.s;
        }

        /// <summary>
        /// 生成sheet
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="bSimple">是否为简易写入, true为flush写入，顺序算法，强约束控制. false为直接写入，随机方式.</param>
        /// <param name="strSheetName"></param>
        /// <returns></returns>
        public XSSFSheet CreateSheet(XSSFWorkbook workbook, string strSheetName, int nSheetIndex, bool bSimple = true)
        {
            XSSFSheet sheet = null;
            try
            {
                // A blank name becomes lower-case sheet plus the index. A name that makes
                // CreateSheet throw ArgumentException falls back to capital Sheet plus the index,
                // and an exception from that second attempt is not caught here.
                if (string.IsNullOrWhiteSpace(strSheetName))
                {
                    strSheetName = "sheet" + nSheetIndex.ToString();
                }
                sheet = workbook.CreateSheet(strSheetName) as XSSFSheet;
                if (sheet == null)
                {
                    LogFile.LogErr("sheet in null");
                    return null;
                }
            }
            catch (ArgumentException)//sheet 名称非规范
            {
                sheet = workbook.CreateSheet(string.Format("Sheet{0}", nSheetIndex)) as XSSFSheet;
                if (sheet == null)
                {
                    LogFile.LogErr("Rss in null");
                    return null;
                }
            }
            catch (Exception ep)
            {
                LogFile.LogErr(ep.ToString());
                return null;
            }

            // The name is read back from the sheet, so it reflects any fallback chosen above; the
            // write mode, index and sheet are stored on the sheet data as well.
            CT_SheetData ctSheetData = sheet.GetCTWorksheet().sheetData;
            ctSheetData.IsSimple = bSimple;
            ctSheetData.SheetName = sheet.SheetName;
            ctSheetData.SheetIndex = nSheetIndex;
            ctSheetData.Sheet = sheet;
            // Row 0 is created for every sheet. The first cell of the first sheet made after
            // CreateWorkBook becomes the shared scratch cell for GetCellValue, and later sheets
            // reuse it.
            IRow xssfRow = sheet.CreateRow(0);
            if (_cell == null) _cell = xssfRow.CreateCell(0) as XSSFCell;
            return sheet;
        }
        public void SetColWidth(XSSFSheet sheet, int nColIndex, double dWidth)
        {
            // Indices from 16384 up lie beyond the last xlsx column and are ignored, as is a null
            // sheet.
            if(nColIndex>=16384)
            {
                return;
            }
            if (sheet == null)
            {
                return;
            }
            // Zero or negative widths set the column to 1, one 256th of a character, which leaves
            // it almost zero wide.
            if (dWidth <= 0)
            {
                sheet.SetColumnWidth(nColIndex, 1);
                return;
            }
            // The scan keeps the last table entry whose X does not exceed dWidth. Widths under 0.1
            // keep the factor 1.0, and widths of 30 or more use the last factor, 1.0208334.
            PointF pt = new PointF(1.0f, 1.0f);
            for (int i = 0; i < _listColWidth.Count; ++i)
            {
                if (_listColWidth[i].X > dWidth) break;
                pt = _listColWidth[i];
            }
            // SetColumnWidth takes 256ths of a character. For dWidth 1.25 the entry at 1.2 is
            // chosen, giving 1.25 * 256 * 1.5208334 = 486.67, truncated to 486.
            sheet.SetColumnWidth(nColIndex, (int)(dWidth * 256 * pt.Y));
        }
        public void SetColIDWidth(XSSFSheet sheet, int nColID, double dWidth)
        {
            // Takes a 1-based column number, so column ID 1 sets column index 0.
            SetColWidth(sheet, (int)(nColID - 1), dWidth);
        }

        /// <summary>
        /// 根据点位数获取风格
        /// </summary>
        /// <param name="nRadio"></param>
        /// <returns></returns>
        public UInt32 GetStyle(int nRadio)
        {
            // Maps a decimal count to one of the ten base styles. Counts outside 0 to 9, such as
            // -1 or 12, fall back to the three-decimal style.
            switch (nRadio)
            {
                case 0: return _style0;
                case 1: return _style1;
                case 2: return _style2;
                case 3: return _style3;
                case 4: return _style4;
                case 5: return _style5;
                case 6: return _style6;
                case 7: return _style7;
                case 8: return _style8;
                case 9: return _style9;
                default: return _style3;
            }
        }
        public UInt32 GetStyle(int nRadio, Color color)
        {
            // Uses the same key formula as AddNumberFormatStyle, so only styles made there are
            // found. A miss returns the uncoloured base style with the alignment given to
            // CreateWorkBook, which drops the colour.
            Int64 lKey = ((Int64)nRadio << 32) + color.ToArgb();
            if (_dicNumberColorStyle.ContainsKey(lKey)) { return _dicNumberColorStyle[lKey]; }
            return GetStyle(nRadio);
        }
        /// <summary>
        /// The coloured number style of a value shown without a unit: IndexNone gives the
        /// 0-decimal style.
        /// </summary>
        public UInt32 GetStyle(UnitIndex u, Color color)
        {
            return GetStyle((int)u, color);
        }
        public UInt32 GetStyle(SystemUnit sysUnit, UnitIndex u, float fCurrRange, Color color)
        {
            // The decimal count comes from SystemUnit.GetRadio. Unlike the overload without a
            // colour, this one does not cache the result.
            int nRadio = sysUnit.GetRadio(u, fCurrRange);
            return GetStyle(nRadio, color);
        }
        /// <summary>
        /// Title and default style indices built on first use, where 0 means not built yet;
        /// CreateWorkBook resets both.
        /// </summary>
        private UInt32 _titleStyle;
        private UInt32 _defaultStyle;

        public UInt32 TitleStyle(XSSFWorkbook workbook)
        {
            // Builds a 10 point bold font in a fixed font name and a centred, wrapped style with a
            // fixed RGB 153, 204, 0 fill through AddColorStyle. bBorder is true, so the borders
            // keep their default colour. Calls after the first return the stored index without
            // creating another font.
            if (_titleStyle != 0) return _titleStyle;
            IFont font = workbook.CreateFont();
            font.FontHeightInPoints = 10;
            font.Boldweight = (short)FontBoldWeight.Bold;
            font.FontName = "宋体";
            _titleStyle = AddColorStyle(Color.FromArgb(153, 204, 0), true, workbook, HorizontalAlignment.Center, font, true);
            return _titleStyle;
        }
        public UInt32 DefaultStyle(XSSFWorkbook workbook)
        {
            // Works like TitleStyle but with a 9 point regular font and a white fill. Wrap is
            // true, so AddColorStyle still adds thin borders.
            if (_defaultStyle != 0) return _defaultStyle;
            IFont font = workbook.CreateFont();
            font.FontHeightInPoints = 9;
            font.FontName = "宋体";
            _defaultStyle = AddColorStyle(Color.White, true, workbook, HorizontalAlignment.Center, font, true);
            return _defaultStyle;
        }

        /// <summary>
        /// 根据单位获取风格
        /// </summary>
        /// <param name="sysUnit"></param>
        /// <param name="u"></param>
        /// <param name="fCurrRange"></param>
        /// <returns></returns>
        public UInt32 GetStyle(SystemUnit sysUnit, UnitIndex u, float fCurrRange)
        {
            // The key is the unit and range as text; for example, unit X with range 0.5 gives
            // X-0.5. sysUnit is not part of the key, so the first SystemUnit seen for a pair
            // decides the cached style until CreateWorkBook clears the cache.
            string strKey = string.Format("{0}-{1}", u, fCurrRange);
            if (_dicStyleTmp.ContainsKey(strKey))
            {
                return _dicStyleTmp[strKey];
            }
            int nRadio = sysUnit.GetRadio(u, fCurrRange);
            UInt32 dwStyle = GetStyle(nRadio);
            _dicStyleTmp[strKey] = dwStyle;
            return dwStyle;
        }
        /// <summary>
        /// 根据单位获取风格
        /// </summary>
        /// <param name="sysUnit"></param>
        /// <param name="u"></param>
        /// <param name="fCurrRange"></param>
        /// <returns></returns>
        public UInt32 GetStyle(SystemUnit sysUnit, type u, float fCurrRange)
        {
            // Shares _dicStyleTmp with the UnitIndex overload and builds its key the same way,
            // from the text of the type value.
            string strKey = string.Format("{0}-{1}", u, fCurrRange);
            if (_dicStyleTmp.ContainsKey(strKey))
            {
                return _dicStyleTmp[strKey];
            }
            int nRadio = sysUnit.GetRadio(u, fCurrRange);
            UInt32 dwStyle = GetStyle(nRadio);
            _dicStyleTmp[strKey] = dwStyle;
            return dwStyle;
        }

        /// <summary>
        /// 设置点位数
        /// </summary>
        /// <param name="dValue"></param>
        /// <param name="nRadio"></param>
        /// <returns></returns>
        public Double SetPointCount(double dValue, int nRadio)
        {
            // Rounds half away from zero to nRadio decimals by scaling, adding or subtracting 0.5,
            // and truncating through Int64. For 1.25 with nRadio 1, 12.5 + 0.5 = 13, giving 1.3;
            // for -1.25, -12.5 - 0.5 = -13, giving -1.3. A negative nRadio rounds to tens and
            // beyond: 123 with -1 gives 12.3 + 0.5 = 12.8, truncated to 12, so 120.
            double dPointCount = Math.Pow(10, nRadio);
            if (dValue >= 0)
            {
                // The scaling is done in binary floating point, so 2.345 with nRadio 2 becomes
                // 234.49999999999997. Adding 0.5 and truncating then gives 234, so the result is
                // 2.34.
                double dtemp = (double)((Int64)(dValue * dPointCount + 0.5));
                return (double)dtemp / (double)dPointCount;
            }
            else
            {
                double dtemp = (Int64)(dValue * dPointCount - 0.5);
                return (double)dtemp / (double)dPointCount;
            }
        }
        /// <summary>
        /// 设置点位数
        /// </summary>
        /// <param name="dValue"></param>
        /// <param name="strRadio"></param>
        /// <returns></returns>
        public Double SetPointCount(double dValue, string strRadio)
        {
            int nRadio = 0;
            // Unparsable text returns the value untouched; otherwise the rounding matches the int
            // overload.
            if (!int.TryParse(strRadio, out nRadio))
            {
                return dValue;
            }
            double dPointCount = Math.Pow(10, nRadio);
            if (dValue >= 0)
            {
                double dtemp = (double)((Int64)(dValue * dPointCount + 0.5));
                return (double)dtemp / (double)dPointCount;
            }
            else
            {
                double dtemp = (Int64)(dValue * dPointCount - 0.5);
                return (double)dtemp / (double)dPointCount;
            }
        }

        /// <summary>
        /// 保存Excel文件
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="strFilePath"></param>
        public void SaveExcel(IWorkbook workbook, string strFilePath)
        {
            FileStream fs = null;
            try
            {
                // FileMode.Create overwrites an existing file. ClearMemory.Clear runs only after a
                // successful write. On failure the stream is closed, the error is logged and the
                // exception is thrown again to the caller.
                fs = new FileStream(strFilePath, FileMode.Create);
                workbook.WriteStreamed(fs);
                fs.Close();
                ClearMemory.Clear();
            }
            catch (Exception ep)
            {
                LogFile.LogErr(ep.ToString());
                if (fs != null)
                {
                    fs.Close();
                }
                throw ep;
            }
        }
        /// <summary>
        /// 只能是[A-Z]+格式
        /// </summary>
        /// <param name="strColName"></param>
        /// <returns></returns>
        public static int ExcelColToIndex(string strColName)
        {
            // Letters are accepted in either case because the text is upper-cased first. Anything
            // else, including an empty string, throws with the resource message.
            if (!Regex.IsMatch(strColName.ToUpper(), "^[A-Z]+$"))
            {
                throw new Exception(Resource.excelColErr);
            }
            int nTotalIndex = 0;
            char[] cs = strColName.ToUpper().ToCharArray();
            for (int i = 0; i < cs.Length; ++i)
            {
                // Reads the letters as a base-26 number whose digits run from 1 to 26. AB gives 1
                // * 26 + 2 = 28, and subtracting 1 returns the 0-based index 27.
                nTotalIndex += ((cs[i] - 'A') + 1) * (int)Math.Pow(26, (cs.Length - i - 1));
            }
            return nTotalIndex - 1;
        }
        public static string ExcelColToName(int index)
        {
            if (index < 0)
            {
                throw new Exception(Resource.excelColIndexErr);
            }
            var characters = new List<char>();
            // Builds the letters from the right, turning the 0-based index into the column-name
            // form, which has no zero digit. Every letter after the first decrements the index
            // first. For 27 the first letter is B with index 1, the decrement makes it 0 and gives
            // A, so the result is AB; 25 gives Z alone, and 26 gives AA.
            do
            {
                if (characters.Count > 0) index--;
                characters.Insert(0, (char)('A' + (index % 26)));
                index = (index - index % 26) / 26;
            } while (index > 0);
            return string.Join(string.Empty, characters.ToArray());
        }
        /// <summary>
        /// 起始位置都是1
        /// </summary>
        /// <param name="sheet"></param>
        public void MergeCells(ISheet sheet, int nfirstRow, int nlastRow, int nfirstCol, int nlastCol)
        {
            // Arguments are 1-based. A reversed row or column range is skipped without error,
            // while a single-cell range is passed on unchanged.
            if (nfirstRow > nlastRow || nfirstCol > nlastCol)
            {
                return;
            }
            // CellRangeAddress is 0-based, hence the minus one on every bound; for example, rows 1
            // to 2 and columns 1 to 3 merge A1:C2.
            CellRangeAddress cells = new CellRangeAddress(nfirstRow - 1, nlastRow - 1, nfirstCol - 1, nlastCol - 1);
            sheet.AddMergedRegion(cells);
        }
        public void InsertBmp(XSSFWorkbook workbook, XSSFSheet sheet, List<Tuple<Bitmap, string>> listBmp,
            int nBmpHeight, int nBmpWidth, int nStartRowIndex = 0, int nStartColIndex = 0)
        {
            for (int nIndex = 0; nIndex < listBmp.Count; ++nIndex)
            {
                // Each bitmap uses a block of nBmpHeight + 1 rows: a caption row holding the
                // tuple's text, then the picture. With nBmpHeight 10 and start row 0, the first
                // caption is on row 0, its picture spans rows 1 to 10, and the second caption
                // lands on row 11.
                IRow xlrows = sheet.GetRow(nIndex * (nBmpHeight + 1) + nStartRowIndex);
                if (xlrows == null)
                {
                    xlrows = sheet.CreateRow(nIndex * (nBmpHeight + 1) + nStartRowIndex);
                }
                xlrows.CreateCell(nStartColIndex).SetCellValue(listBmp[nIndex].Item2);
                int nRowIndex = nIndex * (nBmpHeight + 1) + nStartRowIndex + 1;

                var drawing = sheet.CreateDrawingPatriarch();
                // The anchor uses whole cells with zero offsets and spans nBmpWidth columns from
                // nStartColIndex down to the next block's caption row. The picture is therefore
                // sized to that cell block rather than to the bitmap's own pixels.
                IClientAnchor anchor = drawing.CreateAnchor(0, 0, 0, 0, nStartColIndex, nRowIndex, nBmpWidth + nStartColIndex, nRowIndex + nBmpHeight);
                drawing.CreatePicture(anchor, LoadImage(workbook, listBmp[nIndex].Item1));
            }
        }
        public int LoadImage(XSSFWorkbook workbook, Bitmap bitmap)
        {
            var buffer = BitmapToXXX.BitmapToBytes(bitmap);
            // The bytes from BitmapToXXX.BitmapToBytes are registered as JPEG picture data;
            // CreatePicture takes the returned index.
            var pictureIdx = workbook.AddPicture(buffer, PictureType.JPEG);
            return pictureIdx;

        }

        #region EXCEL流操作(内部使用)

        /// <summary>
        /// 一行开始部分
        /// </summary>
        /// <param name="sww"></param>
        /// <param name="nRowIndex">[0-int.max]</param>
        /// <param name="nHeight">>0 有效</param>
        /// <returns></returns>
        public void AddRowHead(StreamWriter sww, int nRowIndex, int nHeight = 0)
        {
            // The r attribute is 1-based, so row index 0 writes r=1. A non-zero height adds
            // customHeight and ht, for example ht=20 for nHeight 20.
            if (nHeight != 0)
            {
                sww.Write("<row r=\"" + (nRowIndex + 1).ToString() + "\" customHeight=\"1\" ht=\"" + nHeight.ToString() + "\">");
            }
            else
            {
                sww.Write("<row r=\"" + (nRowIndex + 1).ToString() + "\">");
            }
        }
        /// <summary>
        /// 一行结束部分
        /// </summary>
        /// <param name="sw"></param>
        /// <returns></returns>
        public void AddRowTail(StreamWriter sw)
        {
            sw.Write(string.Format("</{0}>", "row"));
        }

        /// <summary>
        /// 添加一行
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="nRowID"></param>
        /// <param name="nTotalCol"></param>
        /// <param name="strs"></param>
        /// <param name="nStyle"></param>
        /// <param name="bDoubel"></param>
        public void AddRow(StreamWriter sw, int nRowID, int nTotalCol, string[] strs, UInt32 nStyle, bool[] bDoubel = null)
        {
            // nRowID is 1-based and is turned into the 0-based index that AddRowHead and AddCell
            // expect. Cells are written for columns 0 to nTotalCol - 1 in order; missing strings
            // become empty cells and extra strings are dropped.
            AddRowHead(sw, nRowID - 1);
            for (int i = 0; i < nTotalCol; ++i)
            {
                string strValue = "";
                if (i < strs.Length) strValue = strs[i];
                bool b = false;
                if (bDoubel != null && i < bDoubel.Length) b = bDoubel[i];

                double dTemp = 0;
                // A column flagged in bDoubel whose text parses as a double under the current
                // culture is stored as a number. All other text goes through the string setter of
                // the scratch cell.
                if (b && double.TryParse(strValue, out dTemp))
                {
                    _ctData = GetCellValue(dTemp);
                }
                else
                {
                    _ctData = GetCellValue(strValue);
                }
                // The value and type are read from _ctData straight after the scratch cell was
                // set, before the next GetCellValue call can overwrite them.
                AddCell(sw, nRowID - 1, i, _ctData.v, _ctData.t, nStyle);
            }
            AddRowTail(sw);
        }
        /// <summary>
        /// 添加一行
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="nRowID"></param>
        /// <param name="nTotalCol"></param>
        /// <param name="strs">行数据: 列表[单元格数据]</param>
        /// <param name="nStyles">单元格风格数组,不足补充0,多于忽略.</param>
        /// <param name="bDoubel"></param>
        public void AddRow(StreamWriter sw, int nRowID, int nTotalCol, string[] strs, UInt32[] nStyles, bool[] bDoubel = null)
        {
            AddRowHead(sw, nRowID - 1);
            for (int i = 0; i < nTotalCol; ++i)
            {
                string strValue = "";
                if (i < strs.Length) strValue = strs[i];
                uint nStyle = 0;
                // If the styles array is shorter than nTotalCol, the remaining cells get style 0,
                // the first entry of the workbook's cell formats.
                if (i < nStyles.Length) nStyle = nStyles[i];
                bool b = false;
                if (bDoubel != null && i < bDoubel.Length) b = bDoubel[i];

                double dTemp = 0;
                if (b && double.TryParse(strValue, out dTemp))
                {
                    _ctData = GetCellValue(dTemp);
                }
                else
                {
                    _ctData = GetCellValue(strValue);
                }
                AddCell(sw, nRowID - 1, i, _ctData.v, _ctData.t, nStyle);
            }
            AddRowTail(sw);
        }

        #endregion

        #region 绘制图表
        public class ChartParam
        {
            ISheet _sheet = null;

            public ISheet sheet
            {
                get { return _sheet; }
                set { _sheet = value; }
            }
            ISheet _sheetData = null;

            /// <summary>
            /// Names the sheet that the series ranges are read from. If it is left unset it falls
            /// back to the sheet the chart is drawn on, so data and chart can sit on different
            /// sheets.
            /// </summary>
            public ISheet SheetData
            {
                get
                {
                    if (_sheetData == null)
                    {
                        return _sheet;
                    }
                    return _sheetData;
                }
                set { _sheetData = value; }
            }
            public string Title = string.Empty;

            /// <summary>
            /// Corner cells of the chart, as 0-based columns and rows passed straight to
            /// CreateAnchor.
            /// </summary>
            public int col1;
            public int row1;
            public int col2;
            public int row2;
            public string XAxisName = string.Empty;
            public string YAxisName = string.Empty;
            public string Y2AxisName = string.Empty;
            /// <summary>
            /// Each tuple holds a series title, the first cell of its category range and the first
            /// cell of its value range, with X as the 0-based column and Y as the 0-based row.
            /// DataCount sets how many cells each range holds.
            /// </summary>
            public List<Tuple<string, Point, Point>> listLines = new List<Tuple<string, Point, Point>>();
            public int DataCount;
            /// <summary>
            /// NaN marks these values as unset. dYAxisValue has an effect only when it is negative,
            /// and the Y limits fix the scale of the value axis.
            /// </summary>
            public double dYAxisValue = double.NaN;
            public double dYMaxValue = double.NaN;
            public double dYMinValue = double.NaN;

            public bool Horizontal = true;
            public LegendPosition LineNamePosition = LegendPosition.TopRight;
            /// <summary>
            /// Title sizes are DrawingML sz values in hundredths of a point, so 1800 is 18 pt.
            /// </summary>
            public int ChartTitleSize = 1800;
            public int AxisTitleSize = 1800;
            public bool ShowLineTitle = true;
            public string YAxisFormat = string.Empty;
            public string XAxisFormat = string.Empty;
            public double XAxisScale = double.NaN;
            public bool CrossBetween = false;
            public bool HasYMajorGridlines = false;
            public bool HasXMajorGridlines = false;
            public ChartParam()
            {

            }
        }
        public void CreateChart(ChartParam param)
        {
            // Builds a line chart with both axes created hidden. It edits the chart's XML directly
            // for titles, formats, ticks, crossing and limits, then Plot attaches the data.
            var drawing = param.sheet.CreateDrawingPatriarch();
            var anchor = drawing.CreateAnchor(0, 0, 0, 0,
                        param.col1, param.row1, param.col2, param.row2);

            var chart = drawing.CreateChart(anchor) as XSSFChart;
            var _lineChart = chart.GetCTChart();

            var legend = chart.GetOrCreateLegend();
            legend.Position = param.LineNamePosition;

            var data = chart.ChartDataFactory.CreateLineChartData<double, double>();

            var bottomAxis = chart.ChartAxisFactory.CreateCategoryAxis(AxisPosition.Bottom);
            bottomAxis.IsVisible = false;
            var leftAxis = chart.ChartAxisFactory.CreateValueAxis(AxisPosition.Left);
            leftAxis.Crosses = AxisCrosses.AutoZero;
            leftAxis.IsVisible = false;
            // When a minimum is given, it is set on the axis object here and again on the scaling
            // element further down.
            if (!double.IsNaN(param.dYMinValue))
            {
                leftAxis.Minimum = param.dYMinValue;
            }
            IChartDataSource<double> valuesCategory;
            IChartDataSource<double> valuesSeries;
            foreach (var kp in param.listLines)
            {
                // Horizontal reads each range along a row: a start point of (1, 5) with DataCount
                // 4 covers row 5, columns 1 to 4. Otherwise the range runs down a column, here
                // rows 5 to 8 of column 1.
                if (param.Horizontal)
                {
                    valuesCategory = DataSources.FromNumericCellRange(param.SheetData
                     , new CellRangeAddress(kp.Item2.Y, kp.Item2.Y, kp.Item2.X, kp.Item2.X + param.DataCount - 1));
                    valuesSeries = DataSources.FromNumericCellRange(param.SheetData
                     , new CellRangeAddress(kp.Item3.Y, kp.Item3.Y, kp.Item3.X, kp.Item3.X + param.DataCount - 1));
                    data.AddSeries(valuesCategory, valuesSeries).SetTitle(kp.Item1);
                }
                else
                {
                    valuesCategory = DataSources.FromNumericCellRange(param.SheetData
                     , new CellRangeAddress(kp.Item2.Y, kp.Item2.Y + param.DataCount - 1, kp.Item2.X, kp.Item2.X));
                    valuesSeries = DataSources.FromNumericCellRange(param.SheetData
                     , new CellRangeAddress(kp.Item3.Y, kp.Item3.Y + param.DataCount - 1, kp.Item3.X, kp.Item3.X));
                    data.AddSeries(valuesCategory, valuesSeries).SetTitle(kp.Item1);
                }
            }

            if (!string.IsNullOrWhiteSpace(param.Title))
            {
                List<string> Title = new List<string>();
                Title.Add(param.Title);
                _lineChart.title = AddChartTitle(Title, param.ChartTitleSize, false);
            }
            // Hiding line titles removes the legend element created earlier.
            if (!param.ShowLineTitle)
            {
                _lineChart.legend = null;
            }
            #region X
            if (_lineChart.plotArea != null)
            {
                // The X axis always gets a title; when no name is given, the title is a single
                // space.
                CT_CatAx xAxis = _lineChart.plotArea.catAx[0];
                List<string> Title = new List<string>();
                if (!string.IsNullOrWhiteSpace(param.XAxisName))
                {
                    Title.Add(param.XAxisName);
                }
                else
                {
                    Title.Add(" ");
                }
                xAxis.title = AddChartTitle(Title, param.AxisTitleSize, false);
                if (param.HasXMajorGridlines)
                {
                    xAxis.majorGridlines = new CT_ChartLines();
                }
            }

            if (!string.IsNullOrWhiteSpace(param.XAxisFormat))
            {
                CT_CatAx xAxis = _lineChart.plotArea.catAx[0];
                if (xAxis.numFmt == null)
                {
                    xAxis.numFmt = new NPOI.OpenXmlFormats.Dml.Chart.CT_NumFmt();
                }
                xAxis.numFmt.formatCode = param.XAxisFormat;
                xAxis.numFmt.sourceLinked = false;
            }

            if (!double.IsNaN(param.XAxisScale))
            {
                CT_CatAx xAxis = _lineChart.plotArea.catAx[0];
                if (xAxis.tickLblSkip == null)
                {
                    xAxis.tickLblSkip = new CT_Skip();
                }
                // Tick label and tick mark spacing both take XAxisScale. 0.01 is added before
                // truncating to ushort, so 4.999 becomes 5 rather than 4, and 2.0 stays 2.
                xAxis.tickLblSkip.val = (ushort)(param.XAxisScale + 0.01);
                if (xAxis.tickMarkSkip == null)
                {
                    xAxis.tickMarkSkip = new CT_Skip();
                }
                xAxis.tickMarkSkip.val = (ushort)(param.XAxisScale + 0.01);
            }
            #endregion
            #region Y
            if (!double.IsNaN(param.dYAxisValue))
            {
                // Only a negative value moves the point where the category axis crosses the value
                // axis; zero and positive values leave the automatic crossing. crosses is dropped
                // because the chart schema allows either crosses or crossesAt, not both.
                if (param.dYAxisValue < 0)
                {
                    if (_lineChart.plotArea != null && _lineChart.plotArea.catAx.Count > 0)
                    {
                        CT_CatAx xAxis = _lineChart.plotArea.catAx[0];
                        xAxis.crossesAt = new CT_Double();
                        xAxis.crossesAt.val = param.dYAxisValue;
                        xAxis.crosses = null;
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(param.YAxisFormat))
            {
                if (_lineChart.plotArea.valAx.Count > 0)
                {
                    CT_ValAx yAxis = _lineChart.plotArea.valAx[0];
                    if (yAxis.numFmt == null)
                    {
                        yAxis.numFmt = new NPOI.OpenXmlFormats.Dml.Chart.CT_NumFmt();
                    }
                    yAxis.numFmt.formatCode = param.YAxisFormat;
                    yAxis.numFmt.sourceLinked = false;
                }
            }
            if (!double.IsNaN(param.dYMaxValue) || !double.IsNaN(param.dYMinValue))
            {
                if (_lineChart.plotArea != null && _lineChart.plotArea.valAx.Count > 0)
                {
                    CT_ValAx yAxis = _lineChart.plotArea.valAx[0];
                    if (yAxis.scaling == null)
                    {
                        yAxis.scaling = new CT_Scaling();
                    }
                    // When either limit is given, the scaling element gets min-to-max orientation
                    // plus whichever of max and min is set; the other bound stays automatic.
                    yAxis.scaling.orientation = new CT_Orientation();
                    yAxis.scaling.orientation.val = NPOI.OpenXmlFormats.Dml.Chart.ST_Orientation.minMax;
                    if (!double.IsNaN(param.dYMaxValue))
                    {
                        yAxis.scaling.max = new CT_Double();
                        yAxis.scaling.max.val = param.dYMaxValue;
                    }
                    if (!double.IsNaN(param.dYMinValue))
                    {
                        yAxis.scaling.min = new CT_Double();
                        yAxis.scaling.min.val = param.dYMinValue;
                    }
                }
            }


            if (_lineChart.plotArea != null)
            {
                CT_ValAx yAxis = _lineChart.plotArea.valAx[0];
                List<string> Title = new List<string>();

                if (!string.IsNullOrWhiteSpace(param.YAxisName))
                {
                    Title.Add(param.YAxisName);
                }
                else
                {
                    Title.Add(" ");
                }
                // The Y title is built with the rotation flag, so it reads from bottom to top
                // along the axis.
                yAxis.title = AddChartTitle(Title, param.AxisTitleSize, true);
                // The between value makes the value axis cross between categories instead of on
                // them.
                if (param.CrossBetween)
                {
                    if (yAxis.crossBetween == null)
                    {
                        yAxis.crossBetween = new CT_CrossBetween();
                    }
                    yAxis.crossBetween.val = ST_CrossBetween.between;
                }
                if (param.HasYMajorGridlines)
                {
                    yAxis.majorGridlines = new CT_ChartLines();
                }
            }
            #endregion
            // Plot writes the series into the chart, so the marker settings below can only be
            // applied after it.
            chart.Plot(data, bottomAxis, leftAxis);
            if (param.CrossBetween)
            {
                // In CrossBetween charts, every series marker is set to a circle of size 6.
                foreach (var line in _lineChart.plotArea.lineChart)
                {
                    if (line.ser != null)
                    {
                        foreach (var ser in line.ser)
                        {
                            ser.marker.symbol.val = ST_MarkerStyle.circle;
                            ser.marker.size = new CT_MarkerSize();
                            ser.marker.size.val = 6;
                        }
                    }
                }
            }
        }
        private CT_Title AddChartTitle(List<string> listTitle, int nTitleSize, bool bRotation = false)
        {
            // Builds a rich-text title element with one centred paragraph. Its default run
            // properties are bold, at the given size, in the theme's text colour.
            CT_Title ct_title = new CT_Title();
            ct_title.tx = new CT_Tx();
            ct_title.tx.rich = new CT_TextBody();
            var richText = ct_title.tx.rich;
            richText.bodyPr = new NPOI.OpenXmlFormats.Dml.CT_TextBodyProperties();
            richText.bodyPr.anchorCtr = true;

            richText.bodyPr.anchor = NPOI.OpenXmlFormats.Dml.ST_TextAnchoringType.ctr;
            richText.bodyPr.wrap = NPOI.OpenXmlFormats.Dml.ST_TextWrappingType.square;
            richText.bodyPr.vert = NPOI.OpenXmlFormats.Dml.ST_TextVerticalType.horz;
            richText.bodyPr.vertOverflow = NPOI.OpenXmlFormats.Dml.ST_TextVertOverflowType.ellipsis;

            richText.bodyPr.spcFirstLastPara = false;

            // DrawingML rotation is measured in 60,000ths of a degree, so -5400000 turns the text
            // by -90 degrees.
            if (bRotation)
            {
                richText.bodyPr.rot = -5400000;
            }
            else
            {
                richText.bodyPr.rot = 0;
            }
            richText.lstStyle = new NPOI.OpenXmlFormats.Dml.CT_TextListStyle();
            richText.p = new List<NPOI.OpenXmlFormats.Dml.CT_TextParagraph>();
            richText.p.Add(new NPOI.OpenXmlFormats.Dml.CT_TextParagraph());
            richText.p[0].pPr = new NPOI.OpenXmlFormats.Dml.CT_TextParagraphProperties();
            var paragraphProperties = richText.p[0].pPr;
            paragraphProperties.defTabSz = 914400;

            paragraphProperties.defRPr = new NPOI.OpenXmlFormats.Dml.CT_TextCharacterProperties();
            paragraphProperties.defRPr.lang = "zh-CN";
            paragraphProperties.defRPr.baseline = 0;
            paragraphProperties.defRPr.kern = 1200;
            paragraphProperties.defRPr.strike = NPOI.OpenXmlFormats.Dml.ST_TextStrikeType.noStrike;
            paragraphProperties.defRPr.u = NPOI.OpenXmlFormats.Dml.ST_TextUnderlineType.none;
            paragraphProperties.defRPr.i = false;
            paragraphProperties.defRPr.b = true;
            paragraphProperties.defRPr.sz = nTitleSize;
            paragraphProperties.defRPr.solidFill = new NPOI.OpenXmlFormats.Dml.CT_SolidColorFillProperties();
            paragraphProperties.defRPr.solidFill.schemeClr = new NPOI.OpenXmlFormats.Dml.CT_SchemeColor();
            paragraphProperties.defRPr.solidFill.schemeClr.val = NPOI.OpenXmlFormats.Dml.ST_SchemeColorVal.tx1;
            paragraphProperties.defRPr.latin = new NPOI.OpenXmlFormats.Dml.CT_TextFont();
            // The +mn- typefaces refer to the theme's minor fonts for Latin, East Asian and
            // complex scripts rather than to a fixed font.
            paragraphProperties.defRPr.latin.typeface = "+mn-lt";
            paragraphProperties.defRPr.ea = new NPOI.OpenXmlFormats.Dml.CT_TextFont();
            paragraphProperties.defRPr.ea.typeface = "+mn-ea";
            paragraphProperties.defRPr.cs = new NPOI.OpenXmlFormats.Dml.CT_TextFont();
            paragraphProperties.defRPr.cs.typeface = "+mn-cs";
            // Several title parts are joined in one paragraph, with an underscore run between each
            // pair, so parts A and B display as A_B.
            for (int i = 0; i < listTitle.Count; ++i)
            {
                if (i != 0)
                {
                    NPOI.OpenXmlFormats.Dml.CT_RegularTextRun separatorRun = new NPOI.OpenXmlFormats.Dml.CT_RegularTextRun();
                    separatorRun.t = "_";
                    separatorRun.AddNewRPr();
                    separatorRun.rPr.lang = "en-US";
                    separatorRun.rPr.altLang = "zh_CN";
                    ct_title.tx.rich.p[0].r.Add(separatorRun);
                }

                NPOI.OpenXmlFormats.Dml.CT_RegularTextRun titleRun = new NPOI.OpenXmlFormats.Dml.CT_RegularTextRun();
                titleRun.t = listTitle[i];
                titleRun.AddNewRPr();
                titleRun.rPr.lang = "zh_CN";
                titleRun.rPr.altLang = "en-US";
                richText.p[0].r.Add(titleRun);
            }
            // overlay 0 keeps the title outside the plot area, and the empty layout leaves its
            // placement automatic.
            ct_title.layout = new CT_Layout();
            ct_title.overlay = new NPOI.OpenXmlFormats.Dml.Chart.CT_Boolean();
            ct_title.overlay.val = 0;

            return ct_title;
        }
        #endregion
        #region IExcel in Efficiency

        /// <summary>
        /// 一个KV
        /// </summary>
        /// <param name="sw"></param>
        /// <returns></returns>
        public void AddCell(StreamWriter sw, int nRowIndex, int nColIndex, string value, ST_CellType t, uint nStyle, CT_CellFormula func)
        {
            // Writes one c element attribute by attribute. The t attribute is left out for numeric
            // cells because n is the schema default.
            sw.Write(string.Format("<{0}", "c"));
            string strCellName = new CellReference(nRowIndex, nColIndex).FormatAsString();
            XmlHelper.WriteAttribute(sw, "r", strCellName);
            XmlHelper.WriteAttribute(sw, "s", nStyle, false);
            if (t != ST_CellType.n)
            {
                XmlHelper.WriteAttribute(sw, "t", t.ToString());
            }
            XmlHelper.WriteAttribute(sw, "cm", _ctCell.cm, false);
            XmlHelper.WriteAttribute(sw, "vm", _ctCell.vm, false);
            XmlHelper.WriteAttribute(sw, "ph", _ctCell.ph, false);
            // With no formula, value, inline string or extension list, the element is closed at
            // once as an empty cell.
            if (func == null
                && value == null
                && _ctCell.@is == null
                && _ctCell.extLst == null)
            {
                sw.Write(string.Format("/>"));
                return;
            }
            sw.Write(string.Format(">"));

            // Children are written in the order f, v, is, extLst, which is the order the cell
            // schema requires.
            if (func != null)
            {
                func.Write(sw, "f");
            }
            if (value != null)
            {
                sw.Write(string.Format("<v>{0}</v>", XmlHelper.EncodeXml(value)));
            }
            if (_ctCell.@is != null)
            {
                _ctCell.@is.Write(sw, "is");
            }
            if (_ctCell.extLst != null)
            {
                _ctCell.extLst.Write(sw, "extLst");
            }
            sw.Write(string.Format("</{0}>", "c"));
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="nRowIndex">[0-int.max]</param>
        /// <param name="nColIndex"></param>
        /// <param name="value"></param>
        /// <param name="nStyle"></param>
        /// <returns></returns>
        public void AddCell(StreamWriter sw, int nRowIndex, int nColIndex, string value, ST_CellType t, uint nStyle)
        {
            // Builds the cell XML by string concatenation, without template members or a formula;
            // AddRow calls this overload. A null value writes an empty styled cell with no type.
            // Otherwise t is added only for non-numeric types, and the value is XML-escaped. For
            // example, row 0, column 2, value 5 and style 3 give <c r="C1" s="3"><v>5</v></c>.
            string strCellName = new CellReference(nRowIndex, nColIndex).FormatAsString();
            string str;
            if (value == null)
            {
                str = "<c r=\"" + strCellName + "\" s=\"" + nStyle + "\"/>";
            }
            else if (t != ST_CellType.n)
            {
                str = "<c r=\"" + strCellName + "\" s=\"" + nStyle + "\" t=\"" + t + "\"><v>" + XmlHelper.EncodeXml(value) + "</v></c>";
            }
            else
            {
                str = "<c r=\"" + strCellName + "\" s=\"" + nStyle + "\"><v>" + XmlHelper.EncodeXml(value) + "</v></c>";
            }

            sw.Write(str);
        }
        /// <summary>
        /// Holds the last converted cell for AddRow and is overwritten for each column.
        /// </summary>
        CT_Cell _ctData;
        public CT_Cell GetCellValue(bool value)
        {
            // Every GetCellValue overload stores the value in the single scratch cell from
            // CreateSheet and returns that cell's CT_Cell, whose v and t hold the converted value.
            // If CreateSheet has not run since the last CreateWorkBook, _cell is null and the call
            // throws NullReferenceException.
            _cell.SetCellValue(value);
            return _cell.Cell;
        }
        public CT_Cell GetCellValue(double value)
        {
            _cell.SetCellValue(value);
            return _cell.Cell;
        }
        public CT_Cell GetCellValue(string str)
        {
            _cell.SetCellValue(str);
            return _cell.Cell;
        }
        public CT_Cell GetCellValue(XSSFRichTextString str)
        {
            _cell.SetCellValue(str);
            return _cell.Cell;
        }
        public CT_Cell GetCellValue(IRichTextString str)
        {
            _cell.SetCellValue(str);
            return _cell.Cell;
        }
        public CT_Cell GetCellValue(DateTime value)
        {
            _cell.SetCellValue(value);
            return _cell.Cell;
        }
        /// <summary>
        /// Text that parses as a double under the current culture is stored as a number and
        /// anything else as text, so 12.5 becomes numeric while 12.5 kg stays a string.
        /// </summary>
        public CT_Cell GetConvertCellValue(string str)
        {
            double d;
            if (double.TryParse(str, out d))
            {
                _cell.SetCellValue(d);
            }
            else
            {
                _cell.SetCellValue(str);
            }
            return _cell.Cell;
        }

        /// <summary>
        /// Scratch cell shared by every GetCellValue overload. CreateSheet sets it, and
        /// CreateWorkBook clears it.
        /// </summary>
        XSSFCell _cell;

        #endregion
    }
}
