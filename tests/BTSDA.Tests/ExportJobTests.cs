using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BTSDALib;
using Common;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace BTSDA.Tests
{
    /// <summary>
    /// The general, visual and custom reports of ChildFrame's export item, in each file type,
    /// exported through ExportWnd and read back.
    /// </summary>
    public class ExportJobTests
    {
        /// <summary>
        /// Opens the example, presses the export item and, in the dialog, chooses the report kind,
        /// the file type, the example's own folder and the name "report", lets setup do the rest,
        /// presses export and answers the closing message (a dialog still open after a minute is
        /// closed). Returns the files written and the messages shown. The test is the example, or
        /// the one at path.
        /// </summary>
        private static string[] Export(string kind, string type, List<string> messages, Action<ExportWnd> setup = null, string path = null)
        {
            path = path ?? TestFrame.Example();
            string dir = Path.GetDirectoryName(path);
            ChildFrame frame = TestFrame.Open(path);
            bool started = false;
            var watch = Stopwatch.StartNew();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                ExportWnd wnd = Application.OpenForms.OfType<ExportWnd>().FirstOrDefault();
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.DialogResult = DialogResult.No;
                    if (wnd != null && TestFrame.Get<Button>(wnd, "btnExport").Enabled)
                    {
                        // A failed export leaves the dialog open.
                        wnd.BeginInvoke((Action)wnd.Close);
                    }
                }
                else if (wnd != null && watch.Elapsed.TotalMinutes > 1)
                {
                    wnd.Close();
                }
                else if (wnd != null && wnd.Visible && !started)
                {
                    started = true;
                    TestFrame.Get<RadioButton>(wnd, kind).PerformClick();
                    TestFrame.Get<RadioButton>(wnd, type).PerformClick();
                    TestFrame.Get<ComboBox>(wnd, "comboBoxPath").Text = dir;
                    TestFrame.Get<ComboBox>(wnd, "comboBoxFileName").Text = "report";
                    setup?.Invoke(wnd);
                    TestFrame.Get<Button>(wnd, "btnExport").PerformClick();
                }
            };
            timer.Start();
            try
            {
                TestFrame.Get<ToolStripMenuItem>(frame, "MenuItemExport").PerformClick();
            }
            finally
            {
                timer.Dispose();
                frame.Close();
            }
            return Directory.GetFiles(dir, "report*").OrderBy(f => f.Length).ThenBy(f => f).ToArray();
        }

        /// <summary>
        /// The lines of a written report: an .xlsx's rows (its non-empty cells as Excel shows them,
        /// joined by tabs), a .pdf's text, or the text.
        /// </summary>
        private static string[] Read(string path)
        {
            switch (Path.GetExtension(path))
            {
                case ".xlsx":
                    using (var stream = File.OpenRead(path))
                    {
                        var book = new XSSFWorkbook(stream);
                        var format = new DataFormatter(System.Globalization.CultureInfo.InvariantCulture);
                        return Enumerable.Range(0, book.NumberOfSheets).SelectMany(i => book.GetSheetAt(i).Cast<IRow>())
                            .Select(row => string.Join("\t", row.Cells.Select(c => format.FormatCellValue(c)).Where(c => c.Length > 0))).ToArray();
                    }
                case ".pdf":
                    var info = new ProcessStartInfo("pdftotext", "-layout \"" + path + "\" -") { RedirectStandardOutput = true, UseShellExecute = false };
                    using (Process p = Process.Start(info))
                    {
                        return p.StandardOutput.ReadToEnd().Split('\n', '\f');
                    }
                default:
                    return File.ReadAllLines(path);
            }
        }

        private static string[] Values(string line)
        {
            return line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static bool IsNumber(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        /// <summary>The rows of cycles, steps and records: the lines whose first value is a number (an id).</summary>
        private static int DataRows(string[] lines)
        {
            return lines.Count(l => IsNumber(Values(l).FirstOrDefault()));
        }

        /// <summary>The three cycles with their discharge capacity and the rows of each cycle's four steps.</summary>
        private static void AssertCyclesAndSteps(string[] lines)
        {
            string dchg = StepType.Text(StepType.type.CC_DCHG);
            Assert.Equal(new[] { "1", "2", "3" }, lines.Where(l => l.Contains("966.667") && !l.Contains(dchg)
                && Values(l)[0].Length == 1).Select(l => Values(l)[0]));
            Func<string, int> steps = text => lines.Count(l => l.Contains(text) && Values(l).Count(IsNumber) >= 5);
            Assert.Equal(3, steps(dchg));
            Assert.Equal(3, steps(StepType.Text(StepType.type.CC_CHG)));
            Assert.Equal(6, steps(StepType.Text(StepType.type.REST)));
            // Each charge step's hour as the grid shows it.
            Assert.Equal(3, lines.Count(l => l.Contains(StepType.Text(StepType.type.CC_CHG)) && l.Contains("1:00:00.000")));
        }

        [Theory]
        [InlineData("rbExcel")]
        [InlineData("rbCsv")]
        [InlineData("rbTxt")]
        [InlineData("rbPdf")]
        public void GeneralReportHoldsEveryCycleStepAndRecord(string type)
        {
            var messages = new List<string>();
            string[] lines = Read(Export("rbExportGeneral", type, messages).Single());

            Assert.Equal(new[] { Common.Resource.Resource.exportFinish }, messages);
            AssertCyclesAndSteps(lines);
            Assert.Equal(3 + 12 + 426, DataRows(lines));
            // Record 2 (a minute into the first charge at 1 A): 16.667 mAh, 52.415 mWh (and, in
            // Excel, its step time).
            Assert.Contains(lines, l => l.Contains("16.667") && l.Contains("52.415") && (type != "rbExcel" || l.Contains("0:01:00.000")));
        }

        [Theory]
        [InlineData("rbExcel")]
        [InlineData("rbCsv")]
        [InlineData("rbTxt")]
        [InlineData("rbPdf")]
        public void VisualReportHoldsTheRowsTheGridShows(string type)
        {
            var messages = new List<string>();
            string[] lines = Read(Export("rbExportVisual", type, messages).Single());

            Assert.Equal(new[] { Common.Resource.Resource.exportFinish }, messages);
            AssertCyclesAndSteps(lines);
            // The grid shows the cycles and their steps, not the records.
            Assert.Equal(3 + 12, DataRows(lines));
        }

        [Theory]
        [InlineData("rbExcel", 3 + 12 + 426 + 6, false)]
        [InlineData("rbPdf", 3 + 12 + 426, false)]
        [InlineData("rbPdf", 3 + 12 + 426, true)]
        [InlineData("rbCsv", 3, false)]
        [InlineData("rbTxt", 3, false)]
        public void CustomReportHoldsTheColumnTickedInItsDesigner(string type, int rows, bool currLimits)
        {
            var messages = new List<string>();
            string title = Common.Nda.Curve.Text(Common.Nda.Curve.AxisType.ChgEndVolt);
            // With currLimits the first step of the plan limits the current to 0.5 A to 2 A.
            string path = TestFrame.Example();
            if (currLimits)
            {
                string folder = Path.Combine(Path.GetDirectoryName(path), "unpacked");
                ZipHelper.UnZip(path, folder, null, null);
                string plan = File.ReadAllText(Path.Combine(folder, "Step.xml"));
                plan = new System.Text.RegularExpressions.Regex("<prtCurrH />(.*?)<prtCurrL />", System.Text.RegularExpressions.RegexOptions.Singleline)
                    .Replace(plan, "<prtCurrH>2</prtCurrH>$1<prtCurrL>0.5</prtCurrL>", 1);
                File.WriteAllText(Path.Combine(folder, "Step.xml"), plan);
                new ICSharpCode.SharpZipLib.Zip.FastZip().CreateZip(path, folder, false, null);
            }
            string[] lines = Read(Export("rbExportCustom", type, messages, wnd =>
            {
                // The designer opens beside the dialog; tick the cycles' charge end voltage.
                ExportCustom custom = Application.OpenForms.OfType<ExportCustom>().Single();
                DataGridView grid = (DataGridView)custom.Controls.Find("dataGridViewColumn", true)[0];
                grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == title).Cells[0].Value = true;
            }, path).Single());
            if (currLimits)
            {
                Assert.Contains(lines, l => l.Contains(Common.Resource.Resource.currH + ": 2000.000mA"));
                Assert.Contains(lines, l => l.Contains(Common.Resource.Resource.currL + ": 500.000mA"));
            }

            Assert.Equal(new[] { Common.Resource.Resource.exportFinish }, messages);
            Assert.Contains(lines, l => l.Contains(title));
            // The info's record condition (time/voltage/current) gives the voltage as a voltage.
            Assert.DoesNotContain(lines, l => l.Contains(":00.000V"));
            // Text and CSV files hold the one table chosen (the cycles); Excel and PDF all tables
            // (Excel's info sheet also lists the six steps of the step plan).
            Assert.Equal(rows, DataRows(lines));
            // Each cycle row with its charge end voltage (4.19, 4.18, 4.17 V).
            Assert.Equal(3, lines.Count(l => l.Contains("966.667") && l.Contains("4.1") && Values(l)[0].Length == 1 && !l.Contains(StepType.Text(StepType.type.CC_DCHG))));
            if (rows > 3)
            {
                AssertCyclesAndSteps(lines);
                Assert.Contains(lines, l => l.Contains("16.667") && l.Contains("52.415") && (type != "rbExcel" || l.Contains("0:01:00.000")));
            }
        }

        [Fact]
        public void CustomPdfAuxTableHoldsTheChosenAuxKindsUnderTheirTitles()
        {
            // A rest of three records with a voltage aux channel (3.1 V) and a temperature aux
            // channel (25 °C); only temperature is chosen.
            string path = JobFiles.Ndax((ndc, list) =>
            {
                ndc.SaveAuxData(Common.Ndc.AuxKey.GetKey(1, 0, 0, 0), list.Select(r => { r.btFlag = (byte)DataFlag.type.U; r.dAuxValue = 3.1; return r; }).ToList());
                ndc.SaveAuxData(Common.Ndc.AuxKey.GetKey(2, 0, 0, 0), list.Select(r => { r.btFlag = (byte)DataFlag.type.T; r.dAuxValue = 25; return r; }).ToList());
            }, (StepType.type.REST, new[] { new[] { 0, 3.9, 0 }, new[] { 60, 3.9, 0 }, new[] { 120, 3.9, 0 } }));
            var messages = new List<string>();
            string[] lines = Read(Export("rbExportCustom", "rbPdf", messages, wnd =>
            {
                ExportCustom custom = Application.OpenForms.OfType<ExportCustom>().Single();
                TestFrame.Find<ComboBox>(custom, "comboBoxColumns").SelectedIndex = 4;
                DataGridView grid = TestFrame.Find<DataGridView>(custom, "dataGridViewColumn");
                grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == AuxDataType.ToString(AuxDataType.DataType.TEMPERATURE)).Cells[0].Value = true;
            }, path).Single());

            Assert.Equal(new[] { Common.Resource.Resource.exportFinish }, messages);
            // Each record of the aux table: its id, its time and the temperature alone.
            var rows = lines.SkipWhile(l => !l.Contains(Common.Resource.Resource.auxData)).Select(Values).Where(v => v.Length > 0 && IsNumber(v[0])).ToList();
            Assert.Equal(3, rows.Count);
            Assert.All(rows, v => Assert.Equal(new[] { "25.0" }, v.Skip(3)));
        }

        [Fact]
        public void CustomExcelRecordTimeInMillisecondsHasTheMillisecondTimeStyle()
        {
            var messages = new List<string>();
            string path = Export("rbExportCustom", "rbExcel", messages).Single();

            Assert.Equal(new[] { Common.Resource.Resource.exportFinish }, messages);
            using (var stream = File.OpenRead(path))
            {
                var book = new XSSFWorkbook(stream);
                // Record 2, a minute into the first step: its step time with milliseconds.
                ICell cell = book.GetSheet("Record").Cast<IRow>().SelectMany(r => r.Cells)
                    .First(c => c.CellType == CellType.String && c.StringCellValue == "0:01:00.000");
                Assert.Equal("[hh]:mm:ss.000", cell.CellStyle.GetDataFormatString());
            }
        }

        [Theory]
        [InlineData(200, "report.xlsx,report_1.xlsx,report_2.xlsx")]
        [InlineData(430, "report.xlsx,report_1.xlsx")]
        public void ExcelReportOverTheRowLimitGoesOnInFurtherWorkbooks(int maxRow, string workbooks)
        {
            var messages = new List<string>();
            SysConfigParam config = null;
            string[] files = Export("rbExportGeneral", "rbExcel", messages, wnd =>
            {
                config = wnd.SysConfig;
                config.SysDA.ExcelMaxRow = maxRow;
            });
            config.SysDA.ExcelMaxRow = 1000000;

            // 441 rows (426 records) of maxRow each: report, report_1, ..., the records in order,
            // each once; 430 holds all the records but not all the rows.
            Assert.Equal(workbooks.Split(','), files.Select(Path.GetFileName));
            string[] lines = files.SelectMany(Read).ToArray();
            AssertCyclesAndSteps(lines);
            IEnumerable<double> records = lines.Select(Values).Where(v => v.Length == 7 && IsNumber(v[0]) && v[1].Contains(":")).Select(v => double.Parse(v[0], CultureInfo.InvariantCulture));
            Assert.Equal(Enumerable.Range(1, 426).Select(i => (double)i), records);
        }
    }
}
