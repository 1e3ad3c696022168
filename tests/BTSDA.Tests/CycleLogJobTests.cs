/*
 * Tests two features of an opened example test, driving private menu handlers through the
 * TestFrame and CopyJobTests helpers. The first sets a discharge-first cycle rule in the
 * statistics dialog. It checks that cycle 1's capacity is recomputed, that the rule is stored in
 * the .ndax, and that it is read back on reopening. The second toggles the four log lights and
 * checks the panel's position lists. It then opens the log window and jumps to a line's record,
 * and checks the light settings written to disk.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BTSDALib;
using Common;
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
                // Cycle 1's charge capacity is scaled by 1000 and compared to three decimals; 1000
                // here becomes 2000 once the rule adds a second charge to the cycle.
                Assert.Equal(1000, frame.BTSDataa.CycleList[0].CCap * 1000, 3);
                // Discharge first: cycle 1 runs to the second discharge, so it holds two charges.
                TestFrame.OnDialog<CycleStatisticsWnd>(wnd =>
                {
                    TestFrame.Get<RadioButton>(wnd, "rbDChg_Chg").Checked = true;
                    TestFrame.Get<TextBox>(wnd, "txtAttRateCycleID").Text = "2";
                    TestFrame.Get<TextBox>(wnd, "txtPlatVolt1").Text = "3.5";
                    TestFrame.Get<Button>(wnd, "btnOK").PerformClick();
                });
                // The dialog is modal, so its handler must be registered before the menu handler
                // that shows it.
                CopyJobTests.Call(frame, "MenuItemCycleStatisttics_Click", null, EventArgs.Empty);
                // The cycles are recomputed after the dialog closes; reading CycleList before the
                // reload ends would see the old values.
                TestFrame.WaitLoaded(frame);
                Assert.Equal(2000, frame.BTSDataa.CycleList[0].CCap * 1000, 3);
            }
            finally
            {
                // The frame is closed before the zip is read, because the check below expects the
                // rule to be in the .ndax by then.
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
                // The rbDChg_Chg button is expected to map to DischargeFirst, and the two text
                // boxes to AttCycleID and PlatVolt.
                Assert.Equal(Common.Nda.Curve.CycleMode.DischargeFirst, config.CycleMode);
                Assert.Equal(2, config.AttCycleID);
                Assert.Equal(3.5, config.PlatVolt, 6);
            }
            finally
            {
                frame.Close();
            }
        }
    
        /// <summary>
        /// The example's four log lines, at records 30 (cycle 1), 70, 100 and 200 (cycle 2), one
        /// code of each level as the shipped DevLog.xml defines them.
        /// </summary>
        [Fact]
        public void LogLinesJumpToTheirRecordsAndTheLightsFollowTheirItems()
        {
            ChildFrame frame = TestFrame.Open(TestFrame.Example());
            SysConfigParam config = TestFrame.Get<SysConfigParam>(frame, "_sysConfig");
            try
            {
                // On the cycle rows: record and tip lights on, warning and error lights off.
                PanelEx panel = TestFrame.Get<PanelEx>(frame, "panelLight");
                // The panel's lists are rebuilt from the current settings before they are counted.
                CopyJobTests.Call(frame, "RefreshLogLight");
                Assert.True(panel.ListPosRecord.Count == 0 && panel.ListPosError.Count == 1);
                // Each click flips one light, so all four flip: record and tip turn on, warning
                // and error turn off.
                foreach (string item in new[] { "MenuItemRecordLight", "MenuItemTipLight", "MenuItemWarningLight", "MenuItemErrorLight" })
                {
                    CopyJobTests.Call(frame, item + "_Click", null, EventArgs.Empty);
                }
                Assert.True(panel.ListPosRecord.Count == 1 && panel.ListPosTip.Count == 1);
                Assert.True(panel.ListPosWarning.Count == 0 && panel.ListPosError.Count == 0);
                Assert.True(TestFrame.Get<ToolStripMenuItem>(frame, "MenuItemTipLight").Checked);

                CopyJobTests.Call(frame, "MenuItemLog_Click", null, EventArgs.Empty);
                ViewLog log = TestFrame.Get<ViewLog>(frame, "_logWnd");
                // The log window may appear after the handler returns, so the test waits for it.
                TestFrame.WaitUntil(() => log.Visible);
                DataGridView lines = TestFrame.Get<DataGridView>(log, "dataGridView1");
                Assert.Equal(4, lines.RowCount);
                Assert.Equal(100u, lines.Rows[2].Cells["colSeqID"].Value);
                Assert.Equal("Warning", lines.Rows[2].Cells["colLevel"].FormattedValue);
                Assert.Equal("Over voltage", lines.Rows[3].Cells["colAction"].FormattedValue);
                // Column 0, row 2 is the warning line at record 100.
                CopyJobTests.Call(log, "dataGridView1_CellDoubleClick", null, new DataGridViewCellEventArgs(0, 2));
                TreeGridView grid = TestFrame.Get<TreeGridView>(frame, "dataGridView1");
                // Single also checks that the jump leaves exactly one row selected.
                TreeGridRow row = frame.BTSDataa.TreeGridRows[grid.SelectRows.Single()];
                Assert.Equal(Common.Nda.Curve.DataType.Data, row.Type);
                Assert.Equal(100, row.Index);
            }
            finally
            {
                frame.Close();
            }
            // A fresh config loaded from disk shows the toggles were saved, not only held in
            // memory.
            var saved = new SysConfigParam();
            saved.Load();
            Assert.True(saved.SysDA.IsDisplayRecordLogLight && saved.SysDA.IsDisplayTipLogLight);
            Assert.False(saved.SysDA.IsDisplayWarningLogLight || saved.SysDA.IsDisplayErrLogLight);
            // The frame's config object is set back to the lights the test started with.
            config.SysDA.IsDisplayRecordLogLight = config.SysDA.IsDisplayTipLogLight = false;
            config.SysDA.IsDisplayWarningLogLight = config.SysDA.IsDisplayErrLogLight = true;
        }
    }
}
