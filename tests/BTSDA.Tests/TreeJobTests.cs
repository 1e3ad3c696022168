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
            bool shown = false;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (form != null)
                    {
                        timer.Stop();
                        shown = true;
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
            Assert.True(shown);
        }

        private List<double> Line(AxisType t)
        {
            return Data.ListCurveData.First(c => c.Line.AxisType == t).ListData;
        }

        private string Cycles()
        {
            return string.Join(",", Data.CycleList.Select(c => c.CycleID));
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

        [Fact]
        public void CycleRangeBoxesBarAndWindowLoadOnlyTheChosenCycles()
        {
            CommonCtrl.CycleRange bar = TestFrame.Get<CommonCtrl.CycleRange>(_frame, "panelCycleRange");
            Assert.Equal(3u, bar.Count);
            // From / To and Enter.
            TextBox from = TestFrame.Get<TextBox>(_frame, "txtCycleFrom");
            TestFrame.Get<TextBox>(_frame, "txtCycleTo").Text = "3";
            from.Text = "2";
            Raise(from, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            TestFrame.WaitLoaded(_frame);
            Assert.Equal("2,3", Cycles());
            Assert.Equal(2 * 142, Line(AxisType.Volt).Count);
            // The curve's time goes on from the end of cycle 1.
            Assert.Equal(8280000, Line(AxisType.TestTime)[0]);
            Assert.Equal("C0,S0,S1,S2,S3,C1,S4,S5,S6,S7", Rows());

            // The bar's left arrow moves the span down by one cycle.
            Raise(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, bar.Height / 2, 0));
            TestFrame.WaitLoaded(_frame);
            Assert.Equal("1,2", Cycles());
            Assert.Equal("1", from.Text);

            // A double-click on the bar opens the range window too; Cancel changes nothing.
            WithDialog<BTSDALib.CycleRange>(() => Raise(bar, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, bar.Width / 2, 5, 0)),
                dialog => TestFrame.Get<Button>(dialog, "btnCancel").PerformClick());
            Assert.Equal(1u, bar.Min);
            Assert.Empty(bar.ListRange);

            // btnAdd opens the range window: cycle 1 and, in a row added below it, cycle 3.
            WithDialog<BTSDALib.CycleRange>(() => TestFrame.Get<Button>(_frame, "btnAdd").PerformClick(), dialog =>
            {
                List<CycleRangePanel> rows = TestFrame.Get<List<CycleRangePanel>>(dialog, "_listRangePanel");
                Assert.Equal("1-2", rows[0].From + "-" + rows[0].To);
                rows[0].To = "1";
                TestFrame.Get<Button>(rows[0], "btnAdd").PerformClick();
                rows[1].From = "3";
                rows[1].To = "3";
                TestFrame.Get<Button>(dialog, "btnOK").PerformClick();
            });
            TestFrame.WaitLoaded(_frame);
            Assert.Equal(new[] { new Point(1, 1), new Point(3, 3) }, bar.ListRange);
            Assert.Equal("1,3", Cycles());
            Assert.Equal(2 * 142, Line(AxisType.Volt).Count);
            Assert.Equal(new[] { 0.0, 16560000 }, Line(AxisType.TestTime).Where((t, i) => i % 142 == 0));
        }

        [Fact]
        public void ExpandRangeExpandsAndFoldsTheGivenCycles()
        {
            Click("MenuItemCollapseCycle");
            foreach (var pair in new[] { Tuple.Create("2-3", "btnExpend", 11), Tuple.Create("2", "btnFold", 7) })
            {
                WithDialog<ExpendRange>(() => Click("MenuItemExpendRange"), dialog =>
                {
                    TestFrame.Get<TextBox>(dialog, "txtCycleRange").Text = pair.Item1;
                    TestFrame.Get<Button>(dialog, pair.Item2).PerformClick();
                });
                Assert.Equal(pair.Item3, Data.TreeGridRows.Count);
            }
            Assert.Equal("C0,C1,C2,S8,S9,S10,S11", Rows());
        }

        [Fact]
        public void ExpandingStepsOfCollapsedCyclesKeepsEachStepsLastRecord()
        {
            Click("MenuItemCollapseCycle");
            Click("MenuItemExpandStep");
            string rows = Rows();
            Assert.Equal(39, Data.TreeGridRows.Count);
            // Collapsing the records keeps the first and last record of every step.
            Click("MenuItemCollapseDetail");
            Assert.Equal(rows, Rows());
        }

        [Fact]
        public void ExpandRangeExpandsTheRecordsOfTheLastStep()
        {
            Click("MenuItemExpandStep");
            // Step 4 of cycle 3 is the last step of the test (a rest of 11 records).
            WithDialog<ExpendRange>(() => Click("MenuItemExpendRange"), dialog =>
            {
                TestFrame.Get<TextBox>(dialog, "txtCycleRange").Text = "3";
                TestFrame.Get<RadioButton>(dialog, "rbStep").Checked = true;
                TestFrame.Get<Button>(dialog, "btnUnSelect").PerformClick();
                DataGridView steps = TestFrame.Get<DataGridView>(dialog, "dataGridViewStepType");
                steps.Rows[3].Cells[TestFrame.Get<DataGridViewColumn>(dialog, "colCheck").Index].Value = true;
                TestFrame.Get<Button>(dialog, "btnExpend").PerformClick();
            });
            Assert.Equal(39 + 11 - 2, Data.TreeGridRows.Count);
            Assert.Equal(1 + 11, Rows().Split(',').SkipWhile(r => r != "S11").Count());
        }
    }
}
