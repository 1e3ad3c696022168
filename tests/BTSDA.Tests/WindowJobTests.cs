using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BTSDALib;
using Common;
using Common.Nda;
using Common.Ndc;
using Xunit;
using AxisType = Common.Nda.Curve.AxisType;

namespace BTSDA.Tests
{
    /// <summary>
    /// The windows ChildFrame opens from its menus (settings, channel info, free data, curve
    /// settings) and its data filter, driven as the user drives them; and the filter rules of
    /// NdcReader.
    /// </summary>
    public class WindowJobTests
    {
        /// <summary>Clicks a menu item of the window (its Click handler).</summary>
        private static void Click(ChildFrame frame, string menuItem)
        {
            ToolStripMenuItem item = TestFrame.Get<ToolStripMenuItem>(frame, menuItem);
            frame.GetType().GetMethod(menuItem + "_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frame, new object[] { item, EventArgs.Empty });
        }

        /// <summary>Clicks a menu item (null: calls OnDataFilter); drive runs on the dialog of type T it opens.</summary>
        private static void Click<T>(ChildFrame frame, string menuItem, Action<T> drive) where T : Form
        {
            TestFrame.OnDialog(drive);
            if (menuItem == null)
            {
                frame.OnDataFilter();
            }
            else
            {
                Click(frame, menuItem);
            }
        }

        [Fact]
        public void ParamSetChangesTheUnitOfTheVoltColumn()
        {
            ChildFrame frame = TestFrame.Open(TestFrame.Example());
            int volt = frame.SysConfig.SysUnit.Volt;
            var cols = TestFrame.Get<List<TreeGridColumn>>(frame, "_dataCols");
            try
            {
                Assert.DoesNotContain(cols, c => c.HeaderText.Contains("mV"));
                Click<ConfigWnd>(frame, "MenuItemSystemSet", wnd =>
                {
                    TestFrame.Get<TabControl>(wnd, "tabControl1").SelectedIndex = 2;
                    Application.DoEvents();
                    ComboBox volt = TestFrame.Find<ComboBox>(wnd, "comboBoxVolt");
                    volt.SelectedIndex = volt.Items.IndexOf("mV");
                    TestFrame.Get<Button>(wnd, "btnOK").PerformClick();
                });

                Assert.Contains(cols, c => c.Value == AxisType.Volt && c.HeaderText.Contains("mV"));
            }
            finally
            {
                frame.SysConfig.SysUnit.Volt = volt;
                frame.SysConfig.Save();
                frame.Close();
            }
        }

        [Fact]
        public void SettingTheLastNCyclesShowsTheSameCyclesAsReopening()
        {
            string path = TestFrame.Example();
            ChildFrame frame = TestFrame.Open(path);
            try
            {
                Click<ConfigWnd>(frame, "MenuItemSystemSet", wnd =>
                {
                    TestFrame.Get<TabControl>(wnd, "tabControl1").SelectedIndex = 1;
                    Application.DoEvents();
                    TestFrame.Find<CheckBox>(wnd, "checkBoxDisplayAllCycle").Checked = false;
                    TestFrame.Find<TextBox>(wnd, "txtDisplayCycleCount").Text = "2";
                    TestFrame.Get<Button>(wnd, "btnOK").PerformClick();
                });
                TestFrame.WaitLoaded(frame);
                Assert.Equal(new uint[] { 2, 3 }, frame.BTSDataa.CycleList.Select(c => c.CycleID));
                frame.Close();

                frame = TestFrame.Open(path);
                Assert.Equal(new uint[] { 2, 3 }, frame.BTSDataa.CycleList.Select(c => c.CycleID));
            }
            finally
            {
                frame.SysConfig.SysDA.DisplayCycleCount = 0;
                frame.SysConfig.Save();
                frame.Close();
            }
        }

        [Fact]
        public void ChannelInfoShowsTheBarcodeAndStepPlanOfTheTest()
        {
            ChildFrame frame = TestFrame.Open(TestFrame.Example());
            try
            {
                string text = null;
                int steps = 0;
                Click<ViewChlInfo>(frame, "MenuItemChlInfo", wnd =>
                {
                    text = TestFrame.Find<TextBox>(wnd, "txtInfo").Text;
                    steps = TestFrame.Find<DataGridView>(wnd, "dataGridViewStep").Rows.Count;
                    wnd.Close();
                });

                // The example's TestInfo.xml and Step.xml: channel 1-1-1, barcode, start, six steps.
                Assert.Contains("1-1-1", text);
                Assert.Contains("EX0001", text);
                Assert.Contains("2026-01-05 09:00:00", text);
                Assert.Equal(6, steps);
            }
            finally
            {
                frame.Close();
            }
        }

        [Fact]
        public void FreeDataListsTheRecordsAndDoubleClickJumpsToOne()
        {
            string path = TestFrame.Example();
            string dir = Path.Combine(Path.GetDirectoryName(path), "ndc");
            ICSharpCode.SharpZipLib.Zip.FastZip zip = new ICSharpCode.SharpZipLib.Zip.FastZip();
            zip.ExtractZip(path, dir, null);
            var ndc = new NdcFile { FilePathMain = Path.Combine(dir, "data") };
            ndc.SaveAuxData(AuxKey.GetFreeKey(1, 1, 0), new[] { new NdaFile.NdaData29 { nSeq = 3, dAuxValue = 1.5 }, new NdaFile.NdaData29 { nSeq = 30, dAuxValue = 2.5 } });
            ChildFrame frame = TestFrame.Open(ndc.FullFilePathMain);
            try
            {
                Click(frame, "MenuItemFreeData");
                var wnd = Application.OpenForms.OfType<ViewFreeData>().Single();
                DataGridView grid = TestFrame.Find<DataGridView>(wnd, "dataGridView1");
                Assert.Equal(2, grid.RowCount);
                typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 1) });

                TreeGridRow row = TestFrame.Get<TreeGridRow>(frame, "_currDoubleClickRow");
                Assert.Equal(30, row.Index);
            }
            finally
            {
                frame.Close();
            }
        }

        [Fact]
        public void CurveSetAddsATickedYValueToTheCurveTab()
        {
            ChildFrame frame = TestFrame.Open(TestFrame.Example());
            try
            {
                int lines = TestFrame.Get<List<CurveDisplay>>(frame, "_listCurveDisplay")[0].Curve.GraphPane.CurveList.Count;
                Click<BTSDALib.Steps.CurverConfigWnd>(frame, "MenuItemCurveSet", wnd =>
                {
                    CheckedListBox y = TestFrame.Get<CheckedListBox>(wnd, "checkedListBoxY");
                    int temp = y.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == Common.Nda.Curve.Text(AxisType.Temp));
                    y.SetItemChecked(temp, true);
                    TestFrame.Get<Button>(wnd, "btnOK").PerformClick();
                });
                TestFrame.WaitLoaded(frame);

                CurveDisplay display = TestFrame.Get<List<CurveDisplay>>(frame, "_listCurveDisplay")[0];
                Assert.Contains(display.CurveParam.ListYLine, line => line.AxisType == AxisType.Temp);
                Assert.Equal(lines + 1, display.Curve.GraphPane.CurveList.Count);
            }
            finally
            {
                frame.Close();
            }
        }

        /// <summary>
        /// By records (every 20th): each step keeps its 1st, 21st, 41st, ... record and its last,
        /// 4 + 2 + 4 + 2 a cycle. By time (section 1 to 0 s, section 2 to 99 h, one record per
        /// 10 min): 7 of the hour's charge, 2 of each rest, 6 + the last of the discharge.
        /// </summary>
        [Theory]
        [InlineData("example.ndax", true, 36)]
        [InlineData("example.nda", false, 54)]
        [InlineData("example.ndc", true, 36)]
        public void DataFilterOpensTheFilteredTestInANewWindow(string name, bool byRecord, int count)
        {
            string path = TestFrame.Example(name);
            string saveDir = Path.Combine(Path.GetDirectoryName(path), "filtered");
            ChildFrame frame = TestFrame.Open(path);
            ChildFrame filtered = null;
            try
            {
                Click<DataFilter>(frame, null, wnd =>
                {
                    TestFrame.Find<TextBox>(wnd, "txtSaveFilePath").Text = saveDir;
                    TestFrame.Find<RadioButton>(wnd, byRecord ? "rbRecord" : "rbTime").Checked = true;
                    TestFrame.Find<TextBox>(wnd, "txtRecordCount").Text = "20";
                    TestFrame.Find<TextBox>(wnd, "txtSection1Time").Text = "0";
                    TestFrame.Find<TextBox>(wnd, "txtSection2Time1").Text = "99:00:00";
                    TestFrame.Find<TextBox>(wnd, "txtSection2Time2").Text = "10:00";
                    TestFrame.Find<CheckBox>(wnd, "cbOpenWhenFinish").Checked = true;
                    TestFrame.Get<Button>(wnd, "btnOK").PerformClick();
                });
                filtered = Program.Frames.Last();
                TestFrame.WaitLoaded(filtered);

                // An .nda gives an .nda, an .ndax or a bare .ndc an .ndax.
                Assert.Equal(Path.Combine(saveDir, Path.GetFileNameWithoutExtension(path) + (name.EndsWith(".nda") ? ".nda" : ".ndax")), filtered.FilePathName);
                Assert.Equal(3, filtered.BTSDataa.CycleList.Count);
                Assert.Contains(filtered.BTSDataa.ListCurveData, data => data.ListData.Count == count);
            }
            finally
            {
                filtered?.Close();
                frame.Close();
            }
        }

        /// <summary>
        /// A source chosen in the dialog is filtered, not the test the dialog was opened on: an
        /// .nda test with the example .ndax chosen gives that .ndax filtered by records.
        /// </summary>
        [Fact]
        public void DataFilterFiltersTheChosenSourceFile()
        {
            string path = TestFrame.Example("example.nda");
            string chosen = TestFrame.Example();
            string saveDir = Path.Combine(Path.GetDirectoryName(path), "filtered");
            ChildFrame frame = TestFrame.Open(path);
            ChildFrame filtered = null;
            try
            {
                Click<DataFilter>(frame, null, wnd =>
                {
                    // As the browse button does: the chosen path in the box, the test's file let go.
                    TestFrame.Find<TextBox>(wnd, "txtSourceFilePath").Text = chosen;
                    typeof(DataFilter).GetField("_file", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wnd, null);
                    TestFrame.Find<TextBox>(wnd, "txtSaveFilePath").Text = saveDir;
                    TestFrame.Find<RadioButton>(wnd, "rbRecord").Checked = true;
                    TestFrame.Find<TextBox>(wnd, "txtRecordCount").Text = "20";
                    TestFrame.Find<CheckBox>(wnd, "cbOpenWhenFinish").Checked = true;
                    TestFrame.Get<Button>(wnd, "btnOK").PerformClick();
                });
                filtered = Program.Frames.Last();
                TestFrame.WaitLoaded(filtered);

                Assert.Equal(Path.Combine(saveDir, "example.ndax"), filtered.FilePathName);
                Assert.Contains(filtered.BTSDataa.ListCurveData, data => data.ListData.Count == 36);
                // The chosen file's step plan goes with it.
                Assert.NotEmpty(filtered.BTSDataa.GetStep().ListStep);
            }
            finally
            {
                filtered?.Close();
                frame.Close();
            }
        }

        #region NdcReader rules

        [DllImport("NdcReader.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FilterData([MarshalAs(UnmanagedType.LPWStr)] string src, [MarshalAs(UnmanagedType.LPWStr)] string dst, byte[] cnd, uint[] seqID, uint firstSeqID, ref uint stepIndex, ref uint dataCount);

        [DllImport("NdcReader.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int NdcToNda([MarshalAs(UnmanagedType.LPWStr)] string src, uint firstSeqID, [Out] NdaFile.NdaData29[] buf, uint maxCount, uint seqAdd, byte auxID);

        /// <summary>FilterCnd as DataFilter packs it: times in s, voltages in mV.</summary>
        private static byte[] Cnd(ulong s1Time = 0, double s1Volt = 0, ulong s2Time1 = 0, ulong s2Time2 = 0, double s3Volt = 0,
            bool errVolt = false, bool rest = false, uint byRecord = 0, bool del0 = false)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(s1Time);
            w.Write(s1Volt);
            w.Write(s2Time1);
            w.Write(s2Time2);
            w.Write(s3Volt);
            w.Write(new[] { (byte)(errVolt ? 1 : 0), (byte)(rest ? 1 : 0), (byte)0, (byte)(byRecord > 0 ? 1 : 0) });
            w.Write(byRecord);
            w.Write((byte)(del0 ? 1 : 0));
            return ms.ToArray();
        }

        /// <summary>
        /// Filters a test of two steps (a charge of 10 records at 0..9 min, volts in vol[] in mV,
        /// then a rest of 3) with an aux record per record and a free record at sequence 5;
        /// returns the source sequence ids kept.
        /// </summary>
        private static List<uint> Filter(byte[] cnd, int[] vol, out string dir)
        {
            dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var src = new NdcFile { FilePathMain = Path.Combine(dir, "t") };
            src.CreateFile();
            var recs = Enumerable.Range(0, 13).Select(i => new NdaFile.NdaData29
            {
                nSeq = (uint)i + 1, nCycleID = 1, nStepIndex = i < 10 ? 1u : 2u, dwTime = (ulong)(i < 10 ? i : i - 10) * 60000,
                iVol = (i < 10 ? vol[i] : 4000) * 10, iCur = i < 10 ? 10000 : 0
            }).ToList();
            src.SaveMainData(recs);
            src.SaveAuxData(1, recs);
            src.SaveAuxData(AuxKey.GetFreeKey(1, 1, 0), new[] { new NdaFile.NdaData29 { nSeq = 5 } });
            uint[] map = new uint[13];
            uint step = 1, count = 13;
            Assert.Equal(0, FilterData(src.FullFilePathMain, Path.Combine(dir, "f.ndc"), cnd, map, 1, ref step, ref count));
            foreach (var f in new[] { "_1", "_Free1" })
            {
                count = 13;
                Assert.Equal(0, FilterData(Path.Combine(dir, "t" + f + ".ndc"), Path.Combine(dir, "f" + f + ".ndc"), cnd, map, 1, ref step, ref count));
            }
            return Enumerable.Range(1, 13).Where(s => map[s - 1] != 0).Select(s => (uint)s).ToList();
        }

        /// <summary>The sequence ids of the records of an .ndc file.</summary>
        private static IEnumerable<uint> Seqs(string dir, string name)
        {
            byte[] b = File.ReadAllBytes(Path.Combine(dir, name));
            return StructChange.BytesToStruct<NdaFile.NdaData29>(b.Skip(64).ToArray(), int.MaxValue).Select(d => d.nSeq);
        }

        [Fact]
        public void FilterKeepsBySectionsRecordCountAndDropsRestAndErrorPoints()
        {
            int[] vol = { 3000, 3005, 3030, 3031, 3032, 3033, 3034, 3040, 3060, 3061 };
            string f;
            // Up to 120 s a record 20 mV from the last kept one, up to 300 s one 2 min or more after it,
            // later 20 mV again; each step keeps its first and last record.
            Assert.Equal(new uint[] { 1, 3, 5, 9, 10, 11, 13 }, Filter(Cnd(120, 20, 300, 120, 20), vol, out f));
            // Every 4th record (and the last) of each step; the zero-time records go first.
            Assert.Equal(new uint[] { 2, 6, 10, 12, 13 }, Filter(Cnd(byRecord: 4, del0: true), vol, out f));
            // On a charge a record below the last good voltage is an error point; the rest step goes.
            vol[4] = 2990;
            Assert.Equal(new uint[] { 1, 2, 3, 4, 6, 7, 8, 9, 10 }, Filter(Cnd(errVolt: true, rest: true), vol, out f));

            // The filtered test is numbered anew; aux records follow their records, free data moves to the next kept one.
            Assert.Equal(Enumerable.Range(1, 9).Select(i => (uint)i), Seqs(f, "f.ndc"));
            Assert.Equal(Seqs(f, "f.ndc"), Seqs(f, "f_1.ndc"));
            Assert.Equal(5u, Seqs(f, "f_Free1.ndc").Single());
            Directory.Delete(f, true);
        }

        [Fact]
        public void NdcToNdaReadsABlockOfRecordsShiftedForTheNda()
        {
            string dir;
            Filter(Cnd(), new int[10], out dir);
            var buf = new NdaFile.NdaData29[5];

            Assert.Equal(5, NdcToNda(Path.Combine(dir, "t_1.ndc"), 3, buf, 5, 100, 7));
            Assert.Equal(new uint[] { 103, 104, 105, 106, 107 }, buf.Select(d => d.nSeq));
            Assert.All(buf, d => Assert.Equal(7, d.btAuxChlID));
            Assert.Equal(3, NdcToNda(Path.Combine(dir, "t_1.ndc"), 11, buf, 5, 0, 7));
            Directory.Delete(dir, true);
        }

        #endregion
    }
}
