/*
 * Plots cyclic-voltammetry data as current in mA against voltage in V, with one chart line per
 * cycle segment of each CV step. CVCurve.InitCurve builds the MultiYDemo chart and must run before
 * anything is loaded or drawn. RefreshCurve(file, steps) reads the sequence, voltage, current and
 * step-change-count columns. SplitStepData cuts the CV-step rows into segments wherever the
 * step-change count changes, and each non-empty segment becomes a line keyed by its segment index.
 * The same key indexes the saved X/Y lists used by the clipboard copy and the visibility filter in
 * RefreshCurve(bool, int), while CurveDisplayParam separately holds one curve's display settings.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Curve;
using BTSGraph;
using Common;
using Common.Nda;
using static Common.Nda.Curve;

namespace BTSDALib
{
    /// <summary>
    /// Holds one curve's display settings; within this class only ToString reads any of them.
    /// </summary>
    class CurveDisplayParam
    {
        /// <summary>
        /// the curve that display
        /// </summary>
        public CurverComperItem CurveItem { get; set; }

        /// <summary>
        /// the displayed data type
        /// </summary>
        public Common.Nda.Curve.DataType DataType { get; set; }

        public uint CycleID { get; set; }

        /// <summary>
        /// cycle index
        /// </summary>
        public int CycleIndex { get; set; }

        public uint StepID { get; set; }

        /// <summary>
        /// step index
        /// </summary>
        public int StepIndex { get; set; }

        public StepType.type StepType { get; set; }

        /// <summary>
        /// display curve or not
        /// </summary>
        public bool IsChecked { get; set; } = true;

        /// <summary>
        /// start cycle number
        /// </summary>
        public int StartCycle { get; set; } = 1;

        /// <summary>
        /// end cycle number
        /// </summary>
        public int EndCycle { get; set; } = 1;

        /// <summary>
        /// case barcode
        /// </summary>
        public string Barcode { get; set; } = string.Empty;

        /// <summary>
        /// charging capacity
        /// </summary>
        public string CCap { get; set; } = string.Empty;

        /// <summary>
        /// discharge capacity
        /// </summary>
        public string DCap { get; set; } = string.Empty;

        /// <summary>
        /// charging capacity rate
        /// </summary>
        public string CCapRate { get; set; } = string.Empty;

        /// <summary>
        /// discharge capacity rate
        /// </summary>
        public string DCapRate { get; set; } = string.Empty;

        /// <summary>
        /// Returns the comparison item's Text() for every data type, or an empty string when no
        /// item is set.
        /// </summary>
        public override string ToString()
        {
            if (null == CurveItem)
            {
                return string.Empty;
            }
            if (Common.Nda.Curve.DataType.CyclesCurverCompare == DataType)
            {
                CurverComperItem item = (CurverComperItem)CurveItem;
                return item.Text();
            }
            if (Common.Nda.Curve.DataType.DCap == DataType)
            {
                CurverComperItem item = (CurverComperItem)CurveItem;
                return item.Text();
            }
            else
            {
                CurverComperItem item = (CurverComperItem)CurveItem;
                return item.Text();
            }
        }
    }

    public class CVCurve
    {
        /// <summary>
        /// Chart built by InitCurve; it is null until then, so every member that touches it needs
        /// InitCurve to have run first.
        /// </summary>
        private MultiYDemo _curve = null;
        /// <summary>
        /// _line below is the single Y1 line template for current in mA; every per-segment line is
        /// added from it and removed through it on reload.
        /// </summary>
        private CurverItem _curverItem = new CurverItem();
        private CurverLineItem _line = new CurverLineItem();
        /// <summary>
        /// Last file and step list loaded, compared by reference in RefreshCurve to decide whether
        /// to reload.
        /// </summary>
        Common.Nda.IBTSFile _file = null;
        List<StepParam> _listStep = null;

        /// <summary>
        /// Column requests for the four series that LoadCurveData reads from the file.
        /// </summary>
        CurveLineParam _lineSeq = null;
        CurveLineParam _lineVolt = null;
        CurveLineParam _lineCurr = null;
        CurveLineParam _lineStepChangeCount = null;
        /// <summary>
        /// Chart line per segment, keyed by its index in _listDataSplit; segments with no rows get
        /// no key.
        /// </summary>
        private Dictionary<int, LineItem> _dicAllLine = new Dictionary<int, LineItem>();
        /// <summary>
        /// Voltage (X) and, below, current (Y) rows of each segment under the same keys, kept for
        /// the clipboard copy.
        /// </summary>
        private Dictionary<int, List<double>> _dicAllXData = new Dictionary<int, List<double>>();
        private Dictionary<int, List<double>> _dicAllYData = new Dictionary<int, List<double>>();
        /// <summary>
        /// -1 while all cycles are shown; otherwise the 1-based cycle number chosen in
        /// RefreshCurve(bool, int), whose line key is one less.
        /// </summary>
        int _currSelectCycle = -1;
        List<CurveSplit> _listDataSplit = null;
        /// <summary>
        /// Set for the whole of LoadCurveData; RefreshCurve(bool, int) does nothing while it is
        /// set.
        /// </summary>
        bool _isLoading = false;

        /// <summary>
        /// Y1 line colour, read only by InitCurve, so changing it afterwards does not recolour an
        /// existing chart.
        /// </summary>
        Color _y1Color = Color.Red;
        public Color Y1Color { 
            get { return _y1Color; }
            set { _y1Color = value; }
        }

        public MultiYDemo Curve
        {
            get
            {
                return _curve;
            }
        }

        /// <summary>
        /// items in 1 curve
        /// </summary>
        public int LineCount{
            // Counts only segments that had rows, so it can be smaller than the number of splits.
            get
            {
                return _dicAllLine.Count;
            }
        }

        /// <summary>
        /// Raised from the chart's zoom event with the graph control as sender and empty event
        /// args.
        /// </summary>
        public event EventHandler OnZoomEvent = null;

        /// <summary>
        /// Creates a new chart with a voltage X axis, one visible Y1 line for current in mA in
        /// Y1Color, and Y2 to Y4 hidden; copy requests go to Curve_OnCopyData and zoom changes to
        /// OnZoomEvent. A second call makes a new control, which the host has to add again.
        /// </summary>
        public void InitCurve()
        {
            _curverItem = new CurverItem();
            _curverItem.Text = "CV";
            _curverItem.XType = AxisType.V;
            _curverItem.UnitIndex = Unit.UnitIndex.V;
            _curverItem.IsShow = true;
            _curverItem.Y2Visable = false;
            _curverItem.Y3Visable = false;
            _curverItem.Y4Visable = false;
            _curverItem.BackColor = Color.Transparent;
            _curverItem.LineTypee = LineType.type.LINE;

            _line = new CurverLineItem();
            _line.YAxisType = "Y1";
            _line.ParamType = AxisType.A;
            _line.UnitIndex = Unit.UnitIndex.mA;
            _line.ForeColor = _y1Color;
            _line.IsShow = true;
            _curverItem.YName.Add(_line);

            _curve = new MultiYDemo(_curverItem);
            _curve.IsCheckModule = false;
            _curve.ClickMode = MultiYDemo.enumClickMode.EntityMove;
            _curve.TipMode = MultiYDemo.enumTipMode.NodeMove;
            _curve.BTSGraphControl.IsDrawBorder = false;
            _curve.BTSGraphControl.IsDrawYTitleInScale = true;
            _curve.BTSGraphControl.BackColor = Color.White;
            _curve.BTSGraphControl.GraphPane.IsDrawGrade = true;
            _curve.BTSGraphControl.Dock = DockStyle.Fill;
            _curve.BTSGraphControl.GraphPane.IsXAxisOrder = false;
            _curve.ShowMouseHande = false;
            _curve.EnablePrint = false;
            _curve.OnCopyData += new EventHandler(Curve_OnCopyData);
            _curve.ZoomEvent += new BTSGraphControl.ZoomEventHandler(Curve_ZoomEvent);
        }

        public void CurvorDrawing()
        {
            _curve.BTSGraphControl.AxisChange();
            _curve.BTSGraphControl.ResizeMasterPane();
            _curve.BTSGraphControl.Refresh();
        }

        private void Curve_ZoomEvent(BTSGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            if (null != this.OnZoomEvent)
            {
                this.OnZoomEvent(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Writes a header row, then one tab-separated voltage/current row per point with five
        /// decimals, converted to display units. Key j stands for cycle j+1, so with cycle 3
        /// selected only key 2 is copied. Exceptions are logged, not raised, as in the tool
        /// handlers below.
        /// </summary>
        public void Curve_OnCopyData(object sender, EventArgs e)
        {
            try
            {
                System.Text.StringBuilder str = new System.Text.StringBuilder();
                str.AppendFormat("{0}({1})\t{2}({3})\n", Common.Resource.Resource.volt, "V", Common.Resource.Resource.curr, "mA");

                for (int j = 0; j < Math.Min(_dicAllXData.Count, _dicAllYData.Count); j++)
                {
                    if (-1 != _currSelectCycle)
                    {
                        if (_currSelectCycle != j + 1)
                        {
                            continue;
                        }
                    }
                    List<double> listX = _dicAllXData[j];
                    List<double> listY = _dicAllYData[j];

                    for (int i = 0; i < Math.Min(listX.Count, listY.Count); i++)
                    {
                        str.AppendFormat("{0:f5}\t{1:f5}\n",
                            SystemUnit.ToDisplayValue(listX[i], Unit.UnitIndex.V),
                            SystemUnit.ToDisplayValue(listY[i], Unit.UnitIndex.mA)
                            );
                    }
                }

                Clipboard.SetText(str.ToString());
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        public void OnToolClick(BTSGraphControl.enumChartCursorType t)
        {
            try
            {
                _curve.BTSGraphControl.ChartCursorType = t;
            }
            catch(Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        public void OnToolResetClick(object sender, EventArgs e)
        {
            try
            {
                _curve.MenuClick_UndoAllZoom(sender, e);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        public void OnToolCopyClick()
        {
            try
            {
                _curve.BTSGraphControl.Copy();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        public void OnToolUndoClick()
        {
            try
            {
                _curve.BTSGraphControl.UndoZoom();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        public void OnToolRedoClick()
        {
            try
            {
                _curve.BTSGraphControl.RedoZoom();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// With bDisplyByCycle set, shows only the line keyed nCycle-1 and hides the rest;
        /// otherwise shows all lines and clears the selection. For nCycle 2 only key 1 stays
        /// visible, and an nCycle with no key hides every line.
        /// </summary>
        public void RefreshCurve(bool bDisplyByCycle, int nCycle)
        {
            if (_isLoading)
            {
                return;
            }

            if (bDisplyByCycle)
            {
                foreach (KeyValuePair<int, LineItem> k in _dicAllLine)
                {
                    if (k.Key == nCycle-1)
                    {
                        k.Value.IsVisible = true;
                    }
                    else
                    {
                        k.Value.IsVisible = false;
                    }
                }

                _currSelectCycle = nCycle;
            }
            else
            {
                foreach (KeyValuePair<int, LineItem> k in _dicAllLine)
                {
                    k.Value.IsVisible = true;
                }

                _currSelectCycle = -1;
            }

            CurvorDrawing();
        }

        /// <summary>
        /// Reloads only when the file or step list is a different object; passing the same list
        /// after changing its contents reloads nothing.
        /// </summary>
        public void RefreshCurve(Common.Nda.IBTSFile file, List<StepParam> listStep)
        {
            if (_file != file || _listStep != listStep)
            {
                _file = file;
                _listStep = listStep;

                LoadCurveData();
            }
        }

        /// <summary>
        /// Reads the four columns for records 1 through the file's data count, splits them into CV
        /// segments, then replaces every previous line with one line per non-empty segment. The mA
        /// scale is passed to each line and the V scale becomes the chart's UnitMag, followed by
        /// autoscale, arrow cursor and a redraw.
        /// </summary>
        private void LoadCurveData()
        {
            _isLoading = true;

            List<CurveDatas> listCurveDatas = new List<CurveDatas>();

            // 参数类型
            _lineSeq = new CurveLineParam();
            _lineSeq.AxisType = AxisType.SeqID;
            listCurveDatas.Add(new CurveDatas(_lineSeq));

            _lineVolt = new CurveLineParam();
            _lineVolt.AxisType = AxisType.V;
            listCurveDatas.Add(new CurveDatas(_lineVolt));

            _lineCurr = new CurveLineParam();
            _lineCurr.AxisType = AxisType.A;
            listCurveDatas.Add(new CurveDatas(_lineCurr));

            _lineStepChangeCount = new CurveLineParam();
            _lineStepChangeCount.AxisType = AxisType.StepChangeCnt;
            listCurveDatas.Add(new CurveDatas(_lineStepChangeCount));

            _file.GetCurveDetailDataEx(listCurveDatas, 1, _file.DataCount(0, 0), 0);

            // A fresh list on each load, so SplitStepData's early return for a non-empty list does
            // not block reloading.
            _listDataSplit = new List<CurveSplit>();
            SplitStepData(_listStep, listCurveDatas, _listDataSplit);

            CurveDatas voltData = CurveDatas.LookForLineData(listCurveDatas, AxisType.V,
                0, AuxDataType.type.Main, false, "");

            CurveDatas currData = CurveDatas.LookForLineData(listCurveDatas, AxisType.A,
                0, AuxDataType.type.Main, false, "");

            // Old lines and their saved data are cleared before new ones are added, so keys from a
            // previous file never linger.
            _curve.RemoveCurver(_line, "");
            _dicAllLine.Clear();
            _dicAllXData.Clear();
            _dicAllYData.Clear();
            double mmm = Common.Nda.Curve.GetRateScale("",_line.UnitIndex, AuxDataType.type.Main);

            for (int i = 0; i < _listDataSplit.Count; i++)
            {
                CurveSplit d = _listDataSplit[i];

                if (d.DataCount > 0)
                {
                    // A segment covers rows FirstPos through FirstPos + DataCount - 1; for
                    // FirstPos 9 and DataCount 3 that is rows 9, 10 and 11.
                    List<double> subVolt = voltData.ListData.GetRange(d.FirstPos, d.DataCount);
                    List<double> subCurr = currData.ListData.GetRange(d.FirstPos, d.DataCount);

                    LineItem line = _curve.AddLineItem(_line, subVolt, subCurr,
                        mmm, i.ToString(), -1, double.MinValue);
                    _dicAllLine[i] = line;

                    _dicAllXData[i] = subVolt;
                    _dicAllYData[i] = subCurr;
                }
            }

            _curve.UnitMag = Common.Nda.Curve.GetRateScale("", _curverItem.UnitIndex, AuxDataType.type.Main);
            _curve.ResetScale(true, 1);
            _curve.BTSGraphControl.ChartCursorType = BTSGraphControl.enumChartCursorType.NONE;

            CurvorDrawing();

            _isLoading = false;
        }

        /// <summary>
        /// Walks the rows of each CV step and starts a new CurveSplit whenever the step-change
        /// count changes or the step's last SeqID is passed; other step types are skipped. A new
        /// split is opened only when the current one has rows, so an empty split is reused.
        /// Example: StartSeqID 10, EndSeqID 15, rows 9 to 14 with counts 0,0,0,1,1,1 give FirstPos
        /// 9 count 3 and FirstPos 12 count 3, then an empty split at row 15 once SeqID 16 is
        /// reached.
        /// </summary>
        private void SplitStepData(List<StepParam> listStep, List<CurveDatas> listCurveData, List<CurveSplit> listStepDataSplit)
        {
            if (listStep.Count <= 0 )
            {
                return;
            }

            // Only fills an empty list; a list that already holds splits is left unchanged.
            if (listStepDataSplit.Count > 0)
            {
                return;
            }

            CurveDatas seqData = CurveDatas.LookForLineData(listCurveData, AxisType.SeqID,
                0, AuxDataType.type.Main, false, "");

            CurveDatas cycleData = CurveDatas.LookForLineData(listCurveData, AxisType.StepChangeCnt,
                0, AuxDataType.type.Main, false, "");

            // With no SeqID or StepChangeCnt column nothing is split, and no lines get drawn.
            if (null == seqData || null == cycleData)
            {
                return;
            }

            int cnt = Math.Min(seqData.ListData.Count, cycleData.ListData.Count);
            // The first split is added up front, so the list is not empty past this point even
            // when no CV step exists.
            CurveSplit curSplit = new CurveSplit();
            listStepDataSplit.Add(curSplit);

            foreach (StepParam s in listStep)
            {
                if (StepType.type.CV == s.StepTypee)
                {
                    // The loaded lists start at record 1, so record StartSeqID is row StartSeqID - 1.
                    curSplit.FirstPos = (int)s.StartSeqID - 1;
                    int cycle = -1;

                    for (int i = curSplit.FirstPos; i < cnt; i++)
                    {
                        // Passing the step's last SeqID ends this step; the next CV step
                        // overwrites the opened split's FirstPos with its own start row.
                        if (seqData.ListData[i] > s.EndSeqID)
                        {
                            if (curSplit.DataCount > 0)
                            {
                                curSplit = new CurveSplit();
                                listStepDataSplit.Add(curSplit);
                            }

                            curSplit.FirstPos = i;

                            break;
                        }

                        // cycle is -1 only on the first row of a step, so a step's first row is
                        // never treated as a cycle change. The row that starts a new segment is
                        // counted in it.
                        if (-1 != cycle && cycle != cycleData.ListData[i])
                        {
                            if (curSplit.DataCount > 0)
                            {
                                curSplit = new CurveSplit();
                                listStepDataSplit.Add(curSplit);
                            }

                            curSplit.FirstPos = i;
                        }
                        {
                            // Every row of the step is counted here, including one that just
                            // opened a new segment, and stamps the split with the step's type,
                            // capacity, index and cycle ID.
                            curSplit.DataCount++;
                            curSplit.StepType = s.StepTypee;
                            curSplit.LastStepCap = s.LastStepCap;
                            curSplit.StepIndex = s.StepIndex;
                            curSplit.CycleID = s.CycleID;
                        }
                        // Kept to compare with the next row's count.
                        cycle = (int)cycleData.ListData[i];
                    }

                }

            }
        }
    }
}
