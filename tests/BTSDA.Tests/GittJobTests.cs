/*
 * Builds one-cycle .ndax test files from step lists and uses one to check the GITT analysis.
 * JobFiles.Ndax turns each step's records into NdaData29 records with running sequence numbers and
 * total time. It saves them through an NdcFile in a fresh temp folder, then zips that folder's
 * files and a TestInfo.xml into job.ndax. JobFiles.Click calls a window's private event handler by
 * reflection. The GITT test arms each dialog's handler with OnDialog before clicking the button
 * that opens it, then compares diffusion values in the grid and in the exported workbook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BTSDALib;
using BTSDALib.GITT;
using Common;
using Common.Nda;
using Common.Ndc;
using ICSharpCode.SharpZipLib.Zip;
using NPOI.XSSF.UserModel;
using Xunit;

namespace BTSDA.Tests
{
    /// <summary>Test files the example lacks, made with Common's writers, and clicks on a window's handlers.</summary>
    internal static class JobFiles
    {
        /// <summary>
        /// An .ndax test of one cycle. Each step is its type and its records as {step time s, volt V,
        /// curr A[, step change count]}; capacity is |curr| × time. aux adds aux records beside
        /// the main ones.
        /// </summary>
        public static string Ndax(params (StepType.type Type, double[][] Rec)[] steps)
        {
            return Ndax(null, steps);
        }

        /// <summary>
        /// Records are numbered from 1 across all steps, all in cycle 1, with step index and step
        /// ID s + 1. aux runs after the main data is saved, so it gets the finished list.
        /// </summary>
        public static string Ndax(Action<NdcFile, List<NdaFile.NdaData29>> aux, params (StepType.type Type, double[][] Rec)[] steps)
        {
            string dir = Path.Combine(Path.GetTempPath(), "BTSDA.Job-" + Guid.NewGuid().ToString("N"));
            var list = new List<NdaFile.NdaData29>();
            ulong total = 0;
            for (int s = 0; s < steps.Length; s++)
            {
                ulong time = 0;
                foreach (double[] r in steps[s].Rec)
                {
                    // Step time in ms, e.g. 60 s becomes 60000; after the loop it holds the step's
                    // last record time.
                    time = (ulong)(r[0] * 1000);
                    // Scaled by 10000 like iVol and iCur, so 1 A over 60 s gives 600000. Positive
                    // current counts as charge capacity and negative as discharge; zero current
                    // gives neither.
                    long cap = (long)Math.Abs(r[2] * 10000 * r[0]);
                    list.Add(new NdaFile.NdaData29
                    {
                        nSeq = (uint)list.Count + 1, nCycleID = 1, nStepIndex = (uint)s + 1, btStepID = (byte)(s + 1),
                        btStepType = (byte)steps[s].Type, btStepChgCount = (byte)(r.Length > 3 ? r[3] : 0),
                        wATimeYear = 2026, btATimeMon = 1, btATimeDay = 5, dwTime = time, dwTotalTime = total + time,
                        iVol = (int)Math.Round(r[1] * 10000), iCur = (int)Math.Round(r[2] * 10000),
                        nCCap = r[2] > 0 ? cap : 0, nDCCap = r[2] < 0 ? cap : 0
                    });
                }
                // Each step's total time continues from the previous step's last record, e.g.
                // after a 600 s rest the next step starts at a total of 600000 ms. This assumes
                // each step's records are in ascending time.
                total += time;
            }
            // The main file goes into its own src folder, so only the files the NdcFile (and aux)
            // write there are zipped.
            var ndc = new NdcFile { FilePathMain = Path.Combine(dir, "src", "data"), NdcVersion = NdcDefine.NdcVer.VerHP };
            ndc.CreateFile();
            ndc.SaveMainData(list);
            aux?.Invoke(ndc, list);
            string path = Path.Combine(dir, "job.ndax");
            using (var zip = new ZipOutputStream(File.Create(path)))
            {
                // Every file beside the main file, aux files included, is stored under its bare
                // name.
                foreach (string file in Directory.GetFiles(Path.GetDirectoryName(ndc.FullFilePathMain)))
                {
                    ZipHelper.ZipFile(file, zip, 4096, Path.GetFileName(file), null);
                }
                // Gives the test a start time on the same day as the records.
                ZipHelper.ZipFile(zip, "TestInfo.xml", "<TestInfo><StartTime>2026-01-05 09:00:00</StartTime></TestInfo>");
            }
            return path;
        }

        public static void Click(object obj, string handler)
        {
            // Only non-public instance methods are looked up. The handler is called with a null
            // sender and empty event args.
            obj.GetType().GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(obj, new object[] { null, EventArgs.Empty });
        }
    }

    public class GittJobTests
    {
        /// <summary>
        /// A 600 s rest at 3.9 V with no current.
        /// </summary>
        private static readonly double[][] Rest0 = { new[] { 0, 3.9, 0 }, new[] { 600, 3.9, 0 } };

        /// <summary>Rest, a 60 s 1 A discharge pulse, rest, twice.</summary>
        private static string GittTest()
        {
            return JobFiles.Ndax(
                (StepType.type.REST, Rest0),
                (StepType.type.CC_DChg, new[] { new[] { 0, 3.89, -1 }, new[] { 60, 3.85, -1 } }),
                (StepType.type.REST, new[] { new[] { 0, 3.86, 0 }, new[] { 600, 3.88, 0 } }),
                (StepType.type.CC_DChg, new[] { new[] { 0, 3.87, -1 }, new[] { 60, 3.82, -1 } }),
                (StepType.type.REST, new[] { new[] { 0, 3.84, 0 }, new[] { 600, 3.86, 0 } }));
        }

        [Fact]
        public void GittShowsAndExportsTheDiffusionOfEachPulse()
        {
            ChildFrame frame = TestFrame.Open(GittTest());
            string dir = Path.GetDirectoryName(frame.FilePathName);
            try
            {
                frame.OnMenuItemGITT_Click(null, EventArgs.Empty);
                GITTWnd wnd = Application.OpenForms.OfType<GITTWnd>().Single();
                // Armed before the click because the modal dialog blocks the handler until it
                // closes. The timer fills it in and presses OK.
                TestFrame.OnDialog<GittConfigWnd>(cfg =>
                {
                    TestFrame.Get<RadioButton>(cfg, "rbVM").Checked = true;
                    TestFrame.Get<TextBox>(cfg, "txtVmMbg").Text = "0.01";
                    TestFrame.Get<TextBox>(cfg, "txtVMMbMol").Text = "100";
                    TestFrame.Get<TextBox>(cfg, "txtVM").Text = "20";
                    TestFrame.Get<TextBox>(cfg, "txtVmS").Text = "1";
                    TestFrame.Get<Button>(cfg, "btnOK").PerformClick();
                });
                JobFiles.Click(wnd, "btnGitt_Click");

                // D = 4/π·(mB·VM/(MB·S))² / τ · (ΔEs/ΔEτ)², τ = 60 s; ΔEs = |V0 − V3|, ΔEτ = |V1 − V2|:
                // pulse 1: 20 mV / 40 mV, pulse 2: 20 mV / 50 mV.
                double scale = 4 / Math.PI * Math.Pow(0.01 * 20 / (100 * 1), 2) / 60;
                // τ = 60 s. For pulse 1, ΔEs = 3.90 − 3.88 and ΔEτ = 3.89 − 3.85, so (20/40)² =
                // 0.25. For pulse 2, ΔEs = 3.88 − 3.86 and ΔEτ = 3.87 − 3.82, so (20/50)² = 0.16.
                double[] expected = { scale * 0.25, scale * 0.16 };
                DataGridView grid = TestFrame.Get<DataGridView>(wnd, "dataGridView1");
                int colD = TestFrame.Get<DataGridViewColumn>(wnd, "colD").Index;
                Assert.Equal(8, grid.RowCount);
                // D is about 8.5e-8 here, so it is compared as a ratio to 1. An absolute check to
                // 5 decimals would pass for any small value.
                Assert.Equal(1, (float)grid.Rows[0].Cells[colD].Value / expected[0], 5);
                Assert.Equal(1, (float)grid.Rows[4].Cells[colD].Value / expected[1], 5);

                // The export dialog is armed the same way before its button handler is clicked.
                TestFrame.OnDialog<GittExportWnd>(exp =>
                {
                    TestFrame.Get<ComboBox>(exp, "comboBoxDir").Text = dir;
                    TestFrame.Get<ComboBox>(exp, "comboBoxFileName").Text = "gitt";
                    TestFrame.Get<CheckBox>(exp, "checkBoxOpen").Checked = false;
                    TestFrame.Get<Button>(exp, "btnExport").PerformClick();
                });
                JobFiles.Click(wnd, "btnExport_Click");

                using (var stream = File.OpenRead(Path.Combine(dir, "gitt.xlsx")))
                {
                    var sheet = new XSSFWorkbook(stream).GetSheet("D");
                    // The D column is found by its title on the "D" sheet. The column after it
                    // holds log10 of D, and rows 1 and 2 hold the two pulses.
                    int col = sheet.GetRow(0).Cells.First(c => c.StringCellValue.StartsWith("D(")).ColumnIndex;
                    Assert.Equal(1, sheet.GetRow(1).GetCell(col).NumericCellValue / expected[0], 5);
                    Assert.Equal(1, sheet.GetRow(2).GetCell(col).NumericCellValue / expected[1], 5);
                    Assert.Equal(Math.Log10(expected[0]), sheet.GetRow(1).GetCell(col + 1).NumericCellValue, 5);
                }
                wnd.EnableClose = true;
                wnd.Close();
            }
            finally
            {
                frame.Close();
            }
        }

        [Fact]
        public void GittCycleRangeIsReadInAnyOrderWithoutRepeats()
        {
            // "5-3" is read as 3, 4, 5 even though it runs backwards. The empty entry and "x" are
            // dropped, and the second 4 is not added again.
            var cnd = new GittCondition { CycleRange = "5-3,1,,4,x" };
            Assert.Equal(new uint[] { 3, 4, 5, 1 }, cnd.ListCycle);
        }
    }
}
