using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BTSDALib;
using BTSDALib.DCIR;
using Common;
using Common.Nda;
using Common.Ndc;
using Common.SysSet;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace BTSDA.Tests
{
    /// <summary>
    /// DCIR, DCIR-P and "Mark as DCIR" from ChildFrame's menu, run on a test with a DCIR pulse.
    /// </summary>
    public class DcirJobTests
    {
        /// <summary>
        /// A test of 5 records (1 s apart) per part, the channel on a 10 A range: cycle 1 = step 1
        /// rest at 3.7000 V, step 2 CC discharge at 2 A, 3.6000 V falling 5 mV a record; cycle 2 =
        /// step 3 rest at 3.6500 V; cycle 3 = step 4, a pulse step: 5 records at 0 A and 3.6500 V,
        /// then 5 at 4 A discharge, 3.4500 V falling 2 mV a record, and step 5 rest at 3.6200 V;
        /// the plan ends with an end step. Packed as .ndax with its TestInfo.xml and Step.xml.
        /// </summary>
        private static string PulseTest()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dcir" + Guid.NewGuid().ToString("N"));
            var list = new List<NdaFile.NdaData29>();
            Action<int, uint, StepType.type, double, double, double> part = (stepID, cycle, type, curr, volt, dv) =>
            {
                NdaFile.NdaData29 last = list.LastOrDefault();
                bool newStep = last.btStepID != stepID;
                for (int i = 0; i < 5; i++)
                {
                    uint seq = (uint)list.Count + 1;
                    ulong time = newStep ? (ulong)i * 1000 : last.dwTime + (ulong)(i + 1) * 1000;
                    list.Add(new NdaFile.NdaData29
                    {
                        nSeq = seq, nCycleID = cycle, nStepIndex = (uint)stepID, btStepID = (byte)stepID, btStepType = (byte)type,
                        iVol = (int)Math.Round((volt - dv * i) * 10000), iCur = (int)Math.Round(curr * 10000),
                        dwTime = time, dwTotalTime = (seq - 1) * 1000, wATimeYear = 2026, btATimeMon = 1, btATimeDay = 5
                    });
                }
            };
            part(1, 1, StepType.type.REST, 0, 3.7, 0);
            part(2, 1, StepType.type.CC_DCHG, -2, 3.6, 0.005);
            part(3, 2, StepType.type.REST, 0, 3.65, 0);
            part(4, 3, StepType.type.t_StepPulse, 0, 3.65, 0);
            part(4, 3, StepType.type.t_StepPulse, -4, 3.45, 0.002);
            part(5, 3, StepType.type.REST, 0, 3.62, 0);
            var ndc = new NdcFile { FilePathMain = Path.Combine(dir, "src", "x"), NdcVersion = NdcDefine.NdcVer.VerHP };
            Assert.True(ndc.CreateFile() && ndc.SaveMainData(list));

            var step = new Step();
            foreach (var type in new[] { StepType.type.REST, StepType.type.CC_DCHG, StepType.type.REST, StepType.type.t_StepPulse, StepType.type.REST, StepType.type.END })
            {
                step.ListStep.Add(new StepItem { StepID = step.ListStep.Count + 1, StepTypee = type });
            }
            step.ListStep[3].Limit.pulseValue = "0,5000;-4,5000";
            var info = new XmlTestInfo { StartTime = "2026-01-05 09:00:00", Chl = new Channel { DevID = 1, UnitID = 1, ChlID = 1, TestID = 1, ChgCurrRange = 10000 } };
            string path = Path.Combine(dir, "pulse.ndax");
            using (var zip = new ZipOutputStream(File.Create(path)))
            {
                ZipHelper.ZipFile(Path.Combine(dir, "src", "x.ndc"), zip, 4096, "data.ndc", null);
                ZipHelper.ZipFile(zip, "TestInfo.xml", info.ToString());
                ZipHelper.ZipFile(zip, "Step.xml", new XmlStep().GetStepStr(step, "BTSDA test"));
            }
            return path;
        }

        /// <summary>Calls a private handler of a window (a button's or a menu item's Click).</summary>
        private static void Click(object wnd, string handler)
        {
            wnd.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .Invoke(wnd, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Runs click, which shows a modal T (the first one which accepts); once it is up, fill sets
        /// its inputs and presses OK.
        /// </summary>
        private static void Modal<T>(Action click, Action<T> fill, Func<T, bool> which = null) where T : Form
        {
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    T dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (which == null || which(f)));
                    if (dlg != null)
                    {
                        timer.Stop();
                        fill(dlg);
                    }
                };
                timer.Start();
                click();
            }
        }

        private static T Get<T>(object wnd, string field)
        {
            return TestFrame.Get<T>(wnd, field);
        }

        /// <summary>
        /// Opens the pulse test and the DCIR (or DCIR-P) window from the menu, and runs act; ranges
        /// are the cycle ranges picked before (as the cycle-range dialog leaves two or more).
        /// </summary>
        private static void Run(bool dcirP, Action<ChildFrame, DcirWnd> act, params Point[] ranges)
        {
            ChildFrame frame = TestFrame.Open(PulseTest());
            try
            {
                Get<CommonCtrl.CycleRange>(frame, "panelCycleRange").ListRange = ranges.ToList();
                Click(frame, dcirP ? "MenuItemDCIRP_Click" : "MenuItemDCIR_Click");
                DcirWnd wnd = Get<DcirWnd>(frame, "_currDcirWnd");
                Assert.True(wnd.Visible && wnd.IsDcirP == dcirP);
                act(frame, wnd);
            }
            finally
            {
                frame.Close();
            }
        }

        private static void StepSet(DcirStepSet dlg)
        {
            Get<RadioButton>(dlg, "rbV1LastRecord").Checked = true;
            Get<RadioButton>(dlg, "rbV2Time").Checked = true;
            Get<TextBox>(dlg, "txtV2Time").Text = "2000";
            Get<RadioButton>(dlg, "rbNearStep").Checked = true;
            Click(dlg, "btnOK_Click");
        }

        /// <summary>V1 and V2 of DCIR-P: one condition each, box1 on the V1 side and box2 on the V2 side.</summary>
        private static void PSet(Form dlg, string box1, string box2, string text2)
        {
            Get<ComboBox>(dlg, "cbV1ValueCount").SelectedIndex = 0;
            Get<ComboBox>(dlg, "cbV2ValueCount").SelectedIndex = 0;
            Get<CheckBox>(dlg, box1).Checked = true;
            Get<CheckBox>(dlg, box2).Checked = true;
            Get<TextBox>(dlg, "txt" + box2.Substring(2)).Text = text2;
            Click(dlg, "btnOK_Click");
        }

        [Fact]
        public void StepDcirIsDeltaVOverDeltaI()
        {
            Run(false, (frame, wnd) =>
            {
                Modal<DcirStepSet>(() => Click(wnd, "btnStepDcir_Click"), StepSet);

                // Rest -> discharge: V1 = the last rest record (seq 5), 3.7000 V at 0 A; V2 = the
                // record 2000 ms into the discharge (seq 8), 3.6000 - 2 x 0.005 = 3.5900 V at -2 A.
                // DCIR = (3.7000 - 3.5900) V / (2 - 0) A = 0.055 Ohm = 55 mOhm.
                DcirParam first = wnd.ListDcirParam[0];
                Assert.Equal(new object[] { 5u, 8u, 4 }, new object[] { first.SeqID1, first.SeqID2, wnd.ListDcirParam.Count });
                Assert.Equal(55, first.DCIR, 6);
                Assert.Equal(frame.SysConfig.SysUnit.ToDisplayValueStr(55, Unit.type.Dcir),
                    Get<DataGridView>(wnd, "dataGridView1").Rows[1].Cells["colDcir"].Value);
            });
        }

        [Fact]
        public void PulseDcirIsDeltaVOverDeltaIInsideThePulseStep()
        {
            Run(false, (frame, wnd) =>
            {
                Modal<DcirPulseSet>(() => Click(wnd, "btnPulseDcir_Click"), dlg =>
                {
                    Get<RadioButton>(dlg, "rbV1LastRecord").Checked = true;
                    Get<RadioButton>(dlg, "rbV2Seq").Checked = true;
                    Get<TextBox>(dlg, "txtV2Seq").Text = "3";
                    Get<RadioButton>(dlg, "rbAllPulseStep").Checked = true;
                    Get<RadioButton>(dlg, "rbNearPulse").Checked = true;
                    Click(dlg, "btnOK_Click");
                });

                // The pulse step splits into 0 A (seq 16-20) and -4 A (seq 21-25). V1 = last 0 A
                // record (20) 3.6500 V; V2 = 3rd record of the pulse (23) 3.4500 - 2 x 0.002 =
                // 3.4460 V. DCIR = (3.6500 - 3.4460) V / 4 A = 0.051 Ohm = 51 mOhm.
                DcirParam pulse = wnd.ListDcirParam.Single();
                Assert.Equal(new object[] { 20u, 23u }, new object[] { pulse.SeqID1, pulse.SeqID2 });
                Assert.Equal(51, pulse.DCIR, 6);
            });
        }

        [Fact]
        public void DcirPGivesThePowerOfBothPoints()
        {
            Run(true, (frame, wnd) =>
            {
                Modal<DcirPPulseSet>(() => Click(wnd, "btnPulseDcir_Click"), dlg => PSet(dlg, "rbV1LastRecord", "rbV2Time", "2000"));

                // V2 is 2000 ms after the pulse's first record (5000 ms into the step): seq 23,
                // 3.4460 V at -4 A. P1 = 3.6500 V x 0 A = 0 W; P2 = 3.4460 V x 4 A = 13.784 W.
                DcirParam pulse = wnd.ListDcirParam.Single();
                Assert.Equal(new object[] { 20u, 23u }, new object[] { pulse.SeqID1, pulse.SeqID2 });
                Assert.Equal(new[] { 51, 0, 13.784 }, new[] { pulse.DCIR, pulse.P1, pulse.P2 }.Select(v => Math.Round(v, 6)));
            }, new Point(1, 1), new Point(3, 3)); // a range includes its last cycle: 3 holds the pulse
        }

        [Fact]
        public void ExportWritesTheValuesWhereReportSetPutsThem()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dcirx" + Guid.NewGuid().ToString("N"));
            Run(true, (frame, wnd) =>
            {
                Modal<DcirPStepSet>(() => Click(wnd, "btnStepDcir_Click"), dlg => PSet(dlg, "rbV1LastRecord", "rbV2Time", "2000"));
                Modal<DcirPortConfig>(() => Click(wnd, "btnReportSet_Click"), dlg =>
                {
                    Get<TextBox>(dlg, "txtDir").Text = dir;
                    // DCIR to sheet 2, row 10, column 12 (numbers from 1 as shown).
                    DataGridViewRow row = Get<DataGridView>(dlg, "dataGridViewParam").Rows[(int)SystemDA.DcirParamType.Dcir];
                    row.Cells[1].Value = "2";
                    row.Cells[2].Value = "10";
                    row.Cells[3].Value = "12";
                    Click(dlg, "btnOK_Click");
                });
                Modal<Form>(() => Click(wnd, "btnExport_Click"), box => box.Close(), f => f.GetType().DeclaringType == typeof(MessageBox));

                using (var fs = File.OpenRead(Path.Combine(dir, "pulse.xlsx")))
                {
                    // P stays where it was: sheet 2, row 2, column 8; each first from 0.
                    NPOI.SS.UserModel.ISheet sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(fs).GetSheetAt(1);
                    SystemUnit unit = frame.SysConfig.SysUnit;
                    Assert.Equal(unit.ToDisplayValue(55, Unit.type.Dcir), sheet.GetRow(9).GetCell(11).NumericCellValue, 6);
                    Assert.Equal(unit.ToDisplayValue(7.18, Unit.type.ui_Power), sheet.GetRow(1).GetCell(7).NumericCellValue, 6);
                }
            });
        }

        [Fact]
        public void MarkAsDcirTakesTheTwoSelectedRecordsAndLightsThem()
        {
            ChildFrame frame = TestFrame.Open(PulseTest());
            try
            {
                frame.OnExpandAllDataNode();
                var grid = Get<TreeGridView>(frame, "dataGridView1");
                List<TreeGridRow> rows = frame.BTSDataa.TreeGridRows;
                grid.SelectRows.Clear();
                grid.SelectRows.AddRange(new[] { 5, 8 }.Select(seq => rows.FindIndex(r => r.Type == Common.Nda.Curve.DataType.Data && r.Index == seq)));
                Click(frame, "MenuItemMarkingDCIR_Click");

                // The same two records as the step DCIR: (3.7000 - 3.5900) V / 2 A = 55 mOhm.
                DcirWnd wnd = Get<DcirWnd>(frame, "_currDcirWnd");
                Assert.False(wnd.Visible);
                Assert.Equal(55, wnd.ListDcirParam.Single().DCIR, 6);
                Assert.Equal(2, Get<PanelEx>(frame, "panelLight").ListPosDcir.Count);
            }
            finally
            {
                frame.Close();
            }
        }

        [Theory]
        [InlineData(DcrCndParam.type.firstRec, 0u, DcrCndParam.type.firstRec, 0u, 1u, 6u)]
        [InlineData(DcrCndParam.type.lastRec, 0u, DcrCndParam.type.lastRec, 0u, 5u, 10u)]
        [InlineData(DcrCndParam.type.seq, 2u, DcrCndParam.type.seq, 9u, 2u, 10u)]
        [InlineData(DcrCndParam.type.time, 1400u, DcrCndParam.type.time, 1600u, 2u, 8u)]
        [InlineData(DcrCndParam.type.time, 0u, DcrCndParam.type.time, 5000u, 1u, 10u)]
        public void StepDcirTakesTheRecordsItsConditionsName(DcrCndParam.type t1, uint n1, DcrCndParam.type t2, uint n2, uint seq1, uint seq2)
        {
            // Rest (seq 1-5) then discharge (6-10), a record each second from 0 ms of the step:
            // the N-th record counts from 1 and stops at the last; a time takes the nearer record
            // (1400 ms -> 1000 ms, 1600 ms -> 2000 ms) and the last one from the step's length on.
            string err = string.Empty;
            NdcFile file = Ndax.OpenFile(PulseTest(), null, ref err);
            Assert.True(file.OpenFile());
            List<Common.Nda.Curve.StepParam> steps = Common.Nda.Curve.StepParam.Statistics(file, null);
            DcirParam dcir = DcirCalculation.MackSingleDcir(file, steps[0], steps[1], new DcrCndParam { T = t1, N = n1 },
                new DcrCndParam { T = t2, N = n2 }, null);
            Assert.Equal(new[] { seq1, seq2 }, new[] { dcir.SeqID1, dcir.SeqID2 });
            file.CloseFile();
        }
    }
}
