/*
 * Renders chart controls into 750-by-750 bitmaps, draws a legend of names and colour swatches onto
 * each, and anchors them as pictures in an NPOI XLSX sheet. Every method shares the workbook and
 * sheet given to the constructor. ExportGraph prepares a MultiYDemo control and loads one series.
 * ExportBMP rescales each control and draws it to a bitmap, then InsertBmp writes the legend and
 * places each image over 42 rows by 9 columns. A picture must be registered with the workbook
 * before the sheet can reference it, and LoadImage does that step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Curve;
using Common.Nda;
using static Common.Nda.Curve;
using Common.Resource;
using System.Drawing.Imaging;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;

namespace BTSDALib.Export
{
    //多线图导出到excel
    public class ExportBCOGraph
    {
        public string ReportPath;

        public XSSFSheet sheet;
        public XSSFWorkbook workBook;
        
        /// <summary>
        /// Lists of chart controls and curve items held for callers; InitParameter empties both.
        /// </summary>
        public List<MultiYDemo> lsCurve = new List<MultiYDemo>();

        public List<CurverItem> lscurverItem = new List<CurverItem>();

        public ExportBCOGraph(XSSFWorkbook workBook, XSSFSheet sheet)
        {
            this.sheet = sheet;
            this.workBook = workBook;
        }

        /// <summary>
        /// 添加图片要 先先图片添加到workbook中 然后再添加到sheet中
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public int LoadImage(XSSFWorkbook workbook, Bitmap bitmap)
        {
            // The bytes are registered as JPEG, and the returned index is the value CreatePicture
            // needs to reference the image from a sheet anchor.
            byte[] picByte = Common.BitmapToXXX.BitmapToBytes(bitmap);

            return workbook.AddPicture(picByte, PictureType.JPEG);
        }

        public void InitParameter()
        {
            lscurverItem.Clear();
            lsCurve.Clear();
        }

        /// <summary>
        /// 生成单条线图
        /// </summary>
        /// <param name="CurveX"></param>
        /// <param name="curverItem"></param>
        /// <param name="CurveY"></param>
        /// <param name="curve"></param>
        /// <param name="col"></param>
        public void ExportGraph(List<double> CurveX, CurverItem curverItem, CurveDatas CurveY,  MultiYDemo curve,Color col)
        {
            // The size matches the 750-by-750 bitmap that ExportBMP draws, so the capture covers
            // the whole control. The control is then given a borderless, non-resizable look on a
            // white background before its single series is added.
            int nWidth = 750;
            int nHeight = 750;
            curve.BTSGraphControl.Dock = DockStyle.Fill;
            curve.BTSGraphControl.Width = nWidth;
            curve.BTSGraphControl.Height = nHeight;
            curve.BTSGraphControl.IsDrawBorder = false;
            curve.BTSGraphControl.AllowUserResize = false;
            curve.IsShowLabelTitle = false;
            curve.IsCheckModule = false;
            curve.ClickMode = MultiYDemo.enumClickMode.BOTH;
            curve.TipMode = MultiYDemo.enumTipMode.SINGLE_CURSOR;
            curve.BTSGraphControl.BackColor = Color.White;
            this.UpdateSingleLine(curve, CurveX, CurveY, curverItem, col);
        }

        public void ExportBMP(List<MultiYDemo> curve, Dictionary<string, Color> Tips)
        {
            int nWidth = 750;
            int nHeight = 750;

            List<Tuple<Bitmap, string>> lsBmp = new List<Tuple<Bitmap, string>>();
            foreach (MultiYDemo child in curve)
            {
                // The axis, pane-layout and invalidation calls run before DrawToBitmap, so the
                // capture is taken after the chart has been recomputed.
                child.ResetScale(true, true, -1, 1);
                child.BTSGraphControl.AxisChange();
                child.BTSGraphControl.ResizeMasterPane();
                child.BTSGraphControl.Invalidate();
                Bitmap bmp = new Bitmap(nWidth, nHeight);
                child.BTSGraphControl.DrawToBitmap(bmp, new Rectangle(0, 0, nWidth, nHeight));
                lsBmp.Add(new Tuple<Bitmap, string>(bmp, string.Empty));
            }
            // With no start indices, InsertBmp places images side by side from row 0, column 0.
            InsertBmp(lsBmp, 42, 9, Tips);
        }

        public void ExportBMP(List<MultiYDemo> curve, Dictionary<string, Color> Tips, int nStartRowIndex, int nStartColIndex, bool Ishorizontal)
        {
            int nWidth = 750;
            int nHeight = 750;

            List<Tuple<Bitmap, string>> lsBmp = new List<Tuple<Bitmap, string>>();
            foreach (MultiYDemo child in curve)
            {
                child.ResetScale(true, true, -1, 1);
                child.BTSGraphControl.AxisChange();
                child.BTSGraphControl.ResizeMasterPane();
                child.BTSGraphControl.Invalidate();
                Bitmap bmp = new Bitmap(nWidth, nHeight);
                child.BTSGraphControl.DrawToBitmap(bmp, new Rectangle(0, 0, nWidth, nHeight));
                lsBmp.Add(new Tuple<Bitmap, string>(bmp, string.Empty));
            }
            // Passes the caller's start cell and direction through to InsertBmp.
            InsertBmp(lsBmp, 42, 9, Tips, nStartRowIndex, nStartColIndex, Ishorizontal);
        }


        /// <summary>
        /// 添加BTSGraphControl控件中的数据,解决多线出界的问题
        /// </summary>
        protected void UpdateSingleLine(MultiYDemo curveDemo, List<double> CurveX, CurveDatas CurveY, CurverItem curverItem, Color Forecol)
        {
            // Copies the X values and the Y data into new lists before handing them to the chart.
            // Only the first YName entry supplies the label and parameter type, so a curve item
            // with an empty YName list throws here.
            List<double> XVal = new List<double>();
            XVal.AddRange(CurveX);
            List<double> YVal = new List<double>();
            YVal.AddRange(CurveY.ListData);
            curveDemo.AddLineItem("Y1", curverItem.YName[0].YLabel, XVal, YVal, Color.Black, Forecol, curverItem.YName[0].ParamType.ToString(), -1);
        }

        /// <summary>
        /// 在sheet中添加图表
        /// </summary>
        /// <param name="listBmp"></param>
        /// <param name="nBmpHeight"></param>
        /// <param name="nBmpWidth"></param>
        /// <param name="Tips"></param>
        public void InsertBmp(List<Tuple<Bitmap, string>> listBmp, int nBmpHeight, int nBmpWidth, Dictionary<string, Color> Tips, int nStartRowIndex = 0, int nStartColIndex = 0, bool Ishorizontal = true)
        {
            // The same legend is drawn onto each bitmap before insertion, so the legend becomes
            // part of the picture in the sheet.
            for (int i = 0; i < listBmp.Count; i++)
            {
                Graphics graph = Graphics.FromImage(listBmp[i].Item1);
                float nVal = 0;
                float nValue = 0;
                float curY = 0;
                // The legend column starts 80 pixels from the right edge, so at 750 pixels wide
                // the labels begin at x 670.
                float RightX = listBmp[i].Item1.Width - 80;
                float FontSize = 0;
                // Line spacing, font size and swatch offset shrink in five tiers as the tip count
                // grows. Up to 14 tips get 20-pixel steps, 16-point text and a 39-pixel offset. 20
                // tips fall in the second tier with 17, 13 and 37, so the labels run from y 17
                // down to y 340.
                if (Tips.Count <= 14)
                {
                    nVal = 20;
                    FontSize = 16;
                    nValue = 39;
                }
                else if (Tips.Count > 14 && Tips.Count <= 28)
                {
                    nVal = 17;
                    FontSize = 16 - 3;
                    nValue = 39 - 2;
                }
                else if (Tips.Count > 28 && Tips.Count <= 42)
                {
                    nVal = 14;
                    FontSize = 16 - 6;
                    nValue = 39 - 4;
                }
                else if (Tips.Count > 42 && Tips.Count <= 56)
                {
                    nVal = 11;
                    FontSize = 16 - 9;
                    nValue = 39 - 6;
                }
                else
                {
                    nVal = 8;
                    FontSize = 16 - 11;
                    nValue = 39 - 9;
                }
                // Tips are drawn in dictionary key order. Each label gets a swatch in its colour,
                // 30 wide and FontSize tall, placed 3 pixels lower than the text.
                foreach (string strName in Tips.Keys)
                {
                    string text = strName;
                    Font fnt = new Font("KaiTi", FontSize, FontStyle.Bold);
                    SolidBrush brText = new SolidBrush(Color.Black);
                    curY += nVal;
                    graph.DrawString(text, fnt, brText, RightX, curY);
                    Brush brush = new SolidBrush(Tips[strName]);
                    graph.FillRectangle(brush, RightX + nValue, curY + 3, 30, FontSize);
                }
                // Each image spans nBmpWidth columns and nBmpHeight rows, and the step adds one
                // more, leaving a gap row or column between images. Horizontally with 42 by 9,
                // start row 1 and start column 0, image 2 starts at column 20, row 44 and ends at
                // column 29, row 86.
                if (Ishorizontal == true)
                {
                    //横向添加图片
                    int nRow = (nStartRowIndex * (nBmpHeight + 1)) + 1;
                    int nCol = (i + nStartColIndex) * (nBmpWidth + 1);
                    IDrawing patriarch = sheet.CreateDrawingPatriarch();
                    IClientAnchor anchor = patriarch.CreateAnchor(0, 0, 0, 0, nCol, nRow, nCol + nBmpWidth, nRow + nBmpHeight);
                    patriarch.CreatePicture(anchor, LoadImage(workBook, listBmp[i].Item1));
                }
                else
                {
                    //纵向添加图片
                    int nRow = ((i + nStartRowIndex) * (nBmpHeight + 1)) + 1;
                    int nCol = nStartColIndex * (nBmpWidth + 1);
                    IDrawing patriarch = sheet.CreateDrawingPatriarch();
                    IClientAnchor anchor = patriarch.CreateAnchor(0, 0, 0, 0, nCol, nRow, nCol + nBmpWidth, nRow + nBmpHeight);
                    patriarch.CreatePicture(anchor, LoadImage(workBook, listBmp[i].Item1));
                }
            }
        }
    }
}
