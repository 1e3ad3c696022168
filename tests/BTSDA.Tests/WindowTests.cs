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
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        [Fact]
        public void ChannelInfoShowsTheGivenBarcodeAndStepPlan()
        {
            var step = new Step();
            step.ListStep.Add(new StepItem { StepID = 1, StepTypee = StepType.type.CCC });
            using (var wnd = new ViewChlInfo { FormTypee = ViewChlInfo.FormType.NdaFile, Barcode = "BC-0042", Chl = new Channel() })
            {
                wnd.SetStep(step, null);
                wnd.Show();
                Application.DoEvents();

                Assert.Contains("BC-0042", Find<TextBox>(wnd, "txtInfo").Text);
                Assert.Equal(1, Find<DataGridView>(wnd, "dataGridViewStep").Rows.Count);
            }
        }

        [Fact]
        public void FreeDataListsTheFreeRecordsAndDoubleClickNamesTheRecord()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var ndc = new NdcFile { FilePathMain = Path.Combine(dir, "t") };
            Assert.True(ndc.CreateFile());
            var free = new[] { new NdaFile.NdaData29 { nSeq = 3, dAuxValue = 1.5 }, new NdaFile.NdaData29 { nSeq = 7, dAuxValue = 2.5 } };
            Assert.True(ndc.SaveAuxData(AuxKey.GetFreeKey(1, 1, 0), free));
            var opened = new NdcFile { FilePathMain = ndc.FilePathMain };
            Assert.True(opened.OpenFile());
            uint clicked = 0;
            using (var wnd = new ViewFreeData(opened, new SysConfigParam()))
            {
                wnd.OnDoubleClickData += (s, e) => clicked = e.SeqID;
                wnd.Show();
                Application.DoEvents();
                DataGridView grid = Find<DataGridView>(wnd, "dataGridView1");
                Assert.Equal(2, grid.RowCount);
                typeof(DataGridView).GetMethod("OnCellDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 1) });

                Assert.Equal(7u, clicked);
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void CurveSettingsReturnTheTickedYValueAndLeaveTheGivenCurveAlone()
        {
            var curve = new CurveParam { XType = AxisType.Time };
            using (var wnd = new LineChartConfig())
            {
                wnd.YAxis = new Dictionary<AxisType, AxisType[]> { { AxisType.Time, new[] { AxisType.Volt, AxisType.Curr } } };
                wnd.ListCurve.Add(curve);
                wnd.Show();
                Application.DoEvents();
                Find<CheckedListBox>(wnd, "checkedListBoxY").SetItemChecked(1, true);

                Assert.Equal(AxisType.Curr, wnd.ListCurve[0].ListYLine.Single().AxisType);
                Assert.Empty(curve.ListYLine);
            }
        }

        [Fact]
        public void CustomReportSavesATickedCycleColumn()
        {
            var param = new CustomReportParam();
            param.ListCycleDisplay.Remove(AxisType.PlatCap);
            using (var wnd = new ExportCustom(new Point(0, 0), param, null))
            {
                wnd.Show();
                Application.DoEvents();
                DataGridView grid = Find<DataGridView>(wnd, "dataGridViewColumn");
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[1].Value == Common.Nda.Curve.Text(AxisType.PlatCap));
                row.Cells[0].Value = true;
                wnd.SaveConfig();

                Assert.Equal(AxisType.PlatCap, param.ListCycleDisplay.Last());
                wnd.EnableDispose = true;
            }
        }
    }
}
