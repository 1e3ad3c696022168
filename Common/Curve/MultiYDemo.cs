using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BTSGraph;
using Common;

namespace Curve
{
    /// <summary>
    /// A chart of several Y lines against one X quantity. Lines go to the Y axis their YAxisType
    /// names (Y1 and Y3 left, Y2 and Y4 right); a line with another name shares the axis of its unit,
    /// or gets the next free axis. Points are kept in base units; each axis shows value / UnitMag.
    /// The mouse shows the values under it (TipMode) and a click picks the point whose X is sent to
    /// CurverPointToRelevancyEvent (ClickMode).
    /// </summary>
    public class MultiYDemo : BTSGraphDemo
    {
        public enum enumTipMode
        {
            /// <summary>Tip with the value of the nearest point.</summary>
            SystemDefault,
            SINGLE_CURSOR,
            NodeMove,
            /// <summary>Tip with the values of every line at the mouse X.</summary>
            ALL_TIP,
            /// <summary>No tip.</summary>
            None,
            NONE,
            Off,
            TIPNull,
            cs_none
        }

        public enum enumClickMode
        {
            /// <summary>A click picks the nearest point and reports its X.</summary>
            NullClick,
            SelectablePoint,
            cm_Select,
            EntityMove,
            BOTH,
            BUBBLING,
            /// <summary>Clicks do nothing.</summary>
            Off,
            ClickNull,
            HIDE
        }

        public delegate void CurverPointToRelevancyHnadle(string xName, double dXValue);

        /// <summary>Raised when the user picks a point: the X axis title and the point's X value.</summary>
        public event CurverPointToRelevancyHnadle CurverPointToRelevancyEvent;

        public event BTSGraphControl.ZoomEventHandler ZoomEvent;

        /// <summary>Raised by the "copy data" menu item; the owner copies the data it drew.</summary>
        public event EventHandler OnCopyData;

        private static readonly string[] _slotNames = { YAxisType.Y1, YAxisType.Y2, YAxisType.Y3, YAxisType.Y4 };

        private readonly string _title;
        private readonly ToolTip _toolTip = new ToolTip();
        private string _lastTip;
        private ZedGraph.LineObj _marker;

        public MultiYDemo(CurverItem curverItem, string title = "", bool isCheckModule = false)
        {
            CurverItemm = curverItem;
            _title = title;
            IsCheckModule = isCheckModule;
            XUnitIndex = curverItem.UnitIndex;

            ZedGraph.GraphPane pane = GraphPane;
            pane.Chart.Fill = new ZedGraph.Fill(Color.White);
            pane.Legend.IsVisible = false;
            pane.Title.IsVisible = false;
            pane.Y2Axis.IsVisible = false;
            GraphPane.XAxis.Formatter = FormatX;
            UpdateTitles();

            BTSGraphControl.ZoomEvent += (sender, oldState, newState) => ZoomEvent?.Invoke(sender, oldState, newState);
            BTSGraphControl.MouseMove += Graph_MouseMove;
            BTSGraphControl.MouseClick += Graph_MouseClick;
            BTSGraphControl.ContextMenuBuilder += Graph_ContextMenuBuilder;
        }

        public BTSGraph.GraphPane GraphPane
        {
            get { return BTSGraphControl.GraphPane; }
        }

        /// <summary>The chart settings the chart was made from.</summary>
        public CurverItem CurverItemm { get; }

        /// <summary>The unit of the X values (clock units show as h:mm:ss of milliseconds).</summary>
        public Unit.UnitIndex XUnitIndex { get; set; }

        /// <summary>The unit factor of the X axis.</summary>
        public double UnitMag
        {
            get { return GraphPane.XAxis.Scale.UnitMag; }
            set { GraphPane.XAxis.Scale.UnitMag = value; }
        }

        /// <summary>Empty space above and below the Y data, in percent of its span.</summary>
        public double ScaleCount { get; set; } = 10;

        public enumTipMode TipMode { get; set; } = enumTipMode.SystemDefault;

        public enumClickMode ClickMode { get; set; } = enumClickMode.NullClick;

        /// <summary>Whether clicking a legend entry shows or hides its line.</summary>
        public bool IsCheckModule { get; set; }

        /// <summary>Whether the chart title and the legend are shown.</summary>
        public bool IsShowLabelTitle
        {
            get { return GraphPane.Legend.IsVisible; }
            set
            {
                GraphPane.Legend.IsVisible = value;
                GraphPane.Title.IsVisible = value && CurverItemm.TitleVisable;
            }
        }

        /// <summary>Whether the cursor becomes a hand over a point that a click would pick.</summary>
        public bool ShowMouseHande { get; set; } = true;

        /// <summary>Whether the context menu offers printing.</summary>
        public bool EnablePrint { get; set; } = true;

        /// <summary>
        /// Adds one line drawn from several segments (e.g. one per step) that are not joined.
        /// </summary>
        /// <param name="unitMag">unit factor of the line's Y axis</param>
        /// <param name="tag">tells lines of the same CurverLineItem apart (RemoveCurver)</param>
        /// <param name="lineWidth">line width, or -1 for the default</param>
        /// <param name="yRange">channel range of the Y quantity in base units (decimals of the shown values), or double.MinValue</param>
        public Common.LineItem AddLineItem(CurverLineItem yItem, List<List<double>> listX, List<List<double>> listY,
            Color backColor, double unitMag, string tag, double lineWidth, double yRange)
        {
            Common.LineItem line = NewLine(yItem.YAxisType, yItem.YLabel, (int)yItem.UnitIndex, backColor, yItem.ForeColor, tag, lineWidth);
            line.CurverLine = yItem;
            line.YRange = yRange;
            int segments = Math.Min(listX.Count, listY.Count);
            for (int i = 0; i < segments; i++)
            {
                if (i > 0)
                {
                    line.AddPoint(ZedGraph.PointPair.Missing, ZedGraph.PointPair.Missing);
                }
                int count = Math.Min(listX[i].Count, listY[i].Count);
                for (int j = 0; j < count; j++)
                {
                    line.AddPoint(listX[i][j], listY[i][j]);
                }
                line.AllPointX.AddRange(listX[i].Take(count));
                line.AllPointY.AddRange(listY[i].Take(count));
            }
            line.IsDrawAllPoints = segments <= 1;
            PlaceLine(line, unitMag, yItem.YTextWithUnit());
            return line;
        }

        /// <summary>Adds one line from one list of points.</summary>
        public Common.LineItem AddLineItem(CurverLineItem yItem, List<double> listX, List<double> listY,
            Color backColor, double unitMag, string tag = "", double lineWidth = -1, double yRange = double.MinValue)
        {
            return AddLineItem(yItem, new List<List<double>> { listX }, new List<List<double>> { listY },
                backColor, unitMag, tag, lineWidth, yRange);
        }

        /// <summary>Adds one line, with the chart's symbol colour.</summary>
        public Common.LineItem AddLineItem(CurverLineItem yItem, List<double> listX, List<double> listY,
            double unitMag, string tag, double lineWidth, double yRange)
        {
            return AddLineItem(yItem, listX, listY, CurverItemm.BackColor, unitMag, tag, lineWidth, yRange);
        }

        /// <summary>Adds one line by axis name and label (unit factor 1).</summary>
        public Common.LineItem AddLineItem(string yAxisType, string label, List<double> listX, List<double> listY,
            Color backColor, Color foreColor, string tag, double lineWidth)
        {
            Common.LineItem line = NewLine(yAxisType, label, 0, backColor, foreColor, tag, lineWidth);
            int count = Math.Min(listX.Count, listY.Count);
            for (int j = 0; j < count; j++)
            {
                line.AddPoint(listX[j], listY[j]);
            }
            line.AllPointX.AddRange(listX.Take(count));
            line.AllPointY.AddRange(listY.Take(count));
            line.IsDrawAllPoints = true;
            PlaceLine(line, 1, label);
            return line;
        }

        /// <summary>
        /// Removes the lines drawn for yItem; with a non-empty tag only the line added with that tag.
        /// </summary>
        public void RemoveCurver(CurverLineItem yItem, string tag)
        {
            ZedGraph.GraphPane pane = GraphPane;
            pane.CurveList.RemoveAll(c =>
            {
                Common.LineItem line = c as Common.LineItem;
                return line != null && IsLineOf(line, yItem)
                    && (string.IsNullOrEmpty(tag) || Equals(line.Tag, tag));
            });
        }

        /// <summary>Whether a line was drawn for yItem (or, added by name, has its axis and label).</summary>
        private static bool IsLineOf(Common.LineItem line, CurverLineItem yItem)
        {
            if (line.CurverLine != null)
            {
                return line.CurverLine == yItem;
            }
            return line.YAxisType == yItem.YAxisType && line.Label.Text == yItem.YLabel;
        }

        /// <summary>The lines on the given Y axis with the given label.</summary>
        public List<BTSGraph.CurveItem> LookForCurver(string yAxisType, string yLabel)
        {
            return GraphPane.CurveList.OfType<Common.LineItem>()
                .Where(l => l.YAxisType == yAxisType && l.Label.Text == yLabel)
                .Cast<BTSGraph.CurveItem>().ToList();
        }

        /// <summary>The scale of the named Y axis, or null when no such axis is drawn.</summary>
        public Common.Scale GetYScale(string yAxisType)
        {
            BTSGraph.Axis axis = FindAxis(yAxisType, -1, false);
            return axis == null ? null : axis.Scale;
        }

        /// <summary>Colours the named Y axis and its lines.</summary>
        public void ResetYForeColor(string yAxisType, Color color)
        {
            BTSGraph.Axis axis = FindAxis(yAxisType, -1, false);
            if (axis != null)
            {
                SetAxisColor(axis.ZedAxis, color);
            }
            foreach (Common.LineItem line in GraphPane.CurveList.OfType<Common.LineItem>().Where(l => l.YAxisType == yAxisType))
            {
                line.Color = color;
                line.Symbol.Border.Color = color;
            }
            BTSGraphControl.Invalidate();
        }

        /// <summary>Rescales with both axes automatic (zoom history is dropped).</summary>
        public void ResetScale(bool bResetAll, double YAllMargin)
        {
            ResetScale(bResetAll, bResetAll, -1, YAllMargin);
        }

        /// <summary>
        /// Fits the X and/or Y axes to the data again and forgets the zoom history. A margin above 0
        /// is the smallest span (in base units) the X or every Y axis gets, so a flat line still
        /// shows on a readable scale.
        /// </summary>
        public void ResetScale(bool bResetX = true, bool bResetY = true, double XAllMargin = -1, double YAllMargin = -1)
        {
            ZedGraph.GraphPane pane = GraphPane;
            BTSGraphControl.ClearZoomHistory();
            List<ZedGraph.Axis> yAxes = pane.YAxisList.Cast<ZedGraph.Axis>().Concat(pane.Y2AxisList).ToList();
            if (bResetX)
            {
                pane.XAxis.Scale.MinAuto = true;
                pane.XAxis.Scale.MaxAuto = true;
            }
            if (bResetY)
            {
                foreach (ZedGraph.Axis axis in yAxes)
                {
                    axis.Scale.MinAuto = true;
                    axis.Scale.MaxAuto = true;
                    axis.Scale.MinGrace = ScaleCount / 100;
                    axis.Scale.MaxGrace = ScaleCount / 100;
                }
            }
            UpdateAxisVisibility();
            pane.AxisChange();

            bool widened = bResetX && WidenToSpan(pane.XAxis, XAllMargin);
            if (bResetY)
            {
                foreach (ZedGraph.Axis axis in yAxes)
                {
                    widened |= WidenToSpan(axis, YAllMargin);
                }
            }
            if (widened)
            {
                pane.AxisChange();
            }
            BTSGraphControl.Invalidate();
        }

        /// <summary>Marks the point at X = dXValue (from the grid) on the chart.</summary>
        public void RelevancyToCurverPos(double dXValue)
        {
            ShowMarker(dXValue);
            BTSGraphControl.Invalidate();
        }

        /// <summary>Undoes every zoom and pan.</summary>
        public void MenuClick_UndoAllZoom(object sender, EventArgs e)
        {
            BTSGraphControl.ZoomOutAll(GraphPane);
        }

        /// <summary>Writes the titles again in the current language.</summary>
        public void RefreshLanguage()
        {
            UpdateTitles();
            BTSGraphControl.Invalidate();
        }

        private Common.LineItem NewLine(string yAxisType, string label, int unitIndex, Color backColor, Color foreColor,
            string tag, double lineWidth)
        {
            Common.LineItem line = new Common.LineItem(label);
            line.YAxisType = yAxisType;
            line.UnitIndex = unitIndex;
            line.Tag = tag;
            line.Color = foreColor;
            line.Symbol.Border.Color = foreColor;
            line.Symbol.Fill = new ZedGraph.Fill(backColor);
            line.Symbol.Size = 4;
            if (lineWidth > 0)
            {
                line.Line.Width = (float)lineWidth;
            }
            switch (CurverItemm.LineTypee)
            {
                case LineType.type.Dot:
                    line.Line.IsVisible = false;
                    line.Symbol.Type = ZedGraph.SymbolType.Circle;
                    break;
                case LineType.type.LineDot:
                    line.Symbol.Type = ZedGraph.SymbolType.Circle;
                    break;
                case LineType.type.BOLD:
                    line.Line.Width = Math.Max(line.Line.Width, 2);
                    line.Symbol.Type = ZedGraph.SymbolType.None;
                    break;
                default:
                    line.Symbol.Type = ZedGraph.SymbolType.None;
                    break;
            }
            return line;
        }

        /// <summary>Puts the line on its Y axis and gives the axis the line's unit factor and title.</summary>
        private void PlaceLine(Common.LineItem line, double unitMag, string axisTitle)
        {
            ZedGraph.GraphPane pane = GraphPane;
            BTSGraph.Axis axis = FindAxis(line.YAxisType, line.UnitIndex, true);
            line.IsY2Axis = axis.ZedAxis is ZedGraph.Y2Axis;
            line.YAxisIndex = line.IsY2Axis ? pane.Y2AxisList.IndexOf((ZedGraph.Y2Axis)axis.ZedAxis)
                : pane.YAxisList.IndexOf((ZedGraph.YAxis)axis.ZedAxis);
            axis.Scale.UnitMag = unitMag == 0 ? 1 : unitMag;
            axis.Title.Text = axisTitle;
            axis.Title.UnitIndex = line.UnitIndex;
            SetAxisColor(axis.ZedAxis, line.Color);
            pane.CurveList.Add(line);
            UpdateAxisVisibility();
        }

        /// <summary>
        /// The axis for a YAxisType name: Y1..Y4 are fixed slots; another name uses the axis already
        /// showing unitIndex, else the first axis without lines. Missing axes are made when create is set.
        /// </summary>
        private BTSGraph.Axis FindAxis(string yAxisType, int unitIndex, bool create)
        {
            int slot = Array.FindIndex(_slotNames, s => string.Equals(s, yAxisType, StringComparison.OrdinalIgnoreCase));
            if (slot < 0)
            {
                Common.LineItem same = GraphPane.CurveList.OfType<Common.LineItem>().FirstOrDefault(l => l.YAxisType == yAxisType);
                if (same != null)
                {
                    return same.GetYAxis(GraphPane);
                }
                if (!create)
                {
                    return null;
                }
                List<Common.LineItem> lines = GraphPane.CurveList.OfType<Common.LineItem>().ToList();
                Common.LineItem sameUnit = lines.FirstOrDefault(l => l.UnitIndex == unitIndex);
                if (sameUnit != null)
                {
                    return sameUnit.GetYAxis(GraphPane);
                }
                slot = 0;
                while (lines.Any(l => l.GetYAxis(GraphPane) == SlotAxis(slot, false)))
                {
                    slot++;
                }
            }
            return SlotAxis(slot, create);
        }

        /// <summary>Slot 0, 2, 4.. are the left axes, 1, 3, 5.. the right ones.</summary>
        private BTSGraph.Axis SlotAxis(int slot, bool create)
        {
            ZedGraph.GraphPane pane = GraphPane;
            int index = slot / 2;
            bool right = slot % 2 == 1;
            int count = right ? pane.Y2AxisList.Count : pane.YAxisList.Count;
            if (index >= count && !create)
            {
                return null;
            }
            while (index >= (right ? pane.Y2AxisList.Count : pane.YAxisList.Count))
            {
                int added = right ? pane.AddY2Axis(string.Empty) : pane.AddYAxis(string.Empty);
                ZedGraph.Axis axis = right ? (ZedGraph.Axis)pane.Y2AxisList[added] : pane.YAxisList[added];
                axis.MajorTic.IsOpposite = false;
                axis.MinorTic.IsOpposite = false;
                axis.MajorGrid.IsVisible = false;
            }
            return BTSGraph.Axis.From(right ? (ZedGraph.Axis)pane.Y2AxisList[index] : pane.YAxisList[index]);
        }

        /// <summary>Shows the axes that have lines (Y2..Y4 only if the settings allow), and Y1 always.</summary>
        private void UpdateAxisVisibility()
        {
            ZedGraph.GraphPane pane = GraphPane;
            List<ZedGraph.Axis> used = pane.CurveList.Select(c => c.GetYAxis(pane)).ToList();
            for (int slot = 1; slot < 2 * Math.Max(pane.YAxisList.Count, pane.Y2AxisList.Count); slot++)
            {
                BTSGraph.Axis axis = SlotAxis(slot, false);
                if (axis == null)
                {
                    continue;
                }
                bool allowed = slot == 1 ? CurverItemm.Y2Visable
                    : slot == 2 ? CurverItemm.Y3Visable
                    : slot == 3 ? CurverItemm.Y4Visable : true;
                axis.ZedAxis.IsVisible = allowed && used.Contains(axis.ZedAxis);
            }
        }

        private static void SetAxisColor(ZedGraph.Axis axis, Color color)
        {
            axis.Color = color;
            axis.Title.FontSpec.FontColor = color;
            axis.Scale.FontSpec.FontColor = color;
            axis.MajorTic.Color = color;
            axis.MinorTic.Color = color;
        }

        private static bool WidenToSpan(ZedGraph.Axis axis, double span)
        {
            if (span <= 0 || axis.Scale.Max - axis.Scale.Min >= span)
            {
                return false;
            }
            double mid = (axis.Scale.Max + axis.Scale.Min) / 2;
            axis.Scale.Min = mid - span / 2;
            axis.Scale.Max = mid + span / 2;
            return true;
        }

        private void UpdateTitles()
        {
            ZedGraph.GraphPane pane = GraphPane;
            pane.Title.Text = string.IsNullOrEmpty(_title) ? CurverItemm.Text : _title;
            string unit = Unit.GetUnit(XUnitIndex);
            pane.XAxis.Title.Text = string.IsNullOrWhiteSpace(unit) || IsClockUnit(XUnitIndex) || XUnitIndex == Unit.UnitIndex.None
                ? CurverItemm.XName : CurverItemm.XName + "(" + unit + ")";
            foreach (CurverLineItem yItem in CurverItemm.YName)
            {
                BTSGraph.Axis axis = FindAxis(yItem.YAxisType, (int)yItem.UnitIndex, false);
                if (axis != null)
                {
                    axis.Title.Text = yItem.YTextWithUnit();
                }
                foreach (Common.LineItem line in pane.CurveList.OfType<Common.LineItem>().Where(l => l.CurverLine == yItem))
                {
                    line.Label.Text = yItem.YLabel;
                }
            }
        }

        private static bool IsClockUnit(Unit.UnitIndex u)
        {
            return u == Unit.UnitIndex.HHMMSS || u == Unit.UnitIndex.HHMMSS_2;
        }

        /// <summary>An X value as shown: h:mm:ss for clock units (X in ms), else value / UnitMag.</summary>
        private string FormatX(double value)
        {
            if (IsClockUnit(XUnitIndex))
            {
                TimeSpan t = TimeSpan.FromMilliseconds(value);
                return string.Format("{0}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds);
            }
            return FormatValue(value, UnitMag, XUnitIndex, double.MinValue);
        }

        /// <summary>A value / unitMag with the decimals of its unit (for the given range in base units).</summary>
        private static string FormatValue(double value, double unitMag, Unit.UnitIndex u, double range)
        {
            int decimals = Unit.GetRadio(u, range == double.MinValue ? 1000f : (float)range);
            return (value / (unitMag == 0 ? 1 : unitMag)).ToString("F" + Math.Max(0, Math.Min(decimals, 10)));
        }

        /// <summary>
        /// The point of a line nearest the mouse: by X alone when X is ordered, else by screen distance.
        /// </summary>
        private int NearestPoint(Common.LineItem line, PointF mouse, double mouseX)
        {
            ZedGraph.GraphPane pane = GraphPane;
            ZedGraph.Axis yAxis = line.GetYAxis(GraphPane).ZedAxis;
            int best = -1;
            double bestDist = double.MaxValue;
            for (int i = 0; i < line.Points.Count; i++)
            {
                ZedGraph.PointPair p = line.Points[i];
                if (p.IsMissing)
                {
                    continue;
                }
                double dist;
                if (GraphPane.IsXAxisOrder)
                {
                    dist = Math.Abs(p.X - mouseX);
                }
                else
                {
                    float px = pane.XAxis.Scale.Transform(p.X);
                    float py = yAxis.Scale.Transform(p.Y);
                    dist = (px - mouse.X) * (px - mouse.X) + (py - mouse.Y) * (py - mouse.Y);
                }
                if (dist < bestDist)
                {
                    bestDist = dist;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>The visible line and point nearest the mouse, within 10 pixels; false if none.</summary>
        private bool PickPoint(Point mouse, out Common.LineItem pickedLine, out int pickedIndex)
        {
            ZedGraph.GraphPane pane = GraphPane;
            pickedLine = null;
            pickedIndex = -1;
            double bestDist = 100;
            double x, y;
            pane.ReverseTransform(mouse, out x, out y);
            foreach (Common.LineItem line in pane.CurveList.OfType<Common.LineItem>().Where(l => l.IsVisible))
            {
                int i = NearestPoint(line, mouse, x);
                if (i < 0)
                {
                    continue;
                }
                ZedGraph.PointPair p = line.Points[i];
                float px = pane.XAxis.Scale.Transform(p.X);
                float py = line.GetYAxis(GraphPane).ZedAxis.Scale.Transform(p.Y);
                double dist = (px - mouse.X) * (px - mouse.X) + (py - mouse.Y) * (py - mouse.Y);
                if (dist <= bestDist)
                {
                    bestDist = dist;
                    pickedLine = line;
                    pickedIndex = i;
                }
            }
            return pickedLine != null;
        }

        private string LineValueText(Common.LineItem line, int index)
        {
            ZedGraph.PointPair p = line.Points[index];
            double mag = line.GetYAxis(GraphPane).Scale.UnitMag;
            string unit = Unit.GetUnit((Unit.UnitIndex)line.UnitIndex);
            return line.Label.Text + ": " + FormatValue(p.Y, mag, (Unit.UnitIndex)line.UnitIndex, line.YRange) + " " + unit;
        }

        private void Graph_MouseMove(object sender, MouseEventArgs e)
        {
            ZedGraph.GraphPane pane = GraphPane;
            bool inChart = pane.Chart.Rect.Contains(e.Location);
            bool tips = TipMode == enumTipMode.SystemDefault || TipMode == enumTipMode.SINGLE_CURSOR
                || TipMode == enumTipMode.NodeMove || TipMode == enumTipMode.ALL_TIP;
            string tip = null;
            Common.LineItem line;
            int index;
            if (inChart && tips && TipMode == enumTipMode.ALL_TIP)
            {
                double x, y;
                pane.ReverseTransform(e.Location, out x, out y);
                List<string> rows = new List<string> { pane.XAxis.Title.Text + ": " + FormatX(x) };
                foreach (Common.LineItem item in pane.CurveList.OfType<Common.LineItem>().Where(l => l.IsVisible))
                {
                    int i = NearestPoint(item, e.Location, x);
                    if (i >= 0)
                    {
                        rows.Add(LineValueText(item, i));
                    }
                }
                tip = string.Join(Environment.NewLine, rows);
            }
            else if (inChart && tips && PickPoint(e.Location, out line, out index))
            {
                tip = pane.XAxis.Title.Text + ": " + FormatX(line.Points[index].X) + Environment.NewLine + LineValueText(line, index);
            }

            if (tip != _lastTip)
            {
                _lastTip = tip;
                if (tip == null)
                {
                    _toolTip.Hide(BTSGraphControl);
                }
                else
                {
                    _toolTip.Show(tip, BTSGraphControl, e.X + 12, e.Y + 12);
                }
            }
            if (ShowMouseHande && ClicksPick() && inChart && PickPoint(e.Location, out line, out index))
            {
                BTSGraphControl.Cursor = Cursors.Hand;
            }
        }

        private bool ClicksPick()
        {
            return ClickMode != enumClickMode.Off && ClickMode != enumClickMode.ClickNull && ClickMode != enumClickMode.HIDE;
        }

        private void Graph_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            ZedGraph.GraphPane pane = GraphPane;
            int legendIndex;
            if (IsCheckModule && pane.Legend.IsVisible
                && pane.Legend.FindPoint(e.Location, pane, pane.CalcScaleFactor(), out legendIndex)
                && legendIndex >= 0 && legendIndex < pane.CurveList.Count)
            {
                pane.CurveList[legendIndex].IsVisible = !pane.CurveList[legendIndex].IsVisible;
                BTSGraphControl.Invalidate();
                return;
            }
            Common.LineItem line;
            int index;
            if (ClicksPick() && pane.Chart.Rect.Contains(e.Location) && PickPoint(e.Location, out line, out index))
            {
                double x = line.Points[index].X;
                ShowMarker(x);
                BTSGraphControl.Invalidate();
                CurverPointToRelevancyEvent?.Invoke(pane.XAxis.Title.Text, x);
            }
        }

        /// <summary>A vertical line across the chart at X = x.</summary>
        private void ShowMarker(double x)
        {
            ZedGraph.GraphPane pane = GraphPane;
            if (_marker != null)
            {
                pane.GraphObjList.Remove(_marker);
            }
            _marker = new ZedGraph.LineObj(Color.Gray, x, 0, x, 1);
            _marker.Location.CoordinateFrame = ZedGraph.CoordType.XScaleYChartFraction;
            _marker.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
            _marker.IsClippedToChartRect = true;
            pane.GraphObjList.Add(_marker);
        }

        private void Graph_ContextMenuBuilder(ZedGraph.ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt,
            ZedGraph.ZedGraphControl.ContextMenuObjectState objState)
        {
            for (int i = menuStrip.Items.Count - 1; i >= 0; i--)
            {
                string tag = menuStrip.Items[i].Tag as string;
                if (!EnablePrint && (tag == "print" || tag == "page_setup"))
                {
                    menuStrip.Items.RemoveAt(i);
                }
            }
            if (OnCopyData != null)
            {
                ToolStripMenuItem copyData = new ToolStripMenuItem(Common.Resource.Resource.curveCopy);
                copyData.Click += (s, e) => OnCopyData?.Invoke(this, e);
                menuStrip.Items.Add(copyData);
            }
        }
    }
}
