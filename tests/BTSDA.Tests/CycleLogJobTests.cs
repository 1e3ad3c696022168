using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BTSDALib;
using Common;
using Common.Nda;
using Common.Ndc;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace BTSDA.Tests
{
    /// <summary>The cycle statistics and log windows of the list menu.</summary>
    public class CycleLogJobTests
    {
        [Fact]
        public void CycleStatisticsRuleChangesTheCyclesAndIsKeptInTheNdax()
        {
            string path = TestFrame.Example();
            ChildFrame frame = TestFrame.Open(path);
            try
            {
                Assert.Equal(1000, frame.BTSDataa.CycleList[0].CCap * 1000, 3);
                // Discharge first: cycle 1 runs to the second discharge, so it holds two charges.
                TestFrame.OnDialog<CycleStatisticsWnd>(wnd =>
                {
                    TestFrame.Get<RadioButton>(wnd, "rbDChg_Chg").Checked = true;
                    TestFrame.Get<TextBox>(wnd, "txtAttRateCycleID").Text = "2";
                    TestFrame.Get<TextBox>(wnd, "txtPlatVolt1").Text = "3.5";
                    TestFrame.Get<Button>(wnd, "btnOK").PerformClick();
                });
                CopyJobTests.Call(frame, "MenuItemCycleStatisttics_Click", null, EventArgs.Empty);
                TestFrame.WaitLoaded(frame);
                Assert.Equal(2000, frame.BTSDataa.CycleList[0].CCap * 1000, 3);
            }
            finally
            {
                frame.Close();
            }
            using (var zip = new ZipFile(path))
            {
                Assert.NotNull(zip.GetEntry("NdaxConfig.xml"));
            }

            frame = TestFrame.Open(path);
            try
            {
                Assert.Equal(2000, frame.BTSDataa.CycleList[0].CCap * 1000, 3);
                XmlNdaxConfig config = frame.BTSDataa.GetNdaxConfig();
                Assert.Equal(Common.Nda.Curve.CycleMode.DischargeFirst, config.CycleMode);
                Assert.Equal(2, config.AttCycleID);
                Assert.Equal(3.5, config.PlatVolt, 6);
            }
            finally
            {
                frame.Close();
            }
        }
    
        /// <summary>The example test with log records added (NdcFile.SaveLogData9), as an .ndax.</summary>
        private static string ExampleWithLogs(List<NdaFile.NdaLog9> logs)
        {
            string dir = Path.Combine(Path.GetTempPath(), "BTSDA.Log-" + Guid.NewGuid().ToString("N"));
            new FastZip().ExtractZip(TestFrame.Example(), dir, null);
            using (var ndc = new NdcFile { FilePathMain = Path.Combine(dir, "data") })
            {
                Assert.True(ndc.OpenFile() && ndc.SaveLogData9(logs));
            }
            string path = dir + ".ndax";
            using (var zip = new ZipOutputStream(File.Create(path)))
            {
                foreach (string f in Directory.GetFiles(dir))
                {
                    ZipHelper.ZipFile(f, zip, 4096, Path.GetFileName(f), null);
                }
            }
            return path;
        }

        [Fact]
        public void LogLinesJumpToTheirRecordsAndTheLightsFollowTheirItems()
        {
            // One log code of each level, at records 30 (cycle 1), 70, 100 and 200 (cycle 2).
            var levels = new[] { DevLogItem.LogLeaver.RECORD_LEAVER, DevLogItem.LogLeaver.TIP_LEAVER, DevLogItem.LogLeaver.WARNING_LEAVER, DevLogItem.LogLeaver.ERR_PACK_LEAVER };
            var seqs = new uint[] { 30, 70, 100, 200 };
            var logs = new List<NdaFile.NdaLog9>();
            for (int i = 0; i < 4; i++)
            {
                var item = new DevLogItem { Code = 0x7F01 + (uint)i, LogLeaverr = levels[i] };
                DevLog.GetInstance().DicLogs[item.Code] = DevLog.GetInstance().DicLogs9[item.Code] = DevLog.GetInstance().DicLogsPlus[item.Code] = item;
                logs.Add(new NdaFile.NdaLog9 { nSeq = seqs[i], nLogCode = item.Code, nTime = 1767600000 + i });
            }
            ChildFrame frame = TestFrame.Open(ExampleWithLogs(logs));
            SysConfigParam config = TestFrame.Get<SysConfigParam>(frame, "_sysConfig");
            try
            {
                // On the cycle rows: record and tip lights on, warning and error lights off.
                PanelEx panel = TestFrame.Get<PanelEx>(frame, "panelLight");
                CopyJobTests.Call(frame, "RefreshLogLight");
                Assert.True(panel.ListPosRecord.Count == 0 && panel.ListPosError.Count == 1);
                foreach (string item in new[] { "MenuItemRecordLight", "MenuItemTipLight", "MenuItemWarningLight", "MenuItemErrorLight" })
                {
                    CopyJobTests.Call(frame, item + "_Click", null, EventArgs.Empty);
                }
                Assert.True(panel.ListPosRecord.Count == 1 && panel.ListPosTip.Count == 1);
                Assert.True(panel.ListPosWarning.Count == 0 && panel.ListPosError.Count == 0);
                Assert.True(TestFrame.Get<ToolStripMenuItem>(frame, "MenuItemTipLight").Checked);

                CopyJobTests.Call(frame, "MenuItemLog_Click", null, EventArgs.Empty);
                ViewLog log = TestFrame.Get<ViewLog>(frame, "_logWnd");
                TestFrame.WaitUntil(() => log.Visible);
                DataGridView lines = TestFrame.Get<DataGridView>(log, "dataGridView1");
                Assert.Equal(4, lines.RowCount);
                Assert.Equal(100u, lines.Rows[2].Cells["colSeqID"].Value);
                CopyJobTests.Call(log, "dataGridView1_CellDoubleClick", null, new DataGridViewCellEventArgs(0, 2));
                TreeGridView grid = TestFrame.Get<TreeGridView>(frame, "dataGridView1");
                TreeGridRow row = frame.BTSDataa.TreeGridRows[grid.SelectRows.Single()];
                Assert.Equal(Common.Nda.Curve.DataType.Data, row.Type);
                Assert.Equal(100, row.Index);
            }
            finally
            {
                frame.Close();
            }
            var saved = new SysConfigParam();
            saved.Load();
            Assert.True(saved.SysDA.IsDisplayRecordLogLight && saved.SysDA.IsDisplayTipLogLight);
            Assert.False(saved.SysDA.IsDisplayWarningLogLight || saved.SysDA.IsDisplayErrLogLight);
            config.SysDA.IsDisplayRecordLogLight = config.SysDA.IsDisplayTipLogLight = false;
            config.SysDA.IsDisplayWarningLogLight = config.SysDA.IsDisplayErrLogLight = true;
        }
    }
}
