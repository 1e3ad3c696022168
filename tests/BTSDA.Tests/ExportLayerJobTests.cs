using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BTSDALib;
using Common;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace BTSDA.Tests
{
    /// <summary>
    /// The layered, formation, sim and cycle reports of the example test (3 cycles of 1000 mAh
    /// charge and 966.667 mAh discharge; 426 records), each read back from its file.
    /// </summary>
    public class ExportLayerJobTests
    {
        /// <summary>
        /// Runs ChildFrame's export menu as the user does: in the export window it checks the file
        /// type and the report kind, types the folder and the name "report", presses export and
        /// answers the closing question No (after an error message it closes the window). Returns
        /// the messages shown.
        /// </summary>
        internal static List<string> Export(ChildFrame frame, string kind, string fileType, string dir)
        {
            var messages = new List<string>();
            bool pressed = false;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form is ExportWnd wnd && !pressed)
                    {
                        pressed = true;
                        TestFrame.Get<RadioButton>(wnd, fileType).Checked = true;
                        TestFrame.Get<RadioButton>(wnd, kind).Checked = true;
                        TestFrame.Get<ComboBox>(wnd, "comboBoxPath").Text = dir;
                        TestFrame.Get<ComboBox>(wnd, "comboBoxFileName").Text = "report";
                        // Pressed after this tick: a message box opened inside a tick stops the timer.
                        wnd.BeginInvoke((Action)TestFrame.Get<Button>(wnd, "btnExport").PerformClick);
                    }
                    else if (form.GetType().Name == "MessageBoxForm" && form.Visible && form.DialogResult == DialogResult.None)
                    {
                        messages.Add(TestFrame.Get<string>(form, "msgbox_text"));
                        form.DialogResult = DialogResult.No;
                    }
                    else if (form is ExportWnd open && open.Visible && messages.Count > 0)
                    {
                        open.Close();
                    }
                }
            };
            timer.Start();
            try
            {
                frame.OnMenuItemExport_Click(null, EventArgs.Empty);
            }
            finally
            {
                timer.Dispose();
            }
            return messages;
        }

        /// <summary>
        /// The report's text: an .xlsx sheet by sheet, a row a line, numbers with 3 decimals (as
        /// the PDF reports print them); a .pdf through pdftotext.
        /// </summary>
        internal static string ReportText(string path)
        {
            if (path.EndsWith(".pdf"))
            {
                var info = new ProcessStartInfo("pdftotext", "-layout \"" + path + "\" -") { UseShellExecute = false, RedirectStandardOutput = true };
                using (Process process = Process.Start(info))
                {
                    return process.StandardOutput.ReadToEnd();
                }
            }
            var text = new StringBuilder();
            using (FileStream fs = File.OpenRead(path))
            {
                var workbook = new XSSFWorkbook(fs);
                for (int i = 0; i < workbook.NumberOfSheets; i++)
                {
                    text.AppendLine(workbook.GetSheetAt(i).SheetName);
                    foreach (IRow row in workbook.GetSheetAt(i))
                    {
                        text.AppendLine(string.Join(" ", row.Cells.Select(c => c.CellType == CellType.Numeric ? c.NumericCellValue.ToString("0.000") : c.ToString())));
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>The example's cycles as rows of cycle number, charge and discharge capacity.</summary>
        private static int CycleRows(string text)
        {
            // The Excel cycle sheet starts each row with the channel.
            return Regex.Matches(text, @"(?m)^\s*(1(\.000)?\s+)?[123]\.000\s+1000\.000\s+966\.667\s").Count;
        }

        private static string ExportExample(string kind, string fileType, out List<string> messages, string mass = "")
        {
            string path = TestFrame.Example();
            ChildFrame frame = TestFrame.Open(path);
            try
            {
                frame.BTSDataa.GetStep().BatteryMass = mass;
                messages = Export(frame, kind, fileType, Path.GetDirectoryName(path));
            }
            finally
            {
                frame.Close();
            }
            return Directory.GetFiles(Path.GetDirectoryName(path), "report.*").Single();
        }

        [Theory]
        [InlineData("rbExcel", ".xlsx")]
        [InlineData("rbPdf", ".pdf")]
        public void LayeredReportHoldsTheCyclesStepsAndRecords(string fileType, string extension)
        {
            // 2 g of active material.
            string path = ExportExample("rbExportLayer", fileType, out List<string> messages, "2");
            Assert.Equal(new[] { Common.Resource.Resource.exportFinish }, messages);
            Assert.EndsWith(extension, path);
            string text = ReportText(path);
            Assert.Equal(3, CycleRows(text));
            // Each cycle with its channel and discharge fading rate.
            Assert.Equal(3, Regex.Matches(text, @"(?m)^\s*1(\.000)?\s+[123]\.000\s+1000\.000\s+966\.667\s+0\.00").Count);
            // The first step with its channel, cycle, step number and type; Excel also with its
            // specific capacity (500 mAh/g).
            Assert.Matches(@"(?m)^\s*1(\.000)?\s+1(\.000)?\s+1(\.000)?\s+CC Chg\s" + (extension == ".xlsx" ? @".* 500\.000 " : ""), text);
            // Record 2: 26.208 Wh/kg, its step time and its absolute time.
            Assert.Matches(@"(?m)^\s*2(\.000)?\s.*\s26\.208\s+0:01:00(\.000)?\s+2026-01-05 09:01:00", text);
            // The three discharge steps in the step table, the last record in the record table.
            Assert.True(Regex.Matches(text, @"(?m)^.*\s966\.667\s.*$").Count >= 6);
            Assert.Matches(@"(?m)^\s*426(\.000)?\s", text);
        }

        [Fact]
        public void LayeredExcelOverTheRowLimitHoldsEachRecordOnce()
        {
            string path = TestFrame.Example();
            string dir = Path.GetDirectoryName(path);
            ChildFrame frame = TestFrame.Open(path);
            SysConfigParam config = frame.BTSDataa.SysConfig;
            try
            {
                config.SysDA.ExcelMaxRow = 200;
                Assert.Equal(new[] { Common.Resource.Resource.exportFinish }, Export(frame, "rbExportLayer", "rbExcel", dir));
            }
            finally
            {
                config.SysDA.ExcelMaxRow = 1000000;
                frame.Close();
            }
            // 426 records of 200 each: report, report_1, report_2, the records in order, each once.
            string[] files = { "report.xlsx", "report_1.xlsx", "report_2.xlsx" };
            Assert.Equal(files, Directory.GetFiles(dir, "report*").Select(Path.GetFileName).OrderBy(f => f));
            string text = string.Concat(files.Select(f => ReportText(Path.Combine(dir, f))));
            IEnumerable<int> records = Regex.Matches(text, @"(?m)^(\d+)\.000 .* 2026-01-05 \d\d:\d\d:\d\d\r?$").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value));
            Assert.Equal(Enumerable.Range(1, 426), records);
        }

        [Theory]
        [InlineData("rbExcel")]
        [InlineData("rbPdf")]
        public void FormationReportHoldsTheFirstCapacitiesInMilliampHours(string fileType)
        {
            string text = ReportText(ExportExample("rbExportHuacheng", fileType, out List<string> messages));
            Assert.Contains("1000.00mAh", text);
            Assert.Contains("966.67mAh", text);
            Assert.Contains("96.7%", text);
        }

        [Fact]
        public void SimReportHoldsTheCyclesAndRecordsAndIsNeverPdf()
        {
            // PDF chosen before the sim kind falls back to Excel.
            string path = ExportExample("rbExportSim", "rbPdf", out List<string> messages);
            Assert.EndsWith(".xlsx", path);
            string text = ReportText(path);
            Assert.Equal(3, Regex.Matches(text, @"(?m)^[123]\.000 \S+ \S+ \S+ 0\.000 3\.200 1000\.000 966\.667 ").Count);
            Assert.Matches(@"(?m)^426\.000 6:54:00\.000 2026-01-05 15:54:00 0:10:00\.000 12\.000 3\.000 0\.000 3\.200 ", text);
        }

        [Fact]
        public void CycleReportOfTheExportThreadHoldsTheCycles()
        {
            string path = TestFrame.Example();
            ChildFrame frame = TestFrame.Open(path);
            string report = Path.Combine(Path.GetDirectoryName(path), "cycle.xlsx");
            try
            {
                BTSDALib.BTSData data = frame.BTSDataa;
                bool finished = false;
                data.SaveAsFinished += (s, e) => finished = true;
                data.ExportType = SystemDA.ExportType.Cycle;
                data.SaveAsPath = report;
                data.StartExportThread();
                TestFrame.WaitUntil(() => finished);
                Assert.Equal(string.Empty, data.SaveAsErrCode);
            }
            finally
            {
                frame.Close();
            }
            string text = ReportText(report);
            Assert.Equal(3, CycleRows(text));
            // The energy columns are in mWh.
            Assert.Contains(Common.Resource.Resource.ceng + "(mWh)", text);
            Assert.Contains(Common.Resource.Resource.deng + "(mWh)", text);
        }

        [Fact]
        public void ExportToAMissingFolderIsRefused()
        {
            string path = TestFrame.Example();
            ChildFrame frame = TestFrame.Open(path);
            try
            {
                string dir = Path.Combine(Path.GetDirectoryName(path), "missing");
                Assert.Equal(new[] { Common.Resource.Resource.dirNotExist }, Export(frame, "rbExportLayer", "rbExcel", dir));
                Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(path), "report.*"));
            }
            finally
            {
                frame.Close();
            }
        }
    }
}
