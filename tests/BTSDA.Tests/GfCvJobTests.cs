using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BTSDALib;
using Common;
using NPOI.XSSF.UserModel;
using Xunit;

namespace BTSDA.Tests
{
    public class GfCvJobTests
    {
        /// <summary>
        /// Opens the GF report on the two files with the default scheme, chooses the file type in
        /// its settings, lets setup do the rest, exports into dir and returns the file written; no
        /// error may be shown.
        /// </summary>
        private static string Report(GFConfigForm.FileType type, string second, string dir, Action<GFReport> setup = null)
        {
            // The report's schemes are kept beside the program: start from the default one.
            string schemes = Path.Combine(BTS.ConfigDir(), "GFReport");
            if (Directory.Exists(schemes))
            {
                Directory.Delete(schemes, true);
            }
            var gf = new GFReport("user", true)
            {
                ListFilePath = new List<string> { TestFrame.Example("example.ndax"), second },
                DstDir = dir
            };
            bool error = false;
            var boxes = new Timer { Interval = 50 };
            boxes.Tick += (sender, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                if (box != null)
                {
                    error = true;
                    box.Close();
                }
            };
            try
            {
                gf.Show();
                TestFrame.OnDialog<GFConfigForm>(cfg =>
                {
                    ((GFConfigForm.Settings)TestFrame.Get<PropertyGrid>(cfg, "propertyGrid1").SelectedObject).ExportFile = type;
                    TestFrame.Get<Button>(cfg, "btnOK").PerformClick();
                });
                JobFiles.Click(gf, "btnProgramSet_Click");
                setup?.Invoke(gf);
                bool done = false;
                gf.ExportFinish += (sender, e) => done = true;
                boxes.Start();
                Assert.True(gf.StartExport());
                TestFrame.WaitUntil(() => done);
                Assert.False(error);
                return Directory.GetFiles(dir).Single(f => f != second);
            }
            finally
            {
                boxes.Dispose();
                gf.Close();
            }
        }

        [Theory]
        [InlineData(GFConfigForm.FileType.Excel, "example.nda")]
        [InlineData(GFConfigForm.FileType.Csv, "example.nda")]
        [InlineData(GFConfigForm.FileType.Excel, "gone.nda")]
        [InlineData(GFConfigForm.FileType.Csv, "gone.nda")]
        [InlineData(GFConfigForm.FileType.Csv, "broken.ndax")]
        public void GfReportWritesTheCyclesOfEachTest(GFConfigForm.FileType type, string second)
        {
            // When the second test's file is gone by the time of the export, or is an .ndax whose
            // records cannot be opened, the report still holds the first test's three cycles, and
            // no error is shown.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "BTSDA.Gf-" + Guid.NewGuid().ToString("N"))).FullName;
            bool secondLeftOut = second != "example.nda";
            second = secondLeftOut ? Path.Combine(dir, second) : TestFrame.Example(second);
            if (second.EndsWith("broken.ndax"))
            {
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(second)))
                {
                    ZipHelper.ZipFile(zip, "data.ndc", "no records");
                }
            }
            string path = Report(type, second, dir);

            // One file (BtsDa mode, not by channel): both tests side by side on the cycle
            // sheet, each with the configured columns and its three cycles, whose numbers and
            // charge capacities are written under the GF column names (a row of test names
            // stands above the titles).
            ChildFrame frame = TestFrame.Open(TestFrame.Example("example.ndax"));
            var cycles = frame.BTSDataa.CycleList;
            frame.Close();
            Func<int, int, string> cell;
            int first;
            if (type == GFConfigForm.FileType.Excel)
            {
                Assert.Equal(".xlsx", Path.GetExtension(path));
                using (var stream = File.OpenRead(path))
                {
                    var sheet = new XSSFWorkbook(stream).GetSheet("Cycle");
                    Assert.Equal(4, sheet.LastRowNum);
                    Assert.Equal("example", sheet.GetRow(0).GetCell(0).StringCellValue);
                    var format = new NPOI.SS.UserModel.DataFormatter(System.Globalization.CultureInfo.InvariantCulture);
                    cell = (r, c) => format.FormatCellValue(sheet.GetRow(r).GetCell(c));
                }
                first = 2;
            }
            else
            {
                Assert.Equal(".csv", Path.GetExtension(path));
                string[] lines = File.ReadAllLines(path);
                Assert.Equal(5, lines.Length);
                Assert.Equal("example", lines[0].Split(',')[0]);
                cell = (r, c) => lines[r].Split(',')[c];
                first = 2;
            }
            var columns = GFReportConfig.AllCycleDataType;
            for (int test = 0; test < (secondLeftOut ? 1 : 2); test++)
            {
                for (int i = 0; i < 3; i++)
                {
                    Assert.Equal((i + 1).ToString(), cell(first + i, test * columns.Count + columns.IndexOf(Common.Nda.Curve.AxisType.LoopTimes)));
                    Assert.Equal(cycles[i].CCap * 1000, double.Parse(cell(first + i, test * columns.Count + columns.IndexOf(Common.Nda.Curve.AxisType.CCAH)), System.Globalization.CultureInfo.InvariantCulture), 3);
                }
            }
        }

        [Fact]
        public void GfCsvVertical2RecordsHoldEachTestsNameTitlesAndRecords()
        {
            // The record layer alone, one column group per step, the steps' records downwards:
            // each test's name, then its titles, then as many rows as its longest step has records.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "BTSDA.Gf-" + Guid.NewGuid().ToString("N"))).FullName;
            string[] lines = File.ReadAllLines(Report(GFConfigForm.FileType.Csv, TestFrame.Example("example.nda"), dir, gf =>
            {
                TestFrame.Get<RadioButton>(gf, "radioButtonV2").Checked = true;
                TestFrame.Get<DataGridView>(gf, "dataGridViewExportSet").Rows[2].Cells[TestFrame.Get<DataGridViewColumn>(gf, "colLayerCheck").Index].Value = true;
            }));

            var expected = new List<string>();
            foreach (string name in new[] { "example.ndax", "example.nda" })
            {
                ChildFrame frame = TestFrame.Open(TestFrame.Example(name));
                uint records = frame.BTSDataa.CycleList.SelectMany(c => c.ListStep).Max(step => step.DataCount);
                frame.Close();
                expected.Add("example");
                expected.Add(lines[1]);
                expected.AddRange(Enumerable.Repeat("data", (int)records));
            }
            Assert.Equal(expected, lines.Select(l => l == "example" || l == lines[1] ? l : "data"));
            Assert.StartsWith(Common.Nda.Curve.Text(GFReportConfig.AllDetailDataType[0]) + ",", lines[1]);
        }

        [Fact]
        public void GfLineChartSetBecomesTheReportsLineChart()
        {
            var gf = new GFReport("user", true);
            try
            {
                gf.Show();
                TestFrame.Get<ComboBox>(gf, "cbxGraphType").SelectedIndex = (int)GFReportConfig.GraphType.LineChart;
                TestFrame.OnDialog<LineChartConfig>(wnd =>
                {
                    TestFrame.Get<Button>(wnd, "btnAdd").PerformClick();
                    TestFrame.Get<CheckedListBox>(wnd, "checkedListBoxY").SetItemChecked(0, true);
                    TestFrame.Get<Button>(wnd, "btnOK").PerformClick();
                });
                JobFiles.Click(gf, "btnCurveSet_Click");

                // A curve of the first X value offered (relative time) with its first Y value.
                var curve = Assert.Single(TestFrame.Get<GFReportConfig>(gf, "_config").ListLineChart);
                Assert.Equal(Common.Nda.Curve.AxisType.TimeRel, curve.XType);
                Assert.Equal(Common.Nda.Curve.AxisType.Energy, Assert.Single(curve.ListYLine).AxisType);
                Assert.Equal(1, TestFrame.Get<DataGridView>(gf, "dataGridViewGraph").RowCount);
            }
            finally
            {
                gf.Close();
            }
        }

        [Fact]
        public void CvCurveShowsCurrentAgainstVoltageOfEachSweep()
        {
            // Rest, then a CV step of two sweeps 3.0 → 4.0 → 3.0 V (the second with the step's
            // change count 1), then rest: each sweep is one line of current against voltage.
            double[] volts = { 3.0, 3.5, 4.0, 3.5, 3.0 };
            double[] currs = { 0.01, 0.05, 0.02, -0.05, -0.01 };
            var cv = new List<double[]>();
            for (int i = 0; i < 10; i++)
            {
                cv.Add(new[] { i * 10.0, volts[i % 5], currs[i % 5], i / 5 });
            }
            double[][] rest = { new[] { 0, 3.0, 0 }, new[] { 60, 3.0, 0 } };
            ChildFrame frame = TestFrame.Open(JobFiles.Ndax((StepType.type.REST, rest), (StepType.type.CV, cv.ToArray()), (StepType.type.REST, rest)));
            var wnd = new CVCurveWnd();
            try
            {
                wnd.Show();
                wnd.RefreshCurve(frame.BTSDataa.File, frame.BTSDataa.CycleList.SelectMany(c => c.ListStep).ToList());
                var lines = TestFrame.Get<CVCurve>(wnd, "_cvCurve").Curve.GraphPane.CurveList;
                Assert.Equal(2, lines.Count);
                foreach (var line in lines)
                {
                    Assert.Equal(volts, Enumerable.Range(0, line.Points.Count).Select(i => line.Points[i].X));
                    Assert.Equal(currs, Enumerable.Range(0, line.Points.Count).Select(i => line.Points[i].Y));
                }
            }
            finally
            {
                wnd.EnableClose = true;
                wnd.Close();
                frame.Close();
            }
        }
    }
}
