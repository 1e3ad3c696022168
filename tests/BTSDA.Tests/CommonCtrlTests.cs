/*
 * Tests of the LimitTextBox key filter, the DataGridViewLimitTextBoxColumn editing control, the
 * CycleRange bar's mouse handling, the BTSDALib.CycleRange window's joining of ranges and the
 * error light PanelEx paints. Box and Bar subclass the controls to reach their protected key and
 * mouse handlers, and the tests call those handlers directly instead of sending real input. Bar.At
 * turns a cycle into the x of its middle, so the mouse tests can aim at cycles.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Common;
using CommonCtrl;
using Xunit;
using T = CommonCtrl.LimitTextBox.InputType;

namespace BTSDA.Tests
{
    public class CommonCtrlTests
    {
        private class Box : LimitTextBox
        {
            /// <summary>
            /// Sets the text, puts the caret at its end and raises OnKeyPress; true means the
            /// control let the key through, that is, left it not Handled.
            /// </summary>
            public bool Type(string text, char key)
            {
                Text = text;
                SelectionStart = text.Length;
                var e = new KeyPressEventArgs(key);
                OnKeyPress(e);
                return !e.Handled;
            }
        }

        private class Bar : CycleRange
        {
            // A 300 x 20 bar over 10 cycles: the track starts at x 22 and each cycle is 25.6 px.
            public Bar()
            {
                Size = new Size(300, 20);
                Count = 10;
            }

            /// <summary>
            /// Presses at x, moves through each moveTo point and releases at the last of them, or
            /// at x when there are none, all at y 10, the middle of the 20-pixel bar.
            /// </summary>
            public void Mouse(int x, params int[] moveTo)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0));
                foreach (int to in moveTo)
                {
                    OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to, 10, 0));
                }
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, moveTo.Length > 0 ? moveTo[moveTo.Length - 1] : x, 10, 0));
            }

            /// <summary>
            /// The middle of a cycle: At(3) = 22 + (int)(2.5 × 25.6) = 22 + 64 = 86, and At(10) =
            /// 22 + (int)(243.2) = 265.
            /// </summary>
            public static int At(int cycle) => 22 + (int)((cycle - 0.5) * 25.6);
        }

        // Settings from the first commit's windows.
        [Theory]
        [InlineData(T.UInt, 0, 100000, "", "1000", '5', true)]
        [InlineData(T.UInt, 0, 100000, "", "10000", '1', false)]
        [InlineData(T.UInt, 0, 100000, "", "1", '.', false)]
        [InlineData(T.PostiveInt, 0, 1e9, "", "", '0', false)]
        [InlineData(T.PostiveInt, 0, 1e9, "", "1", '0', true)]
        [InlineData(T.Integer, 0, 9, "", "1", '0', false)]
        [InlineData(T.Integer, 0, 9, "", "-", '1', false)]
        [InlineData(T.IsDouble, -1e9, 1, "", "1", '.', true)]
        [InlineData(T.IsDouble, -1e9, 1, "", "0.5", '.', false)]
        [InlineData(T.Double, -1e9, 9999, "", "-2", '0', true)]
        [InlineData(T.Number, -1e9, 99, "", "", '-', false)]
        [InlineData(T.Regex, 0, 0, "0123456789;-", "1-5", ';', true)]
        [InlineData(T.Regex, 0, 0, "0123456789;-", "1-5", 'a', false)]
        [InlineData(T.Regex, 0, 0, "^\\/:*?\"<>|", "C:\\a", ':', false)]
        [InlineData(T.Regex, 0, 0, "^\\/:*?\"<>|", "C:\\a", 'b', true)]
        [InlineData(T.Regex, 0, 0, "", "30", ':', true)]
        public void LimitTextBoxTakesOnlyKeysItsTypeAndRangeAllow(T type, double min, double max, string regex, string text, char key, bool taken)
        {
            // Each case types key after text: with UInt and Max 100000, "1000" then '5' makes
            // 10005 and is taken, while "10000" then '1' makes 100001 and is refused. With Regex,
            // the data expect a leading '^' to turn the list into refused characters, and an empty
            // list to take any key.
            using (var box = new Box { TextInputType = type, Min = min, Max = max, RegexValue = regex })
            {
                Assert.Equal(taken, box.Type(text, key));
            }
        }

        [Fact]
        public void LimitTextBoxColumnEditsItsCellsInALimitTextBoxWithItsRules()
        {
            using (var form = new Form())
            {
                var grid = new DataGridViewNF { Dock = DockStyle.Fill, AllowUserToAddRows = false };
                // The column's settings are expected to reach the editing control: MaxInputLength
                // shows up as MaxLength 31 and RegexValue is passed on unchanged, as checked
                // below.
                grid.Columns.Add(new DataGridViewLimitTextBoxColumn { MaxInputLength = 31, RegexValue = ":\\/?*[]", TextInputType = T.Regex });
                grid.Rows.Add("Cycle");
                form.Controls.Add(grid);
                form.Show();
                grid.CurrentCell = grid.Rows[0].Cells[0];

                Assert.True(grid.BeginEdit(true));
                var box = Assert.IsAssignableFrom<LimitTextBox>(grid.EditingControl);
                Assert.Equal(":\\/?*[]", box.RegexValue);
                Assert.Equal(31, box.MaxLength);
                Assert.Equal("Cycle", box.Text);
                box.Text = "Step";
                Assert.True(grid.EndEdit());
                Assert.Equal("Step", grid.Rows[0].Cells[0].Value);
            }
        }

        [Fact]
        public void CycleRangeDragMovesTheSpanButAPlainClickBesideItDoesNot()
        {
            using (var bar = new Bar { Min = 2, Max = 4 })
            {
                int changes = 0;
                bar.ValueChanged += (s, e) => changes++;

                // Cycle 9 lies outside the span 2 to 4, so a press and release there is expected
                // to leave the span and the change count alone.
                bar.Mouse(Bar.At(9));
                Assert.Equal(0, changes);

                // Grabbing at cycle 3, inside the span, and dragging 7 cycles on would give 9 to
                // 11. The bar has only 10 cycles, so the span is expected at 8 to 10, keeping its
                // width, with ValueChanged counted twice.
                bar.Mouse(Bar.At(3), Bar.At(6), Bar.At(10));
                Assert.Equal(new uint[] { 8, 10 }, new[] { bar.Min, bar.Max });
                Assert.Equal(2, changes);
            }
        }

        [Fact]
        public void CycleRangeArrowShiftsTheSegmentsAndGetParamKeepsItsOwnCopy()
        {
            using (var bar = new Bar { ListRange = new List<Point> { new Point(2, 3), new Point(6, 8) }, RangeChanged = false })
            {
                int clicks = 0;
                bar.RightClick += (s, e) => clicks++;

                // x 295 lies past the track's end at 22 + 10 × 25.6 = 278. The click there is
                // expected to raise RightClick once, shift every segment up one cycle and set
                // RangeChanged.
                bar.Mouse(295);
                Assert.Equal(1, clicks);
                Assert.True(bar.RangeChanged);

                CycleRangeParam param = bar.GetParam();
                // Clearing the bar's list after GetParam shows that the param holds its own list
                // and not the bar's.
                bar.ListRange.Clear();
                Assert.Equal(new[] { new Point(3, 4), new Point(7, 9) }, param.ListRange);
            }
        }

        [Fact]
        public void CycleRangeWindowJoinsTouchingRangesAndDropsTheInnerOnes()
        {
            // 4-4 lies inside 1-5 and must not cut cycle 5 off; 6-9 goes on from 1-5.
            using (var wnd = new BTSDALib.CycleRange { MaxCycleCount = 10, ListRange = new List<Point> { new Point(1, 5), new Point(4, 4), new Point(6, 9) } })
            {
                wnd.Show();
                TestFrame.Get<Button>(wnd, "btnOK").PerformClick();
                Assert.Equal(new[] { new Point(1, 9) }, wnd.ListRange);
            }
        }

        [Fact]
        public void CycleRangeWindowWithNoRangesHasOneRowUpToTheLastCycle()
        {
            using (var wnd = new BTSDALib.CycleRange { MaxCycleCount = 10 })
            {
                // The height is taken before Show and checked after it, so the window must keep
                // its size when it starts with its single empty row.
                int height = wnd.Height;
                wnd.Show();
                Assert.Equal(height, wnd.Height);
                var row = TestFrame.Get<BTSDALib.CycleRangePanel>(wnd, "panelCycle");
                row.From = "2";
                row.To = "8";
                TestFrame.Get<Button>(wnd, "btnOK").PerformClick();
                Assert.Equal(new[] { new Point(2, 8) }, wnd.ListRange);
            }
        }

        [Fact]
        public void PanelExPaintsAnErrorLightAtItsRow()
        {
            // A 19 by 60 panel with one error at 30: the pixel at row 35 is expected in the
            // light's colour, and the one at row 10 in the white background.
            using (var panel = new PanelEx { Size = new Size(19, 60), BackColor = Color.White, ListPosError = new List<int> { 30 } })
            using (var bmp = new Bitmap(19, 60))
            {
                panel.DrawToBitmap(bmp, new Rectangle(0, 0, 19, 60));
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(9, 10).ToArgb());
                Assert.Equal(Color.FromArgb(230, 30, 30).ToArgb(), bmp.GetPixel(9, 35).ToArgb());
            }
        }
    }
}
