/*
 * Opens the custom report window on a parameter set without PlatCap, ticks that row in the column
 * grid, saves, and checks PlatCap ends the display list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common;
using Common.Nda;
using Common.Ndc;
using Xunit;
using AxisType = Common.Nda.Curve.AxisType;

namespace BTSDA.Tests
{
    /// <summary>
    /// The windows of Common, opened as their callers in 001 open them and driven through their
    /// controls.
    /// </summary>
    public class WindowTests
    {
        [Fact]
        public void CustomReportSavesATickedCycleColumn()
        {
            var param = new CustomReportParam();
            // Removing PlatCap first means only the save can put it back at the list's end, so the
            // assertion tests the tick.
            param.ListCycleDisplay.Remove(AxisType.PlatCap);
            using (var wnd = new ExportCustom(new Point(0, 0), param, null))
            {
                wnd.Show();
                Application.DoEvents();
                DataGridView grid = TestFrame.Find<DataGridView>(wnd, "dataGridViewColumn");
                // Rows are matched on cell 1's display text; First throws if no row shows PlatCap.
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[1].Value == Common.Nda.Curve.Text(AxisType.PlatCap));
                row.Cells[0].Value = true;
                wnd.SaveConfig();

                Assert.Equal(AxisType.PlatCap, param.ListCycleDisplay.Last());
                wnd.EnableDispose = true;
            }
        }
    }
}
