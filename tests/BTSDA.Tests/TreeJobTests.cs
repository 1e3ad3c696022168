using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BTSDALib;
using Common;
using Xunit;
using AxisType = Common.Nda.Curve.AxisType;
using DataType = Common.Nda.Curve.DataType;

namespace BTSDA.Tests
{
    /// <summary>
    /// The example test (3 cycles of 4 steps, 426 records) in ChildFrame: its curve, the tree
    /// grid's commands, the cursors between grid and curve, and the cycle range.
    /// </summary>
    public class TreeJobTests : IDisposable
    {
        private readonly ChildFrame _frame = TestFrame.Open(TestFrame.Example());

        public void Dispose()
        {
            _frame.Close();
        }

        private BTSDALib.BTSData Data => _frame.BTSDataa;

        private TreeGridView Grid => TestFrame.Get<TreeGridView>(_frame, "dataGridView1");

        private CurveDisplay Curve => TestFrame.Get<List<CurveDisplay>>(_frame, "_listCurveDisplay")[0];

        private void Click(string item)
        {
            TestFrame.Get<ToolStripItem>(_frame, item).PerformClick();
            Application.DoEvents();
        }

        private static void Raise(Control control, string on, EventArgs e)
        {
            typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
            Application.DoEvents();
        }

        /// <summary>A left mouse event at x on a row of the grid, as the grid gets it.</summary>
        private void OnRow(string on, int row, int x = 100)
        {
            int y = Grid.ColumnHeadersHeight + (row - Grid.FirstRowIndex) * Grid.RowHeight + Grid.RowHeight / 2;
            Raise(Grid, on, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        /// <summary>
        /// Runs click, which shows a modal T, and meanwhile onShown on the shown window (it closes it).
        /// </summary>
        private static void WithDialog<T>(Action click, Action<T> onShown) where T : Form
        {
            Exception error = null;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (form != null)
                    {
                        timer.Stop();
                        try
                        {
                            onShown(form);
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                            form.Close();
                        }
                    }
                };
                timer.Start();
                click();
            }
            if (error != null)
            {
                throw error;
            }
        }

        private List<double> Line(AxisType t)
        {
            return Data.ListCurveData.First(c => c.Line.AxisType == t).ListData;
        }

        private string Rows()
        {
            return string.Join(",", Data.TreeGridRows.Select(r => (r.Type == DataType.Cycle ? "C" : r.Type == DataType.Step ? "S" : "R") + r.Index));
        }

        [Fact]
        public void CurveShowsVoltageAndCurrentOverTheTestTime()
        {
            ZedGraph.GraphPane pane = Curve.Curve.GraphPane;
            Assert.Equal(AxisType.TestTime, Curve.CurveParam.XType);
            List<double> time = Line(AxisType.TestTime);
            // The test time runs on over the steps (3 cycles of 60 + 10 + 58 + 10 minutes); a step's
            // first record is at the end time of the step before.
            Assert.Equal(426, time.Count);
            Assert.Equal(24840000, time.Last());
            Assert.Equal(new[] { 3540000.0, 3600000, 3600000, 3660000 }, time.Skip(59).Take(4));
            // Voltage on Y1, current on Y2, in the order of the curve's lines.
            ZedGraph.Axis[] axes = { pane.YAxis, pane.Y2Axis };
            for (int i = 0; i < 2; i++)
            {
                List<double> values = Line(Curve.CurverItem.YName[i].ParamType);
                ZedGraph.IPointList points = pane.CurveList[i].Points;
                List<ZedGraph.PointPair> drawn = Enumerable.Range(0, points.Count).Select(j => points[j]).Where(p => !p.IsMissing).ToList();
                Assert.Equal(values, drawn.Select(p => p.Y));
                Assert.Equal(time, drawn.Select(p => p.X));
                Assert.True(axes[i].Scale.Min <= values.Min() && axes[i].Scale.Max >= values.Max());
            }
            Assert.Equal(new[] { AxisType.Volt, AxisType.Curr }, Curve.CurverItem.YName.Select(y => y.ParamType).ToArray());
            Assert.True(pane.XAxis.Scale.Min <= 0 && pane.XAxis.Scale.Max >= time.Last());
            // The axes show base values / unit factor: current in mA.
            Assert.Equal(0.001, Curve.Curve.GetYScale(YAxisType.Y2).UnitMag);
        }

        [Fact]
        public void TreeExpandsAndCollapsesByMenuIconAndCollapseUp()
        {
            // The first load shows the cycles with their steps.
            Assert.Equal(15, Data.TreeGridRows.Count);
            var counts = new Dictionary<string, int>
            {
                { "MenuItemExpandStep", 39 }, { "MenuItemExpandDetail", 3 + 12 + 426 }, { "MenuItemCollapseDetail", 39 },
                { "MenuItemCollapseStep", 15 }, { "MenuItemCollapseCycle", 3 }, { "MenuItemExpandCycle", 15 }
            };
            foreach (var pair in counts)
            {
                Click(pair.Key);
                Assert.Equal(pair.Value, Data.TreeGridRows.Count);
                Assert.Equal(pair.Value, Grid.RowCount);
            }
            Click("MenuItemCollapseCycle");
            // The expand icons: cycle 2, its first step (first and last record), the records between.
            OnRow("OnMouseDown", 1, 16);
            OnRow("OnMouseDown", 2, 36);
            Assert.Equal("C0,C1,S4,R143,R203,S5,S6,S7,C2", Rows());
            OnRow("OnMouseDown", 3, 56);
            Assert.Equal(9 + 59, Data.TreeGridRows.Count);
            Assert.Equal("R150", Rows().Split(',')[10]);
            // Collapse up on a record folds the records of its step back.
            OnRow("OnMouseDown", 10);
            Click("MenuItemCollapseUp");
            Assert.Equal("C0,C1,S4,R143,R203,S5,S6,S7,C2", Rows());
            Assert.Equal(3, Grid.CurrentRowIndex);
            // The icon again closes the cycle.
            OnRow("OnMouseDown", 1, 16);
            Assert.Equal("C0,C1,C2", Rows());
        }

        [Fact]
        public void UntickingAColumnInTheHeadMenuHidesIt()
        {
            ContextMenuStrip menu = TestFrame.Get<ContextMenuStrip>(_frame, "contextMenuStripCycle");
            ToolStripMenuItem item = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == Common.Nda.Curve.Text(AxisType.DCap));
            TreeGridColumn col = Grid.Columns.OfType<TreeGridColumn>().Single(c => c.Value == AxisType.DCap);
            Assert.True(item.Checked && col.Visible);
            item.PerformClick();
            Assert.False(col.Visible);
            Assert.DoesNotContain(AxisType.DCap, TestFrame.Get<SysConfigParam>(_frame, "_sysConfig").SysDA.ListCycleDisplay);
            item.PerformClick();
            Assert.True(col.Visible);
            // The records show their step time, which the default settings tick.
            Click("MenuItemExpandDetail");
            OnRow("OnMouseDown", 2);
            Assert.Contains(Grid.Columns.OfType<TreeGridColumn>(), c => c.Value == AxisType.Time && c.Visible);
        }

        [Fact]
        public void HoverOverARowShowsItsTip()
        {
            _frame.Activate();
            Cursor.Position = Grid.PointToScreen(new Point(100, Grid.ColumnHeadersHeight + Grid.RowHeight / 2));
            Point at = Grid.PointToClient(Control.MousePosition);
            Raise(Grid, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, at.X, at.Y, 0));
            ToolTip tip = TestFrame.Get<ToolTip>(_frame, "toolTipTreeHover");
            Control window = TestFrame.Get<Control>(tip, "tooltip_window");
            TestFrame.WaitUntil(() => window.Visible, 3000);
            Assert.Equal(Data.GetToolTipInfo(0), window.Text);
            Assert.StartsWith(Common.Resource.Resource.cycleID + ":1", window.Text);
        }

        [Fact]
        public void GridAndCurveCursorsFollowEachOther()
        {
            Click("MenuItemExpandDetail");
            List<double> time = Line(AxisType.TestTime);
            ZedGraph.GraphPane pane = Curve.Curve.GraphPane;
            // A double-click on record 150 puts the curve's marker on its time.
            int row = Data.TreeGridRows.FindIndex(r => r.Type == DataType.Data && r.Index == 150);
            Grid.SetCurrRow(row);
            OnRow("OnMouseDown", row);
            OnRow("OnMouseDoubleClick", row);
            Assert.Equal(time[149], pane.GraphObjList.OfType<ZedGraph.LineObj>().Single().Location.X);

            // A click on a point of the curve selects the record at its time, opening the tree to it.
            Click("MenuItemCollapseCycle");
            double picked = double.NaN;
            Curve.Curve.CurverPointToRelevancyEvent += (name, x) => picked = x;
            ZedGraph.CurveItem line = pane.CurveList[0];
            ZedGraph.PointPair point = line.Points[300];
            Raise(Curve.Curve.BTSGraphControl, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1,
                (int)Math.Round(pane.XAxis.Scale.Transform(point.X)), (int)Math.Round(pane.YAxis.Scale.Transform(point.Y)), 0));
            Assert.Single(Grid.SelectRows);
            TreeGridRow selected = Data.TreeGridRows[Grid.SelectRows[0]];
            Assert.Equal(DataType.Data, selected.Type);
            Assert.Equal(picked, time[selected.Index - 1]);
            Assert.InRange(picked, point.X - 120000, point.X + 120000);
        }
    }
}
