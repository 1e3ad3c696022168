using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BTSDALib;
using Xunit;

namespace BTSDA.Tests
{
    /// <summary>The copy items of the list menu and of the curve, read back from the clipboard.</summary>
    public class CopyJobTests
    {
        internal static object Call(object obj, string method, params object[] args)
        {
            return obj.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(obj, args);
        }

        private static string[] Copy(ChildFrame frame, string item)
        {
            Clipboard.Clear();
            Call(frame, item, null, EventArgs.Empty);
            return Clipboard.GetText().Split(new[] { "\r\n" }, StringSplitOptions.None);
        }

        /// <summary>A left click on the head of column col, as the grid gets it, which picks the column for the column copy.</summary>
        private static void ClickHead(ChildFrame frame, int col)
        {
            TreeGridView grid = TestFrame.Get<TreeGridView>(frame, "dataGridView1");
            System.Drawing.Rectangle head = grid.GetCellDisplayRectangle(col, -1, false);
            // The pointer first comes to the head, away from the column borders, where the grid
            // shows its resize cursor and takes no click.
            Call(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, head.X + head.Width / 2, head.Y + head.Height / 2, 0));
            foreach (string on in new[] { "OnMouseDown", "OnMouseUp" })
            {
                Call(grid, on, new MouseEventArgs(MouseButtons.Left, 1, head.X + head.Width / 2, head.Y + head.Height / 2, 0));
            }
        }

        [Fact]
        public void CopiesSelectedColumnsAndRowsWithAndWithoutRest()
        {
            ChildFrame frame = TestFrame.Open(TestFrame.Example());
            try
            {
                // Cycle level: the charge capacity column.
                ClickHead(frame, 2);
                Assert.Equal(new[] { "Charge capacity(mAh)\t", "1000.000\t", "1000.000\t", "1000.000\t", "" }, Copy(frame, "MenuItemCopyCol_Click"));

                // Step level, the four steps of cycle 1: without rest the two rest steps are left out.
                Call(frame, "MenuItemExpandStep_Click", null, EventArgs.Empty);
                List<TreeGridRow> tree = frame.BTSDataa.TreeGridRows;
                TestFrame.Get<TreeGridView>(frame, "dataGridView1").SelectRows.AddRange(
                    tree.FindAll(r => r.Type == Common.Nda.Curve.DataType.Step && r.Index < 4).ConvertAll(r => tree.IndexOf(r)));
                string[] rows = Copy(frame, "MenuItemCopyRow_Click");
                Assert.Equal(6, rows.Length);
                Assert.StartsWith("\t2\tRest\t", rows[2]);
                rows = Copy(frame, "MenuItemCopyRowWithRest_Click");
                Assert.Equal(4, rows.Length);
                Assert.StartsWith("\t1\tCC Chg\t", rows[1]);
                Assert.StartsWith("\t3\tCC DChg\t", rows[2]);

                // Record level, voltage by cycle: a block per cycle; 11 records in each of the two
                // rest steps of a cycle go without rest.
                Call(frame, "MenuItemExpandDetail_Click", null, EventArgs.Empty);
                Call(frame, "dataGridView1RowMouseDown", null, new RowMouseDownEventAgrs(4, new System.Drawing.Point(400, 100), MouseButtons.Left));
                TreeGridView grid = TestFrame.Get<TreeGridView>(frame, "dataGridView1");
                ClickHead(frame, grid.Columns.Cast<DataGridViewColumn>().First(c => c.Visible && c.HeaderText.StartsWith("Voltage")).Index);
                string[] withRest = Copy(frame, "MenuItemCopyColByCycle_Click");
                Assert.Equal("Cycle 1\t\tCycle 2\t\tCycle 3\t\t", withRest[0]);
                Assert.Equal("Voltage(V)\t\tVoltage(V)\t\tVoltage(V)\t\t", withRest[1]);
                Assert.Equal("2.9900\t\t2.9800\t\t2.9700\t\t", withRest[2]);
                Assert.Contains("4.1500\t\t4.1500\t\t4.1500\t\t", withRest);
                string[] withoutRest = Copy(frame, "MenuItemCopyColByCycleRest_Click");
                Assert.Equal(withRest.Length - 22, withoutRest.Length);
                Assert.DoesNotContain("4.1500\t\t4.1500\t\t4.1500\t\t", withoutRest);
            }
            finally
            {
                frame.Close();
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CurveCopyHoldsTheCurvesPoints(bool auxLine)
        {
            ChildFrame frame = TestFrame.Open(TestFrame.Example());
            // With auxLine the curve also asks for an aux channel that the test does not hold (as
            // a curve set up on another test does): the curve leaves it out, and so does the copy.
            var aux = new Common.CurveLineParam { AxisType = Common.Nda.Curve.AxisType.AuxData, AuxDataType = Common.AuxDataType.type.Temp, AuxKey = 99 };
            if (auxLine)
            {
                // The curve set dialog, closed with OK, draws the curves again from the settings.
                frame.SysConfig.SysDA.ListCurve.First(c => c.IsShow).ListYLine.Add(aux);
                TestFrame.OnDialog<BTSDALib.Steps.CurverConfigWnd>(wnd => TestFrame.Get<Button>(wnd, "btnOK").PerformClick());
                TestFrame.Get<ToolStripMenuItem>(frame, "MenuItemCurveSet").PerformClick();
                TestFrame.WaitLoaded(frame);
            }
            try
            {
                // Over the total time the curve is copied a block of columns per cycle.
                Clipboard.Clear();
                Call(frame, "Curve_OnCopyData", null, EventArgs.Empty);
                string[] lines = Clipboard.GetText().Split('\n');
                Assert.StartsWith("Cycle 1\t", lines[0]);
                if (!auxLine)
                {
                    Assert.Equal("Cycle 1\t\t\tCycle 2\t\t\tCycle 3\t\t\t", lines[0].TrimEnd('\r'));
                }
                Assert.StartsWith("Total time\tVoltage(V)\tCurrent(mA)\t", lines[1]);
                Assert.Contains("\t2.9900\t1000.0000\t", lines[2]);
            }
            finally
            {
                frame.SysConfig.SysDA.ListCurve.ForEach(c => c.ListYLine.RemoveAll(l => l.AuxKey == aux.AuxKey));
                frame.Close();
            }
        }

        [Fact]
        public void SavedAsNdaxOpensAgainWithTheSameCycles()
        {
            string path = Path.Combine(Path.GetDirectoryName(TestFrame.Example()), "saved.ndax");
            ChildFrame frame = TestFrame.Open(TestFrame.Example());
            try
            {
                frame.SaveAs(path);
                TestFrame.WaitUntil(() => frame.BTSDataa.SaveAsStatuss == BTSDALib.BTSData.SaveAsStatus.finish);
            }
            finally
            {
                frame.Close();
            }
            frame = TestFrame.Open(path);
            try
            {
                Assert.Equal(new[] { 1000.0, 1000.0, 1000.0 }, frame.BTSDataa.CycleList.Select(c => Math.Round(c.CCap * 1000, 3)));
                Assert.Equal(12, frame.BTSDataa.StepList.Count);
            }
            finally
            {
                frame.Close();
            }
        }
    }
}
