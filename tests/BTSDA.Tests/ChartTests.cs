using System.Collections.Generic;
using System.Linq;
using Common;
using Curve;
using Xunit;

namespace BTSDA.Tests
{
    /// <summary>
    /// The multi-Y chart: lines go to the Y axis of their line setting, and the scales are reset
    /// after a zoom.
    /// </summary>
    public class ChartTests
    {
        private static MultiYDemo NewChart(out CurverLineItem volt, out CurverLineItem curr)
        {
            CurverItem item = new CurverItem();
            volt = new CurverLineItem { YAxisType = YAxisType.Y1, UnitIndex = Unit.UnitIndex.V };
            curr = new CurverLineItem { YAxisType = YAxisType.Y2, UnitIndex = Unit.UnitIndex.mA };
            item.YName.Add(volt);
            item.YName.Add(curr);
            return new MultiYDemo(item, "", false);
        }

        [Fact]
        public void LinesOfTwoUnitsGoToTheirOwnYAxes()
        {
            MultiYDemo chart = NewChart(out CurverLineItem volt, out CurverLineItem curr);
            // As CurveDisplay.DrawSingleLine: one segment per step, then a line from one list.
            chart.AddLineItem(volt, new List<List<double>> { new List<double> { 0, 1 }, new List<double> { 2, 3 } },
                new List<List<double>> { new List<double> { 3.0, 3.1 }, new List<double> { 3.2, 3.3 } },
                chart.CurverItemm.BackColor, 1, "", -1, double.MinValue);
            chart.AddLineItem(curr, new List<double> { 0, 3 }, new List<double> { 0.5, -0.5 },
                chart.CurverItemm.BackColor, 0.001, "", -1, double.MinValue);

            List<LineItem> lines = chart.GraphPane.CurveList.Cast<LineItem>().ToList();
            Assert.Equal(new[] { 3.0, 3.1, 3.2, 3.3 }, lines[0].AllPointY);
            Assert.Equal(3.2, lines[0][3].Y);
            Assert.Same(chart.GraphPane.YAxis, lines[0].GetYAxis(chart.GraphPane));
            Assert.Same(chart.GraphPane.Y2Axis, lines[1].GetYAxis(chart.GraphPane));
            Assert.Equal(0.001, chart.GetYScale(YAxisType.Y2).UnitMag);

            chart.RemoveCurver(volt, string.Empty);
            Assert.Same(lines[1], Assert.Single(chart.GraphPane.CurveList));
        }

        [Fact]
        public void ResetScaleAfterZoomShowsAllDataAndDropsTheZoomHistory()
        {
            MultiYDemo chart = NewChart(out CurverLineItem volt, out CurverLineItem curr);
            chart.AddLineItem(volt, new List<double> { 0, 10 }, new List<double> { 3.0, 4.0 }, chart.CurverItemm.BackColor, 1);
            chart.ResetScale();
            ZedGraph.GraphPane pane = chart.GraphPane;
            pane.ZoomStack.Push(pane, ZedGraph.ZoomState.StateType.Zoom);
            pane.XAxis.Scale.Min = 4;
            pane.XAxis.Scale.Max = 6;

            chart.BTSGraphControl.UndoZoom();
            Assert.True(pane.XAxis.Scale.Min <= 0 && chart.BTSGraphControl.IsZoomedUndo());
            chart.BTSGraphControl.RedoZoom();
            Assert.Equal(4, pane.XAxis.Scale.Min);

            chart.ResetScale(true, true, -1, 2);
            Assert.True(pane.XAxis.Scale.Min <= 0 && pane.XAxis.Scale.Max >= 10);
            // The Y data spans 1 V; the minimum span of 2 widens the axis around it.
            Assert.True(pane.YAxis.Scale.Max - pane.YAxis.Scale.Min >= 2);
            Assert.False(chart.BTSGraphControl.IsZoomed() || chart.BTSGraphControl.IsZoomedUndo());
        }

        [Fact]
        public void QuadraticSmoothKeepsAQuadratic()
        {
            List<double> y = Enumerable.Range(0, 9).Select(i => (double)i * i).ToList();
            List<double> smooth = CurveSmooth.QuadraticSmooth7(y);
            Assert.All(Enumerable.Range(0, 9), i => Assert.Equal(y[i], smooth[i], 9));
        }
    }
}
